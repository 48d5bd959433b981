/*
 * Shows the theme gift reward screen and grants the rewards as soon as it is enabled. It stores
 * the claim flag in PlayerPrefs, adds each parsed reward to the profile and reveals the matching
 * preset reward objects at zero scale. A coroutine then plays a sound and flies a clone of each
 * reward, in shuffled order, from above into its slot through Slerp_Fountain. Share buttons are
 * hidden when Facebook is unavailable; each successful share hides its own button, and a second
 * successful share closes the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class LevelGiftEventWinnerTheme : MonoBehaviour, INavigationController
{
	#region Private Variables
        /// <summary>
        /// Flying clones are parented to this object's parent, not to the object itself.
        /// </summary>
        [SerializeField] private GameObject PowerParentObject;
		[SerializeField] private AudioClip BoxVibrateSound;
	#endregion	Private Variables

	#region Public Variables

    #region Reference Variables

        public Text levelInfoText;
        public Text rewardsText;

    #endregion

    /// <summary>
    /// Returned by OnBackButton; OnEnable and OnClaim set it to true.
    /// </summary>
    bool isClaimed;

    /// <summary>
    /// Found by path under MainContent/Bottom-Panel in OnEnable; each share button is hidden after
    /// its share succeeds.
    /// </summary>
    GameObject TW_Share;
	GameObject FB_Share;

    /// <summary>
    /// Set when the share tap opens the Facebook connection screen, so that a later successful
    /// login continues to the share dialog. It is cleared after any login result.
    /// </summary>
    bool isLoginClick;

    /// <summary>
    /// Set by the first successful share on either platform; a later successful share finds it set
    /// and closes the screen.
    /// </summary>
    bool isOtherShare;
    bool isTwitterPostDone;
    bool isFBPostDone;
    public List<GameObject> PowerContainer = new List<GameObject>();
    /// <summary>
    /// Revealed reward slots for this screen. Each slot's tag holds its reward value as text, which
    /// RewardAnim reads back to label the clones.
    /// </summary>
    List<GameObject> RewardPowers = new List<GameObject>();


    #endregion	Reference Variables 


    void OnEnable()
    {
        PlayerPrefs.SetInt("ThemeRewardsClaimed", 1);
        foreach (var rewardsData in GetLevelRewards(UserProfile.instance.themeRewards.Split(',')))
        {
            int index = PowerContainer.FindIndex((GameObject f) => (f.name == rewardsData.Id.ToString()));
            if (index > -1)
            {
                RewardPowers.Add(PowerContainer[index]);
                // The reward value is carried on the slot's tag because RewardAnim only receives
                // the GameObjects.
                RewardPowers[RewardPowers.Count - 1].tag = rewardsData.Value.ToString();
                // The slot itself is shrunk to zero; the visible reward is the clone that
                // RewardAnim flies onto the slot's position.
                PowerContainer[index].transform.localScale = Vector3.zero;
                PowerContainer[index].SetActive(true);

                if (PowerContainer[index].name == "InfiniteLife")
                {
                    PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = (rewardsData.Value) + " hr";
                }
                else
                {
                    PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString();

                }
            }
        }

        isClaimed = true;
        // Rewards are granted here, on enable, not when the claim button is pressed.
        ClaimLevelGift();
        StartCoroutine("RewardAnim");
        // Subscribed here and removed in OnDisable, so each enable and disable pair leaves exactly
        // one handler.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;

        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
        // With Facebook available, only the coin image on the Twitter button is hidden; otherwise
        // both share buttons are hidden.
        if (Constants.isFacebookAvaiable == true)
        {
            if (TW_Share.transform.Find("container/img-coin") != null)
            {
                TW_Share.transform.Find("container/img-coin").gameObject.SetActive(false);
            }
        }
        else
        {
            TW_Share.SetActive(false);
            FB_Share.SetActive(false);
        }
        FirebaseController.analytics.SetUserProperty(UserProperty.EventPlayers, UserPropertyType.Gift.ToString());
        FirebaseController.analytics.LogScreenName(ScreenName.gift_tournament_rewards.ToString());

    }

    /// <summary>
    /// Power rewards raise the matching power count by the reward value. InfiniteLife converts
    /// hours to seconds, so 2 becomes 7200. Every reward except InfiniteLife, including types with
    /// no case here, is also passed to UpdateFreePowersInLevel.
    /// </summary>
    void ClaimLevelGift()
    {
        int currGiftNo = 0;
        foreach (var rewardsData in GetLevelRewards(UserProfile.instance.themeRewards.Split(',')))
        {
            switch (rewardsData.Id)
            {
                case GameRewardType.PlusOne:
                    UserProfile.instance.SetPowerCount((int)Powers.PlusOne, UserProfile.instance.GetPowerCount((int)Powers.PlusOne) + rewardsData.Value, false);
                    break;
                case GameRewardType.hammer:
                    UserProfile.instance.SetPowerCount((int)Powers.Hammer, UserProfile.instance.GetPowerCount((int)Powers.Hammer) + rewardsData.Value, false);
                    break;
                case GameRewardType.FillTray:
                    UserProfile.instance.SetPowerCount((int)Powers.FillTray, UserProfile.instance.GetPowerCount((int)Powers.FillTray) + rewardsData.Value, false);
                    break;
                case GameRewardType.PlusPower:
                    UserProfile.instance.SetPowerCount((int)Powers.PlusPower, UserProfile.instance.GetPowerCount((int)Powers.PlusPower) + rewardsData.Value, false);
                    break;
                case GameRewardType.Rainbow:
                    UserProfile.instance.SetPowerCount((int)Powers.Rainbow, UserProfile.instance.GetPowerCount((int)Powers.Rainbow) + rewardsData.Value, false);
                    break;
                case GameRewardType.BombPlus:
                    UserProfile.instance.SetPowerCount((int)Powers.BombPlus, UserProfile.instance.GetPowerCount((int)Powers.BombPlus) + rewardsData.Value, false);
                    break;
                case GameRewardType.Rocket:
                    UserProfile.instance.SetPowerCount((int)Powers.Rocket, UserProfile.instance.GetPowerCount((int)Powers.Rocket) + rewardsData.Value, false);

                    break;
                case GameRewardType.BombStripe:
                    UserProfile.instance.SetPowerCount((int)Powers.BombStripe, UserProfile.instance.GetPowerCount((int)Powers.BombStripe) + rewardsData.Value, false);
                    break;
                case GameRewardType.InfiniteLife:
                    UserProfile.instance.InFinteLife(rewardsData.Value*3600);
                    break;
            }

            if (rewardsData.Id != GameRewardType.InfiniteLife)
            {
                UserProfile.instance.UpdateFreePowersInLevel(rewardsData.Value, true);
            }
        }
    }

    /// <summary>
    /// Parses Type_Value items such as Rocket_2 into a reward type and value, with the same format
    /// rules as the gift screen's parser.
    /// </summary>
    private List<RewardDetails> GetLevelRewards(string[] rewards)
    {
        List<RewardDetails> temp = new List<RewardDetails>();

        foreach (var reward in rewards)
        {
            temp.Add(new RewardDetails((GameRewardType)System.Enum.Parse(typeof(GameRewardType), reward.Split('_')[0]), ExtentionMenthods.TryParseInt(reward.Split('_')[1]), 0));
        }
        return temp;
    }

	/// <summary>
	/// Waits 0.6 s, plays the box sound if sound is on, and waits a further 1.9 s. It then clones
	/// each slot in shuffled order, 0.1 s apart. Each clone is centred, placed 220 units above the
	/// centre at 0.35 scale, labelled from the slot's tag and flown to the slot over 0.9 s.
	/// </summary>
	IEnumerator RewardAnim()
    {
		yield return new WaitForSeconds(0.6f);
		if(AudioManager.isSoundEnabled)
			GetComponent<AudioSource>().PlayOneShot(BoxVibrateSound);
        yield return new WaitForSeconds(1.9f);
        ShuffleGenericList<GameObject>(RewardPowers);
        foreach (var Target in RewardPowers)
        {
            // The slot's world position is captured before cloning and used as the flight target.
            Vector3 pos = Target.transform.position;
            GameObject Power = Instantiate(Target);
            Power.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
            Power.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
            Power.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
            // The (Clone) suffix is stripped so that the InfiniteLife name check below still
            // matches.
            Power.name = Power.name.Replace("(Clone)", "");
            Power.transform.SetParent(PowerParentObject.transform.parent);
            Power.transform.localScale = Vector3.one * 0.35f;
            Power.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 220, 0);
            Power.SetActive(true);
            // An override-sorting Canvas lets the clone's draw order be set apart from the parent
            // canvas.
            Power.AddComponent<Canvas>();
            Power.GetComponent<Canvas>().overrideSorting = true;
           
            if (Power.name == "InfiniteLife")
            {
                Power.transform.Find("Image/Text").GetComponent<Text>().text = (Target.tag) + " hr";
            }
            else
            {
                Power.transform.Find("Image/Text").GetComponent<Text>().text = Target.tag.ToString();
            }

            Power.gameObject.AddComponent<Slerp_Fountain>();
            // GiftNo 1 is passed, so the clone grows to full scale during the flight.
            Power.gameObject.GetComponent<Slerp_Fountain>().startAnimation(Power.transform.position, pos, Power, 0.9f, 1);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Shuffles in place. n walks down from the last index, and each position n swaps with a random
    /// index from n to the end, because Next excludes its upper bound. With three items, n = 2 can
    /// only swap with itself, n = 1 picks 1 or 2, and n = 0 picks 0, 1 or 2, giving six outcomes.
    /// </summary>
    private void ShuffleGenericList<T>(List<T> list)
    {
        System.Random r = new System.Random();
        int n = list.Count;
        T temp = default(T);
        while (n >= 1)
        {
            n--;
            int k = r.Next(n, list.Count);
            temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }

    }

    public void OnClaimPressed(Transform clickedButton)
    {
        if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton,GameUIController.ButtonTypes.Green_button_type_1);

			// OnClaim runs 0.3 s later; it sets isClaimed, calls the shared
			// LevelGiftEventController's claim and closes the screen.
			Invoke("OnClaim",0.3f);
		}
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton,GameUIController.ButtonTypes.close_button);

			OnClose();
		}
    }
    private void OnClaim()
    {
        isClaimed = true;
        Singleton<LevelGiftEventController>.Instance.ClaimLevelGift();
        OnClose();
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    void OnDisable()
    {
        // Removing the handler here pairs with the subscription in OnEnable, so no handler is left
        // attached after the screen is disabled.
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        StopCoroutine("EnableNavigationButtons");
    }

    void OnLoginCompleted(bool isSuccess)
    {
        // Continues only when the login started from this screen's share tap and succeeded. One
        // back press is sent, and the share dialog is invoked one second later.
        if (isLoginClick && isSuccess)
        {
            StackManager.instance.OnBackButtonPressed();
            Invoke("ShareDialogCalled", 1f);
        }
        isLoginClick = false;

    }

    public void OnShareButtonPressed(UnityEngine.UI.Button clickedButton)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect);
            InputController.instance.DisableInputForDelay(0.5f);

            Invoke("OnShareButton", 0.5f);
        }
    }

    void OnShareButton()
    {
        // Needs internet. A logged-in user gets the share dialog at once; otherwise the Facebook
        // connection screen opens and isLoginClick carries the intent to OnLoginCompleted.
        if (!UserProfile.instance.isInternetAvailable())
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        if (FacebookManager.instance.isUserLoggedIn())
        {
            ShareDialogCalled();
        }
        else
        {
            isLoginClick = true;
            StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
        }
    }

    private void ShareDialogCalled()
    {
        if (FacebookManager.instance.isUserLoggedIn())
        {
            // One of banners 1, 3 or 4 is picked; the int overload of Random.Range excludes its
            // maximum, so index is 0 to 2.
            List<int> CompleteBannerIndex = new List<int> { 1, 3, 4 };
            int index = UnityEngine.Random.Range(0, CompleteBannerIndex.Count);
            string FBBannerImgUrl = FacebookManager.instance.FBBanner_Path + "level_completed_banner_" + CompleteBannerIndex[index] + ".jpg";
            string fbTitle = LocaleManager.instance.GetTextFromID("txtFbHlownTitle");
            string fbDescription = LocaleManager.instance.GetTextFromID("txtFbHlownMsg");
            FacebookManager.instance.ShareMessage(fbTitle, fbDescription, FacebookManager.instance.FBStoreLink, FBBannerImgUrl, OnShareCompleted);
        }
    }

    void OnShareCompleted(bool isDone)
    {
        // Only a completed share counts toward closing; a cancelled or failed share changes
        // nothing.
        if(isDone)
        {
            if (isOtherShare)
                OnClose();

            isOtherShare = true;
            isFBPostDone = true;
            FB_Share.SetActive(false);

        }
    }


    public void OnTwShareClick(Button button)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button, GameUIController.ButtonTypes.blue_button_type_1);
            Invoke("TwShare", 0.5f);
        }
    }

    void TwShare()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // Twitter login is requested on every share tap; when it succeeds, the post dialog
            // opens with the localized message and the profile's Twitter link.
            FacebookManager.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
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
        string txtTitle = "txtTwHalloween";
        string postMessage = LocaleManager.instance.GetTextFromID(txtTitle);
        FacebookManager.instance.twitterInstance.PostDialog(postMessage + " " + UserProfile.instance.TWITTERLINK, twsession, (bool isShare) =>
        {
            if (isShare)
            {
                if (isOtherShare)
                    OnClose();
                isOtherShare = true;
                isTwitterPostDone = true;

                TW_Share.SetActive(false);
            }
        });
    }

    /// <summary>
    /// True once OnEnable has run, because isClaimed is set there.
    /// </summary>
    public bool OnBackButton(){
		return isClaimed;
	}
}
