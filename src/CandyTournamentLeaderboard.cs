/*
 * Builds the tournament leaderboard from the controller's player list and, when the user's rank
 * differs from the one stored in PlayerPrefs, animates the user's row stepping from the old
 * position to the new one. OnEnable requests the list, starts a 15-second timeout and subscribes
 * to the controller's events; the list-fetched event starts FillData, which assigns tied ranks and
 * fills rows and badges. FillData then either hands off to Function and the Waitting coroutine for
 * the animation or goes straight to CheckForBottomPanel. The stored rank is written after the
 * animation and again in OnDisable, and becomes the starting point the next time the screen opens.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class CandyTournamentLeaderboard : MonoBehaviour
{
    /// <summary>
    /// Row reused for the local user instead of a cloned UserContainer; sibling indexes and
    /// GetChild lookups treat it as one of mainContainer's rows.
    /// </summary>
    public Transform PlayerContainer;
    /// <summary>
    /// Separate detail panel for the local user that receives the same badge and rank as the user's
    /// row.
    /// </summary>
    public Transform PlayerDetails;
    public Transform UserContainer;
    public List<Sprite> BadgeImages;
    public List<Sprite> GiftBoxImages;
    public GameObject BottomPanel;
    public GameObject txtLoading;
    public RectTransform DragContent;
    public Vector2 DragcontentInitialSize;

    private Transform playerMainContiner;
    /// <summary>
    /// Rows cloned from UserContainer during a fill; destroyed and cleared at the start of each
    /// fill so rows never pile up.
    /// </summary>
    private List<GameObject> lstObjects = new List<GameObject>();

    /// <summary>
    /// height is half the scroll viewport height, used to centre a row; totalHeight is the largest
    /// scroll offset mainContainer is moved to. All three are computed in FillData before the
    /// animation and reused by Waitting.
    /// </summary>
    private float height;
    private float spacing;
    private float totalHeight;

    /// <summary>
    /// effectTime is the length of one row-swap tween; delay is the pause before the first swap.
    /// </summary>
    public float effectTime = 0.2f;
    public float delay = 2f;

    public ScrollRect scrollRect;
    public RectTransform mainContainer;

    /// <summary>
    /// Child count, plus the user's start and end child indexes (rank minus one) for the rank
    /// animation.
    /// </summary>
    public int numberOfChild;
    public int selectedChildNumber;
    public int finalChildNumber;

    /// <summary>
    /// oldRank comes from PlayerPrefs and ownRank from the computed ranking; both are 1-based.
    /// </summary>
    private int oldRank;
    private int ownRank;

    public int tempDownRank = 4;
    public int tempUpRank = 4;

    [SerializeField] private AudioClip a_stepup;
    [SerializeField] private AudioClip a_win;
    private AudioSource thisAudio;

    [SerializeField] private GameObject confetti;

    public double TournamentRemainingTime;
    public Text Text_Timer;

    public IEnumerator CheckTournamentEntry(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        if (TournamentRemainingTime > 0)
        {
        }
    }

    /// <summary>
    /// Guards FillData so rows are filled only once; cleared by the first fill and by the timeout,
    /// and nothing in this class sets it back to true.
    /// </summary>
    bool doUpdateResults = true;

    IEnumerator FillData()
    {
        if (doUpdateResults)
        {
            // The list arrived, so the timeout that would show the connection message is
            // cancelled; the string name must match the one StartCoroutine used in OnEnable.
            StopCoroutine("StartThresholdTimer");
            doUpdateResults = false;
            // Reset to 1 before the loop; stays 1 if no entry matches the user's id.
            ownRank = 1;
            txtLoading.SetActive(false);
            foreach (GameObject g in lstObjects)
            {
                Destroy(g);
            }

            lstObjects.Clear();

            // tempValue is the rank being assigned and multiplier indexes the distinct score
            // currently being ranked.
            int tempValue = 1;
            int multiplier = 0;

            if (Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails != null
                && Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
            {
                if (Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
                {
                    // Distinct scores in list order; the ranking relies on players with equal
                    // scores being adjacent, as in a list sorted by score.
                    List<int> tempScoreList = Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                    for (int i = 0; i < Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails.Count; i++)
                    {
                        Transform temp;
                        TournamentPlayersDetails obj = Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails[i];
                        // Competition ranking: a tie keeps the previous rank, a new score takes
                        // position i + 1. Example with scores 50, 50, 40, 30: the distinct list is
                        // 50, 40, 30 and the ranks come out 1, 1, 3, 4.
                        if (tempScoreList[multiplier] == Singleton<CandyTournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                        {
                            tempValue = tempValue;
                        }
                        else
                        {
                            multiplier++;
                            tempValue = i + 1;
                        }

                        // Other players get a fresh clone of UserContainer parented to
                        // mainContainer; scale and position are reset after SetParent so the clone
                        // fits the layout.
                        if (obj.Unique_Id != UserProfile.uniqueId)
                        {
                            temp = Instantiate(UserContainer.gameObject).transform;
                            lstObjects.Add(temp.gameObject);
                            temp.SetParent(mainContainer);
                            temp.localScale = Vector3.one;
                            temp.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        }
                        else
                        {
                            // The local user reuses PlayerContainer, remembered in
                            // playerMainContiner for the animation.
                            temp = PlayerContainer;
                            playerMainContiner = temp;
                            // Ranks 1 to 3 have their own objects badge-1 to badge-3; higher ranks
                            // share badge-4 with the number as text, and above 10 its image is
                            // hidden, leaving only the number.
                            if (tempValue < 4)
                            {
                                PlayerDetails.Find("badge-" + tempValue).gameObject.SetActive(true);
                                PlayerDetails.Find("badge-" + tempValue + "/txt-badge").GetComponent<Text>().text = tempValue.ToString();
                            }
                            else
                            {
                                PlayerDetails.Find("badge-4").gameObject.SetActive(true);
                                PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = tempValue.ToString();
                                if (tempValue > 10)
                                {
                                    PlayerDetails.Find("badge-4").GetComponent<Image>().enabled = false;
                                }
                            }

                            ownRank = tempValue;

                            PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<CandyTournamentController>.Instance.TournamentTotalScore.ToString();

                            // Moving the reused row to the end at its turn keeps the children in
                            // list order, because clones created for later players are appended
                            // after it.
                            temp.SetAsLastSibling();
                        }

                        temp.gameObject.SetActive(true);

                        // Same badge rule as for the details panel, applied to the row itself.
                        if (tempValue < 4)
                        {
                            temp.Find("badge-" + tempValue).gameObject.SetActive(true);
                            temp.Find("badge-" + tempValue + "/txt-badge").GetComponent<Text>().text = tempValue.ToString();
                        }
                        else
                        {
                            temp.Find("badge-4").gameObject.SetActive(true);
                            temp.Find("badge-4/txt-badge").GetComponent<Text>().text = tempValue.ToString();
                            if (tempValue > 10)
                            {
                                temp.Find("badge-4").GetComponent<Image>().enabled = false;
                            }
                        }

                        if (obj.Unique_Id == UserProfile.uniqueId)
                        {
                            string name = UserProfile.instance.GetUserName();
                            // Names that are not a chosen name (empty, the guest default or the
                            // localized txtYou text) are replaced by the short unique id.
                            if (String.IsNullOrEmpty(name) || name == string.Empty || name == "Guest User" || name == LocaleManager.instance.GetTextFromID("txtYou"))
                            {
                                name = UserProfile.instance.GetShortUniqueId();
                            }

                            temp.Find("txt-name").GetComponent<Text>().text = name;
                        }
                        else
                        {
                            temp.Find("txt-name").GetComponent<Text>().text = obj.Name;
                        }

                        temp.Find("reward-panel/txt-reward").GetComponent<Text>().text = obj.Score.ToString();
                    }
                }
            }


            // The stored rank defaults to the new rank, so on a first visit the two match and no
            // animation plays. Example: stored 8 and new 5 put the user's row at child index 7
            // first, then animate it up to index 4.
            oldRank = PlayerPrefs.GetInt("TournamentUserRank", ownRank);
            if (ownRank != oldRank)
            {
                // The row starts at its old position with its old badge, so the move begins where
                // the user last saw it.
                playerMainContiner.SetSiblingIndex(oldRank - 1);
                BottomPanel.SetActive(false);
                UpdateUserData(playerMainContiner, oldRank);

                // Waits a frame so the layout group has placed the rows and anchoredPosition
                // reflects the moved row.
                yield return new WaitForSeconds(0);
                height = mainContainer.parent.GetComponent<RectTransform>().sizeDelta.y / 2;
                spacing = mainContainer.GetComponent<VerticalLayoutGroup>().spacing;
                numberOfChild = mainContainer.childCount;
                selectedChildNumber = oldRank - 1;
                finalChildNumber = ownRank - 1;
                // Scrollable range is rows times row height plus gaps minus the viewport height,
                // with a different formula for odd counts. Example: 10 rows of 100 with spacing 10
                // and a 600 tall viewport give 9*100 + 8*10 - 600 = 380; 11 rows give 11*100 +
                // 10*10 - 600 = 600.
                totalHeight = ((numberOfChild - 1) * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y) + ((numberOfChild - 2) * spacing) - scrollRect.GetComponent<RectTransform>().sizeDelta.y;

                if (numberOfChild % 2 != 0)
                {
                    totalHeight = ((numberOfChild) * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y) + ((numberOfChild - 1) * spacing) - scrollRect.GetComponent<RectTransform>().sizeDelta.y;
                }

                Vector2 tempPos = playerMainContiner.GetComponent<RectTransform>().anchoredPosition;

                // Row y is negative going down, so -y - height is the content offset that centres
                // the row; offsets below 0 snap to the top and those past totalHeight to the
                // bottom.
                if ((-tempPos.y - height) > 0 && (-tempPos.y - height) < totalHeight)
                {
                    mainContainer.DOAnchorPosY(-tempPos.y - height, effectTime).SetEase(Ease.Linear);
                }
                else if ((-tempPos.y - height) < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                }
                else if ((-tempPos.y + height) > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                }

                Function();
            }
            else
            {
                // No rank change: no animation, only the bottom panel state is set.
                CheckForBottomPanel();
            }
        }
    }

    /// <summary>
    /// Shows exactly one badge for a rank: all four are hidden first so a badge from a previous
    /// rank doesn't stay visible, and the badge-4 image is re-enabled before the over-10 check
    /// because an earlier call may have hidden it.
    /// </summary>
    void UpdateUserData(Transform container, int currentRank)
    {
        container.Find("badge-4").gameObject.SetActive(false);
        container.Find("badge-3").gameObject.SetActive(false);
        container.Find("badge-2").gameObject.SetActive(false);
        container.Find("badge-1").gameObject.SetActive(false);

        if (currentRank == 1)
        {
            container.Find("badge-1").gameObject.SetActive(true);
        }
        else if (currentRank == 2)
        {
            container.Find("badge-2").gameObject.SetActive(true);
        }
        else if (currentRank == 3)
        {
            container.Find("badge-3").gameObject.SetActive(true);
        }
        else
        {
            container.Find("badge-4").gameObject.SetActive(true);
            container.Find("badge-4/txt-badge").GetComponent<Text>().text = currentRank.ToString();
            container.Find("badge-4").GetComponent<Image>().enabled = true;
            if (currentRank > 10)
            {
                container.Find("badge-4").GetComponent<Image>().enabled = false;
            }
        }
    }

    #region (  Button Calls  )

    public void OnCloseButtonClick(Transform clickedButton)
    {
        // The input gate plus a 0.5 second lock stop repeated taps from closing twice.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    #endregion (  Button Calls  )

    #region (  State Management  )

    /// <summary>
    /// Each opening hides the bottom panel and locks input for a second while GetUsersList fetches;
    /// the list-fetched event drives FillData and the timeout covers a missing reply.
    /// </summary>
    void OnEnable()
    {
        PlayerPrefs.SetInt("badge_ghosttournament", 1);
        FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_leaderboard.ToString());
        Singleton<CandyTournamentController>.Instance.doShowLeaderboardInEpisode = false;
        thisAudio = GetComponent<AudioSource>();

        BottomPanel.SetActive(false);

        InputController.instance.DisableInputForDelay(1f);
        Singleton<CandyTournamentController>.Instance.GetUsersList();

        StartCoroutine("StartThresholdTimer");

        CandyTournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        CandyTournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;

        OnBlastTimerStatus();
    }

    /// <summary>
    /// When the tournament has ended, the countdown component is disabled and the text is replaced
    /// with the localized finished text.
    /// </summary>
    private void OnBlastTimerStatus()
    {
        if (Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime <= 0)
        {
            Text_Timer.transform.GetComponent<CandyTournamentTimer>().enabled = false;
            Text_Timer.text = LocaleManager.instance.GetTextFromID("txtfinished");
        }
    }

    /// <summary>
    /// Runs 15 seconds after opening unless FillData stops it first; it then shows the internet
    /// message and blocks any later fill.
    /// </summary>
    IEnumerator StartThresholdTimer()
    {
        yield return new WaitForSeconds(15);
        txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("msg_internet");
        doUpdateResults = false;
    }

    private void TournamentController_OnTournamentDataFetched(bool obj)
    {
        // A failed fetch closes the leaderboard through the stack manager.
        if (!obj)
        {
            StackManager.instance.OnBackButtonPressed();
        }
    }

    private void TournamentController_OnTournamentUserListFetched()
    {
        StartCoroutine("FillData");
    }

    /// <summary>
    /// Handlers are removed so a hidden screen doesn't react to controller events; the stored rank
    /// is set to the controller's current rank, which becomes oldRank on the next opening.
    /// </summary>
    void OnDisable()
    {
        CandyTournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        CandyTournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;

        PlayerPrefs.SetInt("TournamentUserRank", Singleton<CandyTournamentController>.Instance.UserRank);

        if (Singleton<CandyTournamentController>.Instance.doShowRewardScreen)
        {
            EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("CandyTournament_Winner", true, PopupPriority.League));
        }
    }

    #endregion (  State Management  )

    #region Rank Animation Test

    /// <summary>
    /// Locks scrolling and bottom-panel tracking for the length of the animation, then starts
    /// Waitting.
    /// </summary>
    public void Function()
    {
        scrollRect.enabled = false;
        PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        BottomPanel.SetActive(false);
        StartCoroutine(Waitting());
    }

    IEnumerator Waitting()
    {
        // Number of steps; 4 or fewer counts as a short move, with a full pop and a longer pause
        // on each step.
        int rankDiff = Mathf.Abs(oldRank - ownRank);
        yield return new WaitForSeconds(delay);
        // The temporary Canvas with override sorting draws the moving row above the rows it
        // passes; it is removed when the animation ends.
        PlayerContainer.gameObject.AddComponent<Canvas>();
        PlayerContainer.GetComponent<Canvas>().overrideSorting = true;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "LoadingLayer";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 1;

        // Upward: each step swaps the row at index i with the one above it, from the old index
        // down to final + 1. Example: old rank 8, new 5 gives steps at indexes 7, 6 and 5, three
        // swaps.
        if (selectedChildNumber > finalChildNumber) //For Upward
        {
            for (int i = selectedChildNumber; i > finalChildNumber; i--)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();
                RectTransform trans_2 = mainContainer.GetChild(i - 1).GetComponent<RectTransform>();
                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                // After moving to index i - 1 the row's rank is i, which its badge shows.
                UpdateUserData(trans_1, (i));

                // Short moves pop and settle on every step; long moves enlarge on the first step,
                // stay enlarged, and scale back only on the last step.
                if (i == selectedChildNumber || (rankDiff <= 4))
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1), effectTime / 2).OnComplete(() =>
                    {
                        if (rankDiff <= 4)
                        {
                            trans_1.DOScale(new Vector3(1, 1, 1), effectTime / 2).SetDelay(effectTime / 2);
                        }

                    });
                }
                else if (i == (finalChildNumber + 1))
                {
                    trans_1.DOScale(new Vector3(1, 1, 1), effectTime / 2).SetDelay(effectTime / 2);
                }

                // Keeps the swap target's position centred in view, with the same clamping to 0
                // and totalHeight as FillData.
                if ((-trans_2.anchoredPosition.y - height) > 0)
                {
                    if ((-trans_2.anchoredPosition.y - height) < totalHeight)
                    {
                        mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                    }
                    else
                    {
                        if ((-trans_2.anchoredPosition.y - height) < 0)
                        {
                            mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                        }
                        else if ((-trans_2.anchoredPosition.y + height) > totalHeight)
                        {
                            mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                        }
                    }
                }
                else
                {
                    if ((-trans_2.anchoredPosition.y - height) < 0)
                    {
                        mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                    }
                    else if ((-trans_2.anchoredPosition.y + height) > totalHeight)
                    {
                        mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                    }
                }

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = false;

                PlaySound(a_stepup);

                // Copy of i for the callbacks, since a for loop variable is shared across
                // iterations and would hold a later value when the tween finishes.
                int step = i;
                // Sibling indexes are swapped when the tweens finish so the next step's GetChild
                // lookups find the rows in their new order.
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_1.SetSiblingIndex(step - 1);
                });

                trans_2.GetComponent<RectTransform>().DOAnchorPos(pos_1, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_2.SetSiblingIndex(step);
                });

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = true;

                // Pause before the next step: the tween length, plus 0.1 seconds for short moves.
                if (rankDiff <= 4)
                {
                    yield return new WaitForSeconds(effectTime + 0.1f);
                }
                else
                {
                    yield return new WaitForSeconds(effectTime);
                }
            }
        }
        else if (selectedChildNumber < finalChildNumber) //For Downward
        {
            // Downward mirror: each step swaps the row at index i with the one below it, from the
            // old index up to final - 1.
            for (int i = selectedChildNumber; i < finalChildNumber; i++)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();
                RectTransform trans_2 = mainContainer.GetChild(i + 1).GetComponent<RectTransform>();
                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                UpdateUserData(trans_1, (i + 1));

                if (i == selectedChildNumber || (rankDiff <= 4))
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1), effectTime / 2).OnComplete(() =>
                    {
                        if (rankDiff <= 4)
                        {
                            trans_1.DOScale(new Vector3(1, 1, 1), effectTime / 2).SetDelay(effectTime / 2);
                        }

                    });
                }
                else if (i == (finalChildNumber - 1))
                {
                    trans_1.DOScale(new Vector3(1, 1, 1), effectTime / 2).SetDelay(effectTime / 2);
                }

                if ((-trans_2.anchoredPosition.y - height) > 0)
                {
                    if ((-trans_2.anchoredPosition.y - height) < totalHeight)
                    {
                        mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                    }
                    else
                    {
                        if ((-trans_2.anchoredPosition.y - height) < 0)
                        {
                            mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                        }
                        else if ((-trans_2.anchoredPosition.y + height) > totalHeight)
                        {
                            mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                        }
                    }
                }
                else
                {
                    if ((-trans_2.anchoredPosition.y - height) < 0)
                    {
                        mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                    }
                    else if ((-trans_2.anchoredPosition.y + height) > totalHeight)
                    {
                        mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                    }
                }

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = false;

                PlaySound(a_stepup);

                int step = i;
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_1.SetSiblingIndex(step + 1);
                });
                trans_2.GetComponent<RectTransform>().DOAnchorPos(pos_1, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_2.SetSiblingIndex(step);
                });

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = true;

                if (rankDiff <= 4)
                {
                    yield return new WaitForSeconds(effectTime + 0.1f);
                }
                else
                {
                    yield return new WaitForSeconds(effectTime);
                }
            }
        }

        PlayerContainer.GetComponent<Canvas>().overrideSorting = false;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "Default";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 0;
        Destroy(PlayerContainer.GetComponent<Canvas>());

        // After the frame ends, the final badge from the controller's rank is set on both the row
        // and the details panel, replacing the per-step badges.
        yield return new WaitForEndOfFrame();
        UpdateUserData(PlayerContainer, Singleton<CandyTournamentController>.Instance.UserRank);
        UpdateUserData(PlayerDetails, Singleton<CandyTournamentController>.Instance.UserRank);
        PlayerContainer.Find("Shine").gameObject.SetActive(true);

        // Win sound and confetti only for moves up that end in the top three.
        if (selectedChildNumber > finalChildNumber && ownRank < 4)
        {
            yield return new WaitForSeconds(0.5f);
            PlaySound(a_win);
            confetti.SetActive(true);
        }

        // Stores the new rank so the next opening starts from here.
        PlayerPrefs.SetInt("TournamentUserRank", ownRank);

        scrollRect.enabled = true;

        CheckForBottomPanel();
    }

    /// <summary>
    /// Users ranked 1 to 5 get a fixed content height with the bottom panel hidden; others get a
    /// smaller height and Tournament_PlayerContent takes over showing the panel while scrolling,
    /// evaluated once right away.
    /// </summary>
    void CheckForBottomPanel()
    {
        Vector2 tempContentSize = DragContent.sizeDelta;
        if (ownRank < 6)
        {
            BottomPanel.SetActive(false);
            DragContent.sizeDelta = new Vector2(tempContentSize.x, 668);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        }
        else
        {
            DragContent.sizeDelta = new Vector2(tempContentSize.x, 558);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = true;
            PlayerContainer.GetComponent<Tournament_PlayerContent>().OnScollValueChange(Vector2.zero);
        }
    }
    #endregion

    /// <summary>
    /// Plays a one-shot only when sound is globally enabled, through the AudioSource fetched in
    /// OnEnable.
    /// </summary>
    void PlaySound(AudioClip clip)
    {
        if (AudioManager.isSoundEnabled)        
        {
            thisAudio.PlayOneShot(clip);
        }
    }
}
