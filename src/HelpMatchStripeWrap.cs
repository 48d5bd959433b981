/*
 * Runs a two-step tutorial over the board. Start raises two board cells and their candies out of
 * the board plane, puts masks and a dimmed background behind them, removes the colliders of five
 * nearby cells, and shows a dialog, a looping hand pointer and, after a short delay, a skip
 * button. finish1Start2 restores those cells and clears the overlay, keeping helpRoot. The Start2
 * coroutine then builds a full-screen panel of candy pairings and schedules an OK button. Touch-up
 * events are raycast through the board camera: OK ends the tutorial through finishThisHelp, while
 * Skip undoes the board changes itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI; 
using LannoLin.Controllers; 
using System.Collections.Generic;
 

public class HelpMatchStripeWrap : MonoBehaviour
{

	/// <summary>
	/// Scratch reference, reassigned to each neighbouring or restored cell in turn.
	/// </summary>
	Transform block;
	/// <summary>
	/// After Start this holds the candy of cell [0][3], the last one assigned, and the hand pointer
	/// is parented to it.
	/// </summary>
	Transform candy;
	GameObject maskBg;

	/// <summary>
	/// Container under the "GamePlay" canvas child for every overlay object; destroying it removes
	/// the masks, dialogs and buttons together.
	/// </summary>
	GameObject helpRoot;
	Transform block1, block2;
	
	/// <summary>
	/// Cells whose BoxCollider2D Start removed. Skip re-adds a 0.75 x 0.75 collider to each one,
	/// and both finish1Start2 and Skip empty the list so no cell is restored twice.
	/// </summary>
	List<Transform> blockColliderlist=new List<Transform>();
	/// <summary>
	/// Holds the two raised blocks and their candies, whatever the name says; Skip moves each back
	/// to z 0.
	/// </summary>
	List<Transform> candyColliderlist=new List<Transform>();

	/// <summary>
	/// Hand pointer. It ends up parented to a board candy, not to helpRoot, so every exit path has
	/// to destroy it separately.
	/// </summary>
	GameObject hand;
	Camera boardCam;

	// Use this for initialization
	void Start ()
	{
		boardCam=GameProcess.instance.boardCam;

		// Replaces the shared GamePlay.instance with the GamePlay on this object, so every later
		// _BlockList lookup reads this board.
		GamePlay.instance =this.transform.GetComponent<GamePlay>();
		
		helpRoot=new GameObject("HelpMatchStripeWrap");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// z -500 in the canvas space lifts the overlay in front of the rest of the GamePlay UI.
		helpRoot.transform.localPosition=new Vector3 (0, 0,-500);
		helpRoot.transform.localScale=Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		GameObject blackBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces anchored z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Cell [1][3]: the block moves to z -2 and its candy to -2.5, out of the board plane at 0;
		// finish1Start2 and Skip set both back to 0.
		block2 =GamePlay.instance._BlockList[1][3]._Block;
		block2.localPosition =new Vector3(block2.localPosition.x, block2.localPosition.y, -2.0f);
		candy =GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);

		// One mask per raised cell, placed at that block's x and y with z -5.5 under helpRoot; the
		// maskBg field only keeps the last one.
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		
		block1=GamePlay.instance._BlockList[0][3]._Block;
		block1.localPosition=new Vector3(block1.localPosition.x, block1.localPosition.y, -2.0f);
		// Reassigning candy here means the hand attached further down follows the candy of [0][3],
		// not [1][3].
		candy =GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);

		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block1.localPosition.x, block1.localPosition.y,-5.5f);


		List<BlockManager> blocklist=new List<BlockManager>();
		blocklist.Add(GamePlay.instance._BlockList[0][3]);
		blocklist.Add(GamePlay.instance._BlockList[1][3]);
		// Both highlighted cells are passed to the dim background so it can leave them uncovered;
		// BlackBgBlockDisable undoes this on every exit.
		BlackBgHelp.instance.BlackBgBlock(blocklist);

		// Collider removal for the neighbours [0][2], [0][4], [1][2], [1][4] and [2][3]. Destroy
		// takes effect at the end of the frame, and the transforms are kept so the colliders can
		// be rebuilt later.
		block =GamePlay.instance._BlockList[0][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		
 		block=GamePlay.instance._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

 
		block =GamePlay.instance._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block=GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block=GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		GameObject helpDialog=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// The dialog first takes the character's world position, then its local x is shifted by
		// -100 while y is pinned at 320 and z at -7.6.
		helpDialog.transform.position =GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition=new Vector3(helpDialog.transform.localPosition.x-100,320,-7.6f);
		helpDialog.transform.localScale =Vector3.one;
		GameObject helptextObj =helpDialog.transform.Find ("HelpText").GetComponent<Text> ().gameObject;
		Text helpText=helptextObj.GetComponent<Text>();
		// LocaleText_uGUI is added before setTextWithID sets the key, so the text comes from the
		// locale table.
		helptextObj.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchSW_1");
 

		// Dialog and tag positions for both orientations are written to the shared BlackBgHelp
		// instance and then applied below; Start2 later overwrites the dialog positions with
		// (0,0).
		BlackBgHelp.instance.PortraitPosition=new Vector2(-100,342);
		BlackBgHelp.instance.LandScapePosition=new Vector2(-360,43);

		BlackBgHelp.instance.PortraitTagPosition=new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition=new Vector2(-100,247);


		RectTransform TagRect =helpDialog.transform.Find ("tag").GetComponent<RectTransform>();
		// In LandscapeRight the tag is anchored to the dialog's bottom centre and turned 90
		// degrees. Portrait moves only the dialog, and any other orientation keeps the prefab
		// layout.
		if(OrientationDetector.instance.currentOrientation== ScreenOrientation.LandscapeRight){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition =BlackBgHelp.instance.LandScapePosition;

			TagRect.anchorMin =new Vector2(0.5f,0);
			TagRect.anchorMax =new Vector2(0.5f,0);
			TagRect.anchoredPosition=BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation =Quaternion.Euler(0,0,90);
		}
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition =BlackBgHelp.instance.PortraitPosition;
		}
 
		// Input is enabled here so the player can make the demonstrated move on the two unlocked
		// cells.
		InputController.instance.EnableInput();

		hand=helpDialog.transform.Find("handParent").gameObject;
		if(hand!=null){
			hand.SetActive(true);
		 
			// Parenting the hand to the candy makes it follow the candy, and a zero anchored
			// position centres it there. Its Animator is switched off so only the iTween movement
			// below drives it.
			hand.transform.SetParent(candy);
			hand.transform.Find("hand").GetComponent<Animator>().enabled=false;
			hand.transform.GetComponent<RectTransform>().anchoredPosition=new Vector3(0, 0);
		}
		iTween.MoveTo(hand,iTween.Hash("x",0f,"y",-0.75,"looptype","time", 0.5f,iTween.LoopType.loop,"easetype","linear",  "islocal",true));

		// The skip button appears 0.5 s after the tutorial starts.
		Invoke("GenerateSkipBtn",0.5f);
	}

	/// <summary>
	/// Ends step one. It removes the hand and the background cut-out, puts both raised cells back
	/// to z 0, rebuilds the five neighbour colliders at 0.75 x 0.75 (the same size Skip uses) and
	/// empties both lists, so a Skip pressed during step two has nothing left to restore.
	/// </summary>
	public void finish1Start2()
	{
		if(hand!=null){
			Destroy(hand.gameObject);
			hand=null;
		}
		BlackBgHelp.instance.BlackBgBlockDisable();

		block =GamePlay.instance._BlockList[0][3]._Block;
		block.localPosition =new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy =GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block =GamePlay.instance._BlockList[1][3]._Block;
		block.localPosition=new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy =GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block =GamePlay.instance._BlockList[0][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList[1][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		blockColliderlist.Clear();
		candyColliderlist.Clear();

		// The first dim background is destroyed by name; the loop at the end would also catch it.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		GameObject helptext=helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is disabled so it does not override the iTween shrink of the first dialog.
		helptext.GetComponent<Animator>().enabled=false;

		iTween.ScaleTo(helptext, iTween.Hash("x", 0.05f,"y",0.15f, "time", 0.25f));
		
		// Every child of helpRoot is destroyed at the end of the frame, but helpRoot itself stays
		// because Start2 builds into it.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
	}
	public IEnumerator Start2()
	{

		// Waits frame by frame until InputController.canInput is true, then blocks input for one
		// second before enabling it and building the second panel.
		while(!InputController.canInput){
			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1) ;
		InputController.instance.EnableInput();


		GameObject blackBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		// Unlike in Start, the BlackBg SpriteRenderer is switched on explicitly, so the whole
		// board is dimmed.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled=true;


		GameObject helpDialog=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBoxBlackBG"));
		// GenerateOkBtn finds this dialog by the name "HelpBox(Clone)", so the name must stay in
		// step with it.
		helpDialog.name="HelpBox(Clone)";
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position =GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition=new Vector3(0,0,-7.6f);
		GameObject helptextObj =helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText=helptextObj.GetComponent<Text>();
		helptextObj.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchSW_2");
		helpText.transform.localPosition=new Vector2(0 ,295);
		// fValue turns byte channels into 0..1 values: 131 becomes about 0.514, 47 about 0.184, 21
		// about 0.082, and 255 gives full alpha.
		helpText.GetComponent<Text>().color=new Color(fValue(131),fValue(47),fValue(21),fValue(255));

		// (0,0) centres the panel in either orientation. In landscape the tag uses the fixed
		// (-50,287) rather than a stored position.
		BlackBgHelp.instance.PortraitPosition=new Vector2(0,0);
		BlackBgHelp.instance.LandScapePosition=new Vector2(0,0);
		 
		RectTransform TagRect =helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation== ScreenOrientation.LandscapeRight){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition =BlackBgHelp.instance.LandScapePosition;

			TagRect.anchorMin =new Vector2(0.5f,0);
			TagRect.anchorMax =new Vector2(0.5f,0);
			TagRect.anchoredPosition=new Vector2(-50,287);
			TagRect.localRotation =Quaternion.Euler(0,0,90);
		}
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition =BlackBgHelp.instance.PortraitPosition;
		}
		

		GameObject candyObj;
		tk2dSprite candy;
		
		// patti is the row template: two candy sprites on either side of a plus sign. It is built
		// once and then cloned nine times.
		GameObject patti=helpDialog.transform.Find("patti").gameObject;
		patti.SetActive(true);
		patti.transform.localPosition = new Vector3(-130,182,-0.01f);

		candyObj =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		// The names "candy1" and "candy2" are what each clone uses to find the sprite it swaps.
		candyObj.name="candy1";
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_1_Stripe_Side");
		// Passing false to SetParent keeps the values given as local to patti. The 100x scale
		// matches the canvas units, layer 5 is Unity's built-in UI layer, and SortingOrder 1 draws
		// the sprite above the row background.
		candyObj.transform.SetParent(patti.transform,false);
		candyObj.transform.localPosition=new Vector3(-70,0,-0.01f);
		candyObj.transform.localScale =new Vector3(100,100);
		candyObj.transform.GetComponent<tk2dSprite>().SortingOrder=1;
		candyObj.layer=5;


		GameObject plus=helpDialog.transform.Find("plus").gameObject;
		plus.name="plus";
		plus.SetActive(true);
		// The plus sign moves from the dialog into patti, so every clone gets its own copy.
		plus.transform.SetParent(patti.transform,false);
		plus.transform.localPosition = new Vector3(0,0,-0.01f);


		candyObj =(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		candyObj.name="candy2";
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_2_Stripe_Side");
		candyObj.transform.SetParent(patti.transform,false);
		candyObj.transform.localPosition=new Vector3(70,0,-0.01f);
		candyObj.transform.localScale =new Vector3(100,100);
		candyObj.transform.GetComponent<tk2dSprite>().SortingOrder=1;
		candyObj.layer=5;

		// The template goes back to z 0 before cloning. Each clone then sets its own z of -0.01
		// and one of the grid cells.
		patti.transform.localPosition = new Vector3(-130,182);
		// The clones fill a two-column grid at x -130 and 130, with rows at y 182, 85, -12, -109
		// and -206 (97 units apart). Counting the template at (-130,182), that makes ten pairings.
		GameObject patti2=Instantiate(patti) as GameObject;
		patti2.transform.SetParent(helpDialog.transform,false);
		patti2.transform.localPosition=new Vector3(130,182,-0.01f);
		// Each clone keeps the template's child names, so Find reaches both sprites, and only
		// their spriteIds change.
		candyObj=patti2.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_5_Stripe_Up");
		candyObj=patti2.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_3_Wrapper");

		GameObject patti3=Instantiate(patti) as GameObject;
		patti3.transform.SetParent(helpDialog.transform,false);
		patti3.transform.localPosition=new Vector3(-130,85,-0.01f);
		candyObj=patti3.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_6_Wrapper");
		candyObj=patti3.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_4_Wrapper");

		GameObject patti4=Instantiate(patti) as GameObject;
		patti4.transform.SetParent(helpDialog.transform,false);
		patti4.transform.localPosition=new Vector3(130,85,-0.01f);
		candyObj=patti4.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_2_Fish_Wrapper");
		candyObj=patti4.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_5_Stripe_Side");

		GameObject patti5=Instantiate(patti) as GameObject;
		patti5.transform.SetParent(helpDialog.transform,false);
		patti5.transform.localPosition=new Vector3(-130,-12,-0.01f);
		candyObj=patti5.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_6_Fish_Wrapper");
		candyObj=patti5.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_5_Wrapper");

		GameObject patti6=Instantiate(patti) as GameObject;
		patti6.transform.SetParent(helpDialog.transform,false);
		patti6.transform.localPosition=new Vector3(130,-12,-0.01f);
		candyObj=patti6.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("butterflyMain");
		candyObj=patti6.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("butterflyMain");

		GameObject patti7=Instantiate(patti) as GameObject;
		patti7.transform.SetParent(helpDialog.transform,false);
		patti7.transform.localPosition=new Vector3(-130,-109,-0.01f);
		candyObj=patti7.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_6_Wrapper_Plus");
		candyObj=patti7.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_3_Stripe_Side");

		GameObject patti8=Instantiate(patti) as GameObject;
		patti8.transform.SetParent(helpDialog.transform,false);
		patti8.transform.localPosition=new Vector3(130,-109,-0.01f);
		candyObj=patti8.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_2_Wrapper_Plus");
		candyObj=patti8.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_7_Wrapper_Plus");

		GameObject patti9=Instantiate(patti) as GameObject;
		patti9.transform.SetParent(helpDialog.transform,false);
		patti9.transform.localPosition=new Vector3(-130,-206,-0.01f);
		candyObj=patti9.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_3_Wrapper_Plus");
		candyObj=patti9.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_1_Wrapper");

		GameObject patti10=Instantiate(patti) as GameObject;
		patti10.transform.SetParent(helpDialog.transform,false);
		patti10.transform.localPosition=new Vector3(130,-206,-0.01f);
		candyObj=patti10.transform.Find ("candy1").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("Candy_1_Wrapper_Plus");
		candyObj=patti10.transform.Find ("candy2").gameObject;
		candy=candyObj.GetComponent<tk2dSprite>();
		candy.spriteId=candy.GetSpriteIdByName("butterflyMain");


		// The OK button is added 0.5 s after the panel, under the renamed "HelpBox(Clone)".
		Invoke("GenerateOkBtn",0.5f);
 

	}
	/// <summary>
	/// Maps a 0-255 channel value to Unity's 0-1 colour range, so 255 gives 1 and 0 gives 0.
	/// </summary>
	float fValue(float f){
		return f/255f;
	}

	/// <summary>
	/// Must run only after Start2 has created "HelpBox(Clone)", because the parent lookup depends
	/// on it. The button keeps its clone name "btnPurple(Clone)", which OnTouchUpEvent matches.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject okBtn=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox(Clone)").transform);
		okBtn.transform.localPosition=new Vector3 (0,-296,-210);
		okBtn.transform.localScale=new Vector3(1.5f,1.5f,1.0f);

		GameObject okTxtobj = okBtn.transform.Find ("btnTxt").gameObject;
		Text okTxt = okTxtobj.GetComponent<Text>();
		okTxtobj.AddComponent<LocaleText_uGUI>();
		okTxt.setTextWithID("ok");
	} 

	/// <summary>
	/// Waits 1.2 s in scaled time, enlarges the button to 1.1, then ping-pongs it down to 1 over
	/// one second each way. The tween ignores the time scale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale=new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash("x",1f,"y",1f, "time",1f,"ignoretimescale",true,"looptype",iTween.LoopType.pingPong));

	}
	/// <summary>
	/// Eases the button's scale to 1 over 0.4 s, ignoring the time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn, iTween.Hash("x",1,"y",1, "time",0.4f,"ignoretimescale",true));
	} 

	/// <summary>
	/// Touch-up and mouse-up share one handler. OnDisable removes both handlers, and Unity calls it
	/// when the component is destroyed, so later taps stop reaching it.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE+=OnTouchUpEvent;
		IT_Gesture.onMouse1UpE+=OnTouchUpEvent;
	}
	void OnDisable()
	{
		IT_Gesture.onTouchUpE-=OnTouchUpEvent;
		IT_Gesture.onMouse1UpE-=OnTouchUpEvent;
	}

	void OnTouchUpEvent(Vector2 pos) 
	{
		// A screen point is turned into a 2D ray using only the x and y of the board camera ray.
		// The ray travels at most 10 units, and mask 256 keeps only colliders on layer 8.
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit2D =Physics2D.Raycast (new Vector2 (ray.origin.x, ray.origin.y), new Vector2 (ray.direction.x, ray.direction.y), 10, 256);
		
		if (hit2D.collider != null ) {
			// The OK button is matched by name. The tap goes through the shared button handler,
			// and finishThisHelp runs 0.6 s later.
			if (hit2D.transform.name.Equals("btnPurple(Clone)")){
				InputController.instance.DisableInputForDelay(3f);
				GameUIController.instance.OnButtonTap (hit2D.transform,GameUIController.ButtonTypes.green_button_type_2,true);
				InputController.instance.EnableInput();
				Invoke("finishThisHelp",0.6f);
			}

			// Skip works only while input is open. During step one it rebuilds the neighbour
			// colliders and drops the raised cells to z 0; after finish1Start2 both lists are
			// empty, so those loops do nothing.
			if (hit2D.transform.name.Equals("SkipBtn") && InputController.canInput) {

				if (AudioManager.isSoundEnabled) {
					GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
				}
				BlackBgHelp.instance.BlackBgBlockDisable();
				foreach(Transform t in blockColliderlist){
					t.gameObject.AddComponent<BoxCollider2D>();
					t.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
				}
				foreach(Transform t in candyColliderlist){
					t.localPosition=new Vector3(t.localPosition.x, t.localPosition.y, 0);
				}
				candyColliderlist.Clear();
				blockColliderlist.Clear();
				InputController.instance.DisableInputForDelay(0.5f);

				// Resets the GamePlay flag helpMatchStripeWrap to 0 before the overlay is torn
				// down.
				GamePlay.instance.helpMatchStripeWrap=0;

 
				foreach (Transform child in helpRoot.transform) {
					Destroy(child.gameObject);
				}

				
				// The hand sits under a board candy, so the helpRoot loop above does not remove
				// it.
				if(hand!=null){
					Destroy(hand.gameObject);
					hand=null;
				}
				BlackBgHelp.instance.BlackBgBlockDisable();

				// The regular match hint starts again once the tutorial is gone.
				MatchIndicator.instance.StartHint();

				Destroy(helpRoot);
				// Removing this component also runs OnDisable, which unsubscribes the gesture
				// handlers.
				Destroy(this.transform.GetComponent<HelpMatchStripeWrap>());

				// Logs a "Skipped" status under an event name built from the current level number.
				FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_"+UserProfile.CurrentLevel.ToString(), "Tutorial_Status", "Skipped", FlurryController.AnalyticsPlatforms.Flurry);

 			}
		}
	}

	/// <summary>
	/// The button is renamed "SkipBtn" because OnTouchUpEvent matches that name.
	/// </summary>
	void GenerateSkipBtn()
	{
		
		GameObject skipbtn=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnSkip"));
		skipbtn.name="SkipBtn";
		skipbtn.transform.SetParent(helpRoot.transform);
		skipbtn.transform.localScale=new Vector3(1,1,1);
		// Both orientation positions are stored on the shared btnSkip instance, and then only the
		// one for the current orientation is applied; other orientations keep the prefab layout.
		btnSkip.instance.PortraitSkipBtnPosition =new Vector3 (0,-490,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition =new Vector3 (0,-325,-210f);

		if(OrientationDetector.instance.currentOrientation== ScreenOrientation.LandscapeRight){
			skipbtn.transform.GetComponent<RectTransform>().anchoredPosition3D =btnSkip.instance.LandScapeSkipBtnPosition;
		}
		
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			skipbtn.transform.GetComponent<RectTransform>().anchoredPosition3D =btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject skiptextboj=skipbtn.transform.Find ("btnTxt").gameObject;
		Text skiptext=skiptextboj.GetComponent<Text>();
		skiptextboj.AddComponent<LocaleText_uGUI>();
		// The skip label text comes from the locale key through the added LocaleText_uGUI.
		skiptext.setTextWithID("txt_skip");

	}

	/// <summary>
	/// Completion path from the OK button. It removes the hand and the background cut-out, logs
	/// "Completed" for the current level, then destroys helpRoot with everything under it and
	/// removes this component.
	/// </summary>
	public void finishThisHelp()
	{
		
		if(hand!=null){
			Destroy(hand.gameObject);
			hand=null;
		}
		BlackBgHelp.instance.BlackBgBlockDisable();

		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_"+UserProfile.CurrentLevel.ToString(), "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);

		Destroy(helpRoot);
		Destroy(this.transform.GetComponent<HelpMatchStripeWrap>());
	}
}
