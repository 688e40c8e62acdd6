/*
 * Flies a missile in a straight line to an offset from its launch point, collecting units it
 * touches and passing each new contact to the base trigger handler. On arrival it spawns an
 * explosion prefab carrying its stats, or, without one, shakes the camera and sends "EXPLODE" to
 * its PlayMaker FSM. With neither, it destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireMissle : Ammo {
	#region asset references
	[SerializeField]
	private SkeletonAnimation bulletAnimation;
	[SerializeField]
	private PlayMakerFSM bulletFSM;
	#endregion
	
	private List<Unit> targets;
	
	public Vector2 targetLocation;
	public float dropDuration;
	private Vector2 worldTargetLocation;
	public GameObject explosion;
	
	protected override void Fire () {
		// The target list is created here rather than in Awake, so Fire must run before any
		// trigger callback uses it.
		targets = new List<Unit>();
		
		IsFlying = true;
		
		RefreshFlyingDirection();
		
		// Unlike DropMissle, both target coordinates are offsets from the current position. For
		// example, a missile at (2, 4) with targetLocation (6, -4) heads for (8, 0).
		worldTargetLocation = new Vector2( ammoTransform.position.x + targetLocation.x, ammoTransform.position.y + targetLocation.y );
		
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", ammoTransform.position.x,
			"to", worldTargetLocation.x,
			"time", dropDuration,
			"easetype", iTween.EaseType.linear,
			"onupdate", "UpdatePositionX"
		));
		
		// With both tweens linear and the same duration, the path is a straight line. Only this
		// tween's completion calls Explode.
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", ammoTransform.position.y,
			"to", worldTargetLocation.y,
			"time", dropDuration,
			"easetype", iTween.EaseType.linear,
			"onupdate", "UpdatePositionY",
			"oncomplete", "Explode"
		));
		
		ammoRigidbody.WakeUp();
	}
	
	void UpdatePositionX( float value ) {
		ammoTransform.position = new Vector3( value, ammoTransform.position.y, ammoTransform.position.z );
	}
	
	void UpdatePositionY( float value ) {
		ammoTransform.position = new Vector3( ammoTransform.position.x, value, ammoTransform.position.z );
	}
	
	#region collider event
	protected override void OnTriggerStay (Collider other) {
		OnTriggerEnter(other);
	}
	
	protected override void OnTriggerEnter (Collider other) {
		Unit unit = other.attachedRigidbody.GetComponent<Unit>();
		if( unit != null && ! targets.Contains(unit) ) {
			targets.Add( unit );
			
			// The base trigger handling runs only on a unit's first contact. After it exits and
			// removes itself, a later re-entry counts as new again.
			base.OnTriggerEnter( other );
		}
	}
	
	protected void OnTriggerExit (Collider other) {
		Unit unit = other.attachedRigidbody.GetComponent<Unit>();
		if( unit != null ) {
			targets.Remove( unit );
		}
	}
	#endregion
	
	protected override void Explode () {
		iTween.Stop(gameObject);
		
		if( explosion != null ) {
			GameObject obj = Instantiate( explosion, transform.position, Quaternion.identity ) as GameObject;
			Ammo ammo = obj.GetComponent<Ammo>();
			ammo.AttackPower = AttackPower;
			ammo.CriticalRate = CriticalRate;
			ammo.KnockbackDistance = KnockbackDistance;
			ammo.FlyingDirection = FlyingDirection;
			SelfDestroy();
		}
		else {
			// The FSM path leaves removal to the FSM's own states, for example via DestroyBullet.
			// The object is destroyed directly only when there is no FSM.
			if( bulletFSM != null ) {
				ShakeCamera();
				bulletFSM.SendEvent("EXPLODE");
			}
			else {
				SelfDestroy();
			}

			// 避免分裂子彈也爆炸時不斷地扣血
			collider.enabled = false;
		}
	}
	
	void ShakeCamera() {
		// Shakes the main camera by 40 on x for 0.6 seconds with spring easing, just before the
		// FSM explosion event.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
			"x", 40,
			"time", 0.6f,
			"easetype", iTween.EaseType.spring
		));		
	}
	
	public void DestroyBullet() {
		Destroy( gameObject );
	}
}
