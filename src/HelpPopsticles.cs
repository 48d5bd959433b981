/*
 * Runs a staged tutorial for popsicle pieces on the game board. Start lifts chosen board cells and
 * their candies along z, puts a mask box over each one and a dark backdrop behind them, removes
 * colliders from nearby cells so taps land only where intended, and shows a localized help dialog
 * placed according to screen orientation. finish1Start2 and finish2Start3 put their stage's cells
 * back to z 0 and restore the removed colliders, and finish1Start2 then runs Start2 to build the
 * next stage. Start3 builds a final card and adds an OK button half a second later; a tap on that
 * button, found with a 2D raycast from the gesture events, leads to finishHelp, which destroys the
 * tutorial UI and this component. Every stage shares helpRoot, the block and candy fields, and the
 * position fields on the BlackBgHelp singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using LannoLin;
/// <summary>
/// Expects to sit on the same GameObject as a GamePlay component, because Start makes that
/// component the GamePlay singleton.
/// </summary>
public class HelpPopsticles : MonoBehaviour {
	/// <summary>
	/// Scratch reference, pointed in turn at each board cell that is lifted, reset or has its
	/// collider changed.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy of the cell being lifted or reset.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Each new mask overwrites this field, so after a stage is built it holds only the last mask
	/// created.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Container under the GamePlay canvas node for every object a stage creates, so destroying its
	/// children clears a stage.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Camera used to turn screen positions from gesture events into rays.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// helpRoot must exist before any prefab below is parented to it, so it is created first.
	/// </summary>
	void Start () {
		boardCam = GameProcess.instance.boardCam;
		// Replaces the GamePlay singleton with the component on this object before any _BlockList
		// lookups.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpPopsticles");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Local z of -440 sets the tutorial layer's depth under the GamePlay node, and dialogs
		// later sit at -7.6 within it.
		helpRoot.transform.localPosition = new Vector3(0,0,-440);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the backdrop's anchored x and y but zeroes its z, so it lies at helpRoot's depth.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Stage one highlights seven cells. [1][2], [2][2], [3][2], [4][2] and [3][1] move to z -2
		// with their candies at -2.5, and [2][3] and [4][3] move without their candies.
		block1 = GamePlay.instance._BlockList[1][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
		// The candy goes to -2.5, half a unit past its cell's -2, so the two keep their relative
		// order while lifted.
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		// The mask copies the cell's local x and y and is placed at z -5.5.
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		block2 = GamePlay.instance._BlockList[2][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Only the cell is lifted here, and its candy keeps its z.
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Hands BlackBgHelp the same seven cells lifted above.
		List<BlockManager> go = new List<BlockManager>();
		go.Add(GamePlay.instance._BlockList[1][2]);
		go.Add(GamePlay.instance._BlockList[2][2]);
		go.Add(GamePlay.instance._BlockList[3][2]);
		go.Add(GamePlay.instance._BlockList[4][2]);
		go.Add(GamePlay.instance._BlockList[3][1]);
		go.Add(GamePlay.instance._BlockList[2][3]);
		go.Add(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.BlackBgBlock(go);

		// Removes colliders from [1][2], [2][2], [4][2], [4][1], [2][1] and [3][3], so raycasts
		// cannot hit them in stage one. Destroy takes effect at the end of the frame, and
		// finish1Start2 re-adds colliders on exactly these six cells.
		block = GamePlay.instance._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// The dialog is first moved to the character's world position. Its local x is then shifted
		// by -100 and y and z are set to 320 and -7.6, and the orientation branch below may
		// replace x and y again.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x-100,320,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		GameObject helpText_go = helpDialog.transform.Find("HelpText").gameObject;
		// Fixes the text box at 320 by 200 for this stage's message.
		helpText_go.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320,200);
		Text helpText = helpText_go.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtPopsicleHelp1");
		
		// Written to the shared BlackBgHelp instance as well as applied below; Start2 sets the
		// same four values again.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100,342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320,-50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		// In LandscapeLeft the dialog goes to (-320,-50), and its tag is anchored at bottom
		// centre, placed at (-60,247) and turned 90 degrees. In Portrait only the dialog moves, to
		// (-100,342). Any other orientation keeps the position set a few lines above.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90);
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input is enabled only after the whole stage is built.
		InputController.instance.EnableInput();
	}
	/// <summary>
	/// Undoes stage one: the seven lifted cells and five candies go back to z 0, and the six cells
	/// stripped in Start get a collider again. Start2 then builds stage two.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[1][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][2]._Block;
		// GetComponent returns the first BoxCollider2D on the object, which is the one just added
		// after Start's removal, and sizes it to 0.75 by 0.75.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		// Started by name, so StopCoroutine("Start2") can stop it.
		StartCoroutine("Start2");

	}
	/// <summary>
	/// Closes the stage-one dialog, clears helpRoot, waits for input to come back, then builds
	/// stage two around [2][3], [4][3], [3][4], [3][5] and [4][4].
	/// </summary>
	private IEnumerator Start2(){
		// Instantiated prefabs carry the "(Clone)" suffix, which is how the backdrop and dialog
		// are found again.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// Turns the Animator off before the shrink tween, so an animated scale on the dialog
		// cannot override the tween.
		helpDialog.GetComponent<Animator>().enabled = false;
		// Shrinks toward 0.05 by 0.15 over 0.25 s. The dialog is destroyed after 0.1 s, so only
		// part of the shrink is seen.
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));

		yield return new WaitForSeconds(0.1f);
		// Destroying children while iterating works because Destroy is deferred to the end of the
		// frame.
		foreach(Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}

		// Nothing in this class sets canInput to true between these calls, so the loop resumes
		// only once other code re-enables input.
		InputController.instance.DisableInput();
		while(InputController.canInput == false) yield return null;
		InputController.instance.DisableInput();

		// A zero-second wait still suspends the coroutine until a later frame before input is
		// enabled.
		yield return new WaitForSeconds(0.0f);
		InputController.instance.EnableInput();


		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// [2][3] and [4][3] are lifted again without their candies, and [3][4], [3][5] and [4][4]
		// are lifted with theirs.
		block1 = GamePlay.instance._BlockList[2][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		block2 = GamePlay.instance._BlockList[4][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// [2][4] is passed to BlackBgHelp but is not lifted here; finish2Start3 still resets it
		// and its candy to z 0.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
	
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removes colliders from [3][3], which finish1Start2 had just restored, and from [2][5],
		// [4][5], [2][4] and [4][4]. finish2Start3 restores these same five.
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x-100,320,-7.6f);
		helpDialog1.transform.localScale = Vector3.one;
		// Unlike Start, this stage leaves the text box at the prefab's size.
		Text helpText1 = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText1.gameObject.AddComponent<LocaleText_uGUI>();
		helpText1.setTextWithID("txtPopsicleHelp2");


		// Same four values as in Start, so both stages place the dialog and tag alike.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100,342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320,-50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);
		
		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90);
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}
	/// <summary>
	/// Undoes stage two. Cells go back to z 0, with candies for [2][4], [3][4], [3][5] and [4][4],
	/// the five stripped colliders are re-added, and the dialog is closed. This method does not
	/// start Start3.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		// Removes the stage-two backdrop if it is still there.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));

		// Every child of helpRoot, the dialog included, is destroyed at the end of this frame, so
		// the 0.25 s shrink started above is cut off at once.
		foreach (Transform childMonster in helpRoot.transform)
		{
			Destroy(childMonster.gameObject);
		}	
	}
	/// <summary>
	/// Waits until input is allowed, blocks it for 0.1 s, then builds the final card: an opaque
	/// backdrop, a HelpBox2 dialog with title and popsicle image, and an OK button added half a
	/// second later.
	/// </summary>
	public IEnumerator Start3(){
		while(InputController.canInput == false) yield return null;
		InputController.instance.DisableInput();

		yield return new WaitForSeconds(0.1f);
		InputController.instance.EnableInput();

		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		// Switches on the backdrop's BlackBg sprite explicitly before its alpha is set below.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;

		// Relies on the backdrop prefab's child order: child 0 carries a SpriteRenderer and child
		// 1 an Image.
		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();

		// Alpha is set to 0 and then to 1 in the same frame, so only the second value is ever
		// drawn and both end fully opaque.
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0);
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,0);
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,1);
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,1);


		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		// Renamed so that GenerateOkBtn and callMe find this dialog by the same name as the
		// HelpBox1 dialogs.
		helpDialog1.name = "HelpBox1(Clone)";
		// Centre anchors and pivot make the anchoredPosition set below measured from the parent's
		// centre.
		helpDialog1.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,0.5f);
		helpDialog1.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,0.5f);
		helpDialog1.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
		// Layer 5 is Unity's built-in UI layer.
		helpDialog1.SetLayerRecursively(5);
		helpDialog1.transform.SetParent(helpRoot.transform);

		helpDialog1.transform.Find("tag").gameObject.SetActive(false);

		// Overwritten by the anchoredPosition set below when the orientation is Portrait or
		// LandscapeLeft.
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x-100,320,-7.6f);
		Text helpText1 = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText1.gameObject.AddComponent<LocaleText_uGUI>();
		helpText1.setTextWithID("txtPopsicleHelp3");
		// Text colour is RGB 131, 47, 21 on the 0 to 255 scale, converted to Unity's 0 to 1 range.
		helpText1.color = new Color(131f/255f,47f/255f,21f/255f,1);
		helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(580,600);
		helpText1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-105);

		helpDialog1.transform.Find("popsicle").gameObject.SetActive(true);
		helpText1.GetComponent<RectTransform>().sizeDelta = new Vector2(535,300);

		GameObject title_go = helpDialog1.transform.Find("title").gameObject;
		title_go.SetActive(true);
		title_go.GetComponent<RectTransform>().anchoredPosition = new Vector3(-258f,275.0f,0);
		Text title_text = title_go.transform.Find("title_text").GetComponent<Text>();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		title_text.setTextWithID("txtPopsicleName");

		// An empty list is passed, so no board cells are highlighted for the final card.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		BlackBgHelp.instance.PortraitPosition = new Vector2(0,-105);
		BlackBgHelp.instance.LandScapePosition = new Vector2(160,0);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60,36);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(70,-36);
		
		// The tag is already hidden, so the two tag positions stored above do not move anything
		// visible here.
		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		// In LandscapeLeft the dialog goes to (160,0), in Portrait to (0,-105), and in any other
		// orientation it keeps the position set above.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Invoke uses scaled time and finds GenerateOkBtn by name.
		Invoke("GenerateOkBtn",0.5f);
	}
	/// <summary>
	/// Reached 0.6 s after a tap on the OK button in OnTouchUpEvent.
	/// </summary>
	public void finishHelp(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");

	}
	/// <summary>
	/// Closes the dialog like Start2 does, then destroys helpRoot and this component. Destroying
	/// the component triggers OnDisable, which resets the help stage and unsubscribes the gesture
	/// handlers.
	/// </summary>
	private IEnumerator callMe(){

		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));

		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		Destroy(helpRoot);
		// This is the current component, so no code in it runs after this frame.
		Destroy(transform.GetComponent<HelpPopsticles>());
	}
	/// <summary>
	/// Needs the dialog named "HelpBox1(Clone)" to exist under helpRoot when the Invoke fires,
	/// because the button is parented to it.
	/// </summary>
	private void GenerateOkBtn(){
		GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		// Local position (0,-210,-210) puts the button below the dialog's centre, and the 1.5
		// scale enlarges it.
		okBtn.transform.localPosition = new Vector3(0,-210f,-210f);
		okBtn.transform.localScale = new Vector3(1.5f,1.5f,1);
		
		GameObject okBtnTxt = okBtn.transform.Find("btnTxt").gameObject;	
		Text okTxt = okBtnTxt.GetComponent<Text>();
		okTxt.gameObject.AddComponent<LocaleText_uGUI>();
		okTxt.setTextWithID("ok");

	}
	/// <summary>
	/// After 1.2 s the button is set to scale 1.1 and then tweened toward 1 with ping-pong looping,
	/// so it keeps pulsing between 1.1 and 1 every second even while time is paused.
	/// </summary>
	private IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f,"y",1f,"time",1f,"ignoretimescale",true,"looptype",iTween.LoopType.pingPong));

	}	
	/// <summary>
	/// Returns the button to scale 1 over 0.4 s, ignoring the time scale.
	/// </summary>
	private void EnableOkBtn(GameObject okBtn){
		iTween.ScaleTo(okBtn,iTween.Hash("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}
	/// <summary>
	/// Touch release and mouse-button release both go to the same handler, and OnDisable removes
	/// both subscriptions.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE+=OnTouchUpEvent;
		IT_Gesture.onMouse1UpE+=OnTouchUpEvent;
	}
	void OnDisable()
	{
		// Resets GamePlay's popsicle help stage whenever this component is disabled or destroyed.
		GamePlay.instance.helpPopsticleStage = 0;
		IT_Gesture.onTouchUpE-=OnTouchUpEvent;
		IT_Gesture.onMouse1UpE-=OnTouchUpEvent;
	}		
	void OnTouchUpEvent(Vector2 pos)
	{
		// Raycasts from the ray's origin along its direction, up to distance 10, against physics
		// layer 8 only (mask 1 << 8 = 256).
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);
		if (hit.collider != null) {
			// Only a hit on the instantiated OK button counts; hits on anything else on layer 8
			// are ignored.
			if(hit.transform.name.Equals("btnPurple(Clone)"))
			{
				// Input is blocked for 3 s, the tap feedback runs, and input is enabled again in
				// the same call. finishHelp starts 0.6 s later, so the button stays up until then.
				if(InputController.canInput){
					InputController.instance.DisableInputForDelay(3f);
					GameUIController.instance.OnButtonTap(hit.transform,GameUIController.ButtonTypes.green_button_type_2, true);
					InputController.instance.EnableInput();
					Invoke("finishHelp",0.6f);
				}
				
			}
		}
	}
}
