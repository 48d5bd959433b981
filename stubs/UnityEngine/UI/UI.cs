// Stands in for UnityEngine.UI: graphics (Text, Image, RawImage), controls (Button, Toggle, ScrollRect, Scrollbar, Slider, InputField), layout groups and fitters, CanvasScaler, GraphicRaycaster and the effects. Values are kept and events raised; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;
		bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material ?? defaultMaterial; } set { m_Material = value; } }
		/// <summary>
		/// Builds a new Material on every call, whereas Unity hands back one shared default UI
		/// material.
		/// </summary>
		public static Material defaultGraphicMaterial { get { return new Material(Shader.Find("UI/Default")); } }
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		/// <summary>
		/// Gives null here, while Unity's Graphic answers the white texture.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>
		/// Gives the sibling index here, while Unity reports the canvas renderer's absolute depth,
		/// which is -1 for a graphic that is not drawn.
		/// </summary>
		public int depth { get { return transform.GetSiblingIndex(); } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = gameObject.FindComponent(typeof(CanvasRenderer)) as CanvasRenderer;
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public virtual void SetNativeSize() { }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return raycastTarget && isActiveAndEnabled; }
	}

	public interface IMaskable { void RecalculateMasking(); }

	public abstract class MaskableGraphic : Graphic, IMaskable
	{
		public virtual void RecalculateMasking() { }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool supportRichText = true;
		public int resizeTextMaxSize = 40;
		public float lineSpacing = 1f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		/// <summary>Plain text without rich text tags, for the size estimates.</summary>
		string Visible
		{
			get
			{
				string s = m_Text ?? "";
				if (!supportRichText || s.IndexOf('<') < 0) return s;
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				bool inTag = false;
				foreach (char c in s)
				{
					if (c == '<') inTag = true;
					else if (c == '>' && inTag) inTag = false;
					else if (!inTag) sb.Append(c);
				}
				return sb.ToString();
			}
		}

		/// <summary>Width of the longest line, taking each character as half the font size wide.</summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Visible.Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.5f;
			}
		}

		/// <summary>
		/// Estimated as lines × font size × line spacing × 1.15, so two lines at size 14 give 32.2,
		/// while Unity measures the text with the font.
		/// </summary>
		public virtual float preferredHeight { get { return Visible.Split('\n').Length * fontSize * lineSpacing * 1.15f; } }
		public virtual float minWidth { get { return 0f; } }
		public virtual float minHeight { get { return 0f; } }
		public float pixelsPerUnit { get { return 1f; } }

		public override string ToString() { return name + " (UnityEngine.UI.Text)"; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		[SerializeField] Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite overrideSprite;
		public Type type = Type.Simple;
		public bool preserveAspect;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		/// <summary>
		/// With no sprite this gives null, while Unity's Image falls back to the material's main
		/// texture or the white texture.
		/// </summary>
		public override Texture mainTexture { get { Sprite s = overrideSprite ?? m_Sprite; return s != null ? s.texture : null; } }

		Sprite ActiveSprite { get { return overrideSprite != null ? overrideSprite : m_Sprite; } }

		/// <summary>Sizes the rect to the sprite's pixel size.</summary>
		public override void SetNativeSize()
		{
			Sprite s = ActiveSprite;
			RectTransform rt = rectTransform;
			if (s == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}

		/// <summary>
		/// Unity divides the sprite size by pixelsPerUnit (sprite over canvas reference pixels per
		/// unit), both here and in SetNativeSize, and uses the border size for sliced or tiled
		/// images. The raw pixel size used here matches only at a ratio of 1.
		/// </summary>
		public float preferredWidth { get { Sprite s = ActiveSprite; return s != null ? s.rect.width : 0f; } }
		public float preferredHeight { get { Sprite s = ActiveSprite; return s != null ? s.rect.height : 0f; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

		public override Texture mainTexture { get { return texture; } }

		public override void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (texture == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
		}
	}

	// ------------------------------------------------------------------ controls

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = Color.white;
				c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
				c.selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
				c.colorMultiplier = 1f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public static Navigation defaultNavigation { get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

		[SerializeField] bool m_Interactable = true;

		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		/// <summary>Interactable, and no CanvasGroup above it turns interaction off.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.gameObject.FindComponent(typeof(CanvasGroup)) as CanvasGroup;
				if (g != null && g.enabled)
				{
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}

		public virtual void Select() { EventSystem es = EventSystem.current; if (es != null) es.SetSelectedGameObject(gameObject); }
		/// <summary>
		/// Empty here, while Unity selects the object on an interactable left press when navigation
		/// is not None.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>Calls the listeners, if the button is active and can be used.</summary>
		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool notify)
		{
			if (m_IsOn == value) return;
			// In a group that needs one toggle on, the last one on cannot be turned off.
			if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOn(this) && IsActive()) return;
			m_IsOn = value;
			if (m_Group != null && value) m_Group.NotifyToggleOn(this, notify);
			if (graphic != null) graphic.canvasRenderer.SetAlpha(value ? 1f : 0f);
			if (notify) onValueChanged.Invoke(m_IsOn);
		}

		protected override void OnEnable()
		{
			if (m_Group != null) m_Group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff;

		internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { m_Toggles.Remove(t); }
		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) { bool keep = allowSwitchOff; allowSwitchOff = true; t.isOn = false; allowSwitchOff = keep; }
				else { bool keep = allowSwitchOff; allowSwitchOff = true; t.SetIsOnWithoutNotify(false); allowSwitchOff = keep; }
			}
		}

		internal bool IsOnlyOn(Toggle toggle)
		{
			foreach (Toggle t in m_Toggles)
				if (t != toggle && t.isOn) return false;
			return true;
		}

		public void SetAllTogglesOff() { SetAllTogglesOff(true); }

		public void SetAllTogglesOff(bool sendCallback)
		{
			bool keep = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
			allowSwitchOff = keep;
		}
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		float m_Value;
		float m_Size = 0.2f;

		public RectTransform handleRect;
		public Direction direction;
		public ScrollEvent onValueChanged = new ScrollEvent();

		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public void SetValueWithoutNotify(float input) { m_Value = Mathf.Clamp01(input); }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		/// <summary>
		/// Does nothing here, while Unity's Scrollbar moves value with the dragged handle.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
	}

	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float m_Value;
		float m_MinValue;
		float m_MaxValue = 1f;
		bool m_WholeNumbers;

		public RectTransform handleRect;
		public Direction direction;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }

		public void SetValueWithoutNotify(float input) { Set(input, false); }

		void Set(float input, bool notify)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			if (notify) onValueChanged.Invoke(v);
		}

		/// <summary>
		/// Does nothing here, while Unity's Slider sets value from the pointer's place along the
		/// slider.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
	}

	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = "";
		int m_CharacterLimit;
		bool m_Focused;

		public Text textComponent;
		public Graphic placeholder;
		public ContentType contentType = ContentType.Standard;
		public LineType lineType;
		public char asteriskChar = '*';
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text { get { return m_Text; } set { SetText(value, true); } }

		public bool isFocused { get { return m_Focused; } }

		/// <summary>
		/// Characters are not checked against contentType here, so an IntegerNumber field keeps
		/// letters, while Unity validates assigned text against the content type.
		/// </summary>
		void SetText(string value, bool notify)
		{
			string v = value ?? "";
			if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\r", "");
			if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
			if (v == m_Text) return;
			m_Text = v;
			if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string(asteriskChar, v.Length) : v;
			if (notify) onValueChanged.Invoke(m_Text);
		}

		public override void Select() { m_Focused = true; base.Select(); }

		/// <summary>
		/// Only marks the field focused, while Unity also activates it for typing.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) m_Focused = true; }
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		Vector2 m_Normalized = new Vector2(0f, 1f);

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public Scrollbar horizontalScrollbar;
		public Scrollbar verticalScrollbar;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		RectTransform ViewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

		void SetNormalized(int axis, float value)
		{
			float old = m_Normalized[axis];
			m_Normalized[axis] = value;
			RectTransform view = ViewRect;
			if (content != null && view != null)
			{
				float hidden = content.rect.size[axis] - view.rect.size[axis];
				if (hidden > 0f)
				{
					// Content pinned at its pivot: position 0 shows the start, 1 the far end (top for y).
					Vector2 p = content.anchoredPosition;
					p[axis] = axis == 0 ? -value * hidden : (1f - value) * hidden;
					content.anchoredPosition = p;
				}
			}
			if (old != value)
			{
				if (axis == 0 && horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(value);
				if (axis == 1 && verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(value);
				onValueChanged.Invoke(m_Normalized);
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }

		/// <summary>
		/// Adds the raw pointer delta to the content with no bounds, elasticity or onValueChanged.
		/// Unity maps the pointer into the view's local space, keeps the content in bounds and
		/// raises onValueChanged.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData == null || content == null) return;
			Vector2 d = eventData.delta;
			if (!horizontal) d.x = 0f;
			if (!vertical) d.y = 0f;
			content.anchoredPosition += d;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
		/// <summary>
		/// Wheel scrolling does nothing here, while Unity's ScrollRect moves the content by the
		/// scroll delta.
		/// </summary>
		public virtual void OnScroll(PointerEventData eventData) { }
	}

	// ------------------------------------------------------------------ layout

	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment = TextAnchor.UpperLeft;

		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		int m_ConstraintCount = 2;

		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
	}

	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		public float minWidth { get; set; } = -1f;
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
		public float flexibleWidth { get; set; } = -1f;
		public float flexibleHeight { get; set; } = -1f;
		public int layoutPriority { get; set; } = 1;
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

		public FitMode horizontalFit;
		public FitMode verticalFit;

		public void SetLayoutHorizontal() { }
		public void SetLayoutVertical() { }
	}

	// ------------------------------------------------------------------ canvas helpers and effects

	public class CanvasScaler : UIBehaviour
	{
		float m_Match;

		/// <summary>
		/// Only stored here, while Unity's CanvasScaler writes the scale factor onto the Canvas.
		/// </summary>
		public float scaleFactor = 1f;
		public float referencePixelsPerUnit = 100f;

		public float matchWidthOrHeight { get { return m_Match; } set { m_Match = Mathf.Clamp01(value); } }
	}

	public class BaseRaycaster : UIBehaviour
	{
		/// <summary>
		/// A world-space canvas with no worldCamera gives null here, while Unity's GraphicRaycaster
		/// falls back to Camera.main.
		/// </summary>
		public virtual Camera eventCamera { get { Canvas c = GetComponent<Canvas>(); return c != null && c.renderMode != RenderMode.ScreenSpaceOverlay ? c.worldCamera : null; } }
		/// <summary>
		/// Appends nothing, so no hit is reported, while Unity's GraphicRaycaster adds each
		/// raycast-target graphic under the pointer.
		/// </summary>
		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	public class GraphicRaycaster : BaseRaycaster
	{
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow { }

	public class Mask : UIBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
	}
}
