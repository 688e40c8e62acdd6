/*
 * Adds the summed buff value to the unit's defense over the defense captured at Awake and puts the
 * captured defense back on Reset.
 */
using UnityEngine;

public class DefenseBuff : Buff {
	private float originalDefense;

	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
		
		kv = GetComponent<Unit>();
		originalDefense = kv.Defense;
	}
	
	protected override void Reset ()
	{
		kv.Defense = originalDefense;
	}
	
	#region implemented abstract members of Buff
	
	protected override void UpdateValue (float value)
	{
		kv.Defense = originalDefense + value;
	}
	
	#endregion
}
