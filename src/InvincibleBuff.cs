/*
 * Adds the summed buff value to the character's defense over the defense captured at Awake; Reset
 * restores that defense and finishes buffEffect when one is set.
 */
using UnityEngine;

public class InvincibleBuff : Buff {
    public const float INVINCIBLE_ARMOR = 100000;
    protected const string RESOURCE_EFFECT = "Prefabs/Effects/Invincible";
    
    private Character character;
    private float originalDefense;
    private BuffEffect buffEffect;
    
	// Use this for initialization
	protected override void Awake () {
	    base.Awake();
	    
	    character = GetComponent<Character>();
	    originalDefense = character.Defense;
	}

	protected override void Reset () {
        character.Defense = originalDefense;
        if (buffEffect != null) {
            buffEffect.Finish();
        }
	}
	
	protected override void UpdateValue (float value)
    {
        character.Defense = originalDefense + value;
    }
}
