// Stand-in for the Google Play Games plug-in: the social platform behind Social.Active, where nobody is signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// Sign-in answers "not signed in"; reports and loads that need a signed-in player fail or come back empty.
	/// </summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		/// <summary>
		/// Makes this platform the one Social uses.
		/// </summary>
		public static void Activate()
		{
			Social.Active = Instance;
			Log("activated");
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void SignOut()
		{
			Log("SignOut: nobody was signed in");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Log("ReportProgress " + achievementID + " " + progress + ": not signed in");
			Answer(callback, false);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if(callback != null)
			{
				callback(new IAchievement[0]);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Log("ReportScore " + score + " on " + board + ": not signed in");
			Answer(callback, false);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if(callback != null)
			{
				callback(new IScore[0]);
			}
		}

		public void ShowAchievementsUI()
		{
			Log("ShowAchievementsUI: not signed in");
		}

		public void ShowLeaderboardUI()
		{
			Log("ShowLeaderboardUI: not signed in");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Log("ShowLeaderboardUI " + leaderboardId + ": not signed in");
		}

		static void Answer(Action<bool> callback, bool success)
		{
			if(callback != null)
			{
				callback(success);
			}
		}

		internal static void Log(string message)
		{
			if(DebugLogEnabled)
			{
				Debug.Log("[Play Games] " + message);
			}
		}
	}

	/// <summary>
	/// The player as the platform knows them: never signed in, so the id stays empty.
	/// </summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated
		{
			get { return false; }
		}

		public string id
		{
			get { return string.Empty; }
		}

		public void Authenticate(Action<bool> callback)
		{
			PlayGamesPlatform.Log("Authenticate: no account signs in");
			if(callback != null)
			{
				callback(false);
			}
		}
	}
}
