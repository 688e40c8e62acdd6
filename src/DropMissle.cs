/*
 * Flies a missile along a curve to a point measured from the floor. When it arrives, it either
 * hands its stats to a spawned explosion prefab and destroys itself, or plays its own "Exploded"
 * animation and disables its collider. FissionBomb spawns these and fills targetLocation and
 * dropDuration before they fire.
 */
using UnityEngine;

public class DropMissle : Ammo {
	#region asset references
	[SerializeField]
	private SkeletonAnimation bulletAnimation;
	#endregion

	public Vector2 targetLocation;
	private Vector2 worldTargetLocation;
	public GameObject explosion;
	public float dropDuration = 2f;
	
	protected override void Fire () {
		IsFlying = true;

		RefreshFlyingDirection();
		
		// x is an absolute world position while y is an offset from FloorHeight. For example,
		// targetLocation (5, 1) with FloorHeight -3 gives the world target (5, -2).
		worldTargetLocation = new Vector2( targetLocation.x, FloorHeight + targetLocation.y );

		// Two separate tweens of equal length animate x and y. x eases out while y eases in, so
		// the missile drifts sideways quickly and then falls faster, tracing a curve.
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", ammoTransform.position.x,
			"to", worldTargetLocation.x,
			"time", dropDuration,
			"easetype", iTween.EaseType.easeOutSine,
			"onupdate", "UpdatePositionX"
		));
		
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", ammoTransform.position.y,
			"to", worldTargetLocation.y,
			"time", dropDuration,
			"easetype", iTween.EaseType.easeInQuad,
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
	
	protected override void Explode () {
		// Stops both position tweens so they cannot keep moving the object after the explosion.
		iTween.Stop(gameObject);

		if( explosion != null ) {
			GameObject obj = Instantiate( explosion, transform.position, Quaternion.identity ) as GameObject;
			// The spawned explosion inherits power, critical rate, knockback and facing, so damage
			// comes from the explosion and this missile is removed.
			Ammo ammo = obj.GetComponent<Ammo>();
			ammo.AttackPower = AttackPower;
			ammo.CriticalRate = CriticalRate;
			ammo.KnockbackDistance = KnockbackDistance;
			ammo.FlyingDirection = FlyingDirection;
			SelfDestroy();
		}
		else {
			bulletAnimation.animationName = "Exploded";
			bulletAnimation.useAnimationName = true;
			bulletAnimation.loop = false;
			bulletAnimation.state.SetAnimation(bulletAnimation.animationName, bulletAnimation.loop);
			
			// 避免分裂子彈也爆炸時不斷地扣血
			collider.enabled = false;
		}
	}
	
	public void DestroyBullet() {
		// Needed as a public entry because without an explosion the missile does not destroy
		// itself in Explode.
		Destroy( gameObject );
	}
}
