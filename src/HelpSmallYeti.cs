/*
 * Runs a staged tutorial on top of the game board. Each stage dims the screen with a black
 * background prefab, pulls chosen tiles and their candies forward, places a mask prefab at each of
 * those tiles, and removes BoxCollider2D components from selected tiles to limit which ones can be
 * touched. Start runs the first stage; finish1Start2 and finish2Start3 undo the current stage (z
 * back to 0, colliders re-added) and start the next stage's coroutine, while finish3Start4 only
 * undoes. Start4 shows a final text box with an OK button, and a touch or mouse-up that hits that
 * button leads to finishHelp, which clears everything and destroys this component. All helper
 * objects live under one helpRoot object, and the block, candy and maskBg fields are reused as
 * scratch references across stages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;


public class HelpSmallYeti : MonoBehaviour
{
	/// <summary>
	/// Scratch reference to whichever tile transform is being changed; it is overwritten many times
	/// per stage and holds no lasting meaning between calls.
	/// </summary>
	private Transform block;

	/// <summary>
	/// Scratch reference to the candy transform of the tile being changed; every tile step
	/// reassigns it.
	/// </summary>
	private Transform candy;

	/// <summary>
	/// Holds only the most recently created mask; earlier masks are still reachable as children of
	/// helpRoot, which is how they get destroyed.
	/// </summary>
	private GameObject maskBg;

	/// <summary>
	/// Parent of every object this tutorial creates, so a stage is cleared by destroying helpRoot's
	/// children, and the whole tutorial by destroying helpRoot itself.
	/// </summary>
	private GameObject helpRoot;

	/// <summary>
	/// Tile transform set in each stage's setup; it must be assigned before the following mask line
	/// copies its x and y.
	/// </summary>
	private Transform block1;

	/// <summary>
	/// Second tile transform kept during setup, used like block1 to place a mask.
	/// </summary>
	private Transform block2;

	/// <summary>
	/// Camera used by OnTouchUpEvent to turn a screen position into a ray, so it must be set before
	/// any touch event arrives.
	/// </summary>
	private Camera boardCam;

	// Use this for initialization
	private void Start ()
	{
		// Start builds the first stage in one frame: root object, black background, four raised
		// tiles with masks, the highlight call, collider removal, and finally input enabled.
		this.boardCam = GameProcess.instance.boardCam;
		// GamePlay.instance is taken from the GamePlay component on this same GameObject, so this
		// component has to sit beside GamePlay for the board lookups below to work.
		GamePlay.instance = base.transform.GetComponent<GamePlay> ();
		this.helpRoot = new GameObject ("HelpSmallYeti");
		this.helpRoot.AddComponent<RectTransform> ();
		// The root is parented under the canvas child named "GamePlay" and given a local z of -440
		// with unit scale, so every helper object added later inherits that depth and scale.
		this.helpRoot.transform.SetParent ((GameUIController.instance.UICanvas.transform.Find ("GamePlay")).transform);
		this.helpRoot.transform.localPosition = new Vector3 (0, 0, -440);
		this.helpRoot.transform.localScale = Vector3.one;
		this.helpRoot.AddComponent<PowerHide> ();

		// Black Screen
		GameObject bg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		bg.transform.SetParent (this.helpRoot.transform);
		// Keeps the background's anchored x and y from the prefab and only forces its anchored z
		// to 0.
		bg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg.GetComponent<RectTransform> ().anchoredPosition.x, bg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		// Tile 2,3
		this.block1 = GamePlay.instance._BlockList [1] [2]._Block;
		// The tile labels in the comments are each list index plus one, so the label "2,3" is
		// _BlockList[1][2]. Raised tiles go to local z -2 and their candies to -2.5; the finish
		// methods set both back to 0.
		this.block1.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [1] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		// The mask is given the tile's local x and y at z -5.5, but it sits under helpRoot rather
		// than the tile's own parent.
		this.maskBg.transform.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -5.5f);

		// Tile 3,2
		this.block2 = GamePlay.instance._BlockList [2] [1]._Block;
		this.block2.localPosition = new Vector3 (this.block2.localPosition.x, this.block2.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [2] [1]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block2.localPosition.x, this.block2.localPosition.y, -5.5f);

		// Tile 3,3
		this.block = GamePlay.instance._BlockList [2] [2]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [2] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);

		// Tile 4,3
		this.block = GamePlay.instance._BlockList [3] [2]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);

		// BlackBg
		List<BlockManager> _blockViewlist = new List<BlockManager> ();
		// These are the same four BlockManagers whose tiles were raised above; BlackBgHelp
		// receives them as the tiles to leave visible.
		_blockViewlist.Add (GamePlay.instance._BlockList [1] [2]);
		_blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		_blockViewlist.Add (GamePlay.instance._BlockList [2] [2]);
		_blockViewlist.Add (GamePlay.instance._BlockList [3] [2]);
		BlackBgHelp.instance.BlackBgBlock (_blockViewlist);

		// Disable all the tiles except
		this.block = GamePlay.instance._BlockList [1] [1]._Block;
		// The six tiles that lose their colliders are exactly the up, down, left and right
		// neighbours of [2][1] and [2][2], apart from those two themselves, which keep their
		// colliders. finish1Start2 re-adds colliders to the same six.
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		this.block = GamePlay.instance._BlockList [1] [2]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		this.block = GamePlay.instance._BlockList [2] [0]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		this.block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		this.block = GamePlay.instance._BlockList [3] [1]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		this.block = GamePlay.instance._BlockList [3] [2]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		// Input is switched on only after the whole stage has been built.
		InputController.instance.EnableInput ();
	}

	/// <summary>
	/// Ends stage one and moves to stage two. It drops the highlight, sets the four raised tiles
	/// and candies back to z 0, gives the six tiles their colliders back, then starts Start2.
	/// </summary>
	public void finish1Start2 ()
	{
		// 1st ADHD helper finished

		// BlackBg Disable
		BlackBgHelp.instance.BlackBgBlockDisable ();

		// Tile 2,3
		this.block = GamePlay.instance._BlockList [1] [2]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [1] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 3,2
		this.block = GamePlay.instance._BlockList [2] [1]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [2] [1]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 3,3
		this.block = GamePlay.instance._BlockList [2] [2]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [2] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 4,3
		this.block = GamePlay.instance._BlockList [3] [2]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 2,2
		this.block = GamePlay.instance._BlockList [1] [1]._Block;
		// Each restored collider is sized 0.75 by 0.75. The list of tiles matches the six that
		// Start removed colliders from, so any change to one list has to be made in the other.
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 2,3
		this.block = GamePlay.instance._BlockList [1] [2]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 3,1
		this.block = GamePlay.instance._BlockList [2] [0]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 3,4
		this.block = GamePlay.instance._BlockList [2] [3]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
	
		// Tile 4,2
		this.block = GamePlay.instance._BlockList [3] [1]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 4,3
		this.block = GamePlay.instance._BlockList [3] [2]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// The coroutine is started by its name as a string, so renaming Start2 without changing
		// this string would stop stage two from ever running.
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Builds stage two. It clears stage one's helper objects, waits for input, then raises six
	/// tiles with masks, removes colliders around two of them, and shows the help box next to the
	/// mole character.
	/// </summary>
	private IEnumerator Start2 ()
	{

		// The short wait lets the previous step finish before stage one's helper objects are
		// destroyed.
		yield return new WaitForSeconds (0.1f);

		// Destroy only takes effect at the end of the frame, so destroying children while looping
		// over helpRoot does not disturb the loop.
		foreach (Transform child in this.helpRoot.transform) {
			Destroy (child.gameObject);
		}

		// Input is turned off and the loop then spins once per frame until something else sets
		// InputController.canInput back to true. After that, input is turned off, one yield
		// passes, and input is turned back on.
		InputController.instance.DisableInput ();

		while (!InputController.canInput) {
			yield return null;
		}

		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (0.0f);
		InputController.instance.EnableInput ();

		// Black Screen
		GameObject bg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		bg.transform.SetParent (this.helpRoot.transform);
		bg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg.GetComponent<RectTransform> ().anchoredPosition.x, bg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		// Tile 4,6
		this.block1 = GamePlay.instance._BlockList [3] [5]._Block;
		this.block1.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [3] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -5.5f);

		// Tile 5,6
		this.block2 = GamePlay.instance._BlockList [4] [5]._Block;
		this.block2.localPosition = new Vector3 (this.block2.localPosition.x, this.block2.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [4] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block2.localPosition.x, this.block2.localPosition.y, -5.5f);

		// Tile 6,6
		this.block = GamePlay.instance._BlockList [5] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [5] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);

		// Tile 6,7
		this.block = GamePlay.instance._BlockList [5] [6]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [5] [6]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);

		// Tile 7,5
		this.block = GamePlay.instance._BlockList [6] [4]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [6] [4]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);

		// Tile 7,6
		this.block = GamePlay.instance._BlockList [6] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [6] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, -5.5f);
		
		// BlackBg
		List<BlockManager> _blockViewlist = new List<BlockManager> ();
		// Six tiles are highlighted this time: the six raised above, in the same order.
		_blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		_blockViewlist.Add (GamePlay.instance._BlockList [4] [5]);
		_blockViewlist.Add (GamePlay.instance._BlockList [5] [5]);
		_blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);
		_blockViewlist.Add (GamePlay.instance._BlockList [6] [4]);
		_blockViewlist.Add (GamePlay.instance._BlockList [6] [5]);
		BlackBgHelp.instance.BlackBgBlock (_blockViewlist);

		// Disable all the tiles except
		this.block = GamePlay.instance._BlockList [3] [5]._Block;
		// Seven tiles lose their colliders: the up, down, left and right neighbours of [5][5] and
		// [5][6] apart from each other, plus [3][5]. [5][5] and [5][6] keep theirs. finish2Start3
		// re-adds exactly these seven.
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [4] [5]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [4] [6]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [5] [4]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [5] [7]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [6] [5]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [6] [6]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());

		// Instantiate Helpbox
		GameObject helpBox = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		// The Animator stays off while the box is parented, moved to the mole character's world
		// position and set to unit scale, and is turned back on afterwards.
		Animator anim = helpBox.GetComponent<Animator> ();
		anim.enabled = false;

		helpBox.transform.SetParent (this.helpRoot.transform);
		helpBox.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpBox.transform.localScale = new Vector3 (1f, 1f, 1f);

		anim.enabled = true;
		Text helpText = helpBox.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		// A LocaleText_uGUI component is added before the text is set by its ID, and the wording
		// comes from that ID.
		helpText.setTextWithID ("txtLittleYetiHelp1");

		// Set reset position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-60f, 75f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (0f, 0f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-247f, 60f);

		// The help box's "tag" child is hidden in this stage.
		RectTransform TagRect = helpBox.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);

		// The position stored on BlackBgHelp is also applied here, chosen by the current
		// orientation. Only LandscapeLeft and Portrait are handled; in any other orientation the
		// box keeps the position it got from the mole character.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}

	/// <summary>
	/// Ends stage two. It sets the six raised tiles back to z 0, restores the seven colliders,
	/// removes the black background and help box along with every other helper object, then starts
	/// Start3 by name.
	/// </summary>
	public void finish2Start3 ()
	{
		// 2nd ADHD helper finished

		// BlackBg Disable
		BlackBgHelp.instance.BlackBgBlockDisable ();

		// Tile 4,6
		this.block = GamePlay.instance._BlockList [3] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [3] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 5,6
		this.block = GamePlay.instance._BlockList [4] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [4] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 6,6
		this.block = GamePlay.instance._BlockList [5] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [5] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		
		// Tile 6,7
		this.block = GamePlay.instance._BlockList [5] [6]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [5] [6]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 7,5
		this.block = GamePlay.instance._BlockList [6] [4]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [6] [4]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 7,6
		this.block = GamePlay.instance._BlockList [6] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [6] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		
		// Tile 4,6
		this.block = GamePlay.instance._BlockList [3] [5]._Block;
		// Restored with the same 0.75 by 0.75 size as in finish1Start2; the tiles are the seven
		// from which Start2 removed colliders.
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 5,6
		this.block = GamePlay.instance._BlockList [4] [5]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 5,7
		this.block = GamePlay.instance._BlockList [4] [6]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 6,5
		this.block = GamePlay.instance._BlockList [5] [4]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 6,8
		this.block = GamePlay.instance._BlockList [5] [7]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Tile 7,6
		this.block = GamePlay.instance._BlockList [6] [5]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 7,7
		this.block = GamePlay.instance._BlockList [6] [6]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Destroy "2nd ADHD BlackBg" 
		if (this.helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			// Find runs twice on the same name here; the if only guards against there being no
			// background to destroy.
			Destroy (this.helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		// Lessen the "All helper object" size and destroy them
		GameObject HelpBox1 = this.helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// A child named "HelpBox1(Clone)" must exist, because Find returns null otherwise and
		// reading gameObject then throws. The shrink tween is started, but the loop below destroys
		// the box at the end of this frame.
		Animator anim = HelpBox1.GetComponent<Animator> ();
		anim.enabled = false;
		iTween.ScaleTo (HelpBox1, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		foreach (Transform child in this.helpRoot.transform) {
			Destroy (child.gameObject);
		}

		// Start 3rd ADHD Step
		StartCoroutine ("Start3");
	}

	/// <summary>
	/// Builds stage three. Unlike Start2 it does not wait or clear helpRoot first, since
	/// finish2Start3 has already cleared it. It begins with the same input wait.
	/// </summary>
	public IEnumerator Start3 ()
	{
		InputController.instance.DisableInput ();

		while (!InputController.canInput) {
			yield return null;
		}

		// As in Start2: input is disabled, one yield passes, and input is enabled again before the
		// stage is built.
		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (0.0f);
		InputController.instance.EnableInput ();

		// Black Screen
		GameObject bg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		bg.transform.SetParent (this.helpRoot.transform);
		bg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg.GetComponent<RectTransform> ().anchoredPosition.x, bg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		
		// Tile 7,6
		this.block1 = GamePlay.instance._BlockList [6] [5]._Block;
		this.block1.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -2);

		this.candy = GamePlay.instance._BlockList [6] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);

		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -5.5f);
		
		// Tile 7,5
		this.block1 = GamePlay.instance._BlockList [6] [4]._Block;
		this.block1.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -2);
		
		this.candy = GamePlay.instance._BlockList [6] [4]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, -2.5f);
		
		this.maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent (this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3 (this.block1.localPosition.x, this.block1.localPosition.y, -5.5f);
		
		// BlackBg
		List<BlockManager> _blockViewlist = new List<BlockManager> ();
		// Only two tiles are highlighted in this stage, [6][5] and [6][4].
		_blockViewlist.Add (GamePlay.instance._BlockList [6] [5]);
		_blockViewlist.Add (GamePlay.instance._BlockList [6] [4]);
		BlackBgHelp.instance.BlackBgBlock (_blockViewlist);
		
		// Disable all the tiles except
		this.block = GamePlay.instance._BlockList [5] [5]._Block;
		// The four tiles whose colliders are removed are the up, down, left and right neighbours
		// of [6][5], including the highlighted [6][4]. finish3Start4 restores the same four.
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [6] [4]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [6] [6]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		this.block = GamePlay.instance._BlockList [7] [5]._Block;
		Destroy (this.block.GetComponent<BoxCollider2D> ());
		
		// Instantiate Helpbox
		GameObject helpBox = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		Animator anim = helpBox.GetComponent<Animator> ();
		anim.enabled = false;
		helpBox.transform.SetParent (this.helpRoot.transform);
		helpBox.transform.position = GamePlayUI.instance.MoleCharacter.transform.position;
		helpBox.transform.localScale = new Vector3 (1f, 1f, 1f);

		anim.enabled = true;
		Text helpText = helpBox.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtLittleYetiHelp2");

		// Set reset position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (0, 0);
		// Both help box positions are the origin in this stage; the tag positions are the same
		// values Start2 used.
		BlackBgHelp.instance.LandScapePosition = new Vector2 (0, 0);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-247f, 60f);

		RectTransform TagRect = helpBox.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}

	/// <summary>
	/// Ends stage three. It sets the two raised tiles back to z 0, restores the four colliders and
	/// destroys every helper object. It starts no further coroutine.
	/// </summary>
	public void finish3Start4 ()
	{
		// 3rd ADHD helper finished

		// BlackBg Disable
		BlackBgHelp.instance.BlackBgBlockDisable ();

		// Tile 7,6
		this.block = GamePlay.instance._BlockList [6] [5]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [6] [5]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);

		// Tile 7,5
		this.block = GamePlay.instance._BlockList [6] [4]._Block;
		this.block.localPosition = new Vector3 (this.block.localPosition.x, this.block.localPosition.y, 0);

		this.candy = GamePlay.instance._BlockList [6] [4]._Candy.transform;
		this.candy.localPosition = new Vector3 (this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		
		// Tile 6,6
		this.block = GamePlay.instance._BlockList [5] [5]._Block;
		// The four tiles match those whose colliders Start3 removed: [5][5], [6][4], [6][6] and
		// [7][5].
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 7,5
		this.block = GamePlay.instance._BlockList [6] [4]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 7,7
		this.block = GamePlay.instance._BlockList [6] [6]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Tile 8,6
		this.block = GamePlay.instance._BlockList [7] [5]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D> ();
		this.block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Destroy "3rd ADHD BlackBg" 
		if (this.helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (this.helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		
		// Lessen the "All helper object" size and destroy them
		GameObject HelpBox1 = this.helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		Animator anim = HelpBox1.GetComponent<Animator> ();
		anim.enabled = false;
		iTween.ScaleTo (HelpBox1, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		// After this loop helpRoot has no children left, which any later stage relies on when it
		// builds from an empty root.
		foreach (Transform child in this.helpRoot.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Builds the final screen. It waits until input is available, keeps input off for 0.1 seconds,
	/// then shows a black background and a larger help box with a title, and queues the OK button.
	/// </summary>
	public IEnumerator Start4 ()
	{

		while (!InputController.canInput) {
			yield return null;
		}

		InputController.instance.DisableInput ();
		yield return new WaitForSeconds (0.1f);
		InputController.instance.EnableInput ();

		// Black Screen
		GameObject bg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		bg.transform.SetParent (this.helpRoot.transform);
		bg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (bg.GetComponent<RectTransform> ().anchoredPosition.x, bg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		
		// Turn on Render
		bg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		// These rely on the background prefab's child order: child 0 must carry a SpriteRenderer
		// and child 1 an Image.
		SpriteRenderer sr = bg.transform.GetChild (0).GetComponent<SpriteRenderer> ();
		Image sr1 = bg.transform.GetChild (1).GetComponent<Image> ();
		
		// Turn off the Alpha
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0f);
		// The alpha is written as 0 and then as 1 in the same frame, with no yield in between, so
		// the colour that ends up rendered has alpha 1.
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 0f);

		// Turn on the Alpha
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 1f);
		sr1.color = new Color (sr1.color.r, sr1.color.g, sr1.color.b, 1f);

		// Instantiate Helpbox
		GameObject helpBox = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox2"));
		// The clone is renamed so that GenerateOkBtn and the finish methods, which search for
		// "HelpBox1(Clone)", find this HelpBox2 instance.
		helpBox.name = "HelpBox1(Clone)";

		// Setting the anchors and pivot to the centre makes the anchoredPosition values set below
		// measure from the middle of the parent.
		helpBox.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
		helpBox.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
		helpBox.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);

		// Layer 5 is Unity's built-in UI layer; it is applied to the box and all its children
		// before the box is parented.
		helpBox.SetLayerRecursively (5);
		helpBox.transform.SetParent (this.helpRoot.transform);
		helpBox.transform.Find ("tag").gameObject.SetActive (false);

		// Moves the box 100 units left of its current local x, with y fixed at 320 and z at -7.6.
		helpBox.transform.localPosition = new Vector3 (helpBox.transform.localPosition.x - 100f, 320f, -7.6f);
		Text helpText = helpBox.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtLittleYetiHelp3");
		// The text colour is given as RGB components out of 255, divided by 255 to fit Color's 0
		// to 1 range, with full alpha.
		helpText.color = new Color (131f / 255f, 47f / 255f, 21f / 255f, 1f);
		// The box is resized to 580 by 600, and its text is moved 105 units down and given its own
		// 535 by 300 size below.
		helpBox.GetComponent<RectTransform> ().sizeDelta = new Vector2 (580f, 600f);
		helpText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -105f);

		helpBox.transform.Find ("small-yeti").gameObject.SetActive (true);
		helpText.GetComponent<RectTransform> ().sizeDelta = new Vector2 (535, 300);

		GameObject title_go = helpBox.transform.Find ("title").gameObject;
		title_go.SetActive (true);
		title_go.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-258f, 275f, 0);
		Text title_text = title_go.transform.Find ("title_text").GetComponent<Text> ();
		title_text.gameObject.AddComponent<LocaleText_uGUI> ();
		// The title text also gets a LocaleText_uGUI component before its text is set by ID.
		title_text.setTextWithID ("txtLittleYetiName");

		// Disable all the tiles
		List<BlockManager> _blockViewlist = new List<BlockManager> ();
		// An empty list is passed, so no tile is named as one to leave visible in this stage.
		BlackBgHelp.instance.BlackBgBlock (_blockViewlist);

		// Set reset position
		BlackBgHelp.instance.PortraitPosition = new Vector2 (0f, -105f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (160f, 0f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (-60f, 36f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (70f, -36f);

		RectTransform TagRect = helpBox.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);

		// The same orientation check as the earlier stages, using this stage's stored positions
		// (160, 0) and (0, -105).
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// The button is created half a second later through a string-named Invoke, so
		// GenerateOkBtn must keep this exact name.
		Invoke ("GenerateOkBtn", 0.5f);
	}

	/// <summary>
	/// Reached through the Invoke in OnTouchUpEvent. It drops the highlight and hands the teardown
	/// to callMe.
	/// </summary>
	public void finishHelp ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("callMe");
	}

	/// <summary>
	/// Teardown order: the black background goes first, then after 0.1 seconds all remaining
	/// children, the root itself, and finally this component. Destroying the component triggers
	/// OnDisable, which unhooks the touch handlers.
	/// </summary>
	private IEnumerator callMe ()
	{
		if (this.helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (this.helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in this.helpRoot.transform) {
			Destroy (child.gameObject);
		}
		Destroy (this.helpRoot);
		Destroy (this.transform.GetComponent<HelpSmallYeti> ());
	}

	/// <summary>
	/// Creates the OK button inside the help box, placed 210 units down, at 1.5 scale and labelled
	/// through the "ok" text ID. Its default clone name "btnPurple(Clone)" is the name
	/// OnTouchUpEvent checks for.
	/// </summary>
	private void GenerateOkBtn ()
	{
		GameObject okBtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent (this.helpRoot.transform.Find ("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3 (0f, -210f, -210f);
		okBtn.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);

		GameObject okTxtGo = okBtn.transform.Find ("btnTxt").gameObject;
		Text okTxt = okTxtGo.GetComponent<Text> ();
		okTxt.gameObject.AddComponent<LocaleText_uGUI> ();
		okTxt.setTextWithID ("ok");
	}

	private IEnumerator okAnim (GameObject okBtn)
	{
		// After 1.2 seconds the button is set to 1.1 scale, then loops between that and scale 1
		// every second; the tween ignores the time scale.
		yield return new WaitForSeconds (1.2f);
		okBtn.transform.localScale = new Vector3 (1.1f, 1.1f, okBtn.transform.localScale.z);
		iTween.ScaleTo (okBtn, iTween.Hash ("x", 1f, "y", 1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
	}

	private void EnableOkBtn (GameObject okBtn)
	{
		// Tweens the button back to unit scale over 0.4 seconds, ignoring the time scale.
		iTween.ScaleTo (okBtn, iTween.Hash ("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	private void OnEnable ()
	{
		// Touch-up and mouse-up both go to one handler. The matching removals in OnDisable keep
		// handlers from being added twice when the component is disabled and then enabled again.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable ()
	{
		// Resets the stage counter kept on GamePlay whenever this component is disabled or
		// destroyed.
		GamePlay.instance.helpSmallYetiStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Acts only on a release over the OK button while input is allowed. It plays the button's tap
	/// response and schedules finishHelp 0.6 seconds later.
	/// </summary>
	void OnTouchUpEvent (Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The 2D raycast starts at the ray's origin, reaches 10 units, and only tests colliders on
		// layer 8 (mask 1 << 8 = 256). Objects on other layers are never hit.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
		if (hit.collider != null && hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
			// Input is first disabled for a 3-second delay, the tap is handled, and then
			// EnableInput is called straight away.
			InputController.instance.DisableInputForDelay (3f);
			GameUIController.instance.OnButtonTap (hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
			InputController.instance.EnableInput ();
			Invoke ("finishHelp", 0.6f);
		}
	}
}
