/*
 * Runs a scripted, multi-step tutorial on the board. Each step highlights chosen cells, shows a
 * localized speech box and limits which cells respond to taps. Start builds step one under a new
 * helpRoot UI object, and Start2, Start3 and Start5 build later steps. finish1Start2,
 * finish2Start3 and Start4 undo a step by putting cell depths back to 0, re-adding removed
 * colliders and destroying helpRoot's children. Every build raises cells on z, drops a BgBoxMask
 * at each one and passes the same cells to BlackBgHelp.instance.BlackBgBlock. The final card gets
 * an OK button, and OnTouchUpEvent turns a tap on it into the teardown of helpRoot and of this
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Must sit on the same GameObject as GamePlay, because Start points GamePlay.instance at this
/// object's own GamePlay component. All grid access uses fixed _BlockList indexes, so the board
/// must be at least seven rows deep with the indexed columns present. Of the step methods, only
/// Start3 is started from inside this class, by finish2Start3.
/// </summary>
public class HelpIceCreamFiller : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for whichever cell is being raised, restored or stripped of its
    /// collider; its value between calls means nothing.
    /// </summary>
    private Transform block;
    /// <summary>
    /// Scratch reference to the candy of the cell being adjusted; it is overwritten before every
    /// use.
    /// </summary>
    private Transform candy;

    /// <summary>
    /// Holds only the most recently created mask; earlier masks are reached only as helpRoot
    /// children, which is how the teardown loops remove them.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every object the tutorial creates; teardown clears a step by destroying its
    /// children and finds pieces by their "(Clone)" names.
    /// </summary>
    private GameObject helpRoot;
    /// <summary>
    /// Keep the first two highlighted cells of steps one and three; Start3 reassigns both.
    /// </summary>
    private Transform block1, block2;

    /// <summary>
    /// Board camera used by OnTouchUpEvent to turn screen taps into rays.
    /// </summary>
    Camera boardCam;
    void Start()
    {
        // Cached here because the tap handler depends on it; Start runs before any tutorial step
        // is shown.
        boardCam = GameProcess.instance.boardCam;
        // Replaces the shared GamePlay.instance with this object's GamePlay; every _BlockList
        // lookup below reads through it.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        
        helpRoot = new GameObject("HelpIceCreamFiller");
        helpRoot.AddComponent<RectTransform>();
        // SetParent without a second argument keeps world position and scale, so the next two
        // lines overwrite the local position and scale explicitly.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -440f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

		// The dark overlay; the finish methods look it up as "BlackBgHelp(Clone)", the name
		// Instantiate gives it.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the anchored x and y from parenting and only zeroes z, so the overlay sits at
        // helpRoot's depth.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // Cell [1][1] goes to z -2 and its candy to -2.5, keeping the candy 0.5 further along -z
        // than its block. finish1Start2 later puts both back to 0.
        block1 = GamePlay.instance._BlockList[1][1]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		// Mask placed at the raised block's local x and y, at z -5.5, under helpRoot.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        // Second highlighted cell, [2][1], is kept in block2; the same raise-then-mask pattern
        // follows for every highlighted cell.
        block2 = GamePlay.instance._BlockList[2][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // The remaining three cells reuse the scratch block field.
        block = GamePlay.instance._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // The five raised cells are handed over together, in the order they were raised.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Colliders come off [1][1], [3][1], [2][0], [1][2] and [3][2]. Of the five highlighted
        // cells, only [2][1], [2][2] and [2][3] still have a collider to be hit. finish1Start2
        // re-adds exactly these five. Destroy on a component takes effect at the end of the frame.
        block = GamePlay.instance._BlockList[1][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Speech box for step one.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // The world position is copied from the girl character, then the local position is
        // rewritten. The character's local x in helpRoot space is kept minus 100, y is fixed at
        // 320 and z at -7.6. Example: if the character lands at local x 50, the box ends at x -50.
        // In portrait or LandscapeLeft, anchoredPosition below overrides x and y again.
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -8 + 0.4f);
        helpDialog.transform.localScale = Vector3.one;

        // The text area is sized to 320 by 200 before any text goes in.
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        helptextObj.transform.GetComponent <RectTransform>().sizeDelta = new Vector2(320f,200);
        Text helpText = helptextObj.GetComponent< Text> ();
        // LocaleText_uGUI is attached before setTextWithID fills the text from id
        // "txtIceCreamFillerHelp1".
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtIceCreamFillerHelp1");

        // These four positions are stored on the shared BlackBgHelp instance. Here only the two
        // dialog positions and the landscape tag position are applied directly.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -50f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);
        
        RectTransform Tagrect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Only LandscapeLeft and Portrait are handled. Any other orientation leaves the box at the
        // local position set above, with the tag unchanged.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            // In landscape the tag is anchored to the box's bottom centre and rotated 90 degrees,
            // so it points sideways instead of down.
            Tagrect.anchorMin = new Vector2(0.5f, 0);
            Tagrect.anchorMax = new Vector2(0.5f, 0);
            Tagrect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            Tagrect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // Input is re-enabled once the step is fully built.
        InputController.instance.EnableInput();


    }

    /// <summary>
    /// Tears down step one. It reverses Start in the opposite direction: overlay off, depths back
    /// to 0, colliders back, then every helpRoot child destroyed.
    /// </summary>
    public void finish1Start2()
    {
        // BlackBgHelp is told to stop blocking before the cells are lowered.
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[1][1]._Block;
        // All five highlighted cells and their candies return to z 0, matching the -2 and -2.5 set
        // in Start.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // The same five cells that lost colliders in Start get a new BoxCollider2D, always 0.75 by
        // 0.75, whatever size the removed one had.
        block = GamePlay.instance._BlockList[1][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // The overlay may already be gone, so the lookup is checked before Destroy.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        // The step's box must exist under this exact name; if Find returned null, reading
        // .gameObject would throw.
        GameObject helpText = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is switched off so it stops driving the box while iTween shrinks it to 0.05
        // by 0.15 over 0.25 s.
        helpText.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpText, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        // Destroy only takes effect at the end of the frame, so the child list does not change
        // during this loop. The help box, masks and any remaining overlay are all removed here.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Builds step two, which highlights only cell [2][3] and removes no colliders.
    /// </summary>
    public IEnumerator Start2()
    {
        InputController.instance.DisableInput();

        // Input is locked for 0.1 s before the step appears, so a tap already in progress does not
        // act on the new step.
        yield return new WaitForSeconds(0.1f);
        InputController.instance.EnableInput();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);


        // Only [2][3] is raised and masked; finish2Start3 lowers it again.
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // The one highlighted cell is passed as a single-item list.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Same placement as step one, but the text area keeps the prefab's size.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -8 + 0.4f);
        helpDialog.transform.localScale = Vector3.one;
        // Text comes from id "txtIceCreamFillerHelp2".
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtIceCreamFillerHelp2");

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -50f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);

        RectTransform Tagrect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Same orientation handling as step one; other orientations keep the local position.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            Tagrect.anchorMin = new Vector2(0.5f, 0);
            Tagrect.anchorMax = new Vector2(0.5f, 0);
            Tagrect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            Tagrect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
    }

    /// <summary>
    /// Tears down step two, then chains straight into step three.
    /// </summary>
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        // The overlay lookup is guarded because it may already be gone.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }


        // Same shrink as the other teardowns; the box must exist under "HelpBox1(Clone)".
        GameObject helpText = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpText.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpText, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        // Destroys every helpRoot child, including the single mask from step two.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Started by name, so the string must match Start3 exactly.
        StartCoroutine("Start3");
    }

    /// <summary>
    /// Builds step three around cells [5][4], [5][5], [5][6] and [4][5].
    /// </summary>
    public IEnumerator Start3()
    {
        // Yields once per frame until InputController.canInput is true, so step three waits for
        // any input lock still active.
        while (!InputController.canInput)
            yield return null;

        // Then it locks input briefly for 0.1 s before showing the step.
        InputController.instance.DisableInput();


        yield return new WaitForSeconds(0.1f);
        InputController.instance.EnableInput();

        // block1 and block2 now point at [5][4] and [5][5], replacing step one's cells.
        block1 = GamePlay.instance._BlockList[5][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[5][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[5][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // The four raised cells are passed in the order they were raised.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Colliders come off [3][5], [4][4], [4][6], [5][4], [5][6] and [6][5]. Of the highlighted
        // cells, only [5][5] and [4][5] can still be hit. Start4 re-adds all six.
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[6][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Speech box placed with the same x minus 100, y 320, z -7.6 rule as step one.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -8 + 0.4f);
        helpDialog.transform.localScale = Vector3.one;

        // Text area 320 by 200, filled from id "txtIceCreamFillerHelp3".
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        helptextObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320f, 200);
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtIceCreamFillerHelp3");

        // Here the overlay is created after the speech box, unlike steps one and two.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -50f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60f, 247f);

        RectTransform Tagrect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            Tagrect.anchorMin = new Vector2(0.5f, 0);
            Tagrect.anchorMax = new Vector2(0.5f, 0);
            Tagrect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            Tagrect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Input is re-enabled after the step is built; the 0.1 s lock above has already ended.
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Tears down step three: lowers its four cells, restores the six colliders and clears
    /// helpRoot. It starts no further step.
    /// </summary>
    public void Start4()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[5][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[5][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[5][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
      
        // Each of the six cells stripped in Start3 gets a fresh 0.75 by 0.75 BoxCollider2D.
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[6][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // The overlay is destroyed only if it is still present.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        // Same 0.25 s shrink on the step's box, which must exist under this name.
        GameObject helpText = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpText.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpText, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        // Destroy is deferred to frame end, so the loop sees a stable child list.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    //Help 5
    public IEnumerator Start5()
    {
        // Final step: a large centred card over the full overlay, with no highlighted cells and an
        // OK button added after 0.5 s. Like Start3, it first waits until input is allowed.
        while (!InputController.canInput)
            yield return null;

        // Input is locked for 0.1 s before the card appears.
        InputController.instance.DisableInput();

        yield return new WaitForSeconds(0.1f);
        InputController.instance.EnableInput();

        // Overlay created exactly as in the earlier steps.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // The BlackBg sprite is switched on. Child 0's sprite and child 1's image end this frame
        // at full alpha, since both alpha writes happen before anything is drawn.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 0);
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);
        sr1.color = new Color(sr1.color.r, sr1.color.g, sr1.color.b, 1f);

        // A HelpBox2 card is loaded but renamed "HelpBox1(Clone)", so callMe and GenerateOkBtn
        // find it with the same lookup as the earlier boxes.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.name = "HelpBox1(Clone)";

        // Anchors and pivot are centred before parenting, so the anchoredPosition set below is
        // measured from the parent's centre.
        helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

        helpDialog.SetLayerRecursively(5);

        helpDialog.transform.SetParent(helpRoot.transform);
        // This card's tag is hidden; it is hidden again below before the orientation branch.
        helpDialog.transform.Find("tag").gameObject.SetActive(false);

        // This local position is overwritten in portrait and LandscapeLeft by the anchoredPosition
        // branch below.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -8 + 0.4f);
        // Reuses text id "txtIceCreamFillerHelp3" and colours it from 0–255 components divided by
        // 255, at full alpha.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtIceCreamFillerHelp3");
        helpText.color = new Color(131f / 255f, 47f / 255f, 21f / 255f, 1f);
        // The card is enlarged to 580 by 600. The text area moves 105 units below centre and grows
        // to 535 by 300, making room for the iceCreamFiller child shown above it.
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(580f, 600f);
        helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -105f);
        helpDialog.transform.Find("iceCreamFiller").gameObject.SetActive(true);
        helpText.GetComponent<RectTransform>().sizeDelta = new Vector2(535f, 300f);

        // The title child is shown at a fixed offset, with its text taken from id "txtFillerName".
        GameObject title_go = helpDialog.transform.Find("title").gameObject;
        title_go.SetActive(true);
        title_go.GetComponent<RectTransform>().anchoredPosition = new Vector3(-258f, 275f, 0);
        Text title_text = title_go.transform.Find("title_text").GetComponent<Text>();
        title_text.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(title_text, "txtFillerName");

        // An empty list is passed, so no board cell is singled out in this step.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // New positions centre the card: 105 below centre in portrait, 160 right of centre in
        // landscape.
        BlackBgHelp.instance.PortraitPosition = new Vector2(0, -105f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(160f, 0);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(70f, -36f);

        RectTransform Tagrect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        Tagrect.gameObject.SetActive(false);
        // With the tag hidden, only the card itself moves per orientation.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The OK button is added 0.5 s later, by method name, onto the card found as
        // "HelpBox1(Clone)".
        Invoke("GenerateOkBtn", 0.5f);
    }

    /// <summary>
    /// Run 0.5 s after the OK tap, matching the input lock set in OnTouchUpEvent. It hands over to
    /// finishHelp by name through StartCoroutine.
    /// </summary>
    private void FinishThisHelp()
    {       
        StartCoroutine("finishHelp");
    }

    /// <summary>
    /// Turns off BlackBgHelp's blocking, then runs callMe to remove everything.
    /// </summary>
    public void finishHelp()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("callMe");
    }

    /// <summary>
    /// Final teardown. It removes the overlay, starts the 0.25 s shrink of the card, waits 0.1 s,
    /// then destroys all children, helpRoot itself and this component.
    /// </summary>
    private IEnumerator callMe() {

        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        // The card is found under the name Start5 gave it; if Find returned null here, reading
        // .gameObject would throw.
        GameObject helpText = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpText.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpText, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // Waits only 0.1 s, so the card is destroyed before the 0.25 s shrink finishes.
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // With helpRoot gone, no step method can run again on this instance.
        Destroy(helpRoot);
        // Destroying this component triggers OnDisable, which resets helpIceFillerStage to 0 and
        // removes the tap handlers.
        Destroy(transform.GetComponent<HelpIceCreamFiller>());
    }

    //ok
    private void GenerateOkBtn()
    {

        // The instance is named "btnPurple(Clone)", which is the exact name OnTouchUpEvent checks
        // for.
        GameObject okObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
        // Needs the card under helpRoot as "HelpBox1(Clone)"; Start5 provides it by renaming.
        okObj.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        // Placed 210 units below the card's centre and scaled 1.5 on x and y.
        okObj.transform.localPosition = new Vector3(0, -210 , -210f);
        okObj.transform.localScale = new Vector3(1.5f,1.5f,1f);

        // Button label filled from id "ok" through the same localization path as the help texts.
        GameObject txtGO = okObj.transform.Find("btnTxt").gameObject;
        Text txt = txtGO.GetComponent<Text>();
        txt.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(txt,"ok");
    }
    /// <summary>
    /// After 1.2 s, pops the button to 1.1 scale, then pulses it between that and 1 every second
    /// without end. ignoretimescale keeps it moving even if time is scaled.
    /// </summary>
    private IEnumerator okAnim(GameObject okBtn)
    {
        yield return new WaitForSeconds(1.2f);
        okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);

        iTween.ScaleTo(okBtn, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
    }
    /// <summary>
    /// Tweens the button back to scale 1 over 0.4 s, ignoring time scale.
    /// </summary>
    private void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
    }
    /// <summary>
    /// Touch release and mouse-button release both go to one handler. OnDisable removes both
    /// subscriptions, so enable and disable cycles do not stack handlers.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    private void OnDisable()
    {
        // The stage counter is reset on every disable, including the one caused when callMe
        // destroys this component.
        GamePlay.instance.helpIceFillerStage = 0;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }
    /// <summary>
    /// Treats a release on the OK button as the end of the tutorial; all other releases are ignored
    /// here.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        // The ray is cast from the board camera, so the button must be hit through that camera's
        // view.
        Ray ray = boardCam.ScreenPointToRay(pos);
        // A 2D raycast of length 10 along the ray; the 256 mask limits which layers' colliders
        // count.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 256);
        if (hit.collider != null)
        {
            // Only the button created by GenerateOkBtn matches this name.
            if (hit.transform.name.Equals("btnPurple(Clone)")) //ok button
            {
                // Taps arriving while input is locked are dropped, and the 0.5 s lock stops a
                // second tap from scheduling teardown twice.
                if (InputController.canInput)
                {
                    InputController.instance.DisableInputForDelay(0.5f);
                    GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                    // Stage 4 marks the OK tap; OnDisable sets it back to 0 once teardown destroys
                    // this component.
                    GamePlay.instance.helpIceFillerStage = 4;
                    // The 0.5 s delay matches the input lock above, so the button-tap feedback has
                    // time to play before the teardown starts.
                    Invoke("FinishThisHelp", 0.5f);
                }
            }
           
        }

    }

}
