/*
 * Checks the normal gacha machine's draw end to end. The helper boots with a set coin count,
 * builds the gacha scene with every field the controller reads, taps the normal machine and
 * confirms the popup. Going by the numbers, a draw costs 3000 coins: 3500 leaves 500, while 2999
 * changes nothing. The "CoinTotal" key pair follows the coin count as a string. The drawn unit
 * must be one of the gacha list's keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gacha machines: a confirmed draw charges the machine's price and gives the drawn unit.</summary>
	public class GachaTests : GameTest
	{
		[Fact]
		public void NormalMachineDrawChargesItsCoinsAndAddsTheUnitToTheInventory()
		{
			UserProfile profile = DrawFromTheNormalMachine(3500);

			// 3500 minus 500 left shows a 3000-coin charge.
			Assert.Equal(500, profile.Coins);
			Assert.Equal("500", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
			// Single fails unless the inventory holds exactly one entry, and IsType fails unless
			// that entry is a unit.
			UnitData unit = Assert.IsType<UnitData>(profile.InvData.Values.Single());
			Assert.Contains(unit.Key, ConfigGroup.ArmyUnitConfig.GachaList.Select(def => def.Key));
		}

		[Fact]
		public void DrawIsRefusedWhenTheCoinsAreShort()
		{
			// 2999 coins is one short of the 3000 charge.
			UserProfile profile = DrawFromTheNormalMachine(2999);

			Assert.Equal(2999, profile.Coins);
			Assert.Empty(profile.InvData);
		}

		/// <summary>
		/// Boots with the given coins, opens the gacha scene, taps the normal machine and confirms
		/// the "are you sure" popup.
		/// </summary>
		static UserProfile DrawFromTheNormalMachine(int coins)
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// Coins are set straight on the profile before the scene is built.
			profile.Coins = coins;
			GameObject normalMachine = BuildGotchaScene();

			UICamera.Click(normalMachine);
			// The popup is read without a null check, so a message popup comes up in the
			// short-coins case too.
			UICamera.Click(((MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message)).ConfirmBtn);
			Player.RunFrames(10);
			return profile;
		}

		/// <summary>
		/// The gacha scene: its popups, sound, unit models and the machine screen with its
		/// animation parts. Returns the normal machine's button.
		/// </summary>
		static GameObject BuildGotchaScene()
		{
			// A message popup under the popup root, for the draw's confirmation.
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false));
			SceneBuilder.SoundControl();
			SceneBuilder.UnitModelPrefabs();

			GameObject screen = new GameObject("GotchaUI");
			// Inactive while wiring, so the controller's Awake sees every field set.
			screen.SetActive(false);
			GotchaUIController gotcha = screen.AddComponent<GotchaUIController>();
			UIPanel window = SceneBuilder.Child<UIPanel>(screen, "AnimationWindow");
			window.gameObject.AddComponent<TweenAlpha>();
			SceneBuilder.Wire(gotcha, "panelAnimationWindow", window);
			GameObject machine = SceneBuilder.Child(window.gameObject, "Machine");
			machine.AddComponent<TweenScale>();
			SceneBuilder.Wire(gotcha, "groupMachine", machine.transform);
			SceneBuilder.Wire(gotcha, "spriteGotchaMachineOpened", SceneBuilder.Child<UISprite>(machine, "Opened"));
			SceneBuilder.Wire(gotcha, "animationMachineSpriteList", new List<UISprite> { SceneBuilder.Child<UISprite>(machine, "Body") });
			// An empty list, so the controller has no red covers to animate.
			SceneBuilder.Wire(gotcha, "MachineRedCoverList", new List<UISprite>());
			SceneBuilder.Wire(gotcha, "groupMachineSprites", SceneBuilder.Child(machine, "MachineSprites"));
			SceneBuilder.Wire(gotcha, "groupResourceSprites", SceneBuilder.Child(machine, "ResourceSprites"));
			GameObject glow = SceneBuilder.Child(window.gameObject, "Glow");
			glow.AddComponent<TweenScale>();
			glow.AddComponent<TweenRotation>();
			SceneBuilder.Child<UISprite>(glow, "GlowSprite");
			SceneBuilder.Wire(gotcha, "groupSpriteGlow", glow.transform);
			tk2dSprite speech = SceneBuilder.Child<tk2dSprite>(window.gameObject, "Speech");
			speech.gameObject.AddComponent<TweenPosition>();
			speech.gameObject.AddComponent<tk2dTweenAlpha>();
			SceneBuilder.Wire(gotcha, "spriteSpeech", speech);
			UIWidget stars = SceneBuilder.Child<UIWidget>(window.gameObject, "Stars");
			stars.gameObject.AddComponent<TweenAlpha>();
			stars.gameObject.AddComponent<TweenPosition>();
			SceneBuilder.Wire(gotcha, "groupStar", stars);
			ScienceLabInfoViewer info = SceneBuilder.InfoViewer(window.gameObject, "InfoViewer");
			info.gameObject.AddComponent<TweenScale>();
			info.gameObject.AddComponent<TweenAlpha>();
			SceneBuilder.Wire(gotcha, "panelInfoViewer", info);
			SceneBuilder.Wire(gotcha, "spriteIcon", SceneBuilder.Child<UISprite>(window.gameObject, "Icon"));
			GameObject packageResult = SceneBuilder.Child(window.gameObject, "PackageResult");
			packageResult.AddComponent<TweenAlpha>();
			packageResult.AddComponent<TweenScale>();
			SceneBuilder.Wire(gotcha, "groupResourcePackageResult", packageResult);
			SceneBuilder.Wire(gotcha, "groupResourcePackageIcons", SceneBuilder.Child(packageResult, "Icons"));
			// All five price labels are wired, though only the normal machine is tapped.
			foreach (string price in new[] { "lblNormalPrice", "lblPremiumPrice", "lblResourceBronzePrice", "lblResourceSilverPrice", "lblResourceGoldPrice" })
				SceneBuilder.Wire(gotcha, price, SceneBuilder.Child<UILabel>(screen, price));
			GameObject normalMachine = SceneBuilder.Button(screen, "BtnNormalMachine");
			// The button's click calls NormalGotchaPressed directly.
			normalMachine.AddComponent<UIButton>().onClick.Add(new EventDelegate(gotcha.NormalGotchaPressed));
			SceneBuilder.Wire(gotcha, "btnnormalMachine", normalMachine);
			screen.SetActive(true);

			// One frame after activation lets the new objects start before the click.
			Player.RunFrame();
			return normalMachine;
		}
	}
}
