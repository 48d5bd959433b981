/*
 * Runs a two-step tutorial on the game board. Each step dims the screen and lifts a chosen group
 * of cells forward in z over mask sprites. It also strips the BoxCollider2D from nearby blocks so
 * that only one swap stays hittable, and it shows a localized dialog. Start builds step one. The
 * public finish1Start2 undoes step one and starts the Start2 coroutine, which builds step two.
 * finish2Start3 or a tap on the OK button runs finishThisHelp, which restores the board, destroys
 * the tutorial UI and removes this component. The two collider lists record what the skip path in
 * OnTouchUpEvent must put back, so a step clears them once it has restored its own cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Must sit on the same GameObject as GamePlay, because Start takes GamePlay.instance from this
/// transform. The component destroys itself when the tutorial is completed or skipped.
/// </summary>
public class HelpMatchOnePlus : MonoBehaviour {
	Transform block;
	Transform candy;
	GameObject maskBg;
	/// <summary>
	/// Blocks whose BoxCollider2D was removed for the current step. The skip path gives each entry
	/// a new 0.75 by 0.75 collider.
	/// </summary>
	List<Transform> blockColliderlist = new List<Transform>();
	/// <summary>
	/// Blocks and candies pulled forward in z for the current step, stored as block, candy pairs.
	/// The skip path sets the z of every entry back to 0.
	/// </summary>
	List<Transform> candyColliderlist = new List<Transform>();
	/// <summary>
	/// Parent of every object the tutorial creates, so destroying its children removes a step's
	/// overlay, masks, dialog and buttons together.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// block1 and block2 hold the first two lifted blocks of a step and are used only to place the
	/// mask sprites under those cells.
	/// </summary>
	Transform block1;
	Transform block2;
	/// <summary>
	/// Camera that turns touch positions into rays in OnTouchUpEvent.
	/// </summary>
	Camera boardCam;
	
	/// <summary>
	/// Builds step one in a fixed order: the overlay, the four lifted cells with masks, the dark
	/// block view, the stripped colliders, then the dialog, input and candy highlight. The skip
	/// button follows half a second later.
	/// </summary>
	void Start () {
		boardCam = GameProcess.instance.boardCam;
		// Overwrites the shared GamePlay.instance with the component on this object before any
		// _BlockList lookup below.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject("HelpMatchOnePlus");
		RectTransform helpRoot_rect = helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent( GameUIController.instance.UICanvas.transform.Find("GamePlay").transform );
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the anchored x and y the prefab came with and only sets z to 0 once the overlay is
		// parented.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		
		// Cell [3][4]: the block goes to z -2 and its candy to -2.5, half a unit beyond the block.
		// finish1Start2 returns both to 0.
		block1 = GamePlay.instance._BlockList[3][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		// Added as a block, candy pair so the skip path can reset the z of both.
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		// Each lifted cell gets its own BgBoxMask at the block's x and y and at z -5.5. maskBg is
		// reused, so only the last mask stays referenced, and all masks go when helpRoot's
		// children are destroyed.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		
		block2 = GamePlay.instance._BlockList[2][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		
		// [3][3] is lifted here and also loses its collider below, so it is shown but cannot be
		// hit by a raycast.
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		// The same four cells go to BlackBgHelp.BlackBgBlock. BlackBgHelp.BlackBgBlockDisable
		// undoes this in finish1Start2 or in the skip path.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// The six stripped blocks are exactly the neighbours of [2][4] and [3][4] other than each
		// other: [1][4], [2][3] and [2][5] around [2][4], and [3][3], [3][5] and [4][4] around
		// [3][4]. Once their colliders are gone, the only hittable neighbour left for either cell
		// is the other one.
		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);

		//==文本框================
		GameObject newBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		// The dialog is first moved to the girl character's world position, then shifted 100 to
		// the left and fixed at local y 320 and z -7.6. In Portrait or LandscapeLeft, the
		// anchoredPosition set below replaces that x and y, while other orientations keep this
		// first placement.
		newBg.transform.SetParent(helpRoot.transform);
		newBg.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		newBg.transform.localPosition = new Vector3(newBg.transform.localPosition.x - 100, 320, -7.6f);
		newBg.transform.localScale = Vector3.one;
		
		//文字内容
		Text helpText = newBg.transform.Find("HelpText").GetComponent<Text>();
		// The text is set from the localization key txt_help_matchOneP_1 rather than from a
		// literal string.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchOneP_1");
		
		// These four positions are written to the shared BlackBgHelp instance and read back just
		// below. Start2 writes them again with both tag y values raised by 38.
		BlackBgHelp.instance.PortraitPosition = new Vector2(95,120);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360, -5);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(115, 245);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-35, 247);
		
		RectTransform TagRect = newBg.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			
			newBg.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			
			// In both orientations the tag is anchored to the bottom centre of the dialog and
			// turned 90 degrees about z. Only its anchored position differs.
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			
			newBg.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		
		// Input is enabled only after the board is locked down. The highlight runs on [2][4] and
		// [3][4], the only pair left swappable.
		InputController.instance.EnableInput();
		StartCoroutine( BlackBgHelp.instance.candyHighlight( GamePlay.instance._BlockList[2][4]._Candy, 
		                                                    GamePlay.instance._BlockList[3][4]._Candy ) );
		// Invoke looks the method up by name, so this string must match GenerateSkipBtn.
		Invoke("GenerateSkipBtn", 0.5f );
	}
	
	/// <summary>
	/// Undoes step one. It releases the dark block view and the candy highlight, returns the four
	/// lifted cells to z 0 and gives the six stripped blocks a collider again. It leaves the
	/// overlay and dialog for Start2 to remove.
	/// </summary>
	public void finish1Start2(){
		
		BlackBgHelp.instance.BlackBgBlockDisable();
		
		BlackBgHelp.instance.stopCandyHighlight( GamePlay.instance._BlockList[2][4]._Candy, 
		                                                    GamePlay.instance._BlockList[3][4]._Candy );
		
		//step1
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		// These are the same six blocks Start stripped, including [3][3]. Each collider is
		// re-added and its size is set explicitly.
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		// The lists are emptied because their entries are already restored above. Left filled, a
		// skip before Start2 destroys the skip button would add a second collider to each of these
		// blocks.
		blockColliderlist.Clear();
		candyColliderlist.Clear();
		
		// StartCoroutine with a string finds the coroutine by name, so the method must stay named
		// Start2.
		StartCoroutine("Start2");
	}
	
	/// <summary>
	/// Shrinks and removes the first dialog, then waits for input to come back plus one more
	/// second. It then rebuilds the overlay and a resized dialog and lifts eight cells, leaving
	/// only [3][4] and [4][4] swappable. The OK button appears half a second after this coroutine
	/// finishes.
	/// </summary>
	IEnumerator Start2(){
		InputController.instance.DisableInput();
		
		// Unity names prefab instances with a (Clone) suffix, which is how Find locates the
		// overlay and the dialog here.
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// With the Animator off, iTween scales the dialog toward 0.05 by 0.15 over 0.25 seconds.
		// Only 0.1 seconds is awaited, so the children are destroyed before the shrink ends.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		
		// Removes every child, including the masks and SkipBtn. No new skip button is created in
		// this coroutine, so the skip branch of OnTouchUpEvent can only be reached in step one.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// Yields one frame at a time until InputController.canInput is true, then turns input off
		// again.
		while(!InputController.canInput){
			yield return null;
		}
		InputController.instance.DisableInput();
		// Destroy only takes effect at the end of a frame. This one-second wait lets the old
		// HelpBox1(Clone) disappear before a new object with the same name is made, which
		// GenerateOkBtn later finds by name.
		yield return new WaitForSeconds(1f );
		
		InputController.instance.EnableInput();
		
		// The overlay is rebuilt the same way as in Start, with z set to 0 after parenting.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		
		GameObject helpDialog2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog2.transform.localPosition = new Vector3(helpDialog2.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog2.transform.localScale = Vector3.one;
		
		//文字内容
		Text helpText = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_matchOneP_2");
		// Unlike step one, the text is top-centred. Below, the dialog is resized to 420 by 250 and
		// the text is moved to anchored (0, 0).
		helpText.alignment = TextAnchor.UpperCenter;
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(95,120);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-360, -5);
		// These tag y values are 38 higher than in Start (245 to 283 and 247 to 285), to match the
		// taller dialog.
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(115, 283);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-35, 285);
		
		RectTransform TagRect = helpDialog2.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			
			helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}

		// Set after the orientation branch, so every orientation gets the same size.
		helpDialog2.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 250);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		//step2
		block1 = GamePlay.instance._BlockList[2][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
		
		block2 = GamePlay.instance._BlockList[3][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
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

		//遮罩
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		// Nine blocks lose their colliders. [3][4] keeps only [4][4] as a hittable neighbour
		// because [2][4], [3][3] and [3][5] are stripped. [4][4] keeps only [3][4] because [5][4],
		// [4][3] and [4][5] are stripped. [2][1] and [3][1] are lifted but stripped as well.
		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		blockColliderlist.Add(block);
		
		// GenerateOkBtn parents the button to the HelpBox1(Clone) created above.
		Invoke("GenerateOkBtn", 0.5f );
	}
	
	/// <summary>
	/// Releases the dark block view and empties both lists, then hands over to finishThisHelp.
	/// finishThisHelp restores step two's cells and colliders by fixed index rather than from the
	/// lists.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		blockColliderlist.Clear();
		candyColliderlist.Clear();
		
		StartCoroutine("finishThisHelp");
	}
	
	/// <summary>
	/// Adds the purple OK button inside the dialog at local (0, -80, -210), at 1.5 times scale in x
	/// and y. OnTouchUpEvent recognises it by its default clone name, btnPurple(Clone).
	/// </summary>
	void GenerateOkBtn(){
		GameObject GOhelpBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		GOhelpBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		GOhelpBtn.transform.localPosition = new Vector3(0, -80, -210);
		GOhelpBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
		GameObject helpBtnTxt = GOhelpBtn.transform.Find("btnTxt").gameObject;
		Text helpBtn = helpBtnTxt.GetComponent<Text>();
		helpBtn.gameObject.AddComponent<LocaleText_uGUI>();
		helpBtn.setTextWithID("ok");
	}
	
	/// <summary>
	/// Creates the skip button and renames it SkipBtn, the name OnTouchUpEvent matches. Its
	/// anchored position comes from btnSkip.instance: y -490 for Portrait or y -325 for
	/// LandscapeLeft. Other orientations keep the prefab placement.
	/// </summary>
	void GenerateSkipBtn(){
		GameObject skipBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnSkip"));
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -325, -210);
		
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
			
		}else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject helpBtnTxt = skipBtn.transform.Find("btnTxt").gameObject;
		Text helpBtn = helpBtnTxt.GetComponent<Text>();
		helpBtn.gameObject.AddComponent<LocaleText_uGUI>();
		helpBtn.setTextWithID("txt_skip");
	}
	
	/// <summary>
	/// Waits 1.2 seconds, sets the button to scale 1.1 in x and y, then pulses it between 1.1 and 1
	/// over one second in a ping-pong loop that ignores Time.timeScale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong ) );
	}
	
	/// <summary>
	/// Eases the button to scale 1 over 0.4 seconds, also ignoring Time.timeScale.
	/// </summary>
	void EnableOkBtn( GameObject okBtn ){
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true) );
	}
	
	//==触摸=====================================================================
	void OnEnable()
	{
		// Both the touch-up event and the mouse1-up event are routed to the one handler.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Removing the handlers here stops the static gesture events from calling into this component
	/// after it is disabled or destroyed. The method also resets helpBossStage on GamePlay.
	/// </summary>
	void OnDisable()
	{
		GamePlay.instance.helpBossStage = 0;
		
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	void OnTouchUpEvent(Vector2 pos){
		// Casts a 2D ray up to 10 units from the board camera with mask 256, the bit for layer 8,
		// so only colliders on that layer can be hit. The two buttons are then told apart by
		// object name.
		Ray _ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D _hit = Physics2D.Raycast(_ray.origin, _ray.direction, 10, 256);
		if (_hit.collider != null) {
			if(_hit.transform.name.Equals("btnPurple(Clone)")) {
				// An OK tap locks input for one second and plays the button tap before
				// finishThisHelp restores the board.
				InputController.instance.DisableInputForDelay(1f);
				GameUIController.instance.OnButtonTap(_hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
				StartCoroutine("finishThisHelp");
			}else if(_hit.transform.name.Equals("SkipBtn") && InputController.canInput){
				if(AudioManager.isSoundEnabled){
					GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
				}
				BlackBgHelp.instance.BlackBgBlockDisable();
				
				BlackBgHelp.instance.stopCandyHighlight( GamePlay.instance._BlockList[2][4]._Candy, 
				                                                    GamePlay.instance._BlockList[3][4]._Candy );
				
				// Restoration reads the two lists rather than fixed indices, so it undoes whatever
				// collider removals and z offsets are still recorded for the current step.
				foreach(Transform block in blockColliderlist){
					block.gameObject.AddComponent<BoxCollider2D>();
					block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
				}
				
				foreach(Transform candyBlock in candyColliderlist){
					candyBlock.localPosition = new Vector3(candyBlock.localPosition.x, candyBlock.localPosition.y, 0);
				}
				candyColliderlist.Clear();
				blockColliderlist.Clear();

				
				InputController.instance.DisableInputForDelay(0.5f);
				
				// helpMatchonePlusStage is reset on both exit paths, here and in finishThisHelp.
				GamePlay.instance.helpMatchonePlusStage = 0;

				if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
					Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
				}
				
				GameObject HelpBox = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
				HelpBox.GetComponent<Animator>().enabled = false;
				
				foreach (Transform child in helpRoot.transform) {
					Destroy(child.gameObject);
				}
				
                // Unlike the completed path, skipping also calls MatchIndicator.instance.StartHint
                // before the root and this component are destroyed.
                MatchIndicator.instance.StartHint();
                Destroy(helpRoot);
				Destroy(transform.GetComponent<HelpMatchOnePlus>());

				///跳过Help，记Log
				FlurryController.instance.LogFlurryEvent( "DOT_Tutorial_Level_" + UserProfile.CurrentLevel,
				                                        "Tutorial_Status", 
				                                        "Skipped", 
				                                        FlurryController.AnalyticsPlatforms.Flurry );
			}
		}
	}
	
	/// <summary>
	/// Final teardown for step two. It releases the dark block view, returns the eight lifted cells
	/// to z 0 and restores the nine stripped colliders. It then resets helpMatchonePlusStage,
	/// shrinks the dialog for 0.1 seconds, clears helpRoot and logs completion before destroying
	/// the root and this component.
	/// </summary>
	IEnumerator finishThisHelp(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		// These are the same nine blocks Start2 stripped, including [2][4], [3][5] and [5][4],
		// which were never lifted.
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		blockColliderlist.Clear();
		candyColliderlist.Clear();
		GamePlay.instance.helpMatchonePlusStage = 0;
		if(helpRoot.transform.Find("BlackBgHelp(Clone)") != null){
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		// The dialog shrinks toward 0.05 by 0.15 over 0.25 seconds, but the children are destroyed
		// after only 0.1 seconds.
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		
		//完成教学
		FlurryController.instance.LogFlurryEvent( "DOT_Tutorial_Level_" + UserProfile.CurrentLevel,
		                                        "Tutorial_Status", 
		                                        "Completed", 
		                                        FlurryController.AnalyticsPlatforms.Flurry );

		
		// Destroying this component also runs its OnDisable, which removes the gesture handlers.
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchOnePlus>());
	}
}
