using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LannoLin.Controllers
{
	/// <summary>
	/// The screen stack. Every screen and popup is spawned from Resources under the UI canvas and
	/// pushed here; the back button (the screens' close buttons) closes the top one and shows the
	/// one below again. Full screens hide what lies beneath them; popups leave it visible.
	/// The map and the pre-level screen are spawned once at start ("prespawned") and only hidden
	/// when closed.
	/// </summary>
	public class StackManager : MonoBehaviour
	{
		public static StackManager instance;

		/// <summary>Raised with true and the screen's name when a screen is pushed, false when one is removed.</summary>
		public static event Action<bool, string> OnScreenStatusUpdatedEvent;

		/// <summary>Resources folder of the screen prefabs.</summary>
		public const string ScreenPath = "Prefabs/Screens/";

		/// <summary>Screens spawned at start and kept for the whole run.</summary>
		public List<PrespawedScreen> prespawedScreens = new List<PrespawedScreen>();
		/// <summary>Names of the screens prespawned at start when the list is empty.</summary>
		public string[] screensToPrespawn = new string[] { "EpisodeScreen", "BoostScreen" };

		/// <summary>Set by the tournament timer: the closed-tournament notice shows when the map is next on top.</summary>
		public bool DoCheckTournamentCloseFlow = false;
		/// <summary>Set after a purchase made from the rescue path: the rescue reopens when the shop closes.</summary>
		public bool doOpenRescueAfterSuccess = false;

		/// <summary>Decoration added to headers while the Halloween theme runs.</summary>
		public GameObject Theme_batEye;

		/// <summary>How long the first-launch intro waits before the first level starts.</summary>
		public float introDelay = 0.5f;

		readonly List<GameObject> screenStack = new List<GameObject>();
		// Screens being spawned (woken before they are pushed), and whether one of them closed
		// itself as it woke: it is closed once it is pushed, not the screen below it.
		int spawning;
		int closeWhenPushed;
		// Screens that cover the whole display: the ones below them are hidden while they are shown.
		readonly HashSet<string> fullScreens = new HashSet<string>() { "MainMenu", "EpisodeScreen", "GamePlay" };

		void Awake()
		{
			instance = this;
			// A new scene starts with no popups waiting for the map.
			EpisodeScreenManager.ClearPopupQueue();
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		void Start()
		{
			PrespawnScreens();
		}

		/// <summary>
		/// Spawns the listed screens once and hides them, so the map and the pre-level screen are
		/// ready (and reachable through prespawedScreens) before they are first shown.
		/// </summary>
		void PrespawnScreens()
		{
			if (prespawedScreens.Count > 0)
				return;
			foreach (string screenName in screensToPrespawn)
			{
				GameObject screen = InstantiateScreen(screenName);
				if (screen == null)
					continue;
				screen.SetActive(false);
				prespawedScreens.Add(new PrespawedScreen(screenName, screen));
			}
		}

		Transform ScreenParent()
		{
			if (GameUIController.instance != null && GameUIController.instance.UICanvas != null)
				return GameUIController.instance.UICanvas.transform;
			return transform;
		}

		GameObject InstantiateScreen(string screenName)
		{
			GameObject prefab = Resources.Load<GameObject>(ScreenPath + screenName);
			if (prefab == null)
			{
				Debug.LogError("StackManager: no screen prefab " + ScreenPath + screenName);
				return null;
			}
			GameObject screen = (GameObject)Instantiate(prefab, ScreenParent(), false);
			// Callers find screens by their plain name (PeekScreen().name == "BoostScreen"); a screen
			// saved inactive, whose scripts read it as they wake (SuperSaleShopScreen's timer), wakes
			// once named.
			screen.name = screenName;
			screen.SetActive(true);
			// A screen both leagues open under one name (League_Winner_Rewards) holds each league's
			// part in an inactive child named after it: the running league's part is shown.
			foreach (Transform part in screen.transform)
				if (part.name == (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast ? "Blast" : "Star"))
					part.gameObject.SetActive(true);
			return screen;
		}

		PrespawedScreen FindPrespawned(string screenName)
		{
			return prespawedScreens.FirstOrDefault(item => item != null && item.screenObject != null && item.screenName == screenName);
		}

		bool IsPrespawned(GameObject screen)
		{
			return prespawedScreens.Any(item => item != null && item.screenObject == screen);
		}

		bool IsFullScreen(GameObject screen)
		{
			return screen != null && fullScreens.Contains(screen.name);
		}

		/// <summary>
		/// Spawns the screen of that name (or shows its prespawned copy) on top of the stack and
		/// returns it. A full screen (hidePrevious) hides the screen below once the delay has run,
		/// while it animates in; taps are held back for the same delay.
		/// </summary>
		public GameObject SpawnUIScreen(string screenName, bool hidePrevious = false, float delay = 0f)
		{
			GameObject previous = PeekScreen();
			GameObject screen = null;
			int depth = ++spawning;
			PrespawedScreen prespawned = FindPrespawned(screenName);
			if (prespawned != null)
			{
				screen = prespawned.screenObject;
				// A prespawned screen already in the stack is moved to the top.
				screenStack.Remove(screen);
				if (previous == screen)
					previous = PeekScreen();
				screen.transform.SetParent(ScreenParent(), false);
				screen.SetActive(true);
			}
			else
			{
				screen = InstantiateScreen(screenName);
			}
			spawning--;
			if (screen == null)
				return null;
			screen.transform.SetAsLastSibling();
			if (hidePrevious)
				fullScreens.Add(screenName);
			PushScreen(screen);

			if (delay > 0f && InputController.instance != null && InputController.canInput)
				InputController.instance.DisableInputForDelay(delay);
			if (hidePrevious && previous != null && previous != screen)
				StartCoroutine(HideScreenAfterDelay(previous, screen, delay));
			if (closeWhenPushed == depth)
			{
				closeWhenPushed = 0;
				OnBackButtonPressed();
			}
			return screen;
		}

		IEnumerator HideScreenAfterDelay(GameObject previous, GameObject cover, float delay)
		{
			if (delay > 0f)
				yield return new WaitForSeconds(delay);
			// Still covered: the full screen is in the stack above it.
			if (previous != null && cover != null && screenStack.Contains(cover))
			{
				int coverIndex = screenStack.IndexOf(cover);
				int previousIndex = screenStack.IndexOf(previous);
				if (previousIndex < coverIndex)
				{
					// Everything from the previous screen down to the next full screen goes.
					for (int i = previousIndex; i >= 0; i--)
					{
						if (screenStack[i] == null)
							continue;
						screenStack[i].SetActive(false);
						if (IsFullScreen(screenStack[i]))
							break;
					}
				}
			}
		}

		/// <summary>
		/// Instantiates a prefab from Resources; with fromPrefabsFolder the path is under
		/// "Prefabs/". The object is not added to the stack.
		/// </summary>
		public GameObject SpawnPrefabFromResources(string path, bool fromPrefabsFolder)
		{
			string fullPath = fromPrefabsFolder ? "Prefabs/" + path : path;
			GameObject prefab = Resources.Load<GameObject>(fullPath);
			if (prefab == null)
			{
				Debug.LogError("StackManager: no prefab " + fullPath);
				return null;
			}
			GameObject spawned = (GameObject)Instantiate(prefab);
			spawned.name = prefab.name;
			return spawned;
		}

		public void PushScreen(GameObject screen)
		{
			if (screen == null)
				return;
			screenStack.Remove(screen);
			screenStack.Add(screen);
			invokeScreenStatusMethod(true, screen.name);
		}

		/// <summary>Takes the top screen off the stack and returns it; the caller decides what becomes of it.</summary>
		public GameObject PopScreeen()
		{
			RemoveDestroyedScreens();
			if (screenStack.Count == 0)
				return null;
			GameObject top = screenStack[screenStack.Count - 1];
			screenStack.RemoveAt(screenStack.Count - 1);
			invokeScreenStatusMethod(false, top.name);
			return top;
		}

		/// <summary>The top screen, or null when the stack is empty.</summary>
		public GameObject PeekScreen()
		{
			RemoveDestroyedScreens();
			if (screenStack.Count == 0)
				return null;
			return screenStack[screenStack.Count - 1];
		}

		/// <summary>True when the screen is anywhere in the stack.</summary>
		public bool IsInStack(GameObject screen)
		{
			return screen != null && screenStack.Contains(screen);
		}

		void RemoveDestroyedScreens()
		{
			// A screen destroyed by its own code compares equal to null.
			screenStack.RemoveAll(item => item == null);
		}

		/// <summary>
		/// Closes the top screen: its own back handler (INavigationController.OnBackButton) may
		/// refuse. The closed screen is destroyed, or hidden when prespawned; the screens below it
		/// are shown again down to the next full screen. The bottom screen is never closed.
		/// With animate the screen plays its window transition before it goes.
		/// </summary>
		public void OnBackButtonPressed(bool animate = false)
		{
			if (spawning > 0)
			{
				closeWhenPushed = spawning;
				return;
			}
			GameObject top = PeekScreen();
			if (top == null || screenStack.Count < 2)
				return;
			INavigationController navigation = FindNavigation(top);
			if (navigation != null && !navigation.OnBackButton())
				return;

			PopScreeen();
			CloseScreen(top, animate);
			ShowTopScreen();
			AfterScreenClosed(top);
		}

		INavigationController FindNavigation(GameObject screen)
		{
			foreach (MonoBehaviour behaviour in screen.GetComponents<MonoBehaviour>())
			{
				INavigationController navigation = behaviour as INavigationController;
				if (navigation != null)
					return navigation;
			}
			return null;
		}

		void CloseScreen(GameObject screen, bool animate)
		{
			WindowTransition transition;
			// TryGetComponent: a screen without a transition must not get one.
			if (animate && screen.activeInHierarchy && screen.TryGetComponent<WindowTransition>(out transition) && transition.isActiveAndEnabled)
			{
				// The transition hides or destroys it when done, as it is no longer in the stack.
				transition.OnWindowDespawn();
			}
			else if (IsPrespawned(screen))
			{
				screen.SetActive(false);
			}
			else
			{
				Destroy(screen);
			}
		}

		/// <summary>Shows the top screen and, when it is a popup, the screens beneath it down to a full screen.</summary>
		void ShowTopScreen()
		{
			for (int i = screenStack.Count - 1; i >= 0; i--)
			{
				GameObject screen = screenStack[i];
				if (!screen.activeSelf)
					screen.SetActive(true);
				if (IsFullScreen(screen))
					break;
			}
		}

		void AfterScreenClosed(GameObject closed)
		{
			string closedName = closed.name;
			GameObject top = PeekScreen();
			if (top == null)
				return;
			if ((closedName == "LevelComplete" || closedName.EndsWith("LevelFail")) && top.name == "GamePlay")
			{
				// The level's result screen closed: the level is over and the map shows again.
				StartCoroutine(LeaveLevel(closed, top));
			}
			else if (doOpenRescueAfterSuccess && (closedName.Contains("Shop") || closedName.Contains("Sale")))
			{
				doOpenRescueAfterSuccess = false;
				SpawnUIScreen("Rescue", false, 0.5f);
			}
			else if (DoCheckTournamentCloseFlow && top.name == "EpisodeScreen")
			{
				DoCheckTournamentCloseFlow = false;
				SpawnUIScreen("LevelTournament_Closed", false);
			}
			else if (top.name == "EpisodeScreen" && EpisodeScreenManager.instance != null)
			{
				// Back on the map: its queued popups go on.
				EpisodeScreenManager.instance.callOtherPopupcode();
			}
		}

		/// <summary>
		/// Once the result screen has gone (its own close still reads the level), closes the play
		/// screen and the pre-level screen left beneath it, down to the map (or the menu), which
		/// shows again and goes on from its EpisodeData.
		/// </summary>
		IEnumerator LeaveLevel(GameObject resultScreen, GameObject gamePlay)
		{
			while (resultScreen != null && resultScreen.activeInHierarchy)
				yield return null;
			if (PeekScreen() != gamePlay)
				yield break;
			CloseScreen(PopScreeen(), false);
			while (screenStack.Count > 1 && !IsFullScreen(PeekScreen()))
				CloseScreen(PopScreeen(), false);
			ShowTopScreen();
		}

		/// <summary>Hides the map (prespawned or in the stack) when a level starts from the pre-level screen.</summary>
		public void DisableEpisodeScreen()
		{
			PrespawedScreen episode = FindPrespawned("EpisodeScreen");
			if (episode != null)
			{
				episode.screenObject.SetActive(false);
				return;
			}
			GameObject inStack = screenStack.FirstOrDefault(item => item != null && item.name == "EpisodeScreen");
			if (inStack != null)
				inStack.SetActive(false);
		}

		/// <summary>
		/// Shows the common message popup with the localised title and message. Without
		/// showCloseButton only its OK button closes it.
		/// </summary>
		public GameObject ShowMessage(string titleId, string messageId, bool showCloseButton = true)
		{
			GameObject popup = SpawnUIScreen("CommonPopup", false, 0.5f);
			if (popup == null)
				return null;
			CommonPopup common = popup.GetComponent<CommonPopup>();
			string title = LocaleManager.instance != null ? LocaleManager.instance.GetTextFromID(titleId) : titleId;
			string message = LocaleManager.instance != null ? LocaleManager.instance.GetTextFromID(messageId) : messageId;
			if (common.txtTitle != null)
				common.txtTitle.text = title;
			if (common.txtContent != null)
				common.txtContent.text = message;
			if (common.btnNegative != null)
				common.btnNegative.gameObject.SetActive(false);
			if (common.btnPositive != null)
				common.btnPositive.gameObject.SetActive(true);
			if (common.btnClose != null)
				common.btnClose.gameObject.SetActive(showCloseButton);
			Debug.Log("Message: " + title + ": " + message);
			return popup;
		}

		/// <summary>Opens the shop, telling it which screen sent the player there ("Rescue", "BoostScreen9", ...).</summary>
		public GameObject OpenShopScreen(string lastScreen)
		{
			ShopScreen.lastScreen = lastScreen;
			return SpawnUIScreen("ShopScreen", false, 0.5f);
		}

		/// <summary>Tells the listeners that a screen opened (true) or closed (false).</summary>
		public void invokeScreenStatusMethod(bool isOpened, string screenName)
		{
			if (OnScreenStatusUpdatedEvent != null)
				OnScreenStatusUpdatedEvent(isOpened, screenName);
		}

		/// <summary>
		/// First launch: the first level starts straight from the main menu (the main menu's own
		/// playFirstlaunch puts the map and the pre-level screen beneath it), then the intro story
		/// step shows over the board.
		/// </summary>
		IEnumerator StartIntroAnim()
		{
			EpisodeScreenManager.IntroAnimationRunning = true;
			if (InputController.instance != null)
				InputController.instance.DisableInput();
			yield return new WaitForSeconds(introDelay);
			MainScene mainMenu = null;
			foreach (GameObject screen in screenStack)
			{
				if (screen != null && screen.TryGetComponent<MainScene>(out mainMenu))
					break;
			}
			if (mainMenu != null)
				mainMenu.Invoke("playFirstlaunch", 0f);
			yield return new WaitForSeconds(1.5f);
			GameObject intro = SpawnUIScreen("StoryStep-1-Intro", false, 0.5f);
			while (intro != null && screenStack.Contains(intro))
				yield return null;
			EpisodeScreenManager.IntroAnimationRunning = false;
		}
	}
}
