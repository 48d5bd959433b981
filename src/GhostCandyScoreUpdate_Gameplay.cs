/*
 * Shows the player's tournament rank and score during gameplay, listening to
 * CandyTournamentController's gameplay score event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostCandyScoreUpdate_Gameplay : MonoBehaviour
{
    public Text scoreText;
    public Text rankText;

    void OnEnable()
    {
        CandyTournamentController.OnTournamentScoreUpdateGameplay += onTournamentScoreUpdate;
        // The rank is read only once per enable; score events do not refresh it.
        rankText.text = "#" + Singleton<CandyTournamentController>.Instance.UserRank.ToString();
        // Passing 0 shows the current total at once, before any score event arrives.
        onTournamentScoreUpdate(0);
    }
    void OnDisable()
    {
        CandyTournamentController.OnTournamentScoreUpdateGameplay -= onTournamentScoreUpdate;
    }

    /// <summary>
    /// Shows the stored total plus scoreToAdd. The Level_5 theme reads the GhostTournamentScore
    /// pref instead of the controller total. If the tournament has not started, the text is left
    /// unchanged.
    /// </summary>
    void onTournamentScoreUpdate(int scoreToAdd)
    {
        if (Singleton<CandyTournamentController>.Instance.isTournamentStarted)
        {
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
            {
                scoreText.text = (PlayerPrefs.GetInt("GhostTournamentScore", 0) + scoreToAdd).ToString();
            }
            else
            {
                scoreText.text = (Singleton<CandyTournamentController>.Instance.TournamentTotalScore + scoreToAdd).ToString();
            }
        }       
    }
}
