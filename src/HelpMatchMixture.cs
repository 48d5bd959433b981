/*
 * Runs a two-step board tutorial in which two candies are matched. Each step dims the board
 * through BlackBgHelp, moves five cells forward in z, places a mask under each, shows a localized
 * help box, and highlights the candy pair. Start builds step one. finish1Start2 restores those
 * cells and their colliders, then starts Start2, which clears helpRoot and builds step two.
 * finish3Start4 restores step two and calls finishThisHelp, whose callMe coroutine destroys the
 * help objects and this component; a tap on the purple button also leads to finishThisHelp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using System;

/// <summary>
/// Start dereferences the GameProcess, GameUIController, BlackBgHelp, InputController,
/// OrientationDetector and GamePlayUI instances, so each must exist before it runs.
/// </summary>
public class HelpMatchMixture : MonoBehaviour
{
	/// <summary>
	/// Scratch reference, reassigned to the next cell's block before each use; it carries no state
	/// between methods.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference, reassigned to the next cell's candy transform before each use.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; the masks are removed by destroying helpRoot's
	/// children, not through this field.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every help object; Start2 and callMe find the help box and dark background under
	/// it by their "(Clone)" instance names.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// Set to the first highlighted block of the current step before its mask is placed.
	/// </summary>
	Transform block1;
	Transform block2;
	/// <summary>
	/// Turns touch positions into board rays in OnTouchUpEvent. It is assigned only in Start, which
	/// Unity calls after OnEnable has already subscribed that handler.
	/// </summary>
	Camera boardCam;
	void Start ()
	{
		boardCam = GameProcess.instance.boardCam;
		// Replaces the shared GamePlay instance with the one on this GameObject, so this component
		// must sit beside a GamePlay component; otherwise every _BlockList access below fails.
		GamePlay.instance = transform.GetComponent<GamePlay> ();

		helpRoot = new GameObject("HelpMatchMixture");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		// Every help object is placed in this root's local space, so its -440 z offset moves all
		// of them together.
		helpRoot.transform.localPosition = new Vector3(0.0f,0.0f,-440.0f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		var bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		bg.transform.SetParent (helpRoot.transform);
		// Keeps the background's anchored x and y but sets its z to 0 on helpRoot's plane.
		bg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg.GetComponent<RectTransform> ().anchoredPosition.x, bg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		// Each highlighted cell gets the same treatment: block to z -2, candy to -2.5 so it sits
		// ahead of its block, and a BgBoxMask under helpRoot at the block's x and y with z -5.5.
		// finish1Start2 sets these same five cells back to z 0.
		block1 = GamePlay.instance._BlockList[1][2]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);



		// The second cell of the highlighted pair; [0][2] and [1][2] are the two candies
		// highlighted at the end of Start.
		block2 = GamePlay.instance._BlockList[0][2]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);

		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		// [0][1] and [0][3] lie either side of [0][2] along the second index.
		block = GamePlay.instance._BlockList[0][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[0][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// [3][1] does not lie beside the pair, and step two raises it again.
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Load back ground
		List<BlockManager> list = new List<BlockManager>();
		// Same five cells, in the same order as above, handed to BlackBgHelp to build the dark
		// overlay around them.
		list.Add (GamePlay.instance._BlockList[1][2]);
		list.Add (GamePlay.instance._BlockList[0][2]);
		list.Add (GamePlay.instance._BlockList[0][1]);
		list.Add (GamePlay.instance._BlockList[0][3]);
		list.Add (GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.BlackBgBlock(list);



		//Remove Box collider
		block = GamePlay.instance._BlockList[0][1]._Block;
		// Removes colliders from the cells either side of [0][2] and [1][2] along the second
		// index, so Physics2D raycasts stop hitting them. Destroy takes effect at the end of the
		// frame. finish1Start2 adds new colliders of size 0.75 by 0.75.
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[0][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[1][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [1] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());


		/* HelpBox */
		var help = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		help.transform.SetParent (helpRoot.transform);
		// The world position is copied from the character first, so only the x coordinate follows
		// it. The next line shifts x left by 100 and fixes y at 320 and z at -7.6.
		help.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		help.transform.localPosition = new Vector3 (help.transform.localPosition.x - 100f, 320f, -7.6f);

		help.transform.localScale = Vector3.one;

		var helpText = help.transform.Find ("HelpText").GetComponent<UnityEngine.UI.Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		// Loads the first step's text by localization ID; the added LocaleText_uGUI component sits
		// on the same text object.
		LocalizationExtention.setTextWithID (helpText, "txt_help_mixture_1");

		// Written to the shared BlackBgHelp instance; Start2 writes the same four values again for
		// step two.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360f, 43f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100f, 247f);

		RectTransform TagRect = help.transform.Find("tag").GetComponent<RectTransform>();

		// In LandscapeRight the box moves to (-360, 43), and its tag is anchored bottom-centre at
		// (-100, 247) and turned 90 degrees. In Portrait only the box moves, to (-100, 342). Any
		// other orientation keeps the position derived from the character.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			help.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0f);
			TagRect.anchorMax = new Vector2(0.5f,0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0f,0f,90f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			help.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}



		InputController.instance.EnableInput();
		// The highlight coroutine belongs to BlackBgHelp but is run by this MonoBehaviour, so it
		// stops if this component is disabled or destroyed.
		StartCoroutine(BlackBgHelp.instance.candyHighlight(GamePlay.instance._BlockList[0][2]._Candy, GamePlay.instance._BlockList[1][2]._Candy));
	}

	/// <summary>
	/// Ends step one. It dims nothing further, stops the highlight on the same pair it started on,
	/// returns the five step-one cells to z 0, restores the four removed colliders, and then starts
	/// step two.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[0][2]._Candy, GamePlay.instance._BlockList[1][2]._Candy);
		block = GamePlay.instance._BlockList[1][2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy  = GamePlay.instance._BlockList[1][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block =  GamePlay.instance._BlockList[0][2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy  = GamePlay.instance._BlockList[0][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[0][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[0][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[0][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		// AddComponent puts a fresh collider back on each cell that lost one in Start, sized 0.75
		// by 0.75.
		block = GamePlay.instance._BlockList[0][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[0][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[1][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Started by name, so renaming Start2 breaks this call without a compile error.
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Clears step one from helpRoot, holds input for a moment, and then builds step two on the
	/// same root.
	/// </summary>
	IEnumerator Start2()
	{
		// The background may already be gone, so its lookup is checked. The help box lookup below
		// is not checked and throws if the box is missing.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
						
		GameObject help = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is turned off first so only the iTween scale acts on the box while it
		// shrinks.
		help.GetComponent<Animator>().enabled = false;


		iTween.ScaleTo(help, iTween.Hash("x", 0.05F, "y", 0.15F, "time", 0.25F));
		// The shrink is set for 0.25 s, but the children are destroyed after 0.1 s, so only 40% of
		// it is seen.
		yield return new WaitForSeconds(0.1f);
		// Destroys every child of helpRoot, including the masks and the help box, but keeps
		// helpRoot itself for step two.
		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}
		InputController.instance.DisableInput();
		// The loop ends only once InputController.canInput reads true, so step two is not built
		// while input is blocked. Input is then held off for 1 s and enabled again.
		while (InputController.canInput == false) {
			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds (1f);
		InputController.instance.EnableInput();
		// Step two is built the same way as step one, with the same prefabs, offsets and
		// orientation rules, and with the text ID "txt_help_mixture_2".
		var bg2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		bg2.transform.SetParent (helpRoot.transform);
		bg2.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg2.GetComponent<RectTransform> ().anchoredPosition.x, bg2.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		GameObject help2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		help2.transform.SetParent (helpRoot.transform);
		help2.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		help2.transform.localPosition = new Vector3 (help2.transform.localPosition.x - 100f, 320f, -7.6f);

		help2.transform.localScale = Vector3.one;

		var help2Text = help2.transform.Find ("HelpText").GetComponent<UnityEngine.UI.Text> ();
		help2Text.gameObject.AddComponent<LocaleText_uGUI> ();
		LocalizationExtention.setTextWithID (help2Text, "txt_help_mixture_2");

		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360f, 43f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100f, 247f);

		RectTransform TagRect2 = help2.transform.Find("tag").GetComponent<RectTransform>();

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			help2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect2.anchorMin = new Vector2(0.5f,0f);
			TagRect2.anchorMax = new Vector2(0.5f,0f);
			TagRect2.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect2.localRotation = Quaternion.Euler(0f,0f,90f);
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			help2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		// Step two's cell pair is [0][6] and [1][6], with [0][5] and [0][7] beside [0][6]. The
		// same z values are used: -2 for blocks, -2.5 for candies and -5.5 for masks.
		block1 = GamePlay.instance._BlockList[1][6]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);



		block2 = GamePlay.instance._BlockList[0][6]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);

		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[0][7]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[0][7]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// [3][1] is raised in both steps; finish3Start4 lowers it again.
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2.0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Load back ground
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add (GamePlay.instance._BlockList[0][6]);
		blockViewlist.Add (GamePlay.instance._BlockList[0][5]);
		blockViewlist.Add (GamePlay.instance._BlockList[0][7]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);



		//Remove Box collider
		block = GamePlay.instance._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[0][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [1] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [1] [7]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		// The coroutine is run by this component, as in Start.
		StartCoroutine(BlackBgHelp.instance.candyHighlight(GamePlay.instance._BlockList[0][6]._Candy, GamePlay.instance._BlockList[1][6]._Candy));

	}

	/// <summary>
	/// Ends step two, mirroring finish1Start2 for the step-two cells and colliders. Instead of
	/// building another step, it hands off straight to finishThisHelp.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[0][6]._Candy, GamePlay.instance._BlockList[1][6]._Candy);
		block = GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy  = GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block =  GamePlay.instance._BlockList[0][6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy  = GamePlay.instance._BlockList[0][6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[0][7]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[0][7]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[0][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[0][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		finishThisHelp ();
	}

	void EnableOkBtn(GameObject okBtn)
	{
		// ignoretimescale lets the 0.4 s scale to (1, 1) run even when Time.timeScale is 0.
		iTween.ScaleTo(okBtn,iTween.Hash("x",1,"y",1,"time",0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// Mouse or touch events
	/// </summary>
	void OnEnable()
	{
		// Touch-up and right-button-up events go to the same handler. OnDisable removes both, so
		// the handler is not called after this component is disabled or destroyed.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable()
	{
		// Also runs when callMe destroys this component, so the stage counter is reset to 0
		// whenever the help ends that way.
		GamePlay.instance.helpMatchMixtureStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void OnTouchUpEvent(Vector2 pos)
	{
		var ray = boardCam.ScreenPointToRay(pos);
		// Casts at most 10 units and only against layer 8, because the mask 1 << 8 equals 256.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);
		if(hit.collider!=null)
		{		
			// Unity appends "(Clone)" to instantiated objects, so this match only works for a
			// button created from a prefab named btnPurple. It is also ignored while input is off.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				// Input is blocked for 0.5 s, the same delay as the Invoke below, so a second tap
				// cannot queue another finishThisHelp.
				InputController.instance.DisableInputForDelay(0.5f);
				GamePlay.instance.helpMatchNewGiftStage = 0;
				Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Hides the dark overlay and starts the teardown by name; both finish3Start4 and the button
	/// tap arrive here.
	/// </summary>
	public void finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");
	}

	/// <summary>
	/// Same opening as Start2: remove the background if present, stop the Animator, and shrink the
	/// box. Then it removes helpRoot and this component instead of building another step.
	/// </summary>
	IEnumerator callMe()
	{
		if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject help = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		help.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(help, iTween.Hash("x", 0.05F, "y", 0.15F, "time", 0.25F));
		yield return new WaitForSeconds(0.1f);

		foreach(Transform child in helpRoot.transform){
			Destroy(child.gameObject);
		}
		// Destroying helpRoot would also take its children. Destroying this component triggers
		// OnDisable, which unsubscribes the touch handlers and resets helpMatchMixtureStage.
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchMixture>());

	}
}
