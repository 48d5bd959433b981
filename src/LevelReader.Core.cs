using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the current level's XML and builds the board: one BlockManager per cell in
/// GamePlay._BlockList, the cells' types and layers from the BlockTag rows, the candies from the
/// candy1..candy7 cell lists and the RandomCandySeed colours, the level's objectives, orders and
/// moves; then starts GamePlay.SetGamePlay, and the level's timer once it is done.
/// </summary>
public partial class LevelReader : MonoBehaviour
{
	XDocument levelDoc;

	IEnumerator Start ()
	{
		if (instance != this)
			yield break;
		levelDoc = LoadLevelXML ();
		if (levelDoc == null) {
			Debug.LogError ("Level " + UserProfile.CurrentLevel + " has no level file");
			yield break;
		}
		ReadLevel (levelDoc.Root);
		BuildBoard (levelDoc.Root);
		ReadFeatures (levelDoc.Root);
		ReadBoardPieces (levelDoc.Root);
		ShowObjectives (GamePlay.instance);
		yield return StartCoroutine (GamePlay.instance.SetGamePlay ());
		// A timed level's clock (and a moving level's slides) run from the player's first turn.
		GamePlay.instance.startTimer ();
	}

	/// <summary>The level file: a downloaded episode's Level-N.xml, else Resources "Xmls/Levels/Level-N"
	/// (the theme episode's "Xmls/Levels/ThemeLevels/Level-N_THM_1"), else a creator file Level-N.xml in
	/// the persistent folder.</summary>
	XDocument LoadLevelXML ()
	{
		if (UserProfile.isRuntimeEpisode)
			return XMLParser.ParseXML (DataEncryptor.Encrypt ("Level-" + UserProfile.CurrentLevel + ".xml").Replace ('/', '#'), XMLParser.FileLocation.PersistantResource, true, true);
		bool theme = EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode;
		TextAsset asset = Resources.Load (theme ? "Xmls/Levels/ThemeLevels/Level-" + UserProfile.CurrentLevel + "_THM_1" : "Xmls/Levels/Level-" + GameLevelNumber ()) as TextAsset;
		if (asset != null)
			return XDocument.Parse (asset.text);
		string path = Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + ".xml";
		if (System.IO.File.Exists (path))
			return XDocument.Load (path);
		return null;
	}

	/// <summary>
	/// The game level a level is played from. A level tournament's level is its slot's level (the
	/// order TournamentManager shuffled, else in turn) among the game's own levels.
	/// </summary>
	static int GameLevelNumber ()
	{
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme ();
		if (theme != TournamentTypes.Level_5.ToString () && theme != TournamentTypes.Level_10.ToString ())
			return UserProfile.CurrentLevel;
		int slotLevel;
		if (!TournamentManager.Instance.RandomlevelDetails.TryGetValue (UserProfile.CurrentLevel, out slotLevel))
			slotLevel = UserProfile.CurrentLevel;
		return (slotLevel - 1) % UserProfile.TotalLevels + 1;
	}

	/// <summary>
	/// The play screen's icons of the level's objectives, each with the count to reach: the jelly
	/// and stone layers and the orders. The icons of other objectives stay hidden.
	/// </summary>
	static void ShowObjectives (GamePlay gp)
	{
		Transform icons = GamePlayUI.instance.ObjectiveRoot;
		if (gp.objectives [1])
			ShowObjective (icons, "ObjJelly", gp.jellyCounter);
		if (gp.objectives [3])
			ShowObjective (icons, "ObjStone", gp.stoneCounter);
		if (gp.objectives [5])
			ShowObjective (icons, "ObjIng", gp.ingCounter);
		for (int i = 0; gp.objectives [2] && i < gp.orderNo.Count && i < gp.orderCounts.Count; i++)
			ShowObjective (icons, "img-gameobjective-" + gp.orderNo [i], gp.orderCounts [i]);
	}

	static void ShowObjective (Transform icons, string name, int count)
	{
		Transform icon = icons.Find (name);
		icon.gameObject.SetActive (true);
		icon.Find ("txt-Count").GetComponent<UnityEngine.UI.Text> ().text = count.ToString ();
	}

	static List<int> IntList (XElement e)
	{
		if (e == null || string.IsNullOrEmpty (e.Value.Trim ()))
			return new List<int> ();
		return e.Value.Split (',').Select (s => int.Parse (s.Trim ())).ToList ();
	}

	static int IntValue (XElement root, string name, int fallback)
	{
		XElement e = root.Element (name);
		int v;
		return (e != null && int.TryParse (e.Value.Trim (), out v)) ? v : fallback;
	}

	/// <summary>The board's cell at this index, numbered row by row as the candyN lists.</summary>
	static BlockManager GetBlockAtCell (int cell)
	{
		GamePlay gp = GamePlay.instance;
		return gp._BlockList [cell / gp.TotalColumnCount] [cell % gp.TotalColumnCount];
	}

	/// <summary>A text of the board (a copy of TextContainer1) named name under parent, showing text.</summary>
	static GameObject PutText (Transform parent, string name, string text)
	{
		GameObject container = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1"));
		container.name = name;
		container.transform.SetParent (parent, false);
		container.GetComponent<TextMesh> ().text = text;
		return container;
	}

