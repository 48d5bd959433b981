/*
 * Runs a two-step tutorial for one power in the game board's UI. Start builds an overlay root
 * under the GamePlay canvas with a dimmed background and a localized dialog. It opens the power
 * panel with only entries whose names contain "4" left active, then points a hand at the "Power-4"
 * button. The public finish1Start2 clears step one and runs Start2, which highlights the block at
 * _BlockList[1][2] and points the hand there. finishHelp1 leads through finishHelp to callMe,
 * which restores the powers and the block's depth and then destroys helpRoot and this component; a
 * tap on "btnPurple(Clone)" also runs callMe.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HelpIceCubePower : MonoBehaviour {
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private GameObject hand;
    /// <summary>
    /// block1 and the later field block both hold the transform of the block at _BlockList[1][2].
    /// </summary>
    private Transform block1;
    private Transform block2;
    private Camera boardCam;

	void Start() {
        // Cached for the screen-to-world raycast in OnTouchUpEvent.
        boardCam = GameProcess.instance.boardCam;
        // Overwrites the shared GamePlay.instance with the GamePlay on this same GameObject, so
        // this component must sit beside it.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpIceCubePower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the instantiated x and y of anchoredPosition3D and only zeroes z.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        // The dialog first snaps to the girl character's world position, then keeps only that x,
        // shifted 100 left, with fixed y 320 and z -7.6.
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(370, 210);
        GameObject girlHintRight = helpDialog.transform.Find("girl1").gameObject;
        girlHintRight.SetActive(true);
        GameObject helpTextGO = helpDialog.transform.Find("HelpText").gameObject;
        helpTextGO.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
        Text helpText = helpTextGO.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_IceCube_1");
        List<BlockManager> blockViewlist = new List<BlockManager>();
        // An empty list means step one singles out no board block, unlike Start2, which passes
        // block [1][2].
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-110, -300);
        BlackBgHelp.instance.LandScapePosition = new Vector2(110, -131);
        // Step one uses the same tag offset (36, 9) for both orientations.
        var TagPosition = new Vector2(36, 9);
        BlackBgHelp.instance.PortraitTagPosition = TagPosition;
        BlackBgHelp.instance.LandScapeTagPosition = TagPosition;
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        // Only LandscapeLeft and Portrait are handled; any other orientation leaves the dialog at
        // the offset set above. In Portrait the tag keeps its prefab position.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
        } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        LannoLin.Controllers.InputController.instance.EnableInput();
        // showPower runs 0.1 s later, while handAnim waits 0.3 s before raising PowerPanelBottom,
        // so the panel is opened first.
        Invoke("showPower", 0.1f);
        StartCoroutine(handAnim(helpDialog));
    }
    void showPower() {
        GamePlayUI.instance.ShowPowerPanel();
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
            // A substring test: "Power-4" stays visible and "Power-1" is hidden, but any name with
            // a 4 anywhere in it would also stay.
            if (!PowerPanel.instance.powersList[i].name.Contains("4")) {
                PowerPanel.instance.powersList[i].gameObject.SetActive(false);
            }
        }
    }


    IEnumerator handAnim(GameObject helpDialog) {
        yield return new WaitForSeconds(0.3f);
        // Moving it to last sibling draws the panel after its siblings, above the overlay.
        GamePlayUI.instance.PowerPanelBottom.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1);
        if (hand != null) {
            hand.SetActive(true);
            // Once reparented under Power-4, the hand is no longer under helpRoot, so clearing
            // helpRoot's children would miss it; finish1Start2 destroys it for that reason.
            hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-4"));
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -20);
        }
    }
    public void finish1Start2() {
        BlackBgHelp.instance.BlackBgBlockDisable();
        if (hand != null) {
            Destroy(hand.gameObject);
            hand = null;
        }
        // Start2 begins only after the step-one hand is gone and the blocking is disabled.
        StartCoroutine("Start2");
    }
    IEnumerator Start2() {
        GamePlayUI.instance.HidePowerPanel();
        // Instantiated prefabs carry the "(Clone)" suffix, so lookups use that name.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        var oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldDialog.GetComponent<Animator>().enabled = false;
        // With the Animator off, iTween alone scales the dialog down over 0.25 s; its children are
        // destroyed after 0.1 s, before the tween ends.
        iTween.ScaleTo(oldDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform) {
            Destroy(child.gameObject);
        }
        LannoLin.Controllers.InputController.instance.DisableInput();
        // Even a 0 s wait yields, so input stays off until the coroutine resumes on a later frame.
        yield return new WaitForSeconds(0.0f);
        LannoLin.Controllers.InputController.instance.EnableInput();
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // The tutorial uses the fixed cell [1][2], so the board needs at least two rows and three
        // entries in row 1. The block moves to z -2 here, and finishHelp sets it back to 0.
        block1 = GamePlay.instance._BlockList[1][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2.0f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask takes block1's local x and y, at z -5.5.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_IceCube_2");
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-80, 280);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        // In landscape the tag is anchored at the bottom centre and turned 180 degrees, unlike the
        // portrait tag.
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247, 60);
        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 180);
        } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        hand = helpDialog.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1);
        if (hand != null) {
            hand.SetActive(true);
            // The hand becomes a child of the highlighted block and sits at its origin.
            hand.transform.SetParent(block1.transform);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }

    }
    public void finishHelp1() {
        BlackBgHelp.instance.BlackBgBlockDisable();
        if (hand != null) {
            Destroy(hand.gameObject);
            hand = null;
        }
        // A zero-delay Invoke defers finishHelp to a later frame instead of calling it at once.
        Invoke("finishHelp", 0);
    }
    public void finishHelp() {
        // Re-enables every power, including those showPower hid.
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {

            PowerPanel.instance.powersList[i].gameObject.SetActive(true);
        }
        block = GamePlay.instance._BlockList[1][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        StartCoroutine("callMe");
    }
    /// <summary>
    /// Both teardown paths end here: the dialog shrinks, helpRoot and its children are destroyed,
    /// and finally this component.
    /// </summary>
    IEnumerator callMe() {
        yield return new WaitForSeconds(0f);
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        var helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform) {
            Destroy(child.gameObject);
        }
        Destroy(helpRoot);
        // Destroying this component triggers OnDisable, which resets the stage and unsubscribes
        // the gesture handlers.
        Destroy(transform.transform.GetComponent<HelpIceCubePower>());
    }
    void OnEnable()
    {
        // Touch-up and mouse-button-1 up share one handler; subscriptions are added here and
        // removed in OnDisable as a pair.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Runs on every disable, including the destroy in callMe, so the stage counter returns to
        // 0 whenever this tutorial stops.
        GamePlay.instance.helpIceCubePowerStage = 0;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        // A 2D raycast with length 10 and mask 1 << 8 hits only colliders on layer 8.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
        if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)")) {
            // Taps count only while canInput is true; input is then disabled for 0.5 s.
            if (LannoLin.Controllers.InputController.canInput) {
                LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
                LannoLin.Controllers.GameUIController.instance.OnButtonTap(hit.transform, LannoLin.Controllers.GameUIController.ButtonTypes.green_button_type_2, true);

                // This path skips finishHelp, so neither the hidden powers nor the block's z -2
                // are restored here.
                StartCoroutine("callMe");
            }
        }
    }
}
