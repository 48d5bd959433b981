/*
 * Runs a two-stage tutorial on the match board. Each stage dims the screen and brings five board
 * cells forward in depth, each with a mask behind it. It strips the colliders from every
 * orthogonal neighbour of one highlighted candy pair, except the pair itself, and shows a
 * localized help dialog. Start builds stage one around cells [1][1] and [2][1]; finish1Start2
 * restores those cells and runs Start2, which builds stage two around [6][7] and [7][7].
 * finish2Start3 restores them and ends through finishThisHelp, and a tap on a "btnPurple(Clone)"
 * collider reaches the same ending. All overlay objects live under helpRoot, which callMe destroys
 * together with this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatchDrop : MonoBehaviour {

	/// <summary>
	/// Scratch reference, reassigned to each cell's block transform in turn, so it only ever holds
	/// the last one touched.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell currently being moved.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reachable only as children of
	/// helpRoot, which is how they get destroyed.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object; Start2 and callMe find the black background and the dialog
	/// under it by their "(Clone)" names.
	/// </summary>
	GameObject helpRoot;

	GameObject hand;

	/// <summary>
	/// Set once in Start to the blocks of [1][1] and [2][1]; the later methods reach those cells
	/// through _BlockList instead.
	/// </summary>
	Transform block1; 
	Transform block2; 

	/// <summary>
	/// Assigned in Start and used by OnTouchUpEvent to turn screen positions into rays.
	/// </summary>
	private Camera boardCam;

	void Start() {
		boardCam = GameProcess.instance.boardCam;

		// Replaces the shared GamePlay instance with the one on this GameObject, so every
		// _BlockList lookup below reads the board that owns this component.
		GamePlay.instance = GetComponent<GamePlay> ();

		helpRoot = new GameObject ("HelpMatchDrop");
		helpRoot.AddComponent<RectTransform> ();
		// Parented under the canvas child named "GamePlay"; Find returns null if that child is
		// missing, leaving helpRoot at the scene root.
		helpRoot.transform.SetParent (LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find ("GamePlay"));
		// Depth -440 (-400 - 40) in the GamePlay panel's local space.
		helpRoot.transform.localPosition = new Vector3 (0, 0, -400 - 40);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();

		//black bg
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y and only zeroes the depth, because SetParent without
		// worldPositionStays = false preserves world position and can carry an unwanted z.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
        
        // Each highlighted cell follows the same three steps: block to z -2, its candy to z -2.5,
        // and a BgBoxMask at the block's x,y at z -5.5 under helpRoot. These depths set the cell's
        // stacking against the black background at z 0.
        block1 = GamePlay.instance._BlockList [1] [1]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList [2] [1]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList [2] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Cell [4][4] is lifted and masked like the others but has no candy moved.
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        //Help bg block tap.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        // Hands the five lifted cells to BlackBgHelp, the same list finish1Start2 undoes after
        // BlackBgBlockDisable.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Removes colliders from [2][0], [2][2], [1][0], [0][1], [1][2] and [3][1], which are all
        // the orthogonal neighbours of [1][1] and [2][1] except each other. Destroy takes effect
        // at the end of the frame.
        block = GamePlay.instance._BlockList [2] [0]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [2] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [1] [0]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [0] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [1] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [3] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

        //Help 1 dialog
        //load here
        GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		// Starts at the girl character's world position, then the next line keeps only its local x
		// (shifted by -100) and fixes y at 320 and z at -7.6.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x-100f, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        Transform girl = helpDialog.transform.Find ("girl");
        // Moves the portrait inside the dialog; Start2 builds its dialog without this step.
        girl.localPosition = new Vector3 (-2.84f, 0.27f, girl.localPosition.z);

        GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text> ();
		// The locale component is added before setTextWithID so the text can be set by ID on this
		// Text.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_drop_1");

        // Dialog and tag positions for each orientation are stored on the shared BlackBgHelp
        // instance; Start2 writes the same four values again.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360f, 43f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);

        RectTransform TagRect = helptextObj.transform.parent.Find("tag").GetComponent<RectTransform>();
        // Only LandscapeLeft and Portrait are handled; any other orientation keeps the local
        // position from above and leaves the tag untouched.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            // In landscape the tag is anchored at bottom centre of its parent and rotated 90
            // degrees.
            TagRect.anchorMin = new Vector2(0.5f, 0.0f);
            TagRect.anchorMax = new Vector2(0.5f, 0.0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        LannoLin.Controllers.InputController.instance.EnableInput ();

		// The highlight coroutine runs on this component, so Unity stops it when this component is
		// destroyed or its GameObject is deactivated.
		StartCoroutine (BlackBgHelp.instance.candyHighlight (GamePlay.instance._BlockList[1][1]._Candy, GamePlay.instance._BlockList[2][1]._Candy));
	}

	/// <summary>
	/// Undoes Start: it disables the background block, stops the pair highlight, returns the five
	/// cells to depth 0 and restores the six removed colliders, then starts stage two.
	/// </summary>
	public void finish1Start2()
	{
        BlackBgHelp.instance.BlackBgBlockDisable();
        BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[1][1]._Candy, GamePlay.instance._BlockList[2][1]._Candy);
        block = GamePlay.instance._BlockList [1] [1]._Block;
		// Depth is set to 0 outright rather than to any value saved in Start.
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [2] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		block = GamePlay.instance._BlockList [2] [0]._Block;
		// Each restored collider is a 0.75 by 0.75 box in the block's local units.
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [2] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [0]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [0] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
        // Started by name, so renaming Start2 breaks this call at runtime without a compile error.
        StartCoroutine("Start2");
	}

    /// <summary>
    /// Tears down stage one's overlay, holds input for a second, then builds stage two's overlay
    /// with the same steps Start uses but on the [6][7]/[7][7] pair.
    /// </summary>
    IEnumerator Start2()
    {
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Find returns null if no "HelpBox1(Clone)" exists under helpRoot, and reading .gameObject
        // then throws.
        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is turned off so it cannot overwrite the scale iTween animates next.
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        // After 0.1 s the dialog is destroyed below, so the 0.25 s shrink is only partly shown.
        yield return new WaitForSeconds(0.1f);

        // Destroy is deferred, so iterating helpRoot while destroying its children is allowed;
        // this clears the old dialog and every stage-one mask.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Waits until InputController.canInput reports true, then disables input again and keeps
        // it off for one second before enabling it.
        InputController.instance.DisableInput();
        while (!InputController.canInput) yield return null;
        InputController.instance.DisableInput();
        yield return new WaitForSeconds(1f);

        InputController.instance.EnableInput();
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform  );
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Rebuilt from the same prefab and text ID "txt_help_drop_1" as in Start, so it is again
        // named "HelpBox1(Clone)", which callMe later finds.
        GameObject helpDialog2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog2.transform.SetParent(helpRoot.transform);
        helpDialog2.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog2.transform.localPosition = new Vector3(helpDialog2.transform.localPosition.x-100f, 320f, -7.6f);
        helpDialog2.transform.localScale = Vector3.one;

        GameObject helptextObj = helpDialog2.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_drop_1");


        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360f, 43f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);

        RectTransform TagRect = helptextObj.transform.parent.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0.0f);
            TagRect.anchorMax = new Vector2(0.5f, 0.0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // [4][4] is lifted and masked again with no candy, as in stage one.
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Stage two's candy cells get the same depths as stage one: block -2, candy -2.5, mask
        // -5.5.
        block = GamePlay.instance._BlockList[7][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[7][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[6][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[6][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[7][8]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[7][8]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[7][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[7][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        //Help bg block tap.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][8]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][7]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);


        // Removes colliders from [5][7], [6][6] and [6][8] (neighbours of [6][7]) and from [7][6],
        // [7][8] and [8][7] (neighbours of [7][7]), leaving the two highlighted cells as the only
        // hittable pair.
        block = GamePlay.instance._BlockList [5] [7]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        block = GamePlay.instance._BlockList [6] [6]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        block = GamePlay.instance._BlockList [6] [8]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        block = GamePlay.instance._BlockList [7] [6]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        block = GamePlay.instance._BlockList [7] [8]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        block = GamePlay.instance._BlockList [8] [7]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());

        // Highlights the pair whose neighbours lost their colliders.
        StartCoroutine (BlackBgHelp.instance.candyHighlight (GamePlay.instance._BlockList[6][7]._Candy, GamePlay.instance._BlockList[7][7]._Candy));
    }

	/// <summary>
	/// Undoes Start2's cell changes in the same way finish1Start2 undoes Start's, then runs the
	/// shared ending instead of a further stage.
	/// </summary>
	public void finish2Start3()
	{
        BlackBgHelp.instance.BlackBgBlockDisable();
        BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[6][7]._Candy, GamePlay.instance._BlockList[7][7]._Candy);
        block = GamePlay.instance._BlockList [7] [7]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[7][7]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);


		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[7][6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [6] [7]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[6][7]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList [7] [8]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[7][8]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,0f);


		// Restores the six colliders removed in Start2, with the same 0.75 by 0.75 size.
		block = GamePlay.instance._BlockList [5] [7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [6]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [8]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [6]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [8]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [8] [7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		finishThisHelp();
	}

	void EnableOkBtn(GameObject okBtn){
		// With "ignoretimescale" the scale-up to 1 over 0.4 s still runs while Time.timeScale is
		// 0.
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	void OnEnable(){
		// Touch release and mouse release both go to the same handler.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable(){
		// Resets the stage counter and unsubscribes; because callMe destroys this component, this
		// runs on teardown and stops the gesture events from reaching it.
		GamePlay.instance.helpMatchDropStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void OnTouchUpEvent(Vector2 pos){
		// Casts from the board camera, not the UI camera, so only objects seen by boardCam can be
		// hit.
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Mask 256 is 1 << 8, so only colliders on layer 8 within 10 units of the ray origin are
		// tested.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10f, 256);
		// Both the object name and InputController.canInput must pass; a tap while input is
		// disabled is ignored.
		if (hit.collider != null && hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
			// Input is blocked for the same 0.5 s the teardown waits, so no second tap can queue
			// another finishThisHelp.
			InputController.instance.DisableInputForDelay (0.5f);
			GamePlay.instance.helpMatchDropStage = 0;
			Invoke ("finishThisHelp", 0.5f);
		}
	}

	/// <summary>
	/// Shared ending, reached from finish2Start3 and from the delayed Invoke in OnTouchUpEvent.
	/// </summary>
	public void finishThisHelp()
	{
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("callMe");
	}

    /// <summary>
    /// Repeats Start2's dialog shrink and child cleanup, then destroys the overlay root and this
    /// component. Like Start2, it needs a "HelpBox1(Clone)" under helpRoot.
    /// </summary>
    IEnumerator callMe()
    {
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        yield return new WaitForSeconds(0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Destroying helpRoot also removes any children still pending.
        Destroy(helpRoot);
        // Removing this component triggers OnDisable, which unsubscribes the gesture handlers and
        // zeroes helpMatchDropStage.
        Destroy(transform.GetComponent<HelpMatchDrop>());
    }

}
