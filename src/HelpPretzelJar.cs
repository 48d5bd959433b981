/*
 * Runs a three-step board tutorial on the GamePlay object: each step pushes chosen cells and their
 * candies forward in z, places mask sprites over them, removes BoxCollider2D from nearby cells so
 * board taps on them find nothing, and shows a localized help box inside a shared helpRoot. Start
 * builds step one; finish1Start2, finish2Start3 and finish3Start4 each undo the current step's z
 * offsets and collider removals, clear the two tracking lists, then start the next coroutine by
 * name. The lists record what the current step changed, so the skip handler can undo it from any
 * state. The tutorial ends by destroying helpRoot and this component, which also unsubscribes the
 * tap handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;

public class HelpPretzelJar : MonoBehaviour
{
	/// <summary>
	/// Scratch references that are reassigned for each cell in turn, so after a step they only
	/// point at the last cell touched.
	/// </summary>
	private Transform block,candy;
	/// <summary>
	/// maskBg keeps only the newest mask; helpRoot parents every tutorial UI object, so destroying
	/// its children clears a step and destroying it ends the tutorial.
	/// </summary>
	private GameObject maskBg,helpRoot;
	private Transform block1,block2;
	private Camera boardCam;
	/// <summary>
	/// Blocks whose BoxCollider2D was destroyed in the current step; the skip handler re-adds a
	/// 0.75 by 0.75 collider to each one.
	/// </summary>
	private List<Transform> blockColliderlist = new List<Transform> ();
	/// <summary>
	/// Blocks and candies moved forward in the current step, each added as a block followed by its
	/// candy; the skip handler sets each one's local z back to 0.
	/// </summary>
	private List<Transform> candyColliderlist = new List<Transform> ();
	void Start ()
	{
		boardCam = GameProcess.instance.boardCam;
        // Overwrites the static GamePlay.instance with the GamePlay component on this same object,
        // so the script must sit beside one.
        GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpPretzelJar");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Local z of -500 places the whole help layer in front of the rest of the GamePlay UI.
		helpRoot.transform.localPosition = new Vector3(0,0,-500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Only z is reset to 0 here; the prefab's anchored x and y are kept.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		// Block goes to z -2 and its candy to -2.5, so the candy stays in front of its own block.
		// The pair is recorded for the skip path.
		block1 = GamePlay.instance._BlockList[1][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);

		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		// The mask uses the block's local x and y, with z -5.5 in front of both the block and the
		// candy.
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-5.5f);

		block2 = GamePlay.instance._BlockList[2][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block2);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-5.5f);
		
		// The four cells raised above are the ones passed to BlackBgBlock for step one.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [1] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [5]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// Six cells lose their colliders: [2][3] and [2][5], which are also highlighted, plus
		// [0][4], [1][3], [1][5] and [3][4], which surround [1][4]. Of the highlighted cells, only
		// [1][4] and [2][4] keep a collider.
		block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [0] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [1] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [1] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		
		GameObject helpBox = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpBox.transform.SetParent (helpRoot.transform);
		// The world position is copied from the character first, and then the local x is offset by
		// -100 and y is fixed at 320. Both orientation branches below overwrite anchoredPosition,
		// so these values only stand for other orientations.
		helpBox.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpBox.transform.localPosition = new Vector3 (helpBox.transform.localPosition.x-100f,320f,-7.6f);
		helpBox.transform.localScale = Vector3.one;
		Text helpText = helpBox.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtPretzelHelp1");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(60,170);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-400,0);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(95,245);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(60,245);
		RectTransform TagRect = helpBox.transform.Find ("tag").GetComponent<RectTransform> ();
		// The tag is hidden but is still laid out below, so enabling it later needs no other
		// change.
		TagRect.gameObject.SetActive (false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90f);
		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpBox.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90f);
		}

		InputController.instance.EnableInput();
		// Invoke looks the method up by name, so renaming GenerateSkipBtn would stop the button
		// from appearing without a compile error.
		Invoke ("GenerateSkipBtn", 0.5f);
	}
	/// <summary>
	/// Moves from step one to step two: puts the four raised cells back to z 0, restores the six
	/// removed colliders, and empties both lists before Start2 refills them.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);

		block = GamePlay.instance._BlockList [2] [3]._Block;
		// Uses the same 0.75 by 0.75 collider size as the skip handler, so every restore path
		// gives the cells the same hit area.
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList [0] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList [1] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList [1] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList [3] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);

		blockColliderlist.Clear ();
		candyColliderlist.Clear ();
		
		// Started by string, so the coroutine name and this literal must stay in sync.
		StartCoroutine ("Start2");
	}
	
	/// <summary>
	/// Builds step two. Because it destroys every child of helpRoot, the skip button exists only
	/// during step one.
	/// </summary>
	IEnumerator Start2()
	{
		InputController.instance.DisableInput ();
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		// Relies on Unity naming the instance "HelpBox1(Clone)"; if it is missing, .gameObject
		// throws.
		GameObject helpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpBox.GetComponent<Animator>().enabled=false;
		// The box shrinks towards (0.05, 0.15) over 0.25 s, but the children are destroyed after
		// 0.1 s, so only the start of the shrink is seen.
		iTween.ScaleTo (helpBox, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// Polls one frame at a time until input is enabled again. Input is then locked for a
		// further second before the next box appears.
		while(InputController.canInput == false)
		{
			yield return null;
		}
		InputController.instance.DisableInput ();

		yield return new WaitForSeconds (1f);
		InputController.instance.EnableInput ();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.position = GamePlayUI.instance.GirlCharacter.transform.position;
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x-100f,320f,-7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtPretzelHelp2");
		// Step two's text is top-aligned and the box is resized below to 420 by 250 to fit it.
		helpText.alignment = TextAnchor.UpperCenter;
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(60,110);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-400,20);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(95,285);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(60,285);
		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		TagRect.gameObject.SetActive (false);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90f);
		} else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
			TagRect.anchorMin = new Vector2(0.5f, 0);
			TagRect.anchorMax = new Vector2(0.5f, 0);
			TagRect.anchoredPosition = BlackBgHelp.instance.PortraitTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,90f);
		}
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(420,250);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		// Step two highlights only [3][4] and also removes its collider, so a board tap on it
		// finds nothing; the step advances through the OK button instead.
		block1 = GamePlay.instance._BlockList[3][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-5.5f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		block = GamePlay.instance._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);

		// The OK button is added after 0.5 s as a child of the help box, so it is destroyed
		// together with the box when Start3 clears helpRoot.
		Invoke ("GenerateOkBtn", 0.5f);
	}
	/// <summary>
	/// Called from the OK button tap: restores [3][4] to z 0 and gives it back its collider, sets
	/// helpPretzelJarStage to 4, and starts step three.
	/// </summary>
	public void finish2Start3()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList [3] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		blockColliderlist.Clear ();
		candyColliderlist.Clear ();
		
		GamePlay.instance.helpPretzelJarStage = 4;
		StartCoroutine ("Start3");
	}
	/// <summary>
	/// Builds step three. Unlike Start2 it does not wait for canInput and enables input at once,
	/// and it creates no help box, only the dark layer, masks and highlights.
	/// </summary>
	IEnumerator Start3()
	{
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		GameObject helpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		helpBox.GetComponent<Animator>().enabled=false;
		iTween.ScaleTo (helpBox, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		InputController.instance.EnableInput ();

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		
		// [2][4], [2][1] and [2][7] are raised and masked. Each is appended as a block and candy
		// pair, so the list ends with six entries.
		block1 = GamePlay.instance._BlockList[2][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-5.5f);

		block1 = GamePlay.instance._BlockList[2][1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-5.5f);

		block1 = GamePlay.instance._BlockList[2][7]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-2);
		candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-2.5f);
		candyColliderlist.Add(block1);
		candyColliderlist.Add(candy);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-5.5f);
		
		// Colliders go from [1][4], [2][3], [2][5] and [3][4], which surround [2][4], and from
		// [2][1] and [2][7]. Of the three highlighted cells, only [2][4] stays tappable.
		block = GamePlay.instance._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [2] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);
		block = GamePlay.instance._BlockList [2] [7]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		blockColliderlist.Add (block);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [7]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
	}
	/// <summary>
	/// Ends step three: clears the dark overlay and both lists, then finishThisHelp restores every
	/// cell that Start3 changed.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		blockColliderlist.Clear ();
		candyColliderlist.Clear ();
		
		StartCoroutine ("finishThisHelp");
	}

	/// <summary>
	/// The OK button is parented to the current help box at local z -210 with a scale of 1.5. Its
	/// clone name "btnPurple(Clone)" is what OnTouchUpEvent matches.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject okbtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnPurple"));
		okbtn.transform.SetParent (helpRoot.transform.Find ("HelpBox1(Clone)").transform);
		okbtn.transform.localPosition = new Vector3 (0, -80f, -210f);
		okbtn.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);

		GameObject txt = okbtn.transform.Find ("btnTxt").gameObject;
		Text btnText = txt.GetComponent<Text> ();
		btnText.gameObject.AddComponent<LocaleText_uGUI> ();
		btnText.setTextWithID ("ok");
	}
	/// <summary>
	/// Renamed to "SkipBtn" because OnTouchUpEvent matches on that exact name.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipbtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnSkip"));
		skipbtn.name = "SkipBtn";
		skipbtn.transform.SetParent (helpRoot.transform);
		skipbtn.transform.localScale = new Vector3 (1f, 1f, 1f);
		// Both orientation positions are stored on btnSkip.instance before one of them is applied,
		// keeping them available to that component.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -325f, -210f);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipbtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			skipbtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		} 
		GameObject txt = skipbtn.transform.Find ("btnTxt").gameObject;
		Text btnText = txt.GetComponent<Text> ();
		btnText.gameObject.AddComponent<LocaleText_uGUI> ();
		btnText.setTextWithID ("txt_skip");
	}
	/// <summary>
	/// After 1.2 s the button is set to 1.1 scale, then pulses to 1 and back in a ping-pong loop
	/// that ignores Time.timeScale.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn)
	{
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f, "y",1f, "time", 1f, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
	}
	/// <summary>
	/// Tweens the button to unit scale over 0.4 s, ignoring Time.timeScale.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn,iTween.Hash("x",1, "y",1, "time", 0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// Both touch-up and mouse-button-up events go to the same handler, so one tap path serves
	/// touch and mouse.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Runs when the component is destroyed at the end of the tutorial, so the gesture handlers are
	/// removed then as well.
	/// </summary>
	void OnDisable()
	{
		GamePlay.instance.helpBossStage = 0;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// Casts a ray from the board camera through the release point and tests colliders on layer 8
	/// only (mask 256) within a distance of 10. It reacts to the OK and skip buttons by their
	/// object names.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos) {
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hitinfo = Physics2D.Raycast(ray.origin,ray.direction,10, 256);
		if (hitinfo.collider != null) 
		{
			// The OK branch does not check canInput. It locks input for one second, plays the
			// button feedback, and advances straight to step three.
			if(hitinfo.transform.name.Equals("btnPurple(Clone)"))
			{
				InputController.instance.DisableInputForDelay(1f);
				GameUIController.instance.OnButtonTap(hitinfo.transform, GameUIController.ButtonTypes.green_button_type_2, true);
				finish2Start3();
			}
			// Skip needs canInput to be true. It undoes whatever the current step changed using
			// the two lists, so it works without knowing which step is active.
			if(hitinfo.transform.name.Equals("SkipBtn") && InputController.canInput)
			{
				if(AudioManager.isSoundEnabled)
				{
					GameUIController.instance.GetComponent<Transform>().audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
				}
				BlackBgHelp.instance.BlackBgBlockDisable();
				// Candy highlights on [2][4] and [3][4] are stopped explicitly, apart from
				// BlackBgBlockDisable.
				BlackBgHelp.instance.stopCandyHighlight(GamePlay.instance._BlockList[2][4]._Candy, GamePlay.instance._BlockList[3][4]._Candy);
				foreach (Transform element in blockColliderlist)
				{
					element.gameObject.AddComponent<BoxCollider2D> ();
					element.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
				}
				foreach (Transform element in candyColliderlist)
				{
					// Every recorded block and candy returns to z 0, undoing both the -2 and -2.5
					// offsets.
					element.localPosition = new Vector3(element.localPosition.x, element.localPosition.y,0);
				}
				candyColliderlist.Clear ();
				blockColliderlist.Clear ();

				InputController.instance.DisableInputForDelay(0.5f);
				// Clears the tutorial stage so that other code reading helpPretzelJarStage sees no
				// tutorial running.
				GamePlay.instance.helpPretzelJarStage = 0;
					
				if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
					Destroy(helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
				}
				// This throws if the help box no longer exists, which is why skip depends on being
				// tapped while step one's box is shown.
				GameObject helpBox = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
				helpBox.GetComponent<Animator>().enabled=false;
				
				foreach (Transform child in helpRoot.transform) {
					Destroy(child.gameObject);
				}
					
				// The skip path restarts match hints; finishThisHelp does not call StartHint.
				MatchIndicator.instance.StartHint();
				Destroy(helpRoot);
				// Destroying this component runs OnDisable, which unsubscribes from the gesture
				// events.
				Destroy (this.transform.GetComponent<HelpPretzelJar> ());
			}
		}
	}

	/// <summary>
	/// Final teardown after step three: returns the three raised cells to z 0, restores the six
	/// colliders that Start3 removed, resets the stage to 0, then clears helpRoot after 0.1 s.
	/// </summary>
	IEnumerator finishThisHelp()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[2][7]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[2][7]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][7]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size=new Vector2(0.75f,0.75f);
		blockColliderlist.Clear ();
		candyColliderlist.Clear ();
		
		GamePlay.instance.helpPretzelJarStage = 0;
		if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy(helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// The root is destroyed after its children, and then this component is destroyed, which
		// triggers OnDisable.
		Destroy(helpRoot);
		Destroy (this.transform.GetComponent<HelpPretzelJar> ());
	}
}
