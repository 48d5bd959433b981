// Stand-in for the engine's player loop (a stand-in-only class, not a Unity API). The host drives it:
// Player.Step(seconds) advances the clock in frames of at most 1/30 s; each frame runs, in order, the
// NextFrame actions, Start of new components, FixedUpdate, Update, coroutines, Invokes, the Frame event,
// LateUpdate, end-of-frame coroutines, and the removal of destroyed objects. It also runs the life cycle
// calls (Awake, OnEnable, OnDisable, OnDestroy), found by name with any access, as Unity does. An
// exception in a game callback is logged with Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Raised once a frame, after Update, coroutines and Invokes (tween engines hook it).</summary>
		public static event Action Frame;

		public const float MaxFrameSeconds = 1f / 30f;

		static readonly List<Action> s_next = new List<Action>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroyLater = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> s_detach = new List<GameObject>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool s_inFrame;
		static bool s_inEndOfFrame;
		static float s_fixedAccum;

		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
			public bool cancelled;
		}

		/// <summary>Advances the clock by that many seconds, in frames of at most 1/30 s (at least one frame).</summary>
		public static void Step(float seconds)
		{
			if (seconds < 0f || float.IsNaN(seconds))
				seconds = 0f;
			int n = Math.Max(1, (int)Math.Ceiling(seconds / MaxFrameSeconds - 1e-4));
			float dt = seconds / n;
			for (int i = 0; i < n; i++)
				RunFrame(dt);
		}

		/// <summary>Runs the action at the start of the next frame (SDK stand-ins' callbacks).</summary>
		public static void NextFrame(Action a)
		{
			if (a == null)
				return;
			lock (s_next)
				s_next.Add(a);
		}

		/// <summary>Calls the method by name (no argument, or the one given) on every live MonoBehaviour
		/// of the scene, as the engine does with OnApplicationPause, OnApplicationFocus, OnApplicationQuit.</summary>
		public static void Broadcast(string methodName, object argument = null)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && (object)mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy)
					CallMethod(mb, methodName, argument);
			}
		}

		/// <summary>The app goes to the background for that many real seconds (no frames run, the
		/// real-time clock goes on) and comes back, with OnApplicationPause(true/false) as on a device.</summary>
		public static void Background(float seconds)
		{
			Broadcast("OnApplicationPause", true);
			Time.Suspend(seconds);
			Broadcast("OnApplicationPause", false);
		}

		/// <summary>Drops the whole scene and every pending call, and starts the clock again (for tests).</summary>
		public static void Reset()
		{
			// A destroyed object's OnDisable may make another (a screen that opens the next one as it
			// closes, under a canvas already going): those go too, until the scene is empty.
			for (int pass = 0; pass < 10 && GameObject.SceneObjects().Count > 0; pass++)
			{
				foreach (GameObject g in GameObject.SceneObjects())
				{
					if (pass > 0 || (object)g.transform.parent == null)
						Object.DestroyImmediate(g);
				}
			}
			lock (s_next)
				s_next.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyLater.Clear();
			s_detach.Clear();
			s_fixedAccum = 0f;
			Time.ResetClock();
			Input.ResetState();
		}

		static void RunFrame(float dt)
		{
			s_inFrame = true;
			try
			{
				Time.Advance(dt);
				RunNextFrameActions();
				RunDelayedDestroys();
				RunStarts();
				s_fixedAccum += Time.deltaTime;
				int fixedSteps = 0;
				while (s_fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && fixedSteps < 8)
				{
					s_fixedAccum -= Time.fixedDeltaTime;
					fixedSteps++;
					RunMessage("FixedUpdate");
				}
				if (fixedSteps == 8)
					s_fixedAccum = 0f;
				RunMessage("Update");
				RunCoroutines(false);
				RunInvokes();
				RaiseFrame();
				RunMessage("LateUpdate");
				s_inEndOfFrame = true;
				RunCoroutines(true);
				s_inEndOfFrame = false;
				FinishFrame();
			}
			finally
			{
				s_inFrame = false;
				s_inEndOfFrame = false;
			}
		}

		static void RunNextFrameActions()
		{
			Action[] actions;
			lock (s_next)
			{
				actions = s_next.ToArray();
				s_next.Clear();
			}
			foreach (Action a in actions)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogException(Unwrap(e));
				}
			}
		}

		static void RunDelayedDestroys()
		{
			if (s_destroyLater.Count == 0)
				return;
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = s_destroyLater.Count - 1; i >= 0; i--)
			{
				if (s_destroyLater[i].Value <= Time.time)
				{
					due.Add(s_destroyLater[i]);
					s_destroyLater.RemoveAt(i);
				}
			}
			due.Reverse();
			foreach (KeyValuePair<Object, float> kv in due)
				Object.DestroyNow(kv.Key, false);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started || mb.m_destroyed || !mb.m_enabled || (object)mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy)
					continue;
				mb.m_started = true;
				CallMessage(mb, "Start");
			}
		}

		static void RunMessage(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started || mb.m_destroyed || !mb.m_enabled || (object)mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy)
					continue;
				if (FindMethod(mb.GetType(), message, 0) != null)
					CallMessage(mb, message);
			}
		}

		static void RaiseFrame()
		{
			Action f = Frame;
			if (f == null)
				return;
			foreach (Delegate d in f.GetInvocationList())
			{
				try
				{
					((Action)d)();
				}
				catch (Exception e)
				{
					Debug.LogException(Unwrap(e));
				}
			}
		}

		static void FinishFrame()
		{
			foreach (GameObject g in s_detach)
				g.transform.DetachFromParent();
			s_detach.Clear();
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
			s_invokes.RemoveAll(i => i.cancelled);
			Input.EndFrame();
			PlayerPrefs.FlushIfDirty();
		}

		internal static void DestroyLater(Object obj, float when)
		{
			s_destroyLater.Add(new KeyValuePair<Object, float>(obj, when));
		}

		internal static void DetachAtFrameEnd(GameObject g)
		{
			s_detach.Add(g);
		}

		// ---------------------------------------------------------------- life cycle

		/// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object.</summary>
		internal static void Refresh(Component c)
		{
			if (c.m_destroyed || (object)c.m_gameObject == null)
				return;
			GameObject go = c.m_gameObject;
			bool active = !go.m_destroying && go.activeInHierarchy;
			if (active && !c.m_awoken)
			{
				c.m_awoken = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					s_behaviours.Add(mb);
				CallMessage(c, "Awake");
				if (c.m_destroyed)
					return;
				active = !go.m_destroying && go.activeInHierarchy;
			}
			Behaviour b = c as Behaviour;
			bool want = active && c.m_awoken && (b == null || b.m_enabled);
			if (want && !c.m_onEnabled)
			{
				c.m_onEnabled = true;
				CallMessage(c, "OnEnable");
			}
			else if (!want && c.m_onEnabled)
			{
				c.m_onEnabled = false;
				CallMessage(c, "OnDisable");
			}
			if (!active && c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c, x => true);
		}

		/// <summary>Refreshes every component of the object and its children (after SetActive, SetParent).</summary>
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_destroyed)
				return;
			foreach (Component c in go.ComponentList.ToArray())
				Refresh(c);
			foreach (Transform t in go.transform.ChildList.ToArray())
				RefreshTree(t.gameObject);
		}

		internal static void ActivateTree(GameObject go)
		{
			RefreshTree(go);
		}

		/// <summary>OnDisable and OnDestroy of a component being destroyed; its coroutines and Invokes end.</summary>
		internal static void Retire(Component c)
		{
			if (c.m_destroyed)
				return;
			Disable(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, x => true);
				CancelInvokes(mb, null);
			}
			if (c.m_awoken)
				CallMessage(c, "OnDestroy");
		}

		/// <summary>OnDisable of a component going away, once.</summary>
		internal static void Disable(Component c)
		{
			if (c.m_destroyed || !c.m_onEnabled)
				return;
			c.m_onEnabled = false;
			CallMessage(c, "OnDisable");
		}

		// ---------------------------------------------------------------- methods by name

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			MethodInfo found;
			lock (s_methods)
			{
				if (s_methods.TryGetValue(key, out found))
					return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					if (paramCount >= 0 && m.GetParameters().Length != paramCount)
						continue;
					found = m;
					break;
				}
			}
			lock (s_methods)
				s_methods[key] = found;
			return found;
		}

		internal static Exception Unwrap(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			return e;
		}

		/// <summary>Calls a life cycle message (no parameters) if the object has it; a returned
		/// IEnumerator (IEnumerator Start) runs as a coroutine.</summary>
		internal static void CallMessage(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null)
				return;
			Invoke(target, m, null);
		}

		static void Invoke(object target, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (Exception e)
			{
				Debug.LogException(Unwrap(e), target as Object);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null && !mb.m_destroyed && (object)mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy)
				StartCoroutine(mb, routine, m.Name);
		}

		/// <summary>Calls a method by name with no argument or with the one given (SendMessage, Invoke,
		/// buttons wired in prefab files). Returns false when the object has no such method.</summary>
		internal static bool CallMethod(object target, string name, object argument)
		{
			Type type = target.GetType();
			MethodInfo m = null;
			object[] args = null;
			if (argument != null)
			{
				m = FindMethod(type, name, 1);
				if (m != null)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					object a = argument;
					if (!pt.IsInstanceOfType(a))
					{
						try
						{
							a = pt.IsEnum ? Enum.Parse(pt, a.ToString()) : Convert.ChangeType(a, pt, System.Globalization.CultureInfo.InvariantCulture);
						}
						catch
						{
							m = null;
						}
					}
					args = new object[] { a };
				}
			}
			if (m == null)
			{
				m = FindMethod(type, name, 0);
				args = null;
			}
			if (m == null && argument == null)
			{
				m = FindMethod(type, name, 1);
				if (m != null)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
				}
			}
			if (m == null)
				return false;
			Invoke(target, m, args);
			return true;
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (!c.m_done && (object)c.m_owner == (object)owner && which(c))
					c.m_done = true;
			}
		}

		static bool OwnerAlive(Coroutine c)
		{
			MonoBehaviour o = c.m_owner;
			return !o.m_destroyed && (object)o.m_gameObject != null && !o.m_gameObject.m_destroyed && o.m_gameObject.activeInHierarchy;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
					continue;
				if (!OwnerAlive(c))
				{
					c.m_done = true;
					continue;
				}
				bool ready;
				switch (c.m_wait)
				{
					case Coroutine.WaitKind.Frame:
						ready = !endOfFrame && Time.frameCount >= c.m_resumeFrame;
						break;
					case Coroutine.WaitKind.EndOfFrame:
						ready = endOfFrame && Time.frameCount >= c.m_resumeFrame;
						break;
					case Coroutine.WaitKind.Seconds:
						ready = !endOfFrame && Time.frameCount >= c.m_resumeFrame && Time.time >= c.m_until - 1e-5f;
						break;
					case Coroutine.WaitKind.Coroutine:
						ready = !endOfFrame && (c.m_waitFor == null || c.m_waitFor.m_done);
						break;
					case Coroutine.WaitKind.IsDone:
						ready = !endOfFrame && IsDone(c.m_waitObj);
						break;
					default:
						ready = !endOfFrame;
						break;
				}
				if (ready)
					Advance(c);
			}
		}

		static bool IsDone(object o)
		{
			if (o == null)
				return true;
			YieldInstruction yi = o as YieldInstruction;
			if (yi != null && yi.HasOwnWait)
				return !yi.KeepWaiting;
			PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (p == null || p.PropertyType != typeof(bool))
				return true;
			try
			{
				return (bool)p.GetValue(o);
			}
			catch
			{
				return true;
			}
		}

		static void Advance(Coroutine c)
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				if (c.m_done)
					return;
				if (!OwnerAlive(c))
				{
					c.m_done = true;
					return;
				}
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(Unwrap(e), c.m_owner);
					c.m_done = true;
					return;
				}
				if (c.m_done)
					return;
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						c.m_done = true;
						return;
					}
					continue;
				}
				if (SetWait(c, top.Current))
					return;
			}
			Debug.LogError("Coroutine of " + c.m_owner.name + " runs without yielding; stopped.");
			c.m_done = true;
		}

		/// <summary>Sets what the coroutine waits for; false when it goes on at once (a nested routine).</summary>
		static bool SetWait(Coroutine c, object y)
		{
			c.m_waitFor = null;
			c.m_waitObj = null;
			int next = Time.frameCount + 1;
			if (y == null)
			{
				c.m_wait = Coroutine.WaitKind.Frame;
				c.m_resumeFrame = next;
				return true;
			}
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null)
			{
				c.m_wait = Coroutine.WaitKind.Seconds;
				c.m_until = Time.time + ws.m_seconds;
				c.m_resumeFrame = next;
				return true;
			}
			if (y is WaitForEndOfFrame)
			{
				c.m_wait = Coroutine.WaitKind.EndOfFrame;
				c.m_resumeFrame = s_inFrame && !s_inEndOfFrame ? Time.frameCount : next;
				return true;
			}
			Coroutine other = y as Coroutine;
			if (other != null)
			{
				if (other.m_done)
					return false;
				c.m_wait = Coroutine.WaitKind.Coroutine;
				c.m_waitFor = other;
				return true;
			}
			YieldInstruction yi = y as YieldInstruction;
			if (yi != null && yi.HasOwnWait)
			{
				if (!yi.KeepWaiting)
					return false;
				c.m_wait = Coroutine.WaitKind.IsDone;
				c.m_waitObj = y;
				return true;
			}
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				c.m_stack.Push(nested);
				return false;
			}
			if (y.GetType().GetProperty("isDone") != null)
			{
				if (IsDone(y))
					return false;
				c.m_wait = Coroutine.WaitKind.IsDone;
				c.m_waitObj = y;
				return true;
			}
			c.m_wait = Coroutine.WaitKind.Frame;
			c.m_resumeFrame = next;
			return true;
		}

		// ---------------------------------------------------------------- invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			if (FindMethod(owner.GetType(), method, 0) == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + Math.Max(0f, time);
			e.repeat = repeat;
			s_invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_invokes)
			{
				if ((object)e.owner == (object)owner && (method == null || e.method == method))
					e.cancelled = true;
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_invokes)
			{
				if (!e.cancelled && (object)e.owner == (object)owner && (method == null || e.method == method))
					return true;
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				for (int n = 0; n < 10 && !e.cancelled && e.time <= Time.time + 1e-5f; n++)
				{
					if (e.owner.m_destroyed || (object)e.owner.m_gameObject == null || e.owner.m_gameObject.m_destroyed)
					{
						e.cancelled = true;
						break;
					}
					if (e.repeat > 0f)
						e.time += e.repeat;
					else
						e.cancelled = true;
					CallMessage(e.owner, e.method);
				}
			}
		}
	}
}
