/*
 * Reshapes this UI element into a square sized from its parent when OrientationDetector reports a
 * new orientation. The handler waits 0.15 seconds before laying out, using Invoke. LandscapeLeft
 * centres the square, Portrait pins it to the bottom centre, and other orientations change
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIBackground : MonoBehaviour {

	RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    private void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        // Invoke finds the method by name, so renaming OnOrientationChangeEvent stops the layout.
        Invoke("OnOrientationChangeEvent", 0.15f);
    }

    void OnOrientationChangeEvent()
    {
        // The orientation is read again here, so the value current after the delay wins over the
        // event argument.
        ScreenOrientation currentOrientation = OrientationDetector.instance.currentOrientation;
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);

            // The side comes from the parent's width: a 1920 by 1080 parent gives a 1920 by 1920
            // square.
            float W = rect.parent.GetComponent<RectTransform>().rect.size.x;
            rect.sizeDelta = new Vector2(W, W);

            rect.anchoredPosition3D = new Vector3(0, 0, 0);
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            rect.anchorMin = new Vector2(0.5f, 0.0f);
            rect.anchorMax = new Vector2(0.5f, 0.0f);
            rect.pivot = new Vector2(0.5f, 0.0f);

            float W = rect.parent.GetComponent<RectTransform>().rect.size.y;
            rect.sizeDelta = new Vector2(W, W);

            rect.anchoredPosition3D = new Vector3(0, 0, 0);
        }
    }
}
