/*
 * Shows a tournament leaderboard and animates the player's move from their last-seen rank to their
 * current one. Start fills the prize stage from GameOnController's prize bundles. When online, it
 * also starts a 15-second loading timeout and schedules a leaderboard request. The JSON response
 * becomes rows, the current player's score and rank are reconciled with PlayerPrefs and pushed to
 * GameOnController, and FillData rebuilds the row objects under mainContainer. If the rank stored
 * in PlayerPrefs differs from the new rank, the player's row starts at the old slot and Waitting
 * swaps it with each neighbour in turn, then CheckForBottomPanel resizes the drag area; OnDisable
 * stores the rank as the baseline for the next opening.
 */
using Newtonsoft.Json.Linq;
using RESTClient;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Rows for other players are instantiated copies of UserContainer, owned here and destroyed on
/// every refill. PlayerContainer is the one scene row reused for the current player and is never
/// destroyed.
/// </summary>
public class GameOnTournamentLeaderboard : MonoBehaviour
{
    public Transform PlayerContainer, PlayerDetails, UserContainer;
    /// <summary>
    /// Holds only the spawned rows of other players, so a refill can destroy them; the player's own
    /// row is deliberately not in this list.
    /// </summary>
    List<GameObject> lstObjects = new List<GameObject>();
    /// <summary>
    /// Rebuilt on every response in server order; FillData parents rows in this order, so sibling
    /// index follows list position.
    /// </summary>
    List<GameOnLeaderBoard> leaderBoardList;
    public GameObject BottomPanel;
    public GameObject txtLoading;
    public RectTransform DragContent; 
    public Vector2 DragcontentInitialSize;
    public float effectTime = 0.2f;
    public float delay = 2;

    /// <summary>
    /// Set by FillData only when the response contains a current-player entry; the rank-change
    /// animation moves this row.
    /// </summary>
    Transform playerMainContiner;
    /// <summary>
    /// height is half the viewport height, used to centre a row; totalHeight is the largest scroll
    /// offset allowed for mainContainer.
    /// </summary>
    float height, spacing, totalHeight;
    public ScrollRect scrollRect;
    public RectTransform mainContainer;
    /// <summary>
    /// Zero-based sibling indices: selectedChildNumber is where the player's row starts (oldRank -
    /// 1) and finalChildNumber is where it ends (ownRank - 1).
    /// </summary>
    public int numberOfChild, selectedChildNumber, finalChildNumber;
    /// <summary>
    /// oldRank comes from PlayerPrefs and ownRank from the latest response; ownRank stays 1 when no
    /// row is marked as the current player.
    /// </summary>
    int oldRank, ownRank;
    public int tempDownRank = 4;
    public int tempUpRank = 4;

    [SerializeField] private AudioClip a_stepup, a_win;
    AudioSource thisAudio;

    [SerializeField] private GameObject confetti;

    [SerializeField] private GameObject Stage;
    [SerializeField] private GameObject BtnClaimPrize;

    public double TournamentRemainingTime;
    public Text Text_Timer;


    /// <summary>
    /// Called by name through Invoke from Start. On an error it shows the no-data text; otherwise
    /// it passes the body to OnLeaderboardResponse.
    /// </summary>
    private void GetLeaderBoardDetails()
    {
        StartCoroutine(GameOnController.instance.GetLeaderboardDetails((IRestResponse<string> onLeaderBoardDetailsResponse) =>
        {
            if (onLeaderBoardDetailsResponse.IsError)
            {
                Debug.Log("AmazonGameOn :: GetLeaderboardDetails LeaderBoard : " + onLeaderBoardDetailsResponse.StatusCode);
                // Stopping by name works because Start began the timer with its string name; this
                // keeps the 15-second message from later replacing the no-data text.
                StopCoroutine("StartThresholdTimer");
                txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_gameonNoData");
            }
            else
            {
                OnLeaderboardResponse(onLeaderBoardDetailsResponse.Content);
            }
        }));
    }

