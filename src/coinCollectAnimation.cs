/*
 * Plays the treasure-box reward popup shown when an episode is completed, then grants the rewards
 * and passes control to the next screen. Start waits half a second and runs StartRewardAnimation.
 * That coroutine flies the box in from the episode map and picks the reward set: from runtime
 * episode data, from the serialized EpisodeRewardDetails, or a fixed set for special episodes. It
 * then lays the reward icons out in one or two panels and re-enables input. Button handlers drive
 * claiming, closing and Facebook or Twitter sharing. ClaimClicked is the shared flag that
 * OnBackButton reports, and CallUnlockEpisode decides whether claiming opens the episode-unlock
 * popup.
 */
using UnityEngine;
using System.Collections;
using LannoLin;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Acts as an INavigationController, answering back presses through OnBackButton.
/// </summary>
public class coinCollectAnimation : MonoBehaviour, INavigationController
{
    /// <summary>
    /// Set after a claim, after a claim deferred for lack of internet, or after a special episode's
    /// rewards were granted during the animation; OnBackButton returns it.
    /// </summary>
    bool ClaimClicked = false;
    [SerializeField]
    public List<EpisodeCompleteRewards> EpisodeRewardDetails = new List<EpisodeCompleteRewards>();
    /// <summary>
    /// Episode number used to pick rewards. The special-episode path overwrites it with 101, and
    /// ClaimClickReward hard-codes grants for 1 to 14 and falls back to EpisodeRewardDetails for
    /// any other value.
    /// </summary>
    public int RewardToShow = 1;

    public AudioClip bagTouch;
    public AudioClip bagOpen;
    public AudioClip bagZoom;
    public AudioClip rewardSound;
    public AudioClip shakeSound;
    public AudioClip bgSound;

    bool ComingFromCloseButton = true;

    /// <summary>
    /// When true, a claim opens the episode-unlock popup unless every level is already unlocked;
    /// the special-episode path clears it.
    /// </summary>
    public bool CallUnlockEpisode = true;
    /// <summary>
    /// Becomes true after the first successful share on either network, so the second success
    /// closes the popup through the stack manager.
    /// </summary>
    bool isOtherShare = false;
    /// <summary>
    /// Marks that FBShare opened the Facebook login screen, so OnLoginCompleted acts only on logins
    /// this popup started.
    /// </summary>
    bool isLoginCalled = false;
    /// <summary>
    /// Share progress per network: 0 untouched, 1 dialog requested, 2 share confirmed.
    /// </summary>
    int facebooksharestatus = 0;
    int twittersharestatus = 0;
    bool isShareClicked = false;

    void OnEnable()
    {
        // The background clip plays once per enable, and only when sound is enabled globally.
        if (AudioManager.isSoundEnabled)
        {
            EpisodeScreen.instance.transform.audioSource().PlayOneShot(bgSound);
        }
    }

    IEnumerator Start()
    {
        // Half-second pause before the reveal sequence begins.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("StartRewardAnimation");
    }

