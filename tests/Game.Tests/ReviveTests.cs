using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Reviving the fallen hero: ReviveManager pauses the battle and offers the revive popup, paid
	/// with a revive potion or, with none, with gems for a potion; confirmed, the hero is back at
	/// full health. With neither, the hero dies without an offer.
	/// </summary>
	public class ReviveTests : GameTest
	{
		[Fact]
		public void ConfirmingTheReviveUsesAPotionAndTheHeroIsBackAtFullHealth()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[ReviveManager.REVIVE_ITEM_KEY].Qty = 1;
			Hero hero = HeroFallsInBattle();

			RevivePopup popup = (RevivePopup)Manager.PopupManager.GetPopupByType(PopupType.Revive);
			Assert.Equal(" x 1", popup.transform.Find("gemNum").GetComponent<UILabel>().text);
			Assert.Equal(0f, Time.timeScale);
			UICamera.Click(popup.transform.Find("Confirm").gameObject);
			Player.RunFrames(30);

			Assert.Equal(0, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[ReviveManager.REVIVE_ITEM_KEY].Qty);
			Assert.Equal(hero.MaxHp, hero.Hp);
			Assert.Equal("Idle", hero.Fsm.ActiveStateName);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void WithoutAPotionConfirmingTheReviveChargesThePotionsFiveGems()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Gems = 5;
			Hero hero = HeroFallsInBattle();

			BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Revive);
			UICamera.Click(popup.transform.Find("Confirm").gameObject);
			Player.RunFrames(30);

			Assert.Equal(0, profile.Gems);
			Assert.Equal("0", PlayerPrefs.GetString("GemTotal"));
			Assert.Equal(0, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[ReviveManager.REVIVE_ITEM_KEY].Qty);
			Assert.Equal(hero.MaxHp, hero.Hp);
			Assert.Equal("Idle", hero.Fsm.ActiveStateName);
		}

		[Fact]
		public void WithNeitherAPotionNorFiveGemsTheHeroDiesWithoutAnOffer()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.Gems = 4;
			Hero hero = HeroFallsInBattle();

			Assert.False(Manager.PopupManager.IsShowing);
			Assert.Equal("Death", hero.Fsm.ActiveStateName);
			Assert.Equal(4, profile.Gems);
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>
		/// The battle with the level's popup root holding the revive popup, once the hero is out (its
		/// FSM leaves for its Death state on GO_TO_HELL); then a blow takes all the hero's health.
		/// </summary>
		static Hero HeroFallsInBattle()
		{
			BattleScene scene = BattleScene.Build();
			RevivePopup popup = SceneBuilder.Popup<RevivePopup>(PopupType.Revive);
			SceneBuilder.Wire(popup, "confirmBtnGO", SceneBuilder.Button(popup.gameObject, "Confirm", true));
			SceneBuilder.Wire(popup, "cancelBtnGO", SceneBuilder.Button(popup.gameObject, "Cancel", true));
			SceneBuilder.Wire(popup, "closeBtnGO", SceneBuilder.Button(popup.gameObject, "Close"));
			SceneBuilder.Fill(popup, "coinNum", "gemNum", "subTitle");
			SceneBuilder.PopupRoot(popup);
			Player.RunFrames(2);
			Hero hero = scene.Units.SummonedHero;
			BattleScene.GiveDeathState(hero);
			hero.DealDamage(hero.MaxHp);
			Player.RunFrames(30);
			return hero;
		}
	}
}
