/*
 * Shows the player's entry progress as "current/minimum", with current capped at the minimum. It
 * updates only on enable, and only when this component's tournament is LeagueManager's current
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueScoreUpdate : MonoBehaviour
{
    public Text txtTimer;
    public LeaderBoardTournaments CurrentTournament;

    private void OnEnable()
    {
        if (txtTimer == null) {
            txtTimer = GetComponent<Text>();
        }

        if (LeagueManager.CurrentTournament.Equals(CurrentTournament))
        {
            if (CurrentTournament == LeaderBoardTournaments.Blast)
            {

                // Blast shows raw values: 60 against a minimum of 50 gives "50/50".
                txtTimer.text = (LeagueManager.Instance.CurrentScoreForTournamentEntry <= LeagueManager.Instance.MinScoreForEntry ? LeagueManager.Instance.CurrentScoreForTournamentEntry : LeagueManager.Instance.MinScoreForEntry) + "/" + LeagueManager.Instance.MinScoreForEntry;
            }
            else {

                // Other tournaments divide by 5 with integer division: 37 against 50 gives "7/10".
                txtTimer.text = (LeagueManager.Instance.CurrentScoreForTournamentEntry/5 <= LeagueManager.Instance.MinScoreForEntry/5 ? LeagueManager.Instance.CurrentScoreForTournamentEntry/5 : LeagueManager.Instance.MinScoreForEntry/5) + "/" + (LeagueManager.Instance.MinScoreForEntry/5);

            }
        }
    }
}
