// Stands in for Unity's 2D physics queries: Collider2D, BoxCollider2D, CircleCollider2D, Rigidbody2D, Collision2D, RaycastHit2D and Physics2D. Hit tests are real, against the active colliders' shapes in the scene; no bodies are simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>Whether the collider takes part in queries: enabled on an active object.</summary>
		internal bool Live { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		/// <summary>World bounds of the shape.</summary>
		public abstract Bounds bounds { get; }

		/// <summary>Whether a world point lies inside the shape (the z of the point is ignored).</summary>
		public abstract bool OverlapPoint(Vector2 point);

		internal static Bounds Flat(Bounds b)
		{
			Vector3 c = b.center, s = b.size;
			return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(s.x, s.y, 0f));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public float edgeRadius;

		public override Bounds bounds
		{
			get { return Flat(Renderer.WorldBounds(transform, new Bounds(offset, new Vector3(size.x, size.y, 0f)))); }
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Transform t = transform;
			Vector3 local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
			if (float.IsNaN(local.x) || float.IsInfinity(local.x) || float.IsNaN(local.y) || float.IsInfinity(local.y)) return false;
			// edgeRadius only widens the rectangle, which keeps square corners here; Unity rounds
			// the corners of a box with an edge radius.
			float hx = Math.Abs(size.x) * 0.5f + edgeRadius, hy = Math.Abs(size.y) * 0.5f + edgeRadius;
			return Math.Abs(local.x - offset.x) <= hx && Math.Abs(local.y - offset.y) <= hy;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}

		Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

		public override Bounds bounds
		{
			get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r * 2f, r * 2f, 0f)); }
		}

		public override bool OverlapPoint(Vector2 point)
		{
			float r = WorldRadius;
			return (point - WorldCenter).sqrMagnitude <= r * r;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag;
		public bool simulated = true;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it puts the body to sleep.
		/// </summary>
		public void Sleep() { }
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Collider2D otherCollider;
		public Rigidbody2D rigidbody;

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		Collider2D m_Collider;
		Vector2 m_Point;
		Vector2 m_Normal;
		float m_Distance;
		float m_Fraction;

		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
		{
			m_Collider = collider;
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Fraction = fraction;
		}

		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector2 point { get { return m_Point; } set { m_Point = value; } }
		public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public static bool queriesHitTriggers = true;
		public static bool queriesStartInColliders = true;

		static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
		{
			foreach (Object o in Object.FindAll(typeof(Collider2D), false))
			{
				Collider2D c = (Collider2D)o;
				if (!c.Live) continue;
				if (c.isTrigger && !queriesHitTriggers) continue;
				if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth) continue;
				yield return c;
			}
		}

		/// <summary>Order of colliders hit at the same distance: the one drawn on top first (nearer the
		/// camera, then the higher sorting order of a renderer on the same object).</summary>
		static int TopFirst(Collider2D a, Collider2D b)
		{
			int byZ = a.transform.position.z.CompareTo(b.transform.position.z);
			if (byZ != 0) return byZ;
			return SortOrder(b).CompareTo(SortOrder(a));
		}

		static int SortOrder(Collider2D c)
		{
			Renderer r = c.gameObject.FindComponent(typeof(Renderer)) as Renderer;
			return r != null ? r.sortingOrder : int.MinValue;
		}

		/// <summary>Where along the segment from origin by delta it first meets the box of b, as a fraction; -1 for a miss.</summary>
		static float Entry(Bounds b, Vector2 origin, Vector2 delta)
		{
			float tmin = 0f, tmax = 1f;
			Vector3 mn = b.min, mx = b.max;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = axis == 0 ? origin.x : origin.y;
				float d = axis == 0 ? delta.x : delta.y;
				float lo = axis == 0 ? mn.x : mn.y, hi = axis == 0 ? mx.x : mx.y;
				if (Math.Abs(d) < 1E-12f)
				{
					if (o < lo || o > hi) return -1f;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return -1f;
			}
			return tmin;
		}

		static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			List<KeyValuePair<float, Collider2D>> found = new List<KeyValuePair<float, Collider2D>>();
			Vector2 dir = direction.normalized;
			// Infinite or larger distances are cut to 1e6 units here, so colliders beyond that are
			// never hit; Unity casts to any distance.
			if (float.IsInfinity(distance) || distance > 1E+06f) distance = 1E+06f;
			Vector2 delta = dir * distance;
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
			{
				if (c.OverlapPoint(origin))
				{
					if (queriesStartInColliders) found.Add(new KeyValuePair<float, Collider2D>(0f, c));
					continue;
				}
				if (delta.sqrMagnitude == 0f) continue;
				float f = Entry(c.bounds, origin, delta);
				if (f < 0f) continue;
				// Step on from the box edge until the shape itself is met (circles, turned boxes).
				float step = 0.01f / Math.Max(distance, 0.01f);
				// Each step is 0.01 world units (the fraction step times distance), so the
				// reported point and distance can lie up to about 0.01 units past the true edge;
				// Unity computes the exact crossing.
				for (float t = f; t <= 1f; t += step)
				{
					if (c.OverlapPoint(origin + delta * t))
					{
						found.Add(new KeyValuePair<float, Collider2D>(t, c));
						break;
					}
				}
			}
			found.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : TopFirst(a.Value, b.Value));
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (KeyValuePair<float, Collider2D> kv in found)
			{
				Vector2 p = origin + delta * kv.Key;
				// Hits that do not start inside a collider get the reversed ray direction as their
				// normal, unlike Unity, which reports the normal of the surface that was hit.
				hits.Add(new RaycastHit2D(kv.Value, p, kv.Key == 0f ? Vector2.zero : -dir, distance * kv.Key, kv.Key));
			}
			return hits;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) { return Raycast(origin, direction, distance, layerMask, minDepth, float.PositiveInfinity); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity).ToArray();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			Vector2 d = end - start;
			return Raycast(start, d, d.magnitude, layerMask);
		}

		/// <summary>A 3D ray (as from Camera.ScreenPointToRay) against 2D colliders: each collider is cut
		/// at its own depth, the nearest along the ray first.</summary>
		public static RaycastHit2D GetRayIntersection(Ray ray) { return GetRayIntersection(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance) { return GetRayIntersection(ray, distance, DefaultRaycastLayers); }

		public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
		{
			RaycastHit2D[] all = GetRayIntersectionAll(ray, distance, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray) { return GetRayIntersectionAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance) { return GetRayIntersectionAll(ray, distance, DefaultRaycastLayers); }

		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance, int layerMask)
		{
			List<KeyValuePair<float, RaycastHit2D>> list = new List<KeyValuePair<float, RaycastHit2D>>();
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
			{
				float z = c.transform.position.z;
				float t;
				if (Math.Abs(d.z) < 1E-12f)
				{
					if (Math.Abs(o.z - z) > 1E-04f) continue;
					t = 0f;
				}
				else
				{
					t = (z - o.z) / d.z;
				}
				if (t < 0f || t > distance) continue;
				Vector3 p = o + d * t;
				if (!c.OverlapPoint(p)) continue;
				list.Add(new KeyValuePair<float, RaycastHit2D>(t, new RaycastHit2D(c, p, -(Vector2)d, t, distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f)));
			}
			list.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : TopFirst(a.Value.collider, b.Value.collider));
			RaycastHit2D[] result = new RaycastHit2D[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = list[i].Value;
			return result;
		}

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			Collider2D[] all = OverlapPointAll(point, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers); }

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
				if (c.OverlapPoint(point)) list.Add(c);
			list.Sort(TopFirst);
			return list.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
			{
				Bounds b = c.bounds;
				float cx = Mathf.Clamp(point.x, b.min.x, b.max.x), cy = Mathf.Clamp(point.y, b.min.y, b.max.y);
				Vector2 near = new Vector2(cx, cy);
				// A BoxCollider2D counts whenever its axis-aligned bounds come within the radius,
				// even when the box is turned and its shape stays out of reach; Unity tests the
				// actual shape.
				if ((near - point).sqrMagnitude <= radius * radius && (c.OverlapPoint(near) || c.OverlapPoint(point) || c is BoxCollider2D))
					list.Add(c);
			}
			list.Sort(TopFirst);
			return list.ToArray();
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB) { return OverlapArea(pointA, pointB, DefaultRaycastLayers); }

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Bounds area = new Bounds(pointA, Vector3.zero);
			area.Encapsulate(pointB);
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
				if (Collider2D.Flat(c.bounds).Intersects(area)) list.Add(c);
			list.Sort(TopFirst);
			return list.Count > 0 ? list[0] : null;
		}
	}
}
