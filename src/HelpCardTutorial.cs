using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// What the card tutorials (HelpMatchLT, HelpYeti) share: the root everything they spawn hangs under,
/// a centred card with an OK button, and the tap on that button, which runs OkStep half a second later.
/// </summary>
public abstract class HelpCardTutorial : MonoBehaviour {
	protected GameObject helpRoot;
	Camera boardCam;
	string titleId;

	/// <summary>The method OK runs, by name.</summary>
	protected virtual string OkStep { get { return "finishThisHelp"; } }

	/// <summary>
	/// Makes the root under the GamePlay screen and dims the board; every card is titled with titleId.
	/// </summary>
	protected void OpenTutorial(string rootName, string titleId)
	{
		this.titleId = titleId;
		boardCam = GameProcess.instance.boardCam;
		GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject(rootName);
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(true);
	}

	/// <summary>
	/// Dims the board and shows a centred card with the tutorial's title and the text of
	/// the given id; its OK button comes half a second later.
	/// </summary>
	protected void ShowCard(string textId)
	{
		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D =
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;

		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
		helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0f, 320f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, textId);
		helpText.color = new Color(131/255f, 47/255f, 21/255f, 1f);

		GameObject title_go = helpDialog.transform.Find("title").gameObject;
		title_go.SetActive(true);
		Text title_text = title_go.transform.Find("title_text").GetComponent<Text>();
		title_text.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(title_text, titleId);

		// No cell stays lit: the card tells about the level, not about a move on this board.
		BlackBgHelp.instance.BlackBgBlock(new List<BlockManager>());
		BlackBgHelp.instance.PortraitPosition = new Vector2(0f, 0f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(0f, 0f);
		helpDialog.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		Invoke("GenerateOkBtn", 0.5f);
	}

	/// <summary>
	/// OnTouchUpEvent finds the button by its name, btnPurple(Clone).
	/// </summary>
	void GenerateOkBtn()
	{
		Transform dialog = helpRoot.transform.Find("HelpBox2(Clone)");
		GameObject okBtn = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent(dialog);
		okBtn.transform.localPosition = new Vector3(0f, -210f, -210f);
		okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		Text text = okBtn.transform.Find("btnTxt").GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(text, "ok");
	}

	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(hit.transform, GameUIController.ButtonTypes.green_button_type_2, true);
			Invoke(OkStep, 0.5f);
		}
	}

	protected void ClearCards()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(false);
		foreach (Transform t in helpRoot.transform)
		{
			Destroy(t.gameObject);
		}
	}
}
