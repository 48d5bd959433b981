/*
 * Once FirebaseController reports that Firebase is ready, hooks Firebase Messaging's message and
 * token events and subscribes to the inspector-set topic. Subclasses can override both handlers.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase.Messaging;

public class Messaging : MonoBehaviour
{
    [SerializeField] private string topic = "default";

    private void OnEnable()
    {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    private void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    private void OnFirebaseInitialized()
    {
        Debug.Log("Initializing Firebase Messaging");

        // These handlers are removed in OnDestroy rather than OnDisable, so they stay attached
        // while the component is disabled.
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;

        FirebaseMessaging.Subscribe(topic);
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to act on incoming messages.
    /// </summary>
    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {

    }

    public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }

    public void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }
}
