/*
 * Builds the episode map screen. After a short delay it clones extra map panels for episodes
 * beyond the twelve already in the container, wires each map's buttons, and fills in star totals.
 * It then places markers along each episode's Bezier path at the player's last unlocked level, or
 * at friends' levels when friends data is available. Start appends each cloned panel's spline to
 * splineList, and the star loop and SetMapForLevel both read that list by episode number minus
 * one. HandleOnFriendsLastUnlockedLevelFetched runs at the end of Start and again whenever the
 * DataBaseManager event fires while this component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using System.Linq;
using UnityEngine.UI;

public class MapProgress : MonoBehaviour {

	public BezierSpline spline;
	public Transform MapContainer; //Reference to Map
	public Transform maplevel;
	public List<BezierSpline> splineList = new List<BezierSpline>();
	/// <summary>
	/// Markers created by HandleOnFriendsLastUnlockedLevelFetched, destroyed and rebuilt each time
	/// it runs.
	/// </summary>
	List<GameObject> lstDisplayedObjects = new List<GameObject>();
	public List<Sprite> img_ComingSoon = new List<Sprite>();

	void OnEnable() {
		DataBaseManager.OnFriendsLastUnlockedLevelFetched += HandleOnFriendsLastUnlockedLevelFetched;
	}

	IEnumerator Start () {
		yield return new WaitForSeconds (0.5f);

		if (UserProfile.instance.InGameEpisodes > 12) {
			var index = UserProfile.instance.InGameEpisodes - 12;
			if (index > 0) {
				// Runs from 13 through InGameEpisodes + 1, so the last clone is a coming-soon
				// panel; with 14 episodes it clones panels 13, 14 and 15, and 15 is coming soon.
				for (int i = 13; i <= (UserProfile.instance.InGameEpisodes + 1); i++) {

					// Picks which of the twelve scene maps to copy: 13 uses map-1, and 24 gives 0,
					// which is mapped to map-12.
					int temp = i % 12;
					if (temp == 0 || temp > 12) {
						temp = 12;
					}

					var obj = Instantiate (MapContainer.Find ("map-" + temp).gameObject);
					obj.SetActive (false);

					obj.transform.SetParent (MapContainer);
					Vector3 objTemp = obj.transform.localPosition;
					objTemp.z = -0.1f;
					obj.transform.localPosition = objTemp;
					obj.transform.localScale = Vector3.one;
					// Moving the clone to first sibling puts it at the start of the container's
					// child order.
					obj.GetComponent<RectTransform> ().SetAsFirstSibling ();
					int episodeNumber = i;

					if (i <= UserProfile.instance.InGameEpisodes) {
						obj.name = "map-" + i;	
						// The first-level label assumes 20 levels per episode: episode 13 shows
						// 241.
						obj.transform.Find ("img-map-path/img-level/Text").GetComponent<Text> ().text = ((i * 20) - 19).ToString ();
						splineList.Add (obj.transform.Find ("img-map-path").GetComponent<BezierSpline> ());
					}
					else {
						obj.name = "map-" + i;	
						// Indexed by temp - 1, so img_ComingSoon needs one sprite per template map
						// (twelve).
						obj.transform.Find ("map/img-map").GetComponent<Image> ().sprite = img_ComingSoon [temp - 1];
						obj.transform.Find ("map/txt-mapname").GetComponent<LocaleText_uGUI> ().txtID = "txt_comingsoon_title";
						obj.transform.Find ("img-map-path/img-level/Text").GetComponent<Text> ().text = ((UserProfile.instance.InGameEpisodes) * UserProfile.EpisodeTotalLevels + 1).ToString ();
						splineList.Add (obj.transform.Find ("img-map-path").GetComponent<BezierSpline> ());
						obj.transform.Find ("map/star").GetComponent<Image> ().enabled = false;
						obj.transform.Find ("map/star/Text").GetComponent<Text> ().text = "???";
					}

					obj.gameObject.SetActive (true);


				}
			}
		}

		for (int i = 1; i <= (UserProfile.instance.InGameEpisodes + 1); i++) {

			Transform map = MapContainer.Find ("map-" + i);
			if (map != null)
			{

				// Copied per iteration so each button listener keeps its own episode number rather
				// than the shared loop variable.
				int MapNumber = i;
				// Map names are only set for English and unlocked episodes: episodes above
				// staticEpisodes take the name from UpdateManager's downloaded details, the rest
				// use a localized text ID.
				if(LocaleManager.instance.currentLocale.languageLocale == "EN" && i <= UserProfile.instance.InGameEpisodes)
				{
					if(MapNumber > UserProfile.instance.staticEpisodes)
					{
						int index = UpdateManager.instance.EpisodeDetails.FindIndex(o => o.EpisodeNumber == MapNumber); // find data by list id
						if(index > -1)
						{
							map.transform.Find ("map/txt-mapname").GetComponent<Text> ().text = UpdateManager.instance.EpisodeDetails[index].EpisodeName;
						}
					}
					else
					{
						map.transform.Find ("map/txt-mapname").GetComponent<Text> ().setTextWithID ("txt_Episode_"+MapNumber+"_Name");
					}
				}

				map.transform.Find ("map").GetComponent<Button> ().onClick.AddListener (() => onMapButtonPressed (MapNumber));
				map.transform.Find ("img-map-path/img-level").GetComponent<Button> ().onClick.AddListener (() => onMapButtonPressed (MapNumber));

			}

		}

		if (UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0) {
			for (int i = 1; i <= UserProfile.instance.InGameEpisodes; i++) {
				// Sums the stars of all stored levels in episode i; the displayed maximum is a
				// fixed 60.
				int totalStars = (from LevelDetails in UserProfile.LevelDetails where LevelDetails.EpisodeNumber == i select LevelDetails).ToList ().Sum (o => o.LevelStar);
				BezierSpline _spline = splineList [i - 1];
				_spline.transform.parent.Find ("map/star/Text").GetComponent<Text> ().text = totalStars + "/60";
			}
		}
		yield return new WaitForSeconds (0.5f);
		HandleOnFriendsLastUnlockedLevelFetched ();
		DataBaseManager.instance.DisableCommonSync (true);
	}

	/// <summary>
	/// Closes the current screen first, then either switches a special-episode view to the chosen
	/// unlocked episode and restarts its StateManager coroutine, or pages the episode screen to
	/// that map.
	/// </summary>
	public void onMapButtonPressed(int MapNumber) {
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			if (AudioManager.isSoundEnabled) {
				GameUIController.instance.transform.audioSource ().Play ();
			}
			StackManager.instance.OnBackButtonPressed (true);
			if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode == true) {
				if (MapNumber <= UserProfile.instance.InGameEpisodes) {
					EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = MapNumber;
					EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
					EpisodeScreenManager.instance.StartCoroutine ("StateManager");
				}
				else
				{
					EpisodeScreen.instance.onPagingButton (MapNumber);
				}
			}else {
				EpisodeScreen.instance.onPagingButton (MapNumber);
			}
		}
	}

	void OnDisable() {
		DataBaseManager.OnFriendsLastUnlockedLevelFetched -= HandleOnFriendsLastUnlockedLevelFetched;
	}

	void HandleOnFriendsLastUnlockedLevelFetched ()
	{
		foreach (var obj in lstDisplayedObjects) {
			Destroy(obj);
		}

		lstDisplayedObjects.Clear ();

		if (FacebookManager.instance.isUserLoggedIn () && FacebookManager.instance.lstPlayingFriendsData.Count > 0) {
			List<PlayingFriendsData> templist = new List<PlayingFriendsData> ();
			// Only friends whose last unlocked level is within the total level count get a marker,
			// because SetMapForLevel maps the level to an episode spline.
			List<PlayingFriendsData> lstTemp = FacebookManager.instance.lstPlayingFriendsData.FindAll (f => f.LastUnlockedLevel <= UserProfile.TotalLevels);
			templist.Clear ();
			foreach (var data in lstTemp) {
				templist.Add(new PlayingFriendsData (data.id, data.name, data.LastUnlockedLevel));
			}

			if (templist.Count > 0) {
				// Sorting puts friends on the same level next to each other, so the parentLevelNo
				// check places one marker per distinct level. For levels 5, 5, 9 it creates
				// FBLevelFRImg_2_5 with the stacked back frame shown, then FBLevelFRImg_1_9; each
				// marker shows the first friend in sorted order.
				templist = templist.OrderBy (data => data.LastUnlockedLevel).ToList ();

				int parentLevelNo = 0;
				GameObject obj = null;
				foreach (var data in templist) {

					if (parentLevelNo != data.LastUnlockedLevel) {
						parentLevelNo = data.LastUnlockedLevel;

						int totalPlayings = templist.FindAll (data1 => data1.LastUnlockedLevel == data.LastUnlockedLevel).Count;

						obj = SetMapForLevel (parentLevelNo);

						if (obj != null) {
							obj.gameObject.SetActive (false);
							if (data.isImageDownloaded) {
								obj.transform.Find ("frame/image").GetComponent<Image> ().sprite = data.sprite;
							} else {
								// When the friend's picture is not yet downloaded, a
								// FacebookImageUpdator is attached with the friend's id.
								obj.transform.Find ("frame/image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = data.id;
							}

							if (totalPlayings > 1) {
								obj.name = "FBLevelFRImg_" + totalPlayings + "_" + parentLevelNo;
								obj.transform.Find ("frame_back").gameObject.SetActive (true);
							} else {
								obj.name = "FBLevelFRImg_" + 1 + "_" + parentLevelNo;
							}

							obj.gameObject.SetActive (true);

							lstDisplayedObjects.Add (obj);
							obj = null;
						}

					}
				}
			}
		}
		else {
			// Without a logged-in user or playing friends, a single marker shows the player's own
			// last unlocked level.
			GameObject obj = SetMapForLevel (UserProfile.LastUnlokedLevel);
			if (obj != null) {
				obj.gameObject.SetActive (true);

				lstDisplayedObjects.Add (obj);
				obj = null;
			}
		}
	}

	GameObject SetMapForLevel(int levelNumber) {
		int EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber (levelNumber, string.Empty);
		var _spline = splineList [EpisodeNumber - 1];

		if (_spline != null) {

			if (levelNumber > 20) {
				// Converts a global level to its position within the episode by subtracting the
				// level counts of earlier episodes; level 45 in episode 3, after two 20-level
				// episodes, becomes 5.
				var index = UserProfile.instance.AllEpisodeLastLevelDetails.Where (details => details._episodeNumber < EpisodeNumber).Sum (details => details._totalLevelsInEpisode);
				levelNumber = levelNumber - index;
			}
			// Curve parameter is level / 20: level 5 gives 0.25 and level 20 gives 1.0 on the
			// spline.
			float timeSpentInSpline = (levelNumber * 100f) / 20f;
			timeSpentInSpline = (timeSpentInSpline / 100f);
			Vector3 position = _spline.GetPoint (timeSpentInSpline);

			var obj = Instantiate (maplevel.gameObject);
			obj.transform.SetParent (maplevel.transform.parent);
			obj.transform.localScale = Vector3.one;
			obj.transform.position = position;
			obj.name = "MapLevel-" + levelNumber;
			obj.gameObject.SetActive (true);

			// Markers past the spline's midpoint are mirrored horizontally; flipping the image as
			// well cancels the mirroring for the picture itself.
			if (timeSpentInSpline > 0.5f) {
				obj.transform.localScale = new Vector3 (-1, 1, 1);
				obj.transform.Find ("frame/image").localScale = new Vector3 (-1, 1, 1);
			}
			return obj;
		}

		return null;
	}

	public void OnCloseButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.close_button, true);
			// OnClose runs after the same 0.5 second delay used to block input, so the back
			// navigation follows the button tap animation.
			Invoke ("OnClose", 0.5f);
		}
	}

	void OnClose ()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}
}
