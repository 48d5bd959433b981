/*
 * Shows the tournament leaderboard screen. On start it fills the prize podium from
 * GameOnController's prize bundles and, when the stored score is older than the current one,
 * submits the newer score first. It then requests the leaderboard, and OnLeaderboardResponse
 * parses the JSON into leaderBoardList, which FillData turns into rows: a clone of a template for
 * each other player and a fixed row for the current player. The rank saved in PlayerPrefs under
 * GameOnTournamentUserRank is compared with the new rank. When they differ, Waitting swaps the
 * player's row with its neighbours one step at a time and scrolls to follow it. OnDisable and the
 * end of that animation both write the saved rank again, so the move plays only once per change.
 */
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using RESTClient;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;

/// <summary>
/// The current player's row, PlayerContainer, sits among the cloned rows inside mainContainer. The
/// animation code treats child index as rank - 1, so index 0 is rank 1.
/// </summary>
public class GameOnLeaderBoardController : MonoBehaviour
{
    /// <summary>
    /// Parsed entries of the last response, in the order the server sent them; rows are created in
    /// this same order.
    /// </summary>
    private List<GameOnLeaderBoard> leaderBoardList;
    /// <summary>
    /// Fixed row for the current player; it is reused rather than cloned and is the only row that
    /// gets a sorting Canvas during the animation.
    /// </summary>
    [SerializeField]
    private Transform PlayerContainer;
    /// <summary>
    /// A second view of the current player, filled with the same badge, frame and score as
    /// PlayerContainer.
    /// </summary>
    [SerializeField]
    private Transform PlayerDetails;

    /// <summary>
    /// Template cloned once for each other player; it is only copied, never filled itself.
    /// </summary>
    [SerializeField]
    private Transform UserContainer;

    /// <summary>
    /// Ranks 2 and 3 use index rank - 1 and ranks 4 to 10 use the last entry, so it needs at least
    /// three sprites.
    /// </summary>
    [SerializeField]
    private List<Sprite> GiftBoxImages;

    /// <summary>
    /// Frame sprite used for rank 1 when rows are first filled; UpdateUserData uses
    /// GiftBoxImages[0] for rank 1 instead.
    /// </summary>
    [SerializeField]
    private Sprite AmazonGiftSprite;

    [SerializeField]
    private GameObject BottomPanel;

    /// <summary>
    /// Status text: it shows the connection or no-data message, and FillData hides it once rows
    /// exist.
    /// </summary>
    [SerializeField]
    private GameObject txtLoading;

    /// <summary>
    /// Parent of all rows; its anchored Y is the scroll offset that the animation tweens.
    /// </summary>
    [SerializeField]
    private RectTransform mainContainer;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private RectTransform DragContent;

    /// <summary>
    /// Serialized but not read in the methods shown.
    /// </summary>
    [SerializeField]
    private Vector2 DragcontentInitialSize;

    [SerializeField]
    AudioClip a_stepup;
    [SerializeField]
    AudioClip a_win;
    AudioSource thisAudio;

    /// <summary>
    /// Set in FillData to the current player's row, so the same Transform as PlayerContainer.
    /// </summary>
    Transform playerMainContiner;

    /// <summary>
    /// Rank saved in PlayerPrefs from the previous visit; it defaults to ownRank when nothing is
    /// saved yet.
    /// </summary>
    int oldRank;
    /// <summary>
    /// Current player's rank in this response; it stays 1 if the player is not in the list.
    /// </summary>
    int ownRank;

    /// <summary>
    /// Half the height of mainContainer's parent, used to centre a row in the view.
    /// </summary>
    float height;
    float spacing;

    /// <summary>
    /// Largest scroll offset the code allows, computed in FillData from the row count.
    /// </summary>
    float totalHeight;
    /// <summary>
    /// These three are serialized but are overwritten in FillData before Waitting reads them.
    /// </summary>
    [SerializeField]
    int numberOfChild;
    [SerializeField]
    int selectedChildNumber;
    [SerializeField]
    int finalChildNumber;

