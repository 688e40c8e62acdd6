/*
 * Drives a bomb that is launched by physics and plays a looping "run" animation until it explodes.
 * Fire sets the rigidbody velocity and wakes it. When goundExplosion is on, Update triggers
 * Explode once the bomb drops below FloorHeight. Explode stops the body and plays the non-looping
 * "destroyed" animation without destroying the object.
 */
using UnityEngine;

public class Bomb : Ammo {
	#region debug variables
	[SerializeField]
	private bool goundExplosion;
	#endregion

	// sprite animation
	private const string RUN_ANIMATION_NAME = "run";
	private const string EXPLODE_ANIMATION_NAME = "destroyed";
	private SkeletonAnimation sprite;
	
	// attributes
	public Vector2 initialVelocity = new Vector2(10, 5);
	
	protected override void Awake () {
		base.Awake();

		// sprite
		sprite = GetComponent<SkeletonAnimation>();
	}
	
	protected override void Fire () {
		IsFlying = true;
		
		// The launch direction is initialVelocity exactly as set, so callers such as FissionBomb
		// must already have chosen its sign.
		ammoRigidbody.velocity = initialVelocity;

		ammoRigidbody.WakeUp();
		
		sprite.animationName = RUN_ANIMATION_NAME;
		sprite.useAnimationName = true;
		sprite.loop = true;
		sprite.state.SetAnimation(sprite.animationName, sprite.loop);
	}
	
	protected override void Explode () {
		// Clearing IsFlying keeps Update from calling Explode again on every later frame spent
		// below the floor.
		IsFlying = false;
		
		ammoRigidbody.Sleep();

		sprite.animationName = EXPLODE_ANIMATION_NAME;
		sprite.useAnimationName = true;
		sprite.loop = false;
		sprite.state.SetAnimation(sprite.animationName, sprite.loop);
	}
	
	protected void Update () {
		if( IsFlying && goundExplosion ) {
			if( ammoTransform.position.y < FloorHeight ) {
				Explode();
			}
		}
	}
}
