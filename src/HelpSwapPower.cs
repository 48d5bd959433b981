/*
 * Runs a staged tutorial for using a power. Start builds a UI overlay under helpRoot with a dim
 * background and a help dialog, leaves one power button visible and puts an animated hand on it.
 * Public methods move the stages on: finish1Start2 runs Start2, which spotlights one board cell
 * and removes the colliders of its neighbours. On hammerLevel, finishHelp1 then leads through
 * finishHelp to callMe. Other levels go through secondHandCall to a second cell, then through
 * finishHelp1, finishHelp and swapDone to a closing message whose OK tap reaches callMe, which
 * removes the overlay and this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using LannoLin;
using DG.Tweening;
using UnityEngine.UI;

public class HelpSwapPower : MonoBehaviour {

    /// <summary>
    /// Scratch references to board cell transforms and candy transforms. Each use reassigns them,
    /// so they hold only the cell touched last.
    /// </summary>
    Transform block, candy;
    /// <summary>
    /// helpRoot is created in Start and parents every overlay object, so clearing its children
    /// clears a stage. hand is the current dialog's handParent child; it is moved onto targets and
    /// set to null once destroyed, so later null checks skip it. maskBg is overwritten by each new
    /// mask, and earlier masks stay under helpRoot.
    /// </summary>
    private GameObject maskBg,helpRoot,hand;
    /// <summary>
    /// block1 is the cell highlighted by Start2 and block2 the cell highlighted by secondHandCall.
    /// The hand is parented to them so it sits on the cell.
    /// </summary>
    Transform block1, block2;
    /// <summary>
    /// Camera used by OnTouchUpEvent to turn screen positions into rays.
    /// </summary>
    Camera boardCam;
    /// <summary>
    /// Level number compared with UserProfile.CurrentLevel throughout. When they are equal, the
    /// Power-2 path runs with the single cell [3][3]. Any other level takes the Power-3 path with
    /// cells [1][2] and [5][3].
    /// </summary>
    int hammerLevel = 16;

	// Use this for initialization
	void Start () {
        // Caches the board camera and points the static GamePlay.instance at the GamePlay
        // component on this same object; every later _BlockList lookup reads it.
        boardCam = GameProcess.instance.boardCam;
		GamePlay.instance = transform.GetComponent<GamePlay>();

        // Root for all tutorial UI, placed under the canvas's GamePlay child at z -500 with unit
        // scale. The RectTransform is added before parenting so the root is a UI element inside
        // the canvas.
        helpRoot = new GameObject("HelpSwapPower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay"));
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// The anchored x and y of the dim background are kept, and only its z is reset to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
            blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
		// The dialog is first moved to the girl character's world position. Its local x is then
		// shifted left by 100, and y and z are fixed. For example, a local x of 40 ends at -60,
		// with y 320 and z -7.6. The orientation branch below overrides x and y for LandscapeLeft
		// and Portrait.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(370, 210);
        
        // The prefab's girl portrait child is switched on for this dialog.
        GameObject girl = helpDialog.transform.Find("girl1").gameObject;
        girl.SetActive(true);

        GameObject textObj = helpDialog.transform.Find("HelpText").gameObject;
        textObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320,200);
        Text text = textObj.GetComponent<Text>();
        // LocaleText_uGUI is attached before setTextWithID fills the text by its string id.
        text.gameObject.AddComponent<LocaleText_uGUI>();
        text.setTextWithID("txt_help_swappower_1");

        
        // An empty block list is handed over, since this stage targets the power panel rather than
        // a board cell.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // These positions are stored on BlackBgHelp.instance and read just below to place the
        // dialog and its tag.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-110f, -300f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(110f, -131f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, 9f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, 9f);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
        // its position from above. In Portrait the tag keeps its prefab position.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        InputController.instance.EnableInput();
		// showPower runs 0.1 seconds later. handAnim starts now, but it waits 0.3 seconds and then
		// 1 more second before showing the hand, so the panel is already visible when the hand is
		// placed on it.
		Invoke ("showPower", 0.1f);
		StartCoroutine (handAnim(helpDialog));
	}

	/// <summary>
	/// Opens the power panel and hides each entry whose name does not contain the path's digit: "2"
	/// on hammerLevel, "3" otherwise. For example, on other levels Power-3 stays and Power-2 is
	/// hidden. The test is a substring match, so any name holding that digit stays visible.
	/// finishHelp later reactivates every entry.
	/// </summary>
	void showPower(){
        GamePlayUI.instance.ShowPowerPanel();
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
            {
                if (!PowerPanel.instance.powersList[i].name.Contains("2"))
                {
                    PowerPanel.instance.powersList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
            {
                if (!PowerPanel.instance.powersList[i].name.Contains("3"))
                {
                    PowerPanel.instance.powersList[i].gameObject.SetActive(false);
                }
            }
        }
			
	}


	/// <summary>
	/// Waits 0.3 seconds, then moves PowerPanelBottom to the last sibling so it is drawn after its
	/// siblings. After another second the dialog's hand is moved onto the Power-2 or Power-3 button
	/// at offset (60, -20).
	/// </summary>
	IEnumerator handAnim(GameObject helpDialog)
    {

        yield return new WaitForSeconds(0.3f);
        GamePlayUI.instance.PowerPanelBottom.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1f);

        if (hand != null)
        {
            hand.SetActive(true);
            if (UserProfile.CurrentLevel == hammerLevel)
            {
                hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-2"));
            }
            else
            {
                hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-3"));
            }

            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -20);
        }
        
    }


	/// <summary>
	/// Ends the first stage. It releases the blocker and destroys the hand, nulling the field so
	/// finishHelp1 and finishHelp skip it. It then starts Start2 by name.
	/// </summary>
	public void finish1Start2(){
        BlackBgHelp.instance.BlackBgBlockDisable();
        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }
        StartCoroutine ("Start2");
	}

	/// <summary>
	/// Second stage. It tears down the first overlay, rebuilds a dim background, a spotlight on one
	/// board cell and a dialog, and finally moves the new dialog's hand onto that cell.
	/// </summary>
	IEnumerator Start2(){
		GamePlayUI.instance.HidePowerPanel();
        
		// The null check skips the destroy when no background clone is present.
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
			
		GameObject oldHelpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is turned off before iTween shrinks the dialog toward 0.05 by 0.15 over
		// 0.25 seconds. Every helpRoot child, the dialog included, is destroyed after only 0.1
		// seconds, so the shrink is cut short.
		oldHelpDialog.GetComponent<Animator> ().enabled = false;
        iTween.ScaleTo(oldHelpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds (0.1f);
		// Destroy takes effect at the end of the frame, so removing children while iterating
		// helpRoot.transform does not disturb the loop.
		foreach (Transform availableGems in helpRoot.transform)
			Destroy (availableGems.gameObject);

        // Input is disabled and, after a zero-second yield lets a frame pass, enabled again.
        InputController.instance.DisableInput();

        InputController.instance.DisableInput();
        yield return new WaitForSeconds(0f);
        InputController.instance.EnableInput();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
            blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // On hammerLevel only cell [3][3] is moved to z -2. A BgBoxMask is placed at its local x
        // and y with z -5.5, and a one-element list with that cell goes to the blocker. finishHelp
        // puts the z back to 0.
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            block1 = GamePlay.instance._BlockList[3][3]._Block;
            block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);

            maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
            maskBg.transform.SetParent(helpRoot.transform);
            maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
            List<BlockManager> blockViewlist = new List<BlockManager>();
            blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
            BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        }
        else
        {
            // Other levels highlight cell [1][2] the same way. Its candy is also moved to z -2.5,
            // 0.5 beyond the block's -2.
            block1 = GamePlay.instance._BlockList[1][2]._Block;
            block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);


            candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
            candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

            maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
            maskBg.transform.SetParent(helpRoot.transform);
            maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
            List<BlockManager> blockViewlist = new List<BlockManager>();
            blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
            BlackBgHelp.instance.BlackBgBlock(blockViewlist);


            // The BoxCollider2D is removed from the four cells sharing an edge with [1][2]:
            // [1][1], [1][3], [0][2] and [2][2]. 2D raycasts can then no longer hit them.
            // finishHelp adds new 0.75-by-0.75 colliders back.
            block = GamePlay.instance._BlockList[1][1]._Block;
            Destroy(block.GetComponent<BoxCollider2D>());

            block = GamePlay.instance._BlockList[1][3]._Block;
            Destroy(block.GetComponent<BoxCollider2D>());

            block = GamePlay.instance._BlockList[0][2]._Block;
            Destroy(block.GetComponent<BoxCollider2D>());

            block = GamePlay.instance._BlockList[2][2]._Block;
            Destroy(block.GetComponent<BoxCollider2D>());
        }


        
        // Placement matches the first dialog in Start: the girl's position, then x shifted left by
        // 100, y 320 and z -7.6. Unlike Start, the prefab's size is kept.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The message id follows the path: txt_help_swappower_2 on hammerLevel, _3 otherwise.
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            helpText.setTextWithID("txt_help_swappower_2");
        }
        else
        {
            helpText.setTextWithID("txt_help_swappower_3");
        }

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360f, 47f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100f, 247f);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();


        // In LandscapeLeft the tag is anchored at the dialog's bottom centre, moved to (-100, 247)
        // and turned 90 degrees. Portrait only moves the dialog.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);

            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Both paths wait one second and then parent the hand to block1 at its origin, so it sits
        // on the highlighted cell.
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            hand = helpDialog.transform.Find("handParent").gameObject;
            yield return new WaitForSeconds(1f);

            if (hand != null)
            {
                hand.SetActive(true);
                hand.transform.SetParent(block1);
                hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
            }
        }
        else
        {
            hand = helpDialog.transform.Find("handParent").gameObject;
            yield return new WaitForSeconds(1f);

            if (hand != null)
            {
                hand.SetActive(true);
                hand.transform.SetParent(block1);
                hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
            }
        }

    }

    /// <summary>
    /// Ends the highlighted-cell stage. It releases the blocker, destroys the hand and, 0.5 seconds
    /// later, runs finishHelp.
    /// </summary>
    public void finishHelp1(){
        BlackBgHelp.instance.BlackBgBlockDisable();
        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }
        Invoke("finishHelp", 0.5f);
        
    }

	/// <summary>
	/// Undoes the tutorial's board changes and branches to the closing step. Showing all power
	/// entries restores what showPower hid.
	/// </summary>
	public void finishHelp(){
        BlackBgHelp.instance.BlackBgBlockDisable();
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
        {
            PowerPanel.instance.powersList[i].gameObject.SetActive(true);
        }
        // hammerLevel only needs cell [3][3] put back to z 0 before callMe removes the tutorial.
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            if (hand != null)
            {
                Destroy(hand.gameObject);
                hand = null;
            }

            block = GamePlay.instance._BlockList[3][3]._Block;
            block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        }
        else
        {
            // Other levels reset both highlighted cells, [1][2] and [5][3], and their candies to z
            // 0. Colliders of 0.75 by 0.75 are then added to the edge neighbours of [5][3],
            // removed by secondHandCall, and of [1][2], removed by Start2.
            block = GamePlay.instance._BlockList[1][2]._Block;
            block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

            candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
            candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

            block = GamePlay.instance._BlockList[5][3]._Block;
            block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

            candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
            candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



            block = GamePlay.instance._BlockList[5][2]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[5][4]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[4][3]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[6][3]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
            

            block = GamePlay.instance._BlockList[1][1]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[1][3]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[0][2]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

            block = GamePlay.instance._BlockList[2][2]._Block;
            block.gameObject.AddComponent<BoxCollider2D>();
            block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


        }
        // callMe ends the tutorial at once. swapDone first shows a closing message with an OK
        // button.
        if (UserProfile.CurrentLevel == hammerLevel)
        {
            StartCoroutine("callMe");
        }
        else
        {
            StartCoroutine("swapDone");
        }
		
	}


    /// <summary>
    /// Moves the spotlight from [1][2] to [5][3] on the non-hammer path. It moves that block and
    /// candy to -2 and -2.5, adds a new mask, hands [5][3] to the blocker and removes the colliders
    /// of its four edge neighbours. It then reparents the hand, so it must run after Start2 has
    /// placed the hand and before finishHelp1 destroys it.
    /// </summary>
    public void secondHandCall()
    {
        block2 = GamePlay.instance._BlockList[5][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);

        candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg now points at this new mask. The mask from Start2 stays under helpRoot until its
        // children are cleared.
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);



        block = GamePlay.instance._BlockList[5][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[6][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
       


        hand.transform.SetParent(block2);
        hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        // Find returns the first HelpBox1 clone under helpRoot, the one Start2 created, and only
        // its text id changes.
        Text helpText = helpRoot.transform.Find("HelpBox1(Clone)/HelpText").GetComponent<Text>();
        helpText.setTextWithID("txt_help_swappower_4");

    }

    /// <summary>
    /// Final teardown, reached from finishHelp on hammerLevel or from an OK tap. After 0.5 seconds
    /// it removes the background, shrinks the dialog, and destroys every helpRoot child and
    /// helpRoot itself. Removing this component then triggers OnDisable.
    /// </summary>
    IEnumerator callMe()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        yield return new WaitForSeconds (0.5f);
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        foreach (Transform availableGems in helpRoot.transform)
            Destroy(availableGems.gameObject);
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpSwapPower>());
    }


    /// <summary>
    /// Closing stage of the non-hammer path. It clears the second overlay, waits for input and
    /// shows a fresh background and a message dialog; the OK button is added half a second later.
    /// </summary>
    IEnumerator swapDone()
    {
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

        GameObject oldHelpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldHelpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(oldHelpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform availableGems in helpRoot.transform)
            Destroy(availableGems.gameObject);



        // After DisableInput, the loop yields each frame and continues only once
        // InputController.canInput reads true. Input is then disabled again for 0.1 seconds and
        // re-enabled.
        InputController.instance.DisableInput();
        while (!InputController.canInput)
        {
            yield return null;
        }
        InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
        InputController.instance.EnableInput();


        block = GamePlay.instance._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
            blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Child 0 of the background holds a SpriteRenderer and child 1 an Image. Both keep their
        // RGB but are fully transparent for 0.1 seconds, then fully opaque.
        SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);
        yield return new WaitForSeconds(0.1f);

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1);
        
        

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_swappower_5");
        // The text is centred at the top. Below, the dialog is widened to 420 and the text moved
        // to y -20.
        helpText.alignment = TextAnchor.UpperCenter;

        List<BlockManager> blockViewlist = new List<BlockManager>();
        // An empty block list goes to the blocker, as in Start, since no board cell is the target
        // now.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80f, 220f);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 287f);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Landscape rotates the tag 180 degrees. Portrait re-centres the dialog's anchors and
        // pivot before placing it.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);

            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 210);
        helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(helpText.GetComponent<RectTransform>().anchoredPosition.x, -20);

		// GenerateOkBtn runs 0.5 seconds later and needs the HelpBox1 clone to still be under
		// helpRoot.
		Invoke ("GenerateOkBtn", 0.5f);
	}

	/// <summary>
	/// Adds the OK button to the closing dialog at local (0, -55, -210), scaled 1.5, with its label
	/// set from the id "ok". Instantiate names the object btnPurple(Clone), the exact name
	/// OnTouchUpEvent matches.
	/// </summary>
	void GenerateOkBtn(){
        GameObject btnObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
        btnObj.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        btnObj.transform.localPosition = new Vector3(0, -55, -210);
		btnObj.transform.localScale = new Vector3 (1.5f, 1.5f, 1);

        GameObject Text = btnObj.transform.Find("btnTxt").gameObject;
        UnityEngine.UI.Text text = Text.GetComponent<UnityEngine.UI.Text>();
        text.gameObject.AddComponent<LocaleText_uGUI>();
        text.setTextWithID("ok");
    }

    /// <summary>
    /// One handler is registered for both the touch-up and the mouse-up gesture, so either kind of
    /// release is checked.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Runs when the component is disabled or destroyed, including after callMe. It resets
    /// GamePlay.instance.helpSwapPowerStage to 0 and removes both handlers so no gesture reaches a
    /// removed component.
    /// </summary>
    private void OnDisable()
    {
        GamePlay.instance.helpSwapPowerStage = 0;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

    }

    /// <summary>
    /// Casts from the board camera through the released point. The ray's origin and direction are
    /// reduced to 2D and tested up to 10 units against layer mask 256, which is layer 8 only. A hit
    /// on the OK button while input is allowed blocks input for 0.5 seconds through
    /// DisableInputForDelay, plays the button feedback and starts callMe.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast((Vector2)ray.origin, (Vector2)ray.direction, 10.0f, 256);

        if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)"))
        {
            if (InputController.canInput)
            {
                InputController.instance.DisableInputForDelay(0.5f);
                GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                StartCoroutine("callMe");
            }
        }
    }
}
