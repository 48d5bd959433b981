/*
 * Runs a two-step tutorial overlay on the game board. In each step four chosen cells and their
 * candies are moved forward in z, a mask is placed over each cell, the cells are passed to
 * BlackBgHelp, and colliders are removed from the cells around the two touchable ones. A localized
 * help box is also shown and positioned for the screen orientation. Start builds step one;
 * finish1Start2 undoes it and starts Start2, which builds step two; finish2Start3 undoes step two,
 * and callMe destroys the overlay root and this component. The fields block and candy are reused
 * as scratch references by every method. A touch handler on layer 8 sets helpSurprisePowerStage to
 * 4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Every method reads singletons (GamePlay, BlackBgHelp, InputController, OrientationDetector,
/// GameUIController, GamePlayUI, GameProcess), so all of them must exist before Start runs.
/// </summary>
public class HelpSurprisePower : MonoBehaviour {

	/// <summary>
	/// Scratch reference to whichever cell transform is being changed; it is overwritten many times
	/// in each method.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell being changed.
	/// </summary>
	Transform candy;

	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached as children of
	/// helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of everything this overlay creates, so destroying its children or the root removes
	/// the whole overlay at once.
	/// </summary>
	GameObject helpRoot;

	/// <summary>
	/// First and second highlighted cells of the current step; their local positions are copied to
	/// place the masks.
	/// </summary>
	Transform block1;
	Transform block2;

	/// <summary>
	/// Camera used to turn touch positions into board rays; it is assigned only in Start.
	/// </summary>
	Camera boardCam;

	void Start(){


		// Cached here because OnTouchUpEvent needs it on every touch.
		boardCam = GameProcess.instance.boardCam;

		// Overwrites the shared GamePlay.instance with the GamePlay on this same GameObject, so
		// this component must sit beside GamePlay or every _BlockList access below fails.
		GamePlay.instance = transform.GetComponent<GamePlay>();

		// A RectTransform is added so the root can be laid out under the UI canvas like the
		// prefabs placed in it.
		helpRoot = new GameObject("HelpSurprisePower");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-440);
		helpRoot.transform.localScale = Vector3.one;


		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// SetParent keeps the world position by default, which can leave an odd local z; this
		// keeps the anchored x/y and sets z to 0 in the root's plane.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
	

		// Each highlighted cell is moved to z -2 and its candy to z -2.5, keeping the candy in
		// front of its cell; finish1Start2 puts both back to z 0.
		block1 = GamePlay.instance._BlockList[2][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);

		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		// The cell's local x/y are reused in helpRoot's space, so the mask lines up only if the
		// board and helpRoot share the same local frame.
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);


		block2 = GamePlay.instance._BlockList[3][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);

		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
		// The same four cells that were raised are handed to BlackBgHelp for its background.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);




		// Removes the colliders from [3][5], [3][6], and the cells one index away from [2][4] or
		// [3][4] (for example [1][4] and [2][3]). Of that group, only [2][4] and [3][4] keep
		// colliders and can still be hit by touch. finish1Start2 adds the same seven back.
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());



		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// Only the x of the character's position survives, because the next line resets y and z
		// and shifts x by 100.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x -100, 320f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		GameObject helpTextObj = helpDialog.transform.Find("HelpText").gameObject;
		helpTextObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320f,200f);
		Text helpText = helpTextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_cookieman_1");


		// The four positions are also stored on BlackBgHelp.instance, and the branch below reads
		// the dialog and tag positions back from there.
		BlackBgHelp.instance.PortraitPosition   = new Vector2(-100f,342);
		BlackBgHelp.instance.LandScapePosition  = new Vector2(-320,-50);
		
		BlackBgHelp.instance.PortraitTagPosition  = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);


		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		
		
		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the character-based position set above and the tag keeps its prefab layout.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition        = BlackBgHelp.instance.LandScapePosition ;
			// In landscape the tag is anchored to the bottom centre of the box and turned 90
			// degrees about z.
			TagRect.anchorMin            							  = new Vector2(0.5f,0);  	
			TagRect.anchorMax            							  = new Vector2(0.5f,0);
			TagRect.anchoredPosition     							  = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation        							  = Quaternion.Euler(0, 0, 90f);


		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){

			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition =  BlackBgHelp.instance.PortraitPosition;
	
		}


		// Input is turned on only after the whole step is built.
		InputController.instance.EnableInput();

	}

	/// <summary>
	/// Ends step one. It removes the BlackBgHelp background, returns the four step-one cells and
	/// candies to z 0, restores colliders, then builds step two in a coroutine.
	/// </summary>
	public void finish1Start2(){
		
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
		
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);





		block = GamePlay.instance._BlockList[3][5]._Block;
		// Each collider added back gets a 0.75 by 0.75 box.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		StartCoroutine("Start2");

		
	}

	/// <summary>
	/// Closes the step-one dialog, waits until InputController reports input is allowed, then
	/// builds step two around [3][4], [4][4], [4][3] and [4][2].
	/// </summary>
	IEnumerator Start2(){
		
		// Instantiated prefabs carry the "(Clone)" suffix, which is why the lookups use these
		// names.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog   = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so it does not override the scale that iTween animates.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));


		// Children are destroyed 0.1 s in, before the 0.25 s shrink would finish.
		yield return new WaitForSeconds(0.1f);

		// Destroy is deferred to the end of the frame, so iterating the children while destroying
		// them does not disturb the loop; this also removes the step-one masks.
		foreach(Transform tr in helpRoot.transform){
			
			Destroy(tr.gameObject);
		}
		
		InputController.instance.DisableInput();

		// Polls once a frame and goes on only after canInput reads true.
		while(!InputController.canInput){
			yield return null;
		}
		InputController.instance.DisableInput();

		// A zero-second wait still yields one frame before input is re-enabled.
		yield return new WaitForSeconds(0f);
		InputController.instance.EnableInput();


		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		
		block1 = GamePlay.instance._BlockList[3][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		
		block2 = GamePlay.instance._BlockList[4][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		
		
		
		// Same pattern as step one. Colliders are removed from [4][3] and [4][2] and from the
		// cells one index away from [3][4] or [4][4], so only [3][4] and [4][4] stay touchable.
		// finish2Start3 restores the same seven.
		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		
		
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position   = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x -100, 320f, -7.6f);
		helpDialog1.transform.localScale = Vector3.one;


		// Unlike step one, the text box size is left as the prefab sets it.
		Text helpText1 = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText1.gameObject.AddComponent<LocaleText_uGUI>();
		helpText1.setTextWithID("txt_help_cookieman_2");

		BlackBgHelp.instance.PortraitPosition   = new Vector2(-100f,342);
		BlackBgHelp.instance.LandScapePosition  = new Vector2(-320,-50);
		
		BlackBgHelp.instance.PortraitTagPosition  = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);


		RectTransform TagRect1 = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		
		
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition        = BlackBgHelp.instance.LandScapePosition ;
			TagRect1.anchorMin            							  = new Vector2(0.5f,0);  	
			TagRect1.anchorMax            							  = new Vector2(0.5f,0);
			TagRect1.anchoredPosition     							  = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect1.localRotation        							  = Quaternion.Euler(0, 0, 90f);
			


		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition =  BlackBgHelp.instance.PortraitPosition;
	
		}
		
	}



	/// <summary>
	/// Ends step two. It removes the BlackBgHelp background, returns the four step-two cells and
	/// candies to z 0, and restores the seven colliders with 0.75 boxes.
	/// </summary>
	public void finish2Start3(){
		
		
		
		
		BlackBgHelp.instance.BlackBgBlockDisable();
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		
		
		
		
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);




		StartCoroutine("finishHelp");
	}

	/// <summary>
	/// Starts callMe by name to take the overlay down.
	/// </summary>
	public void finishHelp(){
		StartCoroutine("callMe");
	}


	/// <summary>
	/// Shrinks and removes the dialog as Start2 does, then destroys the root and this component.
	/// Destroying the component also runs OnDisable, which resets the stage and unsubscribes the
	/// touch handlers.
	/// </summary>
	IEnumerator callMe(){
		
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// Relies on Start2 having created a HelpBox1 under helpRoot.
		GameObject helpDialog   = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		
		
		yield return new WaitForSeconds(0.1f);
		
		foreach(Transform tr in helpRoot.transform){

			Destroy(tr.gameObject);
		}





		
		Destroy(helpRoot);
		Destroy(this.transform.GetComponent<HelpSurprisePower>());
	}

	/// <summary>
	/// After 1.2 s, sets the button to 1.1 scale in x and y and tweens it to 1 and back every
	/// second without end. Because it ignores time scale, the tween keeps running while the game is
	/// paused.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		
		yield return new WaitForSeconds(1.2f);
		
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f,"y",1f,"time",1f,"ignoretimescale",true,"looptype",iTween.LoopType.pingPong));
		
	}
	
	/// <summary>
	/// Tweens the button to unit scale over 0.4 s, ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn){
		
		iTween.ScaleTo(okBtn,iTween.Hash("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}









	

	/// <summary>
	/// Touch-up and mouse-button-up both go to the same handler; OnDisable removes both, so the
	/// subscriptions stay balanced.
	/// </summary>
	void OnEnable() 
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable() 
	{
		
		// Runs on disable and on destroy, so the stage is reset to 0 whenever this helper stops.
		GamePlay.instance.helpSurprisePowerStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		
	}


	void OnTouchUpEvent(Vector2 pos) {
		Ray ray = boardCam.ScreenPointToRay(pos);

		// The mask 1 << 8 limits the 2D ray to layer 8, up to 10 units from the ray origin.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);
		
		
		if (hit.collider != null) {
			
			// Reacts only to an object named btnPurple(Clone), and only while input is allowed.
			if(hit.transform.name.Equals("btnPurple(Clone)") && LannoLin.Controllers.InputController.canInput){

				// Blocking input for 0.5 s matches the 0.5 s delay of the Invoke below, so
				// repeated taps cannot schedule it twice.
				LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
				GamePlay.instance.helpSurprisePowerStage = 4;
				Invoke("finish3Start4",0.5f);
			}
		}
	}
	
	
}
