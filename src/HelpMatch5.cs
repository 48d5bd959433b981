/*
 * Runs a three-step scripted tutorial over fixed cells of the GamePlay board, built under one
 * helpRoot object inside the UI canvas's GamePlay node. Start builds the first step. Each public
 * finish method, with the coroutine it starts, ends the current step: it undims the cells, returns
 * them to z 0 and re-adds the BoxCollider2D components that step removed, then sweeps helpRoot's
 * children and builds the next step. The calls must come in the order finish1Start2,
 * finish3Start4, finish4End, because each one finds objects by name and reuses the hand and candy
 * fields the step before left behind. The last coroutine waits for input to come back, destroys
 * helpRoot, logs a completion event and removes this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Expects to sit on the same GameObject as the GamePlay component that Start reads. Every cell is
/// addressed by fixed indices, so the board must have rows 3 to 5 and columns 1 to 5 in the rows
/// used.
/// </summary>
public class HelpMatch5 : MonoBehaviour {

	#region Variable

	/// <summary>
	/// Scratch reference reused for whichever cell is being moved or having its collider removed or
	/// re-added; it is always reassigned before use.
	/// </summary>
	Transform block;
	/// <summary>
	/// Set to each cell's candy in turn. Start2 and Start4 rely on its last value being the [4][3]
	/// candy when they reparent the hand under it.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recent mask; earlier masks are reached and destroyed as children of
	/// helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Container for every tutorial object. Its children are destroyed at each step change, and
	/// callMe destroys the container itself at the end.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// The dialog's handParent after it has been reparented under a candy, which takes it out of
	/// helpRoot. That is why finish3Start4 and finish4End destroy it themselves instead of relying
	/// on the child sweep.
	/// </summary>
	GameObject hand;
	/// <summary>
	/// Block transforms of the highlighted cells, used only to place masks at their x and y.
	/// </summary>
	Transform block1, block2;

	#endregion

	private void Start()
	{
		// Must run first: every later line reads GamePlay.instance, which is taken here from the
		// GamePlay component on this same GameObject.
		GamePlay.instance = transform.GetComponent<GamePlay>();	
		// Given a RectTransform so it can sit under the canvas's GamePlay node. Its local z of
		// -500 is the base depth for every tutorial object parented to it.
		helpRoot = new GameObject("HelpMatch5");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		// SetParent keeps the prefab's world position, so the statement after it keeps the
		// anchored x and y but sets local z to 0, putting the background on helpRoot's plane.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
			blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Input stays off until addHidePower turns it back on, about 1.1 s later.
		InputController.instance.DisableInput ();

		//For Background Mask
		block1 = GamePlay.instance._BlockList[3][3]._Block;
		// Each highlighted cell gets the same treatment: its block goes to z -2, its candy to
		// -2.5, and a BgBoxMask is placed at the block's x and y at z -5.5. finish1Start2 sets the
		// blocks and candies back to 0.
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,
			block1.localPosition.y,-5.5f);
		// [4][3] is the second cell of the pair, with [3][3], that is passed to candyHighlight at
		// the end of Start.
		block2 = GamePlay.instance._BlockList[4][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,
			block2.localPosition.y,-5.5f);
		// The remaining four cells of row 4 ([4][1], [4][2], [4][4], [4][5]) get the same z and
		// mask treatment but are not in the highlighted pair.
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,
			block.localPosition.y,-5.5f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,
			block.localPosition.y,-5.5f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,
			block.localPosition.y,-5.5f);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,
			block.localPosition.y,-5.5f);

		// BlackBgBlock receives the same six BlockManagers that were raised above.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		// Colliders are removed from five cells, [5][3] among them although it was not raised;
		// [3][3] and [4][3] keep theirs. finish1Start2 adds these five back.
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>()); 
		
		// The dialog is placed in two passes. First it goes to the character's world position,
		// then local x is shifted 100 left of that and y and z are fixed. For example, a character
		// at local x 40 in helpRoot leaves the dialog at (-60, 320, -7.6).
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x
			- 100f,
		                                              320f,-7.6f);
		helpDialog.transform.localScale=Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		// The text is set by ID. The steps show txt_help_match5_1, then _3, then _2, in that
		// order.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_match5_1");

		//tag position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (95,120);
		// These four positions are written into BlackBgHelp's shared instance at every step and
		// read back just below; only the pair for the current orientation is used.
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360,-5);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (115,245);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-35, 247);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		// Only LandscapeLeft and Portrait reposition the dialog. Any other orientation keeps the
		// position set above, and the tag keeps its prefab anchors and rotation.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            //tag
            TagRect.anchorMin = new Vector2(0.5f, 0);
			// Anchors the tag to the bottom centre of the dialog and turns it 90 degrees about z.
			// Both branches are the same apart from the positions they read.
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 90); 	
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
            //tag
            TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 90); 
		}
        //to allow ui on blackBg
        GameObject GoalRoot = GameUIController.instance.UICanvas.transform.Find("GamePlay/Top-Panel/Objective-Root/ObjectiveContainer").gameObject;
		// Each goal child ends on BackgroundLayer itself while everything beneath it is on
		// UILayer. The recursive call runs first, and the single-layer assignment then overrides
		// only the child. finish1Start2 moves the whole subtree back to BackgroundLayer.
		foreach (Transform child in GoalRoot.transform) {
			child.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UILayer"));
			child.gameObject.layer = LayerMask.NameToLayer("BackgroundLayer");
		}
		
		// Both coroutines, including BlackBgHelp's candyHighlight on the [3][3] and [4][3]
		// candies, are started on this component. Destroying it or deactivating its GameObject
		// therefore stops them.
		StartCoroutine (addHidePower ());
		StartCoroutine(BlackBgHelp.instance.candyHighlight(GamePlay.instance._BlockList[3][3]._Candy,
		                                       GamePlay.instance._BlockList[4][3]._Candy));
	}

	/// <summary>
	/// After 1 s it adds PowerHide to helpRoot. After another 0.1 s it shows the power and settings
	/// panels and re-enables input, so the player can act about 1.1 s after Start.
	/// </summary>
	IEnumerator addHidePower()
	{		
		yield return new WaitForSeconds (1f);
		helpRoot.AddComponent<PowerHide>();
		yield return new WaitForSeconds (0.1f);		
		GamePlayUI.instance.PowerPanelBottom.SetActive(true);
		GamePlayUI.instance.SettingsPanel.SetActive(true);
		InputController.instance.EnableInput();
	}

	/// <summary>
	/// Ends step one. It stops the highlight on the same pair Start highlighted and returns all six
	/// raised cells to z 0. It re-adds the five colliders at 0.75 by 0.75, then starts Start2 by
	/// name, which also lets StopCoroutine("Start2") stop it.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[3][3]._Candy,
		                                        GamePlay.instance._BlockList[4][3]._Candy);

		GameObject GoalRoot = GameUIController.instance.UICanvas.transform.Find("GamePlay/Top-Panel/Objective-Root/ObjectiveContainer").gameObject;
		foreach (Transform child in GoalRoot.transform) {
			child.gameObject.SetLayerRecursively (LayerMask.NameToLayer ("BackgroundLayer"));
		}
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		// Re-adds the colliders removed in Start. Each new one is sized 0.75 by 0.75, the same
		// size used in every step.
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		StartCoroutine ("Start2");
	}


	/// <summary>
	/// Tears down step one and builds step two, which singles out [4][3] alone.
	/// </summary>
	IEnumerator Start2()
	{
		// Unity gives instantiated copies a (Clone) suffix, which is how the earlier background
		// and dialog are found. If either is missing, Find returns null and the .gameObject access
		// throws.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so it stops writing to the dialog while iTween shrinks it
		// toward 0.05 by 0.15 over 0.25 s.
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		// Only 0.1 s of the 0.25 s shrink plays before the sweep below destroys the dialog.
		yield return new WaitForSeconds (0.1f);

		// Destroy takes effect at the end of the frame, so removing children while iterating
		// helpRoot does not disturb the loop. The masks go too, but the cells' z and colliders
		// were already restored by finish1Start2.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		// Input is switched off and then polled every frame until InputController.canInput is true
		// again. The next step therefore waits for other code to re-enable input.
		InputController.instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}

		// Input is disabled again once that happens, followed by a one-second pause before step
		// two appears.
		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (1f);

		//black bg
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		// Same background, dialog and orientation layout as in Start.
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
		    blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog2.transform.localPosition = new Vector3(helpDialog2.transform.localPosition.x
			- 100f,
		                                                  320f,-7.6f);
		helpDialog2.transform.localScale=Vector3.one;
		Text helpText2 = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText2.gameObject.AddComponent<LocaleText_uGUI>();
		helpText2.setTextWithID("txt_help_match5_3");

		//tag position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (95,120);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360,-5);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (115,245);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-35, 247);
		
		RectTransform TagRect2 = helpDialog2.transform.Find("tag").GetComponent<RectTransform>();
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			//tag
			TagRect2.anchorMin = new Vector2(0.5f, 0);
			TagRect2.anchorMax = new Vector2(0.5f, 0);
			TagRect2.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect2.localRotation = Quaternion.Euler (0, 0, 90); 	
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			//tag
			TagRect2.anchorMin = new Vector2(0.5f, 0);
			TagRect2.anchorMax = new Vector2(0.5f, 0);
			TagRect2.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect2.localRotation = Quaternion.Euler (0, 0, 90); 
		}
		
		//black bg mask
		block1 = GamePlay.instance._BlockList[4][3]._Block;
		// Only [4][3] is raised and masked here. candy is left pointing at that cell's candy,
		// which the hand uses below.
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y, -2f);		
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x,
			block1.localPosition.y, -5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		// Removes colliders from the four index neighbours of [4][3]: [3][3], [4][2], [5][3] and
		// [4][4]. finish3Start4 re-adds exactly these.
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		//For Hand Navigation
		hand = helpDialog2.transform.Find("handParent").gameObject;
		// Unity reports a destroyed object as null, so the check after this one-second wait skips
		// the hand if it was destroyed in the meantime.
		yield return new WaitForSeconds(1f);
		if(hand != null)
		{
			//For Hand Navigation
			hand.SetActive(true);
			// Reparenting under the [4][3] candy and zeroing the anchored position centres the
			// hand on that candy, with its own Image turned off. It also takes the hand out of
			// helpRoot, so later sweeps do not remove it.
			hand.transform.SetParent(candy);
			hand.GetComponent<Image>().enabled = false;
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0);
		}
		// Input returns only once step two is fully built.
		InputController.instance.EnableInput();	
	}
	
	/// <summary>
	/// Ends step two. hand must have been set by Start2, or the .gameObject access throws. It then
	/// returns [4][3] to z 0, re-adds the four colliders Start2 removed, and starts Start4 by name.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		Destroy (hand.gameObject);
		hand = null;
		block = GamePlay.instance._BlockList [4] [3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);	
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		StartCoroutine ("Start4");
	}
	
	/// <summary>
	/// Tears down step two and builds step three, which singles out the pair [4][3] and [4][4] and
	/// moves the hand in a loop.
	/// </summary>
	IEnumerator Start4()
	{		
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		// Unlike Start2, input comes back right away instead of waiting on canInput.
		InputController.instance.EnableInput ();

		//black bg
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		// Same layout code as the earlier steps.
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
		                                                                       blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog2.transform.localPosition = new Vector3(helpDialog2.transform.localPosition.x
		                                                  - 100f,
		                                                  320f,-7.6f);
		helpDialog2.transform.localScale=Vector3.one;
		Text helpText2 = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText2.gameObject.AddComponent<LocaleText_uGUI>();
		helpText2.setTextWithID("txt_help_match5_2");

		//tag position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (95,120);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360,-5);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (115,245);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-35, 247);
		
		RectTransform TagRect2 = helpDialog2.transform.Find("tag").GetComponent<RectTransform>();
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			//tag
			TagRect2.anchorMin = new Vector2(0.5f, 0);
			TagRect2.anchorMax = new Vector2(0.5f, 0);
			TagRect2.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect2.localRotation = Quaternion.Euler (0, 0, 90); 	
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			//tag
			TagRect2.anchorMin = new Vector2(0.5f, 0);
			TagRect2.anchorMax = new Vector2(0.5f, 0);
			TagRect2.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect2.localRotation = Quaternion.Euler (0, 0, 90); 
		}

		//For Hand Navigation 2
		block2 = GamePlay.instance._BlockList[4][4]._Block;
		// [4][4] is handled before [4][3] so that candy ends on the [4][3] candy, which the hand
		// is parented to below.
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y, -2f);		
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,
			block2.localPosition.y, -5.5f);


		//For Hand Navigation 1
		block1 = GamePlay.instance._BlockList[4][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y, -2f);		
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x,
		                                              block1.localPosition.y, -5.5f);

		//for Blackmask Block
		List<BlockManager> blockViewlist = new List<BlockManager>();
		// BlackBgBlock gets both cells of the pair; callMe later stops the highlight on the same
		// two candies.
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		// Removes colliders from the six index neighbours of the pair, not counting the pair
		// itself: [3][3], [3][4], [4][2], [4][5], [5][3] and [4][5]'s row-5 partner [5][4]. callMe
		// re-adds the same six.
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>()); 
		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>()); 

		//For hand Navigation
		hand = helpDialog2.transform.Find("handParent").gameObject;
		if(hand != null)
		{
			//For Hand Navigation
			hand.SetActive(true);
			hand.transform.SetParent(candy);
			// Here the hand child's Animator is stopped instead of hiding the Image, so the iTween
			// path below is the hand's only motion.
			hand.transform.Find("hand").GetComponent<Animator>().enabled = false;
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0);
		}
		// Moves the hand in the candy's local space from its centre to x 0.75, y 0 over 1 s at
		// linear speed. With loop type loop, it jumps back to the centre and repeats.
		iTween.MoveTo(hand, iTween.Hash("x", 0.75f, "y", 0, "looptype", iTween.LoopType.loop, "time", 1f, "easetype", "linear", "islocal", true));
	}
	
	/// <summary>
	/// Ends step three. It clears the background block, destroys the hand if it still exists, and
	/// hands off to callMe.
	/// </summary>
	public void finish4End()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		if(hand != null)
		{
			Destroy (hand.gameObject);hand = null;
		}
        StartCoroutine ("callMe");
	}
	
	/// <summary>
	/// Final teardown. It stops the pair's highlight, shrinks and sweeps the dialog as the earlier
	/// steps do, returns [4][3] and [4][4] to z 0, and re-adds the six colliders Start4 removed.
	/// </summary>
	IEnumerator callMe()
	{
		BlackBgHelp.instance.stopCandyHighlight (GamePlay.instance._BlockList [4] [3]._Candy,
		                                        GamePlay.instance._BlockList [4] [4]._Candy);
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		block = GamePlay.instance._BlockList [4] [3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);	
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);	
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();		
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		// As in Start2, input is switched off and this coroutine waits each frame for other code
		// to turn it back on before removing helpRoot.
		InputController.instance.DisableInput();	
		while(!InputController.canInput)
		{
			yield return null;
		}
		Destroy (helpRoot);
		// The event name appends the current level, so level 12 logs DOT_Tutorial_Level_12 with
		// Tutorial_Status set to Completed.
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel,"Tutorial_Status","Completed",FlurryController.AnalyticsPlatforms.Flurry);
		// Removing this component last ends the tutorial; nothing after this point starts another
		// step.
		Destroy (transform.GetComponent<HelpMatch5> ());	
	}
}
