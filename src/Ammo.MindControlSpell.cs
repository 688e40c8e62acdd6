/*
 * Turns weakened enemies into player units. It collects the Characters it touches while flying. On
 * each "DoDamage" animation event, ChangeMind may kill eligible enemies and summon a random player
 * unit at each one's spot; if none convert, it splits a fixed amount of damage among all collected
 * Characters. Completion of any clip destroys the whole root object. Awake needs a "GameCore"
 * object with a UnitManager and an assigned defaultAnimation.
 */
using System.Collections.Generic;
using UnityEngine;

public class MindControlSpell : Ammo
{
    #region KEY
    private const string DO_DAMAGE = "DoDamage";

    [SerializeField]
    private GameObject explosion;

    [SerializeField]
    private GameObject summonEffect;

    [SerializeField]
    private tk2dAnimatedSprite defaultAnimation;

    #endregion

    /// <summary>
    /// Filled only while IsFlying and without a duplicate check. A Character that enters twice gets
    /// two rolls and two damage shares.
    /// </summary>
    private List<Character> targets;

    public float speed = 10;

    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]{
        "summonPool"
        , "summonHpLimit"
        , "chance"
    };

    private string summonPool;
    private UnitManager unitManager;
    /// <summary>
    /// Written by DestroyEnemy and read by SummonArmy for the spawn x, so DestroyEnemy has to run
    /// first.
    /// </summary>
    private Vector3 unitDeadPosition;

    protected override void Awake()
    {

        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAniamtion;

        this.targets = new List<Character>();
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            ChangeMind();
        }
    }

    public void CompleteAniamtion(tk2dAnimatedSprite sprite, int clipId)
    {
        Explode();
    }

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (IsFlying)
        {
            Character target = other.attachedRigidbody.GetComponent<Character>();
            if (target != null)
            {
                targets.Add(target);
            }
        }
    }

    private void ChangeMind()
    {
        Character changedTarget = null;
        float chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[2]], System.Globalization.CultureInfo.InvariantCulture);
        float baseRandom = 0;
        List<float> listRandom = new List<float>();
        // One random draw is taken per target before the checks; the draws are indexed the same
        // way as targets.
        for (int i = 0; i < targets.Count; ++i)
        {
            baseRandom = UnityEngine.Random.Range(0f, 1f);
            listRandom.Add(baseRandom);
        }
        bool changeSuccess = false;
        for (int i = 0; i < targets.Count; ++i)
        {
            // Only living enemy units with Hp no greater than AttackPower qualify. Each one
            // converts when chance is at least its draw: with chance 0.3 and draws 0.5 and 0.1,
            // only the second converts. Several targets can convert in one event.
            if (targets[i].Hp > 0 && targets[i].Hp <= this.AttackPower && targets[i].UnitType == UnitType.EnemyUnit)
            {
                changedTarget = targets[i];
                if (chance >= listRandom[i])
                {
                    DestroyEnemy(changedTarget);
                    SummonArmy();
                    changeSuccess = true;
                }
            }
        }

        if (!changeSuccess)
        {
            // This damage is used only when nothing converted. The "summonHpLimit" value is split
            // by integer division, so 100 over 3 targets deals 33 each. With no targets the loop
            // never runs and nothing is divided.
            int totalDamage = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
            foreach (Character t in targets)
            {
                t.DealDamage(totalDamage / targets.Count);
            }
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        Destroy(this.transform.root.gameObject);
    }

    private void DestroyEnemy(Character target)
    {
        // Records the parent's world position, then moves the parent to y = 20000, keeping its x
        // and z.
        Vector3 currnetPosition = target.transform.parent.transform.position;
        unitDeadPosition = currnetPosition;
        currnetPosition.y = 20000;
        target.transform.parent.transform.position = currnetPosition;
        target.ItemList.Clear();
        target.BasicItemDict.Clear();
        // The item lists are cleared before lethal damage equal to the current Hp is dealt.
        target.DealDamage(target.Hp);
    }

    private void SummonArmy()
    {
        string summonPool = SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]];
        int summonHpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
        // The pool is split on commas without trimming, and one name is picked at random.
        // Random.Range with ints excludes its upper bound.
        string[] pools = summonPool.Split(',');
        string randomSummonName = pools[Random.Range(0, pools.Length)];
        Definition aDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(randomSummonName);
        for (int i = 0; i < aDefinition.LevelArray.Count; ++i)
        {
            // Walks the levels from the last entry down and takes the first with maxLife below the
            // limit, falling back to the first entry. With maxLife values 100, 200, 300 and a
            // limit of 250, i=1 matches 200, so level Count - i = 2 is set up.
            ObjectLevelDefinition levelDef = (ObjectLevelDefinition)aDefinition.LevelArray[aDefinition.LevelArray.Count - i - 1];
            int maxLife = int.Parse(levelDef.GetAttributeValue("maxLife"));
            if (maxLife < summonHpLimit || i == aDefinition.LevelArray.Count - 1)
            {
                Vector3 spawnPosition = unitManager.GetNextSpawnPosition(aDefinition, UnitOwner.Player);
                GameObject spawnObject = unitManager.UnitSpawn(aDefinition, spawnPosition, UnitOwner.Player, false);
                Character spawnCharacter = spawnObject.GetComponentInChildren<Character>();
                spawnCharacter = ConfigGroup.ArmyUnitConfig.SetupConfig(
                    aDefinition, spawnCharacter, aDefinition.LevelArray.Count - i
                );
                // Places the summon at the dead enemy's x while keeping the summon's own y and z.
                spawnObject.transform.position = new Vector3(unitDeadPosition.x, spawnObject.transform.position.y, spawnObject.transform.position.z);

                if (aDefinition.AttributeMap.ContainsKey("requireMP"))
                {
                    // When the key is present, the definition's requireMP is added to the player's
                    // MP.
                    MPGenerator.PlayerMP += float.Parse((string)aDefinition.AttributeMap["requireMP"], System.Globalization.CultureInfo.InvariantCulture);
                }

                break;
            }
        }
    }

    private void AddSummonEffect(Character unit)
    {
        // hitEffect position
        BoxCollider attackCollider = unit.BodyCollider;
        Transform attackEffectParent = unit.transform.parent;
        Vector2 bodyColliderLocalPosition = attackCollider.transform.localPosition;
        Vector2 bodyColliderCenter = attackCollider.center;
        Vector2 bodyColliderSize = attackCollider.size;
        // Targets the bottom middle of the body collider (center y minus half its height) in the
        // parent's space, then converts that point to world space.
        bodyColliderCenter = new Vector2(bodyColliderLocalPosition.x + bodyColliderCenter.x, bodyColliderLocalPosition.y + bodyColliderCenter.y - bodyColliderSize.y / 2);
        bodyColliderCenter = attackEffectParent.TransformPoint(bodyColliderCenter);
        // The effect's z is one less than the unit's z, but never above 1.
        Vector3 effectPosition = new Vector3(bodyColliderCenter.x, bodyColliderCenter.y, Mathf.Min(unit.UnitTransform.position.z - 1, 1));

        Instantiate(summonEffect, effectPosition, Quaternion.identity);
    }
}
