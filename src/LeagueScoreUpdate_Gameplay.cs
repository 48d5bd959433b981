/*
 * Shows the player's tournament standing during gameplay. On enable it picks the Blast or star
 * icon from LeagueManager.CurrentTournament and writes the rank once as "#" plus UserRank. It then
 * draws the score by calling the handler with 0. The handler is also subscribed to both
 * controllers' gameplay score events and displays a base score plus its argument, without storing
 * the sum.
 */
using UnityEngine;
using UnityEngine.UI;
public class LeagueScoreUpdate_Gameplay : MonoBehaviour
{
	public GameObject blastImage;
	public GameObject starImage;
	public Text scoreText,rankText;
	private void OnEnable()
	{
		
		TournamentController.OnTournamentScoreUpdateGameplay += onTournamentScoreUpdate;
		StarTournamentController.OnTournamentScoreUpdateGameplay += onTournamentScoreUpdate;

		if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
		{
			blastImage.SetActive(true);
			starImage.SetActive(false);
			rankText.text = "#"+ TournamentController.instance.UserRank.ToString();
		}else
		{
			blastImage.SetActive(false);
			starImage.SetActive(true);
			rankText.text = "#"+ StarTournamentController.Instance.UserRank.ToString();
		}
		onTournamentScoreUpdate(0);
	}
	private void OnDisable()
	{
		
		TournamentController.OnTournamentScoreUpdateGameplay -= onTournamentScoreUpdate;		
		StarTournamentController.OnTournamentScoreUpdateGameplay -= onTournamentScoreUpdate;
		
	}
	/// <summary>
	/// While either tournament is started, the base is the saved PlayerPrefs total under the
	/// Level_5 special theme and TournamentTotalScore otherwise; if neither is started, it is
	/// League_EntryScore. For example, a base of 120 with scoreToAdd 30 shows "150".
	/// </summary>
	private void onTournamentScoreUpdate(int scoreToAdd)
	{
		if (TournamentController.instance.isTournamentStarted || StarTournamentController.Instance.isTournamentStarted)
		{
			if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
			{
					if(UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
					{
						scoreText.text = (PlayerPrefs.GetInt("BlastTournamentScore", 0) + scoreToAdd).ToString(); ;
					}else
					{
						scoreText.text = (TournamentController.instance.TournamentTotalScore + scoreToAdd).ToString(); ;
					}
			}else
			{
				if(UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
				{
					scoreText.text = (PlayerPrefs.GetInt("StarTournamentScore", 0) + scoreToAdd) .ToString();
				}else
				{
				scoreText.text = (StarTournamentController.Instance.TournamentTotalScore + scoreToAdd) .ToString();
				}
			}
		}else
		{
			if(LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
			{
				scoreText.text = (PlayerPrefs.GetInt("League_EntryScore",0) + scoreToAdd).ToString();
			}else
			{
				scoreText.text = (PlayerPrefs.GetInt("League_EntryScore",0) + scoreToAdd).ToString();
			}
		}
	}
}
