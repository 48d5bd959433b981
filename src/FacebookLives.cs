using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lives screens FullLifeScreen opens for a logged-in player: "Facebook-Lives" asks friends who
/// play for a life, "Facebook-SendLives" sends them one. Each friend gets a row (a copy of the
/// template), all selected; the button sends one app request carrying requestData ("ask_life" or
/// "send_life"), which the friend's FacebookInbox answers or takes.
/// </summary>
public class FacebookLives : MonoBehaviour
{
	public string requestData = "ask_life";
	public Transform FriendsDataPanel;
	public Transform FriendDataPanelTemplate;

	/// <summary>The friends of the rows, in row order; a row's name ends in "_&lt;index&gt;" into it.</summary>
	List<PlayingFriendsData> lstFriendsData = new List<PlayingFriendsData>();

	void OnEnable()
	{
		lstFriendsData = FacebookManager.instance.lstPlayingFriendsData.FindAll(f => f.id != FacebookManager.instance.MeId);
		for (int index = 0; index < lstFriendsData.Count; index++)
		{
			Transform friendsData = Instantiate(FriendDataPanelTemplate);
			friendsData.SetParent(FriendsDataPanel, false);
			friendsData.name = FriendDataPanelTemplate.name + "_" + index;
			friendsData.Find("Text-name").GetComponent<Text>().text = lstFriendsData[index].name;
			friendsData.GetComponent<Toggle>().isOn = true;
			friendsData.gameObject.SetActive(true);
		}
	}

	public void OnSendButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
			Invoke("OnSendClick", 0.5f);
		}
	}

	void OnSendClick()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject fConnection = StackManager.instance.SpawnUIScreen("Facebook-Connection");
			fConnection.GetComponent<LoginToFacebook>().isConnectionCalled = false;
			return;
		}
		List<string> lstFriendIds = new List<string>();
		foreach (Transform row in FriendsDataPanel)
		{
			if (row != FriendDataPanelTemplate && row.gameObject.activeSelf && row.GetComponent<Toggle>().isOn)
				lstFriendIds.Add(lstFriendsData[int.Parse(row.name.Split('_')[1])].id);
		}
		string firstName = FacebookManager.instance.MeName.Split(' ')[0];
		if (requestData == "send_life")
			FacebookManager.instance.SendAppRequest("Send Life!", firstName + " sent you a life!", requestData, string.Join(",", lstFriendIds.ToArray()), OnSuccessfulSent);
		else
			FacebookManager.instance.SendAppRequest("Ask Life!", firstName + " asks you for a life!", requestData, string.Join(",", lstFriendIds.ToArray()), OnSuccessfulSent);
	}

	void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds)
	{
		if (isRequestSent)
			OnClose();
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}
