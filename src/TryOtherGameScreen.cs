/*
 * Builds a scrolling list of cross-promotion banners when the screen is enabled, one for each
 * entry in UserProfile.SpotAdPriorityList, with sprites taken from CrossPromotionBannerManager's
 * sprite list. Games with several sprites show the next one on each showing, using a counter kept
 * in PlayerPrefs. Tapping a banner records the sprite it showed, then after half a second opens
 * the game's store page and closes the screen through StackManager. On disable, the view and any
 * click are reported to DataBaseManager. The object's name picks the layout:
 * "TryOtherGameScreenLC" adds indicator circles, and "TryOtherGameScreen" rearranges its grid when
 * the orientation changes.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class TryOtherGameScreen : MonoBehaviour 
{

    /// <summary>
    /// Holds the most recently instantiated banner while SetBanners loops, so it is reassigned on
    /// every iteration.
    /// </summary>
    private GameObject gamebanner;
    private GameObject indexcircle;
    public GameObject GameBanner;
    public GameObject IndexCircle;
    public GameObject gamePanel;
    public GameObject circlePanel;
    public Sprite circleEnable;
    public Sprite circleDisable;
	public ScrollRect scrollRect;
    /// <summary>
    /// Index into lstSpotAdsDisplay of the tapped game; set by OnDownloadPressed and read later by
    /// the delayed OnDownload, and -1 until a banner is tapped.
    /// </summary>
    private int Click_Index = -1;
	private int testInt;
    /// <summary>
    /// Set by SetBanners to "PopupViewedFromLC" or "PopupViewedFromEpisode" depending on the
    /// layout, and stays empty if no banner had any sprite.
    /// </summary>
    private string popupName				=  string.Empty;
    /// <summary>
    /// Sprite name of the tapped banner; left empty when nothing was tapped, which OnDisable uses
    /// to decide whether to report a click.
    /// </summary>
    private string clickedBannerName		=  string.Empty;

    void OnEnable()
    {
		// Removed again in OnDisable, so a hidden screen does not react to orientation events.
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnScreenOrientationChange;

        SetBanners();

		// The event only fires on a change, so the current orientation's layout is applied once
		// here.
		StartCoroutine("ChangelayoutGroup", OrientationDetector.instance.currentOrientation);
    }

    private void OnDisable()
    {
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnScreenOrientationChange;

		string _clickedBannerName = string.IsNullOrEmpty(clickedBannerName) ? string.Empty : clickedBannerName;

        // The view is reported on every disable, whether or not a banner was tapped.
        DataBaseManager.instance.UpdateIndividualDataForSpotAdPopupViewed(popupName, _clickedBannerName);

        if (_clickedBannerName != string.Empty || !string.IsNullOrEmpty(_clickedBannerName))
        {
            DataBaseManager.instance.UpdateIndividualDataForSpotAdBannerClicked(popupName, _clickedBannerName);
        }       
    }

	void OrientationDetector_OnScreenOrientationChange (ScreenOrientation obj)
    {
		StartCoroutine("ChangelayoutGroup", obj);
    }
    /// <summary>
    /// Indexes lstSpotAdsDisplay with the same i as SpotAdPriorityList, so both lists are expected
    /// to share order and length.
    /// </summary>
    void SetBanners()
    {
        for (int i = 0; i < UserProfile.SpotAdPriorityList.Count; i++)
        {

            gamebanner = Instantiate(GameBanner) as GameObject;
            // Naming the banner after the game lets the Find paths below and OnDownloadPressed
            // locate it by name.
            gamebanner.name = UserProfile.SpotAdPriorityList[i].GameName;
            gamebanner.transform.SetParent(gamePanel.transform);
            gamebanner.transform.localScale = new Vector3(1, 1, 1);
            gamebanner.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            if (transform.name == "TryOtherGameScreenLC")
            {
                indexcircle = Instantiate(IndexCircle) as GameObject;
                indexcircle.name = "Circle" + i;
                indexcircle.transform.SetParent(circlePanel.transform);
                indexcircle.transform.localScale = new Vector3(1, 1, 1);
                indexcircle.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                // The first circle starts highlighted and the others dimmed.
                if (i == 0)
                {
                    indexcircle.transform.GetComponent<Image>().sprite = circleEnable;
                }
                else
                {
                    indexcircle.transform.GetComponent<Image>().sprite = circleDisable;
                }
            }
                
            if(Singleton<SpotAdsManager>.Instance.lstSpotAdsDisplay[i].isApplicationInstall == true)
            {
                gamePanel.transform.Find(UserProfile.SpotAdPriorityList[i].GameName + "/btn-download/Text").GetComponent<Text>().setTextWithID("txtPlayNow1");
            }
			// If the total image count across all sprite entries differs from the expected
			// download count, the sprites are reloaded. Every banner and circle built so far is
			// destroyed, including this iteration's, and the whole build is retried after 0.3
			// seconds.
			var integer = Singleton<CrossPromotionBannerManager>.Instance.spotAdSpriteList.Sum(f => f.ImageList.Count);
			if (integer != DataBaseManager.instance.numberOfImagesToDownload)
			{
				Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
				foreach (Transform child in gamePanel.transform)
				{
					Destroy(child.gameObject);
				}
				if (transform.name == "TryOtherGameScreenLC") 
				{
					foreach (Transform child in circlePanel.transform) 
					{
						Destroy (child.gameObject);
					}
				}

				Invoke ("SetBanners", 0.3f);
				break;
			}
            List<SpotAdIconAndBanner> tmpBannerList = Singleton<CrossPromotionBannerManager>.Instance.spotAdSpriteList.FindAll(f =>  f.ImageType == "Banner");
            if (tmpBannerList != null)
            {
                // A game with no matching banner entry ends up with a null list and is hidden
                // below.
                SpotAdIconAndBanner tmpBanner = tmpBannerList.Find(f => f.GameName == UserProfile.SpotAdPriorityList[i].GameName);
                List<Sprite> BannerList = tmpBanner != null ? tmpBanner.ImageList : null;

                if (BannerList != null && BannerList.Count > 1)
                {
                    if (transform.name == "TryOtherGameScreenLC")
                    {
                        popupName = "PopupViewedFromLC";
                        // The counter is per game name and shared by both layouts. With 3 sprites
                        // it runs 1, 2, 3, and the next showing reaches 4, which resets it to 1,
                        // so sprite indices cycle 0, 1, 2, 0.
                        int lastIndex = PlayerPrefs.GetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), 0);
                        lastIndex++;
                        PlayerPrefs.SetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), lastIndex);
                        if (lastIndex >= BannerList.Count + 1)
                        {
                            lastIndex = 1;
                            PlayerPrefs.SetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), lastIndex);

                        }
                        // The LC layout shows the sprite on the banner's own Image and the other
                        // layout on a child "Image". OnDownloadPressed reads it back from the same
                        // place.
                        gamebanner.GetComponent<Image>().sprite = BannerList[lastIndex - 1];
                    }
                    else
                    {
                        popupName = "PopupViewedFromEpisode";
                        int lastIndex = PlayerPrefs.GetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), 0);
                        lastIndex++;
                        PlayerPrefs.SetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), lastIndex);
                        if (lastIndex >= BannerList.Count + 1)
                        {
                            lastIndex = 1;
                            PlayerPrefs.SetInt("LastIndexOfBanner_" + (UserProfile.SpotAdPriorityList[i].GameName).ToString(), lastIndex);

                        }
                        gamebanner.transform.Find("Image").GetComponent<Image>().sprite = BannerList[lastIndex - 1];
                    }
                    // This local copy makes each listener capture this iteration's banner rather
                    // than the gamebanner field, which the next iteration reassigns.
                    Transform temp = gamebanner.transform;
                    // Both the download button and the whole banner call the same handler.
                    gamebanner.transform.Find("btn-download").GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));
                    gamebanner.transform.GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));
                }
                else if (BannerList != null && BannerList.Count == 1)
                {
                    if (transform.name == "TryOtherGameScreenLC")
                    {
                        popupName = "PopupViewedFromLC";
                        gamebanner.GetComponent<Image>().sprite = BannerList[0];
                    }
                    else
                    {
                        popupName = "PopupViewedFromEpisode";
                        gamebanner.transform.Find("Image").GetComponent<Image>().sprite = BannerList[0];
                    }
                    Transform temp = gamebanner.transform;
                    gamebanner.transform.Find("btn-download").GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));
                    gamebanner.transform.GetComponent<Button>().onClick.AddListener(() => OnDownloadPressed(temp));

                }
                else
                {
                    // Games with no sprites are hidden rather than shown blank.
                    gamebanner.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Disables input for 0.5 seconds so a double tap is ignored. It finds the game by matching the
    /// banner's object name, which is the GameName, against ApplicationName in lstSpotAdsDisplay.
    /// </summary>
    public void OnDownloadPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            // The tap feedback is played on the banner's first child.
            GameUIController.instance.OnButtonTap(clickedButton.GetChild(0), GameUIController.ButtonTypes.None, true);
            Click_Index = Singleton<SpotAdsManager>.Instance.lstSpotAdsDisplay.FindIndex(f => f.ApplicationName == clickedButton.name);

            string gameName = Singleton<SpotAdsManager>.Instance.lstSpotAdsDisplay[Click_Index].ApplicationName;

            if (transform.name == "TryOtherGameScreenLC")
            {
                clickedBannerName = (gamePanel.transform.Find(gameName).GetComponent<Image>().sprite).name;
            }
            else
            {
                clickedBannerName = (gamePanel.transform.Find(gameName + "/Image").GetComponent<Image>().sprite).name;
            }

            if (Click_Index > -1)
            {
                // The 0.5-second delay matches the input lock; OnDownload then uses the
                // Click_Index stored here.
                Invoke("OnDownload", 0.5f);
            }
        }
    }
    void OnDownload()
    {
       
        // Opens the Google Play details page for the tapped game's PackageName.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" +
            Singleton<SpotAdsManager>.Instance.lstSpotAdsDisplay[Click_Index].PackageName);
        Singleton<SpotAdsManager>.Instance.DisplayIndexinScreen(true);
        // Closes at once instead of going through OnClosePressed, since the delay already happened
        // before this call.
        OnClose();
    }
    /// <summary>
    /// Applies the same 0.5-second input lock and delay as a banner tap before closing.
    /// </summary>
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed (true);
    }
	    
    /// <summary>
    /// If the file exists under persistentDataPath, its bytes are decoded into a texture. The
    /// sprite is cut at 562×224 from the bottom-left pivot at 1 pixel per unit. Otherwise a
    /// download is requested and an empty Sprite is returned.
    /// </summary>
    Sprite GetSpriteFromPath(string fileName)
    {
        if (Singleton<CrossPromotionBannerManager>.Instance.CheckIfBannerExists(fileName) == true)
        {

            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
            Texture2D texture = new Texture2D(562, 224, TextureFormat.RGB24, false);
            texture.filterMode = FilterMode.Trilinear;
            texture.LoadImage(bytes);
            Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, 562, 224), new Vector2(0, 0), 1f);
            return sprite;
        }
        else
        {
            DataBaseManager.instance.DownloadSpotAdBanners(fileName);
            return new Sprite();
        }
    }

	/// <summary>
	/// Only the "TryOtherGameScreen" layout changes. LandscapeLeft gives two fixed rows that scroll
	/// horizontally, anchored at the left middle. Any other orientation, LandscapeRight included,
	/// gives one column that scrolls vertically from the top centre.
	/// </summary>
	IEnumerator ChangelayoutGroup(ScreenOrientation obj)
	{
		if (transform.name == "TryOtherGameScreen") 
		{
			if (obj == ScreenOrientation.LandscapeLeft) 
			{	
				gamePanel.transform.GetComponent<RectTransform>().pivot = new Vector2 (0.0f, 0.5f);
				gamePanel.transform.GetComponent<RectTransform>().anchorMin = new Vector2 (0.0f, 0.5f);
				gamePanel.transform.GetComponent<RectTransform>().anchorMax = new Vector2 (0.0f, 0.5f);
				gamePanel.transform.localPosition = new Vector3 (0f, 10f, 0f);
				gamePanel.transform.GetComponent<GridLayoutGroup> ().spacing = new Vector2 (0f, 0f);

				gamePanel.GetComponent<GridLayoutGroup> ().constraint = GridLayoutGroup.Constraint.FixedRowCount;
				gamePanel.GetComponent<GridLayoutGroup> ().constraintCount = 2;
				gamePanel.transform.localScale = new Vector3 (0.96f, 0.98f, 1f);
				scrollRect.transform.GetComponent<RectTransform>().offsetMin = new Vector2 (22f, 35f);
				scrollRect.transform.GetComponent<RectTransform>().offsetMax = new Vector2 (-22f, -75f);
				scrollRect.vertical = false;
				scrollRect.horizontal = true;
				yield return new WaitForEndOfFrame ();
			} 
			else 
			{
				gamePanel.transform.GetComponent<RectTransform>().pivot = new Vector2 (0.5f, 1.0f);
				gamePanel.transform.GetComponent<RectTransform>().anchorMin = new Vector2 (0.5f, 1.0f);
				gamePanel.transform.GetComponent<RectTransform>().anchorMax = new Vector2 (0.5f, 1.0f);
				gamePanel.transform.localPosition = new Vector3 (0f, 0f, 0f);
				// With exactly four games, the rows overlap by 15 units; otherwise they get 5
				// units of spacing.
				if (UserProfile.SpotAdPriorityList.Count == 4) 
				{
					gamePanel.transform.GetComponent<GridLayoutGroup> ().spacing = new Vector2 (0f, -15f);
				} else {
					gamePanel.transform.GetComponent<GridLayoutGroup> ().spacing = new Vector2 (0, 5f);
				}
				gamePanel.GetComponent<GridLayoutGroup> ().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
				gamePanel.GetComponent<GridLayoutGroup> ().constraintCount = 1;
				gamePanel.transform.localScale = new Vector3 (1f, 1f, 1f);

				scrollRect.transform.GetComponent<RectTransform>().offsetMin = new Vector2 (0f, 50f);
				scrollRect.transform.GetComponent<RectTransform>().offsetMax = new Vector2 (0f, -75f);
				scrollRect.vertical = true;
				scrollRect.horizontal = false;
				yield return new WaitForEndOfFrame ();
			}
		}
	}
}
