/*
 * Summons a batch of player units 0.1 seconds after firing, then removes itself. The count, the
 * candidate unit names and the life cap come from SpecialKeyConfig. Each summon gets a random
 * name, the highest level under the cap, and an x in its own band to the left of the bullet. Awake
 * needs a "GameCore" object with a UnitManager.
 */
using UnityEngine;
using System.Collections;

public class SummoningBullet : Ammo
{
    #region KEY
    private const string DO_DAMAGE = "DoDamage";

    [SerializeField]
    private float range;

    [SerializeField]
    private GameObject summonEffect;

    #endregion

    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]{
        "summonPool"
        , "summonHpLimit"
        , "summonAmountLimit"
    };

    private string summonPool;
    private UnitManager unitManager;
    private int summonAmountLimit;
    /// <summary>
    /// Index of the summon in progress. WaitAndShoot sets it so SummonArmy can choose the spawn
    /// band.
    /// </summary>
    private int currentSummonCount;

    protected override void Awake()
    {

        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();


    }

    protected override void Fire()
    {
        IsFlying = true;
        StartCoroutine(WaitAndShoot(0.1f));
    }

    protected override void Explode()
    {
        IsFlying = false;
        SelfDestroy();
    }

    private IEnumerator WaitAndShoot(float num)
    {
        yield return new WaitForSeconds(num);

        // Must be set before SummonArmy runs, because the band math divides by it. A value of 0 or
        // less summons nothing.
        summonAmountLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[2]]);
        for (int i = 0; i < summonAmountLimit; i++)
        {
            currentSummonCount = i;
            SummonArmy();
        }
        Explode();
    }

    private void SummonArmy()
    {
        string summonPool = SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]];
        int summonHpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
        string[] pools = summonPool.Split(',');
        string randomSummonName = pools[Random.Range(0, pools.Length)];
        Definition aDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(randomSummonName);
        for (int i = 0; i < aDefinition.LevelArray.Count; ++i)
        {
            ObjectLevelDefinition levelDef = (ObjectLevelDefinition)aDefinition.LevelArray[aDefinition.LevelArray.Count - i - 1];
            int maxLife = int.Parse(levelDef.GetAttributeValue("maxLife"));
            // Searching from the highest level down, this takes the first level with maxLife below
            // summonHpLimit, or the lowest level if none qualify.
            if (maxLife < summonHpLimit || i == aDefinition.LevelArray.Count - 1)
            {
                Vector3 spawnPosition = unitManager.GetNextSpawnPosition(aDefinition, UnitOwner.Player);
                // Band i runs from (i*range+10)/N to (i+1)*range/N, measured left of x minus half
                // the screen width (an integer division). With range 600 and N = 3 the bands are
                // about 3–200, 203–400 and 403–600.
                spawnPosition.x = base.transform.position.x - Screen.width / 2 - Random.Range((currentSummonCount * range + 10f) / summonAmountLimit, (currentSummonCount + 1) * range / summonAmountLimit);
                GameObject spawnObject = unitManager.UnitSpawn(aDefinition, spawnPosition, UnitOwner.Player, false);

                Character spawnCharacter = spawnObject.GetComponentInChildren<Character>();
                spawnCharacter = ConfigGroup.ArmyUnitConfig.SetupConfig(
                    aDefinition, spawnCharacter, aDefinition.LevelArray.Count - i
                );

                if (aDefinition.AttributeMap.ContainsKey("requireMP"))
                {
                    MPGenerator.PlayerMP += float.Parse((string)aDefinition.AttributeMap["requireMP"], System.Globalization.CultureInfo.InvariantCulture);
                }

                break;
            }
        }
    }
}
