// Stand-in for the games-services plug-in (GPGManager, PlayGameServices). authenticate signs in at
// once and raises the success event; submitScore keeps the best per board; unlockAchievement raises
// the unlock event, new only the first time; the screens are only noted.
using System;
using System.Collections.Generic;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;

	internal static void Reset() { authenticationSucceededEvent = null; authenticationFailedEvent = null; unlockAchievementSucceededEvent = null; }
	internal static void SignedIn(string player) => authenticationSucceededEvent?.Invoke(player);
	internal static void Unlocked(string id, bool isNew) => unlockAchievementSucceededEvent?.Invoke(id, isNew);
}

public static class PlayGameServices
{
	public static bool IsSignedIn { get; private set; }
	public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
	public static readonly Dictionary<string, int> Increments = new Dictionary<string, int>();
	public static readonly HashSet<string> Unlocked = new HashSet<string>();
	/// <summary>The screens shown, in order: "leaderboards" or "achievements".</summary>
	public static readonly List<string> Shown = new List<string>();

	internal static void Reset() { IsSignedIn = false; Scores.Clear(); Increments.Clear(); Unlocked.Clear(); Shown.Clear(); }

	public static void authenticate()
	{
		IsSignedIn = true;
		GPGManager.SignedIn("player");
	}

	public static void signOut() => IsSignedIn = false;

	public static void submitScore(string leaderboardId, long score)
	{
		Scores.TryGetValue(leaderboardId, out long best);
		Scores[leaderboardId] = Math.Max(best, score);
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification) =>
		GPGManager.Unlocked(achievementId, Unlocked.Add(achievementId));

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		Increments.TryGetValue(achievementId, out int steps);
		Increments[achievementId] = steps + numSteps;
	}

	public static void showLeaderboards() => Show("leaderboards");
	public static void showAchievements() => Show("achievements");

	static void Show(string screen)
	{
		Shown.Add(screen);
		UnityEngine.Debug.Log("[games-services] " + screen + " shown");
	}
}
