/*
 * Abstract projectile behaviour that concrete ammo builds on. Subclasses implement Fire and
 * Explode. The base class caches the Rigidbody and Transform in Awake, applies hits in
 * OnTriggerEnter, and in SelfDestroy returns the object to the "bullets" pool or destroys it.
 * Owner, direction, attack numbers and buffs are set through the public properties: Fire reads
 * FlyingDirection and every hit reads the rest. Hits count only while IsFlying is true, which
 * subclasses set in Fire and clear in Explode. With costDamage, each hit takes the HP the target
 * actually lost off AttackPower, so one projectile can pass through several units until its power
 * runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Ammo : MonoBehaviour
{
    /// <summary>
    /// Offset the projectile travels. RefreshFlyingDirection only rewrites the sign of x and keeps
    /// the configured x size and y, so (5,0) flying Left becomes (-5,0).
    /// </summary>
    public Vector2 distance = new Vector2(5f, 0f);

    // Reference
    protected Rigidbody ammoRigidbody;
    protected Transform ammoTransform;

    /// <summary>
    /// When true, the HP each hit removes is subtracted from AttackPower, and the ammo explodes
    /// once AttackPower reaches zero or below.
    /// </summary>
    public bool costDamage = false;
    /// <summary>
    /// When true, the first unit hit ends the projectile through Explode.
    /// </summary>
    public bool singleTarget = true;

    // Effects
    public GameObject[] hitEffects;

    // Sound clips
    public AudioClip[] sfxClips;

    private Dictionary<string, string> specialKeyConfig;

    protected abstract void Fire();
    protected abstract void Explode();

    protected SkeletonAnimation spriteAnimation;

    public Character AmmoOwner { get; set; }

    public Character.Direction FlyingDirection { get; set; }

    public float AttackPower { get; set; }

    public float CriticalRate { get; set; }

    public float KnockbackDistance { get; set; }

    public bool IsFlying { get; protected set; }

    public float FloorHeight { get; set; }

    public List<BuffData> BuffDataList
    {
        get;
        set;
    }

    public Dictionary<string, string> SpecialKeyConfig
    {
        get { return specialKeyConfig; }
        set { specialKeyConfig = value; }
    }

    // ============================================================
    // unity function
    // ============================================================

    protected virtual void Awake()
    {
        // The rigidbody is put to sleep at once. The subclasses in this document move the object
        // with iTween tweens rather than physics forces.
        this.ammoRigidbody = this.rigidbody;
        this.ammoTransform = this.transform;
        this.ammoRigidbody.Sleep();

        // Null when the prefab has no SkeletonAnimation; PlaySpriteAnimation checks for that
        // before using it.
        this.spriteAnimation = this.GetComponent<SkeletonAnimation>();
    }

    protected virtual void Start()
    {

    }

    protected virtual void OnEnable()
    {

    }

    // 查找發射子彈的起始座標
    protected float FindStartpostionX(bool fromLeft)
    {
        // Starts from the summoned hero's x and widens outward. Toward the left it takes the
        // smallest of (hero x minus half the screen width) and every enemy's x. Toward the right
        // it takes the largest of (hero x plus a full screen width) and every player's x. Example:
        // hero at 100, screen width 800, enemies at 20 and -500 gives min(-300, 20, -500) = -500.
        // Needs a GameObject named GameCore that carries a UnitManager.
        var unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        var startpostion = unitManager.SummonedHero.UnitTransform.position.x;
        if (fromLeft)
        {
            var enemies = unitManager.UnitCounter.EnemySpawnList;

            startpostion -= Screen.width / 2;

            foreach (var name in enemies.Keys)
            {
                var monster = enemies[name];

                startpostion = Mathf.Min(monster.UnitTransform.position.x, startpostion);
            }
        }
        else
        {
            var players = unitManager.UnitCounter.PlayerSpawnList;

            startpostion += Screen.width;

            foreach (var name in players.Keys)
            {
                var hero = players[name];

                startpostion = Mathf.Max(hero.UnitTransform.position.x, startpostion);
            }
        }

        return startpostion;
    }

    // 改變子彈移動方向
    protected virtual void RefreshFlyingDirection()
    {
        // Direction None, or any other value, leaves distance unchanged.
        if (this.FlyingDirection == Character.Direction.Left)
        {
            distance = new Vector2(-Mathf.Abs(distance.x), distance.y);
        }
        else if (this.FlyingDirection == Character.Direction.Right)
        {
            distance = new Vector2(Mathf.Abs(distance.x), distance.y);
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        // The call is virtual, so a subclass's OnTriggerEnter override and its target filtering
        // also apply to every overlapping physics step.
        OnTriggerEnter(other);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (this.IsFlying)
        {
            // The Unit is looked up on the collider's attached rigidbody rather than the
            // collider's own object, so child colliders resolve to their unit.
            Unit target = other.attachedRigidbody.GetComponent<Unit>();

            if (target != null)
            {
                if (hitEffects != null && hitEffects.Length > 0)
                {
                    GameObject effect = this.hitEffects[UnityEngine.Random.Range(0, this.hitEffects.Length)];

                    BoxCollider targetCollider = target.BodyCollider;

                    // The effect lands at a random offset of up to a quarter of the collider size
                    // from its center. A 2 by 4 box gives up to ±0.5 in x and ±1 in y.
                    Vector2 errorValue = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);   // 誤差值 
                    Vector2 posValue = new Vector2(
                        UnityEngine.Random.Range(-errorValue.x, errorValue.x),
                        UnityEngine.Random.Range(-errorValue.y, errorValue.y)
                    );

                    Vector2 targetPos = targetCollider.transform.position;
                    Vector2 center = targetCollider.center;
                    // The box's local center is added to the target's world position. The effect's
                    // z is fixed at -100.
                    center = new Vector2(targetPos.x + center.x, targetPos.y + center.y);
                    Vector3 effectPos = new Vector3(
                        center.x + posValue.x,
                        center.y + posValue.y,
                        -100f
                    );

                    GameObject.Instantiate(effect, effectPos, Quaternion.identity);
                }

                // Buffs are applied to every unit type except heroes.
                if (BuffDataList != null && target.UnitType != UnitType.Hero)
                {
                    foreach (var buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, target);
                    }
                }

                // HP is captured before damage so that the actual loss can be measured afterwards.
                var preValue = target.Hp;
                var value = target.Hp;

                target.DealDamage(this.AttackPower, this.CriticalRate, this.KnockbackDistance);

                if (costDamage)
                {
                    // The loss is measured against HP clamped at zero, so overkill does not drain
                    // extra power. A target at 30 HP hit with power 50 loses 30, which leaves
                    // power at 20.
                    value = preValue - Mathf.Max(target.Hp, 0);
                    AttackPower -= value;
                    if (AttackPower <= 0f)// 判斷子彈力量衰退爆炸
                        Explode();
                }

                // Single-target ammo ends on its first unit hit, whatever costDamage is.
                if (singleTarget)
                {
                    Explode();
                }
            }
        }
    }

    protected virtual void SelfDestroy()
    {
        // Before a pooled instance is despawned, its iTween component is removed so a running
        // tween does not carry over to the reused object. Instances that are not pooled are
        // destroyed instead.
        if (PoolManager.Pools["bullets"].IsSpawned(this.transform))
        {
            var tween = this.transform.GetComponent<iTween>();
            if (tween)
            {
                Destroy(tween);
            }
            PoolManager.Pools["bullets"].Despawn(this.transform);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    protected virtual bool PlaySpriteAnimation(string animationName, bool loop)
    {
        try
        {
            // Returns true even when there is no SkeletonAnimation. Returns false only when
            // setting the animation throws, after the message is logged.
            if (this.spriteAnimation != null)
            {
                this.spriteAnimation.animationName = animationName;
                this.spriteAnimation.useAnimationName = true;
                this.spriteAnimation.loop = loop;
                this.spriteAnimation.state.SetAnimation(this.spriteAnimation.animationName, this.spriteAnimation.loop);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }

        return true;
    }

    public virtual void PlayAmmoSfx(int index)
    {
        // An index past the end of sfxClips plays nothing.
        if (this.sfxClips.Length > index)
        {
            Manager.Audio.Play(this.sfxClips[index]);
        }
    }

    public void TriggerFire()
    {
        // Public entry point for the protected Fire.
        this.Fire();
    }
}
