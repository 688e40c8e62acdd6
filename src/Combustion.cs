/*
 * Runs an area-burn effect whose lifetime is its Spine animation. Fire resets the target list,
 * subscribes to the owner's death event and, when distance has non-zero x and y, slides the effect
 * by distance over one animation length. Trigger callbacks keep a de-duplicated list of units
 * touching the effect. DoCombustionDamage splits AttackPower across that list and adds any
 * debuffs. Update calls Explode when the animation completes, and Explode unsubscribes, stops
 * tweens and self-destroys.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combustion : Ammo {
	private const string DO_DAMAGE = "DoDamage";
	
	/// <summary>
	/// Units currently inside the trigger, without duplicates. Entries are removed on trigger exit
	/// and pruned of destroyed units before damage is dealt.
	/// </summary>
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
		
		if( AmmoOwner != null ) {
			// Ties the effect's lifetime to its owner: if the owner dies first, OwnerDead ends the
			// effect. Explode removes this handler again.
			AmmoOwner.unitDeadEvent += OwnerDead;
		}
		
		targets = new List<Unit>();
		
		if( distance.x != 0 ) {
			// 改變方向
			RefreshFlyingDirection();
			
			if( distance.x != 0 && distance.y != 0 ) {
				// 黏黏球的爆炸動畫播完才消失
				iTween.MoveTo(gameObject, iTween.Hash(
					"x", ammoTransform.position.x + distance.x,
					"y", ammoTransform.position.y + distance.y,
					"time", skeletonAnimation.state.Animation.Duration,
					"easetype", iTween.EaseType.linear
				));
			}
		}
	}
	
	void Update () {
		if( skeletonAnimation.state.IsComplete() ) {
			Explode();
		}
	}
	
	public void OwnerDead( object sender ) {
		Explode();
	}
	
	protected override void Explode () {
		IsFlying = false;
		
		if( AmmoOwner != null ) {
			AmmoOwner.unitDeadEvent -= OwnerDead;
		}
		
		iTween.Stop ( gameObject );
		
		base.SelfDestroy();
	}

	#region collider event
	protected override void OnTriggerStay (Collider other) {
		// Forwarding Stay to Enter also picks up units that were already overlapping when the
		// effect started. The Contains check stops them being added every frame.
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
	
	public void DoCombustionDamage() {
		// Units destroyed while inside the trigger compare equal to null in Unity and are dropped
		// here, so they neither receive damage nor reduce each survivor's share.
		targets.RemoveAll(u => u == null);
		
		if( targets.Count > 0 ) {
			// Damage is shared rather than dealt in full: for example, AttackPower 90 with 3
			// targets gives each unit 30.
			float finalDamage = AttackPower / targets.Count;
			foreach( Unit unit in targets ) {
				if( hitEffects != null && hitEffects.Length > 0 ) {
					#region show hit effect
					GameObject hitEffect = hitEffects[ Random.Range(0, hitEffects.Length) ];
					
					BoxCollider boxCollider = unit.BodyCollider;
					// Halving and halving again gives offsets within ±size/4. The hit effect
					// therefore lands in the middle half of the body box, such as ±5 on x for a
					// box 20 wide.
					Vector2 boxColliderSize = new Vector2( boxCollider.size.x / 4f, boxCollider.size.y / 4f );
					
					Vector2 random = new Vector2( Random.Range(-boxColliderSize.x, boxColliderSize.x), Random.Range(-boxColliderSize.y, boxColliderSize.y) );
					Transform parentTransform = unit.transform.parent;
					Vector2 localPosition = (Vector2)boxCollider.transform.localPosition;
					Vector2 center = (Vector2)boxCollider.center;
					center = new Vector2( localPosition.x + center.x, localPosition.y + center.y );
					// The collider's local position plus its center is expressed in the unit's
					// parent space, so it is converted to world space through the parent
					// transform. The effect is then placed at z -100.
					center = parentTransform.TransformPoint( center );
					Vector3 hitPosition = new Vector3( center.x + random.x, center.y + random.y, -100 );

					Instantiate( hitEffect, hitPosition, Quaternion.identity );
					#endregion
				}
				
				#region add debuff
				// Heroes never receive the debuffs, only other unit types.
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
		// Shakes the main camera by 40 on x for 0.6 seconds with spring easing.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
			"x", 40,
			"time", 0.6f,
			"easetype", iTween.EaseType.spring
		));		
	}
	
	private void DoKnockback() {
		if( unitManager != null ) {
			foreach( System.Collections.Generic.KeyValuePair<string, Character> pair in unitManager.UnitCounter.EnemySpawnList ) {
				// Pushes back every non-hero in the enemy spawn list, not just the units in the
				// trigger.
				if( pair.Value.UnitType != UnitType.Hero ) {
					// The arguments are passed as fixed values; the shown code gives no other
					// meaning to them.
					pair.Value.DoRepulse( 0f, 675.0f );
				}
			}
		}
	}
	
	public override void PlayAmmoSfx( int index ) {
		// An index at or beyond the number of clips plays nothing.
		if( sfxClips.Length > index ) {
			Manager.Audio.Play(sfxClips[index]);
		}
	}
}
