// Stand-in for DOTween's Tween and Tweener (DG.Tweening), with the settings and callbacks the game chains
// (SetEase, SetDelay, SetLoops, SetId, OnStart, OnUpdate, OnStepComplete, OnComplete) and Kill/Play/Pause.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// A tween on the stand-in clock: waits its delay, takes its start value, then eases towards the end
	/// value each frame; at the end it sets the end value and calls OnComplete. SetLoops(-1) never completes.
	/// </summary>
	public abstract class Tween
	{
		internal bool active = true;
		internal bool playing = true;
		internal object id;
		internal object target;
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.Unset;
		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onStepComplete;
		internal TweenCallback onComplete;
		float elapsed;
		bool started;
		bool initialized;
		bool completed;
		internal bool autoKill = true;
		int completedLoops;

		protected Tween()
		{
			TweenRunner.Add(this);
		}

		/// <summary>Takes the start values (when the delay is over).</summary>
		protected abstract void Startup();

		/// <summary>Sets the value at x, 0 = start, 1 = end (beyond 1 for incremental loops).</summary>
		protected abstract void Apply(float x);

		internal bool Matches(object o)
		{
			return ReferenceEquals(target, o) || (id != null && id.Equals(o));
		}

		bool TargetGone()
		{
			UnityEngine.Object uo = target as UnityEngine.Object;
			return target != null && uo == null;
		}

		internal void Advance(float dt)
		{
			if (!playing || completed)
			{
				return;
			}
			if (TargetGone())
			{
				active = false;
				return;
			}
			elapsed += dt;
			if (!started)
			{
				if (elapsed < delay)
				{
					return;
				}
				started = true;
				Initialize();
				Call(onStart);
				if (!active)
				{
					return;
				}
			}
			float pos = elapsed - delay;
			if (duration <= 0f)
			{
				Finish();
				return;
			}
			int loopIndex = (int)(pos / duration);
			while (completedLoops < loopIndex)
			{
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops)
				{
					Finish();
					return;
				}
				Call(onStepComplete);
				if (!active)
				{
					return;
				}
			}
			float frac = (pos - loopIndex * duration) / duration;
			Apply(Position(loopIndex, EaseCurve.Evaluate(ease, frac)));
			Call(onUpdate);
		}

		/// <summary>Start values are taken once; a restart goes back to them.</summary>
		void Initialize()
		{
			if (!initialized)
			{
				initialized = true;
				Startup();
			}
		}

		float Position(int loopIndex, float eased)
		{
			switch (loopType)
			{
				case LoopType.Yoyo:
					return loopIndex % 2 == 0 ? eased : 1f - eased;
				case LoopType.Incremental:
					return loopIndex + eased;
				default:
					return eased;
			}
		}

		float EndPosition()
		{
			int n = loops < 1 ? 1 : loops;
			switch (loopType)
			{
				case LoopType.Yoyo:
					return n % 2 == 1 ? 1f : 0f;
				case LoopType.Incremental:
					return n;
				default:
					return 1f;
			}
		}

		void Finish()
		{
			Apply(EndPosition());
			Call(onUpdate);
			Call(onStepComplete);
			completed = true;
			if (autoKill)
			{
				active = false;
			}
			Call(onComplete);
		}

		/// <summary>Jumps to the end and calls OnComplete (an endless loop only jumps to its loop's end).</summary>
		internal void Complete()
		{
			if (!active || completed)
			{
				return;
			}
			if (!started)
			{
				started = true;
				Initialize();
				Call(onStart);
			}
			if (loops < 0)
			{
				Apply(Position(completedLoops, 1f));
				return;
			}
			Finish();
		}

		static void Call(TweenCallback cb)
		{
			if (cb == null)
			{
				return;
			}
			try
			{
				cb();
			}
			catch (Exception e)
			{
				Debug.LogError("DOTween callback: " + e);
			}
		}

		public void Kill(bool complete = false)
		{
			if (complete)
			{
				Complete();
			}
			active = false;
		}

		public void Play()
		{
			playing = true;
		}

		public void Pause()
		{
			playing = false;
		}

		/// <summary>Goes back to the start values and plays again from the beginning, its delay included.</summary>
		public void Restart()
		{
			if (initialized)
			{
				Apply(0f);
			}
			elapsed = 0f;
			completed = false;
			started = false;
			completedLoops = 0;
			playing = true;
			if (!active)
			{
				active = true;
				TweenRunner.Add(this);
			}
		}

		public bool IsActive()
		{
			return active;
		}

		public bool IsPlaying()
		{
			return active && playing;
		}
	}

	/// <summary>A tween of one value through a getter and a setter.</summary>
	public class Tweener : Tween
	{
		Action startup;
		Action<float> apply;

		internal Tweener(object target, Action startup, Action<float> apply, float duration)
		{
			this.target = target;
			this.startup = startup;
			this.apply = apply;
			this.duration = duration;
		}

		protected override void Startup()
		{
			startup();
		}

		protected override void Apply(float x)
		{
			apply(x);
		}

		/// <summary>
		/// A tween from the getter's value at start (or the fixed start) to end, set through setter.
		/// adjustEnd may change the end from the start taken (used for shortest-way rotation).
		/// </summary>
		internal static Tweener Create<T>(object target, Func<T> getter, Action<T> setter, T end, float duration,
			Func<T, T, float, T> lerp, bool fixedStart = false, Func<T, T, T> adjustEnd = null)
		{
			T start = default(T);
			T to = end;
			if (fixedStart)
			{
				start = getter();
			}
			return new Tweener(target, () =>
			{
				if (!fixedStart)
				{
					start = getter();
				}
				to = adjustEnd != null ? adjustEnd(start, end) : end;
			}, x => setter(lerp(start, to, x)), duration);
		}
	}

	/// <summary>The chained settings, returning the same tween.</summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
