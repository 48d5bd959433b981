// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class: set-up calls and events are accepted and dropped
// (no attribution service here), so the device has no AppsFlyer id.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setAppID(string appleAppId)
	{
	}

	public static void init(string devKey, string callbackObject)
	{
	}

	public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
	{
	}

	public static string getAppsFlyerId()
	{
		return string.Empty;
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
