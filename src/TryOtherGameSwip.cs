/*
 * Runs a horizontal carousel that steps the RectTransform 540 units every 5 seconds and reverses
 * at either end, so it bounces back and forth. Each step changes circleEnableCount, tweens the
 * anchored x over 0.5 s, then animComp highlights the matching dot in circlePanel and decides the
 * next direction. A horizontal drag cancels the pending timed step and steps at once toward the
 * swipe. The timed stepping then resumes from there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TryOtherGameSwip : MonoBehaviour, IDragHandler, IBeginDragHandler
{

    /// <summary>
    /// Set at drag start; OnDrag only looks at the sign of the horizontal distance from this point,
    /// not its size.
    /// </summary>
    private Vector2 touchDownPos = Vector2.zero;
    private Vector2 SwipeMovePosition = Vector2.zero;

    private bool canInputLocal = true;
    /// <summary>
    /// Trace: direction 1, swipe -1 sets this and direction -1, content steps back, then animComp
    /// flips direction to 1 again and clears the flag, so auto-scroll keeps its earlier heading.
    /// </summary>
    private bool directionChangedThroughSwipe;

    public GameObject circlePanel;
    public Sprite circleEnable;
    public Sprite circleDisable;

    /// <summary>
    /// direction 1 moves the content left and advances the dot index, -1 moves it right and moves
    /// the index back.
    /// </summary>
    int direction = 1; int circleEnableCount;
    void animComp()
    {
        for (int i = 0; i < circlePanel.transform.childCount; i++)
        {
            if (i == circleEnableCount)
                circlePanel.transform.GetChild(i).transform.GetComponent<Image>().sprite = circleEnable;
            else
                circlePanel.transform.GetChild(i).transform.GetComponent<Image>().sprite = circleDisable;
        }
        if (directionChangedThroughSwipe)
        {
            direction = -direction;
            directionChangedThroughSwipe = false;
        }
        // Example with 4 dots: heading 1 and reaching index 3 flips to -1, so the next timed step
        // goes backward.
        if ((direction == 1 && circleEnableCount == (circlePanel.transform.childCount - 1)) || (direction == -1 && circleEnableCount == 0))
        {
            direction = -direction;
        }
    }
    void OnEnable()
    {
        // Cancelling first stops a re-enable from queueing a second timer alongside an existing
        // one.
        CancelInvoke("StartAnimation");
        Invoke("StartAnimation", 5f);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            touchDownPos = eventData.position;
        }
    }
    public void OnDrag(PointerEventData eventData)
    {

        if (LannoLin.Controllers.InputController.canInput)
        {
            SwipeMovePosition = eventData.position;
            // A rightward drag steps back, and only when the highlighted dot is not the first.
            if ((SwipeMovePosition.x - touchDownPos.x) > 0 && circleEnableCount >= 1)
            {
                LannoLin.Controllers.InputController.instance.DisableInputForDelay(1.0f);
                OnSwipe(-1);
            }
            else if ((SwipeMovePosition.x - touchDownPos.x) < 0 && circleEnableCount <= transform.childCount - 2)
            {
                LannoLin.Controllers.InputController.instance.DisableInputForDelay(1.0f);
                OnSwipe(1);
            }
        }
    }
    void OnSwipe(int SwipeDirection)
    {
        if (SwipeDirection == 1)
        {
            float Anchor = GetComponent<RectTransform>().anchoredPosition.x;
            if (Anchor != transform.childCount * 562)
            {
                CancelInvoke("StartAnimation");
                if (direction != SwipeDirection)
                {
                    directionChangedThroughSwipe = true;
                }
                direction = SwipeDirection;
                StartAnimation();
            }
        }
        else
        {
            float Anchor = GetComponent<RectTransform>().anchoredPosition.x;
            // Steps back only while the content is not at anchored x 0.
            if (Anchor != 0)
            {
                CancelInvoke("StartAnimation");
                if (direction != SwipeDirection)
                {
                    directionChangedThroughSwipe = true;
                }
                direction = SwipeDirection;
                StartAnimation();
            }
        }
    }
    void StartAnimation()
    {
        LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.8f);
        float Anchor = GetComponent<RectTransform>().anchoredPosition.x;
        if (direction == 1)
        {
            circleEnableCount++;
            GetComponent<RectTransform>().DOAnchorPosX(Anchor - 540f, 0.5f).SetEase(Ease.Linear);
        }
        else
        {
            circleEnableCount--;
            GetComponent<RectTransform>().DOAnchorPosX(Anchor + 540f, 0.5f).SetEase(Ease.Linear);
        }
        // animComp waits for the 0.5 s tween to end, and the 5 s re-invoke keeps the loop going
        // until a swipe or OnEnable cancels it.
        Invoke("animComp", 0.5f);
        Invoke("StartAnimation", 5f);
    }
}
