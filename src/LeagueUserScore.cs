/*
 * Shows the player's tournament total score in a UI Text. It refreshes on score updates from
 * either the Blast or the Star controller, reading the total from whichever tournament
 * LeagueManager reports as current.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeagueUserScore : MonoBehaviour
{
    [SerializeField]
    private Text txtStar;

    void OnEnable() {
        if (txtStar == null) {
            txtStar = GetComponent<Text>();
        }

        TournamentController.OnTournamentScoreUpdate += TournamentController_OnTournamentScoreUpdate;
        StarTournamentController.OnTournamentScoreUpdate += TournamentController_OnTournamentScoreUpdate;

        // Shows the current total on enable instead of waiting for a score event.
        TournamentController_OnTournamentScoreUpdate();
    }

    void TournamentController_OnTournamentScoreUpdate()
    {
        if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast) {
            txtStar.text = TournamentController.instance.TournamentTotalScore.ToString();
        } else if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Star) {
            txtStar.text = Singleton<StarTournamentController>.Instance.TournamentTotalScore.ToString();
        }
    }

    void OnDisable() {
        // Removing both handlers balances the two subscriptions in OnEnable, so re-enabling adds
        // no duplicate calls.
        TournamentController.OnTournamentScoreUpdate -= TournamentController_OnTournamentScoreUpdate;
        StarTournamentController.OnTournamentScoreUpdate -= TournamentController_OnTournamentScoreUpdate;
    }

}
