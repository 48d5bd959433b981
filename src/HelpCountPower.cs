/*
 * Runs a two-step tutorial for a power-up. Start builds a helpRoot overlay under the GamePlay
 * canvas with a dark mask and a dialog, shows only the powers whose names contain "1", and moves a
 * pointing hand onto Power-1. The public finish1Start2 runs the Start2 coroutine, which clears
 * that overlay and rebuilds it around the board block at _BlockList[3][3] with a second dialog and
 * the hand. finishHelp1, or a tap on a purple button, leads to callMe, which logs completion,
 * destroys the overlay and removes this component; OnDisable then resets helpCountPowerStage and
 * drops the touch handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Must sit on the same GameObject as GamePlay, because Start assigns GamePlay.instance from
/// GetComponent on this transform.
/// </summary>
public class HelpCountPower : MonoBehaviour
{
    /// <summary>
    /// block is read again in finishHelp to undo the depth lift on the spotlighted block; candy is
    /// that block's candy, raised in Start2.
    /// </summary>
    Transform block, candy;
    /// <summary>
    /// Parented under helpRoot, so it is destroyed along with the other overlay children.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Container for every overlay object, so each teardown can clear a step by destroying its
    /// children.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// The hand is reparented out of helpRoot, so each finish method destroys it explicitly and
    /// clears the field.
    /// </summary>
    GameObject hand;

    /// <summary>
    /// block1 is the step-two target; the hand is parented to it.
    /// </summary>
    Transform block1, block2;
    /// <summary>
    /// Used by OnTouchUpEvent to turn screen taps into board rays.
    /// </summary>
    Camera boardCam;

    // Use this for initialization
    void Start()
    {

        boardCam = GameProcess.instance.boardCam;


        GamePlay.instance = transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpCountPower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        #region 创建遮罩
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));//创建黑色遮罩背景
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y but sets z to 0.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

        #endregion

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));//创建文本框
        helpDialog.transform.SetParent(helpRoot.transform);//设为Parent
        // For LandscapeLeft or Portrait the anchoredPosition set below replaces this girl-relative
        // position; other orientations keep it.
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 300, -7.6f);//调整位置
        helpDialog.transform.localScale = Vector3.one;

        RectTransform boxRect = helpDialog.GetComponent<RectTransform>();
        boxRect.sizeDelta = new Vector2(370, 210);

        GameObject girl = helpDialog.transform.Find("girl1").gameObject;
        girl.SetActive(true);
        GameObject HelpText = helpDialog.transform.Find("HelpText").gameObject;
        HelpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);


        Text textHelp = HelpText.GetComponent<Text>();//设置文本
        textHelp.gameObject.AddComponent<LocaleText_uGUI>();
        textHelp.setTextWithID("txt_help_sugarsurgepower_1");
        //==============调整提示框位置=============
        List<BlockManager> blockviewlist = new List<BlockManager>();
        // An empty list names no board block for the mask in this step, unlike Start2, which
        // passes _BlockList[3][3].
        BlackBgHelp.instance.BlackBgBlock(blockviewlist);

        // The positions are stored on the shared BlackBgHelp instance as well as applied below.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-110f, -300f);

        BlackBgHelp.instance.LandScapePosition = new Vector2(110f, -131f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, 9f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, 9f);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        // Only LandscapeLeft moves the tag; in Portrait the tag keeps its prefab position.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


        // Input is on so the player can tap the highlighted power.
        InputController.instance.EnableInput();

        // After 0.1 s the panel is shown; handAnim raises it at 0.3 s and places the hand at about
        // 1.3 s.
        Invoke("showPower", 0.1f);

        StartCoroutine(handAnim(helpDialog));
    }

    void showPower()
    {
        GamePlayUI.instance.ShowPowerPanel();
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
        {
            // A name with the character "1" anywhere, such as Power-1, stays visible; all others
            // are hidden until finishHelp reactivates them.
            if (!PowerPanel.instance.powersList[i].name.Contains("1"))
            {
                PowerPanel.instance.powersList[i].gameObject.SetActive(false);
            }
        }
    }



    IEnumerator handAnim(GameObject helpDialog)
    {
        yield return new WaitForSeconds(0.3f);

        // Making the panel the last sibling draws it above the mask, so the power can be seen and
        // tapped.
        GamePlayUI.instance.PowerPanelBottom.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find("handParent").gameObject;

        yield return new WaitForSeconds(1f);

        if (hand != null)
        {
            hand.SetActive(true);
            // Parenting to the Power-1 button keeps the hand on that button at an offset of (60,
            // -20) from its anchor.
            hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-1"));
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -20);

        }

    }

    /// <summary>
    /// Ends step one. The coroutine is started by name, so StopCoroutine("Start2") can stop it.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }

        StartCoroutine("Start2");

    }


    IEnumerator Start2()
    {
        GamePlayUI.instance.HidePowerPanel();


        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }


        GameObject oldHelpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is disabled so it does not overwrite the iTween scale. The dialog shrinks
        // to 0.05 by 0.15 over 0.25 s, but the children are destroyed after 0.1 s, so only part of
        // the shrink is shown.
        oldHelpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(oldHelpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        // Unity's Destroy takes effect at the end of the frame, so removing children while
        // iterating them does not disturb the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // WaitForSeconds(0) still suspends the coroutine until a later frame, so input stays off
        // for at least one frame.
        InputController.instance.DisableInput();

        yield return new WaitForSeconds(0f);



        InputController.instance.EnableInput();

        #region 创建遮罩
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));//创建黑色遮罩背景
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

        #endregion




        #region create shining block block candy

        // Lifts the block to z -2 and its candy to -2.5, placing the candy on the negative-z side
        // of its block.
        block1 = GamePlay.instance._BlockList[3][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);

        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));

        maskBg.transform.SetParent(helpRoot.transform);
        // Uses block1's local x and y as helpRoot-local coordinates for the mask.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);



        List<BlockManager> blockviewlist = new List<BlockManager>();
        blockviewlist.Add(GamePlay.instance._BlockList[3][3]);

        BlackBgHelp.instance.BlackBgBlock(blockviewlist);

        #endregion


        #region 创建文本框
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));//创建文本框
        helpDialog.transform.SetParent(helpRoot.transform);//设为Parent
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);//调整位置
        helpDialog.transform.localScale = Vector3.one;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();//设置文本
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_sugarsurgepower_2");





        //==============调整提示框位置=============

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80f, 280f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            // In landscape the tag is anchored to the dialog's bottom centre and rotated 180
            // degrees about z.
            TagRect.anchorMin = new Vector2(0.5f, 0f);
            TagRect.anchorMax = new Vector2(0.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        #endregion

        // After a one-second wait the hand is parented to block1 and placed at its anchor; the
        // Vector3 is implicitly narrowed to a Vector2.
        hand = helpDialog.transform.Find("handParent").gameObject;

        yield return new WaitForSeconds(1f);

        if (hand != null)
        {
            hand.SetActive(true);
            hand.transform.SetParent(block1.transform);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }

    }

    /// <summary>
    /// Ends step two. finishHelp is run through Invoke rather than called directly.
    /// </summary>
    public void finishHelp1()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }

        Invoke("finishHelp", 0f);
    }

    /// <summary>
    /// Reactivates every power that showPower hid.
    /// </summary>
    public void finishHelp()
    {
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
        {
            PowerPanel.instance.powersList[i].gameObject.SetActive(true);
        }
        // This is the same block as block1, and its z goes back from -2 to 0.
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        StartCoroutine("callMe");
    }

    IEnumerator callMe()
    {
        // The level number is appended to the event name; at level 12 the event is
        // "DOT_Tutorial_Level_12".
        FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel, "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }

        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));


        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Destroying this component also triggers OnDisable, which resets the stage and
        // unsubscribes the gesture handlers.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpCountPower>());
        yield return new WaitForSeconds(0.1f);
    }


    void OnEnable()
    {
        // Touch release and mouse-button release both go to one handler; OnDisable removes the
        // same pair, so a removed component is not called.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }


    void OnDisable()
    {
        // Runs on every disable, including the self-destruction in callMe.
        GamePlay.instance.helpCountPowerStage = 0;

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        Ray r = boardCam.ScreenPointToRay(pos);
        // The mask 256 equals 1 << 8, so only colliders on layer 8 within 10 units along the ray
        // are hit.
        RaycastHit2D h = Physics2D.Raycast(r.origin, r.direction, 10f, 256);

        if (h.collider != null)
        {

            // The name must match exactly. The canInput check, together with the 0.5 s input
            // block, keeps a quick second tap from repeating the action.
            if (h.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                InputController.instance.DisableInputForDelay(0.5f);
                GameUIController.instance.OnButtonTap(h.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                // This path goes straight to callMe, so finishHelp's steps do not run here.
                StartCoroutine("callMe");
            }

        }
    }
}
