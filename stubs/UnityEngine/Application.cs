// Stand-in for UnityEngine.Application: paths (persistentDataPath is set by the host; a test sets a
// temp folder), an Android player on a LAN, the machine's UI language, and Quit, which sets
// QuitRequested for the host to read.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

	public static class Application
	{
		static string s_persistentDataPath;

		/// <summary>The player's data folder; the host sets it (tests: a temp folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
				try
				{
					Directory.CreateDirectory(s_persistentDataPath);
				}
				catch (Exception)
				{
				}
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isFocused
		{
			get { return true; }
		}

		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.example.match3";
		/// <summary>As Unity takes it from the system: the machine's UI language by its English name, English where the enum has none.</summary>
		public static SystemLanguage systemLanguage { get; set; } = Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) && language != SystemLanguage.Unknown ? language : SystemLanguage.English;

		/// <summary>Set by Quit; the host reads it and ends the run.</summary>
		public static bool QuitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			Debug.Log("Application.Quit");
			Player.Broadcast("OnApplicationQuit");
			PlayerPrefs.FlushIfDirty();
		}

		public static void Quit(int exitCode)
		{
			Quit();
		}

		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			if (delegateMethod == null)
				return false;
			Player.NextFrame(() => delegateMethod("", false, "advertising identifier not available"));
			return true;
		}
	}
}
