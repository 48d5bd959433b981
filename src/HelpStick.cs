/*
 * Runs a scripted two-step tutorial on the board. It pulls a fixed set of board cells and their
 * candies forward in z, lays a mask sprite behind each one, and has BlackBgHelp darken the rest of
 * the board so only those cells stand out. Start sets up step one. finish1Start2 undoes step one
 * and runs the Start2 coroutine for step two. finish2Start3 undoes step two and schedules
 * finishThisHelp, whose callMe coroutine tears everything down. Each finish method puts back
 * exactly the z offsets and colliders that the step before it changed, so the calls only balance
 * in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpStick : MonoBehaviour {

    /// <summary>
    /// Scratch references that are reassigned for every cell touched. After any method returns they
    /// point at whichever cell was handled last.
    /// </summary>
    private Transform block;
    private Transform candy;

    /// <summary>
    /// Holds only the most recently created mask. The earlier masks are reachable only as children
    /// of helpRoot, and that is how callMe removes them.
    /// </summary>
    private GameObject maskBg;

    /// <summary>
    /// Cells whose BoxCollider2D was removed in the current step. The list is filled by Start or
    /// Start2 and cleared by the matching finish method.
    /// </summary>
    private List<Transform> blockColliderlist = new List<Transform>();
    /// <summary>
    /// Block and candy transforms of the highlighted cells, added in pairs in that order.
    /// </summary>
    private List<Transform> candyColliderlist = new List<Transform>();

    private GameObject helpRoot;
    private GameObject hand;
    private Transform block1;
    private Transform block2;

    private Camera boardCam;

    private void Start() {
        boardCam = GameProcess.instance.boardCam;
        // GamePlay.instance is taken from this same GameObject, so GamePlay must be on the object
        // that carries HelpStick. Every _BlockList lookup below goes through it.
        GamePlay.instance = transform.GetComponent<GamePlay>();


        //创建一个提示的节点
        helpRoot = new GameObject("HelpStick");
        // A RectTransform is added so the root can be parented under the UI canvas's GamePlay
        // node. It then sits at local z -500 with unit scale.
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        //创建一个黑色镜头来屏蔽其他的块
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y but forces z to 0, so the overlay shares helpRoot's
        // depth.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);



        // Step one lights cells [1][4], [2][4], [3][4], [3][5] and [4][4]. Each block goes to z -2
        // and its candy to -2.5, so the candy stays half a unit in front of its own block.
        // finish1Start2 later returns both to z 0.
        block2 = GamePlay.instance._BlockList[1][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block2);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask copies the cell's x and y, but its z of -5.5 is local to helpRoot, not to the
        // board.
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        block1 = GamePlay.instance._BlockList[4][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block1);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        List<BlockManager> blockViewlist1 = new List<BlockManager>();
        // These are the same five cells that were lifted above. BlackBgBlock receives them so the
        // overlay can treat them differently from the rest of the board.
        blockViewlist1.Add(GamePlay.instance._BlockList[1][4]);
        blockViewlist1.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist1.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist1.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist1.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist1);


        // Colliders are removed from [1][4], [2][4], [4][4], [3][3] and [3][6]. Of the lit cells,
        // only [3][4] and [3][5] keep their colliders. The neighbours [3][3] and [3][6] lose
        // theirs as well.
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[3][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);

        // Input is turned on only after all the z changes and collider removals above are done.
        LannoLin.Controllers.InputController.instance.EnableInput();
    }


    //第一步完成，开始第二步
    public void finish1Start2() {
        //恢复之前被隐藏的块
        BlackBgHelp.instance.BlackBgBlockDisable();

        // Returns all five step-one cells and their candies to z 0. The x and y positions stay as
        // they are.
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



        // Puts back a 0.75 by 0.75 BoxCollider2D on exactly the five cells stripped in Start.
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);



        // Both lists are emptied so that Start2 starts filling them from nothing.
        candyColliderlist.Clear();
        blockColliderlist.Clear();
        StartCoroutine("Start2");
    }

    IEnumerator Start2() {
        // The overlay is found by Unity's default "(Clone)" instance name.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Input is disabled first. The loop then keeps yielding frames until
        // InputController.canInput reads true again.
        LannoLin.Controllers.InputController.instance.DisableInput();
        while (!LannoLin.Controllers.InputController.canInput) {
            yield return null;
        }


        // Blocks input for one more second before step two is shown, then re-enables it.
        LannoLin.Controllers.InputController.instance.DisableInput();
        yield return new WaitForSeconds(1f);
        LannoLin.Controllers.InputController.instance.EnableInput();


        //创建一个黑色镜头来屏蔽其他的块
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);


        // Step two lights only cell [4][4], using the same -2 and -2.5 z offsets and one new mask.
        block2 = GamePlay.instance._BlockList[4][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        candyColliderlist.Add(block2);
        candyColliderlist.Add(candy);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Colliders come off [3][4] and [5][4], the cells directly before and after [4][4] in the
        // first index.
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);
        block = GamePlay.instance._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        blockColliderlist.Add(block);

        LannoLin.Controllers.InputController.instance.EnableInput();
    }


    //结束第二步
    public void finish2Start3() {
        //恢复之前被隐藏的块
        BlackBgHelp.instance.BlackBgBlockDisable();

        // Undoes step two. Cell [4][4] returns to z 0, and [3][4] and [5][4] get their 0.75
        // colliders back.
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        candyColliderlist.Clear();
        blockColliderlist.Clear();

        // Teardown begins 0.6 seconds later, called by name through Invoke.
        Invoke("finishThisHelp", 0.6f);
    }
    public void finishThisHelp() {
        // The overlay is disabled again here, since this method is the one Invoke calls by name.
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("callMe");
    }

    IEnumerator callMe() {
        // Resets GamePlay's helpStickStage to 0 before any cleanup happens.
        GamePlay.instance.helpStickStage = 0;
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Destroy takes effect at the end of the frame. This wait lets the overlay removal finish
        // before the remaining children are cleared.
        yield return new WaitForSeconds(0.1f);
        //清除所有子元素
        foreach (Transform child in helpRoot.transform) {
            // Destroy is deferred, so the children stay attached while the foreach walks
            // helpRoot's transform.
            Destroy(child.gameObject);
        }
        // The match hint is started only once the tutorial objects are queued for removal.
        MatchIndicator.instance.StartHint();
        Destroy(helpRoot);
        // Removes this component, so the tutorial cannot run again on this object.
        Destroy(transform.GetComponent<HelpStick>());
    }



}
