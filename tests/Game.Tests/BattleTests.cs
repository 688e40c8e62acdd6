using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle level ("InGame") as its scene holds it: the game core with its managers, the
	/// in-game panel and the stage background, with the unit, floor and effect prefabs it loads.
	/// </summary>
	internal class BattleScene
	{
		public GameObject GameCore;
		public UnitManager Units;
		public WaveResolver Waves;
		public MPGenerator MP;
		public LevelManager Level;

		public static BattleScene Build()
		{
			UnitPrefab<Character>(UnitManager.RESOURCE_ARMY_DIR + "PortalA");
			UnitPrefab<Hero>(UnitManager.RESOURCE_ARMY_DIR + "Hero01");
			UnitPrefab<Character>(UnitManager.RESOURCE_ARMY_DIR + "G01");
			UnitPrefab<Character>(UnitManager.RESOURCE_ENEMY_DIR + "UDummy");
			UnitPrefab<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			UnitPrefab<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E08");
			FloorPrefab("Prefabs/BG/floor_plain01");
			FloorPrefab("Prefabs/BG/floor_plain02");

			// The battle level; it brings no objects of its own, so they are built after the load.
			Player.LoadLevel("InGame");
			BattleScene scene = new BattleScene();
			new GameObject("StageBG").AddComponent<BoxCollider>().size = new Vector3(5120f, 520f, 1f);
			SceneBuilder.SoundControl();

			GameObject core = new GameObject("GameCore");
			core.SetActive(false);
			scene.GameCore = core;
			GameTimer gameTimer = SceneBuilder.Child<GameTimer>(core, "Timer");
			core.AddComponent<PlayMakerFSM>();
			core.AddComponent<ItemManager>();
			core.AddComponent<EnvManager>();
			core.AddComponent<DropItemsManager>();
			scene.Waves = core.AddComponent<WaveResolver>();
			core.AddComponent<ReviveManager>();
			scene.MP = core.AddComponent<MPGenerator>();
			scene.Level = core.AddComponent<LevelManager>();
			scene.Units = core.AddComponent<UnitManager>();

			GameObject panel = new GameObject("InGamePanel");
			panel.SetActive(false);
			InGamePanel inGamePanel = panel.AddComponent<InGamePanel>();
			SceneBuilder.Fill(inGamePanel, "stageLabel", "timeLeftLabel");
			SceneBuilder.Wire(inGamePanel, "gameTimer", gameTimer);
			SceneBuilder.Wire(inGamePanel, "levelManager", scene.Level);
			SceneBuilder.Wire(inGamePanel, "waveResolver", scene.Waves);
			SceneBuilder.Wire(inGamePanel, "summonEffect", EffectPrefab("SummonEffect", 0.5f));
			ProgressBar progress = SceneBuilder.Child<ProgressBar>(panel, "ProgressBar");
			SceneBuilder.Fill(progress, "waveBar");

			SceneBuilder.Wire(scene.Units, "inGamePanel", inGamePanel);
			SceneBuilder.Wire(scene.Units, "progressBar", progress);
			SceneBuilder.Wire(scene.Units, "playerObjectParent", SceneBuilder.Child(core, "PlayerUnits"));
			SceneBuilder.Wire(scene.Units, "enemyObjectParent", SceneBuilder.Child(core, "EnemyUnits"));
			panel.SetActive(true);
			core.SetActive(true);
			return scene;
		}

		/// <summary>
		/// What the level's story shots play on: the main camera, the popup root with the dialog popup,
		/// and the director's actor FSM prefab. The director looks for the game core when a level has
		/// loaded; it is told again once the core is built.
		/// </summary>
		public void Story()
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraMove>();
			SceneBuilder.PopupRoot(SceneBuilder.DialogPopup());
			Manager.DramaDirector.OnLevelWasLoaded(Application.loadedLevel);
			SceneBuilder.Wire(Manager.DramaDirector, "actorFSMPrefab", ActorPrefab());
		}

		/// <summary>
		/// Reads the shown dialog to its end: each line, once shown, closed with the confirm button.
		/// Gives the lines read.
		/// </summary>
		public static string[] ReadDialog(int lines)
		{
			BasicPopup dialog = Manager.PopupManager.GetPopupByType(PopupType.Dialog);
			string[] read = new string[lines];
			for (int i = 0; i < lines; i++)
			{
				Player.RunFrames(60, 1f / 30f);
				read[i] = SceneBuilder.Label(dialog, "Message").text;
				UICamera.Click(dialog.transform.Find("Confirm").gameObject);
			}
			Player.RunFrames(30);
			return read;
		}

		/// <summary>
		/// The game core FSM's start: StartInGame runs the game timer and the MP generator, then the
		/// waves start.
		/// </summary>
		public void StartGame()
		{
			PlayMakerFSM fsm = GameCore.GetComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Start Game", StartAction());
			fsm.Fsm.SetState("Start Game");
			Waves.StartWave();
		}

		/// <summary>The game core FSM's StartInGame, on the scene's game timer and MP generator.</summary>
		public StartInGame StartAction()
		{
			StartInGame start = new StartInGame();
			start.spawnTimerObject = SceneBuilder.Target(GameCore.transform.Find("Timer").gameObject);
			start.mpGeneratorObject = SceneBuilder.Target(GameCore);
			return start;
		}

		/// <summary>
		/// The unit's FSM as the unit prefabs hold it: on GO_TO_HELL it leaves for its Death state,
		/// where GoToHell runs.
		/// </summary>
		public static void GiveDeathState(Character unit)
		{
			GoToHell death = new GoToHell();
			death.gameObject = SceneBuilder.Target(unit.gameObject);
			PlayMakerFSM fsm = unit.transform.parent.Find("FSM").GetComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Idle");
			fsm.Fsm.AddState("Death", death);
			fsm.Fsm.AddTransition("Idle", Unit.DEATH_EVENT_NAME, "Death");
			fsm.Fsm.SetState("Idle");
		}

		/// <summary>
		/// The in-game slot bar with its friend button; its FSM runs InGameSlotSetup (copies of the raw
		/// summon, skill and item buttons for the profile's in-game slots in the slot group) and
		/// InGameSlotControl (their presses and the friend button's). Returns the slot group.
		/// </summary>
		public GameObject SlotBar()
		{
			GameObject summon = RawSlotButton<InGameSummonButton>("SummonButton", "mpLabel");
			GameObject skill = RawSlotButton<InGameSkillButton>("SkillButton", "spLabel");
			GameObject item = RawSlotButton<InGameItemButton>("ItemButton", "label");
			GameObject bar = new GameObject("SummonControl");
			GameObject group = SceneBuilder.Child(bar, "Slots");
			InGameFriendButton friendButton = SceneBuilder.Button(bar, "FriendButton").AddComponent<InGameFriendButton>();
			SceneBuilder.Fill(friendButton, "spIcon", "spBG", "lblName", "messageBoxTweenAlpha");
			SceneBuilder.Wire(friendButton, "unitIcon", new[] { SceneBuilder.Child<UISprite>(bar, "Unit1"),
				SceneBuilder.Child<UISprite>(bar, "Unit2"), SceneBuilder.Child<UISprite>(bar, "Unit3") });
			Player.RunFrame();

			InGameSlotSetup setup = new InGameSlotSetup();
			setup.UnitManagerObject = SceneBuilder.Target(GameCore);
			setup.slotButtonGroup = SceneBuilder.Target(group);
			setup.rawSlotButton = new[] { SceneBuilder.Target(summon), SceneBuilder.Target(skill), SceneBuilder.Target(item) };
			InGameSlotControl control = new InGameSlotControl();
			control.UnitManagerObject = SceneBuilder.Target(GameCore);
			control.slotButtonGroup = SceneBuilder.Target(group);
			control.friendButton = friendButton;
			PlayMakerFSM fsm = bar.AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Slot Control", setup, control);
			fsm.Fsm.SetState("Slot Control");
			return group;
		}

		/// <summary>
		/// Puts the unit or item in the inventory and in the first in-game slot, as the selection menu
		/// does, builds the battle with the slot bar and starts the game. Gives the first slot's button.
		/// </summary>
		public static BattleScene StartWithSlot(BaseData slot, out GameObject button)
		{
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.AddInvData(slot);
			profile.SelectedInGameSlot.Add(slot);
			BattleScene scene = Build();
			button = scene.SlotBar().transform.GetChild(0).gameObject;
			scene.StartGame();
			return scene;
		}

		/// <summary>
		/// The battle for a hero's skill: the skill in the first in-game slot, the hero as a fighter
		/// with its special attacks and its FSM's "Special Attack" state, and, after a first frame, an
		/// E01 fighter spawned 200 in front of the hero at a depth of the enemies' band in the front lane.
		/// </summary>
		public static BattleScene HeroSkillAgainstAnEnemy(string skill, out Character enemy)
		{
			Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot.Add(new SkillData(skill));
			BattleScene scene = Build();
			HeroWithSpecialAttacks();
			Fighter<Character>(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			Player.RunFrame(0.02f);
			Hero hero = scene.Units.SummonedHero;
			GiveSpecialAttackState(hero);
			Vector3 at = hero.transform.parent.position;
			enemy = scene.Units.UnitSpawn("E01", new Vector3(at.x + 200f, at.y, 201f), UnitOwner.Enemy).GetComponentInChildren<Character>();
			return scene;
		}

		/// <summary>A raw slot button prefab: its icon, cool-down layer, frame, glow and count label.</summary>
		static GameObject RawSlotButton<T>(string name, string countLabel) where T : InGameSlotButton
		{
			GameObject raw = new GameObject(name);
			raw.SetActive(false);
			raw.AddComponent<BoxCollider>();
			SceneBuilder.Fill(raw.AddComponent<T>(), "icon", "coolDownLayer", "buttonFrame", "glowBG", countLabel);
			return SceneBuilder.Prefab(raw, "Prefabs/UI/" + name);
		}

		/// <summary>
		/// The level's popup root with the result popup, and the game core FSM's end state: on
		/// GAME_END it runs EndGameResult.
		/// </summary>
		public void AddResultPopup()
		{
			GameObject prefab = new GameObject("ResultPopup");
			prefab.SetActive(false);
			prefab.AddComponent<UIPanel>();
			ResultPopup result = prefab.AddComponent<ResultPopup>();
			SceneBuilder.Wire(result, "resultTitleLabel", SceneBuilder.Child<UILabel>(prefab, "Title"));
			SceneBuilder.Fill(result, "tk2dBG", "victoryInfo", "Fire_Effect", "itemTable");
			UILabel getCoin = SceneBuilder.Child<UILabel>(prefab, "GetCoin");
			getCoin.gameObject.AddComponent<TweenAlpha>().enabled = false;
			SceneBuilder.Wire(result, "getCoinLabel", getCoin);
			GameObject coins = SceneBuilder.Child(prefab, "CoinsInfo");
			GameObject gems = SceneBuilder.Child(prefab, "GemsInfo");
			GameObject buttons = SceneBuilder.Child(prefab, "Buttons");
			foreach (GameObject group in new[] { coins, gems, buttons })
			{
				group.AddComponent<UIPanel>();
				group.AddComponent<TweenAlpha>().enabled = false;
			}
			SceneBuilder.Wire(result, "coinsInfo", coins.transform);
			SceneBuilder.Wire(result, "gemsInfo", gems.transform);
			SceneBuilder.Wire(result, "buttonObject", buttons.transform);
			SceneBuilder.Wire(result, "coinLabels", new[] { SceneBuilder.Child<UILabel>(coins, "Coins"), SceneBuilder.Child<UILabel>(gems, "Gems") });
			ResultItem item = SceneBuilder.Child<ResultItem>(prefab, "ItemIcon");
			SceneBuilder.Fill(item, "itemIcon", "qtyLabel", "rankBase");
			SceneBuilder.Wire(result, "iconPrefab", item);
			SceneBuilder.Prefab(prefab, "Prefabs/Popup/ResultPopup");
			GameObject root = SceneBuilder.PopupRoot(result);

			EndGameResult end = new EndGameResult();
			end.spawnTimerObject = SceneBuilder.Target(GameCore.transform.Find("Timer").gameObject);
			end.mpGeneratorObject = SceneBuilder.Target(GameCore);
			end.resultPanelObject = SceneBuilder.Target(root);
			end.sendEvent = HutongGames.PlayMaker.FsmEvent.GetFsmEvent("RESULT_CLOSED");
			HutongGames.PlayMaker.Fsm fsm = GameCore.GetComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Game End", end);
			fsm.AddTransition("Start Game", "GameCore/GAME_END", "Game End");
		}

		/// <summary>
		/// Puts a fighting unit's prefab in place of Build's plain one (after Build, before the first
		/// frame, when UnitManager preloads and spawns): a Rigidbody on the body, whose collider is on
		/// the ally body layer (a spawn flips it for the enemy side), so sights and ammo find the unit.
		/// equip adds the rest the prefab holds. Also sets the project's layer matrix: a side's sights
		/// and ammo meet only the other side's bodies.
		/// </summary>
		public static void Fighter<T>(string path, Action<T> equip = null) where T : Character
		{
			GameObject root = SceneBuilder.UnitObject<T>(path.Substring(path.LastIndexOf('/') + 1));
			Transform body = root.transform.Find("Body");
			body.gameObject.AddComponent<Rigidbody>();
			body.Find("Colliders/Body").gameObject.layer = (int)CustomLayer.AllyBody;
			if (equip != null)
				equip(body.GetComponent<T>());
			SceneBuilder.Prefab(root, path);
			for (int layer = 0; layer < 32; layer++)
			{
				Physics.IgnoreLayerCollision((int)CustomLayer.AllySight, layer, layer != (int)CustomLayer.EnemyBody);
				Physics.IgnoreLayerCollision((int)CustomLayer.EnemySight, layer, layer != (int)CustomLayer.AllyBody);
			}
		}

		/// <summary>
		/// An attack on a fighter's body, with no effects or sounds, and the sight it keeps its
		/// targets in: a trigger box reaching the given distance in front, across the depths (z) the
		/// units of a lane stand at.
		/// </summary>
		public static A Attack<A>(Character unit, float reach) where A : PlayerAction
		{
			GameObject sight = SceneBuilder.Child(unit.transform.Find("Colliders").gameObject, typeof(A).Name + "Sight");
			sight.layer = (int)CustomLayer.AllySight;
			BoxCollider box = sight.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(reach / 2f, 0f, 0f);
			box.size = new Vector3(reach, 160f, 400f);
			A attack = unit.gameObject.AddComponent<A>();
			SceneBuilder.Wire(attack, "sight", sight.AddComponent<PhysicsEventDispatcher>());
			attack.hitEffects = new GameObject[0];
			attack.effectPrefabs = new GameObject[0];
			attack.sfxClips = new AudioClip[0];
			return attack;
		}

		/// <summary>
		/// The hero's prefab as a fighter with its special attacks, one per spIndex (each reaching 400
		/// in front), in the pool DoHeroSPAttack takes them from, and the one-second "SPnn" clip each
		/// plays.
		/// </summary>
		static void HeroWithSpecialAttacks()
		{
			Fighter<Hero>(UnitManager.RESOURCE_ARMY_DIR + "Hero01", hero =>
			{
				SkeletonAnimation skeleton = hero.GetComponent<SkeletonAnimation>();
				skeleton.skeletonData = new Spine.SkeletonData();
				SpecialAttack[] attacks = new SpecialAttack[3];
				for (int i = 0; i < attacks.Length; i++)
				{
					attacks[i] = Attack<SpecialAttack>(hero, 400f);
					skeleton.skeletonData.Animations.Add(new Spine.Animation("SP" + (i + 1).ToString("00"), 1f));
				}
				SpecialAttackPool pool = hero.gameObject.AddComponent<SpecialAttackPool>();
				SceneBuilder.Wire(pool, "specialAttacks", attacks);
				SceneBuilder.Wire(pool, "effectPrefabs", new GameObject[0]);
			});
		}

		/// <summary>
		/// The hero's FSM as its prefab holds it: on START_SPECIAL_ATTACK its "Special Attack" state
		/// plays the pending skill's clip (DoSpecialAttack), then it is back in Idle.
		/// </summary>
		static void GiveSpecialAttackState(Hero hero)
		{
			DoSpecialAttack special = new DoSpecialAttack();
			special.gameObject = SceneBuilder.Target(hero.gameObject);
			PlayMakerFSM fsm = hero.Fsm;
			fsm.Fsm.AddState("Idle");
			fsm.Fsm.AddState("Special Attack", special);
			fsm.Fsm.AddTransition("Idle", "START_SPECIAL_ATTACK", "Special Attack");
			fsm.Fsm.AddTransition("Special Attack", "SPECIAL_ATTACK_FINISHED", "Idle");
			fsm.Fsm.SetState("Idle");
		}

		/// <summary>
		/// The actor FSM prefab the director puts on each actor: on ACTION it talks (TriggerDialog
		/// with the action's dialog), and when the dialog is closed it stops acting, which tells the
		/// director the action is over.
		/// </summary>
		static GameObject ActorPrefab()
		{
			GameObject prefab = new GameObject("ActorFSM");
			prefab.AddComponent<PlayMakerFSM>();
			prefab.AddComponent<FSMEnentTransporter>();
			prefab.AddComponent<ActorGraph>();
			return prefab;
		}

		/// <summary>The actor FSM's graph, which the prefab holds and each copy gets on Awake.</summary>
		class ActorGraph : MonoBehaviour
		{
			void Awake()
			{
				HutongGames.PlayMaker.Fsm fsm = GetComponent<PlayMakerFSM>().Fsm;
				TriggerDialog talk = new TriggerDialog();
				talk.actionID = fsm.GetFsmInt("actionID");
				talk.sendEvent = HutongGames.PlayMaker.FsmEvent.GetFsmEvent("DIALOG_END");
				StopActing stop = new StopActing();
				stop.ownerObject = new HutongGames.PlayMaker.FsmOwnerDefault();
				stop.scriptObject = fsm.Variables.GetFsmGameObject("script");
				stop.actionID = fsm.GetFsmInt("actionID");
				fsm.AddState("Wait");
				fsm.AddState("Talk", talk);
				fsm.AddState("Stop Acting", stop);
				fsm.AddTransition("Wait", "ACTION", "Talk");
				fsm.AddTransition("Talk", "DIALOG_END", "Stop Acting");
				fsm.SetState("Wait");
			}
		}

		static void UnitPrefab<T>(string path) where T : Character
		{
			SceneBuilder.Prefab(SceneBuilder.UnitObject<T>(path.Substring(path.LastIndexOf('/') + 1)), path);
		}

		/// <summary>An effect prefab whose one Spine animation plays once for the given seconds.</summary>
		static GameObject EffectPrefab(string name, float seconds)
		{
			GameObject effect = new GameObject(name);
			effect.SetActive(false);
			SkeletonAnimation animation = effect.AddComponent<SkeletonAnimation>();
			animation.skeletonData = new Spine.SkeletonData();
			animation.skeletonData.Animations.Add(new Spine.Animation("animation", seconds));
			animation.animationName = "animation";
			animation.useAnimationName = true;
			effect.AddComponent<Effect>();
			return SceneBuilder.Prefab(effect, "Prefabs/Effects/" + name);
		}

		static void FloorPrefab(string path)
		{
			GameObject floor = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			floor.SetActive(false);
			TowerFloor tower = floor.AddComponent<TowerFloor>();
			tower.leftStaircase = SceneBuilder.Child<Staircase>(floor, "LeftStaircase");
			tower.leftStaircase.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 260f, 1f);
			tower.RightStaircase = SceneBuilder.Child<Staircase>(floor, "RightStaircase");
			tower.RightStaircase.transform.localPosition = new Vector3(2460f, 0f, 0f);
			SceneBuilder.Prefab(floor, path);
		}
	}

	/// <summary>
	/// The battle in single-player mode: the MP generator's rate and cap, the level's enemy waves
	/// and story shot, and summoning an ally from its in-game slot.
	/// </summary>
	public class BattleTests : GameTest
	{
		[Fact]
		public void MPFillsAtTheSavedGeneratorLevelsRateOnceTheGameStartsUpToItsCapacity()
		{
			Boot();
			Manager.UserProfileManager.AddKeyPairConfig("slot01_mpGeneratorLevel", "2");
			Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();
			MPGenerator.PlayerMP = 35f;
			BattleScene scene = BattleScene.Build();

			// With the MP check off the battle starts from 0, not from the level's defaultMP.
			Player.RunFrames(4, 0.25f);
			Assert.Equal(0f, MPGenerator.PlayerMP);
			Assert.Equal(80.0, scene.MP.RequireMP);

			scene.StartGame();
			Player.RunFrames(8, 0.25f);
			Assert.Equal(6f, MPGenerator.PlayerMP, 3);

			Player.RunFrames(240, 0.25f);
			Assert.Equal(150f, MPGenerator.PlayerMP);
		}

		[Fact]
		public void TheLevelsWavesSpawnTheirEnemiesOneASecondStopForTheStoryShotAndGoOnAfterTheWaveInterval()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			scene.Story();
			scene.StartGame();

			Player.RunFrames(20, 0.25f);
			Assert.Equal(new[] { "Wave01_01_E01", "Wave01_02_E01", "Wave01_03_E01" }, EnemyNames(scene));
			Character first = scene.Units.UnitCounter.EnemySpawnList["Wave01_01_E01"];
			Assert.Equal(1, first.SummonLevel);
			Assert.Equal(150f, first.Hp);
			Assert.Equal("EnemyUnits", first.transform.parent.parent.name);
			// Wave 2 is the level's story shot: the hero talks until the dialog is read.
			Assert.Equal(new[] { Localization.instance.Get("txt_Dialog001_1"), Localization.instance.Get("txt_Dialog001_2") },
				BattleScene.ReadDialog(2));
			Assert.False(Manager.PopupManager.IsShowing);

			Player.RunFrames(40, 0.25f);
			Assert.Equal(3, EnemyNames(scene).Length);
			Assert.False(scene.Waves.IsFinishWave);

			Player.RunFrames(40, 0.25f);
			Assert.Equal(new[] { "Wave01_01_E01", "Wave01_02_E01", "Wave01_03_E01",
				"Wave03_01_E01", "Wave03_02_E01", "Wave03_03_E01", "Wave03_04_E01" }, EnemyNames(scene));
			Assert.True(scene.Waves.IsFinishWave);
		}

		[Fact]
		public void ReleasingASummonSlotSpendsTheUnitsMPAndOneSummonLifeAndSpawnsTheAlly()
		{
			Boot();
			UnitData g01 = new UnitData("G01", 0, 3);
			BattleScene scene = BattleScene.StartWithSlot(g01, out GameObject button);
			Player.RunFrames(20, 0.25f);
			float mp = MPGenerator.PlayerMP;

			UICamera.Press(button, true);
			UICamera.Press(button, false);

			Character ally = scene.Units.UnitCounter.PlayerSpawnList.Values.Single(c => c.SummonKey == "G01");
			Assert.Equal(UnitOwner.Player, ally.UnitOwner);
			Assert.Equal("PlayerUnits", ally.transform.parent.parent.name);
			Assert.Equal(300f, ally.Hp);
			Assert.Equal(mp - 20f, MPGenerator.PlayerMP, 3);
			Assert.Equal(2, g01.SummonLife);
			Assert.Equal("2", button.GetComponentsInChildren<UILabel>().Single().text);
		}

		[Fact]
		public void ASummonSlotIsRefusedDuringTheSharedCoolDownAndWorksAgainAfterIt()
		{
			Boot();
			BattleScene scene = BattleScene.StartWithSlot(new UnitData("G01", 0, 3), out GameObject button);
			Player.RunFrames(2, 0.25f);
			// Ready: the cool-down cover is off.
			Assert.Equal(0f, button.transform.Find("coolDownLayer").GetComponent<UISprite>().fillAmount);

			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Player.RunFrames(4, 0.25f);
			float mp = MPGenerator.PlayerMP;
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Single(Summoned(scene, "G01"));
			Assert.Equal(mp, MPGenerator.PlayerMP);

			Player.RunFrames(12, 0.25f);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal(2, Summoned(scene, "G01").Count());
		}

		static string[] EnemyNames(BattleScene scene)
		{
			return scene.Units.UnitCounter.EnemySpawnList.Keys.OrderBy(k => k).ToArray();
		}

		static IEnumerable<Character> Summoned(BattleScene scene, string key)
		{
			return scene.Units.UnitCounter.PlayerSpawnList.Values.Where(c => c.SummonKey == key);
		}
	}
}
