/*
 * Runs a staged on-board tutorial that darkens the play area, lifts a few grid cells and their
 * candies toward negative z, frames each one with a mask sprite, stops taps on chosen neighbouring
 * cells by removing their colliders, and shows a localized speech box. Start builds stage one.
 * finish1Start2 undoes it and runs the Start2 coroutine, finish2Start3 does the same for Start3,
 * and finish3Start4 undoes stage three and schedules finishHelp. finishHelp runs callMe, which
 * tears everything down and removes this component. Every spawned object is parented under
 * helpRoot, and later steps find them again by their "(Clone)" names. Tapping the OK button from
 * GenerateOkBtn also ends the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;

/// <summary>
/// Must sit on the same GameObject as the GamePlay component, because Start reassigns
/// GamePlay.instance from this transform before any board lookup.
/// </summary>
public class HelpCollectible : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each cell being lifted, restored or having its collider
	/// changed; it holds no state between steps.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell currently being handled; it is
	/// overwritten before every use.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Last mask instance created; each stage overwrites it several times, and the masks stay
	/// reachable only as children of helpRoot.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every object this tutorial creates, so that destroying its children or itself
	/// clears a whole stage at once.
	/// </summary>
	private GameObject helpRoot;
	/// <summary>
	/// First lifted cell of the current stage; its local x,y place the first mask.
	/// </summary>
	private Transform block1;
	/// <summary>
	/// Second lifted cell of the current stage, used the same way as block1.
	/// </summary>
	private Transform block2;
	/// <summary>
	/// Camera used to turn touch-up screen points into rays in OnTouchUpEvent; it is cached once in
	/// Start.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Builds stage one: overlay, five lifted cells in a plus shape around [1][4], their masks, the
	/// dimming call, collider removal on five cells, then the dialog with text
	/// "txtFruitSlushHelp1".
	/// </summary>
	private void Start ()
	{
		boardCam = GameProcess.instance.boardCam;
		// Later indexing of _BlockList goes through this instance, so it throws if no GamePlay
		// component is on this object.
		GamePlay.instance = transform.GetComponent<GamePlay> ( );


		// Created with a RectTransform so it can live under the UI canvas and take anchored
		// children.
		helpRoot = new GameObject ("HelpCollectible");
		helpRoot.AddComponent <RectTransform> ( );
		// SetParent keeps world position by default, so the next two lines reset local position
		// and scale explicitly.
		helpRoot.transform.SetParent ( LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find ( "GamePlay" ) );
		// The -440 z offset is applied to the whole tutorial layer; children then use small z
		// values relative to this.
		helpRoot.transform.localPosition = new Vector3 ( 0f, 0f, - 440f );
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent <PowerHide> ( );

		// Dark overlay prefab; later steps find it again by its instance name
		// "BlackBgHelp(Clone)".
		GameObject blackBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BlackBgHelp" ) );
		blackBg.transform.SetParent ( helpRoot.transform );
		// Keeps the anchored x,y and forces the z to 0, cancelling any z picked up when SetParent
		// kept the world position.
		blackBg.GetComponent <RectTransform> ( ).anchoredPosition3D = new Vector3 ( blackBg.GetComponent <RectTransform> ( ).anchoredPosition.x, blackBg.GetComponent <RectTransform> ( ).anchoredPosition.y, 0f );

		// Each lifted cell follows the same pattern: block to z -2, candy to z -2.5, then a mask
		// at z -5.5 under helpRoot. The finish methods later put both back to z 0.
		block1 = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Block;
		block1.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		// The mask copies the cell's local x,y into helpRoot's local space, so it sits over the
		// cell as far as those two spaces line up.
		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 5.5f );

		block2 = GamePlay.instance._BlockList [ 1 ] [ 3 ]._Block;
		block2.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 1 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 1 ] [ 5 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 5 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		// The same five cells that were lifted are handed to BlackBgHelp, in the same order.
		List <BlockManager> cs = new List <BlockManager> ( );
		cs.Add ( GamePlay.instance._BlockList [ 0 ] [ 4 ] );
		cs.Add ( GamePlay.instance._BlockList [ 1 ] [ 3 ] );
		cs.Add ( GamePlay.instance._BlockList [ 1 ] [ 4 ] );
		cs.Add ( GamePlay.instance._BlockList [ 1 ] [ 5 ] );
		cs.Add ( GamePlay.instance._BlockList [ 2 ] [ 4 ] );
		BlackBgHelp.instance.BlackBgBlock ( cs );

		// Colliders are removed from [0][4], [0][3], [1][2], [2][3] and [2][4]. Of the lifted
		// cells, only [1][3], [1][4] and [1][5] keep theirs, so raycasts can still hit only those
		// among this group.
		block = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 0 ] [ 3 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 1 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 2 ] [ 3 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		// Speech box; later steps find it again as "HelpBox1(Clone)".
		GameObject helpDialog = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/HelpBox1" ) );
		helpDialog.transform.SetParent ( helpRoot.transform );
		// Matching the character's world position first and then rewriting localPosition means
		// only the x comes from the character. For example, a local x of 50 becomes 50 - 100 =
		// -50, while y is fixed at 320 and z at -7.6.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		// The z of -7.6 has a lower value than the masks (-5.5) and the lifted cells (-2 and
		// -2.5).
		helpDialog.transform.localPosition = new Vector3 ( helpDialog.transform.localPosition.x - 100f, 320f, - 7.6f );
		helpDialog.transform.localScale = Vector3.one;
		GameObject HelpText_text = helpDialog.transform.Find ("HelpText").gameObject;
		HelpText_text.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 ( 320f, 200f );
		Text HelpText = HelpText_text.GetComponent<Text> ();
		// The locale component is added before setTextWithID so the text has it when the ID is
		// applied.
		HelpText.gameObject.AddComponent <LocaleText_uGUI> ( );

		HelpText.setTextWithID ("txtFruitSlushHelp1");

		// The four positions are stored on the shared BlackBgHelp instance. In this method only
		// LandScapePosition, PortraitPosition and LandScapeTagPosition are applied;
		// PortraitTagPosition is only stored.
		BlackBgHelp.instance.PortraitPosition = new Vector2 ( - 100f, 342f );
		BlackBgHelp.instance.LandScapePosition = new Vector2 ( - 320f, - 50f );
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 ( 36f, - 10f );
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 ( - 60f, 247f );
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight )
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 ( 0.5f, 0f );
			TagRect.anchorMax = new Vector2 ( 0.5f, 0f );
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler ( 0f, 0f, 90f );
		}
		else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait )
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		// Input is enabled only after the whole stage is built.
		InputController.instance.EnableInput ( );
	}

	/// <summary>
	/// Ends stage one and starts stage two. It puts the five lifted cells back at z 0 and gives the
	/// five stripped cells a new 0.75 by 0.75 collider.
	/// </summary>
	public void finish1Start2 ()
	{
		// Dimming is turned off before the cells return to z 0.
		BlackBgHelp.instance.BlackBgBlockDisable ( );

		// z 0 is written whatever the cell's depth was before Start, so this code assumes board
		// cells rest at z 0.
		block = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 1 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 1 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 1 ] [ 5 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 1 ] [ 5 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		// The restored collider is a fresh BoxCollider2D with a fixed size of 0.75 by 0.75, not
		// the removed component.
		block = GamePlay.instance._BlockList [ 0 ] [ 4 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 0 ] [ 3 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 1 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 2 ] [ 3 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 2 ] [ 4 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		// The string form of StartCoroutine must match the method name exactly, and it allows
		// StopCoroutine("Start2").
		StartCoroutine ( "Start2" );
	}

	/// <summary>
	/// Clears stage one's objects with a short shrink, waits for input to become allowed, then
	/// builds stage two: seven lifted cells, seven colliders removed, and text
	/// "txtFruitSlushHelp2".
	/// </summary>
	private IEnumerator Start2 ()
	{
		// Find runs twice. The null check stops the second call from throwing when the overlay is
		// already gone.
		if ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ) != null )
			Destroy ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ).gameObject );

		GameObject helpDialog = helpRoot.transform.Find ( "HelpBox1(Clone)" ).gameObject;
		// The Animator is switched off so it cannot overwrite the scale that iTween drives.
		helpDialog.GetComponent <Animator> ( ).enabled = false;
		// The shrink targets 0.05 by 0.15 over 0.25 s.
		iTween.ScaleTo ( helpDialog, iTween.Hash ( "x", 0.05f, "y", 0.15f, "time", 0.25f ) );
		// The children are destroyed after 0.1 s, so the shrink is only 0.1 / 0.25 = 40% of the
		// way through when the box disappears.
		yield return new WaitForSeconds ( 0.1f );

		// This removes everything under helpRoot, masks included, but not helpRoot itself, which
		// stays as the parent for the next stage.
		foreach ( Transform c in helpRoot.transform )
			Destroy ( c.gameObject );

		// After disabling, the loop yields one frame at a time until InputController.canInput
		// reads true.
		InputController.instance.DisableInput ( );
		while ( !InputController.canInput )
		{
			yield return null;
		}

		// WaitForSeconds(0) still suspends the coroutine until a later frame, so input stays off
		// for at least one frame before it is turned back on.
		InputController.instance.DisableInput ( );
		yield return new WaitForSeconds ( 0 );
		InputController.instance.EnableInput ( );

		GameObject blackBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BlackBgHelp" ) );
		blackBg.transform.SetParent ( helpRoot.transform );
		blackBg.GetComponent <RectTransform> ( ).anchoredPosition3D = new Vector3 ( blackBg.GetComponent <RectTransform> ( ).anchoredPosition.x, blackBg.GetComponent <RectTransform> ( ).anchoredPosition.y, 0f );

		// Stage two lifts [4][2], [5][2], [5][3], [6][1], [6][2], [7][2] and [7][3], using the
		// same z values and masks as stage one.
		block1 = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Block;
		block1.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 5.5f );

		block2 = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Block;
		block2.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 5 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 5 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 6 ] [ 1 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 6 ] [ 1 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		// The seven lifted cells are passed in the order they were lifted.
		List <BlockManager> blockViewlist = new List <BlockManager> ( );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 4 ] [ 2 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 5 ] [ 2 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 5 ] [ 3 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 6 ] [ 1 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 6 ] [ 2 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 7 ] [ 2 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 7 ] [ 3 ] );
		BlackBgHelp.instance.BlackBgBlock ( blockViewlist );

		// Colliders come off [4][2], [5][1], [5][2], [6][0], [6][3], [7][1] and [7][2]. Lifted
		// cells [5][3], [6][1], [6][2] and [7][3] keep theirs.
		block = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 5 ] [ 1 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 6 ] [ 0 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 6 ] [ 3 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 7 ] [ 1 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		// Set up the same way as stage one's box, including the -100 x offset and the fixed y and
		// z, but the text box keeps its prefab size.
		GameObject helpDialog1 = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/HelpBox1" ) );
		helpDialog1.transform.SetParent ( helpRoot.transform );
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3 ( helpDialog1.transform.localPosition.x - 100f, 320f, - 7.6f );
		helpDialog1.transform.localScale = Vector3.one;
		Text HelpText1 = helpDialog1.transform.Find ("HelpText").GetComponent <Text> ();
		HelpText1.gameObject.AddComponent <LocaleText_uGUI> ( );

		// The localized text ID for stage two.
		HelpText1.setTextWithID ("txtFruitSlushHelp2");

		BlackBgHelp.instance.PortraitPosition = new Vector2 ( - 100f, 342f );
		BlackBgHelp.instance.LandScapePosition = new Vector2 ( - 320f, - 50f );
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 ( 36f, - 10f );
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 ( - 60f, 247f );
		RectTransform TagRect = helpDialog1.transform.Find ("tag").GetComponent<RectTransform> ();
		// Same orientation rule as in Start: only LandscapeRight and Portrait move the box.
		if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight )
		{
			helpDialog1.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 ( 0.5f, 0f );
			TagRect.anchorMax = new Vector2 ( 0.5f, 0f );
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler ( 0f, 0f, 90f );
		}
		else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait )
			helpDialog1.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
	}

	/// <summary>
	/// Ends stage two and starts stage three. It restores the seven lifted cells to z 0 and re-adds
	/// 0.75-sized colliders to the seven stripped cells, then clears helpRoot.
	/// </summary>
	public void finish2Start3 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ( );

		// Restores exactly the cells Start2 lifted; this list and Start2's must change together.
		block = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 5 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 5 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 6 ] [ 1 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 6 ] [ 1 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		// Re-adds colliders to exactly the cells Start2 stripped.
		block = GamePlay.instance._BlockList [ 4 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 5 ] [ 1 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 5 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 6 ] [ 0 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 6 ] [ 3 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 7 ] [ 1 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		// Unlike finish1Start2, the shrink and the child destruction happen right away here, with
		// no wait in between.
		if ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ) != null )
			Destroy ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ).gameObject );

		GameObject helpDialog = helpRoot.transform.Find ( "HelpBox1(Clone)" ).gameObject;
		helpDialog.GetComponent <Animator> ( ).enabled = false;
		iTween.ScaleTo ( helpDialog, iTween.Hash ( "x", 0.05f, "y", 0.15f, "time", 0.25f ) );

		// Destroy takes effect only at the end of the frame, so these objects can still be found
		// within this frame.
		foreach ( Transform c in helpRoot.transform )
			Destroy ( c.gameObject );

		// Start3 runs synchronously up to its first yield, so its Find of "HelpBox1(Clone)" still
		// sees the box destroyed just above; without that deferral it would throw.
		StartCoroutine ( "Start3" );
	}

	/// <summary>
	/// Repeats the shrink on the still-present box, waits for input, then builds stage three: cells
	/// [7][2], [7][3] and [7][4] lifted, and [7][1], [6][2] and [8][2] stripped of colliders. No
	/// speech box is made in this stage.
	/// </summary>
	public IEnumerator Start3 ()
	{
		// Like Start2's opening, this needs the stage-two objects to still exist, which holds only
		// because Start3 is called in the same frame as their Destroy.
		if ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ) != null )
			Destroy ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ).gameObject );

		GameObject helpDialog = helpRoot.transform.Find ( "HelpBox1(Clone)" ).gameObject;
		helpDialog.GetComponent <Animator> ( ).enabled = false;
		iTween.ScaleTo ( helpDialog, iTween.Hash ( "x", 0.05f, "y", 0.15f, "time", 0.25f ) );
		// By the end of this wait the deferred destruction has happened, so the loop below finds
		// whatever is still left under helpRoot.
		yield return new WaitForSeconds ( 0.1f );

		foreach ( Transform c in helpRoot.transform )
			Destroy ( c.gameObject );

		// Same input handshake as Start2: wait until input is allowed, then hold it off for one
		// frame.
		InputController.instance.DisableInput ( );
		while ( !InputController.canInput )
		{
			yield return null;
		}

		InputController.instance.DisableInput ( );
		yield return new WaitForSeconds ( 0 );
		InputController.instance.EnableInput ( );

		GameObject blackBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BlackBgHelp" ) );
		blackBg.transform.SetParent ( helpRoot.transform );
		blackBg.GetComponent <RectTransform> ( ).anchoredPosition3D = new Vector3 ( blackBg.GetComponent <RectTransform> ( ).anchoredPosition.x, blackBg.GetComponent <RectTransform> ( ).anchoredPosition.y, 0f );

		// Three cells in one line along the second index are lifted and masked.
		block1 = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		block1.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block1.localPosition.x, block1.localPosition.y, - 5.5f );

		block2 = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Block;
		block2.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block2.localPosition.x, block2.localPosition.y, - 5.5f );

		block = GamePlay.instance._BlockList [ 7 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 2f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, - 2.5f );

		maskBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BgBoxMask" ) );
		maskBg.transform.SetParent ( helpRoot.transform );
		maskBg.transform.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, - 5.5f );

		// The three lifted cells are passed to BlackBgHelp in order.
		List <BlockManager> blockViewlist = new List <BlockManager> ( );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 7 ] [ 2 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 7 ] [ 3 ] );
		blockViewlist.Add ( GamePlay.instance._BlockList [ 7 ] [ 4 ] );
		BlackBgHelp.instance.BlackBgBlock ( blockViewlist );

		// The cells beside the lifted line ([7][1], [6][2], [8][2]) lose their colliders; none of
		// the lifted cells do.
		block = GamePlay.instance._BlockList [ 7 ] [ 1 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );

		block = GamePlay.instance._BlockList [ 8 ] [ 2 ]._Block;
		Destroy ( block.GetComponent <BoxCollider2D> ( ) );
	}

	/// <summary>
	/// Ends stage three. It restores the three lifted cells and the three stripped colliders,
	/// clears helpRoot, and schedules finishHelp rather than another stage.
	/// </summary>
	public void finish3Start4 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ( );

		// Mirrors the lift list in Start3.
		block = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 2 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 3 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		block = GamePlay.instance._BlockList [ 7 ] [ 4 ]._Block;
		block.localPosition = new Vector3 ( block.localPosition.x, block.localPosition.y, 0f );
		candy = GamePlay.instance._BlockList [ 7 ] [ 4 ]._Candy.transform;
		candy.localPosition = new Vector3 ( candy.localPosition.x, candy.localPosition.y, 0f );

		// Mirrors the collider removals in Start3, again with a fixed 0.75 by 0.75 size.
		block = GamePlay.instance._BlockList [ 7 ] [ 1 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 6 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		block = GamePlay.instance._BlockList [ 8 ] [ 2 ]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ( );
		block.gameObject.GetComponent <BoxCollider2D> ( ).size = new Vector2 ( 0.75f, 0.75f );

		// No Find of "HelpBox1(Clone)" follows here, because Start3 creates no box.
		if ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ) != null )
			Destroy ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ).gameObject );

		foreach ( Transform c in helpRoot.transform )
			Destroy ( c.gameObject );

		// After 0.1 s finishHelp runs, by which time the deferred destruction above has finished.
		Invoke ( "finishHelp", 0.1f );
	}

	/// <summary>
	/// Builds a centred info panel with title "txtPopsicleName", text "txtPopsicleHelp3" and a
	/// visible "popsicle" child, and after 0.5 s adds an OK button. It waits for input first and
	/// keeps it off for 0.1 s.
	/// </summary>
	public IEnumerator Start4 ()
	{
		// Waits one frame at a time until input is allowed.
		while ( !InputController.canInput )
		{
			yield return null;
		}

		InputController.instance.DisableInput ( );
		yield return new WaitForSeconds ( 0.1f );
		InputController.instance.EnableInput ( );

		GameObject blackBg = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/BlackBgHelp" ) );
		blackBg.transform.SetParent ( helpRoot.transform );
		blackBg.GetComponent <RectTransform> ( ).anchoredPosition3D = new Vector3 ( blackBg.GetComponent <RectTransform> ( ).anchoredPosition.x, blackBg.GetComponent <RectTransform> ( ).anchoredPosition.y, 0f );
		// The "BlackBg" child's renderer is switched on here. The next line reaches it by child
		// index 0, which assumes that child is first in the prefab.
		blackBg.transform.Find ( "BlackBg" ).GetComponent <SpriteRenderer> ( ).enabled = true;
		// Index 0 is expected to hold a SpriteRenderer and index 1 an Image; a change of child
		// order in the prefab breaks these lookups.
		SpriteRenderer BlackBg = blackBg.transform.GetChild ( 0 ).GetComponent <SpriteRenderer> ( );
		Image Bg = blackBg.transform.GetChild ( 1 ).GetComponent <Image> ( );
		// Both alpha writes happen in the same frame before any render, so only the alpha of 1
		// below is ever drawn.
		BlackBg.color = new Color ( BlackBg.color.r, BlackBg.color.g, BlackBg.color.b, 0 );
		Bg.color = new Color ( Bg.color.r, Bg.color.g, Bg.color.b, 0 );

		BlackBg.color = new Color ( BlackBg.color.r, BlackBg.color.g, BlackBg.color.b, 1 );
		Bg.color = new Color ( Bg.color.r, Bg.color.g, Bg.color.b, 1 );


		// A different prefab, renamed so that GenerateOkBtn and the other lookups by
		// "HelpBox1(Clone)" find it.
		GameObject helpDialog = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/HelpBox2" ) );
		helpDialog.name = "HelpBox1(Clone)";

		// Centre anchors and pivot make the later anchoredPosition values offsets from the
		// parent's centre.
		helpDialog.GetComponent <RectTransform> ( ).anchorMax = new Vector2 ( 0.5f, 0.5f );
		helpDialog.GetComponent <RectTransform> ( ).anchorMin = new Vector2 ( 0.5f, 0.5f );
		helpDialog.GetComponent <RectTransform> ( ).pivot = new Vector2 ( 0.5f, 0.5f );

		// Layer 5 is Unity's built-in UI layer; the call is made before parenting.
		helpDialog.SetLayerRecursively ( 5 );

		helpDialog.transform.SetParent ( helpRoot.transform );
		helpDialog.transform.Find ( "tag" ).gameObject.SetActive ( false );
		helpDialog.transform.localPosition = new Vector3 ( helpDialog.transform.localPosition.x - 100f, 320f, - 7.6f );
		Text HelpText = helpDialog.transform.Find ("HelpText").GetComponent <Text> ();
		HelpText.gameObject.AddComponent <LocaleText_uGUI> ( );

		HelpText.setTextWithID ("txtPopsicleHelp3");
		// Channel values are written on a 0–255 scale and divided by 255 because Color takes 0–1,
		// so 131 / 255 is about 0.514. The alpha is 1.
		HelpText.color = new Color ( 131.0f / 255.0f, 47.0f / 255.0f, 21.0f / 255.0f, 255.0f / 255.0f );

		// The panel is set to 580 by 600, and the text is set to 535 by 300 a few lines below,
		// moved down 105 units.
		helpDialog.GetComponent <RectTransform> ( ).sizeDelta = new Vector2 ( 580, 600 );
		HelpText.GetComponent <RectTransform> ( ).anchoredPosition = new Vector2 ( 0f, - 105f );
		helpDialog.transform.Find ("popsicle").gameObject.SetActive ( true );

		HelpText.GetComponent <RectTransform> ( ).sizeDelta = new Vector2 ( 535, 300 );
		GameObject title_go = helpDialog.transform.Find ("title").gameObject;
		title_go.SetActive ( true );
		// A Vector3 is passed to anchoredPosition, which is a Vector2, so the z of 0 is dropped.
		title_go.GetComponent <RectTransform> ( ).anchoredPosition = new Vector3 ( - 258f, 275f, 0f );
		Text title_text = title_go.transform.Find ("title_text").GetComponent <Text> ();
		title_text.gameObject.AddComponent <LocaleText_uGUI> ( );
		title_text.setTextWithID ("txtPopsicleName");

		// An empty list is passed, so no cell is named for this panel.
		List <BlockManager> blockViewlist = new List <BlockManager> ( );
		BlackBgHelp.instance.BlackBgBlock ( blockViewlist );

		// These values replace stage one's. Portrait puts the panel 105 units below centre;
		// LandscapeRight puts it 160 units right of centre.
		BlackBgHelp.instance.PortraitPosition = new Vector2 ( 0f, - 105f );
		BlackBgHelp.instance.LandScapePosition = new Vector2 ( 160f, 0f );
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 ( - 60f, 36f );
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 ( 70f, - 36f );
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive ( false );
		if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight )
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if ( OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait )
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		// The button is added 0.5 s after the panel appears.
		Invoke ( "GenerateOkBtn", 0.5f );
	}

	/// <summary>
	/// Shared end point: finish3Start4 and a tap on "btnPurple(Clone)" both invoke it. It turns
	/// dimming off and starts the teardown coroutine.
	/// </summary>
	public void finishHelp ()
	{
		// Can run more than once if both paths schedule it.
		BlackBgHelp.instance.BlackBgBlockDisable ( );
		StartCoroutine ( "callMe" );
	}

	/// <summary>
	/// Removes the overlay, waits 0.1 s, destroys all of helpRoot's children and then helpRoot
	/// itself, and finally removes this component.
	/// </summary>
	private IEnumerator callMe ()
	{
		if ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ) != null )
			Destroy ( helpRoot.transform.Find ( "BlackBgHelp(Clone)" ).gameObject );
		// The wait lets the overlay's destruction finish before the rest is cleared.
		yield return new WaitForSeconds ( 0.1f );

		foreach ( Transform c in helpRoot.transform )
			Destroy ( c.gameObject );
		// Later calls that use helpRoot.transform fail once this destruction has taken effect.
		Destroy ( helpRoot );

		// Removing the component triggers OnDisable, which unhooks the touch handlers and resets
		// helpPopsticleStage.
		Destroy ( transform.GetComponent <HelpCollectible> ( ) );
	}

	/// <summary>
	/// Adds the localized "ok" button as a child of the box named "HelpBox1(Clone)"; it fails if no
	/// child under helpRoot has that name.
	/// </summary>
	private void GenerateOkBtn ()
	{
		GameObject okBtn = ( GameObject ) Instantiate ( Resources.Load ( "Prefabs/GamePlay/btnPurple" ) );
		// As a child of the panel, the button is removed along with the panel.
		okBtn.transform.SetParent ( helpRoot.transform.Find ( "HelpBox1(Clone)" ).transform );
		// Placed 210 units below the panel's centre at 1.5 times its size. Its instance name
		// "btnPurple(Clone)" is what OnTouchUpEvent checks for.
		okBtn.transform.localPosition = new Vector3 ( 0f, - 210f, - 210f );
		okBtn.transform.localScale = new Vector3 ( 1.5f, 1.5f, 1f );
		GameObject okBtnTxt = okBtn.transform.Find ("btnTxt").gameObject;

		Text okBtnText = okBtnTxt.GetComponent <Text> ();
		okBtnText.gameObject.AddComponent <LocaleText_uGUI> ( );
		okBtnText.setTextWithID ("ok");
	}

	/// <summary>
	/// After 1.2 s, sets the button to 1.1 scale and tweens it to 1.0 and back in an endless
	/// ping-pong loop that ignores time scale.
	/// </summary>
	private IEnumerator okAnim ( GameObject okBtn )
	{
		// The z scale is kept as it was; only x and y are set.
		yield return new WaitForSeconds ( 1.2f );
		okBtn.transform.localScale = new Vector3 ( 1.1f, 1.1f, okBtn.transform.localScale.z );
		// With looptype pingPong and a time of 1.0, each swing between 1.1 and 1.0 takes one
		// second.
		iTween.ScaleTo ( okBtn, iTween.Hash ( "x", 1.0f, "y", 1.0f, "time", 1.0f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong ) );
	}

	/// <summary>
	/// Tweens the button back to full scale over 0.4 s, ignoring time scale.
	/// </summary>
	private void EnableOkBtn ( GameObject okBtn )
	{
		iTween.ScaleTo ( okBtn, iTween.Hash ( "x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true ) );
	}

	/// <summary>
	/// The same handler serves both finger touch-up and mouse button 1 up.
	/// </summary>
	void OnEnable ()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// This runs when the component is destroyed in callMe, as well as when it is disabled.
	/// </summary>
	void OnDisable ()
	{
		// Resets the game's tutorial stage counter whenever this component stops being enabled.
		GamePlay.instance.helpPopsticleStage = 0;
		// Unsubscribing here matches the subscriptions in OnEnable, so the static events do not
		// keep calling a disabled or destroyed component.
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Ends the tutorial when the OK button is tapped and input is allowed; any other hit, or a
	/// miss, is ignored.
	/// </summary>
	void OnTouchUpEvent ( Vector2 pos )
	{
		// Uses the board camera cached in Start, so a touch-up before Start has run would hit a
		// null camera.
		Ray ray = boardCam.ScreenPointToRay ( pos );
		// The mask 1 << 8 (256) limits the ray to colliders on layer 8, out to a distance of 10.
		RaycastHit2D hit = Physics2D.Raycast ( ray.origin, ray.direction, 10, 1 << 8 );


		// The name check matches the instance name given to the prefab spawned in GenerateOkBtn.
		if ( hit.collider != null && hit.transform.name.Equals ( "btnPurple(Clone)" ) && InputController.canInput )
		{
			// Puts a 3 s block on input, then calls EnableInput right after.
			InputController.instance.DisableInputForDelay ( 3f );
			GameUIController.instance.OnButtonTap ( hit.transform, GameUIController.ButtonTypes.green_button_type_2, true );
			InputController.instance.EnableInput ( );
			// finishHelp runs 0.6 s after the tap.
			Invoke ( "finishHelp", 0.6f );
		}
	}
}
