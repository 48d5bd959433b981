// Stands in for Unity's Screen, ScreenOrientation, DeviceOrientation, SleepTimeout, Resolution, SystemInfo and Handheld: a 1080x1920 portrait screen the host can resize or turn.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int s_width = 1080;
		static int s_height = 1920;
		static ScreenOrientation s_orientation = ScreenOrientation.Portrait;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static float dpi = 420f;
		public static bool fullScreen = true;
		public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;

		public static Rect safeArea { get { return new Rect(0f, 0f, s_width, s_height); } }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = s_width;
				r.height = s_height;
				r.refreshRate = 60;
				return r;
			}
		}

		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

		/// <summary>The orientation the screen shows. Turning between portrait and landscape swaps
		/// width and height, as a device does; AutoRotation keeps the current one.</summary>
		public static ScreenOrientation orientation
		{
			get { return s_orientation; }
			set
			{
				if (value == ScreenOrientation.AutoRotation || value == ScreenOrientation.Unknown)
					return;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if (landscape != (s_width > s_height))
				{
					int t = s_width;
					s_width = s_height;
					s_height = t;
				}
				s_orientation = value;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
			fullScreen = fullscreen;
			if (s_orientation != ScreenOrientation.Unknown)
			{
				bool landscape = width > height;
				bool wasLandscape = s_orientation == ScreenOrientation.LandscapeLeft || s_orientation == ScreenOrientation.LandscapeRight;
				if (landscape != wasLandscape)
					s_orientation = landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
		public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		static string s_id;

		/// <summary>A hex id made from the machine's name and the user's, the same on every run here.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					using (SHA1 sha = SHA1.Create())
					{
						byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
						StringBuilder sb = new StringBuilder();
						foreach (byte b in h) sb.Append(b.ToString("x2"));
						s_id = sb.ToString();
					}
				}
				return s_id;
			}
		}

		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static bool supportsVibration { get { return false; } }
	}

	public static class Handheld
	{
		/// <summary>Stand-in only: how many times Vibrate was called.</summary>
		public static int VibrateCount { get; private set; }

		public static void Vibrate() { VibrateCount++; }
		public static void PlayFullScreenMovie(string path) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}
