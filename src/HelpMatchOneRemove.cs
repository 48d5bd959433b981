/*
 * Runs a three-step tutorial over the live game board, then removes itself. Start builds step one:
 * it dims the board, pulls a few cells to negative z, strips the colliders around one highlighted
 * candy pair and shows a localized dialog. finish1Start2 and finish2Start3 undo the current step's
 * changes by hand and launch the next step's coroutine by name. Step three shows only a message
 * and an OK button. blockColliderlist and candyColliderlist record what the current step changed,
 * so the Skip button can undo it. Tapping OK or Skip, handled in OnTouchUpEvent, destroys the
 * overlay root and this component.
 */
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using System;
/// <summary>
/// Start assigns GamePlay.instance from the GamePlay component on this same GameObject, so this
/// component only works when added next to GamePlay.
/// </summary>
public class HelpMatchOneRemove : MonoBehaviour
{
	/// <summary>
	/// Scratch cursor, reused for each block cell being moved or having its collider changed; its
	/// value between calls is whatever cell was handled last.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch cursor for candy transforms, reused the same way as block.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks stay reachable only as children of
	/// helpRoot.
	/// </summary>
	private GameObject maskBg;
	private GameObject helpRoot;
	/// <summary>
	/// block1 and block2 are the first two blocks lifted in step one; nothing after Start reads
	/// them.
	/// </summary>
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Blocks whose BoxCollider2D the current step destroyed; Skip walks this list to give each one
	/// a 0.75×0.75 collider again.
	/// </summary>
	List<Transform> blockColliderlist = new List<Transform>();
	/// <summary>
	/// Blocks and candies the current step pushed off z 0, stored as block then candy per cell;
	/// Skip resets each one to z 0.
	/// </summary>
	List<Transform> candyColliderlist = new List<Transform>();
	/// <summary>
	/// Camera used to turn touch positions into rays in OnTouchUpEvent.
	/// </summary>
	Camera boardCam;

	/// <summary>
	/// Sets up step one; the spotlight cells and collider changes made here must match what
	/// finish1Start2 undoes.
	/// </summary>
	void Start()
	{
		boardCam = GameProcess.instance.boardCam;
		GamePlay.instance = transform.GetComponent<GamePlay>();

		// Every tutorial object is parented under this root, so destroying it at the end tears
		// down the whole overlay in one call.
		helpRoot = new GameObject("HelpMatchOneRemove");
		helpRoot.AddComponent<RectTransform>();

		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// The root sits at local z -500 under the canvas's "GamePlay" child; the child z values
		// below (-5.5 masks, -7.6 dialog) are relative to it.
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg1.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but sets its anchored z to 0 inside the root.
		blackBg1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg1.GetComponent<RectTransform>().anchoredPosition.x, blackBg1.GetComponent<RectTransform>().anchoredPosition.y, 0);

