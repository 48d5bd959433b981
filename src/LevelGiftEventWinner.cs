/*
 * Shows the level-gift reward popup and lets the player share it on Facebook or Twitter. On enable
 * it asks LevelGiftEventController for the completed-level reward, shows one of three gift boxes,
 * reveals the matching power items with their amounts and claims the gift at once. If there are no
 * details, it pops itself off the StackManager stack. It subscribes to Facebook login results
 * while enabled and unsubscribes in OnDisable. After one Facebook share and one Twitter share both
 * succeed, it closes itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using TwitterKit.Unity;
using System;

public class LevelGiftEventWinner : MonoBehaviour, INavigationController
{
    public GameObject Giftbox_1;
    public GameObject Giftbox_2;
    public GameObject Giftbox_3;

    /// <summary>
    /// Returned by OnBackButton; it is set when OnEnable finds reward details, and again in
    /// OnClaim.
    /// </summary>
    private bool isClaimed = false;
    private GameObject TW_Share;
    private GameObject FB_Share;
    private bool isLoginClick;
    /// <summary>
    /// The first successful share on either network sets this flag; a second successful share then
    /// closes the popup. Example: Facebook share completes, so the flag is set and the Facebook
    /// button is hidden; a later Twitter share completes and OnClose runs.
    /// </summary>
    private bool isOtherShare;
    [SerializeField]
    private GameObject PowerParentObject;

    public List<GameObject> PowerContainer = new List<GameObject>();
    /// <summary>
    /// 1 for Gold, 2 for Silver and 3 for any other type; it is appended to the Twitter message ID,
    /// so Silver gives "txtRewardTwMsgGift2".
    /// </summary>
    private int levelGift=1;

    private void OnEnable()
    {
        LevelGiftEventRewards details= LevelGiftEventController.Instance.GetCompletedLevelRewardDetails();
        if(details!=null)
        {
            if(details.GiftType==LevelGiftEventController.GiftboxType.Gold)
            {
                levelGift = 1;

                Giftbox_1.SetActive(true);
                Giftbox_1.transform.parent.Find("Image-dhakkan").gameObject.SetActive(true);
            }
            else if(details.GiftType==LevelGiftEventController.GiftboxType.Silver)
            {
                levelGift = 2;

                Giftbox_2.SetActive(true);
                Giftbox_2.transform.parent.Find("Image-dhakkan").gameObject.SetActive(true);
            }
            else
            {
                levelGift = 3;

                Giftbox_3.SetActive(true);
                Giftbox_3.transform.parent.Find("Image-dhakkan").gameObject.SetActive(true);
                // Only the third box type shrinks the power row, to 0.75 scale.
                PowerParentObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }

            foreach (RewardDetails rewardsData in details.Rewards)
            {
                // Rewards are matched to objects whose name equals the reward Id as text; a reward
                // with no matching object is skipped.
                int index = PowerContainer.FindIndex(f => f.name == rewardsData.Id.ToString());
                if (index > -1)
                {
                    PowerContainer[index].SetActive(true);
                    // InfiniteLife gets an " hr" suffix, so a value of 2 shows "2 hr".
                    if (PowerContainer[index].name == "InfiniteLife")
                    {
                        PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value+" hr";
                    }
                    else
                    {
                        PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString();
                    }
                    
                }
            }
            if(AudioManager.isSoundEnabled)
                GetComponent<AudioSource>().Play();
            isClaimed = true;
            LevelGiftEventController.Instance.ClaimLevelGift();
        }
        else
        {
            // With no details the popup is popped at once, but the subscription and button lookups
            // below still run.
            OnClose();
        }

        // Paired with the removal in OnDisable, so each enable and disable cycle adds and removes
        // one handler.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
        // If Facebook is available, the coin image on the Twitter button is hidden when present;
        // otherwise both share buttons are hidden.
        if (Constants.isFacebookAvaiable)
        {
            if (TW_Share.transform.Find("container/img-coin")!=null)
            {
                TW_Share.transform.Find("container/img-coin").gameObject.SetActive(false);
            }
        }
        else
        {
            TW_Share.SetActive(false);
            FB_Share.SetActive(false);
        }
    }
    public void OnClaimPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            // The short delay lets the tap animation play. Invoke finds OnClaim by its string
            // name, so renaming that method breaks this call.
            Invoke("OnClaim", 0.3f);
        }
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            OnClose();
        }
    }
    void OnClaim()
    {
        isClaimed = true;
        LevelGiftEventController.Instance.ClaimLevelGift();
        OnClose();
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }
    void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        // The episode screen may not exist, so the tournament check runs only when it does.
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }
    void OnLoginCompleted(bool isSuccess)
    {
        // Acts only on logins started from this popup's share button. The flag is cleared after
        // any login result, whether it succeeded or not.
        if (isLoginClick && isSuccess)
        {
            StackManager.instance.OnBackButtonPressed();
            // Pops one screen off the stack, then opens the share dialog one second later.
            Invoke("ShareDialogCalled", 1f);
        }
        isLoginClick = false;
    }
    public void OnShareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect, true);
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnShareButton", 0.5f);
        }
    }
    void OnShareButton()
    {
        if (UserProfile.instance.isInternetAvailable())
        {

            if (FacebookManager.instance.isUserLoggedIn())
            {
                ShareDialogCalled();
            }
            else
            {
                // Marks the login as started here, so OnLoginCompleted can continue into sharing
                // once it succeeds.
                isLoginClick = true;
                StackManager.instance.SpawnUIScreen("Facebook-Connection");
            }
        }
        else
        {

            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    void ShareDialogCalled()
    {
        // Checks the login again because this method is also reached through the delayed Invoke
        // after a login.
        if (FacebookManager.instance.isUserLoggedIn())
        {
            List<int> FbShare = new List<int> { 1, 3, 4 };
            // The int overload of Random.Range excludes its upper bound, so index is 0 to 2. Index
            // 1 picks "level_completed_banner_3.jpg".
            int index = UnityEngine.Random.Range(0, FbShare.Count);
            string imageUrl = FacebookManager.instance.FBBanner_Path + "level_completed_banner_" + FbShare[index] + ".jpg";
            string tittle = LocaleManager.instance.GetTextFromID("txtRewardFbTitle");
            string message = LocaleManager.instance.GetTextFromID("txtRewardFbMsgGift");
            FacebookManager.instance.ShareMessage(tittle, message, FacebookManager.instance.FBStoreLink, imageUrl, OnShareCompleted);
        }
    }
    void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            if (isOtherShare)
            {
                OnClose();
            }
            isOtherShare = true;
            FB_Share.SetActive(false);
        }
    }
    public void OnTwShareClick(Button button)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button, GameUIController.ButtonTypes.blue_button_type_1, true);

            Invoke("TwShare", 0.5f);
        }
    }
    void TwShare()
    {

        if (UserProfile.instance.isInternetAvailable())
        {
            // Posting happens in the login callback; a failed login does nothing more.
            FacebookManager.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    void onTwitterLoginSuccessfully(bool isResult, TwitterSession twsession)
    {
        if (isResult)
        {
            OnSuccessfullyTwittwePost(twsession);
        }
    }
    void OnSuccessfullyTwittwePost(TwitterSession twsession)
    {

        string messageID = "txtRewardTwMsgGift"+levelGift;

        string message = LocaleManager.instance.GetTextFromID(messageID);

        // The post text is the localized message, then a space, then the Twitter link. A
        // successful post hides the Twitter button and counts toward the two-share close.
        FacebookManager.instance.twitterInstance.PostDialog(message + " " + UserProfile.instance.TWITTERLINK, twsession, (isShare) =>
        {
            if (isShare)
            {
                if (isOtherShare)
                {
                    OnClose();
                }
                isOtherShare = true;
                TW_Share.SetActive(false);
            }
        });
    }
    /// <summary>
    /// Reports isClaimed, so this stays false until the gift has been claimed.
    /// </summary>
    public bool OnBackButton()
    {
        return isClaimed;
    }
}
