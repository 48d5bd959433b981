// Stand-in for the ad networks' SDKs (rewarded videos and interstitials, mediated for AdMob), which
// the game reaches only through its own AdMobController and AdMobController_Interstitial.
// No ad network is here, so by default no ad is ever ready.
//
// Stand-in-only members, for tests and the host (the game never calls them):
//   AdNetwork.RewardedVideoReady = true   one rewarded video is loaded and can be shown.
//   AdNetwork.InterstitialReady = true    one interstitial is loaded and can be shown.
//   AdNetwork.VideoWatchedToEnd = false   a shown rewarded video is closed early (no reward);
//                                         default true.
//   AdNetwork.Reset()                     back to the defaults.
// Showing an ad uses it up (the Ready flag goes back to false). Outcomes come at the start of the
// next frame (UnityEngine.Player.NextFrame), as the SDKs' callbacks do.
using System;
using UnityEngine;

namespace Ads
{
	public static class AdNetwork
	{
		/// <summary>Stand-in only: a rewarded video is loaded.</summary>
		public static bool RewardedVideoReady;
		/// <summary>Stand-in only: an interstitial is loaded.</summary>
		public static bool InterstitialReady;
		/// <summary>Stand-in only: whether a shown rewarded video is watched to the end.</summary>
		public static bool VideoWatchedToEnd = true;

		/// <summary>Stand-in only: no ads ready, videos watched to the end.</summary>
		public static void Reset()
		{
			RewardedVideoReady = false;
			InterstitialReady = false;
			VideoWatchedToEnd = true;
		}

		public static bool IsRewardedVideoLoaded()
		{
			return RewardedVideoReady;
		}

		public static bool IsInterstitialLoaded()
		{
			return InterstitialReady;
		}

		/// <summary>
		/// Shows the loaded rewarded video; onEnded(true, null) when it was watched to the end (reward
		/// earned), onEnded(false, reason) when it could not be shown or was closed early.
		/// </summary>
		public static void ShowRewardedVideo(Action<bool, string> onEnded)
		{
			bool ready = RewardedVideoReady;
			RewardedVideoReady = false;
			bool watched = VideoWatchedToEnd;
			Player.NextFrame(() => {
				if (onEnded == null)
					return;
				if (!ready)
					onEnded(false, "No video ready");
				else if (!watched)
					onEnded(false, "Video closed before the end");
				else
					onEnded(true, null);
			});
		}

		/// <summary>Shows the loaded interstitial; onClosed(true) once it was shown, onClosed(false) if none was ready.</summary>
		public static void ShowInterstitial(Action<bool> onClosed)
		{
			bool ready = InterstitialReady;
			InterstitialReady = false;
			Player.NextFrame(() => {
				if (onClosed != null)
					onClosed(ready);
			});
		}
	}
}
