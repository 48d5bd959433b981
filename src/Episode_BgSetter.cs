/*
 * Lays out a background container and its listed child rects each time the screen orientation
 * changes. OnEnable subscribes to the orientation event and applies the current orientation at
 * once. Each change schedules OnChangeOrientation 0.1 s later. In LandscapeLeft the children
 * become centred squares sized from the screen aspect. In any other orientation the container is
 * set up once, and the children become squares as tall as the container.
 */
using System.Collections.Generic;
using UnityEngine;

public class Episode_BgSetter : MonoBehaviour
{
	public List<RectTransform> Objects = new List<RectTransform>();
	RectTransform currentRect;
	bool SetPosition;
	void OnEnable()
	{
		currentRect = GetComponent<RectTransform>();
		// The handler is removed again in OnDisable, so layout only reacts while this object is
		// enabled.
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged(OrientationDetector.instance.currentOrientation);
	}

	void OnChangeOrientation()
	{
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			foreach (RectTransform r in Objects)
			{
				r.anchorMin = new Vector2(0.5f, 0.5f);
				r.anchorMax = new Vector2(0.5f, 0.5f);
				r.pivot = new Vector2(0.5f, 0.5f);

				float ratio = (float)Screen.width / (float)Screen.height;
				// The square side is the aspect ratio scaled by 1136, truncated: 1920x1080 gives
				// 1.777… × 1136 = 2019, so each child becomes 2019x2019.
				int width = (int)(ratio * 1136);
				r.sizeDelta = new Vector2(width, width);
				r.anchoredPosition3D = new Vector3(0, 0, 0);
			}
		}
		else
		{
			// SetPosition is never cleared, so the container setup runs at most once per component
			// lifetime, even across disable and enable.
			if (!SetPosition)
			{
				SetPosition = true;
				currentRect.anchorMax = new Vector2(0.5f, 1);
				currentRect.anchorMin = new Vector2(0.5f, 0);
				currentRect.pivot = new Vector2(0.5f, 0.5f);
				currentRect.sizeDelta = new Vector2(1024, 0);
				// The horizontal offsets are kept and the vertical ones zeroed, so the rect spans
				// the parent's full height.
				Vector2 right = new Vector2(currentRect.offsetMax.x, 0);
				Vector2 left = new Vector2(currentRect.offsetMin.x, 0);
				currentRect.offsetMax = right;
				currentRect.offsetMin = left;
				currentRect .anchoredPosition= Vector2.zero;
			}

			foreach (RectTransform r in Objects)
			{

				r.anchorMax = new Vector2(0.5f, 0.5f);
				r.anchorMin = new Vector2(0.5f, 0.5f);
				r.pivot = new Vector2(0.5f, 0.5f);
				r.anchoredPosition = Vector2.zero;
				// This uses the container's current height, so each child ends up a square filling
				// that height.
				r.sizeDelta = new Vector2(currentRect.rect.height, currentRect.rect.height);
			}
		}
	}

	void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
	{
		// Invoke is called by name, so renaming OnChangeOrientation silently stops the layout.
		Invoke("OnChangeOrientation", 0.1f);
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}


}
