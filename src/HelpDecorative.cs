/*
 * Runs a multi-stage board tutorial as an overlay. Start builds a UI root under the canvas's
 * GamePlay panel, dims the screen, pulls chosen board cells and their candies forward in z, lays a
 * mask at each, strips colliders from chosen cells and shows a localized dialog. Outside code then
 * calls finish1Start2, finish3Start4 and finish4Start5 in that order: each returns the previous
 * stage's cells to z 0, restores the colliders that stage removed, and starts a coroutine that
 * clears the overlay and builds the next stage. The last stage adds a title and a purple OK
 * button. A tap on that button, caught through the IT_Gesture touch-up and mouse-up events, tears
 * the overlay down and removes this component. Every helper object is parented to helpRoot, so
 * clearing its children is how the overlay resets between stages.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Collections;

/// <summary>
/// Start reads the GamePlay component on this same GameObject and every stage indexes its
/// _BlockList with fixed pairs. The first index reaches 7 and the second reaches 5, so those
/// entries must exist.
/// </summary>
public class HelpDecorative : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused by every step. After any method returns, it points at the last cell
	/// that method touched.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to a cell's candy transform. It is overwritten for each raised cell, and
	/// cell [3][3] never sets it.
	/// </summary>
	private Transform candy;
	
	/// <summary>
	/// Overwritten for every mask created, so it holds only the most recent one. The other masks
	/// are reached only as children of helpRoot.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of the dim background, the masks, the dialog and the OK button. Clearing its children
	/// resets a stage, and only callMe destroys the root itself.
	/// </summary>
	private GameObject helpRoot;
	
	/// <summary>
	/// block1 and block2 hold the first two highlighted cells of the current stage. Each stage sets
	/// them again and reads them only to place that cell's mask.
	/// </summary>
	private Transform block1;
	private Transform block2;
	
	/// <summary>
	/// Cached in Start from GameProcess. OnTouchUpEvent uses it to turn a screen point into a ray.
	/// </summary>
	private Camera boardCam;
	
	void Start(){
		// Cache the board camera that OnTouchUpEvent raycasts through.
		boardCam = GameProcess.instance.boardCam;
		// Points the shared GamePlay.instance at the GamePlay component on this object; every
		// _BlockList lookup below goes through that reference.
		GamePlay.instance = this.transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject("HelpDecorative");
		// Gives the new root a RectTransform so it sits in the canvas hierarchy like other UI
		// elements.
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Every overlay piece is placed relative to this root, which is offset to local z -500
		// inside the GamePlay panel.
		helpRoot.transform.localPosition = new Vector3(0f,0f,-500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// Instantiate names the copy "BlackBgHelp(Clone)", which is the name the stage coroutines
		// search for when they remove it.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the prefab's anchored x and y but resets its z to 0 relative to helpRoot.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
		
		// Each highlighted cell gets the same three steps. Its block goes to z -2, its candy to
		// -2.5, and a BgBoxMask goes under helpRoot at the block's local x and y with z -5.5.
		block1 = GamePlay.instance._BlockList[3][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[3][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		// [3][3] is raised and masked in every stage, but its candy is never moved.
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		
		// These four cells lose their BoxCollider2D, so 2D raycasts pass through them. The set
		// differs from the raised cells: [4][2] is stripped but not raised. finish1Start2 adds
		// colliders back to exactly these four.
		block = GamePlay.instance._BlockList[2][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		//dialogo
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// World position is first set to the girl character's, then localPosition overrides it.
		// Only the resulting local x survives, shifted 100 left, while y is forced to 320 and z to
		// -7.6.
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		
		// The body text is set from the key txt_help_decorative_1, after a LocaleText_uGUI
		// component is attached to the Text's object.
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_decorative_1");
		
		// These positions are written onto the shared BlackBgHelp instance as well as applied
		// below. Each stage overwrites them, so anything reading them there sees the current
		// stage's values.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f,-50f);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();
		// Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
		// the local position set above, and the tag stays as the prefab has it.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {

			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			// In landscape the tag is anchored at bottom centre, moved to (-50, 287) and turned 90
			// degrees about z.
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = new Vector2(-50f, 287f);
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);

		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		// One second after setup, EnableTouch turns input back on and clears the pause flag.
		Invoke("EnableTouch",1f);
	}
	
	/// <summary>
	/// Run by the Invoke at the end of Start.
	/// </summary>
	void EnableTouch(){
		InputController.instance.EnableInput();
		GamePlayUI.instance.isGamePaused = false;
	}
	
	/// <summary>
	/// Ends stage one and starts stage two. Every cell Start raised returns to z 0, and the four
	/// cells Start stripped get a new collider. Because it undoes exactly Start's cells, it must
	/// follow Start and come before finish3Start4.
	/// </summary>
	public void finish1Start2(){
		
		block = GamePlay.instance._BlockList[3][2]._Block;
		// z is reset to 0, not to a saved value, so these cells end at 0 whatever z they had
		// before Start.
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[2][1]._Block;
		// The restored collider is always 0.75 by 0.75, not copied from the destroyed one.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		// Started by name, so StopCoroutine("Start2") could stop it.
		StartCoroutine("Start2");

	}
	
	
	/// <summary>
	/// Teardown-then-build sequence, repeated in Start4 and Start5: drop the dim background, shrink
	/// and clear the old dialog and masks, wait for input, then build the next stage.
	/// </summary>
	IEnumerator Start2(){
		
		// The null check covers a background that is already gone.
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		// Requires the previous stage's dialog under helpRoot. Find returns null otherwise, and
		// the .gameObject access throws.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is switched off first so it cannot keep writing the dialog's transform
		// while iTween scales it down.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		// The shrink is set to 0.25 s but only 0.1 s is waited, so the dialog is destroyed about
		// 40 percent of the way through the tween.
		yield return new WaitForSeconds(0.1f);
		
		// Unity defers Destroy to the end of the frame, so removing children while enumerating
		// helpRoot skips none. Masks, dialog and anything else under the root all go.
		foreach (Transform t in helpRoot.transform)
			 GameObject.Destroy(t.gameObject);
		
		
		
		// Input is switched off, then the coroutine yields every frame until
		// InputController.canInput reads true. The rest of the stage waits for input to be turned
		// back on elsewhere.
		InputController.instance.DisableInput();
		while (!InputController.canInput) {
			yield return null;
		}
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
		
		// Assumes the background prefab's first child carries a SpriteRenderer and its second an
		// Image. Both are held at alpha 0 for 1.8 s, then set to full alpha in one step with no
		// fade.
		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0f);
		
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,0f);
		
		yield return new WaitForSeconds(1.8f);
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,1f);
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,1f);
		
		//dialogo
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog1.transform.localScale = Vector3.one;

		Text helpText = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_decorative_1");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(-80f, 320f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f,-50f);
		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = new Vector2(-50f, 287f);
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
				
		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		// Stage two raises [0][3], [1][3], [1][4], [1][5] and [2][3] with their candies, plus
		// [3][3] without one, each with a mask.
		block1 = GamePlay.instance._BlockList[0][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[1][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		
		// Colliders come off [1][4], [1][5], [0][4], [1][2] and [2][3]. Two of these, [0][4] and
		// [1][2], are not among the raised cells, and finish3Start4 restores all five.
		block = GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
	}
	
	
	/// <summary>
	/// Undoes Start2's cells: all six raised blocks and their candies return to z 0, the five cells
	/// Start2 stripped get fresh 0.75 colliders, and Start4 is launched.
	/// </summary>
	public void finish3Start4(){
		
		block = GamePlay.instance._BlockList[0][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[1][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);

		//Activar block como cerrados
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[1][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		

		StartCoroutine("Start4");
		
	}
	
	/// <summary>
	/// Third stage. The teardown and build match Start2, and the dialog reuses key
	/// txt_help_decorative_1 with Start's portrait position (-100, 342).
	/// </summary>
	IEnumerator Start4(){
		
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		//destruir dialogo
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		
		foreach (Transform t in helpRoot.transform)
			 GameObject.Destroy(t.gameObject);
		
		
		
		InputController.instance.DisableInput();
		while (!InputController.canInput) {
			yield return null;
		}
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
		
		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0f);
		
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,0f);
		
		yield return new WaitForSeconds(1.8f);
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,1f);
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,1f);
		
		//dialogo
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog1.transform.localScale = Vector3.one;

		Text helpText = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_decorative_1");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(-100f, 342f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f,-50f);
		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = new Vector2(-50f, 287f);
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
				
		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		// Stage three raises [5][2], [6][1], [6][3], [6][2] and [7][2] with their candies, plus
		// [3][3] alone. [7][2] is the highest first index used anywhere in this class.
		block1 = GamePlay.instance._BlockList[5][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[6][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[7][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		
		// Six colliders come off here, including [5][1], [5][3] and [4][2], which are not raised
		// this stage. finish4Start5 restores all six.
		block = GamePlay.instance._BlockList[7][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
	}
	
	
	
	/// <summary>
	/// Undoes Start4's cells: six blocks and five candies return to z 0 and six colliders are
	/// restored. It then launches the final stage, Start5.
	/// </summary>
	public void finish4Start5(){
		
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[6][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[6][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

		block = GamePlay.instance._BlockList[7][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		
		//Activar block como cerrados
		block = GamePlay.instance._BlockList[7][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[6][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		StartCoroutine("Start5");
		
	}
	
	/// <summary>
	/// Final stage. After the usual teardown it keeps input off for one more second, then builds a
	/// larger titled dialog. GenerateOkBtn adds an OK button 0.5 s later.
	/// </summary>
	IEnumerator Start5(){
		
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		//destruir dialogo
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		
		foreach (Transform t in helpRoot.transform)
			 GameObject.Destroy(t.gameObject);
		
		
		
		InputController.instance.DisableInput();
		while (!InputController.canInput) {
			yield return null;
		}
		// Once canInput is true again, input is switched off for one second and then re-enabled
		// here. Start2 and Start4 never call EnableInput themselves.
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(1f);
		
		InputController.instance.EnableInput();
		
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
		
		SpriteRenderer sr = blackBg.transform.GetChild(0).GetComponent<SpriteRenderer>();
		Image sr1 = blackBg.transform.GetChild(1).GetComponent<Image>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0f);
		
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,0f);
		
		yield return new WaitForSeconds(1.8f);
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,1f);
		sr1.color = new Color(sr1.color.r,sr1.color.g,sr1.color.b,1f);
		
		//dialogo
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog1.transform.SetParent(helpRoot.transform);
		// The tag is hidden in this dialog. The landscape branch below still repositions and
		// rotates it while inactive.
		helpDialog1.transform.Find("tag").gameObject.SetActive(false);
		helpDialog1.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog1.transform.localPosition = new Vector3(helpDialog1.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog1.transform.localScale = Vector3.one;

		Text helpText = helpDialog1.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_decorative_2");
		
		// The box grows to 520 by 520, the body text moves to (0, -124), and the delicias child is
		// switched on. The body text uses key txt_help_decorative_2.
		helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(520f,520f);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,-124f);
		helpDialog1.transform.Find("delicias").gameObject.SetActive(true);
		
		// Portrait centres the dialog at (0, 0) and landscape places it at (100, 30). Other
		// orientations keep the local position set earlier.
		BlackBgHelp.instance.PortraitPosition = new Vector2(0f, 0f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(100f,30f);

		RectTransform TagRect = helpDialog1.transform.Find("tag").GetComponent<RectTransform>();

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0f);
			TagRect.anchorMax = new Vector2(0.5f, 0f);
			TagRect.anchoredPosition = new Vector2(-50f, 287f);
			TagRect.localRotation = Quaternion.Euler(0f, 0f, 90f);
				
		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		//Activar modo tiulo
		GameObject title_go = helpDialog1.transform.Find("title").gameObject;
		title_go.SetActive(true);

		Text title_text = title_go.transform.Find("title_text").GetComponent<Text>();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		title_text.setTextWithID("txt_help_decorative_0");

		// By the time GenerateOkBtn runs, the earlier dialogs were destroyed seconds before, so
		// its lookup by name finds this dialog.
		Invoke("GenerateOkBtn",0.5f);
		
	}

	/// <summary>
	/// Creates the OK button inside the current dialog at local (0, -300, -210), scaled 1.5 in x
	/// and y. Its instance name, btnPurple(Clone), is what OnTouchUpEvent matches, and its label
	/// comes from the key ok.
	/// </summary>
	void GenerateOkBtn(){

		GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3(0f, -300f, -210f);
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

		GameObject okBtnText = okBtn.transform.Find("btnTxt").gameObject;
		Text GoalTxt = okBtnText.GetComponent<Text>();
		GoalTxt.gameObject.AddComponent<LocaleText_uGUI>();
		GoalTxt.setTextWithID("ok");
	}

	/// <summary>
	/// Waits 1.2 s, snaps the button to scale 1.1, then ping-pongs it between 1.1 and 1 with each
	/// leg taking 1 s, ignoring Time.timeScale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f, 1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
	}

	/// <summary>
	/// Eases the button to scale 1 over 0.4 s, ignoring Time.timeScale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn){
		iTween.ScaleTo(okBtn,iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// The touch-up and onMouse1UpE events both feed the same handler. The matching removals in
	/// OnDisable stop the events from calling this component once it is disabled or destroyed.
	/// </summary>
	void OnEnable(){
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable(){
		// Disabling or destroying the component resets helpDecorativeStage to 0. The self-destroy
		// in callMe is one path that triggers this.
		GamePlay.instance.helpDecorativeStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	
	/// <summary>
	/// Every touch or mouse release in any stage is checked. Only a hit on a btnPurple(Clone),
	/// which this class creates only in GenerateOkBtn, acts.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos){
		
		// Within a collider
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The 2D ray starts at the board camera ray's origin and runs 10 units along its
		// direction, against layer 8 only (1<<8 = 256). The button must carry a 2D collider on
		// that layer to be hit.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1<<8);
		if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)") &&
			InputController.canInput) {

			// Input is blocked for the same 0.5 s that passes before finishThisHelp runs.
			InputController.instance.DisableInputForDelay(0.5f); 
			GamePlay.instance.helpMatchNewGiftStage = 0;
			GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
			Invoke("finishThisHelp",0.5f);
		}
		
	}

	/// <summary>
	/// Public entry to the final teardown. It runs callMe as a coroutine so the dialog can start
	/// shrinking before everything is destroyed.
	/// </summary>
	public void finishThisHelp(){
		StartCoroutine("callMe");
	}

	/// <summary>
	/// Repeats the stage coroutines' shrink and child clearing, then removes helpRoot and this
	/// component. Destroying the component fires OnDisable, which unsubscribes the gesture handlers
	/// and resets helpDecorativeStage.
	/// </summary>
	IEnumerator callMe(){
		
		if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		
		//destruir dialogo
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		
		foreach (Transform t in helpRoot.transform)
			 GameObject.Destroy(t.gameObject);
		// The root is queued for destruction after its children. Since Destroy is deferred, all of
		// them are removed together at the end of the frame.
		Destroy(helpRoot);
		Destroy(this.transform.GetComponent<HelpDecorative>());
		
	}
	
}
