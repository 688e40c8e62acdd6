using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Achievements in the Google store's Android build: a won stage past the one an achievement
	/// names records it in the profile and reports it to the player's game services account, or
	/// keeps the report waiting while nobody is signed in.
	/// </summary>
	public class AchievementTests : GameTest
	{
		public AchievementTests()
		{
			Manager.CurrentStore = Manager.Store.Google.ToString();
			Application.platform = RuntimePlatform.Android;
			// The game services singleton starts afresh with the app.
			typeof(GameServicesManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		[Fact]
		public void WinningTheStageAfterTheOneMapClear001NamesRecordsItAndReportsItToTheSignedInPlayer()
		{
			Boot();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			SignedInPlatform platform = new SignedInPlatform();
			Social.Active = platform;

			WinStage(2);

			Assert.Equal(new[] { "MapClear001" }, Manager.UserProfileManager.LoadAchievementList());
			Assert.Equal(new[] { "achievement_dungeon001_clear 100" }, platform.Reports);
		}

		[Fact]
		public void WithNobodySignedInTheAchievementIsRecordedAndItsReportIsKeptPending()
		{
			Boot();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

			WinStage(1);
			Assert.Empty(Manager.UserProfileManager.LoadAchievementList());
			WinStage(2);

			Assert.Equal(new[] { "MapClear001" }, Manager.UserProfileManager.LoadAchievementList());
			List<string> pending = (List<string>)typeof(GameServicesManager).GetField("queuedPendingAchievements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameServicesManager.Instance);
			Assert.Equal(new[] { "achievement_dungeon001_clear" }, pending);
		}

		/// <summary>What EndGameResult does with a won stage: the profile advances, then the map achievements are checked.</summary>
		static void WinStage(int stage)
		{
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.CurrentStage = stage;
			profile.Advance();
			Manager.AchManager.ProcessMapAchievemnt();
		}

		public override void Dispose()
		{
			Manager.CurrentStore = Manager.Store.Amazon.ToString();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Social.Active = null;
			base.Dispose();
		}

		/// <summary>The device's game services with the player signed in; it keeps the reports it is sent.</summary>
		class SignedInPlatform : ISocialPlatform, ILocalUser
		{
			public readonly List<string> Reports = new List<string>();

			public ILocalUser localUser { get { return this; } }
			public string id { get { return "player-1234"; } }
			public bool authenticated { get { return true; } }
			public void Authenticate(Action<bool> callback) { callback(true); }

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				Reports.Add(achievementID + " " + progress);
				callback(true);
			}

			public void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
			public void ReportScore(long score, string board, Action<bool> callback) { callback(true); }
			public void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
			public void ShowAchievementsUI() { }
			public void ShowLeaderboardUI() { }
		}
	}
}
