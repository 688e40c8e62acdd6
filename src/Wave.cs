/*
 * Ground wave that moves right in fixed steps driven by animation events on a small ring of cloned
 * sprites. Awake makes hidden, idle clones of orgSprite; Fire moves the wave to the leftmost of
 * the summoned hero and spawned enemies plus offset and starts the first step. Each NextWave shows
 * the oldest clone one step ahead, faded by remaining AttackPower, until the wave reaches
 * distance.x, when Explode destroys the clones and the root object. Each unit is hit once,
 * draining AttackPower.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wave : Ammo {
    private const string NEXT_WAVE = "NextWave";
    private const string MOVE_WAVE = "MoveWave";
    private const string FADE_IN = "fadeIn";
    private const string FADE_OUT = "fadeOut";
    
	private List<Unit> targets;
    
    private float maxAttackPower;
    
    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private float offset = 0;
    [SerializeField]
    private float fadeInDuration = 0;
    [SerializeField]
    private float fadeOutDuration = 0;
    [SerializeField]
    private float moveOffsetX = 1;
    [SerializeField]
    private int spriteQueueSize = 3;
    [SerializeField]
    private tk2dAnimatedSprite orgSprite;
    [SerializeField]
    private Queue<tk2dAnimatedSprite> spriteQueue;
    
	protected override void Awake () {
        base.Awake();
        
        targets = new List<Unit>();
        spriteQueue = new Queue<tk2dAnimatedSprite>();
        
        if (orgSprite == null) {
            orgSprite = GetComponentInChildren<tk2dAnimatedSprite>();
        }
        
        // Clones are reused in rotation, so at most spriteQueueSize steps show at once.
        for (int i = 0; i < spriteQueueSize; i++) {
            tk2dAnimatedSprite sprite = ((GameObject)Instantiate(orgSprite.gameObject)).GetComponent<tk2dAnimatedSprite>();
            sprite.name = "cloneWave" + i;
            // Both delegates go on every clone so its frame events and clip ends come back to this
            // wave.
            sprite.animationEventDelegate = AnimationEventDelegate;
            sprite.animationCompleteDelegate = CompleteAniamtion;
            sprite.playAutomatically = false;
            sprite.renderer.enabled = false;
            spriteQueue.Enqueue(sprite);
        }
        
        // Collisions stay off until Fire.
        ActivateCollision(false);
	}
    
    protected override void Fire() {
    	Debug.Log ("Fire");
        IsFlying = true;
        maxAttackPower = AttackPower;
        
        UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        Dictionary<string, Character> unitDict = unitManager.UnitCounter.EnemySpawnList;
        // The hero's x is the first candidate, so with no spawned enemies the wave starts at the
        // hero.
        float startposX = unitManager.SummonedHero.UnitTransform.position.x;
        foreach (string key in unitDict.Keys) {
            Character unit = (Character)unitDict[key];
            // Hero at 100 and enemies at 300 and 80 give a start x of 80 before offset.
            startposX = Mathf.Min(unit.UnitTransform.position.x, startposX);
        }
                
        ammoTransform.position = new Vector3(startposX + offset, ammoTransform.position.y, ammoTransform.position.z);
        RefreshFlyingDirection();
        
        ActivateCollision(true);
        
        NextWave();
    }
    
    public void AnimationEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
        // Event names match case-insensitively: a NextWave frame spawns the next step and a
        // MoveWave frame advances the wave.
        if (frame.eventInfo.ToUpper () == NEXT_WAVE.ToUpper ()) {
            NextWave ();
        } else if (frame.eventInfo.ToUpper () == MOVE_WAVE.ToUpper ()) {
            MoveWave ();
        }
    }
    
    public void NextWave () {
        // Steps continue while the wave's x is below distance.x; reaching it explodes the wave.
        if (ammoTransform.position.x < distance.x) {
        	// Dequeue then enqueue rotates the ring, so the clone reused is the one shown longest
        	// ago.
        	tk2dAnimatedSprite sprite = spriteQueue.Dequeue ();
            sprite.transform.position = new Vector3 (ammoTransform.position.x + moveOffsetX, ammoTransform.position.y, ammoTransform.position.z);
            sprite.renderer.enabled = true;
            sprite.Play();
            
            // Alpha falls from 1 at full power to 0.2 at none; half the power left gives 0.5 × 0.8
            // + 0.2 = 0.6.
            sprite.color = new Color (1, 1, 1, ((((AttackPower/maxAttackPower) * .8f) + .2f)));
        	spriteQueue.Enqueue (sprite);
        } else {
        	Explode ();
        }
    }
    
    public void MoveWave () {
        // Advances ammoTransform by moveOffsetX, the same step NextWave uses to place the next
        // clone ahead.
        ammoTransform.position = new Vector3 (ammoTransform.position.x + moveOffsetX, ammoTransform.position.y, ammoTransform.position.z);
    }
    
    /// <summary>
    /// Hides a clone when its clip ends so it waits unseen in the queue.
    /// </summary>
    public void CompleteAniamtion (tk2dAnimatedSprite sprite, int clipId) {
        sprite.renderer.enabled = false;
    }
    
    private void SpriteExplode(GameObject sender) {
        Destroy (sender);
    }
    
    protected override void OnTriggerEnter(Collider other) {
        Debug.Log ("Wave OnTriggerEnter - " + AttackPower);
        if (!IsFlying) {
            return;
        }
        
        // Any Unit on the other rigidbody counts here, while Tide only hits Characters.
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        if (target != null && !targets.Contains(target)) {
            targets.Add(target);
            
            if (hitEffects != null && hitEffects.Length > 0) {
                GameObject effectPrefab = hitEffects[Random.Range(0, hitEffects.Length)];
                // Same random hit placement as Tide: within a quarter of the collider size around
                // its world-space center, at z -100.
                BoxCollider targetCollider = (BoxCollider)target.BodyCollider;
                Vector2 hitPointOffset = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);
                Vector2 hitPoint = new Vector2(Random.Range(-hitPointOffset.x, hitPointOffset.x),
                                                    Random.Range(-hitPointOffset.y, hitPointOffset.y));
                
                Transform parentTransform = target.transform.parent;
                
                Vector2 localPosition = targetCollider.transform.localPosition;
                Vector2 center = targetCollider.center;
                center = new Vector2(localPosition.x + center.x, localPosition.y + center.y);
                center = parentTransform.TransformPoint(center);
                
                Vector3 pos = new Vector3(center.x + hitPoint.x, center.y + hitPoint.y, -1 * 100);
                Instantiate(effectPrefab, pos, Quaternion.identity);
            }
            
            if (BuffDataList != null) {
                foreach (BuffData buff in BuffDataList) {
                    BuffManager.AddBuff(buff, target);
                }
            }

            // The capped damage is subtracted from AttackPower whatever HP is actually lost: 50
            // power against a 20 HP unit leaves 30, fading the next steps.
            float tmpDame = Mathf.Min(AttackPower, target.Hp);
            target.DealDamage(tmpDame, CriticalRate, KnockbackDistance);
            AttackPower -= tmpDame;
            // Out of power, the wave stops hitting but keeps stepping until it reaches distance.x.
            if (AttackPower <= 0) {
                ActivateCollision(false);
            }
        }
    }
    
    protected override void Explode() {
        IsFlying = false;
        
        // Each clone is requeued after showing, so this destroys all of them; they were
        // instantiated as separate objects.
        while (spriteQueue.Count > 0) {
            Destroy (spriteQueue.Dequeue ().gameObject);
        }
        
        // Destroys the topmost ancestor of this object, taking the whole hierarchy with it.
        Destroy (transform.root.gameObject);
    }
    
    private void ActivateCollision(bool activate) {
        collider.enabled = activate;
    }
}
