/*
 * Runs a two-stage tutorial for the power button named "Power-11". Stage one shows a help dialog
 * and the power panel with only matching powers visible, then moves a pointer hand onto that
 * button. finish1Start2 removes the hand and starts Start2, which replaces the overlay. Start2
 * raises and masks every block whose candy meets a type and tag test, then points the hand at the
 * first entry of cookieList. finishHelp1 resets those blocks, and finishHelp restores the powers
 * before callMe tears everything down. A tap on the purple button also starts callMe, and
 * OnDisable records the tutorial as displayed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpCookieManPower : MonoBehaviour
{


    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;

    /// <summary>
    /// Pointer taken from a help dialog and reparented onto a power button or a board block. Once
    /// moved it is no longer under helpRoot, so it has to be destroyed on its own.
    /// </summary>
    GameObject hand;

    Transform block1;
    Transform block2;
    /// <summary>
    /// Filled by Start2 with every matching block and read by finishHelp1; nothing here removes
    /// entries.
    /// </summary>
    List<BlockManager> cookieList = new List<BlockManager>();
    /// <summary>
    /// Turns touch positions into rays in OnTouchUpEvent.
    /// </summary>
    Camera boardCam;
    void Start()
    {
        boardCam = GameProcess.instance.boardCam;
        // Binds GamePlay.instance to the GamePlay on this GameObject; GetComponent yields null if
        // there is none.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpCookieManPower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));

        bg.transform.SetParent(helpRoot.transform);
        bg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(bg.GetComponent<RectTransform>().anchoredPosition.x, bg.GetComponent<RectTransform>().anchoredPosition.y, 0);



        // Stage one dialog: the box is resized to 370 by 210 and its girl1 child is switched on.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        // Only the girl's x carries through, because local y and z are then fixed at 320 and -7.6.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320f, -7.6f);

        helpDialog.transform.localScale = Vector3.one;
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(370, 210);
        GameObject girl = helpDialog.transform.Find("girl1").gameObject;
        girl.SetActive(true);
        // Called with an empty list, so no block is passed for highlighting in this stage.
        BlackBgHelp.instance.BlackBgBlock(new List<BlockManager> { });
        GameObject helpTxt = helpDialog.transform.Find("HelpText").gameObject;
        helpTxt.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
        Text helpText = helpTxt.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_cookiemanpower_1");
        BlackBgHelp.instance.PortraitPosition = new Vector2(-110, -300);
        BlackBgHelp.instance.LandScapePosition = new Vector2(110, -131);
        // The current level is added here and again in Start2, so it can appear twice in
        // TagRotationChangeLevels.
        BlackBgHelp.instance.TagRotationChangeLevels.Add(UserProfile.CurrentLevel);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, 9);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, 9);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        // In Portrait the tag keeps its prefab position, because only the landscape branch moves
        // it.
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

        // The power panel appears 0.1 seconds later, while handAnim runs in parallel.
        Invoke("showPower", 0.1f);
        StartCoroutine(handAnim(helpDialog));
    }

    /// <summary>
    /// Shows the panel and hides every power whose name lacks "11": "Power-11" stays visible and
    /// "Power-3" is hidden.
    /// </summary>
    void showPower()
    {
        GamePlayUI.instance.ShowPowerPanel();
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
        {
            if (!PowerPanel.instance.powersList[i].name.Contains("11"))
            {
                PowerPanel.instance.powersList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// After 0.3 seconds the bottom panel is moved last among its siblings, so uGUI draws it over
    /// the others. After another second the hand is attached to "Power-11" at offset (60, -20),
    /// unless finish1Start2 has cleared it.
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
            hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-11"));
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -20);
        }
       

    }

    /// <summary>
    /// Ends stage one: disables the highlight and destroys the hand, which now sits under the power
    /// button, then starts Start2.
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
        GameObject helpBox = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

      
        // The Animator is switched off so iTween can shrink the dialog to 0.05 by 0.15 over 0.25
        // seconds; the children are destroyed after 0.1 seconds, before that tween ends.
        helpBox.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpBox, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Input is disabled across a frame and enabled again before the second overlay is built.
        InputController.instance.DisableInput();
        yield return new WaitForSeconds(0f);
        InputController.instance.EnableInput();
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        // Scans every block: a block qualifies when it has a candy, its _BlockType is 42 to 46
        // inclusive and the candy's tag is "24". Each match gets block z -2, candy z -2.5 and a
        // mask at z -5.5, and is recorded in both lists.
        foreach (List<BlockManager> blockM in GamePlay.instance._BlockList)
        {
            foreach (BlockManager blockman in blockM)
            {
                if (blockman._Candy != null && blockman._BlockType > 41 && blockman._BlockType < 47 && blockman._Candy.tag == "24")
                {
                    block1 = blockman._Block;
                    block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
                    candy = blockman._Candy.transform;
                    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

                    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
                    maskBg.transform.SetParent(helpRoot.transform);
                    maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
                    blockViewlist.Add(blockman);
                    cookieList.Add(blockman);
                }
            }
        }
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);


        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_cookiemanpower_2");

        // Stage two dialog positions, applied below per orientation like in stage one.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360, 47);
        BlackBgHelp.instance.TagRotationChangeLevels.Add(UserProfile.CurrentLevel);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0.0f);
            TagRect.anchorMax = new Vector2(0.5f, 0.0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90f);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The hand is later attached to whatever block sits first in cookieList after this call.
        GamePlay.instance.ShuffleGenericList(cookieList);
        hand = helpDialog.transform.Find("handParent").gameObject;

        yield return new WaitForSeconds(1f);
        if (hand != null)
        {
            hand.SetActive(true);
            // Parents the hand to the chosen block and centres it there.
            hand.transform.SetParent(cookieList[0]._Block.transform);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }
    }

    /// <summary>
    /// Ends stage two: every matched block and candy returns to z 0, and the hand is destroyed.
    /// finishHelp then runs through Invoke.
    /// </summary>
    public void finishHelp1()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        foreach (BlockManager blockman in cookieList)
        {
            block = blockman._Block;
            block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
            candy = blockman._Candy.transform;
            candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        }
        if (hand != null)
        {
            Destroy(hand.gameObject);
            hand = null;
        }

        Invoke("finishHelp", 0f);
    }

    /// <summary>
    /// Reactivates every power except the one named exactly "Power-1". showPower hid "Power-1",
    /// because its name lacks "11", so it stays hidden.
    /// </summary>
    public void finishHelp()
    {
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
        {
            if (!PowerPanel.instance.powersList[i].name.Equals("Power-1"))
            {
                PowerPanel.instance.powersList[i].gameObject.SetActive(true);
            }
        }
        StartCoroutine("callMe");
    }

    /// <summary>
    /// Shrinks and clears the dialog the same way as Start2 does, then destroys helpRoot and this
    /// component; removing the component also triggers OnDisable.
    /// </summary>
    IEnumerator callMe()
    {
        yield return new WaitForSeconds(0f);
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        GameObject helpBox = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

        helpBox.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpBox, iTween.Hash("x",0.05f,"y", 0.15f,"time",0.25f));

        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        Destroy(helpRoot);

        Destroy(transform.GetComponent<HelpCookieManPower>());
    }

    /// <summary>
    /// Registers one handler for both touch-up and mouse-up gestures; OnDisable removes both
    /// subscriptions.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
       
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Runs when the component is disabled or destroyed by callMe. It resets
    /// helpCookieBreakerPowerStage to 0, saves isCookieManHelpDisplayed as 1 in PlayerPrefs, and
    /// unsubscribes.
    /// </summary>
    void OnDisable()
    {
        GamePlay.instance.helpCookieBreakerPowerStage = 0;
        PlayerPrefs.SetInt("isCookieManHelpDisplayed",1);
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
       
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        // Casts a 2D ray from boardCam through the touch point, up to distance 10, against layer
        // mask 256, which selects only layer 8 (1 << 8).
        RaycastHit2D hitRay = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
        if (hitRay.collider != null)
        {
            // A tap on "btnPurple(Clone)" while input is allowed blocks input for 0.5 seconds,
            // sends the button tap, and starts callMe directly, skipping finishHelp1 and
            // finishHelp.
            if (hitRay.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                InputController.instance.DisableInputForDelay(0.5f);
                GameUIController.instance.OnButtonTap(hitRay.transform, GameUIController.ButtonTypes.green_button_type_2, true);

                StartCoroutine("callMe");
            }
        }
    }

}
