// Stand-in for UnityEngine.GameObject: a named object in the scene with a Transform, components, active
// flag, tag and layer. A missing component asked for with GetComponent is added on the spot as a blank
// placeholder (what the unwritten scene or prefab would have held), unless the type is abstract; such an Image
// gets a blank sprite named after its object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> s_all = new List<GameObject>();
		static int s_deadCount;

		internal readonly List<Component> ComponentList = new List<Component>();
		internal bool m_activeSelf = true;
		/// <summary>True for the root of a prefab loaded by Resources (not in the scene, never awake).</summary>
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;
		internal bool m_destroying;
		Transform m_transform;
		string m_tag = "Untagged";

		/// <summary>
		/// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an error
		/// for others.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			if (components != null)
			{
				foreach (Type t in components)
					AddComponent(t);
			}
		}

		GameObject(string name, bool detached)
		{
			this.name = name;
			// Every object made here starts with a RectTransform, unlike Unity, where a new
			// GameObject gets a plain Transform, so a test for RectTransform succeeds on any
			// object.
			m_transform = (Transform)AddComponentRaw(typeof(RectTransform), false);
			s_all.Add(this);
		}

		internal static GameObject CreateDetached(string name)
		{
			return new GameObject(name, true);
		}

		internal static List<GameObject> SceneObjects()
		{
			if (s_deadCount > 64)
			{
				s_all.RemoveAll(g => g.m_destroyed);
				s_deadCount = 0;
			}
			List<GameObject> list = new List<GameObject>(s_all.Count);
			foreach (GameObject g in s_all)
			{
				if (!g.m_destroyed && g.IsInScene)
					list.Add(g);
			}
			return list;
		}

		internal bool IsInScene
		{
			get
			{
				Transform t = m_transform;
				while ((object)t.parent != null)
					t = t.parent;
				return !t.gameObject.m_isAsset;
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>A child renamed in play leaves its old name with its parent, whose Find of that name then
		/// answers null as Unity's does: the child was written content, not missing art to stand in for.</summary>
		public override string name
		{
			get { return base.name; }
			set
			{
				Transform p = (object)m_transform != null ? m_transform.parent : null;
				if ((object)p != null && value != base.name)
					p.RenamedAway.Add(base.name);
				base.name = value;
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		[Obsolete("use activeSelf or activeInHierarchy")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf)
					return false;
				Transform p = m_transform.parent;
				if ((object)p == null)
					return !m_isAsset;
				return p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			if (m_destroyed)
				return;
			Player.RefreshTree(this);
		}

		public string tag
		{
			get { return m_tag; }
			// Any name is accepted and null or empty becomes Untagged, unlike Unity, which reports
			// an error for a tag not defined in the project.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			// Only the strings are compared, unlike Unity, which also reports an error when the
			// tag is not defined.
			return m_tag == tag;
		}

		// ---------------------------------------------------------------- components

		/// <summary>Creates the component and attaches it, with no life cycle calls.</summary>
		internal Component AddComponentRaw(Type type, bool fillPlaceholders)
		{
			Component c;
			if (typeof(Transform).IsAssignableFrom(type) && (object)m_transform != null)
				return m_transform;
			GameObject saved = Component.s_constructingOwner;
			Component.s_constructingOwner = this;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				Component.s_constructingOwner = saved;
			}
			c.m_gameObject = this;
			ComponentList.Add(c);
			if (fillPlaceholders)
				FieldRules.FillPlaceholders(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null)
				return null;
			if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType.FullName);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
				return m_transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && FindComponent(req) == null && CanPlaceholder(req))
						AddComponent(req);
				}
			}
			Component c = AddComponentRaw(componentType, true);
			if (!m_destroyed && activeInHierarchy)
				Player.Refresh(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(FieldRules.FindType(className));
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in ComponentList)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		internal static bool CanPlaceholder(Type type)
		{
			return type != null && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		public Component GetComponent(Type type)
		{
			if (type == null)
				return null;
			Component c = FindComponent(type);
			if (c == null && CanPlaceholder(type) && !m_destroyed)
				c = PlaceholderArt(AddComponent(type));
			return c;
		}

		// An image the unwritten prefab held shows its art: a blank sprite named after its object.
		static Component PlaceholderArt(Component c)
		{
			UI.Image image = c as UI.Image;
			if (image != null && (object)image.sprite == null)
				image.sprite = (Sprite)FieldRules.Placeholder(typeof(Sprite), c.gameObject.name, c.gameObject);
			return c;
		}

		public T GetComponent<T>()
		{
			Component c = FindComponent(typeof(T));
			if (c == null && CanPlaceholder(typeof(T)) && !m_destroyed)
				c = PlaceholderArt(AddComponent(typeof(T)));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in ComponentList)
			{
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
					return c;
			}
			Type t = FieldRules.FindType(type);
			return (object)t != null && CanPlaceholder(t) ? AddComponent(t) : null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			Component c = FindComponent(typeof(T));
			component = c == null ? default(T) : (T)(object)c;
			return c != null;
		}

		public bool TryGetComponent(Type type, out Component component)
		{
			component = FindComponent(type);
			return component != null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in ComponentList)
			{
				if (!c.m_destroyed && c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in ComponentList)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			}
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> into)
		{
			if (m_destroyed || (!includeInactive && !activeInHierarchy))
				return;
			foreach (Component c in ComponentList)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					into.Add(c);
			}
			foreach (Transform child in m_transform.ChildList)
				child.gameObject.CollectInChildren(type, includeInactive, into);
		}

		Component FindInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.Count > 0 ? list[0] : null;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = FindInChildren(type, includeInactive);
			// A miss adds the component to this object itself, not to a child, unlike Unity, which
			// returns null.
			if (c == null && CanPlaceholder(type) && !m_destroyed)
				c = AddComponent(type);
			return c;
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)(object)c;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = (T)(object)list[i];
			return result;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; (object)t != null; t = t.parent)
			{
				Component c = t.gameObject.FindComponent(type);
				if (c != null)
					return c;
			}
			// As in the children search, a miss adds the component to this object, unlike Unity,
			// which returns null.
			if (CanPlaceholder(type) && !m_destroyed)
				return AddComponent(type);
			return null;
		}

		public T GetComponentInParent<T>()
		{
			Component c = GetComponentInParent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = m_transform; (object)t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				list.AddRange(t.gameObject.GetComponents<T>());
			}
			return list.ToArray();
		}

		// ---------------------------------------------------------------- messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (m_destroyed || !activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in ComponentList.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour))
					continue;
				if (Player.CallMethod(c, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored and every level is sent with DontRequireReceiver, so
			// a message that no component takes is never reported, unlike Unity with
			// RequireReceiver.
			for (Transform t = m_transform; (object)t != null; t = t.parent)
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (m_destroyed || !activeInHierarchy)
				return;
			// The options argument is ignored here too, so RequireReceiver logs nothing when no
			// object in the tree takes the message, unlike Unity.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in m_transform.ChildList.ToArray())
				child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		// ---------------------------------------------------------------- scene searches

		/// <summary>Finds an active object by name, or by path ("Canvas/Panel") from a root.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			List<GameObject> all = SceneObjects();
			if (name.IndexOf('/') >= 0)
			{
				bool fromRoot = name[0] == '/';
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject g in all)
				{
					if (!g.activeInHierarchy || g.name != parts[parts.Length - 1])
						continue;
					Transform t = g.transform;
					bool ok = true;
					for (int i = parts.Length - 2; i >= 0 && ok; i--)
					{
						t = t.parent;
						ok = (object)t != null && t.name == parts[i];
					}
					if (ok && (!fromRoot || (object)t.parent == null))
						return g;
				}
				return null;
			}
			foreach (GameObject g in all)
			{
				if (g.name == name && g.activeInHierarchy)
					return g;
			}
			return null;
		}


		// ---------------------------------------------------------------- destruction

		internal void DestroyTree(bool immediate)
		{
			if (m_destroyed || m_destroying)
				return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			foreach (GameObject g in tree)
				g.m_destroying = true;
			// Every OnDisable of the tree, then every OnDestroy (as the engine does), while the objects
			// still answer; then they read as null.
			for (int i = tree.Count - 1; i >= 0; i--)
			{
				foreach (Component c in tree[i].ComponentList.ToArray())
					Player.Disable(c);
			}
			for (int i = tree.Count - 1; i >= 0; i--)
			{
				foreach (Component c in tree[i].ComponentList.ToArray())
					Player.Retire(c);
			}
			foreach (GameObject g in tree)
			{
				g.m_destroyed = true;
				foreach (Component c in g.ComponentList)
					c.m_destroyed = true;
			}
			s_deadCount += tree.Count;
			if (immediate)
				m_transform.DetachFromParent();
			else
				Player.DetachAtFrameEnd(this);
		}

		void CollectTree(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform t in m_transform.ChildList)
				t.gameObject.CollectTree(into);
		}

		internal void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
				return;
			Player.Retire(c);
			c.m_destroyed = true;
			RemoveRef(ComponentList, c);
		}
	}
}
