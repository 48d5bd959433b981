using System.Collections.Generic;
using UnityEngine;
using System;

public class SpotAdsManager : Singleton<SpotAdsManager>
{
	public static event Action OnSpotAdsUpdate;

	[HideInInspector]
	public List<SpotAdsClass> lstSpotAdsDisplay;
	[HideInInspector]
	public bool IsBannerDownloaded;
	[HideInInspector]
	public int DisplaySpotAdIndex = -1;

	private void OnEnable()
	{

	}

	public void init()
	{
		PlayerPrefs.SetInt("ShowSpotAdBanner", 0);
		PlayerPrefs.SetInt("ShowSpotAdBannerLifeController", 0);
	}

	public class SpotAdsClass
	{
		public SpotAdsClass(string _ApplicationName, string _PackageName, string _IOSAppId)
		{
			ApplicationName = _ApplicationName;
			PackageName = _PackageName;
			IOSAppId = _IOSAppId;
			isApplicationInstall = false;
			isDisplayApplication = true;
		}

		public string ApplicationName { get; set; }
		public string PackageName { get; set; }
		public string IOSAppId { get; set; }
		public bool isApplicationInstall { get; set; }
		public bool isDisplayApplication { get; set; }
	}

	private void Start()
	{
		lstSpotAdsDisplay = new List<SpotAdsClass>();
		if (IsBannerDownloaded == true)
		{
			FillSpotAdListData();
		}
	}

	public void FillSpotAdListData()
	{
		lstSpotAdsDisplay = new List<SpotAdsClass>();
		for (int i = 0; i < UserProfile.SpotAdPriorityList.Count; i++)
		{
			var item = new SpotAdsClass(UserProfile.SpotAdPriorityList[i].GameName, UserProfile.SpotAdPriorityList[i].PackageName, UserProfile.SpotAdPriorityList[i].IosAppId);
			lstSpotAdsDisplay.Add(item);
		}
		DisplaySpotAdIndex = -1;
		if (GameEditor.withCreator == false)
		{
			if (lstSpotAdsDisplay.Count > 0)
			{
				AndroidJavaClass Unitypluginclass = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
				AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				for (int i = 0; i < lstSpotAdsDisplay.Count; i++)
				{
					bool IsInstalled = Unitypluginclass.CallStatic<bool>("appInstalledOrNot", currentActivity, lstSpotAdsDisplay[i].PackageName);
					if (IsInstalled == true)
					{
						lstSpotAdsDisplay[i].isDisplayApplication = false;
					}
					lstSpotAdsDisplay[i].isApplicationInstall = IsInstalled;
				}
				DisplayIndexinScreen();
			}
		}
	}
	public void DisplayIndexinScreen(bool isResponse = true)
	{
#if UNITY_ANDROID || UNITY_EDITOR

		DisplaySpotAdIndex = -1;
		if (lstSpotAdsDisplay.Count > 0)
		{
			DisplaySpotAdIndex = UnityEngine.Random.Range(0, lstSpotAdsDisplay.Count);
			DisplaySpotAdIndex = PlayerPrefs.GetInt("SpotAdButtonIndex", 0);
			if (DisplaySpotAdIndex >= lstSpotAdsDisplay.Count)
			{
				DisplaySpotAdIndex = 0;
			}
			for (int n = 0; n < lstSpotAdsDisplay.Count && !lstSpotAdsDisplay[DisplaySpotAdIndex].isDisplayApplication; n++)
			{
				DisplaySpotAdIndex = (DisplaySpotAdIndex + 1) % lstSpotAdsDisplay.Count;
			}
			PlayerPrefs.SetInt("SpotAdButtonIndex", DisplaySpotAdIndex + 1);
		}
		else
		{
			DisplaySpotAdIndex = 0;
		}

		if (isResponse)
		{
			if (OnSpotAdsUpdate != null)
				OnSpotAdsUpdate();
		}
#endif
	}
}
