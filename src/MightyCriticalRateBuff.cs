using UnityEngine;

/// <summary>
/// Assigns action before base.Awake so the base saves the original critical rate.
/// </summary>
public class MightyCriticalRateBuff : ActionCriticalRateBuff {

	// Use this for initialization
	protected override void Awake () {
	    action = GetComponent<MightyAttack>();
	    base.Awake();
	}
}
