using System;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The boot scene's objects, made as Unity would load the scene: the managers first, each on its own
/// GameObject, then the main menu under the UI canvas. Awake and OnEnable run as each is added.
/// </summary>
public static class BootScene
{
	/// <summary>The managers, in the order the scene wakes them.</summary>
	static readonly Type[] Managers =
	{
		typeof(IpAddressManager),
		typeof(UserProfile),
		typeof(DataBaseManager),
		typeof(UpdateManager),
		typeof(LevelDifficultiesGetter),
		typeof(SetHardLevelData),
		typeof(LocaleManager),
		typeof(LocaleManager_Balloon),
		typeof(AudioManager),
		typeof(OrientationDetector),
		typeof(ScreenTest),
		typeof(InputController),
		typeof(FrequencyManager),
		typeof(GameUIController),
		typeof(StackManager),
		typeof(FacebookManager),
		typeof(AppsFlyerManager),
		typeof(FirebaseController),
		typeof(GameAnalyticsController),
		typeof(FlurryController),
		typeof(AmazonAnalyticsManager),
		typeof(InAppDataManager),
		typeof(OfferController),
		typeof(InAppoffersManager),
		typeof(Paying_NonPayingMangaer),
		typeof(StartupOfferController),
		typeof(AdMobController),
		typeof(SpotAdsManager),
		typeof(LifeController),
		typeof(MegaBonusManager),
		typeof(TournamentController),
		typeof(TournamentTimerController),
		typeof(GameOnController),
		typeof(LeaderBoardManager_LC),
		typeof(ParticleSpawner),
	};

	/// <summary>Makes the scene's objects and returns the main menu.</summary>
	public static GameObject Load()
	{
		foreach (Type manager in Managers)
		{
			// The in-app manager is found by this name (MainScene.InitStartStuff), AppsFlyer's
			// callbacks by the one AppsFlyerManager.initAppsflyer gives.
			string name = manager == typeof(InAppDataManager) ? "Inappdatamanager" : manager == typeof(AppsFlyerManager) ? "AppsFlyerTrackerCallbacks" : manager.Name;
			GameObject go = new GameObject(name);
			if (manager == typeof(ParticleSpawner))
				go.AddComponent<PathologicalGames.SpawnPool>();
			go.AddComponent(manager);
		}
		// The scene's references to its data assets.
		LevelDifficultiesGetter.instance.levelDifficultiesInfo = Resources.Load<LevelDifficulties>("DataFiles/LevelDifficulties");
		SetHardLevelData.instance.episodehardlevelinfo = Resources.Load<EpidoseHardLevel>("DataFiles/EpidoseHardLevel");
		GameObject menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Screens/MainMenu"), GameUIController.instance.UICanvas.transform);
		menu.name = "MainMenu";
		return menu;
	}
}
