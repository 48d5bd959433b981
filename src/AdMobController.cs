using System;
using Ads;
using UnityEngine;

/// <summary>
/// Rewarded videos from the ad network. A video is offered on a screen (placement) only while one is
/// loaded and that screen has shown fewer than its allowed number this session (the counts come from
/// the server's constants: Boost_Video_Count, Life_Video_Count, Rescue_Video_Count). Its end is
/// reported through OnAdVideoCompleted (reward earned) or OnAdVideoFailed (not ready, or closed early).
/// </summary>
public class AdMobController : MonoBehaviour
{
	public enum AdType
	{
		Banner = 1,
		Video = 2
	}

	public enum AdPlacement
	{
		Rescue = 1,
		LifeScreen = 2,
		BoostScreen = 3,
		LevelComplete = 4,
		Other = 5
	}

	public static event Action OnAdVideoCompleted;
	public static event Action OnAdVideoFailed;

	static AdMobController instance;
	public static AdMobController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(AdMobController)) as AdMobController;
				if (instance == null)
					instance = new GameObject("AdMobController").AddComponent<AdMobController>();
			}
			return instance;
		}
	}

	int MaxAdsInBoost = 3;
	int MaxAdsInLife = 5;
	int MaxAdsInRescue = 0;

	int boostAdShownCount = 0;
	int lifeAdShownCount = 0;
	int rescueAdShownCount = 0;

	AdPlacement lastAdPlacement = AdPlacement.Other;
	bool isShowingVideo;

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this) {
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
		UpdateAdsCount();
	}

	/// <summary>Reads how many videos each screen may show in a session, as the server set them.</summary>
	public void UpdateAdsCount()
	{
		MaxAdsInBoost = PlayerPrefs.GetInt("Boost_Video_Count", 3);
		MaxAdsInLife = PlayerPrefs.GetInt("Life_Video_Count", 5);
		MaxAdsInRescue = PlayerPrefs.GetInt("Rescue_Video_Count", 0);
	}

	/// <summary>True when an ad of that type can be shown on that screen now.</summary>
	public bool IsAdAvailable(AdPlacement placement, AdType type = AdType.Video)
	{
		if (type != AdType.Video || isShowingVideo)
			return false;
		return HasPlacementAdsLeft(placement) && AdNetwork.IsRewardedVideoLoaded();
	}

	bool HasPlacementAdsLeft(AdPlacement placement)
	{
		switch (placement) {
			case AdPlacement.BoostScreen: return boostAdShownCount < MaxAdsInBoost;
			case AdPlacement.LifeScreen: return lifeAdShownCount < MaxAdsInLife;
			case AdPlacement.Rescue: return rescueAdShownCount < MaxAdsInRescue;
			default: return true;
		}
	}

	/// <summary>
	/// Shows a rewarded video for that screen. When none can be shown it says so in the log, raises
	/// OnAdVideoFailed and returns false.
	/// </summary>
	public bool ShowRewardedVideo(AdPlacement placement = AdPlacement.Other)
	{
		if (!IsAdAvailable(placement, AdType.Video)) {
			Debug.LogWarning("AdMobController: no rewarded video ready for " + placement);
			if (OnAdVideoFailed != null)
				OnAdVideoFailed();
			return false;
		}
		lastAdPlacement = placement;
		isShowingVideo = true;
		AdNetwork.ShowRewardedVideo(OnVideoEnded);
		return true;
	}

	void OnVideoEnded(bool rewarded, string reason)
	{
		isShowingVideo = false;
		if (rewarded) {
			UpdateAdShownCount();
			Debug.Log("AdMobController: rewarded video completed for " + lastAdPlacement);
			if (OnAdVideoCompleted != null)
				OnAdVideoCompleted();
		}
		else {
			Debug.LogWarning("AdMobController: rewarded video failed for " + lastAdPlacement + ": " + reason);
			if (OnAdVideoFailed != null)
				OnAdVideoFailed();
		}
	}

	void UpdateAdShownCount()
	{
		if (lastAdPlacement == AdPlacement.BoostScreen)
			boostAdShownCount++;
		else if (lastAdPlacement == AdPlacement.Rescue)
			rescueAdShownCount++;
		else if (lastAdPlacement == AdPlacement.LifeScreen)
			lifeAdShownCount++;
		PlayerPrefs.SetInt("TotalShownAds", GetTotalAdsShown() + 1);
	}

	public int GetTotalAdsShown()
	{
		return PlayerPrefs.GetInt("TotalShownAds", 0);
	}

	/// <summary>Videos shown per session of this version, over all sessions so far.</summary>
	public float GetAvgAdsPerSession()
	{
		int sessions = SessionManager.instance.GetNewSessionsCount();
		return sessions > 0 ? (float)GetTotalAdsShown() / sessions : GetTotalAdsShown();
	}
}