		// Cells [4][2], [4][3], [3][3] and [5][3] each get the same treatment: block to local z
		// -2, candy to -2.5, both recorded in candyColliderlist, and a mask placed at that block's
		// x and y with z -5.5.
		block1 = GamePlay.instance._BlockList[4][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		block2 = GamePlay.instance._BlockList[4][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// These four BlockManagers are handed to BlackBgHelp.BlackBgBlock as the cells of the
		// dimming overlay for this step.
		List<BlockManager> blocklistTmp = new List<BlockManager>();
		blocklistTmp.Add(GamePlay.instance._BlockList[4][2]);
		blocklistTmp.Add(GamePlay.instance._BlockList[4][3]);
		blocklistTmp.Add(GamePlay.instance._BlockList[3][3]);
		blocklistTmp.Add(GamePlay.instance._BlockList[5][3]);
		BlackBgHelp.instance.BlackBgBlock(blocklistTmp);

		// The six cells stripped here are exactly the orthogonal neighbours of [4][2] and [4][3],
		// other than the pair itself. Without colliders, the board raycast cannot hit them, so of
		// the lifted cells only the highlighted pair stays tappable.
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		// The dialog starts at the GirlCharacter's world position, then its local x shifts left by
		// 100, with y 320 and z -7.6. In LandscapeRight or Portrait, the anchoredPosition set
		// further down replaces this; in any other orientation this position stays.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		// A LocaleText_uGUI component is added before setTextWithID so the text can resolve the
		// localization key.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchOneR_1");

		// The same four dialog and tag offsets are written in each step, except that step three
		// uses different landscape values.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 60);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		// In LandscapeRight the tag's anchors move to bottom-centre, it is placed at (-247, 60)
		// and rotated 180°. In Portrait only the dialog moves, to (-100, 342), and the tag keeps
		// its prefab layout.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		InputController.instance.EnableInput();
		// Called by method name after 0.5 s, so renaming GenerateSkipBtn without updating this
		// string stops the button from appearing.
		Invoke("GenerateSkipBtn", 0.5f);

		// The highlight coroutine runs on this component and is stopped explicitly with
		// stopCandyHighlight on the same two candies in finish1Start2 or Skip.
		StartCoroutine(BlackBgHelp.instance.candyHighlight(GamePlay.instance._BlockList[4][2]._Candy, GamePlay.instance._BlockList[4][3]._Candy));
	}

	/// <summary>
	/// Public hand-off from step one to step two: it stops the overlay and highlight, then restores
	/// z and colliders for the hard-coded step-one cells. The collider list here must mirror the
	/// one in Start, or cells are left unclickable or get an extra collider.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[4][2]._Candy, GamePlay.instance._BlockList[4][3]._Candy);

		// Puts the four lifted step-one cells, blocks and candies alike, back at local z 0.
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		// Recreates the six colliders removed in Start, each 0.75×0.75.
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Cleared after the manual restore so a later Skip does not add a second BoxCollider2D to
		// these blocks or act on stale entries.
		blockColliderlist.Clear();
		candyColliderlist.Clear();

		// Started by name; the string must match the Start2 method.
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Closes step one's UI, waits for the board to accept input again, then builds step two the
	/// same way Start built step one, with a new set of cells.
	/// </summary>
	IEnumerator Start2()
	{
		// Instantiate names the instance "BlackBgHelp(Clone)", which is why the lookup uses that
		// suffix.
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject Dialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		Dialog.GetComponent<Animator>().enabled = false;
		// The dialog's Animator is switched off, then iTween shrinks the dialog to 0.05×0.15 over
		// 0.25 s.
		iTween.ScaleTo(Dialog, iTween.Hash(new object[] { "x", 0.05f, "y", 0.15f, "time", 0.25f }));

		yield return new WaitForSeconds(0.1f);
		// Waits only 0.1 s, partway through the 0.25 s shrink, before destroying everything under
		// the root except the object named "SkipBtn", so step two keeps the same skip button.
		foreach (Transform child in helpRoot.transform)
		{
			if (child.gameObject.name != "SkipBtn")
			{
				Destroy(child.gameObject);
			}
		}

		InputController.instance.DisableInput();
		// After disabling input, this yields once per frame until InputController.canInput is true
		// again. Input is then disabled again for the one-second pause before step two appears.
		while (InputController.canInput == false)
		{

			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1);

		// A fresh dimming background replaces the one destroyed above, set up the same way as in
		// Start.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		// Seven cells are lifted for step two: [3][4], [4][4], [5][4], [4][5], [3][2], [5][2] and
		// [6][2]. Each gets a block z of -2, a candy z of -2.5 and a mask at z -5.5, all recorded
		// in candyColliderlist.
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[5][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// The same seven cells form the overlay's cell list for step two.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// The second dialog is placed exactly as in Start, but with the step-two text key.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchOneR_2");

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 60);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

		// Same orientation handling as step one: LandscapeRight moves and flips the tag, Portrait
		// moves only the dialog, and other orientations keep the GirlCharacter-based position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		// Removes colliders from every orthogonal neighbour of [4][4] and [4][5] except the pair
		// itself, plus [3][2], [5][2] and [6][2]. Among the lifted cells, only the highlighted
		// pair stays tappable. [4][3] regains its collider in finish1Start2 and loses it again
		// here.
		block = GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[6][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		// Input is re-enabled only once all of step two is in place, and then the [4][4]/[4][5]
		// pair starts pulsing.
		InputController.instance.EnableInput();
		StartCoroutine(BlackBgHelp.instance.candyHighlight(GamePlay.instance._BlockList[4][4]._Candy, GamePlay.instance._BlockList[4][5]._Candy));
	}

	/// <summary>
	/// Public hand-off from step two to step three. It mirrors finish1Start2 for the step-two
	/// cells: stop the overlay and highlight, restore z and the nine colliders, then clear both
	/// tracking lists.
	/// </summary>
	public void finish2Start3()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[4][4]._Candy, GamePlay.instance._BlockList[4][5]._Candy);

		// Each of the seven lifted step-two cells goes back to z 0, blocks and candies alike.
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


		// This list must match the nine cells Start2 stripped, or a collider will be missing or
		// duplicated.
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		blockColliderlist.Clear();
		candyColliderlist.Clear();

		// Started by name; the string must match Start3.
		StartCoroutine("Start3");
	}

