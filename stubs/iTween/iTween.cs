// Stand-in for iTween: the static tween calls the game makes with Hashtable arguments (MoveTo, MoveBy,
// ScaleTo, ScaleFrom, RotateTo, RotateBy, ValueTo, FadeTo, FadeFrom, ShakePosition, PunchScale, Stop,
// Init, Hash). Tweens run on the stand-in clock (UnityEngine.Player.Frame); at the end of each run the end
// value is set and "oncomplete" is called by name on "oncompletetarget" (else the tweened object) with
// "oncompleteparams". Argument keys are read without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		linear,
		easeInSine,
		easeOutSine,
		easeOutCirc,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	/// <summary>
	/// Every tween is kept in this one list and advanced from a single Player.Frame hook. Unlike
	/// iTween, no iTween component is added to the tweened object, so GetComponent&lt;iTween&gt;()
	/// finds nothing there.
	/// </summary>
	static readonly List<Run> runs = new List<Run>();
	static bool hooked;
	/// <summary>
	/// A fixed seed shared by all shakes makes their offsets the same on every run; iTween itself
	/// draws them from UnityEngine.Random.
	/// </summary>
	static readonly System.Random shakeRandom = new System.Random(7);

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Readies an object for tweening; nothing to do here.</summary>
	public static void Init(GameObject target)
	{
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Start(target, args, "move", r => r.SetupMove(false));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Start(target, args, "move", r => r.SetupMove(true));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Start(target, args, "scale", r => r.SetupScale(false));
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Start(target, args, "scale", r => r.SetupScale(true));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Start(target, args, "rotate", r => r.SetupRotate(false));
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Start(target, args, "rotate", r => r.SetupRotate(true));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Start(target, args, "value", r => r.SetupValue());
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Start(target, args, "color", r => r.SetupFade(false));
	}

	public static void FadeFrom(GameObject target, Hashtable args)
	{
		Start(target, args, "color", r => r.SetupFade(true));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Start(target, args, "shake", r => r.SetupShake());
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Start(target, args, "punch", r => r.SetupPunch());
	}

	/// <summary>Stops every tween on the object, leaving values where they are.</summary>
	public static void Stop(GameObject target)
	{
		Stop(target, false);
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (Run r in runs)
		{
			if (ReferenceEquals(r.go, target))
			{
				r.stopped = true;
			}
			else if (includechildren && r.go != null && target != null && IsUnder(r.go.transform, target.transform))
			{
				r.stopped = true;
			}
		}
		runs.RemoveAll(r => r.stopped);
	}

	static bool IsUnder(Transform t, Transform root)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			if (p == root)
			{
				return true;
			}
		}
		return false;
	}

	static void Start(GameObject target, Hashtable args, string type, Action<Run> setup)
	{
		if (target == null)
		{
			return;
		}
		if (!hooked)
		{
			hooked = true;
			Player.Frame += Update;
		}
		Run r = new Run(target, type, args, setup);
		runs.Add(r);
		if (r.delay <= 0f)
		{
			r.Begin();
		}
	}

	static void Update()
	{
		float dt = Time.deltaTime;
		foreach (Run r in runs.ToArray())
		{
			if (r.stopped)
			{
				continue;
			}
			if (r.go == null)
			{
				r.stopped = true;
				continue;
			}
			if (!r.go.activeInHierarchy)
			{
				continue;
			}
			r.Advance(dt);
		}
		runs.RemoveAll(r => r.stopped);
	}

	/// <summary>One running tween.</summary>
	class Run
	{
		internal readonly GameObject go;
		readonly string type;
		readonly Dictionary<string, object> args = new Dictionary<string, object>();
		readonly Action<Run> setup;
		internal bool stopped;
		internal float delay;
		float time;
		EaseType ease;
		LoopType loop;
		bool begun;
		bool reverse;
		float elapsed;
		Action<float> apply;
		Func<object> currentValue;

		internal Run(GameObject go, string type, Hashtable hash, Action<Run> setup)
		{
			this.go = go;
			this.type = type;
			this.setup = setup;
			if (hash != null)
			{
				foreach (DictionaryEntry e in hash)
				{
					string key = e.Key as string;
					if (key != null)
					{
						args[key.ToLowerInvariant()] = e.Value;
					}
				}
			}
			time = Has("time") ? Float("time") : 1f;
			delay = Has("delay") ? Float("delay") : 0f;
			ease = ReadEase();
			loop = ReadLoop();
		}

		bool Has(string key)
		{
			return args.ContainsKey(key);
		}

		float Float(string key)
		{
			return Convert.ToSingle(args[key]);
		}

		bool Bool(string key)
		{
			return Has(key) && Convert.ToBoolean(args[key]);
		}

		EaseType ReadEase()
		{
			if (!Has("easetype"))
			{
				return EaseType.easeOutExpo;
			}
			object v = args["easetype"];
			if (v is EaseType)
			{
				return (EaseType)v;
			}
			try
			{
				return (EaseType)Enum.Parse(typeof(EaseType), v.ToString(), true);
			}
			catch (Exception)
			{
				Debug.LogWarning("iTween: Unsupported easeType supplied! Default will be used.");
				return EaseType.easeOutExpo;
			}
		}

		LoopType ReadLoop()
		{
			if (!Has("looptype"))
			{
				return LoopType.none;
			}
			object v = args["looptype"];
			if (v is LoopType)
			{
				return (LoopType)v;
			}
			try
			{
				return (LoopType)Enum.Parse(typeof(LoopType), v.ToString(), true);
			}
			catch (Exception)
			{
				Debug.LogWarning("iTween: Unsupported loopType supplied! Default will be used.");
				return LoopType.none;
			}
		}

		/// <summary>After the delay: stops older tweens of the same kind on the object, takes start values.</summary>
		internal void Begin()
		{
			begun = true;
			if (type != "value")
			{
				foreach (Run other in runs)
				{
					if (other != this && other.begun && !other.stopped && ReferenceEquals(other.go, go) && other.type == type)
					{
						other.stopped = true;
					}
				}
			}
			setup(this);
			Callback("onstart", "onstarttarget", "onstartparams", null);
		}

		internal void Advance(float dt)
		{
			elapsed += dt;
			if (!begun)
			{
				if (elapsed < delay)
				{
					return;
				}
				elapsed -= delay;
				Begin();
				if (stopped)
				{
					return;
				}
			}
			float p = time > 0f ? elapsed / time : 1f;
			if (p >= 1f)
			{
				Complete();
				return;
			}
			ApplyAt(reverse ? 1f - p : p);
			OnUpdate();
		}

		void ApplyAt(float p)
		{
			apply(Ease(ease, p));
		}

		void OnUpdate()
		{
			object value = currentValue != null ? currentValue() : (Has("onupdateparams") ? args["onupdateparams"] : null);
			Callback("onupdate", "onupdatetarget", null, value);
		}

		/// <summary>End of one run: the end value, onupdate, oncomplete; then stop or go round again.</summary>
		void Complete()
		{
			ApplyAt(reverse ? 0f : 1f);
			OnUpdate();
			if (loop == LoopType.none)
			{
				stopped = true;
			}
			else
			{
				elapsed = 0f;
				if (loop == LoopType.pingPong)
				{
					reverse = !reverse;
				}
			}
			Callback("oncomplete", "oncompletetarget", "oncompleteparams", null);
		}

		/// <summary>Calls a callback given as a delegate, or as a method name sent to a target object.</summary>
		void Callback(string key, string targetKey, string paramsKey, object value)
		{
			if (!Has(key) || args[key] == null)
			{
				return;
			}
			object arg = paramsKey != null && Has(paramsKey) ? args[paramsKey] : value;
			object cb = args[key];
			Delegate d = cb as Delegate;
			try
			{
				if (d != null)
				{
					if (d.Method.GetParameters().Length == 0)
					{
						d.DynamicInvoke();
					}
					else
					{
						d.DynamicInvoke(arg);
					}
					return;
				}
				GameObject target = targetKey != null && Has(targetKey) ? args[targetKey] as GameObject : null;
				if (target == null)
				{
					target = go;
				}
				if (target != null)
				{
					target.SendMessage(cb.ToString(), arg, SendMessageOptions.DontRequireReceiver);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError("iTween " + key + ": " + e.InnerException);
			}
		}

		// ---- setups: each sets apply (from eased 0..1) and, where needed, time ----

		Vector3 Axes(Vector3 current, Vector3 given, bool relative)
		{
			float x = Has("x") ? Float("x") : (relative ? 0f : current.x);
			float y = Has("y") ? Float("y") : (relative ? 0f : current.y);
			float z = Has("z") ? Float("z") : (relative ? 0f : current.z);
			return new Vector3(x, y, z);
		}

		internal void SetupMove(bool by)
		{
			Transform t = go.transform;
			bool local = Bool("islocal");
			Vector3 start = local ? t.localPosition : t.position;
			Action<Vector3> set = v =>
			{
				if (local)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
			};
			if (!by && Has("path"))
			{
				Vector3[] path = PathPoints(args["path"]);
				Vector3[] points = new Vector3[path.Length + 1];
				points[0] = start;
				Array.Copy(path, 0, points, 1, path.Length);
				if (Has("speed"))
				{
					float length = 0f;
					for (int i = 1; i < points.Length; i++)
					{
						length += Vector3.Distance(points[i - 1], points[i]);
					}
					time = length / Float("speed");
				}
				apply = x => set(PathPoint(points, x));
				return;
			}
			Vector3 end;
			if (by)
			{
				end = start + Axes(start, start, true);
			}
			else if (Has("position"))
			{
				object pos = args["position"];
				end = pos is Transform ? (local ? ((Transform)pos).localPosition : ((Transform)pos).position) : (Vector3)pos;
			}
			else
			{
				end = Axes(start, start, false);
			}
			if (Has("speed"))
			{
				time = Vector3.Distance(start, end) / Float("speed");
			}
			apply = x => set(Vector3.LerpUnclamped(start, end, x));
		}

		static Vector3[] PathPoints(object path)
		{
			Vector3[] v = path as Vector3[];
			if (v != null)
			{
				return v;
			}
			Transform[] ts = path as Transform[];
			v = new Vector3[ts.Length];
			for (int i = 0; i < ts.Length; i++)
			{
				v[i] = ts[i].position;
			}
			return v;
		}

		/// <summary>A Catmull-Rom curve through the points, x from 0 to 1.</summary>
		static Vector3 PathPoint(Vector3[] p, float x)
		{
			int segments = p.Length - 1;
			if (segments <= 0 || x <= 0f)
			{
				return p[0];
			}
			if (x >= 1f)
			{
				return p[segments];
			}
			float f = x * segments;
			int i = Math.Min((int)f, segments - 1);
			float u = f - i;
			Vector3 p0 = p[Math.Max(i - 1, 0)];
			Vector3 p1 = p[i];
			Vector3 p2 = p[i + 1];
			Vector3 p3 = p[Math.Min(i + 2, segments)];
			float u2 = u * u;
			float u3 = u2 * u;
			return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}

		internal void SetupScale(bool from)
		{
			Transform t = go.transform;
			Vector3 current = t.localScale;
			Vector3 given = Has("scale") ? (args["scale"] is Transform ? ((Transform)args["scale"]).localScale : (Vector3)args["scale"]) : Axes(current, current, false);
			Vector3 start = from ? given : current;
			Vector3 end = from ? current : given;
			if (from)
			{
				t.localScale = start;
			}
			apply = x => t.localScale = Vector3.LerpUnclamped(start, end, x);
		}

		internal void SetupRotate(bool by)
		{
			Transform t = go.transform;
			bool local = by || Bool("islocal");
			Vector3 start = local ? t.localEulerAngles : t.eulerAngles;
			Vector3 end;
			if (by)
			{
				// RotateBy amounts are whole turns.
				end = start + Axes(start, start, true) * 360f;
			}
			else
			{
				Vector3 to = Axes(start, start, false);
				end = new Vector3(start.x + Mathf.DeltaAngle(start.x, to.x), start.y + Mathf.DeltaAngle(start.y, to.y), start.z + Mathf.DeltaAngle(start.z, to.z));
			}
			apply = x =>
			{
				Vector3 v = Vector3.LerpUnclamped(start, end, x);
				if (local)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.eulerAngles = v;
				}
			};
		}

		internal void SetupValue()
		{
			float from = Float("from");
			float to = Float("to");
			float value = from;
			apply = x => value = from + (to - from) * x;
			currentValue = () => value;
		}

		/// <summary>Fades the alpha of the sprites on the object and (unless includechildren is false) its children.</summary>
		internal void SetupFade(bool from)
		{
			bool children = !Has("includechildren") || Bool("includechildren");
			SpriteRenderer[] sprites = children ? go.GetComponentsInChildren<SpriteRenderer>(true) : go.GetComponents<SpriteRenderer>();
			float given = Has("alpha") ? Float("alpha") : (Has("amount") ? Float("amount") : 0f);
			float[] starts = new float[sprites.Length];
			float[] ends = new float[sprites.Length];
			for (int i = 0; i < sprites.Length; i++)
			{
				float a = sprites[i].color.a;
				starts[i] = from ? given : a;
				ends[i] = from ? a : given;
			}
			apply = x =>
			{
				for (int i = 0; i < sprites.Length; i++)
				{
					if (sprites[i] != null)
					{
						Color c = sprites[i].color;
						sprites[i].color = new Color(c.r, c.g, c.b, starts[i] + (ends[i] - starts[i]) * x);
					}
				}
			};
			if (from)
			{
				apply(0f);
			}
		}

		/// <summary>Shakes around the start position by up to x/y/z, less and less, and ends back there.</summary>
		internal void SetupShake()
		{
			Transform t = go.transform;
			bool local = Bool("islocal");
			Vector3 origin = local ? t.localPosition : t.position;
			Vector3 amount = Axes(Vector3.zero, Vector3.zero, true);
			ease = EaseType.linear;
			apply = x =>
			{
				Vector3 v = origin;
				if (x < 1f)
				{
					float k = 1f - x;
					v += new Vector3(amount.x * Rand() * k, amount.y * Rand() * k, amount.z * Rand() * k);
				}
				if (local)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
			};
		}

		static float Rand()
		{
			return (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
		}

		/// <summary>Punches the scale out by x/y/z and lets it spring back to where it was.</summary>
		internal void SetupPunch()
		{
			Transform t = go.transform;
			Vector3 origin = t.localScale;
			Vector3 amount = Axes(Vector3.zero, Vector3.zero, true);
			ease = EaseType.linear;
			apply = x =>
			{
				float k = x >= 1f ? 0f : (float)(Math.Sin(x * Math.PI * 4) * (1f - x));
				t.localScale = origin + amount * k;
			};
		}
	}

	/// <summary>The eases the game names, as functions of 0..1 time.</summary>
	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear:
				return t;
			case EaseType.easeInSine:
				return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeOutCirc:
				return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
			case EaseType.easeInBack:
			{
				const float s = 1.70158f;
				return t * t * ((s + 1f) * t - s);
			}
			case EaseType.easeOutBack:
			{
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			}
			case EaseType.easeInOutBack:
			{
				const float s = 1.70158f * 1.525f;
				float u = t * 2f;
				if (u < 1f)
				{
					return 0.5f * (u * u * ((s + 1f) * u - s));
				}
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			case EaseType.easeOutElastic:
			{
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				const float p = 0.3f;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * (2 * Math.PI) / p) + 1);
			}
			default:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}
}