    /// <summary>
    /// Expects a "leaderboard" array whose items have playerName, score and rank, plus an optional
    /// isCurrentPlayer flag.
    /// </summary>
    private void OnLeaderboardResponse(String response)
    {
        Debug.Log("AmazonGameOn :: Leaderboard Json : " + response);
        JObject res = JObject.Parse(response);
        JArray lb = (JArray)res.SelectToken("leaderboard");
        leaderBoardList = new List<GameOnLeaderBoard>();
        foreach (var data in lb)
        {
            GameOnLeaderBoard l = new GameOnLeaderBoard();
            l.playerName = (string)data.SelectToken("playerName");
            l.score = (int) data.SelectToken("score");
            l.rank = (int) data.SelectToken("rank");
            // A missing or null flag counts as false, so a row is only the player's when the
            // server says so.
            l.isCurrentPlayer = data.Value<bool?>("isCurrentPlayer") ?? false;

            if (l.isCurrentPlayer)
            {
                // A higher locally stored score wins: prefs 1200 against server 1000 makes the row
                // and the controller both show 1200.
                int score = PlayerPrefs.GetInt("GameOnBlast_LevelScore", 0);
                if (score > l.score)
                {
                    // override the score from prefs or else leaderboard wont update
                    l.score = score;
                }
                // update the tournament rank and score here
                GameOnController.instance.GameOnCurrentScore = l.score;
                // A rank of zero or less is shown as 1, in the row too.
                GameOnController.instance.GameOnCurrentRank = l.rank = l.rank > 0 ? l.rank : 1;
                // Runs after both controller values are assigned, so the update sees the
                // reconciled score and the clamped rank.
                GameOnController.instance.UpdatePlayerRankAndScore();
            }
            
            leaderBoardList.Add(l);
        }

        // FillData yields one frame before building rows, so the claim button below is set before
        // any row exists.
        StartCoroutine(FillData());

        // The claim button appears only when the awarded prize list is non-empty and the
        // tournament has a real-world prize.
        if (GameOnController.instance.awardedPricesList != null && GameOnController.instance.awardedPricesList.Count > 0 && GameOnController.instance.isRealWorldPrize)
        {
            BtnClaimPrize.SetActive(true);
        }
        else
        {
            BtnClaimPrize.SetActive(false);
        }

    }


