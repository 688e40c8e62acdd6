/*
 * Melee hit that damages sighted targets, up to maxDamageTarget of them, splits power between a
 * primary target and the rest, and spawns one hit effect for the combo step.
 */
using UnityEngine;

public class MeleeAttack : PlayerAction
{
    public MeleeAttack()
    {
    }

    public void DoMeleeDamage()
    {
        ResetCooldown();

        if (targets.Count > 0)
        {
            float effectPower = power / (targets.Count);
            Vector3? effectPosition = null;
            for (int i = 0, count = Mathf.Min(targets.Count, maxDamageTarget); i < count; i++)
            {
                Unit unit = targets[i];
                // Example with power 100 and attackRatio 0.7: a lone target takes 100; with three,
                // the first takes 70 and the other two share 30, so each takes 15.
                if (i == 0)
                {
                    effectPower = (count == 1) ? power : power * attackRatio;
                }
                else
                {
                    effectPower = (power * (1f - attackRatio)) / (Mathf.Min(targets.Count, maxDamageTarget) - 1);
                }

                if (hitEffects.Length > currentCombo)
                {
                    // Each new position is blended halfway with the running midpoint, so the
                    // single effect lands near the centre of the hit units, weighted toward later
                    // ones.
                    Vector3 pos = CalculateEffectPosition(unit);
                    if (effectPosition != null)
                        effectPosition = Vector3.Lerp((Vector3)effectPosition, pos, 0.5f);
                    else
                        effectPosition = pos;
                }

                // Heroes still take damage but receive no buffs.
                if (BuffDataList != null && unit.UnitType != UnitType.Hero)
                {
                    foreach (BuffData buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, unit);
                    }
                }
                unit.DealDamage(effectPower, this.criticalRate, this.knockbackDistance);
            }

            if (hitEffects.Length > currentCombo)
                Instantiate(hitEffects[currentCombo], effectPosition.Value, Quaternion.identity);
        }
        AccumulateCombo();
    }

    private void TriggerMeleeEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    public void PlayMeleeSfx()
    {
        PlaySfx(0);
    }

    public void PlayMeleeSfx(int index)
    {
        PlaySfx(index);
    }
}
