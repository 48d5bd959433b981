// Stand-in for UnityEngine.Object: the base of every engine object. Names, instance ids, destruction
// (a destroyed object compares equal to null, as in Unity), Instantiate (deep copy of an object tree
// with its components, references inside the tree pointed at the copies) and the scene searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;

		string m_name;
		int m_id;
		internal bool m_destroyed;

		public HideFlags hideFlags;

		public Object()
		{
			m_id = s_nextId++;
		}

		public virtual string name
		{
			get { return m_name ?? ""; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (ReferenceEquals(this, other))
				return true;
			Object o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return this == o;
		}

		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = IndexOfRef(list, item);
			if (i >= 0)
				list.RemoveAt(i);
		}

		internal static int IndexOfRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
					return i;
			}
			return -1;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---------------------------------------------------------------- destruction

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (t > 0f)
			{
				Player.DestroyLater(obj, Time.time + t);
				return;
			}
			DestroyNow(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an
			// asset and logs an error unless it is true.
			if (IsNull(obj))
				return;
			DestroyNow(obj, true);
		}

		internal static void DestroyNow(Object obj, bool immediate)
		{
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.DestroyTree(immediate);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.gameObject.name + "'. Destroy the GameObject instead.");
					return;
				}
				if ((object)c.gameObject != null)
					c.gameObject.DestroyComponent(c);
				else
					c.m_destroyed = true;
				return;
			}
			// A plain object or ScriptableObject is marked destroyed at once, so it compares equal
			// to null right after Destroy returns, unlike Unity, where Destroy leaves the object
			// alive until after the current frame's update loop.
			obj.m_destroyed = true;
			ScriptableObject so = obj as ScriptableObject;
			if (so != null)
			{
				Player.CallMessage(so, "OnDisable");
				Player.CallMessage(so, "OnDestroy");
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ---------------------------------------------------------------- instantiate

		public static Object Instantiate(Object original)
		{
			return CloneObject(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return CloneObject(original, parent, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return CloneObject(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return CloneObject(original, null, true, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return CloneObject(original, parent, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)CloneObject(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, false, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)CloneObject(original, parent, worldPositionStays, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)CloneObject(original, null, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, true, true, position, rotation);
		}

		static Object CloneObject(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null)
				srcGo = srcComp.gameObject;
			if (srcGo == null)
			{
				// An asset (ScriptableObject, Sprite, ...): a field by field copy.
				Object copy = (Object)Cloner.CopyAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(RefComparer.Instance);
			GameObject root = Cloner.CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.transform;
			if (parent != null)
			{
				rt.SetParentNoEvents(parent, false);
				if (setPose)
				{
					rt.position = position;
					rt.rotation = rotation;
				}
				else if (worldStays)
				{
					Transform st = srcGo.transform;
					rt.position = st.position;
					rt.rotation = st.rotation;
				}
			}
			else if (setPose)
			{
				rt.position = position;
				rt.rotation = rotation;
			}
			else if ((object)srcGo.transform.parent != null)
			{
				// A copy of a child goes to the scene root where the original is in the world.
				Transform st = srcGo.transform;
				rt.position = st.position;
				rt.rotation = st.rotation;
				rt.localScale = st.lossyScale;
			}
			root.m_isAsset = false;
			Cloner.CopyFields(map);
			Player.ActivateTree(root);
			if (srcComp != null)
				return (Object)map[srcComp];
			return root;
		}

		// ---------------------------------------------------------------- searches

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in FindAll(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(FindAll(type, false)).ToArray();
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			bool wantGo = typeof(GameObject).IsAssignableFrom(type) || type == typeof(Object);
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				if (wantGo && type.IsInstanceOfType(go))
				{
					yield return go;
					// When the type asked for is Object, a GameObject is yielded and its
					// components are skipped, unlike Unity, where components are Objects too and
					// are found as well.
					continue;
				}
				foreach (Component c in go.ComponentList)
				{
					if (!IsNull(c) && type.IsInstanceOfType(c))
						yield return c;
				}
			}
		}
	}

	/// <summary>Copies object trees and field values for Instantiate.</summary>
	internal static class Cloner
	{
		internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject copy = GameObject.CreateDetached(src.name);
			copy.m_isAsset = true; // keeps the copy asleep until the whole tree is ready
			map[src] = copy;
			copy.tag = src.tag;
			copy.layer = src.layer;
			copy.m_activeSelf = src.m_activeSelf;
			Transform st = src.transform, ct = copy.transform;
			map[st] = ct;
			ct.CopyLocalFrom(st);
			foreach (Component c in src.ComponentList)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component cc = copy.AddComponentRaw(c.GetType(), false);
				map[c] = cc;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)cc).m_enabled = b.m_enabled;
			}
			foreach (Transform child in st.ChildList)
			{
				if (child.gameObject.m_destroyed)
					continue;
				GameObject cc = CopyTree(child.gameObject, map);
				cc.m_isAsset = false;
				cc.transform.SetParentNoEvents(ct, false);
			}
			return copy;
		}

		internal static void CopyFields(Dictionary<object, object> map)
		{
			List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
			foreach (KeyValuePair<object, object> kv in pairs)
			{
				Component src = kv.Key as Component;
				if (src == null || src is Transform)
					continue;
				Component dst = (Component)kv.Value;
				foreach (FieldInfo f in FieldRules.CopyableFields(src.GetType()))
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		internal static object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			Dictionary<object, object> map = new Dictionary<object, object>(RefComparer.Instance);
			map[original] = copy;
			for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				// Every instance field that is not readonly is copied, private and non-serialized
				// ones included, unlike Unity, whose Instantiate copies only an asset's serialized
				// fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly)
						continue;
					f.SetValue(copy, CopyValue(f.GetValue(original), map, 0));
				}
			}
			return copy;
		}

		internal static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
				return null;
			object mapped;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Object || v is Type)
				return v;
			if (depth > 8)
				return v;
			Delegate d = v as Delegate;
			if (d != null)
				return RemapDelegate(d, map, depth);
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1)
					return arr.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object o in src)
					nl.Add(CopyValue(o, map, depth + 1));
				return nl;
			}
			if (t.IsSerializable || t.Assembly == typeof(Object).Assembly)
			{
				if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null && !t.IsSerializable)
					return v;
				object nv;
				try
				{
					nv = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				}
				catch
				{
					return v;
				}
				map[v] = nv;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				{
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(nv, CopyValue(f.GetValue(v), map, depth + 1));
				}
				return nv;
			}
			return v;
		}

		static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map, int depth)
		{
			Delegate[] list = d.GetInvocationList();
			Delegate result = null;
			foreach (Delegate one in list)
			{
				Delegate nd = one;
				object target = one.Target;
				if (target != null && !one.Method.IsStatic)
				{
					object nt = null;
					if (map.TryGetValue(target, out nt) || target is PersistentCall)
					{
						if (nt == null)
							nt = CopyValue(target, map, depth + 1);
						try
						{
							nd = Delegate.CreateDelegate(one.GetType(), nt, one.Method);
						}
						catch
						{
							nd = one;
						}
					}
				}
				result = Delegate.Combine(result, nd);
			}
			return result;
		}
	}

	/// <summary>A call a prefab file wires to a button: a method by name on a component, with an optional
	/// argument. Kept as an object so that Instantiate points it at the copied component.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public object argument;

		public PersistentCall()
		{
		}

		public PersistentCall(Object target, string method, object argument)
		{
			this.target = target;
			this.method = method;
			this.argument = argument;
		}

		public void Invoke()
		{
			if (target == null)
				return;
			if (argument == null)
				Player.CallMethod(target, method, false);
			else
				Player.CallMethod(target, method, argument);
		}

		/// <summary>The call with the event's own value, as an input field's change passes its text.</summary>
		public void InvokeWith(string value)
		{
			if (target != null)
				Player.CallMethod(target, method, value);
		}

		/// <summary>The call with a toggle's new state, or with its own argument where it has one.</summary>
		public void InvokeWith(bool value)
		{
			if (argument != null)
				Invoke();
			else if (target != null)
				Player.CallMethod(target, method, value);
		}
	}

	internal sealed class RefComparer : IEqualityComparer<object>
	{
		public static readonly RefComparer Instance = new RefComparer();

		public new bool Equals(object x, object y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(object obj)
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
