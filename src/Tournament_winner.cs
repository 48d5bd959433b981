/*
 * Shows the end-of-tournament reward popup and grants its rewards. Start reads the user's rank and
 * total score from TournamentController, looks that rank up in the inspector-filled
 * Tournament_Reward table and reveals one reward row per entry. Claiming asks the controller to
 * confirm the claim, and only on success adds the same rewards to the user's profile before
 * closing. Opening the popup pauses gameplay, and every disable opens the league status change
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
/// <summary>
/// One row of the reward table: the rank it applies to and the powers it grants, each a PowerId
/// with a count. It is serializable so it can be edited in the inspector.
/// </summary>
[System.Serializable]
public class TournamentRewardDetails
{
    public int Rank;
    [SerializeField]
    public List<Rewards> RewardList = new List<Rewards>();
    [System.Serializable]
    public class Rewards
    {
        public int PowerId;
        public int Count;
    }
    public TournamentRewardDetails(int _Rank, List<Rewards> _RewardList)
    {
        Rank = _Rank;
        RewardList = _RewardList;
    }
}
public class Tournament_winner : MonoBehaviour
{
    [SerializeField]
    public List<TournamentRewardDetails> Tournament_Reward = new List<TournamentRewardDetails>();

    public int CurrentRank;
    public int blastCount;
    public List<Sprite> BadgeSprites;
    public Transform ObjectsContainer;
    public Transform badge;
    public AudioClip a_winner;
    public GameObject loadingBar;

    IEnumerator Start()
    {
        InputController.instance.DisableInputForDelay(1);
        if (AudioManager.isSoundEnabled)
            GameUIController.instance.GetComponent<AudioSource>().PlayOneShot(a_winner);

        CurrentRank = TournamentController.instance.UserRank;
        blastCount = TournamentController.instance.TournamentTotalScore;

        // Rank 0 shows no rewards and no badge. Find takes the first table entry for the rank, and
        // a rank with no entry still gets its badge and score. Each PowerId needs a matching
        // "Reward-" child.
        if (CurrentRank != 0)
        {
            TournamentRewardDetails TRD = Tournament_Reward.Find(o => o.Rank == CurrentRank);
            if (TRD != null)
            {
                foreach (TournamentRewardDetails.Rewards _rewards in TRD.RewardList)
                {
                    Transform ItemTrans = ObjectsContainer.Find("Reward-" + _rewards.PowerId);
                    ItemTrans.gameObject.SetActive(true);
                    // PowerId 20 rows format their count through the localized text setter; every
                    // other row shows the plain number.
                    if (_rewards.PowerId == 20)
                    {
                        ItemTrans.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = _rewards.Count;
                        ItemTrans.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                        ItemTrans.Find("icon/text").GetComponent<Text>().text = _rewards.Count.ToString();
                }
            }

            // Ranks 1 to 3 have their own badge; every lower rank uses the last sprite.
            if (CurrentRank < 4)
                badge.GetComponent<Image>().sprite = BadgeSprites[CurrentRank - 1];
            else
                badge.GetComponent<Image>().sprite = BadgeSprites[BadgeSprites.Count - 1];
            badge.Find("txt-badge").GetComponent<Text>().text = CurrentRank.ToString();
            badge.parent.Find("reward-panel/txt-blastCount").GetComponent<Text>().text = blastCount.ToString();
        }
        // After one second the popup is moved to z -1500.
        yield return new WaitForSeconds(1);
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -1500);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
        // Closing runs 0.5 s later, after the tap and the input lock.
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
            // Fallback: the bar hides itself after 15 s if the claim never answers; FinishLoading
            // cancels this.
            Invoke("FinishLoading", 15);
            loadingBar.gameObject.SetActive(true);
        }
    }

    void FinishLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.gameObject.SetActive(false);
            CancelInvoke("FinishLoading");
        }
    }


    void OnClaim()
    {
        // When offline, input is re-enabled at once and nothing is requested or shown loading.
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        ShowLoading();

        TournamentController.instance.CallClaim((DataBaseManager.RequestStatus obj) =>
                {
                    // The bar is hidden first whatever the result; rewards are granted only on
                    // success.
                    FinishLoading();
                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        if (CurrentRank != 0)
                        {
                            TournamentRewardDetails TRD = Tournament_Reward.Find(o => o.Rank == CurrentRank);
                            int Count = 0;
                            if (TRD != null)
                            {
                                foreach (TournamentRewardDetails.Rewards _rewards in TRD.RewardList)
                                {
                                    // PowerIds up to 10 add to the stored power count and are
                                    // counted. PowerId 20 gives infinite life for Count times
                                    // 3600, so a count of 2 passes 7200. Other ids add nothing
                                    // here.
                                    if (_rewards.PowerId <= 10)
                                    {
                                        Count++;
                                        UserProfile.instance.SetPowerCount(_rewards.PowerId, UserProfile.instance.GetPowerCount(_rewards.PowerId) + _rewards.Count);
                                    }
                                    else if (_rewards.PowerId == 20)
                                        UserProfile.instance.InFinteLife(_rewards.Count * 3600);
                                }
                                // Receives the number of power entries granted, not their summed
                                // counts: rewards of 3 and 2 for two powers pass 2.
                                UserProfile.instance.UpdateFreePowersInLevel(Count);
                            }
                        }
                        StackManager.instance.OnBackButtonPressed(true);
                    }
                    else
                        StackManager.instance.ShowMessage("txt_error", "msg_internet");
                });
    }

    void OnEnable()
    {
        // Pauses gameplay only when a GamePlayUI instance exists.
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    void OnDisable()
    {
        // Runs on every disable, whether by close or by a successful claim.
        Singleton<LeagueManager>.Instance.DisplayLeagueStatusChangeScreen();

    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }



}
