/*
 * Ranged action with three ways to strike. DoRangedDamage directly hits the nearest sighted unit,
 * or every one when multiTarget is set. FireShot spawns a bullet from the "bullets" pool, and
 * FireTargetedShot spawns one aimed at the first sighted unit. Each resets the cooldown and
 * advances the combo, and currentCombo selects the bullet prefab, start offset and hit effect for
 * the step. SetupAmmo copies this action's stats, owner, buffs and facing onto the spawned Ammo
 * before TriggerFire is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class RangedAttack : PlayerAction
{
    public GameObject[] bulletPrefabs;
    /// <summary>
    /// When set, FireShot uses startPositions x as an absolute world x rather than an offset from
    /// this object.
    /// </summary>
    public bool overrideUnitPositionX;
    public Vector2[] startPositions;
    [SerializeField] private bool multiTarget;

    public RangedAttack()
    {
    }

    private void DoRangedDamage()
    {
        ResetCooldown();
        Unit target = null;
        // Sentinel larger than any real distance, so the first unit becomes the candidate.
        float nearest = 2147483647;
        List<Unit> tempTargets = new List<Unit>();
        if (!multiTarget)
        {
            foreach (Unit unit in targets)
            {
                // Absolute x distance, so the closest unit on either side counts as nearest
                // regardless of facing.
                float dist = Mathf.Abs(unit.transform.position.x - transform.position.x);
                // The strict comparison keeps the earlier unit when two are equally near.
                if (dist < nearest)
                {
                    nearest = dist;
                    tempTargets.Clear();
                    tempTargets.Add(unit);
                }
            }
        }
        else
        {
            tempTargets = targets;
        }
        foreach (var unit in tempTargets)
        {
            target = unit;
            if (target != null)
            {
                GameObject effect = null;

                // With more hit effects than combo steps one is picked at random; otherwise the
                // effect for the current step is used.
                if (hitEffects.Length > numberOfCombo)
                {
                    effect = hitEffects[Random.Range(0, hitEffects.Length)];
                }
                else if (hitEffects.Length > currentCombo)
                {
                    effect = hitEffects[currentCombo];
                }

                if (hitEffects.Length > currentCombo)
                {
                    Instantiate(effect, CalculateEffectPosition(unit), Quaternion.identity);
                }
                if (BuffDataList != null && target.UnitType != UnitType.Hero)
                {
                    foreach (BuffData buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, target);
                    }
                }
                target.DealDamage(power, this.criticalRate, this.knockbackDistance);
            }
            // Runs once per unit hit, so with multiTarget the combo advances per target: three
            // targets and two steps, starting at 0, end at 1. With no targets the combo is
            // unchanged.
            AccumulateCombo();
        }
    }

    private void FireShot()
    {
        ResetCooldown();
        if (bulletPrefabs.Length > currentCombo)
        {
            Vector3 t;

            if (startPositions.Length > currentCombo)
            {
                // Inverse facing negates the x offset. Position (10, 2, 5), offset (1.5, 0.5) and
                // prefab z 0.1 give (8.5, 2.5, 5.1) when inverted and (11.5, 2.5, 5.1) otherwise.
                if (!OwnerCharacter.InverseDirection)
                {
                    if (overrideUnitPositionX)
                        t = new Vector3(startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                    else
                        t = new Vector3(transform.position.x + startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                }
                else
                {
                    if (overrideUnitPositionX)
                        t = new Vector3(-startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                    else
                        t = new Vector3(transform.position.x - startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                }
            }
            else
            {
                // Without a start offset the bullet spawns at this object, still shifted by the
                // prefab's z.
                t = new Vector3(transform.position.x, transform.position.y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
            }

            GameObject bullet = PoolManager.Pools["bullets"].Spawn(bulletPrefabs[currentCombo].transform, t, bulletPrefabs[currentCombo].transform.rotation).gameObject;

            Ammo ammo = SetupAmmo(bullet);

            ammo.TriggerFire();
        }
        AccumulateCombo();
    }

    private void FireTargetedShot()
    {
        ResetCooldown();
        if (bulletPrefabs.Length > currentCombo)
        {
            // Without a target nothing is spawned, but the cooldown is still reset and the combo
            // still advances.
            if (targets.Count > 0)
            {
                Vector3 t;

                if (startPositions.Length > currentCombo)
                {
                    if (!OwnerCharacter.InverseDirection)
                        t = new Vector3(transform.position.x + startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                    else
                        t = new Vector3(transform.position.x - startPositions[currentCombo].x, transform.position.y + startPositions[currentCombo].y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                }
                else
                {
                    t = new Vector3(transform.position.x, transform.position.y, transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
                }

                GameObject bullet = PoolManager.Pools["bullets"].Spawn(bulletPrefabs[currentCombo].transform, t, bulletPrefabs[currentCombo].transform.rotation).gameObject;


                Ammo ammo = SetupAmmo(bullet);
                // Aims at the centre of the first sighted unit's body collider; the bullet's Ammo
                // must be a TargetedAmmo or the cast throws InvalidCastException.
                BoxCollider boxCollider = targets[0].BodyCollider;
                ((TargetedAmmo)ammo).targetPosition = boxCollider.transform.position + boxCollider.center;

                ammo.TriggerFire();
            }
        }
        AccumulateCombo();
    }

    private Ammo SetupAmmo(GameObject bulletObject)
    {
        Ammo ammo = bulletObject.GetComponent<Ammo>();

        ammo.AttackPower = Power;
        ammo.CriticalRate = criticalRate;
        ammo.KnockbackDistance = knockbackDistance;
        ammo.AmmoOwner = OwnerCharacter;
        ammo.BuffDataList = this.BuffDataList;
        FlipAmmo(ammo);

        // Overwrites the pooled bullet's scale outright, mirroring x and z for inverse facing, so
        // scale left from an earlier use does not carry over.
        if (OwnerCharacter.InverseDirection)
            ammo.transform.localScale = new Vector3(-1, 1, -2);
        else
            ammo.transform.localScale = new Vector3(1, 1, 2);

        // Ammo gets every hit effect when there are more effects than combo steps, otherwise only
        // the current step's effect; if neither holds, its hitEffects are left as they were.
        if (hitEffects.Length > numberOfCombo)
        {
            ammo.hitEffects = hitEffects;
        }
        else if (hitEffects.Length > currentCombo)
        {
            ammo.hitEffects = new[] {hitEffects[currentCombo]};
        }

        return ammo;
    }

    private void TriggerRangedEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    public void PlayRangedSfx(int index)
    {
        PlaySfx(index);
    }
}
