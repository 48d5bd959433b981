/*
 * Runs a two-step tutorial for one power over the game board, with every tutorial object parented
 * under a single UI root. Start dims the screen, shows a help dialog with the first text, opens
 * the power panel showing only the entries whose names contain "6", and later moves a hand pointer
 * onto Power-6. An outside call to finish1Start2 clears that step, and Start2 highlights board
 * cell [4][4] with a second dialog and the hand on that block. finishHelp1 or a tap on the purple
 * button leads to callMe, which shrinks the dialog, destroys the root and removes this component.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

using System.Collections;
using System.Collections.Generic;

public class HelpBombPower : MonoBehaviour
{
	/// <summary>
	/// Cell [4][4]'s block, reset to z 0 in finishHelp.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Cell [4][4]'s candy, set to z -2.5 in Start2, past the block's -2.
	/// </summary>
	private Transform candy;
	private GameObject maskBg;
    private GameObject helpRoot;
	/// <summary>
	/// Pointer taken from the dialog's handParent child and reparented outside helpRoot, so
	/// clearing helpRoot's children misses it and the finish methods must destroy it themselves.
	/// </summary>
	private GameObject hand;
	/// <summary>
	/// Cell [4][4]'s block in step two, lifted to z -2 and used as the hand's parent.
	/// </summary>
	private Transform block1;
	private Transform block2;
  	Camera boardCam;

	// Use this for initialization
	void Start ()
	{
        boardCam = GameProcess.instance.boardCam;
		// Points the shared GamePlay singleton at the GamePlay component on this same GameObject,
		// which Start2 and finishHelp read for _BlockList.
		GamePlay.instance = transform.GetComponent<GamePlay> ();
        // Every tutorial object goes under this root, so each step's cleanup can clear it by
        // iterating its children.
        helpRoot = new GameObject("HelpBombPower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay"));
        helpRoot.transform.localPosition  = new Vector3(0, 0, -500);
        helpRoot.transform.localScale  = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y and only sets z to 0.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		// Starts at the character's world position, then the next line shifts local x left by 100
		// and fixes local y at 320 and z at -7.6.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100, 320, -7.6f);
        helpDialog.transform.localScale = Vector3.one;
        helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (400, 210);
        GameObject girlHelp = helpDialog.transform.Find("girl1").gameObject;
        girlHelp.gameObject.SetActive (true);

		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text> ();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_pluspower_1" );

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		// An empty list gives BlackBgBlock no board cell here, unlike Start2, which passes cell
		// [4][4].
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-110f, -300);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (110f, -131);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, 9f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, 9f);

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		// Only LandscapeLeft and Portrait are handled; any other orientation keeps the dialog
		// position set above, and Portrait leaves the tag at its prefab position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;

		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}  
        // The panel opens after 0.1 s, while handAnim waits 0.3 s and then 1 s, so the hand
        // appears about 1.3 s after Start.
        Invoke("showPower", 0.1f);
		StartCoroutine (handAnim (helpDialog));
        InputController.instance.EnableInput();
	}
    void showPower()
    {
       GamePlayUI.instance.ShowPowerPanel();

       for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
            // Matches by substring, so "Power-6" stays visible and "Power-2" is hidden, but a name
            // such as "Power-16" would also stay.
            if (!PowerPanel.instance.powersList[i].name.Contains("6"))
            {
               PowerPanel.instance.powersList[i].gameObject.SetActive(false);
            }       
        }
    }
	IEnumerator handAnim(GameObject helpDialog)
	{
        yield return new WaitForSeconds(0.3f);
        // Moving the panel last among its siblings makes uGUI draw it above them.
        GamePlayUI.instance.PowerPanelBottom.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find ("handParent").gameObject;
        yield return new WaitForSeconds(1f);
		if (hand != null) {
            hand.SetActive (true);
				// Attaches the hand to the Power-6 entry, and the next lines place it at (60, -20)
				// from that entry's anchor.
				hand.transform.SetParent(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-6"));

			
            RectTransform handRect = hand.transform.GetComponent<RectTransform> ();
			handRect.anchoredPosition = new Vector2 (60, -20);
		}
	}
	/// <summary>
	/// Ends step one: removes the board block, destroys the detached hand and starts step two.
	/// </summary>
	public void finish1Start2()
	{
		      BlackBgHelp.instance.BlackBgBlockDisable();

        if (hand != null) {
            Destroy (hand.gameObject);
            hand = null;
        }
		StartCoroutine ("Start2");
	}
    IEnumerator Start2()
    {
        GamePlayUI.instance.HidePowerPanel();
		if(helpRoot.transform.Find ("BlackBgHelp(Clone)")!=null)
		{
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject closingDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so it cannot override the scale tween that shrinks the
		// dialog.
		closingDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (closingDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return new WaitForSeconds(0.1f);
		// Destroy takes effect at the end of the frame, so childCount stays the same during this
		// loop and every child is reached by index.
		for (int i = 0; i < helpRoot.transform.childCount; i++) {
			Destroy (helpRoot.transform.GetChild (i).gameObject);
		}
        // Input is disabled and then re-enabled after a zero-second wait, which still resumes on a
        // later frame.
        InputController.instance.DisableInput();
        yield return new WaitForSeconds(0f);
        InputController.instance.EnableInput();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		block1 = GamePlay.instance._BlockList[4][4]._Block;
		// Pulling the block to z -2 and its candy to -2.5 lifts the highlighted cell out of the
		// dim layer.
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);

		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		// Puts the mask at the block's local x and y with z -5.5, under helpRoot so it is cleared
		// with the rest.
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		blockViewlist.Add (GamePlay.instance._BlockList[4][4]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_pluspower_2" );
		// Step-two positions are stored on BlackBgHelp and applied below according to the current
		// orientation.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-100f, 342);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-360f, 43);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-100f, 247f);
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			// In landscape the tag is anchored at the bottom center and turned 90 degrees to match
			// the dialog's side placement.
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 90);

		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		hand = helpDialog.transform.Find ("handParent").gameObject;
		yield return new WaitForSeconds(1f);
		if (hand != null) {
			hand.SetActive (true);
			// The hand follows block1 and sits at its anchor, (0, 0).
			hand.transform.SetParent(block1.transform);
			RectTransform handRect = hand.transform.GetComponent<RectTransform> ();
			handRect.anchoredPosition = new Vector3 (0,0);
		}
    }

	/// <summary>
	/// Ends step two. The Invoke with zero delay runs finishHelp on a later update, not inside this
	/// call.
	/// </summary>
	public void finishHelp1()
	{
        BlackBgHelp.instance.BlackBgBlockDisable();

        if (hand != null) {
            Destroy (hand.gameObject);
            hand = null;
        }

		Invoke ("finishHelp", 0f);
	}

    public void finishHelp()
    {

        // Undoes showPower's filtering so that every power is visible again.
        for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
            PowerPanel.instance.powersList [i].gameObject.SetActive (true);
        }
        block = GamePlay.instance._BlockList[4][4]._Block;
  		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		StartCoroutine ("callMe");
    }

    /// <summary>
    /// Shared teardown, reached from finishHelp and from a purple-button tap.
    /// </summary>
    IEnumerator callMe()
    {
		yield return new WaitForSeconds (0f);
		if(helpRoot.transform.Find ("BlackBgHelp(Clone)")!=null)
		{
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < helpRoot.transform.childCount; i++) {
			Destroy (helpRoot.transform.GetChild (i).gameObject);
		}
		// Destroying this component also runs OnDisable, which resets the stage counter and
		// removes the gesture handlers.
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpBombPower>());
    }

	void OnEnable() {
		// Handlers are attached only while the component is enabled, and OnDisable removes them so
		// they do not outlive it.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	void OnDisable() {
		// Resets GamePlay's helpCountPowerStage to 0 whenever this component is disabled or
		// destroyed.
		GamePlay.instance.helpCountPowerStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void OnTouchUpEvent(Vector2 pos){
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Ray length is 10, and the mask 256 equals 1 << 8, so only colliders on layer 8 are hit.
		RaycastHit2D hitCollider = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (hitCollider.collider != null) {
			// Reacts only to the object named "btnPurple(Clone)" while input is allowed, then
			// blocks input for 0.5 s, plays the button tap and tears the tutorial down.
			if (hitCollider.transform.name.Equals ("btnPurple(Clone)")&& InputController.canInput) {
                InputController.instance.DisableInputForDelay(0.5f);
                LannoLin.Controllers.GameUIController.instance.OnButtonTap(hitCollider.transform, LannoLin.Controllers.GameUIController.ButtonTypes.green_button_type_2, true);
				StartCoroutine ("callMe");
			} 
		} 
	}
}
