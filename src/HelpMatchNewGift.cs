/*
 * Runs a scripted, three-stage tutorial on the game board. Each stage highlights fixed cells,
 * shows a localized help box, and blocks taps on nearby cells by removing their colliders. Start
 * builds the first stage under a helpRoot UI object. finish1Start2 undoes it and launches the
 * Start2 coroutine, finish3Start4 undoes that and launches Start3, and finish2Start3 undoes the
 * last stage and calls finishThisHelp, whose callMe coroutine destroys helpRoot and this
 * component. Each finish method resets the z values and colliders of the stage before it, so it
 * must run after that stage, while a tap-up on an object named btnPurple(Clone) ends the tutorial
 * early.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin.Controllers;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;

public class HelpMatchNewGift : MonoBehaviour {


	/// <summary>
	/// Scratch reference, overwritten many times per stage, to whichever cell's block transform is
	/// being edited.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy being edited; Start3 relies on its last value, the candy of
	/// [3][3], as the hand's new parent.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recent mask; earlier masks are reached only as children of helpRoot.
	/// </summary>
	GameObject maskBg;
	GameObject helpRoot;
	/// <summary>
	/// Set in Start3, then destroyed and nulled in finish2Start3.
	/// </summary>
	GameObject hand;
	Transform block1,block2;
	
	/// <summary>
	/// Camera used by OnTouchUpEvent to turn tap positions into rays.
	/// </summary>
	Camera boardCam;


	void Start () {


		// OnEnable subscribes to touch events before Start runs, so a tap delivered in between
		// would find this still unset.
		boardCam = GameProcess.instance.boardCam;

		// Points the shared GamePlay singleton at the GamePlay on this same GameObject; every
		// _BlockList lookup below goes through it, so this component must sit beside GamePlay.
		GamePlay.instance = transform.GetComponent<GamePlay> ();

		
		// Every overlay object is parented here, so a stage teardown can clear them by looping
		// over its children and callMe can destroy the whole set at once.
		helpRoot = new GameObject ("HelpMatchNewGift");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();


		GameObject blackBgGo = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBgGo.transform.SetParent (helpRoot.transform);
		// Keeps the backdrop's anchored x and y but forces its z to 0, whatever z the prefab
		// carried.
		blackBgGo.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBgGo.GetComponent<RectTransform> ().anchoredPosition.x, blackBgGo.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		// Snaps the dialog to the girl character's world position, then reuses the resulting local
		// x shifted left by 100 with y fixed at 320 and z at -7.6; the orientation branch below
		// may overwrite x and y again.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		LocalizationExtention.setTextWithID (helpText, "txt_help_partypack_1");
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
				
		// Dialog and tag positions are written to the BlackBgHelp singleton and read back from it
		// in the branch below.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-380f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (0f, 247f);

		// Only LandscapeLeft and Portrait are handled; for any other orientation the dialog keeps
		// the position derived from the girl character. In landscape the tag is re-anchored to
		// bottom centre, moved, and rotated 90 degrees.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90);
		} else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait ) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		//-------
		
		block1 = GamePlay.instance._BlockList[2][4]._Block;
		// For each highlighted cell the block goes to z -2 and its candy to z -2.5, keeping the
		// candy ahead of the block, and a BgBoxMask copy is placed under helpRoot at the block's
		// local x and y with z -5.5; this first one is cell [2][4].
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);
		//-------
		

		block2 = GamePlay.instance._BlockList[3][4]._Block;
		// Same treatment for cell [3][4].
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		//------
		block = GamePlay.instance._BlockList[3][3]._Block;
		// Same treatment for cell [3][3].
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		//----
		block = GamePlay.instance._BlockList[3][2]._Block;
		// Same treatment for cell [3][2].
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		// The four highlighted cells are passed to BlackBgBlock; finish1Start2 ends this with
		// BlackBgBlockDisable.
		List<BlockManager> blockViewlist  = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [2]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		//--------

		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		// The candy of [2][3] is raised like the highlighted candies, but its cell gets no mask
		// and is not in the view list.
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		block = GamePlay.instance._BlockList [3] [3]._Block;
		// Without a BoxCollider2D these blocks can no longer be hit by 2D raycasts. Among the
		// highlighted cells only [2][4] and [3][4] keep colliders, and finish1Start2 restores
		// these same seven blocks.
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [4] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		// Input is enabled only after the overlay and collider changes are in place.
		InputController.instance.EnableInput ();

	}


	/// <summary>
	/// Undoes Start: ends the highlight, returns the four cells and candy [2][3] to z 0, and gives
	/// the seven blocks new colliders before launching Start2. This relies on Start having removed
	/// those colliders; if one were still present, AddComponent would add a second BoxCollider2D.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);


		block = GamePlay.instance._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		// The size is applied through GetComponent, which returns the first BoxCollider2D on the
		// block, giving it 0.75 by 0.75 units.
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [3] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [3] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [2] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by name; this and the matching Start3 call are the only ways the later stages
		// begin.
		StartCoroutine("Start2");
	}
	/// <summary>
	/// Second stage: tears down the first overlay, waits for input to come back plus one second,
	/// then highlights [2][4], [3][4], [3][5] and [3][6] and blocks taps on the cells around them.
	/// </summary>
	IEnumerator Start2(){
		// The backdrop lookup is checked for null, but the HelpBox lookup below is not, so a
		// HelpBox1(Clone) must still exist under helpRoot.
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		GameObject HelpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is switched off so it no longer drives the box while iTween shrinks it
		// toward 0.05 by 0.15 over 0.25 s.
		HelpBox.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(HelpBox, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		// Only 0.1 s of that shrink plays before the children go; Destroy is deferred to the end
		// of the frame, so the loop over helpRoot's children is not disturbed by removing them.
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// After input is disabled, the loop yields one frame at a time until
		// InputController.canInput turns true, which only code outside this class does; if it
		// never does, this stage never appears.
		InputController.instance.DisableInput ();


		while (!InputController.canInput) {
			yield return null;
		}

		// Once input returns it is disabled again for a one-second pause and then re-enabled
		// before the new overlay is built.
		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (1);
		InputController.instance.EnableInput ();


		// Same backdrop and dialog build as in Start, with the same text id.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		LocalizationExtention.setTextWithID (helpText, "txt_help_partypack_1");

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();


		BlackBgHelp.instance.PortraitPosition = new Vector2 (-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-380f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (0f, 247f);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90);
		} else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait ) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		//-------
		
		block1 = GamePlay.instance._BlockList[2][4]._Block;
		// Raises and masks cells [2][4], [3][4], [3][5] and [3][6] with the same z values as
		// Start.
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);
		//-------
		
		block2 = GamePlay.instance._BlockList[3][4]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);
		
		//------
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		
		
		//----
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		
		
		List<BlockManager> blockViewlist  = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [6]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		
		//--------
		
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		// Candy [3][3] is raised without a mask or a place in the view list.
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		block = GamePlay.instance._BlockList [3] [5]._Block;
		// Removes colliders from [3][5], [3][6], [1][4], [2][5], [4][4] and [3][3]. Because
		// Destroy is deferred, the second lookup on [3][5] still finds the same collider. Among
		// the highlighted cells [2][4] and [3][4] stay tappable.
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [6]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [4] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
	}
	/// <summary>
	/// Undoes Start2: ends the highlight, returns its four cells and candy [3][3] to z 0, and
	/// re-adds the colliders Start2 removed before launching Start3.
	/// </summary>
	public void finish3Start4(){
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		
		block = GamePlay.instance._BlockList [3] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [3] [6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [1] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [3] [5]._Block;
		// The [3][5] block already received a collider earlier in this call, so the null check
		// prevents a second one and only the size is set again.
		if (block.gameObject.GetComponent<BoxCollider2D>() == null)
			block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by name; Start3 builds the third stage.
		StartCoroutine("Start3");
	}
	/// <summary>
	/// Third stage: same teardown and wait as Start2, then text txt_help_partypack_2. It highlights
	/// [5][3] and [3][3], removes colliders from the four cells directly beside [3][3], and after
	/// one more second attaches the hand and re-enables input.
	/// </summary>
	IEnumerator Start3(){
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		
		GameObject HelpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		HelpBox.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(HelpBox, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		InputController.instance.DisableInput ();

		while (!InputController.canInput) {
			yield return null;
		}
		
		// Unlike Start2, input stays off after this pause and is enabled only at the end, once the
		// hand is placed.
		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (1);
		
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		
		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		LocalizationExtention.setTextWithID (helpText, "txt_help_partypack_2");
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-380f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (0f, 247f);
		
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90);
		} else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait ) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		//-------this is 5 3
		

		candy = GamePlay.instance._BlockList [5] [3]._Candy.transform;
		// Candy [5][3] is raised but gets no mask; block [3][3] and its candy are raised and
		// masked, leaving the candy field on [3][3]'s candy, which the hand is attached to below.
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		
		
		List<BlockManager> blockViewlist  = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		
		//--------
		
	
		block = GamePlay.instance._BlockList [3] [2]._Block;
		// Only [3][2], [3][4], [2][3] and [4][3], the neighbours of [3][3], lose their colliders
		// here.
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [4] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		//--------
		
		hand = helpDialog.transform.Find ("handParent").gameObject;

		// Unity's == reports destroyed objects as null, so the check skips a hand destroyed during
		// this one-second wait. Once the hand is reparented to the candy and centred on it,
		// clearing helpRoot's children no longer removes it.
		yield return new WaitForSeconds (1);
		if (hand != null) {
			hand.SetActive(true);
			hand.transform.SetParent (candy.transform);
			hand.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, 0);
		}

		InputController.instance.EnableInput ();
	}

	/// <summary>
	/// Undoes Start3 and ends the tutorial through finishThisHelp. The hand is destroyed explicitly
	/// because it now lives under the candy, outside helpRoot, and nulling it keeps later checks
	/// from touching it.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable ();
		if (hand != null) {
			Destroy (hand.gameObject);
			hand = null;
		}
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [5] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		
		

		// Restores 0.75-unit colliders on the four neighbours of [3][3] that Start3 removed.
		block = GamePlay.instance._BlockList [3] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [3] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [2] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		

		block = GamePlay.instance._BlockList [4] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		finishThisHelp ();
	}

	/// <summary>
	/// Grows the button to full size over 0.4 s; ignoretimescale keeps the tween running while
	/// Time.timeScale is 0.
	/// </summary>
	void EnableOkBtn(GameObject okBtn){
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, which Unity also calls when the component
	/// is destroyed, so callMe's final Destroy unhooks them.
	/// </summary>
	void OnEnable(){
		
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	void OnDisable(){
		
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// Layer mask 256 is bit 8, so only colliders on layer 8 within distance 10 of the ray
		// origin can be hit.
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10,256);
		if (hit.collider!=null) {
			
			// Matches on the instance name, so only a clone of a prefab named btnPurple qualifies.
			if(hit.transform.name.Equals("btnPurple(Clone)")){
				if(InputController.canInput){
					// Input is blocked for 0.5 s, the same delay as the Invoke below, and
					// GamePlay's stage counter is reset to 0 before the teardown starts.
					InputController.instance.DisableInputForDelay(0.5f);
					
					GamePlay.instance.helpMatchNewGiftStage = 0;
					Invoke("finishThisHelp",0.5f);
					
				}
				
			}
			
		}
		

	}

	/// <summary>
	/// Ends the highlight and starts callMe by name. callMe needs a HelpBox1(Clone) under helpRoot;
	/// if an earlier teardown already cleared it, Find returns null and reading .gameObject throws.
	/// </summary>
	public void finishThisHelp(){
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("callMe");
	}
	/// <summary>
	/// Final teardown: the same shrink-and-clear as the stage coroutines, then helpRoot and this
	/// component are destroyed.
	/// </summary>
	IEnumerator callMe() {
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		
		GameObject HelpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		HelpBox.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(HelpBox, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// Destroying this component also stops its coroutines and, through OnDisable, its touch
		// handlers.
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchNewGift>());
	}

}
