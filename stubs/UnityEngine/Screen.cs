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

	/// <summary>
	/// Holds no values here, while Unity's SleepTimeout has the constants NeverSleep and
	/// SystemSetting.
	/// </summary>
	public static class SleepTimeout
	{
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
		public static bool fullScreen = true;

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

		/// <summary>
		/// The preferred refresh rate is ignored here, while Unity asks the display for it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
		public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is a fixed name, where Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Handheld
	{
		/// <summary>Stand-in only: how many times Vibrate was called.</summary>
		public static int VibrateCount { get; private set; }

		/// <summary>
		/// Only counts the call, while Unity makes the device vibrate.
		/// </summary>
		public static void Vibrate() { VibrateCount++; }
	}
}
