// Stands in for Unity's audio: AudioClip, AudioSource, AudioListener. Nothing is heard; the state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
		public int channels { get { return 1; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	/// <summary>Keeps clip, volume and flags. A source plays from Play (or after a PlayDelayed delay)
	/// until Stop; PlayOneShot does not change isPlaying. The clips played are recorded.</summary>
	public class AudioSource : Behaviour
	{
		float m_startAt = -1f;
		bool m_paused;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float time;
		public int priority = 128;

		/// <summary>Stand-in only: the clips this source has started, in order (Play and PlayOneShot).</summary>
		public readonly List<AudioClip> Played = new List<AudioClip>();

		/// <summary>Stand-in only: the last clip started by PlayOneShot.</summary>
		public AudioClip LastOneShot { get; private set; }

		public bool isPlaying
		{
			get { return m_startAt >= 0f && !m_paused && Time.time >= m_startAt && isActiveAndEnabled; }
		}

		public void Play()
		{
			m_startAt = Time.time;
			m_paused = false;
			Played.Add(clip);
		}

		public void Play(ulong delay) { Play(); }

		public void PlayDelayed(float delay)
		{
			m_startAt = Time.time + Math.Max(0f, delay);
			m_paused = false;
			Played.Add(clip);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			LastOneShot = clip;
			Played.Add(clip);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

		public void Stop()
		{
			m_startAt = -1f;
			m_paused = false;
		}

		public void Pause() { if (m_startAt >= 0f) m_paused = true; }
	}
}
