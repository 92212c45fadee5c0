// Stand-in for Google Play Games: never signed in; achievements are locked with 0 steps.
using System;

namespace GooglePlayGames
{
	public class Achievement
	{
		public bool IsUnlocked { get { return false; } }
		public int CurrentSteps { get { return 0; } }
	}

	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate() { return Instance; }

		public bool IsAuthenticated() { return false; }
		public Achievement GetAchievement(string achId) { return new Achievement(); }
		/// <summary>
		/// The callback always gets false here, unlike Play Games, which reports success.
		/// </summary>
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { callback(false); }
	}
}
