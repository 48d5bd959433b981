/*
 * Runs a two-step scripted tutorial on the board. Each step lifts a small group of cells forward
 * in z and spawns a mask behind each one. It darkens the rest through BlackBgHelp, strips the
 * BoxCollider2D from nearby cells so only two highlighted cells among them keep one, and shows a
 * localized help box beside a character. Start builds step one; outside code then calls
 * finish1Start2, which undoes it and starts the Start2 coroutine that builds step two. finish2End
 * undoes step two and, through finishHelp and callMe, destroys helpRoot and then this component,
 * so the finish methods must be called in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;


public class HelpOpenClose : MonoBehaviour {
	/// <summary>
	/// Scratch reference rewritten for each cell being edited; after any method it only points at
	/// the last cell touched.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Holds only the most recently spawned mask; earlier masks are reached later solely as
	/// children of helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of everything a step spawns (background, masks, help box); clearing a step means
	/// destroying its children.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// First two highlighted cells of the current step; their positions place the first two masks.
	/// </summary>
	Transform block1;
	Transform block2;
	Camera boardCam;

	// Use this for initialization
	void Start () {
		boardCam = GameProcess.instance.boardCam;
		// Sets the shared GamePlay.instance from this GameObject, so the component must sit beside
		// GamePlay; every _BlockList lookup below reads through it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject ("HelpOpenClose");
		helpRoot.AddComponent<RectTransform>();
		// The parent is found by the child name "GamePlay" under UICanvas, so renaming that child
		// breaks the lookup.
		helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -440);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject bBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		bBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces its z to 0 relative to helpRoot.
		bBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(bBg.GetComponent<RectTransform>().anchoredPosition.x,bBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Step one highlights five cells forming a plus around [3][3]: [2][3], [3][3], [3][2],
		// [3][4] and [4][3]. Each block goes to local z -2 and its candy to -2.5, keeping the
		// candy 0.5 lower in z than its block. A mask is placed at the block's local x,y with z
		// -5.5, applied in helpRoot's space.
		block1 = GamePlay.instance._BlockList[2][3]._Block; 
		block1.localPosition = new Vector3 (block1.localPosition.x,block1.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[3][3]._Block; 
		block2.localPosition = new Vector3 (block2.localPosition.x,block2.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [ 3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][2]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][4]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Same five cells as above; finish1Start2 resets exactly this set, so change both lists
		// together.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Colliders go from [3][2], [3][4], [4][3] and from [1][3], [2][2], [2][4] around [2][3].
		// Among the cells near the plus, only [2][3] and [3][3] keep a BoxCollider2D.
		// finish1Start2 re-adds colliders to exactly these six cells.
		block = GamePlay.instance._BlockList[3][2]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][4]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][3]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][3]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][2]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][4]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpText1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpText1.transform.SetParent(helpRoot.transform);
		// Starts from GirlCharacter's world position, then shifts local x by -100 and overwrites y
		// and z with 320 and -7.6. In LandscapeLeft or Portrait, x and y are replaced again below
		// by anchoredPosition, but z stays -7.6 because anchoredPosition sets only x and y.
		helpText1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpText1.transform.localPosition = new Vector3(helpText1.transform.localPosition.x - 100,320,-7.6f);

		helpText1.transform.localScale = Vector3.one;
		GameObject helpTxt1 = helpText1.transform.Find("HelpText").gameObject;
		// The text area is fixed at 320 by 200 in step one only; step two keeps the prefab's size.
		helpTxt1.transform.GetComponent<RectTransform>().sizeDelta=new Vector2(320,200);

		UnityEngine.UI.Text helpText = helpTxt1.GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();


		// The text is chosen by a key passed to setTextWithID, not set as literal text.
		helpText.setTextWithID("txtSqueezesHelp1");
		// These positions live on the BlackBgHelp singleton and are overwritten by step two.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-80,200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-300,40);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,50);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);

		RectTransform TagRect = helpText1.transform.Find("tag").GetComponent<RectTransform>();
		// The tag is hidden, yet the landscape branch below still re-anchors and rotates it.
		TagRect.gameObject.SetActive(false);

		if(OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeLeft){
			helpText1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			// Anchoring at (0.5, 0) measures LandScapeTagPosition from the bottom centre of the
			// box, e.g. (-60, 247) is 60 left of centre and 247 up.
			TagRect.anchorMin = new Vector2(.5f, 0);
			TagRect.anchorMax = new Vector2(.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}else if(OrientationDetector.instance.currentOrientation==ScreenOrientation.Portrait){
			helpText1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
		}
		// Input is enabled only after the whole step has been built.
		LannoLin.Controllers.InputController.instance.EnableInput();
	}

	/// <summary>
	/// Requires Start to have run, since it reads helpRoot. z is set to 0 rather than to the value
	/// the cell had before Start, so a cell that started at another z ends at 0.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[2][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[3][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[3][2]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[3][4]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [3] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	


		block = GamePlay.instance._BlockList[4][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		// Re-adds a 0.75 by 0.75 BoxCollider2D to the six cells stripped in Start; the size is
		// fixed here, not copied from the destroyed collider.
		block = GamePlay.instance._BlockList[3][2]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[3][4]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[4][3]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[1][3]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[2][2]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[2][4]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);

		// Object.Destroy takes effect at the end of the frame, so the loop below still enumerates
		// every child, including the background just destroyed.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);}
		foreach (Transform childle in helpRoot.transform) {
			UnityEngine.Object.Destroy (childle.gameObject);
		}
		// Step two runs as a coroutine so it can wait between frames.
		StartCoroutine (Start2 ());
	}

	IEnumerator Start2(){
		// After 0.1 s the earlier destroys have taken effect; this sweep clears anything still
		// parented to helpRoot.
		yield return new WaitForSeconds(0.1f);
		foreach (Transform childle in helpRoot.transform) {
			Destroy (childle.gameObject);
		}
		// Input is disabled, then the static canInput is polled once per frame until other code
		// sets it true. If that never happens, step two is never built. Input is then disabled
		// again, the coroutine yields to a later frame (WaitForSeconds(0) still suspends), and
		// input is enabled.
		LannoLin.Controllers.InputController.instance.DisableInput();	
		while (!LannoLin.Controllers.InputController.canInput) {
			yield return null;
		}
		LannoLin.Controllers.InputController.instance.DisableInput();
		yield return new WaitForSeconds(0);
		LannoLin.Controllers.InputController.instance.EnableInput();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		// Step two highlights four cells: [4][2], [4][3], [3][3] and [5][3], with the same z lift
		// and masks as step one.
		block1 = GamePlay.instance._BlockList[4][2]._Block; 
		block1.localPosition = new Vector3 (block1.localPosition.x,block1.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [4] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[4][3]._Block; 
		block2.localPosition = new Vector3 (block2.localPosition.x,block2.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[5][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,-2); 
		candy = GamePlay.instance._BlockList [5] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, -2.5f);	
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Same four cells as above; finish2End resets exactly this set.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Colliders go from [3][3], [5][3], [4][1], [3][2], [5][2] and [4][4], leaving [4][2] and
		// [4][3] as the only cells near the group with a BoxCollider2D. finish2End re-adds these
		// six.
		block = GamePlay.instance._BlockList[3][3]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][1]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][2]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][2]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][4]._Block; 
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpText1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		// The Animator is off while the box is reparented, moved to MoleCharacter's world position
		// and rescaled, then turned back on.
		helpText1.GetComponent<Animator>().enabled = false;
		helpText1.transform.SetParent(helpRoot.transform);
		helpText1.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpText1.transform.localScale = Vector3.one;
		helpText1.GetComponent<Animator>().enabled = true;


		// Unlike step one, HelpText keeps the prefab's size and the box gets no explicit z.
		UnityEngine.UI.Text helpText = helpText1.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtLittleYetiHelp1");
		// The tag positions are stored but never applied in this step; the tag stays hidden and
		// only the box is placed per orientation. In other orientations it stays at the mole's
		// position.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60,100);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-200,40);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60,36);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247,60);
		RectTransform TagRect = helpText1.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		if(OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeLeft){
			helpText1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.instance.currentOrientation==ScreenOrientation.Portrait){
			helpText1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}
	/// <summary>
	/// Requires step two to have been built. It resets the four cells to z 0, re-adds the six
	/// colliders and clears helpRoot's children.
	/// </summary>
	public void finish2End(){

		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[4][2]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [4] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[4][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[3][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [3] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	

		block = GamePlay.instance._BlockList[5][3]._Block; 
		block.localPosition = new Vector3 (block.localPosition.x,block.localPosition.y,0); 
		candy = GamePlay.instance._BlockList [5] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x,candy.localPosition.y, 0);	



		block = GamePlay.instance._BlockList[3][3]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[5][3]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[4][1]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[3][2]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[5][2]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		block = GamePlay.instance._BlockList[4][4]._Block; 
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f);
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);}
		foreach (Transform childle in helpRoot.transform) {
			Destroy (childle.gameObject);
		}
		// Invoke finds finishHelp by its name string, so renaming that method silently stops the
		// teardown.
		Invoke ("finishHelp", 0.1f);
	}

	/// <summary>
	/// Disables the background blocking again, then starts callMe by its name string.
	/// </summary>
	public void finishHelp(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");
	}
	IEnumerator callMe(){
		// The background is destroyed first. After 0.1 s the remaining children are cleared,
		// helpRoot itself is destroyed, and finally this component is removed. Removing the
		// component last lets the coroutine finish first. No method here may be called afterwards,
		// because helpRoot is gone.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);}
		yield return new WaitForSeconds(0.1f);
		foreach (Transform childle in helpRoot.transform) {
			Destroy (childle.gameObject);
		}
		Destroy(helpRoot);
		Destroy (transform.GetComponent<HelpOpenClose> ());
	}
}
