/*
 * Shows the mega bonus countdown in a UI Text and restarts the "StartTimer" coroutine by name on
 * enable, on a locale change, when the bonus manager reports false, and on resume from pause or
 * focus loss. Restart paths other than OnEnable stop the running coroutine first, so only one loop
 * decrements Difference. The remaining seconds are read once per start from
 * MegaBonusManager.instance.TimeDiffernce().
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MegaBonusTimer : MonoBehaviour
{

	public Text txt;
	float Difference;

	/// <summary>
	/// Shared by the focus and pause callbacks, so whichever reports first stops or resumes the
	/// timer and the matching second report is ignored.
	/// </summary>
	bool PauseCalled;

	void OnEnable()
	{
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			StartCoroutine("StartTimer");
		}
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		MegaBonusManager.MegabonusStatus += MegabonusFinished;
	}

	void MegabonusFinished(bool obj)
	{
		if (obj)
		{
			// A true status hides the parent only when the parent has this exact name.
			if (transform.parent.name == "megabonus-container")
			{
				transform.parent.gameObject.SetActive(false);
			}
		}
		else
		{
			StopCoroutine("StartTimer");
			if (gameObject != null && gameObject.activeInHierarchy)
			{
				StartCoroutine("StartTimer");
			}
		}
	}

	void OnLocaleChanged(Locale obj)
	{
		StopCoroutine("StartTimer");
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			StartCoroutine("StartTimer");
		}
	}

	void OnDisable()
	{
		StopCoroutine("StartTimer");
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		MegaBonusManager.MegabonusStatus -= MegabonusFinished;
	}

	public void CallStartTimer()
	{
		StopCoroutine("StartTimer");
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			StartCoroutine("StartTimer");
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (PauseCalled)
			{
				PauseCalled = false;
				CallFromPause(!focus);
			}
		}
		else
		{
			if (!PauseCalled)
			{
				PauseCalled = true;
				CallFromPause(!focus);
			}
		}
	}

	void OnApplicationPause(bool ispaused)
	{
		if (!ispaused)
		{
			if (PauseCalled)
			{
				PauseCalled = false;
				CallFromPause(ispaused);
			}
		}
		else
		{
			if (!PauseCalled)
			{
				PauseCalled = true;
				CallFromPause(ispaused);
			}
		}
	}

	void CallFromPause(bool IsPaused)
	{
		if (IsPaused)
		{
			StopCoroutine("StartTimer");
		}
		else
		{
			if (gameObject != null && gameObject.activeInHierarchy)
			{
				StartCoroutine("StartTimer");
			}
		}
	}

	IEnumerator StartTimer()
	{
		Difference = MegaBonusManager.instance.TimeDiffernce();
		// A zero difference changes neither the text nor the panel.
		if (Difference != 0)
		{
			System.TimeSpan t = System.TimeSpan.FromSeconds(Difference);

			if (Difference > 24 * 60 * 60)
			{	// If the megabonus timer is more than 24 hours then display days
				txt.transform.parent.gameObject.SetActive(true);
				// For example, 90000 seconds is about 1.04 days and rounds to 1. No loop runs
				// here, so this text stays until something restarts the timer.
				txt.text = LocaleManager.instance.GetFormattedTextFromID("txt_days", new TextFormation("###", Mathf.RoundToInt((float)t.TotalDays) + ""));
			}
			else
			{       // display it on hrs:minutes:seconds 
				txt.transform.parent.gameObject.SetActive(true);
				while (Difference > 0f)
				{
					yield return new WaitForSeconds(1f);
					t = System.TimeSpan.FromSeconds(Difference);
					// Days are folded into hours so that the display never wraps. For example, a
					// Difference of 3 shows 00:00:03, then 00:00:02, then 00:00:01, and then the
					// panel is hidden.
					string answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours + t.Days * 24, t.Minutes, t.Seconds);
					txt.text = answer;
					Difference--;
				}
				if (Difference <= 0)
				{
					txt.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}
}
