/*
 * Shows GameOnController's current score as plain text, re-reading it on each score-updated event
 * while enabled and once on every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOnPlayerScore : MonoBehaviour
{
    #region declarations
    [SerializeField]
    Text txtStar;
    #endregion

    #region unity callbacks

    void OnEnable()
    {
        if (txtStar == null)
        {
            // Uses a Text on the same GameObject when none is assigned in the inspector.
            txtStar = GetComponent<Text>();
        }
		GameOnController.OnGameOnScoreUpdated += GameOnController_OnGameOnScoreUpdated;
        // Fills the label immediately rather than waiting for the next score change.
        GameOnController_OnGameOnScoreUpdated();
    }
    #endregion

    void GameOnController_OnGameOnScoreUpdated()
    {
        txtStar.text = GameOnController.instance.GameOnCurrentScore.ToString();
    }

    void OnDisable()
    {
		GameOnController.OnGameOnScoreUpdated -= GameOnController_OnGameOnScoreUpdated;
    }
}
