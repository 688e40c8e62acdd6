/*
 * Hero character that regains a share of MaxHp each frame, ignores damage while its state machine
 * is in the special attack state, and launches special attacks. DoHeroSPAttack finds the matching
 * Definition in SpDef, primes the SpecialAttackPool with the pending attack and animation index,
 * configures the pooled SpecialAttack for the level and then fires START_SPECIAL_ATTACK. HP
 * changes go to updateHPDelegate as Hp over MaxHp, flagged true for regeneration ticks and false
 * for hits.
 */
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class Hero : Character
{
    private const string SPECIAL_ATTACK_STATE_NAME = "Special Attack";

    public delegate void UpdateHeroHPDelegate(float updatedAmount, bool lifeRegen);

    public Hero.UpdateHeroHPDelegate updateHPDelegate;
    private string heroKey;
    /// <summary>
    /// Fraction of MaxHp restored per second, so 0.01 restores 1% per second.
    /// </summary>
    private float lifeRegenRate = 0.01f;
    private int heroLevel;
    private List<Definition> spDef;
    private Vector3 targetPos;

    public Hero()
    {
        spDef = new List<Definition>();
    }

    public string HeroKey
    {
        get { return heroKey; }
        set { heroKey = value; }
    }

    public Vector3 TargetPos
    {
        get { return targetPos; }
        set { targetPos = value; }
    }

    public List<Definition> SpDef
    {
        get { return spDef; }
        set { spDef = value; }
    }

    public float LifeRegenRate
    {
        get { return lifeRegenRate; }
        set { lifeRegenRate = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        ResetAttackCooldown();
    }

    protected void Update()
    {
        //HealSystem
        if (Hp > 0)
        {
            // Dead heroes (Hp 0 or below) do not regenerate. Example: MaxHp 500, rate 0.01 and a
            // 0.02 s frame add 0.1 HP, capped at maxHp.
            Hp = Mathf.Min(Hp + (Time.deltaTime * MaxHp * lifeRegenRate), maxHp);
        }

        if (updateHPDelegate != null)
        {
            updateHPDelegate(Hp / MaxHp, true);
        }
    }

    public GameObject DoHeroSPAttack(int spIndex, int spLevel)
    {
        SpecialAttackPool specialAttackPool = GetComponent<SpecialAttackPool>();
        SpecialAttack spAttack = null;
        if (specialAttackPool != null)
        {
            Definition thisSPdef = null;
            for (int i = 0; i < spDef.Count; i++)
            {
                // The first definition whose spIndex attribute parses to the requested index wins;
                // int.Parse throws if the attribute is not an integer.
                if (int.Parse(spDef[i].GetAttributeValue("spIndex")) == spIndex)
                {
                    thisSPdef = spDef[i];
                    break;
                }
            }


            // The animation index defaults to spIndex + 1 (spIndex 2 plays animation 3) unless the
            // definition sets spAnimationIndex.
            int nextAniIndex = spIndex + 1;

            if( thisSPdef.AttributeMap.ContainsKey("spAnimationIndex"))
            {
                nextAniIndex = int.Parse(thisSPdef.GetAttributeValue("spAnimationIndex")); 
            }


            specialAttackPool.PendingSpecialAttack = spIndex;
            specialAttackPool.PendingSPAnimationIndex = nextAniIndex;

            spAttack = specialAttackPool.SpecialAttacks[spIndex];
            // During an active tutorial the attack is always configured at level 1.
            if (global::Manager.UserProfileManager.ActiveTutorial)
                spLevel = 1;
            spAttack = ConfigGroup.SpConfig.SetupConfig(thisSPdef, spAttack, spLevel) as SpecialAttack;
            spAttack.OwnerCharacter = this;
        }
        if (fsm != null)
            fsm.SendEvent("START_SPECIAL_ATTACK");

        return spAttack.gameObject;
    }

    public override void DealDamage(float damage, float criticalRate, float knockbackDistance)
    {
        if (fsm != null && fsm.ActiveStateName.Equals(SPECIAL_ATTACK_STATE_NAME))
            return; // cant hurt me when used special attack.
        base.DealDamage(damage, criticalRate, knockbackDistance);
        if (updateHPDelegate != null)
        {
            updateHPDelegate(Hp / MaxHp, false);
        }
    }

}
