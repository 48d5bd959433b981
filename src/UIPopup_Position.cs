/*
 * Moves this RectTransform to LandscapePosition or PortraitPostion when OrientationDetector
 * reports LandscapeLeft or Portrait. It does this at once on the event and once on enable. Nothing
 * moves unless doUpdatePosition is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPopup_Position : MonoBehaviour {

    public bool doUpdatePosition;
    public Vector2 LandscapePosition = Vector2.zero;
    public Vector2 PortraitPostion = Vector2.zero;
    RectTransform meRectTransform;

    void OnEnable()
    {
        // This is fetched before the initial handler call below, which needs it.
        meRectTransform = GetComponent<RectTransform>();

        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    private void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        // Other orientations keep whatever position was set last.
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (doUpdatePosition)
            {
                meRectTransform.anchoredPosition = LandscapePosition;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            if (doUpdatePosition)
            {
                meRectTransform.anchoredPosition = PortraitPostion;
            }
        }
    }
}
