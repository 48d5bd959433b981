// Stands in for UnityEngine.EventSystems: UIBehaviour, EventSystem, the event data classes, the pointer and drag handler interfaces and ExecuteEvents (to hand a pointer event to an object's handlers).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public int index;
		public int depth;
		public int sortingOrder;
		public Vector3 worldPosition;

		public void Clear() { this = new RaycastResult(); }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId;
		public Vector2 position;
		public Vector2 delta;
		public bool dragging;
		public InputButton button;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		GameObject m_Selected;

		/// <summary>The enabled event system, or null when there is none.</summary>
		public static EventSystem current
		{
			get
			{
				for (int i = s_Systems.Count - 1; i >= 0; i--)
					if (s_Systems[i] == null) s_Systems.RemoveAt(i);
				return s_Systems.Count > 0 ? s_Systems[0] : null;
			}
			set
			{
				if (value == null) return;
				s_Systems.Remove(value);
				s_Systems.Insert(0, value);
			}
		}

		protected override void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); }

		/// <summary>
		/// Only the stored object changes here: unlike Unity, no deselect event goes to the old
		/// selection and no select event goes to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { m_Selected = selected; }

		/// <summary>Nothing is drawn here, so no pointer is ever over a UI object.</summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }

		/// <summary>
		/// The list is left untouched, so callers always get no hits, unlike Unity, which fills it
		/// from every active raycaster.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>Calls the handler on every enabled component of the object that has it; true if any did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in target.ComponentList.ToArray())
			{
				if (c == null || !(c is T)) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled) continue;
				// A handler that throws stops the loop and the exception reaches the caller,
				// unlike Unity, which logs it and goes on to the next handler.
				functor((T)(object)c, eventData);
				any = true;
			}
			return any;
		}

		/// <summary>Walks up from the object to the first one with a handler and runs it there; returns that object.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}

		/// <summary>
		/// Disabled components and inactive objects count here, unlike Unity, which counts only
		/// active and enabled handlers.
		/// </summary>
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			if (go == null) return false;
			foreach (Component c in go.ComponentList)
				if (c != null && c is T) return true;
			return false;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}
}
