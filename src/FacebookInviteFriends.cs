/*
 * Lists Facebook friends who can be invited as checkable rows and sends invitations to the checked
 * ones in batches of at most 50. On enable it subscribes to the manager's invitable-friends event
 * and requests the list through a zero-delay Invoke. Each list it receives replaces both the rows
 * and lstAllFriendsData. Row names end in "_" plus the entry's index, which the toggle handlers
 * parse to keep each entry's Status in step. Accept copies the checked entries into the
 * lstSendFriendData queue. SendInvitation and OnSuccessfulSent then call each other until the
 * queue is empty.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class FacebookInviteFriends : MonoBehaviour
{
	public class FriendsData
	{
		/// <summary>
		/// 1 means the friend is selected for invitation and 0 means not. Index is the entry's
		/// position in lstAllFriendsData.
		/// </summary>
		public int Status;
		public int Index;
		public string friendUid;
		public string friendName;
		public FriendsData(int status, int index, string uid, string fname)
		{
			Status = status;
			Index = index;
			friendUid = uid;
			friendName = fname;
		}
	}

	public Transform FriendsDataPanel;
	public Transform FriendDataPanelTemplate;

	/// <summary>
	/// Queue of friends still to be invited; SendInvitation removes batches from its front.
	/// </summary>
	List<FriendsData> lstSendFriendData = new List<FriendsData>();
	List<FriendsData> lstAllFriendsData = new List<FriendsData>();
	public Button BtnAccept;
	public Toggle ToggleSelectAll;
	void OnEnable()
	{
		FacebookManager.OnInvitableFriendsListReceived += OnInvitableFriendsListReceivedEvent;
		Invoke("UpdateFrindsdata", 0);
	}
	IEnumerator Start()
	{
		// One second after start, the panel is placed at z = -700 in its anchored 3D position.
		yield return new WaitForSeconds(1);
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-700);
	}
	void OnDisable()
	{
		FacebookManager.OnInvitableFriendsListReceived -= OnInvitableFriendsListReceivedEvent;
		// Only when a FrequencyManager exists, EnableInvite and then CancelInvite are called on
		// it.
		if (FrequencyManager.instance != null) {
			FrequencyManager.instance.EnableInvite ();
			FrequencyManager.instance.CancelInvite ();
		}
	}

	public void OnFriendSelectStateChanged(Toggle selectedToggle)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);

			// The row name suffix selects the entry, so "Row_4" updates lstAllFriendsData[4].
			int index = int.Parse (selectedToggle.transform.name.Split ('_') [1]);
			lstAllFriendsData [index].Status = selectedToggle.isOn ? 1 : 0;
			if (!selectedToggle.isOn) {
				ToggleSelectAll.isOn = false;
			} else {
				bool IsAllFriendsSelected = true;
				Toggle[] AllToggles = FriendsDataPanel.GetComponentsInChildren<Toggle> ();
				foreach (Toggle t in AllToggles) {
					if (!t.isOn){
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

			Toggle[]AllToggles = FriendsDataPanel.GetComponentsInChildren<Toggle>();
			foreach (Toggle t in AllToggles) {
				t.isOn = state; 
				// Status is written here too, so the data matches the toggles however their change
				// events run.
				int index = int.Parse (t.transform.name.Split ('_') [1]);
				lstAllFriendsData [index].Status = t.isOn ? 1 : 0;
			}
		}
	}
	void OnInvitableFriendsListReceivedEvent(List<InvitableFriendsData> InvitableFriendsList)
	{
		// Only rows whose names contain "_" are removed. They are deactivated first because
		// Destroy takes effect only at the end of the frame.
		foreach (Transform oldRow in FriendsDataPanel) {
			if (oldRow.name.Contains ("_")) {
				oldRow.gameObject.SetActive (false);
				Destroy (oldRow.gameObject);
			}
		}
		lstAllFriendsData.Clear ();
		// Counts only the rows actually created, so each row's suffix equals its entry's position
		// in lstAllFriendsData.
		int index = 0;
		foreach (InvitableFriendsData data in InvitableFriendsList)
		{
			if (FriendDataPanelTemplate != null) {
				Transform friendsData = Instantiate (FriendDataPanelTemplate);
				friendsData.SetParent (FriendsDataPanel, false);
				friendsData.localScale = Vector3.one;
				friendsData.name += "_" + index;
				friendsData.name = friendsData.name.Replace("(Clone)",string.Empty);
				friendsData.Find("Text-name").GetComponent<Text>().text = data.name;
				int Index = FacebookManager.instance.lstInvitableFriendsData.FindIndex(f => f.id == data.id);
				if (Index > -1) {
					if (FacebookManager.instance.lstInvitableFriendsData [Index].isImageDownloaded) {
						friendsData.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image> ().sprite = FacebookManager.instance.lstInvitableFriendsData [Index].sprite;
					} else {
						friendsData.Find("Friend-image/Image-Frame/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.instance.lstInvitableFriendsData [Index].id;
					}
				}

				// New friends start selected, with Status 1.
				lstAllFriendsData.Add(new FriendsData(1,index,data.id,data.name));
				index++;
				friendsData.gameObject.SetActive(true);
			}
		}
	}
	void OnPlayingFriendsListReceivedEvent(List<PlayingFriendsData> playingFriendsList)
	{
		foreach (PlayingFriendsData data in playingFriendsList)
		{
			if (FriendDataPanelTemplate != null) {
				Transform friendsData = Instantiate (FriendDataPanelTemplate);
				friendsData.SetParent (FriendsDataPanel, false);
				friendsData.localScale = Vector3.one;
				friendsData.Find("Text-name").GetComponent<Text>().text = data.name;
				friendsData.gameObject.SetActive(true);
			}
		}
	}
	public void OnCloseButtonPressed (Transform clickedButton){
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);

			GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.close_button, true);

			Invoke ("OnClose", 0.5f);
		}
	}
	void OnClose(){
		StackManager.instance.OnBackButtonPressed(true);
	}
	public void OnAcceptButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);

			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
			Invoke ("OnAcceptButtonClick", 0.5f);
		}
	}
	void OnAcceptButtonClick()
	{
		if (UserProfile.instance.isInternetAvailable()) {
			// Builds a new queue holding every friend currently selected.
			lstSendFriendData = lstAllFriendsData.FindAll (f => f.Status == 1);
			if (lstSendFriendData.Count > 0) {
				SendInvitation ();
			}
		}else
		{
			GameObject fConnection = StackManager.instance.SpawnUIScreen("Facebook-Connection");
			fConnection.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
	}

	void SendInvitation()
	{
		if (lstSendFriendData.Count > 0) {
			// For example, 120 queued friends are sent as 50, then 50, then 20, after which the
			// queue is empty and the loop stops.
			int maxCount = lstSendFriendData.Count;
			if (maxCount > 50) {
				maxCount = 50;
			}
			// Status is checked again because queue entries are the same objects the toggle
			// handlers update.
			var inactivePlayersIndices = lstSendFriendData.FindAll (f => f.Status == 1).Take (maxCount);
			List<string> lstFriendIds = new List<string> ();
			lstFriendIds.Clear ();
			foreach (FriendsData index in inactivePlayersIndices) {
				lstFriendIds.Add (index.friendUid);
			}
			// The first maxCount entries leave the queue whether or not the send succeeds.
			lstSendFriendData.RemoveRange (0, maxCount);
			Fb_InviteFriend (lstFriendIds);
		}
	}
	//Make a FB call to invite the friend using SDK
	void Fb_InviteFriend(List<string> friendId)
	{
		string message = "Invite Friends!";
		string msg = FacebookManager.instance.MeName.Split(' ')[0] + " has invited you to play Ice Cream Paradise!";
		// One request covers the whole batch, with ids joined by commas and "invite" as its data.
		FacebookManager.instance.SendAppRequest(message, msg, "invite",
			string.Join(",", friendId.ToArray()), OnSuccessfulSent);
	}
	void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds)
	{
		if (isRequestSent)
		{

			if (lstSendFriendData.Count < 0)
			{
				OnSelectAllButtonPressed(true);
			}
		}
		else
		{
			// A failed send drops all remaining batches.
			lstSendFriendData.Clear();
		}
		// Both outcomes try the next batch after 0.5 s; with an empty queue SendInvitation does
		// nothing.
		Invoke("SendInvitation", 0.5f);
	}
	void UpdateFrindsdata()
	{
		// The result arrives through OnInvitableFriendsListReceived, which OnEnable subscribed to.
		FacebookManager.instance.GetInvitableFriendsList();
	}
}
