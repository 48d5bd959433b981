/*
 * Runs a one-off tutorial overlay around fixed cells of _BlockList. Start builds a helpRoot object
 * under the canvas's GamePlay panel, adds a dimmed background, and lifts four cells toward the
 * overlay: each block goes to z -2, its candy to z -2.5, and a mask is placed over it. It also
 * strips colliders from five cells and shows a localized help box placed for the current
 * orientation. finish1Start2 undoes the depth and collider changes and clears helpRoot's children.
 * It then schedules finishHelp, whose callMe coroutine destroys helpRoot and finally this
 * component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpCherryMine : MonoBehaviour
{


    /// <summary>
    /// Scratch reference reused for each block that is raised, stripped of its collider or reset;
    /// only its last assignment carries over between methods.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference reused for every candy whose depth is changed.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recently created mask; every mask is also parented to helpRoot, which is
    /// how all of them are removed later.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Owns every object this tutorial creates, so teardown can remove everything by destroying its
    /// children and then itself.
    /// </summary>
    GameObject helpRoot;

    /// <summary>
    /// Set to _BlockList[3][2]._Block in Start; the first mask copies its local x and y.
    /// </summary>
    Transform block1;
    /// <summary>
    /// Set to _BlockList[3][3]._Block in Start; the second mask copies its local x and y.
    /// </summary>
    Transform block2;
    Camera boardCam;
    void Start()
    {
        boardCam = GameProcess.instance.boardCam;
        // Points the shared GamePlay.instance at the GamePlay on this same GameObject, so this
        // component has to sit beside one; GetComponent returns null otherwise.
        GamePlay.instance = transform.GetComponent<GamePlay>();


        helpRoot = new GameObject("HelpCherryMine");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -440);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));

        bg.transform.SetParent(helpRoot.transform);
        // Keeps the background's anchored x and y but forces its local z back to 0 after
        // reparenting.
        bg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(bg.GetComponent<RectTransform>().anchoredPosition.x, bg.GetComponent<RectTransform>().anchoredPosition.y, 0);


        // Each of the four lifted cells follows the same pattern: block to z -2, candy to z -2.5,
        // then a BgBoxMask under helpRoot at the block's x and y with z -5.5.
        block1 = GamePlay.instance._BlockList[3][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[3][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // Seven cells are passed for highlighting: the four lifted ones plus [2][4], [3][4] and
        // [4][4], which get no mask and keep their depth.
        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Removes colliders from five cells so 2D raycasts there find nothing; [3][2] and [3][3]
        // keep theirs. Unity applies Destroy at the end of the frame.
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject smallBox = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        smallBox.transform.SetParent(helpRoot.transform);
        // Only the x of the girl's position survives, because the next line rewrites the local
        // position with x shifted by -100, y fixed at 320 and z at -7.6.
        smallBox.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        smallBox.transform.localPosition = new Vector3(smallBox.transform.localPosition.x - 100, 320f, -7.6f);

        smallBox.transform.localScale = Vector3.one;
        GameObject helpTxt = smallBox.transform.Find("HelpText").gameObject;

        helpTxt.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
        Text helpText = helpTxt.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // Text comes from the localization ID rather than a literal string.
        helpText.setTextWithID("txt5LayerObject");

        // All four positions are stored on the shared BlackBgHelp instance; the branch below
        // applies the pair that matches the current orientation.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-80, 200);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-300, 40);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, 50);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60, 247f);
        RectTransform TagRect = smallBox.transform.Find("tag").GetComponent<RectTransform>();
        // The tag stays hidden, though the landscape branch still anchors, positions and rotates
        // it.
        TagRect.gameObject.SetActive(false);

        // Only LandscapeLeft and Portrait are handled; in any other orientation the box keeps the
        // local position set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            smallBox.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0.0f);
            TagRect.anchorMax = new Vector2(0.5f, 0.0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90f);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            smallBox.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
            TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
        }

        // Input is turned on only once the whole overlay exists.
        InputController.instance.EnableInput();
    }

    /// <summary>
    /// Reverses Start: the four lifted cells go back to z 0, and the five removed colliders are
    /// re-added at 0.75 by 0.75. Every helpRoot child is destroyed, and finishHelp follows 0.1
    /// seconds later.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // Looks the background up by the name Instantiate gave it; the loop below would destroy it
        // as well.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Because Destroy is deferred, destroying children while walking helpRoot's transform does
        // not change the children during the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Invoke("finishHelp", 0.1f);
    }
    public void finishHelp()
    {
        // BlackBgBlockDisable is called again here, after finish1Start2 already called it.
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("callMe");
    }

    /// <summary>
    /// After a 0.1 second wait the earlier deferred destroys have completed; it then clears any
    /// remaining children, destroys helpRoot, and removes this component.
    /// </summary>
    IEnumerator callMe()
    {


        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

        }
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Destroy(helpRoot);

        Destroy(transform.GetComponent<HelpCherryMine>());
    }
}
