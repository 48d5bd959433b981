using System.Collections;
using System.Reflection;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Open and close animation of a popup window: it grows in when shown and shrinks out on
/// OnWindowDespawn. After shrinking, a window still in the screen stack (or prespawned) is
/// hidden so it can come back; one taken off the stack is destroyed. The open animation's events
/// (shownEvents) are called on the window's components when it has grown in.
/// </summary>
public class WindowTransition : MonoBehaviour
{
	public float spawnTime = 0.25f;
	public float despawnTime = 0.2f;
	public float startScale = 0.7f;
	/// <summary>Methods of the window's components called by name, in order, once it has grown in; a coroutine is started by name.</summary>
	public string[] shownEvents = new string[0];

	Vector3 restScale = Vector3.one;
	bool isDespawning = false;

	void Awake()
	{
		restScale = transform.localScale;
	}

	void OnEnable()
	{
		isDespawning = false;
		StopAllCoroutines();
		StartCoroutine(Spawn());
	}

	IEnumerator Spawn()
	{
		yield return StartCoroutine(ScaleTo(restScale * startScale, restScale, spawnTime));
		foreach (string method in shownEvents)
		{
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
				if (info == null)
					continue;
				if (info.ReturnType == typeof(IEnumerator))
					behaviour.StartCoroutine(method);
				else
					info.Invoke(behaviour, null);
			}
		}
	}

	public void OnWindowDespawn()
	{
		if (isDespawning || !gameObject.activeInHierarchy)
			return;
		isDespawning = true;
		StopAllCoroutines();
		StartCoroutine(Despawn());
	}

	IEnumerator Despawn()
	{
		yield return StartCoroutine(ScaleTo(transform.localScale, restScale * startScale, despawnTime));
		transform.localScale = restScale;
		bool keep = false;
		if (StackManager.instance != null)
		{
			// Kept when it is still somewhere in the stack or is one of the prespawned screens.
			foreach (PrespawedScreen screen in StackManager.instance.prespawedScreens)
			{
				if (screen != null && screen.screenObject == gameObject)
					keep = true;
			}
			if (StackManager.instance.IsInStack(gameObject))
				keep = true;
		}
		if (keep)
			gameObject.SetActive(false);
		else
			Destroy(gameObject);
	}

	IEnumerator ScaleTo(Vector3 from, Vector3 to, float duration)
	{
		float t = 0f;
		transform.localScale = from;
		while (t < duration)
		{
			t += Time.deltaTime;
			transform.localScale = Vector3.Lerp(from, to, Mathf.Clamp01(t / duration));
			yield return null;
		}
		transform.localScale = to;
	}
}

public static class WindowTransitionExtention
{
	/// <summary>Plays the window's close animation when it has a WindowTransition; the stack decides the rest.</summary>
	public static void OnWindowDepawned(this GameObject window)
	{
		WindowTransition transition;
		if (window != null && window.TryGetComponent<WindowTransition>(out transition))
			transition.OnWindowDespawn();
	}
}
