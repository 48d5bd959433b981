// Stand-in for the GameOn tournament service (hosted tournaments with a leaderboard and prizes, spoken to
// over REST). It keeps its state in memory and answers on the next frame (UnityEngine.Player.NextFrame)
// with an IRestResponse<string> whose Content is JSON in the service's shapes:
//   AuthenticatePlayer   {"externalPlayerId","sessionId","playerName"}
//   GetTournaments       {"tournaments":[tournament...]}  tournament = {"tournamentId","title","dateStart",
//                        "dateEnd" (ms since 1970, UTC),"prizeBundles":[{"rankFrom","rankTo","prizeIds":[..],
//                        "title","description","imageUrl"}],"prizes":[{"prizeId","title","description",
//                        "imageUrl","prizeInfoType","dateCreated"}]}
//   EnterTournament      {"matchId","attemptsRemaining"}
//   SubmitScore          {"noop":false}  (a match keeps the best score submitted to it)
//   GetLeaderboard       {"leaderboard":[{"playerName","score","rank","isCurrentPlayer"}]}
//   GetAwardedPrizes     {"awardedPrizes":[{"awardedPrizeId","prizeTitle","description","imageUrl",
//                        "prizeInfoType","status","dateOfExpiration"}]}  (prizes of a tournament that ended)
//   ClaimPrizes          {"externalPlayerId","prizes":[{"status":"CLAIMED","prizeInfoType",...}],
//                        "failedAwardedPrizeIds":[..]}
// There is no tournament unless a test (or the host) sets one with the stand-in-only calls:
//   GameOnService.SetTournament(id, title, startUtc, endUtc, params GameOnService.Prize[] prizes)
//   GameOnService.AddRival(playerName, score)   another player on the tournament's leaderboard
//   GameOnService.EndTournament()               the tournament ends now (the service's clock is the machine's)
//   GameOnService.Reset()                       no tournament, no players
// An error answer (IsError, StatusCode 404/401) comes for an unknown tournament or match and before
// AuthenticatePlayer.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RESTClient;
using UnityEngine;

namespace GameOn
{
	public static class GameOnService
	{
		/// <summary>Stand-in only: a prize for the ranks rankFrom..rankTo.</summary>
		public class Prize
		{
			public string PrizeId;
			public string Title;
			public string Description = string.Empty;
			public string ImageUrl = string.Empty;
			/// <summary>"VENDOR" for a real-world prize, otherwise an in-game one (e.g. "DEVELOPER").</summary>
			public string PrizeInfoType;
			public int RankFrom;
			public int RankTo;

			public Prize(string prizeId, string title, string prizeInfoType, int rankFrom, int rankTo)
			{
				PrizeId = prizeId;
				Title = title;
				PrizeInfoType = prizeInfoType;
				RankFrom = rankFrom;
				RankTo = rankTo;
			}
		}

		class Tournament
		{
			public string Id;
			public string Title;
			public DateTime Start;
			public DateTime End;
			public List<Prize> Prizes = new List<Prize>();
			public Dictionary<string, int> Scores = new Dictionary<string, int>();
			public Dictionary<string, string> Names = new Dictionary<string, string>();
			public HashSet<string> Claimed = new HashSet<string>();
		}

		class Match
		{
			public string TournamentId;
			public string PlayerId;
		}

		static Tournament tournament;
		static readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
		static string playerId;
		static string sessionId;
		static int nextId = 1;

		/// <summary>Stand-in only: the tournament the service runs (replaces any earlier one).</summary>
		public static void SetTournament(string tournamentId, string title, DateTime startUtc, DateTime endUtc, params Prize[] prizes)
		{
			tournament = new Tournament { Id = tournamentId, Title = title, Start = startUtc, End = endUtc };
			tournament.Prizes.AddRange(prizes ?? new Prize[0]);
			matches.Clear();
		}

		/// <summary>Stand-in only: another player with a score on the tournament's leaderboard.</summary>
		public static void AddRival(string playerName, int score)
		{
			if (tournament == null)
				throw new InvalidOperationException("GameOnService.AddRival: set a tournament first");
			string id = "rival-" + (nextId++);
			tournament.Names[id] = playerName;
			tournament.Scores[id] = score;
		}

		/// <summary>Stand-in only: ends the tournament now (its prizes can then be fetched and claimed).</summary>
		public static void EndTournament()
		{
			if (tournament != null && tournament.End > DateTime.UtcNow)
				tournament.End = DateTime.UtcNow;
		}

