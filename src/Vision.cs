/*
 * Tracks which Units are currently inside a left and a right trigger zone. Awake finds the
 * dispatchers on children named "Left" and "Right" when they are not assigned, and creates both
 * lists. OnEnable and OnDisable attach and detach the handlers. Entering adds the Unit found on
 * the collider's attached rigidbody once, and exiting removes it. HasLeftTarget and HasRightTarget
 * report whether each list is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class Vision : MonoBehaviour 
{
	[SerializeField]
	private PhysicsEventDispatcher leftVision;
	[SerializeField]
	private PhysicsEventDispatcher rightVision;
	
	private List<Unit> leftTargets;
	private List<Unit> rightTargets;
	
	public bool HasLeftTarget
	{
		get
		{
			return leftTargets.Count > 0;
		}
	}
	
	public bool HasRightTarget
	{
		get
		{
			return rightTargets.Count > 0;
		}
	}

	void Awake()
	{
		Transform tf = transform;
		
		if ( leftVision == null )
		{
			Transform child = tf.Find("Left");
			if ( child != null )
			{
				leftVision = child.GetComponent<PhysicsEventDispatcher>();
			}
		}
		
		if ( rightVision == null )
		{
			Transform child = tf.Find("Right");
			if ( child != null )
			{
				rightVision = child.GetComponent<PhysicsEventDispatcher>();
			}
		}

		leftTargets = new List<Unit>();
		rightTargets = new List<Unit>();
	}
	
	/// <summary>
	/// Handlers are attached only while enabled, so units entering or leaving during a disabled
	/// period are not tracked, and the lists are not cleared on disable.
	/// </summary>
	protected virtual void OnEnable()
	{
		if ( leftVision != null )
		{
			leftVision.TriggerEnterHandler += HandleLeftVisionTriggerEnter;
			leftVision.TriggerExitHandler += HandleLeftVisionTriggerExit;
		}
		
		if ( rightVision != null )
		{
			rightVision.TriggerEnterHandler += HandleRightVisionTriggerEnter;
			rightVision.TriggerExitHandler += HandleRightVisionTriggerExit;
		}
	}
	
	protected virtual void OnDisable()
	{
		if ( leftVision != null )
		{
			leftVision.TriggerEnterHandler -= HandleLeftVisionTriggerEnter;
			leftVision.TriggerExitHandler -= HandleLeftVisionTriggerExit;
		}
		
		if ( rightVision != null )
		{
			rightVision.TriggerEnterHandler -= HandleRightVisionTriggerEnter;
			rightVision.TriggerExitHandler -= HandleRightVisionTriggerExit;
		}
	}
	
	void HandleLeftVisionTriggerEnter (Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		// The Contains check keeps a single entry per unit even when several of its colliders
		// enter, but the first collider to exit removes that entry.
		if ( target != null && ! leftTargets.Contains(target) )
		{
			leftTargets.Add(target);
		}
	}
	
	protected void HandleLeftVisionTriggerExit (Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		if ( target != null )
		{
			leftTargets.Remove(target);
		}
	}
	
	void HandleRightVisionTriggerEnter (Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		if ( target != null && ! rightTargets.Contains(target) )
		{
			rightTargets.Add(target);
		}
	}
	
	protected void HandleRightVisionTriggerExit (Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		if ( target != null )
		{
			rightTargets.Remove(target);
		}
	}
}
