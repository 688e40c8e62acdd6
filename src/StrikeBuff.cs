/*
 * Raises a unit's max HP, and the power of its melee, ranged and healing actions, by 1 + value
 * from figures captured at Awake, keeping current HP within the new maximum. Reset restores the
 * original max HP and powers.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrikeBuff: Buff
{
	float timeElapsed = 0;
	float value = 0f;
	
	List<PlayerAction> actions;
	float originalMaxHp ;
	List<float> originalPower;

    protected override void Awake()
    {
        base.Awake();

        kv = GetComponent<Unit>();

        originalMaxHp = kv.MaxHp;
     
        // Attack Power.
		actions = new List<PlayerAction>();
		originalPower = new List<float>();
		
        PlayerAction[] components = GetComponentsInChildren<PlayerAction>();
		for (int i = 0; i < components.Length; ++i)
		{
            if (components[i] is MeleeAttack || components[i] is RangedAttack || components[i] is HealingSpell)
			{
				actions.Add(components[i]);
				originalPower.Add(components[i].Power);
			}
		}
    }
     
    /**
     * @override {@inheritdoc}
     */
    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);

        kv.MaxHp = originalMaxHp * (1f + buff.value);
        // Current HP scales by the same factor, so 50 of 100 with value 0.5 becomes 75 of 150.
        kv.Hp = kv.Hp * (1f + buff.value);

        if(kv.Hp > kv.MaxHp)
        {
        	kv.Hp = kv.MaxHp;
		}
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void Reset()
    {
		kv.MaxHp = originalMaxHp;

          // Lowering MaxHp back to the original can leave HP above it, so HP is clamped.
          if(kv.Hp > kv.MaxHp)
        {
        	kv.Hp = kv.MaxHp;
		}

        for (int i = 0; i < actions.Count; ++i)
        {
            actions[i].Power = originalPower[i];
        }
    }
    
    /**
     * @override {@inheritdoc}
     */   
	protected override void UpdateValue(float value)
    {
		// Unlike AddBuff, only the maximum is scaled here, and current HP is only clamped.
		kv.MaxHp = originalMaxHp * (1f + value);

        if(kv.Hp > kv.MaxHp)
        {
        	kv.Hp = kv.MaxHp;
		}

		for (int i = 0; i < actions.Count; ++i)
		{
			// Scales from the Awake snapshot, so repeated updates do not compound.
			actions[i].Power = originalPower[i] * (1f + value); 
        }
    }

}
