/*
 * Runs a two-step tutorial on the game board: each step lifts five chosen cells forward in z, puts
 * a mask prefab at each one, dims the rest through BlackBgHelp, removes the colliders of some
 * cells and shows a localized help dialog. Start sets up step one, finish1Start2 undoes it and
 * starts the Start2 coroutine for step two, and finish2Start3 undoes step two and hands off to
 * callMe, which tears everything down and destroys this component. The fields block, candy,
 * block1, block2 and maskBg are scratch references reused from one cell to the next, and helpRoot
 * holds every object the tutorial creates. finish1Start2 and finish2Start3 are public and are not
 * called anywhere in this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Must sit on the same GameObject as a GamePlay component, because Start assigns that component to
/// GamePlay.instance and every later step reads cells from its _BlockList.
/// </summary>
public class HelpIceBag : MonoBehaviour {
	/// <summary>
	/// Reassigned for each cell in turn, so after any method it refers to whichever cell was
	/// handled last, not to one fixed block.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached as children of helpRoot
	/// when they are destroyed.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of the dark background, the masks and the dialog. Start2 and callMe clear its
	/// children, and callMe destroys it.
	/// </summary>
	GameObject helpRoot;
	Transform block1;
	Transform block2;

	/// <summary>
	/// Used only by OnTouchUpEvent to turn a screen position into a ray.
	/// </summary>
	Camera boardCam ;


	void Start () {

		boardCam = GameProcess.instance.boardCam;

		// Overwrites the shared GamePlay.instance with the component on this object. If there is
		// none it becomes null and every _BlockList access below throws.
		GamePlay.instance = GetComponent<GamePlay>();


		helpRoot = new GameObject("HelpIceBag");
		helpRoot.AddComponent <RectTransform>();

		helpRoot.transform.SetParent (LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Pushes the whole tutorial layer to local z -550 under the canvas's "GamePlay" child.
		helpRoot.transform.localPosition = new Vector3(0,0,-550);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent <PowerHide>();

		
		
		//blackbg
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y and sets only its anchored z to 0.
		blackBg.GetComponent <RectTransform>().anchoredPosition3D =new Vector3(blackBg.GetComponent <RectTransform>().anchoredPosition.x,blackBg.GetComponent <RectTransform>().anchoredPosition.y,0);


		// Each highlighted cell follows the same pattern: block to local z -2.2, its candy 0.3
		// further to -2.5, and a mask at the block's local x and y with z -5.5. Step one applies
		// this to [1][4], [1][5], [0][5], [2][5] and [5][3].
		block1 = GamePlay.instance._BlockList[1][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);



		block2 = GamePlay.instance._BlockList[1][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);


		block = GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		
		
		// Lists the same five cells that were lifted above and passes them to BlackBgBlock.
		// finish1Start2 resets exactly these cells to z 0.
		List<BlockManager> Order =new List<BlockManager>();
		Order.Add(GamePlay.instance._BlockList[0][5]);
		Order.Add(GamePlay.instance._BlockList[1][4]);
		Order.Add(GamePlay.instance._BlockList[1][5]);
		Order.Add(GamePlay.instance._BlockList[2][5]);
		Order.Add(GamePlay.instance._BlockList[5][3]);

		BlackBgHelp.instance.BlackBgBlock(Order);

		// Removes the colliders from five cells. Two of them, [0][5] and [2][5], are highlighted,
		// and three, [0][4], [2][4] and [1][3], are not. Among the highlighted cells only [1][4],
		// [1][5] and [5][3] keep their colliders. finish1Start2 adds colliders back to these same
		// five cells.
		block = GamePlay.instance._BlockList[0][5]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[0][4]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][3]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
			

		//letter bg
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// Takes the character's world position first, so the next line keeps the resulting local x
		// shifted by -100 while fixing local y at 320 and z at -7.6.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x- 100,320,-7.6f);

		helpDialog.transform.localScale = Vector3.one;

		//set letter text
		GameObject helpTextObj = helpDialog.transform.Find("HelpText").gameObject;
		Text helpText = helpTextObj.GetComponent<Text>();
		// LocaleText_uGUI is added before setTextWithID is called on the Text.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_icebag_1");


		
		//for subtitle bg pos
		BlackBgHelp.instance.PortraitPosition =  new Vector2 (-100,342);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320,-50);

		//for tag 
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-100,247);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent <RectTransform>();

		// Only LandscapeLeft and Portrait are handled. In any other orientation the dialog stays
		// where it was placed above. Only the landscape branch moves the tag: anchored at bottom
		// centre, placed at (-100, 247) and rotated 90 degrees.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f,0);
			TagRect.anchorMax = new Vector2 (0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);

		}else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			


		}

		// Turns input on once step one is fully built.
		InputController.instance.EnableInput();
	}

	/// <summary>
	/// Ends step one. It clears the dark blocking, returns the five cells to z 0, restores
	/// colliders to the five cells Start stripped, then starts step two. It assumes Start has
	/// already run, because Start2 reads helpRoot.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		// AddComponent adds a collider, and GetComponent then returns the first BoxCollider2D on
		// the block, which is sized to 0.75 by 0.75.
		block = GamePlay.instance._BlockList[0][5]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[0][4]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[1][3]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);


		// Started by name, so the string must match the coroutine's name exactly.
		StartCoroutine ("Start2");
	}

	IEnumerator Start2(){
		

		// Looks up the previous dark background by its instantiated name and destroys it if it is
		// present.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// If no "HelpBox1(Clone)" child exists, Find returns null and reading .gameObject throws.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		// Disables the Animator so it does not override the scale, then shrinks the dialog to 0.05
		// by 0.15 over 0.25 s. The children are destroyed after 0.1 s, so the dialog goes away
		// part way through the shrink.
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f, "y",0.15f, "time",0.25f));
		yield return new WaitForSeconds(0.1f);
		// Destroy takes effect at the end of the frame. By the time the new prefabs below are
		// created the old children are gone, so later Find calls by "(Clone)" name match only the
		// new objects.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}

		// Turns input off, then waits until InputController.canInput is true again before turning
		// it off once more. After waiting for 0 seconds, which resumes on a later frame, it turns
		// input back on.
		InputController.instance.DisableInput();
		while(!InputController.canInput){
			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0f);
		InputController.instance.EnableInput();

		//start 2
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent <RectTransform>().anchoredPosition3D =new Vector3(blackBg.GetComponent <RectTransform>().anchoredPosition.x,blackBg.GetComponent <RectTransform>().anchoredPosition.y,0);


		// Expects child 0 of the background prefab to carry a SpriteRenderer and child 1 an Image.
		// Both stay fully transparent for 0.5 s and then become opaque.
		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer> ();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image> ();

		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0);

		yield return new WaitForSeconds(0.5f);

		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1);

		// for candy starting
		block1 = GamePlay.instance._BlockList[4][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[3][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		

		// The same five cells as above are passed for blocking. finish2Start3 resets exactly
		// these.
		List<BlockManager> blockViewlist =new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removes the colliders from [3][2] and [3][4], which are highlighted, and from [2][3] and
		// [5][3], which are not. finish2Start3 restores all four of them.
		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent <BoxCollider2D>());

		// Builds a second dialog the same way as Start, with the same text id "txt_help_icebag_1".
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x- 100,320,-7.6f);
		helpDialog1.transform.localScale = Vector3.one;

	


		//set letter text
		GameObject helpTextObj = helpDialog1.transform.Find("HelpText").gameObject;
		Text helpText = helpTextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_icebag_1");
		

	
		//for subtitle background position
		BlackBgHelp.instance.PortraitPosition =  new Vector2 (-100,342);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320,-50);

		//for tag position
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-100,247);

		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent <RectTransform>();

		// Same orientation handling as in Start, using the positions set just above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog1.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f,0);
			TagRect.anchorMax = new Vector2 (0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);

		}else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent <RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			


		}
		
		
		

	}

	/// <summary>
	/// Ends step two the same way finish1Start2 ended step one, then goes straight to the final
	/// teardown instead of a third step.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		// [2][4] got its collider back in finish1Start2 and Start2 did not remove it, so this
		// check stops a second BoxCollider2D from being added. The next line resizes whichever
		// collider is found first.
		block = GamePlay.instance._BlockList[2][4]._Block;
		if (block.gameObject.GetComponent <BoxCollider2D>() == null)
			block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2 (0.75f,0.75f);

		// Starts the final teardown coroutine.
		finishHelp();

	}

	public void finishHelp(){
		StartCoroutine ("callMe");
	}

	/// <summary>
	/// Runs the same dialog shrink and child cleanup as Start2, then destroys helpRoot and this
	/// component. Destroying the component runs OnDisable, which resets helpIceBagStage and removes
	/// the touch handlers.
	/// </summary>
	IEnumerator callMe(){
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null){
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f, "y",0.15f, "time",0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpIceBag>());		
	}
	
	/// <summary>
	/// Waits 1.2 s, sets the button's scale to 1.1, then loops its scale back and forth between 1.1
	/// and 1.0 every second, ignoring Time.timeScale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3 (1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x",1.0f, "y",1.0f, "time",1f,"ignoretimescale", true, "looptype",iTween.LoopType.pingPong));
	}
	
	/// <summary>
	/// Scales the button to 1 over 0.4 s, ignoring Time.timeScale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn){
		iTween.ScaleTo(okBtn,iTween.Hash("x",1, "y",1, "time",0.4f,"ignoretimescale", true));
		
	}
	/// <summary>
	/// Subscribes to both touch-up and mouse-button-1-up. OnDisable removes the same handler, so
	/// the pair stays balanced each time the component is enabled and disabled.
	/// </summary>
	void OnEnable ()
	{	
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable ()
	{	
		// Runs on every disable, including when callMe destroys the component.
		GamePlay.instance.helpIceBagStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	
	/// <summary>
	/// Handles a release at screen position pos by checking whether it landed on the purple button.
	/// </summary>
	void OnTouchUpEvent ( Vector2 pos )
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
		// The mask 1<<8 limits hits to physics layer 8, within a distance of 10 units.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction,10.0f,1<<8);

		if ( hit.collider != null  ){
			// Matches only an object named exactly "btnPurple(Clone)".
			if(hit.transform.name.Equals("btnPurple(Clone)")){
				if(InputController.canInput){
					// Holds input off for 0.5 s, the same delay used for the Invoke below, so a
					// second tap cannot schedule the call again in that window.
					InputController.instance.DisableInputForDelay(0.5f);
					GamePlay.instance.helpSurprisePowerStage = 4;
					// Sets helpSurprisePowerStage to 4 and schedules finish3Start4 on this
					// component by name, 0.5 s later.
					Invoke ("finish3Start4",0.5f);
				}		
			}
		}	
	}
	
}
