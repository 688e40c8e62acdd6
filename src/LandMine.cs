/*
 * Plays a looping setup animation while the mine is armed, and a one-shot explosion animation when
 * it goes off.
 */
using UnityEngine;

public class LandMine : Ammo {
	// sprite animation
	private const string ANIMATION_NAME_IDLE = "SP_P01_01_setup";
	private const string ANIMATION_NAME_DESTROYED = "SP_P01_01_explode";

	protected override void Awake () {
		base.Awake();
	}
	
	protected override void Fire () {
		IsFlying = true;

		PlaySpriteAnimation( ANIMATION_NAME_IDLE, true );
	}

	protected override void Explode () {
		IsFlying = false;

		PlaySpriteAnimation( ANIMATION_NAME_DESTROYED, false );
	}

}
