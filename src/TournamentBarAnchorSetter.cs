/*
 * Lays out this UI element's RectTransform from one of two inspector profiles: the _B set when
 * GamePlay.instance.totalBoss is above zero, and the _R set otherwise. Anchors are always written.
 * Offsets, pivot, anchored position and size are written only when their doUpdate flags are set.
 * The layout is applied 0.6 seconds after enabling and 0.05 seconds after each orientation change
 * that OrientationDetector reports.
 */
using UnityEngine;

public class TournamentBarAnchorSetter : MonoBehaviour
{

    public bool doUpdatePosition;
    public bool doUpdateOffset;
    public bool doUpdatePivot;
    public bool doUpdateSizeDelta;

    [Header("Boss Level Settings")]
    public Vector2 Anchor_min_B;
    public Vector2 Anchor_max_B;
    public Vector2 offsetMax_B = Vector2.zero;
    public Vector2 offsetMin_B = Vector2.zero;
    public Vector2 Pivot_B;
    public Vector2 Position_B;

    public Vector2 size_B;

    [Header("Regular Level Settings")]
    public Vector2 Anchor_min_R;
    public Vector2 Anchor_max_R;
    public Vector2 offsetMax_R = Vector2.zero;
    public Vector2 offsetMin_R = Vector2.zero;
    public Vector2 Pivot_R;
    public Vector2 Position_R;
    

    public Vector2 size_R;

    RectTransform currentRect;


    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
        // Yields null if this object has a plain Transform instead of a RectTransform.
        currentRect = transform as RectTransform;
        Invoke("SetAnchors", 0.6f);
    }

    private void SetAnchors()
    {
        if (GamePlay.instance.totalBoss <= 0)
        {
            currentRect.anchorMax = Anchor_max_R;
            currentRect.anchorMin = Anchor_min_R;


            // Offsets are written after the anchors and before pivot, position and size. Those
            // later writes also move the same edges, so when several flags are on, the later
            // values win.
            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_R;
                currentRect.offsetMin = offsetMin_R;
            }

            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_R;
            }

            if (doUpdatePosition)
            {
                // In Portrait, Position_R is used. In LandscapeLeft, its x is kept and y becomes
                // -10. Any other orientation leaves the anchored position unchanged.
                if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                {
                    currentRect.anchoredPosition = Position_R;
                }
                else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    currentRect.anchoredPosition = new Vector2(Position_R.x, -10);
                }
            }

            if (doUpdateSizeDelta)
            {
                currentRect.sizeDelta = size_R;
            }
        }
        else
        {
            
            currentRect.anchorMax = Anchor_max_B;
            currentRect.anchorMin = Anchor_min_B;


            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_B;
                currentRect.offsetMin = offsetMin_B;
            }

            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_B;
            }

            if (doUpdatePosition)
            {
                // Unlike the regular profile, the boss position ignores orientation.
                currentRect.anchoredPosition = Position_B;
            }

            if (doUpdateSizeDelta)
            {
                currentRect.sizeDelta = size_B;
            }
        }              

    }

   

    private void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        // Each orientation change queues its own delayed SetAnchors; earlier queued calls are not
        // cancelled.
        Invoke("SetAnchors", 0.05f);
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }
}