		/// <summary>Stand-in only: no tournament, no players, no session.</summary>
		public static void Reset()
		{
			tournament = null;
			matches.Clear();
			playerId = null;
			sessionId = null;
		}

		static long Millis(DateTime utc)
		{
			return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		static void Answer(Action<IRestResponse<string>> callback, long status, object body)
		{
			string content = JsonConvert.SerializeObject(body);
			RestResponse<string> response = new RestResponse<string>
			{
				IsError = status >= 400,
				StatusCode = status,
				ErrorMessage = status >= 400 ? content : null,
				Url = "gameon",
				Content = content,
				Data = content,
				Headers = new Dictionary<string, string>()
			};
			if (callback != null)
				Player.NextFrame(() => callback(response));
		}

		static bool Fails(Action<IRestResponse<string>> callback, string wantedTournamentId)
		{
			if (sessionId == null)
			{
				Answer(callback, 401, new Dictionary<string, object> { { "message", "Not authenticated" } });
				return true;
			}
			if (tournament == null || (wantedTournamentId != null && wantedTournamentId != tournament.Id))
			{
				Answer(callback, 404, new Dictionary<string, object> { { "message", "Tournament not found" } });
				return true;
			}
			return false;
		}

		/// <summary>Registers the player on first use and opens a session.</summary>
		public static void AuthenticatePlayer(string externalPlayerId, string playerName, Action<IRestResponse<string>> callback)
		{
			playerId = string.IsNullOrEmpty(externalPlayerId) ? "player-" + (nextId++) : externalPlayerId;
			sessionId = "session-" + (nextId++);
			if (tournament != null)
				tournament.Names[playerId] = playerName ?? string.Empty;
			Answer(callback, 200, new Dictionary<string, object> { { "externalPlayerId", playerId }, { "sessionId", sessionId }, { "playerName", playerName ?? string.Empty } });
		}

		/// <summary>The tournaments open to the player (none when none is set).</summary>
		public static void GetTournaments(Action<IRestResponse<string>> callback)
		{
			if (sessionId == null)
			{
				Fails(callback, null);
				return;
			}
			List<object> list = new List<object>();
			if (tournament != null)
				list.Add(TournamentJson());
			Answer(callback, 200, new Dictionary<string, object> { { "tournaments", list } });
		}

		static Dictionary<string, object> TournamentJson()
		{
			List<object> bundles = tournament.Prizes.Select(p => (object)new Dictionary<string, object> {
				{ "rankFrom", p.RankFrom }, { "rankTo", p.RankTo }, { "prizeIds", new List<string> { p.PrizeId } },
				{ "title", p.Title }, { "description", p.Description }, { "imageUrl", p.ImageUrl } }).ToList();
			List<object> prizes = tournament.Prizes.Select(p => (object)new Dictionary<string, object> {
				{ "prizeId", p.PrizeId }, { "title", p.Title }, { "description", p.Description }, { "imageUrl", p.ImageUrl },
				{ "prizeInfoType", p.PrizeInfoType }, { "dateCreated", Millis(tournament.Start) } }).ToList();
			return new Dictionary<string, object> {
				{ "tournamentId", tournament.Id }, { "title", tournament.Title },
				{ "dateStart", Millis(tournament.Start) }, { "dateEnd", Millis(tournament.End) },
				{ "prizeBundles", bundles }, { "prizes", prizes } };
		}

		/// <summary>One tournament's details, as in GetTournaments.</summary>
		public static void GetTournamentDetails(string tournamentId, Action<IRestResponse<string>> callback)
		{
			if (Fails(callback, tournamentId))
				return;
			Answer(callback, 200, TournamentJson());
		}

		/// <summary>Enters the running tournament; the answer holds the match to submit scores to.</summary>
		public static void EnterTournament(string tournamentId, Action<IRestResponse<string>> callback)
		{
			if (Fails(callback, tournamentId))
				return;
			DateTime now = DateTime.UtcNow;
			if (now < tournament.Start || now >= tournament.End)
			{
				Answer(callback, 400, new Dictionary<string, object> { { "message", "Tournament is not running" } });
				return;
			}
			string matchId = "match-" + (nextId++);
			matches[matchId] = new Match { TournamentId = tournament.Id, PlayerId = playerId };
			if (!tournament.Scores.ContainsKey(playerId))
				tournament.Scores[playerId] = 0;
			Answer(callback, 200, new Dictionary<string, object> { { "matchId", matchId }, { "attemptsRemaining", -1 } });
		}

		/// <summary>Submits a score to a match; the player's best score counts.</summary>
		public static void SubmitScore(string matchId, int score, Action<IRestResponse<string>> callback)
		{
			Match match;
			if (sessionId == null || tournament == null || matchId == null || !matches.TryGetValue(matchId, out match) || match.TournamentId != tournament.Id)
			{
				Answer(callback, 404, new Dictionary<string, object> { { "message", "Match not found" } });
				return;
			}
			int best;
			tournament.Scores.TryGetValue(match.PlayerId, out best);
			bool noop = score <= best;
			if (!noop)
				tournament.Scores[match.PlayerId] = score;
			Answer(callback, 200, new Dictionary<string, object> { { "noop", noop } });
		}

		static List<KeyValuePair<string, int>> Ranking()
		{
			return tournament.Scores.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key == playerId ? 0 : 1).ToList();
		}

