/*
 * Spawns and tracks the units in a battle and decides its win, lose or draw result. Awake collects
 * sibling components and builds the unit counter; Start, unless units are already marked summoned,
 * preloads pools and places the player portal, hero, initial units and CPU portal, then raises
 * GameStart. The spawn overloads funnel into one UnitSpawn that takes a pooled or freshly loaded
 * prefab, configures its Character by owner and level, registers it with the counter and wires
 * death events. UnitDead updates the counter and the shared playerWinLose state, which
 * ProcessFinishAllWave, ProcessTimeUp and BroadcastWinLoseEvent also write and CheckWinLose reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using System.Globalization;

public class UnitManager : MonoBehaviour
{
    /// <summary>
    /// Resources folder prefixes; GetResourcePath appends a resource name to one of these to build
    /// the path handed to Resources.Load.
    /// </summary>
    public const string RESOURCE_ENEMY_DIR = "Prefabs/Creatures/Enemies/Units/";
    public const string RESOURCE_ARMY_DIR = "Prefabs/Creatures/Allies/Units/";

    /// <summary>
    /// Summon name compared in UnitDead when deciding a win or a loss.
    /// </summary>
    public const string KEY_PORTALA = "PortalA";

    /// <summary>
    /// Fallback key when the level names no enemy portal; UnitSpawn leaves a unit spawned under
    /// this name out of the enemy counter.
    /// </summary>
    public const string KEY_DUMMY_PORTAL = "UDummy";

    /// <summary>
    /// Base x for enemy spawns in GetNextSpawnPosition, shifted left by how much the background is
    /// narrower than 5120.
    /// </summary>
    public const float ENEMY_SPAWN_X_POINT = 2360;
    /// <summary>
    /// Base x for player spawns, jittered by a random -10 to -1.
    /// </summary>
    public const float ARMY_SPAWN_X_POINT = -2280;

    /// <summary>
    /// Raised at the end of every ProcessFinishAllWave call, with this manager as the sender.
    /// </summary>
    public event WinLoseHandler winLoseHandler;
    /// <summary>
    /// Gets the ItemManager listener in Awake; raised for game start, hero summon and unit summon.
    /// </summary>
    public event ItemEventHandler itemEventHandler;

    /// <summary>
    /// Tracks spawned units per owner, summon counts and spawn limits; created in Awake from the
    /// summon hero keys.
    /// </summary>
    private UnitCounter unitCounter;
    public UnitCounter UnitCounter     
    {     
        get { return unitCounter; }   
        set { unitCounter = value; }    
    }

    [SerializeField]
    private InGamePanel inGamePanel;

    [SerializeField]
    private ProgressBar progressBar;

    private EnvManager envManager;

    private DropItemsManager dropItemManager;

    private ItemManager itemManager;

    private WaveResolver waveResolver;

    private UserProfile userProfile;

    /// <summary>
    /// Prefab per owner and unit key, keyed as owner + "_" + key, for example "Player_X"; UnitSpawn
    /// uses a pool only for keys found here. Filled by UnitPreload.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> preloadedUnit;

    [SerializeField]
    private GameObject playerObjectParent;
    [SerializeField]
    private GameObject enemyObjectParent;

    /// <summary>
    /// Shared battle result, Normal until set; written by UnitDead, ProcessFinishAllWave,
    /// ProcessTimeUp and BroadcastWinLoseEvent, read by CheckWinLose and GameFinish.
    /// </summary>
    private PlayerWinLose playerWinLose;

    //召喚した味方のヒーロー
    private bool isSummonedFinish;
    private Hero summonedHero;
    private Hero summonedEnemyHero;
    /// <summary>
    /// When set true before Start runs, Start skips preloading and all initial spawning and only
    /// raises GameStart.
    /// </summary>
    public bool IsSummonedHero { get { return isSummonedFinish; } set { isSummonedFinish = value; } }
    public Hero SummonedHero { get { return summonedHero; } set { summonedHero = value; } }
    public Hero SummonedEnemyHero { get { return summonedEnemyHero; } set { summonedEnemyHero = value; } }

    //事前に呼び出したスペシャル
    private List<string> heroEquipSP;

    //召喚したポータル
    private Character homePortal;
    public Character HomePortal
    {
        get { return homePortal; }
        set { homePortal = value; }
    }

    //CPUPortal
    private Character enemyPortal;
    public Character EnemyPortal
    {
        get { return enemyPortal; }
        set { enemyPortal = value; }
    }

    //progressBar
    public ProgressBar ProgressBar
    {
        get { return progressBar; }
        set { progressBar = value; }
    }

    /// <summary>
    /// Reassigned by UnitPreload as each pool is created and by UnitSpawn to pick the owner's pool,
    /// so it holds whichever pool was set last.
    /// </summary>
    private SpawnPool pool;

    /// <summary>
    /// Keys handed to the UnitCounter constructor.
    /// </summary>
    private string[] SUMMON_HERO_KEY = { "B01", "B02", "B03" };

    /// <summary>
    /// Depth spacing base: player units start at z 100 plus 400 per lane value, and the random y
    /// offset in GetNextSpawnPosition is drawn from 1 to 100.
    /// </summary>
    private const int LANES_DIFF_Z = 100;
    /// <summary>
    /// Y offsets indexed by the Lanes enum value; index 0 anchors the home portal and hero, index 3
    /// the enemy portal.
    /// </summary>
    public readonly float[] LANES_POSITION = { -35f, -10f, 10f, 15f };

    //ランダム表示用
    private const int X_RANDOM = 10;

    /// <summary>
    /// Sentinel for "no level given": UnitSpawn then uses level 1 for player units and the config's
    /// level-less setup for enemies. Also the lower bound of the player x jitter.
    /// </summary>
    private const int UNDEFINED_LV = -10;

    public void Awake()
    {
        // These components must sit on this GameObject; itemManager is used at once to subscribe
        // its listener to itemEventHandler.
        envManager = GetComponent<EnvManager>();
        waveResolver = GetComponent<WaveResolver>();
        dropItemManager = GetComponent<DropItemsManager>();
        itemManager = GetComponent<ItemManager>();
        itemEventHandler += itemManager.ItemEventListener;

        // init unit counter
        unitCounter = new UnitCounter(SUMMON_HERO_KEY);
    }

    // Use this for initialization
    public void Start()
    {
        // Its StartReviveProcess is attached below to the before-death events of the home portal
        // and the hero.
        ReviveManager reviveMgr = gameObject.GetComponent<ReviveManager>();

        userProfile = Manager.UserProfileManager.GetSelectedProfile();

        if (!isSummonedFinish)
        {
            //unit preload
            UnitPreload();

            //ポータル召喚
            Definition portalDef = ConfigGroup.EnvUnitConfig.BaseDef;
            // Portal goes 35 left of x -2320, 10 above lane 0 on floor 0, at depth 2000.
            Vector3 portalSpawnPos = new Vector3(-2320 - 35, envManager.GetStageBGPositionY(0) + LANES_POSITION[0] + 10, 2000);
            // Portal level is the profile's support level for the portal key parsed as an int; the
            // Character is searched among the spawned object's children.
            homePortal = UnitSpawn(portalDef.Key, portalDef, portalSpawnPos, UnitOwner.Player, Int32.Parse(userProfile.AllSupportLevel[portalDef.Key].LevelNum), false).GetComponentInChildren<Character>();
            homePortal.isMainUnit = true;

            //蘇生に必要なイベントを登録する
            homePortal.beforeDeadEvent += reviveMgr.StartReviveProcess;

            //登録済みのスキルを取得する
            List<SkillData> skills = new List<SkillData>(userProfile.SelectedInGameSlot.OfType<SkillData>());
            //スロットID順に実行し、キーのみのリストを作成する
            heroEquipSP = skills.OrderBy(data => data.SlotID).Select(data => data.Key).ToList();

            //ヒーロー召喚
            string keySelectedHero = userProfile.SelectedHeroKey;
            // Throws if the selected hero key is missing from the profile's hero data.
            UnitData heroData = userProfile.HeroData[keySelectedHero];
            // Hero goes 200 right of x -2320 on lane 0 of floor 0 at depth 5; heroEquipSP has to
            // be built before this call because HeroSpawn hands it to the special-skill setup.
            summonedHero = HeroSpawn(heroData, new Vector3(-2320 + 200, envManager.GetStageBGPositionY(0) + LANES_POSITION[0], 5), UnitOwner.Player);
            summonedHero.beforeDeadEvent += reviveMgr.StartReviveProcess;

            //初期配置ユニットを召喚する
            ArrayList initialUnitList = ConfigGroup.EnvUnitConfig.EnvUnitList;

            // Each entry must have a support level in the profile, or the lookup throws; a level
            // of "-1" switches that unit off.
            for (int i = 0; i < initialUnitList.Count; i++)
            {
                //召喚定義情報を取得
                portalDef = (Definition)initialUnitList[i];

                //召喚OFFでない時
                if (userProfile.AllSupportLevel[portalDef.Key].LevelNum != "-1")
                {
                    // summonCount sets how many copies are placed; copy j reads its own spawnPosNN
                    // attribute.
                    int summonNum = Int32.Parse(portalDef.GetAttributeValue("summonCount"));
                    Definition spawnPosODef = (Definition)portalDef.ChildObjectMap["spawnPos"];
                    for (int j = 0; j < summonNum; j++)
                    {
                        //x~zの座標を文字列で持っている
                        string spawnXYZ = (string)spawnPosODef.AttributeMap["spawnPos"+(j+1).ToString("00")];

                        //xyzの座標に分割する
                        string[] aStrSpawnXYZ = spawnXYZ.Split(',');

                        //3軸分の座標を取り出す
                        float spawnX = float.Parse(aStrSpawnXYZ[0], CultureInfo.InvariantCulture);
                        float spawnY = float.Parse(aStrSpawnXYZ[1], CultureInfo.InvariantCulture);
                        float spawnZ = float.Parse(aStrSpawnXYZ[2], CultureInfo.InvariantCulture);

                        // With j = 0 the attribute read is spawnPos01, and a value such as
                        // "100,-20,15" yields (100, -20, 15); invariant culture keeps the dot as
                        // decimal separator in any locale.
                        Vector3 spawnPos = new Vector3(spawnX, spawnY, spawnZ);

                        // These initial units go through the level-less overload, so UnitSpawn
                        // sets them up at level 1 with no summon effect.
                        UnitSpawn(GetNextSummonUnitName(UnitOwner.Player, portalDef.Key), portalDef, spawnPos, UnitOwner.Player, false);
                    }
                }
            }

            //CPUの拠点召喚
            //無い場合はダミーポータル
            Definition levelDef = ConfigGroup.LevelConfig.GetLevelSetting(LevelManager.CurrentLevel);
            // Dummy key unless the current level defines enemyPortalKey; the chosen key serves
            // both as spawn name and as environment config lookup.
            string cpuPortalName = KEY_DUMMY_PORTAL;
            if (levelDef.AttributeMap.Contains("enemyPortalKey"))
            {
                cpuPortalName = (string)levelDef.AttributeMap["enemyPortalKey"];
            }
            portalDef = ConfigGroup.EnvUnitConfig.GetDefinitionByInternalKey(cpuPortalName);
            // x is 2400 minus how much the background is narrower than 5120, so a 4000-wide
            // background gives 1280; y is lane 3 plus 15 on the top floor, depth 2000.
            enemyPortal = UnitSpawn(cpuPortalName, portalDef, new Vector3(2400 - (5120-envManager.BgBound.width), envManager.GetStageBGPositionY(envManager.NumberOfFloor - 1) + LANES_POSITION[3] + 15, 2000), UnitOwner.Enemy, false).GetComponentInChildren<Character>();

            // Marked so a later Start does not spawn everything again.
            isSummonedFinish = true;
            Debug.Log("Finish load UnitManager ");
        }

        //GameStart
        itemEventHandler(GameEventType.GameStart, this, null);
    }

    /// <summary>
    /// Forwards the stored key and level to the string overload.
    /// </summary>
    public Hero HeroSpawn(UnitData heroData, Vector3 spawnPosition, UnitOwner owner)
    {
        return HeroSpawn(heroData.Key, heroData.Level, spawnPosition, UnitOwner.Player);
    }

    /// <summary>
    /// Spawns a hero from the army config, tags it as a main unit, applies the equipped specials
    /// and raises HeroSummon with the hero and its definition.
    /// </summary>
    public Hero HeroSpawn(string key, int level, Vector3 spawnPosition, UnitOwner owner)
    {
        // Spawn name is "Hero_" plus the key, unlike regular units, which get a Summon_NN_ name.
        string fullKey = "Hero_" + key;
        Definition heroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(key);

        GameObject summonedObject = UnitSpawn(fullKey, heroDef, spawnPosition, owner, level, false);
        if (summonedObject == null)
        {
            return null;
        }
        // The Hero component is searched among the children, so the prefab root need not carry it.
        Hero result = summonedObject.GetComponentInChildren<Hero>();

        result.HeroKey = key;
        result.isMainUnit = true;

        // Applies the specials in heroEquipSP, which Start ordered by slot id.
        ConfigGroup.SpConfig.SetupConfig(heroDef, result, heroEquipSP);

        //Hero Summon
        itemEventHandler(GameEventType.HeroSummon, this, Utils.Hash("Hero", result, "UnitDef", heroDef));

        //返す
        return result;
    }

    //キー名のみ（残数チェックつき）
    public GameObject UnitSpawn(string summonKey)
    {
        // Spawn name and lane position come from GetNextSummonUnitName and GetNextSpawnPosition;
        // the spawn shows the summon effect.
        Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);
        string fullKey = GetNextSummonUnitName(UnitOwner.Player, unitDef.Key);
        return UnitSpawn(fullKey, unitDef, GetNextSpawnPosition(unitDef, UnitOwner.Player), UnitOwner.Player, true);
    }

    public GameObject UnitSpawn(string summonKey, Vector3 position, UnitOwner owner)
    {
        // Looks up the definition; the overload below generates a spawn name for the given owner
        // and shows the summon effect.
        Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);
        return UnitSpawn(unitDef, position, owner, true);
    }

    public GameObject UnitSpawn(Definition unitDef, Vector3 position, UnitOwner owner, bool summonEffect)
    {
        string fullKey = GetNextSummonUnitName(owner, unitDef.Key);
        return UnitSpawn(fullKey, unitDef, position, owner, summonEffect);
    }

    public GameObject UnitSpawn(string spawnName, Definition unitDef, Vector3 position, UnitOwner owner, bool summonEffect)
    {
        // Passes the level sentinel, so the unit gets the default level handling.
        return UnitSpawn(spawnName, unitDef, position, owner, UNDEFINED_LV, summonEffect);
    }

    /// <summary>
    /// Unit spawn at random spawn position
    /// </summary>
    public GameObject UnitSpawn(UnitData unitData)
    {
        // Spawns a player unit at its stored level, never flying and with no summon effect.
        Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitData.Key);
        string fullKey = GetNextSummonUnitName(UnitOwner.Player, unitData.Key);
        Vector3 position = GetNextSpawnPosition(unitDef, UnitOwner.Player);
        return UnitSpawn(fullKey, unitDef, position, UnitOwner.Player, unitData.Level, false, false);
    }

    /// <summary>
    /// Unit Spawn 
    /// </summary>
    public GameObject UnitSpawn(string spawnName, Definition unitDef, Vector3 position, UnitOwner owner, int unitLevel, bool summonEffect)
    {
        return UnitSpawn(spawnName, unitDef, position, owner, unitLevel, false, summonEffect);
    }

    /// <summary>
    /// Core spawn path. Takes an instance from the owner's pool when the unit was preloaded,
    /// otherwise loads and instantiates the prefab; sets name, position and scale, fills the
    /// Character fields, runs owner-specific setup, wires destroy and summon events, spawns any
    /// bond unit, then optionally shows the summon effect. Returns the spawned GameObject.
    /// </summary>
    public GameObject UnitSpawn(string spawnName, Definition unitDef, Vector3 position, UnitOwner owner, int unitLevel, bool isFlying, bool summonEffect)
    {

        Debug.Log("Unit spawn! unit name : " + spawnName + ", unitLevel : " + unitLevel);

        // Path is only used when the unit is not in preloadedUnit.
        string resourcePath = GetResourcePath(unitDef, userProfile.GameMode, owner);
        GameObject unit = null;
        //オブジェクトの生成
        if (preloadedUnit.ContainsKey(owner + "_" + unitDef.Key))
        {
            //生成済みの場合、プリロード済みのプール
            if (owner == UnitOwner.Enemy)
            {
                // Pools are named after the UnitOwner enum name, matching the names UnitPreload
                // creates.
                pool = PoolManager.Pools[Enum.GetName(typeof(UnitOwner), UnitOwner.Enemy)];
            }
            else
            {
                pool = PoolManager.Pools[Enum.GetName(typeof(UnitOwner), UnitOwner.Player)];
            }
            // Spawns from the pool using the stored prefab's transform.
            unit = pool.Spawn(((GameObject)preloadedUnit[owner + "_" + unitDef.Key]).transform).gameObject;
        }
        else
        {
            unit = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
        }

        unit.name = spawnName;
        unit.transform.position = position;
        // Scale is forced to 1 on every spawn, pooled or freshly loaded.
        unit.transform.localScale = new Vector3(1, 1, 1);

        Character unitScript = unit.GetComponentInChildren<Character>();

        unitScript.SummonKey = unitDef.Key;
        // unitType is parsed case-insensitively; a value that names no UnitType throws.
        unitScript.UnitType = (UnitType)Enum.Parse(typeof(UnitType), (string)unitDef.AttributeMap["unitType"], true);
        // Direction flips for a unit facing the other side: an enemy-owned summon unit or a
        // player-owned enemy unit.
        unitScript.InverseDirection = (owner == UnitOwner.Enemy && unitScript.UnitType == UnitType.SummonUnit) || (owner == UnitOwner.Player && unitScript.UnitType == UnitType.EnemyUnit);
        unitScript.SummonName = spawnName;
        unitScript.UnitOwner = owner;
        unitScript.GameMode = userProfile.GameMode;
        // Depth is the integer part of z, so z 523.0 gives depth 523.
        unitScript.depth = (int)position.z;
        // Reset runs after the identity fields above are assigned and before the config setup
        // below applies stats.
        unitScript.ResetUnit();
        unitScript.InAir = isFlying;
        if (isFlying == true)
        {
            // Flying units are lifted 400 above the given position.
            unitScript.transform.position = new Vector3(unitScript.transform.position.x, unitScript.transform.position.y + 400f, unitScript.transform.position.z);
            if (owner == UnitOwner.Player)       // Player Flying Unit ( PlaningUnit Dragon )
            {
                unitScript.BodyCollider.gameObject.layer = 20;  // Air Ally Unit => Rider ( 20th index ) 
            }
            else if (owner == UnitOwner.Enemy)        // Enemy Flying Unit
            {
                unitScript.BodyCollider.gameObject.layer = 22;  // Air Enemy Unit => RiderEnemy ( 22th index ) 
            }
        }

        // Keys the army config does not recognise are set up through the environment unit config.
        IConfiguration configuration = ((!ConfigGroup.ArmyUnitConfig.IsUnitKey(unitDef.Key)) ? ((IConfiguration)ConfigGroup.EnvUnitConfig) : ((IConfiguration)ConfigGroup.ArmyUnitConfig));

        int requireMp = 0;
        // MP cost is 0 when requireMP is absent; it is only deducted for player units.
        if (unitDef.AttributeMap.ContainsKey("requireMP"))
        {
            requireMp = int.Parse(unitDef.GetAttributeValue("requireMP"));
        }

        switch (owner)
        {
            case UnitOwner.Player:
                //残数カウンター＋１
                unitCounter.AddSummonCounter(unitScript);
                           
                //ユニットLVを考慮したパラメータをセットする
                int lv = 1;
                // Level falls back to 1 when the sentinel is passed, as for the initial units in
                // Start.
                if (unitLevel != UNDEFINED_LV)
                {
                    lv = unitLevel;
                }

                // SetupConfig returns the configured Character, which replaces the local reference
                // used from here on.
                unitScript = (Character)configuration.SetupConfig(unitDef, unitScript, lv);

                unitScript.SummonLevel = lv;
                
                //プレイヤーの親階層をセット
                unit.transform.parent = playerObjectParent.transform;
                // MP is taken for every player spawn whose definition carries requireMP, including
                // those made by Start.
                MPGenerator.PlayerMP -= requireMp;
                break;
            case UnitOwner.Enemy:

                //敵の親階層をセット
                unit.transform.parent = enemyObjectParent.transform;

                //残数カウンター＋１
                if (spawnName != KEY_DUMMY_PORTAL)
                {
                    // The dummy portal stays out of the enemy counter, so it does not hold off the
                    // "no enemies left" test in ProcessFinishAllWave.
                    unitCounter.AddSummonCounter(unitScript);
                }
                //死亡・消滅時のイベントをセット
                unitScript.unitDeadEvent += dropItemManager.DropItem;
                // Enemy deaths feed item drops and the progress bar; destruction feeds the wave
                // resolver.
                unitScript.unitDeadEvent += progressBar.UnitDead;
                unitScript.unitDestroyEvent += waveResolver.UnitDead;

                if (unitScript.UnitType == UnitType.Base)
                {
                    // Enemy base level comes from the level setting's enemyPortalLevel, default 1.
                    int portalLevel = 1;
                    Definition levelDef = ConfigGroup.LevelConfig.GetLevelSetting(LevelManager.CurrentLevel);
                    if (levelDef.AttributeMap.Contains("enemyPortalLevel"))
                    {
                        portalLevel = Int32.Parse((string)levelDef.AttributeMap["enemyPortalLevel"]);
                    }
                    unitScript.SummonLevel = portalLevel;
                    unitScript = (Character)configuration.SetupConfig(unitDef, unitScript, portalLevel);
                }
                else
                {
                    //敵も同じようにレベルをつけられるようにする(WaveCSV二LEVの指定)
                    if (unitLevel == UNDEFINED_LV)
                    {
                        // With no level from the wave data the config's level-less setup runs, yet
                        // SummonLevel below still stores the sentinel -10.
                        unitScript = (Character)configuration.SetupConfig(unitDef, unitScript);
                    }
                    else
                    {
                        unitScript = (Character)configuration.SetupConfig(unitDef, unitScript, unitLevel);
                    }

                    unitScript.SummonLevel = unitLevel;

                    if (unitScript.UnitType == UnitType.Boss)
                    {
                        // A boss gets local z 7 on its parent transform.
                        Vector3 bossPos = unitScript.transform.parent.localPosition;
                        bossPos.z = 7;
                        unitScript.transform.parent.localPosition = bossPos;
                    }
                }
                //背景空間内に納める
                envManager.BoundInMap(unitScript.transform.parent.gameObject, 0, -1);
                break;
        }
                   
        //消滅時のイベントをセット
        unitScript.unitDestroyEvent += UnitDead;

        //ユニット召喚イベント
        itemEventHandler(GameEventType.UnitSummon, this, Utils.Hash("Character", unitScript, "UnitDef", unitDef));

        // A bondUnit attribute spawns a linked enemy 275 to the right at depth 15, at
        // bondUnitLevel or level 1; this recursive call always spawns on the enemy side, and the
        // bond unit's death is handed to this unit.
        if (unitDef.AttributeMap.ContainsKey("bondUnit"))
        {
            string bondUnitKey = (string)unitDef.AttributeMap["bondUnit"];
            int bondUnitLv = 1;
            
            if (unitDef.AttributeMap.ContainsKey("bondUnitLevel"))
            {
                bondUnitLv = Int32.Parse((string)unitDef.AttributeMap["bondUnitLevel"]);
            }

            Definition bondUnitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(bondUnitKey);
            Vector3 bondUnitSpawnPos = new Vector3(unitScript.transform.position.x + 275, unitScript.transform.position.y,15);
            GameObject bondUnitObj = UnitSpawn(GetNextSummonUnitName(UnitOwner.Enemy, bondUnitKey), bondUnitDef, bondUnitSpawnPos, UnitOwner.Enemy,bondUnitLv, false);
            Character bondUnitScript = bondUnitObj.GetComponentInChildren<Character>();
            //紐付けるユニットが死元なったら一緒に消える
            bondUnitScript.unitDeadEvent += unitScript.HandleBondUnitDead;    
        }

        //SummonEffect
        if (!unitDef.AttributeMap.ContainsKey("summonEffect") || (unitDef.AttributeMap.ContainsKey("summonEffect") && (string)unitDef.AttributeMap["summonEffect"] != "false"))
        {
            // The effect shows only when the caller asked for it and the definition does not set
            // summonEffect to "false".
            if (summonEffect)
            {
                inGamePanel.AddSummonEffect(unitScript);
            }
        } 

        return unit;
    }

    /// <summary>
    /// Player shortcut.
    /// </summary>
    public bool AbleSummonUnit(string key)
    {
        return AbleSummonUnit(UnitOwner.Player, key);
    }

    public bool AbleSummonUnit(UnitOwner unitOwner, string key)
    {
        bool canSummon = true;

        // When the MP check is off, only the counter's limit decides.
        if (GlobalConfig.ENABLE_MP_CHECK)
        {
            Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(key);

            //MP残量ははプレイヤーかどうかで判定
            float remainMp = 0;
            if (unitOwner == UnitOwner.Player)
            {
                remainMp = MPGenerator.PlayerMP;
                // Strictly greater: with 50 MP a unit costing 50 cannot be summoned. requireMP
                // must exist here, unlike in UnitSpawn. Non-player owners skip the MP test.
                canSummon = (remainMp > Single.Parse((string)unitDef.AttributeMap["requireMP"], CultureInfo.InvariantCulture));
            }
        }

        //残数チェック
        canSummon = canSummon && this.unitCounter.IsValidSpwan(key);

        return canSummon;
    }

    //誰が取ってもぶつからない座標を取得する
    public Vector3 GetNextSpawnPosition(Definition unitDef, UnitOwner unitOwner)
    {
        //XYZ
        float x;
        float y;
        float z = 0;

        //レーン
        string sLane = unitDef.GetAttributeValue("lanes").ToUpper();
        // The lanes attribute is upper-cased before parsing, so it must match a Lanes name in
        // upper case; its numeric value indexes LANES_POSITION and spaces the depth.
        Lanes lane = (Lanes)Enum.Parse(typeof(Lanes), sLane);

        //味方と敵で降臨の立て位置の傾向が違うので別物に
        if (unitOwner == UnitOwner.Player)
        {
            // Random.Range with ints excludes the upper bound, so x falls from -2290 to -2281.
            x = ARMY_SPAWN_X_POINT + UnityEngine.Random.Range(UNDEFINED_LV, 0);
        }
        else
        {
            // Enemy x is 2360 minus how much the background is narrower than 5120, plus 0 to 9.
            x = ENEMY_SPAWN_X_POINT - (5120 - envManager.BgBound.width) + UnityEngine.Random.Range(0, X_RANDOM);
        }

        string sUnitType = (string)unitDef.AttributeMap["unitType"];
        UnitType unitType = (UnitType)Enum.Parse(typeof(UnitType), sUnitType, true);

        int diff = LANES_DIFF_Z;
        // Enemy units start their depth at 200 instead of 100.
        if (unitType == UnitType.EnemyUnit)
        {
            diff = 200;
            if (unitType == UnitType.Boss)
            {
                y = LANES_POSITION[(int)lane] - 10;
                z = 10;//深度
                return new Vector3(x, y, z);
            }
        }

        // Up to 100 tries to find a z no counted unit holds; after that the last candidate is
        // returned even if taken.
        int iCheckEmpty = 0;
        int iYRandom = 0;
        do
        {
            iCheckEmpty ++;
            iYRandom = UnityEngine.Random.Range(0, LANES_DIFF_Z) + 1;
            // For lane value 1 and a draw of 40: y = -10 + 2 = -8, and for a player unit z = 100 +
            // 400 + 40 = 540.
            y = (LANES_POSITION[(int)lane] + (iYRandom / 20f));
            z = (diff + 400 * (int)lane + iYRandom);
           
            //レーンごとに100ずつ空けつつ、Y座標ぶんをプラス
        } while (unitCounter.GetUnitByPositionZ(z) != null && iCheckEmpty< LANES_DIFF_Z);

        return new Vector3(x, y, z);
    }

    //誰が取ってもぶつからない座標を取得する（指定したフロアに指定）
    public Vector3 GetSpawnPositionOnTargetFloor(Definition unitDef, UnitOwner unitOwner, int targetFloor)
    {
        // Computes a floor-0 position, then moves y by the difference between the base y of floor
        // 0 and of the target floor.
        Vector3 result = GetNextSpawnPosition(unitDef, unitOwner);
        result.y = result.y - envManager.GetStageBGPositionY(0) + envManager.GetStageBGPositionY(targetFloor);
        return result;
    }

    public Vector3 GetSpawnPositionOnTargetHeight(Definition unitDef, UnitOwner unitOwner, float targetHeight)
    {
        // The floor is looked up from the height, then handled as in the floor overload.
        return GetSpawnPositionOnTargetFloor(unitDef, unitOwner, envManager.GetFloorNumberFromPositionY(targetHeight));
    }

    /// <summary>
    /// 召喚ユニットの名前生成
    /// </summary>
    public string GetNextSummonUnitName(UnitOwner owner, string summonKey)
    {
        // Name is "Summon_", the owner's summon count with at least two digits, "_" and the key;
        // while that name is taken in the owner's spawn list the number rises. Count 3 with
        // Summon_03_X taken gives Summon_04_X.
        Dictionary<string, Character> summonedUnitList = (owner == UnitOwner.Player) ? unitCounter.PlayerSpawnList : unitCounter.EnemySpawnList;
        int summonCount = (owner == UnitOwner.Player) ? unitCounter.PlayerSummonCount : unitCounter.EnemySummonCount;
        string unitName = "Summon_" + summonCount.ToString("00") + "_" + summonKey;
        int i = 0;
        while (summonedUnitList.ContainsKey(unitName))
        {
            ++i;
            unitName = "Summon_" + (summonCount + i).ToString("00") + "_" + summonKey;
        }
        return unitName;
    }

    private string GetResourcePath(Definition unitDef, GamePlayMode playMode, UnitOwner owner)
    {
        string empty = string.Empty;
        // No style prefix, so the path is a directory constant plus the resource name.
        return GetResourcePath(unitDef, playMode, owner, empty);
    }

    private string GetResourcePath(Definition unitDef, GamePlayMode playMode, UnitOwner owner, string style)
    {
        string result = null;

        // Default resource name is the unit key; a resourceName attribute overrides it.
        string resourceName = unitDef.Key;

        //Resource名の記載がある場合
        if (unitDef.AttributeMap["resourceName"] != null)
        {
            resourceName = unitDef.GetAttributeValue("resourceName");
        }

        // Army directory is the default for unit types not listed below.
        result = RESOURCE_ARMY_DIR + resourceName;

        string sUnitType = (string)unitDef.AttributeMap["unitType"];
        UnitType unitType = (UnitType)Enum.Parse(typeof(UnitType), sUnitType, true);

        if (unitType == UnitType.Hero)
        {
            result = RESOURCE_ARMY_DIR + style + resourceName;
        }
        else if (unitType == UnitType.SummonHero)
        {
            result = RESOURCE_ARMY_DIR + style + resourceName;
        }
        else if (unitType == UnitType.Base)
        {
            if (owner == UnitOwner.Player)
            {   
                //味方のポータル（ユニットレベルで外観を変えやすくするために）
                Definition levelDef = ConfigGroup.LevelConfig.GetLevelSetting(LevelManager.CurrentLevel);
                // The player base prefab follows the current level's portalResourceName, not the
                // unit definition.
                result = RESOURCE_ARMY_DIR + levelDef.GetAttributeValue("portalResourceName");
            }
            else
            {
                //敵のポータル
                result = RESOURCE_ENEMY_DIR + resourceName;
            }
        }
        else if (unitType == UnitType.SummonUnit || unitType == UnitType.EnvUnit)
        {
            result = RESOURCE_ARMY_DIR + style + resourceName;
        }
        else if (unitType == UnitType.EnemyUnit)
        {
            // Enemy units always load from the enemy directory, whoever owns them.
            result = RESOURCE_ENEMY_DIR + resourceName;
        }

        return result;
    }

    //ユニットプリロード　初期配置ユニットは除く
    private bool UnitPreload()
    {
        // Creates pools named after each owner plus bullets and effects, each parented at this
        // transform's origin. The player pool gets one prefab pool per distinct unit in the
        // selected slots; in PVE the enemy pool gets one per distinct unit across all waves of the
        // current stage level. Any failure is logged and rethrown.
        try
        {
            // プレイヤー召喚ユニット
            pool = PoolManager.Pools.Create(Enum.GetName(typeof(UnitOwner), UnitOwner.Player));
            pool.group.parent = this.transform;
            pool.group.localPosition = Vector3.zero;
            pool.group.localRotation = Quaternion.identity;

            List<Definition> needPreloadFriend = new List<Definition>();
            preloadedUnit = new Dictionary<string, UnityEngine.Object>();
            //召喚可能ユニットを元にハッシュ作成
            List<UnitData> summonableUnit = new List<UnitData>(userProfile.SelectedInGameSlot.OfType<UnitData>());
            foreach (UnitData unitData in summonableUnit)
            {
                Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitData.Key);
                // Keys the army config does not know are skipped; duplicates collapse to one
                // entry.
                if (unitDef != null && !needPreloadFriend.Contains(unitDef))
                {
                    needPreloadFriend.Add(unitDef);
                }
            }

            string modelName;
            foreach (Definition unitDef in needPreloadFriend)
            {
                // プリロード対象のモデル名を求める     
                modelName = GetResourcePath(unitDef, userProfile.GameMode, UnitOwner.Player);
                if (!preloadedUnit.ContainsKey(UnitOwner.Player + "_" + unitDef.Key))
                {
                    GameObject go = preloadSingleUnit(unitDef, UnitOwner.Player);
                    //生成したオブジェクトを保存しておく
                    preloadedUnit.Add(UnitOwner.Player + "_" + unitDef.Key, go);
                }
            }

            // The enemy pool is only built in PVE; in other modes no Enemy_ keys are in
            // preloadedUnit, so enemy spawns load through Resources.
            if (userProfile.GameMode == GamePlayMode.PVE)
            {
                // 敵召喚ユニットプリロード Wave.csvを参照して「敵召喚ユニットプリロード」
                needPreloadFriend = new List<Definition>();//Castleは入れない

                //Wave.csv読込して、全Wave分最大数分を召喚しておく
                LevelConfiguration levelConfig = ConfigGroup.LevelConfig;
                
                // Level number comes from the profile's current dungeon and stage.
                int levelNumber = ConfigGroup.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon,userProfile.CurrentStage);
                
                LevelDefinition levelDef = levelConfig.GetLevel(levelNumber);
                for (int i = 0; i < levelDef.WaveList.Count; i++)
                {
                    WaveDefinition wave = (WaveDefinition)levelDef.WaveList[i];
                    for (int j = 0; j < wave.ArmyList.Count; j++)
                    {
                        if (!needPreloadFriend.Contains((Definition)wave.ArmyList[j]) && !needPreloadFriend.Contains((Definition)wave.ArmyList[j]))
                        {
                            needPreloadFriend.Add((Definition)wave.ArmyList[j]);//Wave Unitの登録
                        }
                    }
                }
                // 敵召喚ユニットプリロード
                pool = PoolManager.Pools.Create(Enum.GetName(typeof(UnitOwner), UnitOwner.Enemy));
                pool.group.parent = this.transform;
                pool.group.localPosition = Vector3.zero;
                pool.group.localRotation = Quaternion.identity;
                foreach (Definition unitDef in needPreloadFriend)
                {
                    if (!preloadedUnit.ContainsKey(UnitOwner.Enemy + "_" + unitDef.Key))
                    {
                        GameObject go = preloadSingleUnit(unitDef, UnitOwner.Enemy);
                        //生成したオブジェクトを保存しておく
                        preloadedUnit.Add(UnitOwner.Enemy + "_" + unitDef.Key, go);
                    }

                }
            }

            // 弾丸プリロード
            pool = PoolManager.Pools.Create("bullets");
            pool.group.parent = this.transform;
            pool.group.localPosition = Vector3.zero;
            pool.group.localRotation = Quaternion.identity;

            // エフェクトプリロード
            pool = PoolManager.Pools.Create("effects");
            pool.group.parent = this.transform;
            pool.group.localPosition = Vector3.zero;
            pool.group.localRotation = Quaternion.identity;

            Debug.Log("Complete UnitPreload");
        }
        catch (Exception e)
        {
            Debug.LogError("** Unit preload " + e.Message);
            throw e;
        }
        return true;
    }

    /// <summary>
    /// Loads the prefab and registers a prefab pool of one preloaded instance spread over 10
    /// frames, never culled and with no instance limit. A failure is logged and skipped; the loaded
    /// prefab, or null if loading threw first, is returned for the caller to store.
    /// </summary>
    private GameObject preloadSingleUnit(Definition unitDef, UnitOwner unitOwner)
    {
        GameObject go = null;
        try
        {
            string modelName = GetResourcePath(unitDef, userProfile.GameMode, unitOwner);

            go = (GameObject)Resources.Load(modelName, typeof(GameObject));

            PrefabPool prefabPool = new PrefabPool(go.transform);
            prefabPool.preloadAmount = 1;
            prefabPool.preloadFrames = 10;
            prefabPool.cullDespawned = false;
            prefabPool.limitInstances = false;

            // Registers in the pool named after the owner, so that pool must already exist.
            PoolManager.Pools[Enum.GetName(typeof(UnitOwner), unitOwner)].CreatePrefabPool(prefabPool);
        }
        catch(Exception e)
        {
            Debug.LogWarning("Skip preload " + unitDef.Key + "\n" + e.Message);
        }

        return go;
    }

    //死亡用
    public void UnitDead(object sender)
    {
        // Destroy handler attached to every spawned unit. Removes it from the counter, sets win or
        // loss only while the result is still Normal, then runs the end-of-waves check, passing
        // whether the dead unit is the enemy portal.
        Debug.Log(Time.realtimeSinceStartup + "One of unit dead : " + ((Character)sender).SummonName);

        Character deadUnit = (Character)sender;

        //残数カウンター-１
        unitCounter.ReduceSummonCounter(deadUnit);

        UnitOwner deadOwner = deadUnit.UnitOwner;

        //勝敗判定
        if (playerWinLose == PlayerWinLose.Normal)
        {
            if (deadOwner == UnitOwner.Player)
            {
                // The player loses when the hero or a unit named PortalA dies.
                if (deadUnit.SummonName.Equals(summonedHero.SummonName) || deadUnit.SummonName.Equals(KEY_PORTALA))
                {
                    playerWinLose = PlayerWinLose.Lose;
                }
            }
            else
            {
                if (deadUnit.SummonName.Equals(KEY_PORTALA))
                {
                    playerWinLose = PlayerWinLose.Win;
                }
            }
        }

        ProcessFinishAllWave(deadUnit == enemyPortal);
    }

    //死んだユニットと、ウェーブクリア情報をもとに残データがないかどうかチェック
    public void ProcessFinishAllWave(bool portaDestroyed)
    {
        // Win when no counted enemies remain and the wave resolver reports its waves done, or when
        // the enemy portal fell; this overrides any earlier result. The handler is raised either
        // way.
        if (( unitCounter.EnemySpawnList.Count == 0 && waveResolver.IsFinishWave ) || portaDestroyed )
        {
            playerWinLose = PlayerWinLose.Win;

            //敵残存ユニット処理
            KillAllEnemy();
        }
        winLoseHandler(this);
    }

    //制限時間
    public void ProcessTimeUp()
    {
        //勝敗
        //クエスト  負け
        //その他    引き分け
        if (userProfile.GameMode == GamePlayMode.PVE)
        {
            // PVE time-up is a loss; other modes end in a draw.
            playerWinLose = PlayerWinLose.Lose;
        }
        else
        {
            playerWinLose = PlayerWinLose.Draw;
        }
    }

    /// <summary>
    /// 戦闘結果を取得
    /// </summary>
    public PlayerWinLose CheckWinLose()
    {
        // Normal until a death, a time-up, a wave end or a broadcast changes it.
        return playerWinLose;
    }

    //戦闘終了
    public void StopWaveResolver()
    {
        // Disabling the resolver component stops its updates.
        if (waveResolver != null)
        {
            waveResolver.enabled = false;
        }
    }

    /// <summary>
    /// Broadcasts GAME_OVER to every state machine, stops waves, then tells the hero VICTORY or
    /// DEFEAT; only Win counts as victory, so Draw sends DEFEAT here.
    /// </summary>
    public void GameFinish()
    {
        PlayMakerFSM.BroadcastEvent("GAME_OVER");
        StopWaveResolver();

        //勝敗イベント
        if (summonedHero != null)
        {
            if (playerWinLose == PlayerWinLose.Win)
            {
                summonedHero.Fsm.SendEvent("VICTORY");    
            }
            else 
            {                
                summonedHero.Fsm.SendEvent("DEFEAT");
            }
        }
    }

    // シーン上に残っている敵を強制的に死なせるためのメソッド
    public void KillAllEnemy()
    {
        //ForEachのランダムエラー対応
        List<string> enemyKeyList = new List<string>(unitCounter.EnemySpawnList.Keys);

        foreach (string key in enemyKeyList)
        {
            //ポータル以外
            if (unitCounter.EnemySpawnList[key].UnitType != UnitType.Base)
            {
                // Each non-base enemy takes damage equal to its current Hp; bases are spared.
                unitCounter.EnemySpawnList[key].DealDamage(unitCounter.EnemySpawnList[key].Hp);
            }
        }
    }

    /// <summary>
    /// Sends each tracked unit of one side a state-machine event for the result. The player side
    /// also stores the result; non-base units other than the hero get VICTORY on Win or Draw and
    /// DEFEAT otherwise, while the hero and bases get GO_TO_HELL only on Lose.
    /// </summary>
    public void BroadcastWinLoseEvent(UnitOwner unitOwner, PlayerWinLose winLose)
    {
        Dictionary<string, Character> list = new Dictionary<string, Character>();

        //味方のみ召喚モンスターにイベントを発動させる
        if (unitOwner == UnitOwner.Player)
        {
            playerWinLose = winLose;
            list = unitCounter.PlayerSpawnList;

            foreach (KeyValuePair<string, Character> entry in list)
            {
                //MainUnit以外かつ、ポータル以外
                if (entry.Value != summonedHero && entry.Value.UnitType != UnitType.Base)
                {
                    if (playerWinLose == PlayerWinLose.Win || playerWinLose == PlayerWinLose.Draw)
                    {
                        entry.Value.Fsm.SendEvent("VICTORY");
                    }
                    else
                    {
                        entry.Value.Fsm.SendEvent("DEFEAT");
                    }
                }
                //負けた時だけ味方のポータルは爆発する
                else if (winLose == PlayerWinLose.Lose && entry.Value != null)
                {
                    entry.Value.Fsm.SendEvent("GO_TO_HELL");
                }

            }
        }
        else
        {
            list = unitCounter.EnemySpawnList;
            foreach (KeyValuePair<string, Character> entry in list)
            {
                // Enemy side leaves playerWinLose alone; bases get GO_TO_HELL unless the given
                // result is Win or Draw.
                if (entry.Value.UnitType != UnitType.Base)
                {
                    if (winLose == PlayerWinLose.Win || winLose == PlayerWinLose.Draw)
                    {
                        entry.Value.Fsm.SendEvent("VICTORY");
                    }
                    else
                    {
                        entry.Value.Fsm.SendEvent("DEFEAT");
                    }
                }
                //敵の勝利時には消える
                else if(winLose != PlayerWinLose.Win && winLose != PlayerWinLose.Draw)
                {
                    entry.Value.Fsm.SendEvent("GO_TO_HELL");
                }
            }
        }      
    }
}
