/*
 * Runs a three-stage scripted tutorial on the board. Each stage pulls four grid cells and their
 * candies forward in z, puts a BgBoxMask over each, hands the four cells to
 * BlackBgHelp.BlackBgBlock, strips BoxCollider2D from chosen cells and shows a HelpBox1 dialog
 * with a localized message. Start builds stage one. finish1Start2 and finish2Start3 undo the
 * current stage's z offsets and colliders, then start the Start2 or Start3 coroutines that clear
 * helpRoot and build the next stage. finish3Start4 is scheduled by a touch on a "btnPurple(Clone)"
 * collider; it undoes stage three and ends in callMe, which destroys helpRoot and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;
using LannoLin.Controllers;

/// <summary>
/// Removes itself at the end of the tutorial, so OnDisable always runs once the sequence completes
/// and resets GamePlay.instance.HelpCandyBagStage.
/// </summary>
public class HelpCandyBag : MonoBehaviour
{
    /// <summary>
    /// Scratch slot that is overwritten at nearly every step; its value only matters on the line
    /// right after it is set.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch slot for the candy transform of whichever cell is being raised or reset.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recent BgBoxMask; earlier masks are reachable only as children of
    /// helpRoot.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every overlay, mask and dialog this tutorial creates, so destroying its children
    /// clears a whole stage at once.
    /// </summary>
    GameObject helpRoot;

    /// <summary>
    /// First and second highlighted cells of the current stage; their positions are copied onto the
    /// matching masks.
    /// </summary>
    Transform block1;
    Transform block2;

    /// <summary>
    /// Camera used to turn touch-up screen positions into rays; it is assigned in Start.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Builds stage one: it creates the UI root, raises and masks cells [1][3], [2][3], [2][4] and
    /// [3][3], cuts the listed colliders and shows the first dialog before input is turned back on.
    /// </summary>
    void Start ()
    {
        boardCam = GameProcess.instance.boardCam;
        // Overwrites the shared GamePlay singleton with the GamePlay component on this same
        // GameObject, so this component must sit next to it.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        // The root is a plain GameObject that gets a RectTransform, so it can live under the
        // canvas's "GamePlay" child and be placed in that UI space.
        helpRoot = new GameObject ("HelpCandyBag");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        // The root sits at z -550 in the canvas's local space; every child's z below is relative
        // to this.
        helpRoot.transform.localPosition = new Vector3(0,0,-550f);
        helpRoot.transform.localScale = Vector3.one;
        // PowerHide is attached to the root as soon as the root exists.
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the overlay's anchored x and y from the prefab and sets only its z to 0, so it
        // lies flat at the root's depth.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((blackBg.GetComponent<RectTransform>().anchoredPosition).x,(blackBg.GetComponent<RectTransform>().anchoredPosition).y,0);
        block1 = GamePlay.instance._BlockList[1][3]._Block;
        // Each highlighted block moves to z -2.2 and its candy to -2.5, so the candy keeps a 0.3 z
        // offset from its block; finish1Start2 later puts both back to 0.
        block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask copies the block's local x and y straight into helpRoot's space without
        // converting between the two spaces, and it is placed at z -5.5.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

        // Same raise-and-mask sequence for cell [2][3]; block2 keeps this cell's transform.
        block2 = GamePlay.instance._BlockList[2][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

        // Cells [2][4] and [3][3] go through the same sequence using the scratch field block.
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);


        // These are the same four cells raised above, passed in this order to BlackBgHelp, which
        // works on them as a group.
        List<BlockManager> blockViewlist = new List<BlockManager> ();
        blockViewlist.Add (GamePlay.instance._BlockList [1] [3]);
        blockViewlist.Add (GamePlay.instance._BlockList [2] [3]);
        blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
        blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);



        // Destroying BoxCollider2D removes these cells from the layer-256 raycast used in
        // OnTouchUpEvent. The set is [1][3], [1][4], [2][2], [2][5], [3][3] and [3][4];
        // finish1Start2 adds back exactly these plus [2][4].
        block = GamePlay.instance._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // The cast to GameObject throws if the prefab fails to load; the "as" casts used for masks
        // would give null instead.
        GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // First snaps the dialog to the character's world position, then rewrites its local
        // position: x is shifted by -100, y is fixed at 320 and z at -7.6. For example, a local x
        // of 150 becomes (50, 320, -7.6).
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x-100f,320 , -7.6f);
        // Reset to 1 after reparenting. This also matters because Start2, Start3 and callMe later
        // shrink the previous dialog with iTween.
        helpDialog.transform.localScale = Vector3.one;

        GameObject helpTextObject = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helpTextObject.GetComponent<Text> ();
        // LocaleText_uGUI is added at runtime so that setTextWithID can fill the label from the
        // localisation key.
        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        helpText.setTextWithID ("txtCandyHelp1");

        // These positions are stored on the shared BlackBgHelp instance, and the same method reads
        // them back just below. PortraitTagPosition is stored but not applied in this method.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100,342);
        BlackBgHelp.instance.LandScapePosition =  new Vector2(-320,-50);

        BlackBgHelp.instance.PortraitTagPosition =  new Vector2(36f,-10);
        BlackBgHelp.instance.LandScapeTagPosition =  new Vector2(-100f,247);
        RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
        // Landscape anchors the tag at bottom-centre (0.5, 0), moves it to (-100, 247) and turns
        // it 90 degrees. Portrait only moves the dialog to (-100, 342). Any other orientation
        // value keeps the position derived from the character.
        if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f,0);
            TagRect.anchorMax = new Vector2(.5f,0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation =Quaternion.Euler(0, 0, 90);
        }
        else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Input is re-enabled only after the whole first stage has been built.
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Ends stage one. It releases the overlay block, returns the four raised cells to z 0,
    /// restores colliders and then starts Start2.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[1][3]._Block;
        // This z of 0 undoes the -2.2 and -2.5 offsets set in Start for the same four cells.
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


        // Each collider is re-added at 0.75 by 0.75; a fresh BoxCollider2D would otherwise take
        // its size from the sprite.
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // Start never removed [2][4]'s collider, so it is added only when missing. This avoids a
        // second BoxCollider2D, which would make GetComponent return an arbitrary one.
        block = GamePlay.instance._BlockList[2][4]._Block;
        if (block.gameObject.GetComponent<BoxCollider2D>() == null)
            block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // The coroutine is started by name, so renaming Start2 breaks this call without a compile
        // error.
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Tears down stage one's UI and builds stage two around row 4 cells [4][0] to [4][3]. It
    /// finishes after a 1.2 s pause with input enabled.
    /// </summary>
    IEnumerator Start2()
    {
        // Instantiated prefabs carry the "(Clone)" suffix; the lookups here rely on it.
        if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Throws if no HelpBox1 clone is under helpRoot, so this requires that a stage dialog is
        // currently shown.
        GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is switched off first so it cannot keep driving the scale that iTween is
        // about to shrink to (0.05, 0.15) over 0.25 s.
        oldDialog.GetComponent<Animator> ().enabled = false;
        iTween.ScaleTo(oldDialog, iTween.Hash( "x" , 0.05f , "y" , 0.15f,"time" , 0.25f ));
        // Only 0.1 s of the 0.25 s shrink plays before the dialog is destroyed.
        yield return new WaitForSeconds (0.1f);
        // Destroy is deferred until the end of the frame, so iterating helpRoot's children while
        // destroying them does not skip any. Masks go as well as the overlay and dialog.
        foreach(Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Input is turned off, and then the loop waits until InputController.canInput becomes true
        // again through code outside this class. It is turned off once more before stage two is
        // built.
        InputController.instance.DisableInput();
        while(!InputController.canInput)
        {
            yield return null;
        }InputController.instance.DisableInput();
        // A new overlay is created because the old one was destroyed in the child sweep above.
        GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((blackBg.GetComponent<RectTransform>().anchoredPosition).x,(blackBg.GetComponent<RectTransform>().anchoredPosition).y,0);
        SpriteRenderer sr =

            blackBg.transform.GetChild(0).GetComponent<SpriteRenderer> ();
        Image sr1 =

            blackBg.transform.GetChild(1).GetComponent<Image> ();
        // Child 0 is expected to be a SpriteRenderer and child 1 an Image. Both are made fully
        // transparent, then snapped back to full opacity after 0.5 s with no fade in between.
        sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0);
        sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0);
        yield return new WaitForSeconds (0.5f);
        sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1);
        sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1);
        // Highlights row 4 cells [4][0] to [4][3] using the same -2.2 and -2.5 z offsets and masks
        // at -5.5 as stage one.
        block1 = GamePlay.instance._BlockList[4][0]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

        block2 = GamePlay.instance._BlockList[4][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);




        // The four cells raised above are passed in order to the overlay.
        List<BlockManager> blockViewlist = new List<BlockManager> ();
        blockViewlist.Add (GamePlay.instance._BlockList [4] [0]);
        blockViewlist.Add (GamePlay.instance._BlockList [4] [1]);
        blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
        blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);





        // Cuts colliders on [3][2], [3][3], [4][0], [4][1], [4][4], [5][2] and [5][3];
        // finish2Start3 restores exactly these seven.
        block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // The dialog is built and placed the same way as in Start, but with the second message.
        GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x-100f,320 , -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        GameObject helpTextObject = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helpTextObject.GetComponent<Text> ();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // Only the localisation key differs from stage one; the positions and orientation handling
        // that follow are identical.
        helpText.setTextWithID ("txtCandyHelp2");
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100,342);
        BlackBgHelp.instance.LandScapePosition =  new Vector2(-320,-50);

        BlackBgHelp.instance.PortraitTagPosition =  new Vector2(36f,-10);
        BlackBgHelp.instance.LandScapeTagPosition =  new Vector2(-100f,247);
        RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
        if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f,0);
            TagRect.anchorMax = new Vector2(.5f,0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation =Quaternion.Euler(0, 0, 90);
        }
        else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Input stays blocked for 1.2 s after the dialog appears.
        yield return new WaitForSeconds (1.2f);
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Ends stage two. It releases the overlay block, returns row 4 cells to z 0, re-adds the seven
    /// colliders cut in Start2 and starts Start3.
    /// </summary>
    public void finish2Start3()
    {
        // BlackBgBlockDisable is called before the cells move back, matching the order used in
        // finish1Start2.
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[4][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        // Every cell here had its collider removed in Start2, so these AddComponent calls are
        // unguarded.
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // Started by name, like Start2.
        StartCoroutine("Start3");
    }

    /// <summary>
    /// Same teardown as Start2, then builds stage three around cells [5][2], [6][1], [6][2] and
    /// [7][2]. Input returns after 1.5 s.
    /// </summary>
    IEnumerator Start3()
    {
        // The teardown assumes a HelpBox1 clone from stage two is still under helpRoot.
        if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldDialog.GetComponent<Animator> ().enabled = false;
        iTween.ScaleTo(oldDialog, iTween.Hash( "x" , 0.05f , "y" , 0.15f,"time" , 0.25f ));
        yield return new WaitForSeconds (0.1f);
        foreach(Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        InputController.instance.DisableInput();
        while(!InputController.canInput)
        {
            yield return null;
        }InputController.instance.DisableInput();
        GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((blackBg.GetComponent<RectTransform>().anchoredPosition).x,(blackBg.GetComponent<RectTransform>().anchoredPosition).y,0);
        SpriteRenderer sr =

            blackBg.transform.GetChild(0).GetComponent<SpriteRenderer> ();
        Image sr1 =

            blackBg.transform.GetChild(1).GetComponent<Image> ();
        sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0);
        sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0);
        yield return new WaitForSeconds (0.5f);
        sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1);
        sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1);
        // Stage three's highlighted cells follow a diagonal-and-column shape instead of a single
        // row, but get the same z offsets and masks.
        block1 = GamePlay.instance._BlockList[5][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

        block2 = GamePlay.instance._BlockList[6][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[6][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[7][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2.2f);
        candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
        maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);



        // The four stage-three cells are handed to BlackBgHelp in the same order they were raised.
        List<BlockManager> blockViewlist = new List<BlockManager> ();
        blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
        blockViewlist.Add (GamePlay.instance._BlockList [6] [1]);
        blockViewlist.Add (GamePlay.instance._BlockList [6] [2]);
        blockViewlist.Add (GamePlay.instance._BlockList [7] [2]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);




        // Cuts colliders on [5][1], [5][2], [6][3], [7][1] and [7][2]; finish3Start4 restores
        // exactly these five.
        block = GamePlay.instance._BlockList[5][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[6][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[7][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[7][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x-100f,320 , -7.6f);
        helpDialog.transform.localScale = Vector3.one;

        GameObject helpTextObject = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helpTextObject.GetComponent<Text> ();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // Third and last message key. No later stage builds a dialog, so this dialog is the one
        // callMe removes.
        helpText.setTextWithID ("txtCandyHelp3");
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100,342);
        BlackBgHelp.instance.LandScapePosition =  new Vector2(-320,-50);

        BlackBgHelp.instance.PortraitTagPosition =  new Vector2(36f,-10);
        BlackBgHelp.instance.LandScapeTagPosition =  new Vector2(-100f,247);
        RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
        if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(.5f,0);
            TagRect.anchorMax = new Vector2(.5f,0);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation =Quaternion.Euler(0, 0, 90);
        }
        else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The wait here is 1.5 s, longer than stage two's 1.2 s.
        yield return new WaitForSeconds (1.5f);
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Ends stage three. OnTouchUpEvent schedules it 0.5 s after a valid purple-button hit. It
    /// resets the four cells, restores the five colliders and then tears the tutorial down.
    /// </summary>
    public void finish3Start4()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[5][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[6][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[6][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

        block = GamePlay.instance._BlockList[7][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);



        // Each of these cells had its collider removed in Start3, so each gets exactly one new
        // BoxCollider2D.
        block = GamePlay.instance._BlockList[5][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[6][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[7][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[7][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // No further stage is built; the tutorial hands off to the shutdown coroutine.
        finishHelp();

    }


    /// <summary>
    /// Starts the shutdown coroutine by name; it can also be called directly to end the tutorial
    /// from whatever stage is showing.
    /// </summary>
    public void finishHelp()
    {
        StartCoroutine("callMe");
    }
    /// <summary>
    /// Removes the last overlay and dialog the same way Start2 does. It then waits for input to
    /// become available and destroys helpRoot and this component.
    /// </summary>
    IEnumerator callMe()
    {
        if(helpRoot.transform.Find("BlackBgHelp(Clone)")!=null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Throws if no HelpBox1 clone exists, so finishHelp must run while a stage dialog is
        // showing.
        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator> ().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash( "x" , 0.05f , "y" , 0.15f,"time" , 0.25f ));
        yield return new WaitForSeconds (0.1f);
        foreach(Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Unlike Start2 and Start3, this wait does not disable input first; it only waits until
        // canInput is true.
        while(!InputController.canInput)
        {
            yield return null;
        }
        // Destroying helpRoot removes the root the stages were built under; its children were
        // already queued for destruction above.
        Destroy(helpRoot);
        // Destroying this component triggers OnDisable, which resets HelpCandyBagStage to 0 and
        // unsubscribes the gesture handlers.
        Destroy (transform.GetComponent<HelpCandyBag> ());
    }

    /// <summary>
    /// After 1.2 s, sets the button to 1.1 scale and ping-pongs it between 1.1 and 1 every second.
    /// The loop ignores timeScale, so it keeps pulsing while the game is paused.
    /// </summary>
    IEnumerator okAnim(GameObject okBtn)
    {
        yield return new WaitForSeconds (1.2f);
        okBtn.transform.localScale = new Vector3 (1.1f, 1.1f, okBtn.transform.localScale.z);
        iTween.ScaleTo(okBtn, iTween.Hash( "x",1f , "y" , 1f,"time" , 1f,"ignoretimescale",true,"looptype",iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Tweens the button back to scale 1 over 0.4 s, ignoring timeScale.
    /// </summary>
    void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(okBtn, iTween.Hash( "x",1 , "y" , 1,"time" , 0.4f,"ignoretimescale",true));
    }

    /// <summary>
    /// Subscribes while the component is enabled, so touch and mouse releases reach OnTouchUpEvent
    /// only during the tutorial.
    /// </summary>
    void OnEnable()
    {
        // Both the touch-up and the onMouse1UpE release route to the same handler with a screen
        // position.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    /// <summary>
    /// Mirrors OnEnable so the static events do not keep a reference to this destroyed component.
    /// </summary>
    void OnDisable()
    {
        // The stage counter on GamePlay is reset whenever this component is disabled or destroyed,
        // not only when the tutorial completes.
        GamePlay.instance.HelpCandyBagStage = 0;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

    }
    /// <summary>
    /// Advances from stage three to the end when the released position hits the purple button. Any
    /// other hit is ignored.
    /// </summary>
    void OnTouchUpEvent (Vector2 pos)
    {
        // The ray comes from boardCam, so pos is treated as a screen position over the board.
        Ray ray = boardCam.ScreenPointToRay (pos);
        // The mask 256 equals 1 << 8, so only colliders on layer 8 within 10 units are tested.
        // Cells whose BoxCollider2D was removed cannot be hit.
        RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10.0f, 256);
        // The match is on the exact instance name "btnPurple(Clone)". The hit is also ignored
        // while InputController.canInput is false, so repeated taps during the delay do nothing.
        if(hit.collider!=null &&hit.transform.name.Equals("btnPurple(Clone)")&& InputController.canInput)
        {
            // Input is blocked for 0.5 s, the same delay used for the scheduled finish3Start4
            // call.
            InputController.instance.DisableInputForDelay (0.5f);
            // Sets helpSurprisePowerStage to 4 on GamePlay before stage three is torn down.
            GamePlay.instance.helpSurprisePowerStage = 4;
            // Invoked by name after 0.5 s, so renaming finish3Start4 silently breaks the
            // transition.
            Invoke("finish3Start4",0.5f);
        }
    }
}
