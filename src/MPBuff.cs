/*
 * Controls the GameCore MPGenerator's rate for player-owned units: the summed buff value becomes
 * the rate outright, and Reset returns it to a base rate read at Awake from the config for the
 * current MP level and updated by generator events. Non-player owners leave the rate alone. A
 * zero-valued buff on a player unit turns on the generator's debuff effect until Reset.
 */
using UnityEngine;

public class MPBuff : Buff {
	protected const string RESOURCE_EFFECT = "Effect/Item/mind/mind_effect";
       
	private double orginialGenMPRate;
    private MPGenerator mpGenerator;
    private UISprite debuffIcon;

	// Use this for initialization
	protected override void Awake () {
	    base.Awake();
	    
	    kv = GetComponent<Unit>();
	    mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();
	    // Keeps the base rate current whenever the generator reports a new rate for this unit's
	    // owner.
	    mpGenerator.genMPRateChangeEvent += HandleOriginalValueChange;
	    	    
		Definition def = ConfigGroup.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
		ObjectLevelDefinition objLevelDef = (ObjectLevelDefinition)def.LevelArray[mpGenerator.CurrentMPLevel];
		// Parsed with the invariant culture so the decimal point reads the same in every locale.
		orginialGenMPRate = double.Parse(objLevelDef.GetAttributeValue("genRateInSecond"), System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
		
		if (buff.value == 0.0f && kv.UnitOwner == UnitOwner.Player) {
		    mpGenerator.PlayDebuffEffect(true);
		}
	}
	
	public override void AddStack (BuffData buff)
	{
	    // Routes stacks through AddBuff, so a duplicate id refreshes or is dropped rather than
	    // added under a new key.
	    base.AddBuff (buff);
	    
	    if (buff.value == 0.0f && kv.UnitOwner == UnitOwner.Player) {
		    mpGenerator.PlayDebuffEffect(true);
		}
	}
	
	protected override void Reset () {
	    if (kv.UnitOwner == UnitOwner.Player) {
	        mpGenerator.GenMPRate = orginialGenMPRate;
	    } else {
	    }
	    
	    if (kv.UnitOwner == UnitOwner.Player) {
		    mpGenerator.PlayDebuffEffect(false);
		}
		Debug.Log ("Reset MPBuff " + Time.realtimeSinceStartup);
	}
	
	protected override void UpdateValue (float value)
    {
		if (kv.UnitOwner == UnitOwner.Player) {
	        mpGenerator.GenMPRate = value;
	    } else {
	    }
    }
    
    public void HandleOriginalValueChange(UnitOwner unitOwner, float genMPRate) {
        if (kv.UnitOwner == unitOwner) {
            orginialGenMPRate = genMPRate;
        }
    }
    
    public void PlayBuffEffect() {
		try {
			// A failure to load or attach the effect is logged as a warning instead of thrown.
			GameObject buffEffect = (GameObject)Instantiate(Resources.Load(RESOURCE_EFFECT, typeof(GameObject)));
			buffEffect.transform.parent = collider.transform;
			buffEffect.transform.localPosition = new Vector3(0, 0, 1);
		}
		catch (System.Exception ex) {
			Debug.LogWarning("MPBuff PlayBuffEffect " + ex.Message);
		}
	}
}
