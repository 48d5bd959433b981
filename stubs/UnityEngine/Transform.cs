// Stand-in for UnityEngine.Transform and RectTransform: the object tree (parent, ordered children, Find by
// path), local and world position/rotation/scale, and the UI rectangle values. Every GameObject here
// carries a RectTransform, so casts and GetComponent<RectTransform>() work on any object. Find of a
// missing child makes a blank child of that name (what the unwritten scene or prefab would hold), except
// a name a child had before the game renamed it: that Find answers null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> ChildList = new List<Transform>();
		/// <summary>Names that children of this object had before the game renamed them.</summary>
		internal readonly HashSet<string> RenamedAway = new HashSet<string>();
		Transform m_parent;
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		protected Transform()
		{
		}

		internal void CopyLocalFrom(Transform src)
		{
			m_localPosition = src.m_localPosition;
			m_localRotation = src.m_localRotation;
			m_localScale = src.m_localScale;
			RectTransform a = src as RectTransform, b = this as RectTransform;
			if (a != null && b != null)
				b.CopyRectFrom(a);
		}

		// ---------------------------------------------------------------- hierarchy

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)m_parent)
				return;
			if ((object)p != null && p.IsChildOf(this))
			{
				Debug.LogError("Can't parent a transform under its own child");
				return;
			}
			GameObject go = gameObject;
			bool wasActive = go.activeInHierarchy;
			SetParentNoEvents(p, worldPositionStays);
			if (!go.m_destroyed && wasActive != go.activeInHierarchy)
				Player.RefreshTree(go);
		}

		internal void SetParentNoEvents(Transform p, bool worldPositionStays)
		{
			Vector3 wp = Vector3.zero, ws = Vector3.one;
			Quaternion wr = Quaternion.identity;
			if (worldPositionStays)
			{
				wp = position;
				wr = rotation;
				ws = lossyScale;
			}
			if ((object)m_parent != null)
				RemoveRef(m_parent.ChildList, this);
			m_parent = (object)p == null ? null : p;
			if ((object)m_parent != null)
				m_parent.ChildList.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = (object)m_parent == null ? Vector3.one : m_parent.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
		}

		internal void DetachFromParent()
		{
			if ((object)m_parent != null)
				RemoveRef(m_parent.ChildList, this);
			m_parent = null;
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount
		{
			get { return ChildList.Count; }
		}

		/// <summary>
		/// Unity throws for any index at or past childCount. Here only a negative index throws, and
		/// a larger one adds blank children named Child0, Child1 and so on until the index exists,
		/// so GetChild(2) on an object with no children adds three.
		/// </summary>
		public Transform GetChild(int index)
		{
			if (index < 0)
				throw new UnityException("Transform child out of bounds");
			// A child the unwritten scene would have held: blank ones up to that index.
			while (index >= ChildList.Count)
			{
				GameObject g = new GameObject("Child" + ChildList.Count);
				g.transform.SetParent(this, false);
			}
			return ChildList[index];
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t.m_parent)
			{
				if ((object)t == (object)p)
					return true;
			}
			return false;
		}

		/// <summary>Finds a child by name or path ("a/b"); a missing one is made blank on the spot.</summary>
		public Transform Find(string n)
		{
			if (n == null)
				return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				if (part == "..")
				{
					t = t.m_parent ?? t;
					continue;
				}
				Transform next = null;
				foreach (Transform c in t.ChildList)
				{
					if (!c.m_destroyed && c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null && t.RenamedAway.Contains(part))
					return null;
				if (next == null)
				{
					GameObject g = new GameObject(part);
					g.transform.SetParent(t, false);
					next = g.transform;
				}
				t = next;
			}
			return t;
		}

		/// <summary>The existing child at that path, or null (no placeholder).</summary>
		internal Transform FindExisting(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0 || part == ".")
					continue;
				Transform next = null;
				foreach (Transform c in t.ChildList)
				{
					if (!c.m_destroyed && c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// A root object answers 0 here, while in Unity it gives the object's place among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex()
		{
			return (object)m_parent == null ? 0 : IndexOfRef(m_parent.ChildList, this);
		}

		public void SetSiblingIndex(int index)
		{
			// On a root object this does nothing, where Unity reorders it among the scene's root
			// objects.
			if ((object)m_parent == null)
				return;
			List<Transform> l = m_parent.ChildList;
			RemoveRef(l, this);
			if (index < 0)
				index = 0;
			if (index > l.Count)
				index = l.Count;
			l.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			return ChildList.ToArray().GetEnumerator();
		}

		// ---------------------------------------------------------------- pose

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation. Unity's lossyScale accounts for
		/// rotated parents, so the two differ under a rotated parent with uneven scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = FromTo(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromTo(Vector3.up, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			float la = (float)Math.Sqrt(a.sqrMagnitude), lb = (float)Math.Sqrt(b.sqrMagnitude);
			if (la == 0f || lb == 0f)
				return Quaternion.identity;
			float dot = (a.x * b.x + a.y * b.y + a.z * b.z) / (la * lb);
			Vector3 axis = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
			if (axis.sqrMagnitude < 1e-12f)
				return dot > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
			float angle = (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, dot))) * 180.0 / Math.PI);
			return Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>
		/// Built from position, rotation and lossyScale, so it agrees with Unity's matrix only
		/// while no rotated parent has uneven scale, because Unity's transform can then carry skew
		/// that this cannot.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = rotation * Vector3.Scale(lossyScale, p);
			return position + local;
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z)
		{
			return InverseTransformPoint(new Vector3(x, y, z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				position = position + TransformDirection(translation);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			if (relativeTo == null)
				position = position + translation;
			else
				position = position + relativeTo.TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z), Space.Self);
		}

		public void Rotate(float x, float y, float z, Space relativeTo)
		{
			Rotate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			if (target != null)
				LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			if (target != null)
				LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		internal void CopyRectFrom(RectTransform src)
		{
			m_anchorMin = src.m_anchorMin;
			m_anchorMax = src.m_anchorMax;
			m_sizeDelta = src.m_sizeDelta;
			m_pivot = src.m_pivot;
		}

		/// <summary>Here the anchored position is the local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Vector2 anchorMin
		{
			get { return m_anchorMin; }
			set { m_anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_anchorMax; }
			set { m_anchorMax = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		Vector2 ParentSize
		{
			get
			{
				RectTransform p = parent as RectTransform;
				if ((object)p == null)
					return Vector2.zero;
				Rect r = p.rect;
				return new Vector2(r.width, r.height);
			}
		}

		Vector2 Size
		{
			get
			{
				Vector2 ps = ParentSize;
				return new Vector2(ps.x * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x, ps.y * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Size;
				return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_sizeDelta = m_sizeDelta - offset;
				anchoredPosition = anchoredPosition + Vector2.Scale(offset, Vector2.one - m_pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_sizeDelta = m_sizeDelta + offset;
				anchoredPosition = anchoredPosition + Vector2.Scale(offset, m_pivot);
			}
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
				return;
			}
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
		}
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