    /// <summary>
    /// Length in seconds of each swap tween; the scale pulse uses half of it.
    /// </summary>
    [SerializeField]
    float effectTime = 0.2f;
    /// <summary>
    /// Pause in seconds between the scroll to the old position and the first swap.
    /// </summary>
    [SerializeField]
    float delay = 2f;
    [SerializeField]
    public int tempDownRank = 4;
    [SerializeField]
    public int tempUpRank = 4;
    [SerializeField]
    GameObject confetti;
    [SerializeField]
    GameObject Stage;

    [SerializeField]
    GameObject BtnClaimPrize;

    /// <summary>
    /// Holds each cloned row.
    /// </summary>
    List<GameObject> lstObjects = new List<GameObject>();

    public UnityEngine.UI.Text Text_Timer;


    /// <summary>
    /// The delay before the fetch is 2 seconds when a newer score is submitted first, and otherwise
    /// 0.01 seconds. For example, with a current score of 1200 and a stored GameOnCurrentScore of
    /// 1000, the score is submitted and the leaderboard is read 2 seconds later.
    /// </summary>
    void Start ()
    {
        SetTournamentRewards();
        thisAudio = GetComponent<AudioSource>();
        if (UserProfile.instance.isInternetAvailable())
        {
            // Started by name so FillData can stop it by the same name; if no data arrives within
            // 10 seconds, the status text switches to the connection message.
            StartCoroutine("StartThresholdTimer");
            float time = 0.01f;
            if (GameOnController.instance.GameOnCurrentScore>PlayerPrefs.GetInt("GameOnCurrentScore"))
            {
                GameOnController.instance.EnterMatchAndSubmitScore(0);
                time = 2;
            }
            Invoke("GetLeaderBoardDetails", time);
        }
        else
        {
            txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("msg_internet");
        }
    }

    /// <summary>
    /// Asks GameOnController for the leaderboard. An error response shows the no-data text and
    /// leaves the status text visible; a success response hands the raw JSON to
    /// OnLeaderboardResponse.
    /// </summary>
    private void GetLeaderBoardDetails()
    {
        StartCoroutine(GameOnController.instance.GetLeaderboardDetails((RESTClient.IRestResponse<string> onLeaderBoardDetailsResponse) =>
        {
            if (onLeaderBoardDetailsResponse.IsError)
            {
                txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_gameonNoData");
            }
            else
            {
                OnLeaderboardResponse(onLeaderBoardDetailsResponse.Content);
            }
        }));
    }

    /// <summary>
    /// Walks every bundle, every prize id in it and every prize detail, and acts only where the ids
    /// match and the bundle starts at rank 3 or better, writing into the Stage child named Rank
    /// plus rankFrom. VENDOR prizes use the RealWorldPrize slot only for a bundle covering exactly
    /// rank 1 and use InGamePrize otherwise; every other type always uses RealWorldPrize.
    /// </summary>
    void SetTournamentRewards()
    {
        if (GameOnController.instance.prizeBundles.Count > 0)
        {
            foreach (PrizeBundle prizeBundle in GameOnController.instance.prizeBundles)
            {
                foreach (string prizeId in prizeBundle.prizeIds)
                {
                    foreach (PrizeDetails prizeDetail in GameOnController.instance.prizeDetails)
                    {
                        if (prizeDetail.prizeId.Equals(prizeId) && prizeBundle.rankFrom <=3)
                        {
                            if (prizeDetail.prizeInfoType.Equals( "VENDOR"))
                            {
                                if (prizeBundle.rankFrom == 1 && prizeBundle.rankTo==1)
                                {
                                    Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = prizeDetail.title;
                                }
                                else
                                {
                                    Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/InGamePrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/InGamePrize/PrizeTitle").GetComponent<Text>().text = prizeDetail.title;
                                }                                
                                
                            }
                            else
                            {
                                Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = prizeDetail.title;
                                // Only the rank 1 slot gets an image: the first cached prize
                                // sprite if any exists, otherwise a download from imageUrl.
                                if (prizeBundle.rankFrom == 1)
                                {
                                    GameObject refPrizeIconGO = Stage.transform.Find("Rank" + prizeBundle.rankFrom + "/RealWorldPrize/GiftBox/prizeImage").gameObject;

                                    if (GameOnController.instance.PrizeSpritesList.Count > 0)
                                    {
                                        refPrizeIconGO.GetComponent<Image>().sprite = GameOnController.instance.PrizeSpritesList[0].PrizeSprite;
                                        refPrizeIconGO.GetComponent<Image>().SetNativeSize();

                                    }
                                    else if (prizeDetail.imageUrl != null)
                                    {
                                        StartCoroutine(getButtonImage(refPrizeIconGO, prizeDetail.imageUrl));
                                    }

                                    
                                }
                            }                            
                        }                        
                    }
                }                
            }
        }

        // While no prize sprites are cached, the whole method runs again every second, rewriting
        // the titles each time, until GameOnController fills PrizeSpritesList.
        if (GameOnController.instance.PrizeSpritesList.Count == 0)
        {
            Invoke("SetTournamentRewards", 1.0f);
        }
    }

