/*
 * Runs the popup shown when an episode unlocks. On enable it locks input briefly, fades in the
 * background and plays the unlock sound with the menu music muted, and shortly after Start it
 * fills in the header and a themed banner. The player can then share to Facebook or Twitter, and
 * each network's status field goes from 0 (not tried) to 1 (dialog opened) to 2 (posted).
 * OnDisable logs any share left at 1 as unfinished. The first posted share hides its button, and a
 * second one on the other network closes the popup. Button handlers animate the tap, lock input
 * for 0.5 s and run the real action through Invoke after the same 0.5 s.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

public class EpisodeUnlock : MonoBehaviour
{
    private Image thisCanvasGroup;
    public int episodeToUnlock;
    public AudioClip episodeUnlockSound;
    /// <summary>
    /// Becomes true after the first posted share on either network; a later posted share finds it
    /// set and closes the popup.
    /// </summary>
    private bool isOtherShare;
    private GameObject TW_Share;
	private GameObject FB_Share;

    // Share status
    private int facebooksharestatus = 0;
    private int twittersharestatus = 0;
    /// <summary>
    /// Picks the Banner_N child to show; after AfterFadeInAlpha it is in the range 1 to 12.
    /// </summary>
    private int bannerNumber = 1;

	//Episode Name List
	List<string> lstEpisodeNames = new List<string>();

    /// <summary>
    /// Fills 48 names. The lookups read entry index - 2, so episode 2 gets the first name and
    /// episode 49 the last, and they expect an episode number of at least 2.
    /// </summary>
    void Start()
    {
        lstEpisodeNames.Add("Frosting Rainbow");        lstEpisodeNames.Add("Flavor Fountains");
        lstEpisodeNames.Add("Sweet Cake Mountain");     lstEpisodeNames.Add("Jelly Falls");
        lstEpisodeNames.Add("Flavor Hills");            lstEpisodeNames.Add("Sweet Cake Forge");
        lstEpisodeNames.Add("Crumble Cake");            lstEpisodeNames.Add("Caramel Park");
        lstEpisodeNames.Add("Cake Town");               lstEpisodeNames.Add("Chocolate Twist");
        lstEpisodeNames.Add("Fudge Kingdom");           lstEpisodeNames.Add("Coconut Carnival");
        lstEpisodeNames.Add("Buttercream Avenue");      lstEpisodeNames.Add("Triple Scoop Kingdom");
        lstEpisodeNames.Add("Tasty Twists");            lstEpisodeNames.Add("Brownie Paradise");
        lstEpisodeNames.Add("Jelly Adventure");         lstEpisodeNames.Add("Cupcake Forest");
        lstEpisodeNames.Add("Cherry Lagoon");           lstEpisodeNames.Add("Caramel Meadows");
        lstEpisodeNames.Add("Praline Park");            lstEpisodeNames.Add("Marshmallow Mountain");
        lstEpisodeNames.Add("Fudge Falls");             lstEpisodeNames.Add("Coconut Delight");
        lstEpisodeNames.Add("Butterscotch Slide");      lstEpisodeNames.Add("Frosting Fountain");
        lstEpisodeNames.Add("Savory Slopes");           lstEpisodeNames.Add("Praline Path");
        lstEpisodeNames.Add("Treats Tower");            lstEpisodeNames.Add("Cake Avenue");
        lstEpisodeNames.Add("Cherry Blossom");          lstEpisodeNames.Add("Caramel Roll Park");
        lstEpisodeNames.Add("Ambrosia Bouquet");        lstEpisodeNames.Add("Caramel Courtyard");
        lstEpisodeNames.Add("Pink Fudge Falls");        lstEpisodeNames.Add("Palm Grove");
        lstEpisodeNames.Add("Praline Paradise");        lstEpisodeNames.Add("Fudge Footpath");
        lstEpisodeNames.Add("Cherry-Top Hill");         lstEpisodeNames.Add("Mt. Frosting");
        lstEpisodeNames.Add("Jelly Kingdom");           lstEpisodeNames.Add("Cake Parade");
        lstEpisodeNames.Add("Chocolate Lagoon");        lstEpisodeNames.Add("Caramel Delight");
        lstEpisodeNames.Add("Ambrosia Village");        lstEpisodeNames.Add("Fudge Forest");
        lstEpisodeNames.Add("Strawberry Falls");        lstEpisodeNames.Add("Coconut Carnival"); 
                   
        // Start runs after the first OnEnable, so the header and banner are filled 0.1 s after the
        // popup appears, while the background fade is still running.
        Invoke("AfterFadeInAlpha", 0.1f);
    }

	void OnEnable()
	{
        //Lock Input
		InputController.instance.DisableInputForDelay(0.5f);

		//Delegate FB Events
		FacebookManager.OnLoginCompleted += OnLoginCompleted;

        //after episode unlock refreshing the Unlock episode data to Get After episode Unlock animation
        PlayerPrefs.SetInt("unlockedEpisode", EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
            
        // Code to make the background black
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", "linear", "onupdate", (System.Action<System.Object>)((newVal) => {
            // iTween passes each value from 0 to 1 over 0.3 s into the BG CanvasGroup alpha.
            transform.Find("BG").GetComponent<CanvasGroup>().alpha = (float)(newVal);
        })));

		//SFX
		GameUIController.instance.UIBGSound.volume = 0;
		EpisodeScreenManager.instance.transform.audio_playOneShot(episodeUnlockSound);

        // The menu music stays silent for the length of the unlock clip, then StartBGSound sets it
        // back to 1. OnDisable also restores it in case the popup closes first.
        base.Invoke("StartBGSound", episodeUnlockSound.length);

        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;

        // This flag is set by the first posted Twitter share, which is the one that pays coins, so
        // the coin icon is hidden once that reward has been given.
        if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare",0)==1)
        {
            if (TW_Share.transform.Find("img-coin") != null)
                TW_Share.transform.Find("img-coin").gameObject.SetActive(false);
        }

        //shareLog Status set values
        twittersharestatus = 0;
        // Reset on every enable so OnDisable logs only the shares started during this showing.
        facebooksharestatus = 0;
    }

    void StartBGSound()
    {
        GameUIController.instance.UIBGSound.volume = 1;
    }

 	void AfterFadeInAlpha()
    {
        transform.Find("MainContent/PopupParticle").gameObject.SetActive(true);	

        // Episodes past the built-in count take their English name from the downloaded
        // EpisodeDetails, and the header is left unchanged if no entry matches. Other languages
        // and built-in episodes use the locale key txt_Episode_N.
        if (episodeToUnlock > UserProfile.instance.staticEpisodes)
        {
            int fEpisodeIndex = UpdateManager.instance.EpisodeDetails.FindIndex(o => o.EpisodeNumber == episodeToUnlock);

            if(fEpisodeIndex >-1)
            {
                if (LocaleManager.instance.currentLocale.languageLocale == "EN")
                {
                    transform.Find("MainContent/Top-Panel/Image-Header/Text").GetComponent<Text>().text = "Unlocked " + UpdateManager.instance.EpisodeDetails[fEpisodeIndex].EpisodeName;
                }
                else
                {
                    transform.Find("MainContent/Top-Panel/Image-Header/Text").GetComponent<Text>().setTextWithID("txt_Episode_" + episodeToUnlock);
                }
            }
           
        }
        else
        {
            transform.Find("MainContent/Top-Panel/Image-Header/Text").GetComponent<Text>().setTextWithID("txt_Episode_"+ episodeToUnlock);  
        }

        bannerNumber = episodeToUnlock;
        // Banners repeat every 12 episodes, with a remainder of 0 mapped to 12. For example,
        // episode 25 shows Banner_1 and episode 24 shows Banner_12.
        if (episodeToUnlock > 12)
        {
            bannerNumber = episodeToUnlock % 12;
            if (bannerNumber == 0 || bannerNumber > 12)
            {
                bannerNumber = 12;
            }
        }
        
        

        // If that banner child is missing, no episode name is shown.
        Transform banner = transform.Find("MainContent/Banner_" + bannerNumber);
		if ( banner != null )
		{
            int index = episodeToUnlock;
            // Names wrap every 48 episodes, and remainders 0 and 1 are raised by 48 so index - 2
            // stays inside the list. For example, episode 50 gives index 2 and the first name, and
            // episode 97 gives 49 and the last name.
            if (episodeToUnlock > 48)
            {
                index = episodeToUnlock % 48;
                if (index < 2)
                {
                    index += 48;
                }
            }
            banner.gameObject.SetActive(true);
			banner.Find("text").GetComponent<Text>().text = (lstEpisodeNames[index - 2]);
		}

    }

    public void OnshareButtonPressed(Button clickedButton)
    {
        //Lock Input 
        if (InputController.canInput)
        {
            // Tap animation first, then a 0.5 s input lock that matches the delayed call below, so
            // taps during the wait fail the canInput check.
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect, true);
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnshareButton", 0.5f);
        }
    }

    void OnshareButton()
    {
        // Without a connection only an error is shown. Without a Facebook login the connection
        // screen opens, and the share carries on from OnLoginCompleted.
        if (!UserProfile.instance.isInternetAvailable())
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
        }
        else if (FacebookManager.instance.isUserLoggedIn())
        {
            ShareDialogCalled();
        }
        else
        {
            StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
        }
    }

    void ShareDialogCalled()
    {
        // Checked again because this method also runs 1 s after every login event, including a
        // failed one.
        if (FacebookManager.instance.isUserLoggedIn())
        {
            // Status 1 marks the dialog as opened; OnShareCompleted raises it to 2 when the post
            // goes through.
            facebooksharestatus = 1;
            string bannerPath = FacebookManager.instance.FBBanner_Path + "unlock_episode_banner_" + episodeToUnlock + ".jpg";
            int index = episodeToUnlock;
            // The image number and the name index wrap differently. For episode 96 the image
            // number is 48 and the name index is 48 (list entry 46); for episode 97 the image
            // number is 1 and the name index is 49.
            if (episodeToUnlock > 48)
            {
                index = episodeToUnlock % 48;
                bannerPath = FacebookManager.instance.FBBanner_Path + "unlock_episode_banner_" + (index == 0 ? 48 : index) + ".jpg";
                if (index < 2)
                {
                    index += 48;
                }
            }
            FacebookManager.instance.ShareMessage("Episode Unlocked", "I've just unlocked " + lstEpisodeNames[index - 2] + " in Ice Cream Paradise by RV AppStudios", FacebookManager.instance.FBStoreLink, bannerPath, OnShareCompleted);
        }
    }

    void OnLoginCompleted(bool isSuccess)
    {
        // Makes the same back step as OnClose, then tries the share after 1 s; the login result
        // itself is not checked here.
        OnClose();

        Invoke("ShareDialogCalled", 1f);
    }

    void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            // A share already posted on the other network means both are done, so the popup
            // closes.
            if (isOtherShare)
		    {
				OnClose ();
		    }

			isOtherShare = true;

			FB_Share.SetActive(false);

            facebooksharestatus = 2;

            //Flurry Event
            FlurryController.instance.LogFlurryEvent("Social", "2_Facebook_Share", "Episode_Unlocked", FlurryController.AnalyticsPlatforms.Flurry);

            // Logged with the third argument false, while the first Twitter share passes true
            // along with its 5-coin reward.
            DataBaseManager.instance.InsertSharingData("EpisodeUnlock", "Facebook", false, true);
        }
    }

    public void OnTwShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            //Lock Input 
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.blue_button_type_1, true);
            Invoke("TwShare", 0.5f);
        }
    }

    void TwShare()
    {
      
        if (UserProfile.instance.isInternetAvailable())
        {
            // The login callback receives the session that posting needs; a failed login goes no
            // further.
            FacebookManager.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
            return;
        }
    }

    void onTwitterLoginSuccessfully(bool isResult, TwitterKit.Unity.TwitterSession twsession)
    {
        if (isResult)
        {
            OnSuccessfullyTwittwePost(twsession);
        }
    }

	void OnSuccessfullyTwittwePost(TwitterKit.Unity.TwitterSession twsession)
    {
        // Twitter status
        twittersharestatus = 1;

        // The message variant rotates from 1 to 3, is stored in PlayerPrefs and moves on only
        // after a successful post.
        int Getid = PlayerPrefs.GetInt("isEpisodeUnlockTwitterShareId", 1);
        string txtid = "txtTwEuMsg" + Getid;

        string messages = LocaleManager.instance.GetTextFromID(txtid);
        // Only English puts the episode name into the ### placeholder; other languages post the
        // variant text as it is.
        if (LocaleManager.instance.currentLocale.languageLocale == "EN")
        {
            int index = episodeToUnlock;
            if (episodeToUnlock > 48)
            {
                index = episodeToUnlock % 48;
                if (index < 2)
                {
                    index += 48;
                }
            }
            messages = LocaleManager.instance.GetFormattedTextFromID(txtid, new TextFormation("###",lstEpisodeNames[index - 2]));
        }

        messages = messages + " " + UserProfile.instance.TWITTERLINK;
        FacebookManager.instance.twitterInstance.PostDialog(messages, twsession, (isShare) =>
        {
            if (isShare)
            {
                twittersharestatus = 2;
                // Coins are paid once, only while this flag is still 0, which is on the first
                // posted Twitter share.
                if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare", 0) == 0)
                {
                    //Analysis
                    UserProfile.AddCurrency(5, false, "Free", null);
                    DataBaseManager.instance.InsertSharingData("EpisodeUnlock", "Twitter", true, true);

                    //Game Analytics
                    GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Source, 5, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.TwitterShare);
                }
                else
                {
                    //Log, Only shares. no coins
                    DataBaseManager.instance.InsertSharingData("EpisodeUnlock", "Twitter", false, true);
                }
                PlayerPrefs.SetInt("isEpisodeUnlockTwitterShare", 1);

                Getid = PlayerPrefs.GetInt("isEpisodeUnlockTwitterShareId", 1);
                Getid = Getid + 1;
                // Cycles 1 → 2 → 3 → 1.
                if (Getid > 3)
                {
                    Getid = 1;
                }
                PlayerPrefs.SetInt("isEpisodeUnlockTwitterShareId", Getid);

                if (isOtherShare)
				{
					OnClose ();
				}
				
				isOtherShare = true;

				TW_Share.SetActive(false);
			}
        });
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        //Lock Input
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        //Remove Listeners
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;

        // Lets the episode screen play its after-unlock animation whenever this popup is disabled,
        // whether it was closed by the button, by two posted shares or after a login.
        EpisodeScreenManager.instance.AfterUnlockAnimation();

		GameUIController.instance.UIBGSound.volume = 1;

        // Status 1 means a dialog was opened but never confirmed, so it is logged as not
        // completed; status 2 was already logged as completed.
        if (twittersharestatus == 1)
        {
            DataBaseManager.instance.InsertSharingData("EpisodeUnlock", "Twitter", false, false);
        }

        if (facebooksharestatus == 1)
        {
            DataBaseManager.instance.InsertSharingData("EpisodeUnlock", "Facebook", false, false);
        }
    }
}
