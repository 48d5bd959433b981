/*
 * Shows the player's tournament rank as "#" plus GameOnController's current rank, refreshing
 * whenever the controller raises its rank-updated event while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOnPlayerRank : MonoBehaviour
{
    #region declarations
    [SerializeField]
    Text txtRank;
    #endregion

    #region unity callbacks

    void OnEnable()
    {
        if (txtRank == null)
        {
            // With no Text assigned in the inspector, falls back to a Text on the same GameObject.
            txtRank = GetComponent<Text>();
        }
        GameOnController.OnGameOnRankUpdated += GameOnController_OnGameOnRankUpdated;
        // Refreshes at once so the label is current on enable, without waiting for the next event.
        GameOnController_OnGameOnRankUpdated();
    }
    #endregion

    public void GameOnController_OnGameOnRankUpdated()
    {
        txtRank.text = "#" + GameOnController.instance.GameOnCurrentRank;
    }

    void OnDisable()
    {
        // The event is static, so it would keep calling this component after it is disabled unless
        // removed here.
        GameOnController.OnGameOnRankUpdated -= GameOnController_OnGameOnRankUpdated;
    }
}
