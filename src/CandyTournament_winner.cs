/*
 * Runs the tournament reward screen. Start reads the user's rank and total score from
 * CandyTournamentController, shows one child of ObjectsContainer per reward for that rank, and
 * sets the badge. Claiming calls CallClaim behind a loading bar. On success it grants the stored
 * rewards through UserProfile, hides the episode screen's tournament button and pops the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;
using System.Collections;

public class CandyTournament_winner : MonoBehaviour
{
	/// <summary>
	/// Copied from the controller's UserRank in Start; 0 skips the reward and badge setup entirely.
	/// </summary>
	public int CurrentRank;
	public int blastCount;

	[SerializeField]
	public List<TournamentRewardDetails> Tournament_Reward = new List<TournamentRewardDetails>();
	[SerializeField]
	public List<CandyTournamentRewards> Lst_Tournament_Reward = new List<CandyTournamentRewards>();


	public List<Sprite> BadgeSprites;
	public Transform ObjectsContainer;
	public Transform badge;

	public AudioClip a_winner;
	public GameObject loadingBar;

	/// <summary>
	/// Filled in Start and granted in OnClaim's success callback; it stays empty for rank 0 and may
	/// be null if the controller returns null, which later checks allow for.
	/// </summary>
	List<RewardDetails> rewardsToGive = new List<RewardDetails>();

	IEnumerator Start()
	{
		FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_rewards.ToString());
		InputController.instance.DisableInputForDelay(1f);

		if(AudioManager.isSoundEnabled)
			GameUIController.instance.transform.GetComponent<AudioSource>().PlayOneShot(a_winner);

		CurrentRank = Singleton<CandyTournamentController>.Instance.UserRank;
		blastCount = Singleton<CandyTournamentController>.Instance.TournamentTotalScore;

		if(CurrentRank!=0)
		{
			rewardsToGive = Singleton<CandyTournamentController>.Instance.GetCurrentUserRewards(CurrentRank);
			// Seven or more rewards shrink the container to 80% scale.
			if(rewardsToGive != null && rewardsToGive.Count > 6){
				ObjectsContainer.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			if (rewardsToGive != null && rewardsToGive.Count > 0) {
				foreach (var item in rewardsToGive) {
					// Each reward's child is found by its GameRewardType name, so the container
					// needs a child named after every id the controller can return.
					Transform tempObj = ObjectsContainer.Find (item.Id.ToString());
					tempObj.gameObject.SetActive (true);
					// Infinite life sets PowerCount on the localized text setter and then
					// refreshes it; other rewards write the number straight into the text.
					if (item.Id == GameRewardType.InfiniteLife) {
						tempObj.Find ("power_bg/icon/txt-value").GetComponent<Textsetter_localize> ().PowerCount = item.Value;
						tempObj.Find ("power_bg/icon/txt-value").GetComponent<Textsetter_localize> ().CallLocaleChanged ();

					} else {
						tempObj.Find ("icon/text").GetComponent<Text> ().text = item.Value.ToString ();
					}

				}
			}

			// Ranks 1 to 3 use the sprite at index rank-1, so rank 2 uses index 1; rank 4 and
			// higher use the last sprite.
			if (CurrentRank < 4 ) {
				badge.GetComponent<Image>().sprite = BadgeSprites[CurrentRank-1];
			} else {
				badge.GetComponent<Image>().sprite = BadgeSprites[BadgeSprites.Count-1];
			}
			badge.Find("txt-badge").GetComponent<Text>().text = CurrentRank.ToString();
			badge.parent.Find("reward-panel/txt-blastCount").GetComponent<Text>().text = blastCount.ToString();
		}
		yield return new WaitForSeconds(1f);
		this.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-1500);
	}

	public void OnClosePressed(Transform clickedButton)
	{
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
		Invoke("OnClose", 0.5f);
	}

	public void OnClaimPressed(Button clickedButton)
	{
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
		Invoke("OnClaim",0.5f);
	}

	/// <summary>
	/// The 15-second FinishLoading call hides the bar even if no reply arrives.
	/// </summary>
	void ShowLoading()
	{
		if(loadingBar!=null){
			Invoke ("FinishLoading",15);
			loadingBar.gameObject.SetActive(true);
		}
	}

	void FinishLoading()
	{
		if(loadingBar!=null){
			loadingBar.gameObject.SetActive(false);
			// Cancelling here stops a timer left over from ShowLoading from firing later.
			CancelInvoke ("FinishLoading");
		}
	}

	void OnClaim()
	{
		if(!UserProfile.instance.isInternetAvailable())
		{
			InputController.instance.EnableInput();
			StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
		}
		ShowLoading();
		//send Api Request here 
		Singleton<CandyTournamentController>.Instance.CallClaim((obj) => {
			FinishLoading();
			if(obj == DataBaseManager.RequestStatus.Success){
				//Update rewards in game..... 
				if(CurrentRank!=0 && rewardsToGive != null && rewardsToGive.Count>0){
					foreach (var item in rewardsToGive) {
						UserProfile.instance.UpdateCollectedRewards(item.Id,item.Value,item.Minutes);
					}
				}
				if(EpisodeScreenManager.instance != null)
				{
					EpisodeScreenManager.instance.btnCandyTournament.SetActive(false);
				}
				StackManager.instance.OnBackButtonPressed(true);
			} else {
				StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
			}
		});
	}

	void OnEnable()
	{
		// Pauses gameplay while this screen is enabled, if a GamePlayUI exists.
		if (GamePlayUI.instance) {
			GamePlayUI.instance.isGamePaused = true;
		}
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}

/// <summary>
/// Pairs a rank id with its reward list; serializable, so lists of it show in the Inspector.
/// </summary>
[System.Serializable]
public class CandyTournamentRewards
{
	public int rankId;
	public List<RewardDetails> lst_rewards = new List<RewardDetails>();

	public CandyTournamentRewards(int _rankId, List<RewardDetails> _lst_rewards)
	{
		this.rankId = _rankId;
		this.lst_rewards = _lst_rewards;
	}
	public CandyTournamentRewards () {}
}
