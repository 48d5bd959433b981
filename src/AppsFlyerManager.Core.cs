using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// The install attribution that the AppsFlyer conversion data gives: an install counts as organic
/// until conversion data says otherwise ("Non-organic" with its media source and campaign).
/// </summary>
public partial class AppsFlyerManager
{
	/// <summary>"Organic" or "Non-organic", as AppsFlyer's af_status reports it.</summary>
	public string af_status = "Organic";
	public string MediaSource = string.Empty;
	public string CampaignId = string.Empty;
	public string CampaignName = string.Empty;

	/// <summary>
	/// AppsFlyer's conversion data of the install, a JSON object sent to the callbacks object that
	/// init names (this manager's GameObject, "AppsFlyerTrackerCallbacks").
	/// </summary>
	public void didReceiveConversionData(string conversionData)
	{
		Dictionary<string, object> data = Json.Deserialize(conversionData) as Dictionary<string, object>;
		if (data == null || !data.ContainsKey("af_status"))
			return;
		af_status = System.Convert.ToString(data["af_status"]);
		MediaSource = data.ContainsKey("media_source") ? System.Convert.ToString(data["media_source"]) : string.Empty;
		CampaignId = data.ContainsKey("campaign_id") ? System.Convert.ToString(data["campaign_id"]) : string.Empty;
		CampaignName = data.ContainsKey("campaign") ? System.Convert.ToString(data["campaign"]) : string.Empty;
	}
}
