// Stands in for Unity's ParticleSystem and its modules (main, emission): state only. A system that does not loop stops after its duration and the particles' lifetime.
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		internal float m_duration = 5f;
		internal bool m_loop = true;
		internal bool m_playOnAwake = true;
		internal float m_startLifetime = 5f;
		internal float m_startSpeed = 5f;
		internal float m_startSize = 1f;
		internal float m_startDelay;
		internal float m_startRotation;
		internal Color m_startColor = Color.white;
		internal float m_simulationSpeed = 1f;
		internal int m_maxParticles = 1000;
		internal bool m_emissionEnabled = true;

		// -1: not yet started (playOnAwake decides), -2: stopped, else the time Play was called.
		float m_playedAt = -1f;
		bool m_paused;
		float m_createdAt = Time.time;

		float StartedAt
		{
			get
			{
				if (m_playedAt == -1f) return m_playOnAwake ? m_createdAt : -2f;
				return m_playedAt;
			}
		}

		public bool isPlaying
		{
			get
			{
				float s = StartedAt;
				if (s < 0f || m_paused) return false;
				if (m_loop) return true;
				return (Time.time - s) * m_simulationSpeed < m_startDelay + m_duration + m_startLifetime;
			}
		}

		public bool isPaused { get { return m_paused; } }

		public float time
		{
			get { float s = StartedAt; return s < 0f ? 0f : ((Time.time - s) * m_simulationSpeed) % Math.Max(m_duration, 0.0001f); }
			set { m_playedAt = Time.time - value; }
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (!isPlaying || m_paused) { if (!m_paused) m_playedAt = Time.time; }
			m_paused = false;
			if (withChildren) ForChildren(p => p.Play(false));
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			m_playedAt = -2f;
			m_paused = false;
			if (withChildren) ForChildren(p => p.Stop(false, stopBehavior));
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			m_paused = true;
			if (withChildren) ForChildren(p => p.Pause(false));
		}

		public void Clear() { Clear(true); }
		/// <summary>
		/// Nothing is cleared on this system itself, since this stub keeps no particles; Unity
		/// removes the system's live particles.
		/// </summary>
		public void Clear(bool withChildren) { if (withChildren) ForChildren(p => p.Clear(false)); }
		public void Simulate(float t) { Simulate(t, true, true); }
		/// <summary>
		/// withChildren and restart are ignored, so child systems are not touched and t always
		/// counts from the start, whereas Unity simulates children when asked and, with restart
		/// false, advances from the current time.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart) { m_playedAt = Time.time - t; m_paused = true; }
		public bool IsAlive() { return isPlaying; }
		/// <summary>
		/// withChildren is ignored and only this system's own play state is checked, unlike Unity,
		/// which also counts live child systems.
		/// </summary>
		public bool IsAlive(bool withChildren) { return isPlaying; }

		void ForChildren(Action<ParticleSystem> a)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				if (p != this) a(p);
		}

		// The older direct properties.
		public float duration { get { return m_duration; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float startLifetime { get { return m_startLifetime; } set { m_startLifetime = value; } }
		public float startSpeed { get { return m_startSpeed; } set { m_startSpeed = value; } }
		public float startSize { get { return m_startSize; } set { m_startSize = value; } }
		public float startDelay { get { return m_startDelay; } set { m_startDelay = value; } }
		public float startRotation { get { return m_startRotation; } set { m_startRotation = value; } }
		public Color startColor { get { return m_startColor; } set { m_startColor = value; } }
		public int maxParticles { get { return m_maxParticles; } set { m_maxParticles = value; } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constant;
			public float constantMin;
			public float constantMax;
			public float curveMultiplier;

			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = constant; constantMax = constant; curveMultiplier = 1f; }
			public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; curveMultiplier = 1f; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode;
			public Color color;
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = color; colorMin = color; colorMax = color; }
			public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; color = max; colorMin = min; colorMax = max; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_ps;

			internal MainModule(ParticleSystem ps) { m_ps = ps; }

			public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
			public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
			public bool playOnAwake { get { return m_ps.m_playOnAwake; } set { m_ps.m_playOnAwake = value; } }
			public MinMaxCurve startLifetime { get { return new MinMaxCurve(m_ps.m_startLifetime); } set { m_ps.m_startLifetime = value.constantMax; } }
			public MinMaxCurve startSpeed { get { return new MinMaxCurve(m_ps.m_startSpeed); } set { m_ps.m_startSpeed = value.constantMax; } }
			public MinMaxCurve startSize { get { return new MinMaxCurve(m_ps.m_startSize); } set { m_ps.m_startSize = value.constantMax; } }
			public MinMaxCurve startDelay { get { return new MinMaxCurve(m_ps.m_startDelay); } set { m_ps.m_startDelay = value.constantMax; } }
			public MinMaxCurve startRotation { get { return new MinMaxCurve(m_ps.m_startRotation); } set { m_ps.m_startRotation = value.constantMax; } }
			public MinMaxGradient startColor { get { return new MinMaxGradient(m_ps.m_startColor); } set { m_ps.m_startColor = value.color; } }
			public int maxParticles { get { return m_ps.m_maxParticles; } set { m_ps.m_maxParticles = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_ps;

			internal EmissionModule(ParticleSystem ps) { m_ps = ps; }

			public bool enabled { get { return m_ps.m_emissionEnabled; } set { m_ps.m_emissionEnabled = value; } }
		}
	}

	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
}