    /// <summary>
    /// Runs the reveal as a timed sequence with about 3.85 s of waits in all: box fly-in, shake and
    /// reward sound, panel fade-in, background slide and button setup, and finally input is
    /// re-enabled. The reward set is resolved here. For special episodes the rewards are also
    /// granted here rather than in ClaimClickReward.
    /// </summary>
    IEnumerator StartRewardAnimation()
    {
        //Play Animation
        Transform MainContainer = transform.Find("MegaBonus-Content/MainContent/Reward0");
        MainContainer.gameObject.SetActive(true);
        Transform RewardAnimation = MainContainer.Find("Content/rewardAnimations");
        // Keep the layout position so the box can start at the map's treasure box and tween back
        // to where it belongs.
        Vector3 positionToSet = RewardAnimation.position;
        RewardAnimation.gameObject.SetActive(true);
        RewardAnimation.position = EpisodeScreenManager.instance._container_episodeLevel.Find("Treasure_Box_Animation").position;
        // Move and scale take 0.5 s and the zoom sound fires 0.2 s in. The 0.7 s wait lets both
        // finish before the static box is swapped for the animated one.
        iTween.MoveTo(RewardAnimation.gameObject, iTween.Hash("x", positionToSet.x, "y", positionToSet.y, "time", 0.5f));
        iTween.ScaleTo(RewardAnimation.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.5f));
        Invoke("PlayBoxZoomSound", 0.2f);
        yield return new WaitForSeconds(0.7f);
        RewardAnimation.Find("animation-tresure-box").gameObject.SetActive(true);
        RewardAnimation.Find("tresure-box").gameObject.SetActive(false);
        if (AudioManager.isSoundEnabled)
        {
            EpisodeScreen.instance.transform.audioSource().PlayOneShot(shakeSound);
        }
        EpisodeCompleteRewards reward = null;
        // Runtime episodes store RewardId and RewardCount as parallel ';'-separated lists. For
        // example "1;9;3" with "2;1;4" gives power 1 x2 and power 9 x1, and drops 3. A duplicate
        // ID keeps only its first count. int.Parse throws on any empty or non-numeric entry, and
        // the counts need at least as many entries as the IDs.
        if (UserProfile.isRuntimeEpisode)
        {
            RuntimeEpisodeDetails epData = UpdateManager.instance.EpisodeDetails.Find(o => o.EpisodeNumber == RewardToShow);
            if (epData != null)
            {
                EpisodeCompleteRewards rd = new EpisodeCompleteRewards();
                rd.EpisodeNumber = RewardToShow;
                rd.RewardList = new List<EpisodeCompleteRewards.Rewards>();
                string[] _powerIDs = epData.EpisodeCompleteReward.RewardId.Split(';');
                string[] _powerCounts = epData.EpisodeCompleteReward.RewardCount.Split(';');
                for (int i = 0; i < _powerIDs.Length; i++)
                {
                    if (!rd.RewardList.Exists(o => o.PowerId == int.Parse(_powerIDs[i])) && int.Parse(_powerIDs[i]) != 3 && int.Parse(_powerIDs[i]) != 5)
                    {
                        rd.RewardList.Add(new EpisodeCompleteRewards.Rewards(int.Parse(_powerIDs[i]), int.Parse(_powerCounts[i])));
                    }
                }
                // reward stays null on this path. If the inspector list already holds an entry for
                // this episode, the Find below returns that entry instead of this one.
                EpisodeRewardDetails.Add(rd);
            }
        }
        // Special episodes use a fixed set under episode number 101 and set the one-time
        // PlayerPrefs flag. The powers are granted immediately, so the later claim and unlock
        // handling is switched off.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            RewardToShow = 101;
            EpisodeCompleteRewards rd = new EpisodeCompleteRewards();
            rd.EpisodeNumber = 101;
            rd.RewardList = new List<EpisodeCompleteRewards.Rewards>();

            // Parallel arrays: index i pairs an ID with its count, e.g. ID 2 with 3 and ID 20 with
            // 5. None of these IDs is 3, 5 or a duplicate, so the filter below keeps all seven
            // entries.
            int[] _powerIDs = new int[] { 2, 1, 7, 8, 9, 10, 20 };
            int[] _powerCounts = new int[] { 3, 1, 1, 1, 1, 1, 5 };
            PlayerPrefs.SetInt("ThemeEpisodeComplete_" + UserProfile.CurrentTheme + "_rewrads", 1);
            CallUnlockEpisode = false;
            ComingFromCloseButton = false;
            for (int i = 0; i < _powerIDs.Length; i++)
            {
                if (!rd.RewardList.Exists(o => o.PowerId == _powerIDs[i]) && _powerIDs[i] != 3 && _powerIDs[i] != 5)
                {
                    rd.RewardList.Add(new EpisodeCompleteRewards.Rewards(_powerIDs[i], _powerCounts[i]));
                }
            }
            
