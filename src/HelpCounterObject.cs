/*
 * Runs a staged tutorial over the game board. Each show step dims the screen with a BlackBgHelp
 * overlay and lifts chosen board cells toward the viewer, with a mask behind each one. It also
 * strips 2D colliders from nearby cells so raycast taps stop hitting them, and opens a localized
 * help dialog placed according to screen orientation. Each teardown step undoes that work for the
 * same cells: z back to 0, colliders re-added, and every child of helpRoot destroyed. helpRoot is
 * the one container shared by all steps, and dialog lookups depend on the child name
 * "HelpBox1(Clone)". finish1Start2 chains into Start2 itself; the last step adds an OK button, and
 * a touch-up on it ends with finishHelp removing helpRoot and this component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;
/// <summary>
/// Holds the tutorial steps. It expects a GamePlay component on the same GameObject, because Start
/// makes that component the shared GamePlay.instance. Every cell is read from its two-level
/// _BlockList, so each index pair used here must exist on the board being shown.
/// </summary>
public class HelpCounterObject : MonoBehaviour {

	/// <summary>
	/// Scratch references reused by every step: each one is reassigned right before use, so after a
	/// method returns they point at whichever cell was handled last. block1 and block2 are the same
	/// kind of slot; no method reads any of them across calls.
	/// </summary>
	Transform block, candy;
	/// <summary>
	/// helpRoot owns every overlay object the steps create (dim layer, masks, dialogs, OK button)
	/// and is destroyed only in callMe. maskBg keeps just the most recent mask; earlier masks are
	/// reachable only as helpRoot children, which is how the teardown loops remove them.
	/// </summary>
	GameObject maskBg, helpRoot;
	Transform block1, block2;
	/// <summary>
	/// Camera that OnTouchUpEvent uses to turn screen positions into rays; assigned in Start from
	/// GameProcess.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Builds step one and enables input. The order matters: GamePlay.instance must be set before
	/// any _BlockList access, and helpRoot must exist before anything is parented to it.
	/// </summary>
	void Start (){
		boardCam = GameProcess.instance.boardCam;
		// Overwrites the shared GamePlay singleton with the component on this GameObject; every
		// later _BlockList read in this class goes through it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		// The container is a RectTransform child of the canvas's "GamePlay" node at local z -440.
		// Scale is reset to one because SetParent keeps world scale by default, which could
		// otherwise leave a non-unit local scale.
		helpRoot = new GameObject("HelpCounterObject");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -440f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		
		// Dim layer loaded from Resources. After reparenting, anchoredPosition3D keeps its x and y
		// but forces z to 0, so the overlay sits on helpRoot's plane.
		GameObject BlackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		BlackBg.transform.SetParent(helpRoot.transform);
		BlackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(BlackBg.GetComponent<RectTransform>().anchoredPosition.x, BlackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);


			
		// Highlight pattern repeated per cell: the block moves to z -2, its candy to -2.5 (0.5
		// further along negative z), and a BgBoxMask goes at the block's local x and y with z
		// -5.5. finish1Start2 resets z to 0 for exactly these eight cells: [1][1], [1][4], [1][5],
		// [1][6], [2][5], [3][2], [3][4], [5][5].
		block1 = GamePlay.instance._BlockList[1][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		// The mask copies the block's local x and y into helpRoot's local space, so it only lines
		// up with the block while both parents share a coordinate frame.
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		// block1 is reassigned before the next mask reads it; each mask line must follow its own
		// block assignment, or it lands on the previous cell.
		block1 = GamePlay.instance._BlockList[1][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);


		block2 = GamePlay.instance._BlockList[1][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);




		block = GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


		block1 = GamePlay.instance._BlockList[3][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);



		block1 = GamePlay.instance._BlockList[3][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block1 = GamePlay.instance._BlockList[5][5]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		// The same eight cells go to BlackBgBlock as a list. BlackBgBlockDisable at the start of
		// finish1Start2 is the paired call, so this list should match the cells lifted above.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removing BoxCollider2D from [0][5], [1][4], [1][6], [2][6] and [3][5] means Physics2D
		// raycasts no longer hit them. finish1Start2 adds a collider back to the same five cells.
		// If the two lists drift apart, a cell ends up with no collider or with two.
		block = GamePlay.instance._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[1][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[2][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		// HelpBox1 starts at the girl character's world position. Its local x is then shifted by
		// -100, y is fixed at 320 and z at -7.6. Example: if the girl maps to local x 50, the
		// dialog sits at (-50, 320, -7.6), unless the orientation branch below replaces x and y.
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, (320), -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		var helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		// HelpText is fixed at 320 by 200 before the localized string is applied; Start2 skips
		// this resize, so its text keeps the prefab size.
		helptextObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (320f, 200f);
		var helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtCounterHelp1");
		// Positions stored on BlackBgHelp for both orientations. Only LandscapeLeft and Portrait
		// are handled below, so under any other orientation the dialog keeps the girl-based local
		// position set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360, -50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform> ();
		// LandscapeLeft moves the dialog to (-360, -50), anchors the tag at the dialog's bottom
		// centre, puts it at (-60, 247) and turns it 90 degrees. Portrait only moves the dialog to
		// (-100, 342) and leaves the tag as the prefab has it; PortraitTagPosition is stored but
		// not applied here.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}
		// Input is turned on only after the whole first step is built.
		InputController.instance.EnableInput ();
	}
	/// <summary>
	/// Ends step one and starts step two. It releases the dim layer, drops the eight lifted cells
	/// and their candies back to z 0, and restores the five removed colliders. It then destroys
	/// everything under helpRoot. A HelpBox1(Clone) child must exist under helpRoot, because a null
	/// Find result makes the .gameObject access throw.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();


		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);



		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);



		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[5][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[0][5]._Block;
		// Each restored collider gets a fixed 0.75 by 0.75 size instead of one fitted to the
		// sprite; every restore in this class uses that size.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[2][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);
		// Destroy is deferred to the end of the frame. Because of that, the dialog Find and the
		// child loop below still see these objects for the rest of this method.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog =  helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

		// The Animator is switched off so its animation stops driving the dialog while iTween
		// scales it toward x 0.05, y 0.15 over 0.25 s.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		// Every child goes: masks, dim layer and dialog alike; helpRoot itself stays for the next
		// step.
		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}

		// Input is disabled before Start2 starts, so Start2's first loop holds step two back until
		// InputController.canInput is true again. The coroutine is started by name, so renaming
		// Start2 breaks this call without a compiler error.
		InputController.instance.DisableInput();
		StartCoroutine("Start2");




	}
	/// <summary>
	/// Step two builds the same kind of overlay. It lifts cells [1][1], [2][1], [3][0] and [3][1]
	/// with masks, and strips colliders from [1][1], [2][0], [2][1], [3][2], [4][0] and [4][1].
	/// finish2Start3 reverses both lists.
	/// </summary>
	public IEnumerator Start2 (){

		// Polls once per frame; yield return null resumes on the next frame.
		while(!InputController.canInput)
			yield return null;
		// Input is forced off for 0.1 s and then on again before any step-two object is created,
		// so this step ends with input enabled.
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		InputController.instance.EnableInput();

		// Same dim-layer setup as in Start: parented under helpRoot with z forced to 0.
		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);


		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);




		block = GamePlay.instance._BlockList[3][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);




		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// These four cells match the ones lifted above and the ones finish2Start3 lowers again.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);


		// [1][1] is both lifted and collider-stripped in this step; finish2Start3 restores its
		// collider along with the other five.
		block = GamePlay.instance._BlockList[1][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[2][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// Same placement as step one: girl position, then x - 100, y 320, z -7.6, then replaced by
		// the orientation position for LandscapeLeft or Portrait.
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, (320), -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtCounterHelp2");
		// The four stored positions are the same values as step one.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360, -50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform> ();
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}

	}

	/// <summary>
	/// Ends step two: it releases the dim layer, lowers the four cells to z 0, restores the six
	/// colliders, and clears helpRoot. Unlike finish1Start2, it neither disables input nor starts
	/// another coroutine. The same HelpBox1(Clone) requirement applies.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable();


		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		// The collider list here must match the six removed in Start2: [1][1], [2][0], [2][1],
		// [3][2], [4][0], [4][1].
		block = GamePlay.instance._BlockList[1][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[2][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[4][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// The dialog shrinks toward 0.05 by 0.15, but the loop below queues it for destruction in
		// the same frame.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}



	}
	/// <summary>
	/// Step three: after the same wait-and-pulse on input, it lifts [5][4], [5][5], [5][6] and
	/// [4][5]. It strips colliders from [3][5], [4][4], [4][6], [5][4], [5][6] and [6][5]; Start4
	/// reverses both lists.
	/// </summary>
	public IEnumerator Start3(){
		while(!InputController.canInput)
			yield return null;
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		// block1 and block2 are used for the first two cells only because each mask must read the
		// block just assigned; any of the scratch fields would do.
		block1 = GamePlay.instance._BlockList[5][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[5][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);




		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);




		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// The four cells passed to BlackBgBlock match the ones lifted above.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);


		// [3][5] also appeared in step one's removal list; finish1Start2 restored it, so it has a
		// collider again to remove here.
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[6][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		// Dialog placed as in earlier steps, with HelpText resized to 320 by 200 and the key
		// "txtCounterHelp3".
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, (320), -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		var helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		helptextObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (320f, 200f);
		var helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtCounterHelp3");

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360, -50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform> ();
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}
		// Input is enabled again at the end, as in Start, after the whole step three overlay
		// exists.
		InputController.instance.EnableInput();
	}
	/// <summary>
	/// Ends step three: it releases the dim layer, lowers [5][4], [5][5], [5][6] and [4][5] to z 0,
	/// and restores the six colliders at 0.75 by 0.75. It then clears helpRoot. The HelpBox1(Clone)
	/// child must exist.
	/// </summary>
	public void Start4(){
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[5][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);






		block = GamePlay.instance._BlockList[5][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);





		block = GamePlay.instance._BlockList[5][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		// Restored cells must match the six removed in Start3: [3][5], [4][4], [4][6], [5][4],
		// [5][6], [6][5].
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);


		block = GamePlay.instance._BlockList[5][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);


		// Same teardown tail as the earlier finish steps: dim layer destroyed, dialog animator off
		// and shrink tween started, then all helpRoot children destroyed.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}



	}
	/// <summary>
	/// Final step: no cells are lifted. It shows the dim layer at full opacity and a larger
	/// HelpBox2 dialog with a title and counter section, then adds an OK button after 0.5 s.
	/// </summary>
	public IEnumerator Start5(){
		while(!InputController.canInput)
			yield return null;
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		InputController.instance.EnableInput();
		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		// The child named BlackBg has its SpriteRenderer switched on. Child index 0 is then read
		// as a SpriteRenderer and index 1 as an Image, so the prefab's child order must keep that
		// layout.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		var sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		var sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();

		// Alpha is set to 0 and then to 1 in the same frame with no yield between, so both layers
		// end fully opaque.
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
		sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);


		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b,  1);
		sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b,  1);
		// HelpBox2 is renamed to "HelpBox1(Clone)" because callMe and GenerateOkBtn find the
		// dialog by that exact name.
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.name = "HelpBox1(Clone)";
		// Anchors and pivot are centred, so the anchoredPosition set below is measured from the
		// middle of helpRoot to the middle of the dialog.
		helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
	
		// Layer 5 is Unity's built-in UI layer. The change happens before GenerateOkBtn adds the
		// button, so the button keeps its prefab layer; OnTouchUpEvent's raycast only hits layer
		// 8.
		helpDialog.SetLayerRecursively(5);

		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		// Local y 320 and z -7.6 match the earlier dialogs; x and y are then replaced for
		// LandscapeLeft or Portrait.
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, (320), -7.6f);

		var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtCounterHint1");
		// Text colour is RGB 131, 47, 21 out of 255.
		helpText.color = new Color(131f / 255f, 47f / 255f, 21f / 255f);
		// Dialog 580 by 600, with the text 105 below centre in a 535 by 300 box.
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(580f, 600f);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -105f);

		helpDialog.transform.Find("counter").gameObject.SetActive(true);

		helpText.GetComponent<RectTransform>().sizeDelta = new Vector2(535f, 300);

		var title_go = helpDialog.transform.Find ("title").gameObject;
		title_go.SetActive (true);
		// Title moved to (-258, 275) relative to its anchor; its text comes from the key
		// "txtCounterName".
		title_go.GetComponent<RectTransform>().anchoredPosition = new Vector3(-258, 275, 0f);
		var title_text = title_go.transform.Find ("title_text").GetComponent<Text> ();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		title_text.setTextWithID("txtCounterName");


		// An empty list is passed, so this step shows the dim layer without any highlighted cell.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Centred-anchor positions: Portrait puts the dialog 105 below centre, LandscapeLeft 160
		// to the right; the tag values are stored even though the tag is hidden.
		BlackBgHelp.instance.PortraitPosition = new Vector2(0f, -105f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(160, 0f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(70f, -36f);

		// The tag was already deactivated above; this repeats it after the positions are stored.
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}
		// The OK button appears 0.5 s later through a name-based Invoke, so renaming GenerateOkBtn
		// breaks this call without a compiler error.
		Invoke("GenerateOkBtn", 0.5f);
	}
	/// <summary>
	/// Called 0.6 s after the OK tap; it releases the dim layer right away and leaves the removal
	/// to callMe.
	/// </summary>
	public void finishHelp(){
		BlackBgHelp.instance.BlackBgBlockDisable();

		StartCoroutine("callMe");




	}

	/// <summary>
	/// Removes the final dialog. It destroys the dim layer, lets the 0.25 s shrink tween run for
	/// 0.1 s, destroys all helpRoot children and helpRoot itself, then this component. Destroying
	/// the component runs OnDisable, which resets helpCounterObjStage to 0 and unsubscribes the
	/// touch handlers.
	/// </summary>
	IEnumerator callMe(){
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// Same precondition as the finish steps: the dialog must exist under the name
		// "HelpBox1(Clone)", which Start5 guarantees by renaming.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpCounterObject>());


	}
		

	/// <summary>
	/// Creates the OK button as a child of the dialog found by name. It sits 210 below the dialog's
	/// centre with z -210 and scale 1.5 by 1.5. Its instance name stays "btnPurple(Clone)", the
	/// exact name OnTouchUpEvent checks for.
	/// </summary>
	void GenerateOkBtn(){
				GameObject okBtn = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
				okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
				okBtn.transform.localPosition = new Vector3(0f,  - 210f, -210f);
				okBtn.transform.localScale = new Vector3(1.5f,1.5f,1f);

		var btnTxtObj = okBtn.transform.Find("btnTxt").gameObject;
		var btnTxt = btnTxtObj.GetComponent<Text>();
		btnTxt.gameObject.AddComponent<LocaleText_uGUI>();
		btnTxt.setTextWithID("ok");

	}
	/// <summary>
	/// After 1.2 s it bumps the button to 1.1 in x and y, keeping z, then ping-pongs the scale to 1
	/// and back with a 1 s leg. It ignores time scale, so it keeps running while the game is
	/// paused.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f,"y",1f,"time",1f,"ignoretimescale",true,"looptype", iTween.LoopType.pingPong));

		
	}
	/// <summary>
	/// Scales the button to 1 in x and y over 0.4 s, ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn){
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f,"y",1f,"time",0.4f,"ignoretimescale",true));
	}

	/// <summary>
	/// Attaches the same handler to both touch-up and mouse-button-1 up events; OnEnable runs
	/// before Start, so the handler is live from the moment the component is enabled.
	/// </summary>
	void OnEnable(){
		IT_Gesture.onTouchUpE  += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;

	}
	/// <summary>
	/// Resets the shared stage counter to 0 and detaches both handlers; this also runs when callMe
	/// destroys the component.
	/// </summary>
	void OnDisable(){
		GamePlay.instance.helpCounterObjStage = 0;
		IT_Gesture.onTouchUpE  -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	void OnTouchUpEvent( Vector2 pos ){
		// The ray is reduced to 2D: origin and direction lose their z. The cast runs 10 units
		// against layer 8 only (mask 1<<8 = 256).
		Ray ray=boardCam.ScreenPointToRay(pos);
		RaycastHit2D hitObj= Physics2D.Raycast((Vector2)ray.origin,(Vector2)ray.direction,10,1<<8);
		// A hit counts only if its name is "btnPurple(Clone)" and canInput is true. Any instance
		// of that prefab on layer 8 matches, not only this dialog's button.
		if(hitObj.collider != null && hitObj.transform.name.Equals("btnPurple(Clone)")&&InputController.canInput){
			// Input is blocked for 1 s and the tap feedback plays; finishHelp runs 0.6 s later.
			// The stage is set to 4 meanwhile and goes back to 0 in OnDisable once callMe destroys
			// this component.
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(hitObj.transform, GameUIController.ButtonTypes.green_button_type_2, true);
			Invoke("finishHelp", 0.6f);
			GamePlay.instance.helpCounterObjStage = 4;
		}

	}
}
