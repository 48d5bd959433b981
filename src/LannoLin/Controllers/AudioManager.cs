using System;
using UnityEngine;

namespace LannoLin.Controllers
{
	/// <summary>
	/// Sound and music switches of the settings. Both are kept in PlayerPrefs; every sound the game
	/// plays checks isSoundEnabled, and the background tracks follow isMusicEnabled through
	/// OnMusicChangeEvent.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		public static AudioManager instance;

		public static bool isSoundEnabled = true;
		public static bool isMusicEnabled = true;

		/// <summary>Raised with the new state when music is switched on or off.</summary>
		public static event Action<bool> OnMusicChangeEvent;
		/// <summary>Raised with the new state when sound effects are switched on or off.</summary>
		public static event Action<bool> OnSoundChangeEvent;

		const string SoundKey = "isSoundEnabled";
		const string MusicKey = "isMusicEnabled";

		void Awake()
		{
			instance = this;
			LoadSettings();
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		/// <summary>Reads both switches from PlayerPrefs; both are on when never set.</summary>
		public static void LoadSettings()
		{
			isSoundEnabled = PlayerPrefs.GetInt(SoundKey, 1) == 1;
			isMusicEnabled = PlayerPrefs.GetInt(MusicKey, 1) == 1;
		}

		public void SetSound(bool enabled)
		{
			isSoundEnabled = enabled;
			PlayerPrefs.SetInt(SoundKey, enabled ? 1 : 0);
			PlayerPrefs.Save();
			if (OnSoundChangeEvent != null)
				OnSoundChangeEvent(enabled);
		}

		public void SetMusic(bool enabled)
		{
			isMusicEnabled = enabled;
			PlayerPrefs.SetInt(MusicKey, enabled ? 1 : 0);
			PlayerPrefs.Save();
			if (OnMusicChangeEvent != null)
				OnMusicChangeEvent(enabled);
		}

		public void ToggleSound()
		{
			SetSound(!isSoundEnabled);
		}

		public void ToggleMusic()
		{
			SetMusic(!isMusicEnabled);
		}
	}
}
