/*
 * Runs a scripted, multi-step tutorial over the match board. Start raises a few board cells, dims
 * the rest, removes colliders from nearby cells, shows a help dialog, and loops a pointing hand.
 * Outside code then calls the public finishXStartY methods, which undo the step and start the next
 * coroutine: Start2, then Start3, which shows a shape panel with an OK button. A second path runs
 * TapStripe/handAnim, helpMatchEggUpdateCalled/eggUpdate, finish4Start5 and Start4. Taps arrive
 * through OnTouchUpEvent: Skip jumps to Start3, and OK leads to finishThisHelp, which removes all
 * tutorial objects and then this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchEgg : MonoBehaviour {

	/// <summary>
	/// Scratch references reused by every step for whichever cell is being handled. The last value
	/// left in candy matters: Start and Start2 parent the hand to it.
	/// </summary>
	Transform block,candy;
	/// <summary>
	/// Only the most recently created mask is kept here. All masks are children of helpRoot, so the
	/// child-destroy loops remove them.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Container under the UI canvas for everything the tutorial creates. Several methods find
	/// children by their "(Clone)" names and destroy all its children between steps, so tutorial
	/// objects must be parented here.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// The pointing hand taken from the dialog's "handParent". Setting it to null after destroying
	/// it is what ends the CallHandAnim/OnAnimComplete loop.
	/// </summary>
	GameObject hand;
	/// <summary>
	/// block2 holds the first cell raised in a step ([4][2] or [0][5]) and block1 the last ([2][2],
	/// [3][5] or [3][1]).
	/// </summary>
	Transform block1,block2;

	/// <summary>
	/// Blocks whose BoxCollider2D the current step removed. The Skip handler re-adds a collider to
	/// each one, and the finish methods clear the list, so it only ever holds the current step's
	/// blocks.
	/// </summary>
	List<Transform> blockColliderlist = new List<Transform>();
	/// <summary>
	/// Blocks and candies the current step raised on z. Skip sets each back to z 0, so this must
	/// list every object the step moved.
	/// </summary>
	List<Transform> candyColliderlist = new List<Transform>();

	/// <summary>
	/// Camera used to turn touch-up screen points into 2D raycasts.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Local target of the hand tween, relative to the candy the hand is parented to. Start and
	/// Start2 both set it to (0, -0.75).
	/// </summary>
	float xPos;
	float yPos;


	/// <summary>
	/// Builds step one. It raises cells [4][2], [3][2], [3][1], [4][1] and [2][2], removes
	/// colliders from seven cells around them, shows the "txt_help_egg_1" dialog, starts the hand
	/// loop and adds the Skip button after 0.5 s.
	/// </summary>
	void Start () {
		boardCam = GameProcess.instance.boardCam;
		// Replaces the shared GamePlay.instance with the GamePlay on this same GameObject, so this
		// component must sit beside a GamePlay. Every later _BlockList access goes through it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpMatchEgg");
		helpRoot.AddComponent<RectTransform>();
		// The canvas must have a child named "GamePlay", or Find returns null and SetParent
		// throws.
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		// The dim overlay. Its anchored z is forced to 0 while its x and y keep the prefab's
		// values.
		GameObject blackBackground = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBackground.transform.SetParent(helpRoot.transform);
		blackBackground.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBackground.GetComponent<RectTransform>().anchoredPosition.x,blackBackground.GetComponent<RectTransform>().anchoredPosition.y,0);
		// Each raised cell follows the same pattern: block to z -2, candy to z -2.5 (just ahead of
		// the block), both recorded for Skip, and a BgBoxMask copying the block's local x and y at
		// z -5.5. The finish methods later set z back to 0, not to a saved value.
		block2 = GamePlay.instance._BlockList[4][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
                                                           
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block1 = GamePlay.instance._BlockList[2][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		// This is the last assignment to candy in Start, so the hand below is parented to the
		// candy at [2][2].
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		// Hands the raised cells to BlackBgHelp. The same five cells are restored in
		// finish1Start2.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removes colliders from [1][2], [2][1], [2][3], [3][1], [3][3], [4][1] and [4][2]. Of the
		// highlighted cells, only [2][2] and [3][2] keep theirs. finish1Start2 re-adds all seven
		// at size 0.75.
		block = GamePlay.instance._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// Copies the girl character's world position, then overrides the local y and z. For
		// example, a converted local x of 40 becomes -60, with y 320 and z -7.6. The orientation
		// branch below may then replace the anchored position.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100,320f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText =  helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_egg_1");

		// These BlackBgHelp position fields are written here and read back right away for the
		// landscape or portrait placement. Orientations other than LandscapeRight and Portrait
		// keep the localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();                            
		// In landscape the tag is anchored to the dialog's bottom centre, moved to (-247, 60) and
		// turned 180°.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{

			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,180f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The hand moves out of the dialog onto the candy at [2][2]. It starts at anchored (0,
		// 0.3), rotated 320°, with its Animator off so only the iTween loop moves it.
		hand = helpDialog.transform.Find("handParent").gameObject;
		if(hand != null)
		{
			hand.SetActive(true);
			hand.transform.SetParent(candy);
			hand.transform.Find("hand").GetComponent<Animator>().enabled = false;
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,0.3f);
			hand.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f,0f,320f);	
			hand.transform.GetChild(0).GetComponent<Image>().sprite = helpDialog.GetComponent<helpBox>().handDownSprite;
		}

		// Input is enabled after setup. The hand loop starts with the target (0, -0.75): after the
		// first 0.3 s delay it travels from y 0.3 to -0.75, 1.05 units down over 0.5 s.
		InputController.instance.EnableInput();
		xPos = 0f;
		yPos = -0.75f;
		CallHandAnim();
		Invoke("GenerateSkipBtn",0.5f);
	}

	/// <summary>
	/// One forward pass of the hand loop. It hides the hand's own Image, shows the child's
	/// hand-down sprite and tweens to (xPos, yPos) in local space. OnAnimComplete is the completion
	/// target and receives the starting position. Nothing happens once hand is null.
	/// </summary>
	void CallHandAnim()
	{
		if(hand !=null)
		{
			hand.GetComponent<Image>().enabled = false;
			hand.transform.GetChild(0).GetComponent<Image>().enabled = true;
			// The position before the move is captured so OnAnimComplete can return the hand to
			// it.
			Vector3 pos = hand.transform.localPosition;
			iTween.MoveTo (hand, iTween.Hash (
				"delay", 0.3f,
				"x", xPos,
				"y", yPos,
				"time", 0.5f,
				"easetype", "linear",
				"islocal", true,
				"oncomplete", "OnAnimComplete",
				"oncompletetarget", gameObject,
				"oncompleteparams", pos
			));
		}
	
	}

	/// <summary>
	/// Runs 0.5 s after Start through Invoke. The button is named "SkipBtn" because OnTouchUpEvent
	/// matches taps by that name and Start2's cleanup keeps the object with that name.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject btn = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/btnSkip"));
		btn.name = "SkipBtn";
		btn.transform.SetParent(helpRoot.transform);
		btn.transform.localScale = new Vector3(1f,1f,1f);
		// Landscape places the button 140 units higher than portrait (y -350 against -490). Other
		// orientations keep the prefab's position.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f,-490f,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f,-350f,-210f);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			btn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			btn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject txt = btn.transform.Find("btnTxt").gameObject; 
		Text text = txt.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		text.setTextWithID("txt_skip");
	}

	/// <summary>
	/// Return half of the hand loop. After 0.1 s it swaps back to the hand's own Image and waits
	/// 0.5 s. It then tweens back to pos in 0.3 s and schedules CallHandAnim 0.5 s later. One full
	/// cycle takes about 0.3 + 0.5 + 0.1 + 0.5 + 0.3 + 0.5 = 2.2 s.
	/// </summary>
	IEnumerator OnAnimComplete(Vector3 pos)
	{
		yield return new WaitForSeconds(0.1f);
		if(hand != null)
		{
			hand.GetComponent<Image>().enabled = true;
			hand.transform.GetChild(0).GetComponent<Image>().enabled = false;
			yield return new WaitForSeconds(0.5f);
			// hand is checked again after each wait because a finish method may have destroyed it
			// and set it to null in the meantime.
			if(hand !=null)
			{
				iTween.MoveTo (hand, iTween.Hash (
					"x", pos.x,
					"y", pos.y,
					"time", 0.3f,
					"easetype", "linear",
					"islocal", true
				));
				yield return new WaitForSeconds(0.3f);

				Invoke("CallHandAnim",0.5f);
			}
		}

	}

	/// <summary>
	/// Ends step one and starts Start2. It removes the hand, lifts the dimming, sets the five
	/// raised cells back to z 0 and restores 0.75-sized colliders on the seven cells Start
	/// stripped. It then clears both lists so they can hold step two's objects.
	/// </summary>
	public void finish1Start2()
	{
		if(hand != null)
		{
			Destroy(hand.gameObject);
			hand = null;
		}
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);



		block = GamePlay.instance._BlockList[1][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);


		candyColliderlist.Clear();
		blockColliderlist.Clear();
		// Started by name. The coroutine runs on this component and ends if the component is
		// destroyed.
		StartCoroutine("Start2");
	}
	/// <summary>
	/// Step two. It clears step one's UI, waits for input to come back, then raises [0][5], [1][4],
	/// [1][5], [1][6], [2][5] and [3][5] with the "txt_help_lt_1" dialog and a hand on [0][5].
	/// </summary>
	IEnumerator Start2()
	{
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}



		// Throws if HelpBox1(Clone) is no longer under helpRoot, so this relies on Start's dialog
		// still being present.
		GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		oldDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(oldDialog,iTween.Hash(
			"x",0.05f,
			"y",0.15f,
			"time",0.25f
			)
		);
		oldDialog.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		// Destroys every child except the Skip button, so Skip stays usable in step two. Destroy
		// takes effect at the end of the frame.
		foreach (Transform child in helpRoot.transform) {
			if(child.gameObject.name != "SkipBtn")
				{Destroy(child.gameObject);}
		}
		// Disables input, then waits until another caller sets InputController.canInput true
		// again. After that it blocks input for one more second before enabling it and building
		// step two.
		InputController.instance.DisableInput();

		while(!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1f);
		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		block2 = GamePlay.instance._BlockList[0][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block1 = GamePlay.instance._BlockList[3][5]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[0][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removes colliders from [0][4], [0][6], [1][4], [1][6], [2][5] and [3][5]. Of the
		// highlighted cells, only [0][5] and [1][5] stay hittable.
		block = GamePlay.instance._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[0][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[1][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100,320f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText =  helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_lt_1");

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();                            
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,180f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		hand = helpDialog.transform.Find("handParent").gameObject;
		if(hand != null)
		{
			hand.SetActive(true);
			// candy is set again here because the last raise above left it on [3][5], while the
			// hand must sit on [0][5].
			candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
			hand.transform.SetParent(candy);
			hand.transform.Find("hand").GetComponent<Animator>().enabled = false;
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,0.3f);
			hand.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f,0f,320f);
			hand.transform.GetChild(0).GetComponent<Image>().sprite = helpDialog.GetComponent<helpBox>().handDownSprite;
		}

		InputController.instance.EnableInput();
		xPos = 0f;
		yPos = -0.75f;
		CallHandAnim();
	}

	/// <summary>
	/// Ends step two and starts Start3. It mirrors finish1Start2 for step two's six raised cells
	/// and six collider-less cells, and clears the lists so that Skip in Start3 has nothing left to
	/// restore.
	/// </summary>
	public void finish2Start3()
	{
		if(hand != null)
		{
			Destroy(hand.gameObject);
			hand = null;
		}
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[0][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		candyColliderlist.Clear();
		blockColliderlist.Clear ();
		StartCoroutine("Start3");
	}
	/// <summary>
	/// Turns a 0–255 channel value into the 0–1 range Unity colours use. For example, 51 gives 0.2.
	/// </summary>
	float fValue(float f)
	{
		return f/255.0f;
	}
	/// <summary>
	/// Shape-panel step, reached from finish2Start3 or from Skip. It shrinks and clears the
	/// previous dialog, including the Skip button. It then shows a HelpBoxBlackBG panel with the
	/// LShape, TShape and squareShape children and adds an OK button 0.5 s later. The whole body is
	/// skipped if helpRoot is null.
	/// </summary>
	IEnumerator Start3()
	{
		if(helpRoot != null)
		{
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
				Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// Throws if HelpBox1(Clone) is missing under helpRoot.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash(
			"x",0.05f,
			"y",0.15f,
			"time",0.25f
			)
		);
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
				Destroy(child.gameObject);
		}

		// Skip and callers that already zeroed helpMatchEggStage bypass the wait for canInput. The
		// 1 s input block below still applies.
		if(GamePlay.instance.helpMatchEggStage !=0)
		{
			InputController.instance.DisableInput();
			while(!InputController.canInput)
			{
				yield return null;
			}
		}

		InputController.instance.DisableInput();
			yield return new WaitForSeconds(1f);
		InputController.instance.EnableInput();

			GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
			blackBg.transform.SetParent(helpRoot.transform);
			blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
			// Unlike the other steps, this turns on the overlay's BlackBg sprite renderer.
			blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;

			GameObject helpDialog1 = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBoxBlackBG"));
			// The rename matters. GenerateOkBtn and callMe look for "HelpBox(Clone)", which tells
			// this panel apart from the HelpBox1 dialogs.
			helpDialog1.name = "HelpBox(Clone)";
			helpDialog1.transform.SetParent(helpRoot.transform);
			helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
			helpDialog1.transform.localPosition = new Vector3(0f,0f,-7.6f);
			helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(615,600);

			// With both positions at (0, 0), the panel is centred in either orientation. In
			// landscape only the tag moves, to (-50, 287) turned 90°.
			BlackBgHelp.instance.PortraitPosition = new Vector2(0, 0);
			BlackBgHelp.instance.LandScapePosition = new Vector2(0, 0);
			RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();                            
			if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
			{
				helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
				TagRect.anchorMin = new Vector2(0.5f,0);
				TagRect.anchorMax = new Vector2(0.5f,0);
				TagRect.anchoredPosition = new Vector2(-50f,287f);
				TagRect.localRotation = Quaternion.Euler(0,0,90f);
			}
			else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
			{
				helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			}

			helpDialog1.transform.Find("HelpText").gameObject.SetActive(false);
			GameObject patti1 = helpDialog1.transform.Find("LShape").gameObject;
			patti1.SetActive(true);
		GameObject patti2 = helpDialog1.transform.Find("TShape").gameObject;
		patti2.SetActive(true);
			helpDialog1.transform.Find("squareShape").gameObject.SetActive(true);

		Invoke("GenerateOkBtn",0.5f);
		}
	}

	/// <summary>
	/// Ends the tutorial rather than opening another step. It clears the dimming, overlay and hand,
	/// sets helpMatchEggStage to 0, logs a "Completed" analytics event tagged with the current
	/// level, and calls finishThisHelp after 0.6 s.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		if(hand != null)
		{
			Destroy(hand.gameObject);
			hand = null;
		}

		GamePlay.instance.helpMatchEggStage = 0;

		FlurryController.instance.LogFlurryEvent( "DOT_Tutorial_Level_"+(UserProfile.CurrentLevel).ToString(),"Tutorial_Status","Completed",FlurryController.AnalyticsPlatforms.Flurry);

		Invoke("finishThisHelp",0.6f);
	}

	/// <summary>
	/// Single-cell step around [3][1]. It clears the current dialog and blocks input for a second.
	/// It then builds an overlay and a HelpBox1 used only as the source of the hand, highlights
	/// [3][1], and strips colliders from it and its four neighbours. handAnim places the hand.
	/// </summary>
	IEnumerator TapStripe()
	{
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.5f);
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// Throws if HelpBox1(Clone) is missing under helpRoot.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash(
			"x",0.05f,
			"y",0.15f,
			"time",0.25f
			)
		);
		// Runs without a wait, so the shrink tween above has no visible time before the dialog is
		// destroyed.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1f);


		GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog1 = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		// Both the world position and the portrait and landscape anchored positions are set to
		// 5000, and no text is assigned. Only its handParent is used, by handAnim.
		helpDialog1.transform.position = new Vector3(5000f,5000f,-7.6f);
		helpDialog1.transform.localScale = Vector3.one;

		BlackBgHelp.instance.PortraitPosition = new Vector2(5000f, 5000f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(5000f, 5000f);
		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();                            
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = new Vector2(70f,-25f);
			TagRect.localRotation = Quaternion.Euler(0,0,270f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		InputController.instance.EnableInput();

		block1 = GamePlay.instance._BlockList[3][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);


		// Colliders come off [3][1], [3][0], [3][2], [2][1] and [4][1]. handAnim puts [3][1]'s
		// back after about 1.3 s, and eggUpdate restores the other four.
		block = GamePlay.instance._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		StartCoroutine(handAnim(helpDialog1));
	}
	/// <summary>
	/// Public entry that starts eggUpdate as a coroutine on this component.
	/// </summary>
	public void helpMatchEggUpdateCalled()
	{
		StartCoroutine(eggUpdate());
	}

	/// <summary>
	/// Closes the [3][1] step. It removes the hand, sets [3][1] back to z 0, restores colliders on
	/// its four neighbours and clears the dialog. It then disables input and waits for another
	/// caller to re-enable it before calling finish4Start5.
	/// </summary>
	IEnumerator eggUpdate()
	{
		if(hand != null)
		{
			Destroy(hand.gameObject);
			hand = null;
		}

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}

		// Throws if HelpBox1(Clone) is missing under helpRoot.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash(
			"x",0.05f,
			"y",0.15f,
			"time",0.25f
			)
		);
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}

		InputController.instance.DisableInput();

		while(!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput();
		finish4Start5();
	}

	/// <summary>
	/// Waits 0.3 s, takes the dialog's handParent, and waits another second. It then parents the
	/// hand to the [3][1] block at anchored (0, 0, 0) and gives that block a 0.75-sized collider
	/// again, leaving it as the only tappable cell of the five.
	/// </summary>
	IEnumerator handAnim(GameObject helpDialog)
	{
		yield return new WaitForSeconds(0.3f);
		hand = helpDialog.transform.Find("handParent").gameObject;
		yield return new WaitForSeconds(1f);
		if(hand != null)
		{
			hand.SetActive(true);
			hand.transform.SetParent(GamePlay.instance._BlockList[3][1]._Block);
			hand.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,0f,0f);
		}

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
	}
	/// <summary>
	/// Lifts the dimming, sets [3][1] back to z 0, adds another 0.75-sized BoxCollider2D to it, and
	/// starts Start4.
	/// </summary>
	public void finish4Start5()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		StartCoroutine("Start4");
	}

	/// <summary>
	/// Final message step. After clearing helpRoot and a 1 s input block, it shows a HelpBox1 with
	/// "txt_help_egg_4" and the Jelly child. An OK button follows 0.5 s later.
	/// </summary>
	IEnumerator Start4()
	{
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		InputController.instance.DisableInput();
		
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1f);
		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100,320f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText =  helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_egg_4");

		// An empty list is passed, so this step highlights no cells.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();                            
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,180f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// The tag is hidden, and the centred pivot, anchors and anchored (0, 180) replace the
		// orientation-based placement just applied.
		helpDialog.transform.Find("Jelly").gameObject.SetActive(true);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
		helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,0.5f);
		helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,0.5f);
		helpDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,180f);

		Invoke("GenerateOkBtn2",0.5f);
	}

	/// <summary>
	/// OK button for the Start3 panel. It is parented to "HelpBox(Clone)" at local y -300, scaled
	/// 1.5. The clone keeps the name "btnPurple(Clone)", which OnTouchUpEvent matches.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject btnOk = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		btnOk.transform.SetParent(helpRoot.transform.Find("HelpBox(Clone)").transform);
		btnOk.transform.localPosition = new Vector3(0f,-300f,-120f);
		btnOk.transform.localScale = new Vector3(1.5f,1.5f,1f);
		GameObject txt = btnOk.transform.Find("btnTxt").gameObject;
		Text text = txt.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		text.setTextWithID("ok");
	}

	/// <summary>
	/// Same as GenerateOkBtn but for Start4's "HelpBox1(Clone)" dialog, 100 units higher at y -200.
	/// </summary>
	void GenerateOkBtn2()
	{
		GameObject btnOk = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		btnOk.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		btnOk.transform.localPosition = new Vector3(0f,-200f,-120f);
		btnOk.transform.localScale = new Vector3(1.5f,1.5f,1f);
		GameObject txt = btnOk.transform.Find("btnTxt").gameObject;
		Text text = txt.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		text.setTextWithID("ok");
	}

	/// <summary>
	/// After 1.2 s it sets the button to 1.1 scale on x and y, then tweens back and forth between
	/// 1.1 and 1 every second. Because it ignores time scale, it keeps pulsing while the game is
	/// paused.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash(
			"x",1f,
			"y",1f,
			"time",1f,
			"ignoretimescale",true,
			"looptype",iTween.LoopType.pingPong
			)
		);
	}

	/// <summary>
	/// Tweens the button to scale 1 on x and y over 0.4 s, ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn,iTween.Hash(
			"x",1,
			"y",1,
			"time",0.4f,
			"ignoretimescale",true)
		);
	}

	/// <summary>
	/// OnEnable and OnDisable pair the subscriptions, so taps stop reaching this handler once the
	/// component is disabled or destroyed.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Routes tap releases on the board camera. A hit on "btnPurple(Clone)" finishes the tutorial,
	/// and a hit on "SkipBtn" jumps to Start3. Both require InputController.canInput.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Casts 10 units with mask 256 (1 << 8), so only colliders on layer 8 are hit.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10,256);
		if (hit.collider != null) {
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
                InputController.instance.DisableInputForDelay(0.5f);
                GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                // A hand pointer is only shown on the [4][2] candy when the stage is still
                // non-zero. After Skip the stage is 0, so the OK button shows no hand.
                if (GamePlay.instance.helpMatchEggStage !=0)
				{
					GameObject startTapHand = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/handParent"));
					HandAnimation.instance.startHandAnim(GamePlay.instance._BlockList[4][2]._Candy,0,0,5);
				}
				GamePlay.instance.helpMatchEggStage = 0;
				Invoke("finishThisHelp",0.5f);
			}
			// Skip restores the current step's board state from the two lists, re-adding 0.75
			// colliders and setting z back to 0. It then removes the hand, logs a "Skipped" event
			// and starts Start3, which skips its input wait because the stage is already 0.
			if(hit.transform.name.Equals("SkipBtn") && InputController.canInput)
			{
				GamePlay.instance.helpMatchEggStage = 0;
				if(AudioManager.isSoundEnabled)
				{
					GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
				}
				BlackBgHelp.instance.BlackBgBlockDisable();

				foreach(var target in blockColliderlist)
				{
					target.gameObject.AddComponent<BoxCollider2D>();
					target.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
				}
				foreach(var target in candyColliderlist)
				{
					target.localPosition = new Vector3(target.localPosition.x,target.localPosition.y,0);
				}
				candyColliderlist.Clear();
				blockColliderlist.Clear();
				InputController.instance.DisableInputForDelay(0.5f);
				if(hand != null)
				{
					Destroy(hand.gameObject);
					hand = null;
				}
				FlurryController.instance.LogFlurryEvent( "DOT_Tutorial_Level_"+(UserProfile.CurrentLevel).ToString(),"Tutorial_Status","Skipped",FlurryController.AnalyticsPlatforms.Flurry);
				StartCoroutine("Start3");
			}
		}
	}

	/// <summary>
	/// Lifts the dimming and starts callMe, which removes the tutorial.
	/// </summary>
	public void finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");


	}

	/// <summary>
	/// Sets the stage to 0 and removes the overlay. It shrinks whichever dialog exists, preferring
	/// the Start3 panel over HelpBox1, and after 0.1 s destroys all children. It then starts the
	/// hint, destroys helpRoot and removes this component, which ends its coroutines and
	/// unsubscribes the tap handler.
	/// </summary>
	IEnumerator callMe()
	{
		GamePlay.instance.helpMatchEggStage = 0;
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog;
		// If neither dialog name is found, Find returns null and the call below throws.
		if(helpRoot.transform.Find("HelpBox(Clone)") != null)
		{
			helpDialog = helpRoot.transform.Find("HelpBox(Clone)").gameObject;
		}
		else
		{
			helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		}
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash(
			"x",0.001f,
			"y",0.001f,
			"time",0.25f
			)
		);
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// MatchIndicator.StartHint runs only after the tutorial children are queued for
		// destruction.
		MatchIndicator.instance.StartHint();
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchEgg>());
	}
}
