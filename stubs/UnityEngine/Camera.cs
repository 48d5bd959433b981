// Stands in for Unity's Camera: settings kept, and a plain orthographic mapping between screen, viewport and world (the camera looks down +z, unrotated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float m_aspect = -1f;

		/// <summary>The enabled camera tagged MainCamera on an active object; else the first enabled
		/// camera; else a new "Main Camera" object made for it.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in FindAll(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				if (first != null) return first;
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.transform.position = new Vector3(0f, 0f, -10f);
				return go.AddComponent<Camera>();
			}
		}

		public static Camera current { get { return main; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public int pixelWidth { get { return Math.Max(1, (int)(rect.width * Screen.width)); } }
		public int pixelHeight { get { return Math.Max(1, (int)(rect.height * Screen.height)); } }

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; }
			set { m_aspect = value; }
		}

		/// <summary>Half the view's height in world units at depth z from the camera.</summary>
		float HalfHeight(float z)
		{
			if (orthographic) return orthographicSize;
			return Math.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			float hh = HalfHeight(v.z), hw = hh * aspect;
			return new Vector3(c.x + (v.x * 2f - 1f) * hw, c.y + (v.y * 2f - 1f) * hh, c.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float z = p.z - c.z;
			float hh = HalfHeight(z), hw = hh * aspect;
			return new Vector3((p.x - c.x) / hw * 0.5f + 0.5f, (p.y - c.y) / hh * 0.5f + 0.5f, z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		/// <summary>A ray from the near plane at that screen point, straight along +z.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(origin, Vector3.forward);
		}

		public void Render() { }
	}
}
