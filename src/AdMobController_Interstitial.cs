using System;
using Ads;
using UnityEngine;

/// <summary>
/// Full-screen ads between levels (on the level-complete screen): shown only to players past the
/// first levels, not within three days of an in-app purchase, a few a session, and only when the ad
/// network has one loaded.
/// </summary>
public class AdMobController_Interstitial : MonoBehaviour
{
	static AdMobController_Interstitial instance;
	public static AdMobController_Interstitial Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(AdMobController_Interstitial)) as AdMobController_Interstitial;
				if (instance == null)
					instance = new GameObject("AdMobController_Interstitial").AddComponent<AdMobController_Interstitial>();
			}
			return instance;
		}
	}

	int MinLastUnlockedLevel = 15;
	int MaxAdsInLevelComplete = 5;
	int levelCompleteAdShownCount = 0;

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this) {
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Shows an interstitial when one may be shown now; false when none was shown.</summary>
	public bool ShowInterstitial()
	{
		if (UserProfile.LastUnlokedLevel < MinLastUnlockedLevel || levelCompleteAdShownCount >= MaxAdsInLevelComplete || !IsDayHigherFromLastPurchase())
			return false;
		if (!AdNetwork.IsInterstitialLoaded()) {
			Debug.Log("AdMobController_Interstitial: no interstitial ready");
			return false;
		}
		levelCompleteAdShownCount++;
		AdNetwork.ShowInterstitial((shown) => {
			if (shown)
				PlayerPrefs.SetInt("TotalShownAds", PlayerPrefs.GetInt("TotalShownAds", 0) + 1);
		});
		return true;
	}

	/// <summary>False within three days of the last in-app purchase (the "InAppPurchasedDay" record).</summary>
	bool IsDayHigherFromLastPurchase()
	{
		if (!PlayerPrefs.HasKey("InAppPurchasedDay"))
			return true;
		DateTime purchased;
		if (!DateTime.TryParse(PlayerPrefs.GetString("InAppPurchasedDay", string.Empty), out purchased))
			return true;
		return (DateTime.UtcNow - purchased).TotalDays >= 3;
	}
}
