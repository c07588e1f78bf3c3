// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): a sign-in service and its
// cloud, replaced by a local player. Activate makes Social use it; Authenticate signs the local player in; achievements
// (the ids the host defines, as the Play console would) and scores are kept in a file in Application.persistentDataPath,
// and the Show...UI calls print them; each saved game (description and bytes) is kept in a file there too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadNetworkOnly }

	public class PlayGamesClientConfiguration
	{
		public bool savedGames;

		public class Builder
		{
			bool savedGames;
			public Builder EnableSavedGames() { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { savedGames = savedGames }; }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, AuthenticationError }

	public enum ConflictResolutionStrategy { UseUnmerged }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		string Description { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public string description;
		public TimeSpan playedTime;

		public struct Builder
		{
			string description;
			TimeSpan playedTime;
			public Builder WithUpdatedDescription(string d) { description = d; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan t) { playedTime = t; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { description = description, playedTime = playedTime }; }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	class LocalUser : ILocalUser
	{
		public bool authenticated { get; set; }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
	}

	class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100; } }
		public bool hidden { get; set; }
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public string Filename { get; set; }
		public string Description { get; set; }
	}

	/// <summary>The saved games of the signed-in player, one file each in persistentDataPath.</summary>
	class SavedGameClient : ISavedGameClient
	{
		static string FileOf(string name) { return Path.Combine(Application.persistentDataPath, "savedgame_" + name); }

		/// <summary>
		/// Answers through the callback before returning and ignores source and strategy, while the
		/// plugin answers asynchronously.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!PlayGamesPlatform.Instance.localUser.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
			string f = FileOf(filename);
			callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename, Description = File.Exists(f) ? File.ReadAllLines(f)[0] : string.Empty });
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
		{
			string f = FileOf(metadata.Filename);
			callback(SavedGameRequestStatus.Success, File.Exists(f) ? Convert.FromBase64String(File.ReadAllLines(f)[1]) : new byte[0]);
		}

		/// <summary>
		/// Ignores update.playedTime, which the plugin keeps as the saved game's total time played.
		/// </summary>
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			File.WriteAllLines(FileOf(metadata.Filename), new[] { update.description ?? metadata.Description, Convert.ToBase64String(data) });
			callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = metadata.Filename, Description = update.description });
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>The achievement ids, as the Play console defines them (the host sets them).</summary>
		public static List<string> achievementIds = new List<string>();
		public static bool DebugLogEnabled;
		/// <summary>
		/// Stays null until InitializeInstance, so Activate called before it sets Social.Active to
		/// null; in the plugin, reading Instance creates a platform with the default configuration.
		/// </summary>
		public static PlayGamesPlatform Instance { get; private set; }
		PlayGamesClientConfiguration config;
		LocalUser user = new LocalUser();
		public Dictionary<string, double> progress = new Dictionary<string, double>();
		public Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Instance.config = configuration;
		}

		/// <summary>The achievements' progress and the scores, one a line, kept as the service keeps them.</summary>
		static string KeptFile { get { return Path.Combine(Application.persistentDataPath, "playgames.txt"); } }

		PlayGamesPlatform()
		{
			if (File.Exists(KeptFile))
				foreach (string[] p in File.ReadAllLines(KeptFile).Select(l => l.Split(' ')))
					if (p[0] == "score") scores[p[1]] = long.Parse(p[2]); else progress[p[1]] = double.Parse(p[2], CultureInfo.InvariantCulture);
		}

		void Keep()
		{
			File.WriteAllLines(KeptFile, progress.Select(p => "achievement " + p.Key + " " + p.Value.ToString(CultureInfo.InvariantCulture))
				.Concat(scores.Select(s => "score " + s.Key + " " + s.Value)));
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public ISavedGameClient SavedGame { get { return config != null && config.savedGames ? new SavedGameClient() : null; } }

		public void ReportProgress(string id, double value, Action<bool> callback)
		{
			bool ok = user.authenticated && achievementIds.Contains(id);
			if (ok) { progress[id] = Math.Max(value, progress.TryGetValue(id, out double p) ? p : 0); Keep(); }
			if (callback != null) callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok) { scores[board] = Math.Max(score, scores.TryGetValue(board, out long s) ? s : 0); Keep(); }
			if (callback != null) callback(ok);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(achievementIds.Select(id => (IAchievement)new Achievement { id = id, percentCompleted = progress.TryGetValue(id, out double p) ? p : 0 }).ToArray());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements:");
			foreach (string id in achievementIds) Debug.Log("  " + id + " " + (progress.TryGetValue(id, out double p) ? p : 0).ToString("0") + "%");
		}

		public void ShowLeaderboardUI(string board)
		{
			Debug.Log("Leaderboard " + board + ": " + (scores.TryGetValue(board, out long s) ? s : 0));
		}
	}
}
