using System;
using UnityEngine;

namespace LannoLin.Controllers
{
	/// <summary>
	/// Sound and music switches of the settings, kept in PlayerPrefs. Every sound the game plays
	/// checks isSoundEnabled, and the background tracks isMusicEnabled. The play screen listens to
	/// OnMusicChangeEvent; its settings panel switches both.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		public static AudioManager instance;

		public static bool isSoundEnabled = true;
		public static bool isMusicEnabled = true;

		/// <summary>Raised with the new state when music is switched on or off.</summary>
		public static event Action<bool> OnMusicChangeEvent;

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

		/// <summary>Switches the sounds on or off and keeps the choice.</summary>
		public static void SwitchSound(bool isOn)
		{
			isSoundEnabled = isOn;
			PlayerPrefs.SetInt(SoundKey, isOn ? 1 : 0);
		}

		/// <summary>Switches the music on or off, keeps the choice and tells the listeners.</summary>
		public static void SwitchMusic(bool isOn)
		{
			isMusicEnabled = isOn;
			PlayerPrefs.SetInt(MusicKey, isOn ? 1 : 0);
			if (OnMusicChangeEvent != null)
				OnMusicChangeEvent(isOn);
		}

		/// <summary>Reads both switches from PlayerPrefs; both are on when never set.</summary>
		static void LoadSettings()
		{
			isSoundEnabled = PlayerPrefs.GetInt(SoundKey, 1) == 1;
			isMusicEnabled = PlayerPrefs.GetInt(MusicKey, 1) == 1;
		}
	}
}
