/*
 * Serializable value type recording one unit's state: life, the current animation and event names,
 * its movement direction, and its position as three separate floats. Each field has a plain
 * get/set property with no checks.
 */
using System;

[Serializable()]
public struct UnitInfo
{
	private float life;
	private string currentAnimationaName;
	private string currentEventName;
	private Character.Direction moveDirection;

	private float positionX;
	private float positionY;
	private float positionZ;
	public float Life {
		get{ return life;}
		set{ life = value; }
	}
	public string CurrentAnimationaName {
		get{ return currentAnimationaName;}
		set{ currentAnimationaName = value; }
	}
	public string CurrentEventName {
		get{ return currentEventName;}
		set{ currentEventName = value; }		
	}
	public Character.Direction MoveDirection {
		get{ return moveDirection;}
		set{ moveDirection = value; }		
	}
	public float PositionX {
		get{ return positionX;}
		set{ positionX = value; }		
	}
	public float PositionY {
		get{ return positionY;}
		set{ positionY = value; }		
	}
	public float PositionZ {
		get{ return positionZ;}
		set{ positionZ = value; }		
	}
}
