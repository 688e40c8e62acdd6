/*
 * Expanding area projectile. Fire scales the object, optionally fades it, and moves it by distance
 * over `time` seconds with linear iTween tweens. When the move completes it calls Explode, which
 * stops the tweens and returns the object to the pool. The targets list lets each unit take damage
 * at most once per firing, so repeated OnTriggerStay calls do nothing after the first hit. With
 * damageTideOut, the HP each hit removes is also taken off AttackPower, which weakens later hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blast : Ammo
{
    private SkeletonAnimation sprite;

    /// <summary>
    /// scale is the ScaleBy factor. time is the duration shared by the move, scale and fade tweens.
    /// </summary>
    public float scale = 1f, time = 0.5f;
    public bool fadeOut = false, damageTideOut = false;

    private List<Unit> targets;

    protected override void Awake()
    {
        base.Awake();

        this.sprite = GetComponent<SkeletonAnimation>();
    }

    protected override void Fire()
    {
        this.IsFlying = true;
        // A new list is made on each firing, so a pooled instance can hit the same units again.
        this.targets = new List<Unit>();

        this.RefreshFlyingDirection();

        if (this.fadeOut)
        {
            // iTween calls UpdateSpriteAlpha by name on every update, passing an alpha that falls
            // from 1 to 0.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", time, "easetype", iTween.EaseType.linear, "onupdate", "UpdateSpriteAlpha"));
        }

        iTween.ScaleBy(this.gameObject, iTween.Hash("amount", new Vector3(scale, scale, 1f), "time", time, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", this.ammoTransform.position.x + this.distance.x,
            "y", this.ammoTransform.position.y + this.distance.y,
            "time", time,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    void UpdateSpriteAlpha(float value)
    {
        this.sprite.skeleton.A = value;
    }

    protected override void Explode()
    {
        this.IsFlying = false;

        iTween.Stop(this.gameObject);

        this.SelfDestroy();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();

        if (target != null)
        {
            if (!this.targets.Contains(target))
            {
                this.targets.Add(target);

                var preValue = target.Hp;
                var value = target.Hp;

                base.OnTriggerEnter(other);


                if (damageTideOut)
                {
                    // Same clamped-loss calculation as the base: a target at 30 HP hit with power
                    // 50 reduces power to 20.
                    value = preValue - Mathf.Max(target.Hp, 0);
                    AttackPower -= value;
                }

            }
        }
    }
}
