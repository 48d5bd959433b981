/*
 * Runs the end-of-tournament winner popup. Start plays a sound, reads the user's rank and total
 * score from the StarTournamentController singleton, turns on and labels the reward entries set up
 * for that rank, and picks a badge. After one second it moves the panel to z -1500. The button
 * handlers lock input and run OnClose or OnClaim half a second later through Invoke. OnClaim needs
 * a connection, shows a loading bar, and on a successful claim adds the rank's powers and timed
 * infinite life before popping the screen. OnClaim reuses the CurrentRank that Start stored.
 */
using Firebase.Analytics;
using LannoLin;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarTournament_winner : MonoBehaviour
{
    public int CurrentRank;
    public int blastCount;
    public List<Sprite> BadgeSprites;
    public Transform ObjectsContainer;
    public Transform badge;

    public AudioClip a_winner;

    public GameObject loadingBar;

    /// <summary>
    /// Each entry is matched by its Rank, and Find takes the first match, so a duplicate rank is
    /// ignored.
    /// </summary>
    [SerializeField]

    public List<TournamentRewardDetails> Tournament_Reward = new List<TournamentRewardDetails>();


    IEnumerator Start()
    {
        InputController.instance.DisableInputForDelay(1);
        if (AudioManager.isSoundEnabled)
        {
            GameUIController.instance.transform.GetComponent<AudioSource>().PlayOneShot(a_winner);
        }

        CurrentRank = Singleton<StarTournamentController>.Instance.UserRank;
        blastCount = Singleton<StarTournamentController>.Instance.TournamentTotalScore;
        // A rank of 0 skips rewards and badge, leaving only the delay and reposition.
        if (CurrentRank != 0)
        {
            TournamentRewardDetails RewardItem = Tournament_Reward.Find(o => o.Rank == CurrentRank);
            if (RewardItem != null)
            {
                foreach (var item in RewardItem.RewardList)
                {
                    // Every PowerId in the rank's list needs a child named after it, so PowerId 3
                    // looks up "Reward-3".
                    Transform rewardItem = ObjectsContainer.Find("Reward-" + item.PowerId);
                    rewardItem.gameObject.SetActive(true);
                    if (item.PowerId == 20)
                    {
                        // Ranks 4 to 6 always show "30m", whatever the Count. Other ranks show
                        // Count + "h", so Count 2 shows "2h". This matches the 1800 and 3600
                        // multipliers in OnClaim.
                        if (CurrentRank >= 4 && CurrentRank <= 6)
                        {
                            rewardItem.Find("power_bg/icon/txt-value").GetComponent<Text>().text = "30m";
                        }
                        else
                        {
                            rewardItem.Find("power_bg/icon/txt-value").GetComponent<Text>().text = item.Count + "h";
                        }
                    }
                    else
                    {
                        rewardItem.Find("icon/text").GetComponent<Text>().text = item.Count.ToString();
                    }
                }
            }

            // Ranks 1 to 3 map to sprites 0 to 2, so rank 2 uses BadgeSprites[1]. Rank 4 and above
            // share the last sprite.
            if (CurrentRank < 4)
            {
                badge.GetComponent<Image>().sprite = BadgeSprites[CurrentRank - 1];
            }
            else
            {
                badge.GetComponent<Image>().sprite = BadgeSprites[BadgeSprites.Count - 1];
            }

            badge.Find("txt-badge").GetComponent<Text>().text = CurrentRank.ToString();
            badge.parent.Find("reward-panel/txt-blastCount").GetComponent<Text>().text = blastCount.ToString();
        }

        yield return new WaitForSeconds(1f);
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -1500);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
        // The half-second wait matches the input lockout above.
        Invoke("OnClose", 0.5f);

    }

    public void OnClaimPressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2);
        Invoke("OnClaim", 0.5f);

    }

    void ShowLoading()
    {
        if (loadingBar != null)
        {
            // The 15-second timeout hides the bar if the claim callback never arrives.
            Invoke("FinishLoading", 15f);
            loadingBar.gameObject.SetActive(true);
        }
    }
    void FinishLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.gameObject.SetActive(false);
            // Cancels the pending timeout once the bar is hidden early.
            CancelInvoke("FinishLoading");
        }
    }

    void OnClaim()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            // Clears the lockout set by OnClaimPressed, since no claim is made here.
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        ShowLoading();
        Singleton<StarTournamentController>.Instance.CallClaim((item) =>
        {
            FinishLoading();
            if (item == DataBaseManager.RequestStatus.Success)
            {
                if (CurrentRank != 0)
                {
                    TournamentRewardDetails RewardItem = Tournament_Reward.Find(o => o.Rank == CurrentRank);
                    int count = 0;
                    if (RewardItem != null)
                    {
                        foreach (var item1 in RewardItem.RewardList)
                        {
                            // Rewards with PowerId up to 10 add to the stored power count. How
                            // many there are is passed on to UpdateFreePowersInLevel.
                            if (item1.PowerId <= 10)
                            {
                                count++;
                                UserProfile.instance.SetPowerCount(item1.PowerId, UserProfile.instance.GetPowerCount(item1.PowerId) + item1.Count);
                            }
                            else if (item1.PowerId == 20)
                            {
                                
                                // The life time is in seconds. For ranks 4 to 6, Count 1 gives
                                // 1800, which is 30 minutes. For other ranks, Count 2 gives 7200,
                                // which is two hours.
                                if (CurrentRank >= 4 && CurrentRank <= 6)
                                {
                                    // Infinite timer for 30 mins

                                    UserProfile.instance.InFinteLife(item1.Count * 1800);

                                }
                                else
                                {
                                    UserProfile.instance.InFinteLife(item1.Count * 3600);
                                }

                            }
                        }
                        UserProfile.instance.UpdateFreePowersInLevel(count);

                    }
                }

                // The screen is popped only on success. A failure keeps it open and shows the
                // internet message.
                StackManager.instance.OnBackButtonPressed(true);
            }
            else
            {
                StackManager.instance.ShowMessage("txt_error", "msg_internet");
            }

        });
    }

    private void OnEnable()
    {
        if (GamePlayUI.instance)
        {
            // Pauses gameplay while the popup is open, if a gameplay UI exists.
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    private void OnDisable()
    {
        if (EpisodeScreenManager.instance != null)
        {
            // On close, the episode screen checks whether another tournament popup is due.
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }


}
