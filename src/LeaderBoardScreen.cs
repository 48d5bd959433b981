/*
 * Shows the leaderboard for the level just completed and animates the player's row climbing from
 * an earlier rank to the new one. On enable, SetDefaultRank ranks the fetched scores, picks a
 * starting rank (the saved one or a made-up lower one) and orders the rows so the player starts
 * there. SetContainerPosition then scrolls to that spot and starts SpawnContainerAndSetDetails,
 * which builds the rows and runs StartAnimation. StartAnimation swaps the player's row with each
 * neighbour in turn, scrolling to follow, and saves the new rank for the next showing. The rank
 * and row-index fields are shared state filled in that order, and OnDisable destroys the rows so
 * the next enable rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LeaderBoardScreen : MonoBehaviour
{
    /// <summary>
    /// The player's true rank in this list, set in SetDefaultRank. It keeps its previous value if
    /// the player's id is not in the list.
    /// </summary>
    private int currentRank;
    /// <summary>
    /// The rank the animation starts from: the saved rank, or one made up a few places below
    /// currentRank.
    /// </summary>
    private int oldRank;
    private int currentScore;
    private int oldScore;

    private bool doLeaderboardAnim;

    [Header("User Frame And Avatar")]
    public int userAvatar;
    public Color normalUserName;
    public Color currentUserName;

    public Sprite UserContainerBG;
    /// <summary>
    /// Row template cloned once per entry. Its sizeDelta.y is used as the row height in every
    /// scroll calculation.
    /// </summary>
    public Transform userContainer;

    /// <summary>
    /// Parent of the spawned rows. StartAnimation finds rows by child index under
    /// CurrentScrollRect.content, so this must be that same transform.
    /// </summary>
    public Transform ScrollContent;
    /// <summary>
    /// The player's spawned row. It stays null until SpawnContainerAndSetDetails reaches the
    /// player's entry.
    /// </summary>
    private Transform CurrentPlayerContainer;
    private Transform Moveposition;
    public ScrollRect CurrentScrollRect;
    /// <summary>
    /// Static, so handlers added from anywhere receive the level number from every instance.
    /// </summary>
    public static event Action<int> OnUpdateUsedDetails;

    public Transform Trail;
    public Transform PositionParticle;
    public Transform confetti;

    public LevelData LevelDetails = new LevelData();
    private List<LevelScoreDetails> lst_scoreDetails = new List<LevelScoreDetails>();

    [Header("User Badge And Rank color")]
    public List<Sprite> lst_userBadge = new List<Sprite>();
    public List<Color> lst_rankColor = new List<Color>();
    public List<Sprite> lst_userFrame = new List<Sprite>();

    [Header("User Score BG And Score Color")]
    public List<Color> lst_scoreColor = new List<Color>();
    public List<Sprite> lst_scoreBG = new List<Sprite>();

    public AudioClip ladderUp;
    public AudioClip ladderWin;
    public AudioClip ladder_normal;
    public float effectTime = 0.2f;

    /// <summary>
    /// Half the viewport height. It is subtracted from a row's offset so that row ends up in the
    /// middle of the view.
    /// </summary>
    private float height;
    private float spacing;
    private int numberOfChild;
    /// <summary>
    /// Zero-based row where the player's row starts (oldRank - 1, capped at the last row).
    /// finalChildNumber is the row where it ends (currentRank - 1).
    /// </summary>
    private int selectedChildNumber;
    private int finalChildNumber;
    /// <summary>
    /// The largest scroll offset of the content. Scroll targets are clamped to the range 0 to this
    /// value.
    /// </summary>
    private float totalHeight;


    /// <summary>
    /// oldRank must be read from PlayerPrefs before SetDefaultRank runs, because SetDefaultRank may
    /// replace it.
    /// </summary>
    private void OnEnable()
    {
        SelectAvatar.OnDataChanged += OnCurrentUserDataChanged;
        InputController.instance.DisableInputForDelay(3);

        // 0 means no rank was saved, and SetDefaultRank then makes one up.
        oldRank = PlayerPrefs.GetInt("Leaderboard_LastRank",0);
        Singleton<LeaderBoardManager_LC>.Instance.GetNextSlotLevelData();
        SetDefaultRank();
        GamePlayUI.instance.isPowerInUse = false;
        OrientationDetector.instance.UnlockOrientation();
    }

    /// <summary>
    /// Refreshes the player's row when avatar data changes. Before the rows are spawned there is
    /// nothing to refresh.
    /// </summary>
    private void OnCurrentUserDataChanged()
    {
        if (CurrentPlayerContainer != null)
        {
            CurrentPlayerContainer.GetComponent<LeaderBoardContainer>().UpdateUserDetails();
        }
    }

    private void OnDisable()
    {
        SelectAvatar.OnDataChanged -= OnCurrentUserDataChanged;
        confetti.gameObject.SetActive(false);
        PositionParticle.gameObject.SetActive(false);
        StackManager.instance.SpawnUIScreen("LevelComplete", false,0.7f);

        // The effects are parented back under the scroll rect before the rows are destroyed.
        // Otherwise they would be destroyed along with the player's row they were attached to.
        Trail.transform.SetParent(CurrentScrollRect.transform);
        PositionParticle.transform.SetParent(CurrentScrollRect.transform);

        PositionParticle.gameObject.SetActive(false);
        Trail.gameObject.SetActive(false);

        // Destroy takes effect at the end of the frame, so the child list does not shrink while
        // this loop walks it.
        foreach (Transform t in CurrentScrollRect.content.transform)
        {
            Destroy(t.gameObject);
        }
    }

    void InvokeUpdateUserDetailsEvent(int levelNo)
    {
        // With no subscribers the null-conditional call does nothing.
        OnUpdateUsedDetails?.Invoke(levelNo);
    }

    public void SetDefaultRank()
    {
        // A missing level or an empty score list closes the screen through back navigation instead
        // of showing an empty board.
        lst_scoreDetails.Clear();

        LevelDetails = LevelComplete.levData;

        if (LevelDetails != null)
        {
            lst_scoreDetails = Singleton<LeaderBoardManager_LC>.Instance.GetLevelDetailsOnLevelComplete(LevelDetails.LevelNo, LevelDetails.LevelScore);
            if (lst_scoreDetails != null && lst_scoreDetails.Count > 0)
            {
              
                // Ranks are given in list order, and equal adjacent scores share a rank. Scores
                // 50, 40, 40, 30 get ranks 1, 2, 2, 4. After the loop, rank holds the last rank
                // given out.
                int Count = 0;
                int rank = 0;
                int lastScore = -1;

                List<LevelScoreDetails> score_0_Index=new List<LevelScoreDetails>();

                lst_scoreDetails.ForEach(o =>
                {
                    // Scores of zero or below are neither ranked nor counted. They are removed
                    // after the loop, since the list can't change during ForEach.
                    if(o.score<=0)
                    {
                        score_0_Index.Add(o);
                    }
                    else
                    {
                        Count++;

                        if (lastScore==o.score)
                        {
                            o.rank = rank;
                        }
                        else
                        {
                            rank = Count;
                            o.rank = rank;
                        }

                        // If the player's id appears twice, the later entry sets currentRank.
                        if (o.uID == UserProfile.uniqueId)
                        {
                            currentRank = o.rank;
                        }

                        lastScore= o.score;
                    }

                });

                if(score_0_Index.Count > 0)
                {
                    foreach(LevelScoreDetails ld in score_0_Index)
                    {
                        lst_scoreDetails.Remove(ld);
                    }
                }

                // A stored rank that is missing, equal to the current rank or better than it is
                // replaced, so a climb is always shown. Example: currentRank 3, random 2, gives
                // oldRank 5, which is capped at 4 if the last rank is 4.
                if (oldRank == 0 || currentRank > oldRank || oldRank == currentRank)
                {
                    // The integer Range excludes its maximum, so the offset is 1 to 4.
                    oldRank = currentRank + UnityEngine.Random.Range(1, 5);
                    // Capped at the last rank given out. When the player is last, this can make
                    // oldRank equal currentRank, and no climb is shown.
                    oldRank = oldRank > rank ? rank : oldRank;
                }

                foreach (LevelScoreDetails o in lst_scoreDetails)
                {
                    if (o.uID != UserProfile.uniqueId)
                    {
                        if (o.rank == oldRank)
                        {
                            oldScore = o.score;
                        }
                        // Players the user has passed are shown one place higher at the start.
                        // With currentRank 2 and oldRank 5, ranks 3, 4 and 5 display as 2, 3 and
                        // 4, and the player displays as 5.
                        o.rankToDisplay_anim = o.rank + GetDisplayRankForContainer(o.rank);
                    }
                    else
                    {
                        currentScore = o.score;
                        o.rankToDisplay_anim = oldRank;
                    }
                }
                // OrderBy is stable, so entries sharing a display rank keep their list order.
                lst_scoreDetails = lst_scoreDetails.OrderBy(o => o.rankToDisplay_anim).ToList();
                SetContainerPosition();
            }
            else
            {
                StackManager.instance.OnBackButtonPressed();
            }
        }
        else
        {
            StackManager.instance.OnBackButtonPressed();

        }
    }

    public void SetContainerPosition()
    {
        int number = lst_scoreDetails.Count(o => o.score > 0);
        // Manual scrolling stays off until StartAnimation finishes.
        CurrentScrollRect.vertical = false;
        height = CurrentScrollRect.GetComponent<RectTransform>().rect.size.y / 2;
        spacing = CurrentScrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;

        numberOfChild = number;
        selectedChildNumber = oldRank - 1;
        if (selectedChildNumber >= number)
        {
            selectedChildNumber = number - 1;
        }
        finalChildNumber = currentRank - 1;

        // The largest scroll offset of the content. For example, 10 rows of 100 with spacing 10 in
        // a 600 viewport give 10*100 + 9*10 - 600 = 490.
        totalHeight = numberOfChild * userContainer.GetComponent<RectTransform>().sizeDelta.y + (numberOfChild - 1) * spacing - CurrentScrollRect.GetComponent<RectTransform>().sizeDelta.y;

        float posHeight = (selectedChildNumber - 1) * userContainer.GetComponent<RectTransform>().sizeDelta.y + (selectedChildNumber - 2) * spacing - CurrentScrollRect.GetComponent<RectTransform>().sizeDelta.y;
        if (numberOfChild % 2 == 0)
        {
            posHeight = selectedChildNumber * userContainer.GetComponent<RectTransform>().sizeDelta.y + (selectedChildNumber - 1) * spacing - CurrentScrollRect.GetComponent<RectTransform>().sizeDelta.y;
        }
        Vector2 pos = new Vector2(0, -posHeight);

        // Offsets between 0 and totalHeight are used as they are; ones below 0 snap to the top and
        // ones past the end snap to the bottom.
        if (-pos.y - height > 0 && -pos.y - height < totalHeight)
        {
            CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition.x, -pos.y - height);
        }
        else
        {
            if (-pos.y - height < 0)
            {
                CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition.x, 0);
            }
            else if (-pos.y + height > totalHeight)
            {
                CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(CurrentScrollRect.content.GetComponent<RectTransform>().anchoredPosition.x, totalHeight);
            }
        }

        // Rows are spawned only after the content has been scrolled to the starting spot.
        StartCoroutine(SpawnContainerAndSetDetails());
    }

    IEnumerator SpawnContainerAndSetDetails()
    {
        // A short delay before spawning, so the scroll position set above is in place first.
        yield return new WaitForSeconds(0.05f);
        // Only the first entry with the player's id gets the player's row; later duplicates are
        // skipped.
        bool CurrentPlayerAssigned=false;
        for (int i = 0; i < lst_scoreDetails.Count; i++)
        {
            if (lst_scoreDetails[i].score > 0)
            {
                if ((lst_scoreDetails[i].uID == UserProfile.uniqueId && !CurrentPlayerAssigned) || lst_scoreDetails[i].uID != UserProfile.uniqueId)
                {
                    GameObject Container = Instantiate(userContainer.gameObject);
                    Container.transform.SetParent(ScrollContent);
                    Container.transform.localScale = Vector3.one;
                    Container.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    Container.name = "Container_" + i;
                    // Each row shows its own entry through LeaderBoardContainer.
                    Container.GetComponent<LeaderBoardContainer>().currentUserDetails = lst_scoreDetails[i];
                    if (lst_scoreDetails[i].uID == UserProfile.uniqueId && !CurrentPlayerAssigned)
                    {
                        CurrentPlayerContainer = Container.transform;
                        // The trail and position effect follow the player's row only when it is
                        // going to move.
                        if (oldRank != currentRank)
                        {
                            Trail.transform.SetParent(CurrentPlayerContainer);
                            Trail.transform.localPosition = Vector3.zero;
                            PositionParticle.transform.SetParent(CurrentPlayerContainer);
                            PositionParticle.transform.localPosition = Vector3.zero;
                        }
                        CurrentPlayerAssigned = true;
                    }
                    // The last row whose rank equals currentRank is kept here.
                    if (lst_scoreDetails[i].rank == currentRank)
                    {
                        Moveposition = Container.transform;
                    }
                    Container.GetComponent<LeaderBoardContainer>().UpdateUserDetails();
                    // One row is built per frame, which spreads the instantiation cost over
                    // several frames.
                    yield return new WaitForEndOfFrame();
                }
                
            }
        }

        foreach (Transform t in ScrollContent)
        {
            t.gameObject.SetActive(true);
        }
        // Started by its name as a string, so renaming StartAnimation breaks this call.
        StartCoroutine("StartAnimation");
    }

    private IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(0.7f);
        int rankDiff = Mathf.Abs(oldRank - currentRank);
        // A nested canvas with override sorting on the "particle" layer draws the player's row
        // above the rows it passes.
        CurrentPlayerContainer.gameObject.AddComponent<Canvas>();
        CurrentPlayerContainer.gameObject.AddComponent<GraphicRaycaster>();
        CurrentPlayerContainer.GetComponent<Canvas>().overrideSorting = true;
        CurrentPlayerContainer.GetComponent<Canvas>().sortingLayerName = "particle";
        CurrentPlayerContainer.GetComponent<Canvas>().sortingOrder = 1;
        Trail.gameObject.SetActive(true);
        // The climbing case. Row i is the player's row and row i-1 is the neighbour being passed.
        // Sibling swaps move the player's row up one index per step.
        if (selectedChildNumber > finalChildNumber)
        {
            // Example: oldRank 5 and currentRank 2 give steps i = 4, 3, 2. The player's row shows
            // ranks 4, 3 and then 2, one less than the rank of each row it passes.
            for (int i = selectedChildNumber; i > finalChildNumber; i--)
            {
                if (CurrentScrollRect.content.childCount > i)
                {

                    var trans_1 = CurrentScrollRect.content.GetChild(i).GetComponent<RectTransform>();
                    var trans_2 = CurrentScrollRect.content.GetChild(i - 1).GetComponent<RectTransform>();
                    Vector2 pos_1 = trans_1.anchoredPosition;
                    Vector2 pos_2 = trans_2.anchoredPosition;
                    if (trans_2.GetComponent<LeaderBoardContainer>() != null)
                    {
                        trans_2.GetComponent<LeaderBoardContainer>().UpdateUserDetailsWithRank();
                        CurrentPlayerContainer.GetComponent<LeaderBoardContainer>().UpdateUserDetailsWithSpecificRank(trans_2.GetComponent<LeaderBoardContainer>().currentUserDetails.rank - 1);
                    }
                    // The row is enlarged on the first step. For climbs of up to 4 places it
                    // shrinks back on every step; longer climbs keep it enlarged until the last
                    // step.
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
                    // The content scrolls so the passed row is centred, clamped between 0 and
                    // totalHeight just as in SetContainerPosition.
                    if (-trans_2.anchoredPosition.y - height > 0 && -trans_2.anchoredPosition.y - height < totalHeight)
                    {
                        CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                    }
                    else
                    {
                        if (-trans_2.anchoredPosition.y - height < 0)
                        {
                            CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                        }
                        else if (-trans_2.anchoredPosition.y + height > totalHeight)
                        {
                            CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                        }
                    }

                    // The layout group is switched off while the swap tweens are set up, and back
                    // on in the same frame.
                    CurrentScrollRect.content.GetComponent<VerticalLayoutGroup>().enabled = false;
                   
                    if (AudioManager.isSoundEnabled)
                    {
                        GetComponent<AudioSource>().PlayOneShot(ladderUp);
                    }
                    // A copy of i is needed because the completion callbacks run after the loop
                    // variable has moved on.
                    int step = i;
                    // When each tween completes, the sibling indices are swapped so child order
                    // matches the new visual order. The next step's GetChild calls rely on this.
                    trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                      {
                          trans_1.SetSiblingIndex(step - 1);
                      });
                    trans_2.GetComponent<RectTransform>().DOAnchorPos(pos_1, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        trans_2.SetSiblingIndex(step);
                    });
                    CurrentScrollRect.content.GetComponent<VerticalLayoutGroup>().enabled = true;
                    // The wait lasts at least the tween time, so the sibling swaps finish before
                    // the next step reads child indices. Climbs of up to 4 places get an extra 0.1
                    // per step.
                    if (rankDiff <= 4)
                    {
                        yield return new WaitForSeconds(effectTime + 0.1f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(effectTime);
                    }
                    // On the last step the position effect is shown, the trail is hidden and the
                    // finish sound plays. Ranks 1 to 3 also get confetti and the win clip.
                    if (i == finalChildNumber + 1)
                    {
                        PositionParticle.transform.SetParent(CurrentPlayerContainer);
                        PositionParticle.transform.localPosition = Vector3.zero;
                        PositionParticle.gameObject.SetActive(true);
                        if (currentRank <= 3)
                        {
                            confetti.gameObject.SetActive(true);
                        }
                        Trail.gameObject.SetActive(false);
                        if (currentRank <= 3 && AudioManager.isSoundEnabled)
                        {
                            GetComponent<AudioSource>().PlayOneShot(ladderWin);
                        }
                        else if(AudioManager.isSoundEnabled)
                        {
                            GetComponent<AudioSource>().PlayOneShot(ladder_normal);
                        }
                    }

                }
            }
        }
        else if (selectedChildNumber < finalChildNumber)
        {
            // The reverse case, moving the player's row down one index per step with the same swap
            // and scroll steps. It has no sound or end-of-move effects.
            for (int i = selectedChildNumber; i < finalChildNumber; i++)
            {
                var trans_1 = CurrentScrollRect.content.GetChild(i).GetComponent<RectTransform>();
                var trans_2 = CurrentScrollRect.content.GetChild(i + 1).GetComponent<RectTransform>();
                Vector2 pos_1 = trans_1.anchoredPosition;
                Vector2 pos_2 = trans_2.anchoredPosition;
                trans_2.GetComponent<LeaderBoardContainer>().UpdateUserDetailsWithRank();
                CurrentPlayerContainer.GetComponent<LeaderBoardContainer>().UpdateUserDetailsWithSpecificRank(trans_2.GetComponent<LeaderBoardContainer>().currentUserDetails.rank - 1);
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
                if (-trans_2.anchoredPosition.y - height > 0 && -trans_2.anchoredPosition.y - height < totalHeight)
                {
                    CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(-trans_2.anchoredPosition.y - height, effectTime).SetEase(Ease.Linear);
                }
                else
                {
                    if (-trans_2.anchoredPosition.y - height < 0)
                    {
                        CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(0, effectTime).SetEase(Ease.Linear);
                    }
                    else if (-trans_2.anchoredPosition.y + height > totalHeight)
                    {
                        CurrentScrollRect.content.GetComponent<RectTransform>().DOAnchorPosY(totalHeight, effectTime).SetEase(Ease.Linear);
                    }
                }

                CurrentScrollRect.content.GetComponent<VerticalLayoutGroup>().enabled = false;
                int step = i;
                trans_1.GetComponent<RectTransform>().DOAnchorPos(pos_2, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_1.SetSiblingIndex(step + 1);
                });
                trans_2.GetComponent<RectTransform>().DOAnchorPos(pos_1, effectTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    trans_2.SetSiblingIndex(step);
                });
                CurrentScrollRect.content.GetComponent<VerticalLayoutGroup>().enabled = true;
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
        else if (CurrentPlayerContainer != null)
        {
            PositionParticle.transform.SetParent(CurrentPlayerContainer);
            PositionParticle.transform.localPosition = Vector3.zero;
            PositionParticle.gameObject.SetActive(true);
            if (AudioManager.isSoundEnabled)
            {
                GetComponent<AudioSource>().PlayOneShot(ladder_normal);
            }
            Trail.gameObject.SetActive(false);
        }
        // Clean-up: the player's row returns to normal sorting, and its true rank is shown again
        // after 1 second.
        if (CurrentPlayerContainer != null)
        {
            if (CurrentPlayerContainer.GetComponent<Canvas>() != null)
            {
                CurrentPlayerContainer.GetComponent<Canvas>().sortingLayerName = "Default";
                CurrentPlayerContainer.GetComponent<Canvas>().sortingOrder = 0;
                CurrentPlayerContainer.GetComponent<Canvas>().overrideSorting = false;
            }
            if (CurrentPlayerContainer.GetComponent<GraphicRaycaster>() != null)
            {
                // The raycaster is destroyed before the canvas it depends on.
                Destroy(CurrentPlayerContainer.GetComponent<GraphicRaycaster>());
            }
            if (CurrentPlayerContainer.GetComponent<Canvas>() != null)
            {
                Destroy(CurrentPlayerContainer.GetComponent<Canvas>());
            }
            if (CurrentPlayerContainer.GetComponent<LeaderBoardContainer>() != null)
            {
                CurrentPlayerContainer.GetComponent<LeaderBoardContainer>().Invoke("UpdateUserDetailsWithRank", 1);
            }
        }
        CurrentScrollRect.vertical = true;
        // The next showing reads this value back as oldRank in OnEnable.
        PlayerPrefs.SetInt("Leaderboard_LastRank", currentRank);

    }
    /// <summary>
    /// Returns -1 for ranks after currentRank up to and including oldRank, but only when the player
    /// has climbed. Example: oldRank 5 and currentRank 2 give -1 for ranks 3 to 5 and 0 for every
    /// other rank.
    /// </summary>
    int GetDisplayRankForContainer(int origionalRank)
    {
        if (oldRank > currentRank && currentRank < origionalRank && origionalRank <= oldRank)
        {
            return -1;
        }
        return 0;
    }

    public void OnCloseButtonPressed(Button clickedButton)
    {
        // Taps are ignored while input is locked, and each accepted tap locks input again for 0.5,
        // so repeated taps cannot queue several closes.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            // onclose is called by its name as a string after 0.2, so renaming it breaks both
            // close buttons.
            Invoke("onclose", 0.2f);
        }
    }

    /// <summary>
    /// Does exactly the same as OnCloseButtonPressed.
    /// </summary>
    public void OnGotItButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("onclose", 0.2f);
        }
    }

    void onclose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

}
