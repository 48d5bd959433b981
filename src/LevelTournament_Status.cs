/*
 * Drives the level-tournament popup in three modes: intro, rewards display, or completion. Start
 * lists the current tournament's rewards by turning on the matching PowerContainer entries. On the
 * completion popup it credits every reward, starts the coin and life fly-to-counter animations,
 * and stops the tournament. OnEnable and OnDisable handle repeat-mode scheduling and the Facebook
 * login subscription. The Facebook and Twitter share buttons share one flag: the second successful
 * share closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Globalization;
using System;

public class LevelTournament_Status : MonoBehaviour
{
	public Text Title_txt;
	public bool IsCompletePopup;
	public bool IsRewardsDisplayPopup;

	List<RewardDetails> rewards = new List<RewardDetails>();
	public List<GameObject> PowerContainer = new List<GameObject>();

	/// <summary>
	/// Share buttons, looked up in OnEnable only for the completion popup; each is hidden after its
	/// own successful share.
	/// </summary>
	GameObject TW_Share;
	GameObject FB_Share;

	/// <summary>
	/// Set when this popup opened the Facebook connection screen, so OnLoginCompleted ignores
	/// logins started from other places.
	/// </summary>
	bool isLoginClick = false;
	/// <summary>
	/// Becomes true after the first successful share on either platform; a second success then
	/// closes the popup.
	/// </summary>
	bool isOtherShare = false;

	public Transform coinPaticle;
	public Transform rewardsContainer;


	TournamentTypes CurrentActiveType;

	public AudioClip TournamentCompleteSound;
	public AudioClip CoinCollectSound;
	public AudioClip LifeCollectSound;
	public Sprite img_Coin;
	public Transform LifeAnim;
	/// <summary>
	/// Coin values are set in Start before StartCoinAnimation runs, and are read by the animation
	/// and its per-coin callbacks.
	/// </summary>
	int CoinsToAdd;
	int totalCoins;
	int GemsToAdd;
	int totalGems;

	public AudioClip StartSound;
	 void Start()
    {
        if (transform.Find("life-button-panel") != null)
        {
            // The lives timer stays off until onLifeAnimationDone turns it back on after the life
            // reward animation.
            transform.Find("life-button-panel/btn-life").GetComponent<infinteLifeTimer>().enabled = false;
        }
        if (!IsCompletePopup)
		{
			// Only the intro popup records this flag; the completion popup plays its sound
			// instead.
			PlayerPrefs.SetInt("LevelTournamentPopup", 1);
			
		}
		else if (AudioManager.isSoundEnabled)
		{
			transform.audio_playOneShot(TournamentCompleteSound);
		}

		if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
		{
			rewards = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
			// More than 6 rewards shrink the row to 0.58, and 5 or 6 shrink it to 0.7. Four or
			// fewer keep the existing scale.
			if (rewards.Count > 6)
				rewardsContainer.transform.localScale = new Vector3(0.58f, 0.58f, 0.58f);
			else if (rewards.Count > 4)
				rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			for (int i = 0; i < rewards.Count; i++)
			{
				// A reward matches the container whose GameObject name equals the reward Id's enum
				// name, such as "Coin". Rewards with no match show nothing.
				int findIndex = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());
				if (findIndex > -1)
				{
					PowerContainer[findIndex].SetActive(true);
					if (PowerContainer[findIndex].name == "InfiniteLife")
                    {
						// A value of 1 uses the txt_2Hours text and any other value uses
						// txt_HoursLife. In both cases "###" is replaced by the value.
						if (rewards[i].Value == 1)
                        {
							PowerContainer[findIndex].transform.Find("Image/Text").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_2Hours", new TextFormation("###", rewards[i].Value.ToString()));
						}
						else
						{
							PowerContainer[findIndex].transform.Find("Image/Text").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_HoursLife", new TextFormation("###", rewards[i].Value.ToString()));
						}
						
					}
					else
                    {
						PowerContainer[findIndex].transform.Find("Image/Text").gameObject.SetActive(true);
						PowerContainer[findIndex].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();
					}
					
					// Moving each shown entry to the end makes the visible order follow the order
					// of the rewards list.
					PowerContainer[findIndex].transform.SetAsLastSibling();
					// Only the last reward hides its "Image-plus" separator, so a plus sign sits
					// only between entries.
					if (PowerContainer.Count > findIndex && i == rewards.Count - 1 && PowerContainer[findIndex].transform.Find("Image-plus"))
						PowerContainer[findIndex].transform.Find("Image-plus").gameObject.SetActive(false);
				}
				if (IsCompletePopup)
				{
					if (rewards[i].Id == GameRewardType.Coin)
					{
						// The balance is captured before this reward is passed to
						// UpdateCollectedRewards, so the animation counts up from it.
						totalCoins = UserProfile.CurrencyBalance;
						CoinsToAdd = rewards[i].Value;

						StartCoroutine("StartCoinAnimation", PowerContainer[findIndex]);
					}
					// InfiniteLife is credited here and every other type is credited below, so
					// each reward is credited exactly once.
					if (rewards[i].Id == GameRewardType.InfiniteLife)
					{
						StartCoroutine("StartLifeAnimation",PowerContainer[findIndex]);
						UserProfile.instance.UpdateCollectedRewards(rewards[i].Id, rewards[i].Value);
					}
					if (rewards[i].Id != GameRewardType.InfiniteLife)
					{
						UserProfile.instance.UpdateCollectedRewards(rewards[i].Id, rewards[i].Value);
					}
				}
			}
			if (IsCompletePopup)
			{
				PlayerPrefs.SetInt("LevelTournamentCompleted", 1);
				// The stored tournament id is sent to the database, with "0" used when none was
				// saved.
				DataBaseManager.instance.UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId", "0"), false);
				Singleton<LevelTournamentManager>.Instance.StopTournament();
			}
		}
	}

	/// <summary>
	/// Waits 1 s, then flies at most 10 coin copies from the reward icon to the coin counter, one
	/// every 0.05 s. Each copy shrinks to half size over 0.5 s and is destroyed after 0.6 s. After
	/// the last copy, the counter shows the real balance.
	/// </summary>
	public IEnumerator StartCoinAnimation(GameObject coinObj)
	{
		yield return new WaitForSeconds(1f);
		{
			if (coinObj != null)
			{
				Text cointxt = transform.Find("btn-coins/Text-coins").GetComponent<Text>();
				// For example, 25 coins give 10 copies, while 5 coins give 5.
				for (int i = 1; i <= (CoinsToAdd > 10 ? 10 : CoinsToAdd); i++)
				{
					GameObject g = Instantiate(coinObj.transform.Find("Image").gameObject);
					g.GetComponent<Image>().sprite = img_Coin;
					g.transform.Find("Text").gameObject.SetActive(false);
					g.transform.SetParent(coinObj.transform.parent.parent);
					g.transform.localScale = Vector3.one;
					g.transform.position = coinObj.transform.Find("Image").position;
					iTween.ScaleTo(g.gameObject, iTween.Hash(
						"x", 0.5f,
						"y", 0.5f,
						"time", 0.5f,
						"easeType", iTween.EaseType.linear));
					iTween.MoveTo(g.gameObject, iTween.Hash(
						"position", transform.Find ("btn-coins/Image-coins").transform.position,
						"time", 0.5f,
						"easeType", iTween.EaseType.linear));
					Destroy(g, 0.6f);
					// The running coin total reached so far is passed to onCoinAnimationDone.
					int shownCoins = totalCoins + CoinsToAdd * i / (CoinsToAdd > 10 ? 10 : CoinsToAdd);
					StartCoroutine(CoinAnimationDoneAfter(0.5f, shownCoins));
					yield return new WaitForSeconds(0.05f);
				}
				yield return new WaitForSeconds(0.5f);
				{
					// This final write shows the real balance whatever the intermediate steps
					// displayed, using invariant grouping such as "12,345".
					cointxt.text = UserProfile.CurrencyBalance.ToString("##,#", CultureInfo.InvariantCulture);
				}
			}
		}
	}
	private IEnumerator CoinAnimationDoneAfter(float delay, int value)
	{
		yield return new WaitForSeconds(delay);
		onCoinAnimationDone(value);
	}
	/// <summary>
	/// Runs as each coin copy arrives. It spawns a particle at the coin icon and plays the collect
	/// sound. It updates the counter text only when totalCoins plus the passed value does not
	/// exceed the current balance.
	/// </summary>
	void onCoinAnimationDone(int i)
	{
		Text cointxt =  transform.Find("btn-coins/Text-coins").GetComponent<Text>();

		GameObject coin = Instantiate(coinPaticle.gameObject);
		coin.transform.SetParent(transform);
		coin.transform.position = transform.Find ("btn-coins/Image-coins").transform.position;
		coin.gameObject.SetActive(true);
		if (totalCoins + i <= UserProfile.CurrencyBalance)
		{ 
			cointxt.text = i.ToString("##,#", CultureInfo.InvariantCulture);
		}
		if (AudioManager.isSoundEnabled)
		{
			transform.audio_playOneShot(CoinCollectSound);
		}
	}
	/// <summary>
	/// Starts 1.15 s after Start, just after the coin animation begins. It moves a life icon from
	/// the reward's text to the lives counter over 1 s, then calls onLifeAnimationDone.
	/// </summary>
	IEnumerator StartLifeAnimation(GameObject coinObj)
	{
		yield return new WaitForSeconds(1.15f);
		Text cointxt = transform.Find("life-button-panel/btn-life/Image-heart/Text-LivesCount").GetComponent<Text>();

		GameObject g = Instantiate(LifeAnim.gameObject);
		g.transform.SetParent(transform);
		g.transform.localScale = Vector3.one;
		g.transform.position = coinObj.transform.Find("Image/Text").position;
		g.gameObject.SetActive(true);
		iTween.MoveTo(g.gameObject, iTween.Hash(
						"position", cointxt.transform.position,
						"time", 1f,
						"EaseType", iTween.EaseType.linear));
		Invoke("onLifeAnimationDone", 1f);
		Destroy(g, 1f);
	}
	void onLifeAnimationDone()
    {
		transform.Find("life-button-panel/btn-life").GetComponent<infinteLifeTimer>().enabled = true;
		Text cointxt = transform.Find("life-button-panel/btn-life/Image-heart/Text-LivesCount").GetComponent<Text>();

		GameObject coin = Instantiate(coinPaticle.gameObject);
		coin.name = "lifeparticle";
		coin.transform.SetParent(transform);
		coin.transform.position = cointxt.transform.position;
		coin.gameObject.SetActive(true);
		if (AudioManager.isSoundEnabled)
		{
			transform.audio_playOneShot(LifeCollectSound);
		}
	}
	public void OnOkPressed(Transform clickedButton)
	{
		Debug.Log("Tournament " + InputController.canInput);
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.Green_button_type_1);

			// The rewards-display popup only closes; the intro popup starts the tournament.
			if (IsRewardsDisplayPopup)
				StackManager.instance.OnBackButtonPressed(true);
			else
				StartTournament();
		}
	}
	/// <summary>
	/// Starts the tournament levels and closes this popup. It then clears the special-episode flag
	/// and restarts the episode screen's StateManager coroutine by name.
	/// </summary>
	void StartTournament()
	{
		Singleton<LevelTournamentManager>.Instance.StartTournamentLevels();
		OnClose();
		EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
		EpisodeScreenManager.instance.StartCoroutine("StateManager");
	}
	public void OnClosePressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);

			OnClose();
		}
	}
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}

	void OnLoginCompleted(bool isSuccess)
	{
		if (isLoginClick && isSuccess)
		{
			// Pops the top screen before sharing 1 s later.
			StackManager.instance.OnBackButtonPressed(true);

			Invoke("ShareDialogCalled", 1);
		}

		// Reset on every login result, so a failed login needs another share press.
		isLoginClick = false;
	}
	public void OnshareButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{
			GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.blue_button_type_1);
			InputController.instance.DisableInputForDelay(0.5f);
			// The share runs 0.5 s after the tap, while input is blocked for the same 0.5 s.
			Invoke("OnshareButton", 0.5f);
		}
	}
	void OnshareButton()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			StackManager.instance.ShowMessage("txt_error", "msg_internet");
		}
		else if (FacebookManager.instance.isUserLoggedIn())
		{
			ShareDialogCalled();
		}
		else
		{
			isLoginClick = true;
			StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
		}
	}

	void OnEnable()
	{
		if (!IsCompletePopup && !IsRewardsDisplayPopup)
		{
			// The intro popup plays its start sound only if the object has an AudioSource and a
			// clip is assigned.
			if (AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null && StartSound!=null)
			{
				transform.audio_playOneShot(StartSound);
			}

		}
		if (IsCompletePopup)
		{
			if (Constants.LevelTournamentWithRepeatMode)
			{
				// Repeat mode is set up only if more than the start and end margins remain and the
				// repeat count is below 3. Otherwise the event ends.
				if (Singleton<LevelTournamentTimer>.Instance.RemainingTime > (Constants.LT_RepeatModeStartSeconds + Constants.LT_EndSecondsbeforEndTime) && Singleton<TournamentManager>.Instance.GetCurrentLTRepeatMode() < 3)
				{
					string ltDetails = PlayerPrefs.GetString("LevelTournamentDetails", string.Empty);
					string ltRewardDetails = PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty);
					Singleton<TournamentManager>.Instance.SetLTRepeatModeStatus();
					// The current tournament and reward details are copied to "_Repeat" keys.
					// OnDisable checks these keys to start the repeat timer.
					PlayerPrefs.SetString("LevelTournamentDetails_Repeat", ltDetails);
					PlayerPrefs.SetString("LevelTournamentRewardsDetails_Repeat", ltRewardDetails);
					// The repeat start is stored as server time plus LT_RepeatModeStartSeconds
					// minus 60 s. A matching UTC copy from UnbiasedTime is stored on the next
					// line.
					PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime", IpAddressManager.instance.GetCurrentServerTime().AddSeconds(Constants.LT_RepeatModeStartSeconds - 60).ToString());
					PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime_Unbiased", UnbiasedTime.Instance.Now().ToUniversalTime().AddSeconds(Constants.LT_RepeatModeStartSeconds - 60).ToString());	
				}
				else
				{
					//LevelTournament EventCompleted
					Singleton<LevelTournamentManager>.Instance.EndLevelTournamentEvent();
				}
			}

		}

		FacebookManager.OnLoginCompleted += OnLoginCompleted;

		if (IsCompletePopup)
		{
			TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
			FB_Share = transform.Find("MainContent/Bottom-Panel/btn-FB-share").gameObject;

			// With Facebook available, the Twitter button loses its coin icon; otherwise both
			// share buttons are hidden.
			if (Constants.isFacebookAvaiable)
			{
				if (TW_Share.transform.Find("img-coin") != null)
				{
					TW_Share.transform.Find("img-coin").gameObject.SetActive(false);
				}
			}
			else
			{
				TW_Share.SetActive(false);
				FB_Share.SetActive(false);
			}
		}

	}

	void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;

		if (IsCompletePopup)
		{
			// Closing the completion popup resets the episode number to 0 and restarts the episode
			// state machine.
			if (EpisodeScreenManager.instance != null)
			{
				EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
				EpisodeScreenManager.instance.StartCoroutine("StateManager");
			}

			// Repeat mode starts its timer only when both copied detail strings are non-empty.
			if (Constants.LevelTournamentWithRepeatMode && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty)) && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat", string.Empty)))
			{
				Singleton<TournamentManager>.Instance.StartRepeatModeTimer();
				return;
			}
		}

		if (!IsCompletePopup && !IsRewardsDisplayPopup)
		{
			// Closing the intro popup lets the episode screen check for the next tournament popup.
			EpisodeScreenManager.instance.CheckForTournamentPopup();
		}

	}

	void ShareDialogCalled()
	{
		if (FacebookManager.instance.isUserLoggedIn())
		{
			List<int> random = new List<int> { 1, 3, 4 };
			// Random.Range with ints excludes the upper bound, so the index is 0 to 2 and the
			// banner is 1, 3 or 4.
			int rand = UnityEngine.Random.Range(0, random.Count);
			string ImagePath = FacebookManager.instance.FBBanner_Path + "level_completed_banner_" + random[rand] + ".jpg";

			FacebookManager.instance.ShareMessage("Victory", "Received an awesome reward in event level at Ice Cream Paradise. Play now and get your own rewards, too!", FacebookManager.instance.FBStoreLink, ImagePath, OnShareCompleted);
		}
	}

	void OnShareCompleted(bool isDone)
	{
		if (isDone)
		{
			if (isOtherShare)
				OnClose();

			isOtherShare = true;
			// Only the Facebook button is hidden here; the Twitter path hides its own button after
			// posting.
			FB_Share.SetActive(false);
		}
	}

	public void OnTwShareClick(GameObject button)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.blue_button_type_1);
			Invoke("TwShare", 0.5f);
		}
	}
	void TwShare()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			// Posting happens only after a successful Twitter login; a failed login shows no
			// message.
			FacebookManager.instance.twitterInstance.Login((isResult, twsession) =>
			{
				if (isResult)
				{
					onTwitterLoginSuccessfully(isResult, twsession);
				}
			});
		}
		else
		{
			StackManager.instance.ShowMessage("txt_error", "msg_internet");
		}
	}
	void onTwitterLoginSuccessfully(bool isResult, TwitterKit.Unity.TwitterSession twsession)
	{
		if (isResult)
		{
			OnSuccessfullyTwittwePost(twsession);
		}
	}

	void OnSuccessfullyTwittwePost(TwitterKit.Unity.TwitterSession twsession)
	{
		string desc = "txtTwEvent";

		string tweet = LocaleManager.instance.GetTextFromID(desc) + string.Empty;
		// The tweet is the localized txtTwEvent text, a space, and the profile's Twitter link.
		FacebookManager.instance.twitterInstance.PostDialog(tweet + " " + UserProfile.instance.TWITTERLINK, twsession, isShare =>
		{
			if (isShare)
			{
				if (isOtherShare)
					OnClose();
				isOtherShare = true;

				TW_Share.SetActive(false);
			}

		});
	}


}
