// Stands in for the Google Play Game Services plugin (PlayGameServices, GPGManager's events,
// GPGScore, GPGLeaderboardTimeScope, GPGToastPlacement). authenticate signs the local player in;
// submitScore keeps the player's best score per leaderboard in <data folder>/gpg-scores.json and
// loadScoresForLeaderboard answers it as the board's rows; showLeaderboards prints every board.
// The rest prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Facebook.MiniJSON;

public enum GPGLeaderboardTimeScope { Unknown, Today, ThisWeek, AllTime }

public enum GPGToastPlacement { Top, Bottom, Center }

public class GPGScore
{
	public GPGScore(long rank, string displayName, long value)
	{
		this.rank = rank;
		this.displayName = displayName;
		this.value = value;
		formattedScore = value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public long rank { get; private set; }
	public string displayName { get; private set; }
	public long value { get; private set; }
	public string formattedScore { get; private set; }
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;

	internal static void SignedIn(string playerId)
	{
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}

	internal static void ScoresLoaded(List<GPGScore> scores)
	{
		if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores);
	}
}

public static class PlayGameServices
{
	public const string kPlayerName = "Player";
	static bool sSignedIn;

	internal static void Restart()
	{
		sSignedIn = false;
	}

	public static bool isSignedIn()
	{
		PluginHost.Check();
		return sSignedIn;
	}

	/// <summary>
	/// Sign-in here always succeeds at once and raises the success event inside this call, unlike
	/// the plugin, whose sign-in is asynchronous and can fail.
	/// </summary>
	public static void authenticate()
	{
		PluginHost.Check();
		sSignedIn = true;
		Debug.Log("PlayGameServices: signed in as " + kPlayerName);
		GPGManager.SignedIn(kPlayerName);
	}

	public static void submitScore(string leaderboardId, long score)
	{
		Dictionary<string, object> best = Load();
		object old;
		if (!best.TryGetValue(leaderboardId, out old) || (long)old < score)
		{
			best[leaderboardId] = score;
			File.WriteAllText(PluginHost.DataFile("gpg-scores.json"), Json.Serialize(best));
		}
		Debug.Log("PlayGameServices.submitScore " + leaderboardId + " " + score);
	}

	/// <summary>
	/// timeScope, isSocial and personalWindow are ignored here; only the local player's stored best
	/// comes back, ranked 1, where the plugin honours them.
	/// </summary>
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		List<GPGScore> scores = new List<GPGScore>();
		object best;
		if (Load().TryGetValue(leaderboardId, out best))
		{
			scores.Add(new GPGScore(1, kPlayerName, (long)best));
		}
		GPGManager.ScoresLoaded(scores);
	}

	static Dictionary<string, object> Load()
	{
		string path = PluginHost.DataFile("gpg-scores.json");
		return File.Exists(path) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(path)) : new Dictionary<string, object>();
	}

	public static void enableDebugLog(bool shouldEnable)
	{
		Debug.Log("PlayGameServices.enableDebugLog " + shouldEnable);
	}

	public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset)
	{
		Debug.Log("PlayGameServices.setWelcomeBackToastSettings " + placement + " " + offset);
	}

	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
	{
		Debug.Log("PlayGameServices.setAchievementToastSettings " + placement + " " + offset);
	}

	public static void showLeaderboards()
	{
		Debug.Log("PlayGameServices.showLeaderboards");
		foreach (KeyValuePair<string, object> board in Load())
			Debug.Log("  " + board.Key + ": 1. " + kPlayerName + " " + board.Value);
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Debug.Log("PlayGameServices.unlockAchievement " + achievementId);
	}
}
