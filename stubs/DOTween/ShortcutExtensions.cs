// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO... methods the game calls on Transform,
// RectTransform, Image and AudioSource. Each makes a Tweener whose target is the component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float LerpF(float a, float b, float x)
		{
			return a + (b - a) * x;
		}

		static Vector3 LerpV3(Vector3 a, Vector3 b, float x)
		{
			return Vector3.LerpUnclamped(a, b, x);
		}

		static Vector2 LerpV2(Vector2 a, Vector2 b, float x)
		{
			return Vector2.LerpUnclamped(a, b, x);
		}

		static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
		}

		static float Snap(float v, bool snapping)
		{
			return snapping ? (float)Math.Round(v) : v;
		}

		// ---- Transform ----

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Tweener.Create(target, () => target.localScale, v => target.localScale = v, endValue, duration, LerpV3);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, LerpV3);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, LerpV3);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.localPosition.y, v =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, Snap(v, snapping), p.z);
			}, endValue, duration, LerpF);
		}

		/// <summary>
		/// Rotates the euler angles to endValue: FastBeyond360 turns by exactly endValue - start (more than a
		/// full turn if so), Fast takes the shorter way round on each axis.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Func<Vector3, Vector3, Vector3> adjust = null;
			// Any mode other than Fast goes straight from the start angles to endValue, including
			// the world-axis and local-axis add modes. In DOTween those add modes instead rotate
			// by endValue on top of the current rotation.
			if (mode == RotateMode.Fast)
			{
				adjust = (s, e) => new Vector3(s.x + Shortest(e.x - s.x), s.y + Shortest(e.y - s.y), s.z + Shortest(e.z - s.z));
			}
			return Tweener.Create(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, LerpV3, false, adjust);
		}

		static float Shortest(float delta)
		{
			delta %= 360f;
			if (delta > 180f)
			{
				delta -= 360f;
			}
			else if (delta < -180f)
			{
				delta += 360f;
			}
			return delta;
		}

		/// <summary>
		/// Moves along the waypoints from the current position; CatmullRom goes through them on a smooth
		/// curve, Linear on straight lines. The path mode only concerns orientation, which is left alone.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
			PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// pathMode, resolution and gizmoColor are never read here. DOTween uses resolution to
			// sample CatmullRom curves and gizmoColor to draw the path in the editor.
			Vector3[] points = null;
			return new Tweener(target, () =>
			{
				points = new Vector3[path.Length + 1];
				points[0] = target.position;
				Array.Copy(path, 0, points, 1, path.Length);
			}, x => target.position = PathPoint(points, pathType, x), duration);
		}

		static Vector3 PathPoint(Vector3[] p, PathType type, float x)
		{
			int segments = p.Length - 1;
			if (segments <= 0)
			{
				return p[0];
			}
			if (x <= 0f)
			{
				return p[0];
			}
			if (x >= 1f)
			{
				return p[segments];
			}
			float f = x * segments;
			int i = Math.Min((int)f, segments - 1);
			float t = f - i;
			if (type == PathType.Linear)
			{
				return Vector3.LerpUnclamped(p[i], p[i + 1], t);
			}
			Vector3 p0 = p[Math.Max(i - 1, 0)];
			Vector3 p1 = p[i];
			Vector3 p2 = p[i + 1];
			Vector3 p3 = p[Math.Min(i + 2, segments)];
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		// ---- RectTransform ----

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.anchoredPosition, v =>
			{
				target.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
			}, endValue, duration, LerpV2);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.anchoredPosition.x, v =>
			{
				target.anchoredPosition = new Vector2(Snap(v, snapping), target.anchoredPosition.y);
			}, endValue, duration, LerpF);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.anchoredPosition.y, v =>
			{
				target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(v, snapping));
			}, endValue, duration, LerpF);
		}

		// ---- Image, AudioSource ----

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.color.a, v =>
			{
				Color c = target.color;
				target.color = new Color(c.r, c.g, c.b, v);
			}, endValue, duration, LerpF);
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			if (endValue > 1f)
			{
				endValue = 1f;
			}
			else if (endValue < 0f)
			{
				endValue = 0f;
			}
			return Tweener.Create(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, LerpF);
		}

		/// <summary>Fades the source's volume.</summary>
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			if (endValue < 0f)
			{
				endValue = 0f;
			}
			else if (endValue > 1f)
			{
				endValue = 1f;
			}
			return Tweener.Create(target, () => target.volume, v => target.volume = v, endValue, duration, LerpF);
		}
	}
}
