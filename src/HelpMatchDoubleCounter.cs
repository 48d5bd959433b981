/*
 * Runs a two-step in-game tutorial over the puzzle board. Each step builds a UI overlay under
 * helpRoot, made of a dark background, a localized help dialog placed for portrait or landscape,
 * and one mask per highlighted tile. It lifts four board tiles and their candies on z, hands those
 * tiles to BlackBgHelp.BlackBgBlock, and strips the BoxCollider2D from nearby tiles to disable
 * touch on them. Start builds step one; finish1Start2 undoes it and runs Start2, which tears down
 * the overlay and builds step two; finish2Start3 undoes step two and calls finishThisHelp.
 * finishThisHelp, also reached by tapping a layer-8 object named btnPurple(Clone), shrinks the
 * dialog, destroys the overlay and then removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpMatchDoubleCounter : MonoBehaviour 
{
	/// <summary>
	/// Scratch reference reused for whichever tile is being edited; block1 and block2 hold the
	/// first two lifted tiles of the current step and are overwritten when the next step builds.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference reused for each candy whose z is changed.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; the earlier masks are reached and destroyed
	/// through helpRoot's children.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object; both teardowns destroy by iterating its children, so
	/// anything created for the tutorial must be parented here to be cleaned up.
	/// </summary>
	GameObject helpRoot;
	GameObject hand;
	Transform block1;
	Transform block2;

	/// <summary>
	/// Builds step one. The board must have entries at every index used below, and the dialog
	/// prefab needs HelpText and tag children; a missing one throws before input is enabled.
	/// </summary>
	void Start () 
	{
		boardCam = GameProcess.instance.boardCam;

		// Replaces the shared GamePlay singleton with the GamePlay on this same GameObject, so
		// every later GamePlay.instance use here reads that component.
		GamePlay.instance = transform.GetComponent<GamePlay>();

		helpRoot = new GameObject("HelpMatchDoubleCounter");
		helpRoot.AddComponent<RectTransform>();
		// Transform.Find returns null if the canvas has no GamePlay child, and the following
		// .transform then throws.
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces z to 0 under the new parent.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);


		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// Starts from the girl character's world position, then shifts x left by 100 and overrides
		// y and z locally; the orientation branch below may replace x and y again.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtDoubleCounterStep1", true);

		// These positions are written to the shared BlackBgHelp instance and applied just below;
		// Start2 writes the same values again.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-380, -50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(0, 247);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

		// Orientations matching neither branch, such as LandscapeRight or PortraitUpsideDown, keep
		// the position set above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

			// In landscape the tag is anchored to the bottom centre and turned 90 degrees about z.
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Step one highlights tiles [2][3], [3][4], [3][3] and [3][2]. Each tile goes to z -2 and
		// its candy to z -2.5, keeping the candy 0.5 lower on z than its tile. A BgBoxMask is
		// placed at the tile's local x and y, at z -5.5 under helpRoot.
		block1 = GamePlay.instance._BlockList[2][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[3][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		// The same four tiles as lifted above are passed on; finish1Start2 must reset exactly
		// these.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Only the candy at [4][3] is raised, not its tile, and it gets no mask; finish1Start2
		// resets this candy too.
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


		// disable Touch on Blocks

		block = GamePlay.instance._BlockList[1][3]._Block;
		// Colliders come off [1][3], [3][2], [3][4] and [4][3]. Destroy takes effect at the end of
		// the frame, and finish1Start2 adds fresh colliders to the same four tiles.
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[3][4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());


		// Input is turned on only after the board and overlay are fully prepared.
		InputController.instance.EnableInput ();

	}

	/// <summary>
	/// Ends step one by clearing BlackBgHelp's block state, returning every z changed by Start to
	/// 0, and restoring colliders. It then starts Start2 by name.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();


		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


		// Enabling Touch on Blocks

		block = GamePlay.instance._BlockList[1][3]._Block;
		// AddComponent creates a new collider, which is then sized 0.75 by 0.75.
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		StartCoroutine ("Start2");

	}

	/// <summary>
	/// Tears down step one's overlay, waits for input to settle, then builds step two the same way
	/// Start built step one.
	/// </summary>
	IEnumerator Start2()
	{

		// The background is destroyed only if present, but HelpBox1(Clone) is assumed to exist;
		// without it, .gameObject throws.
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is disabled so it does not drive the dialog while iTween shrinks it to 0.05
		// by 0.15 over 0.25 s. The children are destroyed after 0.1 s, before that tween ends.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x" , .05f, "y" , .15f, "time", .25f));
		yield return new WaitForSeconds(0.1f);
		// Destroying while iterating works because Destroy is deferred to the end of the frame;
		// helpRoot itself is kept for step two.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		// Disables input, then checks once per frame until InputController.canInput is true again,
		// which relies on InputController turning it back on. Input is then blocked for one more
		// second before step two becomes interactive.
		InputController.instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}

		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (1f);

		InputController.instance.EnableInput ();






		// Rebuilds the overlay with the same prefabs, placement and orientation handling as Start;
		// only the text ID differs.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);


		helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtDoubleCounterStep2", true);




		BlackBgHelp.instance.PortraitPosition = new Vector2(-100, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-380, -50);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(0, 247);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Step two highlights [3][1], [4][1], [4][2] and [4][3] with the same z values and masks
		// as step one.
		block1 = GamePlay.instance._BlockList[3][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList[4][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Six tiles lose their colliders: [3][0], [3][2], [4][0], [4][2], [4][3] and [5][1]. Of
		// these, [4][2] and [4][3] are also highlighted, and finish2Start3 restores all six.
		block = GamePlay.instance._BlockList[3][0]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[4][0]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
	}

	/// <summary>
	/// Ends step two by returning the four lifted tiles and candies to z 0 and restoring the six
	/// colliders. It then hands off to finishThisHelp, which clears BlackBgHelp's block state
	/// again.
	/// </summary>
	public void finish2Start3()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;		
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
		
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;		
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
		
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;	
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		// Enabling Touch on Blocks
		
		block = GamePlay.instance._BlockList[3][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		finishThisHelp ();
		
	
	}

	void EnableOkBtn(GameObject okBtn)
	{
		// Scales to 1 by 1 over 0.4 s with "ignoretimescale", so the tween still runs while
		// Time.timeScale is 0.
		iTween.ScaleTo (okBtn, iTween.Hash ("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	void OnEnable()
	{
		// One handler serves both touch-up and mouse-up gestures. OnDisable removes both, which
		// also happens when callMe destroys this component.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

	}
	/// <summary>
	/// Assigned in Start and used for every touch raycast.
	/// </summary>
	Camera boardCam;
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Casts up to 10 units from the touch point through the board camera; mask 1 << 8, which
		// is 256, hits only layer 8.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, (1 << 8));
		if (hit.collider != null)
		{
			// Tapping this button ends the tutorial from whichever step is showing. It blocks
			// input for 0.5 s, zeroes the counter, and calls finishThisHelp after the same 0.5 s.
			if (hit.transform.name.Equals("btnPurple(Clone)")) 
			{
				if(InputController.canInput == true)
				{					
					InputController.instance.DisableInputForDelay(0.5f); 
					GamePlay.instance.helpDoubleCounter = 0; // saving help state

					Invoke("finishThisHelp", .5f);

				}
			}
		}
	}

	/// <summary>
	/// Common exit for the last step and the button; it works from any step as long as helpRoot
	/// still holds a HelpBox1(Clone).
	/// </summary>
	public void finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("callMe");
	}

	/// <summary>
	/// Same shrink-and-clear as the start of Start2, but it then destroys helpRoot and this
	/// component instead of building another step.
	/// </summary>
	IEnumerator callMe()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x" , .05f, "y" , .15f, "time", .25f));

		yield return new WaitForSeconds(0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}			
		Destroy (helpRoot);

		Destroy (transform.GetComponent<HelpMatchDoubleCounter>());
	}
}
