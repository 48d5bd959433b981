using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Sends the game's named events (an event with one parameter and its value) to the analytics
/// platforms that each call picks. Flurry's own service and Facebook's app events are not in this
/// build: Flurry events go to Firebase Analytics, as the Google ones do, and the Amazon ones to
/// AmazonAnalyticsManager.
/// </summary>
public class FlurryController : MonoBehaviour
{
	/// <summary>Where an event is reported.</summary>
	public enum AnalyticsPlatforms
	{
		Flurry,
		FBAmazon,
		GoogleAmazon
	}

	static FlurryController _instance;
	public static FlurryController instance {
		get {
			if (_instance == null)
				_instance = new GameObject("FlurryController").AddComponent<FlurryController>();
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
		else if (_instance != this) {
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Logs eventName with parameter paramName = paramValue on the given platforms.</summary>
	public void LogFlurryEvent(string eventName, string paramName, string paramValue, AnalyticsPlatforms platform = AnalyticsPlatforms.Flurry)
	{
		if (string.IsNullOrEmpty(eventName))
			return;
		string name = ToEventName(eventName);
		string parameter = ToEventName(paramName ?? "value");
		string value = paramValue ?? string.Empty;
		switch (platform) {
			case AnalyticsPlatforms.Flurry:
				FirebaseAnalytics.LogEvent(name, parameter, value);
				break;
			case AnalyticsPlatforms.GoogleAmazon:
				FirebaseAnalytics.LogEvent(name, parameter, value);
				AmazonAnalyticsManager.instance.RecordEvent(eventName, paramName, value);
				break;
			case AnalyticsPlatforms.FBAmazon:
				AmazonAnalyticsManager.instance.RecordEvent(eventName, paramName, value);
				break;
		}
	}

	/// <summary>Analytics event and parameter names take letters, digits and '_' only, 40 at most.</summary>
	static string ToEventName(string text)
	{
		char[] chars = text.Trim().ToCharArray();
		for (int i = 0; i < chars.Length; i++) {
			if (!char.IsLetterOrDigit(chars[i]) && chars[i] != '_')
				chars[i] = '_';
		}
		string name = new string(chars);
		return name.Length > 40 ? name.Substring(0, 40) : name;
	}
}
