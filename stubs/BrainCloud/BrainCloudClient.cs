// Stand-in for the brainCloud game backend client: an in-process server holding players, XP levels, achievements and leaderboards in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

public static class BrainCloudWrapper
{
	public static BrainCloud.BrainCloudClient GetBC() { return BrainCloud.BrainCloudClient.Instance; }
}

namespace BrainCloud
{
	public delegate void SuccessCallback(string jsonResponse, object cbObject);
	public delegate void FailureCallback(int status, int reasonCode, string jsonError, object cbObject);

	public class BrainCloudClient
	{
		public static BrainCloudClient Instance { get; } = new BrainCloudClient();
		public BrainCloudPlayerState PlayerStateService { get; } = new BrainCloudPlayerState();
		public BrainCloudPlayerStatistics PlayerStatisticsService { get; } = new BrainCloudPlayerStatistics();
		public BrainCloudGamification GamificationService { get; } = new BrainCloudGamification();
		public BrainCloudSocialLeaderboard SocialLeaderboardService { get; } = new BrainCloudSocialLeaderboard();

		public bool IsAuthenticated() { return Server.Current != null; }

		// Host side: signs a player in (created on first sign-in, reaching the levels its XP of 0 reaches).
		public static void SignIn(string playerId, string name)
		{
			if (!Server.Players.TryGetValue(playerId, out Server.Player p))
			{
				Server.Players[playerId] = p = new Server.Player { Id = playerId };
				Server.Award(p, int.MinValue);
			}
			p.Name = name;
			Server.Current = p;
		}
		// Host side: signs the current player out; later calls fail.
		public static void SignOut() { Server.Current = null; }
		// Host side: a level reached at that much XP, awarding those achievements.
		public static void SeedLevel(int level, long experience, params string[] achievementIds) { Server.Levels[level] = (experience, achievementIds); }
		// Host side: an achievement's description; extraData is JSON text or null.
		public static void SeedAchievement(string id, string title, string description, string imageUrl, string extraData)
		{
			Server.Achievements[id] = new JsonObject { ["id"] = id, ["title"] = title, ["description"] = description, ["imageUrl"] = imageUrl, ["extraData"] = extraData == null ? null : JsonNode.Parse(extraData) };
		}
	}

	public class BrainCloudPlayerState
	{
		public void GetAttributes(SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p => new JsonObject { ["attributes"] = p.Attributes.DeepClone() });
		}

