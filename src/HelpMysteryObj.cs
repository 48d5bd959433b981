/*
 * Runs a one-off tutorial overlay on the board and then removes it. Start builds a UI root holding
 * a dark backdrop, four cell masks and a localized tip box, lifts four grid cells forward and
 * strips colliders from nearby cells so only some can be tapped. finish1Start2 puts those cells
 * back, restores the colliders and clears the overlay, then calls finishHelp after 0.1s.
 * finishHelp starts callMe, which destroys the root and this component. The methods share the grid
 * through GamePlay.instance and the overlay through helpRoot, and they must run in that order,
 * since finish1Start2 undoes exactly what Start changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;
/// <summary>
/// Expects to sit on the same GameObject as GamePlay, because Start takes GamePlay.instance from
/// this object.
/// </summary>
public class HelpMysteryObj : MonoBehaviour {
	/// <summary>
	/// Scratch reference, reassigned to each cell's block in turn; it holds no lasting state.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Holds only the last mask made; every mask is owned by helpRoot and destroyed with it.
	/// </summary>
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1;
	Transform block2;
	Camera boardCam;

	// Use this for initialization
	void Start () {
		boardCam =GameProcess.instance.boardCam;
		GamePlay.instance = this.transform.GetComponent<GamePlay>();
			
		// helpRoot parents every object Start creates, so teardown only has to clear its children
		// and then destroy it.
		helpRoot = new GameObject ("HelpMysteryObj");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -440);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject root = Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
		root.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y and only sets z to 0 relative to helpRoot.
		root.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (root.GetComponent<RectTransform> ().anchoredPosition.x, root.GetComponent<RectTransform> ().anchoredPosition.y, 0);;

		// For each highlighted cell, the block goes to z -2 and its candy to -2.5 so the candy
		// stays in front of the block, and a mask sits at the block's local x,y at z -5.5. The
		// cells are [3][6], [4][6], [4][5] and [4][4]; finish1Start2 returns the same four to z 0.
		block1 = GamePlay.instance._BlockList [3] [6]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

	
		block2 = GamePlay.instance._BlockList [4] [6]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [4] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList [4] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [4] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		List<BlockManager> lockboxs = new List<BlockManager>();
		lockboxs.Add(GamePlay.instance._BlockList [3] [6]);
		lockboxs.Add(GamePlay.instance._BlockList [4] [6]);
		lockboxs.Add(GamePlay.instance._BlockList [4] [5]);
		lockboxs.Add(GamePlay.instance._BlockList [4] [4]);
		// The same four cells are passed to BlackBgBlock, and finish1Start2 undoes this with
		// BlackBgBlockDisable.
		BlackBgHelp.instance.BlackBgBlock(lockboxs);

		// Removes BoxCollider2D from [4][5], [4][4] and the five neighbours [2][6], [3][5],
		// [3][7], [5][6] and [4][7]. Of the highlighted cells, only [3][6] and [4][6] keep
		// colliders. finish1Start2 adds colliders back to exactly these seven cells.
		block = GamePlay.instance._BlockList [4] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [4] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [2] [6]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [7]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [5] [6]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [4] [7]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		GameObject tutorialObjectTip = Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1")) as GameObject;
		tutorialObjectTip.transform.SetParent (helpRoot.transform);

		// Only the x of the character's position survives, because the next line overrides local y
		// and z. For example, a character at local x 50 puts the tip at (-50, 320, -7.6).
		tutorialObjectTip.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		tutorialObjectTip.transform.localPosition = new Vector3 (tutorialObjectTip.transform.localPosition.x - 100,250 + 70,-7.6f);
		tutorialObjectTip.transform.localScale = Vector3.one;


		GameObject objText = tutorialObjectTip.transform.Find ("HelpText").gameObject;
		objText.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (320, 200);
		Text txtTutorial = objText.GetComponent<Text> ();
		txtTutorial.gameObject.AddComponent<LocaleText_uGUI> ();
		txtTutorial.setTextWithID ("txtSqueezesHelp1");
		// These offsets are stored on BlackBgHelp.instance, and the orientation check below reads
		// them back.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-80,200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-300,40);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,50);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60,247);
		RectTransform tag = tutorialObjectTip.transform.Find ("tag").GetComponent<RectTransform>();
		// The tag is hidden here and is not shown again in this class, although it is still
		// positioned below.
		tag.gameObject.SetActive(false);
		if(OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeRight)
		{
			tutorialObjectTip.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			tag.anchorMin = new Vector2(0.5f,0);
			tag.anchorMax = new Vector2(0.5f,0);
			tag.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			tag.localRotation = Quaternion.Euler(0,0,90);
		
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			tutorialObjectTip.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			tag.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
		
		}
		// Input is enabled only after the whole overlay has been built.
		InputController.instance.EnableInput ();

		
	}
	/// <summary>
	/// Undoes Start in reverse: the cells return to z 0 and the seven stripped cells get new 0.75
	/// by 0.75 colliders. Destroy takes effect at the end of the frame, so destroying children
	/// inside the foreach does not disturb the iteration, and the Find above still sees the clone.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList [3] [6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [4] [6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [4] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [4] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);

		block = GamePlay.instance._BlockList [2] [6]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		block = GamePlay.instance._BlockList [3] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		block = GamePlay.instance._BlockList [3] [7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		block = GamePlay.instance._BlockList [5] [6]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		block = GamePlay.instance._BlockList [4] [7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (.75f, .75f);
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		// Called by name, so this string must match the method's name.
		base.Invoke ("finishHelp", 0.1f);

	}
	/// <summary>
	/// Disables the backdrop block a second time before starting the coroutine by its string name.
	/// </summary>
	public void finishHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		base.StartCoroutine ("callMe");

	}
	/// <summary>
	/// Waits 0.1s, then clears whatever is left under helpRoot and destroys helpRoot itself. It
	/// then removes this component, so calling finish1Start2 afterwards would find helpRoot already
	/// destroyed.
	/// </summary>
	IEnumerator callMe()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (0.1f);
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<HelpMysteryObj> ());
	}
}
