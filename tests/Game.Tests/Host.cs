using System;
using System.IO;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics, as Unity games do: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, on a new persistent folder unless one is given, with every
/// stand-in back at its defaults, and drives it as the player's host does.
/// </summary>
public static class Host
{
	public static string NewDataFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "match3-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>
	/// Loads the boot scene and runs it to the main menu; returns the menu. beforeScene runs once the
	/// stand-ins are reset and before the scene wakes: what the outside services hold at start.
	/// </summary>
	public static GameObject Boot(string dataPath = null, Action beforeScene = null)
	{
		Player.Reset();
		Amazon.DynamoDBv2.LocalTables.Reset();
		Billing.BillingService.Reset();
		Ads.AdNetwork.Reset();
		GameOn.GameOnService.Reset();
		Facebook.Unity.FB.ClearTestUser();
		AppsFlyer.Reset();
		// The game's statics start empty, as in a new process.
		LeaderBoardManager_LC.LeaderBoardDetails.Clear();
		LeaderBoardManager_LC.DummyLeaderBoardDetails.Clear();
		UserProfile.isRuntimeEpisode = false;
		Constants.showHelp = true;
		// The device's language is English, whatever the machine's.
		Application.systemLanguage = SystemLanguage.English;
		Application.persistentDataPath = dataPath ?? NewDataFolder();
		if (beforeScene != null)
			beforeScene();
		GameObject menu = BootScene.Load();
		RunUntil(() => StackManager.instance.PeekScreen() == menu, 10f);
		return menu;
	}

	/// <summary>
	/// Boots a returning player (past the intro, today's daily reward taken) whose furthest level is
	/// lastUnlockedLevel, and opens the map with the main menu's Play, waiting for firstScreen on top.
	/// seed runs once the scene is up: what the player's data and the back end hold then.
	/// </summary>
	public static void OpenMap(int lastUnlockedLevel = 2, Action seed = null, string firstScreen = "EpisodeScreen", string dataPath = null, Action beforeScene = null)
	{
		Boot(dataPath, beforeScene);
		if (seed != null)
			seed();
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(lastUnlockedLevel);
		RunUntil(() => InputController.canInput, 5f);
		Tap("MainMenu/MainMenu-Content/btn-play");
		RunRealTime(() => TopName == firstScreen && InputController.canInput, 10f);
	}

	/// <summary>From the map, plays level 1 through its pre-level screen.</summary>
	public static void StartLevel1()
	{
		Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		RunUntil(() => TopName == "BoostScreen" && InputController.canInput, 5f);
		Tap("BoostScreen/BoostScreen-Content/btn-play");
		RunUntil(() => TopName == "GamePlay" && InputController.canInput, 10f);
	}

	/// <summary>Plays the furthest level from the map and wins it with three stars, as the board's win sequence ends.</summary>
	public static void WinLevel()
	{
		Tap("EpisodeScreen/btn-play");
		RunUntil(() => TopName == "BoostScreen" && InputController.canInput, 5f);
		Tap("BoostScreen/BoostScreen-Content/btn-play");
		RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
		GamePlay gp = GamePlay.instance;
		gp.AddScore(System.Linq.Enumerable.Max(gp.starScores), Vector3.zero);
		gp.gameComplete = true;
		gp.sugerCrushComplete = true;
		RunUntil(() => TopName == "LevelComplete" || TopName == "LeaderBoardScreen", 10f);
	}

	/// <summary>Closes a won level's leaderboard with its button and waits for the level complete screen it opens.</summary>
	public static void CloseLeaderBoard()
	{
		RunUntil(() => TopName == "LeaderBoardScreen" && InputController.canInput, 10f);
		Tap("LeaderBoardScreen/MainContent/btn-gotit");
		RunUntil(() => TopName == "LevelComplete" && InputController.canInput, 10f);
	}

	/// <summary>Runs the frame loop until the condition holds; fails after the given game seconds.</summary>
	public static void RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0f; !condition(); t += 0.1f)
		{
			Assert.True(t < seconds, "timed out after " + seconds + " s; top screen: " + TopName);
			Player.Step(0.1f);
		}
	}

	/// <summary>Runs the frame loop in step with the clock, so answers from a local server arrive in game time.</summary>
	public static void RunRealTime(Func<bool> condition, float seconds)
	{
		for (float t = 0f; !condition(); t += 0.05f)
		{
			Assert.True(t < seconds, "timed out after " + seconds + " s; top screen: " + TopName);
			System.Threading.Thread.Sleep(20);
			Player.Step(0.05f);
		}
	}

	public static string TopName
	{
		get
		{
			GameObject top = StackManager.instance != null ? StackManager.instance.PeekScreen() : null;
			return top != null ? top.name : "none";
		}
	}

	/// <summary>Taps the UI button at the path, as the player's host does.</summary>
	public static void Tap(string path)
	{
		GameObject target = GameObject.Find(path);
		Assert.True(target != null, "no object at " + path);
		target.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
		Player.Step(0.1f);
	}
}
