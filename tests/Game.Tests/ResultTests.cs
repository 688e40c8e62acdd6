using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle's end: when the result is decided the game core FSM runs EndGameResult, which
	/// shows the result popup and pays the level's award into the profile.
	/// </summary>
	public class ResultTests : GameTest
	{
		[Fact]
		public void DestroyingTheEnemyBaseWinsAndPaysTheStagesCoinsGemsAndItemIntoTheSavedProfile()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.CurrentStage = 2;
			BattleScene scene = StartBattle();

			DestroyTheEnemyBase(scene);

			BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Result);
			Assert.Equal(Localization.instance.Get("txt_Victory"), SceneBuilder.Label(popup, "Title").text);
			Assert.Equal("250", SceneBuilder.Label(popup, "CoinsInfo/Coins").text);
			Assert.Equal("2", SceneBuilder.Label(popup, "GemsInfo/Gems").text);
			Assert.Equal(250, profile.Coins);
			Assert.Equal(2, profile.Gems);
			Assert.Equal("250", PlayerPrefs.GetString("CoinTotal"));
			Assert.Equal(1, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
			// Clearing stage 2 opens stage 3.
			Assert.Equal(3, profile.LevelProgress[1]);
		}

		[Fact]
		public void OnAGermanDeviceReplayingStageOnePaysHalfItsCoins()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Boot();
				UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
				profile.Advance();
				profile.CurrentStage = 1;
				BattleScene scene = StartBattle();

				DestroyTheEnemyBase(scene);

				// Stage 1 awards 150 coins; a replay pays coinsAwardReplayFactor 0.5 of it.
				Assert.Equal(75, profile.Coins);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ReplayingTheLastStageOfTheFinishedGamePaysHalfItsCoins()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			for (int i = 0; i < 12; i++)
				profile.Advance();
			// Both dungeons are cleared; the last stage, 2-6, stays current.
			BattleScene scene = StartBattle();

			DestroyTheEnemyBase(scene);

			// Stage 2-6 awards 1000 coins; a replay pays half of it.
			Assert.Equal(500, profile.Coins);
		}

		[Fact]
		public void WinningAReplayOfStageTwoOfTheClearedFirstDungeonGoesOnToItsStageThree()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			for (int i = 0; i < 6; i++)
				profile.Advance();
			profile.CurrentDungeon = 1;
			profile.CurrentStage = 2;
			BattleScene scene = StartBattle();

			DestroyTheEnemyBase(scene);

			Assert.Equal(1, profile.CurrentDungeon);
			Assert.Equal(3, profile.CurrentStage);
		}

		[Fact]
		public void RunningOutOfTimeLosesWithoutAwardOrProgress()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			BattleScene scene = StartBattle();

			Player.RunFrames(370, 0.5f);

			BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Result);
			Assert.Equal(PlayerWinLose.Lose, scene.Level.PlayerWinLose);
			Assert.Equal(Localization.instance.Get("txt_Fail"), SceneBuilder.Label(popup, "Title").text);
			Assert.Equal(0, profile.Coins);
			Assert.Equal("0", PlayerPrefs.GetString("CoinTotal"));
			Assert.Equal(1, profile.CurrentStage);
			Assert.Equal(1, profile.LevelProgress[1]);
		}

		/// <summary>Destroys the enemy base, which wins the battle, and lets the result come in.</summary>
		static void DestroyTheEnemyBase(BattleScene scene)
		{
			Character enemyBase = scene.Units.EnemyPortal;
			BattleScene.GiveDeathState(enemyBase);
			enemyBase.DealDamage(100000f);
			Player.RunFrames(32, 0.25f);
		}

		/// <summary>The battle, started, with the result popup and the game core FSM's end state.</summary>
		static BattleScene StartBattle()
		{
			BattleScene scene = BattleScene.Build();
			scene.StartGame();
			scene.AddResultPopup();
			Player.RunFrames(4, 0.25f);
			return scene;
		}
	}
}
