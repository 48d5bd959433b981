// Stands in for Unity's Canvas, CanvasGroup, RenderMode and CanvasRenderer: the settings are kept.
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float planeDistance = 100f;
		public bool overrideSorting;
		public int sortingOrder;
		public int sortingLayerID;
		public bool pixelPerfect;
		public bool overridePixelPerfect;
		public float referencePixelsPerUnit = 100f;
		public int targetDisplay;
		public AdditionalCanvasShaderChannels additionalShaderChannels;
		float m_scaleFactor = 1f;
		string m_sortingLayerName = "Default";

		public string sortingLayerName
		{
			get { return m_sortingLayerName; }
			set { m_sortingLayerName = value ?? "Default"; }
		}

		public float scaleFactor { get { return m_scaleFactor; } set { m_scaleFactor = value > 0f ? value : 1f; } }

		public bool isRootCanvas
		{
			get
			{
				Transform p = transform.parent;
				return p == null || p.GetComponentInParent<Canvas>() == null;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.gameObject.FindComponent(typeof(Canvas)) as Canvas;
					if (c != null) root = c;
				}
				return root;
			}
		}

		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_alpha = 1f;

		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public sealed class CanvasRenderer : Component
	{
		float m_alpha = 1f;
		Color m_color = Color.white;

		public bool cull;
		public void SetAlpha(float alpha) { m_alpha = alpha; }
		public float GetAlpha() { return m_alpha; }
		public void SetColor(Color color) { m_color = color; }
		public Color GetColor() { return m_color; }
		public void Clear() { }
	}
}
