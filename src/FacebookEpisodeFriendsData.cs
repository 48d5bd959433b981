/*
 * Places friend markers on the episode map at the level each Facebook friend has reached in the
 * episode now shown. Markers are rebuilt when friends' last unlocked levels are fetched, once at
 * Start after the episode number is set, and on ShowFriendsData. They are destroyed on logout.
 * Friends in the episode's level range are sorted by level. Each distinct level gets one marker,
 * parented to its "Level-N" node and placed at the start of that node's spline.
 * FacebookImageUpdator swaps in a friend's picture when FacebookManager reports that download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class FacebookEpisodeFriendsData : MonoBehaviour {
	public GameObject MultipleFriendsFrame;
	public GameObject SingleFriendFrame;
	private List<GameObject> fb_Display=new List<GameObject>();
	void OnEnable(){
		DataBaseManager.OnFriendsLastUnlockedLevelFetched+=HandleOnFriendsLastUnlockedLevelFetched;
		FacebookManager.OnLogoutCompleted+=OnLogoutCompleted;
	}

	void OnLogoutCompleted (bool obj)
    {
		DestroyAllObjects();
	}
	void OnDisable(){
		DataBaseManager.OnFriendsLastUnlockedLevelFetched-=HandleOnFriendsLastUnlockedLevelFetched;
		FacebookManager.OnLogoutCompleted-=OnLogoutCompleted;
	}
	/// <summary>
	/// Destroys every marker recorded in fb_Display, so each rebuild starts from an empty map.
	/// </summary>
	void DestroyAllObjects(){
		if (fb_Display.Count > 0) {
			foreach (GameObject gm in fb_Display) {
				Destroy (gm);
			}
		}
	}
	IEnumerator Start(){
		// The map settles its episode a frame after it opens; friends already fetched are shown then.
		yield return new WaitUntil (() => EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber > 0);
		ShowFriendsData ();
	}
	public void ShowFriendsData(){
		HandleOnFriendsLastUnlockedLevelFetched ();
	}
	void HandleOnFriendsLastUnlockedLevelFetched ()
    {
		DestroyAllObjects ();
		// Markers are built only when GetCurrentRunningSpecialTheme returns an empty string.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {
			// More than one entry is required because the player's own entry is removed by the
			// MeId filter below.
			if (FacebookManager.instance.isUserLoggedIn () && FacebookManager.instance.lstPlayingFriendsData.Count > 1) {
				var myList = new List<PlayingFriendsData> ();
				// Range of the shown episode: with 20 levels per episode, episode 3 covers levels
				// 41 to 60.
				int StartLevel = (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1) * UserProfile.EpisodeTotalLevels + 1;
				int EndLevel = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber * UserProfile.EpisodeTotalLevels;
				var mlistNew = FacebookManager.instance.lstPlayingFriendsData.FindAll (f =>
				{
					return f.LastUnlockedLevel >= StartLevel && f.LastUnlockedLevel <= EndLevel && f.id != FacebookManager.instance.MeId;
				});
				myList.Clear ();
				foreach (var list in mlistNew) {
					// Copies keep id, name and level; the marker code below reads
					// isImageDownloaded and sprite from these copies.
					myList.Add (new PlayingFriendsData (list.id, list.name, list.LastUnlockedLevel));
				}
                if (myList.Count > 0) {
					// Sorting puts equal levels together, so the levelNo check below makes one
					// marker per distinct level.
					myList = myList.OrderBy (data => {
						return data.LastUnlockedLevel;
					}).ToList ();
						
					GameObject fbLevelOb;
					int levelNo = 0;
					int episodeNo = 0;
					foreach (var mlist in myList) {
						if (levelNo != mlist.LastUnlockedLevel) {
							levelNo = mlist.LastUnlockedLevel;
							if (levelNo < UserProfile.TotalLevels) {
								// Episode of a level by rounding up: with 20 per episode, level 40
								// gives 2 and level 41 gives 3. At or past TotalLevels it is not
								// rounded up.
								int balLevel = levelNo % UserProfile.EpisodeTotalLevels == 0 ? 0 : 1;
								episodeNo = (levelNo / UserProfile.EpisodeTotalLevels) + balLevel;
							} else {
								episodeNo = (levelNo / UserProfile.EpisodeTotalLevels);
							}
							// Several friends on one level share a MultipleFriendsFrame named with
							// their count, showing the first friend's picture.
							int similarCount = myList.FindAll (data => data.LastUnlockedLevel == mlist.LastUnlockedLevel).Count;
							if (similarCount > 1) {
								fbLevelOb = (GameObject)Instantiate (MultipleFriendsFrame);
								fbLevelOb.gameObject.SetActive (false);
								fbLevelOb.name = "FBLevelFRImg_" + similarCount + "_" + levelNo;
								if (mlist.isImageDownloaded) {
									fbLevelOb.transform.Find ("user_fb_Image").GetComponent<Image> ().sprite = mlist.sprite;
								} else {
									fbLevelOb.transform.Find ("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mlist.id;
								}
							} else {
								// A lone friend on the player's own last unlocked level also gets
								// the multiple frame.
								if (levelNo == UserProfile.LastUnlokedLevel) {
									fbLevelOb = (GameObject)Instantiate (MultipleFriendsFrame);
								} else {
									fbLevelOb = (GameObject)Instantiate (SingleFriendFrame);
								}
								// The marker stays inactive until it is parented and positioned.
								fbLevelOb.gameObject.SetActive (false);
								fbLevelOb.name = "FBLevelFRImg_1_" + levelNo;
								if (mlist.isImageDownloaded) {
									fbLevelOb.transform.Find ("user_fb_Image").GetComponent<Image> ().sprite = mlist.sprite;
								} else
                                {
									fbLevelOb.transform.Find ("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mlist.id;
								}
							}
							fbLevelOb.transform.Find ("user_fb_Image").gameObject.SetActive (true);
							int levelNum = 1;
							// Level within the episode: with 20 per episode, level 45 in episode 3
							// gives 5, so "Level-5" is used.
							if (levelNo > UserProfile.EpisodeTotalLevels) {
								levelNum = levelNo - (UserProfile.EpisodeTotalLevels * (episodeNo - 1));
							} else {
								levelNum = levelNo;
							}
							// Without a level container the marker is neither parented nor tracked
							// and stays inactive.
							if (EpisodeScreenManager.instance._container_episodeLevel != null) {
								fbLevelOb.transform.SetParent (EpisodeScreenManager.instance._container_episodeLevel.transform.Find("Level-" + levelNum),false);
								// As first sibling the marker draws behind the level node's other
								// children.
								fbLevelOb.GetComponent<RectTransform> ().SetAsFirstSibling ();
								var pos = EpisodeScreenManager.instance._container_episodeLevel.transform.Find ("Level-" + levelNum).GetComponent<BezierSpline> ().GetPoint (0);
								fbLevelOb.transform.position = pos;
								fbLevelOb.transform.localScale = Vector3.one;
								fbLevelOb.gameObject.SetActive (true);
								fb_Display.Add (fbLevelOb);
								fbLevelOb = null;
							} else {
								fbLevelOb = null;
							}
						}
					}
				}
			}
		}
	}
}
/// <summary>
/// Sets its Image sprite to the friend picture for Fb_Id once FacebookManager has downloaded it.
/// OnEnable subscribes first, then checks at once in case the download already finished.
/// AddComponent on an active object runs OnEnable before Fb_Id is assigned, so that sprite comes
/// from the next download event for the id.
/// </summary>
public class FacebookImageUpdator : MonoBehaviour {
	public string Fb_Id=string.Empty;
	void OnEnable()
	{
		FacebookManager.OnImageDownloadCompleted+= OnImageDownloadCompleted;
		if(Fb_Id!=string.Empty){
			OnImageDownloadCompleted(Fb_Id);
		}
	}
	void OnDisable()
	{
		FacebookManager.OnImageDownloadCompleted-= OnImageDownloadCompleted;
	}
	void OnImageDownloadCompleted (string uid)
	{
		// Events for other ids are ignored, and so are ids missing from the list or not yet
		// downloaded.
		if (Fb_Id == uid) {
			var index=FacebookManager.instance.lstPlayingFriendsData.FindIndex(f=>f.id==uid);
			if(index >-1){
				if(FacebookManager.instance.lstPlayingFriendsData[index].isImageDownloaded){
					GetComponent<Image>().sprite=FacebookManager.instance.lstPlayingFriendsData[index].sprite;
				}
				
			}
		}
	}
}