	void ReadLevel (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		bool[] read = root.Element ("Objectives").Value.Split (',').Select (s => bool.Parse (s.Trim ())).ToArray ();
		// The play code reads indexes up to 10; missing ones are objectives the level does not have.
		gp.objectives = new bool[Mathf.Max (11, read.Length)];
		read.CopyTo (gp.objectives, 0);
		if (gp.objectives [2] && root.Element ("Orders") != null) {
			gp.orderNo = IntList (root.Element ("Orders").Element ("No"));
			gp.orderCounts = IntList (root.Element ("Orders").Element ("Counts"));
		}
		gp.targetScore = IntValue (root, "TargetScore", 0);
		gp.starScores = IntList (root.Element ("Stars")).ToArray ();
		if (gp.starScores.Length == 0 && gp.targetScore > 0)
			gp.starScores = new int[] { gp.targetScore, gp.targetScore * 2, gp.targetScore * 3 };
		gp.mode = root.Element ("Mode") != null ? root.Element ("Mode").Value.Trim () : "Moves";
		int moves = IntValue (root, "Moves", 20);
		if (gp.mode.Equals ("Time")) {
			gp.timeCounter = IntValue (root, "Time", 60);
			moves = -1;
		}
		GamePlayUI.instance.totalMoves = moves;
		GamePlayUI.instance.moveCount = moves;
		GamePlayUI.instance.updateMovesCountText (moves == -1 ? gp.timeCounter : moves, false);

		RandomCandySeed = IntList (root.Element ("RandomCandySeed")).ToArray ();
		if (RandomCandySeed.Length == 0)
			RandomCandySeed = new int[] { 1, 2, 3, 4, 5 };
		GameProcess.instance.ColorComb = RandomCandySeed.ToList ();
		XElement candies = root.Element ("Candies") ?? root;
		candy1 = IntList (candies.Element ("candy1"));
		candy2 = IntList (candies.Element ("candy2"));
		candy3 = IntList (candies.Element ("candy3"));
		candy4 = IntList (candies.Element ("candy4"));
		candy5 = IntList (candies.Element ("candy5"));
		candy6 = IntList (candies.Element ("candy6"));
		candy7 = IntList (candies.Element ("candy7"));
	}

