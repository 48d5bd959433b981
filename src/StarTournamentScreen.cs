/*
 * Shows the star tournament leaderboard for the current league. OnEnable resets the screen's
 * flags, subscribes to timer and user-list events, and either requests the list behind a loading
 * bar or shows the connection error when offline. The loading bar's timeout and the fetch event
 * race: whichever comes first decides whether the error or the rows are shown, and a fetch after
 * the error is ignored. FillData rebuilds the rows, cloning UserContainer for other players and
 * reusing PlayerContainer for the local user, whose rank is mirrored into PlayerDetails. OnDisable
 * unsubscribes and chooses which follow-up screen or popup to open.
 */
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class StarTournamentScreen : MonoBehaviour
{
	/// <summary>
	/// Clones made by FillData, destroyed at the start of the next fill.
	/// </summary>
	private List<GameObject> lstObjects = new List<GameObject>();
	private int UpgradeCount = 15;
	private int DegradeCount = 30;
	public Transform PlayerContainer;
	public Transform PlayerDetails;
	public Transform UserContainer;
	public Transform ConnectionError;
	public List<Sprite> BadgeImages;
	public List<Sprite> GiftBoxImages;
	public List<Sprite> LeagueImages;
	public List<Sprite> FrameImages;
	public Sprite UserFrame;
	private bool DisplayConnectionError;
	private bool DataFetched;
	Transform MainContainer;
	Transform Content;
	public bool isHelpPopupCloseFromTimerComplete;
    public GameObject loadingBar;
    public bool callOtherPopup;

    private void Awake()
	{

		MainContainer = transform.Find("MainContent/Container");
		Content = transform.Find("MainContent/Container/Content");
	}

	void OnEnable()
	{
        // Captured before the flag is cleared below so OnDisable can still open the other popup.
        if(LeagueManager.Instance.doShowLeaderboardScreen)
        {
            callOtherPopup = true;
        }
        LeagueManager.Instance.doShowLeaderboardScreen = false;
		// Once the tournament time has run out, the after-level leaderboard flag is cleared.
		if (StarTournamentTimerController.Instance.TournamentRemainingTime <= 0)
		{
			LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = false;
		}
		StarTournamentController.Instance.isRewardpopupViewed = false;
		DisplayConnectionError = false;
		DataFetched = false;

		StarTournamentTimerController.OnTournamentTimerUpdateEvent += onTournamentTimerUpdate;
		InputController.instance.DisableInputForDelay(1f);
		if (UserProfile.instance.isInternetAvailable())
		{
			StarTournamentController.Instance.GetUsersList();
			EnableLoading();
		}
		else if (ConnectionError != null)
		{
			ConnectionError.gameObject.SetActive(true);
		}
		StarTournamentController.OnTournamentUserListFetched += StarTournamentController_OnTournamentUserListFetched;
		// The league type value is a 1-based index; e.g. a value of 2 picks LeagueImages[1] and
		// text ID "txt_League2".
		MainContainer.Find("img-League").GetComponent<Image>().sprite = LeagueImages[(int)LeagueManager.Instance.CurrentLeagueType - 1];
		MainContainer.Find("img-League").GetComponent<Image>().SetNativeSize();
		MainContainer.Find("txt-League").GetComponent<Text>().setTextWithID("txt_League" + (int)LeagueManager.Instance.CurrentLeagueType);
	}

	private void StarTournamentController_OnTournamentUserListFetched()
	{
		// After the timeout has shown the connection error, a late list is ignored so the error
		// stays.
		if (!DisplayConnectionError)
		{
			DataFetched = true;
			// DataFetched is set first so this direct call hides the bar without showing the
			// error.
			DisableLoading();
			FillData();
		}
	}

	void OnDisable()
	{
		StarTournamentTimerController.OnTournamentTimerUpdateEvent -= onTournamentTimerUpdate;
		StarTournamentController.OnTournamentUserListFetched -= StarTournamentController_OnTournamentUserListFetched;
		// Only the first matching case runs: reward screen, then tournament close popup, then the
		// popup captured in OnEnable.
		if (StarTournamentController.Instance.doShowRewardScreen)
		{
			StackManager.instance.SpawnUIScreen("League_Winner_Rewards");
		}
		else if (StarTournamentController.Instance.doShowCloseScreen)
		{
			if (EpisodeScreenManager.instance != null)
			{
				StarTournamentController.Instance.doShowCloseScreen = false;
				EpisodeScreenManager.instance.CheckForTournamentPopup();
			}
		}
        else if(callOtherPopup)
        {
            EpisodeScreenManager.instance.callOtherPopupcode();
        }
        callOtherPopup = false;
	}

	void EnableLoading()
	{
		if (loadingBar != null)
		{
			loadingBar.SetActive(true);
		}
		// FillData cancels this pending call; if it fires before the list arrives, DataFetched is
		// still false and the error appears.
		Invoke("DisableLoading", UserProfile.DefaultThresoldTime);
	}

	void DisableLoading()
	{
		if (loadingBar != null)
		{
			loadingBar.SetActive(false);
		}
		if (!DataFetched && !DisplayConnectionError)
		{
			DisplayConnectionError = true;
			ConnectionError.gameObject.SetActive(true);
		}
	}

	public void OnCloseButtonClick(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
			Invoke("OnClose", 0.5f);
		}
	}

	void onTournamentTimerUpdate(string time)
	{
		// Every timer update checks the remaining time, so the screen closes itself once the
		// tournament ends.
		if (StarTournamentTimerController.Instance.TournamentRemainingTime <= 0)
		{
			// With a "League_Intro" sibling present, a second back press follows 0.5 seconds after
			// the first.
			if (transform.parent.Find("League_Intro"))
			{
				OnClose();
				Invoke("CloseTournamentScreeen", 0.5f);
			}
			else
			{
				OnClose();
			}
		}

	}

	void CloseTournamentScreeen()
	{
		OnClose();
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed();
	}

	public void OnInfoButtonClick(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
			Invoke("OnInfo", 0.5f);
		}
	}
	void OnInfo()
	{
		LeagueManager.Instance.DisplayLeagueInfoPopup();
	}

	void FillData()
	{
		CancelInvoke("DisableLoading");
		// Only the cloned rows are destroyed; PlayerContainer and PlayerDetails are reused, so their
		// arrows, badge and gift are reset when they are filled again.
		foreach (GameObject item in lstObjects)
		{
			Destroy(item);
		}
		lstObjects.Clear();
		if (StarTournamentController.Instance.lstTournamentPlayersDetails != null && StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 0)
		{
			int i = 1;
			int Number = 0;
			// Promotion and demotion rank limits depend on how many players are in the list.
			UpgradeCount = LeagueManager.Instance.GetUpgradeRankValue(StarTournamentController.Instance.lstTournamentPlayersDetails.Count);
			DegradeCount = LeagueManager.Instance.GetDegradeRankValue(StarTournamentController.Instance.lstTournamentPlayersDetails.Count);
			// For the Ruby league the players text is not switched on here.
			if (LeagueManager.Instance.CurrentLeagueType != LeagueType.Ruby)
			{
				Content.Find("txt-players").gameObject.SetActive(true);

				// Replaces the "###" placeholder with the promotion limit.
				Content.Find("txt-players").GetComponent<Localetext_Formatted_uGUI>().setText("###", UpgradeCount.ToString());
			}

			if (StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 0)
			{
				Content.Find("content").gameObject.SetActive(true);
				// PlayerContainer and PlayerDetails keep state from the last fill, so arrows are
				// hidden and gift and badge shown again before ranks are applied.
				foreach (Transform row in new Transform[] { PlayerContainer, PlayerDetails })
				{
					if (row.Find("Status-Content/League-Content/up_arrow") != null)
					{
						row.Find("Status-Content/League-Content/up_arrow").gameObject.SetActive(false);
					}
					if (row.Find("Status-Content/League-Content/down_arrow") != null)
					{
						row.Find("Status-Content/League-Content/down_arrow").gameObject.SetActive(false);
					}
					row.Find("Status-Content/currentGift").gameObject.SetActive(true);
					row.Find("badge").GetComponent<Image>().enabled = true;
				}
				if (StarTournamentController.Instance.lstTournamentPlayersDetails.Count > 1)
				{
					// Distinct keeps first-seen order, so ranking relies on equal scores being
					// next to each other in the list.
					List<int> scores = StarTournamentController.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
					for (int index = 0; index < StarTournamentController.Instance.lstTournamentPlayersDetails.Count; index++)
					{
						Transform tmpPlayerDetail;
						TournamentPlayersDetails tournamentUserDetail = StarTournamentController.Instance.lstTournamentPlayersDetails[index];
						// Ties share a rank and the next different score takes its list position,
						// e.g. scores 50, 50, 40 give ranks 1, 1, 3.
						if (scores[Number] == StarTournamentController.Instance.lstTournamentPlayersDetails[index].Score)
						{
							i = i;
						}
						else
						{
							Number += 1;
							i = index + 1;
						}
						// 1 marks promotion (rank within UpgradeCount), -1 demotion (rank at or
						// past DegradeCount), 0 no change.
						int type = 0;
						if (i <= UpgradeCount)
						{
							type = 1;
						}
						else if (i >= DegradeCount)
						{
							type = -1;
						}

						int index1 = (int)LeagueManager.Instance.CurrentLeagueType;

						// If the league one step up or down is not a defined LeagueType, the row
						// shows no change, e.g. no promotion beyond the last league.
						bool isDefined = System.Enum.IsDefined(typeof(LeagueType), index1 + type);

						if (isDefined == false)
						{
							type = 0;
						}

						if (tournamentUserDetail.Unique_Id != UserProfile.uniqueId)
						{
							// Each other player gets a clone of the template under the same
							// parent, added at the end, so rows follow list order.
							tmpPlayerDetail = Instantiate(UserContainer.gameObject).transform;
							lstObjects.Add(tmpPlayerDetail.gameObject);
							tmpPlayerDetail.SetParent(UserContainer.parent);
							tmpPlayerDetail.localScale = Vector3.one;
							tmpPlayerDetail.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
						}
						else
						{
							// Moving the reused row to the end places it among the clones at its
							// rank.
							tmpPlayerDetail = PlayerContainer;
							tmpPlayerDetail.SetAsLastSibling();
						}
						Transform StatusContent = tmpPlayerDetail.Find("Status-Content");
						tmpPlayerDetail.gameObject.SetActive(true);
						if (type == 1)
						{
							if (StatusContent.Find("League-Content/up_arrow") != null)
							{
								StatusContent.Find("League-Content/up_arrow").gameObject.SetActive(true);
							}
						}
						else if (type == -1)
						{
							if (StatusContent.Find("League-Content/down_arrow") != null)
							{
								StatusContent.Find("League-Content/down_arrow").gameObject.SetActive(true);
							}
						}

						// Ranks 1-3 get a badge sprite, rank 4 hides the badge, and ranks 1-4 take
						// gift and frame at index rank minus one, so those lists need at least
						// four entries.
						if (i < 5)
						{
							if (i < 4)
							{
								tmpPlayerDetail.Find("badge").GetComponent<Image>().sprite = BadgeImages[i - 1];
							}
							else
							{
								tmpPlayerDetail.Find("badge").GetComponent<Image>().enabled = false;
							}
							StatusContent.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[i - 1];
							StatusContent.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
							tmpPlayerDetail.Find("img-frame").GetComponent<Image>().sprite = FrameImages[i - 1];
						}
						else
						{
							tmpPlayerDetail.Find("badge").GetComponent<Image>().enabled = false;
							// Ranks 5 to 10 share the last gift sprite; ranks above 10 show no
							// gift.
							if (i <= 10)
							{
								StatusContent.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
								StatusContent.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
							}
							else
							{
								StatusContent.Find("currentGift").gameObject.SetActive(false);
							}

							tmpPlayerDetail.Find("img-frame").GetComponent<Image>().sprite = FrameImages[FrameImages.Count - 1];
						}
						tmpPlayerDetail.Find("badge/txt-badge").GetComponent<Text>().text = i.ToString();
						tmpPlayerDetail.Find("txt-name").GetComponent<Text>().text = tournamentUserDetail.Name;
						StatusContent.Find("reward-panel/txt-reward").GetComponent<Text>().text = tournamentUserDetail.Score.ToString();
						// The icon shows the league the player would move to, e.g. league value 2
						// with promotion picks LeagueImages[2].
						StatusContent.Find("League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[(int)LeagueManager.Instance.CurrentLeagueType + type - 1];

						// The local user's row gets UserFrame and shows TournamentTotalScore
						// rather than the score from the list.
						if (tournamentUserDetail.Unique_Id == UserProfile.uniqueId)
						{
							tmpPlayerDetail.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
							tmpPlayerDetail.Find("Status-Content/reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
							// PlayerDetails repeats the local user's arrow, badge, gift, rank,
							// score and league icon.
							if (type == 1)
							{
								if (PlayerDetails.Find("Status-Content/League-Content/up_arrow") != null)
								{
									PlayerDetails.Find("Status-Content/League-Content/up_arrow").gameObject.SetActive(true);
								}
							}
							else if (type == -1)
							{
								if (PlayerDetails.Find("Status-Content/League-Content/down_arrow") != null)
								{
									PlayerDetails.Find("Status-Content/League-Content/down_arrow").gameObject.SetActive(true);
								}
							}

							if (i < 5)
							{
								if (i < 4)
								{
									PlayerDetails.Find("badge").GetComponent<Image>().sprite = BadgeImages[i - 1];
								}
								else
								{
									PlayerDetails.Find("badge").GetComponent<Image>().enabled = false;
								}
								PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[i - 1];
								PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().SetNativeSize();
							}
							else
							{
								PlayerDetails.Find("badge").GetComponent<Image>().enabled = false;
								if (i <= 10)
								{
									PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
									PlayerDetails.Find("Status-Content/currentGift/gift").GetComponent<Image>().SetNativeSize();
								}
								else
								{
									PlayerDetails.Find("Status-Content/currentGift").gameObject.SetActive(false);
								}
							}
							PlayerDetails.Find("badge/txt-badge").GetComponent<Text>().text = i.ToString();
							PlayerDetails.Find("Status-Content/reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
							PlayerDetails.Find("Status-Content/League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[(int)LeagueManager.Instance.CurrentLeagueType + type - 1];

						}
					}
				}
				else
				{
					// A single-entry list is shown as the local user at rank 1, with UserName and
					// TournamentTotalScore.
					Transform tmpPlayerDetail = PlayerContainer;
					tmpPlayerDetail.SetAsLastSibling();
					tmpPlayerDetail.gameObject.SetActive(true);
					Transform StatusContent = tmpPlayerDetail.Find("Status-Content");
					// A lone player is marked for promotion unless no higher league is defined.
					int type = 1;

					int index1 = (int)LeagueManager.Instance.CurrentLeagueType;
					bool isDefined = System.Enum.IsDefined(typeof(LeagueType), index1 + type);
					if (isDefined == false)
					{
						type = 0;
					}

					if (type == 1)
					{
						if (StatusContent.Find("League-Content/up_arrow") != null)
						{
							StatusContent.Find("League-Content/up_arrow").gameObject.SetActive(true);
						}
					}
					// With i still 1 the row gets the first badge and gift sprites and UserFrame.
					if (i < 5)
					{
						if (i < 4)
						{
							tmpPlayerDetail.Find("badge").GetComponent<Image>().sprite = BadgeImages[i - 1];
						}
						else
						{
							tmpPlayerDetail.Find("badge").GetComponent<Image>().enabled = false;
						}
						StatusContent.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[i - 1];
						StatusContent.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
						tmpPlayerDetail.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
					}
					else
					{
						tmpPlayerDetail.Find("badge").GetComponent<Image>().enabled = false;
						if (i <= 10)
						{
							StatusContent.Find("currentGift/gift").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
							StatusContent.Find("currentGift/gift").GetComponent<Image>().SetNativeSize();
						}
						else
						{
							StatusContent.Find("currentGift").gameObject.SetActive(false);
						}

						tmpPlayerDetail.Find("img-frame").GetComponent<Image>().sprite = UserFrame;
					}
					tmpPlayerDetail.Find("badge/txt-badge").GetComponent<Text>().text = i.ToString();
					tmpPlayerDetail.Find("txt-name").GetComponent<Text>().text = StarTournamentController.Instance.UserName;
					StatusContent.Find("reward-panel/txt-reward").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
					StatusContent.Find("League-Content/img-league").GetComponent<Image>().sprite = LeagueImages[(int)LeagueManager.Instance.CurrentLeagueType + type - 1];
				}
			}
		}
	}
}
