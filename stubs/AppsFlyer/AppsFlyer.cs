// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class: set-up calls and events are accepted and dropped
// (no attribution service here). Once started (init), the device has a local AppsFlyer id.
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

	/// <summary>Stand-in only: back to a device where the SDK was never started.</summary>
	public static void Reset()
	{
		appsFlyerId = string.Empty;
	}

	public static void init(string devKey, string callbackObject)
	{
		if (appsFlyerId == string.Empty)
			appsFlyerId = System.Guid.NewGuid().ToString("N");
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
