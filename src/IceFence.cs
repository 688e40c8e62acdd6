/*
 * Runs an ice fence in stages: Fire plays the appear animation, Charge adds electric arcs under
 * anchor transforms, and Explode decays the arcs and plays the explosion. Units touching the
 * trigger are tracked. DoIceDamage deals full AttackPower to each of them and then destroys and
 * forgets the arcs.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceFence : Ammo {
	public exSpriteAnimation[] iceAnimations;
	public GameObject[] electricArcPrefabs;
	/// <summary>
	/// Anchor points paired by index with electricArcPrefabs.
	/// </summary>
	public Transform[] electricArcTransforms;
	
	private List<Unit> targets;
	/// <summary>
	/// Arc instances created by Charge. Explode plays their decay, and DoIceDamage destroys and
	/// clears them.
	/// </summary>
	private List<GameObject> electricArcs;

	// sprite animation
	private const string APPEAR_ANIMATION_NAME = "Appear";
	private const string CHARGE_ANIMATION_NAME = "Charge";
	private const string EXPLODE_ANIMATION_NAME = "Explode";
	private const string DECAY_ANIMATION_NAME = "Decay";
	private const string FLASH_ANIMATION_NAME = "Flash";
	
	protected override void Awake () {
		base.Awake();
		
		targets = new List<Unit>();
		electricArcs = new List<GameObject>();
	}
	
	protected override void Fire () {
		IsFlying = true;

		foreach( exSpriteAnimation iceAnimation in iceAnimations ) {
			exSpriteAnimState animation = iceAnimation.GetAnimation(APPEAR_ANIMATION_NAME);
			int frameCount = animation.frameTimes.Count;
			// Each piece starts at a random frame of the appear animation, so the pieces do not
			// animate in lockstep.
			int playFromFrame = Random.Range(0, frameCount);
			iceAnimation.Play( APPEAR_ANIMATION_NAME, playFromFrame );
		}
	}
	
	private void Charge() {
		foreach( exSpriteAnimation iceAnimation in iceAnimations ) {
			iceAnimation.Play(CHARGE_ANIMATION_NAME);
		} 
		
		for( int i = 0; i < electricArcPrefabs.Length; i++ ) {
			// A prefab without a matching anchor at the same index is skipped rather than spawned.
			if( electricArcTransforms.Length > i ) {
				GameObject electricArcPrefab = electricArcPrefabs[i];
				GameObject electricArc = Instantiate( electricArcPrefab ) as GameObject;
				Transform electricArcTransform = electricArc.transform;
				electricArcTransform.parent = electricArcTransforms[i];
				// After parenting, the local transform is reset so the arc sits exactly on its
				// anchor with the anchor's rotation and scale.
				electricArcTransform.localPosition = Vector3.zero;
				electricArcTransform.localRotation = Quaternion.identity;
				electricArcTransform.localScale = Vector3.one;
				electricArcs.Add( electricArc );
			}
		}
	}
	
	protected override void Explode () {
		IsFlying = false;
		
		// 電弧消散
		foreach( GameObject elecricArc in electricArcs ) {
			// If DoIceDamage has already run, this list is empty and no arcs decay.
			exSpriteAnimation elecricArcAnimation = elecricArc.GetComponent<exSpriteAnimation>();
			elecricArcAnimation.Play(DECAY_ANIMATION_NAME);
		} 
		
		// 爆炸
		foreach( exSpriteAnimation iceAnimation in iceAnimations ) {
 			iceAnimation.Play(EXPLODE_ANIMATION_NAME);
		} 
	}
	
	#region collider event
	protected override void OnTriggerEnter (Collider other) {
		// The Unit must sit on the collider's own object; this class does not look it up through
		// the attached rigidbody.
		Unit unit = other.GetComponent<Unit>();
		if( unit != null && ! targets.Contains(unit) ) {
			targets.Add( unit );
		}
	}
	
	protected void OnTriggerExit (Collider other) {
		Unit unit = other.GetComponent<Unit>();
		if( unit != null ) {
			targets.Remove( unit );
		}
	}
	#endregion
	
	protected override void SelfDestroy() {
		// Destroys the object directly, replacing the inherited SelfDestroy behavior.
		Destroy( gameObject );
	}

	private void DoIceDamage() {
		foreach( Unit unit in targets ) {
			if( hitEffects != null && hitEffects.Length > 0 ) {
				#region show hit effect
				GameObject hitEffect = hitEffects[ Random.Range(0, hitEffects.Length) ];
				
				BoxCollider boxCollider = (BoxCollider)unit.collider;
				Vector2 boxColliderSize = new Vector2( boxCollider.size.x / 4f, boxCollider.size.y / 4f );
				
				Vector2 random = new Vector2( Random.Range(-boxColliderSize.x, boxColliderSize.x), Random.Range(-boxColliderSize.y, boxColliderSize.y) );
				Transform transform = unit.transform;
				Vector3 center = transform.TransformPoint( ((BoxCollider)unit.collider).center );
				// The effect is placed 0.001 in front of the unit on z so it draws over the unit's
				// sprite.
				Vector3 hitPosition = new Vector3( center.x + random.x, center.y + random.y, transform.position.z - 0.001f );
				
				Instantiate( hitEffect, hitPosition, Quaternion.identity );
				#endregion
			}
			
			// Each target takes the full AttackPower; damage is not shared the way Combustion and
			// Lightning share it.
			unit.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
		}
		
		foreach( GameObject electricArc in electricArcs ) {
			Destroy( electricArc );
		}
		
		electricArcs.Clear();
	}
	
	public override void PlayAmmoSfx( int index ) {
		if( sfxClips.Length > index ) {
			Manager.Audio.Play(sfxClips[index]);
		}
	}
}