            // 18000 equals 60 * 60 * 5, the same life formula ClaimClickReward's fallback uses for
            // ID 20 with count 5. The other grants add the listed counts directly.
            UserProfile.instance.InFinteLife(18000);
            UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false); //Bomb
            UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 3, false); //calc
            UserProfile.instance.SetPowerCount(7, UserProfile.instance.GetPowerCount(7) + 1, false); //save moves
            UserProfile.instance.SetPowerCount(8, UserProfile.instance.GetPowerCount(8) + 1, false); //eraser
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false); //Sharpner
            UserProfile.instance.SetPowerCount(10, UserProfile.instance.GetPowerCount(10) + 1, false);
            reward = rd;

            FlurryController.instance.LogFlurryEvent("Halloween_Completed", "Regular_Levels_Completed", UserProfile.LastUnlokedLevel.ToString(), FlurryController.AnalyticsPlatforms.GoogleAmazon);
        }
        yield return new WaitForSeconds(0.6f);
        if (AudioManager.isSoundEnabled)
        {
            EpisodeScreen.instance.transform.audioSource().PlayOneShot(rewardSound);
        }
        yield return new WaitForSeconds(0.6f);
        //Play Reward Package

        //set reward items first
        Transform RewardPanel = transform.Find("MegaBonus-Content/MainContent").Find("reward-Panel");
        Transform RewardContainer = transform.Find("MegaBonus-Content/MainContent").Find("Container-Reward");


        // A non-special episode needs an entry for RewardToShow in EpisodeRewardDetails, because
        // reward.RewardList is read right after this lookup.
        if (reward == null)
        {
            reward = EpisodeRewardDetails.Find(o => o.EpisodeNumber == RewardToShow);
        }

       
        // Two or fewer rewards fit in panel-1 alone, so panel-2 is hidden.
        if (reward.RewardList.Count <= 2)
        {
            RewardPanel.Find("panel-2").gameObject.SetActive(false);
        }

        // count starts at 1, so odd positions go to panel-1 and even ones to panel-2. With four
        // rewards, the 1st and 3rd land in panel-1 and the 2nd and 4th in panel-2. With two or
        // fewer, all of them go to panel-1.
        int count = 1;
        List<Transform> RewardObjects = new List<Transform>();
        foreach (EpisodeCompleteRewards.Rewards r in reward.RewardList)
        {
            // Each reward's icon is a prebuilt child of Container-Reward named
            // MegaBonus-<PowerId>. It is reparented, not cloned, into the chosen panel.
            Transform obj = RewardContainer.Find("MegaBonus-" + r.PowerId);

            if (count%2==0 && reward.RewardList.Count>2)
            {
                obj.SetParent(RewardPanel.Find("panel-2"));
            }
            else
            {
                obj.SetParent(RewardPanel.Find("panel-1"));
            }

            obj.gameObject.SetActive(true);
            // ID 20 shows its count through the localized ribbon text instead of the plain icon
            // label.
            if (r.PowerId == 20)
            {
                //For locale support
                obj.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().PowerCount = r.Count;
                obj.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
            }
            else
            {
                obj.Find("icon/text").GetComponent<Text>().text = r.Count.ToString();
            }
            RewardObjects.Add(obj);
            count++;
        }

        // Fades the panel in over 0.5 s through its CanvasGroup alpha. The 1-to-0 tween on this
        // object only reports into OnProgress.
        iTween.ValueTo(RewardPanel.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "easetype", "linear", "onupdate", new Action<object>((newVal) =>
        {
            RewardPanel.GetComponent<CanvasGroup>().alpha = (float)newVal;
        })));

        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "OnProgress", "onupdatetarget", gameObject));

        yield return new WaitForSeconds(0.15f);

        RewardAnimation.Find("mask-object").gameObject.SetActive(false);

        // Special episodes swap the generic reward containers for the themed one.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            transform.Find("MegaBonus-Content/MainContent/Container-Reward").gameObject.SetActive(false);
            transform.Find("MegaBonus-Content/MainContent/reward-Panel").gameObject.SetActive(false);
            transform.Find("MegaBonus-Content/MainContent/Container-Reward-Theme").gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.9f);
        // Slides BgObject to local x 0, which brings its Bottom-Panel buttons into view.
        iTween.MoveTo(MainContainer.Find("BgObject").gameObject, iTween.Hash("isLocal", true, "x", 0, "time", 0.5f));

        // The special episode's rewards were already granted above. Claim is therefore replaced by
        // the share buttons and close, OnBackButton now returns true, and the map's box is
        // triggered as opened.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            MainContainer.Find("BgObject/Bottom-Panel/btn-FB-share").gameObject.SetActive(true);
            MainContainer.Find("BgObject/Bottom-Panel/btn-TW-share").gameObject.SetActive(true);
            MainContainer.Find("BgObject/Bottom-Panel/btn-claim").gameObject.SetActive(false);

            transform.Find("MegaBonus-Content/MainContent/btn-close").gameObject.SetActive(true);
            ClaimClicked = true;
            CallUnlockEpisode = false;

            Transform T = EpisodeScreenManager.instance._container_episodeLevel.Find("Treasure_Box_Animation");
            if (T != null)
            {
                T.GetComponent<Animator>().SetTrigger("box_opened");
            }
        }
       

        yield return new WaitForSeconds(0.9f);
        // Stops the box animator and starts an endless ping-pong alpha pulse on the glow, between
        // 0.3 and 0.8, taking 1.5 s each way.
        RewardAnimation.Find("animation-tresure-box").GetComponent<Animator>().enabled = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.3f, "to", 0.8f, "time", 1.5f, "easetype", "linear", "looptype", iTween.LoopType.pingPong, "onupdate", new Action<object>((newVal) =>
        {
            RewardAnimation.Find("animation-tresure-box").Find("tresure-box-glow").GetComponent<Image>().color = new Color(1f, 1f, 1f, (float)newVal);
        })));

        // Input comes back only here, after the last wait of the sequence.
        InputController.instance.EnableInput();


    }

    /// <summary>
    /// Target of the named onupdate callback of the 1-to-0 tween; the value is ignored.
    /// </summary>
    void OnProgress(float progress)
    {
    }

    void PlayBoxZoomSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            EpisodeScreen.instance.transform.audioSource().PlayOneShot(bagZoom);
        }
    }

    /// <summary>
    /// Grants the claimed rewards and records in PlayerPrefs that they were taken. It then pops the
    /// popup and either spawns the episode-unlock popup or triggers the map box as opened.
    /// OnClaimClick invokes it 0.5 s after the tap. Episodes 1 to 14 use hard-coded grants, and
    /// every other number uses EpisodeRewardDetails.
    /// </summary>
    void ClaimClickReward()
    {
        ClaimClicked = true;
        ComingFromCloseButton = false;
        //Give Reward 
        if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            PlayerPrefs.SetInt("ThemeEpisodeComplete_" + UserProfile.CurrentTheme + "_rewrads", 1);
        }
        else
        {
            // The key is per episode: RewardToShow 3 writes EpisdoeCompleteReward_3 = 1.
            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + RewardToShow + string.Empty, 1);
        }

        // Episodes 1 and 2 add powers only; 3 to 14 also call InFinteLife(60 * 60). These grants
        // are fixed here and do not read the displayed reward list.
        if (RewardToShow == 1)
        {
            //  9 Sharpner 1 , 2 Calc 2
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false);
            UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 2, false);
        }
        else if (RewardToShow == 2)
        {
            //  7 SAVE MOVES 1 ,2 Calc 1 , 1- BOMB 1 
            UserProfile.instance.SetPowerCount(7, UserProfile.instance.GetPowerCount(7) + 1, false);
            UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 1, false);
            UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false);


        }
        else if (RewardToShow == 3)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(8, UserProfile.instance.GetPowerCount(8) + 1, false);
            UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) + 1, false);
        }
        else if (RewardToShow == 4)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(10, UserProfile.instance.GetPowerCount(10) + 1, false);
            UserProfile.instance.SetPowerCount(6, UserProfile.instance.GetPowerCount(6) + 1, false);


        }
        else if (RewardToShow == 5)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false);
            UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 1, false);
        }
        else if (RewardToShow == 6)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) + 1, false);
            UserProfile.instance.SetPowerCount(7, UserProfile.instance.GetPowerCount(7) + 1, false);
        }
        else if (RewardToShow == 7)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(8, UserProfile.instance.GetPowerCount(8) + 1, false);
            UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false);

        }
        else if (RewardToShow == 8)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(6, UserProfile.instance.GetPowerCount(6) + 1, false);
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false);

        }
        else if (RewardToShow == 9)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(8, UserProfile.instance.GetPowerCount(8) + 1, false);
            UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 1, false);


        }
        else if (RewardToShow == 10)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) + 1, false);
            UserProfile.instance.SetPowerCount(10, UserProfile.instance.GetPowerCount(10) + 1, false);


        }
        else if (RewardToShow == 11)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false);
            UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false);


        }
        else if (RewardToShow == 12)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(7, UserProfile.instance.GetPowerCount(7) + 1, false);
            UserProfile.instance.SetPowerCount(6, UserProfile.instance.GetPowerCount(6) + 1, false);



        }
        else if (RewardToShow == 13)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(9, UserProfile.instance.GetPowerCount(9) + 1, false);
            UserProfile.instance.SetPowerCount(6, UserProfile.instance.GetPowerCount(6) + 1, false);


        }
        else if (RewardToShow == 14)
        {
            UserProfile.instance.InFinteLife(60 * 60);
            UserProfile.instance.SetPowerCount(7, UserProfile.instance.GetPowerCount(7) + 1, false);
            UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + 1, false);

        }
        else
        {
            // Fallback for other episodes. IDs 3 and 5 are skipped, as in the display. ID 20
            // becomes InFinteLife(3600 * Count), so Count 2 gives 7200. Every other ID adds Count
            // to the stored power count. With no entry, nothing is granted.
            EpisodeCompleteRewards rd = EpisodeRewardDetails.Find(o => o.EpisodeNumber == RewardToShow);
            if (rd != null)
            {
                foreach (EpisodeCompleteRewards.Rewards r in rd.RewardList)
                {
                    if (r.PowerId != 3 && r.PowerId != 5)
                    {
                        if (r.PowerId == 20)
                            UserProfile.instance.InFinteLife(60 * 60 * r.Count);
                        else
                            UserProfile.instance.SetPowerCount(r.PowerId, UserProfile.instance.GetPowerCount(r.PowerId) + r.Count, false);
                    }
                }
            }
        }

        //close BoxPopup first
        StackManager.instance.OnBackButtonPressed();
        /*****
        Start Unlock Episode Popup if Open
        *****/
        if (CallUnlockEpisode)
        {
            // When every level is already unlocked, no unlock popup is spawned and the map box is
            // only triggered as opened.
            if (UserProfile.LastUnlokedLevel != UserProfile.TotalLevels)
            {
                // Input is blocked for 3 s while the unlock popup spawns, and the popup is given
                // the current episode number.
                InputController.instance.DisableInputForDelay(3);
                GameObject unlockEpisode = StackManager.instance.SpawnUIScreen("EpisodeUnlockPopup");
                if (unlockEpisode)
                {
                    unlockEpisode.GetComponent<EpisodeUnlock>().episodeToUnlock = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
                }
            }
            else
            {
                Transform T = EpisodeScreenManager.instance._container_episodeLevel.Find("Treasure_Box_Animation");
                if (T != null)
                {
                    T.GetComponent<Animator>().SetTrigger("box_opened");
                }
            }
        }
        else
        {
            Transform T = EpisodeScreenManager.instance._container_episodeLevel.Find("Treasure_Box_Animation");
            if (T != null)
            {
                T.GetComponent<Animator>().SetTrigger("box_opened");
            }
        }
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Only pops the screen stack; nothing is granted here.
    /// </summary>
    public void OnCloseClick(GameObject button)
    {
        StackManager.instance.OnBackButtonPressed();
       
    }
    /// <summary>
    /// The input check plus a 0.5 s input block stops repeated taps. Online, the grant runs 0.5 s
    /// later in ClaimClickReward, after the tap animation. Offline, nothing is granted:
    /// ClaimClicked is set, the close button appears, and a claim popup opens with UnlockEpisode
    /// false.
    /// </summary>
    public void OnClaimClick(GameObject button)
    {
        //If Claim From Closed Button
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.Green_button_type_1, true);
            if (UserProfile.instance.isInternetAvailable())
            {
                Invoke("ClaimClickReward", 0.5f);
            }
            else
            {
                ClaimClicked = true;
                transform.Find("MegaBonus-Content/MainContent/btn-close").gameObject.SetActive(true);
                GameObject g = StackManager.instance.SpawnUIScreen("CommonPopup_episodeclaim");
                if (g)
                    g.GetComponent<CommonPopup_episodeClaim>().UnlockEpisode = false;


            }
        }
    }

    public void OnFbShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.blue_button_type_1, true);
            Invoke("FBShare", 0.5f);
            
        }
    }

    /// <summary>
    /// Offline, this shows the Facebook connection screen with isConnectionCalled false. Online and
    /// logged in, it shares at once. Otherwise it opens the login screen with FBLoginScreenValue 1
    /// and leaves the share to OnLoginCompleted.
    /// </summary>
    private void FBShare()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject our = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            our.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {
            isShareClicked = true;
            if (FacebookManager.instance.isUserLoggedIn())
            {
                ShareDialogCalled();
            }
            else
            {
                isLoginCalled = true;
                PlayerPrefs.SetInt("FBLoginScreenValue", 1);
                StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            }
        }
    }
  
    /// <summary>
    /// Login is checked again because OnLoginCompleted calls this even after a failed login. The
    /// status goes to 1 before the share dialog opens.
    /// </summary>
    private void ShareDialogCalled()
    {
        if (FacebookManager.instance.isUserLoggedIn())
        {
            facebooksharestatus = 1;
            string imagepath = ""+FacebookManager.instance.FBBanner_Path+ "unlock_episode_banner_special.jpg";
            string caption = LocaleManager.instance.GetTextFromID("txtFbHlownTitle");
            string message = LocaleManager.instance.GetTextFromID("txtFbHlownMsg"); ;
            FacebookManager.instance.ShareMessage(caption, message, FacebookManager.instance.FBStoreLink, imagepath, OnShareCompleted);
        }
    }

    /// <summary>
    /// Acts only for logins started by FBShare. A success pops the login screen first. In either
    /// case the flag is reset and the share is tried 1 s later, where ShareDialogCalled's own login
    /// check stops it if the login failed.
    /// </summary>
    void OnLoginCompleted(bool isSuccess)
    {
        if(isLoginCalled)
        {
            if(isSuccess)
            {
                StackManager.instance.OnBackButtonPressed();
            }
            PlayerPrefs.SetInt("FBLoginScreenValue", 0);
            Invoke("ShareDialogCalled", 1.0f);
            isLoginCalled = false;
        }
    }
    /// <summary>
    /// On success, hides the Facebook button and moves the Twitter one to (300, -84). The second
    /// network to succeed closes the popup through isOtherShare, and the share is recorded in the
    /// database.
    /// </summary>
    private void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            Transform T = transform.Find("MegaBonus-Content/MainContent/Reward0");

            T.Find("BgObject/Bottom-Panel/btn-FB-share").gameObject.SetActive(false);
            T.Find("BgObject/Bottom-Panel/btn-TW-share").GetComponent<RectTransform>().anchoredPosition = new Vector2(300f, -84f);

            if (isOtherShare)
            {
                StackManager.instance.OnBackButtonPressed();
            }
            isOtherShare = true;

            facebooksharestatus = 2;
            DataBaseManager.instance.InsertSharingData("HalloweenComplete", "Facebook", false, true);
        }
    }
    public void OnTwShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.blue_button_type_1, true);
            Invoke("TwShare", 0.5f);

        }
    }
    /// <summary>
    /// Logs in to Twitter first; the post dialog opens only from the login callback, once a session
    /// exists. Offline, an error message is shown instead.
    /// </summary>
    private void TwShare()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            FacebookManager.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    private void onTwitterLoginSuccessfully(bool isResult, TwitterKit.Unity.TwitterSession twsession)
    {
        if(isResult)
        {
            OnSuccessfullyTwittwePost(twsession);
        }
    }
    /// <summary>
    /// The post text is the localized message, a space and the Twitter link. A confirmed post
    /// mirrors OnShareCompleted with the two buttons swapped.
    /// </summary>
    private void OnSuccessfullyTwittwePost(TwitterKit.Unity.TwitterSession twsession)
    {
        twittersharestatus = 1;
        string textid = "txtTwHalloween";
        string message = LocaleManager.instance.GetTextFromID(textid)+ " " + UserProfile.instance.TWITTERLINK;
       
        FacebookManager.instance.twitterInstance.PostDialog(message, twsession, (bool isShare) =>
        {
            {
                if (isShare)
                {
                    twittersharestatus = 2;
                    DataBaseManager.instance.InsertSharingData("HalloweenComplete", "Twitter", false, true);
                    Transform T = transform.Find("MegaBonus-Content/MainContent/Reward0");
                    T.Find("BgObject/Bottom-Panel/btn-TW-share").gameObject.SetActive(false);
                    T.Find("BgObject/Bottom-Panel/btn-FB-share").GetComponent<RectTransform>().anchoredPosition = new Vector2(300f, -84f);

                    if (isOtherShare)
                    {
                        StackManager.instance.OnBackButtonPressed();
                    }
                    isOtherShare = true;
                }
            }
        });
    }
    /// <summary>
    /// False until a claim, an offline claim, or a special-episode grant sets ClaimClicked.
    /// </summary>
    public bool OnBackButton()
    {
        return ClaimClicked;
    }
}

/// <summary>
/// Serializable so that EpisodeRewardDetails can be edited in the inspector; each entry holds an
/// episode number and its PowerId/Count pairs.
/// </summary>
[System.Serializable]
public class EpisodeCompleteRewards
{
    public int EpisodeNumber;
    [SerializeField]
    public List<Rewards> RewardList = new List<Rewards>();
    public EpisodeCompleteRewards()
    {
    }
    /// <summary>
    /// Stores the given list reference as it is.
    /// </summary>
    public EpisodeCompleteRewards(int _EpisodeNumber, List<Rewards> _RewardList)
    {
        EpisodeNumber = _EpisodeNumber;
        RewardList = _RewardList;
    }
    /// <summary>
    /// One reward line. In ClaimClickReward's fallback, ID 20's Count is multiplied by 60 * 60 for
    /// InFinteLife, and IDs 3 and 5 are skipped.
    /// </summary>
    [System.Serializable]
    public class Rewards
    {
        public int PowerId;
        public int Count;
        public Rewards(int _powerId, int _count)
        {
            PowerId = _powerId;
            Count = _count;
        }
    }
}
