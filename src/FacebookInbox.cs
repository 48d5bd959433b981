/*
 * Shows the player's Facebook app requests as checkable rows and lets the player accept the
 * checked ones. These are lives sent by friends and requests asking for a life. On enable it
 * subscribes to FacebookManager's request-list event and asks for data. Each list it receives is
 * merged by request_id into lstAppRequestData, and the rows are rebuilt from that list. Each row
 * name ends in "_" plus its index in lstAppRequestData, which AcceptButton parses back from the
 * checked toggles. Accepting a sent life adds one life and deletes the request. Checked asks are
 * answered together with one "send_life" request, whose callback removes them and rebuilds the
 * rows.
 */
using LannoLin.Controllers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInbox : MonoBehaviour
{
	public Transform MessagesPanel;
	public Transform MessagesDataPanelTemplate;

	/// <summary>
	/// Set when a life is accepted or an ask is answered, so that OnDisable asks FacebookManager
	/// for fresh request data.
	/// </summary>
	private bool isInboxChanges;
	/// <summary>
	/// Local copy of received requests, one per request_id. Row names hold indices into it, so any
	/// removal must be followed by CreateMessageContainer before the toggles are read again.
	/// </summary>
	List<AppRequestsData> lstAppRequestData = new List<AppRequestsData>();
	public GameObject NoMessagePanel, BtnInvite;
	public Button BtnAccept;
	public Toggle ToggleSelectAll;

	public Sprite image_life;
	void OnEnable()
	{
		// Subscribing before requesting lets the reply to UpdateFriendsdata reach this handler;
		// OnDisable removes it again.
		FacebookManager.OnApprequestListReceived += OnApprequestListReceivedEvent;
		UpdateFriendsdata();
	}
	void Start()
	{
		// With nothing cached in the manager and inviting available, the empty state with an
		// invite button replaces the list.
		if (FacebookManager.instance.lstAppRequestsData.Count < 1 && FacebookManager.instance.isInviteFriendAvaiable)
		{
			NoMessagePanel.SetActive(true);
			BtnInvite.SetActive(true);
			ToggleSelectAll.gameObject.SetActive(false);
			BtnAccept.gameObject.SetActive(false);
			MessagesPanel.parent.gameObject.SetActive(false);
		}
	}
	void OnDisable()
	{
		// Refreshes the manager's request data only if this inbox accepted or answered something
		// while open.
		if (isInboxChanges)
		{
			UpdateFriendsdata();
		}
		FacebookManager.OnApprequestListReceived -= OnApprequestListReceivedEvent;
	}
	void UpdateFriendsdata()
	{
		FacebookManager.instance.GetAppRequestData();
	}

	void OnApprequestListReceivedEvent(List<AppRequestsData> AppRequestsList)
	{
		// A non-empty list switches back from the empty state; an empty list leaves the panels as
		// they are.
		if (AppRequestsList.Count > 0)
		{
			NoMessagePanel.SetActive(false);
			BtnInvite.SetActive(false);
			ToggleSelectAll.gameObject.SetActive(true);
			BtnAccept.gameObject.SetActive(true);
			MessagesPanel.parent.gameObject.SetActive(true);
		}
		foreach (AppRequestsData data in AppRequestsList)
		{
			if (MessagesDataPanelTemplate != null)
			{
				// Requests already held under the same request_id are skipped, so repeated lists
				// do not duplicate rows; entries are only ever added here.
				int indexValue = lstAppRequestData.FindIndex(f => f.request_id == data.request_id);
				if (indexValue < 0)
				{
					lstAppRequestData.Add(data);
				}
			}
		}
		CreateMessageContainer();
	}

	void CreateMessageContainer()
	{
		// Only active children are destroyed, so inactive children of the panel stay in place.
		foreach (Transform tr in MessagesPanel)
		{
			if (tr.gameObject.activeInHierarchy)
			{
				Destroy(tr.gameObject);
			}
		}
		if (lstAppRequestData.Count > 0)
		{
			// Every rebuilt row starts checked, so select-all is set on to match.
			ToggleSelectAll.isOn = true;
			foreach (AppRequestsData data in lstAppRequestData)
			{
				Transform MessagesData = Instantiate(MessagesDataPanelTemplate);
				MessagesData.SetParent(MessagesPanel, false);
				MessagesData.localScale = Vector3.one;
				// The match is by substring: a "send_life" payload takes the first branch and gets
				// the life icon and accept text; an "ask" payload gets only the ask text.
				if (data.data.Contains("send")) {
					MessagesData.Find("Image-message").GetComponent<Image>().sprite = image_life;
					MessagesData.Find("Text-messgae").GetComponent<Text>().setFormattedTextWithID("txt_fbmsglifeaccept", new TextFormation("###",data.senderName));
					MessagesData.Find("Image-message").GetComponent<RectTransform>().sizeDelta = new Vector2(85f, 65f);
					MessagesData.Find("Image-message").localEulerAngles = new Vector3 (0f,0f,-16f);
				} else if (data.data.Contains("ask")) {
					MessagesData.Find("Text-messgae").GetComponent<Text>().setFormattedTextWithID("txt_fbmsglifesend", new TextFormation("###",data.senderName));
				}
				// A profile picture is set only for senders found among the playing friends. It
				// uses the cached sprite, or attaches a FacebookImageUpdator with the friend's id
				// when the image is not yet downloaded.
				int Index = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == data.sender_uid);
				if (Index > -1)
				{
					if (FacebookManager.instance.lstPlayingFriendsData[Index].isImageDownloaded)
					{
						MessagesData.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookManager.instance.lstPlayingFriendsData[Index].sprite;
					}
					else
					{
						MessagesData.Find("Friend-image/Image-Frame/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.instance.lstPlayingFriendsData[Index].id;
					}
				}
				MessagesData.gameObject.SetActive(true);
				// This is this row's own position, found by request_id, which is unique in the
				// list.
				Index = lstAppRequestData.FindIndex(f => f.request_id == data.request_id);
				// For example, the third entry turns "Row(Clone)" into "Row_2". The template name
				// must not contain "_", since AcceptButton reads the part after the first
				// underscore.
				MessagesData.name += "_" + Index;
				MessagesData.name = MessagesData.name.Replace("(Clone)", string.Empty);
			}
		}
		else
		{
			// With no requests left, the empty state is shown only when inviting is available;
			// otherwise the cleared list stays visible.
			if (FacebookManager.instance.isInviteFriendAvaiable)
			{
				NoMessagePanel.SetActive(true);
				BtnInvite.SetActive(true);
				ToggleSelectAll.gameObject.SetActive(false);
				BtnAccept.gameObject.SetActive(false);
				MessagesPanel.parent.gameObject.SetActive(false);
			}
		}
	}

	public void OnFriendSelectStateChanged(bool state)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);

			// Unchecking any row clears select-all. Checking one sets select-all only when every
			// toggle under MessagesPanel is on.
			if (!state) {
				ToggleSelectAll.isOn = false;
			} else {
				bool IsAllFriendsSelected = true;
				Toggle[] AllToggles = MessagesPanel.GetComponentsInChildren<Toggle> ();
				foreach (Toggle t in AllToggles) {
					if (!t.isOn) {
						IsAllFriendsSelected = false;
					}
				}
				if (IsAllFriendsSelected) {
					ToggleSelectAll.isOn = true;
				}
			}
		}
	}
	public void OnSelectAllButtonPressed(bool state)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);

			// Applies the select-all state to every row toggle under MessagesPanel.
			Toggle[]AllToggles = MessagesPanel.GetComponentsInChildren<Toggle>();
			foreach (Toggle t in AllToggles)
			{
				t.isOn = state;
			}
		}
	}
	public void OnCloseButtonPressed (Transform clickedButton){
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);

			GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.close_button, true);

			// The close runs 0.5 s later through Invoke, matching the input block set just above.
			Invoke ("OnClose", 0.5f);
		}
	}
	void OnClose(){
		StackManager.instance.OnBackButtonPressed(true);
	}
	public void OnInviteButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);

			GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect, true);

			Invoke ("OnInviteClick", 0.5f);
		}
	}
	void OnInviteClick(){
		// The inbox is closed first. Then the connection screen opens when offline, or the
		// invite-friends screen when online.
		OnClose ();
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject fConnection = StackManager.instance.SpawnUIScreen("Facebook-Connection");
			fConnection.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
		else
		{
			StackManager.instance.SpawnUIScreen("Facebook-InviteFriends");
		}
	}
	public void OnAcceptButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);

			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
			Invoke ("AcceptButton", 0.5f);
		}
	}

	void AcceptButton()
	{
		if (lstAppRequestData.Count > 0)
		{
			if (UserProfile.instance.isInternetAvailable())
			{
				List<string> lstFriendIds = new List<string>();
				List<AppRequestsData> AcceptFBIds = new List<AppRequestsData>();
				Transform listPanel = MessagesPanel;
				// Only checked rows are used, each resolved by the index in its name. "send_life"
				// entries are collected whole, and "ask_life" entries add their sender id.
				Toggle[] AllToggles = listPanel.GetComponentsInChildren<Toggle>();
				foreach (Toggle t in AllToggles)
				{
					if (t.isOn)
					{
						int index = int.Parse (t.transform.name.Split ('_') [1]);
						if (lstAppRequestData [index].data.Contains ("send_life")) {
							AcceptFBIds.Add (lstAppRequestData [index]);
						} else if (lstAppRequestData [index].data.Contains ("ask_life")) {
							lstFriendIds.Add (lstAppRequestData [index].sender_uid);
						}
					}
				}
				if (AcceptFBIds.Count > 0 || lstFriendIds.Count > 0)
				{
					// For each accepted life, one life is added and the request is deleted on
					// Facebook. Then the first "send_life" from that sender is removed from both
					// the manager's list and the local list, matched by sender rather than by
					// request_id.
					for (int i = 0; i < AcceptFBIds.Count; i++)
					{
						isInboxChanges = true;
						LifeController.instance.OnLifeRefilled(1,false); //add a life to the user.
						FacebookManager.instance.DeleteAppRequests(AcceptFBIds [i].request_id); //delete accept request from FB
						int dataIndex = FacebookManager.instance.lstAppRequestsData.FindIndex(f => f.sender_uid == AcceptFBIds[i].sender_uid && f.data.Contains("send_life"));
						if (dataIndex > -1)
						{
							FacebookManager.instance.lstAppRequestsData.RemoveAt(dataIndex);
						}
						//Remove from the list
						dataIndex = lstAppRequestData.FindIndex(f => f.sender_uid == AcceptFBIds[i].sender_uid && f.data.Contains("send_life"));
						if (dataIndex > -1)
						{
							lstAppRequestData.RemoveAt(dataIndex);
						}
					}
					// Answered asks rebuild the rows in OnSuccessfulMessageSent once the send
					// returns; otherwise the rows are rebuilt right away.
					if (lstFriendIds.Count > 0) {
						SendMessages (lstFriendIds);
					} else {
						CreateMessageContainer ();
					}
					AcceptFBIds.Clear ();
					lstFriendIds.Clear ();
				}
			}
			else
			{
				// Offline: the connection screen is opened, and no request is changed.
				GameObject fConnection = StackManager.instance.SpawnUIScreen("Facebook-Connection");
				fConnection.GetComponent<LoginToFacebook>().isConnectionCalled = false;
			}
		}
		else
		{
			if(FacebookManager.instance.isInviteFriendAvaiable){
			NoMessagePanel.SetActive(true);
			BtnInvite.SetActive(true);
			ToggleSelectAll.gameObject.SetActive(false);
			BtnAccept.gameObject.SetActive(false);
			MessagesPanel.parent.gameObject.SetActive(false);
			}
		}
	}
	void SendMessages(List<string> toId)
	{
		PlayerPrefs.SetInt ("LifeSentFromMessage", 1);
		string message = "Send Life!";
		// Uses the first space-separated word of the player's name.
		string msg = FacebookManager.instance.MeName.Split(' ')[0] + " Sent You A Life In Ice Cream Paradise!";
		// All asking friends are answered by one request, their ids joined with commas.
		FacebookManager.instance.SendAppRequest(message, msg, "send_life",
			string.Join(",", toId.ToArray()), OnSuccessfulMessageSent);
	}
	void OnSuccessfulMessageSent(bool isMessageSent, List<object> lstFriendIds)
	{
		if (isMessageSent)
		{
			// For each id the send returns, the first "ask_life" from that sender is deleted on
			// Facebook and removed from both lists. On failure nothing is removed, but the rows
			// are still rebuilt.
			for (int j = 0; j < lstFriendIds.Count; j++)
			{
				isInboxChanges = true;
				int dataIndex = FacebookManager.instance.lstAppRequestsData.FindIndex(f => f.sender_uid == lstFriendIds[j].ToString() && f.data.Contains("ask_life"));
				if (dataIndex > -1)
				{
					FacebookManager.instance.DeleteAppRequests(FacebookManager.instance.lstAppRequestsData[dataIndex].request_id);
					FacebookManager.instance.lstAppRequestsData.RemoveAt(dataIndex);
				}
				dataIndex = lstAppRequestData.FindIndex(f => f.sender_uid == lstFriendIds[j].ToString() && f.data.Contains("ask_life"));
				if (dataIndex > -1)
				{
					lstAppRequestData.RemoveAt(dataIndex);
				}
			}
		}
		CreateMessageContainer();
	}
}
