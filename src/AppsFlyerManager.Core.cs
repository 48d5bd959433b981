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
}