    /// <summary>
    /// Downloads the image with WWW and waits for it, then builds a sprite covering the whole
    /// texture with its pivot at the bottom-left corner, and resizes the Image to the texture's
    /// pixel size.
    /// </summary>
    IEnumerator getButtonImage(GameObject b, string imageUrl)
    {
        using (WWW www = new WWW(imageUrl))
        {
            yield return www;
            b.GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            b.GetComponent<Image>().SetNativeSize();
        }
    }

    /// <summary>
    /// Runs on each activation. It hides the bottom panel until CheckForBottomPanel decides its
    /// state, and blocks input for one second.
    /// </summary>
    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_leaderboard.ToString());
        thisAudio = GetComponent<AudioSource>();
        BottomPanel.SetActive(false);
        OnStarTimerStatus();
        InputController.instance.DisableInputForDelay(1.0f);
    }

    /// <summary>
    /// Once the tournament has no time left, it stops the countdown component, shows the finished
    /// text, hides the "ends in" label and moves the timer text to a fixed offset.
    /// </summary>
    private void OnStarTimerStatus()
    {
        if (Singleton<GameOnTimerController>.Instance.TournamentRemainingTime <= 0)
        {
            Text_Timer.transform.GetComponent<GameOnTournamentTimer>().enabled = false;
            Text_Timer.text = LocaleManager.instance.GetTextFromID("txtfinished");
            Text_Timer.transform.parent.Find("txtEndsIn").gameObject.SetActive(false);
            Text_Timer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-98f, 0, 0);
        }
    }

    /// <summary>
    /// Saves the current rank as the baseline that FillData compares against on the next visit,
    /// then queues the winner popup when GameOnController asks for it.
    /// </summary>
    void OnDisable()
    {
        PlayerPrefs.SetInt("GameOnTournamentUserRank", GameOnController.instance.GameOnCurrentRank);
        if (Singleton<GameOnController>.Instance.doShowRewardScreen)
        {
            EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("GameOnTournament_WinnerNew", true, PopupPriority.Ghost));
        }
    }
    /// <summary>
    /// Expects a JSON object holding a "leaderboard" array whose entries carry playerName, rank and
    /// score; isCurrentPlayer counts as false when it is absent or null.
    /// </summary>
    private void OnLeaderboardResponse(string response)
    {
        JContainer jsonParse = (JContainer)JToken.Parse(response);

        JArray leaderboardJson = (JArray)jsonParse.SelectToken("leaderboard");
        leaderBoardList = new List<GameOnLeaderBoard>();
        foreach (JToken userData in leaderboardJson)
        {
            GameOnLeaderBoard leaderBoard = new GameOnLeaderBoard
            {
                playerName = (string)userData.SelectToken("playerName"),
                rank = (Int32)userData.SelectToken("rank"),
                score = (Int32)userData.SelectToken("score"),
                isCurrentPlayer = userData.Value<bool?>("isCurrentPlayer") ?? false,
            };

            if (leaderBoard.isCurrentPlayer)
            {
                // A local level score higher than the server's replaces it, so the row never shows
                // less than the score kept on the device.
                if (PlayerPrefs.GetInt("GameOnBlast_LevelScore") > leaderBoard.score)
                {
                    leaderBoard.score = PlayerPrefs.GetInt("GameOnBlast_LevelScore") ;
                }
                GameOnController.instance.GameOnCurrentScore = leaderBoard.score;
                // A rank of zero or below is taken as 1, in the row as in the stored rank, so every
                // later lookup by rank - 1 gets a valid index.
                GameOnController.instance.GameOnCurrentRank = leaderBoard.rank = (leaderBoard.rank > 0 ? leaderBoard.rank : 1);
                GameOnController.instance.UpdatePlayerRankAndScore();
            }

            leaderBoardList.Add(leaderBoard);
        }
        // Rows are built in a coroutine that starts on the next frame, while the claim button
        // below is set right away.
        StartCoroutine(FillData());

        // The claim button is shown only when awarded prizes exist and the prize is a real-world
        // one.
        if (GameOnController.instance.awardedPricesList != null && GameOnController.instance.awardedPricesList.Count>0 && GameOnController.instance.isRealWorldPrize)
        {
            BtnClaimPrize.SetActive(true);
        }
        else
        {
            BtnClaimPrize.SetActive(false);
        }
    }

    /// <summary>
    /// Builds all rows and then either animates the rank change or settles the bottom panel.
    /// Nothing is built for an empty or missing list, and the status text is still hidden.
    /// </summary>
    IEnumerator FillData()
    {
        yield return null;
        // Data arrived, so the 10-second timeout must not overwrite the hidden status text.
        this.StopCoroutine("StartThresholdTimer");
        txtLoading.SetActive(false);
        if (leaderBoardList != null && leaderBoardList.Count > 0)
        {
            int i;
            int len = leaderBoardList.Count;

            ownRank = 1; //default high

            for (i = 0; i < len; i++)
            {
                Transform tempPlayerUI;
                GameOnLeaderBoard leaderBoardData = leaderBoardList[i];
                if (!leaderBoardData.isCurrentPlayer)
                {
                    // Each clone is placed under mainContainer after the rows made so far, so the
                    // child order follows the response order.
                    tempPlayerUI = Instantiate(UserContainer.gameObject).transform;
                    lstObjects.Add(tempPlayerUI.gameObject);
                    tempPlayerUI.SetParent(mainContainer);
                    tempPlayerUI.localScale = Vector3.one;
                    tempPlayerUI.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    ownRank = leaderBoardData.rank;
                    tempPlayerUI = PlayerContainer;
                    playerMainContiner = tempPlayerUI;
                    // Ranks 1 to 3 get their own badge and gift frame, ranks 4 to 10 get badge-4
                    // with the number and the last gift frame, and rank 11 and below hide the
                    // frame. For example, rank 7 shows badge-4 with "7" and GiftBoxImages[Count -
                    // 1].
                    if (leaderBoardData.rank < 4)
                    {
                        PlayerDetails.Find("badge-" + leaderBoardData.rank).gameObject.SetActive(true);
                        PlayerDetails.Find("badge-" + leaderBoardData.rank + "/txt-badge").GetComponent<Text>().text = leaderBoardData.rank.ToString();
                        if (leaderBoardData.rank == 1)
                        {
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = AmazonGiftSprite;
                        }
                        else
                        {
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[leaderBoardData.rank -1];
                        }
                    }
                    else
                    {
                        PlayerDetails.Find("badge-4").gameObject.SetActive(true);
                        PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = leaderBoardData.rank.ToString();
                        if (leaderBoardData.rank < 11)
                        {
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                        }
                        else
                        {
                            PlayerDetails.Find("img-frame").gameObject.SetActive(false);
                        }
                    }
                    PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = leaderBoardData.score.ToString();
                    // Moving the fixed player row to the end at this point puts it right after the
                    // rows built before it, so its index matches its place in the list.
                    tempPlayerUI.SetAsLastSibling();
                }

                tempPlayerUI.gameObject.SetActive(true);


                if (leaderBoardData.rank < 4)
                {
                    tempPlayerUI.Find("badge-"+ leaderBoardData.rank).gameObject.SetActive(true);                    
                    tempPlayerUI.Find("badge-" + leaderBoardData.rank + "/txt-badge").GetComponent<Text>().text = leaderBoardData.rank.ToString();
                    if (leaderBoardData.rank == 1)
                    {
                        tempPlayerUI.Find("img-frame").GetComponent<Image>().sprite = AmazonGiftSprite;
                    }
                    else
                    {
                        tempPlayerUI.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[leaderBoardData.rank - 1];
                    }
                }
                else
                {
                    tempPlayerUI.Find("badge-4").gameObject.SetActive(true);
                    tempPlayerUI.Find("badge-4/txt-badge").GetComponent<Text>().text = leaderBoardData.rank.ToString();
                    if (leaderBoardData.rank < 11)
                    {
                        tempPlayerUI.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                        tempPlayerUI.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        tempPlayerUI.Find("img-frame").gameObject.SetActive(false);
                    }
                }

                if (leaderBoardData.isCurrentPlayer)
                {
                    tempPlayerUI.Find("txt-name").GetComponent<Text>().text = leaderBoardData.playerName;
                }
                else
                {
                    tempPlayerUI.Find("txt-name").GetComponent<Text>().text = leaderBoardData.playerName;
                }
                tempPlayerUI.Find("reward-panel/txt-reward").GetComponent<Text>().text = leaderBoardData.score.ToString();
            }

            // With no saved rank the default is ownRank, so a first visit shows no movement.
            oldRank = PlayerPrefs.GetInt("GameOnTournamentUserRank", ownRank);
            
            if (ownRank != oldRank)
            {
                // The row is first put back at its old index and old badge, so the swaps can walk
                // it from there to its new place.
                playerMainContiner.SetSiblingIndex(oldRank-1);
                BottomPanel.SetActive(false);
                UpdateUserData(playerMainContiner, oldRank);

                // Waits a frame so the layout group positions rows at their new indices before
                // their anchored positions are read.
                yield return new WaitForSeconds(0);
                height = mainContainer.parent.GetComponent<RectTransform>().sizeDelta.y / 2;
                spacing = mainContainer.GetComponent<VerticalLayoutGroup>().spacing;
                numberOfChild = mainContainer.childCount;
                selectedChildNumber = oldRank - 1;
                finalChildNumber = ownRank - 1;

                // For an even count: (n - 1) row heights plus (n - 2) spacings minus the viewport
                // height. For an odd count: n rows plus (n - 1) spacings minus the viewport
                // height. For example, 10 rows of 100 with spacing 10 and a 500 viewport give 900
                // + 80 - 500 = 480; 11 such rows give 1100 + 100 - 500 = 700.
                totalHeight = (numberOfChild - 1) * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y +
                    (numberOfChild - 2) * spacing -
                    scrollRect.GetComponent<RectTransform>().sizeDelta.y;

                if (numberOfChild % 2 != 0)
                {
                    totalHeight = numberOfChild * PlayerContainer.GetComponent<RectTransform>().sizeDelta.y +
                    (numberOfChild - 1) * spacing -
                    scrollRect.GetComponent<RectTransform>().sizeDelta.y;
                }

                Vector2 tempPos = playerMainContiner.GetComponent<RectTransform>().anchoredPosition;

                
                // The target offset -y - height centres the row. Inside (0, totalHeight) it is
                // used as is; below 0 the view goes to the top, and the view goes to totalHeight
                // when -y + height exceeds it.
                if ((-tempPos.y - height> 0) && (-tempPos.y - height < totalHeight))
                {
                    mainContainer.DOAnchorPosY(-tempPos.y - height, effectTime).SetEase(Ease.Linear);
                }
                else if ((-tempPos.y - height < 0) )
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                }
                else if ((-tempPos.y + height > totalHeight))
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                }

                Function();

            }
            else
            {
                CheckForBottomPanel();
            }
        }
    }

    /// <summary>
    /// Freezes user scrolling and the player row's own animation, then starts the rank-change
    /// animation.
    /// </summary>
    public void Function()
    {
        scrollRect.enabled = false;
        PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        BottomPanel.SetActive(false);
        StartCoroutine(Waitting());
    }

    /*** Event Handlers start ***/
    public void OnInfoPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("OnInfo", 0.3f);
        }
    }

    void OnInfo()
    {
        StackManager.instance.SpawnUIScreen("GameOnInfoScreen", false);
    }

    /// <summary>
    /// Moves the player row from index selectedChildNumber to finalChildNumber, one neighbour per
    /// step. Each step tweens the two rows into each other's positions and scrolls to keep the
    /// passed row centred.
    /// </summary>
    IEnumerator Waitting()
    {
        // When the change is 4 ranks or fewer, every step pulses and each step gets 0.1 seconds
        // more. On longer runs, only the first step enlarges the row and only the last step
        // shrinks it back.
        int rankDiff = Mathf.Abs(oldRank - ownRank);
        yield return new WaitForSeconds(delay);
        // A temporary Canvas with sorting override draws the moving row above its neighbours; it
        // is removed after the loop.
        PlayerContainer.gameObject.AddComponent<Canvas>();
        PlayerContainer.GetComponent<Canvas>().overrideSorting = true;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "LoadingLayer";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 1;

        // A smaller target index means a better rank; each step swaps the row at index i with the
        // one above it and labels it with rank i.
        if (selectedChildNumber > finalChildNumber)    //reward up
        {
            for (int i = selectedChildNumber; i > finalChildNumber; i--)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();                
                RectTransform trans_2 = mainContainer.GetChild(i-1).GetComponent<RectTransform>();

                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                UpdateUserData(trans_1, i);
                if (i == selectedChildNumber || rankDiff <= 4)
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1), effectTime / 2).OnComplete(() =>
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

                if (-trans_2.anchoredPosition.y - height > 0)
                {
                    if (-trans_2.anchoredPosition.y - height < totalHeight)
                    {
                        mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                    }
                }
                else if (-trans_2.anchoredPosition.y - height < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                }
                else if (-trans_2.anchoredPosition.y + height > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                }

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = false;
                PlaySound(a_stepup);
                // A C# for-loop variable is shared across iterations, so the completion callbacks
                // copy it into step; otherwise they would run with the value left after the loop.
                int step = i;
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Once the tweens finish, the sibling indices are swapped as well, so the next
                    // iteration's GetChild(i - 1) finds the player row.
                    trans_1.SetSiblingIndex(step -1); });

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
        else if (selectedChildNumber < finalChildNumber)    //reward down
        {
            for (int i = selectedChildNumber; i < finalChildNumber; i++)
            {
                RectTransform trans_1 = mainContainer.GetChild(i).GetComponent<RectTransform>();
                RectTransform trans_2 = mainContainer.GetChild(i + 1).GetComponent<RectTransform>();

                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;

                // This labels the row at the start of the step; the final rank is written to both
                // player views after the loop.
                UpdateUserData(trans_1, i + 1);

                if (i == selectedChildNumber || rankDiff <= 4)
                {
                    trans_1.DOScale(new Vector3(1.05f, 1.15f, 1), effectTime / 2).OnComplete(() =>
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

                if (-trans_2.anchoredPosition.y - height > 0)
                {
                    if (-trans_2.anchoredPosition.y - height < totalHeight)
                    {
                        mainContainer.DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                    }
                }
                else if (-trans_2.anchoredPosition.y - height < 0)
                {
                    mainContainer.DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                }
                else if (-trans_2.anchoredPosition.y + height > totalHeight)
                {
                    mainContainer.DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                }

                mainContainer.GetComponent<VerticalLayoutGroup>().enabled = false;
                PlaySound(a_stepup);
                int step = i;
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_1.SetSiblingIndex(step + 1);
                }
                );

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
        // Destroy takes effect at the end of the frame, and the wait lets it complete before the
        // final labels are written.
        PlayerContainer.GetComponent<Canvas>().overrideSorting = false;
        PlayerContainer.GetComponent<Canvas>().sortingLayerName = "Default";
        PlayerContainer.GetComponent<Canvas>().sortingOrder = 0;
        Destroy(PlayerContainer.GetComponent<Canvas>());
        yield return new WaitForEndOfFrame();
        // Both player views get the rank held in GameOnController, which OnLeaderboardResponse set
        // from the same entry as ownRank.
        UpdateUserData(PlayerContainer, GameOnController.instance.GameOnCurrentRank);
        UpdateUserData(PlayerDetails, GameOnController.instance.GameOnCurrentRank);

        PlayerContainer.Find("Shine").gameObject.SetActive(true);

        // Confetti and the win sound play only after a climb that ends in the top three.
        if (selectedChildNumber > finalChildNumber && ownRank < 4)    //reward up
        {
            yield return new WaitForSeconds(0.5f);
            PlaySound(a_win);
            confetti.SetActive(true);
        }

        // Saves the new rank so the same change does not animate again on the next visit.
        PlayerPrefs.SetInt("GameOnTournamentUserRank", ownRank);
        scrollRect.enabled = true;
        CheckForBottomPanel();
    }

    /// <summary>
    /// Resets all four badges, then shows the one for currentRank; only badge-4 gets a number. The
    /// frame uses GiftBoxImages[rank - 1] for ranks 1 to 3, the last gift sprite for ranks 4 to 10,
    /// and is hidden from rank 11 down. currentRank must be at least 1.
    /// </summary>
    void UpdateUserData(Transform container, int currentRank)
    {
        container.Find("badge-4").gameObject.SetActive(false);
        container.Find("badge-3").gameObject.SetActive(false);
        container.Find("badge-2").gameObject.SetActive(false);
        container.Find("badge-1").gameObject.SetActive(false);
        container.Find("img-frame").gameObject.SetActive(true);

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
        }

        if (currentRank < 4)
        {
            Debug.LogError(currentRank);
            container.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[currentRank -1];
            container.Find("img-frame").GetComponent<Image>().SetNativeSize();
        }
        else if (currentRank < 11)
        {
            container.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count-1];
            container.Find("img-frame").GetComponent<Image>().SetNativeSize();
        }
        else
        {
            container.Find("img-frame").gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Plays the clip once on this object's AudioSource, and only while sound is enabled.
    /// </summary>
    private void PlaySound(AudioClip clip)
    {
        if (AudioManager.isSoundEnabled)
            thisAudio.PlayOneShot(clip);
    }


    /// <summary>
    /// Top five players get no bottom panel and a drag area 514 high. From rank 6 down the drag
    /// area is 500 high, the player row's animation is turned back on, and its scroll handler is
    /// called once with a zero position.
    /// </summary>
    void CheckForBottomPanel()
    {
        
        Vector2 tempSize = DragContent.sizeDelta;
        if (ownRank < 6)
        {
            BottomPanel.SetActive(false);
            DragContent.sizeDelta = new Vector2(tempSize.x, 514f);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = false;
        }
        else
        {
            DragContent.sizeDelta = new Vector2(tempSize.x, 500f);
            PlayerContainer.GetComponent<Tournament_PlayerContent>().doAnimation = true;
            PlayerContainer.GetComponent<Tournament_PlayerContent>().OnScollValueChange(Vector2.zero);
        }
    }


    /// <summary>
    /// Timeout for the leaderboard request; FillData stops it by name when data arrives.
    /// </summary>
    IEnumerator StartThresholdTimer()
    {
        yield return new WaitForSeconds(10.0f);
        txtLoading.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("msg_internet");
    }

    /// <summary>
    /// Guarded by InputController.canInput and a 0.5-second input block, so repeated taps do not
    /// pop the screen stack twice.
    /// </summary>
    public void OnCloseButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            OnClose();
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
    /*** Event Handlers end ***/

    public void OnUnclaimedClicked(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            StackManager.instance.SpawnUIScreen("GameOnClaimPrizes", false);            
        }
    }
}
