/*
 * Projectile that starts at an x found by FindStartpostionX and tweens linearly to its position
 * plus distance, exploding on arrival. Each Character touched is hit once per firing: a random hit
 * effect, every configured buff, and damage capped at the target's HP. With costDamage the HP
 * actually removed drains AttackPower; when it runs out collisions stop and, with costOutDestroy,
 * it explodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tide : Ammo {
    private const string ANIMATION_NAME_ATTACK = "attack";
    private const string ANIMATION_NAME_DESTROYED = "destroyed";
    
	private List<Unit> targets;
    
    private float maxAttackPower;
    
    [SerializeField]
    private float speed = 10;
    [SerializeField]
    private float offset = 0;
    [SerializeField]
    private float fadeOutDuration = 0;
    [SerializeField]
    private bool costOutDestroy = false;
    [SerializeField]
    private bool fromLeft;
    
	// Use this for initialization
	protected override void Awake () {
        base.Awake();
        
        // Collisions stay off until Fire, so an idle tide hits nothing.
        ActivateCollision(false);
	}
    
    protected override void Fire() {
        IsFlying = true;
        // A fresh list per firing lets a reused pooled object hit the same units again.
        targets = new List<Unit>();
        
        maxAttackPower = AttackPower;
        
        PlaySpriteAnimation(ANIMATION_NAME_ATTACK, true);
        
        float posX =  FindStartpostionX(fromLeft);
        
        Vector3 posOrg = ammoTransform.localPosition;
        // The local y of ammoTransform is reused as the world y, and z is fixed at -10.
        transform.position = new Vector3(posX + offset, posOrg.y, -10f);
        
        ActivateCollision(true);
        UpdateAlpha (.9f);
        
        // The destination is measured from ammoTransform's position; when the tween ends it calls
        // Explode by name.
        iTween.MoveTo (gameObject, iTween.Hash (
            "x", (ammoTransform.position.x + distance.x),
            "y", (ammoTransform.position.y + distance.y),
            "speed", speed,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }
    
    protected override void OnTriggerStay(Collider other) {
        // Treating stay as enter catches colliders already overlapping when collisions switch on;
        // the targets list still stops repeat hits.
        OnTriggerEnter(other);
    }
    
    protected override void OnTriggerEnter(Collider other) {
        if (!IsFlying) {
            return;
        }
        
        Character target = other.attachedRigidbody.GetComponent<Character>();
        if (target != null && !targets.Contains(target)) {
        	// Shakes the camera only when the target's x is less than 720 beyond the camera's x.
        	if (target.transform.position.x - Camera.main.transform.position.x < 720) {
        		ShakeCamera ();
        	}
            
            targets.Add(target);
            
            if (hitEffects != null && hitEffects.Length > 0) {
                GameObject effectPrefab = hitEffects[Random.Range(0, hitEffects.Length)];
                BoxCollider targetCollider = (BoxCollider)target.BodyCollider;
                // The effect lands randomly within a quarter of the collider size either side of
                // its center, so a 200 by 100 collider gives up to 50 by 25.
                Vector2 hitPointOffset = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);
                Vector2 hitPoint = new Vector2(Random.Range(-hitPointOffset.x, hitPointOffset.x),
                                                    Random.Range(-hitPointOffset.y, hitPointOffset.y));
                
                Transform parentTransform = target.transform.parent;
                
                Vector2 localPosition = targetCollider.transform.localPosition;
                Vector2 center = targetCollider.center;
                center = new Vector2(localPosition.x + center.x, localPosition.y + center.y);
                // Moves the collider center from the parent's local space into world space.
                center = parentTransform.TransformPoint(center);
                
                Vector3 pos = new Vector3(center.x + hitPoint.x, center.y + hitPoint.y, -1 * 100);
                Instantiate(effectPrefab, pos, Quaternion.identity);
            }
            
            if (BuffDataList != null) {
                foreach (BuffData buff in BuffDataList) {
                    BuffManager.AddBuff(buff, target);
                }
            }

            // Damage is capped at the target's current HP.
            float dame = Mathf.Min(AttackPower, target.Hp);
            float tmpHp = target.Hp;
            float costDamage = 0;
	    	target.DealDamage(dame, 0, 225f);
            if (this.costDamage) {
	            // If the target drops from 30 to 0 HP, 30 is taken off an 80 power, leaving 50; HP
	            // below zero counts as zero.
	            costDamage = tmpHp - Mathf.Max(target.Hp, 0);
	            AttackPower -= costDamage;
	            if (AttackPower <= 0) {
	                ActivateCollision(false);
                    if (costOutDestroy) {
                        Explode();
                    }
	            }
	        }
        }
    }
    
    protected override void Explode() {
        // The guard stops a second run, such as the tween callback after costOutDestroy already
        // exploded.
        if (!IsFlying) {
            return;
        }
		
		IsFlying = false;
		
        // When the destroyed animation cannot play, the object returns to the bullets pool if it
        // came from it and is destroyed otherwise.
        if (!PlaySpriteAnimation(ANIMATION_NAME_DESTROYED, false)) {
            if (PoolManager.Pools["bullets"].IsSpawned(transform)) {
	            PoolManager.Pools["bullets"].Despawn(transform);
	        } else {
            	Destroy(gameObject);
            }
        }
    }
    
    protected override void SelfDestroy() {
        base.SelfDestroy();
        
        // Removes the movement tween so it stops driving the object.
        Destroy(GetComponent<iTween>());
    }
    
    private void ActivateCollision(bool activate) {
        collider.enabled = activate;
    }
    
    protected virtual void UpdateAlpha(float value) {
        if (spriteAnimation != null) {
            // Alpha is applied to the Spine skeleton when one is present.
            spriteAnimation.skeleton.A = value;
        }
    }
    
    private void ShakeCamera() {
    	iTween.ShakePosition (Camera.main.gameObject, iTween.Hash ("x", 40,
            "time", .5f,
            "easetype", iTween.EaseType.spring));
    }
}
