/*
 * Runs a two-step board tutorial for the big bomb. Each step pulls four cells and their candies
 * out of the board's z=0 plane, puts a BgBoxMask over each, hands the four to
 * BlackBgHelp.BlackBgBlock, strips BoxCollider2D from chosen nearby cells and shows a localized
 * HelpBox1 dialog placed from GirlCharacter. Start builds step one under a new helpRoot inside the
 * UI canvas. finish1Start2 undoes it and runs the Start2 coroutine, which clears helpRoot's
 * children and builds step two; finish2Start3 undoes step two, and finishHelp with callMe tears
 * down helpRoot and this component. The steps share the scratch fields and helpRoot, so the calls
 * must come in that order, and while the component is enabled a touch or mouse release on
 * btnPurple(Clone) sets helpSurprisePowerStage to 4 and schedules finish3Start4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpBigBomb : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for whichever cell is being lifted, restored or stripped of its
	/// collider; between calls it holds only the last cell touched.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell currently being moved.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created BgBoxMask; earlier masks are reached as helpRoot's
	/// children when helpRoot is cleared.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every object this tutorial creates (black background, masks, dialog), so clearing
	/// its children removes one step's visuals at once.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// First highlighted cell of the current step; block2 holds the second.
	/// </summary>
	Transform block1;
	Transform block2;
	/// <summary>
	/// Board camera that OnTouchUpEvent casts rays from; it is set in Start.
	/// </summary>
	Camera boardCam;

	/// <summary>
	/// Builds step one on cells [7][4], [6][4], [6][3] and [6][5], and enables input only after
	/// everything is placed.
	/// </summary>
	void Start ()	
	{
		boardCam = GameProcess.instance.boardCam;
		// Points the shared GamePlay.instance at the GamePlay on this same object; every
		// _BlockList lookup below goes through it.
		GamePlay.instance=transform.GetComponent<GamePlay>();

		// helpRoot gets a RectTransform so it can sit in the UI canvas under the GamePlay node; z
		// -440 and unit scale are set after parenting, so they are relative to that node.
		helpRoot = new GameObject ("HelpBigBomb");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay"));
		helpRoot.transform.localPosition = new Vector3 (0, 0, -440);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces its z to 0 within helpRoot.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		// The block goes to z -2 and its candy to -2.5, half a unit further, so the two keep their
		// relative layering while both leave the z=0 plane that finish1Start2 restores.
		block1 = GamePlay.instance._BlockList[7][4]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		// Each mask copies its cell's local x and y into helpRoot's space at z -5.5.
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[6][4]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[6][5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// The same four cells go to BlackBgHelp.BlackBgBlock; BlackBgHelp.BlackBgBlockDisable is
		// the call that later releases them.
		List<BlockManager> bs = new List<BlockManager>(); 
		bs.Add(GamePlay.instance._BlockList[7][4]);
		bs.Add(GamePlay.instance._BlockList[6][4]);
		bs.Add(GamePlay.instance._BlockList[6][3]);
		bs.Add(GamePlay.instance._BlockList[6][5]);
		BlackBgHelp.instance.BlackBgBlock(bs);

		// Colliders come off the cells on either side of the column-4 pair in rows 6 and 7, so 2D
		// raycasts cannot hit them while [7][4] and [6][4] keep theirs; finish1Start2 adds them
		// back.
		block = GamePlay.instance._BlockList[6][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][5]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][5]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);	
		// World position is copied from GirlCharacter first, then only the resulting local x is
		// kept, shifted 100 left, with y fixed at 320 and z at -7.6; the orientation branch below
		// may then override the anchored position.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x-100 ,320 ,-7.6f);
		helpDialog.transform.localScale=Vector3.one;

		GameObject helpTextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helpTextObj.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// Text comes from the localization id through LocaleText_uGUI rather than being set
		// directly.
		helpText.setTextWithID("txt_help_bigbomb_1");
		// These four positions are stored on BlackBgHelp and read straight back for the dialog and
		// its tag.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (112f, 130f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360f, 43f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (65f, 247f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (0f, 247f);

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		// Only exactly Landscape or Portrait repositions the dialog and tag; any other orientation
		// keeps the prefab's layout. Both branches anchor the tag at bottom centre and turn it 90
		// degrees, and differ only in the positions they use.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0f, 0f, 90f);
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler (0f, 0f, 90f);
		}
		// Size is fixed at 405 by 210 after positioning, whatever the prefab had.
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (405f, 210f);

		helpText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);

		InputController.instance.EnableInput ();
	}

	/// <summary>
	/// Undoes step one: releases the overlay, returns the four cells and candies to z 0 and gives
	/// the four stripped cells new 0.75 by 0.75 colliders. Only x and y are kept on reset, so each
	/// cell ends at z 0. Masks and the dialog stay until Start2 clears helpRoot.
	/// </summary>
	public void finish1Start2 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = GamePlay.instance._BlockList[7][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[6][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		// Started by name on this component, so the coroutine stops if this component is
		// destroyed.
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Tears down step one's visuals, then builds step two on cells [7][1], [6][1], [6][0] and
	/// [6][2], mirroring Start.
	/// </summary>
	IEnumerator Start2 ()
	{
		// The null check guards the first lookup, since the dark background may already be gone.
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null)
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);

		// Relies on step one's dialog still being under helpRoot; if it is not, reading
		// .gameObject throws and the coroutine ends here.
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is stopped so the iTween shrink to 0.05 by 0.15 over 0.25 s is what drives
		// the dialog's scale.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x",0.05f, "y",0.15f, "time",0.25f));
		// Only 0.1 s of the 0.25 s shrink plays before every child of helpRoot, dialog and masks
		// included, is destroyed; helpRoot itself stays.
		yield return new WaitForSeconds(0.1f);
		foreach(Transform t in helpRoot.transform){
			Destroy(t.gameObject);
		}

		// Input is disabled, then the loop yields frame by frame until InputController.canInput is
		// true again; this coroutine never sets it itself.
		InputController.instance.DisableInput ();
		while(!InputController.canInput)
		{
			yield return null;
		}
		InputController.instance.DisableInput ();
		// This wait lets the destroys above finish before the new HelpBox1(Clone) is created, so
		// later lookups by that name find only the new dialog; input is enabled right after it.
		yield return new WaitForSeconds (0f);
		InputController.instance.EnableInput ();
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		block1 = GamePlay.instance._BlockList[7][1]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[7][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[6][1]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2);

		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		// Same handoff to BlackBgBlock as in Start, for step two's four cells.
		List<BlockManager> blockViewlist = new List<BlockManager>(); 

		blockViewlist.Add(GamePlay.instance._BlockList[7][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
	
		// Six colliders come off: the row-6 neighbours [6][0] and [6][2], the row-7 neighbours
		// [7][0] and [7][2], and column 1 in rows 8 and 5, leaving [7][1] and [6][1] hittable.
		block = GamePlay.instance._BlockList[6][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][0]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][0]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[7][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[8][1]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy (block.GetComponent<BoxCollider2D>());
		// Same dialog prefab, text id, positions and size as step one.
		GameObject helpDialog1 = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent (helpRoot.transform);	
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x - 100 ,320 ,-7.6f);
		helpDialog1.transform.localScale=Vector3.one;
		GameObject helpTextObj1 = helpDialog1.transform.Find ("HelpText").gameObject;
		Text helpText1 = helpTextObj1.GetComponent<Text> ();
		helpText1.gameObject.AddComponent<LocaleText_uGUI>();
		helpText1.setTextWithID("txt_help_bigbomb_1");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (112f, 130f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360f, 43f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (65f, 247f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (0f, 247f);

		RectTransform TagRect1 = helpDialog1.transform.Find ("tag").GetComponent<RectTransform> ();
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog1.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect1.anchorMin = new Vector2 (0.5f, 0f);
			TagRect1.anchorMax = new Vector2 (0.5f, 0f);
			TagRect1.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect1.localRotation = Quaternion.Euler (0f, 0f, 90f);
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			TagRect1.anchorMin = new Vector2 (0.5f, 0f);
			TagRect1.anchorMax = new Vector2 (0.5f, 0f);
			TagRect1.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect1.localRotation = Quaternion.Euler (0f, 0f, 90f);
		}
		helpDialog1.GetComponent<RectTransform> ().sizeDelta = new Vector2 (405f, 210f);

		helpText1.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);


	}

	/// <summary>
	/// Undoes step two the way finish1Start2 undoes step one: the overlay is released, the four
	/// cells and candies return to z 0, and all six stripped cells get 0.75 by 0.75 colliders
	/// again.
	/// </summary>
	public void finish2Start3 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[7][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);;

		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);

		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[6][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[7][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[8][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		StartCoroutine ("finishHelp");
	}
	/// <summary>
	/// Releases the overlay and starts callMe, which ends the tutorial.
	/// </summary>
	public void finishHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("callMe");
	}
	/// <summary>
	/// Final teardown: the same shrink and child cleanup as Start2, then helpRoot and this
	/// HelpBigBomb component are destroyed, which runs OnDisable and removes the input handlers.
	/// </summary>
	IEnumerator callMe()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null)
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject helpDialog1 = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpDialog1.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo (helpDialog1, iTween.Hash ("x",0.05f, "y",0.15f, "time",0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach(Transform t in helpRoot.transform){
			Destroy(t.gameObject);
		}
		UnityEngine.Object.Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpBigBomb>());
	}
	
	/// <summary>
	/// Waits 1.2 s of scaled time, sets the button to 1.1 in x and y keeping z, then tweens to 1
	/// over 1 s ignoring timescale with ping-pong looping, so it keeps pulsing between 1.1 and 1.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale=new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash("x",1f, "y",1f, "time", 1f , "ignoretimescale",true, "looptype",iTween.LoopType.pingPong));
		
	}
	/// <summary>
	/// Tweens the button to scale 1 over 0.4 s, ignoring timescale, with no looping.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn, iTween.Hash("x",1, "y",1, "time", 0.4f , "ignoretimescale",true));
		
	}
	/// <summary>
	/// Subscribes one handler to both onTouchUpE and onMouse1UpE; OnDisable removes exactly these
	/// two, so paired enable and disable leave one subscription per event.
	/// </summary>
	void OnEnable(){
		
		IT_Gesture.onTouchUpE+=OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable() {
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// Casts a 2D ray from boardCam through the release point, up to 10 units, with layer mask 256,
	/// which is 1 &lt;&lt; 8, so only layer 8 colliders are tested.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);
		// Matches by object name, so only an object named btnPurple(Clone) counts.
		if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)"))
		{
			// canInput gates repeated taps: input is blocked for 0.5 s, the same delay after which
			// finish3Start4 is invoked by name on this component, and helpSurprisePowerStage is
			// already 4 before that call runs.
			if (InputController.canInput)
			{
				InputController.instance.DisableInputForDelay(0.5f);
				GamePlay.instance.helpSurprisePowerStage=4;
				Invoke("finish3Start4",0.5f);
			}
		}
	}


}
