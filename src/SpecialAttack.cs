/*
 * Special attack set up by Hero.DoHeroSPAttack, offering area damage, evenly split melee damage,
 * pooled projectiles, healing and a rotating laser sweep. Each action resets the cooldown, works
 * on the units currently in sight and advances the combo afterwards. The laser pair temporarily
 * adds a second handler to the sight's trigger enter event, so every unit the rotating sight
 * sweeps into sets off an area hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialAttack : PlayerAction
{
    [SerializeField] private GameObject[] bulletPrefabs;
    [SerializeField] private Vector3[] startPositions;
    /// <summary>
    /// String settings handed on to each fired Ammo as its SpecialKeyConfig.
    /// </summary>
    private Dictionary<string, string> specialKeyConfig;

    public SpecialAttack()
    {
    }

    public Dictionary<string, string> SpecialKeyConfig
    {
        get { return specialKeyConfig; }
        set { specialKeyConfig = value; }
    }

    public void DoAOEDamage()
    {
        Debug.Log("DoAOEDamage");

        ResetCooldown();

        if (targets.Count > 0)
        {
            // Unlike DoMeleeDamage, every target takes the full power.
            float effectPower = power;
            Vector3? effectPosition = null;
            foreach (Unit unit in targets)
            {
                if (hitEffects.Length > currentCombo)
                {
                    Vector3 pos = CalculateEffectPosition(unit);
                    if (effectPosition != null)
                        effectPosition = Vector3.Lerp((Vector3) effectPosition, pos, 0.5f);
                    else
                        effectPosition = pos;
                }
                if (BuffDataList != null && unit.UnitType != UnitType.Hero)
                {
                    foreach (BuffData buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, unit);
                    }
                }
                unit.DealDamage(effectPower, criticalRate, knockbackDistance);
            }

            if (hitEffects.Length > currentCombo)
                Instantiate(hitEffects[currentCombo], effectPosition.Value, Quaternion.identity);
        }
        AccumulateCombo();
    }

    public void DoMeleeDamage()
    {
        ResetCooldown();

        if (targets.Count > 0)
        {
            // Power is divided evenly: 100 power over 4 targets deals 25 to each, with no primary
            // share and no target cap.
            float effectPower = power / (targets.Count);
            Vector3? effectPosition = null;
            foreach (Unit unit in targets)
            {
                if (hitEffects.Length > currentCombo)
                {
                    Vector3 pos = CalculateEffectPosition(unit);
                    if (effectPosition != null)
                        effectPosition = Vector3.Lerp((Vector3) effectPosition, pos, 0.5f);
                    else
                        effectPosition = pos;
                }
                if (BuffDataList != null && unit.UnitType != UnitType.Hero)
                {
                    foreach (BuffData buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, unit);
                    }
                }

                unit.DealDamage(effectPower, criticalRate, knockbackDistance);
            }

            if (hitEffects.Length > currentCombo)
                Instantiate(hitEffects[currentCombo], effectPosition.Value, Quaternion.identity);
        }
        AccumulateCombo();
    }

    public void FireShot()
    {
        ResetCooldown();

        if (bulletPrefabs.Length > currentCombo)
        {
            Vector3 startPos;

            // These offsets are Vector3, so z comes from startPositions rather than from the
            // bullet prefab; x is negated for inverse facing.
            if (startPositions.Length > currentCombo)
            {
                if (!OwnerCharacter.InverseDirection)
                    startPos = new Vector3(transform.position.x + startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + startPositions[currentCombo].z);
                else
                    startPos = new Vector3(transform.position.x - startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + startPositions[currentCombo].z);
            }
            else
            {
                startPos = transform.position;
            }
            GameObject bullet = null;

            // Without a "bullets" pool the method returns before AccumulateCombo, so the combo
            // step stays the same.
            if (PoolManager.Pools.ContainsKey("bullets"))
            {
                bullet = PoolManager.Pools["bullets"].Spawn(bulletPrefabs[currentCombo].transform, startPos, Quaternion.identity).gameObject;
            }
            else
                return;

            Ammo ammo = bullet.GetComponent<Ammo>();

            ammo.AttackPower = power;
            ammo.CriticalRate = criticalRate;
            ammo.KnockbackDistance = knockbackDistance;
            ammo.SpecialKeyConfig = this.SpecialKeyConfig;
            FlipAmmo(ammo);

            // Multiplies the pooled bullet's current scale, and only for inverse facing.
            if (OwnerCharacter.InverseDirection)
                ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, -2));

            if (hitEffects.Length > numberOfCombo)
            {
                ammo.hitEffects = hitEffects;
            }
            else if (hitEffects.Length > currentCombo)
            {
                ammo.hitEffects = new[] {hitEffects[currentCombo]};
            }

            // A null BuffDataList leaves the ammo's existing list in place.
            if (BuffDataList != null)
            {
                ammo.BuffDataList = BuffDataList;
            }

            ammo.TriggerFire();
        }
        AccumulateCombo();
    }

    public void Heal()
    {
        ResetCooldown();
        foreach (Unit unit in targets)
        {
            // Only damaged units are healed and get a hit effect, but buffs go to every non-hero
            // target regardless of health.
            if (unit.Hp < unit.MaxHp)
            {
                unit.HealDamage(power, criticalRate);

                if (hitEffects.Length > currentCombo)
                    Instantiate(hitEffects[currentCombo], CalculateEffectPosition(unit), Quaternion.identity);
            }
            if (BuffDataList != null && unit.UnitType != UnitType.Hero)
            {
                foreach (BuffData buffData in BuffDataList)
                {
                    BuffManager.AddBuff(buffData, unit);
                }
            }
        }
        AccumulateCombo();
    }

    public void DoRotateLaser(float duration)
    {
        Collider col = sight.collider;
        TweenRotation rotation = col.transform.parent.GetComponent<TweenRotation>();
        // Restarts the rotation tween on the sight collider's parent from its start, playing once.
        rotation.ResetToBeginning();
        rotation.style = UITweener.Style.Once;
        rotation.enabled = true;
        // Each call adds another subscription, so EndLaserRotate has to run once per
        // DoRotateLaser, or entering units trigger the area hit several times.
        sight.TriggerEnterHandler += HandleLaserSightTriggerEnter;
    }

    public void EndLaserRotate()
    {
        sight.TriggerEnterHandler -= HandleLaserSightTriggerEnter;
    }

    protected void HandleLaserSightTriggerEnter(Collider other)
    {
        Unit unit = other.attachedRigidbody.GetComponent<Unit>();
        if (unit != null)
        {
            // The base enter handler, subscribed earlier in OnEnable, runs first, so the new unit
            // is already in targets and is hit along with everyone else in sight. Removing it
            // afterwards keeps it out of later sweeps' area hits unless it re-enters.
            DoAOEDamage();
            targets.Remove(unit);
        }
    }
}
