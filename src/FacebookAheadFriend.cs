/*
 * Shows a panel comparing the player with a friend they passed on the current level, or with all
 * friends, and shares that result to Facebook. SetAhedadFriendData fills in the player's and one
 * friend's picture and first name after a short delay. It keeps LevelNo, isAheadAll, FriendName
 * and friendId for the share step. A share press locks input and requests a post image, then three
 * seconds later checks internet and login and either opens a connection screen or sends a share
 * built from those fields. An orientation handler, subscribed only while enabled, scales
 * MainContent to 0.8 in LandscapeLeft and to 1 otherwise.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class FacebookAheadFriend : MonoBehaviour {
	private bool isAheadAll;
	private int LevelNo;
	private string FriendName=string.Empty;
	private string friendId=string.Empty;
	public GameObject beatingFriend;
	public GameObject beatedFriend;
	void OnEnable(){
		OrientationDetector.OnOrientationChanged+=HandleOnOrientationChangedLevelComplete;
  	}
	/// <summary>
	/// The orientation event only reports later changes, so the scale for the orientation already
	/// in effect is applied here.
	/// </summary>
	void Start ()
    {
		if(OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeLeft)
        {
			transform.Find("MainContent").localScale =new Vector3(0.8f,0.8f,1);
		}else{
			transform.Find("MainContent").localScale =Vector3.one;
		}
	}
	void HandleOnOrientationChangedLevelComplete (ScreenOrientation obj){
		if(obj==ScreenOrientation.LandscapeLeft){
			transform.Find("MainContent").localScale =new Vector3(0.8f,0.8f,1);
		}else{
			transform.Find("MainContent").localScale =Vector3.one;
		}
	}
	void OnDisable(){
		OrientationDetector.OnOrientationChanged -=HandleOnOrientationChangedLevelComplete;
	}
	/// <summary>
	/// _levelNo is not used; the coroutine reads the level from UserProfile.CurrentLevel.
	/// </summary>
	public void SetAhedadFriendData(int _levelNo,bool _isAheadAll){
		StartCoroutine(AhedadFriendWithDelay(_levelNo,_isAheadAll));

	}
	private IEnumerator AhedadFriendWithDelay(int _levelNo,bool _isAheadAll){
		// All fields are set only after this 0.1 s wait, so they are still empty right after
		// SetAhedadFriendData returns.
		yield return new WaitForSeconds(0.1f);
		isAheadAll= _isAheadAll;
		LevelNo = UserProfile.CurrentLevel;
		// The player's own entry supplies the picture; if it isn't downloaded yet, a
		// FacebookImageUpdator fills it when the download event for MeId arrives.
		int index1 = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f=>f.id==FacebookManager.instance.MeId);
		if(FacebookManager.instance.lstPlayingFriendsData[index1].isImageDownloaded){
			beatingFriend.transform.Find("Image-Profilepic").GetComponent<Image>().sprite=FacebookManager.instance.lstPlayingFriendsData[index1].sprite;
		}
		else{
			 beatingFriend.transform.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id=FacebookManager.instance.MeId;
		}
		// Only the text before the first space is shown, e.g. "First Last" becomes "First".
		string name = FacebookManager.instance.MeName.Split (' ') [0];
		beatingFriend.transform.Find("Text-Name").GetComponent<Text>().text=name;

		// The first friend, other than the player, whose LastUnlockedLevel equals the current
		// level is shown, and the loop breaks after it. If none matches, FriendName and friendId
		// stay empty.
		if(!isAheadAll){
			var myList = FacebookManager.instance.lstPlayingFriendsData.FindAll(data =>
				{
					return data.LastUnlockedLevel == LevelNo && data.id!=FacebookManager.instance.MeId;
				});
			foreach(var list in myList)
			{
				PlayingFriendsData friend = list;
				FriendName = friend.name.Split (' ') [0];
				name=FriendName;
				if(friend.isImageDownloaded)
				{
					beatedFriend.transform.Find("Image-Profilepic").GetComponent<Image>().sprite=friend.sprite;
				}else{
					 beatedFriend.transform.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id=friend.id;
				}
				friendId=friend.id;
				beatedFriend.transform.Find("Text-Name").GetComponent<Text>().text=name;
				break;
			}
		}
	}
	public void OnShareButtonPressed(Button clickedButton){
		if (InputController.canInput) {
			// The 3.5 s input lock outlasts the 3 s Invoke, so extra taps can't queue a second
			// share.
			InputController.instance.DisableInputForDelay (3.5f);
			GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.Green_button_type_1,true);
			FacebookManager.instance.SetFBPostImage ("ahead_single", friendId);
			Invoke ("ShareButtonClickCalled", 3f);
		}
	}
	void ShareButtonClickCalled(){
		// Without internet the connection screen opens with isConnectionCalled set false; when
		// logged out it opens without touching that flag.
		if(!UserProfile.instance.isInternetAvailable()){
			GameObject fbLoginPopup=StackManager.instance.SpawnUIScreen ("Facebook-Connection",false,0.5f);
			fbLoginPopup.GetComponent<LoginToFacebook>().isConnectionCalled=false;
		}
		else if (FacebookManager.instance.isUserLoggedIn ()) {
			ShareDialogCalled ();
		} else {
			StackManager.instance.SpawnUIScreen ("Facebook-Connection",false,0.5f);
		}
	
	}
	void OnLoginCompleted(bool isSuccess){
		// isSuccess is ignored; the login check in ShareDialogCalled decides whether anything is
		// shared.
		Invoke ("ShareDialogCalled", 0.5f);
	}
	void ShareDialogCalled(){
		if (FacebookManager.instance.isUserLoggedIn () ){
			string title=string.Empty;
			string description = string.Empty;
			string image_url = string.Empty;
			if(isAheadAll)
			{
				description = "Passed level " + LevelNo + " and got ahead of all friends.";
				title = "Yeah! I got ahead of all friends";
				// The int overload of Random.Range excludes its upper bound, so one of banners 1
				// to 4 is picked.
				int newcount=UnityEngine.Random.Range(1,5);
				if(newcount>4||newcount<1)
				{
					newcount=4;
				}
				image_url=FacebookManager.instance.FBBanner_Path+"level_completed_banner_"+newcount+".jpg";
			}
			else{
				description = "Passed Level " + LevelNo + " and got ahead of you.";
				title = "Yeah! I got ahead of " + FriendName;
				// The single-friend image is addressed by the player's id and friendId.
				image_url = "https://images.example/fbimage/ahead_single_" + FacebookManager.instance.MeId + "_" + friendId + ".png";
			}
			// The indicator is stopped in OnShareCompleted on both outcomes.
			StartLoadingIndicator ();
			FacebookManager.instance.ShareMessage (title, description, FacebookManager.instance.FBStoreLink, image_url, OnShareCompleted);
		}
	}
	void OnShareCompleted(bool isDone){
		StopLoadingIndicator ();

		// The panel closes only on a completed share; on failure it stays open so the player can
		// retry.
		if (isDone) {
			OnClose ();
				OrientationDetector.instance.DebugLogError("Share Completed");
		} else {
			OrientationDetector.instance.DebugLogError("Share not Completed");
		}
	}
	void StartLoadingIndicator(){
		DataBaseManager.instance.EnableCommonSync(true,UserProfile.DefaultThresoldTime);
	}
	void StopLoadingIndicator(){
		DataBaseManager.instance.DisableCommonSync(false);
	}
	public void OnCloseButtonPressed(Transform clickedButton){
		if (InputController.canInput) {
			// The 0.5 s input lock matches the 0.5 s delay before OnClose.
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.close_button,true);
			Invoke ("OnClose", 0.5f);
		}
	}
	void OnClose(){
		StackManager.instance.OnBackButtonPressed(true);
	}
}
