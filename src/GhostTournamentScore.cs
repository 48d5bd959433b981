/*
 * Keeps a text showing the controller's tournament total score, refreshed on each score-update
 * event while enabled and once on enable so it is current before any event.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GhostTournamentScore : MonoBehaviour
{
    [SerializeField] private Text txtStar;

    void OnEnable()
    {
        // Falls back to a Text on the same object when none is assigned.
        if (txtStar == null)
        {
            txtStar = GetComponent<Text>();
        }

        CandyTournamentController.OnTournamentScoreUpdate += TournamentController_OnTournamentScoreUpdate;

        TournamentController_OnTournamentScoreUpdate();
    }

    void TournamentController_OnTournamentScoreUpdate()
    {
        txtStar.text = Singleton<CandyTournamentController>.Instance.TournamentTotalScore.ToString();
    }

    void OnDisable()
    {
        CandyTournamentController.OnTournamentScoreUpdate -= TournamentController_OnTournamentScoreUpdate;
    }
}
