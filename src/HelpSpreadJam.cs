/*
 * Runs a three-step tutorial over the game board. Start builds a UI container under the canvas's
 * GamePlay node with a dark backdrop and a localized dialog placed for the screen orientation. It
 * pulls chosen cells and their candies forward in z, covers each with a mask, and strips
 * BoxCollider2D components from chosen cells, recording what it changed in two lists. The public
 * finish methods each undo the current step by explicit board indices, clear those lists and start
 * the next step's coroutine. The touch handler moves from step two to three when the ok button is
 * hit, and undoes any step from the lists when the skip button is hit. Start must have run first,
 * since every later step relies on helpRoot, boardCam and GamePlay.instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class HelpSpreadJam : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for every cell touched; its value means something only right after
    /// each assignment.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy transform of the cell being changed; it is overwritten for
    /// each cell in turn.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recent mask instance; earlier masks remain reachable only as children of
    /// helpRoot.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Container for all tutorial UI. Later steps find its children by their "(Clone)" names, and
    /// it is destroyed as a whole when the tutorial ends or is skipped.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// Blocks whose BoxCollider2D was destroyed in the current step; the skip path adds a 0.75 by
    /// 0.75 collider back to each entry.
    /// </summary>
    List<Transform> blockColliderlist = new List<Transform>();
    Transform block1;
    Transform block2;
    /// <summary>
    /// Transforms (blocks and candies) whose z was changed in the current step; the skip path sets
    /// each entry's local z back to 0.
    /// </summary>
    List<Transform> candyColliderlist = new List<Transform>();
    /// <summary>
    /// Camera the touch handler casts rays from; it is null until Start runs.
    /// </summary>
    Camera boardCam;
    void Start()
    {
        boardCam = GameProcess.instance.boardCam;
        // Points the shared GamePlay.instance at the GamePlay component on this same GameObject,
        // so this component must sit beside it. Every board lookup below goes through that
        // instance.
        GamePlay.instance = this.transform.GetComponent<GamePlay>();
        // The RectTransform lets the container live inside the UI canvas hierarchy.
        helpRoot = new GameObject ("HelpSpreadJam");
        helpRoot.AddComponent<RectTransform> ();
        helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3 (0.0f, 0.0f, -500.0f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide> ();
        // Unity names an instantiated prefab copy with a "(Clone)" suffix, which is how Start2,
        // Start3 and the skip path later find this backdrop.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent (helpRoot.transform);
        // SetParent keeps world position by default, so this keeps the anchored x and y and forces
        // local z to 0 inside the container.
        blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0.0f);

        // Each highlighted cell follows the same pattern. The block goes to local z -2 and its
        // candy to -2.5, both are recorded for the skip reset, and a mask goes under helpRoot at
        // the block's local x and y with z -5.5.
        block1 = GamePlay.instance._BlockList[3][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block1);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[4][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block2);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        // The row-5 cells have only their block moved, to z -5. Their candies are left alone and
        // are not recorded.
        block = GamePlay.instance._BlockList[5][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5);
        candyColliderlist.Add (block);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[5][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5);
        candyColliderlist.Add (block);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5);
        candyColliderlist.Add (block);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

        // Hands BlackBgHelp the same seven cells that were raised and masked above.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add (GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add (GamePlay.instance._BlockList[4][1]);
        blockViewlist.Add (GamePlay.instance._BlockList[4][2]);
        blockViewlist.Add (GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add (GamePlay.instance._BlockList[5][1]);
        blockViewlist.Add (GamePlay.instance._BlockList[5][2]);
        blockViewlist.Add (GamePlay.instance._BlockList[5][3]);
        BlackBgHelp.instance.BlackBgBlock (blockViewlist);

        // Removes colliders from five cells. Destroy takes effect at the end of the frame. Cells
        // (4,1) and (4,3) are also in the highlighted set, so they end up both raised and without
        // a collider.
        block = GamePlay.instance._BlockList[2][2]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[3][1]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[4][1]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[4][3]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);

        // The dialog first takes the character's world position. Its local x is then shifted by
        // -100, and y and z are fixed at 320 and -7.6.
        GameObject dialog = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/HelpBox1"));
        dialog.transform.SetParent (helpRoot.transform);
        dialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        dialog.transform.localPosition = new Vector3 (dialog.transform.localPosition.x - 100.0f, 320.0f, -7.6f);
        dialog.transform.localScale = Vector3.one;
        // The text is set through a locale id rather than a literal string, after the
        // LocaleText_uGUI component is attached.
        Text helpText = dialog.transform.Find ("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtSpreadJamHelp");

        // These offsets are stored on the shared BlackBgHelp instance and read back just below,
        // rather than kept in locals.
        BlackBgHelp.instance.PortraitPosition = new Vector2 (60.0f, 170.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2 (-400.0f, 0.0f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(95.0f, 245.0f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(60.0f, 245.0f);

        // The tag is hidden but still anchored at bottom-centre, positioned and rotated 90
        // degrees, so it is laid out if it is shown later.
        RectTransform tagRect = dialog.transform.Find("tag").GetComponent<RectTransform>();
        tagRect.gameObject.SetActive(false);
        // Only LandscapeLeft and Portrait override the anchored x and y. In any other orientation,
        // for example LandscapeRight, the character-relative position from above stays.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            dialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            tagRect.anchorMin = new Vector2(0.5f, 0);
            tagRect.anchorMax = new Vector2(0.5f, 0);
            tagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            tagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            dialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
            tagRect.anchorMin = new Vector2(0.5f, 0);
            tagRect.anchorMax = new Vector2(0.5f, 0);
            tagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
            tagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        // Input is enabled only after the whole first step is laid out.
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Undoes step one by explicit indices. Z goes back to 0 for the seven blocks and four candies,
    /// which is a reset to 0 and not a return to any earlier value. Fresh 0.75 by 0.75 colliders go
    /// on the five stripped cells. The lists are cleared and Start2 is started by name, so
    /// StopCoroutine("Start2") could halt it.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable ();
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[5][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        block = GamePlay.instance._BlockList[5][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        block = GamePlay.instance._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // The lists are cleared after the explicit restore, so a later skip will not reset
        // step-one cells a second time.
        blockColliderlist.Clear ();
        candyColliderlist.Clear ();
        StartCoroutine ("Start2");
    }

    IEnumerator Start2()
    {
        // Input stays off while step one's UI is torn down.
        InputController.instance.DisableInput ();
        // The backdrop is looked up by clone name and destroyed only if present.
        if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
            Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
        }
        // The dialog is required here: Find returns null if it is missing, and .gameObject would
        // then throw.
        GameObject dialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
        // The animator is turned off before the shrink tween starts.
        dialog.GetComponent<Animator> ().enabled = false;
        // The tween shrinks the dialog to 0.05 by 0.15 over 0.25 s. The children are destroyed
        // after 0.1 s, so only part of the shrink is seen.
        iTween.ScaleTo (dialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds (0.1f);
        // This destroys everything under helpRoot, including masks and any ok button. Destroy is
        // deferred, so the foreach over the children is not disturbed.
        foreach (Transform child in helpRoot.transform) {
            Destroy (child.gameObject);
        }
        // Polls once per frame until InputController.canInput turns true, then holds input off for
        // another second before building step two.
        while (!InputController.canInput) {
            yield return null;
        }
        InputController.instance.DisableInput ();
        yield return new WaitForSeconds (1.0f);
        InputController.instance.EnableInput ();
        // Step two rebuilds the backdrop and dialog the same way Start does, but with different
        // text and offsets.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent (helpRoot.transform);
        blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0.0f);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent (helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100.0f, 320.0f, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // Step two's text id differs from step one's, and the text is aligned upper-centre.
        helpText.setTextWithID("txtPretzelHelp2");
        helpText.alignment = TextAnchor.UpperCenter;

        // Compared with step one, the dialog sits lower in portrait (y 110 against 170) and higher
        // in landscape (y 20 against 0), and the tag moves up to y 285.
        BlackBgHelp.instance.PortraitPosition = new Vector2 (60.0f, 110.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2 (-400.0f, 20.0f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(95.0f, 285.0f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(60.0f, 285.0f);

        RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
        TagRect.gameObject.SetActive(false);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
            TagRect.anchorMin = new Vector2(0.5f, 0);
            TagRect.anchorMax = new Vector2(0.5f, 0);
            TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);
        }

        // The dialog gets a fixed 420 by 250 size, and the text is re-anchored at 0,0.
        helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (420.0f, 250.0f);
        helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);

        // Step two highlights a single cell, (3,4), with the same z and mask pattern as step one.
        block1 = GamePlay.instance._BlockList[3][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block1);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add (GamePlay.instance._BlockList[3][4]);
        BlackBgHelp.instance.BlackBgBlock (blockViewlist);

        // The highlighted cell (3,4) also loses its collider, and is recorded so that skip can
        // restore it.
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);

        // The ok button appears 0.5 s later, invoked by name. Tapping it is the path that calls
        // finish2Start3.
        Invoke ("GenerateOkBtn", 0.5f);
    }

    /// <summary>
    /// Called from the touch handler when the ok button is hit. It resets (3,4) to z 0, gives it a
    /// new collider, clears the lists, sets helpSpreadJamStage to 4 and starts Start3.
    /// </summary>
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable ();
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        blockColliderlist.Clear ();
        candyColliderlist.Clear ();
        GamePlay.instance.helpSpreadJamStage = 4;
        StartCoroutine ("Start3");
    }

    /// <summary>
    /// Unlike Start2, this step does not turn input off first or wait on canInput. It enables input
    /// right after the 0.1 s teardown.
    /// </summary>
    IEnumerator Start3()
    {
        if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
            Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
        }
        // The step-two dialog is shrunk and destroyed the same way as in Start2. Step three
        // creates no new dialog, only a backdrop and masks.
        GameObject dialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
        dialog.GetComponent<Animator> ().enabled = false;
        iTween.ScaleTo (dialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds (0.1f);
        foreach (Transform child in helpRoot.transform) {
            Destroy (child.gameObject);
        }
        InputController.instance.EnableInput ();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent (helpRoot.transform);
        blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0.0f);

        // Three cells are highlighted here: (2,4), (2,1) and (2,7).
        block1 = GamePlay.instance._BlockList[2][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block1);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

        block1 = GamePlay.instance._BlockList[2][1]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block1);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

        block1 = GamePlay.instance._BlockList[2][7]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add (block1);
        candyColliderlist.Add (candy);
        maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent (helpRoot.transform);
        maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

        // Six cells lose their colliders. (3,4) is among them: finish2Start3 had just given it a
        // fresh collider, and it is stripped again here about 0.1 s later.
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[2][1]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);
        block = GamePlay.instance._BlockList[2][7]._Block;
        Destroy (block.GetComponent<BoxCollider2D> ());
        blockColliderlist.Add (block);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add (GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add (GamePlay.instance._BlockList[2][1]);
        blockViewlist.Add (GamePlay.instance._BlockList[2][7]);
        BlackBgHelp.instance.BlackBgBlock (blockViewlist);
    }

    /// <summary>
    /// Ends step three. The lists are cleared up front because finishThisHelp restores the
    /// step-three cells by explicit indices, not from the lists.
    /// </summary>
    public void finish3Start4()
    {
        BlackBgHelp.instance.BlackBgBlockDisable ();
        blockColliderlist.Clear ();
        candyColliderlist.Clear ();
        StartCoroutine ("finishThisHelp");
    }

    /// <summary>
    /// The button is parented to the dialog, so it is destroyed together with the dialog in Start3.
    /// Its position (0,-80,-210) and 1.5 scale are local to the dialog.
    /// </summary>
    private void GenerateOkBtn()
    {
        GameObject okBtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnPurple"));
        okBtn.transform.SetParent (helpRoot.transform.Find ("HelpBox1(Clone)").transform);
        okBtn.transform.localPosition = new Vector3 (0.0f, - 80.0f, -210);
        okBtn.transform.localScale = new Vector3 (1.5f, 1.5f, 1.0f);
        GameObject okTxt = okBtn.transform.Find ("btnTxt").gameObject;
        Text okText = okTxt.GetComponent<Text> ();
        okText.gameObject.AddComponent<LocaleText_uGUI>();
        okText.setTextWithID("ok");
    }

    private void GenerateSkipBtn()
    {
        GameObject skipBtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnSkip"));
        // The touch handler recognizes this button only by the name "SkipBtn".
        skipBtn.name = "SkipBtn";
        skipBtn.transform.SetParent (helpRoot.transform);
        skipBtn.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
        // Offsets are written to btnSkip.instance right after instantiation and then read back
        // from it. Orientations other than LandscapeLeft and Portrait keep the prefab's own
        // position.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0.0f, -490.0f, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0.0f, -325.0f, -210);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
            skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject skipTxt = skipBtn.transform.Find ("btnTxt").gameObject;
        Text skipText = skipTxt.GetComponent<Text> ();
        skipText.gameObject.AddComponent<LocaleText_uGUI>();
        skipText.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Waits 1.2 s, snaps the button to 1.1 scale, then ping-pongs it toward 1.0 every second.
    /// Because timescale is ignored, the pulse keeps running while the game is paused.
    /// </summary>
    IEnumerator okAnim(GameObject okBtn)
    {
        yield return new WaitForSeconds (1.2f);
        okBtn.transform.localScale = new Vector3 (1.1f, 1.1f, okBtn.transform.localScale.z);
        iTween.ScaleTo (okBtn, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 1.0f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Scales the button to 1 over 0.4 s, ignoring timescale.
    /// </summary>
    private void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo (okBtn, iTween.Hash ("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
    }

    /// <summary>
    /// Both touch-up and mouse-button-up events go to one handler.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += new IT_Gesture.TouchUpHandler(OnTouchUpEvent);
        IT_Gesture.onMouse1UpE += new IT_Gesture.Mouse1UpHandler (OnTouchUpEvent);
    }

    /// <summary>
    /// Removing a freshly built delegate works because delegates with the same target and method
    /// compare equal. Destroying this component at the end fires this and unsubscribes both events.
    /// </summary>
    void OnDisable()
    {
        // This resets helpBossStage, not helpSpreadJamStage.
        GamePlay.instance.helpBossStage = 0;
        IT_Gesture.onTouchUpE -= new IT_Gesture.TouchUpHandler(OnTouchUpEvent);
        IT_Gesture.onMouse1UpE -= new IT_Gesture.Mouse1UpHandler (OnTouchUpEvent);
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        // Layer mask 256 selects only layer 8, and the ray is limited to length 10. Only colliders
        // on that layer can be hit.
        Ray ray = boardCam.ScreenPointToRay (pos);
        RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);
        if (hit.collider != null) {
            // The ok branch does not check canInput. It blocks input for 1 s, plays the button tap
            // feedback and advances to step three.
            if (hit.transform.name.Equals ("btnPurple(Clone)")) {
                InputController.instance.DisableInputForDelay (1.0f);
                GameUIController.instance.OnButtonTap (hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                finish2Start3 ();
            }
            // Skip is honoured only while input is allowed. It undoes whatever the current step
            // recorded in the two lists, which is why every step fills them.
            if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
                if (AudioManager.isSoundEnabled) {
                    GameUIController.instance.transform.audioSource ().PlayOneShot (GameUIController.instance.ButtonTapSound2);
                }
                BlackBgHelp.instance.BlackBgBlockDisable ();
                // Candy highlighting is stopped on cells (2,4) and (3,4) whichever step is active.
                BlackBgHelp.instance.stopCandyHighlight (GamePlay.instance._BlockList [2] [4]._Candy, GamePlay.instance._BlockList [3] [4]._Candy);

                // Every recorded block gets a new 0.75 by 0.75 collider, matching the size the
                // finish methods use.
                foreach (Transform child in blockColliderlist) {
                    child.gameObject.AddComponent<BoxCollider2D>();
                    child.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
                }

                // Recorded blocks and candies go back to z 0, including the row-5 blocks that step
                // one pushed to -5.
                foreach (Transform child in candyColliderlist) {
                    child.localPosition = new Vector3 (child.localPosition.x, child.localPosition.y, 0.0f);
                }
                candyColliderlist.Clear ();
                blockColliderlist.Clear ();
                InputController.instance.DisableInputForDelay(0.5f);
                // Both lists are cleared and helpSpreadJamStage is reset before the UI is torn
                // down.
                GamePlay.instance.helpSpreadJamStage = 0;

                if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
                    Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
                }
                // The dialog is fetched only to disable its animator before everything under
                // helpRoot is destroyed.
                GameObject dialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
                dialog.GetComponent<Animator> ().enabled = false;
                foreach (Transform child in helpRoot.transform) {
                    Destroy (child.gameObject);
                }

                // Board hints resume, then the container and this component are destroyed.
                // Destroying the component fires OnDisable, which unsubscribes the handlers.
                MatchIndicator.instance.StartHint ();
                Destroy (helpRoot);
                Destroy (this.transform.GetComponent<HelpSpreadJam> ());
            }
        }
    }

    /// <summary>
    /// Restores step three by explicit indices. The three highlighted cells go back to z 0, and the
    /// six stripped cells get 0.75 colliders. Stage 0 is set, the UI is torn down after 0.1 s, and
    /// the container and this component are destroyed.
    /// </summary>
    IEnumerator finishThisHelp()
    {
        BlackBgHelp.instance.BlackBgBlockDisable ();
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D> ();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        blockColliderlist.Clear ();
        candyColliderlist.Clear ();
        GamePlay.instance.helpSpreadJamStage = 0;

        if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
            Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
        }
        // The 0.1 s wait lies between destroying the backdrop and destroying the remaining
        // children and the container.
        yield return new WaitForSeconds (0.1f);
        foreach (Transform child in helpRoot.transform) {
            Destroy (child.gameObject);
        }
        Destroy (helpRoot);
        // This is the last statement, so destroying the component, which also stops its
        // coroutines, cuts nothing short.
        Destroy (this.transform.GetComponent<HelpSpreadJam> ());
    }
}
