/*
 * Runs a staged on-board tutorial for a match-four move. It dims the screen, lifts chosen board
 * cells and their candies in front of a dark backdrop, removes colliders from the cells around
 * them, and shows a localized dialog, a looping hand hint and a skip button, all under one runtime
 * root object. Start builds stage 1; the public finishNStartM hooks tear down the current stage
 * and either build the next one or end the help through callMe and a delayed finishThisHelp.
 * candyColliderlist and blockColliderlist record each lifted transform and each removed collider
 * so skipping can undo them. GamePlay.instance.helpMatch4Stage selects the skip and finish paths,
 * and touches arrive through IT_Gesture events that raycast for the skip and OK buttons by object
 * name.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the match-4 help scene.
/// </summary>
public class HelpMatch4 : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for every cell being lifted or having its collider changed; it
    /// holds whichever block was assigned last.
    /// </summary>
    Transform block;
    /// <summary>
    /// Also scratch; after Start and Start2 it is left pointing at the candy the hand gets parented
    /// to, [2][4] in Start and [3][4] in Start2.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recently created mask; earlier masks are reachable only as children of
    /// helpRoot.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every UI object this class creates: destroying its children tears down a stage,
    /// and destroying it ends the help.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// Set to null whenever the hand is destroyed, so the animation loop and the stage code test it
    /// before touching it.
    /// </summary>
    GameObject hand;
    /// <summary>
    /// Start sets these to the blocks of cells [2][4] and [3][4].
    /// </summary>
    Transform block1, block2;
    Camera boardCam;
    /// <summary>
    /// Blocks whose BoxCollider2D was destroyed in the current stage; the skip paths add back a
    /// 0.75 by 0.75 collider to each one.
    /// </summary>
    List<Transform> blockColliderlist = new List<Transform>();
    /// <summary>
    /// Lifted blocks and candies of the current stage; the skip paths set each one's local z back
    /// to 0. Both lists are cleared at every stage change, so a skip only undoes the current stage.
    /// </summary>
    List<Transform> candyColliderlist = new List<Transform>();
    /// <summary>
    /// Candies pulsed by the showMatch and showMatchStop loop; the loop stops on its own once this
    /// list is empty.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Local target of the hand tween in CallHandAnim, relative to the candy the hand is parented
    /// to.
    /// </summary>
    float xPos, yPos;

    void Start()
    {
        // Touch rays in OnTouchUpEvent are cast from this camera.
        boardCam = GameProcess.instance.boardCam;
        // Points the shared GamePlay.instance at the GamePlay component on this same GameObject,
        // and every _BlockList lookup below goes through it.
        GamePlay.instance = GetComponent<GamePlay>();
        // Every object created below is parented here, under the canvas child named "GamePlay".
        helpRoot = new GameObject("HelpMatch4");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        // A local z of -500 sets the root's depth.
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;
        //Black
        GameObject bgG = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        bgG.transform.SetParent(helpRoot.transform);
        // Keeps the backdrop's anchored x and y and zeroes only its z.
        bgG.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(bgG.GetComponent<RectTransform>().anchoredPosition.x, bgG.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        //Code
        block2 = GamePlay.instance._BlockList[3][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block2);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        // [2][4] is lifted last, so candy is left on its candy, which is where the hand is
        // attached further down.
        block1 = GamePlay.instance._BlockList[2][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block1);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
        // The same five cells are handed to BlackBgHelp as one list.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        //collider
        block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        //Dialog
        var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // The dialog first takes the girl character's world position, then its local x shifts by
        // -100 and y and z are fixed. The orientation branch below then overwrites the anchored
        // position for LandscapeLeft and Portrait, and any other orientation keeps this placement.
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_match4_1");
        // Stage-1 dialog and tag offsets are stored on BlackBgHelp.instance and read back in the
        // orientation branch; Start2 and Start4 overwrite them with their own values.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 34200);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 28000);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 60);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        // In landscape the tag is anchored to the bottom centre of the dialog and turned 180
        // degrees.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f, 0f);
            TagRect.anchorMax = new Vector2(.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        //hand
        hand = helpDialog.transform.Find("handParent").gameObject;
        if (hand != null)
        {
            hand.SetActive(true);
            // The hand leaves the dialog and is parented to [2][4]'s candy so it follows that
            // candy. Because it is no longer under helpRoot, clearing helpRoot's children does not
            // remove it, and finish1Start2 and the skip paths destroy it explicitly.
            hand.transform.SetParent(candy);
            // The child Animator is switched off so only the iTween movement moves the hand; the
            // hand is rotated to 320 degrees about z and shows the helpBox down sprite.
            hand.transform.Find("hand").GetComponent<Animator>().enabled = false;
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f);
            hand.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 320);
            hand.transform.GetChild(0).GetComponent<Image>().sprite = helpDialog.GetComponent<helpBox>().handDownSprite;
        }
        // Touch and input are enabled before the hand loop starts.
        DataBaseManager.instance.EnableAllowTouch();
        InputController.instance.EnableInput();
        // The hand moves to (0, -0.75) in the candy's local space; 0.75 is also the side length
        // used for the blocks' colliders.
        xPos = 0;
        yPos = -0.75f;
        CallHandAnim();
        // The skip button appears after 0.5 s and the power-hide setup after 1 s; both Invoke
        // calls use method names as strings.
        Invoke("GenerateSkipBtn", .5f);
        Invoke("addHidePower", 1f);
    }
    /// <summary>
    /// One half of the hand loop: it shows the child's pressed sprite and slides the hand to (xPos,
    /// yPos), and OnAnimComplete supplies the return half.
    /// </summary>
    private void CallHandAnim()
    {
        // The loop ends once hand is null, so destroying and nulling hand is enough to stop it.
        if (hand != null)
        {
            hand.GetComponent<Image>().enabled = false;
            hand.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Vector3 startPos = hand.transform.localPosition;
            // startPos is captured before the move and passed through oncompleteparams, so
            // OnAnimComplete can slide the hand back to it. The move waits 0.2 s, runs 0.5 s
            // linearly in local space, then calls OnAnimComplete on this GameObject.
            iTween.MoveTo(hand, iTween.Hash("delay", .2f, "x", xPos, "y", yPos, "time", 0.5f, "easetype", "linear", "islocal", true, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject, "oncompleteparams", startPos));
        }
    }
    /// <summary>
    /// Generate skip btn on help scene at bottom
    /// </summary>
    void GenerateSkipBtn()
    {
        var SkipBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnSkip"));
        // The name "SkipBtn" is what OnTouchUpEvent matches on a raycast hit and what Start2
        // spares when it clears helpRoot.
        SkipBtn.name = "SkipBtn";
        SkipBtn.transform.SetParent(helpRoot.transform);
        SkipBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        // Both positions are written to btnSkip.instance and read back by the orientation branch;
        // orientations other than LandscapeLeft and Portrait leave the prefab position.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -495f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -320f, -210f);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            SkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            SkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        var skipTxt = SkipBtn.transform.Find("btnTxt").gameObject;
        Text btnText = skipTxt.GetComponent<Text>();
        btnText.gameObject.AddComponent<LocaleText_uGUI>();
        btnText.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Callbacl when hand animation has been completed
    /// </summary>
    /// <param name="pos"></param>
    IEnumerator OnAnimComplete(Vector3 pos)
    {
        // One full cycle takes 0.2 + 0.5 s forward, 0.1 s here, a 0.5 s hold, 0.3 s back and a 0.5
        // s Invoke delay, which is 2.1 s in all.
        yield return new WaitForSeconds(.1f);
        // The hand is checked again after each wait because a stage change or skip may have
        // destroyed it meanwhile.
        if (hand != null)
        {
            // The hand swaps back from the pressed child sprite to its own image for the hold
            // before returning.
            hand.GetComponent<Image>().enabled = true;
            hand.transform.GetChild(0).GetComponent<Image>().enabled = false;
            yield return new WaitForSeconds(.5f);
            if (hand != null)
            {
                iTween.MoveTo(hand, iTween.Hash("x", pos.x, "y", pos.y, "time", 0.3f, "easetype", "linear", "islocal", true));
                yield return new WaitForSeconds(.3f);
                // Re-arms the loop; CallHandAnim itself does nothing once hand is null.
                Invoke("CallHandAnim", .5f);
            }
        }
    }


    void addHidePower()
    {
        // PowerHide goes on helpRoot, so it is removed together with helpRoot in finishThisHelp.
        helpRoot.AddComponent<PowerHide>();
        GamePlayUI.instance.PowerPanelBottom.SetActive(true);
        GamePlayUI.instance.SettingsPanel.SetActive(true);
    }

    #region stage2

    /// <summary>
    /// To be called when Stage 1 of help is finished
    /// It will start Stage 2 of Help Scene
    /// </summary>
    public void finish1Start2()
    {
        // The hand is destroyed just below, so these values only matter if CallHandAnim runs with
        // a hand again.
        xPos = 0;
        yPos = 0f;
        //Code
        if (hand != null)
        {
            // The hand is parented to a board candy rather than helpRoot, so it must be destroyed
            // on its own here.
            Destroy(hand.gameObject);
            hand = null;
        }
        //Black
        BlackBgHelp.instance.BlackBgBlockDisable();
        //Code
        block = GamePlay.instance._BlockList[2][4]._Block;
        // All five cells lifted in Start go back to z 0 for both block and candy.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //collider
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        //Code
        candyColliderlist.Clear();
        blockColliderlist.Clear();
        // Started by string name, so StopCoroutine("Start2") could stop it.
        StartCoroutine("Start2");//Start2
    }

    /// <summary>
    /// Builds stage 2: only cell [3][4] is lifted and highlighted, with the second dialog text and
    /// a still hand on its candy.
    /// </summary>
    private IEnumerator Start2()
    {
        InputController.instance.DisableInput();
        // The backdrop is destroyed first, then every other child except the skip button. Destroy
        // is deferred to the end of the frame, so iterating helpRoot's children while destroying
        // them is fine.
        if ((helpRoot != null) && (helpRoot.transform.Find("BlackBgHelp(Clone)") != null))
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        foreach (Transform child in helpRoot.transform)
        {
            if (child.gameObject.name != "SkipBtn")
            {
                Destroy(child.gameObject);
            }
        }
        // Input is disabled and the coroutine then waits until InputController.canInput becomes
        // true again. This method does not re-enable it before the wait, so stage 2 stays paused
        // until another component turns input back on.
        InputController.instance.DisableInput();
        while (!InputController.canInput)
            yield return null;
        InputController.instance.DisableInput();
        //Backgroud
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        //Code
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        var blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        //Dialog
        var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        var helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_match4_2");
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 10342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 10280);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 60);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f, 0f);
            TagRect.anchorMax = new Vector2(.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        //collider
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        // Unlike stage 1, the Animator is left on and CallHandAnim is not started, so the hand is
        // shown static on [3][4]'s candy after 1 s.
        hand = helpDialog.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1f);
        if (hand != null)
        {
            hand.SetActive(true);
            hand.transform.SetParent(candy.transform);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f);
        }
        yield return new WaitForSeconds(1f);
        // Input comes back 2 s after the wait above ends, once the hand is in place.
        InputController.instance.EnableInput();
    }
    #endregion
    #region stage 3
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }
        //Code
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
        //Code
        candyColliderlist.Clear();
        blockColliderlist.Clear();
        // This ends the help: callMe clears helpRoot's children and finishThisHelp runs 0.6 s
        // later, after callMe's 0.1 s wait; Start3 is not started from here.
        StartCoroutine("callMe");
        Invoke("finishThisHelp", .6f);
    }

    /// <summary>
    /// Clears the stage, then after 1.1 s shows a backdrop whose BlackBg child has its collider off
    /// and starts pulsing the candies at [3][0], [4][1] and [5][0].
    /// </summary>
    IEnumerator Start3()
    {
        InputController.instance.DisableInput();
        if ((helpRoot.transform != null) && (helpRoot.transform.Find("BlackBgHelp(Clone)") != null))
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(.1f);
        // Removes every child including the skip button, unlike Start2.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        InputController.instance.DisableInput();
        yield return new WaitForSeconds(1f);
        InputController.instance.EnableInput();
        //Backgroud
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<BoxCollider2D>().enabled = false;
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        candyList.Add(GamePlay.instance._BlockList[3][0]._Candy.gameObject);
        candyList.Add(GamePlay.instance._BlockList[4][1]._Candy.gameObject);
        candyList.Add(GamePlay.instance._BlockList[5][0]._Candy.gameObject);
        // showMatch is started by name so finish3Start4 and finishThisHelp can stop it with
        // StopCoroutine("showMatch").
        StartCoroutine("showMatch");
        InputController.instance.EnableInput();
    }
    #endregion

    #region stage4
    public void finish3Start4()
    {
        // Stops any highlight still playing before the list is replaced, so no candy is left
        // mid-animation.
        foreach (GameObject cand in candyList)
        {
            if (cand != null && cand.GetComponent<Animation>() != null)
            {
                cand.GetComponent<Animation>().Stop();
            }
        }
        candyList = new List<GameObject>();
        // Both halves of the loop are stopped, since either one may be waiting at this moment.
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        BlackBgHelp.instance.BlackBgBlockDisable();
        // Stage 0 makes finishThisHelp lock input for only 0.5 s.
        GamePlay.instance.helpMatch4Stage = 0;
        FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);
        StartCoroutine("callMe");
        Invoke("finishThisHelp", .6f);
    }

    /// <summary>
    /// Shows the final summary dialog with the stripe images and, 0.5 s later, an OK button; both
    /// skip paths start this when helpMatch4Stage is below 2.
    /// </summary>
    IEnumerator Start4()
    {
        InputController.instance.DisableInput();
        // The 1 s wait also lets the deferred Destroy calls from a skip finish before new children
        // are added to helpRoot.
        yield return new WaitForSeconds(1f);
        InputController.instance.EnableInput();
        //Backgroud
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        //Dialog
        var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBoxBlackBG"));
        // Renamed so GenerateOkBtn and the skip paths find this dialog under the name
        // "HelpBox(Clone)".
        helpDialog.name = "HelpBox(Clone)";
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(0f, 0, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(615f, 600);
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_match4_1");
        helpText.transform.localPosition = new Vector2(0,295f);
        // fValue maps 0–255 channels to 0–1, for example 131 becomes about 0.514 and 255 becomes
        // 1.
        helpText.GetComponent<Text>().color=new Color (fValue(131),fValue(47),fValue(21),fValue(255));
        BlackBgHelp.instance.PortraitPosition = new Vector2(0, 0);
        BlackBgHelp.instance.LandScapePosition = new Vector2(0, 0);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f, 0f);
            TagRect.anchorMax = new Vector2(.5f, 0f);
            // In landscape the tag is anchored to the bottom centre, moved to (-50, 287) and
            // turned 90 degrees.
            TagRect.anchoredPosition = new Vector2( -50,287f);
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

        }
        GameObject patti = helpDialog.transform.Find("VStripe").gameObject;
        patti.SetActive(true);
        GameObject patti1 = helpDialog.transform.Find("HStripe").gameObject;
        patti1.SetActive(true);
        Invoke("GenerateOkBtn", 0.5f);
    }

    /// <summary>
    /// Divides by 255 with no clamping, so inputs above 255 give values above 1.
    /// </summary>
    float fValue(float f) {
        return f / 255.0f;
    }


    void GenerateOkBtn()
    {
        // The button is added only if the dialog still exists, because helpRoot or the dialog may
        // be destroyed during the 0.5 s delay.
        if ((helpRoot != null) && (helpRoot.transform.Find("HelpBox(Clone)") != null))
        {
            // The instance keeps the name "btnPurple(Clone)", which is the name OnTouchUpEvent
            // matches to finish the help.
            var btnObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
            btnObj.transform.SetParent(helpRoot.transform.Find("HelpBox(Clone)").transform);
            btnObj.transform.localPosition = new Vector3(0f, -300f, -120f);
            btnObj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            var ok = btnObj.transform.Find("btnTxt").gameObject;

            Text btnText = ok.GetComponent<Text>();
            btnText.gameObject.AddComponent<LocaleText_uGUI>();
            btnText.setTextWithID("ok");
        }
    }
    #endregion 

    /// <summary>
    /// Ends the help the same way as finish3Start4 but without stopping the highlight loop or
    /// logging an event; finishThisHelp stops the loop anyway.
    /// </summary>
    public void finish4Start5()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        GamePlay.instance.helpMatch4Stage = 0;
        StartCoroutine("callMe");
        Invoke("finishThisHelp", .6f);
    }
    /// <summary>
    /// Removes the backdrop at once and every other child of helpRoot 0.1 s later; callers pair it
    /// with finishThisHelp 0.6 s later, which then destroys helpRoot itself.
    /// </summary>
    private IEnumerator callMe()
    {
        if ((helpRoot.transform != null) && (helpRoot.transform.Find("BlackBgHelp(Clone)") != null))
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Tweens the button to scale 1,1 over 0.4 s regardless of Time.timeScale.
    /// </summary>
    private void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
    }

    void OnEnable()
    {
        // Touch-up and mouse-up share one handler, and OnDisable removes both, so destroying this
        // component in finishThisHelp also unsubscribes it.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }
    void OnTouchUpEvent(Vector2 pos)
    {
        // Only colliders on layer 8 within 10 units of the ray origin can be hit.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);

        if (hit.collider != null)
        {
            // Each button acts only while InputController.canInput is true, and both then lock
            // input for 0.5 s so a second tap in that window is ignored.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                InputController.instance.DisableInputForDelay(.5f);
                GamePlay.instance.helpMatch4Stage = 0;
                Invoke("finishThisHelp", .6f);
            }
            // Undoes the current stage by re-adding every collider in blockColliderlist and
            // resetting every lifted transform in candyColliderlist, then destroys the hand and
            // backdrop and freezes the dialog Animator before clearing helpRoot.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                if (AudioManager.isSoundEnabled)
                    GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
                BlackBgHelp.instance.BlackBgBlockDisable();
                foreach (Transform child in blockColliderlist)
                {
                    child.gameObject.AddComponent<BoxCollider2D>();
                    child.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
                }
                foreach (Transform child in candyColliderlist)
                {
                    child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0f);
                }
                candyColliderlist.Clear();
                blockColliderlist.Clear();
                InputController.instance.DisableInputForDelay(.5f);
                if (hand != null)
                {
                    Destroy(hand.gameObject);
                    hand = null;
                }
                if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
                {
                    Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
                }
                // The dialog is named "HelpBox1(Clone)" in stages 1 and 2 and "HelpBox(Clone)" in
                // the summary stage, so both names are checked.
                GameObject tempBox = null;

                if (helpRoot.transform.Find("HelpBox1(Clone)") != null)
                {
                    tempBox = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
                }
                else if (helpRoot.transform.Find("HelpBox(Clone)") != null)
                {
                    tempBox = helpRoot.transform.Find("HelpBox(Clone)").gameObject;
                }


                if (tempBox != null)
                {
                    tempBox.GetComponent<Animator>().enabled = false;
                }

                foreach (Transform child in helpRoot.transform)
                {
                    Destroy(child.gameObject);
                }

                // Before stage 2 a skip leads to the summary dialog; from stage 2 on no new
                // objects are created here.
                if (GamePlay.instance.helpMatch4Stage < 2)
                    StartCoroutine("Start4");

                // 14 marks that a skip has happened, and OnSkipButtonPressed treats it as a
                // request to close.
                GamePlay.instance.helpMatch4Stage = 14;

                FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Skipped", FlurryController.AnalyticsPlatforms.Flurry);
                
            }
        }
    }

    public void OnSkipButtonPressed()
    {
        // Stage 14 (summary already shown after a skip) or 2 closes the help; any other stage runs
        // the same undo-and-summary path as the touch handler.
        if (GamePlay.instance.helpMatch4Stage == 14 || GamePlay.instance.helpMatch4Stage == 2)
        {
            if (GamePlay.instance.helpMatch4Stage == 2)
            {
                // At stage 2 the stage-2 board changes are undone first through finish2Start3.
                finish2Start3();
            }
            // Set to 0 before finishThisHelp runs, so input is locked for only 0.5 s.
            GamePlay.instance.helpMatch4Stage = 0;
            StartCoroutine("callMe");
            Invoke("finishThisHelp", .6f);
        }
        else
        {
            // Mirrors the SkipBtn branch of OnTouchUpEvent step for step, except for the button
            // sound.
            BlackBgHelp.instance.BlackBgBlockDisable();
            foreach (Transform child in blockColliderlist)
            {
                child.gameObject.AddComponent<BoxCollider2D>();
                child.gameObject.GetComponent<BoxCollider2D>().size = new Vector2((float)0.75, (float)0.75);
            }
            foreach (Transform child in candyColliderlist)
            {
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0f);
            }
            candyColliderlist.Clear();
            blockColliderlist.Clear();
            InputController.instance.DisableInputForDelay(.5f);
            if (hand != null)
            {
                Destroy(hand.gameObject);
                hand = null;
            }
            if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
            {
                Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
            }
            GameObject tempBox = null;

            if (helpRoot.transform.Find("HelpBox1(Clone)") != null)
            {
                tempBox = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
            }
            else if (helpRoot.transform.Find("HelpBox(Clone)") != null)
            {
                tempBox = helpRoot.transform.Find("HelpBox(Clone)").gameObject;
            }


            if (tempBox != null)
            {
                tempBox.GetComponent<Animator>().enabled = false;
            }

            foreach (Transform child in helpRoot.transform)
            {
                Destroy(child.gameObject);
            }

            if (GamePlay.instance.helpMatch4Stage < 2)
                StartCoroutine("Start4");

            GamePlay.instance.helpMatch4Stage = 14;
            FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Skipped", FlurryController.AnalyticsPlatforms.Flurry);

        }
    }


    /// <summary>
    /// To be called when Help Scene has finished
    /// </summary>
    public void finishThisHelp()
    {
        // Stops the highlight loop because these coroutines belong to this component, which is
        // destroyed below.
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        if (MatchIndicator.instance != null)
        {
            MatchIndicator.instance.StartHint();
        }
        // Destroying helpRoot removes the PowerHide component and any UI left; destroying this
        // component stops its pending Invokes and triggers OnDisable.
        Destroy(helpRoot);
        Destroy(GetComponent<HelpMatch4>());
        // A nonzero stage leaves input disabled with no timer; stage 0 locks it for only 0.5 s.
        if (GamePlay.instance.helpMatch4Stage != 0)
        {
            InputController.instance.DisableInput();
        }
        else
        {
            InputController.instance.DisableInputForDelay(.5f);
        }
    }

    /// <summary>
    /// Waits 3 s, plays "CandyHightLight" on each listed candy that still exists and has an
    /// Animation, then hands over to showMatchStop.
    /// </summary>
    private IEnumerator showMatch()//highlighting candies in help scene
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject cand in candyList)
            {
                if (cand != null && cand.GetComponent<Animation>() != null)
                {
                    cand.GetComponent<Animation>().Play("CandyHightLight");
                }
            }
            StartCoroutine("showMatchStop");
        }
    }

    /// <summary>
    /// Waits 3 s, stops the animations, then restarts showMatch, so the candies pulse on a 3 s on,
    /// 3 s off cycle until the list is empty or both coroutines are stopped by name.
    /// </summary>
    private IEnumerator showMatchStop()//highlighting candies in help scene
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject cand in candyList)
            {
                if (cand != null && cand.GetComponent<Animation>() != null)
                {
                    cand.GetComponent<Animation>().Stop();
                }
            }
            StartCoroutine("showMatch");
        }
    }
}
