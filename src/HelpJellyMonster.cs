/*
 * Runs a three-stage board tutorial on top of the running game. Each stage builds a dark overlay,
 * masks and a localized help box under helpRoot. It also moves chosen cells' tiles and candies to
 * negative z, hands those cells to BlackBgHelp and strips BoxCollider2D from listed cells. The
 * public finish1Start2, finish2Start3 and finish3Start4 each undo the current stage's z shifts and
 * colliders, clear helpRoot, then start the next stage, which waits for InputController.canInput
 * before building. They must run in that order, because each restores exactly the cells the
 * previous stage changed; finishHelp and callMe end by destroying helpRoot and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpJellyMonster : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each cell a stage lifts, strips or restores; it is reassigned
	/// before every use, so no value carries over between methods.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy of the cell being handled; reassigned before every use.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached for cleanup only as
	/// children of helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every object a stage creates (overlay, masks, help box). Ending a stage means
	/// destroying its children, and callMe destroys the root itself last.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// First highlighted cell of the current stage; its lifted local x and y place that stage's
	/// first mask.
	/// </summary>
	Transform block1;
	/// <summary>
	/// Second highlighted cell of the current stage; places the second mask the same way.
	/// </summary>
	Transform block2;

	Camera boardCam;
	/// <summary>
	/// Builds stage one as soon as the component starts. GameProcess, GameUIController (with a
	/// canvas child named GamePlay), BlackBgHelp, GamePlayUI, OrientationDetector and
	/// InputController instances must already exist. _BlockList must also reach index 7 in its
	/// first dimension and index 6 in its second, since [7][1] and [3][6] are read.
	/// </summary>
	void Start()
	{
		boardCam = GameProcess.instance.boardCam;
		// Points the shared GamePlay.instance at the GamePlay on this same GameObject; every
		// _BlockList read in this class goes through it, so this component must sit next to a
		// GamePlay.
		GamePlay.instance = transform.GetComponent<GamePlay>();

		// An empty object given a RectTransform so it can live in the UI hierarchy and hold all
		// tutorial pieces.
		helpRoot = new GameObject("HelpJellyMonster");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// SetParent keeps the world transform by default, so position and scale are set again in
		// local terms; z -440 puts the whole tutorial layer at that depth inside the GamePlay
		// panel.
		helpRoot.transform.localPosition = new Vector3(0, 0, -440);
		helpRoot.transform.localScale = new Vector3(1, 1, 1);
		helpRoot.AddComponent<PowerHide>();
		// The dark overlay; later code finds it by its instantiated name BlackBgHelp(Clone).
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but sets z to 0, so the overlay lies on helpRoot's
		// own plane.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		// Each highlighted cell gets its tile at z -2 and its candy at z -2.5, half a unit apart;
		// the matching finish method returns both to z 0.
		block1 = GamePlay.instance._BlockList[3][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		// A mask goes behind each lifted cell at the tile's local x and y and z -5.5; parenting it
		// to helpRoot means clearing the stage removes it too.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		// The next six cells repeat the same lift-and-mask steps; stage one highlights [3][1],
		// [3][2], [4][1], [5][1], [7][1], [1][4] and [3][6].
		block2 = GamePlay.instance._BlockList[3][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[7][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		// The same seven cells go to BlackBgHelp; the stage's finish method turns this off with
		// BlackBgBlockDisable.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Removes colliders from ten cells. Every four-neighbour of [3][1] or [3][2] other than
		// each other ([2][1], [4][1], [3][0], [2][2], [3][3], [4][2]) loses its collider, and so
		// do the other highlighted cells, so of the seven only [3][1] and [3][2] keep one.
		// finish1Start2 re-adds colliders to exactly this list, so both lists must change
		// together.
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		// The help box starts at the girl character's world position, then its local x moves 100
		// left while y and z are fixed at 320 and -7.6; in portrait or landscape-right the
		// anchoredPosition set below replaces x and y again.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = new Vector3(1, 1, 1);
		GameObject helpTextObj = helpDialog.transform.Find("HelpText").gameObject;
		// Only stage one resizes the text area, to 320 by 200.
		helpTextObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
		Text helpText = helpTextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// setTextWithID is given a localization key, not display text; each stage passes its own
		// key.
		helpText.setTextWithID("txtJellyHelp2");
		// Four orientation positions are stored on BlackBgHelp; the code below reads
		// LandScapePosition, PortraitPosition and LandScapeTagPosition from it.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60, 247);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		// The tag is hidden, yet in landscape its anchors, position and rotation are still set.
		TagRect.gameObject.SetActive(false);
		// Only LandscapeRight and Portrait are handled; any other orientation leaves the box at
		// the character-based position. In landscape the tag is anchored at bottom centre and
		// turned 90 degrees.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input is turned on only once the whole stage is built.
		InputController.instance.EnableInput();

	}
	/// <summary>
	/// Ends stage one and starts stage two. It must run after Start: it clears the BlackBgHelp
	/// highlight, puts the seven lifted tiles and candies back to z 0, and re-adds the ten
	/// colliders Start removed.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[7][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		// Each restored collider gets a fixed 0.75 by 0.75 size rather than the size of the
		// collider that was destroyed.
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		// Started by name, so the string must match the coroutine's method name exactly.
		StartCoroutine("Start2");
	}
	/// <summary>
	/// Shrinks and clears stage one's help box, waits until input is allowed, then builds stage two
	/// around [4][5] and [4][6].
	/// </summary>
	IEnumerator Start2()
	{
		// Instantiated prefabs carry a (Clone) suffix, which these lookups rely on. The overlay
		// may already be gone thanks to the null check, but the help box lookup has no check, so
		// HelpBox1(Clone) must still be a child of helpRoot.
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject one = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is switched off so it does not keep writing the box's scale while iTween
		// shrinks it to 0.05 by 0.15 over 0.25 s.
		one.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(one, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		// After 0.1 s every helpRoot child is destroyed, before the 0.25 s tween ends, so the box
		// is removed part-way through shrinking.
		yield return new WaitForSeconds(0.1f);
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}
		// Input is disabled, then the loop yields one frame at a time until
		// InputController.canInput is true; input is disabled again there and re-enabled after one
		// more second, just before the new stage is built.
		InputController.instance.DisableInput();

		while (!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput();

		yield return new WaitForSeconds(1);
		InputController.instance.EnableInput();
		// Stage two repeats stage one's build with a new overlay, new masks and its own cells.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		block1 = GamePlay.instance._BlockList[4][5]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		block2 = GamePlay.instance._BlockList[4][6]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[5][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// Stage two highlights [4][5], [4][6], [3][5] and [5][5].
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Colliders go from the four-neighbours of [4][5] and [4][6] other than each other:
		// [3][5], [5][5], [4][4], [3][6], [5][6] and [4][7]. finish2Start3 restores the same six.
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = new Vector3(1, 1, 1);
		// The text area keeps the prefab's size here; only stage one sets it to 320 by 200.
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtJellyHelp3");
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60, 247);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		// Same orientation handling as stage one, with the same positions.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}
	/// <summary>
	/// Ends stage two like finish1Start2 ends stage one, but clears helpRoot directly in this call
	/// instead of after a delay, then starts stage three.
	/// </summary>
	public void finish2Start3()
	{
		// Undoes the BlackBgBlock call made in Start2 for the four stage-two cells.
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[5][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		// Restores exactly the six colliders Start2 removed, each at 0.75 by 0.75.
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// The shrink tween starts on a box that is destroyed a few lines later in this same call.
		GameObject t = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		t.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(t, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}

		// Destroy takes effect at the end of the frame, and StartCoroutine runs Start3 up to its
		// first yield at once, so Start3 still finds HelpBox1(Clone) among helpRoot's children and
		// repeats the shrink and the clearing.
		StartCoroutine("Start3");
		return;
	}
	/// <summary>
	/// Builds stage three after the same input wait as Start2, highlighting [4][0], [4][1], [3][1]
	/// and [5][1].
	/// </summary>
	public IEnumerator Start3()
	{
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject one = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		one.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(one, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}

		InputController.instance.DisableInput();

		while (!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput();

		yield return new WaitForSeconds(1);
		InputController.instance.EnableInput();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		// [4][0] and [4][1] take the first two masks through block1 and block2.
		block1 = GamePlay.instance._BlockList[4][0]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		block2 = GamePlay.instance._BlockList[4][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// [4][0] sits at index 0 in the second dimension, so it has only three neighbours; with
		// [4][1]'s neighbours that gives the five cells stripped here: [3][1], [5][1], [3][0],
		// [5][0] and [4][2].
		block = GamePlay.instance._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[3][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = new Vector3(1, 1, 1);
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtJellyhelp4");
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		// Landscape x is -380 here instead of the -320 used in the first two stages.
		BlackBgHelp.instance.LandScapePosition = new Vector2(-380f, -50f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-60, 247);
		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		TagRect.gameObject.SetActive(false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}
	/// <summary>
	/// Ends stage three: resets the four lifted cells to z 0, restores the five colliders Start3
	/// removed, clears helpRoot and schedules finishHelp 0.1 s later.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[4][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		// Removes the masks and help box left from stage three; the overlay is already queued for
		// destruction above.
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}
		// Invoke takes the method name as a string, so renaming finishHelp breaks this call
		// without a compile error.
		Invoke("finishHelp", 0.1f);

		return;
	}

	/// <summary>
	/// Turns off the BlackBgHelp highlight a second time, then starts the teardown coroutine by
	/// name.
	/// </summary>
	public void finishHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("callMe");
	}
	/// <summary>
	/// Clears any remaining helpRoot children after 0.1 s and waits until InputController.canInput
	/// is true. Only then does it destroy helpRoot and this component, while the GameObject and its
	/// GamePlay stay.
	/// </summary>
	IEnumerator callMe()
	{
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds(0.1f);
		foreach (Transform item in helpRoot.transform)
		{
			Destroy(item.gameObject);
		}
		while (!InputController.canInput)
		{
			yield return null;
		}
		Destroy(helpRoot);
		// Destroying this component ends the coroutine too, so this has to remain the last step.
		Destroy(transform.GetComponent<HelpJellyMonster>());
	}
}
