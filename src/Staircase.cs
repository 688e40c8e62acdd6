/*
 * Trigger events from the enterSight and doorSight dispatchers track whether the hero is inside a
 * staircase and how many other characters are, and show matching icons. Non-hero characters are
 * counted on arrival. They are counted down on exit or on death through a beforeDeadEvent
 * subscription, which is removed in either case. When isBlock or isBlockHeroOnly is set, door
 * triggers push characters back out of the door collider instead. A character moving toward the
 * staircase's side through enterSight takes damage equal to its full max HP.
 */
using UnityEngine;

public class Staircase : MonoBehaviour 
{
	public Transform enterSight;
	public Transform doorSight;
	
	public Staircase exitStaircase;
	public bool isLeft;
	
	public StaircaseIcon heroIcon;
	public StaircaseIcon unitIcon;
	
	private float floorHeight;
	private float floorWidth;
    
    /// <summary>
    /// Counts non-hero characters inside. Decrements are clamped at zero, so an unmatched exit
    /// cannot make the count negative.
    /// </summary>
    int numOfUnitInside;
	bool isHeroInside;
	[SerializeField] private bool isBlock;
	[SerializeField] private bool isBlockHeroOnly;


	public float FloorHeight 
	{
		get 
		{
			return floorHeight;
		}
		
		set 
		{
			floorHeight = value;
		}
	}

	public float FloorWidth 
	{
		get 
		{
			return floorWidth;
		}
		
		set 
		{
			floorWidth = value;
		}
	}

	protected virtual void OnEnable()
	{
		// Handlers are attached only when the dispatcher component exists, so either sight can be
		// left unset.
		if (enterSight && enterSight.GetComponent<PhysicsEventDispatcher>() != null)
		{
			enterSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler += HandleUnitEnterStaircase;
		}
		
		if (doorSight && doorSight.GetComponent<PhysicsEventDispatcher>() != null)
		{
			doorSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler += HandleUnitEnterDoor;
			doorSight.GetComponent<PhysicsEventDispatcher>().TriggerExitHandler += HandleUnitExitDoor;
			doorSight.GetComponent<PhysicsEventDispatcher>().TriggerStayHandler += HandleUnitStayDoor;
		}
	}
	
	public void HandleCharacterComing (Character target)
	{
		if (isBlock) return;
		// The exact-type test means only a Hero itself, not a subclass, takes the hero path.
		if (target.GetType() == typeof(Hero))
		{
			isHeroInside = true;
			if (heroIcon)
			{
				heroIcon.SetEnable(true);
			}
		}
		else
		{
			// This subscription lets a death inside the staircase lower the count the same way an
			// exit does.
			target.beforeDeadEvent += HandleUnitDeadInStaircase;
			numOfUnitInside ++;
			if (unitIcon)
			{
				unitIcon.SetEnable(true);
			}
		}
	}
	
	protected void HandleUnitEnterStaircase(Collider other)
	{
		if (isBlock) return;
		Character otherUnit = other.attachedRigidbody.GetComponent<Character>();
        if (otherUnit == null) return;
				
		Transform unitTransform = otherUnit.transform.parent.transform;
		// Moving left into a left staircase, or right into a right one, deals damage equal to
		// MaxHp.
		if( (otherUnit.MoveDirection == Character.Direction.Left && isLeft) ||
			(otherUnit.MoveDirection == Character.Direction.Right && !isLeft))
		{
			otherUnit.DealDamage(otherUnit.MaxHp);
		}
	}
	
	protected void HandleUnitExitDoor(Collider other)
	{
		if (isBlock) return;
		Character otherUnit = other.attachedRigidbody.GetComponent<Character>();
		if (otherUnit == null) return;
		
		if (otherUnit.GetType() == typeof(Hero))
		{
			Debug.Log("----exit!!!------");
			Debug.Log("doorSight.position.x: " +doorSight.position.x);
			Debug.Log("other.transform.position.x: " +other.transform.position.x);
			// The hero is cleared only when it leaves on the far side of the door: to the right of
			// it for a left staircase, to the left for a right one. Leaving back the way it came
			// keeps it marked inside.
			if((doorSight.position.x < other.transform.position.x && isLeft) ||
			   (doorSight.position.x > other.transform.position.x && !isLeft))
			{
				isHeroInside = false;
				if (heroIcon)
				{
					heroIcon.SetEnable(false);
				}
			}
		}
		else
		{
			otherUnit.beforeDeadEvent -= HandleUnitDeadInStaircase;
			numOfUnitInside = Mathf.Max(0, numOfUnitInside - 1);
		    if (unitIcon)
			{
				unitIcon.SetEnable(numOfUnitInside > 0);
			}
		}
	}
	
