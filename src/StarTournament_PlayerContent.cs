/*
 * Shows the bottom panel when objA is below objB or no more than 0.4 units above it, and hides it
 * otherwise. The check runs after every physics step while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarTournament_PlayerContent : MonoBehaviour {

    [SerializeField] Transform objA;
    [SerializeField] Transform objB;
    [SerializeField] Transform BottomPanel;
    [SerializeField] RectTransform DragContent;
    Vector2 initialSize;
    float disctance = 0.4f;

    private void OnEnable()
    {
        initialSize = DragContent.sizeDelta;
        // Unity stops this coroutine when the object is disabled, and each enable starts a fresh
        // one.
        StartCoroutine(CheckVisibility());
    }
    IEnumerator CheckVisibility()
    {
        while (true)
        {
            // For example, with objB at y 2, objA at 2.3 passes (2.3 <= 2.4) and shows the panel,
            // while 2.5 hides it.
            if (objA.position.y <= objB.position.y + disctance)
            {
                BottomPanel.gameObject.SetActive(true);
            }
            else
            {
                BottomPanel.gameObject.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
