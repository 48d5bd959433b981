/*
 * Runs a scripted, multi-step board tutorial on top of the live game board. Each step dims the
 * screen, pulls chosen board cells forward with a mask behind each one, strips the 2D colliders
 * from neighbouring cells so that only some cells can be hit by touch raycasts, and shows a
 * localized help dialog placed for the current orientation. The public finish methods undo the
 * current step's changes and then start the next step's coroutine by name. Start4 builds a final
 * card, and tapping its OK button runs finishThisHelp, which tears everything down and destroys
 * this component. All spawned objects live under one root, helpRoot, and later steps find them
 * again through their Unity "(Clone)" names.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Drives the tutorial's steps through the GamePlay, GamePlayUI, BlackBgHelp and InputController
/// singletons, so each of those must already exist when any step runs.
/// </summary>
public class HelpWorm : MonoBehaviour {
	/// <summary>
	/// Scratch reference that is reassigned to whichever cell the current step is moving, so it
	/// holds no lasting meaning between calls.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy of the cell being moved; each cell's candy is set half a unit
	/// in front of its block (z -2.5 against -2).
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; all masks stay reachable as children of helpRoot,
	/// and they are cleaned up from there.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every object this tutorial spawns, so clearing its children removes one step's
	/// visuals in a single loop.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// Keeps the first highlighted cell of a step; the masks are placed from this cell's local x
	/// and y.
	/// </summary>
	Transform block1;
	Transform block2;
	/// <summary>
	/// Camera used by OnTouchUpEvent to turn screen positions into rays; it is assigned in Start.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Builds step one: the dim overlay, the pulsing boss objectives, four highlighted cells,
	/// blocked neighbours and the first help dialog, and finally re-enables input.
	/// </summary>
	void Start () {
		
		boardCam = GameProcess.instance.boardCam;
		// Points the shared GamePlay.instance at the GamePlay component on this same GameObject,
		// so one must be attached; every _BlockList lookup in this class reads through it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		// A bare GameObject gets a RectTransform so it can sit inside the canvas's "GamePlay"
		// node; the local z of -500 sets it apart from the other UI children.
		helpRoot = new GameObject("HelpWorm");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0f,0f,-500f);
		helpRoot.transform.localScale = Vector3.one;

		// PowerHide is attached to the root itself, so it stays in place for as long as helpRoot
		// exists.
		helpRoot.AddComponent<PowerHide>();

		// The overlay prefab keeps its anchored x and y, but its anchored z is flattened to 0 so
		// that it lies in the root's plane.
		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = 
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);

		// Turns on the background dimmer in the GamePlay UI; the finish methods and OnDisable
		// switch it off again.
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (true);

		// Only active objective icons are pulsed. Scaling runs 1 to 1.3 and back in ping-pong
		// until finish1Start2 stops it, and "ignoretimescale" keeps it animating even while
		// Time.timeScale is 0.
		foreach (Transform t in GamePlayUI.instance.Cart.transform.Find("BossObjectiveContainer")) {
			if (t.gameObject.activeSelf) {
				iTween.ScaleTo(t.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.9f, "loopType",  iTween.LoopType.pingPong,"easeType", iTween.EaseType.linear, "ignoretimescale", true));
				// A pooled shine particle is first placed 5 world units nearer in z than the icon.
				// Its local y is then raised by 0.3 and its local z forced to -9, which replaces
				// that world z.
				GameObject go = ParticleSpawner.ParticlePool.Spawn("mole_object-shine").gameObject;
				go.transform.position = new Vector3(t.gameObject.transform.position.x,
					t.gameObject.transform.position.y,
					t.gameObject.transform.position.z-5);
				go.transform.localPosition = new Vector3(go.transform.localPosition.x,
					go.transform.localPosition.y + 0.3f,
					-9f);
			}
		}

		// The boss objective in the top panel pulses the same way; each finish method stops it
		// with iTween.Stop.
		iTween.ScaleTo(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject, 
			iTween.Hash("x", 1.3f, "y", 1.3f, "time", 1.0f, "easeType", iTween.EaseType.linear,"loopType",  iTween.LoopType.pingPong, "ignoretimescale", true));

		// Each highlighted cell follows one pattern: the block is moved to local z -2, its candy
		// to -2.5, and a mask is spawned under helpRoot at the block's local x and y with z -5.5.
		// Step one does this for cells [2][4] through [2][7].
		block1 = GamePlay.instance._BlockList[2][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		block2 = GamePlay.instance._BlockList[2][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[2][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = GamePlay.instance._BlockList[2][7]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);

		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// The same four cells are handed to BlackBgHelp so the overlay treats them as the visible
		// ones; finish1Start2 undoes this with BlackBgBlockDisable.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][7]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Removing BoxCollider2D stops Physics2D raycasts from hitting these six cells. Cells
		// [2][6] and [2][7] keep their colliders, so among these neighbours only those two can
		// still be hit.
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[1][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[1][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList[3][7]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());


		// The dialog's Animator is switched off while the dialog is reparented, moved and scaled,
		// and switched on again only once it is placed.
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.GetComponent<Animator>().enabled = false;
		helpDialog.transform.SetParent(helpRoot.transform);
		// The dialog starts at the world position of the mole character; the orientation check
		// below may then override this through anchoredPosition.
		helpDialog.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpDialog.transform.localScale = Vector3.one;
		helpDialog.GetComponent<Animator>().enabled = true;

		// LocaleText_uGUI is added before setTextWithID fills the text from the localization key.
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText,"txt_help_boss_1");
		// The position fields on BlackBgHelp are rewritten at every step. The placement below
		// reads LandScapePosition or PortraitPosition back out of them.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60f, 20020f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (0f, -20037f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		// The dialog's "tag" child is hidden at this step.
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);
		// Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
		// the mole-based position set above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input is re-enabled once the step is fully built.
		InputController.instance.EnableInput();
	}

// this is the end of 1st text and animation starts
	public void finish1Start2()
	{
		// Ends step one. It switches off the dimmer, stops the pulses, returns the cells to z 0
		// and restores colliders, then launches Start2 for step two.
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (false);
		// iTween.Stop leaves an icon at whatever scale it had mid-tween, so each active icon is
		// reset to scale 1 afterwards.
		foreach (Transform t in GamePlayUI.instance.Cart.transform.Find("BossObjectiveContainer")) {
			if (t.gameObject.activeSelf) {
				iTween.Stop(t.gameObject);
				t.localScale = Vector3.one;
			}
		}

		iTween.Stop (GamePlayUI.instance.TopPanel.transform.Find ("bossObj").gameObject);


		BlackBgHelp.instance.BlackBgBlockDisable();

		// The four cells raised in Start are set back to z 0 for both the block and the candy.
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[2][7]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		// Colliders are re-added to exactly the six cells whose colliders Start removed, each
		// sized 0.75 by 0.75.
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[1][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[1][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);


		block = GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		block = GamePlay.instance._BlockList[3][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		// The coroutine is started by its string name, so renaming Start2 would break this call
		// without any compile error.
		StartCoroutine("Start2");		
	}

	/// <summary>
	/// Runs the change-over to step two: it clears step one's visuals, gates input, then builds
	/// step two's overlay, dialog and highlights.
	/// </summary>
	IEnumerator Start2()
	{
		// The overlay is found by the name Unity gives the instantiated prefab; the check lets
		// this step run even if the overlay is already gone.
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		// This requires step one's dialog to still be under helpRoot. Otherwise Find returns null
		// and reading .gameObject throws.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		// The shrink tween lasts 0.25 s, but children are destroyed after only 0.1 s, so the
		// dialog is removed partway through shrinking.
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return  new WaitForSeconds (0.1f);


		// Destroy takes effect at the end of the frame, so destroying children while looping over
		// helpRoot's children does not disturb the loop.
		foreach(Transform t in helpRoot.transform)
		{
			Destroy(t.gameObject);
		}
		
		// Input is disabled, then the coroutine waits until InputController.canInput becomes true,
		// which nothing in this coroutine sets. After that, input is disabled again for 0.1 s
		// before being re-enabled.
		InputController.instance.DisableInput();

		while(!InputController.canInput)  yield return null;
		
		InputController.instance.DisableInput();
		
		yield return new WaitForSeconds(0.1f);
		
		InputController.instance.EnableInput();
		// Step two gets a new overlay from the same prefab, with its anchored z flattened to 0 as
		// in Start.
		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = 
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (true);
		iTween.ScaleTo(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject, 
		               iTween.Hash("x", 1.3f, "y", 1.3f, "time", 1.0f, "easeType", iTween.EaseType.linear,"loopType",  iTween.LoopType.pingPong, "ignoretimescale", true));
		
		
		// Child 0 of the overlay is read as a SpriteRenderer and child 1 as an Image. Both are
		// made fully transparent for 0.8 s and then made opaque.
		SpriteRenderer sr = blackBg.transform.GetChild (0).GetComponent<SpriteRenderer> ();
		Image sr1 = blackBg.transform.GetChild (1).GetComponent<Image> ();
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.0f);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0.0f);
		yield return new WaitForSeconds (0.8f);
		// Unity's null check also holds for a destroyed object, so this guards against the overlay
		// being removed during the 0.8 s wait.
		if (sr != null) {
			sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1f);
			sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1f);
		}

		// The inner jelly on cell [6][0] is hidden, and the one on cell [5][0] is switched to
		// another tk2d sprite, looked up by name.
		GamePlay.instance._BlockList[6][0]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);

		GamePlay.instance._BlockList[5][0]._Block.Find("root/Jelly_Inner").GetComponent<tk2dSprite>().SetSprite(GamePlay.instance._BlockList[5][0]._Block.Find("root/Jelly_Inner").GetComponent<tk2dSprite>().GetSpriteIdByName("big_worm_wraper_2"));

		// A fresh copy of the HelpBox1 prefab is set up for step two. Its local position (0, 200,
		// -7.6) is then overridden by the orientation branch below.
		GameObject helpDialog2 = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog2.GetComponent<Animator>().enabled = false;
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpDialog2.transform.localPosition = new Vector3(0f, 200f, -7.6f);
		helpDialog2.transform.localScale = Vector3.one;
		helpDialog2.GetComponent<Animator>().enabled = true;
		Text helpText2 = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText2.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText2,"txtWormHelp1");
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60f, 20f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (150f, 80f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		RectTransform TagRect = helpDialog2.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Step two highlights cells [4][0], [5][0], [6][0] and [5][1], using the same z -2, -2.5
		// and -5.5 pattern as Start.
		block1 = GamePlay.instance._BlockList[4][0]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[5][0]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Colliders are removed from [4][0], [6][0], [4][1] and [5][2], which leaves [5][0] and
		// [5][1] hittable among the cells this step touches.
		block = GamePlay.instance._BlockList[4][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	

		block = GamePlay.instance._BlockList[6][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	

		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	
		block = GamePlay.instance._BlockList[5][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	
	}


	/// <summary>
	/// Ends step two by undoing what Start2 changed, then launches Start3 by name.
	/// </summary>
	public void finish2Start3()
	{
		iTween.Stop (GamePlayUI.instance.TopPanel.transform.Find ("bossObj").gameObject);
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (false);

		BlackBgHelp.instance.BlackBgBlockDisable();

		// The four cells raised in Start2 go back to z 0.
		block = GamePlay.instance._BlockList[4][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[5][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		

		// Colliders are re-added only to the four cells that Start2 stripped, each sized 0.75.
		block = GamePlay.instance._BlockList[4][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[6][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		StartCoroutine("Start3");

	}

	/// <summary>
	/// Same change-over pattern as Start2, but for step three, with different cells and text.
	/// </summary>
	public IEnumerator Start3()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return  new WaitForSeconds (0.1f);

		foreach (Transform t in helpRoot.transform) {
			Destroy (t.gameObject);
		}


		// Same input gate as in Start2: wait for canInput, then block input for 0.1 s before
		// re-enabling it.
		InputController.instance.DisableInput();

		while(!InputController.canInput)  yield return null;

		InputController.instance.DisableInput();

		yield return new WaitForSeconds(0.1f);

		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = 
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);

		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (true);
		
		
		iTween.ScaleTo (GamePlayUI.instance.TopPanel.transform.Find ("bossObj").gameObject, 
		               iTween.Hash ("x", 1.3f, "y", 1.3f, "time", 1.0f, "easeType", iTween.EaseType.linear, "loopType",  iTween.LoopType.pingPong, "ignoretimescale", true));
		
		SpriteRenderer sr = blackBg.transform.GetChild (0).GetComponent<SpriteRenderer> ();
		Image sr1 = blackBg.transform.GetChild (1).GetComponent<Image> ();
		// Unlike Start2, there is no wait between the transparent and opaque colours, so the
		// overlay shows in the same frame.
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.0f);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0.0f);
		
		if (sr != null) {
			sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1f);
			sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1f);
		}
		// The inner jelly is hidden on both [5][0] and [6][0] for this step.
		GamePlay.instance._BlockList[5][0]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);
		GamePlay.instance._BlockList[6][0]._Block.Find("root/Jelly_Inner").gameObject.SetActive(false);

		GameObject helpDialog2 = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog2.GetComponent<Animator>().enabled = false;
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpDialog2.transform.localPosition = new Vector3(0f, 200f, -7.6f);
		helpDialog2.transform.localScale = Vector3.one;
		helpDialog2.GetComponent<Animator>().enabled = true;
		Text helpText2 = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText2.gameObject.AddComponent<LocaleText_uGUI>();
		// The text key differs from step two's; the dialog setup is otherwise the same.
		LocalizationExtention.setTextWithID(helpText2,"txtWormHelp2");
		BlackBgHelp.instance.PortraitPosition = new Vector2(-60f, 20f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (150f, 80f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-247f, 60f);
		RectTransform TagRect = helpDialog2.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Step three highlights a column of four cells, [4][0] through [7][0].
		block1 = GamePlay.instance._BlockList[4][0]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		block2 = GamePlay.instance._BlockList[5][0]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[7][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[7][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][0]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		// Colliders are removed from [4][0], [5][0] and [7][1], so [6][0] and [7][0] remain
		// hittable among the cells this step touches.
		block = GamePlay.instance._BlockList[4][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	
		
		block = GamePlay.instance._BlockList[5][0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());	
		
		block = GamePlay.instance._BlockList[7][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
	}

	/// <summary>
	/// Ends step three. It restores the cells and colliders, then clears every child of helpRoot
	/// but keeps helpRoot itself for the final card.
	/// </summary>
	public void finish3Start4()
	{
		iTween.Stop (GamePlayUI.instance.TopPanel.transform.Find ("bossObj").gameObject);
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (false);


		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[4][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[5][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[6][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = GamePlay.instance._BlockList[7][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		// Colliders are re-added to the three cells that Start3 stripped.
		block = GamePlay.instance._BlockList[4][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[5][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		// The null check lets this run even when no step dialog remains.
		if (helpRoot.transform.Find ("HelpBox1(Clone)") != null) {
			GameObject helpDialog = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
			helpDialog.GetComponent<Animator> ().enabled = false;
			iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		}
		
		
		// All children, including the dialog just told to shrink, are destroyed at the end of this
		// frame.
		foreach (Transform t in helpRoot.transform) {
			Destroy (t.gameObject);
		}
		
		
		
	}
	
	/// <summary>
	/// Builds the final card, a HelpBox2 with title, worm image and text over a fully opaque
	/// overlay, then schedules its OK button.
	/// </summary>
	public IEnumerator Start4()
	{
		while(!InputController.canInput)  yield return null;
		
		InputController.instance.DisableInput();

		yield return new WaitForSeconds(0.1f);
		
		InputController.instance.EnableInput();

		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = 
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);

		// Here the overlay's "BlackBg" renderer is explicitly enabled, and its alpha goes from 0
		// straight to 1 in the same frame.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;

		SpriteRenderer sr = blackBg.transform.GetChild (0).GetComponent<SpriteRenderer> ();
		Image sr1 = blackBg.transform.GetChild (1).GetComponent<Image> ();
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.0f);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0.0f);

		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1f);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1f);

		GameObject helpDialog2 = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		// Centring the anchors and pivot makes the anchoredPosition set later measure from the
		// centre of helpRoot.
		helpDialog2.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		helpDialog2.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
		helpDialog2.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		helpDialog2.transform.SetParent(helpRoot.transform);
		helpDialog2.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog2.transform.localPosition = new Vector3(helpDialog2.transform.localPosition.x - 100f, 320f, -7.6f);
		Text helpText2 = helpDialog2.transform.Find("HelpText").GetComponent<Text>();
		helpText2.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText2,"txtWormHelp3");
		// The text colour uses bytes 131, 47 and 21 divided by 255, which gives about 0.51, 0.18
		// and 0.08.
		helpText2.color = new Color(131/255f,47/255f,21/255f,1f);

		// The card is resized to 580 by 600, and its text box to 535 by 300, moved 105 units below
		// the centre.
		helpDialog2.GetComponent<RectTransform> ().sizeDelta = new Vector2 (580f, 600f);
		helpText2.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -105f);
		helpDialog2.transform.Find ("worm").gameObject.SetActive (true);
		helpText2.GetComponent<RectTransform> ().sizeDelta = new Vector2 (535f, 300f);
		GameObject title_go = helpDialog2.transform.Find ("title").gameObject;
		title_go.SetActive (true);

		// The title is pinned to the card's upper left at (-258, 275), and its text is filled from
		// a localization key.
		title_go.GetComponent<RectTransform> ().anchoredPosition = 
			new Vector3 (-258f, 275f, 0f);
		Text title_text = title_go.transform.Find("title_text").GetComponent<Text>();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(title_text,"txtWormName");

		// An empty list is passed, so no board cells are named as visible for this card.
		List<BlockManager> blockViewlist = new List<BlockManager>();

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Both orientation positions are (0, 0), so in either handled orientation the card is
		// centred.
		BlackBgHelp.instance.PortraitPosition = new Vector2(0f, 0f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (0f, 0f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(70f, -36f);

		RectTransform TagRect = helpDialog2.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog2.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// The OK button is created 0.5 s later, by method name, through GenerateOkBtn.
		Invoke ("GenerateOkBtn", 0.5f);
	}


	/// <summary>
	/// Creates the OK button inside the final card. The button's instance name, "btnPurple(Clone)",
	/// is what OnTouchUpEvent checks for.
	/// </summary>
	void GenerateOkBtn()
	{


		GameObject okBtn = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		// HelpBox2(Clone) must still be a child of helpRoot; otherwise Find returns null and this
		// line throws.
		okBtn.transform.SetParent(helpRoot.transform.Find("HelpBox2(Clone)").transform);
		okBtn.transform.localPosition = new Vector3(0f, -210f, -210f);
		// The button is enlarged to 1.5 times in x and y, and its label comes from the "ok"
		// localization key.
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);



		GameObject okText = okBtn.transform.Find("btnTxt").gameObject;
		Text text = okText.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(text, "ok");
	}

	/// <summary>
	/// After 1.2 s the button jumps to scale 1.1 and then ping-pongs between that and 1 for 1
	/// second each way.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);

		okBtn.transform.localScale = new Vector3(1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));

	}
	


	/// <summary>
	/// Tweens the given button back to scale 1 over 0.4 s, ignoring time scale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}
	
	/// <summary>
	/// Touch-up and right-mouse-up both go to the same handler; OnDisable removes both, so
	/// re-enabling does not stack duplicate handlers.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Also runs when the component is destroyed at the end of callMe. It resets the dimmer,
	/// restarts the objective animation through MoleObjectiveAnimcall, zeroes helpBossStage and
	/// unsubscribes.
	/// </summary>
	void OnDisable()
	{
		GamePlayUI.instance.transform.Find ("Background/HelpBlackBgGP").gameObject.SetActive (false);
		GamePlayUI.instance.MoleObjectiveAnimcall();
		GamePlay.instance.helpBossStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Reacts only to a tap on the OK button, and only while input is allowed.
	/// </summary>
	void OnTouchUpEvent( Vector2 pos )
	{
		Ray ray = boardCam.ScreenPointToRay( pos );
		// The ray is cast at most 10 units; the layer mask 256 (1 << 8) limits hits to colliders
		// on layer 8.
		RaycastHit2D hit = Physics2D.Raycast( ray.origin, ray.direction, 10f, 256 );
		// Matching by name means any collider named "btnPurple(Clone)" on that layer counts as the
		// OK button.
		if( hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)" ) && InputController.canInput)
		{
			// A 0.5 s input lock stops a second tap from scheduling finishThisHelp twice.
			InputController.instance.DisableInputForDelay(0.5f);
			GamePlay.instance.helpMatchNewGiftStage = 0;
			GameUIController.instance.OnButtonTap( hit.transform, GameUIController.ButtonTypes.green_button_type_2, true ) ;
			
			// finishThisHelp runs 0.5 s after the tap, by name.
			Invoke("finishThisHelp", 0.5F);
		}
	}

	/// <summary>
	/// Clears the overlay's cell state and starts the final teardown in callMe.
	/// </summary>
	public void finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine ("callMe");
		
	}

	/// <summary>
	/// Logs tutorial completion for the current level, shrinks and removes the final card, then
	/// destroys helpRoot and this component.
	/// </summary>
	IEnumerator callMe()
	{
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel.ToString(), "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		// HelpBox2(Clone) must still exist here, or Find returns null and this throws.
		GameObject helpDialog = helpRoot.transform.Find("HelpBox2(Clone)").gameObject;
		helpDialog.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (helpDialog, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		
		yield return  new WaitForSeconds (0.1f);

		foreach(Transform t in helpRoot.transform)
		{
			Destroy(t.gameObject);
		}

		// helpRoot is destroyed after its children, and then this component is destroyed, which
		// triggers OnDisable and its cleanup.
		Destroy (helpRoot);
		Destroy(transform.GetComponent<HelpWorm>());

	}
}
