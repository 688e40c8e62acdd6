using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Units fighting: an ally's FSM picks its attack once an enemy is in its sight, and the attack
	/// clip's hit (a melee blow or a shot whose ammo flies to the enemy) takes the attack's power
	/// from the unit's config off the enemy's health.
	/// </summary>
	public class CombatTests : GameTest
	{
		[Fact]
		public void AnAllysMeleeBlowTakesItsConfiguredPowerOffTheEnemyInItsSightAndKnocksItBack()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ARMY_DIR + "G01", g01 => BattleScene.Attack<MeleeAttack>(g01, 300f).knockbackDistance = 100f);
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			Player.RunFrame(0.02f);
			Character ally = Spawn(scene, "G01", 0f, UnitOwner.Player);
			Character enemy = Spawn(scene, "E01", 150f, UnitOwner.Enemy);
			PlayMakerFSM fsm = GiveAttackStates(ally, "MELEE_ATTACK", "Melee Attack");
			Knockback knockback = new Knockback();
			knockback.gameObject = SceneBuilder.Target(enemy.gameObject);
			Fsm enemyFsm = enemy.Fsm.Fsm;
			enemyFsm.AddState("Idle");
			enemyFsm.AddState("Knockback", knockback);
			enemyFsm.AddTransition("Idle", Unit.KNOCKDOWN_EVENT_NAME, "Knockback");
			enemyFsm.SetState("Idle");

			Player.RunFrames(2, 0.02f);
			Assert.Equal("Melee Attack", fsm.ActiveStateName);

			// The attack clip's hit event; the seed keeps the 5% critical roll from coming up.
			Random.seed = 1;
			ally.SendMessage("DoMeleeDamage");
			Assert.Equal(150f - 30f, enemy.Hp);
			Assert.Equal("Knockback", enemy.Fsm.ActiveStateName);

			Player.RunFrames(30, 0.02f);
			Assert.Equal(250f, enemy.transform.parent.position.x, 2);
		}

		[Fact]
		public void AnAllysShotFliesToTheEnemyInItsSightTakesItsConfiguredPowerAndGoesBackToTheBulletPool()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			GameObject arrow = new GameObject("Arrow");
			arrow.SetActive(false);
			// Made on the enemy sight layer; FlipAmmo puts it on the shooter's side.
			arrow.layer = (int)CustomLayer.EnemySight;
			arrow.AddComponent<Rigidbody>();
			BoxCollider box = arrow.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(20f, 20f, 400f);
			Bullet bullet = arrow.AddComponent<Bullet>();
			bullet.distance = new Vector2(600f, 0f);
			bullet.speed = 1200f;
			SceneBuilder.Prefab(arrow, "Prefabs/Bullets/Arrow");
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ARMY_DIR + "G02", g02 =>
			{
				RangedAttack ranged = BattleScene.Attack<RangedAttack>(g02, 600f);
				ranged.bulletPrefabs = new[] { arrow };
				ranged.startPositions = new Vector2[0];
			});
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			Player.RunFrame(0.02f);
			Character ally = Spawn(scene, "G02", 0f, UnitOwner.Player);
			Character enemy = Spawn(scene, "E01", 400f, UnitOwner.Enemy);
			PlayMakerFSM fsm = GiveAttackStates(ally, "RANGED_ATTACK", "Ranged Attack");

			Player.RunFrames(2, 0.02f);
			Assert.Equal("Ranged Attack", fsm.ActiveStateName);

			// The attack clip's shot event; the seed keeps the 5% critical roll from coming up.
			Random.seed = 1;
			ally.SendMessage("FireShot");
			SpawnPool bullets = PoolManager.Pools["bullets"];
			Transform shot = bullets.group.GetChild(0);
			Player.RunFrames(5, 0.02f);
			Assert.Equal(150f, enemy.Hp);
			Assert.True(bullets.IsSpawned(shot));

			Player.RunFrames(20, 0.02f);
			Assert.Equal(150f - 40f, enemy.Hp);
			Assert.False(bullets.IsSpawned(shot));
			Assert.False(shot.gameObject.activeSelf);
		}

		[Fact]
		public void AHerosRollingRockCrossesTheStageAndHitsTheEnemyOnIt()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			Player.RunFrame(0.02f);
			Character enemy = Spawn(scene, "E01", 400f, UnitOwner.Enemy);
			// A hero's rock as FlipAmmo leaves it: on the ally sight layer, flying right.
			GameObject stone = new GameObject("Rock");
			stone.layer = (int)CustomLayer.AllySight;
			stone.AddComponent<Rigidbody>();
			BoxCollider box = stone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// Deep enough to reach the lanes' depths (z) from the rock's z of 0.
			box.size = new Vector3(100f, 100f, 600f);
			Rock rock = stone.AddComponent<Rock>();
			SceneBuilder.Wire(rock, "speed", 2760f);
			rock.FlyingDirection = Character.Direction.Right;
			rock.AttackPower = 30f;

			rock.TriggerFire();
			Player.RunFrames(150, 0.02f);

			Assert.Equal(150f - 30f, enemy.Hp);
		}

		[Fact]
		public void AnEnemysRangedHitTakesItsConfiguredPowerOffTheNearestAllyInItsSightNotTheFarthest()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E08", e08 =>
			{
				BattleScene.Attack<RangedAttack>(e08, 600f);
				// An enemy faces the player's side, so its sight reaches toward negative x.
				e08.transform.Find("Colliders/RangedAttackSight").GetComponent<BoxCollider>().center = new Vector3(-300f, 0f, 0f);
			});
			BattleScene.Fighter<Character>(UnitManager.RESOURCE_ARMY_DIR + "G01");
			Player.RunFrame(0.02f);
			Character enemy = Spawn(scene, "E08", 600f, UnitOwner.Enemy);
			Character near = Spawn(scene, "G01", 450f, UnitOwner.Player);
			Character far = Spawn(scene, "G01", 100f, UnitOwner.Player);
			Player.RunFrames(2, 0.02f);

			// The attack clip's hit event; the seed keeps the 5% critical roll from coming up.
			Random.seed = 1;
			enemy.SendMessage("DoRangedDamage");
			Assert.Equal(300f - 20f, near.Hp);
			Assert.Equal(300f, far.Hp);
		}

		/// <summary>
		/// Spawns a unit at level 1 at the given x in the front lane, at a depth of its side's band
		/// there, as a wave or summon does.
		/// </summary>
		static Character Spawn(BattleScene scene, string key, float x, UnitOwner owner)
		{
			Vector3 position = new Vector3(x, 0f, owner == UnitOwner.Player ? 101f : 201f);
			return scene.Units.UnitSpawn(key, position, owner).GetComponentInChildren<Character>();
		}

		/// <summary>
		/// The unit's FSM as its prefab holds it: CheckTarget looks over the unit's sight each physics
		/// step and sends the attack's event, which starts the attack state (its clip).
		/// </summary>
		static PlayMakerFSM GiveAttackStates(Character unit, string attackEvent, string attackState)
		{
			CheckTarget check = new CheckTarget();
			check.gameObject = SceneBuilder.Target(unit.gameObject);
			check.meleeAttackEvent = FsmEvent.GetFsmEvent("MELEE_ATTACK");
			check.rangedAttackEvent = FsmEvent.GetFsmEvent("RANGED_ATTACK");
			PlayMakerFSM fsm = unit.Fsm;
			fsm.Fsm.AddState("Check Target", check);
			fsm.Fsm.AddState(attackState);
			fsm.Fsm.AddTransition("Check Target", attackEvent, attackState);
			fsm.Fsm.SetState("Check Target");
			return fsm;
		}
	}
}
