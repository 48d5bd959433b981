// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): the event calls and the enums the game passes.
// Events are accepted and dropped (no analytics service here).
namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAResourceType
	{
		Free
	}

	public enum GAResourceId
	{
		DailyReward,
		FacebookLogin,
		PowerPurchaseBoost,
		PowerPurchaseGameplay,
		RescueScreen,
		TwitterShare
	}

	public enum GAInAppItemType
	{
		Undefined,
		Coins,
		Bundle
	}

	public enum GAInAppCardType
	{
		Undefined,
		StartUpOffer,
		OfferShopScreen,
		LimitedTimeOffer
	}

	public static class GameAnalytics
	{
		public static void SetCustomId(string customId)
		{
		}

		public static void SetFacebookId(string facebookId)
		{
		}

		/// <summary>
		/// The receipt and signature are neither checked nor sent here, while GameAnalytics uses
		/// them to validate Google Play purchases.
		/// </summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
		}

		public static void SetCustomDimension01(string customDimension)
		{
		}

		public static void SetCustomDimension02(string customDimension)
		{
		}

		public static void SetCustomDimension03(string customDimension)
		{
		}
	}
}
