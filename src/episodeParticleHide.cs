/*
 * Shows ParticleContainer only while the screen on top of StackManager's stack is named
 * PopupToCheck. It checks one second after being enabled, then follows stack updates from
 * OnScreenStatusUpdatedEvent.
 */
using UnityEngine;
using LannoLin.Controllers;

public class episodeParticleHide : MonoBehaviour
{

    public Transform ParticleContainer;

    public string PopupToCheck = "EpisodeScreen";

    /// <summary>
    /// Setting it true syncs the particles with the screen stack at once.
    /// </summary>
    public bool ActiveStatus { set { if (value) SetPaticleStatus(); } }

    void OnEnable()
    {
        Invoke("SetPaticleStatus",1f);
        StackManager.OnScreenStatusUpdatedEvent += StackManager_OnScreenStatusUpdatedEvent;
        
    }

    void SetPaticleStatus()
    {
        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == PopupToCheck)
        {
            ParticleContainer.gameObject.SetActive(true);
        }
        else
        {
            ParticleContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// arg1 true with another screen's name hides the particles. Otherwise they are shown if the
    /// top screen matches, and left as they are if it does not.
    /// </summary>
    void StackManager_OnScreenStatusUpdatedEvent(bool arg1, string arg2)
    {
        if (ParticleContainer != null)
        {
            if (arg1 && arg2 != PopupToCheck)
            {
                ParticleContainer.gameObject.SetActive(false);
            }
            else
            {
                GameObject g = StackManager.instance.PeekScreen();
                if (g != null)
                {
                    if (g.name == PopupToCheck)
                        ParticleContainer.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the static event so a disabled object stops reacting to stack updates.
    /// </summary>
    void OnDisable()
    {
        StackManager.OnScreenStatusUpdatedEvent -= StackManager_OnScreenStatusUpdatedEvent;
       
    }
}
