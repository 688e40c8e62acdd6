using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Healing spell for hero's ability.
/// This spell gives hero the ability to heal all its allies.
/// It can only be used when the psych skill is activated and 
/// the heal power comes very low.
/// </summary>
public class HealingSpell : PlayerAction
{
    List<Unit> enemies;

    PhysicsEventDispatcher body;

    public PhysicsEventDispatcher Sight
    {
        get { return sight; }
    }

    public bool NeedToUse
    {
        get
        {
            // True if any target is alive and below full hp; dead targets (hp 0) are skipped.
            foreach (Unit item in targets)
            {
                // when target unit hp is smaller than the full
                // and is above zero(alive)
                if (item.Hp > 0 && item.Hp < item.MaxHp)
                {
                    // the situation that the spell is needed
                    return true;
                }
            }

            return false;
        }
    }

    public bool IsBeingWatched
    {
        // Counts units of the other owner currently inside the Body trigger.
        get { return enemies.Count > 0; }
    }

    protected override void Awake()
    {
        base.Awake();
        enemies = new List<Unit>();

        // The Body trigger is optional; without it, enemies stays empty and IsBeingWatched is
        // always false.
        Transform tform = this.transform.Find("Colliders/Body");
        if(tform != null)
        {
            body = tform.GetComponent<PhysicsEventDispatcher>();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(body != null)
        {
            body.TriggerEnterHandler += HandleTriggerEnter;
            body.TriggerExitHandler += HandleTriggerExit;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if(body != null)
        {
            body.TriggerEnterHandler -= HandleTriggerEnter;
            body.TriggerExitHandler -= HandleTriggerExit;
        }
    }

    void HandleTriggerEnter(Collider other)
    {
        // Colliders are expected two levels below the Unit object, so the lookup goes to the
        // grandparent.
        Transform tform = other.transform.parent;
        if(tform != null)
        {
            tform = tform.parent;
            if(tform != null)
            {
                Unit unit = tform.GetComponent<Unit>();
                Unit owner = GetComponent<Unit>();
                // Only units of the other owner are added, and a unit is never added twice.
                if(unit != null && unit != owner && unit.UnitOwner != owner.UnitOwner && !enemies.Contains(unit))
                {
                    enemies.Add(unit);
                }
            }
        }
    }

    void HandleTriggerExit(Collider other)
    {
        Transform tform = other.transform.parent;
        if(tform != null)
        {
            tform = tform.parent;
            if(tform != null)
            {
                Unit unit = tform.GetComponent<Unit>();
                if(unit != null)
                {
                    // Exit removes any unit without an owner check; a unit that was never added is
                    // simply not found.
                    enemies.Remove(unit);
                }
            }
        }
    }

    // Heal function
    // This function is called from animation. It decides how much hp the hero is recovered.
    void Heal()
    {
        // The cooldown restarts even when no target needs healing.
        ResetCooldown();

        // Heals only the first target below max hp, then stops. Dead targets are skipped.
        foreach (Unit item in targets)
        {
            if (item.Hp > 0 && item.Hp < item.MaxHp)
            {
                item.HealDamage(power, criticalRate);
                // The effect is spawned only if there is an entry for the current combo index.
                if(hitEffects.Length > currentCombo)
                {
                    Instantiate(hitEffects[currentCombo], CalculateEffectPosition(item), Quaternion.identity);
                }

                return;
            }
        }
    }

    // triggered by animation
    void TriggerHealingEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    public void PlayHealSfx(int index)
    {
        PlaySfx(index);
    }
}
