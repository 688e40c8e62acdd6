using UnityEngine;

/// <summary>
/// Assigns action before base.Awake so the base saves the original power.
/// </summary>
public class MightyPowerBuff : ActionPowerBuff {

	// Use this for initialization
	protected override void Awake () {
	    action = GetComponent<MightyAttack>();
	    base.Awake();
	}
}
