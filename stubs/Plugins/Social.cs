// Stand-ins for the sign-in services (GameCenter and Facebook bindings): plain. A local player is
// signed in on request; the scores and achievements the game reports are kept and returned when
// it reads them back; dialogs are recorded.
using System;
using System.Collections.Generic;
using System.Linq;

public enum GameCenterLeaderboardTimeScope
{
	Today,
	Week,
	AllTime
}

public class GameCenterScore
{
	public string category;
	public string playerId;
	public string alias;
	public long value;
	public int rank;
}

public static class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<List<GameCenterScore>> scoresForPlayerIdLoaded;

	internal static void RaiseAuthenticated()
	{
		if (playerAuthenticated != null)
			playerAuthenticated();
	}

	internal static void RaiseScores(List<GameCenterScore> scores)
	{
		if (scoresForPlayerIdLoaded != null)
			scoresForPlayerIdLoaded(scores);
	}
}

public static class GameCenterBinding
{
	public const string LocalPlayer = "local";
	public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	public static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
	public static readonly List<string> shown = new List<string>();
	static bool authenticated;

	/// <summary>Set to false for a device without GameCenter: nobody is signed in.</summary>
	public static bool available = true;

	public static bool isGameCenterAvailable() { return available; }
	public static bool isPlayerAuthenticated() { return authenticated; }

	public static void authenticateLocalPlayer()
	{
		if (authenticated || !available)
			return;
		UnityEngine.Host.Later(() =>
		{
			authenticated = true;
			GameCenterManager.RaiseAuthenticated();
		});
	}

	// Keeps the best score per leaderboard.
	public static void reportScore(long score, string leaderboardId)
	{
		long old;
		if (!scores.TryGetValue(leaderboardId, out old) || score > old)
			scores[leaderboardId] = score;
	}

	public static void reportAchievement(string achievementId, float percentComplete)
	{
		float old;
		if (!achievements.TryGetValue(achievementId, out old) || percentComplete > old)
			achievements[achievementId] = percentComplete;
	}

	public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end)
	{
		// friendsOnly and timeScope are ignored here, and every entry is the local player at rank
		// 1 with one entry per leaderboard. Game Center filters the leaderboard by friends and
		// time scope and ranks the real players.
		List<GameCenterScore> list = scores.Select(s => new GameCenterScore { category = s.Key, playerId = LocalPlayer, alias = LocalPlayer, value = s.Value, rank = 1 }).Skip(start - 1).Take(end - start + 1).ToList();
		UnityEngine.Host.Later(() => GameCenterManager.RaiseScores(list));
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { shown.Add("leaderboard " + timeScope); }
	public static void showAchievements() { shown.Add("achievements"); }

	internal static void Reset()
	{
		authenticated = false;
		available = true;
		scores.Clear();
		achievements.Clear();
		shown.Clear();
	}
}

/// <summary>Facebook: login signs the local player in; posted scores are kept and read back.</summary>
public static class FacebookBinding
{
	/// <summary>Each dialog the game opened, with its options.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();
	public static string playerName = "Local Player";
	static bool session;
	static int bestScore;

	public static bool isSessionValid() { return session; }

	public static void login(Action onLoggedIn)
	{
		UnityEngine.Host.Later(() =>
		{
			session = true;
			onLoggedIn();
		});
	}

	public static void requestMe(Action<string> onName) { UnityEngine.Host.Later(() => onName(playerName)); }
	public static void requestScore(Action<int> onScore) { UnityEngine.Host.Later(() => onScore(bestScore)); }
	public static void requestPicture(Action<UnityEngine.Texture> onPicture) { UnityEngine.Host.Later(() => onPicture(new UnityEngine.Texture2D(50, 50))); }
	public static void postScore(int score) { bestScore = Math.Max(bestScore, score); }
	public static void showDialog(string dialogType, Dictionary<string, string> options) { dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(dialogType, options)); }

	internal static void Reset()
	{
		dialogs.Clear();
		session = false;
		bestScore = 0;
	}
}
