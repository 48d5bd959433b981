/*
 * Runs a one-off tutorial step on the match-three board. Start lifts four board cells out of the z
 * 0 plane, covers them with mask objects under a new UI root, removes colliders from the cells
 * around [1][4] and [2][4], shows a localized dialog and enables input after one second. While
 * candyList is not empty, showMatch and showMatchStop start each other every three seconds to
 * pulse a highlight on three candies. The public finish1Start2 undoes the board changes and starts
 * finishThisHelp, which empties candyList to end that loop, tears down the UI root and this
 * component, and adds HelpMatch4 to the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpMatch3 : MonoBehaviour
{
	/// <summary>
	/// Scratch references reused for each cell in turn, so after Start they point at whichever cell
	/// was assigned last.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Candies whose highlight animation loops; finishThisHelp replaces this with an empty list so
	/// the loop ends at its next check.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Holds only the most recently created mask; every mask is also a child of helpRoot, which is
	/// how they are later destroyed.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every tutorial UI object, so finishThisHelp can clear them by destroying its
	/// children and then itself.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;

	IEnumerator Start ()
	{
		boardCam = GameProcess.instance.boardCam;
		// Points the GamePlay singleton at the component on this GameObject, so every later
		// GamePlay.instance lookup here reads this board.
		GamePlay.instance = GetComponent<GamePlay> ();
		helpRoot = new GameObject ("HelpMatch3");
		helpRoot.AddComponent<RectTransform> ();
		// Placed under the canvas child named "GamePlay" and pushed to z -500 so the tutorial
		// objects share that UI space.
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		// Intro positions for the two orientations, set before any help dialog is placed.
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		block1 = GamePlay.instance._BlockList [1] [4]._Block.transform;
		// Each highlighted cell gets block z -2, candy z -2.5 and a mask at z -5.5; finish1Start2
		// returns block and candy to z 0.
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList [1] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);
		// Only three candies go into candyList; the one at [2][4] is lifted but not pulsed.
		candyList.Add (candy.gameObject);

		block2 = GamePlay.instance._BlockList [2] [4]._Block.transform;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList [2] [3]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		candyList.Add (candy.gameObject);

		block = GamePlay.instance._BlockList [2] [5]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList [2] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		candyList.Add (candy.gameObject);
		// Started by name, so the first highlight fires three seconds from now while Start carries
		// on.
		StartCoroutine("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [1] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [5]);

		// Hands the four lifted cells to BlackBgHelp; finish1Start2 later calls
		// BlackBgBlockDisable to undo this.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		block = GamePlay.instance._BlockList [2] [3]._Block.transform;
		// The six cells stripped of colliders here are every neighbour of [1][4] and [2][4] except
		// each other, so among those cells only that pair keeps its colliders.
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [2] [5]._Block.transform;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [1] [3]._Block.transform;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [1] [5]._Block.transform;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [0] [4]._Block.transform;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList [3] [4]._Block.transform;
		Destroy (block.GetComponent<BoxCollider2D> ());

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		// The world position set here is overwritten by the localPosition on the next line, and
		// the orientation branch below may replace it again.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_intro_Melissa");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (-110, -380);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (150, -220);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		// LandscapeLeft places both the dialog and its tag; Portrait places only the dialog; any
		// other orientation keeps the localPosition set above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input stays off until this one-second wait ends.
		yield return new WaitForSeconds (1f);
		InputController.instance.EnableInput ();
	}

	/// <summary>
	/// Reverses Start: hides the BlackBgHelp block view, drops the four cells back to z 0, restores
	/// colliders on the six neighbour cells, then starts the teardown coroutine.
	/// </summary>
	public void finish1Start2 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList [1] [4]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList [1] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [2] [4]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [2] [3]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [2] [5]._Block.transform;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList [2] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [2] [3]._Block.transform;
		// New colliders are added at a fixed 0.75 by 0.75 size on the same six cells Start
		// stripped.
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList [2] [5]._Block.transform;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [1] [3]._Block.transform;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList [1] [5]._Block.transform;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [0] [4]._Block.transform;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = GamePlay.instance._BlockList [3] [4]._Block.transform;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		StartCoroutine("finishThisHelp");
	}

	private void EnableOkBtn (GameObject okBtn)
	{
		// Tweens the button scale to 1 over 0.4 seconds, ignoring Time.timeScale so it still
		// animates while the game is paused.
		iTween.ScaleTo (okBtn, iTween.Hash ("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	private Camera boardCam;

	private void OnEnable ()
	{
		// Subscribed here and removed in OnDisable, so the handler only fires while this component
		// is enabled.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable ()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	private void OnTouchUpEvent (Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
		// Casts 10 units along the camera ray and checks layer 8 only.
		RaycastHit2D hit2D = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);
		// Acts only on a hit object named "btnPurple(Clone)" and only while
		// InputController.canInput is true.
		if (hit2D.collider != null && hit2D.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			InputController.instance.EnableInput ();
		}
	}

	IEnumerator finishThisHelp ()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		// A fresh empty list makes the Count check in showMatch or showMatchStop fail, so the
		// highlight loop stops at its next turn.
		candyList = new List<GameObject> ();
		DataBaseManager.instance.DisableAllowTouch ();
		yield return new WaitForSeconds (0.1f);

		// Destroy takes effect at the end of the frame, so destroying children while iterating
		// helpRoot.transform does not disturb the loop.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		InputController.instance.DisableInput ();

		// Polls once per frame; this coroutine never sets canInput itself, so it waits until
		// something else enables input, then turns it off again.
		while (!InputController.canInput) {
			yield return null;
		}
		InputController.instance.DisableInput ();

		yield return new WaitForSeconds (1f);

		Destroy (helpRoot);
		// Destroy is deferred to the end of the frame, so the lines below still run in this step
		// before the component and its coroutines go away.
		Destroy (transform.GetComponent<HelpMatch3> ());
		GamePlayUI.instance.PowerPanelBottom.SetActive (false);
		GamePlayUI.instance.SettingsPanel.SetActive (false);
		// Sets the HelpMatch4 stage before adding that component, so the value is in place before
		// the new component's Start runs.
		GamePlay.instance.helpMatch4Stage = 1;
		transform.gameObject.AddComponent<HelpMatch4> ();
	}

	IEnumerator showMatch ()
	{
		// The first highlight starts three seconds after the call, then showMatchStop stops it
		// three seconds later and starts this again, for a six-second cycle.
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (var item in candyList) {
				item.GetComponent<Animation> ().Play ("CandyHightLight");
			}
			StartCoroutine("showMatchStop");
		}
	}

	IEnumerator showMatchStop ()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (var item in candyList) {
				item.GetComponent<Animation> ().Stop ();
			}
			StartCoroutine("showMatch");
		}
	}


}
