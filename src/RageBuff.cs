/*
 * Boosts the critical rate of the melee, ranged, mighty and healing actions under the character by
 * 1 + value, and speeds up their animations by the same factor. Awake snapshots each matched
 * action's rate into a parallel list. UpdateValue scales from those snapshots, and Reset writes
 * them back along with the move speed captured at Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class RageBuff: Buff
{
    float timeElapsed = 0;
    float value = 0f;
    Character character;
    float originalMoveSpeed = 1;

    List<PlayerAction> actions;
    List<float> originalCritical;

    protected override void Awake()
    {
        base.Awake();
        
        character = GetComponent<Character>();
        originalMoveSpeed = character.MoveSpeed;

        // Melee critical.
		actions = new List<PlayerAction>();
		originalCritical = new List<float>();

        PlayerAction[] components = GetComponentsInChildren<PlayerAction>();
		// actions and originalCritical are filled together only here, so they stay index-aligned.
		for (int i = 0; i < components.Length; ++i)
		{
            if (components[i] is MeleeAttack || components[i] is RangedAttack || components[i] is MightyAttack || components[i] is HealingSpell)
			{
				actions.Add(components[i]);
				originalCritical.Add(components[i].CriticalRate);
			}
		}
    }

    /**
     * @override {@inheritdoc}
     */
    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);
        
        // Animation rate is 1 + buff value, so 0.3 plays at 1.3x.
        SetAnimationTimeScale("Meleeattack", 1f + buff.value);
        SetAnimationTimeScale("Rangeattack", 1f + buff.value);
        SetAnimationTimeScale("Heal", 1f + buff.value);
        SetAnimationTimeScale("Mightattack", 1f + buff.value);
    }


    /**
     * @override {@inheritdoc}
     */
    protected override void Reset()
    {
        character.MoveSpeed = originalMoveSpeed;

        // The animation reset is skipped when the character has no animation.
        if (character.CharAnimation != null)
        {
            SetAnimationTimeScale("Meleeattack", 1f);
            SetAnimationTimeScale("Rangeattack", 1f);
            SetAnimationTimeScale("Heal", 1f);
            SetAnimationTimeScale("Mightattack", 1f);
        }
        for (int i = 0; i < actions.Count; ++i)
        {
            actions[i].CriticalRate = originalCritical[i];
        }
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void UpdateValue(float value)
    {
        for (int i = 0; i < actions.Count; ++i)
		{
			// Scaling from the snapshot rather than the current rate stops repeated updates from
			// compounding. A base of 0.1 with value 0.2 gives 0.12 each time.
			actions[i].CriticalRate = originalCritical[i] * (1f + value);
        }
    }

}
