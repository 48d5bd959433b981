/*
 * Shows or hides the leaderboard's bottom panel during scrolling by comparing the heights of two
 * marker transforms, resizing the drag content to match, but only while doAnimation is set.
 */
using UnityEngine;

public class Tournament_PlayerContent : MonoBehaviour
{
    [SerializeField] private Transform objA;
    [SerializeField] private Transform objB;
    [SerializeField] private Transform BottomPanel;
    [SerializeField] private RectTransform DragContent;

    public Vector2 initialSize;
    private float disctance = 0.4f;
    public bool doAnimation = false;

    public void OnScollValueChange(Vector2 pos)
    {
        if (doAnimation)
        {
            // The panel shows once objA is at most 0.4 world units above objB; with the panel
            // hidden, the content is 100 taller than initialSize.
            if (objA.position.y <= (objB.position.y + disctance))
            {
                BottomPanel.gameObject.SetActive(true);
                DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y);
            }
            else
            {
                BottomPanel.gameObject.SetActive(false);
                DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y + 100);
            }
        }
    }
}