    /// <summary>
    /// Rebuilds every row from leaderBoardList, fills badges, names and scores, then either starts
    /// the rank-change animation or goes straight to CheckForBottomPanel.
    /// </summary>
    private IEnumerator FillData()
    {
        yield return null;

        // Data has arrived, so the timeout must not overwrite the screen and the loading text is
        // hidden.
        StopCoroutine("StartThresholdTimer");
        txtLoading.SetActive(false);
        //DestroyAllObjects
        foreach (var obj in lstObjects)
        {
            Destroy(obj);
        }
        lstObjects.Clear();

        // With a null or empty list no rows are built and neither the animation nor
        // CheckForBottomPanel runs.
        if (leaderBoardList != null && leaderBoardList.Count > 0)
        {
            int len = leaderBoardList.Count;
            ownRank = 1;

            for (int i = 0; i < len; i++)
            {
                GameOnLeaderBoard data = leaderBoardList[i];

                Transform obj;

                //Set data of profiles in bottom panel
                if (!data.isCurrentPlayer)
                {
                    // Case: If it is not current player, spawn a new item and init as UserContainer.
                    obj = Instantiate(UserContainer.gameObject).transform;
                    lstObjects.Add(obj.gameObject);
                    obj.SetParent(mainContainer);
                    obj.localScale = Vector3.one;
                    // Scale and position are reset after SetParent so the vertical layout group
                    // places the copy cleanly.
                    obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    
                }
                else
                {
                    //Set Player Profile
                    obj = PlayerContainer;
                    // The player's badge and score are written twice: once to PlayerDetails here
                    // and once to the row itself below.
                    playerMainContiner = obj;
                    // Ranks 1 to 3 use their own badge objects. Any other rank uses badge-4 with
                    // the number as text, and above 10 its image is turned off: rank 7 shows image
                    // and "7", rank 12 shows only "12".
                    if (data.rank < 4)
                    {
                        PlayerDetails.Find("badge-" + data.rank).gameObject.SetActive(true);

                        if (data.rank == 1)
                        {
                            // On PlayerDetails the rank-1 gift icon depends on isRealWorldPrize;
                            // the row itself always gets img-gift-gameon below.
                            if (GameOnController.instance.isRealWorldPrize)
                            {
                                PlayerDetails.Find("badge-" + data.rank + "/img-gift").gameObject.SetActive(false);
                                PlayerDetails.Find("badge-" + data.rank + "/img-gift-gameon").gameObject.SetActive(true);
                            }
                            else
                            {
                                PlayerDetails.Find("badge-" + data.rank + "/img-gift").gameObject.SetActive(true);
                                PlayerDetails.Find("badge-" + data.rank + "/img-gift-gameon").gameObject.SetActive(false);
                            }
                        }
                        PlayerDetails.Find("badge-" + data.rank + "/txt-badge").GetComponent<Text>().text = data.rank.ToString();
                    }
                    else
                    {
                        PlayerDetails.Find("badge-4").gameObject.SetActive(true);
                        PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = data.rank.ToString();

                        if (data.rank > 10)
                        {
                            PlayerDetails.Find("badge-4").GetComponent<Image>().enabled = false;
                        }
                    }
                    ownRank = data.rank;

                    PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = data.score.ToString();
                    // Moving the row to the end before later rows are appended places it right
                    // after every row that precedes it in the list.
                    obj.SetAsLastSibling();
                }

                //Set Active
                obj.gameObject.SetActive(true);

                // Same badge rules as above, applied to whichever row obj is: the player's or a
                // spawned copy.
                if (data.rank < 4)
                {
                    if (data.rank == 1)
                    {
                        obj.Find("badge-" + data.rank).gameObject.SetActive(true);
                        obj.Find("badge-" + data.rank + "/img-gift").gameObject.SetActive(false);
                        obj.Find("badge-" + data.rank + "/img-gift-gameon").gameObject.SetActive(true);
                    }
                    obj.Find("badge-" + data.rank + "/txt-badge").GetComponent<Text>().text = data.rank.ToString();
                }
                else
                {
                    obj.Find("badge-4").gameObject.SetActive(true);
                    obj.Find("badge-4/txt-badge").GetComponent<Text>().text = data.rank.ToString();
                    if (data.rank > 10)
                    {
                        obj.Find("badge-4").GetComponent<Image>().enabled = false;
                    }
                }

                obj.Find("txt-name").GetComponent<Text>().text = data.playerName;
                obj.Find("reward-panel/txt-reward").GetComponent<Text>().text = data.score.ToString();
            }

            // Defaults to ownRank, so with no stored rank the two match and no animation plays.
            // Example: stored 8 and now 5 animates the row up from index 7 to index 4.
            oldRank = PlayerPrefs.GetInt("GameOnTournamentUserRank", ownRank);

            if (ownRank != oldRank)
            {
                // The row is placed at its old slot with its old badge, so the animation starts
                // from the rank shown on the previous visit.
                playerMainContiner.SetSiblingIndex(oldRank - 1);
                BottomPanel.SetActive(false);
                UpdateUserData(playerMainContiner, oldRank);
                // Resuming on a later frame gives the layout group time to position rows before
                // their anchoredPosition is read.
                yield return new WaitForSeconds(0f);

                height = mainContainer.parent.GetComponent<RectTransform>().sizeDelta.y / 2;
                spacing = mainContainer.GetComponent<VerticalLayoutGroup>().spacing;
                numberOfChild = mainContainer.childCount;
                selectedChildNumber = oldRank - 1;
                finalChildNumber = ownRank - 1;
                // Content height minus viewport height gives the maximum scroll. With rows 100
                // high, spacing 10 and viewport 500: 10 rows give 9*100 + 8*10 - 500 = 480, while
                // 11 rows take the odd branch and give 1100 + 100 - 500 = 700.
                totalHeight = (numberOfChild - 1) * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y + (numberOfChild - 2) * spacing - scrollRect.GetComponent<RectTransform>().sizeDelta.y;
                if (numberOfChild % 2 != 0)
                {
                    totalHeight = numberOfChild * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y + (numberOfChild - 1) * spacing - scrollRect.GetComponent<RectTransform>().sizeDelta.y;
                }

                //Set Scrollview Position
                Vector2 tempPos = playerMainContiner.GetComponent<RectTransform>().anchoredPosition;

                // Rows sit at negative y going down, so -y - height is the scroll that centres the
                // row. Example: y = -900 and height 250 give 650, inside 0..700, so it scrolls to
                // 650; values past either end go to 0 or totalHeight.
                if (-tempPos.y - height > 0 && (-tempPos.y - height) < totalHeight)
                {
                    mainContainer.DOAnchorPosY(-tempPos.y - height, effectTime).SetEase(Ease.Linear);
                }
                else if ((-tempPos.y - height) < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear); ;
                }
                else if (-tempPos.y + height > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear); ;
                }
                // The ranks differ, so the step-by-step swap animation starts from the old slot.
                Function();

            }
            else
            {
                // The rank is unchanged, so rows stay where FillData put them and only the drag
                // area is adjusted.
                CheckForBottomPanel();
            }

        }

    }


    //FUNCTION TO UPDATE OWN USER BADGE FOR THE GIVEN RANK
    private void UpdateUserData(Transform container, int currentRank)
    {
        container.Find("badge-4").gameObject.SetActive(false);
        container.Find("badge-3").gameObject.SetActive(false);
        container.Find("badge-2").gameObject.SetActive(false);
        container.Find("badge-1").gameObject.SetActive(false);


        if (currentRank == 1)
        {
            container.Find("badge-1").gameObject.SetActive(true);
            Debug.LogError("currentRank : ");
            container.Find("badge-1/img-gift").gameObject.SetActive(false);
            container.Find("badge-1/img-gift-gameon").gameObject.SetActive(true);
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
            // The image is re-enabled first because an earlier call for a rank above 10 may have
            // turned it off: rank 9 after 11 shows the image again.
            container.Find("badge-4").GetComponent<Image>().enabled = true;
            if (currentRank > 10)
            {
                container.Find("badge-4").GetComponent<Image>().enabled = false;
            }
        }
    }

    public void OnCloseButtonClick(Transform clickedButton)
    {
        // The canInput gate plus the half-second block keeps rapid taps from closing the screen
        // twice.
        if (InputController.canInput)
        {
            //Disable Touches
            InputController.instance.DisableInputForDelay(0.5f);
            //Sound and Animation
            GameUIController.instance.OnButtonTap(clickedButton);
            //On Button Click
            OnClose();
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Prize slots are filled before any network check, so they are populated even when
        // offline.
        SetTournamentRewards();

        thisAudio = GetComponent<AudioSource>();
        if (UserProfile.instance.isInternetAvailable())
        {
            // Started by string name so the error path, FillData and the timer can all stop it by
            // that name.
            StartCoroutine("StartThresholdTimer");
            float getLeaderBoardDelay = 0.01f;
            // When the controller's score is above the stored "GameOnCurrentScore", a score of 0
            // is submitted first and the leaderboard fetch waits 2 seconds instead of 0.01.
            if(GameOnController.instance.GameOnCurrentScore > PlayerPrefs.GetInt("GameOnCurrentScore", 0))
            {
                // trigger enter match or update score for 0.
                GameOnController.instance.EnterMatchAndSubmitScore(0);
                getLeaderBoardDelay = 2f;
            }
            Invoke("GetLeaderBoardDetails", getLeaderBoardDelay);
        }
        else
        {
            // Offline: the timer is not started and no fetch is scheduled, so this message stays.
            txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("msg_internet");
        }
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so the audio source is ready and the
        // bottom panel hidden before any data arrives; input is blocked for a second.
        thisAudio = GetComponent<AudioSource>();

        BottomPanel.SetActive(false);
        InputController.instance.DisableInputForDelay(1f);
    }

    private void OnBlastTimerStatus()
    {
    }

    /// <summary>
    /// Unless stopped first, this replaces the loading text with the internet message 15 seconds
    /// after Start.
    /// </summary>
    private IEnumerator StartThresholdTimer()
    {
        yield return new WaitForSeconds(15);
        txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("msg_internet");
    }

    private void OnDisable()
    {
        // Saves the controller's rank as the baseline oldRank for the next opening, even if the
        // animation was cut short.
        PlayerPrefs.SetInt("GameOnTournamentUserRank", GameOnController.instance.GameOnCurrentRank);
        if (Singleton<GameOnController>.Instance.doShowRewardScreen)
        {
            PopupQueue tempPopup = new PopupQueue("GameOnTournament_WinnerNew", true, PopupPriority.Ghost);
            EpisodeScreenManager.AddDetailsInPopupList(tempPopup);
        }
    }

    /// <summary>
    /// Locks scrolling, turns off the player row's content animation and hides the bottom panel, so
    /// nothing else moves the list while rows swap.
    /// </summary>
    void Function()
    {
        scrollRect.enabled = false;
        PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        BottomPanel.SetActive(false);
        StartCoroutine(Waitting());
    }

    IEnumerator Waitting()
    {
        // rankDiff sets the pacing. Moves of up to 4 pulse the row on every step and wait
        // effectTime + 0.1; longer moves stretch it once and step at effectTime.
        int rankDiff = Mathf.Abs(oldRank - ownRank);

        yield return new WaitForSeconds(delay);
        // A temporary Canvas with override sorting on LoadingLayer draws the moving row above the
        // rows it passes; it is removed after the loop.
        PlayerContainer.gameObject.AddComponent<Canvas>();
        PlayerContainer.GetComponent<Canvas>().overrideSorting = true;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "LoadingLayer";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 1;

        // Moving up swaps the player's row at index i with the row above it. Example: oldRank 8
        // and ownRank 5 give i = 7, 6, 5, which is three swaps, with badges 7, 6 and 5.
        if (selectedChildNumber > finalChildNumber) //Upgade badge
        {
            for (int i = selectedChildNumber; i > finalChildNumber; i--)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();
                RectTransform trans_2 = mainContainer.GetChild(i - 1).GetComponent<RectTransform>();

                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                UpdateUserData(trans_1, i);
                // On long moves the row stays stretched from the first step until the step at
                // finalChildNumber + 1, where it scales back to normal.
                if (i == selectedChildNumber || rankDiff <= 4)
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1f), effectTime / 2).OnComplete(() =>
                    {
                        if (rankDiff <= 4)
                        {
                            trans_1.DOScale(Vector3.one, effectTime / 2).SetDelay(effectTime / 2);
                        }
                    });
                }
                else if (i == finalChildNumber + 1)
                {
                    trans_1.DOScale(Vector3.one, effectTime / 2).SetDelay(effectTime / 2);
                }
                // The scroll follows the neighbour being passed, using the same centre-and-clamp
                // rule as FillData.
                if ((-trans_2.anchoredPosition.y - height) > 0 && (-trans_2.anchoredPosition.y - height) < totalHeight)
                {
                    mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                }
                else if ((-trans_2.anchoredPosition.y - height) < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear); ;
                }
                else if (-trans_2.anchoredPosition.y + height > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear); ;
                }
                // The layout group is off while the two position tweens are started and turned
                // back on right after.
                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = false;
                PlaySound(a_stepup);
                // A for loop shares one i across iterations, so this copy gives each OnComplete
                // closure its own step value.
                int step = i;
                // Once the positions are swapped, the sibling indices are swapped to match, so the
                // next GetChild(i - 1) finds the player's row.
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_1.SetSiblingIndex(step - 1);
                });
                trans_2.GetComponent<RectTransform>().DOAnchorPos(pos_1, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_2.SetSiblingIndex(step);
                });

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = true;
                if (rankDiff <= 4)
                {
                    // The extra 0.1 seconds on short moves lets each scale pulse play before the
                    // next swap.
                    yield return new WaitForSeconds(effectTime + .1f);
                }
                else
                {
                    yield return new WaitForSeconds(effectTime);
                }
            }
        }
        else if (selectedChildNumber < finalChildNumber)
        {
            //Downgrade badge
            for (int i = selectedChildNumber; i < finalChildNumber; i++)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();
                RectTransform trans_2 = mainContainer.GetChild(i + 1).GetComponent<RectTransform>();

                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                UpdateUserData(trans_1, (i + 1));

                if (i == selectedChildNumber || rankDiff <= 4)
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1f), effectTime / 2).OnComplete(() =>
                    {
                        if (rankDiff <= 4)
                        {
                            trans_1.DOScale(Vector3.one, effectTime / 2).SetDelay(effectTime / 2);
                        }
                    });
                }
                else if (i == finalChildNumber - 1)
                {
                    trans_1.DOScale(Vector3.one, effectTime / 2).SetDelay(effectTime / 2);
                }
                if ((-trans_2.anchoredPosition.y - height) > 0 && (-trans_2.anchoredPosition.y - height) < totalHeight)
                {
                    mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                }
                else if ((-trans_2.anchoredPosition.y - height) < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear); ;
                }
                else if (-trans_2.anchoredPosition.y + height > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear); ;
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
                    yield return new WaitForSeconds(effectTime + .1f);
                }
                else
                {
                    yield return new WaitForSeconds(effectTime);
                }
            }
        }


        // The sorting overrides are reset before the temporary Canvas is destroyed, so the row
        // returns to normal draw order.
        PlayerContainer.GetComponent<Canvas>().overrideSorting = false;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "Default";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 0;

        Destroy(PlayerContainer.GetComponent<Canvas>());
        // After the frame ends, both the row and PlayerDetails get the controller's rank,
        // correcting any badge the stepwise labels left behind.
        yield return new WaitForEndOfFrame();
        UpdateUserData(PlayerContainer, GameOnController.instance.GameOnCurrentRank);
        UpdateUserData(PlayerDetails, GameOnController.instance.GameOnCurrentRank);
        PlayerContainer.Find("Shine").gameObject.SetActive(true);

        // Confetti and the win sound play only for an upward move that ends in the top three.
        if (selectedChildNumber > finalChildNumber && ownRank < 4)
        {
            yield return new WaitForSeconds(0.5f);
            PlaySound(a_win);
            confetti.SetActive(true);
        }

        // Storing the reached rank means reopening the screen does not replay the same move.
        PlayerPrefs.SetInt("GameOnTournamentUserRank", ownRank);
        scrollRect.enabled = true;
        CheckForBottomPanel();

    }

    /// <summary>
    /// Top three: the bottom panel stays hidden, the drag content height is 517 and the row's
    /// content animation is off. Otherwise the height is 415, the animation is on and it is first
    /// called with a zero scroll value.
    /// </summary>
    private void CheckForBottomPanel()
    {
        Vector2 tempdrag = DragContent.sizeDelta;

        if (ownRank < 4)
        {
            BottomPanel.SetActive(false);
            DragContent.sizeDelta = new Vector2(tempdrag.x, 517f);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        }
        else
        {
            DragContent.sizeDelta = new Vector2(tempdrag.x, 415f);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = true;

            PlayerContainer.GetComponent<Tournament_PlayerContent>().OnScollValueChange(Vector2.zero);
        }

    }

    /// <summary>
    /// Respects the global sound setting; PlayOneShot lets rapid step sounds overlap rather than
    /// cut each other off.
    /// </summary>
    private void PlaySound(AudioClip clip)
    {
        if (AudioManager.isSoundEnabled)
        {
            thisAudio.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Same input gate as the close button, but the info screen opens 0.3 seconds later through
    /// Invoke.
    /// </summary>
    public void OnInfoPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            //Disable Touches
            InputController.instance.DisableInputForDelay(0.5f);
            //Sound and Animation
            GameUIController.instance.OnButtonTap(clickedButton);
            //On Button Click
            Invoke("OnInfo", 0.3f);
        }
    }

    private void OnInfo()
    {
        StackManager.instance.SpawnUIScreen("GameOnInfoScreen");
    }

    /// <summary>
    /// For each bundle and prize id, the matching prize details with rankFrom up to 3 fill the
    /// Stage slot "Rank" + rankFrom. VENDOR prizes go to RealWorldPrize only when the bundle is
    /// exactly rank 1 and to InGamePrize otherwise: rankFrom 2, rankTo 3 fills Rank2/InGamePrize.
    /// Other types always use RealWorldPrize.
    /// </summary>
    private void SetTournamentRewards()
    {
        if(GameOnController.instance.prizeBundles.Count > 0)
        {
            foreach(PrizeBundle bundle in GameOnController.instance.prizeBundles)
            {
                foreach (String str in bundle.prizeIds)
                {
                    foreach(PrizeDetails details in GameOnController.instance.prizeDetails)
                    {
                        if (details.prizeId.Equals(str) && bundle.rankFrom <= 3)
                        {
                            if (details.prizeInfoType.Equals("VENDOR"))
                            {
                                if (bundle.rankFrom == 1 && bundle.rankTo == 1)
                                {
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = details.title;
                                }
                                else
                                {
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/InGamePrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/InGamePrize/PrizeTitle").GetComponent<Text>().text = details.title;
                                }
                            }
                            else
                            {
                                Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = details.title;
                                
                                if (bundle.rankFrom == 1)
                                {
                                    // The rank-1 prize image comes from the first cached sprite
                                    // when the list has any; otherwise it is downloaded from
                                    // imageUrl if one is set.
                                    GameObject prizeImage = Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/GiftBox/prizeImage").gameObject;
                                    if (GameOnController.instance.PrizeSpritesList.Count > 0)
                                    {
                                        prizeImage.GetComponent<Image>().sprite = GameOnController.instance.PrizeSpritesList[0].PrizeSprite;

                                        prizeImage.GetComponent<Image>().SetNativeSize();
                                    }
                                    else
                                    {
                                        if (details.imageUrl != null)
                                        {
                                            StartCoroutine(getButtonImage(prizeImage, details.imageUrl));
                                        }
                                    }
                                }
                            }  
                        }
                    }
                }
            }
        }

        // Tournament Real Game 
        if (GameOnController.instance.PrizeSpritesList.Count == 0 && GameOnController.instance.isRealWorldPrize)
        {
            Invoke("SetTournamentRewards", 1f);
        }
        // Tournament Prizes In Game 
        else if (GameOnController.instance.PrizeSpritesList.Count == 0)
        {
            Invoke("SetTournamentRewards", 1f);
        }
    }

    /// <summary>
    /// Downloads the image with WWW, builds a sprite from the whole texture with a bottom-left
    /// pivot and resizes the Image to it; the using block disposes the request afterwards.
    /// </summary>
    IEnumerator getButtonImage(GameObject b, string imageUrl)
    {
       
        using (WWW www = new WWW(imageUrl))
        {
            yield return www;
            b.GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));

            b.GetComponent<Image>().SetNativeSize();
        }
    }

    /// <summary>
    /// Same input gate and tap feedback as the other buttons, then opens the claim-prizes screen
    /// immediately.
    /// </summary>
    public void OnUnclaimedClicked(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            //Disable Touches
            InputController.instance.DisableInputForDelay(0.5f);
            //Sound and Animation
            GameUIController.instance.OnButtonTap(clickedButton);
            //On Button Click
            StackManager.instance.SpawnUIScreen("GameOnClaimPrizes");
        }
    }
}
