// Stands in for Unity's Canvas, CanvasGroup, RenderMode and CanvasRenderer: the settings are kept.
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public bool overrideSorting;
		public int sortingOrder;
		public int sortingLayerID;
		public float referencePixelsPerUnit = 100f;
		float m_scaleFactor = 1f;
		string m_sortingLayerName = "Default";

		public string sortingLayerName
		{
			get { return m_sortingLayerName; }
			set { m_sortingLayerName = value ?? "Default"; }
		}

		public float scaleFactor { get { return m_scaleFactor; } set { m_scaleFactor = value > 0f ? value : 1f; } }

		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_alpha = 1f;

		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
		public bool interactable = true;
		public bool ignoreParentGroups;
	}

	public sealed class CanvasRenderer : Component
	{
		float m_alpha = 1f;
		Color m_color = Color.white;

		public void SetAlpha(float alpha) { m_alpha = alpha; }
		public void SetColor(Color color) { m_color = color; }
		public Color GetColor() { return m_color; }
		/// <summary>
		/// Clear does nothing in this stub, whereas Unity's removes the renderer's cached geometry.
		/// </summary>
		public void Clear() { }
	}
}
