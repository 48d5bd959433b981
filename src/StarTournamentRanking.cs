/*
 * Builds the star tournament leaderboard panel from the controller's player list. On enable it
 * asks for a fresh list, shows a loading bar that hides itself after a timeout, and subscribes to
 * the list-fetched event. When that event fires, FillData rebuilds the rows: a cloned template row
 * for each other player and a fixed row for the current user. Each row gets a rank shared across
 * score ties, a badge and gift box for the top four ranks, a name and a score. The close button
 * returns through the back stack after a short delay.
 */
using LannoLin.Controllers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StarTournamentRanking : MonoBehaviour {

    public Transform PlayerContainer;
    public Transform PlayerDetails;
    public Transform UserContainer;

    public List<Sprite> BadgeImages;
    public List<Sprite> GiftBoxImages;

    /// <summary>
    /// Row clones made by FillData; they are destroyed and cleared at the start of each rebuild so
    /// repeated fetches don't stack duplicate rows.
    /// </summary>
    List<GameObject> lstObjects = new List<GameObject>();

    public GameObject loadingBar;

    [SerializeField]
    private Text txtLoading;

    /// <summary>
    /// Ranks are computed in one pass: scores holds the distinct scores in list order and counter
    /// points at the current one. The rank stays put while scores match and jumps to i + 1 when
    /// they differ, so ties share a rank and the next group skips ahead; scores 50, 50, 30 give
    /// ranks 1, 1, 3. This relies on the list being ordered by score, as the controller's
    /// descending sort leaves it.
    /// </summary>
    private void FillData()
    {
        // The list has arrived and the handler hides the loading bar itself, so the timed hide
        // scheduled in EnableLoading is dropped.
        CancelInvoke("DisableLoading");
        foreach (var item in lstObjects)
        {
            Destroy(item);
        }
        lstObjects.Clear();
        if (StarTournamentController.Instance.lstTournamentPlayersDetails != null && StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 0)
        {
            int rankCopy = 1;
            int counter = 0;

            if (StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 0)
            {
                if (StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 1)
                {
                    List<int> scores = StarTournamentController.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                    for (int i = 0; i < StarTournamentController.Instance.lstTournamentPlayersDetails.Count; i++)
                    {
                        Transform _container;

                        TournamentPlayersDetails userdetails = StarTournamentController.Instance.lstTournamentPlayersDetails[i];

                        if (scores[counter] == StarTournamentController.Instance.lstTournamentPlayersDetails[i].Score)
                        {
                            rankCopy = rankCopy;
                        }
                        else
                        {
                            counter++;
                            rankCopy = i + 1;
                        }
                        // Other players get a fresh clone of the UserContainer template under the
                        // same parent; scale and anchored position are reset after reparenting.
                        if (userdetails.Unique_Id != UserProfile.uniqueId)
                        {
                            _container = Instantiate(UserContainer.gameObject).transform;
                            lstObjects.Add(_container.gameObject);
                            _container.SetParent(UserContainer.parent);
                            _container.localScale = Vector3.one;
                            _container.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        }
                        else
                        {
                            // The current user's row is the fixed PlayerContainer, filled through
                            // PlayerDetails and moved to the last sibling position; its score text
                            // shows the controller's running total rather than the list entry.
                            _container = PlayerContainer;

                            // For a logged-in Facebook user found among the playing friends, show
                            // the downloaded avatar, or attach a FacebookImageUpdator given the
                            // user's id when the image isn't downloaded yet.
                            if (FacebookManager.instance.isUserLoggedIn())
                            {
                                int index = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.instance.MeId);
                                if (index > -1)
                                {
                                    if (FacebookManager.instance.lstPlayingFriendsData[index].isImageDownloaded)
                                    {
                                        PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = FacebookManager.instance.lstPlayingFriendsData[index].sprite;
                                    }
                                    else
                                    {
                                        PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.instance.MeId;
                                    }


                                    PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                                }
                            }
                            PlayerDetails.Find("txt-userNumber").GetComponent<Text>().text = rankCopy + ".";
                            PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
                            _container.SetAsLastSibling();
                        }

                        _container.gameObject.SetActive(true);

                        // Ranks 1 to 4 index their own badge and gift box (rank 3 uses element 2),
                        // so both lists need at least four sprites; lower ranks use the last badge
                        // and hide the gift frame.
                        if (rankCopy  < 5 )
                        {
                            _container.Find("badge").GetComponent<Image>().sprite = BadgeImages[rankCopy  - 1];
                            _container.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[rankCopy  - 1];
                        }
                        else
                        {
                            _container.Find("badge").GetComponent<Image>().sprite = BadgeImages[BadgeImages.Count - 1];
                            _container.Find("img-frame").gameObject.SetActive(false);
                        }

                        _container.Find("badge/txt-badge").GetComponent<Text>().text = rankCopy.ToString();


                        _container.Find("txt-name").GetComponent<Text>().text = userdetails.Name;


                        _container.Find("reward-panel/txt-reward").GetComponent<Text>().text = userdetails.Score.ToString();
                    }
                }

                else
                {
                    // With a single entry, only the current user's row is shown, at rank 1, with
                    // the profile name and that entry's score.
                    Transform _container;



                    _container = PlayerContainer;
                    if (FacebookManager.instance.isUserLoggedIn())
                    {
                        int index = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.instance.MeId);
                        if (index > -1)
                        {
                            if (FacebookManager.instance.lstPlayingFriendsData[index].isImageDownloaded)
                            {
                                PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = FacebookManager.instance.lstPlayingFriendsData[index].sprite;
                            }
                            else
                            {
                                PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.instance.MeId;
                            }


                            PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                        }
                    }
                    PlayerDetails.Find("txt-userNumber").GetComponent<Text>().text = rankCopy + ".";
                    PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
                    _container.SetAsLastSibling();

                    _container.gameObject.SetActive(true);
                    if (rankCopy < 5)
                    {
                        _container.Find("badge").GetComponent<Image>().sprite = BadgeImages[rankCopy - 1];
                        _container.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[rankCopy - 1];
                    }
                    else
                    {
                        _container.Find("badge").GetComponent<Image>().sprite = BadgeImages[BadgeImages.Count - 1];
                        _container.Find("img-frame").gameObject.SetActive(false);
                    }

                    _container.Find("badge/txt-badge").GetComponent<Text>().text = rankCopy.ToString();
                    _container.Find("txt-name").GetComponent<Text>().text = UserProfile.instance.GetUserName();
                    _container.Find("reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.lstTournamentPlayersDetails[0].Score.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Ignored while input is locked; otherwise input stays locked for 0.5 seconds, the tap
    /// feedback plays, and OnClose runs after the same delay.
    /// </summary>
    public void OnCloseButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);

            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Locks input for a second, requests a fresh list and shows the loading bar, then subscribes
    /// so FillData runs when the list-fetched event fires.
    /// </summary>
    private void OnEnable()
    {

        InputController.instance.DisableInputForDelay(1);
        StarTournamentController.Instance.GetUsersList();
        EnableLoading();

        StarTournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        DataBaseManager.instance.UpdateStarTournamentButtonClick();
    }

    private void TournamentController_OnTournamentUserListFetched()
    {
            DisableLoading();
            txtLoading.gameObject.SetActive(false);
            FillData();
        
    }

    /// <summary>
    /// Pairs with the subscription in OnEnable so a hidden panel doesn't rebuild rows and handlers
    /// don't pile up over repeated openings.
    /// </summary>
    private void OnDisable()
    {
        StarTournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
    }

    void EnableLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.SetActive(true);
        }

        // Hides the loading bar after UserProfile.DefaultThresoldTime seconds even if no list
        // arrives.
        Invoke("DisableLoading", UserProfile.DefaultThresoldTime);
    }

    void DisableLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.SetActive(false);
        }
    }
}
