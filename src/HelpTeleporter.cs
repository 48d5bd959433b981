/*
 * Runs a two-step scripted tutorial on the board. Each step lifts a fixed set of cells and their
 * candies toward the camera, covers the rest with a dark background and mask boxes, and removes
 * the 2D colliders from a fixed set of cells. Start sets up the first step. Outside code then
 * calls finish1Start2, which restores the first set and starts the Start2 coroutine for the second
 * step, and later finish2Start3, which undoes that step and schedules finishThisHelp. All UI
 * pieces hang under one helpRoot object, so the last coroutine can tear them down together, start
 * the regular match hint and remove this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpTeleporter : MonoBehaviour {

	/// <summary>
	/// Scratch references reused for each cell handled. After any method runs they point at the
	/// last cell touched, not at one fixed cell.
	/// </summary>
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private GameObject hand;

	/// <summary>
	/// After Start, block1 holds cell [8][3] and block2 holds cell [5][3]. Start2 then reassigns
	/// block2 to each second-step cell, ending on [4][6].
	/// </summary>
	private Transform block1;
	private Transform block2;

	private Camera boardCam;

	/// <summary>
	/// Transforms touched in the current step: blockColliderlist holds the cells whose colliders
	/// were removed, and candyColliderlist holds each lifted cell followed by its candy. Both are
	/// cleared when a step is undone.
	/// </summary>
	private List<Transform> blockColliderlist = new List<Transform>();
	private List<Transform> candyColliderlist = new List<Transform>();

	/// <summary>
	/// GamePlay.instance must be set before any _BlockList access below. The dark background is
	/// created before the mask boxes, so they follow it as children of helpRoot.
	/// </summary>
	void Start () {
		boardCam = GameProcess.instance.boardCam;

		// Points the shared GamePlay.instance at the GamePlay component on this same GameObject,
		// so this component has to live on that object.
		GamePlay.instance = this.transform.GetComponent<GamePlay>();

		// The added RectTransform lets the empty object sit as a UI element under the canvas's
		// GamePlay panel.
		helpRoot = new GameObject("HelpTeleporter");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-500f);//被最上层引导层的动态生成的hand at -100 覆盖所以用-500
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		var blackBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but sets z to 0, so the dark layer lies at
		// helpRoot's own depth.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Each highlighted cell moves to z -2 and its candy to -2.5, in front of their restored
		// depth of 0. Each cell also gets a mask box at its local x and y with z -5.5. For
		// example, cell [5][3] ends with its block at -2 and its candy at -2.5; finish1Start2
		// later sets both back to 0.
		block2 = GamePlay.instance._BlockList[5][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f);

		// Same pattern for [6][3], [7][2] and [7][3]. Because block and candy are overwritten each
		// time, only candyColliderlist keeps all of them.
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f);

		block = GamePlay.instance._BlockList[7][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f);

		block = GamePlay.instance._BlockList[7][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[7][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f);

		block1 = GamePlay.instance._BlockList[8][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[8][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x , block1.localPosition.y , -5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();//一次给5个
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[8][3]);
		// Hands BlackBgHelp the same five cells that just got mask boxes.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// The cells that lose their colliders differ from the lifted set. [6][2] and [8][2] lose
		// theirs without being lifted, while [7][2] and [7][3] keep theirs. Unity's Destroy takes
		// effect at the end of the frame, so the components still exist until then.
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[6][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[6][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[8][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[8][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		// Input is turned on only once the whole step is laid out.
		InputController.instance.EnableInput();
	}
	/// <summary>
	/// Undoes step one. It releases the dark background through BlackBgHelp, returns the same five
	/// lifted cells and candies to z 0, and adds colliders back on the five cells that lost them in
	/// Start. It relies on Start having run, since it works on the same fixed cells.
	/// </summary>
	public void finish1Start2(){

		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

    block = GamePlay.instance._BlockList[7][2] ._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
    candy = GamePlay.instance._BlockList[7][2] ._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[7][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[7][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[8][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[8][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[5][3]._Block;
		// AddComponent creates a collider at default size; GetComponent then fetches the block's
		// collider so its size can be set to 0.75 by 0.75.
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[8][2]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[8][3]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		// Emptying both lists leaves them ready for the second step to fill.
		candyColliderlist.Clear();
		blockColliderlist.Clear();

		// Started by name, so the string must match the coroutine method's name.
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Builds the second step, with the same lift, mask and collider pattern as Start but on
	/// another group of cells.
	/// </summary>
	IEnumerator Start2(){
		// Removes the first step's dark background clone if it is still under helpRoot. The first
		// step's mask boxes are left in place until callMe clears everything.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// Yields one frame at a time until InputController.canInput reports true. It then blocks
		// input again for one second before reopening it.
		InputController.instance.DisableInput();
		while (!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1f);
		InputController.instance.EnableInput ();

		// A fresh dark background for the second step, again set to z 0 inside helpRoot.
		var blackBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Second-step cells are [2][6], [3][5], [3][6] and [4][6]. Each is lifted to -2 with its
		// candy at -2.5 and gets a mask box at -5.5.
		block2 = GamePlay.instance._BlockList[2][6]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f);

		block2 = GamePlay.instance._BlockList[3][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f);

		block2 = GamePlay.instance._BlockList[3][6]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f);

		block2 = GamePlay.instance._BlockList[4][6]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		maskBg = (GameObject)(Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f);

		// Only these four lifted cells are handed to BlackBgHelp this time.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Colliders are removed from [2][5], [2][6], [4][5] and [4][6]. [3][5] and [3][6] are
		// lifted but keep their colliders.
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[2][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		// Input reopens only after the second step is fully set up.
		InputController.instance.EnableInput();
	}
	/// <summary>
	/// Undoes step two. It returns the four lifted cells and candies to z 0, restores 0.75 by 0.75
	/// colliders on the four cells that lost them, and clears both lists.
	/// </summary>
	public void finish2Start3(){

		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[2][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][6] ._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
    	candy = GamePlay.instance._BlockList[3][6] ._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][6]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][6]._Block;
		block.gameObject.AddComponent <BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		candyColliderlist.Clear();
		blockColliderlist.Clear();


		// Calls finishThisHelp by name after a 0.6 second delay, so the string must match that
		// method.
		Invoke("finishThisHelp" , 0.6f);
	}

	/// <summary>
	/// Public entry for ending the tutorial. It disables BlackBgHelp's blocking and then runs the
	/// teardown coroutine.
	/// </summary>
	public void finishThisHelp(){

		BlackBgHelp.instance.BlackBgBlockDisable();

		StartCoroutine ("callMe");
	}

	/// <summary>
	/// Tears down the tutorial and removes this component.
	/// </summary>
	IEnumerator callMe(){
		// Resets the GamePlay stage counter to 0 before any teardown happens.
		GamePlay.instance.helpTeleporterStage = 0;
		// Queues the current dark background clone for destruction, if one is present.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// Waits 0.1 seconds before clearing the remaining children.
		yield return new WaitForSeconds(0.1f);
		// Destroying children while iterating helpRoot works because Destroy is deferred to the
		// end of the frame, so the hierarchy does not change during the loop.
		foreach(Transform child in helpRoot.transform)
		{
			Destroy (child.gameObject);
		}

		// The normal match hint starts only once the tutorial pieces are gone.
		MatchIndicator.instance.StartHint();
		// helpRoot goes first, then this component, so nothing created by the tutorial remains on
		// the canvas.
		Destroy(helpRoot);
		Destroy(this.transform.GetComponent<HelpTeleporter>());
	}
}
