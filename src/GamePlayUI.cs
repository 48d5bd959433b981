using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// The level's screen around the board: the objectives, the moves and the score, the characters,
/// the power and settings panels, and the pause and rescue state that the popups share. Sits on the
/// game play screen; the board's components are added to GamePlayRootPanel when a level starts.
/// </summary>
public class GamePlayUI : MonoBehaviour
{
	public static GamePlayUI instance;

	[Header("Panels")]
	public GameObject GamePlayRootPanel;
	public GameObject TopPanel;
	public GameObject Cart;
	public GameObject Table;
	public GameObject PowerPanelBottom;
	public GameObject SettingsPanel;
	public FadeAlpha BlackBG;

	[Header("Objectives")]
	public Transform ObjectiveRoot;
	public Transform TableObjectiveContainer;
	public Transform BossObjectiveContainer;
	public Transform dustbinContainer;
	public Transform StarPanel;
	public Text txtMoves;

	[Header("Characters")]
	public Transform GirlCharacter;
	public Transform MoleCharacter;
	public Transform YetiCharacter;
	public Transform CatAndPandaCharacter;

	[Header("Sound")]
	public AudioSource gameplayBG;
	public AudioClip moveAddSound;

	/// <summary>Moves the level gives (-1 on a timed level) and moves left.</summary>
	public int totalMoves;
	public int moveCount;

	/// <summary>Set while a popup or the settings panel holds the level.</summary>
	public bool isGamePaused;
	/// <summary>Set while this screen is shown.</summary>
	public bool isGamePlay;
	public bool isHelpOnScreen;
	/// <summary>Set while a booster is being used, and from the level's end on.</summary>
	public bool isPowerInUse;
	public bool isRescueDone;
	public bool HasWatchedVideoInRescue;
	public bool doShowTournamentRescue = true;

	/// <summary>"Mole" or "Yeti" on a boss level.</summary>
	public string CharacterName = string.Empty;
	/// <summary>"cat" or "panda": which table character the level shows.</summary>
	public string lastCharacter = string.Empty;
	/// <summary>The level's kind, as stored with the player's level data.</summary>
	public string levelType = "Regular";
	public int scrumptiousCount;

