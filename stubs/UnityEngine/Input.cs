// Stand-in for UnityEngine.Input: mouse, touches and keys as the host hands them in. Stand-in-only host
// calls: HostTouch (a touch per finger, mirrored to mouse button 0 for finger 0), HostMouse, HostKey,
// HostTap (raises Tapped and presses mouse button 0 for one frame) and HostSwipe (raises Swiped). The
// InputTouches stand-in (IT_Gesture) listens to Tapped and Swiped. Per-frame flags (down/up, touch
// phases) last for the next frame that runs, then clear.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum TouchType
	{
		Direct = 0,
		Indirect = 1,
		Stylus = 2
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public TouchType type { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		static readonly bool[] s_held = new bool[3];
		static readonly bool[] s_down = new bool[3];
		static readonly bool[] s_up = new bool[3];
		static bool s_tapRelease;
		static readonly List<Touch> s_touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

		/// <summary>A swipe from the host: start position and movement, in screen pixels.</summary>
		public static event Action<Vector2, Vector2> Swiped;
		/// <summary>A tap from the host, at a screen position.</summary>
		public static event Action<Vector2> Tapped;

		public static Vector3 mousePosition { get; private set; }
		public static Vector2 mouseScrollDelta { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return s_touches.Count; }
		}

		public static Touch[] touches
		{
			get { return s_touches.ToArray(); }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Count)
				throw new ArgumentException("Index out of bounds.");
			return s_touches[index];
		}

		public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
		public static bool GetKey(string name) { KeyCode k; return TryKey(name, out k) && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return TryKey(name, out k) && GetKeyUp(k); }

		static bool TryKey(string name, out KeyCode key)
		{
			if (name == "escape")
			{
				key = KeyCode.Escape;
				return true;
			}
			return Enum.TryParse(name, true, out key);
		}

		// ---------------------------------------------------------------- host calls

		/// <summary>Feeds one finger's touch (finger 0 also drives mouse button 0).</summary>
		public static void HostTouch(Vector2 screenPos, TouchPhase phase)
		{
			HostTouch(screenPos, phase, 0);
		}

		public static void HostTouch(Vector2 screenPos, TouchPhase phase, int fingerId)
		{
			int i = s_touches.FindIndex(t => t.fingerId == fingerId);
			Touch touch = i >= 0 ? s_touches[i] : new Touch();
			Vector2 old = i >= 0 ? touch.position : screenPos;
			touch.fingerId = fingerId;
			touch.deltaPosition = new Vector2(screenPos.x - old.x, screenPos.y - old.y);
			touch.position = screenPos;
			touch.rawPosition = screenPos;
			touch.phase = phase;
			touch.tapCount = 1;
			touch.deltaTime = Time.unscaledDeltaTime;
			touch.pressure = 1f;
			if (i >= 0)
				s_touches[i] = touch;
			else
				s_touches.Add(touch);
			if (fingerId == 0)
			{
				mousePosition = new Vector3(screenPos.x, screenPos.y, 0f);
				if (phase == TouchPhase.Began)
				{
					s_down[0] = true;
					s_held[0] = true;
				}
				else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
				{
					s_up[0] = true;
					s_held[0] = false;
				}
			}
		}

		/// <summary>Presses (pressed true) or releases a mouse button at a screen position.</summary>
		public static void HostMouse(Vector2 screenPos, int button, bool pressed)
		{
			mousePosition = new Vector3(screenPos.x, screenPos.y, 0f);
			if (button < 0 || button > 2)
				return;
			if (pressed && !s_held[button])
				s_down[button] = true;
			if (!pressed && s_held[button])
				s_up[button] = true;
			s_held[button] = pressed;
		}

		/// <summary>Presses (down true) or releases a key.</summary>
		public static void HostKey(KeyCode key, bool down)
		{
			if (down)
			{
				if (s_keysHeld.Add(key))
					s_keysDown.Add(key);
			}
			else if (s_keysHeld.Remove(key))
				s_keysUp.Add(key);
		}

		/// <summary>A tap: raises Tapped, and mouse button 0 goes down and up in the next frame.</summary>
		public static void HostTap(Vector2 pos)
		{
			mousePosition = new Vector3(pos.x, pos.y, 0f);
			s_down[0] = true;
			s_up[0] = true;
			s_held[0] = true;
			s_tapRelease = true;
			Action<Vector2> h = Tapped;
			if (h != null)
				h(pos);
		}

		/// <summary>A swipe (drag) from start by delta: raises Swiped.</summary>
		public static void HostSwipe(Vector2 start, Vector2 delta)
		{
			Action<Vector2, Vector2> h = Swiped;
			if (h != null)
				h(start, delta);
		}

		internal static void EndFrame()
		{
			for (int b = 0; b < 3; b++)
			{
				s_down[b] = false;
				s_up[b] = false;
			}
			if (s_tapRelease)
			{
				s_held[0] = false;
				s_tapRelease = false;
			}
			for (int i = s_touches.Count - 1; i >= 0; i--)
			{
				Touch t = s_touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					s_touches.RemoveAt(i);
					continue;
				}
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_touches[i] = t;
			}
			s_keysDown.Clear();
			s_keysUp.Clear();
			mouseScrollDelta = Vector2.zero;
		}

		internal static void ResetState()
		{
			EndFrame();
			s_held[0] = s_held[1] = s_held[2] = false;
			s_touches.Clear();
			s_keysHeld.Clear();
		}
	}
}