	void BuildBoard (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<List<int>> rows = root.Descendants ("BlockTag").Select (e => IntList (e)).ToList ();
		gp.TotalRowCount = rows.Count;
		gp.TotalColumnCount = rows.Count > 0 ? rows.Max (r => r.Count) : 0;
		gp._BlockList = new List<List<BlockManager>> ();

		Transform board = GameProcess.instance.gameBoard.transform;
		Transform blockRoot = board.Find ("_BlockRoot");
		float size = gp.CellSize;
		float left = -(gp.TotalColumnCount - 1) * size / 2f;
		float top = (gp.TotalRowCount - 1) * size / 2f;
		int jellyLayers = 0, stoneLayers = 0;

		for (int r = 0; r < gp.TotalRowCount; r++) {
			List<BlockManager> row = new List<BlockManager> ();
			for (int c = 0; c < gp.TotalColumnCount; c++) {
				int type = c < rows [r].Count ? rows [r] [c] : 0;
				Transform cell = MakeCell (blockRoot, r, c, type, new Vector3 (left + c * size, top - r * size, 0f));
				BlockManager bm = new BlockManager (cell, r, c, type);
				bm._BlockOuterSprite = cell.Find ("Outer").GetComponent<tk2dSprite> ();
				bm._BlockInnerSprite = cell.Find ("Inner").GetComponent<tk2dSprite> ();
				SetLayerSprites (bm);
				jellyLayers += JellyLayers (type);
				stoneLayers += StoneLayers (type);
				row.Add (bm);
			}
			gp._BlockList.Add (row);
		}
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row)
				bm.SetAdjacentBlocks (gp._BlockList);
		}
		gp.jellyCounter = gp.objectives [1] ? IntValue (root, "JellyObjectiveCount", jellyLayers) : jellyLayers;
		gp.stoneCounter = (gp.objectives.Length > 3 && gp.objectives [3]) ? IntValue (root, "StoneObjectiveCount", stoneLayers) : stoneLayers;
		PlaceCandies (gp);
	}

	/// <summary>One cell: its object with a collider on layer 8 (holes have none), a background, an
	/// outer (stone) and inner (jelly) sprite.</summary>
	Transform MakeCell (Transform parent, int r, int c, int type, Vector3 position)
	{
		UnityEngine.Object prefab = Resources.Load ("Prefabs/GamePlay/Block");
		GameObject cell = prefab != null ? (GameObject)Instantiate (prefab) : new GameObject ();
		cell.name = "Block_" + r + "_" + c;
		cell.transform.SetParent (parent, false);
		cell.transform.localPosition = position;
		cell.layer = 8;
		foreach (string child in new string[] { "root", "BgBox(Clone)", "Outer", "Inner" }) {
			if (cell.transform.Find (child) == null) {
				GameObject go = new GameObject (child);
				go.transform.SetParent (cell.transform, false);
			}
		}
		cell.transform.Find ("BgBox(Clone)").GetComponent<tk2dSprite> ().SetSprite ("BgBox");
		if (IsPlainStone (type)) {
			// DowngradeBlockEnergy takes the last stone layer off through this child: its tag
			// is the type the cell goes back to, an empty cell that the column refills.
			GameObject under = new GameObject ("megaBlastObject");
			under.transform.SetParent (cell.transform, false);
			under.tag = ((int)BlockType.EMPTY_NO_CANDY).ToString ();
		}
		if (type == (int)BlockType.None) {
			cell.SetActive (false);
		} else {
			BoxCollider2D box = cell.GetComponent<BoxCollider2D> ();
			if (box == null)
				box = cell.AddComponent<BoxCollider2D> ();
			box.size = new Vector2 (0.75f, 0.75f);
		}
		return cell.transform;
	}

	/// <summary>Stone over a plain cell (no jelly under it): the types whose last layer restores the
	/// cell from its megaBlastObject.</summary>
	static bool IsPlainStone (int type)
	{
		return type == (int)BlockType.DOUBLE_GLASS_BLOCK || type == (int)BlockType.SINGLE_GLASS_BLOCK
			|| type == (int)BlockType.DOUBLE_GLASS_BLOCK_2 || type == (int)BlockType.SINGLE_GLASS_BLOCK_2;
	}

	static int JellyLayers (int type)
	{
		switch (type) {
		case 42: case 44: case 3: case 6: case 9: case 12: case 27: case 30: case 18: case 36: return 2;
		case 43: case 45: case 4: case 7: case 10: case 13: case 28: case 31: case 19: case 37: return 1;
		}
		return 0;
	}

	static int StoneLayers (int type)
	{
		if (type >= 3 && type <= 5) return 4;
		if (type >= 6 && type <= 8) return 3;
		if (type >= 9 && type <= 11) return 2;
		if (type >= 12 && type <= 14) return 1;
		if (type >= 27 && type <= 29) return 2;
		if (type >= 30 && type <= 32) return 1;
		return 0;
	}

	/// <summary>Shows the stone and jelly sprites a cell type starts with.</summary>
	void SetLayerSprites (BlockManager bm)
	{
		int stones = StoneLayers (bm._BlockType);
		int jelly = JellyLayers (bm._BlockType);
		string[] stoneNames = { "", "SingleStoneBlock", "DoubleStoneBlock", "TrippleStoneBlock", "FourStoneBlock" };
		bm._BlockOuterSprite.gameObject.SetActive (stones > 0);
		if (stones > 0)
			bm._BlockOuterSprite.spriteId = bm._BlockOuterSprite.GetSpriteIdByName (stoneNames [stones]);
		bm._BlockInnerSprite.gameObject.SetActive (jelly > 0);
		if (jelly > 0) {
			bm._BlockInnerSprite.spriteId = bm._BlockInnerSprite.GetSpriteIdByName (jelly == 2 ? "DoubleJelly" : "Jelly");
			SetJellyHighlightAnimation (bm._BlockInnerSprite.gameObject);
		}
	}

	/// <summary>
	/// A candy on every candy cell: the colour the level's candyN list gives the cell (cells are
	/// numbered row by row from 0), else a random seed colour that makes no line of three with the
	/// cells around it.
	/// </summary>
	void PlaceCandies (GamePlay gp)
	{
		List<int>[] fixedColours = { candy1, candy2, candy3, candy4, candy5, candy6, candy7 };
		int[,] colours = new int[gp.TotalRowCount, gp.TotalColumnCount];
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row) {
				int cellIndex = bm._RowID * gp.TotalColumnCount + bm._ColumnID;
				for (int k = 0; k < fixedColours.Length; k++) {
					if (fixedColours [k].Contains (cellIndex))
						colours [bm._RowID, bm._ColumnID] = k + 1;
				}
			}
		}
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row) {
				if (!bm.IsCandyBlock)
					continue;
				int colour = colours [bm._RowID, bm._ColumnID];
				if (colour == 0) {
					colour = RandomColourFor (colours, bm._RowID, bm._ColumnID);
					colours [bm._RowID, bm._ColumnID] = colour;
				}
				GameObject candy = gp.CreateCandy (colour);
				bm._Candy = candy;
				candy.transform.position = new Vector3 (bm._Block.position.x, bm._Block.position.y, bm._Block.position.z - 0.1f);
				candy.SetActive (true);
				if (bm._BlockType == 44)
					bm._BlockType = 42;
				else if (bm._BlockType == 45)
					bm._BlockType = 43;
				else if (bm._BlockType == 47)
					bm._BlockType = 46;
			}
		}
	}

	int RandomColourFor (int[,] colours, int r, int c)
	{
		// sameCandy collects the colours that would complete a line of three with the cells
		// already coloured on either side, along the row and along the column, or a 2x2 square.
		sameCandy.Clear ();
		int rows = colours.GetLength (0), cols = colours.GetLength (1);
		System.Func<int, int, int> at = (i, j) => (i >= 0 && i < rows && j >= 0 && j < cols) ? colours [i, j] : 0;
		int[][] pairs = {
			new[] { 0, -1, 0, -2 }, new[] { 0, 1, 0, 2 }, new[] { 0, -1, 0, 1 },
			new[] { -1, 0, -2, 0 }, new[] { 1, 0, 2, 0 }, new[] { -1, 0, 1, 0 }
		};
		foreach (int[] p in pairs) {
			int a = at (r + p [0], c + p [1]);
			if (a != 0 && a == at (r + p [2], c + p [3]) && !sameCandy.Contains (a))
				sameCandy.Add (a);
		}
		foreach (int[] d in new[] { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } }) {
			int a = at (r + d [0], c);
			if (a != 0 && a == at (r, c + d [1]) && a == at (r + d [0], c + d [1]) && !sameCandy.Contains (a))
				sameCandy.Add (a);
		}
		List<int> choices = RandomCandySeed.Where (x => !sameCandy.Contains (x)).ToList ();
		if (choices.Count == 0)
			choices = RandomCandySeed.ToList ();
		index = UnityEngine.Random.Range (0, choices.Count);
		return choices [index];
	}

	/// <summary>
	/// The board pieces a level file may add, each a list of cells numbered as the candyN lists:
	/// Bombs (with BombMoves, the moves each bomb starts with), Licorice and Licorice2 (one and two
	/// layers), PartyPacks (with PartyPackCount, the hits each takes). Spread jam (18 to 20), clouds
	/// over popsicles (50 to 52), six-layer covers (35, 34, 33, 17, 16, 15) and snow (21, of
	/// SnowLayers layers) are cell types in BlockTag: a candy is put under them. SwipeRows and
	/// SwipeCols give the rows and columns that slide; Boss the mole's colours, health and attacks
	/// (the attack ids of bossAttacksAsPerPro, with their chances out of 100).
	/// </summary>
	void ReadFeatures (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<int> bombs = IntList (root.Element ("Bombs"));
		List<int> licorice = IntList (root.Element ("Licorice"));
		List<int> licorice2 = IntList (root.Element ("Licorice2"));
		List<int> packs = IntList (root.Element ("PartyPacks"));
		List<int> fillers = IntList (root.Element ("IceCreamFillers"));
		gp.iceCreamProbability = IntList (root.Element ("IceCreamProb"));
		gp.partypackCount = IntValue (root, "PartyPackCount", 3);
		gp.bombMoves = bombs.Count > 0 ? IntValue (root, "BombMoves", 10) : 0;
		List<BlockManager> snow = new List<BlockManager> ();
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row) {
				int cellIndex = bm._RowID * gp.TotalColumnCount + bm._ColumnID;
				if (bm._Candy != null && bombs.Contains (cellIndex)) {
					bm._Candy.tag = "5";
					GameObject counter = PutText (bm._Candy.transform, "bombCounter", gp.bombMoves.ToString ());
					// The clear code takes the bomb's counter off as the candy's first child.
					counter.transform.SetAsFirstSibling ();
					counter.transform.localPosition = new Vector3 (0f, 0f, -0.1f);
					gp.allBombCounter.Add (counter);
				} else if (bm._Candy != null && packs.Contains (cellIndex)) {
					gp.GeneratePartypackObj (bm._Candy, false, gp.partypackCount);
				} else if (bm._Candy != null && fillers.Contains (cellIndex)) {
					PutIceCreamFiller (bm._Candy, IntValue (root, "IceCreamInterval", 3));
				} else if (bm._Candy != null && (licorice.Contains (cellIndex) || licorice2.Contains (cellIndex))) {
					gp.GenerateObjectBreak (bm._Candy, licorice2.Contains (cellIndex));
				} else if (bm._BlockType >= 18 && bm._BlockType <= 20) {
					PutCandyUnder (bm);
					gp.PutSpreadJam (bm);
				} else if (bm._BlockType >= 50 && bm._BlockType <= 52) {
					PutCandyUnder (bm);
					PutCloud (bm);
				} else if (System.Array.IndexOf (sixLayerTypes, bm._BlockType) >= 0) {
					PutCandyUnder (bm);
					PutLayers (bm);
				} else if (bm._BlockType == 21) {
					bm._BlockType = (int)BlockType.EMPTY;
					PutCandyUnder (bm);
					snow.Add (bm);
				}
			}
		}
		gp.infect = gp.InfectedBlocks.Count > 0;
		gp.generateFreezeSnow (snow, IntValue (root, "SnowLayers", 4), null);
		XElement boss = root.Element ("Boss");
		if (boss != null) {
			gp.ColorToDisplayForBoss = IntList (boss.Element ("Colors"));
			gp.totalBoss = IntValue (boss, "Health", 0);
			gp.bossAttackInterval = IntList (boss.Element ("AttackInterval"));
			gp.bossAttacksList = IntList (boss.Element ("Attacks"));
			gp.bossAttacksListProb = IntList (boss.Element ("AttackProb"));
		}
		ReadSlides (root.Element ("SwipeRows"), gp.swipeRowId, gp.swipeRowInterval, gp.swipeRowDirection, "lightingRow");
		ReadSlides (root.Element ("SwipeCols"), gp.swipeColId, gp.swipeColInterval, gp.swipeColDirection, "lightingCol");
		// Colour blasts (the mixers) keep their cell's colour and take ColorBlastCount candies of it.
		foreach (int cell in IntList (root.Element ("ColorBlasts")))
			gp.GenerateColorBlastCandy (GetBlockAtCell (cell)._Candy, 0, false, IntValue (root, "ColorBlastCount", 6), false);
		// Trays (cell type 48, no candy) wait to be filled, each one for the flower objective.
		foreach (BlockManager bm in gp._BlockList.SelectMany (row => row).Where (bm => bm._BlockType == (int)BlockType.FLOWER)) {
			bm._BlockOuterSprite.gameObject.SetActive (true);
			bm._BlockOuterSprite.SetSprite ("tray");
			PutText (bm._Block, "hide", "12");
			gp.totalFlower++;
			gp.flowerContainer.Add (bm._Block.gameObject);
		}
		// Candies that carry ExtraMove moves (tag 7, "+1"): a line through one adds them to the moves.
		gp.extraMove = IntValue (root, "ExtraMove", gp.extraMove);
		foreach (int cell in IntList (root.Element ("PlusMoves")))
			gp.StartCoroutine (gp.AddPowerEffectToCandy (GetBlockAtCell (cell), 11, false, false, false, false, 0, "R", false, false, true));
		// Cookies (tag 24) keep their cell's colour: a line through one makes it a cookie doll.
		foreach (int cell in IntList (root.Element ("Cookies"))) {
			GameObject cookie = GetBlockAtCell (cell)._Candy;
			cookie.tag = "24";
			cookie.GetComponent<tk2dSprite> ().SetSprite ("cookie_" + cookie.name.Substring (6, 1));
		}
		ReadMovingObjects (root.Element ("TopMovingObjects"), gp.topMovingObjId, gp.topMovingObjCount, gp.topMovingObjInterval, gp.topMovingObjAddMove, gp.topMovingObjAddCounter, false);
		ReadMovingObjects (root.Element ("BottomMovingObjects"), gp.bottomMovingObjId, gp.bottomMovingObjCount, gp.bottomMovingObjInterval, gp.bottomMovingObjAddMove, gp.bottomMovingObjAddCounter, true);
		ReadWorms (root);
		ReadSticks (root);
		ReadTeleporters (root);
		ReadPieces (root);
		ReadCountersAndBags (root);
	}

	/// <summary>
	/// The moving objects robots bring in from the top or the bottom (Id, Count, Interval and
	/// AddMove lists, read at the same index): Count objects of kind Id, one on each move that
	/// Interval divides ("3"; "3/5/8" divides by 3, then by 5, then by 8), and, with AddMove, one
	/// more once AddMove moves have gone by with none on the board. Those of Cells stand on the
	/// board from the start, of the first Id's kind.
	/// </summary>
	void ReadMovingObjects (XElement e, List<int> ids, List<int> counts, List<string> intervals, List<int> addMoves, List<int> addCounters, bool fromBottom)
	{
		if (e == null)
			return;
		ids.AddRange (IntList (e.Element ("Id")));
		counts.AddRange (IntList (e.Element ("Count")));
		if (e.Element ("Interval") != null)
			intervals.AddRange (e.Element ("Interval").Value.Split (',').Select (s => s.Trim ()));
		List<int> add = IntList (e.Element ("AddMove"));
		addMoves.AddRange (ids.Select ((id, i) => i < add.Count ? add [i] : 0));
		addCounters.AddRange (addMoves);
		foreach (int cell in IntList (e.Element ("Cells")))
			GamePlay.instance.GenerateMovingObj (GetBlockAtCell (cell)._Candy, (ids.Count > 0 ? ids [0] : 0) + 1, false, fromBottom);
	}

	/// <summary>A covered cell holds a candy under its cover, as a candy cell does.</summary>
	void PutCandyUnder (BlockManager bm)
	{
		bm._Candy = GamePlay.instance.GetNewCandy (null);
		bm._Candy.transform.position = new Vector3 (bm._Block.position.x, bm._Block.position.y, bm._Block.position.z - 0.1f);
	}

	/// <summary>An ice-cream filler machine stands in its cell (tag 34, colourless, fixed): every
	/// "interval" moves it serves an ice cream, its orange light on the move before.</summary>
	void PutIceCreamFiller (GameObject candy, int interval)
	{
		candy.tag = "34";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite ("IceCreamFiller");
		PutText (candy.transform, "interval", interval.ToString ()).GetComponent<Renderer> ().enabled = false;
		GameObject machine = new GameObject ("IceCreamFillerMachine");
		machine.transform.SetParent (candy.transform, false);
		GameObject light = new GameObject ("orange-light");
		light.transform.SetParent (machine.transform, false);
		light.AddComponent<tk2dSprite> ().SetSprite ("orange-light");
		light.SetActive (false);
		GamePlay.instance.iceCreamFillerContainer.Add (candy);
	}

	/// <summary>
	/// Counters (cells; CounterMoves, the moves each counts down, and BigCounters, the big ones),
	/// candy bags (CandyBags cells, each of its candy's colour, filled by CandyBagFill lines of
	/// it) and ice bags (IceBags cells, filled by IceBagFill candies of their colour, collected on
	/// the lowest cell of an IceBagExits cell's column); Top gives the pieces that fall in from
	/// the top (No, Counts and Interval lists at the same index, as topNo, topCounts and
	/// topInterval: kind 71 to 77 is a candy bag of colour 1 to 7, kind 96 a pretzel jar; CounterId
	/// and Counter, at the same index, give topCounterId and topCounter, how many of a kind fall at
	/// once when matches bring them).
	/// </summary>
	void ReadCountersAndBags (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<int> counters = IntList (root.Element ("Counters"));
		List<int> bigCounters = IntList (root.Element ("BigCounters"));
		List<int> candyBags = IntList (root.Element ("CandyBags"));
		List<int> iceBags = IntList (root.Element ("IceBags"));
		List<int> exits = IntList (root.Element ("IceBagExits"));
		gp.candyBagFill = IntValue (root, "CandyBagFill", 3);
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row) {
				int cellIndex = bm._RowID * gp.TotalColumnCount + bm._ColumnID;
				if (exits.Contains (cellIndex))
					gp.colorDiamondExitColumns.Add (bm);
				if (bm._Candy == null)
					continue;
				if (counters.Contains (cellIndex) || bigCounters.Contains (cellIndex))
					PutCounter (bm._Candy, IntValue (root, "CounterMoves", 5), bigCounters.Contains (cellIndex));
				else if (candyBags.Contains (cellIndex))
					gp.GenerateBag (bm._Candy, false, gp.candyBagFill);
				else if (iceBags.Contains (cellIndex)) {
					gp.GenerateBag (bm._Candy, true, IntValue (root, "IceBagFill", 3));
					gp.IcebagColorsForPlusOne.Add (GamePlay.CandyColour (bm._Candy));
				}
			}
		}
		XElement top = root.Element ("Top");
		if (top != null) {
			gp.topNo = IntList (top.Element ("No"));
			gp.topCounts = IntList (top.Element ("Counts"));
			gp.topInterval = top.Element ("Interval").Value.Split (',').Select (s => s.Trim ()).ToList ();
			gp.topCounterId = IntList (top.Element ("CounterId"));
			gp.topCounter = gp.topCounterId.Count > 0 ? top.Element ("Counter").Value.Split (',').Select (s => s.Trim ()).ToList () : new List<string> ();
		}
	}

	/// <summary>A counter (tag 35, its colour kept): its "main" text counts the moves to its blast,
	/// "counterObject" is its face; a big one carries a "BigCounter" mark.</summary>
	void PutCounter (GameObject candy, int moves, bool big)
	{
		candy.tag = "35";
		foreach (string part in big ? new[] { "main", "counterObject", "BigCounter" } : new[] { "main", "counterObject" }) {
			GameObject child = new GameObject (part);
			child.transform.SetParent (candy.transform, false);
			child.transform.localPosition = new Vector3 (0f, 0f, -0.2f);
		}
		candy.transform.Find ("main").gameObject.AddComponent<EasyFontTextMesh> ().text = moves.ToString ();
		candy.transform.Find ("counterObject").gameObject.AddComponent<Animator> ();
		GamePlay.instance.counterObjContainer.Add (candy);
	}

	/// <summary>A cloud of 1 to 3 layers (types 50 to 52) with a popsicle under it, collected when
	/// its last layer goes.</summary>
	void PutCloud (BlockManager bm)
	{
		bm._BlockOuterSprite.gameObject.SetActive (true);
		GameObject cloud = new GameObject ("cloudLayer");
		cloud.transform.SetParent (bm._BlockOuterSprite.transform, false);
		cloud.transform.localPosition = new Vector3 (0f, 0f, -0.2f);
		cloud.AddComponent<tk2dSprite> ().SetSprite ("cloud" + (bm._BlockType - 49));
		GameObject popsicle = new GameObject ("parachute");
		popsicle.transform.SetParent (bm._Block, false);
		popsicle.transform.localPosition = new Vector3 (0f, 0f, -0.05f);
		popsicle.AddComponent<tk2dSprite> ().SetSprite ("parachute");
	}

	// The six-layer cover from six layers (35) down to one (15); the outer sprite's tag counts
	// the layers already taken off.
	static readonly int[] sixLayerTypes = { 35, 34, 33, 17, 16, 15 };
	static readonly string[] sixLayerPrefabs = { "sixLayer", "fiveLayer", "fourLayer", "threeLayer", "twoLayer", "oneLayer" };

	void PutLayers (BlockManager bm)
	{
		int taken = System.Array.IndexOf (sixLayerTypes, bm._BlockType);
		bm._BlockOuterSprite.gameObject.SetActive (true);
		bm._BlockOuterSprite.tag = taken.ToString ();
		bm._BlockOuterSprite.GetComponent<Renderer> ().enabled = false;
		GameObject layers = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/" + sixLayerPrefabs [taken]));
		layers.name = "sixLayerObj";
		layers.transform.SetParent (bm._BlockOuterSprite.transform, false);
		layers.transform.localPosition = new Vector3 (0f, 0f, -0.01f);
	}

	/// <summary>
	/// Rows or columns that slide every Interval moves (Id, Interval and Direction lists, read at
	/// the same index); each gets its four lights on the board, "lightingRow3" with light1..light4.
	/// </summary>
	void ReadSlides (XElement e, List<int> ids, List<int> intervals, List<int> directions, string lightsName)
	{
		if (e == null)
			return;
		ids.AddRange (IntList (e.Element ("Id")));
		intervals.AddRange (IntList (e.Element ("Interval")));
		directions.AddRange (IntList (e.Element ("Direction")));
		GamePlay gp = GamePlay.instance;
		foreach (int id in ids) {
			GameObject lights = new GameObject (lightsName + id);
			lights.transform.SetParent (GameProcess.instance.gameBoard.transform, false);
			BlockManager first = lightsName == "lightingRow" ? gp._BlockList [id] [0] : gp._BlockList [0] [id];
			lights.transform.position = first._Block.position + (lightsName == "lightingRow" ? Vector3.left : Vector3.up) * gp.CellSize;
			for (int n = 1; n <= 4; n++) {
				GameObject light = new GameObject ("light" + n);
				light.transform.SetParent (lights.transform, false);
				light.AddComponent<tk2dSprite> ().SetSprite ("light-disable");
			}
		}
	}

	/// <summary>
	/// Worms under jelly: each Worm of the level's Worms lists its cells head first, cells of the
	/// jelly types (42/44 glass over a wrapper, 43/45 a wrapper only). A cell shows the worm's part
	/// (1 head, 2 body, 3 tail) under its layers; the worm is freed once no layer is left on it.
	/// </summary>
	void ReadWorms (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		XElement worms = root.Element ("Worms");
		if (worms == null)
			return;
		foreach (XElement worm in worms.Elements ("Worm")) {
			List<int> cells = IntList (worm);
			List<BlockManager> group = new List<BlockManager> ();
			for (int i = 0; i < cells.Count; i++) {
				BlockManager bm = GetBlockAtCell (cells [i]);
				int part = i == 0 ? 1 : (i == cells.Count - 1 ? 3 : 2);
				GameObject body = new GameObject ("worms");
				body.transform.SetParent (bm._Block, false);
				body.transform.localPosition = new Vector3 (0f, 0f, 0.001f);
				body.AddComponent<tk2dSprite> ().SetSprite ("big_worm_" + part);
				bool glass = bm._BlockType == 42 || bm._BlockType == 44;
				bm._BlockInnerSprite.gameObject.SetActive (true);
				bm._BlockInnerSprite.SetSprite ((glass ? "big_worm_glass_" : "big_worm_wraper_") + part);
				if (glass)
					new GameObject ("glassObject").transform.SetParent (bm._BlockInnerSprite.transform, false);
				group.Add (bm);
			}
			gp.wormsBlocksList.Add (group);
		}
	}

	/// <summary>
	/// Sticks on the edges between neighbouring cells: Sticks holds the two cells of each stick in
	/// turn, StickLayers each stick's layers (1 or 2; 0 or none, a stick that does not break).
	/// </summary>
	void ReadSticks (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<int> cells = IntList (root.Element ("Sticks"));
		List<int> layers = IntList (root.Element ("StickLayers"));
		for (int i = 0; i + 1 < cells.Count; i += 2) {
			StickManager stick = new StickManager ();
			stick._FirstBlock = GetBlockAtCell (cells [i]);
			stick._SecondBlock = GetBlockAtCell (cells [i + 1]);
			stick._BreakCount = i / 2 < layers.Count ? layers [i / 2] : 0;
			stick._Breakable = stick._BreakCount > 0;
			stick._Stick = new GameObject ("stick");
			stick._Stick.transform.SetParent (GameProcess.instance.gameBoard.transform, false);
			stick._Stick.transform.position = (stick._FirstBlock._Block.position + stick._SecondBlock._Block.position) / 2f + new Vector3 (0f, 0f, -0.2f);
			if (stick._FirstBlock._ColumnID == stick._SecondBlock._ColumnID)
				stick._Stick.transform.localEulerAngles = new Vector3 (0f, 0f, 90f);
			stick._Stick.AddComponent<tk2dSprite> ().SetSprite (stick._Breakable ? "stickBreakable" + stick._BreakCount : "stick");
			gp.groupOfStick.Add (stick);
		}
		gp.isStickUsed = gp.groupOfStick.Count > 0;
	}

	/// <summary>
	/// Teleporters: Teleporters holds each one's entrance and exit cell in turn. Candies leave
	/// through the bottom of the entrance (the lowest cell of its column) and come in at the top of
	/// the exit, so the exit's column is filled from the entrance's instead of from above.
	/// </summary>
	void ReadTeleporters (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<int> cells = IntList (root.Element ("Teleporters"));
		teleportObjectsPair.Clear ();
		for (int i = 0; i + 1 < cells.Count; i += 2) {
			BlockManager entrance = GetBlockAtCell (cells [i]);
			BlockManager exit = GetBlockAtCell (cells [i + 1]);
			foreach (BlockManager end in new[] { entrance, exit }) {
				GameObject gate = new GameObject (end == entrance ? "teleporterIn" : "teleporterOut");
				gate.transform.SetParent (end._Block, false);
				gate.transform.localPosition = new Vector3 (0f, (end == entrance ? -0.5f : 0.5f) * gp.CellSize, -0.2f);
				gate.AddComponent<tk2dSprite> ().SetSprite (gate.name);
			}
			teleportObjectsPair.Add (entrance);
			teleportObjectsPair.Add (exit);
			gp.teleportColumns.Add (exit._ColumnID);
		}
	}

	/// <summary>The entrance (or, with exit, the exit) of the level's teleporter at this index.</summary>
	public BlockManager TeleportEnd (int index, bool exit)
	{
		return teleportObjectsPair [index * 2 + (exit ? 1 : 0)];
	}

	/// <summary>
	/// The later lessons' pieces, each a list of cells numbered as the candyN lists: every
	/// PositiveArea is one area, where a line of three wholly inside makes a power, one of
	/// PositiveAreaPowers picked by the weights out of 100 in PositiveAreaProb; Locks, each opened
	/// by LockKeys matched Keys of its colour.
	/// </summary>
	void ReadBoardPieces (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		foreach (XElement area in root.Elements ("PositiveArea"))
			gp.positiveAreas.Add (IntList (area).Select (GetBlockAtCell).ToList ());
		gp.posAreaPowersList = IntList (root.Element ("PositiveAreaPowers"));
		gp.posAreaPowersProb = IntList (root.Element ("PositiveAreaProb"));
		List<int> locks = IntList (root.Element ("Locks"));
		List<int> keys = IntList (root.Element ("Keys"));
		foreach (BlockManager bm in gp._BlockList.SelectMany (row => row)) {
			int cellIndex = bm._RowID * gp.TotalColumnCount + bm._ColumnID;
			if (bm._Candy != null && locks.Contains (cellIndex)) {
				PutLock (bm._Candy, IntValue (root, "LockKeys", 1));
			} else if (bm._Candy != null && keys.Contains (cellIndex)) {
				bm._Candy.tag = "14";
				bm._Candy.GetComponent<tk2dSprite> ().SetSprite (bm._Candy.name + "_key");
			}
		}
	}

	/// <summary>A lock (tag 39, fixed) holds its cell until "keys" keys of its colour are matched:
	/// its padlock is the "main" child, the keys still wanted the "hide" count.</summary>
	void PutLock (GameObject candy, int keys)
	{
		candy.tag = "39";
		candy.GetComponent<tk2dSprite> ().SetSprite (candy.name + "_lock");
		GameObject padlock = new GameObject ("main");
		padlock.transform.SetParent (candy.transform, false);
		padlock.AddComponent<tk2dSprite> ().SetSprite ("lock");
		PutText (candy.transform, "hide", keys.ToString ()).GetComponent<Renderer> ().enabled = false;
		GamePlay.instance.LockContainer.Add (candy);
	}

	/// <summary>
	/// The pieces a level may hold on candy cells, numbered as the candyN lists: Jars, pretzel jars
	/// that take JarPretzels pretzels each (one a match beside them); SmallYetis, which take
	/// SmallYetiHealth hits each from matches beside them and hop every smallYetiMoveCount moves
	/// (the element also sets the small-yeti mode of the yeti objective); Collectibles, which fall
	/// with the candies and are collected on the CollectibleExits cells (by default the lowest cell
	/// of each column), Ingredient of them for the ingredients objective.
	/// </summary>
	void ReadPieces (XElement root)
	{
		GamePlay gp = GamePlay.instance;
		List<int> jars = IntList (root.Element ("Jars"));
		List<int> yetis = IntList (root.Element ("SmallYetis"));
		List<int> collectibles = IntList (root.Element ("Collectibles"));
		List<int> exits = IntList (root.Element ("CollectibleExits"));
		gp.isSmallYetiMode = root.Element ("smallYetiMoveCount") != null;
		gp.smallYetiMoveCount = IntValue (root, "smallYetiMoveCount", 0);
		gp.ingCounter = IntValue (root, "Ingredient", collectibles.Count);
		gp.jarPretzels = IntValue (root, "JarPretzels", 3);
		foreach (List<BlockManager> row in gp._BlockList) {
			foreach (BlockManager bm in row) {
				int cellIndex = bm._RowID * gp.TotalColumnCount + bm._ColumnID;
				if (bm._Candy != null && jars.Contains (cellIndex))
					PutJar (bm._Candy, gp.jarPretzels);
				else if (bm._Candy != null && yetis.Contains (cellIndex))
					PutSmallYeti (bm._Candy, IntValue (root, "SmallYetiHealth", 1));
				else if (bm._Candy != null && collectibles.Contains (cellIndex))
					PutCollectible (bm._Candy);
				bool lowest = bm.IsCandyBlock && (bm._DownAdjacentBlock == null || !bm._DownAdjacentBlock.IsCandyBlock);
				if (collectibles.Count > 0 && (exits.Count > 0 ? exits.Contains (cellIndex) : lowest))
					PutCollectibleExit (bm);
			}
		}
		gp.smallYetiCounter = gp.smallYetiContainer.Count;
	}

	/// <summary>A pretzel jar (tag 13, colourless): pretzelJar/jar-1/main counts the pretzels it still wants.</summary>
	internal void PutJar (GameObject candy, int pretzels)
	{
		candy.tag = "13";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite ("pretzelJar");
		GameObject jar = new GameObject ("pretzelJar");
		jar.transform.SetParent (candy.transform, false);
		GameObject part = new GameObject ("jar-1");
		part.transform.SetParent (jar.transform, false);
		PutText (part.transform, "main", pretzels.ToString ()).transform.localPosition = new Vector3 (0f, 0f, -0.1f);
		GamePlay.instance.jarContainer.Add (candy);
	}

	/// <summary>A small yeti (tag 11, colourless): smallYeti/Small_Yeti with its "health" (hits left), and its hop trail.</summary>
	void PutSmallYeti (GameObject candy, int health)
	{
		candy.tag = "11";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite ("small-yeti");
		GameObject yeti = new GameObject ("smallYeti");
		yeti.transform.SetParent (candy.transform, false);
		GameObject body = new GameObject ("Small_Yeti");
		body.transform.SetParent (yeti.transform, false);
		body.AddComponent<SmallYetiAnimationController> ();
		PutText (body.transform, "health", health.ToString ()).transform.localPosition = new Vector3 (0.25f, -0.25f, -0.1f);
		GameObject trail = new GameObject ("small_yeti_trail");
		trail.transform.SetParent (yeti.transform, false);
		trail.SetActive (false);
		GamePlay.instance.smallYetiContainer.Add (candy);
	}

	/// <summary>A collectible fish (tag 16, colourless): it makes no line and is taken on an exit cell.</summary>
	void PutCollectible (GameObject candy)
	{
		candy.tag = "16";
		candy.name = "Candy_0";
		candy.GetComponent<tk2dSprite> ().SetSprite ("objFish");
		GamePlay.instance.ingList.Add (candy);
	}

	/// <summary>An exit cell of the collectibles, with the trampoline they jump off from.</summary>
	void PutCollectibleExit (BlockManager bm)
	{
		GameObject trampoline = new GameObject ("Fish_Trempoline(Clone)");
		trampoline.transform.SetParent (bm._Block, false);
		trampoline.transform.localPosition = new Vector3 (0f, -0.35f, -0.05f);
		trampoline.AddComponent<Animator> ();
		GamePlay.instance.ingExit.Add (bm);
	}
}