	/// <summary>Moves a coin rescue and a video rescue give.</summary>
	public int rescueMoves = 5;
	public int videoRescueMoves = 3;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		isGamePlay = true;
		SetPowerCounts();
	}

	void Start()
	{
		// The badges of the tournaments the player is in: the candy tournament's, the league's, the Blast tournament's.
		SetGhostCandyProgressContainerStatus(CandyTournamentController.Instance.isTournamentStarted);
		TopPanel.transform.Find("LeagueProgressContainer").gameObject.SetActive(LeagueManager.CurrentTournament != LeaderBoardTournaments.None);
		TopPanel.transform.Find("GameOnProgressContainer").gameObject.SetActive(GameOnController.instance != null && GameOnController.instance.isGameOnTournamentRunning);
	}

	void OnDisable()
	{
		isGamePlay = false;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	#region Moves

	/// <summary>
	/// Writes the moves left into the moves text; with animate the text gives a short punch.
	/// </summary>
	public void updateMovesCountText(bool animate)
	{
		if (totalMoves == -1)
			return;
		updateMovesCountText(moveCount, animate);
	}

	/// <summary>
	/// Writes the value (the moves left, or the seconds left on a timed level) into the moves text.
	/// </summary>
	public void updateMovesCountText(int value, bool animate)
	{
		txtMoves.text = Mathf.Max(0, value).ToString();
		if (animate)
		{
			StopCoroutine("PunchMovesText");
			StartCoroutine("PunchMovesText");
		}
	}

	IEnumerator PunchMovesText()
	{
		Transform t = txtMoves.transform;
		float time = 0f;
		while (time < 0.3f)
		{
			time += Time.deltaTime;
			t.localScale = Vector3.one * (1f + 0.3f * Mathf.Sin(Mathf.Clamp01(time / 0.3f) * Mathf.PI));
			yield return null;
		}
		t.localScale = Vector3.one;
	}

	/// <summary>
	/// Adds moves one at a time, counting the text up. With addToTotal the level's total grows
	/// too, so the count of moves made stays the same (rewards); without it only the moves left
	/// grow (rescues).
	/// </summary>
	public IEnumerator MovesAddAnimation(bool withSound, bool addToTotal, int count)
	{
		for (int i = 0; i < count; i++)
		{
			moveCount++;
			if (addToTotal && totalMoves != -1)
				totalMoves++;
			updateMovesCountText(moveCount, true);
			if (withSound && moveAddSound != null && AudioManager.isSoundEnabled)
				transform.audio_playOneShot(moveAddSound);
			yield return new WaitForSeconds(0.15f);
		}
	}

	#endregion

	#region Panels

	/// <summary>
	/// The panel is hidden from view but stays enabled: PowerPanel forgets its powers when it is
	/// disabled, and a power lesson shows them all again through that list when it ends.
	/// </summary>
	public void HidePowerPanel()
	{
		PowerPanelBottom.transform.localScale = Vector3.zero;
	}

	public void ShowPowerPanel()
	{
		PowerPanelBottom.SetActive(true);
		PowerPanelBottom.transform.localScale = Vector3.one;
		SetPowerCounts();
	}

	public void HideSettingPanel()
	{
		SettingsPanel.SetActive(false);
	}

	public void ShowSettingPanel()
	{
		SettingsPanel.SetActive(true);
	}

	/// <summary>
	/// Shows the player's count of one power on its button in the power panel.
	/// </summary>
	public void setGamePowerTextCount(int powerId)
	{
		foreach (Transform power in PowerPanelBottom.transform)
		{
			if (power.name == "Power-" + powerId)
			{
				power.Find("count-button/txt-count").GetComponent<Text>().text = UserProfile.instance.GetPowerCount(powerId).ToString();
				return;
			}
		}
	}

	/// <summary>
	/// Refreshes the counts on every power button ("Power-N") of the power panel.
	/// </summary>
	public void SetPowerCounts()
	{
		if (UserProfile.instance == null)
			return;
		foreach (Transform power in PowerPanelBottom.transform)
		{
			int id;
			if (power.name.StartsWith("Power-") && int.TryParse(power.name.Substring(6), out id))
				power.Find("count-button/txt-count").GetComponent<Text>().text = UserProfile.instance.GetPowerCount(id).ToString();
		}
	}

	public void SetGhostCandyProgressContainerStatus(bool status)
	{
		TopPanel.transform.Find("GhostCandyProgressContainer").gameObject.SetActive(status);
	}

	#endregion

	#region Characters and objectives

	/// <summary>
	/// Called at the end of the mole's tornado animation: the mole's hole mask goes back on, so
	/// the mole is hidden again behind the board's edge.
	/// </summary>
	public void setMoleMask()
	{
		if (MoleCharacter.parent != null)
			MoleCharacter.parent.Find("mask").gameObject.SetActive(true);
	}

	/// <summary>
	/// Gives the boss objective back its normal look after a tutorial has enlarged it.
	/// </summary>
	public void MoleObjectiveAnimcall()
	{
		GameObject bossObj = TopPanel.transform.Find("bossObj").gameObject;
		iTween.Stop(bossObj);
		bossObj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Invoked by name a second after a replayed level's screen opens: fades the objectives in.
	/// </summary>
	public void ShowGameObjective()
	{
		ObjectiveRoot.gameObject.SetActive(true);
		if (GamePlaySounds.instance != null && GamePlaySounds.instance.objectiveInst != null && AudioManager.isSoundEnabled)
			transform.audio_playOneShot(GamePlaySounds.instance.objectiveInst);
	}

	#endregion

	#region Rescue

	/// <summary>
	/// Opens the rescue offer when the moves have run out. The level holds until it is answered.
	/// </summary>
	public void OpenRescueScreen()
	{
		isGamePaused = true;
		isRescueDone = false;
		HidePowerPanel();
		HideSettingPanel();
		// While the level counts in a running tournament, its warning of the score at stake comes
		// first, once until a rescue is used: continuing opens the rescue, closing loses the level.
		string warning = TournamentRescueScreen();
		if (warning != null)
		{
			doShowTournamentRescue = false;
			StackManager.instance.SpawnUIScreen(warning, false, 0.7f);
			return;
		}
		StackManager.instance.SpawnUIScreen("RescueScreen", false, 0.7f);
	}

	/// <summary>
	/// The tournament warning due before the rescue, or null: the star tournament's while this level's
	/// stars beat its best, else the Blast tournament's while the level has blasted its candies;
	/// neither once the player turned it off.
	/// </summary>
	string TournamentRescueScreen()
	{
		if (!doShowTournamentRescue || GamePlay.instance == null)
			return null;
		LevelData best = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
		int stars = GamePlay.instance.starsInLevel - (best != null && best.LevelScore > 0 ? best.LevelStar : 0);
		if (StarTournamentController.Instance != null && StarTournamentController.Instance.isTournamentStarted && StarTournamentTimerController.Instance.TournamentRemainingTime > 0
			&& stars > 0 && PlayerPrefs.GetInt("StarTournamentShowRescue", 0) == 0)
			return "StarTournamentRescueScreen";
		if (TournamentController.instance != null && TournamentTimerController.instance != null && TournamentTimerController.instance.TournamentRemainingTime > 0
			&& GamePlay.instance.TournamentBlastCounter > 0 && PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
			return "TournamentRescueScreen";
		return null;
	}

	/// <summary>
	/// The answer to the rescue offer. Rescued: the moves it gives are added (unless the caller
	/// already added them, or a spin reward brings them itself) and the level goes on. Declined:
	/// the level is lost and the fail screen opens.
	/// </summary>
	public void OnGameRescueFinished(bool isRescued, bool isFromVideo = false, bool isFromSpin = false)
	{
		isRescueDone = true;
		if (isRescued)
		{
			if (!isFromSpin && totalMoves != -1 && moveCount <= 0)
			{
				moveCount += isFromVideo ? videoRescueMoves : rescueMoves;
				updateMovesCountText(moveCount, true);
			}
			isPowerInUse = false;
			isGamePaused = false;
			InputController.instance.EnableInput();
		}
		else
		{
			isPowerInUse = true;
			isGamePaused = true;
			if (GamePlay.instance != null)
				GamePlay.instance.gameOver = true;
			if (GirlCharacter.gameObject.activeInHierarchy)
				GirlCharacter.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Sad", false);
			// A five-level tournament's lost level has its own fail screen, which sends the tournament
			// back to its first level.
			LevelTournament tournament = LevelTournamentManager.Instance.CurrentTournamentDetails;
			bool fiveLevels = TournamentManager.Instance.IsTournamentLevelRunning && tournament != null && tournament.tournamentType == TournamentTypes.Level_5;
			StackManager.instance.SpawnUIScreen(fiveLevels ? "LevelTournament_5_LevelFail" : "LevelFail", false, 0.7f);
		}
	}

	#endregion
}
