using System;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lives button of the top panel: the count, and the time to the next life or the localised
/// "Full" while the lives are full. Unlimited lives are shown by the infinteLifeTimer beside it.
/// </summary>
public class LifePanel : MonoBehaviour
{
	public Text LivesCount;
	public Text TimerText;
	public string fullTextId = "txt_full";

	float nextRedraw;

	void OnEnable()
	{
		LifeController.OnLivesChanged += OnLivesChanged;
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		callonLocalchange();
	}

	void OnDisable()
	{
		LifeController.OnLivesChanged -= OnLivesChanged;
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

	void OnLivesChanged(int count)
	{
		callonLocalchange();
	}

	void OnLocaleChanged(Locale locale)
	{
		callonLocalchange();
	}

	void Update()
	{
		if (Time.time >= nextRedraw)
			callonLocalchange();
	}

	/// <summary>Redraws the count and the timer (also called after unlimited lives end).</summary>
	public void callonLocalchange()
	{
		nextRedraw = Time.time + 1f;
		if (LifeController.instance == null)
			return;
		if (LivesCount != null)
			LivesCount.text = LifeController.instance.livesCount.ToString();
		if (TimerText != null)
		{
			float seconds = LifeController.instance.SecondsToNextLife();
			if (seconds <= 0f)
			{
				TimerText.text = LocaleManager.instance != null ? LocaleManager.instance.GetTextFromID(fullTextId) : "Full";
			}
			else
			{
				TimeSpan t = TimeSpan.FromSeconds(Mathf.CeilToInt(seconds));
				TimerText.text = string.Format("{0:D2}:{1:D2}", t.Minutes + t.Hours * 60, t.Seconds);
			}
		}
	}
}
