/*
 * Runs a lightning strike that lives for one Spine animation. Fire moves it to the camera's height
 * at z -100. Triggers track touching units without duplicates. DoLightningDamage splits
 * AttackPower across them and adds debuffs to non-heroes. Update destroys the strike once the
 * animation completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : Ammo {
	private const string DO_DAMAGE = "DoDamage";
	
	private List<Unit> targets;
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	private UnitManager unitManager;

	protected override void Awake () {
		base.Awake();
		
		targets = new List<Unit>();
		
		if( skeletonAnimation == null ) {
			skeletonAnimation = GetComponent<SkeletonAnimation>();
		}
		
		unitManager = GameObject.Find ("GameCore").GetComponent<UnitManager>();
	}
	
	protected override void Fire () {
		IsFlying = true;

		// 把閃電移到相機的高度
		Vector3 position = transform.position;
		// Only y and z change, so the strike keeps its horizontal position but is aligned with the
		// camera view.
		position.y = Camera.main.transform.position.y;
		position.z = -100;
		transform.position = position;
	}
	
	void Update () {
		// The Spine animation sets the lifetime: completion ends the strike.
		if( skeletonAnimation.state.IsComplete() ) {
			Explode();
		}
	}

	protected override void Explode () {
		IsFlying = false;

		iTween.Stop ( gameObject );

		Destroy( gameObject );
	}

	#region collider event
	protected override void OnTriggerStay (Collider other) {
		// Forwarding Stay to Enter catches units that were already inside when the strike
		// appeared. Contains prevents duplicates.
		OnTriggerEnter(other);
	}

	protected override void OnTriggerEnter (Collider other) {
		Unit unit = other.attachedRigidbody.GetComponent<Unit>();
		if( unit != null && ! targets.Contains(unit) ) {
			targets.Add( unit );
		}
	}
	
	protected void OnTriggerExit (Collider other) {
		Unit unit = other.attachedRigidbody.GetComponent<Unit>();
		if( unit != null ) {
			targets.Remove( unit );
		}
	}
	#endregion
	
	private void DoLightningDamage() {
		if( targets.Count > 0 ) {
			// Damage is divided among current targets; for example, AttackPower 100 over 4 units
			// gives 25 each.
			float finalDamage = AttackPower / targets.Count;
			foreach( Unit unit in targets ) {
				if( hitEffects != null && hitEffects.Length > 0 ) {
					#region show hit effect
					GameObject hitEffect = hitEffects[ Random.Range(0, hitEffects.Length) ];
					
					BoxCollider boxCollider = unit.BodyCollider;
					Vector2 boxColliderSize = new Vector2( boxCollider.size.x / 4f, boxCollider.size.y / 4f );
					
					Vector2 random = new Vector2( Random.Range(-boxColliderSize.x, boxColliderSize.x), Random.Range(-boxColliderSize.y, boxColliderSize.y) );
					Transform parentTransform = unit.transform.parent;
					Vector2 localPosition = (Vector2)boxCollider.transform.localPosition;
					Vector2 center = (Vector2)boxCollider.center;
					center = new Vector2( localPosition.x + center.x, localPosition.y + center.y );
					// The box center is offset by the collider object's local position and then
					// converted from the parent's space to world space. A random offset within
					// ±size/4 is added and the effect is placed at z -100.
					center = parentTransform.TransformPoint( center );
					Vector3 hitPosition = new Vector3( center.x + random.x, center.y + random.y, -100 );
					
					Instantiate( hitEffect, hitPosition, Quaternion.identity );
					#endregion
				}
				
				#region add debuff
				// Debuffs skip heroes; every debuff in the list is applied to each other target.
				if( BuffDataList != null && unit.UnitType != UnitType.Hero ) {
					// 加 Debuff
					foreach( BuffData buffData in BuffDataList ) {
						BuffManager.AddBuff( buffData, unit );
 					}
				}
				#endregion
				
				unit.DealDamage(finalDamage, CriticalRate, KnockbackDistance );
			}
		}
	}
	
	private void ShakeCamera() {
		// Shakes the main camera by 40 on x for 0.5 seconds, a shorter shake than Combustion's.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
			"x", 40,
			"time", 0.5f,
			"easetype", iTween.EaseType.spring
		));		
	}
	
	private void DoKnockback() {
		if( unitManager != null ) {
			foreach( System.Collections.Generic.KeyValuePair<string, Character> pair in unitManager.UnitCounter.EnemySpawnList ) {
				if( pair.Value.UnitType != UnitType.Hero ) {
					// Knockback reaches every non-hero enemy spawned, whether or not the bolt
					// touched it.
					pair.Value.DoRepulse( 0f, 675.0f );
				}
			}
		}
	}
		
	public override void PlayAmmoSfx( int index ) {
		// Indices at or past the clip count are ignored.
		if( sfxClips.Length > index ) {
			Manager.Audio.Play(sfxClips[index]);
		}
	}
}
