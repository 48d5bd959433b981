/*
 * Shows the user's tournament rank as "#" plus the number, such as "#7", refreshed on each
 * rank-update event while enabled and once on enable.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GhostTournamentUserRank : MonoBehaviour
{
    [SerializeField] private Text txtRank;

    void OnEnable()
    {
        // Uses the Text on the same object when none is assigned.
        if (txtRank == null)
        {
            txtRank = GetComponent<Text>();
        }

        CandyTournamentController.OnTournamentRankUpdate += TournamentController_OnTournamentRankUpdate;
        TournamentController_OnTournamentRankUpdate();
    }

    public void TournamentController_OnTournamentRankUpdate()
    {
        txtRank.text = "#" + Singleton<CandyTournamentController>.Instance.UserRank.ToString();
    }

    void OnDisable()
    {
        CandyTournamentController.OnTournamentRankUpdate -= TournamentController_OnTournamentRankUpdate;
    }
}
