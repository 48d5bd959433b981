/*
 * Switches a RectTransform between an inspector-set portrait and landscape anchored position,
 * following OrientationDetector events while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRectPosition : MonoBehaviour
{
    public Vector2 PortraitAnchoredPosition = Vector2.zero;
    public Vector2 LandScapeAnchoredPosition = Vector2.zero;

    void Awake()
    {
        // Without a RectTransform the component removes itself.
        if (GetComponent<RectTransform>() == null)
        {
            Destroy(GetComponent<UIRectPosition>());
            return;
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        // Applies the current orientation at once instead of waiting for the next event.
        OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation orientation)
    {
        // Only LandscapeLeft and Portrait are handled; any other orientation leaves the position
        // as it was.
        if (orientation == ScreenOrientation.LandscapeLeft)
        {
            GetComponent<RectTransform>().anchoredPosition = LandScapeAnchoredPosition;
        }
        else if (orientation == ScreenOrientation.Portrait)
        {
            GetComponent<RectTransform>().anchoredPosition = PortraitAnchoredPosition;
        }
    }
}