		public void UpdateAttributes(string jsonAttributes, bool wipeExisting, SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p =>
			{
				if (wipeExisting) p.Attributes.Clear();
				foreach (var kv in JsonNode.Parse(jsonAttributes).AsObject()) p.Attributes[kv.Key] = kv.Value?.DeepClone();
				return new JsonObject { ["attributes"] = p.Attributes.DeepClone() };
			});
		}

		public void UpdatePlayerName(string playerName, SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p => new JsonObject { ["playerName"] = p.Name = playerName });
		}
	}

	public class BrainCloudPlayerStatistics
	{
		public void GetNextExperienceLevel(SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p =>
			{
				int cur = Server.Level(p.Xp);
				var next = Server.Levels.Where(l => l.Key > cur).OrderBy(l => l.Key).Select(l => (l.Key, l.Value.xp)).DefaultIfEmpty((cur, p.Xp)).First();
				return new JsonObject { ["xp_level"] = new JsonObject { ["level"] = next.Item1, ["experience"] = next.Item2 } };
			});
		}

		public void IncrementExperiencePoints(int xpValue, SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p =>
			{
				int from = Server.Level(p.Xp);
				p.Xp += xpValue;
				var rewards = new JsonObject();
				var won = Server.Award(p, from);
				if (won.Count > 0) rewards["playerAchievements"] = new JsonArray(won.Select(a => (JsonNode)a).ToArray());
				return new JsonObject { ["experiencePoints"] = p.Xp, ["experienceLevel"] = Server.Level(p.Xp), ["rewards"] = rewards };
			});
		}
	}

	public class BrainCloudGamification
	{
		public void ReadAchievedAchievements(bool includeMetaData, SuccessCallback success, FailureCallback failure)
		{
			// includeMetaData is ignored: a seeded achievement always comes back whole, and an
			// unseeded one as its id alone.
			Server.Ask(success, failure, p => new JsonObject { ["achievements"] = new JsonArray(p.Achieved.Select(id =>
				Server.Achievements.TryGetValue(id, out JsonObject a) ? a.DeepClone() : new JsonObject { ["id"] = id }).ToArray()) });
		}
	}

	public class BrainCloudSocialLeaderboard
	{
		public enum SortOrder { HIGH_TO_LOW, LOW_TO_HIGH }

		// Entries startIndex to endIndex, both included, as brainCloud pages them.
		public void GetGlobalLeaderboardPage(string leaderboardId, SortOrder sort, int startIndex, int endIndex, bool includeLeaderboardSize, SuccessCallback success, FailureCallback failure)
		{
			// includeLeaderboardSize is ignored, and the reply holds only the board id and its
			// entries.
			Server.Ask(success, failure, p => Page(leaderboardId, sort, i => i >= startIndex && i <= endIndex));
		}

		// The player's own entry with beforeCount entries above and afterCount below; empty when it has no score.
		public void GetGlobalLeaderboardView(string leaderboardId, SortOrder sort, int beforeCount, int afterCount, bool includeLeaderboardSize, SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p =>
			{
				int at = Ranked(leaderboardId, sort).FindIndex(e => e.Key == p.Id);
				return Page(leaderboardId, sort, i => at >= 0 && i >= at - beforeCount && i <= at + afterCount);
			});
		}

		// Keeps the player's best score.
		public void PostScoreToLeaderboard(string leaderboardId, long score, string jsonOtherData, SuccessCallback success, FailureCallback failure)
		{
			Server.Ask(success, failure, p =>
			{
				if (!Server.Boards.TryGetValue(leaderboardId, out var board)) Server.Boards[leaderboardId] = board = new Dictionary<string, long>();
				// The higher score is always kept, even on a board that is read LOW_TO_HIGH.
				board[p.Id] = board.TryGetValue(p.Id, out long old) ? Math.Max(old, score) : score;
				return new JsonObject();
			});
		}

		static List<KeyValuePair<string, long>> Ranked(string id, SortOrder sort)
		{
			if (!Server.Boards.TryGetValue(id, out var board)) return new List<KeyValuePair<string, long>>();
			return board.OrderBy(kv => sort == SortOrder.HIGH_TO_LOW ? -kv.Value : kv.Value).ToList();
		}

		static JsonObject Page(string id, SortOrder sort, Func<int, bool> take)
		{
			var list = new JsonArray();
			var ranked = Ranked(id, sort);
			for (int i = 0; i < ranked.Count; i++)
				if (take(i))
					list.Add(new JsonObject { ["playerId"] = ranked[i].Key, ["name"] = Server.Players[ranked[i].Key].Name, ["score"] = ranked[i].Value, ["rank"] = i + 1 });
			return new JsonObject { ["leaderboardId"] = id, ["leaderboard"] = list };
		}
	}

	// The backend's data; a request is handled when made and answered on a later frame.
	internal static class Server
	{
		internal class Player { public string Id, Name = ""; public long Xp; public JsonObject Attributes = new JsonObject(); public List<string> Achieved = new List<string>(); }

		internal static Dictionary<string, Player> Players;
		internal static Player Current;
		internal static Dictionary<int, (long xp, string[] achievements)> Levels;
		internal static Dictionary<string, JsonObject> Achievements;
		internal static Dictionary<string, Dictionary<string, long>> Boards;

		// Engine.Reset forgets every player, level, achievement and leaderboard.
		static Server() { Reset(); Engine.Resetting += Reset; }

		static void Reset()
		{
			Players = new Dictionary<string, Player>();
			Current = null;
			Levels = new Dictionary<int, (long, string[])>();
			Achievements = new Dictionary<string, JsonObject>();
			Boards = new Dictionary<string, Dictionary<string, long>>();
		}

		// The highest level whose XP is reached; 0 below every level.
		internal static int Level(long xp)
		{
			return Levels.Where(l => l.Value.xp <= xp).Select(l => l.Key).DefaultIfEmpty(0).Max();
		}

		// Grants the achievements of the levels above 'from' that the player's XP reaches; returns the new ones.
		internal static List<string> Award(Player p, int from)
		{
			var won = Levels.Where(l => l.Key > from && l.Value.xp <= p.Xp).OrderBy(l => l.Key)
				.SelectMany(l => l.Value.achievements).Where(a => !p.Achieved.Contains(a)).Distinct().ToList();
			p.Achieved.AddRange(won);
			return won;
		}

		/// <summary>
		/// Every reply passes null as cbObject, because these methods take none. Failure comes only
		/// from having no signed-in player, always with the same 403 status.
		/// </summary>
		internal static void Ask(SuccessCallback success, FailureCallback failure, Func<Player, JsonObject> handle)
		{
			if (Current == null)
			{
				Engine.Later(() => failure?.Invoke(403, 40304, "{\"status\":403,\"reason_code\":40304,\"status_message\":\"No session: sign in first\"}", null));
				return;
			}
			string json = new JsonObject { ["data"] = handle(Current), ["status"] = 200 }.ToJsonString();
			Engine.Later(() => success?.Invoke(json, null));
		}
	}
}
