using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Facebook.MiniJSON;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	/// <summary>
	/// Taken from PhpServer, so Row reads the same table the server writes.
	/// </summary>
	const string ProfileTable = PhpServer.ProfileTable;

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		string id = UserProfile.uniqueId;
		Assert.True(File.Exists(Path.Combine(folder, UserProfile.instance.userData_XML_Name)));
		Assert.True(File.Exists(Path.Combine(folder, UserProfile.instance.level_XML_Name)));
		int start = UserProfile.CurrencyBalance;

		UserProfile.AddCurrency(50);
		UserProfile.DeductCurrency(30);
		UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 1, LevelScore = 1200, LevelStar = 2 });
		UserProfile.SetLastUnlokedLevel(2);

		// A second boot over the same folder must reload what the first one wrote. Coins go from
		// start to start + 50 - 30 = start + 20, and the 30 taken counts as spent.
		Host.Boot(folder);
		Assert.Equal(id, UserProfile.uniqueId);
		Assert.Equal(start + 20, UserProfile.CurrencyBalance);
		Assert.Equal(30, UserProfile.GetSpentGold());
		Assert.Equal(2, UserProfile.LastUnlokedLevel);
		LevelData level = UserProfile.instance.GetLevelData(1);
		Assert.Equal(1200, level.LevelScore);
		Assert.Equal(2, level.LevelStar);
	}

	[Fact]
	public void ProfileSavedToTheBackEndComesBackFromTheTable()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			UserProfile.AddCurrency(40);
			int synced = UserProfile.CurrencyBalance;
			// The gold is stored as a DynamoDB number attribute, whose N value is a string, so it
			// is compared with the balance's text.
			Host.RunUntil(() => server.Wait() && Row(ProfileTable) != null, 30f);
			Assert.Equal(synced.ToString(), Row(ProfileTable)["Gold"].N);

			// Spent on this device without a sync: the server's balance comes back when the game
			// checks the gold before a purchase.
			UserProfile.DeductCurrency(synced, false);
			bool? fetched = null;
			Action<bool> onFetched = ok => fetched = ok;
			DataBaseManager.OnUserGoldDetailFetched += onFetched;
			try
			{
				DataBaseManager.instance.GetUserGold();
				Host.RunUntil(() => server.Wait() && fetched != null, 30f);
			}
			finally
			{
				DataBaseManager.OnUserGoldDetailFetched -= onFetched;
			}
			Assert.True(fetched.Value);
			Assert.Equal(synced, UserProfile.CurrencyBalance);
		}
	}

	[Fact]
	public void CoinsNeverGoBelowZeroAndOnlyWhatWasTakenCountsAsSpent()
	{
		Host.Boot();
		int balance = UserProfile.CurrencyBalance;

		// Trace: with a balance B, deducting B + 75 stops at 0 and only B counts as spent. The
		// negative add of -10 then leaves 0, with nothing more counted as spent.
		UserProfile.DeductCurrency(balance + 75);
		UserProfile.AddCurrency(-10);

		Assert.Equal(0, UserProfile.CurrencyBalance);
		Assert.Equal(balance, UserProfile.GetSpentGold());
	}

	[Fact]
	public void ServerLevelsKeepTheBestScoreAndUnlockPastThem()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 1, LevelScore = 5000, LevelStar = 3 });
			UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 2, LevelScore = 100, LevelStar = 1 });
			// Local level 1 (5000) beats the server's 900, the server's level 2 (2500) beats the
			// local 100, and level 3 exists only on the server. The merge keeps the higher score
			// of each level and unlocks level 4, one past the furthest level with data.
			server.PutLevel(UserProfile.uniqueId, 1, 900, 1);
			server.PutLevel(UserProfile.uniqueId, 2, 2500, 3);
			server.PutLevel(UserProfile.uniqueId, 3, 1500, 2);
			server.PutProfile(UserProfile.uniqueId, UserProfile.CurrencyBalance, 1);
			// The tenth power's use, counted on another device, is in the row too.
			Dictionary<string, AttributeValue> profile = Row(ProfileTable);
			// Written straight into the table row. After the fetch it must appear in PlayerPrefs
			// as TotalPower10Used.
			profile["Power10"] = new AttributeValue { N = "3" };
			LocalTables.Put(ProfileTable, profile);

			bool? fetched = null;
			Action<bool> onFetched = ok => fetched = ok;
			DataBaseManager.OnUserGoldDetailFetched += onFetched;
			try
			{
				DataBaseManager.instance.GetUserProfileData();
				Host.RunUntil(() => server.Wait() && fetched != null, 30f);
			}
			finally
			{
				DataBaseManager.OnUserGoldDetailFetched -= onFetched;
			}

			Assert.Equal(5000, UserProfile.instance.GetLevelData(1).LevelScore);
			Assert.Equal(3, UserProfile.instance.GetLevelData(1).LevelStar);
			Assert.Equal(2500, UserProfile.instance.GetLevelData(2).LevelScore);
			Assert.Equal(3, UserProfile.instance.GetLevelData(2).LevelStar);
			Assert.Equal(1500, UserProfile.instance.GetLevelData(3).LevelScore);
			Assert.Equal(4, UserProfile.LastUnlokedLevel);
			Assert.Equal(3, PlayerPrefs.GetInt("TotalPower10Used", 0));
		}
	}

	[Fact]
	public void LeaderBoardRivalsAreOtherPlayersWithinReachOfTheFurthestLevel()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			// levelSlotLimit is how far from this player's level a rival may be. The player is at
			// 1, near is at 1 + reach and far is at 2 + reach, so only near qualifies, and the
			// player's own row is not listed.
			int reach = LeaderBoardManager_LC.Instance.levelSlotLimit;
			server.PutProfile(UserProfile.uniqueId, 0, 1);
			server.PutProfile("rival-near", 0, 1 + reach);
			server.PutProfile("rival-far", 0, 2 + reach);

			bool fetched = false;
			Action onFetched = () => fetched = true;
			DataBaseManager.OnReferenceUserForLeaderBoardFetched += onFetched;
			try
			{
				DataBaseManager.instance.CheckExistingUserLastUnlockedLevel();
				Host.RunUntil(() => fetched, 5f);
			}
			finally
			{
				DataBaseManager.OnReferenceUserForLeaderBoardFetched -= onFetched;
			}
			Assert.Equal(new[] { "rival-near" }, LeaderBoardManager_LC.Instance.ReferenceUserList.Select(o => o.UniqueId));
		}
	}

	[Fact]
	public void WithoutAServerTheGoldCheckAnswersAtOnceAndLeavesTheBalance()
	{
		Host.Boot();
		// The URL is cleared after boot. The handler is removed before the asserts, so the answer
		// must come during GetUserGold itself; otherwise fetched stays null and .Value throws.
		Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
		int balance = UserProfile.CurrencyBalance;
		bool? fetched = null;
		Action<bool> onFetched = ok => fetched = ok;
		DataBaseManager.OnUserGoldDetailFetched += onFetched;
		try
		{
			DataBaseManager.instance.GetUserGold();
		}
		finally
		{
			DataBaseManager.OnUserGoldDetailFetched -= onFetched;
		}
		Assert.False(fetched.Value);
		Assert.Equal(balance, UserProfile.CurrencyBalance);
	}

	[Fact]
	public void AProfileFileThatCannotBeReadStartsAfreshUnderTheSamePlayerId()
	{
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		string id = UserProfile.uniqueId;
		UserProfile.SetLastUnlokedLevel(3);
		// After the file is overwritten with unreadable text, the next boot must keep the player
		// id but reset the level to 1 and the coins to startCoins.
		File.WriteAllText(Path.Combine(folder, UserProfile.instance.userData_XML_Name), "not a profile");

		Host.Boot(folder);

		Assert.Equal(id, UserProfile.uniqueId);
		Assert.Equal(1, UserProfile.LastUnlokedLevel);
		Assert.Equal(UserProfile.instance.startCoins, UserProfile.CurrencyBalance);
	}

	static Dictionary<string, AttributeValue> Row(string table)
	{
		// Returns the first row whose Unique_Id string is this player's id, or null when none
		// exists yet. The RunUntil waits above rely on that null.
		return LocalTables.Items(table).FirstOrDefault(o => o["Unique_Id"].S == UserProfile.uniqueId);
	}
}
