// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components attached to a GameObject,
// the enabled flag, coroutines and Invoke (run by Player's frame loop), and the filling of a new
// component's empty serialized fields of engine types with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic]
		internal static GameObject s_constructingOwner;

		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_onEnabled;
		internal bool m_started;

		public Component()
		{
			m_gameObject = s_constructingOwner;
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return (object)m_gameObject == null ? null : m_gameObject.transform; }
		}

		public override string name
		{
			get { return (object)m_gameObject == null ? base.name : m_gameObject.name; }
			set
			{
				if ((object)m_gameObject == null)
					base.name = value;
				else
					m_gameObject.name = value;
			}
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_gameObject.CompareTag(tag);
		}

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent<T>(out component); }
		public bool TryGetComponent(Type type, out Component component) { return m_gameObject.TryGetComponent(type, out component); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public void GetComponents<T>(List<T> results) { m_gameObject.GetComponents<T>(results); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (!m_destroyed && (object)m_gameObject != null && m_awoken)
					Player.Refresh(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && !m_destroyed && (object)m_gameObject != null && m_gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		// ---------------------------------------------------------------- coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (m_destroyed || (object)m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Player.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null)
				m = Player.FindMethod(GetType(), methodName, -1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (m_destroyed || (object)m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			IEnumerator e;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				e = (IEnumerator)m.Invoke(this, ps.Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex, this);
				return null;
			}
			return Player.StartCoroutine(this, e, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Player.StopCoroutines(this, c => c.m_root == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null)
				return;
			Player.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Player.StopCoroutines(this, c => c.m_methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Player.StopCoroutines(this, c => true);
		}

		// ---------------------------------------------------------------- invoke

		public void Invoke(string methodName, float time)
		{
			Player.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Player.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Player.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return Player.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Player.IsInvoking(this, methodName);
		}
	}

	/// <summary>Which fields Unity would serialize, and the blank placeholders for empty ones.</summary>
	internal static class FieldRules
	{
		static readonly Dictionary<Type, List<FieldInfo>> s_serialized = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> s_copyable = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<string, Type> s_typeByName = new Dictionary<string, Type>();
		static int s_fillDepth;

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static bool IsBaseOfComponents(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(object);
		}

		/// <summary>The fields a component's copy gets: for the game's types the serialized ones, for
		/// the stand-ins' own types every field (they stand for the engine's serialized state).</summary>
		internal static List<FieldInfo> CopyableFields(Type type)
		{
			List<FieldInfo> list;
			if (s_copyable.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBaseOfComponents(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !engine)
						continue;
					if (engine || IsSerialized(f))
						list.Add(f);
				}
			}
			s_copyable[type] = list;
			return list;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}

		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t.IsArray)
				return false;
			if (t.IsValueType)
				return IsEngineType(t) || t.IsSerializable;
			return t.IsSerializable || IsEngineType(t);
		}

		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (s_serialized.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBaseOfComponents(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
						list.Add(f);
				}
			}
			s_serialized[type] = list;
			return list;
		}

		/// <summary>Gives a newly added component of the game what its scene or prefab would have set:
		/// blank child objects and blank assets for its empty serialized fields of engine types, empty
		/// arrays and lists, empty strings.</summary>
		internal static void FillPlaceholders(Component c)
		{
			if (IsEngineType(c.GetType()) || s_fillDepth > 2)
				return;
			s_fillDepth++;
			try
			{
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					if (f.GetValue(c) != null)
						continue;
					try
					{
						object v = Placeholder(f.FieldType, f.Name, c.gameObject);
						if (v != null)
							f.SetValue(c, v);
					}
					catch (Exception e)
					{
						Debug.LogWarning("No placeholder for " + c.GetType().Name + "." + f.Name + ": " + Player.Unwrap(e).Message);
					}
				}
			}
			finally
			{
				s_fillDepth--;
			}
		}

		internal static void FillPlaceholders(ScriptableObject so)
		{
			foreach (FieldInfo f in SerializedFields(so.GetType()))
			{
				if (f.GetValue(so) != null)
					continue;
				object v = Placeholder(f.FieldType, f.Name, null);
				if (v != null)
					f.SetValue(so, v);
			}
		}

		internal static object Placeholder(Type ft, string fieldName, GameObject owner)
		{
			if (ft == typeof(string))
				return "";
			if (ft.IsArray)
				return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(ft);
			if (!typeof(Object).IsAssignableFrom(ft))
			{
				if (!ft.IsValueType && ft.IsSerializable && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					try
					{
						return Activator.CreateInstance(ft);
					}
					catch
					{
						return null;
					}
				}
				return null;
			}
			if (!IsEngineType(ft) || ft.IsAbstract || ft == typeof(Object))
				return null;
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
			{
				if (owner == null)
					return null;
				// In Unity, an empty object reference stays null when a component is added. Here
				// the field gets a new child GameObject named after the field, parented under the
				// owner with no events, or a component added to that child.
				GameObject child = new GameObject(fieldName);
				child.transform.SetParentNoEvents(owner.transform, false);
				if (ft == typeof(GameObject))
					return child;
				if (typeof(Transform).IsAssignableFrom(ft))
					return child.transform;
				return child.AddComponent(ft);
			}
			// Other empty fields of engine asset types get a blank asset here, where Unity would
			// leave them null.
			return Resources.BlankAsset(ft, fieldName);
		}

		/// <summary>Finds a type by full or short name in the loaded assemblies (game types included).</summary>
		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type found;
			lock (s_typeByName)
			{
				if (s_typeByName.TryGetValue(name, out found))
					return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null)
				{
					found = t;
					break;
				}
			}
			if (found == null)
			{
				foreach (string ns in new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
				{
					found = typeof(Object).Assembly.GetType(ns + name, false);
					if (found != null)
						break;
				}
			}
			if (found == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = a.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type t in types)
					{
						if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
						{
							found = t;
							break;
						}
					}
					if (found != null)
						break;
				}
			}
			lock (s_typeByName)
				s_typeByName[name] = found;
			return found;
		}
	}
}
