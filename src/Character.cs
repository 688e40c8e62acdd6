using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character.
/// A character is a moving object. All heroes, summons, enemies and monsters derive from this class. 
/// </summary>
public class Character : Unit
{
    public enum Direction	{ None, Left, Right };

    public event UnitEventHandler beforeDeadEvent;

	private float attackCooldown = 0f;

    [SerializeField]
    private Direction moveDirection;

    private bool inverseDirection;

    //-------------
    //action control
    //
    private Dictionary<string, float> itemList;
    private Dictionary<string, Dictionary<string, string>> basicItemDict;

    // not attack interval
    // attack interval should be combine with animation frame
    // e.g.: attack animation need 0.5s, however the attack interval need 1s to get the next attack
    private float attackInterval = 1f;

    // the movespeed of the character. it should be constant
    private float moveSpeed = 120f;

    public bool isMainUnit = false;
    /// <summary>
    /// The cooldown starts full, so a new character waits one attackInterval before its first
    /// attack.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		
        ResetAttackCooldown();
    }
	
	public float AttackCooldown {
		get { return attackCooldown;}
		set {attackCooldown = value;}
	}

    public float AttackInterval
    {
        get { return attackInterval; }
        set { attackInterval = value; }
    }

    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }
	
	public Direction MoveDirection {
		get { return moveDirection; }
		set { moveDirection = value; }
	}
	
    public bool InverseDirection
    {
        get { return inverseDirection; }
        set { inverseDirection = value; }
    }

    // Summon list
    // key: the state name of the summon
    // value: the remain waiting time of the summon
    public Dictionary<string, float> ItemList
    {
        get { return itemList; }
        set { itemList = value; }
    }

    // basic Item list
    // key: the state name of the summon
    // value: a dict of tuple: key - type("Health" or "Attack"), value - name("Orc","Wolf"...)
    public Dictionary<string, Dictionary<string, string>> BasicItemDict
    {
        get { return basicItemDict; }
        set { basicItemDict = value; }
    }
	
	public void ResetAttackCooldown() {
        attackCooldown = attackInterval;
    }
	
	public void CoolDownAttack(float time) {
		attackCooldown -= time;
	}
	
	/// <summary>
	/// Attacks are allowed once the cooldown has dropped to zero or below.
	/// </summary>
	public bool CanAttack {
		get { return attackCooldown <= 0;}
	}
	
	private bool donotRevive = false;
	
	public override void SendDeathEvent(){
		// In PVE, the main unit's death is deferred to the beforeDeadEvent handler, which
		// decides on revive. ProcessRevive(false) then sets donotRevive and sends the death event.
		if(!donotRevive && isMainUnit && (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) && beforeDeadEvent != null) {
			beforeDeadEvent(this);
		} else {
            // The Death state check keeps the event from being sent twice to a unit that is
            // already dead.
            if(fsm != null && fsm.ActiveStateName != "Death") {
                if(beforeDeadEvent != null) {
                    beforeDeadEvent(this);
                }
                // When the character is dead, it goes to death state and refuse to accept all other event.
				fsm.SendEvent(DEATH_EVENT_NAME);
            }
		}
	}
	
	/// <summary>
	/// None returns unchanged.
	/// </summary>
	public Direction FlipDirection(Direction direction){
		switch(direction){
		case Direction.Left:
			return Direction.Right;
		case Direction.Right:
			return Direction.Left;
		default:
			return direction;
		}
	}
	
	public void ProcessRevive(bool isRevived){
		if(!isRevived)
		{
			donotRevive = true;
			
			if (fsm != null)
			{
				Debug.Log(SummonName+" SendEvent:DEATH_EVENT_NAME");
				fsm.SendEvent(DEATH_EVENT_NAME);
			}
		}
	}
	
    public virtual void DoRepulse(float damage, float knockbackDistance)
    {
        if (fsm != null)
        {
            if(unitType != UnitType.Base)
            {
				// Knockback is at least 225 and keeps the largest value seen until DoKnockback
				// resets it.
				if (knockbackDistance > 225f)
				{
					maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);
				}
				else
				{
					maxKnockbackDistance = Mathf.Max(225f, maxKnockbackDistance);
				}
                fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
				Bleed();
				// A lethal hit on a non-boss clears its items and flings it 1000 units over 0.6s,
				// at a random angle of 0 to 19°. SendDeathEvent runs on arrival.
				if(Hp < damage && unitType != UnitType.Boss)
				{
                    // dir is 1 when the unit faces left and -1 otherwise, so the throw goes
                    // against the facing direction.
                    float dir = MoveDirection == Direction.Left ? 1 : -1;
					basicItemDict.Clear();
					itemList.Clear();
                    Vector3 pos = unitTransform.parent.localPosition;
                    float angle = UnityEngine.Random.Range(0, 20) * dir * Mathf.PI / 180f;
					iTween.MoveTo(unitTransform.parent.gameObject, iTween.Hash(new object[]{"x", pos.x + 1000 * Mathf.Cos(angle) * dir, 
                                                                                    "y", pos.y + 1000 * Mathf.Sin(angle) * dir,
					                                                                "time", 0.6f, 
					                                                                "easetype", iTween.EaseType.linear, 
					                                                                "oncompletetarget", gameObject, 
					                                                                "oncomplete", "SendDeathEvent"}));
				}
            }
        }
    }

	public override void GoToHell()
	{
		base.GoToHell();
		maxKnockbackDistance = Mathf.Max(225f, maxKnockbackDistance);
		Knockback();
	}

	public override void HandleBondUnitDead(object sender)
	{
		SendDeathEvent();
	}

	public void Knockback()
	{
		// Bases and units with skipKnockBack never move. Player units are pushed left, enemy
		// units right.
		if(unitType == UnitType.Base || skipKnockBack)
        {
            return;
        }
		else
		{
            if(unitOwner == UnitOwner.Player)
            {
                // Stops any running coroutine, including an earlier knockback, so pushes do not
                // stack.
                StopAllCoroutines();
                StartCoroutine(DoKnockback(-maxKnockbackDistance));
            }
            else if(unitOwner == UnitOwner.Enemy)
            {
                StopAllCoroutines();
                StartCoroutine(DoKnockback(maxKnockbackDistance));
            }
		}
	}
	
	public bool skipKnockBack = false;

	/// <summary>
	/// Spreads the distance over 0.5s in fixed-update steps. For example, 225 over 0.5s moves 450
	/// units per second.
	/// </summary>
	protected virtual IEnumerator DoKnockback(float distance)
	{
		float duration = 0.5f;
		float time = 0.5f;
		
		while(time > 0)
		{
			yield return new WaitForFixedUpdate();
			
			time -= Time.deltaTime;
			
            unitTransform.parent.position += new Vector3(distance * Time.deltaTime / duration, 0, 0);
			if(unitOwner == UnitOwner.Player) {
                // The position is clamped to the map bounds on each step so the unit cannot be
                // pushed off the map.
                unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, -1, - Mathf.Max(Screen.width, 2000));
            } else {
                unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, 0, - 1);
            }
		}
		// Reset so the next hit starts from the minimum distance again.
		maxKnockbackDistance = 0;
	}

    void ShakeCamera(float duration)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40,
			                                                     "time", duration,
			                                                     "easetype", iTween.EaseType.spring));
    }
}
