/*
 * Runs a three-step tutorial overlay on the match board. Each step lays a black background under
 * helpRoot, raises chosen cells and their candies to negative z with a BgBoxMask behind each,
 * strips BoxCollider2D from some blocks, and shows a localized help box near the girl character.
 * Start builds step one, and the public finish1Start2 and finish2Start3 undo a step (z back to 0,
 * colliders re-added at 0.75 by 0.75) before starting the Start2 or Start3 coroutine, which clears
 * helpRoot's children, waits on the input flag and builds the next step. The last step adds an OK
 * button, and a touch release whose raycast hits it runs finishThisHelp, which shrinks the box,
 * destroys helpRoot and removes this component. The fields block, candy and maskBg are overwritten
 * at every cell, so after any method they hold only the last cell handled.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Must sit on the same GameObject as the GamePlay component, because Start sets GamePlay.instance
/// from GetComponent on this object, and every board lookup below goes through that instance.
/// </summary>
public class HelpMatchSixLayers : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for every block that is raised, lowered or has its collider
    /// changed; its value after a method is just the last cell touched.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy on the cell being raised or lowered, overwritten for each
    /// cell in turn.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recently spawned BgBoxMask; earlier masks are reached only as children
    /// of helpRoot, which is how Start2, Start3 and finishThisHelp destroy them.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every object the tutorial spawns (black background, masks, help box, OK button).
    /// Destroying its children resets the overlay between steps, and destroying it ends the
    /// tutorial.
    /// </summary>
    GameObject helpRoot;

    GameObject hand;

    /// <summary>
    /// First two raised blocks of a step: [1][4] and [1][5] in step one, then [2][2] and [2][5] in
    /// Start2; the other raised cells go through the shared block field.
    /// </summary>
    Transform block1;
    Transform block2;
    /// <summary>
    /// Camera used by OnTouchUpEvent to turn a screen position into a ray; it is taken from
    /// GameProcess once in Start.
    /// </summary>
    Camera boardCam;
    // Use this for initialization
    void Start()
    {
        // Start builds step one from scratch: container, black background, seven raised cells with
        // masks, collider removal, help box placement by orientation, and a delayed call that
        // turns input back on.
        boardCam = GameProcess.instance.boardCam;
        // GamePlay.instance is replaced by the GamePlay on this object, so every _BlockList lookup
        // in this class reads that component's grid.
        GamePlay.instance = GetComponent<GamePlay>();

        //NEW CONTAINER
        helpRoot = new GameObject("HelpMatchSixLayers");
        // The container gets a RectTransform so it can be parented and positioned inside the UI
        // canvas like the prefabs spawned into it.
        helpRoot.AddComponent<RectTransform>();
        // Parented under the canvas child named GamePlay, so the overlay shares that part of the
        // UI hierarchy.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay"));
        // Only z is pushed to -500; x and y sit at the parent's origin, so children placed with
        // block-local x and y line up relative to that origin.
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        //SPAWN BLACK BG
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        // The black background is the first child of helpRoot; Start2 and Start3 later find it by
        // the name BlackBgHelp(Clone), which Instantiate gives to this prefab copy.
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y but forces anchored z to 0, so the background sits
        // on the container's plane behind the masks at -5.5.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        //BLOCK 1 V
        block1 = GamePlay.instance._BlockList[1][4]._Block;
        // Step one raises seven cells: [1][4], [1][5], [1][2], [1][3] in row 1 and [2][2], [2][3],
        // [2][4] in row 2. Each block goes to z -2 and its candy to -2.5, so the candy keeps a
        // smaller z than its block.
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask takes the block's local x and y as its own local position under helpRoot and
        // uses z -5.5, smaller than both the block and the candy z.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
        //BLOCK 2 V
        block2 = GamePlay.instance._BlockList[1][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
        //BLOCK 3 V
        block = GamePlay.instance._BlockList[1][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        //BLOCK 4 V
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        //BLOCK 5 H
        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Remaining row-2 cells of step one follow the same pattern: block z -2, candy z -2.5, one
        // mask at the block's x and y.
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // The same seven raised cells are handed to BlackBgHelp.BlackBgBlock; finish1Start2 calls
        // BlackBgBlockDisable before lowering them again.
        List<BlockManager> GiveDeactiveBlock = new List<BlockManager>();
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[1][2]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[1][3]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[1][4]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[1][5]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][2]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][3]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][4]);
        BlackBgHelp.instance.BlackBgBlock(GiveDeactiveBlock);

        block = GamePlay.instance._BlockList[1][2]._Block;
        // Destroying the BoxCollider2D means 2D raycasts can no longer hit this block. Here [1][2]
        // and [1][3] lose theirs, so of the seven raised cells only [1][4], [1][5], [2][2], [2][3]
        // and [2][4] keep a collider.
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Blocks [0][4] and [0][5] are not raised but also lose their colliders; finish1Start2
        // restores both.
        block = GamePlay.instance._BlockList[0][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[0][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Block [2][5] also loses its collider for step one and gets it back in finish1Start2.
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());


        // The help box is spawned fresh for each step; GenerateOkBtn and finishThisHelp find it by
        // the name HelpBox1(Clone).
        GameObject helpBox1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpBox1.transform.SetParent(helpRoot.transform);
        // Setting the world position to the character first and then overwriting localPosition
        // means only x keeps a relation to the character, shifted 100 units left; y becomes 320
        // and z -7.6 regardless.
        helpBox1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpBox1.transform.localPosition = new Vector3(helpBox1.transform.localPosition.x - 100, 320, -7.6f);
        helpBox1.transform.localScale = Vector3.one;
        Text helpText = helpBox1.transform.Find("HelpText").GetComponent<Text>();
        // The LocaleText_uGUI component is added before setTextWithID is called on the text.
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txt_help_sandwich_1");

        // These four positions are written onto the BlackBgHelp singleton before the orientation
        // branch reads two of them back for this box.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360, 43);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);

        // The tag child is only re-anchored in landscape; in portrait its prefab layout is left as
        // is.
        RectTransform TagRect = helpBox1.transform.Find("tag").GetComponent<RectTransform>();
        // In LandscapeLeft the box goes to (-360, 43) and the tag is anchored at bottom centre,
        // placed at (-100, 247) and turned 90 degrees. In Portrait the box goes to (-100, 342).
        // Any other orientation keeps the localPosition set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0f);
            TagRect.anchorMax = new Vector2(0.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);

        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

        // Input is turned back on one second after setup, through Invoke by method name, so
        // renaming addHidePower would silently stop this call.
        Invoke("addHidePower", 1);
    }

    void addHidePower()
    {
        // Despite its name, this only re-enables input through the InputController singleton.
        LannoLin.Controllers.InputController.instance.EnableInput();
    }

    public void finish1Start2()
    {
        // Ends step one: the black-background blocking is switched off, all seven raised cells and
        // their candies return to z 0, and the five stripped colliders are rebuilt before step two
        // starts.
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[1][2]._Block;
        // Only z changes; x and y stay where the board left them, so moving blocks mid-step would
        // keep their new x and y.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // Each rebuilt collider is a new BoxCollider2D resized to 0.75 by 0.75, not the original
        // component, so any other setting the original had is not carried over.
        block = GamePlay.instance._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[0][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[0][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


        // Started by name so it can also be stopped by name; the string must match the Start2
        // method.
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // Start2 tears down the step-one overlay, waits for the board to accept input again, then
        // builds step two with six raised cells and its own collider set.
        LannoLin.Controllers.InputController.instance.DisableInput();

        // The black background is destroyed first and explicitly, before the 0.1 second wait, so
        // it is gone one frame cycle before the rest of helpRoot's children.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Gives the explicit destroy a moment to take effect before the children loop runs.
        yield return new WaitForSeconds(0.1f);
        // Unity defers Destroy to the end of the frame, so removing children while looping over
        // helpRoot.transform does not shorten the loop mid-way.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Input is disabled, then the loop polls the static canInput flag once per frame, and
        // input is disabled again as soon as it turns true, so the overlay below is built with
        // touches off.
        LannoLin.Controllers.InputController.instance.DisableInput();

        while (!LannoLin.Controllers.InputController.canInput)
            yield return null;

        LannoLin.Controllers.InputController.instance.DisableInput();

        // One more second of pause, with input still disabled, before step two appears.
        yield return new WaitForSeconds(1f);

        //SPAWN BLACK BG
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        //BLOCK 1 V
        block1 = GamePlay.instance._BlockList[2][2]._Block;
        // Step two raises [2][2], [1][5], [2][3], [2][4], [2][5] and [2][6], with the same z
        // values as step one: block -2, candy -2.5, mask -5.5.
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
        //BLOCK 2 V
        block2 = GamePlay.instance._BlockList[2][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        //BLOCK 3 V
        block = GamePlay.instance._BlockList[1][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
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
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // The six raised cells of step two go to BlackBgBlock; finish2Start3 switches this off
        // before lowering them.
        List<BlockManager> GiveDeactiveBlock = new List<BlockManager>();
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[1][5]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][2]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][3]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][4]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][5]);
        GiveDeactiveBlock.Add(GamePlay.instance._BlockList[2][6]);
        BlackBgHelp.instance.BlackBgBlock(GiveDeactiveBlock);

        // Colliders are removed from [0][5], [1][4], [2][3], [2][4], [2][6] and [3][5], so among
        // the raised cells only [1][5], [2][2] and [2][5] can still be hit by a raycast.
        block = GamePlay.instance._BlockList[0][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Same help box placement as step one, with the step-two text id.
        GameObject helpBox1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpBox1.transform.SetParent(helpRoot.transform);
        helpBox1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpBox1.transform.localPosition = new Vector3(helpBox1.transform.localPosition.x - 100, 320, -7.6f);
        helpBox1.transform.localScale = Vector3.one;
        Text helpText = helpBox1.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txt_help_sandwich_2");

        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360, 43);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);

        RectTransform TagRect = helpBox1.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0f);
            TagRect.anchorMax = new Vector2(0.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);

        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;


        // Unlike step one, input is re-enabled directly at the end of the coroutine rather than
        // through a delayed Invoke.
        LannoLin.Controllers.InputController.instance.EnableInput();
    }

    public void finish2Start3()
    {
        // Ends step two: blocking off, the six raised cells back to z 0, the six stripped
        // colliders rebuilt at 0.75 by 0.75, then Start3 runs.
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = GamePlay.instance._BlockList[1][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // These six blocks are the ones Start2 stripped; each gets a new collider of the same
        // fixed size used in finish1Start2.
        block = GamePlay.instance._BlockList[0][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Started by name; the string must match the Start3 method.
        StartCoroutine("Start3");
    }
    IEnumerator Start3()
    {
        // Start3 clears step two the same way Start2 clears step one, then shows a text-only hint
        // with no raised cells, followed by an OK button half a second later.
        LannoLin.Controllers.InputController.instance.DisableInput();

        // Checks helpRoot.transform rather than helpRoot itself, then destroys the black
        // background before the 0.1 second wait.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(0.1f);
        // Deferred Destroy again lets every remaining child of helpRoot be removed inside this
        // loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Same pattern as Start2: disable, wait for canInput, disable again, then pause one
        // second.
        LannoLin.Controllers.InputController.instance.DisableInput();

        while (!LannoLin.Controllers.InputController.canInput)
            yield return null;

        LannoLin.Controllers.InputController.instance.DisableInput();

        yield return new WaitForSeconds(1f);

        // Input comes back on before the final overlay is built, so touches are accepted while the
        // hint and OK button appear.
        InputController.instance.EnableInput();
        //SPAWN BLACK BG
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        //SHOW TEXT
        GameObject helpBox1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpBox1.transform.SetParent(helpRoot.transform);
        helpBox1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        helpBox1.transform.localPosition = new Vector3(helpBox1.transform.localPosition.x - 100, 320, -7.6f);
        helpBox1.transform.localScale = Vector3.one;
        Text helpText = helpBox1.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The hint text is moved to local y 35, keeping its x and z, which leaves room below for
        // the OK button placed at y -60.
        LocalizationExtention.setTextWithID(helpText, "txt_hint_sandwich");
        helpText.transform.localPosition = new Vector3(helpText.transform.localPosition.x, 35, helpText.transform.localPosition.z);
        // An empty list is passed, so no cell is handed to BlackBgBlock in this step.
        List<BlockManager> GiveDeactiveBlock = new List<BlockManager>();
        BlackBgHelp.instance.BlackBgBlock(GiveDeactiveBlock);

        // The same four positions as the earlier steps are written again before the orientation
        // branch uses them.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-360, 43);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 247);

        RectTransform TagRect = helpBox1.transform.Find("tag").GetComponent<RectTransform>();
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            TagRect.anchorMin = new Vector2(0.5f, 0f);
            TagRect.anchorMax = new Vector2(0.5f, 0f);
            TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            TagRect.localRotation = Quaternion.Euler(0, 0, 90);

        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
            helpBox1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

        // The OK button appears 0.5 seconds after this coroutine ends, through Invoke by method
        // name.
        Invoke("GenerateOkBtn", 0.5f);
    }

    void GenerateOkBtn()
    {
        // Builds the OK button inside the help box. It finds HelpBox1(Clone) under helpRoot, so it
        // relies on Start3 having spawned that box.
        GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
        // Parenting to the help box means the button moves and shrinks with it, including during
        // the finishThisHelp scale tween.
        okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
        // Local position (0, -60, -210) and scale 1.5 place the button below the hint text, which
        // Start3 moved up to y 35.
        okBtn.transform.localPosition = new Vector3(0, -60, -210);
        okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        // The button's label child btnTxt gets the same localization setup as the help text, with
        // the id ok.
        GameObject btnOkTxt = okBtn.transform.Find("btnTxt").gameObject;
        Text btnText = btnOkTxt.GetComponent<Text>();
        btnText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(btnText, "ok");
    }
    IEnumerator okAnim(GameObject okBtn)
    {
        // After 1.2 seconds the button is set to 1.1 scale and then ping-pongs between that and
        // 1.0 over one second, using ignoretimescale so the pulse keeps running when the time
        // scale is 0.
        yield return new WaitForSeconds(1.2f);
        okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
        iTween.ScaleTo(okBtn, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
    }
    void EnableOkBtn(GameObject okBtn)
    {
        // Scales the given object to 1 on x and y over 0.4 seconds, also ignoring the time scale.
        iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
    }
    void OnEnable()
    {
        // OnTouchUpEvent is registered for both touch releases and IT_Gesture's mouse-1 releases
        // for as long as this component is enabled.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    void OnDisable()
    {
        // OnDisable also runs when finishThisHelp destroys this component, so the
        // helpMatchSixLayerStage counter on GamePlay is reset to 0 at the end of the tutorial as
        // well as on any disable.
        GamePlay.instance.helpMatchSixLayerStage = 0;
        // Removing both handlers here keeps the static IT_Gesture events from calling back into a
        // disabled or destroyed component.
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

    }
    void OnTouchUpEvent(Vector2 pos)
    {
        // The ray comes from boardCam, so only colliders visible to that camera can be hit.
        Ray ray = boardCam.ScreenPointToRay(pos);
        // The ray runs 10 units along the camera direction, and the mask 1 << 8 (256) limits hits
        // to layer 8 only.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
        if (hit.collider != null)
        {
            // Only a hit whose transform is named btnPurple(Clone), the name Instantiate gives the
            // OK button, ends the tutorial; any other layer-8 hit does nothing here.
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                // Input is blocked for three seconds, the button tap handling runs, and
                // finishThisHelp starts by name.
                InputController.instance.DisableInputForDelay(3f);
                GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
                StartCoroutine("finishThisHelp");
            }
        }
    }

    IEnumerator finishThisHelp()
    {
        // Waits half a second after the tap, then turns off the black-background blocking and
        // destroys the background before shrinking the help box.
        yield return new WaitForSeconds(0.5f);
        BlackBgHelp.instance.BlackBgBlockDisable();
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

        GameObject mainbg = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The help box's Animator is disabled first, because an enabled Animator that drives the
        // box's scale would override the iTween scale below.
        mainbg.GetComponent<Animator>().enabled = false;
        // Shrinks the box toward 0.05 by 0.15 over 0.25 seconds; the wait below is only 0.1
        // seconds, so the box is destroyed before the tween completes.
        iTween.ScaleTo(mainbg, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        yield return new WaitForSeconds(0.1f);

        // Every remaining child, including the help box and OK button, is destroyed, then helpRoot
        // itself.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Destroy(helpRoot);


        // Removing this component triggers OnDisable, which unsubscribes the touch handlers and
        // resets helpMatchSixLayerStage to 0.
        Destroy(this.transform.GetComponent<HelpMatchSixLayers>());



    }
}
