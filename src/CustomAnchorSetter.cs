/*
 * Switches a RectTransform between a portrait and a landscape layout whenever OrientationDetector
 * reports a change, and applies the current layout once on enable. Anchors are always set;
 * offsets, pivot, anchored position and size are set only when their flags are on. An object named
 * "Power-Container" gets a hard-coded position 0.6 seconds after enabling, and only then turns on
 * position updates; disabling turns them off again.
 */
using UnityEngine;

public class CustomAnchorSetter : MonoBehaviour
{
    /// <summary>
    /// Flags that gate the non-anchor properties; anchors are applied regardless of them.
    /// </summary>
    public bool doUpdatePosition = false;
    public bool doUpdateOffset = false;
    public bool doUpdatePivot = false;
    public bool doUpdateSizeDelta = false;


    [Header("Portrait Settings")]
    public Vector2 Anchor_min_P;
    public Vector2 Anchor_max_P;
    public Vector2 Pivot_P;
    public Vector2 offsetMax_P = Vector2.zero;
    public Vector2 offsetMin_P = Vector2.zero;
    public Vector2 size_P;
    public Vector2 Position_P;


    [Header("Landscape Settings")]
    public Vector2 Anchor_min_L;
    public Vector2 Anchor_max_L;
    public Vector2 Pivot_L;
    public Vector2 offsetMax_L = Vector2.zero;
    public Vector2 offsetMin_L = Vector2.zero;
    public Vector2 size_L;
    public Vector2 Position_L;


    /// <summary>
    /// Cached in OnEnable before the first layout pass, which depends on it being set.
    /// </summary>
    RectTransform currentRect;

    private void OnEnable()
    {
        currentRect = (transform as RectTransform);
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        OnOrientationChange();
        // The delay lets the first layout pass run without position updates; CheckForPowerPanel
        // then places the panel and turns updates on for later orientation changes.
        Invoke("CheckForPowerPanel", 0.6f);
    }

    private void CheckForPowerPanel()
    {
        if (transform.name == "Power-Container")
        {
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
            {
                (transform as RectTransform).anchoredPosition = new Vector2(30, -150);
            }
            else
            {
                (transform as RectTransform).anchoredPosition = new Vector2(200, -30);
            }
            // From here on, orientation changes move this panel to Position_P or Position_L
            // instead of the fixed values above.
            doUpdatePosition = true;
        }
    }

    void OnOrientationChange()
    {
        ScreenOrientation orientation = OrientationDetector.instance.currentOrientation;
        // Only LandscapeLeft uses the landscape settings; every other orientation, including
        // LandscapeRight, takes the portrait branch.
        if (orientation == ScreenOrientation.LandscapeLeft)
        {
            currentRect.anchorMax = Anchor_max_L;
            currentRect.anchorMin = Anchor_min_L;
            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_L;
                currentRect.offsetMin = offsetMin_L;
            }
            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_L;
            }
            if (doUpdatePosition)
            {
                currentRect.anchoredPosition = Position_L;
            }
            if (doUpdateSizeDelta)
            {
                currentRect.sizeDelta = size_L;
            }
        }
        else
        {
            currentRect.anchorMax = Anchor_max_P;
            currentRect.anchorMin = Anchor_min_P;
            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_P;
                currentRect.offsetMin = offsetMin_P;
            }
            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_P;
            }
            if (doUpdatePosition)
            {
                currentRect.anchoredPosition = Position_P;
            }
            if (doUpdateSizeDelta)
            {
                currentRect.sizeDelta = size_P;
            }
        }
    }
    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        OnOrientationChange();
    }

    /// <summary>
    /// Unsubscribing stops events reaching a disabled object. Clearing the flag makes the next
    /// OnEnable repeat the delayed placement instead of applying Position_P or Position_L straight
    /// away.
    /// </summary>
    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        if (transform.name == "Power-Container")
        {
            doUpdatePosition = false;
        }
    }
}
