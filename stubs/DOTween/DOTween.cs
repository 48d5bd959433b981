// Stand-in for DOTween (DG.Tweening): the static DOTween entry, the enums and delegates the game names,
// and the runner that moves every live tween on the stand-in clock (hooked on UnityEngine.Player.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset,
		Linear,
		InSine,
		OutSine,
		InQuad,
		OutQuad,
		InCirc,
		OutBack
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	public enum PathType
	{
		Linear,
		CatmullRom
	}

	public enum PathMode
	{
		Ignore,
		Full3D,
		TopDown2D,
		Sidescroller2D
	}

	public static class DOTween
	{
		/// <summary>A float tween through a setter, from startValue to endValue.</summary>
		public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Tweener.Create<float>(null, () => startValue, v => setter(v), endValue, duration,
				(a, b, x) => a + (b - a) * x, true);
		}

		/// <summary>Kills every tween whose id or target is the given object; with complete, each first jumps to its end.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenRunner.Kill(targetOrId, complete);
		}
	}

	/// <summary>Holds the live tweens and advances them once a frame.</summary>
	internal static class TweenRunner
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		internal static void Add(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				Player.Frame += Update;
			}
			tweens.Add(t);
		}

		internal static List<Tween> Live()
		{
			tweens.RemoveAll(t => !t.active);
			return new List<Tween>(tweens);
		}

		static void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in Live())
			{
				if (t.active)
				{
					t.Advance(dt);
				}
			}
			tweens.RemoveAll(t => !t.active);
		}

		internal static int Kill(object targetOrId, bool complete)
		{
			int n = 0;
			foreach (Tween t in Live())
			{
				if (targetOrId == null || t.Matches(targetOrId))
				{
					if (complete)
					{
						t.Complete();
					}
					t.Kill();
					n++;
				}
			}
			return n;
		}
	}

	/// <summary>The ease curves the game uses, as functions of 0..1 time.</summary>
	internal static class EaseCurve
	{
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InSine:
					return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InQuad:
					return t * t;
				case Ease.InCirc:
					return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case Ease.OutBack:
				{
					const float s = 1.70158f;
					float u = t - 1f;
					return u * u * ((s + 1f) * u + s) + 1f;
				}
				default:
					// Unset and OutQuad: DOTween's default ease is OutQuad.
					return 1f - (1f - t) * (1f - t);
			}
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate void DOSetter<in T>(T pNewValue);
}
