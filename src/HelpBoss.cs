/*
 * Runs a scripted, multi-step boss-level tutorial on the game board. It spotlights fixed board
 * cells and shows localized help dialogs, all under one root UI object. Start sets up the first
 * step, finish1Start2 tears it down and launches Start2 for the second step, finish3Start4 tears
 * that down, and Start3 (a public coroutine the caller must start) shows the final boss dialog
 * with an OK button. Each step lifts chosen blocks and candies forward in z, puts a mask prefab at
 * each lifted cell, hands the cells to BlackBgHelp and removes colliders from nearby cells; each
 * teardown sets z back to 0 and adds 0.75 by 0.75 colliders to listed cells. Tapping the OK button
 * leads through finishThisHelp and callMe, which log completion and destroy the root and this
 * component, after which OnDisable resets stage state and unsubscribes the gesture handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Must sit on the same GameObject as GamePlay, because Start assigns GamePlay.instance from
/// GetComponent on this object.
/// </summary>
public class HelpBoss : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each board cell touched in turn; it holds whichever cell was
	/// handled last.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell being lifted or lowered, overwritten
	/// cell by cell.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached through helpRoot's
	/// children.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent for every object this tutorial creates, so each teardown can clear a step by
	/// destroying its children.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Board camera used by OnTouchUpEvent to turn a screen point into a ray.
	/// </summary>
	private Camera boardCam;
	// Use this for initialization
	void Start()
	{
		// The camera is cached here because the touch handler needs it, and gesture events can
		// only arrive after OnEnable subscribes.
		boardCam = GameProcess.instance.boardCam;
		// Overwrites the shared GamePlay singleton with the component on this object; GetComponent
		// gives null if none is attached.
		GamePlay.instance = GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpBoss");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay"));
		// A z of -500 in the GamePlay canvas puts the help layer in front of the other UI there.
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces the anchored z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(true);

		// Only active objective icons pulse: each ping-pongs between its scale and 1.3 every 0.9
		// s, ignoring time scale, and gets a shine particle.
		foreach (Transform item in GamePlayUI.instance.Cart.transform.Find("BossObjectiveContainer"))
        {
			if (item.gameObject.activeSelf)
            {
				iTween.ScaleTo(item.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.9f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
				GameObject g = ParticleSpawner.ParticlePool.Spawn("mole_object-shine").gameObject;
				// The shine starts 5 units nearer the camera than the icon, then is nudged 0.3 up
				// and set to local z -9.
				g.transform.position = new Vector3(item.gameObject.transform.position.x, item.gameObject.transform.position.y, item.gameObject.transform.position.z - 5f);
				g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y + 0.3f, -9f);
			}			
		}

		// The boss icon in the top panel pulses to 1.3 every second until finish1Start2 or
		// finish3Start4 stops it.
		iTween.ScaleTo(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 1f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong, "ignoretimescale", true));
		// Hides the inner jelly on cell (3,6) and switches the one on (4,6) to the sprite named
		// "Jelly".
		GamePlay.instance._BlockList[3][6]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);
		GamePlay.instance._BlockList[4][6]._Block.Find("root/Jelly_Inner").GetComponent<tk2dSprite>().SetSprite(GamePlay.instance._BlockList[4][6]._Block.Find("root/Jelly_Inner").GetComponent<tk2dSprite>().GetSpriteIdByName("Jelly"));

		// Each highlighted cell is lifted to local z -2 and its candy to -2.5, so both sit in
		// front of their neighbours; finish1Start2 restores z 0.
		block1 = GamePlay.instance._BlockList[3][6]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		// A mask prefab goes under helpRoot at the cell's local x and y and z -5.5, one mask for
		// each of the four cells.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[4][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// BlackBgHelp receives the same four cells that were lifted: (3,6), (4,5), (4,6) and
		// (5,6).
		var blockViewList = new System.Collections.Generic.List<BlockManager>();
		blockViewList.Add(GamePlay.instance._BlockList[3][6]);
		blockViewList.Add(GamePlay.instance._BlockList[4][5]);
		blockViewList.Add(GamePlay.instance._BlockList[4][6]);
		blockViewList.Add(GamePlay.instance._BlockList[5][6]);
		BlackBgHelp.instance.BlackBgBlock(blockViewList);

		// Colliders on these six cells are destroyed so taps on them are not picked up during this
		// step; finish1Start2 adds colliders back afterwards.
		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());		
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// The animator is off while the dialog is parented, placed on the mole character and
		// scaled to 1, then turned back on.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.GetComponent<Animator>().enabled = false;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpDialog.transform.localScale = Vector3.one;
		helpDialog.GetComponent<Animator>().enabled = true;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// The dialog text comes from the localization key "txt_help_boss_1" via the added
		// LocaleText_uGUI component.
		helpText.setTextWithID("txt_help_boss_1");
		// These positions are stored on the shared BlackBgHelp instance; only the dialog positions
		// are applied below, and the tag is hidden.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60f, 20f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(0f, -37f);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		// Only LandscapeLeft and Portrait move the dialog; any other orientation leaves it at the
		// mole character's position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input is turned on only after the first step is fully set up.
		LannoLin.Controllers.InputController.instance.EnableInput();
	}

	/// <summary>
	/// Ends step one and starts step two; it assumes Start has run, because it relies on helpRoot
	/// and on the tweens Start began.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(false);
		
		foreach (Transform item in GamePlayUI.instance.Cart.transform.Find("BossObjectiveContainer"))
        {
			// Pulsing icons are stopped and reset to scale 1, undoing the 1.3 ping-pong started in
			// Start.
			if (item.gameObject.activeSelf)
            {
				iTween.Stop(item.gameObject);
				item.localScale = Vector3.one;
			}
			
		}

		iTween.Stop(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject);
		// The jelly on (4,6), which Start switched to the "Jelly" sprite, is hidden here.
		GamePlay.instance._BlockList[4][6]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);
		BlackBgHelp.instance.BlackBgBlockDisable();

		// All four cells lifted in Start go back to z 0, together with their candies.
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		// Cell (3,6) gets its z reset again. The other five cells that lost colliders in Start
		// each get a new collider of 0.75 by 0.75.
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		block = GamePlay.instance._BlockList[5][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by name, so Start2 runs on this component and stops if the component is
		// destroyed.
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Second tutorial step. It clears step one's dialog and background, waits for input to settle,
	/// then builds a new spotlight on the column at x index 6.
	/// </summary>
	IEnumerator Start2()
	{
		// Find gives null once the background is gone, so this check lets the destroy be skipped
		// when there is nothing to remove.
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// Expects the step-one dialog to still exist. It shrinks towards 0.05 by 0.15 over 0.25 s,
		// but all children are destroyed 0.1 s later.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return new WaitForSeconds(0.1F);

		// Destroy is deferred to the end of the frame, so removing children while iterating over
		// helpRoot's transform is fine.
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}

		// Input is switched off, then the loop yields each frame until the controller reports
		// input allowed, and it is switched off again before the 0.1 s pause.
		LannoLin.Controllers.InputController.instance.DisableInput();
		while (!LannoLin.Controllers.InputController.canInput)
		{
			yield return null;
		}
		LannoLin.Controllers.InputController.instance.DisableInput();

		yield return new WaitForSeconds (0.1F);

		LannoLin.Controllers.InputController.instance.EnableInput();
		// The new background is built like the one in Start. Its first two children, a
		// SpriteRenderer and an Image, start invisible.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(true);
		iTween.ScaleTo(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 1f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong, "ignoretimescale", true));

		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
		sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);

		// After 0.8 s both become fully opaque in a single step, with no fade. The null check
		// skips this if the background was destroyed in the meantime.
		yield return new WaitForSeconds(0.8F);
		if (sr != null)
		{
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
			sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1);
		}

		// Hides the inner jelly on both (3,6) and (4,6) before the next spotlight.
		GamePlay.instance._BlockList[3][6]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);
		GamePlay.instance._BlockList[4][6]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);

		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.GetComponent<Animator>().enabled = false;
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		// Setting the local position replaces the world position just copied from the mole
		// character. The dialog sits 200 up at z -7.6, unless an orientation branch below moves
		// it.
		helpDialog1.transform.localPosition = new Vector3(0f, 200f, -7.6f);
		helpDialog1.transform.localScale = Vector3.one;
		helpDialog1.GetComponent<Animator>().enabled = true;
		Text helpText = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_boss_2");
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60f, 20f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(0f, -37f);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);

		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Step two lifts the vertical run (3,6), (4,6), (5,6), (6,6) to z -2, lifts their candies
		// to -2.5, and puts a mask at each, as Start did.
		block1 = GamePlay.instance._BlockList[3][6]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[4][6]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[6][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// The spotlight list matches the four lifted cells, in the same order.
		var blockViewList = new System.Collections.Generic.List<BlockManager>();
		blockViewList.Add(GamePlay.instance._BlockList[3][6]);
		blockViewList.Add(GamePlay.instance._BlockList[4][6]);
		blockViewList.Add(GamePlay.instance._BlockList[5][6]);
		blockViewList.Add(GamePlay.instance._BlockList[6][6]);
		BlackBgHelp.instance.BlackBgBlock(blockViewList);

		// Seven colliders are destroyed, covering the lifted cells (3,6) and (4,6) and neighbours
		// of the run. finish3Start4 adds colliders back to the same seven cells.
		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
	}

	/// <summary>
	/// Undoes step two: stops the boss pulse, hides the backgrounds, lowers the four cells to z 0
	/// and adds colliders back. It then clears helpRoot's children without destroying helpRoot,
	/// which Start3 reuses.
	/// </summary>
	public void finish3Start4()
	{
		iTween.Stop(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject);
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(false);
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[6][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		// Each of the seven cells that lost a collider in Start2 gets a new 0.75 by 0.75 collider.
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[6][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[6][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// The dialog gets the same shrink as in Start2, but the loop below destroys it at the end
		// of this frame.
		if (helpRoot.transform.Find("HelpBox1(Clone)") != null)
		{
			GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
			helpDialog.GetComponent<Animator>().enabled = false;
			iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		}

		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}
	}

	/// <summary>
	/// Final step, started from outside this class as a coroutine. It waits until input is allowed,
	/// then switches input off and straight back on before building the boss dialog.
	/// </summary>
	public IEnumerator Start3()
	{
		while (!LannoLin.Controllers.InputController.canInput)
		{
			yield return null;
		}
		LannoLin.Controllers.InputController.instance.DisableInput();

		LannoLin.Controllers.InputController.instance.EnableInput();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		// The child named BlackBg has its renderer turned on explicitly. Both background layers
		// are then made transparent, and they become opaque in one step after 1.8 s.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;

		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
		sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);

		yield return new WaitForSeconds(1.8F);
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
		sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1);

		// The anchors and pivot are set to the centre before parenting, so an anchored position of
		// (0,0) puts the dialog in the middle of helpRoot.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		// The dialog starts 100 left of the prefab's x, at 320 up and z -7.6. In LandscapeLeft or
		// Portrait the anchored position set below replaces x and y with (0,0).
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_boss_3");
		helpText.color = new Color(0.5137255f, 0.18431373f, 0.08235294f, 1f);
		// The dialog is resized to 580 by 600. The text is moved 105 down and given a 535 by 300
		// box, and the dialog's "boss" child is shown.
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(580f, 600f);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -105f);
		helpDialog.transform.Find("boss").gameObject.SetActive(true);
			helpText.GetComponent<RectTransform>().sizeDelta = new Vector2(535f, 300f);

		GameObject title_go = helpDialog.transform.Find("title").gameObject;
		title_go.SetActive(true);
		// The cast to Vector2 drops the z of 0, so the title is anchored at (-258, 275).
		title_go.GetComponent<RectTransform>().anchoredPosition = (Vector2)new Vector3(-258f, 275f, 0);
		Text title_text = title_go.transform.Find("title_text").gameObject.GetComponent<Text>();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		title_text.setTextWithID("txt_help_boss_0");

		// An empty list is passed, so no board cells are spotlighted in this step.
		var blockViewList = new System.Collections.Generic.List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewList);

		BlackBgHelp.instance.PortraitPosition = new Vector2(0, 0);
		BlackBgHelp.instance.LandScapePosition = new Vector2(0, 0);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(70f, -36f);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The OK button is added half a second after the dialog.
		Invoke("GenerateOkBtn", 0.5f);
	}

	/// <summary>
	/// Needs HelpBox2(Clone) under helpRoot, so it only works after Start3 has built that dialog.
	/// The button is named btnPurple(Clone), which is the name OnTouchUpEvent checks for.
	/// </summary>
	private void GenerateOkBtn()
    {
		GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox2(Clone)").transform);
		// Placed 210 below the dialog's centre and 210 toward the camera, at 1.5 times width and
		// height.
		okBtn.transform.localPosition = new Vector3(0f, -210f, -210f);
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

		GameObject okTxtGO = okBtn.transform.Find("btnTxt").gameObject;

		Text okBtnTxt = okTxtGO.GetComponent<Text>();
		okBtnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		okBtnTxt.setTextWithID("ok");
	}

	/// <summary>
	/// Waits 1.2 s, sets the button's x and y scale to 1.1, keeping z, then ping-pongs it to 1
	/// every second, ignoring time scale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
    {
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
	}

	/// <summary>
	/// Tweens the button to scale 1 over 0.4 s, ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
    {
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// Subscribes to both touch-up and primary mouse-up gestures, so taps and clicks share one
	/// handler.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Unity also calls this when the component is destroyed, so the Destroy in callMe runs this
	/// cleanup. It hides the backdrop, resets helpBossStage to 0 and unsubscribes the same handlers
	/// OnEnable added.
	/// </summary>
	void OnDisable()
	{
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(false);
		GamePlayUI.instance.MoleObjectiveAnimcall();
		GamePlay.instance.helpBossStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Handles every touch-up while enabled. It acts only when the ray hits the OK button and the
	/// input controller currently allows input.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The mask 1 << 8 (256) limits the cast to layer 8, and the cast reaches 10 units. Ray
		// origin and direction are cut to their x and y for 2D physics.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);
		if (hit.collider != null &&
			hit.transform.name.Equals("btnPurple(Clone)") &&
			LannoLin.Controllers.InputController.canInput)
		{
			// Input is locked for 0.5 s, the same delay used before finishThisHelp, so the button
			// cannot fire twice during the close.
			LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
			// Resets helpMatchNewGiftStage here; helpBossStage is reset separately in OnDisable.
			GamePlay.instance.helpMatchNewGiftStage = 0;
			LannoLin.Controllers.GameUIController.instance.OnButtonTap(hit.transform, LannoLin.Controllers.GameUIController.ButtonTypes.green_button_type_2, true);
			Invoke("finishThisHelp", 0.5f);
		}
	}

	/// <summary>
	/// Public so it can also be called directly; it stops the spotlight and hands the teardown to
	/// callMe.
	/// </summary>
	public void finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");
	}

	IEnumerator callMe()
	{
		// The event name includes the level, so level 12 gives "DOT_Tutorial_Level_12" with
		// Tutorial_Status set to Completed.
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Completed",  FlurryController.AnalyticsPlatforms.Flurry);

		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// Expects HelpBox2(Clone) to exist, as it does after Start3. Find gives null otherwise,
		// and the .gameObject access would throw.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox2(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

		// After 0.1 s all children are destroyed, cutting the 0.25 s shrink short.
		yield return new WaitForSeconds(0.1F);

		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}
		// Destroying the root and then this component ends the tutorial. Removing the component
		// triggers OnDisable's stage reset and event unsubscription.
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpBoss>());
	}
}
