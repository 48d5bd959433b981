/*
 * Shows the league leaderboard. On enable it requests the player list and shows a loading bar with
 * a timeout. When the list arrives it builds one row per player, giving tied scores the same rank
 * and marking each row with promotion or demotion, badge, gift and frame. The fetch handler and
 * the timeout both end in DisableLoading, and the DisplayConnectionError latch settles which one
 * wins: once the timeout has shown the error, a late list is ignored. The user's own row reuses
 * PlayerContainer and is mirrored into PlayerDetails, while other players get clones of
 * UserContainer tracked in lstObjects. On disable it unsubscribes and picks the next screen from
 * controller flags.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TournamentScreen : MonoBehaviour
{
    /// <summary>
    /// PlayerContainer is the user's reusable row in the list and PlayerDetails a second copy of
    /// the user's standing. UserContainer is the template cloned for every other player, and
    /// ConnectionError is the panel shown when there is no network or the request times out.
    /// </summary>
    public Transform PlayerContainer, PlayerDetails, UserContainer, ConnectionError;

    /// <summary>
    /// All four lists are indexed by rank or league. BadgeImages needs three entries, GiftBoxImages
    /// and FrameImages need at least four with the last one reused for lower ranks, and
    /// LeagueImages is indexed by league type minus one.
    /// </summary>
    public List<Sprite> BadgeImages, GiftBoxImages, LeagueImages, FrameImages;
    public Sprite UserFrame;

    /// <summary>
    /// Cloned rows from the last FillData, destroyed at the start of the next one.
    /// </summary>
    List<GameObject> lstObjects = new List<GameObject>();

    /// <summary>
    /// Rank limits for promotion and demotion; these defaults are replaced from LeagueManager on
    /// every FillData that gets a non-empty list.
    /// </summary>
    int UpgradeCount = 15, DegradeCount = 30;

    /// <summary>
    /// DataFetched records that the list arrived. DisplayConnectionError latches once the error
    /// panel has been shown, after which a late list is ignored. Both are cleared on each enable.
    /// </summary>
    private bool DisplayConnectionError, DataFetched;

    public GameObject loadingBar;

    /// <summary>
    /// Set when LeagueManager asked for the leaderboard; on disable it hands over to the episode
    /// screen's next popup if no reward or close screen takes precedence.
    /// </summary>
    public bool callOtherPopup = false;

    Transform MainContainer, Content;

    void Awake()
    {
        // Cached here so OnEnable, which Unity runs after Awake, can look up the league image and
        // text.
        MainContainer = transform.Find("MainContent/Container");
        Content = transform.Find("MainContent/Container/Content");
    }

    private void OnEnable()
    {
        // The manager's request flag is consumed here, so it is turned into callOtherPopup only
        // once per request.
        if (Singleton<LeagueManager>.Instance.doShowLeaderboardScreen)
            callOtherPopup = true;
        Singleton<LeagueManager>.Instance.doShowLeaderboardScreen = false;
        DisplayConnectionError = false;
        DataFetched = false;
        // Once the tournament has run out, the after-level leaderboard request is cleared.
        if (TournamentTimerController.instance.TournamentRemainingTime <= 0)
        {
            Singleton<LeagueManager>.Instance.doShowLeaderboardScreenAfterLevel = false;
        }
        TournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdate;
        InputController.instance.DisableInputForDelay(1);

        // With a network the list is requested and the timeout starts; without one the error panel
        // shows at once, with no request and no loading bar.
        if (UserProfile.instance.isInternetAvailable())
        {
            TournamentController.instance.GetUsersList();
            EnableLoading();
        }
        else
        {
            if (ConnectionError != null)
                ConnectionError.gameObject.SetActive(true);
        }

        // Subscribed on every enable and removed in OnDisable, so the handler is attached once per
        // opening.
        TournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        // League value 1 maps to LeagueImages element 0; the text id is built from the same
        // number, so league 3 gives "txt_League3".
        MainContainer.Find("img-League").GetComponent<Image>().sprite = LeagueImages[(int)Singleton<LeagueManager>.Instance.CurrentLeagueType - 1];
        MainContainer.Find("img-League").GetComponent<Image>().SetNativeSize();

        MainContainer.Find("txt-League").GetComponent<Text>().setTextWithID("txt_League" + (int)Singleton<LeagueManager>.Instance.CurrentLeagueType);
    }

    void TournamentController_OnTournamentUserListFetched()
    {
        // After the timeout has shown the error this does nothing, so rows are never drawn under
        // the error panel.
        if (DisplayConnectionError == false)
        {
            // DataFetched is set before DisableLoading so that method only hides the bar and does
            // not show the error.
            DataFetched = true;
            DisableLoading();
            FillData();
        }
    }

    void OnDisable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdate;
        TournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        // Only one follow-up runs, in this order: reward screen; otherwise close screen with a
        // tournament data reset and the league status screen; otherwise the episode screen's
        // popup.
        if (TournamentController.instance.doShowRewardScreen)
            StackManager.instance.SpawnUIScreen("League_Winner_Rewards", false);
        else if (TournamentController.instance.doShowCloseScreen)
        {
            Singleton<StarTournamentController>.Instance.doShowCloseScreen = false;
            TournamentController.instance.ResetTournamentData();
            Singleton<LeagueManager>.Instance.DisplayLeagueStatusChangeScreen();
        }
        else if (callOtherPopup)
        {
            EpisodeScreenManager.instance.callOtherPopupcode();
        }
        // Reset so the next opening starts without a pending hand-off.
        callOtherPopup = false;
    }

    void EnableLoading()
    {
        if (loadingBar != null)
            loadingBar.SetActive(true);

        // Timeout: if the list has not arrived after UserProfile.DefaultThresoldTime seconds,
        // DisableLoading shows the error. FillData cancels this pending call.
        Invoke("DisableLoading", UserProfile.DefaultThresoldTime);
    }

    /// <summary>
    /// Runs both as the timeout and from the fetch handler. The error shows only when the list has
    /// not arrived and the error has not been shown already.
    /// </summary>
    void DisableLoading()
    {
        if (loadingBar != null)
            loadingBar.SetActive(false);

        if (DataFetched == false && DisplayConnectionError == false)
        {
            DisplayConnectionError = true;
            ConnectionError.gameObject.SetActive(true);
        }
    }

    public void OnCloseButtonClick(Transform clickedButton)
    {
        // Taps are ignored while input is locked. The close runs 0.5 s later, the same span for
        // which input stays locked, after the button-tap call.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);

            Invoke("OnClose", 0.5f);
        }
    }

    void OnTournamentTimerUpdate(string time)
    {
        // The time string is ignored; the screen closes on any tick once the remaining time is
        // zero or less.
        if (TournamentTimerController.instance.TournamentRemainingTime <= 0)
            OnClose();
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnInfoButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            // Uses the close-button tap type, then opens the info popup after the same 0.5 s
            // delay.
            GameUIController.instance.OnButtonTap
            (clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnInfo", 0.5f);
        }
    }

    void OnInfo()
    {
        Singleton<LeagueManager>.Instance.DisplayLeagueInfoPopup(false);
    }

    void FillData()
    {
        // Stops the pending timeout so it cannot show the error after the list has been drawn.
        CancelInvoke("DisableLoading");
        // Only cloned rows are destroyed; PlayerContainer is reused and never goes in lstObjects, so
        // it and PlayerDetails have their arrows, badge and gift reset below.
        foreach (var Item in lstObjects)
        {
            Destroy(Item);
        }
        lstObjects.Clear();
        // A null or empty list leaves the old rows destroyed and draws nothing new.
        if (TournamentController.instance.lstTournamentPlayersDetails != null && TournamentController.instance.lstTournamentPlayersDetails.Count > 0)
        {
            int Rank = 1;
            int scoreIndex = 0;
            // Promotion and demotion limits depend on how many players are in the list.
            UpgradeCount = Singleton<LeagueManager>.Instance.GetUpgradeRankValue(TournamentController.instance.lstTournamentPlayersDetails.Count);
            DegradeCount = Singleton<LeagueManager>.Instance.GetDegradeRankValue(TournamentController.instance.lstTournamentPlayersDetails.Count);
            // Outside Ruby the players text is shown with UpgradeCount put in place of "###"; for
            // Ruby its active state is left as it is.
            if (Singleton<LeagueManager>.Instance.CurrentLeagueType != LeagueType.Ruby)
            {
                Content.Find("txt-players").gameObject.SetActive(true);
                Content.Find("txt-players").GetComponent<Localetext_Formatted_uGUI>().setText("###", UpgradeCount.ToString());
            }
            if (TournamentController.instance.lstTournamentPlayersDetails.Count > 0)
            {
                Content.Find("content").gameObject.SetActive(true);
                foreach (Transform row in new Transform[] { PlayerContainer, PlayerDetails })
                {
                    if (row.Find("Status-Content/League-Content/up_arrow") != null)
                        row.Find("Status-Content/League-Content/up_arrow").gameObject.SetActive(false);
                    if (row.Find("Status-Content/League-Content/down_arrow") != null)
                        row.Find("Status-Content/League-Content/down_arrow").gameObject.SetActive(false);
                    row.Find("Status-Content/currentGift").gameObject.SetActive(true);
                    row.Find("badge").GetComponent<Image>().enabled = true;
                }
                if (TournamentController.instance.lstTournamentPlayersDetails.Count > 1)
                {
                    // Distinct scores, kept in first-seen order. The walk assumes equal scores sit
                    // next to each other in the list. Scores 50, 50, 40 give lstscores 50, 40 and
                    // ranks 1, 1, 3, because a new score takes rank i + 1.
                    List<int> lstscores = TournamentController.instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                    for (int i = 0; i < TournamentController.instance.lstTournamentPlayersDetails.Count; i++)
                    {
                        Transform ItemTrans;
                        TournamentPlayersDetails LBD = TournamentController.instance.lstTournamentPlayersDetails[i];

                        if (lstscores[scoreIndex] == TournamentController.instance.lstTournamentPlayersDetails[i].Score)
                        {
                            Rank = Rank; // assgin the same rank to all similar scores.
                        }
                        else
                        {
                            scoreIndex++;
                            Rank = i + 1;
                        }
                        // Status 1 means promotion, -1 demotion and 0 stay. With UpgradeCount 15
                        // and DegradeCount 30, ranks 1 to 15 go up, 16 to 29 stay, and 30 and
                        // beyond go down.
                        int Status = 0;
                        if (Rank <= UpgradeCount) Status = 1;
                        else if (Rank >= DegradeCount) Status = -1;

                        // If the league one step up or down is not a LeagueType value, the player
                        // stays. So the top league never shows promotion, the bottom league never
                        // shows demotion, and the league icon below uses the current league.
                        if (!System.Enum.IsDefined(typeof(LeagueType), ((int)Singleton<LeagueManager>.Instance.CurrentLeagueType) + Status))
                            Status = 0;
                        // Other players get a fresh clone of the UserContainer template under the
                        // same parent, with scale and position reset. SetParent appends it, so
                        // rows appear in list order.
                        if (LBD.Unique_Id != UserProfile.uniqueId)
                        {
                            ItemTrans = Instantiate(UserContainer.gameObject).transform;
                            lstObjects.Add(ItemTrans.gameObject);
                            ItemTrans.SetParent(UserContainer.parent);
                            ItemTrans.localScale = Vector3.one;
                            ItemTrans.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        }
                        else
                        {
                            // The user's row is reused and moved to the end at its turn, which
                            // keeps it in list order among the clones.
                            ItemTrans = PlayerContainer;
                            ItemTrans.SetAsLastSibling();
                        }

                        Transform StatusTrans = ItemTrans.Find("Status-Content");
                        ItemTrans.gameObject.SetActive(true);

                        if (Status == 1)
                        {
                            if (StatusTrans.Find("League-Content/up_arrow") != null)
                                StatusTrans.Find("League-Content/up_arrow").gameObject.SetActive(true);
                        }
                        else if (Status == -1)
                        {
                            if (StatusTrans.Find("League-Content/down_arrow") != null)
                                StatusTrans.Find("League-Content/down_arrow").gameObject.SetActive(true);
                        }

                        // Ranks 1 to 3 get a badge sprite and rank 4 none; ranks 1 to 4 get their
                        // own gift and frame. Disabling only the Image keeps the txt-badge child
                        // active, so the rank number still shows.
                        if (Rank < 5)
                        {
                            if (Rank < 4)
                                ItemTrans.Find("badge").GetComponent<Image>().sprite = BadgeImages[Rank - 1];
                            else
                                ItemTrans.Find("badge").GetComponent<Image>().enabled = false;
                            StatusTrans.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[Rank - 1];
                            StatusTrans.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
                            ItemTrans.Find("img-frame").GetComponent<Image>().sprite = FrameImages[Rank - 1];
                        }
                        else
                        {
                            ItemTrans.Find("badge").GetComponent<Image>().enabled = false;
                            // Ranks 5 to 10 share the last gift sprite, and lower ranks hide the
                            // gift. Every rank from 5 on shares the last frame.
                            if (Rank <= 10)
                            {
                                StatusTrans.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                                StatusTrans.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
                            }
                            else
                                StatusTrans.Find("currentGift").gameObject.SetActive(false);
                            ItemTrans.Find("img-frame").GetComponent<Image>().sprite = FrameImages[FrameImages.Count - 1];
                        }

                        ItemTrans.Find("badge/txt-badge").GetComponent<Text>().text = Rank.ToString();
                        ItemTrans.Find("txt-name").GetComponent<Text>().text = LBD.Name;
                        StatusTrans.Find("reward-panel/txt-reward").GetComponent<Text>().text = LBD.Score.ToString();

                        // Shows the league the player would move into: the current league plus
                        // Status, minus one for the zero-based list.
                        StatusTrans.Find("League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[((int)Singleton<LeagueManager>.Instance.CurrentLeagueType + Status) - 1];

                        // The user's row takes UserFrame over the rank frame and shows
                        // TournamentTotalScore instead of the list score. The same rank, arrows,
                        // badge, gift, name, score and league are copied into PlayerDetails, which
                        // keeps its own frame.
                        if (LBD.Unique_Id == UserProfile.uniqueId)
                        {
                            ItemTrans.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
                            ItemTrans.Find("Status-Content/reward-panel/txt-reward").GetComponent<Text>().text = TournamentController.instance.TournamentTotalScore.ToString();
                            if (Status == 1)
                            {
                                if (PlayerDetails.Find("Status-Content/League-Content/up_arrow") != null)
                                    PlayerDetails.Find("Status-Content/League-Content/up_arrow").gameObject.SetActive(true);
                            }
                            else if (Status == -1)
                            {
                                if (PlayerDetails.Find("Status-Content/League-Content/down_arrow") != null)
                                    PlayerDetails.Find("Status-Content/League-Content/down_arrow").gameObject.SetActive(true);
                            }

                            if (Rank < 5)
                            {
                                if (Rank < 4)
                                    PlayerDetails.Find("badge").GetComponent<Image>().sprite = BadgeImages[Rank - 1];
                                else
                                    PlayerDetails.Find("badge").GetComponent<Image>().enabled = false;
                                PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[Rank - 1];
                                PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().SetNativeSize();
                            }
                            else
                            {
                                PlayerDetails.Find("badge").GetComponent<Image>().enabled = false;
                                if (Rank <= 10)
                                {
                                    PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                                    PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().SetNativeSize();
                                }
                                else
                                    PlayerDetails.Find("Status-Content/currentGift").gameObject.SetActive(false);
                            }

                            PlayerDetails.Find("badge/txt-badge").GetComponent<Text>().text = Rank.ToString();
                            PlayerDetails.Find("txt-name").GetComponent<Text>().text = LBD.Name;
                            PlayerDetails.Find("Status-Content/reward-panel/txt-reward").GetComponent<Text>().text = TournamentController.instance.TournamentTotalScore.ToString();
                            PlayerDetails.Find("Status-Content/League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[((int)Singleton<LeagueManager>.Instance.CurrentLeagueType + Status) - 1];
                        }
                    }
                }
                else
                {
                    // With a single entry the row is filled from UserProfile rather than the list
                    // entry, at rank 1, and marked for promotion unless the league above is not a
                    // LeagueType value.
                    Transform ItemTrans = PlayerContainer;
                    ItemTrans.SetAsLastSibling();
                    ItemTrans.gameObject.SetActive(true);
                    Transform StatusTrans = ItemTrans.Find("Status-Content");

                    int Status = 1;
                    if (!System.Enum.IsDefined(typeof(LeagueType), ((int)Singleton<LeagueManager>.Instance.CurrentLeagueType) + Status))
                        Status = 0;
                    if (Status == 1)
                    {
                        if (StatusTrans.Find("League-Content/up_arrow") != null)
                            StatusTrans.Find("League-Content/up_arrow").gameObject.SetActive(true);
                    }

                    if (Rank < 5)
                    {
                        if (Rank < 4)
                            ItemTrans.Find("badge").GetComponent<Image>().sprite = BadgeImages[Rank - 1];
                        else
                            ItemTrans.Find("badge").GetComponent<Image>().enabled = false;
                        StatusTrans.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[Rank - 1];
                        StatusTrans.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
                        ItemTrans.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
                    }
                    else
                    {
                        ItemTrans.Find("badge").GetComponent<Image>().enabled = false;
                        if (Rank <= 10)
                        {
                            StatusTrans.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            StatusTrans.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
                        }
                        else
                            StatusTrans.Find("currentGift").gameObject.SetActive(false);
                        ItemTrans.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
                    }
                    ItemTrans.Find("badge/txt-badge").GetComponent<Text>().text = Rank.ToString();
                    ItemTrans.Find("txt-name").GetComponent<Text>().text = UserProfile.UserName;
                    StatusTrans.Find("reward-panel/txt-reward").GetComponent<Text>().text = TournamentController.instance.TournamentTotalScore.ToString();
                    StatusTrans.Find("League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[((int)Singleton<LeagueManager>.Instance.CurrentLeagueType + Status) - 1];
                }
            }
        }
    }
}
