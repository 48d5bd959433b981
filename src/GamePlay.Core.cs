using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// GamePlay's state and the board helpers its other parts call: the board list, the level's
/// objectives and counters, the match search, clearing, refilling and scoring.
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	public static GamePlay instance;

	#region Board
	/// <summary>The cells, _BlockList[row][column]; row 0 is the top row.</summary>
	public List<List<BlockManager>> _BlockList = new List<List<BlockManager>>();
	public int TotalRowCount;
	public int TotalColumnCount;
	/// <summary>Distance between two cell centres in world units.</summary>
	public float CellSize = 0.8f;
	public float BlockMoveTime = 0.2f;
	public float candyLandTime = 0.1f;
	public float SwapTime = 0.2f;
	public float aspectDiff = 1f;

	public List<BlockManager> affectedBlock = new List<BlockManager>();
	public List<BlockManager> affectedBlockTemp = new List<BlockManager>();
	public List<int> affectedColumns = new List<int>();
	public List<int> columnWithUpdate = new List<int>();
	public List<BlockManager> matchedBlock = new List<BlockManager>();
	public List<BlockManager> EmptyBlockTopStack = new List<BlockManager>();
	public List<BlockManager> EmptyBlockTopStackTemp = new List<BlockManager>();
	public List<BlockManager> GetEntireLineBlockList = new List<BlockManager>();
	public List<BlockManager> downgradedBlocks = new List<BlockManager>();
	public List<StickManager> downgradedSticks = new List<StickManager>();
	public List<GameObject> destroyedObject = new List<GameObject>();
	/// <summary>Power candies whose blast has gone off; a candy leaves it when it is reused.</summary>
	readonly HashSet<GameObject> firedPowers = new HashSet<GameObject>();
	public List<int> teleportColumns = new List<int>();
	public List<int> DoneTeleportForThisCol = new List<int>();
	public List<int> colsWithRays = new List<int>();
	public List<int> rowsWithRays = new List<int>();
	public List<BlockManager> checkedForAdding = new List<BlockManager>();
	public List<GameObject> collectedDrops = new List<GameObject>();
	public List<BlockManager> objectDList = new List<BlockManager>();

	// Blocks queued by addToMatchedBlock, with the case each was queued under, until
	// UpdateMatchBlocks clears them.
	readonly List<BlockManager> blocksToClear = new List<BlockManager>();
	readonly List<int> blocksToClearCase = new List<int>();
	readonly List<bool> blocksToClearByMatch = new List<bool>();
	// Candies that left the board, kept for reuse by GetNewCandy.
	readonly List<GameObject> recycledCandies = new List<GameObject>();
	#endregion

	#region Level and objectives
	/// <summary>Objective flags by index: 0 score, 1 jelly, 2 orders, 3 stone, 4 princess, 5
	/// ingredients, 6 flowers, 7 special objects, 8 boss, 9 bear, 10 yeti. A flag goes false when
	/// its objective is met.</summary>
	public bool[] objectives = new bool[11];
	public List<int> orderNo = new List<int>();
	public List<int> orderCounts = new List<int>();
	public int targetScore;
	public int[] starScores = new int[0];
	public int levelScore;
	public int starsInLevel;
	public bool ShouldUpdateScore;
	/// <summary>"Moves" or "Time".</summary>
	public string mode = "Moves";
	public int timeCounter;
	public bool keepOn;
	public int MovingMode;
	public int PowerMultiplier = 1;
	/// <summary>Power made by a four in a row: 1 for a vertical swipe (up stripe), 2 for a
	/// horizontal one (side stripe).</summary>
	public int TouchSwipeDirection = 1;
	public string ThemedCandyNo = "1";
	public string extraTime = "5";
	public int extraMove = 5;

	public bool gameComplete;
	public bool gameOver;
	public bool askedOnce;
	public bool sugerCrushComplete;
	public bool skipedLevelCompleteProcess;
	public bool isAutoMatchOn;
	public bool finishMoveCalled;
	/// <summary>Set until the end of the move that settles the new board, which uses no move.</summary>
	public bool boardGenerateMove = true;
	public bool checkAgainAfterMove;
	public bool haveMatch;
	public bool shuffling;
	public bool noMatchCase;
	public bool checkColumns;
	public int matches;
	public int match3Counts;
	public int contPowerCount;
	public int contCandyCount;
	public int lastCandyBreak;
	public int RescueUseCountInLevel;
	public int SeasonTournamentCounter;
	public int TournamentBlastCounter;
	public bool ShowTournamentParticle = true;
	public bool ShowGhostTournamentParticle;
	public bool changeGirlAnimState;
	public int moveTimeCounter;
	public int newCandyCounter;

	public Text jellyTxt, stoneTxt, ingTxt, flowerText, spObjText, princessTxt;
	public Text candy1Txt, candy2Txt, candy3Txt, candy4Txt, candy5Txt, candy6Txt, candy7Txt;
	public Text stripeStripeTxt, stripeWrapTxt, stripeChocTxt, stripeSpecTxt, wrapWrapTxt, wrapChocTxt, wrapSpecTxt;
	public Text chocChocTxt, chocSpecTxt, specSpecTxt, stripeTxt, wrapTxt, chocTxt, surPowTxt, objBreakTxt;
	public Text colBlastTxt, openCloseTxt, lockTxt, specTxt, bugPosTxt, bugNegTxt, eggPosTxt, eggNegTxt;
	public Text objBTxt, objATxt, CherryTxt, ringTxt, sixLayerTxt, partypackTxt, colDiamondTxt, coneTxt;
	public Text parachuteTxt, icecreamTxt, starObjectTxt, candyBagTxt, butterflyObjTxt, movingObjectTxt, jarObjTxt, spreadJamTxt;
	public Text scoreTextPortrait, scoreTextLandscape;

	public int jellyCounter, stoneCounter, ingCounter, totalFlower, spObjCounter;
	public int candy1Counter, candy2Counter, candy3Counter, candy4Counter, candy5Counter, candy6Counter, candy7Counter;
	public int stripeStripe, stripeWrap, stripeChoc, stripeSpec, wrapWrap, wrapChoc, wrapSpec;
	public int chocChoc, chocSpec, specSpec, stripeCounter, wrapCounter, chocolateCounter, specialCounter, wrapBlast;
	public int surprisePowerCandyCounter, ObjectBreakCounter, colorBlastCounter, openCloseCounter, lockCounter, keyCounter;
	public int bugPosCounter, bugNegCounter, eggPosCounter, eggNegCounter, objACounter, objBCounter, CherryCounter;
	public int ringggCounter, sixLayerCounter, partypackObjCounter, colorDiamondCounter, coneCounter, parachuteCounter;
	public int icecreamCounter, starObjCounter, candyBagCounter, butterflyObjCounter, movingObjectCounter, jarCounter, spreadJamCounter;
	public int popsicleLayersBroken;
	public int smallYetiCounter;
	public int totalBoss;
	#endregion

	#region Level features
	public List<List<BlockManager>> positiveAreas = new List<List<BlockManager>>();
	public List<List<BlockManager>> princessBlocks = new List<List<BlockManager>>();
	public List<List<BlockManager>> princessBlocksList = new List<List<BlockManager>>();
	public List<List<BlockManager>> ringggBlocks = new List<List<BlockManager>>();
	public List<List<BlockManager>> ringggBlocksList = new List<List<BlockManager>>();
	public List<List<BlockManager>> coneBlocks = new List<List<BlockManager>>();
	public List<List<BlockManager>> coneBlocksList = new List<List<BlockManager>>();
	public List<List<BlockManager>> bearBlocks = new List<List<BlockManager>>();
	public List<List<BlockManager>> bearBlocksList = new List<List<BlockManager>>();
	public List<List<BlockManager>> wormsBlocksList = new List<List<BlockManager>>();
	public List<BlockManager> InfectedBlocks = new List<BlockManager>();
	public List<BlockManager> sixLayerDowngraded = new List<BlockManager>();
	public List<BlockManager> colorDiamondExitColumns = new List<BlockManager>();
	public List<BlockManager> ingExit = new List<BlockManager>();
	public List<BlockManager> doneForMegaBlast = new List<BlockManager>();
	public List<BlockManager> incrementedBlocks = new List<BlockManager>();
	public List<BlockManager> bugsNotToReset = new List<BlockManager>();
	public List<BlockManager> affectedEggInThisMove = new List<BlockManager>();
	public BlockManager StarObjExitBlock;
	public List<StickManager> groupOfStick = new List<StickManager>();
	public List<RingggManager> groupOfRinggg = new List<RingggManager>();
	public bool isStickUsed;
	public bool fillPrincess;
	public bool infect;

	public List<GameObject> bombContainer = new List<GameObject>();
	public List<GameObject> allBombCounter = new List<GameObject>();
	public List<GameObject> colorBlastContainer = new List<GameObject>();
	public List<GameObject> colorDiamondContainer = new List<GameObject>();
	public List<GameObject> jarContainer = new List<GameObject>();
	public List<GameObject> counterObjContainer = new List<GameObject>();
	public List<GameObject> counterObjContainerFromTop = new List<GameObject>();
	public List<GameObject> LockContainer = new List<GameObject>();
	public List<GameObject> locksReadyToBlast = new List<GameObject>();
	public List<GameObject> partypackContainer = new List<GameObject>();
	public List<GameObject> generatePartypack = new List<GameObject>();
	public List<GameObject> generateColorBlast = new List<GameObject>();
	public List<GameObject> generateSurprisePower = new List<GameObject>();
	public List<GameObject> surprisePowerCandyContainer = new List<GameObject>();
	public List<GameObject> completedHoneyComb = new List<GameObject>();
	public List<GameObject> completedJar = new List<GameObject>();
	public List<GameObject> destroyJar = new List<GameObject>();
	public List<GameObject> ingList = new List<GameObject>();
	public List<GameObject> ingReadyToGet = new List<GameObject>();
	public List<GameObject> rainbowList = new List<GameObject>();
	public List<GameObject> StarObjects = new List<GameObject>();
	public List<GameObject> splashedObject = new List<GameObject>();
	public List<GameObject> flowerContainer = new List<GameObject>();
	public List<GameObject> iceCreamFillerContainer = new List<GameObject>();
	public List<GameObject> CandybagContainer = new List<GameObject>();
	public List<GameObject> smallYetiContainer = new List<GameObject>();
	public List<GameObject> movingUpObjectList = new List<GameObject>();
	public List<GameObject> movingDownObjectList = new List<GameObject>();
	public List<GameObject> doneRings = new List<GameObject>();
	public List<int> doneFromTopForMove = new List<int>();
	public List<int> generateBunchCandyNo = new List<int>();
	public List<int> ColorToDisplayForBoss = new List<int>();
	public List<int> IcebagColorsForPlusOne = new List<int>();
	public List<int> IceBagExitColumns = new List<int>();
	public List<int> ringggColours = new List<int>();
	public List<int> candyBagToBringForceFully = new List<int>();
	public bool bringCandybagForcefully;
	/// <summary>The lines of its colour a candy bag takes to fill.</summary>
	public int candyBagFill = 3, jarPretzels = 3;

	// Pieces that fall from the top: kind, how many, every how many moves ("3" or "3/5/8").
	public List<int> topNo = new List<int>();
	public List<int> topCounts = new List<int>();
	public List<string> topInterval = new List<string>();
	public List<string> topCounter = new List<string>();
	public List<int> topCounterId = new List<int>();
	public List<int> FromToMultipleObjIndexes = new List<int>();
	public List<int> fromTopIdToFall = new List<int>();
	public int dropAutoMatchCount, pretzelAutoMatchCount, shellAutoMatchCount, twoLayeredShellAutoMatchCount;

	public List<int> topMovingObjId = new List<int>();
	public List<int> topMovingObjCount = new List<int>();
	public List<string> topMovingObjInterval = new List<string>();
	public List<int> topMovingObjAddMove = new List<int>();
	public List<int> topMovingObjAddCounter = new List<int>();
	public List<int> bottomMovingObjId = new List<int>();
	public List<int> bottomMovingObjCount = new List<int>();
	public List<string> bottomMovingObjInterval = new List<string>();
	public List<int> bottomMovingObjAddMove = new List<int>();
	public List<int> bottomMovingObjAddCounter = new List<int>();

	public List<int> swipeRowId = new List<int>();
	public List<int> swipeRowInterval = new List<int>();
	public List<int> swipeRowDirection = new List<int>();
	public List<int> swipeColId = new List<int>();
	public List<int> swipeColInterval = new List<int>();
	public List<int> swipeColDirection = new List<int>();

	public List<int> bossAttackInterval = new List<int>();
	public List<int> bossAttacksList = new List<int>();
	public List<int> bossAttacksListProb = new List<int>();
	public List<int> posAreaPowersList = new List<int>();
	public List<int> posAreaPowersProb = new List<int>();
	public List<int> surprisePowersList = new List<int>();
	public List<int> surprisePowersProb = new List<int>();
	public List<int> candyProbability = new List<int>();
	public List<int> iceCreamProbability = new List<int>();

	public int bombMoves, rockInterval, partypackCount;
	public int normalHcCount, blueHcCount, orangeHcCount, purpleHcCount, yellowHcCount, greenHcCount, redHcCount, pinkHcCount;
	public int FillerObjectCount, previousFillerNo;
	public bool StaticIceFillerGenerated;
	public int YetiAttackMode = -1;
	public int stunnedMove;
	public bool isSmallYetiMode;
	/// <summary>In small-yeti mode: the small yetis hop every this many moves.</summary>
	public int smallYetiMoveCount;
	public bool isCreatingAnimStarted;
	public bool isMoleHitStart;
	public bool isWarmHit;
	public float TotalAddedMoleHealth;
	public float TotalReducedMoleHealth;
	public GameObject healthBar, healthBarYellow, healthBarRed;
	public bool checkedYetiAttackForFirstMove;
	public int destroyedCollectibles, collectedSmallYetis, fishCollectCombo = 1;
	public float speedCount = 0.6f;
	public int hitCount;
	#endregion

	#region Per-turn flags
	public bool cageOpenDone, cageCloseDone, cageBreakDone, spreadjamDestroyCalled, frogJumpCalled, powerGenerated;
	public bool shownBlackBg, ping, splashDone, wallnutBreakFullDone, wallnutBreakHalfDone, pretzelDestroyDone;
	public bool webBlastLowDone, webBlastHighDone, shouldPlayLayerBreakSound = true;
	public float delayForMixer, delayForIcecubes, delayForRinggg;
	public int colorblastSoundCounter = 1, waterDropSoundCounter = 1;
	public bool isCountIncreaseSoundPlayed, isCnadyLandSoundPlayed, isFromTwoRainbow;
	public bool isCounterLaughed, isCounterCreatedObject, isCounterSplashDone;
	public bool doneCheckingForStar, generateSquareMatch, shouldGenerateSquareMatch, isJumpDone;
	public bool isWaterDropAdded, isPretzelAdded, isShellAdded, isTwoLayeredShellAdded, isFromSwipe;
	public bool shouldShowSatisfaction = true, shouldCallTrophyPowers, shouldCallBoostPowers, isRocketPowerSelectedFromBoost;
	public bool starReached;
	#endregion

	#region Screen parts and help stages
	public Transform ObjectiveRootContainer, TableObjectiveContainer, dustbinContainer;
	public Transform GirlCharacterContainer, MoleCharacterContainer, YetiCharacterContainer, PandaCharacterContainer;
	public GameObject BlackBgDynamic;
	public bool helpLevel;
	public int helpMatch4Stage, helpMatch5Stage, helpMatchEggStage, helpMatchLTStage, helpBossStage, helpMatchonePlusStage;
	public int helpCountPowerStage, helpSwapPowerStage, helpMatchDropStage, helpIceCubePowerStage, helpBombPowerStage;
	public int helpMatchMixtureStage, helpBigBombStage, helpMatchNewGiftStage, helpSurprisePowerStage, helpMatchSixLayerStage;
	public int helpIceBagStage, helpWormStage, helpPopsticleStage, helpIceFillerStage, helpCounterObjStage, helpYetiStage;
	public int HelpCandyBagStage, helpStickStage, helpTeleporterStage, helpCollectibleStage, helpSmallYetiStage;
	public int helpJellyMonsterStage, helpPositiveAreaStage, helpPretzelJarStage, helpSpreadJamStage, helpMysteryObjStage;
	public int helpOpenCloseStage, helpMatchStripeWrap, helpCookieBreakerPowerStage, helpDecorativeStage, helpDoubleCounter;
	public int helpMatchoneRemoveStage;
	#endregion

	// Colour tables for the power-change particle, 0..255 per channel, picked by radmNumm.
	public int[] r = { 255, 66, 255, 155, 255, 76, 240 };
	public int[] g = { 60, 134, 152, 89, 222, 187, 90 };
	public int[] b = { 60, 244, 0, 182, 23, 23, 200 };
	public int radmNumm;

	void Awake ()
	{
		instance = this;
		objectives = new bool[11];
	}

	void Start ()
	{
		radmNumm = UnityEngine.Random.Range (0, r.Length);
		if (GameProcess.instance != null && GameProcess.instance.boardCam != null) {
			// Keeps board-space effects in step with the board camera's size against the default 5.
			aspectDiff = GameProcess.instance.boardCam.orthographicSize / 5f;
			if (aspectDiff <= 0f)
				aspectDiff = 1f;
		}
	}

	void OnEnable ()
	{
		IT_Gesture.onSwipeE += OnBoardSwipe;
		IT_Gesture.onTouchDownE += OnBoardTouch;
		IT_Gesture.onTouchUpE += OnBoardTap;
		AudioManager.OnMusicChangeEvent += OnMusicChangeEvent;
	}

	void OnDisable ()
	{
		IT_Gesture.onSwipeE -= OnBoardSwipe;
		IT_Gesture.onTouchDownE -= OnBoardTouch;
		IT_Gesture.onTouchUpE -= OnBoardTap;
		AudioManager.OnMusicChangeEvent -= OnMusicChangeEvent;
	}

	void OnDestroy ()
	{
		if (instance == this)
			instance = null;
	}

	#region Swipe input
	/// <summary>
	/// A drag on the board: the cell under the drag's start is swapped with its neighbour in the
	/// drag's main direction, when play allows a move now.
	/// </summary>
	void OnBoardSwipe (SwipeInfo sw)
	{
		if (!CanTakeMove ())
			return;
		BlockManager first = GetBlockAtScreenPoint (sw.startPoint);
		if (first == null)
			return;
		Vector2 dir = sw.direction;
		if (dir.sqrMagnitude < 1f)
			dir = sw.endPoint - sw.startPoint;
		if (dir.sqrMagnitude < 1f)
			return;
		BlockManager second;
		// Screen y grows upward while row 0 is the top row, so an upward drag goes to the up
		// neighbour.
		if (Mathf.Abs (dir.x) >= Mathf.Abs (dir.y)) {
			second = dir.x > 0 ? first._RightAdjacentBlock : first._LeftAdjacentBlock;
			TouchSwipeDirection = 2;
		} else {
			second = dir.y > 0 ? first._UpAdjacentBlock : first._DownAdjacentBlock;
			TouchSwipeDirection = 1;
		}
		TrySwipe (first, second);
	}

	/// <summary>
	/// A turn holds input off until it ends. isAutoMatchOn is not asked: the end of a turn gives
	/// input back before it clears the flag.
	/// </summary>
	bool CanTakeMove ()
	{
		if (gameOver || gameComplete || shuffling)
			return false;
		if (!InputController.canInput || !DataBaseManager.allowTouch)
			return false;
		if (GamePlayUI.instance != null && (GamePlayUI.instance.isGamePaused || GamePlayUI.instance.isPowerInUse))
			return false;
		if (GamePlayUI.instance != null && GamePlayUI.instance.totalMoves != -1 && GamePlayUI.instance.moveCount <= 0 && !mode.Equals ("Time"))
			return false;
		return _BlockList.Count > 0;
	}

	/// <summary>Starts the swap of two neighbouring cells if both hold a movable candy.</summary>
	public bool TrySwipe (BlockManager first, BlockManager second)
	{
		if (first == null || second == null || first._Candy == null || second._Candy == null)
			return false;
		if (!first.IsCandyBlock || !second.IsCandyBlock)
			return false;
		if (!first._AdjacentBlocks.Contains (second))
			return false;
		if (!IsSwappable (first._Candy) || !IsSwappable (second._Candy))
			return false;
		// Nothing swaps across a stick.
		if (MatchIndicator.instance != null && MatchIndicator.instance.StickInbetween (first, second))
			return false;
		if (!HelpAllowsSwipe (first, second))
			return false;
		InputController.instance.DisableInput ();
		if (MatchIndicator.instance != null)
			MatchIndicator.instance.StopHint ();
		StartCoroutine (SwipeThisCandys (first, second, true, true));
		return true;
	}

	/// <summary>
	/// On the first level's tutorial only the taught swipes are taken: first the candy above row
	/// 3's gap down into it (a line of four), then the stripe it makes. Each taught swipe moves
	/// the tutorial on to its next step.
	/// </summary>
	bool HelpAllowsSwipe (BlockManager first, BlockManager second)
	{
		// The stage is read first: the tutorial component is only asked for while it runs.
		if ((helpMatch4Stage != 1 && helpMatch4Stage != 2) || _BlockList.Count < 4 || _BlockList [3].Count < 5)
			return LessonAllowsSwipe (first, second);
		HelpMatch4 help = GetComponent<HelpMatch4> ();
		if (help == null)
			return true;
		BlockManager above = _BlockList [2] [4], gap = _BlockList [3] [4];
		if (helpMatch4Stage == 1) {
			if (!((first == above && second == gap) || (first == gap && second == above)))
				return false;
			helpMatch4Stage = 2;
			help.finish1Start2 ();
		} else if (helpMatch4Stage == 2) {
			if (first != gap && second != gap)
				return false;
			helpMatch4Stage = 0;
			help.finish2Start3 ();
		}
		return true;
	}

	/// <summary>
	/// The other lessons of the first episode, and those of the counters and the candy and ice
	/// bags, take, at each swipe step, only the swipe their hand shows (the two cells the step
	/// leaves lit); it moves the lesson on to its next stage and step. A step that waits for a tap
	/// or for its OK button takes no swipe.
	/// </summary>
	bool LessonAllowsSwipe (BlockManager first, BlockManager second)
	{
		HelpMatchEgg egg = helpMatchEggStage != 0 ? GetComponent<HelpMatchEgg> () : null;
		if (egg != null) {
			if (helpMatchEggStage == 1)
				return TaughtSwipe (first, second, 2, 2, 3, 2, ref helpMatchEggStage, 2, egg.finish1Start2);
			if (helpMatchEggStage == 2)
				return TaughtSwipe (first, second, 0, 5, 1, 5, ref helpMatchEggStage, 3, egg.finish2Start3);
			return false;
		}
		HelpMatch5 match5 = helpMatch5Stage != 0 ? GetComponent<HelpMatch5> () : null;
		if (match5 != null) {
			if (helpMatch5Stage == 1)
				return TaughtSwipe (first, second, 3, 3, 4, 3, ref helpMatch5Stage, 2, match5.finish1Start2);
			if (helpMatch5Stage == 3)
				return TaughtSwipe (first, second, 4, 3, 4, 4, ref helpMatch5Stage, 0, match5.finish4End);
			return false;
		}
		HelpBoss boss = helpBossStage != 0 ? GetComponent<HelpBoss> () : null;
		if (boss != null) {
			if (helpBossStage == 1)
				return TaughtSwipe (first, second, 4, 5, 4, 6, ref helpBossStage, 2, boss.finish1Start2);
			if (helpBossStage == 2)
				return TaughtSwipe (first, second, 5, 6, 6, 6, ref helpBossStage, 3, boss.finish3Start4);
			// finish3Start4 gives the board back: its card waits for a move, even when the taught swipe made no line.
			return helpBossStage == 3;
		}
		HelpMatchOnePlus onePlus = helpMatchonePlusStage != 0 ? GetComponent<HelpMatchOnePlus> () : null;
		if (onePlus != null) {
			if (helpMatchonePlusStage == 1)
				return TaughtSwipe (first, second, 2, 4, 3, 4, ref helpMatchonePlusStage, 2, onePlus.finish1Start2);
			if (helpMatchonePlusStage == 2)
				return TaughtSwipe (first, second, 3, 4, 4, 4, ref helpMatchonePlusStage, 3, onePlus.finish2Start3);
			return false;
		}
		HelpMatchMixture mixture = helpMatchMixtureStage != 0 ? GetComponent<HelpMatchMixture> () : null;
		if (mixture != null) {
			if (helpMatchMixtureStage == 1)
				return TaughtSwipe (first, second, 0, 2, 1, 2, ref helpMatchMixtureStage, 2, mixture.finish1Start2);
			if (helpMatchMixtureStage == 2)
				return TaughtSwipe (first, second, 0, 6, 1, 6, ref helpMatchMixtureStage, 3, mixture.finish3Start4);
			return false;
		}
		// The lesson's stage can outlive it: only a lesson still running is asked.
		HelpWorm worm;
		if (helpWormStage != 0 && TryGetComponent (out worm)) {
			if (helpWormStage == 1)
				return TaughtSwipe (first, second, 2, 6, 2, 7, ref helpWormStage, 2, worm.finish1Start2);
			if (helpWormStage == 2)
				return TaughtSwipe (first, second, 5, 0, 5, 1, ref helpWormStage, 3, worm.finish2Start3);
			if (helpWormStage == 3)
				return TaughtSwipe (first, second, 6, 0, 7, 0, ref helpWormStage, 4, worm.finish3Start4);
			return false;
		}
		HelpStick stick;
		if (helpStickStage != 0 && TryGetComponent (out stick)) {
			if (helpStickStage == 1)
				return TaughtSwipe (first, second, 3, 4, 3, 5, ref helpStickStage, 2, stick.finish1Start2);
			// The second step leaves the cell its first line left lit, to be moved either way along its row.
			if (helpStickStage == 2)
				return TaughtSwipe (first, second, 4, 4, 4, 3, ref helpStickStage, 3, stick.finish2Start3) || TaughtSwipe (first, second, 4, 4, 4, 5, ref helpStickStage, 3, stick.finish2Start3);
			return false;
		}
		HelpTeleporter teleporter;
		if (helpTeleporterStage != 0 && TryGetComponent (out teleporter)) {
			if (helpTeleporterStage == 1)
				return TaughtSwipe (first, second, 7, 2, 7, 3, ref helpTeleporterStage, 2, teleporter.finish1Start2);
			if (helpTeleporterStage == 2)
				return TaughtSwipe (first, second, 3, 5, 3, 6, ref helpTeleporterStage, 3, teleporter.finish2Start3);
			return false;
		}
		HelpPositiveArea positiveArea = helpPositiveAreaStage != 0 ? GetComponent<HelpPositiveArea> () : null;
		if (positiveArea != null)
			return TaughtSwipe (first, second, 2, 3, 2, 4, ref helpPositiveAreaStage, 0, positiveArea.finish1End);
		HelpJellyMonster jellyMonster = helpJellyMonsterStage != 0 ? GetComponent<HelpJellyMonster> () : null;
		if (jellyMonster != null) {
			if (helpJellyMonsterStage == 1)
				return TaughtSwipe (first, second, 3, 1, 3, 2, ref helpJellyMonsterStage, 2, jellyMonster.finish1Start2);
			if (helpJellyMonsterStage == 2)
				return TaughtSwipe (first, second, 4, 5, 4, 6, ref helpJellyMonsterStage, 3, jellyMonster.finish2Start3);
			return TaughtSwipe (first, second, 4, 0, 4, 1, ref helpJellyMonsterStage, 0, jellyMonster.finish3Start4);
		}
		HelpMysteryObj mysteryObj = helpMysteryObjStage != 0 ? GetComponent<HelpMysteryObj> () : null;
		if (mysteryObj != null)
			return TaughtSwipe (first, second, 3, 6, 4, 6, ref helpMysteryObjStage, 0, mysteryObj.finish1Start2);
		HelpOpenClose openClose = helpOpenCloseStage != 0 ? GetComponent<HelpOpenClose> () : null;
		if (openClose != null) {
			if (helpOpenCloseStage == 1)
				return TaughtSwipe (first, second, 2, 3, 3, 3, ref helpOpenCloseStage, 2, openClose.finish1Start2);
			return TaughtSwipe (first, second, 4, 2, 4, 3, ref helpOpenCloseStage, 0, openClose.finish2End);
		}
		HelpSmallYeti smallYeti = helpSmallYetiStage != 0 ? GetComponent<HelpSmallYeti> () : null;
		if (smallYeti != null) {
			if (helpSmallYetiStage == 1)
				return TaughtSwipe (first, second, 2, 1, 2, 2, ref helpSmallYetiStage, 2, smallYeti.finish1Start2);
			if (helpSmallYetiStage == 2)
				return TaughtSwipe (first, second, 5, 5, 5, 6, ref helpSmallYetiStage, 3, smallYeti.finish2Start3);
			// The last step lights the yeti and the candy beside it, which alone may be touched.
			if (helpSmallYetiStage == 3 && first == _BlockList [6] [5]) {
				helpSmallYetiStage = 4;
				smallYeti.finish3Start4 ();
				return true;
			}
			return helpSmallYetiStage >= 4;
		}
		HelpCollectible collectible = helpCollectibleStage != 0 ? GetComponent<HelpCollectible> () : null;
		if (collectible != null) {
			// The first and last steps light a candy with one on each side: either one may be moved in.
			if (helpCollectibleStage == 1)
				return TaughtSwipe (first, second, 1, 4, 1, 3, ref helpCollectibleStage, 2, collectible.finish1Start2) || TaughtSwipe (first, second, 1, 4, 1, 5, ref helpCollectibleStage, 2, collectible.finish1Start2);
			if (helpCollectibleStage == 2)
				return TaughtSwipe (first, second, 6, 1, 6, 2, ref helpCollectibleStage, 3, collectible.finish2Start3);
			if (helpCollectibleStage == 3)
				return TaughtSwipe (first, second, 7, 3, 7, 2, ref helpCollectibleStage, 0, collectible.finish3Start4) || TaughtSwipe (first, second, 7, 3, 7, 4, ref helpCollectibleStage, 0, collectible.finish3Start4);
			return false;
		}
		HelpPretzelJar jar = helpPretzelJarStage != 0 ? GetComponent<HelpPretzelJar> () : null;
		if (jar != null) {
			if (helpPretzelJarStage == 1)
				return TaughtSwipe (first, second, 1, 4, 2, 4, ref helpPretzelJarStage, 2, jar.finish1Start2);
			// The last step leaves only the candy above the jar to touch: a swipe of it ends the lesson.
			if (helpPretzelJarStage == 4 && first == _BlockList [2] [4]) {
				jar.finish3Start4 ();
				return true;
			}
			return false;
		}
		HelpCounterObject counter = helpCounterObjStage != 0 ? GetComponent<HelpCounterObject> () : null;
		if (counter != null) {
			if (helpCounterObjStage == 1)
				return TaughtSwipe (first, second, 1, 5, 2, 5, ref helpCounterObjStage, 2, counter.finish1Start2);
			if (helpCounterObjStage == 2)
				return TaughtSwipe (first, second, 3, 0, 3, 1, ref helpCounterObjStage, 3, counter.finish2Start3);
			return false;
		}
		HelpCandyBag candyBag = HelpCandyBagStage != 0 ? GetComponent<HelpCandyBag> () : null;
		if (candyBag != null) {
			if (HelpCandyBagStage == 1)
				return TaughtSwipe (first, second, 2, 3, 2, 4, ref HelpCandyBagStage, 2, candyBag.finish1Start2);
			if (HelpCandyBagStage == 2)
				return TaughtSwipe (first, second, 4, 2, 4, 3, ref HelpCandyBagStage, 3, candyBag.finish2Start3);
			if (HelpCandyBagStage == 3)
				return TaughtSwipe (first, second, 6, 1, 6, 2, ref HelpCandyBagStage, 4, candyBag.finish3Start4);
		}
		HelpIceBag iceBag = helpIceBagStage != 0 ? GetComponent<HelpIceBag> () : null;
		if (iceBag != null) {
			if (helpIceBagStage == 1)
				return TaughtSwipe (first, second, 1, 4, 1, 5, ref helpIceBagStage, 2, iceBag.finish1Start2);
			if (helpIceBagStage == 2)
				return TaughtSwipe (first, second, 3, 3, 4, 3, ref helpIceBagStage, 3, iceBag.finish2Start3);
		}
		return true;
	}

	/// <summary>Whether the swipe joins the two taught cells (either way); when it does, the stage goes on and the step runs.</summary>
	bool TaughtSwipe (BlockManager first, BlockManager second, int r1, int c1, int r2, int c2, ref int stage, int next, System.Action step)
	{
		BlockManager a = _BlockList [r1] [c1], b = _BlockList [r2] [c2];
		if (!((first == a && second == b) || (first == b && second == a)))
			return false;
		stage = next;
		step ();
		return true;
	}

	/// <summary>
	/// A touch on the board: the rainbow lesson's second step waits for the rainbow candy it made
	/// (row 4, column 3) to be touched, then shows how to swipe it.
	/// </summary>
	void OnBoardTouch (Vector2 pos)
	{
		if (helpMatch5Stage != 2 || !InputController.canInput || _BlockList.Count < 5)
			return;
		HelpMatch5 match5 = GetComponent<HelpMatch5> ();
		if (match5 == null || GetBlockAtScreenPoint (pos) != _BlockList [4] [3])
			return;
		helpMatch5Stage = 3;
		match5.finish3Start4 ();
	}

	#region In-game powers
	/// <summary>The in-game power (1-6, 11) chosen on the power panel and waiting for its cell; 0 when none.</summary>
	public int chosenPower;
	// The swap power's first cell, until the second is tapped.
	BlockManager swapPowerCell;

	/// <summary>
	/// A tap on the board while a chosen power waits: the power is used on that cell; the swap
	/// power (3), as its lesson teaches, takes a first cell and then the one to swap it with. A tap
	/// where the power cannot work is let go, unless the board holds no cell it works on: then the
	/// power goes back unused.
	/// </summary>
	void OnBoardTap (Vector2 pos)
	{
		if (chosenPower == 0 || !InputController.canInput || gameOver || gameComplete)
			return;
		BlockManager cell = GetBlockAtScreenPoint (pos);
		if (cell == swapPowerCell)
			return;
		if (!PowerWorksOn (cell)) {
			if (!_BlockList.Any (row => row.Any (PowerWorksOn))) {
				chosenPower = 0;
				GamePlayUI.instance.isPowerInUse = false;
				StartCoroutine (endTapToGeneratePowerAnim ());
			}
			return;
		}
		if (chosenPower == 3 && swapPowerCell == null) {
			swapPowerCell = cell;
			if (helpSwapPowerStage == 2)
				GetComponent<HelpSwapPower> ().Invoke ("secondHandCall", 0f);
			return;
		}
		StartCoroutine (UseChosenPower (cell));
	}

	/// <summary>
	/// The cells the chosen power works on, as startTapToGeneratePowerAnim marks them: Glacier
	/// Maker (4) a tray (Key_Off), the cookie man (11) a cookie (tag 24), the others a candy.
	/// </summary>
	bool PowerWorksOn (BlockManager cell)
	{
		if (cell != null && chosenPower == 4)
			return cell._BlockType == (int)BlockType.Key_Off;
		if (cell == null || cell._Candy == null)
			return false;
		return cell.IsCandyBlock && (chosenPower != 11 || cell._Candy.tag == "24");
	}

	/// <summary>
	/// Uses the chosen power on a cell, as startTapToGeneratePowerAnim marked the candies it takes:
	/// 1 makes the candy a striped one, 6 a plus power, 3 swaps it with the first cell tapped, 4
	/// fills the tray (it counts for the flower objective and the cell takes candies again), 11
	/// makes the cookie a cookie doll; any other takes the candy off. The power leaves the
	/// player's stock and its count on the panel goes down; the board refills and matches without
	/// taking a move, and a board left with no move is shuffled.
	/// </summary>
	IEnumerator UseChosenPower (BlockManager cell)
	{
		int power = chosenPower;
		chosenPower = 0;
		InputController.instance.DisableInput ();
		UserProfile.instance.SetPowerCount (power, UserProfile.instance.GetPowerCount (power) - 1);
		GamePlayUI.instance.setGamePowerTextCount (power);
		StartCoroutine (endTapToGeneratePowerAnim ());
		if (power == 1 || power == 6) {
			yield return StartCoroutine (AddPowerEffectToCandy (cell, power == 1 ? UnityEngine.Random.Range (1, 3) : 5, false, false));
		} else if (power == 3) {
			BlockManager first = swapPowerCell;
			swapPowerCell = null;
			yield return StartCoroutine (SwipeThisCandys (first, cell, false, false));
			affectedBlock.Add (first);
			affectedBlock.Add (cell);
			yield return StartCoroutine (CheckAllAffectedColumns (false));
		} else if (power == 4) {
			Destroy (cell._Block.Find ("hide").gameObject);
			cell._BlockOuterSprite.gameObject.SetActive (false);
			flowerContainer.Remove (cell._Block.gameObject);
			totalFlower--;
			updateFlowerTxt ();
			cell._BlockType = (int)BlockType.EMPTY_NO_CANDY;
			affectedColumns.Add (cell._ColumnID);
			yield return StartCoroutine (CheckAllAffectedColumns (false));
		} else {
			if (power == 11)
				ConvertToCookieDoll (cell);
			addToMatchedBlock (new List<BlockManager> { cell }, false);
			yield return StartCoroutine (UpdateMatchBlocks ());
			yield return StartCoroutine (CheckAllAffectedColumns (false));
		}
		isAutoMatchOn = false;
		GamePlayUI.instance.isPowerInUse = false;
		InputController.instance.EnableInput ();
		PowerLessonStep (true);
		ResetBoard ();
	}

	/// <summary>
	/// A power lesson on the board moves on: once its power is chosen it points at the cell to use
	/// it on (finish1Start2), once the power is used it ends (finishHelp1).
	/// </summary>
	public void PowerLessonStep (bool used)
	{
		string step = used ? "finishHelp1" : "finish1Start2";
		int at = used ? 2 : 1;
		// The stage is read first: a lesson component is only asked for while it runs.
		if (helpCountPowerStage == at) {
			helpCountPowerStage++;
			GetComponent<HelpCountPower> ().Invoke (step, 0f);
		} else if (helpSwapPowerStage == at) {
			helpSwapPowerStage++;
			GetComponent<HelpSwapPower> ().Invoke (step, 0f);
		} else if (helpIceCubePowerStage == at) {
			helpIceCubePowerStage++;
			GetComponent<HelpIceCubePower> ().Invoke (step, 0f);
		} else if (helpBombPowerStage == at) {
			helpBombPowerStage++;
			GetComponent<HelpBombPower> ().Invoke (step, 0f);
		} else if (helpCookieBreakerPowerStage == at) {
			helpCookieBreakerPowerStage++;
			GetComponent<HelpCookieManPower> ().Invoke (step, 0f);
		}
	}
	#endregion

	// Candies fixed in place by a layer on them (the tags DowngradeBlockEnergy leaves standing)
	// cannot be swapped, nor can the small yetis (11), which move only by hopping.
	static readonly string[] fixedCandyTags = { "10", "11", "15", "26", "30", "21", "23", "33", "34", "36", "38", "39", "60" };

	bool IsSwappable (GameObject candy)
	{
		int tag;
		if (!int.TryParse (candy.tag, out tag))
			return false;
		return !fixedCandyTags.Contains (candy.tag);
	}

	/// <summary>
	/// The cell under a screen point: a ray from the board camera against the cells'
	/// BoxCollider2D on layer 8, as the help screens pick cells; failing a hit, the cell whose
	/// centre is within half a cell of the point.
	/// </summary>
	public BlockManager GetBlockAtScreenPoint (Vector2 screenPos)
	{
		Camera cam = (GameProcess.instance != null && GameProcess.instance.boardCam != null) ? GameProcess.instance.boardCam : Camera.main;
		if (cam == null)
			return null;
		Ray ray = cam.ScreenPointToRay (screenPos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);
		if (hit.collider != null) {
			BlockManager hitBlock = GetBlockFromTransform (hit.transform);
			if (hitBlock != null)
				return hitBlock;
		}
		Vector3 world = cam.ScreenToWorldPoint (new Vector3 (screenPos.x, screenPos.y, 0f));
		BlockManager best = null;
		float bestDistance = CellSize * 0.5f;
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm == null || bm._BlockType == (int)BlockType.None || bm._Block == null)
					continue;
				float d = Vector2.Distance (new Vector2 (world.x, world.y), new Vector2 (bm._Block.position.x, bm._Block.position.y));
				if (d <= bestDistance) {
					bestDistance = d;
					best = bm;
				}
			}
		}
		return best;
	}

	BlockManager GetBlockFromTransform (Transform t)
	{
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm != null && bm._Block == t)
					return bm;
			}
		}
		return null;
	}

	/// <summary>
	/// Swaps the candies of two cells. With checkMatch the swap is a player move: matches are
	/// looked for and the swap goes back when none is made (doReSwipe). Without it the candies
	/// only return and input comes back.
	/// </summary>
	public IEnumerator SwipeThisCandys (BlockManager first, BlockManager second, bool checkMatch = true, bool doReSwipe = true)
	{
		GameObject firstCandy = first._Candy;
		GameObject secondCandy = second._Candy;
		first._Candy = secondCandy;
		second._Candy = firstCandy;
		if (checkMatch) {
			finishMoveCalled = false;
			isAutoMatchOn = true;
			affectedBlock.Clear ();
			hitThisMove.Clear ();
		}
		MoveCandyTo (firstCandy, second, SwapTime);
		MoveCandyTo (secondCandy, first, SwapTime);
		yield return new WaitForSeconds (SwapTime);
		SnapCandy (first);
		SnapCandy (second);
		if (checkMatch) {
			yield return StartCoroutine (CheckMatchingForSwipedBlocks (new List<BlockManager> { first, second }, doReSwipe));
		} else {
			isAutoMatchOn = false;
			InputController.instance.EnableInput ();
			if (MatchIndicator.instance != null)
				MatchIndicator.instance.StartHint ();
		}
	}
	#endregion

	#region Candies
	/// <summary>Prefab path of a candy colour, "Prefabs/GamePlay/Candy_3".</summary>
	public static string CandyPrefabPath (int colour)
	{
		return "Prefabs/GamePlay/Candy_" + colour;
	}

	/// <summary>
	/// A plain candy of a random level colour. The given candy (or one recycled earlier) is reused
	/// when there is one; otherwise a new one is made from the candy prefab.
	/// </summary>
	public GameObject GetNewCandy (GameObject candy)
	{
		int colour = RandomColour ();
		if (candy == null && recycledCandies.Count > 0) {
			candy = recycledCandies [recycledCandies.Count - 1];
			recycledCandies.RemoveAt (recycledCandies.Count - 1);
		}
		if (candy == null) {
			candy = CreateCandy (colour);
		} else {
			ResetCandy (candy);
			changeCandyColor (candy, colour, false);
		}
		candy.SetActive (true);
		return candy;
	}

	/// <summary>Makes a plain candy of the given colour under the candy root.</summary>
	public GameObject CreateCandy (int colour)
	{
		UnityEngine.Object prefab = Resources.Load (CandyPrefabPath (colour));
		GameObject candy = prefab != null ? (GameObject)Instantiate (prefab) : new GameObject ();
		ResetCandy (candy);
		changeCandyColor (candy, colour, false);
		return candy;
	}

	void ResetCandy (GameObject candy)
	{
		firedPowers.Remove (candy);
		Transform root = (GameProcess.instance != null && GameProcess.instance._CandyRoot != null) ? GameProcess.instance._CandyRoot : transform;
		candy.transform.SetParent (root, true);
		candy.tag = "0";
		candy.transform.localScale = Vector3.one;
		candy.layer = 8;
		Renderer rend = candy.GetComponent<Renderer> ();
		if (rend != null)
			rend.enabled = true;
	}

	int RandomColour ()
	{
		List<int> colours = (GameProcess.instance != null && GameProcess.instance.ColorComb != null && GameProcess.instance.ColorComb.Count > 0) ? GameProcess.instance.ColorComb : new List<int> { 1, 2, 3, 4, 5 };
		return colours [UnityEngine.Random.Range (0, colours.Count)];
	}

	/// <summary>
	/// Gives a candy another colour: its name becomes "Candy_N" (anything after a comma is kept,
	/// as powers read it) and its sprite that colour's sprite, keeping a power suffix.
	/// </summary>
	public void changeCandyColor (GameObject candy, int colour, bool withEffect = true)
	{
		if (candy == null)
			return;
		string suffix = string.Empty;
		if (candy.name.Contains (","))
			suffix = candy.name.Substring (candy.name.IndexOf (','));
		candy.name = "Candy_" + colour + suffix;
		tk2dSprite sprite = candy.GetComponent<tk2dSprite> ();
		if (sprite != null) {
			string spriteName = "Candy_" + colour;
			if (sprite.CurrentSprite != null && sprite.CurrentSprite.name != null && sprite.CurrentSprite.name.StartsWith ("Candy_") && sprite.CurrentSprite.name.Length > 7)
				spriteName += sprite.CurrentSprite.name.Substring (7);
			sprite.SetSprite (spriteName);
		}
		if (withEffect && ParticleSpawner.ParticlePool != null) {
			Transform effect = ParticleSpawner.ParticlePool.Spawn ("power change 1");
			if (effect != null)
				effect.position = new Vector3 (candy.transform.position.x, candy.transform.position.y, candy.transform.position.z - 1f);
		}
	}

	/// <summary>
	/// Takes a candy off the board for good: with anim it shrinks first, then it is hidden and
	/// kept for GetNewCandy.
	/// </summary>
	public IEnumerator RecycleThisCandy (GameObject candy, bool anim = true)
	{
		if (candy == null)
			yield break;
		if (anim && candy.activeInHierarchy) {
			iTween.ScaleTo (candy, iTween.Hash ("x", 0f, "y", 0f, "time", 0.15f, "easeType", iTween.EaseType.easeInBack));
			yield return new WaitForSeconds (0.15f);
		}
		if (candy == null)
			yield break;
		// A candy that went back onto a cell in the meantime stays where it is.
		if (GetBlockFromCandy (candy) != null)
			yield break;
		candy.SetActive (false);
		candy.transform.localScale = Vector3.one;
		if (candy.name.Contains (","))
			candy.name = candy.name.Remove (candy.name.IndexOf (','));
		destroyedObject.Remove (candy);
		bombContainer.Remove (candy);
		rainbowList.Remove (candy);
		ingList.Remove (candy);
		if (!recycledCandies.Contains (candy))
			recycledCandies.Add (candy);
	}

	public BlockManager GetBlockFromCandy (GameObject candy)
	{
		if (candy == null)
			return null;
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm != null && bm._Candy == candy)
					return bm;
			}
		}
		return null;
	}

	public BlockManager returnBlockForCandy (GameObject candy)
	{
		BlockManager bm = GetBlockFromCandy (candy);
		if (bm != null || candy == null)
			return bm;
		// A candy not on any cell belongs to the cell nearest to it.
		float best = float.MaxValue;
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager cell in row) {
				if (cell == null || cell._BlockType == (int)BlockType.None)
					continue;
				float d = Vector3.Distance (cell._Block.position, candy.transform.position);
				if (d < best) {
					best = d;
					bm = cell;
				}
			}
		}
		return bm;
	}

	/// <summary>Candy colour number from its name ("Candy_3..." gives 3), 0 if none.</summary>
	public static int CandyColour (GameObject candy)
	{
		if (candy == null || candy.name.Length < 7 || !candy.name.StartsWith ("Candy_"))
			return 0;
		int colour;
		return int.TryParse (candy.name.Substring (6, 1), out colour) ? colour : 0;
	}

	public void setCandyScale (GameObject candy)
	{
		if (candy != null)
			candy.transform.localScale = Vector3.one;
	}

	public void disableBadge (GameObject candy)
	{
		if (candy == null)
			return;
		Transform badge = candy.transform.Find ("badge");
		if (badge != null)
			badge.gameObject.SetActive (false);
	}

	public void SetLayerRecursively (GameObject obj, int layer)
	{
		if (obj == null)
			return;
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively (child.gameObject, layer);
	}

	public void ShuffleGenericList<T> (List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range (0, i + 1);
			T tmp = list [i];
			list [i] = list [j];
			list [j] = tmp;
		}
	}
	#endregion

	#region Matching
	/// <summary>
	/// True when the cell holds an active candy of the colour in candyName ("Candy_3" or any name
	/// starting so), the cell is one that holds candies and the candy is not fixed in place.
	/// </summary>
	public bool AddToListIfValidAndMatch (BlockManager block, string candyName)
	{
		if (block == null || block._Candy == null || string.IsNullOrEmpty (candyName) || candyName.Length < 7)
			return false;
		if (!block.IsCandyBlock || !block._Candy.activeSelf)
			return false;
		if (block._Candy.name.Length < 7)
			return false;
		if (!CanMatch (block._Candy))
			return false;
		return block._Candy.name.Substring (0, 7).Equals (candyName.Substring (0, 7));
	}

	// Tags whose pieces never join a colour line: rainbows (4), licorice (8), blockers and collectable objects
	// (the ice bag, 60). A counter (35) joins the lines of its colour, which clear it.
	static readonly string[] nonMatchingTags = { "4", "8", "10", "11", "13", "15", "16", "21", "23", "26", "30", "34", "36", "37", "38", "39", "40", "60" };

	bool CanMatch (GameObject candy)
	{
		int tag;
		if (!int.TryParse (candy.tag, out tag))
			return false;
		return !nonMatchingTags.Contains (candy.tag);
	}

	/// <summary>
	/// The lines of three or more through a cell: at most one horizontal and one vertical list of
	/// the neighbours with the cell's colour (the cell itself left out), each ordered by column or
	/// row. A direction is listed only when it has at least two such neighbours. A 2x2 square of
	/// the colour with the cell in it is a match too: its other cells join the first list (or are
	/// the only one), and generateSquareMatch tells the shape choices to make power 5 of it.
	/// </summary>
	public List<List<BlockManager>> GetAllMatchedAdjacentCandys (BlockManager block)
	{
		List<List<BlockManager>> result = new List<List<BlockManager>> ();
		if (block == null || block._Candy == null || !block.IsCandyBlock || !CanMatch (block._Candy) || block._Candy.name.Length < 7)
			return result;
		string candyName = block._Candy.name.Substring (0, 7);

		List<BlockManager> horizontal = new List<BlockManager> ();
		for (BlockManager bm = block._LeftAdjacentBlock; bm != null && AddToListIfValidAndMatch (bm, candyName); bm = bm._LeftAdjacentBlock)
			horizontal.Insert (0, bm);
		for (BlockManager bm = block._RightAdjacentBlock; bm != null && AddToListIfValidAndMatch (bm, candyName); bm = bm._RightAdjacentBlock)
			horizontal.Add (bm);

		List<BlockManager> vertical = new List<BlockManager> ();
		for (BlockManager bm = block._UpAdjacentBlock; bm != null && AddToListIfValidAndMatch (bm, candyName); bm = bm._UpAdjacentBlock)
			vertical.Insert (0, bm);
		for (BlockManager bm = block._DownAdjacentBlock; bm != null && AddToListIfValidAndMatch (bm, candyName); bm = bm._DownAdjacentBlock)
			vertical.Add (bm);

		if (horizontal.Count >= 2)
			result.Add (horizontal);
		if (vertical.Count >= 2)
			result.Add (vertical);
		List<BlockManager> square = SquareOfColour (block, candyName);
		generateSquareMatch = square != null;
		if (square != null) {
			if (result.Count == 0)
				result.Add (new List<BlockManager> ());
			result [0].AddRange (square.Where (bm => !result.Any (list => list.Contains (bm))));
		}
		return result;
	}

	/// <summary>The other three cells of a 2x2 square of the colour that holds the cell, or null.</summary>
	List<BlockManager> SquareOfColour (BlockManager block, string candyName)
	{
		foreach (BlockManager v in new BlockManager[] { block._UpAdjacentBlock, block._DownAdjacentBlock }) {
			foreach (bool left in new bool[] { true, false }) {
				BlockManager h = left ? block._LeftAdjacentBlock : block._RightAdjacentBlock;
				BlockManager d = v == null ? null : (left ? v._LeftAdjacentBlock : v._RightAdjacentBlock);
				if (AddToListIfValidAndMatch (v, candyName) && AddToListIfValidAndMatch (h, candyName) && AddToListIfValidAndMatch (d, candyName))
					return new List<BlockManager> { v, h, d };
			}
		}
		return null;
	}

	/// <summary>Every cell whose candy has the colour in candyName ("Candy_3").</summary>
	public List<BlockManager> GetAllSameTypedObject (string candyName)
	{
		List<BlockManager> list = new List<BlockManager> ();
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (AddToListIfValidAndMatch (bm, candyName))
					list.Add (bm);
			}
		}
		return list;
	}

	/// <summary>
	/// The targets of a rainbow blast from this cell: every cell with a candy of its candy's colour,
	/// less candies already being cleared or powers that have fired. The rainbow counts as fired
	/// from here on: it lets go of its place in destroyedObject while its targets clear, and a
	/// stripe among them would otherwise set it off again, and it the stripe, without end.
	/// </summary>
	public List<BlockManager> GetAllSameTypedObject (BlockManager block)
	{
		if (block == null || block._Candy == null || block._Candy.name.Length < 7)
			return new List<BlockManager> ();
		List<BlockManager> list = GetAllSameTypedObject (block._Candy.name.Substring (0, 7));
		list.Remove (block);
		list.RemoveAll (bm => destroyedObject.Contains (bm._Candy) || firedPowers.Contains (bm._Candy));
		firedPowers.Add (block._Candy);
		return list;
	}

	bool IsBoardCell (int row, int column)
	{
		return row >= 0 && row < TotalRowCount && column >= 0 && column < TotalColumnCount && _BlockList [row] [column] != null && _BlockList [row] [column]._BlockType != (int)BlockType.None;
	}

	/// <summary>
	/// The cells a line power reaches from a cell. mode 1: its column (an up stripe), 2: its row
	/// (a side stripe), 3: row and column, 4: three columns, 5: three rows, 6: both diagonals.
	/// With skipDestroyed, cells whose candy is already being cleared are left out, which also
	/// leaves out the firing cell itself while it resolves. The cells are also kept in
	/// GetEntireLineBlockList for the stick checks.
	/// </summary>
	public List<BlockManager> GetEntireLineByBlock (BlockManager block, int mode, bool skipDestroyed)
	{
		List<BlockManager> list = new List<BlockManager> ();
		if (block == null)
			return list;
		int row = block._RowID, col = block._ColumnID;
		List<int> columns = new List<int> (), rows = new List<int> ();
		if (mode == 1 || mode == 3)
			columns.Add (col);
		if (mode == 2 || mode == 3)
			rows.Add (row);
		if (mode == 4) {
			columns.Add (col - 1);
			columns.Add (col);
			columns.Add (col + 1);
		}
		if (mode == 5) {
			rows.Add (row - 1);
			rows.Add (row);
			rows.Add (row + 1);
		}
		foreach (int c in columns) {
			for (int i = 0; i < TotalRowCount; i++) {
				if (IsBoardCell (i, c) && !list.Contains (_BlockList [i] [c]))
					list.Add (_BlockList [i] [c]);
			}
		}
		foreach (int rw in rows) {
			for (int j = 0; j < TotalColumnCount; j++) {
				if (IsBoardCell (rw, j) && !list.Contains (_BlockList [rw] [j]))
					list.Add (_BlockList [rw] [j]);
			}
		}
		if (mode == 6) {
			for (int d = -Mathf.Max (TotalRowCount, TotalColumnCount); d <= Mathf.Max (TotalRowCount, TotalColumnCount); d++) {
				if (IsBoardCell (row + d, col + d) && !list.Contains (_BlockList [row + d] [col + d]))
					list.Add (_BlockList [row + d] [col + d]);
				if (IsBoardCell (row + d, col - d) && !list.Contains (_BlockList [row + d] [col - d]))
					list.Add (_BlockList [row + d] [col - d]);
			}
		}
		if (skipDestroyed) {
			// A power that has fired is not fired again by a blast it set off: the clear takes
			// the firing candy out of destroyedObject while its line resolves, so two stripes
			// whose lines cross would otherwise keep setting each other off.
			if (block._Candy != null)
				firedPowers.Add (block._Candy);
			list.RemoveAll (bm => bm._Candy != null && (destroyedObject.Contains (bm._Candy) || firedPowers.Contains (bm._Candy)));
		}
		foreach (BlockManager bm in list) {
			if (!GetEntireLineBlockList.Contains (bm))
				GetEntireLineBlockList.Add (bm);
		}
		return list;
	}

	/// <summary>
	/// The size x size square of cells centred on a cell. includeCentre keeps the centre cell;
	/// skipDestroyed leaves out cells whose candy is already being cleared.
	/// </summary>
	public List<BlockManager> GetSquareMatrix (BlockManager block, int size, bool includeCentre, bool skipDestroyed)
	{
		List<BlockManager> list = new List<BlockManager> ();
		if (block == null)
			return list;
		int half = size / 2;
		for (int i = block._RowID - half; i <= block._RowID + half; i++) {
			for (int j = block._ColumnID - half; j <= block._ColumnID + half; j++) {
				if (!IsBoardCell (i, j))
					continue;
				BlockManager bm = _BlockList [i] [j];
				if (bm == block && !includeCentre)
					continue;
				if (skipDestroyed && bm._Candy != null && (destroyedObject.Contains (bm._Candy) || firedPowers.Contains (bm._Candy)))
					continue;
				list.Add (bm);
			}
		}
		if (skipDestroyed && block._Candy != null)
			firedPowers.Add (block._Candy);
		return list;
	}

	/// <summary>The neighbours of a cell; with diagonals, the eight around it.</summary>
	public List<BlockManager> getAdjecentBlockList (BlockManager block, bool withDiagonals)
	{
		if (block == null)
			return new List<BlockManager> ();
		if (!withDiagonals)
			return new List<BlockManager> (block._AdjacentBlocks);
		return GetSquareMatrix (block, 3, false, false);
	}

	/// <summary>
	/// Queues cells for clearing by the next UpdateMatchBlocks. isMatch marks a colour match,
	/// whose cells also hit their neighbours' layers; specialCase is handed to DestroyThisCandy.
	/// </summary>
	public void addToMatchedBlock (List<BlockManager> blocks, bool isMatch = true, int specialCase = 0)
	{
		if (blocks == null)
			return;
		foreach (BlockManager bm in blocks) {
			if (bm == null || blocksToClear.Contains (bm))
				continue;
			blocksToClear.Add (bm);
			blocksToClearCase.Add (specialCase);
			blocksToClearByMatch.Add (isMatch);
			haveMatch = true;
		}
	}

	// Line and area powers leave their own candy on the cell while they fire; it goes once the
	// blast is over.
	static readonly string[] selfLeavingTags = { "1", "2", "3", "20", "27" };

	/// <summary>
	/// Clears every queued cell: its layers are hit, its candy destroyed (powers fire and chain),
	/// and its column is marked for refilling. Runs until nothing more is queued.
	/// </summary>
	public IEnumerator UpdateMatchBlocks (int delay = 0, bool fromBoardBlast = false, int mode = 0)
	{
		if (delay > 0)
			yield return new WaitForSeconds (delay * 0.1f);
		int guard = 0;
		while (blocksToClear.Count > 0 && guard++ < 50) {
			List<BlockManager> list = new List<BlockManager> (blocksToClear);
			List<int> cases = new List<int> (blocksToClearCase);
			List<bool> byMatch = new List<bool> (blocksToClearByMatch);
			blocksToClear.Clear ();
			blocksToClearCase.Clear ();
			blocksToClearByMatch.Clear ();
			for (int i = 0; i < list.Count; i++) {
				BlockManager bm = list [i];
				if (bm == null)
					continue;
				DowngradeBlockEnergy (bm, byMatch [i] && !fromBoardBlast, true);
				if (byMatch [i] && !fromBoardBlast)
					HitPiecesBeside (bm);
				GameObject candy = bm._Candy;
				if (candy != null) {
					FillBags (bm, byMatch [i]);
					yield return StartCoroutine (DestroyThisCandy (bm, cases [i]));
					// A power that fired stays on its cell until here.
					if (bm._Candy != null && bm._Candy == candy && selfLeavingTags.Contains (candy.tag) && HasBlasted (candy))
						RemoveCandyFromBlock (bm, true);
				}
				if (!affectedColumns.Contains (bm._ColumnID))
					affectedColumns.Add (bm._ColumnID);
				if (!matchedBlock.Contains (bm))
					matchedBlock.Add (bm);
			}
		}
		// Anything a chain left half-cleared goes now.
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm != null && bm._Candy != null && HasBlasted (bm._Candy) && selfLeavingTags.Contains (bm._Candy.tag))
					RemoveCandyFromBlock (bm, true);
			}
		}
	}

	// A power is done once it is being cleared or has fired: while its blast resolves it takes
	// itself out of destroyedObject, so only firedPowers still tells that it went off. One left on
	// its cell would stay a power that blasts cannot reach and matches keep setting off.
	bool HasBlasted (GameObject candy)
	{
		return destroyedObject.Contains (candy) || firedPowers.Contains (candy);
	}

	/// <summary>Empties a cell: its candy is recycled and the cell type moves to its empty form.</summary>
	void RemoveCandyFromBlock (BlockManager bm, bool anim)
	{
		GameObject candy = bm._Candy;
		bm._Candy = null;
		if (bm._BlockType == 42)
			bm._BlockType = 44;
		else if (bm._BlockType == 43)
			bm._BlockType = 45;
		else if (bm._BlockType == 46)
			bm._BlockType = 47;
		if (candy != null)
			StartCoroutine (RecycleThisCandy (candy, anim));
		if (!affectedColumns.Contains (bm._ColumnID))
			affectedColumns.Add (bm._ColumnID);
	}

	/// <summary>Matched candies fly into the cell that becomes the power piece.</summary>
	public void CollectCandiesToOneBlock (List<BlockManager> blocks, BlockManager target)
	{
		if (blocks == null || target == null || target._Block == null)
			return;
		foreach (BlockManager bm in blocks) {
			if (bm == null || bm == target || bm._Candy == null)
				continue;
			iTween.MoveTo (bm._Candy, iTween.Hash ("x", target._Block.position.x, "y", target._Block.position.y, "time", 0.15f, "easeType", iTween.EaseType.easeInSine));
		}
	}

	/// <summary>
	/// Turns a candy of a match into the power the match earned. The given cell is used when its
	/// candy is plain; otherwise the first plain candy of the match takes the power and the given
	/// cell is cleared with the rest.
	/// </summary>
	public IEnumerator AddPowerEffectToProperCandy (BlockManager block, int powerType, bool downgrade, bool generatedByMove, List<List<BlockManager>> matchList, string wrapperShape, bool isFromAnim = false)
	{
		BlockManager target = block;
		if (target == null || target._Candy == null || target._Candy.tag != "0") {
			target = null;
			if (matchList != null) {
				foreach (List<BlockManager> line in matchList) {
					foreach (BlockManager bm in line) {
						if (bm != null && bm._Candy != null && bm._Candy.tag == "0") {
							target = bm;
							break;
						}
					}
					if (target != null) {
						line.Remove (target);
						if (block != null && !line.Contains (block))
							line.Add (block);
						break;
					}
				}
			}
		}
		if (target == null)
			yield break;
		if (matchList != null) {
			foreach (List<BlockManager> line in matchList)
				line.Remove (target);
		}
		yield return StartCoroutine (AddPowerEffectToCandy (target, powerType, downgrade, generatedByMove, true, false, 0, wrapperShape, false, isFromAnim));
	}
	#endregion

	#region Refilling
	/// <summary>World position a candy rests at on a cell (just in front of the cell).</summary>
	Vector3 CandyPosition (BlockManager bm)
	{
		return new Vector3 (bm._Block.position.x, bm._Block.position.y, bm._Block.position.z - 0.1f);
	}

	void MoveCandyTo (GameObject candy, BlockManager to, float time)
	{
		if (candy == null || to == null)
			return;
		Vector3 target = CandyPosition (to);
		if (time <= 0f) {
			candy.transform.position = target;
			return;
		}
		iTween.MoveTo (candy, iTween.Hash ("position", target, "time", time, "easeType", iTween.EaseType.easeOutSine));
	}

	void SnapCandy (BlockManager bm)
	{
		if (bm != null && bm._Candy != null)
			bm._Candy.transform.position = CandyPosition (bm);
	}

	/// <summary>A cell that can take a falling candy now: a candy cell with no candy.</summary>
	bool IsEmptyCandyCell (BlockManager bm)
	{
		return bm != null && bm._Candy == null && bm.IsCandyBlock;
	}

	/// <summary>A candy on this cell may fall out of it.</summary>
	bool CanFallFrom (BlockManager bm)
	{
		return bm != null && bm._Candy != null && bm.IsCandyBlock && IsSwappable (bm._Candy);
	}

	/// <summary>Puts a candy on a cell, moving it there, and marks the cell for matching.</summary>
	public void AddCandyToPosition (GameObject candy, int row, int column, bool instant, float time, int order = -1, BlockManager fromBlock = null)
	{
		if (!IsBoardCell (row, column) || candy == null)
			return;
		BlockManager bm = _BlockList [row] [column];
		bm._Candy = candy;
		if (bm._BlockType == 44)
			bm._BlockType = 42;
		else if (bm._BlockType == 45)
			bm._BlockType = 43;
		else if (bm._BlockType == 47)
			bm._BlockType = 46;
		if (fromBlock != null && fromBlock._Candy == candy)
			fromBlock._Candy = null;
		MoveCandyTo (candy, bm, instant ? 0f : time * (order > 0 ? 1f + 0.2f * order : 1f));
		if (!affectedBlock.Contains (bm))
			affectedBlock.Add (bm);
	}

	/// <summary>Moves the candy of one cell onto another (empty) cell.</summary>
	public void MoveCandyToPosition (BlockManager from, BlockManager to, float time)
	{
		if (from == null || to == null || from._Candy == null)
			return;
		GameObject candy = from._Candy;
		from._Candy = null;
		if (from._BlockType == 42)
			from._BlockType = 44;
		else if (from._BlockType == 43)
			from._BlockType = 45;
		else if (from._BlockType == 46)
			from._BlockType = 47;
		AddCandyToPosition (candy, to._RowID, to._ColumnID, false, time);
	}

	/// <summary>Moves the candy in a row from one column to another.</summary>
	public void MoveCandyHorizontalToPosition (int row, int fromColumn, int toColumn, float time)
	{
		if (!IsBoardCell (row, fromColumn) || !IsBoardCell (row, toColumn))
			return;
		MoveCandyToPosition (_BlockList [row] [fromColumn], _BlockList [row] [toColumn], time);
	}

	public void MoveObjectToPosition (GameObject obj, Vector3 position, float time, int delay)
	{
		if (obj == null)
			return;
		iTween.MoveTo (obj, iTween.Hash ("position", position, "time", time, "delay", delay * 0.05f, "easeType", iTween.EaseType.easeOutSine));
	}

	public void MoveObjectToPosition (GameObject obj, BlockManager block, float time, int delay)
	{
		if (obj == null || block == null)
			return;
		MoveObjectToPosition (obj, CandyPosition (block), time, delay);
	}

	/// <summary>True when the column has an empty candy cell that a fall or a new candy can fill.</summary>
	public bool ColumnHaveUpdate (int column)
	{
		if (column < 0 || column >= TotalColumnCount)
			return false;
		for (int i = 0; i < TotalRowCount; i++) {
			if (IsEmptyCandyCell (_BlockList [i] [column]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Lets the candies of a column fall into its empty cells. Above the topmost blocker the column
	/// is topped up with new candies dropping in from above the board; an empty cell under a
	/// blocker, or under a stick, is queued in EmptyBlockTopStack for a side fill. Columns from
	/// 100 on are the teleport columns: the exit's column from its lowest cell up to the exit,
	/// then the entrance's column from the entrance up, one column through the teleporter.
	/// </summary>
	public void UpdateThisColumn (int column)
	{
		// The cells the candies fall through, lowest first.
		List<BlockManager> cells = new List<BlockManager> ();
		if (column >= 100) {
			int index = column - 100;
			if (index >= teleportColumns.Count)
				return;
			BlockManager entrance = LevelReader.instance.TeleportEnd (index, false), exit = LevelReader.instance.TeleportEnd (index, true);
			for (int i = TotalRowCount - 1; i >= exit._RowID; i--)
				cells.Add (_BlockList [i] [exit._ColumnID]);
			for (int i = entrance._RowID; i >= 0; i--)
				cells.Add (_BlockList [i] [entrance._ColumnID]);
		} else if (column >= 0 && column < TotalColumnCount) {
			for (int i = TotalRowCount - 1; i >= 0; i--)
				cells.Add (_BlockList [i] [column]);
		} else
			return;
		// Empty cells waiting for a candy, lowest first.
		List<BlockManager> empty = new List<BlockManager> ();
		BlockManager below = null;
		foreach (BlockManager bm in cells) {
			if (bm == null || bm._BlockType == (int)BlockType.None)
				continue;
			// Nothing falls across a stick.
			if (below != null && MatchIndicator.instance != null && MatchIndicator.instance.StickInbetween (below, bm)) {
				QueueSideFill (empty);
				empty.Clear ();
			}
			below = bm;
			if (IsEmptyCandyCell (bm)) {
				empty.Add (bm);
			} else if (bm.IsCandyBlock && bm._Candy != null) {
				if (empty.Count > 0 && CanFallFrom (bm)) {
					BlockManager to = empty [0];
					empty.RemoveAt (0);
					MoveCandyToPosition (bm, to, BlockMoveTime);
					empty.Add (bm);
				} else if (!CanFallFrom (bm)) {
					QueueSideFill (empty);
					empty.Clear ();
				}
			} else {
				// A blocker: nothing falls through it.
				QueueSideFill (empty);
				empty.Clear ();
			}
		}
		// Top segment: new candies come in from above the top cell.
		BlockManager top = cells.LastOrDefault (bm => bm != null && bm._BlockType != (int)BlockType.None);
		for (int k = 0; k < empty.Count; k++) {
			BlockManager to = empty [k];
			GameObject candy = PieceFromTop (GetNewCandy (null));
			Vector3 start = top != null ? CandyPosition (top) : CandyPosition (to);
			candy.transform.position = new Vector3 (start.x, start.y + CellSize * (k + 1), start.z);
			AddCandyToPosition (candy, to._RowID, to._ColumnID, false, BlockMoveTime, k);
			if (!affectedBlockTemp.Contains (to))
				affectedBlockTemp.Add (to);
		}
	}

	void QueueSideFill (List<BlockManager> empty)
	{
		if (empty.Count == 0)
			return;
		// The highest empty cell of the segment takes the side fill; cells under it are fed
		// once it holds a candy again.
		BlockManager topEmpty = empty [empty.Count - 1];
		if (!EmptyBlockTopStack.Contains (topEmpty))
			EmptyBlockTopStack.Add (topEmpty);
	}

	/// <summary>
	/// Settles the column of a cell after a side fill: candies above fall in and, with refill,
	/// new candies top it up. The board lists are updated at once (the side fill's second pass and
	/// the next match check read them); the wait only lets the candies land.
	/// </summary>
	public IEnumerator ArrangeThisColumn (BlockManager block, bool refill, bool checkMatch)
	{
		if (block == null)
			yield break;
		if (refill)
			UpdateThisColumn (block._ColumnID);
		// Cells under the filled cell may still be empty: they wait for the next side fill.
		for (int i = block._RowID + 1; i < TotalRowCount; i++) {
			BlockManager bm = _BlockList [i] [block._ColumnID];
			if (IsEmptyCandyCell (bm)) {
				if (!EmptyBlockTopStackTemp.Contains (bm))
					EmptyBlockTopStackTemp.Add (bm);
				break;
			}
		}
		// Staged like the refilled cells: the next match check takes it into affectedBlock. Put
		// straight into affectedBlock while a check runs, it would stop the end of the move.
		if (checkMatch && !affectedBlockTemp.Contains (block))
			affectedBlockTemp.Add (block);
		yield return new WaitForSeconds (BlockMoveTime);
	}
	#endregion

	#region Score, moves and objectives
	/// <summary>
	/// Adds to the level score (times PowerMultiplier), shows it and works out the stars reached.
	/// A position other than zero shows the amount there in the candy's colour.
	/// </summary>
	public void AddScore (int score, Vector3 position, string candyNo = "-1", int delay = 0)
	{
		if (score == 0)
			return;
		levelScore += score * Mathf.Max (1, PowerMultiplier);
		ShouldUpdateScore = true;
		if (GameProcess.instance != null)
			GameProcess.instance.TotalLevelScore = levelScore;
		// The in-game tournament, league and Blast badges follow the level's score.
		if (TournamentController.instance != null)
			TournamentController.instance.onLeagueScoreUpdateInGameplay (levelScore);
		GameOnController.instance.onTournamentScoreUpdateInGameplay (levelScore);
		CandyTournamentController.Instance.onLeagueScoreUpdateInGameplay (levelScore);
		int stars = 0;
		for (int i = 0; i < starScores.Length; i++) {
			if (levelScore >= starScores [i])
				stars = i + 1;
		}
		starsInLevel = Mathf.Max (starsInLevel, stars);
		string text = levelScore.ToString ("##,#", System.Globalization.CultureInfo.InvariantCulture);
		if (scoreTextPortrait != null)
			scoreTextPortrait.text = text;
		if (scoreTextLandscape != null)
			scoreTextLandscape.text = text;
		if (position != Vector3.zero && ParticleSpawner.ParticlePool != null) {
			Transform scoreObj = ParticleSpawner.ParticlePool.Spawn ("score_" + (candyNo == "-1" ? "0" : candyNo));
			if (scoreObj != null) {
				scoreObj.position = new Vector3 (position.x, position.y, position.z - 3f);
				TextMesh mesh = scoreObj.GetComponent<TextMesh> ();
				if (mesh != null)
					mesh.text = (score * Mathf.Max (1, PowerMultiplier)).ToString ();
			}
		}
	}

	/// <summary>One move is used up.</summary>
	public void reduceMoveCounter ()
	{
		if (GamePlayUI.instance.moveCount > 0)
			GamePlayUI.instance.moveCount--;
		GamePlayUI.instance.updateMovesCountText (GamePlayUI.instance.moveCount, true);
	}

	/// <summary>
	/// Counts a cleared candy toward the colour orders (and the colour blast of its colour): plain
	/// candies when isCandy is set, power pieces when it is not, so each candy counts once.
	/// </summary>
	public void UpdateCandyCounter (BlockManager block, bool isCandy)
	{
		if (block == null || block._Candy == null)
			return;
		bool plain = block._Candy.tag == "0";
		if (plain != isCandy)
			return;
		AddToColourCounter (CandyColour (block._Candy), 1);
		if (colorBlastContainer.Count > 0)
			FillColorBlast (block._Candy);
	}

	/// <summary>
	/// Adds the number a candy carries on its "candyCount" badge ("x3") to its colour's order
	/// count, on top of the candy itself.
	/// </summary>
	public void UpdateNewCandyCounter (BlockManager block, bool isCandy)
	{
		if (block == null || block._Candy == null)
			return;
		Transform badge = block._Candy.transform.Find ("candyCount");
		if (badge == null)
			return;
		EasyFontTextMesh text = badge.GetComponent<EasyFontTextMesh> ();
		int extra;
		if (text != null && !string.IsNullOrEmpty (text.text) && text.text.Length > 1 && int.TryParse (text.text.Substring (1), out extra))
			AddToColourCounter (CandyColour (block._Candy), extra);
	}

	void AddToColourCounter (int colour, int amount)
	{
		switch (colour) {
		case 1: candy1Counter += amount; break;
		case 2: candy2Counter += amount; break;
		case 3: candy3Counter += amount; break;
		case 4: candy4Counter += amount; break;
		case 5: candy5Counter += amount; break;
		case 6: candy6Counter += amount; break;
		case 7: candy7Counter += amount; break;
		}
	}

	/// <summary>
	/// Shows what is left of order i and, once counter reaches its count, ticks it and queues its
	/// index in checkArray for removal.
	/// </summary>
	public void UpdateOrderStatus (int i, int counter, Text txt, List<int> checkArray, bool isObject = false)
	{
		if (i < 0 || i >= orderCounts.Count)
			return;
		int left = orderCounts [i] - counter;
		if (left <= 0) {
			if (txt != null && txt.gameObject.activeSelf) {
				txt.text = "0";
				txt.gameObject.SetActive (false);
				Transform status = txt.transform.parent != null ? txt.transform.parent.Find ("img-status") : null;
				if (status != null)
					StartCoroutine (rightMarkAnim (status.gameObject));
			}
			if (!checkArray.Contains (i))
				checkArray.Add (i);
		} else if (txt != null) {
			txt.text = left.ToString ();
		}
	}

	public void updateJellyTxt ()
	{
		if (jellyTxt != null)
			jellyTxt.text = Mathf.Max (0, jellyCounter).ToString ();
	}

	public void updateStoneTxt ()
	{
		if (stoneTxt != null)
			stoneTxt.text = Mathf.Max (0, stoneCounter).ToString ();
	}

	/// <summary>The flower objective is met once no flower is left to fill.</summary>
	public void updateFlowerTxt ()
	{
		if (flowerText != null)
			flowerText.text = Mathf.Max (0, totalFlower).ToString ();
		if (totalFlower <= 0 && objectives.Length > 6 && objectives [6]) {
			objectives [6] = false;
			if (flowerText != null) {
				flowerText.gameObject.SetActive (false);
				Transform status = flowerText.transform.parent != null ? flowerText.transform.parent.Find ("img-status") : null;
				if (status != null)
					StartCoroutine (rightMarkAnim (status.gameObject));
			}
		}
	}

	/// <summary>Shows an objective's tick with a small pop.</summary>
	public IEnumerator rightMarkAnim (GameObject status)
	{
		if (status == null)
			yield break;
		status.SetActive (true);
		status.transform.localScale = Vector3.zero;
		iTween.ScaleTo (status, iTween.Hash ("x", 1f, "y", 1f, "time", 0.3f, "easeType", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.3f);
	}

	/// <summary>The princess objective is met once no princess block is left.</summary>
	public IEnumerator checkForPrincessObjectiveCompletion ()
	{
		if (objectives.Length > 4 && objectives [4]) {
			int left = 0;
			foreach (List<BlockManager> group in princessBlocks)
				left += group.Count;
			if (princessTxt != null)
				princessTxt.text = left.ToString ();
			if (left <= 0)
				objectives [4] = false;
		}
		yield break;
	}

	/// <summary>
	/// The boss objectives (8, 10) are met once the boss has no health left (TotalReducedMoleHealth
	/// has reached the added health) or, in small-yeti mode, all small yetis are collected.
	/// </summary>
	public IEnumerator checkForBossObjectiveCompletion ()
	{
		ReleaseFreedWorms ();
		bool bossLevel = (objectives.Length > 8 && objectives [8]) || (objectives.Length > 10 && objectives [10]);
		if (!bossLevel)
			yield break;
		bool done;
		if (isSmallYetiMode)
			done = smallYetiCounter <= 0;
		else
			done = totalBoss <= 0 || (healthBar != null && healthBar.GetComponent<RectTransform> ().sizeDelta.x <= 0f);
		if (done) {
			if (objectives.Length > 8)
				objectives [8] = false;
			if (objectives.Length > 10)
				objectives [10] = false;
		}
	}

	/// <summary>
	/// A worm whose cells have lost all their layers (none is left of 42 to 45) is freed: it
	/// leaves the board and hits the boss once, as a candy of the boss's colours does.
	/// </summary>
	void ReleaseFreedWorms ()
	{
		foreach (List<BlockManager> worm in wormsBlocksList.Where (w => w.All (b => b._BlockType < 42 || b._BlockType > 45)).ToList ()) {
			wormsBlocksList.Remove (worm);
			foreach (BlockManager b in worm) {
				if (b._Block.Find ("worms") != null)
					Destroy (b._Block.Find ("worms").gameObject);
			}
			bool boss = (objectives.Length > 8 && objectives [8]) || (objectives.Length > 10 && objectives [10]);
			if (!boss || isSmallYetiMode)
				continue;
			totalBoss = Mathf.Max (0, totalBoss - 1);
			TotalAddedMoleHealth++;
			isWarmHit = true;
		}
	}

	/// <summary>A mole's health bar loses amount; at zero the boss is beaten.</summary>
	public IEnumerator reduceMoleHealth (int amount, int delay, bool animate)
	{
		if (delay > 0)
			yield return new WaitForSeconds (delay);
		if (healthBar != null) {
			RectTransform rt = healthBar.GetComponent<RectTransform> ();
			float newWidth = Mathf.Max (0f, rt.sizeDelta.x - amount);
			rt.sizeDelta = new Vector2 (newWidth, rt.sizeDelta.y);
			if (newWidth <= 0f)
				totalBoss = 0;
		} else {
			totalBoss = Mathf.Max (0, totalBoss - 1);
		}
		yield return StartCoroutine (checkForBossObjectiveCompletion ());
	}
	#endregion

	#region End of level
	/// <summary>
	/// The win sequence: each move left turns a plain candy into a stripe, then every power on the
	/// board fires and the board refills, until none is left. sugerCrushComplete tells the screens
	/// the level is done.
	/// </summary>
	public IEnumerator SugerCrush ()
	{
		gameComplete = true;
		isAutoMatchOn = true;
		InputController.instance.DisableInput ();
		if (MatchIndicator.instance != null)
			MatchIndicator.instance.StopHint ();
		yield return new WaitForSeconds (0.5f);
		if (GamePlayUI.instance.totalMoves != -1 && !mode.Equals ("Time")) {
			while (GamePlayUI.instance.moveCount > 0) {
				List<BlockManager> plain = GetNormalBlocks ().Where (bm => bm._Candy != null && bm._Candy.tag == "0").ToList ();
				if (plain.Count == 0)
					break;
				BlockManager bm = plain [UnityEngine.Random.Range (0, plain.Count)];
				GamePlayUI.instance.moveCount--;
				GamePlayUI.instance.updateMovesCountText (GamePlayUI.instance.moveCount, true);
				yield return StartCoroutine (AddPowerEffectToCandy (bm, UnityEngine.Random.Range (1, 3), false, false, true, false, 0, "R", true));
				AddScore (3000, bm._Block.position, "-1");
				yield return new WaitForSeconds (0.1f);
			}
		}
		for (int round = 0; round < 20; round++) {
			List<BlockManager> powers = new List<BlockManager> ();
			foreach (List<BlockManager> row in _BlockList) {
				foreach (BlockManager bm in row) {
					if (bm != null && bm._Candy != null && bm.IsCandyBlock && (bm._Candy.tag == "1" || bm._Candy.tag == "2" || bm._Candy.tag == "3"))
						powers.Add (bm);
				}
			}
			if (powers.Count == 0)
				break;
			addToMatchedBlock (powers, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false, 0));
			yield return StartCoroutine (RefillWholeBoard ());
		}
		affectedColumns.Clear ();
		affectedBlock.Clear ();
		affectedBlockTemp.Clear ();
		GameProcess.instance.TotalLevelScore = levelScore;
		sugerCrushComplete = true;
	}

	/// <summary>
	/// The idle shake of the wrapped candies' sodas, one after another every few seconds, while
	/// any wrapped candy is on the board. Started by name when the first one is made.
	/// </summary>
	IEnumerator CallSodaBombAnimation ()
	{
		while (bombContainer.Count > 0) {
			yield return new WaitForSeconds (2.5f);
			bombContainer.RemoveAll (c => c == null || !c.activeInHierarchy || c.tag != "3");
			foreach (GameObject candy in bombContainer.ToList ()) {
				foreach (Transform child in candy.transform) {
					if (!child.name.StartsWith ("soda idle_"))
						continue;
					soda_sound soda = child.GetComponent<soda_sound> ();
					if (soda != null)
						soda.playShakeSound ();
				}
				yield return new WaitForSeconds (0.3f);
			}
		}
	}

	/// <summary>Refills every column at once and waits for the candies to land.</summary>
	IEnumerator RefillWholeBoard ()
	{
		for (int pass = 0; pass < TotalRowCount; pass++) {
			bool any = false;
			for (int c = 0; c < TotalColumnCount; c++) {
				if (ColumnHaveUpdate (c)) {
					UpdateThisColumn (c);
					any = true;
				}
			}
			EmptyBlockTopStack.Clear ();
			EmptyBlockTopStackTemp.Clear ();
			if (!any)
				break;
			yield return new WaitForSeconds (BlockMoveTime);
		}
	}

	/// <summary>
	/// After a move has settled: a board with no possible move is shuffled. On a lost level
	/// nothing is done; the screens act on gameOver.
	/// </summary>
	public void ResetBoard ()
	{
		if (gameOver || gameComplete || shuffling)
			return;
		if (!HasPossibleMove ())
			StartCoroutine (ShuffleBoard ());
	}

	/// <summary>True when some swap of two neighbouring candies makes a line or uses a power.</summary>
	public bool HasPossibleMove ()
	{
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm == null || bm._Candy == null || !bm.IsCandyBlock || !IsSwappable (bm._Candy))
					continue;
				if (bm._Candy.tag == "4")
					return true;
				foreach (BlockManager other in new BlockManager[] { bm._RightAdjacentBlock, bm._DownAdjacentBlock }) {
					if (other == null || other._Candy == null || !other.IsCandyBlock || !IsSwappable (other._Candy))
						continue;
					int t1, t2;
					if (int.TryParse (bm._Candy.tag, out t1) && int.TryParse (other._Candy.tag, out t2) && t1 >= 1 && t1 <= 3 && t2 >= 1 && t2 <= 3)
						return true;
					GameObject c1 = bm._Candy, c2 = other._Candy;
					bm._Candy = c2;
					other._Candy = c1;
					bool found = GetAllMatchedAdjacentCandys (bm).Count > 0 || GetAllMatchedAdjacentCandys (other).Count > 0;
					bm._Candy = c1;
					other._Candy = c2;
					if (found)
						return true;
				}
			}
		}
		return false;
	}
	#endregion

	#region Sound and effects
	/// <summary>Plays a clip on the play screen after a delay, when sound is on.</summary>
	public IEnumerator PlayClip (AudioClip clip, float delay = 0f, bool oneShot = true)
	{
		if (delay > 0f)
			yield return new WaitForSeconds (delay);
		if (clip == null || !AudioManager.isSoundEnabled)
			yield break;
		AudioSource source = GetComponent<AudioSource> ();
		if (source == null)
			source = gameObject.AddComponent<AudioSource> ();
		if (oneShot)
			source.PlayOneShot (clip);
		else {
			source.clip = clip;
			source.Play ();
		}
	}

	public void trophySoundEnabel ()
	{
		StartCoroutine (PlayClip (GamePlaySounds.instance.Trophy_appear_1, 0f));
	}

	/// <summary>The moves won on the spin fly to the move counter and are added.</summary>
	public void SpinRewardAnim (Transform reward)
	{
		int moves;
		if (reward == null || !int.TryParse (reward.gameObject.tag, out moves))
			moves = 0;
		GamePlayUI.instance.moveCount += moves;
		GamePlayUI.instance.updateMovesCountText (GamePlayUI.instance.moveCount, true);
		if (reward != null)
			Destroy (reward.gameObject, 1f);
	}

	IEnumerator ShowDarkBackground (float time)
	{
		if (BlackBgDynamic == null) {
			UnityEngine.Object prefab = Resources.Load ("Prefabs/GamePlay/BlackBg");
			BlackBgDynamic = prefab != null ? (GameObject)Instantiate (prefab) : new GameObject ("BlackBg");
			BlackBgDynamic.transform.SetParent (transform);
			BlackBgDynamic.transform.localPosition = new Vector3 (0, 0, -1);
		}
		BlackBgDynamic.SetActive (true);
		yield return new WaitForSeconds (time);
		if (BlackBgDynamic != null)
			BlackBgDynamic.SetActive (false);
	}

	public IEnumerator BlackBgAnim () { return ShowDarkBackground (0.6f); }
	public IEnumerator BlackBgAnimForButterfly () { return ShowDarkBackground (1.2f); }
	public IEnumerator BlackBgAnimForButterfly1 (float time) { return ShowDarkBackground (time); }
	public IEnumerator BlackBgAnimForSurprise () { return ShowDarkBackground (0.8f); }

	public IEnumerator showSatisfaction (int level)
	{
		string[] names = { "sweet", "tasty", "delicious" };
		UnityEngine.Object prefab = Resources.Load ("Prefabs/GamePlay/" + names [Mathf.Clamp (level - 1, 0, 2)]);
		if (prefab == null)
			yield break;
		GameObject obj = (GameObject)Instantiate (prefab);
		obj.transform.SetParent (transform, false);
		yield return new WaitForSeconds (1.5f);
		Destroy (obj);
	}

	/// <summary>Shows how many candies a badge match counted, over the cell.</summary>
	public void AnimateMatchedCount (Vector3 position, string id, int count)
	{
		UnityEngine.Object prefab = Resources.Load ("Prefabs/GamePlay/TextContainer1");
		if (prefab == null)
			return;
		GameObject obj = (GameObject)Instantiate (prefab);
		obj.transform.position = new Vector3 (position.x, position.y, position.z - 3f);
		TextMesh mesh = obj.GetComponent<TextMesh> ();
		if (mesh != null)
			mesh.text = count.ToString ();
		Destroy (obj, 1f);
	}

	public IEnumerator blinkPositiveArea (bool on)
	{
		foreach (List<BlockManager> area in positiveAreas) {
			foreach (BlockManager bm in area) {
				Transform glow = bm._Block.Find ("positive_glow");
				if (glow != null)
					glow.gameObject.SetActive (on);
			}
		}
		yield return new WaitForSeconds (0.3f);
	}

	public IEnumerator startPositiveAreaAnim ()
	{
		yield return StartCoroutine (blinkPositiveArea (true));
	}

	public float fValue (int value)
	{
		return value / 255f;
	}

	public void ResetPandaCharacter ()
	{
		if (PandaCharacterContainer != null)
			PandaCharacterContainer.GetComponent<Animator> ().SetBool ("veryHappy", false);
	}

	void ScaleDownCandy (GameObject candy)
	{
		if (candy != null)
			iTween.ScaleTo (candy, iTween.Hash ("x", 0f, "y", 0f, "time", 0.3f));
	}

	void destroyCollectFish (collectCandyComplete ccc)
	{
		if (ccc != null && ccc.candySmall != null)
			Destroy (ccc.candySmall);
	}

	void destroyCollectJar (collectCandyComplete ccc)
	{
		destroyCollectFish (ccc);
	}

	void destroyCandiesForLock (collectCandyComplete ccc)
	{
		destroyCollectFish (ccc);
	}

	void destroyCandiesForKey (collectCandyComplete ccc)
	{
		destroyCollectFish (ccc);
	}

	void resetTransforms (Transform t)
	{
		if (t != null)
			t.localScale = Vector3.one;
	}
	#endregion

	#region Layers and board objects
	/// <summary>A cell whose last layer went back to a plain empty cell, refilled by the columns.</summary>
	public void SetBlockType (BlockManager block)
	{
		if (block == null)
			return;
		block._BlockType = block._Candy != null ? 46 : 47;
		if (block._BlockOuterSprite != null)
			block._BlockOuterSprite.gameObject.SetActive (false);
	}

	/// <summary>The stone's break effect; with restore the cell's stone sprite goes.</summary>
	public IEnumerator WallNutDestroyCall (BlockManager block, bool restore, bool full, bool megaBlast)
	{
		if (ParticleSpawner.ParticlePool != null) {
			Transform effect = ParticleSpawner.ParticlePool.Spawn ("ice_blast_1_layer");
			if (effect != null)
				effect.position = new Vector3 (block._Block.position.x, block._Block.position.y, -5f);
		}
		yield return new WaitForSeconds (0.1f);
		if (restore && block._BlockOuterSprite != null)
			block._BlockOuterSprite.gameObject.SetActive (false);
	}

	/// <summary>A spider web on the cell loses a layer; the last layer removes it.</summary>
	public void SpiderWebDestroy (BlockManager block, int layers)
	{
		Transform web = block._Block.Find ("root/spiderWeb");
		if (web != null && layers >= 2)
			Destroy (web.gameObject);
	}

	/// <summary>The cloud's last layer is gone: the popsicle under it is collected (its order, 42,
	/// is counted by the caller) and leaves the board.</summary>
	public void CollectParachute (BlockManager block)
	{
		AddScore (500, block._Block.position, "-1");
		GameObject popsicle = block._Block.Find ("parachute").gameObject;
		popsicle.name = "collectedParachute";
		iTween.ScaleTo (popsicle, iTween.Hash ("x", 1.5f, "y", 1.5f, "time", 0.3f));
		Destroy (popsicle, 0.4f);
	}

	public void sixLayerHitAnim (BlockManager block, int hits)
	{
		sixLayerDowngraded.Add (block);
		AddScore (250 * hits, block._Block.position, "-1");
	}

	/// <summary>The snow on a cell is gone: its object is removed and the cell refills.</summary>
	public void destroySnowObj (BlockManager block, GameObject snow, SnowObjectInfo info)
	{
		if (snow != null)
			Destroy (snow);
		if (!affectedColumns.Contains (block._ColumnID))
			affectedColumns.Add (block._ColumnID);
	}

	/// <summary>
	/// A layered candy next to a cleared cell takes the hit (direction 0 the cell itself, 1 up, 2
	/// right, 3 down, 4 left): it is cleared like a matched candy.
	/// </summary>
	public IEnumerator DestroyAdjecent (BlockManager block, int direction, bool fromSwap, string candyNo)
	{
		if (block == null || block._Candy == null)
			yield break;
		yield return StartCoroutine (DestroyThisCandy (block, 0, true));
		if (!affectedColumns.Contains (block._ColumnID))
			affectedColumns.Add (block._ColumnID);
	}

	public void AddBlockToRocketList (BlockManager block)
	{
		if (!bearBlocks.Any (l => l.Contains (block)))
			bearBlocks.Add (new List<BlockManager> { block });
	}

	/// <summary>
	/// Counter candies beside a match grow by one ("x2" becomes "x3"), once per turn each.
	/// </summary>
	public void AddCountInAdjacents (List<BlockManager> blocks, bool fromSwipe = true)
	{
		foreach (BlockManager bm in blocks) {
			if (bm == null)
				continue;
			foreach (BlockManager adj in bm._AdjacentBlocks) {
				if (adj._Candy == null || blocks.Contains (adj) || incrementedBlocks.Contains (adj))
					continue;
				Transform badge = adj._Candy.transform.Find ("candyCount");
				if (badge == null)
					continue;
				EasyFontTextMesh text = badge.GetComponent<EasyFontTextMesh> ();
				int value;
				if (text != null && text.text.Length > 1 && int.TryParse (text.text.Substring (1), out value)) {
					text.text = "x" + (value + 1);
					incrementedBlocks.Add (adj);
				}
			}
		}
	}

	public void resetCandyCount (GameObject candy)
	{
		if (candy == null)
			return;
		// The badge stays on the candy, hidden and with no number, as on a plain candy: the match
		// code reads it from every candy.
		Transform badge = candy.transform.Find ("candyCount");
		if (badge != null) {
			EasyFontTextMesh text = badge.GetComponent<EasyFontTextMesh> ();
			if (text != null)
				text.text = "x";
			badge.gameObject.SetActive (false);
		}
	}

	/// <summary>All counter badges restart after a board-wide blast.</summary>
	public void resetCountEntireBoard ()
	{
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm._Candy != null && bm._Candy.transform.Find ("candyCount") != null)
					resetCandyCount (bm._Candy);
			}
		}
		incrementedBlocks.Clear ();
	}

	/// <summary>A plain candy colour, weighted by candyProbability when the level gives one.</summary>
	public int getCandyAsPerProb ()
	{
		List<int> colours = GameProcess.instance.ColorComb.Count > 0 ? GameProcess.instance.ColorComb : new List<int> { 1, 2, 3, 4, 5 };
		if (candyProbability.Count == colours.Count) {
			int roll = UnityEngine.Random.Range (0, candyProbability.Sum ());
			for (int i = 0; i < colours.Count; i++) {
				roll -= candyProbability [i];
				if (roll < 0)
					return colours [i];
			}
		}
		return colours [UnityEngine.Random.Range (0, colours.Count)];
	}

	public int getIceCreamAsPerProb ()
	{
		if (iceCreamProbability.Count > 0) {
			int roll = UnityEngine.Random.Range (0, iceCreamProbability.Sum ());
			for (int i = 0; i < iceCreamProbability.Count; i++) {
				roll -= iceCreamProbability [i];
				if (roll < 0)
					return i + 1;
			}
		}
		return UnityEngine.Random.Range (1, 4);
	}

	public int getFactorial (int n)
	{
		int f = 1;
		for (int i = 2; i <= n; i++)
			f *= i;
		return f;
	}

	/// <summary>For the shuffle: a candy from the pool that makes no line on this cell.</summary>
	public GameObject GetCandyForBlock (BlockManager block, List<GameObject> candies, List<int> usedColours)
	{
		foreach (GameObject candy in candies) {
			GameObject old = block._Candy;
			block._Candy = candy;
			bool makesLine = GetAllMatchedAdjacentCandys (block).Count > 0;
			block._Candy = old;
			if (!makesLine) {
				candies.Remove (candy);
				usedColours.Add (CandyColour (candy));
				return candy;
			}
		}
		GameObject first = candies.Count > 0 ? candies [0] : GetNewCandy (null);
		candies.Remove (first);
		return first;
	}

	public void EnableGhostCandies ()
	{
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm._Candy != null && !bm._Candy.activeSelf && !destroyedObject.Contains (bm._Candy))
					bm._Candy.SetActive (true);
			}
		}
	}

	/// <summary>A collected piece flies to its objective icon and counts.</summary>
	public IEnumerator collectSPObj (GameObject obj)
	{
		spObjCounter++;
		if (spObjText != null && objectives.Length > 7 && objectives [7]) {
			int left;
			if (int.TryParse (spObjText.text, out left)) {
				left = Mathf.Max (0, left - 1);
				spObjText.text = left.ToString ();
				if (left == 0)
					objectives [7] = false;
			}
		}
		yield return new WaitForSeconds (0.3f);
	}

	public IEnumerator collectAnim (BlockManager block)
	{
		if (block == null || block._Candy == null)
			yield break;
		HitBoss (block);
		GameObject candy = block._Candy;
		iTween.ScaleTo (candy, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
	}

	public void collectAnimCherry (BlockManager block, int candyNo, string name, Transform cherry)
	{
		CherryCounter++;
		if (cherry != null)
			Destroy (cherry.gameObject);
	}

	/// <summary>A line took an ice cream (tag 33): its cone leaves the candy, which is then
	/// recycled, and the caller counts it for order 43.</summary>
	public void CollectIceCreamFiller (BlockManager block)
	{
		AddScore (500, block._Block.position, "-1");
		if (block._Candy != null && block._Candy.transform.Find ("iceCream") != null)
			Destroy (block._Candy.transform.Find ("iceCream").gameObject);
	}

	/// <summary>
	/// A line made through a cookie (tag 24) went into it: the cookie becomes a cookie doll, which
	/// counts for its order (31) and leaves with the line (its clear breaks it). The first candy of
	/// a line of four or more (other), kept out of the line, becomes the next cookie.
	/// </summary>
	public void ConvertToCookieDoll (BlockManager block, BlockManager other = null)
	{
		objACounter++;
		addToMatchedBlock (new List<BlockManager> { block }, false);
		if (other == null || other._Candy == null)
			return;
		iTween.Stop (other._Candy);
		other._Candy.transform.position = new Vector3 (other._Block.position.x, other._Block.position.y, other._Block.position.z - 0.1f);
		other._Candy.tag = "24";
		other._Candy.GetComponent<tk2dSprite> ().SetSprite ("cookie_" + other._Candy.name.Substring (6, 1));
	}

	/// <summary>
	/// Two rainbows swapped together: from the cell they met in, the match-5 trails fly to every
	/// candy that the board's sweep then clears, as one rainbow's trails fly to its colour.
	/// </summary>
	public IEnumerator callMatch5Togather (BlockManager block)
	{
		if (block == null || block._Candy == null)
			yield break;
		StartCoroutine (PlayClip (GamePlaySounds.instance.match5TrailSound));
		Vector3 from = new Vector3 (block._Candy.transform.position.x, block._Candy.transform.position.y, block._Candy.transform.position.z - 1);
		foreach (List<BlockManager> row in _BlockList) {
			foreach (BlockManager bm in row) {
				if (bm == block || bm._Candy == null || !bm.IsCandyBlock)
					continue;
				Transform trail = ParticleSpawner.ParticlePool.Spawn ("five match trail-" + CandyColour (bm._Candy));
				iTween.Init (trail.gameObject);
				trail.position = from;
				trail.gameObject.AddComponent<SlerpTest1> ().startAnimation (from, new Vector3 (bm._Candy.transform.position.x, bm._Candy.transform.position.y, from.z));
				StartCoroutine (butterEndAnim (trail, CandyColour (bm._Candy).ToString (), bm, false, string.Empty));
			}
		}
		yield return new WaitForSeconds (0.5f);
	}
	#endregion

	#region Features the levels here do not use
	// Each of these acts only when its level feature is set up (its lists have entries); the
	// bundled levels have none of these pieces, the level packs do.

	/// <summary>
	/// Each bomb's counter (child 0 of a tag-5 candy) goes down by one at the end of a counted
	/// move; a bomb that reaches 0 goes off and the level is lost.
	/// </summary>
	public void CheckForBomb ()
	{
		allBombCounter.RemoveAll (c => c == null);
		foreach (GameObject counter in allBombCounter) {
			TextMesh text = counter.GetComponent<TextMesh> ();
			int left = Mathf.Max (0, int.Parse (text.text) - 1);
			text.text = left.ToString ();
			if (left == 0 && !gameComplete)
				gameOver = true;
		}
	}

	/// <summary>
	/// A candy becomes a licorice: tag 8 and no colour, so it makes no line and a match beside it
	/// breaks it. Its "layer" text holds the layers left: "1", or "2" with twoLayers.
	/// </summary>
	public void GenerateObjectBreak (GameObject candy, bool twoLayers)
	{
		if (candy == null)
			return;
		candy.tag = "8";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite (twoLayers ? "Licorice2" : "Licorice");
		GameObject layer = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1"));
		layer.name = "layer";
		layer.transform.SetParent (candy.transform, false);
		layer.GetComponent<TextMesh> ().text = twoLayers ? "2" : "1";
		layer.SetActive (false);
	}

	/// <summary>The licorice's last layer is broken (full: from its layer text): it leaves the
	/// cell and counts for the object-break order (21).</summary>
	public void destroyLicorice (BlockManager b, GameObject obj, bool full = false)
	{
		StartCoroutine (PlayClip (full ? GamePlaySounds.instance.TwoLayerShellBreakingSound : GamePlaySounds.instance.cookieBreak));
		Transform splash = ParticleSpawner.ParticlePool.Spawn ("icecream_splash");
		splash.position = new Vector3 (b._Block.position.x, b._Block.position.y, -1f);
		ObjectBreakCounter++;
		AddScore (500, b._Block.position, "-1");
		if (obj != null && obj.transform.Find ("layer") != null)
			Destroy (obj.transform.Find ("layer").gameObject);
		RemoveCandyFromBlock (b, true);
	}

	/// <summary>
	/// Spread jam over a cell that holds a candy: the outer sprite with its "spreadJam" child, the
	/// cell listed as infected. The level's jam cells (18 to 20) and the cells it spreads to (36 to
	/// 38) are over double jelly, single jelly and a plain cell.
	/// </summary>
	public void PutSpreadJam (BlockManager b)
	{
		b._BlockOuterSprite.gameObject.SetActive (true);
		b._BlockOuterSprite.GetComponent<MeshRenderer> ().enabled = false;
		if (b._BlockOuterSprite.transform.Find ("spreadJam") == null) {
			GameObject jam = new GameObject ("spreadJam");
			jam.AddComponent<tk2dSprite> ().SetSprite ("spreadJam");
			jam.transform.SetParent (b._BlockOuterSprite.transform, false);
			jam.transform.localPosition = new Vector3 (0f, 0f, -0.01f);
		}
		if (!InfectedBlocks.Contains (b))
			InfectedBlocks.Add (b);
	}

	/// <summary>
	/// No jam was cleared this move: the jam spreads from one infected cell onto a neighbouring
	/// plain candy, which stays under it (42, 43 and 46 become 36, 37 and 38).
	/// </summary>
	public void InfectBlocks ()
	{
		List<BlockManager> targets = new List<BlockManager> ();
		foreach (BlockManager jam in InfectedBlocks) {
			foreach (BlockManager adj in jam._AdjacentBlocks) {
				if (adj != null && adj._Candy != null && adj._Candy.tag == "0" && (adj._BlockType == 42 || adj._BlockType == 43 || adj._BlockType == 46) && !targets.Contains (adj))
					targets.Add (adj);
			}
		}
		if (targets.Count == 0)
			return;
		BlockManager b = targets [UnityEngine.Random.Range (0, targets.Count)];
		b._BlockType = b._BlockType == 42 ? 36 : (b._BlockType == 43 ? 37 : 38);
		PutSpreadJam (b);
		Transform cloud = ParticleSpawner.ParticlePool.Spawn ("cloud_spread");
		cloud.position = new Vector3 (b._Block.position.x, b._Block.position.y, -5f);
	}
	/// <summary>
	/// The columns' counterpart of SwipeRows: in each column the first plain candy from the top
	/// (direction 0) or the bottom is taken off, the candies behind it slide one cell into the gap
	/// and a new candy comes in at the far end.
	/// </summary>
	public IEnumerator SwipeColomns (List<int> IndexList, List<int> Direction)
	{
		MatchIndicator.instance.StopHint ();
		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (0.1f);

		List<List<int>> EmptyBlockList = new List<List<int>> ();
		for (int k = 0; k < IndexList.Count; k++) {
			List<int> rows = Enumerable.Range (0, TotalRowCount).ToList ();
			if (Direction [k] != 0)
				rows.Reverse ();
			int first = -1;
			foreach (int i in rows) {
				BlockManager bd = _BlockList [i] [IndexList [k]];
				if (!affectedBlockTemp.Contains (bd))
					affectedBlockTemp.Add (bd);
				if (bd._BlockType >= 42 && bd._BlockType <= 47) {
					machineParticle (bd, 0);
					if (first < 0 && bd._Candy != null && int.Parse (bd._Candy.tag) < 1)
						first = i;
				}
			}
			if (first >= 0)
				RemoveCandyFromBlock (_BlockList [first] [IndexList [k]], false);
			if (!affectedColumns.Contains (IndexList [k]))
				affectedColumns.Add (IndexList [k]);
		}

		yield return new WaitForSeconds (0.3f);
		for (int k = 0; k < IndexList.Count; k++) {
			List<int> b = new List<int> ();
			if (Direction [k] == 0) {
				for (int i = 0; i < TotalRowCount; i++)
					findEmptyBlocks (IndexList, null, b, k, i, 1);
			} else {
				for (int i = TotalRowCount - 1; i >= 0; i--)
					findEmptyBlocks (IndexList, null, b, k, i, 1);
			}
			EmptyBlockList.Insert (k, b);
		}

		yield return new WaitForSeconds (0.3f);
		for (int i = 0; i < IndexList.Count; i++)
			NewCandy (IndexList, EmptyBlockList, i, 1);

		yield return StartCoroutine (UpdateMatchBlocks ());
		yield return StartCoroutine (CheckAllAffectedColumns (true));
	}

	/// <summary>The move before a row or column slides: its four lights blink.</summary>
	public IEnumerator lightBlinkAnim (Transform t)
	{
		for (int n = 0; n < 3 && t != null; n++) {
			foreach (string light in new[] { "light1", "light2", "light3", "light4" })
				t.Find (light).GetComponent<tk2dSprite> ().SetSprite (n % 2 == 0 ? "light-enable" : "light-disable");
			yield return new WaitForSeconds (0.2f);
		}
	}

	/// <summary>Air blows along a row that slides on the next move, until the slide stops it.</summary>
	IEnumerator airBlowRow (int row)
	{
		while (!gameOver && !gameComplete) {
			foreach (BlockManager bd in _BlockList [row]) {
				if (bd._BlockType >= 42 && bd._BlockType <= 47)
					machineParticle (bd, 1);
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>Air blows along a column that slides on the next move, until the slide stops it.</summary>
	IEnumerator airBlowCol (int column)
	{
		while (!gameOver && !gameComplete) {
			foreach (List<BlockManager> cells in _BlockList) {
				if (cells [column]._BlockType >= 42 && cells [column]._BlockType <= 47)
					machineParticle (cells [column], 0);
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// A collected candy of the boss's colours (ColorToDisplayForBoss) hits the mole or the yeti:
	/// its health (totalBoss) goes down by one, and it strikes back at the end of the move.
	/// </summary>
	public void HitBoss (BlockManager b)
	{
		bool boss = (objectives.Length > 8 && objectives [8]) || (objectives.Length > 10 && objectives [10]);
		if (isSmallYetiMode || !boss || !ColorToDisplayForBoss.Contains (CandyColour (b._Candy)))
			return;
		totalBoss = Mathf.Max (0, totalBoss - 1);
		TotalAddedMoleHealth++;
		isWarmHit = true;
		StartCoroutine (checkForBossObjectiveCompletion ());
	}

	/// <summary>The mole's attack lands on a random plain candy, which becomes the attack's piece.</summary>
	public IEnumerator selectRandomBlock ()
	{
		List<BlockManager> blocks = GetNormalBlocks ();
		if (blocks.Count == 0)
			yield break;
		yield return StartCoroutine (bossAttacksAsPerPro (blocks [UnityEngine.Random.Range (0, blocks.Count)]));
	}

	/// <summary>A mole that was not hit this move attacks every bossAttackInterval moves.</summary>
	public IEnumerator CheckForMole (bool attacked)
	{
		int used = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount;
		if (attacked || bossAttackInterval.Count == 0 || bossAttackInterval [0] <= 0 || used == 0 || used % bossAttackInterval [0] != 0)
			yield break;
		MoleCharacterContainer.GetComponent<MoleAnimationController> ().PlayMoleAnimation ("Mole_Object_Throw", false);
		yield return StartCoroutine (selectRandomBlock ());
	}

	/// <summary>
	/// Snow of the given layers freezes each candy cell of the list but the centre (where a small
	/// yeti landed): the cell becomes type 21, its candy held under "root/SnowObject", which keeps
	/// the layers left and the type the cell goes back to when the last one breaks.
	/// </summary>
	public void generateFreezeSnow (List<BlockManager> blocks, int layers, BlockManager centre)
	{
		foreach (BlockManager b in blocks) {
			if (b == null || b == centre || b._Candy == null || b._BlockType < 42 || b._BlockType > 47)
				continue;
			GameObject snow = new GameObject ("SnowObject");
			snow.AddComponent<tk2dSprite> ().SetSprite ("snow");
			snow.transform.SetParent (b._Block.Find ("root"), false);
			snow.transform.localPosition = new Vector3 (0f, 0f, -0.3f);
			GameObject crack = new GameObject ("crack");
			crack.AddComponent<tk2dSprite> ().SetSprite ("crack-1");
			crack.transform.SetParent (snow.transform, false);
			crack.SetActive (false);
			SnowObjectInfo info = snow.AddComponent<SnowObjectInfo> ();
			info.curruntLayer = layers;
			info.formarBlockType = b._BlockType;
			b._BlockType = 21;
		}
	}

	/// <summary>
	/// The yeti, as the mole, attacks every bossAttackInterval moves when it was not hit; a stunned
	/// yeti sits its stunned moves out.
	/// </summary>
	public IEnumerator CheckForYeti (bool attacked)
	{
		if (stunnedMove > 0) {
			stunnedMove--;
			yield break;
		}
		int used = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount;
		if (attacked || bossAttackInterval.Count == 0 || bossAttackInterval [0] <= 0 || used == 0 || used % bossAttackInterval [0] != 0)
			yield break;
		YetiCharacterContainer.GetComponent<YetiAnimationController> ().PlayYetiAnimation ("Yeti_Object_Throw_Small");
		yield return StartCoroutine (selectRandomBlock ());
	}

	/// <summary>
	/// A candy becomes a party pack (tag 25, its colour kept): its "main" text counts the hits it
	/// still takes from matches beside or on it, "total" keeps the start; at 0 it opens into a
	/// power and counts for its order (39).
	/// </summary>
	public void GeneratePartypackObj (GameObject candy, bool anim, int count)
	{
		if (candy == null)
			return;
		candy.tag = "25";
		candy.GetComponent<tk2dSprite> ().SetSprite ("party-pack");
		foreach (string part in new[] { "main", "total" }) {
			GameObject text = new GameObject (part);
			text.transform.SetParent (candy.transform, false);
			text.transform.localPosition = new Vector3 (0.2f, -0.25f, -0.5f);
			text.AddComponent<EasyFontTextMesh> ().text = count.ToString ();
			text.SetActive (part == "main");
		}
		GameObject splash = StackManager.instance.SpawnPrefabFromResources ("GamePlay/gift", true);
		splash.name = "spleshObj";
		splash.transform.SetParent (candy.transform, false);
		splash.transform.localPosition = new Vector3 (0.2f, -0.25f, -0.5f);
		if (anim)
			iTween.PunchScale (candy, iTween.Hash ("amount", Vector3.one * 0.3f, "time", 0.4f));
		partypackContainer.Add (candy);
	}

	/// <summary>
	/// The filler serves an ice cream onto a plain candy: the cone flies from the machine to the
	/// cell, and the candy takes the ice cream's colour (kind) and tag 33. It stays where it is,
	/// and a line of its colour through it collects it (DestroyThisCandy, order 43).
	/// </summary>
	public IEnumerator placeIceCream (GameObject filler, int kind, BlockManager block)
	{
		GameObject candy = block._Candy;
		if (candy == null || candy.tag != "0")
			yield break;
		candy.tag = "33";
		changeCandyColor (candy, kind, false);
		GameObject cone = new GameObject ("iceCream");
		cone.AddComponent<tk2dSprite> ().SetSprite ("iceCream" + kind);
		cone.transform.SetParent (candy.transform, false);
		cone.transform.position = filler.transform.position;
		iTween.MoveTo (cone, iTween.Hash ("position", new Vector3 (candy.transform.position.x, candy.transform.position.y, candy.transform.position.z - 0.1f), "time", 0.5f));
		yield return new WaitForSeconds (0.5f);
	}

	// No tag, sprite, cell type, level element, order or lesson names the pieces of cases 18, 19,
	// 37, 40 and 41, nor what checkForOpenClose, checkForFreezedObject and MoveRock look for: a hit
	// clears such a piece as a candy, and the checks do nothing (README, "Built but not joined").
	public IEnumerator case18 (BlockManager b, GameObject obj, int layers) { RemoveCandyFromBlock (b, true); yield break; }
	public void case19 (BlockManager b, GameObject obj) { RemoveCandyFromBlock (b, true); }
	public IEnumerator case37 (BlockManager b, GameObject obj) { RemoveCandyFromBlock (b, true); yield break; }
	/// <summary>A hit on a lock (tag 39) leaves it standing: only keys of its colour open it, and the
	/// opened lock is cleared as a plain candy.</summary>
	public IEnumerator case39 (BlockManager b, GameObject obj)
	{
		destroyedObject.Remove (obj);
		yield break;
	}
	public IEnumerator case40 (BlockManager b, GameObject obj) { RemoveCandyFromBlock (b, true); yield break; }
	public void case41 (BlockManager b, GameObject obj) { RemoveCandyFromBlock (b, true); }
	public void checkForOpenClose () { }
	/// <summary>
	/// At the end of a move a full candy bag is collected for its order (45), and a full ice bag
	/// that stands on its column's exit (the lowest cell of an IceBagExitColumns column) is
	/// collected for its order (40); the next bag of a collected candy bag's colour is brought
	/// in from the top at once, and the emptied cells refill.
	/// </summary>
	public IEnumerator checkForCandyBag ()
	{
		List<BlockManager> collected = new List<BlockManager> ();
		foreach (GameObject bag in CandybagContainer.Concat (colorDiamondContainer).ToList ()) {
			BlockManager b = GetBlockFromCandy (bag);
			if (b == null || BagHitsLeft (bag) > 0)
				continue;
			if (CandybagContainer.Remove (bag)) {
				candyBagCounter++;
				int colour = CandyColour (bag);
				if (topNo.Contains (70 + colour) && topCounts [topNo.IndexOf (70 + colour)] > 0 && !candyBagToBringForceFully.Contains (colour))
					candyBagToBringForceFully.Add (colour);
			} else if (IceBagExitColumns.Contains (b._ColumnID) && LowestCell (b._ColumnID) == b) {
				colorDiamondContainer.Remove (bag);
				colorDiamondCounter++;
				StartCoroutine (PlayClip (GamePlaySounds.instance.iceBagCollect));
			} else {
				continue;
			}
			AddScore (2500, b._Block.position, "-1");
			Destroy (bag.transform.Find ("hide").gameObject);
			bag.GetComponent<tk2dSprite> ().SetSprite ("Candy_" + CandyColour (bag));
			collected.Add (b);
		}
		foreach (BlockManager b in collected) {
			iTween.ScaleTo (b._Candy, iTween.Hash ("x", 1.4f, "y", 1.4f, "time", 0.3f));
			RemoveCandyFromBlock (b, false);
		}
		if (collected.Count > 0) {
			yield return new WaitForSeconds (0.4f);
			yield return StartCoroutine (CheckAllAffectedColumns (false));
		}
	}

	/// <summary>
	/// Each move every candy bag and ice bag goes down a cell, changing places with the candy
	/// under it (the lowest bags first); one on its column's last cell stays. Lines the moved
	/// candies make are cleared.
	/// </summary>
	public IEnumerator MoveCandyBag ()
	{
		List<GameObject> bags = CandybagContainer.Concat (colorDiamondContainer).Where (g => GetBlockFromCandy (g) != null)
			.OrderByDescending (g => GetBlockFromCandy (g)._RowID).ToList ();
		bool moved = false;
		foreach (GameObject bag in bags) {
			BlockManager from = GetBlockFromCandy (bag), to = from._DownAdjacentBlock;
			if (to == null || !to.IsCandyBlock || to._Candy == null || !IsSwappable (to._Candy) || to._Candy.tag == "45")
				continue;
			GameObject candy = to._Candy;
			to._Candy = bag;
			from._Candy = candy;
			MoveCandyTo (bag, to, BlockMoveTime);
			MoveCandyTo (candy, from, BlockMoveTime);
			affectedBlock.Add (from);
			affectedBlock.Add (to);
			moved = true;
		}
		if (moved) {
			yield return new WaitForSeconds (BlockMoveTime);
			yield return StartCoroutine (CheckAllAffectedColumns (false));
		}
	}

	/// <summary>
	/// A line through a candy bag of its colour fills it by one; a line of a colour fills that
	/// colour's ice bag nearest to full by one for each candy in it (as checkForColorDiamond picks
	/// it: the smallest "hide" count above 0). Each bag's hidden "hide" text keeps the hits it still
	/// takes, and its sprite shows its fill.
	/// </summary>
	void FillBags (BlockManager bm, bool byMatch)
	{
		GameObject bag = bm._Candy;
		if (!byMatch || (bag.tag != "45" && bag.tag != "0"))
			return;
		if (bag.tag == "0")
			bag = colorDiamondContainer.Where (g => CandyColour (g) == CandyColour (bm._Candy) && BagHitsLeft (g) > 0).OrderBy (BagHitsLeft).FirstOrDefault ();
		int left = bag == null ? -1 : BagHitsLeft (bag) - 1;
		if (left < 0)
			return;
		bag.transform.Find ("hide").GetComponent<TextMesh> ().text = left.ToString ();
		// The sprite shows the last three fills: "Candy_2_bag3" is a full bag.
		bag.GetComponent<tk2dSprite> ().SetSprite ("Candy_" + CandyColour (bag) + (bag.tag == "45" ? "_bag" : "_iceBag") + (3 - Mathf.Min (3, left)));
		if (bag.tag == "60")
			StartCoroutine (PlayClip (GamePlaySounds.instance.iceBagCountUpdate));
	}

	int BagHitsLeft (GameObject bag)
	{
		Transform hide = bag.transform.Find ("hide");
		int left;
		return hide != null && int.TryParse (hide.GetComponent<TextMesh> ().text, out left) ? left : 0;
	}

	BlockManager LowestCell (int column)
	{
		for (int i = TotalRowCount - 1; i >= 0; i--) {
			if (IsBoardCell (i, column))
				return _BlockList [i] [column];
		}
		return null;
	}

	/// <summary>
	/// A piece or bag that fills its cell: the bag is the candy (its colour kept) with tag 45 for
	/// a candy bag, 60 for an ice bag (which no line takes and no swap moves), and a hidden "hide"
	/// text of the hits it takes to fill.
	/// </summary>
	public void GenerateBag (GameObject candy, bool iceBag, int hits)
	{
		candy.tag = iceBag ? "60" : "45";
		candy.GetComponent<tk2dSprite> ().SetSprite ("Candy_" + CandyColour (candy) + (iceBag ? "_iceBag0" : "_bag0"));
		// A reused candy may still carry the "hide" text of the bag it was.
		Transform hide = candy.transform.Find ("hide");
		if (hide == null) {
			hide = ((GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1"))).transform;
			hide.name = "hide";
			hide.SetParent (candy.transform, false);
		}
		hide.gameObject.SetActive (true);
		hide.GetComponent<Renderer> ().enabled = false;
		hide.GetComponent<TextMesh> ().text = hits.ToString ();
		(iceBag ? colorDiamondContainer : CandybagContainer).Add (candy);
	}

	/// <summary>
	/// A new candy that falls in from the top becomes the piece queued in fromTopIdToFall when
	/// it is a candy bag (topNo 71 to 77, a bag of colour 1 to 7; a forced bag is queued first),
	/// a pretzel jar (96, taking jarPretzels pretzels) or a shell (63; 79 with two layers).
	/// </summary>
	GameObject PieceFromTop (GameObject candy)
	{
		System.Predicate<int> pieceSlot = i => i >= 0 && i < topNo.Count && (topNo [i] >= 71 && topNo [i] <= 77 || topNo [i] == 96 || topNo [i] == 63 || topNo [i] == 79);
		fromTopIdToFall.RemoveAll (i => pieceSlot (i) && topCounts [i] <= 0);
		int at = fromTopIdToFall.FindIndex (pieceSlot);
		if (at < 0)
			return candy;
		int slot = fromTopIdToFall [at];
		fromTopIdToFall.RemoveAt (at);
		topCounts [slot]--;
		if (topNo [slot] == 96) {
			LevelReader.instance.PutJar (candy, jarPretzels);
			return candy;
		}
		if (topNo [slot] == 63 || topNo [slot] == 79) {
			GenerateObjectBreak (candy, topNo [slot] == 79);
			return candy;
		}
		bringCandybagForcefully = false;
		changeCandyColor (candy, topNo [slot] - 70, false);
		GenerateBag (candy, false, candyBagFill);
		return candy;
	}
	public IEnumerator checkForFreezedObject () { yield break; }
	/// <summary>
	/// A moving object that stands at the far edge of its way (from the top it goes down, from the
	/// bottom up: no cell is further on in its column) leaves the board and counts for its order
	/// (47); its cell is refilled.
	/// </summary>
	public IEnumerator checkForMovingObject ()
	{
		bool collected = false;
		foreach (List<GameObject> list in new[] { movingDownObjectList, movingUpObjectList }) {
			foreach (GameObject obj in list.ToList ()) {
				BlockManager b = GetBlockFromCandy (obj);
				if (b == null) {
					list.Remove (obj);
				} else if ((list == movingDownObjectList ? b._DownAdjacentBlock : b._UpAdjacentBlock) == null) {
					list.Remove (obj);
					movingObjectCounter++;
					obj.transform.Find ("jellyMonster/jellyMove").GetComponent<OnJellyMoveStart> ().DestroyObject ();
					RemoveCandyFromBlock (b, true);
					collected = true;
				}
			}
		}
		if (collected)
			yield return StartCoroutine (CheckAllAffectedColumns (true));
	}

	/// <summary>
	/// Each moving object goes one cell on along its column, changing places with the candy there;
	/// it waits while that cell holds no candy cell or a piece that cannot move.
	/// </summary>
	public IEnumerator MoveMovingObject ()
	{
		bool moved = false;
		foreach (List<GameObject> list in new[] { movingDownObjectList, movingUpObjectList }) {
			foreach (GameObject obj in list) {
				BlockManager b = GetBlockFromCandy (obj);
				BlockManager next = b == null ? null : (list == movingDownObjectList ? b._DownAdjacentBlock : b._UpAdjacentBlock);
				if (next == null || !next.IsCandyBlock || (next._Candy != null && !IsSwappable (next._Candy)))
					continue;
				GameObject other = next._Candy;
				if (other == null) {
					MoveCandyToPosition (b, next, BlockMoveTime);
					if (!affectedColumns.Contains (b._ColumnID))
						affectedColumns.Add (b._ColumnID);
				} else {
					AddCandyToPosition (obj, next._RowID, next._ColumnID, false, BlockMoveTime);
					AddCandyToPosition (other, b._RowID, b._ColumnID, false, BlockMoveTime);
				}
				obj.transform.Find ("jellyMonster/jellyMove").GetComponent<OnJellyMoveStart> ().onstart ();
				moved = true;
			}
		}
		if (!moved)
			yield break;
		yield return new WaitForSeconds (BlockMoveTime);
		yield return StartCoroutine (CheckAllAffectedColumns (true));
	}
	/// <summary>
	/// Every smallYetiMoveCount moves each small yeti hops onto a neighbouring plain candy, which it
	/// takes the place of, and freezes the cells around it (SwipeYeti). The small-yeti lesson's
	/// closing card shows at the end of the move that took its last swipe.
	/// </summary>
	public IEnumerator MoveSmallYeti ()
	{
		if (helpSmallYetiStage == 4) {
			helpSmallYetiStage = 5;
			GetComponent<HelpSmallYeti> ().StartCoroutine ("Start4");
		}
		int used = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount;
		if (smallYetiMoveCount <= 0 || used == 0 || used % smallYetiMoveCount != 0)
			yield break;
		foreach (GameObject yeti in smallYetiContainer.ToList ()) {
			BlockManager from = GetBlockFromCandy (yeti);
			List<BlockManager> to = from == null ? new List<BlockManager> () : from._AdjacentBlocks.Where (b => b != null && b.IsCandyBlock && b._Candy != null && b._Candy.tag == "0").ToList ();
			if (to.Count > 0)
				yield return StartCoroutine (SwipeYeti (from, to [UnityEngine.Random.Range (0, to.Count)]));
		}
	}

	// The jars and small yetis a match has hit since the player's last swap.
	readonly HashSet<GameObject> hitThisMove = new HashSet<GameObject> ();

	/// <summary>
	/// A matched cell hits the pieces beside it, each once a move: a pretzel jar takes a pretzel,
	/// a small yeti loses one of its health.
	/// </summary>
	void HitPiecesBeside (BlockManager bm)
	{
		foreach (BlockManager adj in bm._AdjacentBlocks) {
			if (adj == null || adj._Candy == null || hitThisMove.Contains (adj._Candy))
				continue;
			if (jarContainer.Contains (adj._Candy)) {
				hitThisMove.Add (adj._Candy);
				FillJar (adj);
			} else if (smallYetiContainer.Contains (adj._Candy)) {
				hitThisMove.Add (adj._Candy);
				HitSmallYeti (adj);
			}
		}
	}

	/// <summary>
	/// A pretzel drops into the jar: its "main" count (under pretzelJar/jar-1) of pretzels still
	/// wanted goes down; the full jar loses its "main" and is queued to be collected for the jar
	/// order (48).
	/// </summary>
	void FillJar (BlockManager b)
	{
		TextMesh text = b._Candy.transform.Find ("pretzelJar/jar-1/main").GetComponent<TextMesh> ();
		int left;
		// A mixer (also tag 13) listed with the jars has no pretzel count and takes none.
		if (!int.TryParse (text.text, out left))
			return;
		text.text = (--left).ToString ();
		AddScore (250, b._Block.position, "-1");
		if (left > 0)
			return;
		Destroy (text.gameObject);
		if (!destroyJar.Contains (b._Candy))
			destroyJar.Add (b._Candy);
	}

	/// <summary>
	/// A small yeti is hit: its "health" text goes down, and at 0 it is caught: it leaves the board,
	/// and the small yetis left to catch (smallYetiCounter, the yeti objective) go down.
	/// </summary>
	void HitSmallYeti (BlockManager b)
	{
		GameObject yeti = b._Candy;
		TextMesh health = yeti.transform.Find ("smallYeti/Small_Yeti/health").GetComponent<TextMesh> ();
		int left = int.Parse (health.text) - 1;
		health.text = left.ToString ();
		yeti.transform.Find ("smallYeti/Small_Yeti").GetComponent<SmallYetiAnimationController> ().PlaySmallYetiAnimation ("Hit");
		if (left > 0)
			return;
		smallYetiContainer.Remove (yeti);
		smallYetiCounter--;
		collectedSmallYetis++;
		AddScore (1000, b._Block.position, "-1");
		Destroy (yeti.transform.Find ("smallYeti").gameObject);
		RemoveCandyFromBlock (b, true);
		StartCoroutine (checkForBossObjectiveCompletion ());
	}
	public IEnumerator MoveRock () { yield break; }
	/// <summary>A big counter that went off leaves on its cell a candy of its own colour (number).</summary>
	public IEnumerator CounterBigGeneration (BlockManager b, string number)
	{
		int colour = int.Parse (number);
		generateBunchCandyNo.Add (colour);
		yield return StartCoroutine (CounterCreates (b, colour));
	}

	/// <summary>A counter that went off leaves on its cell a candy of a colour drawn by the level's candy chances.</summary>
	public IEnumerator CounterObjectAsPerPro (BlockManager b)
	{
		yield return StartCoroutine (CounterCreates (b, getCandyAsPerProb ()));
	}

	/// <summary>
	/// The counter's cell gets back the type it had (FormerBlockType) and its new candy where the
	/// counter stood; the refill leaves it be.
	/// </summary>
	IEnumerator CounterCreates (BlockManager b, int colour)
	{
		isCounterCreatedObject = true;
		Transform former = b._Block.Find ("FormerBlockType");
		int type;
		if (former != null && int.TryParse (former.GetComponent<TextMesh> ().text, out type))
			b._BlockType = type;
		if (former != null)
			Destroy (former.gameObject);
		GameObject candy = GetNewCandy (null);
		changeCandyColor (candy, colour, false);
		candy.transform.localScale = Vector3.zero;
		AddCandyToPosition (candy, b._RowID, b._ColumnID, true, 0f);
		iTween.ScaleTo (candy, iTween.Hash ("x", 1f, "y", 1f, "time", 0.3f));
		yield return new WaitForSeconds (0.3f);
	}
	/// <summary>The robot of kind id comes in from outside the board, above its column (or below
	/// it), to the cell where it stands as a moving object.</summary>
	public IEnumerator robotFromOutSide (BlockManager b, int id, bool fromBottom)
	{
		GameObject robot = new GameObject ("robot");
		robot.AddComponent<tk2dSprite> ().SetSprite ("robot" + id);
		Vector3 target = CandyPosition (b);
		Vector3 edge = _BlockList [fromBottom ? TotalRowCount - 1 : 0] [b._ColumnID]._Block.position;
		robot.transform.position = new Vector3 (target.x, edge.y + (fromBottom ? -CellSize : CellSize), target.z - 0.5f);
		iTween.MoveTo (robot, iTween.Hash ("position", target, "time", 0.5f));
		yield return new WaitForSeconds (0.5f);
		Destroy (robot);
	}

	/// <summary>
	/// A candy becomes the moving object of kind id, the jelly monster (tag 36, colourless, it makes
	/// no line and only moves on its own): from the top it goes down the board, from the bottom up.
	/// Its "jellyMonster" body idles (jellyMonIdleAnim); its "jellyMove" starts the candy's
	/// "JellyMove" when it moves and takes the body away when it leaves (OnJellyMoveStart).
	/// </summary>
	public void GenerateMovingObj (GameObject candy, int id, bool anim, bool fromBottom)
	{
		if (candy == null)
			return;
		candy.tag = "36";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite ("robot" + id);
		GameObject body = new GameObject ("jellyMonster");
		body.transform.SetParent (candy.transform, false);
		new GameObject ("jelly_idle_particle").transform.SetParent (body.transform, false);
		new GameObject ("jellyMove").AddComponent<OnJellyMoveStart> ().transform.SetParent (body.transform, false);
		body.AddComponent<jellyMonIdleAnim> ();
		if (anim)
			iTween.PunchScale (candy, iTween.Hash ("amount", Vector3.one * 0.3f, "time", 0.4f));
		(fromBottom ? movingUpObjectList : movingDownObjectList).Add (candy);
	}
	/// <summary>
	/// A candy becomes a colour blast (the mixer, tag 13, fixed in its cell): colour 1 to 7 gives
	/// it that colour, 0 keeps its own. Its "hide" text holds how many candies of its colour it
	/// still takes, shown on "main"; FillColorBlast lowers it as they are cleared, and once it is
	/// full its "main" goes, so the end of the move blasts it (its 3x3 area, order 22).
	/// </summary>
	public void GenerateColorBlastCandy (GameObject candy, int colour, bool anim, int count, bool fromAttack)
	{
		if (candy == null)
			return;
		if (colour > 0)
			changeCandyColor (candy, colour, false);
		candy.tag = "13";
		string kind = candy.name.Substring (6, 1);
		GameObject mixer = new GameObject ("Candy_" + kind + "_Blast");
		mixer.transform.SetParent (candy.transform, false);
		mixer.transform.localPosition = new Vector3 (0f, 0f, -0.1f);
		mixer.AddComponent<tk2dSprite> ().SetSprite ("mixer_" + kind);
		mixer.AddComponent<Animator> ();
		GameObject main = new GameObject ("main");
		main.transform.SetParent (candy.transform, false);
		main.transform.localPosition = new Vector3 (0.2f, -0.25f, -0.5f);
		main.AddComponent<EasyFontTextMesh> ().text = count.ToString ();
		GameObject hide = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1"));
		hide.name = "hide";
		hide.transform.SetParent (candy.transform, false);
		hide.GetComponent<TextMesh> ().text = count.ToString ();
		hide.GetComponent<Renderer> ().enabled = false;
		if (anim)
			iTween.PunchScale (candy, iTween.Hash ("amount", Vector3.one * 0.3f, "time", 0.4f));
		if (!colorBlastContainer.Contains (candy))
			colorBlastContainer.Add (candy);
	}

	/// <summary>
	/// A cleared candy fills the colour blast of its colour with the fewest candies left (as a key
	/// opens the lock with the lowest count): its count goes down by one, and at 0 its "main" goes
	/// and it is queued to blast.
	/// </summary>
	public void FillColorBlast (GameObject candy)
	{
		GameObject target = null;
		int least = int.MaxValue;
		foreach (GameObject mixer in colorBlastContainer) {
			if (mixer == null || mixer == candy || !mixer.name.StartsWith (candy.name.Substring (0, 7)))
				continue;
			int left = int.Parse (mixer.transform.Find ("hide").GetComponent<TextMesh> ().text);
			if (left > 0 && left < least) {
				least = left;
				target = mixer;
			}
		}
		if (target == null)
			return;
		least--;
		target.transform.Find ("hide").GetComponent<TextMesh> ().text = least.ToString ();
		target.transform.Find ("main").GetComponent<EasyFontTextMesh> ().text = least.ToString ();
		if (least == 0) {
			Destroy (target.transform.Find ("main").gameObject);
			if (!generateColorBlast.Contains (target))
				generateColorBlast.Add (target);
		}
	}
	public void GeneratePlusPower (GameObject candy) { if (candy != null) candy.tag = "27"; }
	#endregion
}
