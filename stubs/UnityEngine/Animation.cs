// Stands in for Unity's animation types: Animator, AnimatorStateInfo, RuntimeAnimatorController, StateMachineBehaviour, the legacy Animation with AnimationState and AnimationClip. They keep their parameters and states; nothing is animated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_normalizedTime;
		internal float m_length;
		internal float m_speed;
		internal bool m_loop;

		public bool IsName(string name)
		{
			if (m_name == null || name == null) return false;
			if (name == m_name) return true;
			// "Layer.State" full paths name the same state.
			int dot = name.LastIndexOf('.');
			return dot >= 0 && name.Substring(dot + 1) == m_name;
		}

		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_clip;
		internal float m_weight;

		public AnimationClip clip { get { return m_clip; } }
		public float weight { get { return m_weight; } }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>Keeps the parameters and the state last played. A state runs for one second of
	/// animation time (scaled by speed), which is what normalizedTime reports.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		readonly List<StateMachineBehaviour> m_behaviours = new List<StateMachineBehaviour>();
		string m_state;
		float m_stateStart;
		float m_stateOffset;

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public Avatar avatar;

		public static int StringToHash(string name)
		{
			// A stable hash of the name (FNV-1a), standing in for Unity's.
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public void SetBool(string name, bool value) { m_bools[name] = value; }
		public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		/// <summary>
		/// In this stub, dampTime and deltaTime are ignored and the value is set at once. Unity
		/// moves the parameter toward the value over the damping time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_floats[name] = value; }
		public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// A trigger is only recorded here and never changes the state. In Unity, a set trigger
		/// fires a transition in the controller and is then cleared.
		/// </summary>
		public void SetTrigger(string name) { m_triggers.Add(name); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			string prev = m_state;
			if (prev == stateName && float.IsNegativeInfinity(normalizedTime))
				return; // the state already playing goes on
			if (prev != null)
				foreach (StateMachineBehaviour b in m_behaviours.ToArray())
					b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			m_state = stateName;
			m_stateStart = Time.time;
			m_stateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			foreach (StateMachineBehaviour b in m_behaviours.ToArray())
				b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		/// <summary>
		/// The hash's decimal text becomes the state name. After that, IsName with the state's real
		/// name is false, whereas Unity resolves the hash to the named state.
		/// </summary>
		public void Play(int stateNameHash) { Play(stateNameHash.ToString(), -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash.ToString(), layer, normalizedTime); }
		/// <summary>
		/// The duration is ignored. The state switches at once and restarts at time 0, even if it
		/// is already playing, whereas Unity blends into it over that duration.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, 0f); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		float CurrentNormalizedTime()
		{
			if (m_state == null) return 0f;
			return m_stateOffset + (Time.time - m_stateStart) * speed;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_name = m_state;
			info.m_normalizedTime = CurrentNormalizedTime();
			// The length is always 1 here, not the clip's length, whereas Unity reports the
			// state's duration in seconds.
			info.m_length = 1f;
			info.m_speed = speed;
			return info;
		}

		/// <summary>The clip of the state playing: the controller's clip of the state's name, else its
		/// first clip, else a one-second clip named after the state.</summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = null;
			if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null)
			{
				foreach (AnimationClip c in runtimeAnimatorController.animationClips)
					if (c != null && c.name == m_state) { clip = c; break; }
				if (clip == null && runtimeAnimatorController.animationClips.Length > 0)
					clip = runtimeAnimatorController.animationClips[0];
			}
			if (clip == null)
			{
				clip = new AnimationClip();
				clip.name = m_state ?? "";
			}
			AnimatorClipInfo info = new AnimatorClipInfo();
			info.m_clip = clip;
			info.m_weight = 1f;
			return new AnimatorClipInfo[] { info };
		}

		public void Update(float deltaTime) { m_stateOffset += deltaTime * speed; }

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (StateMachineBehaviour b in m_behaviours)
				if (b is T) return (T)b;
			return null;
		}
	}

	public class Avatar : Object
	{
	}

	public class AnimationState
	{
		internal AnimationClip m_clip;
		internal Animation m_owner;
		internal bool m_enabled;
		internal float m_start;

		public string name;
		public float speed = 1f;
		public float weight = 1f;
		public WrapMode wrapMode;
		public int layer;

		public AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip != null ? m_clip.length : 0f; } }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; if (value) m_start = Time.time; } }

		public float time
		{
			get { return m_enabled ? (Time.time - m_start) * speed : 0f; }
			set { m_start = Time.time - (speed != 0f ? value / speed : 0f); }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	/// <summary>The legacy Animation component: clips by name and the states playing them. A clip
	/// that does not loop stops when its length has run.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;

		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				if (value != null && GetState(value.name) == null) AddClip(value, value.name);
			}
		}

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in m_states)
				if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = GetState(name);
			return s != null ? s.m_clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = GetState(newName);
			if (s == null)
			{
				s = new AnimationState();
				s.name = newName;
				s.m_owner = this;
				m_states.Add(s);
			}
			s.m_clip = clip;
		}

		bool Running(AnimationState s)
		{
			if (!s.m_enabled) return false;
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : (wrapMode != WrapMode.Default ? wrapMode : (s.m_clip != null ? s.m_clip.wrapMode : WrapMode.Default));
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
			if (s.time >= s.length) { s.m_enabled = false; return false; }
			return true;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states)
					if (Running(s)) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = GetState(name);
			return s != null && Running(s);
		}

		public bool Play() { return m_clip != null && Play(m_clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public bool Play(string animation)
		{
			AnimationState s = GetState(animation);
			if (s == null) return false;
			// Every other state stops whatever its layer, and the PlayMode overloads ignore their
			// mode. Unity's StopSameLayer stops only the states on the same layer.
			foreach (AnimationState o in m_states)
				if (o != s) o.m_enabled = false;
			s.m_enabled = true;
			s.m_start = Time.time;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in m_states) s.m_enabled = false;
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) s.m_enabled = false;
		}

		public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
	}
}