	protected void HandleUnitEnterDoor(Collider other)
	{
		Hero hero = other.attachedRigidbody.GetComponent<Hero>();
		// Hero-only blocking takes precedence. A hero whose Fsm is disabled passes the door
		// without being blocked or marked inside.
		if (isBlockHeroOnly && hero != null)
		{
			if (hero && hero.Fsm.enabled)
			{
				BlockUnit(hero);
			}
		}
		else if (!isBlock)
		{
			if (hero == null) return;
			
			isHeroInside = true;
			if (heroIcon)
			{
				heroIcon.SetEnable(true);
			}
		}
		else
		{
			if (hero && hero.Fsm.enabled)
			{
				BlockUnit(hero);
			}
		}
	}
	
	protected void HandleUnitStayDoor (Collider other)
	{
		Character otherUnit = other.attachedRigidbody.GetComponent<Character>();
		// Stay events keep pushing the unit out on each physics step while it overlaps the door.
		if (isBlockHeroOnly && otherUnit is Hero)
		{
			BlockUnit(otherUnit);
		}
		else if(isBlock) 
		{
			if (otherUnit && otherUnit.Fsm.enabled)
			{
			    BlockUnit(otherUnit);
			}
		}
	}
	
	private void BlockUnit (Character otherUnit)
	{
		// This local flag becomes true only when the overlap side matches isLeft. It hides the
		// serialized field of the same name.
		bool isBlock = false;
		
		Transform unitTransform = otherUnit.transform.parent.transform;
		
		float offsetPositionX = 0.0f;
		
		// Outside the "Move" state both sides are checked, and a later match replaces the earlier
		// offset.
		if (otherUnit.MoveDirection == Character.Direction.Left || otherUnit.Fsm.ActiveStateName != "Move")
		{
			if ( unitTransform.position.x > doorSight.gameObject.transform.position.x)
			{
				if(doorSight.collider.bounds.max.x > otherUnit.BodyCollider.bounds.min.x)
				{
					// Pushes the unit right by the overlap plus 1. For example, door max x 5 and
					// body min x 4.5 give an offset of 1.5.
					offsetPositionX = doorSight.collider.bounds.max.x - otherUnit.BodyCollider.bounds.min.x + 1;
					isBlock = isLeft;
				}
			}
		}
		
		if (otherUnit.MoveDirection == Character.Direction.Right || otherUnit.Fsm.ActiveStateName != "Move")
		{
			if ( unitTransform.position.x < doorSight.gameObject.transform.position.x)
			{
				if( doorSight.collider.bounds.min.x < otherUnit.BodyCollider.bounds.max.x)
				{
					// Pushes the unit left by the overlap plus 1. For example, door min x 5 and
					// body max x 5.5 give an offset of -1.5.
					offsetPositionX = doorSight.collider.bounds.min.x - otherUnit.BodyCollider.bounds.max.x - 1;
					isBlock = !isLeft;
				}
			}
		}
		
		if (isBlock)
		{
			Vector3 parentPos = unitTransform.localPosition;
			parentPos.x = unitTransform.position.x + offsetPositionX;
			unitTransform.localPosition = parentPos;
		}
	}
	
	public void SetStaircaseIcon(StaircaseIcon icon)
	{
		UIFollowTargetAdv ft = icon.GetComponent<UIFollowTargetAdv>();
		ft.target = doorSight;
		ft.gameCamera = Camera.main;
        ft.uiCamera = Manager.PopupManager.UICollector.mainUICamera;
		ft.followX = false;
		
		// Hero icons float 150 above the door and other icons 50. Both follow only vertically and
		// start hidden.
		if (icon.type == UnitType.Hero)
		{
			ft.offset = new Vector3(0, 150, 0);
			heroIcon = icon;
			if (heroIcon)
			{
				heroIcon.SetEnable(false);
			}
		}
		else
		{
			ft.offset = new Vector3(0, 50, 0);
			unitIcon = icon;
			if (unitIcon)
			{
				unitIcon.SetEnable(false);
			}
		}
		
		ft.enabled = true;
	}
	
	private void HandleUnitDeadInStaircase(object sender)
	{
		Character target = (Character)sender;
		target.beforeDeadEvent -= HandleUnitDeadInStaircase;
		numOfUnitInside = Mathf.Max(0, numOfUnitInside - 1);
		if (unitIcon)
		{
			unitIcon.SetEnable(numOfUnitInside > 0);
		}
	}
}
