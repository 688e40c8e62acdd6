/*
 * Scales the power of the unit's child attack and healing actions by the summed buff value,
 * multiplying each action's power captured at Awake, and puts those captured powers back on Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageBuff : Buff {
    private float value;
    
    private Character character;
    private Dictionary<PlayerAction, float> actions;
    
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
        character = GetComponent<Character>();
        actions = new Dictionary<PlayerAction, float>();

        PlayerAction[] actionList = GetComponentsInChildren<PlayerAction>();
        for (int i = 0; i < actionList.Length; i++) {
            // Only these action types are recorded; other actions keep their power untouched.
            if (actionList[i] is MeleeAttack || actionList[i] is RangedAttack 
                    || actionList[i] is MightyAttack || actionList[i] is HealingSpell
                    || actionList[i] is BossAction) {
                actions.Add(actionList[i], actionList[i].Power);
            }
        }
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
	}

    protected override void Reset () {
        foreach (KeyValuePair<PlayerAction, float> item in actions) {
            item.Key.Power = item.Value;
        }
    }
    
    protected override void UpdateValue (float value)
    {
        foreach (KeyValuePair<PlayerAction, float> item in actions) {
            // Multiplies rather than adds: a captured power of 40 with a total of 1.5 gives 60,
            // and a total of 0 gives 0.
            item.Key.Power = item.Value * value;
        }
    }
}
