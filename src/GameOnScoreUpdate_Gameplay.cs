/*
 * Shows the tournament score and rank during play. The rank is written once on enable. The score
 * label is rewritten on each gameplay score event as a stored base score plus the event's
 * increment.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOnScoreUpdate_Gameplay : MonoBehaviour
{
    #region public variables

    public Text scoreText;
    public Text rankText;

    #endregion

    #region Unity CallBacks

    void OnEnable()
    {
        GameOnController.OnTournamentScoreUpdateGameplay += onTournamentScoreUpdate;
        rankText.text = "#" + Singleton<GameOnController>.Instance.GameOnCurrentRank.ToString();
        // Passing 0 shows the stored base score unchanged.
        onTournamentScoreUpdate(0);
    }

    void OnDisable()
    {
        GameOnController.OnTournamentScoreUpdateGameplay -= onTournamentScoreUpdate;
    }
    #endregion

    /// <summary>
    /// The increment is only added for display and is never stored. With a base of 120 and
    /// scoreToAdd 5, the label reads "125". When no tournament is running, the label keeps its
    /// previous text.
    /// </summary>
    void onTournamentScoreUpdate(int scoreToAdd)
    {
        if (Singleton<GameOnController>.Instance.isGameOnTournamentRunning)
        {
            // The Level_5 theme reads its base from the "GhostTournamentScore" PlayerPrefs key,
            // which defaults to 0, instead of the controller's score.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
            {
                scoreText.text = (PlayerPrefs.GetInt("GhostTournamentScore", 0) + scoreToAdd).ToString();
            }
            else
            {
                scoreText.text = (Singleton<GameOnController>.Instance.GameOnCurrentScore + scoreToAdd).ToString();
            }
        }
        
    }

}
