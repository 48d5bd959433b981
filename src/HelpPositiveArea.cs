/*
 * Sets up and tears down a guided help overlay on the game board. Start raises four chosen board
 * cells and their candies in front of a dark backdrop and puts a mask under each. It removes the
 * colliders from six cells, then shows a localized help box placed for the current screen
 * orientation. finish1End restores depths and colliders and clears the overlay, then 0.1 s later,
 * through Invoke, runs finishHelp. Its coroutine destroys the overlay root and then this
 * component. The shared fields carry the overlay root between these steps, so Start must have run
 * before finish1End is called.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using LannoLin;

public class HelpPositiveArea : MonoBehaviour
{

    /// <summary>
    /// Scratch reference reused for whichever cell is being changed, so after any method it simply
    /// points at the last cell handled.
    /// </summary>
    private Transform block;
    private Transform candy;
    /// <summary>
    /// Each new mask overwrites this field; cleanup reaches the masks through helpRoot's children,
    /// not through this reference.
    /// </summary>
    private GameObject maskBg;
    /// <summary>
    /// Parent of every overlay object created here; destroying its children and then itself is how
    /// the overlay goes away.
    /// </summary>
    private GameObject helpRoot;

    /// <summary>
    /// Hold the blocks of cells [2][3] and [2][4]; they are only read within Start.
    /// </summary>
    private Transform block1;

    private Transform block2;

    Camera boardCam;
    void Start()
    {

        boardCam = GameProcess.instance.boardCam;
        // GamePlay.instance is replaced by the GamePlay on this same object, so every _BlockList
        // lookup below reads this object's board.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        // The overlay root sits under the canvas child named "GamePlay" at local z -440, and gets
        // PowerHide and the backdrop prefab as children.
        helpRoot = new GameObject("HelpPositiveArea");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -440);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        GameObject blackBg = Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        // Only z is reset to 0; the backdrop keeps its anchored x and y.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // For each of the four highlighted cells the block goes to z -2 and its candy to -2.5, and
        // a BgBoxMask is copied to the block's local x and y at z -5.5. finish1End sets both block
        // and candy back to 0.
        block1 = GamePlay.instance._BlockList[2][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
        block2 = GamePlay.instance._BlockList[2][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		// These same four cells are passed to BlackBgHelp.BlackBgBlock; finish1End and finishHelp
		// later call BlackBgBlockDisable.
		List<BlockManager > wouldDisableBlocks = new List<BlockManager>();
		wouldDisableBlocks.Add(GamePlay.instance._BlockList[2][3] );
		wouldDisableBlocks.Add(GamePlay.instance._BlockList[2][4]);
		wouldDisableBlocks.Add(GamePlay.instance._BlockList[1][4]);
		wouldDisableBlocks.Add(GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.BlackBgBlock(wouldDisableBlocks );

        // Colliders are removed from six cells, two of them highlighted ([1][4], [3][4]), so those
        // cells stop getting collider hits while [2][3] and [2][4] keep theirs. finish1End re-adds
        // a collider to exactly these six.
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());


        GameObject go = Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")) as GameObject;
        go.transform.SetParent(helpRoot.transform);
        // The box first takes the girl character's world position; the next line then shifts local
        // x by -100 from there and fixes y at 320 and z at -7.6.
        go.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
        go.transform.localPosition = new Vector3(go.transform.localPosition.x - 100, 320, -7.6f);
        go.transform.localScale = Vector3.one;

        GameObject helpText = go.transform.Find("HelpText").gameObject;
        // The text area is sized 320 by 200, and LocaleText_uGUI is added before the text is set
        // from the key "txtFortressHelp".
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
        Text rewardText = helpText.GetComponent<Text>();
        rewardText.gameObject.AddComponent<LocaleText_uGUI>();
        rewardText.setTextWithID("txtFortressHelp");
        // These positions are stored on the BlackBgHelp singleton and also read back just below
        // for the current orientation.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320, -50);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60, 247);
        RectTransform tag = go.transform.Find("tag").GetComponent<RectTransform>();
        // The tag is hidden in every case; the LandscapeLeft branch still anchors it at bottom
        // centre and turns it 90 degrees.
        tag.gameObject.SetActive(false);
        // Only LandscapeLeft and Portrait reposition the box; any other orientation keeps the
        // position derived from the girl character.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {

            go.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            tag.anchorMin = new Vector2(0.5f, 0);
            tag.anchorMax = new Vector2(0.5f, 0);
            tag.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
            tag.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            go.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Input is turned on only after the whole overlay has been built.
        InputController.instance.EnableInput();
    }
    /// <summary>
    /// Undoes Start: releases the backdrop blocking, puts the four cells back to z 0, restores the
    /// six colliders and clears the overlay's children.
    /// </summary>
    public void finish1End()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][4]._Block;
        // Each new collider is 0.75 by 0.75 in the block's local units.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


        // Unity's Destroy takes effect at the end of the frame, so the loop below still visits the
        // backdrop as well.
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Invoke finds finishHelp by its name string, so renaming that method breaks this call
        // without any compile error.
        Invoke("finishHelp", 0.1f);
    }
    public void finishHelp()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        // The coroutine is also started by name and must match the method callMe.
        StartCoroutine("callMe");
        
    }
    private IEnumerator callMe()
    {
        if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        // Children are cleared only after a 0.1 s wait, then the root is destroyed.
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        
        Destroy(helpRoot);
        // Only this component is removed; the GameObject it sits on and its GamePlay stay.
        Destroy(this.transform.gameObject.GetComponent<HelpPositiveArea>());
    }

}
