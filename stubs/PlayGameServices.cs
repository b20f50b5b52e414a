// Stand-in for the games-services plug-in (GPGManager, PlayGameServices). authenticate signs in at
// once and raises the success event; submitScore keeps the best per board; unlockAchievement raises
// the unlock event, new only the first time; the screens are only noted. The best scores and the
// unlocks are the player's, kept across launches in a file beside the saved values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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

	static string file;

	/// <summary>The file of the player's scores and unlocks that go with this saved-values file.</summary>
	public static string FileFor(string prefsFile) => Path.ChangeExtension(prefsFile, ".games.txt");

	internal static void Reset(string prefsFile)
	{
		IsSignedIn = false; Scores.Clear(); Increments.Clear(); Unlocked.Clear(); Shown.Clear();
		file = FileFor(prefsFile);
		if (!File.Exists(file)) return;
		foreach (string[] w in File.ReadAllLines(file).Select(l => l.Split(' ')))
			if (w[0] == "unlocked") Unlocked.Add(w[1]);
			else Scores[w[1]] = long.Parse(w[2]);
	}

	static void Save() =>
		UnityEngine.PlayerPrefs.WriteLines(file, Scores.Select(kv => "score " + kv.Key + " " + kv.Value).Concat(Unlocked.Select(id => "unlocked " + id)));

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
		Save();
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		bool isNew = Unlocked.Add(achievementId);
		Save();
		GPGManager.Unlocked(achievementId, isNew);
	}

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
