// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class: set-up calls and events are accepted and dropped
// (no attribution service here). Once started (init), the device has a local AppsFlyer id, and the
// install's conversion data that a test set (none: an organic install) goes to the callbacks object
// init names, as the SDK sends it: didReceiveConversionData with the data as JSON.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setAppID(string appleAppId)
	{
	}

	static string appsFlyerId = string.Empty;
	static Dictionary<string, string> conversionData;

	/// <summary>Stand-in only: back to a device where the SDK was never started, with an organic install.</summary>
	public static void Reset()
	{
		appsFlyerId = string.Empty;
		conversionData = null;
	}

	/// <summary>Stand-in only: the install's conversion data (af_status, media_source, ...) that AppsFlyer gives.</summary>
	public static void SetConversionData(Dictionary<string, string> data)
	{
		conversionData = data;
	}

	public static void init(string devKey, string callbackObject)
	{
		if (appsFlyerId == string.Empty)
			appsFlyerId = System.Guid.NewGuid().ToString("N");
		UnityEngine.GameObject callbacks = UnityEngine.GameObject.Find(callbackObject);
		if (conversionData != null && callbacks != null)
			callbacks.SendMessage("didReceiveConversionData", Newtonsoft.Json.JsonConvert.SerializeObject(conversionData));
	}

	public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
	{
	}

	public static string getAppsFlyerId()
	{
		return appsFlyerId;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}

	public static void updateServerUninstallToken(string token)
	{
	}

	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
	{
	}
}
