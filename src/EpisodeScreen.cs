using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The episode map screen: the level buttons, the play button (the newest level), the paging
/// between episodes and the tournament buttons. What happens when the map shows is
/// EpisodeScreenManager's (on the same object).
/// </summary>
public class EpisodeScreen : MonoBehaviour, INavigationController
{
	public static EpisodeScreen instance;

	public Transform btn_tournament;
	public Transform btn_startournament;
	/// <summary>Set while the trophy tournament button opened its screen.</summary>
	public bool isTrophyBtnPressed = false;
	/// <summary>Set while a reward animation plays over the map; popups wait for it.</summary>
	public bool shouldWaitTillAnimationCompletion = false;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool OnBackButton()
	{
		return !shouldWaitTillAnimationCompletion;
	}

	/// <summary>Shows the given episode's map.</summary>
	public void onPagingButton(int mapNumber)
	{
		if (EpisodeScreenManager.instance == null)
			return;
		EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = mapNumber;
		EpisodeScreenManager.instance.RestartStateManager();
	}

	/// <summary>Plays the newest unlocked level.</summary>
	public void OnPlayButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
		// In a running level tournament or on the theme's episode: its newest level.
		bool themed = TournamentManager.Instance.IsTournamentLevelRunning || EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode;
		UserProfile.SetCurrentLevel(themed ? UserProfile.Theme_LastUnlokedLevel : UserProfile.LastUnlokedLevel);
		// While a seasonal theme runs, its banner offers the theme's episode first.
		if (UserProfile.ThemeAvailble && !themed)
			StackManager.instance.SpawnUIScreen("Halloween_banner", false, 0.5f);
		else
			EpisodeScreenManager.instance.CallOpenBoostScreen(true);
	}

	/// <summary>A level button of the map ("Level-N"); locked levels do nothing.</summary>
	public void OnLevelButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		int level = ExtentionMenthods.TryParseInt(clickedButton.name.Replace("Level-", string.Empty), 0);
		if (level <= 0 || level > UserProfile.LastUnlokedLevel)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		UserProfile.SetCurrentLevel(level);
		EpisodeScreenManager.instance.CallOpenBoostScreen(true);
	}

	public void OnNextEpisodePressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		onPagingButton(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + 1);
	}

	public void OnPreviousEpisodePressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		int current = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
		if (current <= 1)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		onPagingButton(current - 1);
	}

	/// <summary>The trophy tournament's button: its screen, whose main button then plays the newest level.</summary>
	public void OnTrophyButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		isTrophyBtnPressed = true;
		StackManager.instance.SpawnUIScreen("TrophyTournament", false, 0.5f);
	}

	/// <summary>A running level tournament's button: back into its levels (counted on the server). Between a
	/// won tournament and its repeat round: the rematch, the next round's rewards and the time until it starts.</summary>
	public void OnLevelTournamentButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		LevelTournament waiting = LevelTournamentManager.Instance.IsTournamentActivated ? null : LevelTournamentManager.Instance.CurrentTournamentDetails;
		if (!LevelTournamentManager.Instance.IsTournamentActivated && (waiting == null || LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat <= 0))
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		if (waiting != null)
		{
			StackManager.instance.SpawnUIScreen("LevelTournament_" + waiting.totalLevels + "_Rematch", false, 0.5f);
			return;
		}
		DataBaseManager.instance.UpdateLevelTournamenrtButtonClick(PlayerPrefs.GetString("LevelTournamentId", "0"));
		LevelTournamentManager.Instance.StartTournamentLevels();
		EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
		EpisodeScreenManager.instance.RestartStateManager();
	}

	/// <summary>
	/// The lives button: with the lives full (or unlimited) the screen to ask friends for lives or send
	/// them; else the shop, to buy what the missing lives cost.
	/// </summary>
	public void OnLifeButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		LifeController lives = LifeController.instance;
		if (lives.livesCount >= lives.maxLives || lives.CheckForInfiniteEnergyTimer() > 0f)
			StackManager.instance.SpawnUIScreen("FullLifeScreen", false, 0.5f);
		else
			StackManager.instance.OpenShopScreen("LifeScreen");
	}

	/// <summary>The episodes button: the overview of the episodes, whose buttons show an episode's map.</summary>
	public void OnMapButtonPressed(Transform clickedButton)
	{
		OpenPopup(clickedButton, "MapProgress");
	}

	/// <summary>The sale button: the running super sale's screen.</summary>
	public void OnSaleButtonPressed(Transform clickedButton)
	{
		OpenPopup(clickedButton, "SuperSaleShopScreen");
	}

	/// <summary>The dynamic offer's count-down button: the coming offer's popup, opened by a tap.</summary>
	public void OnOfferButtonPressed(Transform clickedButton)
	{
		GameObject popup = OpenPopup(clickedButton, "PreviousOfferScreen");
		if (popup != null)
			popup.GetComponent<PreviousOfferScreen>().isPopupClicked = true;
	}

	/// <summary>The episode's treasure box: the rewards it holds (on the theme's episode, the theme's notice).</summary>
	public void OnTreasureBoxPressed(Transform clickedButton)
	{
		GameObject popup = OpenPopup(clickedButton, "EpisodeLockedReward");
		if (popup != null)
			popup.GetComponent<EpisodeLockedReward>().EpisodeNumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
	}

	/// <summary>The season (candy) tournament's button: its standings.</summary>
	public void OnCandyTournamentButtonPressed(Transform clickedButton)
	{
		OpenPopup(clickedButton, "CandyTournamentLeaderboard");
	}

	public void OnShopButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		StackManager.instance.OpenShopScreen("EpisodeScreen");
	}

	/// <summary>The Facebook inbox: the lives friends sent or asked for.</summary>
	public void OnInboxButtonPressed(Transform clickedButton)
	{
		OpenPopup(clickedButton, "Facebook-Inbox");
	}

	/// <summary>A map button's popup, over the map.</summary>
	GameObject OpenPopup(Transform clickedButton, string screen)
	{
		if (!InputController.canInput)
			return null;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
		return StackManager.instance.SpawnUIScreen(screen, false, 0.5f);
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
		Invoke("OnClose", GameUIController.instance.OnButtonClickMethodInvokeDelay);
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}
