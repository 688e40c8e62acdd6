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

			Character enemyBase = scene.Units.EnemyPortal;
			BattleScene.GiveDeathState(enemyBase);
			enemyBase.DealDamage(100000f);
			Player.RunFrames(32, 0.25f);

			BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Result);
			Assert.Equal(Localization.instance.Get("txt_Victory"), SceneBuilder.Label(popup, "Title").text);
			Assert.Equal("250", SceneBuilder.Label(popup, "CoinsInfo/Coins").text);
			Assert.Equal("2", SceneBuilder.Label(popup, "GemsInfo/Gems").text);
			Assert.Equal(250, profile.Coins);
			Assert.Equal(2, profile.Gems);
			Assert.Equal("250", PlayerPrefs.GetString("CoinTotal"));
			Assert.Equal(1, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"].Qty);
			// Stage 2 is the dungeon's last: its progress passes the last stage.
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

				Character enemyBase = scene.Units.EnemyPortal;
				BattleScene.GiveDeathState(enemyBase);
				enemyBase.DealDamage(100000f);
				Player.RunFrames(32, 0.25f);

				// Stage 1 awards 150 coins; a replay pays coinsAwardReplayFactor 0.5 of it.
				Assert.Equal(75, profile.Coins);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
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
