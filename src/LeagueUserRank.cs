/*
 * Shows the player's tournament rank as "#" plus a number in a UI Text. It refreshes on rank
 * updates from either the Blast or the Star controller, reading whichever tournament LeagueManager
 * reports as current.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeagueUserRank : MonoBehaviour
{
    [SerializeField]
    private Text txtRank;

    void OnEnable() {
        if (txtRank == null) {
            txtRank = GetComponent<Text>();
        }

        TournamentController.OnTournamentRankUpdate += TournamentController_OnTournamentRankUpdate;
        StarTournamentController.OnTournamentRankUpdate += TournamentController_OnTournamentRankUpdate;

        // Fills the text at once rather than waiting for the next rank event.
        TournamentController_OnTournamentRankUpdate();
    }

    void TournamentController_OnTournamentRankUpdate()
    {
        // When neither Blast nor Star is current, no branch runs and the text keeps its previous
        // value.
        if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast) {
            txtRank.text = "#" + TournamentController.instance.UserRank;
        } else if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Star) {
            txtRank.text = "#" + Singleton<StarTournamentController>.Instance.UserRank;
        }
    }

    void OnDisable() {
        TournamentController.OnTournamentRankUpdate -= TournamentController_OnTournamentRankUpdate;
        StarTournamentController.OnTournamentRankUpdate -= TournamentController_OnTournamentRankUpdate;
    }

}
