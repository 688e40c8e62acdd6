using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Items in battle: an enemy's death drops what its BasicItem/DropList roll gives, the hero picks
	/// it up by touch and the battle's end pays it into the profile; a slot item used from its
	/// in-game button takes effect and spends one.
	/// </summary>
	public class ItemTests : GameTest
	{
		[Fact]
		public void AnEnemysDroppedCoinsPickedUpByTheHeroArePaidIntoTheSavedProfileAtTheEnd()
		{
			Boot();
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			BattleScene scene = BattleScene.Build();
			BattleScene.Fighter<Hero>(UnitManager.RESOURCE_ARMY_DIR + "Hero01");
			CoinPrefab();
			scene.StartGame();
			scene.AddResultPopup();
			Player.RunFrames(20, 0.25f);

			// The drop roll is seeded from the game time; at this moment E01's roll gives its coins.
			Character enemy = scene.Units.UnitCounter.EnemySpawnList["Wave01_01_E01"];
			BattleScene.GiveDeathState(enemy);
			enemy.DealDamage(1000f);
			Player.RunFrames(4, 0.25f);
			Coins[] coins = Object.FindObjectsOfType<Coins>();
			Assert.Equal(2, coins.Length);

			// The hero walks onto them.
			scene.Units.SummonedHero.transform.parent.position = coins[0].transform.position;
			Player.RunFrames(2, 0.25f);
			Assert.All(coins, coin => Assert.False(coin.collider.enabled));

			Character enemyBase = scene.Units.EnemyPortal;
			BattleScene.GiveDeathState(enemyBase);
			enemyBase.DealDamage(100000f);
			Player.RunFrames(32, 0.25f);

			// Stage 1 awards 150 coins.
			Assert.Equal(150 + 2, profile.Coins);
			Assert.Equal("152", PlayerPrefs.GetString("CoinTotal"));
		}

		[Fact]
		public void UsingASlotItemFromItsButtonBuffsTheHeroForItsDurationAndSpendsOne()
		{
			Boot();
			ItemData item = new ItemData("CI03", 2);
			BattleScene scene = BattleScene.StartWithSlot(item, out GameObject button);
			Player.RunFrames(4, 0.25f);
			float before = SkillSpeed(scene);

			UICamera.Press(button, true);
			UICamera.Press(button, false);

			// CI03 sets the hero's skill cool-down speed to its affectedValue for 10 seconds.
			Assert.NotNull(scene.Units.SummonedHero.GetComponent<SkillCoolDownBuff>());
			Assert.Equal(50f, SkillSpeed(scene));
			Assert.Equal(1, item.Qty);
			Assert.Equal("1", button.GetComponentsInChildren<UILabel>().Single().text);

			Player.RunFrames(41, 0.25f);
			Assert.Null(scene.Units.SummonedHero.GetComponent<SkillCoolDownBuff>());
			Assert.Equal(before, SkillSpeed(scene));
		}

		[Fact]
		public void ASlotItemIsRefusedUntilItsCoolDownIsOver()
		{
			Boot();
			ItemData item = new ItemData("CI03", 2);
			BattleScene.StartWithSlot(item, out GameObject button);
			Player.RunFrames(4, 0.25f);

			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Player.RunFrames(4, 0.25f);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal(1, item.Qty);

			// CI03's item cool-down is 20 seconds.
			Player.RunFrames(80, 0.25f);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal(0, item.Qty);
		}

		/// <summary>
		/// The coin prefab: a trigger box with a rigidbody, and the item's FSM (its pop-up, auto
		/// collect and pick-up animations are scene data and not run here).
		/// </summary>
		static void CoinPrefab()
		{
			GameObject coin = new GameObject("Coins");
			coin.SetActive(false);
			coin.AddComponent<Rigidbody>();
			BoxCollider box = coin.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(40f, 40f, 1f);
			coin.AddComponent<PlayMakerFSM>();
			coin.AddComponent<Coins>();
			SceneBuilder.Prefab(coin, "Prefabs/Item/Coins");
		}

		/// <summary>The game core FSM's skill cool-down speed, which the skill buttons' timers run at.</summary>
		static float SkillSpeed(BattleScene scene)
		{
			return scene.GameCore.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat("skillCDSpeed").Value;
		}
	}
}