		/// <summary>The tournament's leaderboard, best first.</summary>
		public static void GetLeaderboard(string tournamentId, Action<IRestResponse<string>> callback)
		{
			if (Fails(callback, tournamentId))
				return;
			List<object> rows = new List<object>();
			int rank = 0;
			foreach (KeyValuePair<string, int> kv in Ranking())
			{
				rank++;
				string name;
				tournament.Names.TryGetValue(kv.Key, out name);
				rows.Add(new Dictionary<string, object> { { "playerName", name ?? string.Empty }, { "score", kv.Value }, { "rank", rank }, { "isCurrentPlayer", kv.Key == playerId } });
			}
			Answer(callback, 200, new Dictionary<string, object> { { "leaderboard", rows } });
		}

		/// <summary>The prizes the player won in the tournament once it has ended.</summary>
		public static void GetAwardedPrizes(Action<IRestResponse<string>> callback)
		{
			if (sessionId == null)
			{
				Fails(callback, null);
				return;
			}
			List<object> awarded = new List<object>();
			foreach (Prize prize in WonPrizes())
			{
				string awardedId = tournament.Id + ":" + prize.PrizeId;
				awarded.Add(new Dictionary<string, object> {
					{ "awardedPrizeId", awardedId }, { "prizeTitle", prize.Title }, { "description", prize.Description },
					{ "imageUrl", prize.ImageUrl }, { "prizeInfoType", prize.PrizeInfoType },
					{ "status", tournament.Claimed.Contains(awardedId) ? "CLAIMED" : "UNCLAIMED" },
					{ "dateOfExpiration", Millis(tournament.End.AddDays(30)) } });
			}
			Answer(callback, 200, new Dictionary<string, object> { { "awardedPrizes", awarded } });
		}

		static List<Prize> WonPrizes()
		{
			List<Prize> won = new List<Prize>();
			if (tournament == null || DateTime.UtcNow < tournament.End || playerId == null || !tournament.Scores.ContainsKey(playerId))
				return won;
			int rank = Ranking().FindIndex(kv => kv.Key == playerId) + 1;
			won.AddRange(tournament.Prizes.Where(p => rank >= p.RankFrom && rank <= p.RankTo));
			return won;
		}

		/// <summary>Claims awarded prizes; ids not awarded (or claimed already) come back as failed.</summary>
		public static void ClaimPrizes(IEnumerable<string> awardedPrizeIds, Action<IRestResponse<string>> callback)
		{
			if (sessionId == null)
			{
				Fails(callback, null);
				return;
			}
			List<object> claimed = new List<object>();
			List<string> failed = new List<string>();
			List<Prize> won = WonPrizes();
			foreach (string id in awardedPrizeIds ?? new string[0])
			{
				Prize prize = won.Find(p => tournament.Id + ":" + p.PrizeId == id);
				if (prize == null || tournament.Claimed.Contains(id))
				{
					failed.Add(id);
					continue;
				}
				tournament.Claimed.Add(id);
				claimed.Add(new Dictionary<string, object> { { "status", "CLAIMED" }, { "prizeInfoType", prize.PrizeInfoType }, { "prizeInfo", prize.Title }, { "matchId", string.Empty } });
			}
			Answer(callback, 200, new Dictionary<string, object> { { "externalPlayerId", playerId }, { "prizes", claimed }, { "failedAwardedPrizeIds", failed } });
		}
	}
}
