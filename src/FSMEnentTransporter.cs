/*
 * Relays void and bool calls to C# subscribers of the matching events; with no subscriber a call
 * does nothing.
 */
using UnityEngine;

public class FSMEnentTransporter : MonoBehaviour
{
	public event GameDelegate.VoidDelegate onTrggerVoidEvent;
	public event GameDelegate.BoolDelegate onTrggerBoolEvent;
	
	public void trggerVoidEvent()
	{
		if(onTrggerVoidEvent != null)
			onTrggerVoidEvent();
	}
	public void trggerBoolEvent(bool boolVal)
	{
		if(onTrggerBoolEvent != null)
			onTrggerBoolEvent(boolVal);		
	}
}
