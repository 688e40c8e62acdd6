/*
 * Once per second of accumulated time, multiplies the shared player MP by one plus the summed buff
 * value, so 0.1 raises 50 MP to 55; Reset restores nothing.
 */
using UnityEngine;

public class CurrentMpBuff : Buff {
    private float timeElapsed;
    private float value;
    
	// Use this for initialization
	protected override void Awake () {
		base.Awake();
	}
	
	void FixedUpdate () {
        timeElapsed += Time.deltaTime;
        
        if (timeElapsed >= 1) {
            timeElapsed = 0;

            MPGenerator.PlayerMP *= (1 + value);
        }
	}
	
	protected override void Reset ()
	{		
	}
	
	#region implemented abstract members of Buff
	
	protected override void UpdateValue (float value)
	{
		this.value = value;
	}
	
	#endregion
}
