// Stand-in for Firebase Analytics (Firebase.Analytics: FirebaseAnalytics, Parameter): events, user
// properties and settings are accepted and dropped (no analytics service here).
using System;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name;
		public readonly object Value;

		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, double parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		public const string EventEarnVirtualCurrency = "earn_virtual_currency";
		public const string EventLevelUp = "level_up";
		public const string EventSpendVirtualCurrency = "spend_virtual_currency";
		public const string EventTutorialBegin = "tutorial_begin";
		public const string EventTutorialComplete = "tutorial_complete";
		public const string ParameterItemName = "item_name";
		public const string ParameterLevel = "level";
		public const string ParameterLevelName = "level_name";
		public const string ParameterValue = "value";
		public const string ParameterVirtualCurrencyName = "virtual_currency_name";

		/// <summary>
		/// The flag is not stored, so turning collection on or off changes nothing here. In
		/// Firebase it decides whether events are collected at all.
		/// </summary>
		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
		}

		public static void SetMinimumSessionDuration(TimeSpan timeSpan)
		{
		}

		public static void SetSessionTimeoutDuration(TimeSpan timeSpan)
		{
		}

		public static void SetUserId(string userId)
		{
		}

		public static void SetUserProperty(string name, string property)
		{
		}

		public static void SetCurrentScreen(string screenName, string screenClass)
		{
		}

		public static void LogEvent(string name)
		{
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
		}
	}
}
