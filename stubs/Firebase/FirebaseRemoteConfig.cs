// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): no config service is here, so a fetch
// succeeds at once with nothing new, and activating leaves the defaults the game set as the values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus
	{
		Success,
		Failure,
		Pending
	}

	public enum FetchFailureReason
	{
		Invalid,
		Throttled,
		Error
	}

	public struct ConfigInfo
	{
		public DateTime FetchTime { get; internal set; }
		public LastFetchStatus LastFetchStatus { get; internal set; }
		public FetchFailureReason LastFetchFailureReason { get; internal set; }
	}

	public struct ConfigValue
	{
		readonly string text;

		internal ConfigValue(string text)
		{
			this.text = text ?? "";
		}

		public string StringValue
		{
			get { return text ?? ""; }
		}

		public bool BooleanValue
		{
			get
			{
				string s = StringValue.Trim().ToLowerInvariant();
				return s == "true" || s == "1" || s == "yes" || s == "on" || s == "y" || s == "t";
			}
		}

		public long LongValue
		{
			get
			{
				long v;
				return long.TryParse(StringValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0L;
			}
		}

		public double DoubleValue
		{
			get
			{
				double v;
				return double.TryParse(StringValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public IEnumerable<byte> ByteArrayValue
		{
			get { return Encoding.UTF8.GetBytes(StringValue); }
		}
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
		static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

		public static ConfigInfo Info
		{
			get { return info; }
		}

		/// <summary>The keys that have a value: here, those given defaults.</summary>
		public static IEnumerable<string> Keys
		{
			get { return new List<string>(defaults.Keys); }
		}

		public static void SetDefaults(IDictionary<string, object> values)
		{
			defaults.Clear();
			foreach (KeyValuePair<string, object> kv in values)
			{
				defaults[kv.Key] = Text(kv.Value);
			}
		}

		static string Text(object v)
		{
			if (v == null)
			{
				return "";
			}
			if (v is bool)
			{
				return (bool)v ? "true" : "false";
			}
			IFormattable f = v as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
		}

		/// <summary>
		/// cacheExpiration is ignored and every call counts as a success, so the Throttled and
		/// Failure states that Firebase can report never arise here.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			info = new ConfigInfo { FetchTime = DateTime.UtcNow, LastFetchStatus = LastFetchStatus.Success };
			return Task.CompletedTask;
		}

		public static bool ActivateFetched()
		{
			return false;
		}

		public static ConfigValue GetValue(string key)
		{
			string v;
			return new ConfigValue(defaults.TryGetValue(key, out v) ? v : "");
		}
	}
}
