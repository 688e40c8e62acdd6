using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle's pools, made by UnitManager's preload: a summon effect and a killed enemy go back
	/// to their pool when done, and the next spawn reuses them.
	/// </summary>
	public class PoolTests : GameTest
	{
		[Fact]
		public void AnEnemysSummonEffectGoesBackToTheEffectsPoolWhenItsAnimationEndsAndIsReused()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			scene.StartGame();

			SceneBuilder.RunUntil(() => EnemyCount(scene) == 1, 0.1f);
			SpawnPool effects = PoolManager.Pools["effects"];
			Transform effect = effects.group.GetChild(0);
			Assert.Equal(1, effects.group.childCount);
			Assert.True(effects.IsSpawned(effect));
			Assert.True(effect.gameObject.activeSelf);

			Player.RunFrames(7, 0.1f);
			Assert.Equal(1, EnemyCount(scene));
			Assert.False(effects.IsSpawned(effect));
			Assert.False(effect.gameObject.activeSelf);

			// The next enemy's summon effect is the same instance again, moved to that enemy's feet.
			SceneBuilder.RunUntil(() => EnemyCount(scene) == 2, 0.1f);
			Character second = scene.Units.UnitCounter.EnemySpawnList["Wave01_02_E01"];
			Assert.Equal(1, effects.group.childCount);
			Assert.Equal(second.BodyCollider.transform.position.x, effect.position.x);
			Assert.Equal(second.BodyCollider.transform.position.y - 80f, effect.position.y, 3);
		}

		[Fact]
		public void AKilledEnemyGoesBackToTheEnemyPoolAndTheNextWaveReusesItAtFullHealth()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			scene.Story();
			scene.StartGame();
			SceneBuilder.RunUntil(() => EnemyCount(scene) == 3, 0.1f);
			SpawnPool enemies = PoolManager.Pools["Enemy"];

			Character enemy = scene.Units.UnitCounter.EnemySpawnList["Wave01_01_E01"];
			Transform root = enemy.transform.parent;
			BattleScene.GiveDeathState(enemy);

			enemy.DealDamage(1000f);
			Player.RunFrames(12, 0.1f);
			Assert.False(enemies.IsSpawned(root));
			Assert.False(root.gameObject.activeSelf);
			Assert.False(scene.Units.UnitCounter.EnemySpawnList.ContainsKey("Wave01_01_E01"));

			// Wave 2 is the level's story shot; the next wave comes once its dialog is read.
			BattleScene.ReadDialog(2);
			SceneBuilder.RunUntil(() => scene.Units.UnitCounter.EnemySpawnList.ContainsKey("Wave03_01_E01"), 0.1f);
			Character reused = scene.Units.UnitCounter.EnemySpawnList["Wave03_01_E01"];
			Assert.Same(root, reused.transform.parent);
			Assert.True(root.gameObject.activeSelf);
			Assert.Equal(150f, reused.Hp);
		}

		static int EnemyCount(BattleScene scene)
		{
			return scene.Units.UnitCounter.EnemySpawnList.Count;
		}
	}
}
