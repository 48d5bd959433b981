/*
 * Syncs a player's profile, per-level progress and friends' progress between the game and remote
 * storage. Most methods are Unity coroutines that post a form to an endpoint under FBDatabaseURL,
 * parse the JSON reply with MiniJSON into data objects, and write the results into PlayerPrefs,
 * UserProfile and FacebookManager's lists. Calls chain. FBCheckIfUserExistsHelper decides whether
 * the signed-in social id already has an account, then either requests a new identity, which is
 * answered later through WebCallBack_Result, or runs FBGetUserProfileDataHelper, which can in turn
 * start FBGetUserLevelDataHelper. The friend helpers are started once per friend and share counter
 * fields to report when all replies are in, while UpdateCrossPlatformAdsStatus updates a DynamoDB
 * record through Context.
 */
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class DataBaseManager : MonoBehaviour
{
	/// <summary>
	/// Marks the cross-promotion record for gameTitle as downloaded. It needs a known user: while
	/// currentUser is still notFound it runs CheckForLocalUser and calls itself again only when
	/// that lookup finds a user, so a failed lookup ends the attempt with no write.
	/// </summary>
	public void UpdateCrossPlatformAdsStatus(string gameTitle)
	{
		if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.notFound)
		{
			CrossPlatformBannersData data = new CrossPlatformBannersData();
			// Loads the record keyed by the player's uniqueId, with gameTitle as the second key.
			// The callback runs when the load completes, which can be after this method has
			// returned.
			Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, (result) =>
			{
				if (result.Exception == null)
				{
					data = result.Result;
					// A missing record is skipped silently: nothing is saved and the local flag
					// stays as it was.
					if (data != null)
					{
						data.DownloadStatus = 1;
						Context.SaveAsync(data, (result1) =>
						{
							if (result1.Exception != null)
							{
								if (IpAddressManager.instance.blockLoggingData)
									Debug.LogError("UpdateCrossPlatformAdsStatus SaveAsync Exception: " + result1.Exception.Message);
							}
							else
							{
								// The local flag becomes 2 only after the save succeeds, so a
								// failed save leaves it unchanged. For example, gameTitle "X" uses
								// the key "ClickedX".
								PlayerPrefs.SetInt("Clicked" + gameTitle, 2);
							}
						});
					}
				}
				else
				{
					if (IpAddressManager.instance.blockLoggingData)
						Debug.LogError("UpdateCrossPlatformAdsStatus LoadAsync Exception: " + result.Exception.Message);
				}
			});
		}
		else
		{
			StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
			{
				if (obj != IpAddressManager.GameUser.notFound)
					UpdateCrossPlatformAdsStatus(gameTitle);
			}));
		}
	}

	/// <summary>
	/// Fetches the profile for uniqueId and copies currency and usage counters into local storage.
	/// With doGetLevelsDetails true it also restores level-related values and goes on to fetch
	/// per-level data. With false it saves the user XML and fires OnUserGoldDetailFetched(true). A
	/// request error ends the coroutine before either step, so no callback fires.
	/// </summary>
	IEnumerator FBGetUserProfileDataHelper(string uniqueId, bool doGetLevelsDetails = true)
	{
		string url = FBDatabaseURL + "userprofile.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", uniqueId);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			// The reply is read as an object whose keys are field names and whose values are
			// nested objects. Each nested value is written to the field named by the outer key.
			var myObject = Json.Deserialize(www.text) as Dictionary<string, object>;
			UsersProfileData userData = new UsersProfileData();
			foreach (var item in myObject)
			{
				var nestedMyObject = item.Value as Dictionary<string, object>;
				// Every value inside a nested object is assigned in turn, so if one holds several
				// entries, the last one enumerated wins. Outer keys that match no case are
				// ignored.
				foreach (var item1 in nestedMyObject)
				{
					switch (item.Key)
					{
						case "FB_Id":
							userData.FB_Id = item1.Value.ToString();
							break;
						case "LastUnlockedLevel":
							// Numeric fields are parsed with TryParseInt, with 0 passed as its
							// argument.
							userData.LastUnlockedLevel = item1.Value.ToString().TryParseInt(0);
							break;
						case "Gold":
							userData.Gold = item1.Value.ToString().TryParseInt(0);
							break;
						case "FreeGold":
							userData.FreeGold = item1.Value.ToString().TryParseInt(0);
							break;
						case "PurchasedGold":
							userData.PurchasedGold = item1.Value.ToString().TryParseInt(0);
							break;
						case "SpentGold":
							userData.SpentGold = item1.Value.ToString().TryParseInt(0);
							break;
						case "SellType":
							userData.SellType = item1.Value.ToString();
							break;
						case "UserType":
							userData.UserType = item1.Value.ToString();
							break;
						case "Unique_Id":
							userData.Unique_Id = item1.Value.ToString();
							break;
						case "Power1":
							userData.Power1 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power2":
							userData.Power2 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power3":
							userData.Power3 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power4":
							userData.Power4 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power5":
							userData.Power5 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power6":
							userData.Power6 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power7":
							userData.Power7 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power8":
							userData.Power8 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power9":
							userData.Power9 = item1.Value.ToString().TryParseInt(0);
							break;
						case "Power10":
							userData.Power10 = item1.Value.ToString().TryParseInt(0);
							break;
						case "FirstPlayingDay":
							userData.FirstPlayingDay = item1.Value.ToString();
							break;
						case "ShopOpenCount":
							userData.ShopOpenCount = item1.Value.ToString().TryParseInt(0);
							break;
						case "TotalInAppCount":
							userData.TotalInAppCount = item1.Value.ToString().TryParseInt(0);
							break;
						case "EmailId":
							userData.EmailId = item1.Value.ToString();
							break;
						case "TotalRescueCount":
							userData.TotalRescueCount = item1.Value.ToString().TryParseInt(0);
							break;
						case "TotalMultiRescueCount":
							userData.TotalMultiRescueCount = item1.Value.ToString().TryParseInt(0);
							break;
						case "UserOfferId":
							userData.UserOfferId = item1.Value.ToString().TryParseInt(0);
							break;
					}
				}
			}

			UserProfile.ResetCurrency(userData.Gold, false);
			UserProfile.ResetFreeGold(userData.FreeGold, false);
			UserProfile.ResetSpentGold(userData.SpentGold, false);
			UserProfile.ResetPurchasedGold(userData.PurchasedGold, false);
			// Power and rescue counters are written straight into PlayerPrefs under fixed keys,
			// whichever branch follows.
			PlayerPrefs.SetInt("TotalPower1Used", userData.Power1);
			PlayerPrefs.SetInt("TotalPower2Used", userData.Power2);
			PlayerPrefs.SetInt("TotalPower3Used", userData.Power3);
			PlayerPrefs.SetInt("TotalPower4Used", userData.Power4);
			PlayerPrefs.SetInt("TotalPower5Used", userData.Power5);
			PlayerPrefs.SetInt("TotalPower6Used", userData.Power6);
			PlayerPrefs.SetInt("TotalPower7Used", userData.Power7);
			PlayerPrefs.SetInt("TotalPower8Used", userData.Power8);
			PlayerPrefs.SetInt("TotalPower9Used", userData.Power9);
			PlayerPrefs.SetInt("TotalPower10Used", userData.Power10);
			PlayerPrefs.SetInt("TotalMultiRescueCount", userData.TotalMultiRescueCount);
			PlayerPrefs.SetInt("TotalRescueCount", userData.TotalRescueCount);

			// Shop count, in-app count, first playing day, last unlocked level and offer id are
			// restored only on the full path. The gold-only path leaves their local values
			// untouched.
			if (doGetLevelsDetails)
			{
				PlayerPrefs.SetInt("ShopOpenCount", userData.ShopOpenCount);
				PlayerPrefs.SetInt("TotalInAppCount", userData.TotalInAppCount);
				UserProfile.instance.SetPlayingDay(userData.FirstPlayingDay);
				UserProfile.SetLastUnlokedLevel(userData.LastUnlockedLevel);
				SetUserOfferId(userData.UserOfferId);
				// Chains the per-level fetch, which ends by calling CompareServerLevels.
				StartCoroutine(FBGetUserLevelDataHelper(uniqueId));
			}
			else
			{
				// On the gold-only path the updated totals are persisted to the user XML before
				// listeners are told the fetch finished.
				UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);
				if (OnUserGoldDetailFetched != null)
					OnUserGoldDetailFetched(true);
			}
		}
	}

	/// <summary>
	/// Fetches every stored level row for uniqueId and adds each to lstUserServerLevelsData. It
	/// also merges each score into FacebookManager.lstFriendsLevelData, so the player's own scores
	/// sit beside their friends' scores.
	/// </summary>
	IEnumerator FBGetUserLevelDataHelper(string uniqueId)
	{
		string url = FBDatabaseURL + "userlevel.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", uniqueId);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			var myObject = Json.Deserialize(www.text) as Dictionary<string, object>;
			// Level rows sit in a list under "data", and each row has the same nested
			// key-to-object shape as the profile reply.
			if (myObject.ContainsKey("data"))
			{
				var LevelsData = myObject["data"] as List<System.Object>;
				foreach (Dictionary<string, object> item in LevelsData)
				{
					LevelData userData = new LevelData();
					foreach (var item1 in item)
					{
						var nestedMyObject = item1.Value as Dictionary<string, object>;

						foreach (var item2 in nestedMyObject)
						{
							switch (item1.Key)
							{
								case "Unique_Id":
									userData.Unique_Id = item2.Value.ToString();
									break;
								case "FB_Id":
									userData.FB_Id = item2.Value.ToString();
									break;
								case "LevelNo":
									userData.LevelNo = item2.Value.ToString().TryParseInt(0);
									break;
								case "LevelScore":
									userData.LevelScore = item2.Value.ToString().TryParseInt(0);
									break;
								case "LevelRetry":
									userData.LevelRetry = item2.Value.ToString().TryParseInt(0);
									break;
								case "LevelStar":
									userData.LevelStar = item2.Value.ToString().TryParseInt(0);
									break;
								case "LevelType":
									userData.LevelType = item2.Value.ToString();
									break;
								case "RemainingMoves":
									userData.RemainingMoves = item2.Value.ToString().TryParseInt(0);
									break;
								case "CompTime":
									userData.CompTime = item2.Value.ToString();
									break;
								case "StartTime":
									userData.StartTime = item2.Value.ToString();
									break;
								case "LikeStatus":
									userData.LikeStatus = item2.Value.ToString().TryParseInt(0);
									break;
								case "RemainingObjectives":
									userData.RemainingObjectives = item2.Value.ToString();
									break;
								case "StartSession":
									userData.StartSession = item2.Value.ToString().TryParseInt(0);
									break;
								case "EndSession":
									userData.EndSession = item2.Value.ToString().TryParseInt(0);
									break;
								case "MultipalRescue":
									userData.MultipalRescue = item2.Value.ToString().TryParseInt(0);
									break;
								case "TotalCoinsSpend":
									userData.TotalCoinsSpend = item2.Value.ToString().TryParseInt(0);
									break;
								case "TotalSuccessRescue":
									userData.TotalSuccessRescue = item2.Value.ToString().TryParseInt(0);
									break;
								case "TotalUsedBoostPower":
									userData.TotalUsedBoostPower = item2.Value.ToString().TryParseInt(0);
									break;
								case "TotalUsedInGamePower":
									userData.TotalUsedInGamePower = item2.Value.ToString().TryParseInt(0);
									break;
								case "MaxRescueCount":
									userData.MaxRescueCount = item2.Value.ToString().TryParseInt(0);
									break;
								case "CoinBalance":
									userData.CoinBalance = item2.Value.ToString().TryParseInt(0);
									break;
								case "RocketPop":
									userData.RocketPop = item2.Value.ToString();
									break;
								case "ScoopPower":
									userData.ScoopPower = item2.Value.ToString();
									break;
								case "SugarSurge":
									userData.SugarSurge = item2.Value.ToString();
									break;
								case "FreezeBlast":
									userData.FreezeBlast = item2.Value.ToString();
									break;
								case "GlacierMaker":
									userData.GlacierMaker = item2.Value.ToString();
									break;
								case "RainbowPower":
									userData.RainbowPower = item2.Value.ToString();
									break;
								case "PowerPopsicle":
									userData.PowerPopsicle = item2.Value.ToString();
									break;
								case "StripedSlushy":
									userData.StripedSlushy = item2.Value.ToString();
									break;
								case "LifeCoinSpent":
									userData.LifeCoinSpent = item2.Value.ToString().TryParseInt(0);
									break;
								case "FreeCoins":
									userData.FreeCoins = item2.Value.ToString().TryParseInt(0);
									break;
								case "FreePowers":
									userData.FreePowers = item2.Value.ToString().TryParseInt(0);
									break;
								case "FreeRescue":
									userData.FreeRescue = item2.Value.ToString().TryParseInt(0);
									break;
								case "TotalAdSeen":
									userData.TotalAdSeen = item2.Value.ToString().TryParseInt(0);
									break;
								case "TrophyEnabled":
									userData.TrophyEnabled = item2.Value.ToString().TryParseInt(0);
									break;
								case "TrophyStatus":
									userData.TrophyStatus = item2.Value.ToString().TryParseInt(0);
									break;
							}
						}
					}

					// After parsing, FB_Id is overwritten with the current social id. Rows stored
					// under an older id are therefore attributed to the signed-in account and
					// matched against it below.
					userData.FB_Id = FacebookManager.instance.MeId;
					lstUserServerLevelsData.Add(userData);

					// Merges by FB_Id and LevelNo: an existing entry keeps the higher score, and a
					// missing one is added. For example, an existing 1200 and a server 1500 for
					// the same level give 1500, while a server 900 leaves 1200.
					var index = FacebookManager.instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == userData.FB_Id && f.LevelNo == userData.LevelNo);
					if (index > -1)
					{
						if (FacebookManager.instance.lstFriendsLevelData[index].LevelScore < userData.LevelScore)
						{
							FacebookManager.instance.lstFriendsLevelData[index].LevelScore = userData.LevelScore;
						}
					}
					else
					{
						FacebookManager.instance.lstFriendsLevelData.Add(new FriendsLevelData(userData.FB_Id, userData.LevelNo, userData.LevelScore, UserProfile.uniqueId));
					}
				}
			}
		}
		// This runs after failure as well as success, so the comparison still happens with
		// whatever lstUserServerLevelsData already holds.
		CompareServerLevels();
	}

	/// <summary>
	/// Looks up the accounts tied to MeId and picks the login path by comparing MeId with
	/// previousFacebookId. An empty result leads to a new account; otherwise the best existing
	/// account is loaded. In both cases MeId is stored as the previous id at the end.
	/// </summary>
	public IEnumerator FBCheckIfUserExistsHelper(string MeId, string previousFacebookId)
	{
		string url = FBDatabaseURL + "GetFriendsLastUnlockedLevels.php";
		WWWForm form = new WWWForm();
		form.AddField("fbid", MeId);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			var myObject = Json.Deserialize(www.text) as Dictionary<string, object>;
			if (myObject.ContainsKey("data"))
			{
				var usersData = myObject["data"] as List<System.Object>;
				foreach (Dictionary<string, object> item in usersData)
				{
					UsersProfileData userData = new UsersProfileData();
					foreach (var item1 in item)
					{
						var nestedMyObject = item1.Value as Dictionary<string, object>;

						foreach (var item2 in nestedMyObject)
						{
							switch (item1.Key)
							{
								case "Unique_Id":
									userData.Unique_Id = item2.Value.ToString();
									break;
								case "LastUnlockedLevel":
									userData.LastUnlockedLevel = item2.Value.ToString().TryParseInt(0);
									break;
								case "Gold":
									userData.Gold = item2.Value.ToString().TryParseInt(0);
									break;
							}
						}
					}
					// lstProfileData is a shared field: rows are appended here and the list is
					// cleared at the end of this method, so the result relies on the list being
					// empty on entry.
					lstProfileData.Add(userData);
				}
			}
		}
		// Puts the best account first: highest LastUnlockedLevel, then highest Gold. For example,
		// rows (level 40, gold 100) and (level 40, gold 300) sort with the second first, and a
		// level 41 row would beat both. A failed request adds nothing, so the empty-list path
		// follows when the list started empty.
		lstProfileData = lstProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Gold).ToList();
		if (lstProfileData.Count == 0)
		{
			// A first login coming from the default id grants 15 free currency and records it as
			// an analytics source. The IsFirstTimeLoggedIn flag set below stops this grant from
			// repeating.
			if (previousFacebookId == FacebookManager.instance.DefaultId)
			{
				if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn") == 0)
				{
					var randomCurrency = 15;
					UserProfile.AddCurrency(randomCurrency, false, "Free", null);
					GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Source, randomCurrency, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.FacebookLogin);
				}
			}
			else if (MeId != previousFacebookId && previousFacebookId != FacebookManager.instance.DefaultId)
			{
				// A switch between two non-default ids marks the user as changed and resets the
				// gift timer, tournament, star tournament, league and stored tournament progress.
				// The null checks skip controllers that have no instance.
				FacebookManager.instance.isUserChanged = true;
				LevelGiftEventController.Instance.CallOnGiftTimerComplete();
				if (TournamentController.instance != null)
				{
					TournamentController.instance.ResetTournamentData();
				}
				if (StarTournamentController.Instance != null)
				{
					StarTournamentController.Instance.ResetTournamentData();
				}
				if (LeagueManager.Instance != null)
				{
					LeagueManager.Instance.ResetCurrentTournamentDetails();
				}
				UserProfile.instance.DeleteAllProgress_Tournament();
				UserProfile.instance.EndRepeatTournamentEvent();
				UserProfile.instance.EndTrophyTournamentEvent();
			}

			// A changed user gets a full list reset and a fresh profile fetch. Otherwise local
			// levels are tagged with MeId and a new identity is requested, whose id arrives later
			// through WebCallBack_Result.
			if (FacebookManager.instance.isUserChanged)
			{
				ClearAllLists();
				RemoveCognitoId();
				GetUserProfileData();
			}
			else
			{
				SetLocalLevelsFbId(MeId);
				StartCoroutine(FBCreateCognitoId());
			}
			// Each PlayerPrefs write here is mirrored through WebCallBack.Set_StoreData, using the
			// value read back from PlayerPrefs.
			PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
			WebCallBack.instance.Set_StoreData("IsFirstTimeLoggedIn", PlayerPrefs.GetInt("IsFirstTimeLoggedIn").ToString());
			FacebookManager.instance.GetOtherDataAfterVarification();
		}
		else
		{
			// Linking an existing account while on the default id marks the login as a default
			// login and sets PlayerStatus to 1.
			if (previousFacebookId == FacebookManager.instance.DefaultId)
			{
				PlayerPrefs.SetInt("IsDefaultLogin", 1);
				WebCallBack.instance.Set_StoreData("IsDefaultLogin", PlayerPrefs.GetInt("IsDefaultLogin").ToString());
				PlayerPrefs.SetInt("PlayerStatus", 1);
				WebCallBack.instance.Set_StoreData("PlayerStatus", PlayerPrefs.GetInt("PlayerStatus").ToString());
			}
			else if (MeId != previousFacebookId && previousFacebookId != FacebookManager.instance.DefaultId)
			{
				FacebookManager.instance.isUserChanged = true;
				LevelGiftEventController.Instance.CallOnGiftTimerComplete();
				if (TournamentController.instance != null)
				{
					TournamentController.instance.ResetTournamentData();
				}
				if (StarTournamentController.Instance != null)
				{
					StarTournamentController.Instance.ResetTournamentData();
				}
				if (LeagueManager.Instance != null)
				{
					LeagueManager.Instance.ResetCurrentTournamentDetails();
				}
				UserProfile.instance.DeleteAllProgress_Tournament();
				UserProfile.instance.EndRepeatTournamentEvent();
				UserProfile.instance.EndTrophyTournamentEvent();
				PlayerPrefs.SetInt("PlayerStatus", 1);
				WebCallBack.instance.Set_StoreData("PlayerStatus", PlayerPrefs.GetInt("PlayerStatus").ToString());
			}
			// Both paths load a profile with level details. The non-switch path first adopts the
			// top-sorted account's Unique_Id as the local unique id and persists it.
			if (FacebookManager.instance.isUserChanged)
			{
				// ClearAllLists receives the best account's id and gold. The profile fetch then
				// uses UserProfile.uniqueId as it stands after that call.
				ClearAllLists(lstProfileData[0].Unique_Id, lstProfileData[0].Gold);
				StartCoroutine(FBGetUserProfileDataHelper(UserProfile.uniqueId, true));
			}
			else
			{
				SetLocalLevelsFbId(MeId);

				UserProfile.uniqueId = lstProfileData[0].Unique_Id;
				PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
				WebCallBack.instance.Set_StoreData("UserUniqueId", PlayerPrefs.GetString("UserUniqueId")); 
				StartCoroutine(FBGetUserProfileDataHelper(lstProfileData[0].Unique_Id, true));
			}
			FacebookManager.instance.GetOtherDataAfterVarification();
			PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
			WebCallBack.instance.Set_StoreData("IsFirstTimeLoggedIn", PlayerPrefs.GetInt("IsFirstTimeLoggedIn").ToString());
		}
		// Storing MeId as the previous id makes the next call compare against this login. Clearing
		// lstProfileData readies the shared list for the next lookup.
		UserProfile.previousFacebookId = MeId;
		PlayerPrefs.SetString("PreviousFacebookId", UserProfile.previousFacebookId);
		WebCallBack.instance.Set_StoreData("PreviousFacebookId", PlayerPrefs.GetString("PreviousFacebookId"));
		lstProfileData.Clear();
	}

	/// <summary>
	/// Starts identity creation through WebCallBack and yields once with a zero wait. The created
	/// id arrives later in WebCallBack_Result.
	/// </summary>
	IEnumerator FBCreateCognitoId()
	{
		WebCallBack.instance.Create_CognitoIdentity();
		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Receives the created identity and stores it as the unique id, locally and through
	/// WebCallBack. It then sets isInsertedFirstTime before starting the profile insert with false.
	/// </summary>
	public void WebCallBack_Result(string result)
	{
		UserProfile.uniqueId = result;
		PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
		WebCallBack.instance.Set_StoreData("UserUniqueId", PlayerPrefs.GetString("UserUniqueId"));

		UsersProfileData userData = new UsersProfileData(UserProfile.uniqueId, UserProfile.LastUnlokedLevel, UserProfile.CurrencyBalance, FacebookManager.instance.MeId, UserProfile.firstPlayingDay.ToString(), UserProfile.GetShopOpenCount(), UserProfile.GetFreeGold(), UserProfile.GetPurchasedGold(), UserProfile.GetSpentGold(), "0", "N");
		isInsertedFirstTime = true;
		StartCoroutine(FBInsertUserProfileData(false));
	}

	/// <summary>
	/// Fetches one friend's accounts and copies the best account's last level and unique id into
	/// that friend's lstPlayingFriendsData entry. It is started once per friend; the shared
	/// totalFetchedFriendsCounter counts replies, failed ones included, and
	/// OnFriendsLastUnlockedLevelFetched fires when the counter equals totalFriends.
	/// </summary>
	IEnumerator FBGetFriendsLastUnlockedLevelsHelper(string FB_Id, int totalFriends)
	{
		List<FriendsAllData> lstFriendProfileData = new List<FriendsAllData>();
		string url = FBDatabaseURL + "GetFriendsLastUnlockedLevels.php";
		WWWForm form = new WWWForm();
		form.AddField("fbid", FB_Id);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			var myObject = Json.Deserialize(www.text) as Dictionary<string, object>;
			if (myObject.ContainsKey("data"))
			{
				var usersData = myObject["data"] as List<System.Object>;
				foreach (Dictionary<string, object> item in usersData)
				{
					FriendsAllData userData = new FriendsAllData();
					foreach (var item1 in item)
					{
						var nestedMyObject = item1.Value as Dictionary<string, object>;

						foreach (var item2 in nestedMyObject)
						{
							switch (item1.Key)
							{
								case "FB_Id":
									userData.FB_Id = item2.Value.ToString();
									break;
								case "Unique_Id":
									userData.Unique_Id = item2.Value.ToString();
									break;
								case "LastUnlockedLevel":
									userData.LastUnlockedLevel = item2.Value.ToString().TryParseInt(0);
									break;
								case "Gold":
									userData.Gold = item2.Value.ToString().TryParseInt(0);
									break;
							}
						}
					}
					lstFriendProfileData.Add(userData);
				}
			}
		}

		// The counter is incremented after success and failure alike, and this method never resets
		// it. For example, with totalFriends 3 the event fires on the third reply, whatever order
		// the replies arrive in.
		totalFetchedFriendsCounter++;
		lstFriendProfileData = lstFriendProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Gold).ToList();

		if (lstFriendProfileData.Count > 0)
		{
			// Only the top-sorted row is used, matched by its FB_Id; when no playing-friend entry
			// has that id, the result is discarded.
			var index = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == lstFriendProfileData[0].FB_Id);
			if (index > -1)
			{
				FacebookManager.instance.lstPlayingFriendsData[index].LastUnlockedLevel = lstFriendProfileData[0].LastUnlockedLevel;
				FacebookManager.instance.lstPlayingFriendsData[index].uniqueId = lstFriendProfileData[0].Unique_Id;
			}
		}

		if (totalFetchedFriendsCounter == totalFriends)
		{
			if (OnFriendsLastUnlockedLevelFetched != null)
				OnFriendsLastUnlockedLevelFetched();
		}
	}

	/// <summary>
	/// Fetches friends' scores for one level and merges positive ones into lstFriendsLevelData by
	/// Unique_Id and LevelNo, keeping the higher score. The shared fetchedFriendsScoreCounter
	/// counts replies, failed ones included, and completion fires
	/// OnFriendsLevelScoreCompleted(true) and records levelno.
	/// </summary>
	IEnumerator FBGetUserFriendsLevelsScoreHelper(string uid, int levelno, int totalLevelFriends)
	{
		string url = FBDatabaseURL + "GetUserFriendsLevelsScore.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("levelno", levelno);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			var myObject = Json.Deserialize(www.text) as Dictionary<string, object>;
			if (myObject.ContainsKey("data"))
			{
				var usersData = myObject["data"] as List<System.Object>;
				foreach (Dictionary<string, object> item in usersData)
				{
					FriendsLevelData friendData = new FriendsLevelData();
					foreach (var item1 in item)
					{
						var nestedMyObject = item1.Value as Dictionary<string, object>;

						foreach (var item2 in nestedMyObject)
						{
							switch (item1.Key)
							{
								case "FB_Id":
									friendData.FB_Id = item2.Value.ToString();
									break;
								case "Unique_Id":
									friendData.Unique_Id = item2.Value.ToString();
									break;
								case "LevelNo":
									friendData.LevelNo = item2.Value.ToString().TryParseInt(0);
									break;
								case "LevelScore":
									friendData.LevelScore = item2.Value.ToString().TryParseInt(0);
									break;
							}
						}
					}
					// Rows whose parsed score is 0 or less are skipped, so they never create or
					// raise an entry.
					if (friendData.LevelScore > 0)
					{
						// Matching here uses Unique_Id rather than FB_Id, unlike the player's own
						// merge in FBGetUserLevelDataHelper.
						var index = FacebookManager.instance.lstFriendsLevelData.FindIndex(f => f.Unique_Id == friendData.Unique_Id && f.LevelNo == friendData.LevelNo);
						if (index > -1)
						{
							if (FacebookManager.instance.lstFriendsLevelData[index].LevelScore < friendData.LevelScore)
							{
								FacebookManager.instance.lstFriendsLevelData[index].LevelScore = friendData.LevelScore;
							}
						}
						else
						{
							// A new entry takes the friend's social id from lstPlayingFriendsData
							// by unique id, or the row's own FB_Id when that friend is not listed.
							var friendsLevel = FacebookManager.instance.lstPlayingFriendsData.Find(f => f.uniqueId == friendData.Unique_Id);
							FacebookManager.instance.lstFriendsLevelData.Add(new FriendsLevelData(friendsLevel != null ? friendsLevel.id : friendData.FB_Id, friendData.LevelNo, friendData.LevelScore, friendData.Unique_Id));
						}
					}
				}
			}
		}
		// For example, with totalLevelFriends 2 the first reply brings the counter to 1 and does
		// nothing more; the second brings it to 2 and completes.
		fetchedFriendsScoreCounter++;

		if (fetchedFriendsScoreCounter == totalLevelFriends)
		{
			if (OnFriendsLevelScoreCompleted != null)
				OnFriendsLevelScoreCompleted(true);
			// levelno is recorded only on the reply that completes the count, after the event
			// handlers have run.
			FacebookManager.instance.lstFetchedLevelNo.Add(levelno);
		}
	}
}