	/// <summary>
	/// Closes step two, then shows a final message with no spotlight cells and, after a delay, an
	/// OK button.
	/// </summary>
	IEnumerator Start3()
	{
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject Dialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		Dialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(Dialog, iTween.Hash(new object[] { "x", 0.05f, "y", 0.15f, "time", 0.25f }));

		yield return new WaitForSeconds(0.1f);
		// Unlike Start2, this removes every child, including the skip button, so step three can
		// only be ended with OK.
		foreach (Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}

		// The same wait-for-input pattern as Start2, except input is turned back on right after
		// the one-second pause, before the final dialog is built.
		InputController.instance.DisableInput();
		while (InputController.canInput == false)
		{

			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1);
		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchOneR_3");
		helpText.alignment = TextAnchor.UpperCenter;

		// An empty cell list is passed, so the overlay dims the board with no cells picked out.
		List<BlockManager> blockViewlist = new List<BlockManager>();

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		// Step three uses a landscape dialog y of 220 and a tag y of 111, in place of 280 and 60,
		// to suit the resized dialog.
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 220);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 111);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		// The dialog is set to 420×250 and its text recentred, making room for the OK button
		// placed at local y -65.
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 250);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		// Invoked by name after 0.5 s; it needs HelpBox1(Clone) to still exist under the root by
		// then.
		Invoke("GenerateOkBtn", 0.5f);
	}

	/// <summary>
	/// Creates the OK button inside the current dialog with the localized "ok" label.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		// The button keeps its instantiated name "btnPurple(Clone)", which OnTouchUpEvent matches
		// to start finishThisHelp.
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		// Local z -210 and a scale of 1.5 are relative to the dialog it is parented to.
		okBtn.transform.localPosition = new Vector3(0, -65, -210f);
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		GameObject okBtnTxtObj = okBtn.transform.Find("btnTxt").gameObject;
		Text okBtnTxt = okBtnTxtObj.GetComponent<Text>();
		okBtnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		okBtnTxt.setTextWithID("ok");
	}

	/// <summary>
	/// Creates the skip button under the root and places it according to the screen orientation.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject SkipBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnSkip"));
		// The exact name "SkipBtn" is what Start2 spares when clearing the root and what
		// OnTouchUpEvent matches on.
		SkipBtn.name = "SkipBtn";
		SkipBtn.transform.SetParent(helpRoot.transform);
		SkipBtn.transform.localScale = new Vector3(1, 1, 1);

		// The positions are stored on btnSkip.instance before being applied here: (0, -490) in
		// portrait and (0, -325) in landscape, both at z -210.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -325, -210);
		// In orientations other than LandscapeRight and Portrait, the button keeps the prefab's
		// anchored position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			SkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			SkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject SkipBtnTxtObj = SkipBtn.transform.Find("btnTxt").gameObject;
		Text SkipBtnTxt = SkipBtnTxtObj.GetComponent<Text>();
		SkipBtnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		SkipBtnTxt.setTextWithID("txt_skip");
	}

	/// <summary>
	/// Waits 1.2 s, then sets the button's scale to 1.1 and loops a 1 s ping-pong tween back to 1,
	/// keeping its z scale. It ignores time scale, so it keeps pulsing while the game is paused.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash(new object[] { "x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong }));
	}

	/// <summary>
	/// Tweens the button to scale 1 over 0.4 s, also ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn, iTween.Hash(new object[] { "x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true }));
	}
	/// <summary>
	/// Touch release and mouse button-up both go to the same handler while this component is
	/// enabled.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Destroying this component at the end of the tutorial triggers OnDisable, which unhooks both
	/// gesture handlers.
	/// </summary>
	void OnDisable()
	{
		// It also resets GamePlay.instance.helpBossStage to 0 whenever this component is disabled
		// or destroyed.
		GamePlay.instance.helpBossStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// Turns a release position into a 2D hit test and decides whether it landed on the OK or skip
	/// button.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The ray reaches 10 units, and the 256 bitmask (1 << 8) limits hits to colliders on layer
		// 8.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);

		if (hit.collider != null)
		{
			// The OK tap is not gated on InputController.canInput. It disables input for 1 s,
			// plays the tap feedback and starts finishThisHelp by name.
			if (hit.transform.name.Equals("btnPurple(Clone)"))
			{
				InputController.instance.DisableInputForDelay(1f);
				GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2);
				StartCoroutine("finishThisHelp");
			}
			if (hit.transform.name.Equals("SkipBtn"))
			{
				// Skip is ignored while input is disabled, which also stops a second tap from
				// running this teardown twice.
				if (InputController.canInput == true)
				{
					if (AudioManager.isSoundEnabled)
					{
						GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
					}

					BlackBgHelp.instance.BlackBgBlockDisable();

					// Both highlight pairs are stopped because the skip button is present in step
					// one and step two, and this code does not check which step is active.
					BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[4][2]._Candy, GamePlay.instance._BlockList[4][3]._Candy);
					BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[4][4]._Candy, GamePlay.instance._BlockList[4][5]._Candy);

					// Undoes only what the current step recorded: each listed block gets its
					// 0.75×0.75 collider back, and each listed block and candy returns to z 0.
					// This is why the finish methods clear the lists after their own restore.
					foreach (Transform childTransform in blockColliderlist)
					{
						childTransform.gameObject.AddComponent<BoxCollider2D>();
						childTransform.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
					}
					foreach (Transform childTransform in candyColliderlist)
					{
						childTransform.localPosition = new Vector3(childTransform.localPosition.x, childTransform.localPosition.y, 0);
					}
					candyColliderlist.Clear();
					blockColliderlist.Clear();
					InputController.instance.DisableInputForDelay(0.5f);

					// Resets GamePlay.instance.helpMatchoneRemoveStage to 0.
					GamePlay.instance.helpMatchoneRemoveStage = 0;
					if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
					{
						Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
					}
					GameObject Dialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
					Dialog.GetComponent<Animator>().enabled = false;

					foreach (Transform child in helpRoot.transform)
					{
						Destroy(child.gameObject);
					}
					// Starts MatchIndicator's hint before the overlay goes.
					MatchIndicator.instance.StartHint();
					// Destroy takes effect at the end of the frame, so the analytics call below
					// still runs. Removing this component then unhooks the gesture handlers
					// through OnDisable.
					Destroy(helpRoot);
					Destroy(transform.GetComponent<HelpMatchOneRemove>());
					FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Skipped");
				}
			}

		}
	}
	/// <summary>
	/// Ends the tutorial after OK: it waits 0.5 s, shrinks and clears the dialog like the step
	/// transitions, logs completion and removes the root and this component.
	/// </summary>
	IEnumerator finishThisHelp()
	{

		yield return new WaitForSeconds(0.5f);
		BlackBgHelp.instance.BlackBgBlockDisable();
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject Dialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		Dialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(Dialog, iTween.Hash(new object[] { "x", 0.05f, "y", 0.15f, "time", 0.25f }));

		yield return new WaitForSeconds(0.1f);
		// Every child is destroyed, then the root itself, so no tutorial object remains after the
		// coroutine ends.
		foreach (Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		// The analytics event key includes the current level number, with status "Completed"; Skip
		// logs the same key with "Skipped".
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Completed");
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchOneRemove>());
	}

}
