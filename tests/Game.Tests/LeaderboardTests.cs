/*
 * Checks the leaderboard shown after a won level: the player ranked among built-in dummy scores,
 * shared ranks on ties, rivals fetched from the back end, and editing the player's own row.
 * WinLevel1 forces the win by adding a score and setting GamePlay's completion flags, then returns
 * the rows' container. Rows turns each row into its rank, its score and a me marker. PutRival
 * writes a profile straight into the local profile table and a level score through PhpServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests
{
	const string Content = "LeaderBoardScreen/MainContent/Scroll/Content";

	/// <summary>Boots a returning player, plays Level-1 from the map and wins it with the score: its leaderboard opens.</summary>
	static Transform WinLevel1(int score)
	{
		Host.OpenMap();
		Host.StartLevel1();
		GamePlay gp = GamePlay.instance;
		// AddScore gives the score, and setting both gameComplete and sugerCrushComplete ends the
		// level as won without any moves played.
		gp.AddScore(score, Vector3.zero);
		gp.gameComplete = true;
		gp.sugerCrushComplete = true;
		Host.RunUntil(() => Host.TopName == "LeaderBoardScreen", 10f);
		// Five seconds are stepped after the screen opens, before the container is returned.
		Player.Step(5f);
		return GameObject.Find(Content).transform;
	}

	/// <summary>Each row's rank, score, and "me" for the player's own row, top to bottom.</summary>
	static List<string> Rows(Transform content)
	{
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<LeaderBoardContainer>())
			.Select(o => o.txt_rank.text + " " + o.txt_score.text + (o.txt_userName.text == UserProfile.instance.GetUserName(false) ? " me" : "")).ToList();
	}

	/// <summary>A rival's profile (name, furthest level) and one level's score, as the back end holds them.</summary>
	static void PutRival(PhpServer server, string uid, string name, int lastUnlockedLevel, int level, int score)
	{
		// Rivals are always written with AvatarId 3.
		LocalTables.Put(PhpServer.ProfileTable, new Dictionary<string, AttributeValue> {
			{ "Unique_Id", new AttributeValue { S = uid } },
			{ "UserName", new AttributeValue { S = name } },
			{ "AvatarId", new AttributeValue { N = "3" } },
			{ "LastUnlockedLevel", new AttributeValue { N = lastUnlockedLevel.ToString() } } });
		server.PutLevel(uid, level, score, 3);
	}

	[Fact]
	public void ALevelsLeaderBoardListsThePlayerAmongTheDummyScores()
	{
		Transform content = WinLevel1(6000);

		// 6000 falls between the dummy 6900 and 5250, so the player ranks third of six rows.
		Assert.Equal(new[] { "1 7650", "2 6900", "3 6000 me", "4 5250", "5 4500", "6 4350" }, Rows(content));
	}

	[Fact]
	public void ATiedScoreSharesTheRankAndTheNextRankIsSkipped()
	{
		// A 6900 ties the dummy 6900: both rows share rank 2 and the 5250 row after them is rank
		// 4, rank 3 being skipped.
		Transform content = WinLevel1(6900);

		List<string> rows = Rows(content);
		Assert.Contains("2 6900 me", rows);
		Assert.Contains("2 6900", rows);
		Assert.Equal("4 5250", rows[3]);
	}

	[Fact]
	public void TheBackEndsRivalsAreFetchedAtAWinAndRankedOnTheNextLevelsLeaderBoardThenLevelCompleteOpens()
	{
		using (PhpServer server = new PhpServer())
		{
			// Rivals are seeded before the map opens at level 2, each with a level 3 score:
			// rival-ann at level 5, rival-bob at 4 and rival-cid at 40.
			Host.OpenMap(2, () => {
				PutRival(server, "rival-ann", "Ann", 5, 3, 900000);
				PutRival(server, "rival-bob", "Bob", 4, 3, 1);
				PutRival(server, "rival-cid", "Cid", 40, 3, 5000);
			});
			Host.WinLevel();
			Assert.Equal("LeaderBoardScreen", Host.TopName);
			// The first win starts the fetch; the test waits until rival-bob appears in
			// LeaderBoardDetails.
			Host.RunRealTime(() => LeaderBoardManager_LC.LeaderBoardDetails.Any(o => o.uId == "rival-bob"), 10f);
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
			Host.RunUntil(() => Host.TopName == "LevelComplete" && InputController.canInput, 5f);
			Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);

			// Level 3: the rivals near the player's level (not Cid, far ahead) rank with the player's score.
			Host.WinLevel();
			Player.Step(5f);
			Transform content = GameObject.Find(Content).transform;
			// The player's level 3 score is read from the saved profile rather than fixed, since
			// the forced win sets it.
			string mine = UserProfile.instance.GetLevelData(3).LevelScore.ToString();
			// rival-ann's 900000 ranks above the player, rival-bob's 1 below, and rival-cid is not
			// listed.
			Assert.Equal(new[] { "1 900000", "2 " + mine + " me", "3 1" }, Rows(content));
			Assert.Equal("Ann", content.GetChild(0).GetComponent<LeaderBoardContainer>().txt_userName.text);
			Host.Tap("LeaderBoardScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "LevelComplete", 5f);
		}
	}

	[Fact]
	public void TheNameAndAvatarChosenFromThePlayersRowShowOnTheLeaderBoard()
	{
		Transform content = WinLevel1(6000);
		// The player's own row is picked by its uID matching UserProfile.uniqueId, not by its
		// name.
		Transform mine = content.Cast<Transform>().Single(o => o.GetComponent<LeaderBoardContainer>().currentUserDetails.uID == UserProfile.uniqueId);
		Host.RunUntil(() => InputController.canInput, 5f);

		Host.Tap(Content + "/" + mine.name);
		Host.RunUntil(() => Host.TopName == "UserAvatarSelection" && InputController.canInput, 5f);
		Host.Tap("UserAvatarSelection/MainContent/Scroll/Content/avatar_5");
		GameObject.Find("UserAvatarSelection/MainContent/InputField-name").GetComponent<InputField>().text = "Zed Montgomery-Fox";
		Host.Tap("UserAvatarSelection/MainContent/btn-save");
		Host.RunUntil(() => Host.TopName == "LeaderBoardScreen", 5f);

		LeaderBoardContainer row = mine.GetComponent<LeaderBoardContainer>();
		// A name is kept to its first 16 characters as it is typed.
		Assert.Equal("Zed Montgomery-F", row.txt_userName.text);
		// The saved avatar shows on the row, its edit mark is hidden, and the profile's avatarId
		// becomes 5.
		Assert.Equal("avatar_5", row.img_avatar.sprite.name);
		Assert.False(row.img_frame.transform.Find("img-edit").gameObject.activeSelf);
		Assert.Equal(5, UserProfile.avatarId);
	}
}
