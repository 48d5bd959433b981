using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests
{
	/// <summary>Boots a returning player, starts Level-1 from the map and, as a win does, opens its leaderboard with the score.</summary>
	static Transform OpenLeaderBoardAfterLevel1(int score)
	{
		Host.OpenMap();
		Host.StartLevel1();

		LevelComplete.levData = new LevelData { LevelNo = 1, LevelScore = score, LevelStar = 2 };
		GameObject screen = StackManager.instance.SpawnUIScreen("LeaderBoardScreen");
		Transform content = screen.transform.Find("MainContent/Scroll/Content");
		Player.Step(5f);
		return content;
	}

	/// <summary>Each row's rank, score, and "me" for the player's own row, top to bottom.</summary>
	static List<string> Rows(Transform content)
	{
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<LeaderBoardContainer>())
			.Select(o => o.txt_rank.text + " " + o.txt_score.text + (o.txt_userName.text == UserProfile.instance.GetUserName(false) ? " me" : "")).ToList();
	}

	[Fact]
	public void ALevelsLeaderBoardListsThePlayerAmongTheDummyScores()
	{
		Transform content = OpenLeaderBoardAfterLevel1(6000);

		Assert.Equal(new[] { "1 7650", "2 6900", "3 6000 me", "4 5250", "5 4500", "6 4350" }, Rows(content));
	}

	[Fact]
	public void ATiedScoreSharesTheRankAndTheNextRankIsSkipped()
	{
		Transform content = OpenLeaderBoardAfterLevel1(6900);

		List<string> rows = Rows(content);
		Assert.Contains("2 6900 me", rows);
		Assert.Contains("2 6900", rows);
		Assert.Equal("4 5250", rows[3]);
	}
}
