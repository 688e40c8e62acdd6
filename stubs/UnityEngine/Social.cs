// Stand-in for Unity's engine: the Social API and Game Center platform, where nobody is ever signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
	public interface IScore
	{
		string userID { get; }
		long value { get; }
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public string id { get { return ""; } }
			public bool authenticated { get { return false; } }
			/// <summary>
			/// Nobody is ever signed in here: the stub logs and hands false to the callback, where
			/// Game Center asks the device to sign the player in.
			/// </summary>
			public void Authenticate(Action<bool> callback) { Debug.Log("GameCenter: Authenticate - not signed in"); if (callback != null) callback(false); }
		}
		readonly LocalUser user = new LocalUser();

		public ILocalUser localUser { get { return user; } }
		/// <summary>
		/// The stub drops the progress and always gives the callback false, where Game Center
		/// reports it for the signed-in player.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public void ShowAchievementsUI() { Debug.Log("GameCenter: ShowAchievementsUI - not signed in"); }
		public void ShowLeaderboardUI() { Debug.Log("GameCenter: ShowLeaderboardUI - not signed in"); }
		/// <summary>
		/// The body is empty here; in Unity this sets whether iOS shows its own banner when an
		/// achievement completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active { get { return active ?? (active = new UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
