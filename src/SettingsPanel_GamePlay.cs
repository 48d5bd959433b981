using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The settings panel on the game play screen. Opening it pauses the level; closing it, from its
/// button or from the level's end, resumes it. Its buttons switch the sounds and the music.
/// </summary>
public class SettingsPanel_GamePlay : MonoBehaviour
{
	/// <summary>The buttons that slide out when the panel opens.</summary>
	public GameObject panelContent;
	public bool isPanelOpen;
	/// <summary>Shown over the sound and music buttons while each is switched off.</summary>
	public GameObject soundOff, musicOff;

	void OnEnable()
	{
		if (panelContent != null)
			panelContent.SetActive(isPanelOpen);
		ShowSwitches();
	}

	void ShowSwitches()
	{
		if (soundOff != null)
			soundOff.SetActive(!AudioManager.isSoundEnabled);
		if (musicOff != null)
			musicOff.SetActive(!AudioManager.isMusicEnabled);
	}

	/// <summary>The sound button: switches the sounds off, or on again.</summary>
	public void OnSoundButtonPressed()
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.3f);
		AudioManager.SwitchSound(!AudioManager.isSoundEnabled);
		ShowSwitches();
	}

	/// <summary>The music button: switches the music off, or on again.</summary>
	public void OnMusicButtonPressed()
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.3f);
		AudioManager.SwitchMusic(!AudioManager.isMusicEnabled);
		ShowSwitches();
	}

	/// <summary>
	/// The settings button: opens the panel, or closes it when open.
	/// </summary>
	public void OnSettingsButtonPressed()
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.3f);
		if (isPanelOpen)
		{
			isPanelOpen = false;
			DeactivateSettingsPanel();
		}
		else
		{
			ActivateSettingsPanel();
		}
	}

	public void ActivateSettingsPanel()
	{
		isPanelOpen = true;
		if (panelContent != null)
			panelContent.SetActive(true);
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = true;
			if (MatchIndicator.instance != null)
				MatchIndicator.instance.StopHint();
		}
	}

	/// <summary>
	/// Hides the panel's content and resumes the level. Callers clear isPanelOpen first.
	/// </summary>
	public void DeactivateSettingsPanel()
	{
		if (panelContent != null)
			panelContent.SetActive(false);
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = false;
			if (MatchIndicator.instance != null && GamePlay.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
				MatchIndicator.instance.StartHint();
		}
	}
}
