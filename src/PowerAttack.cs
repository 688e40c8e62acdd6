/*
 * Gives StrongAttack's damage and shot calls and PlayerAction's effect and sound helpers
 * Power-prefixed names by plain forwarding.
 */
using UnityEngine;

public class PowerAttack : StrongAttack
{
    protected void DoPowerDamage()
    {
        DoStrongDamage();
    }

    protected void FirePowerShot()
    {
        FireStrongShot();
    }

    protected void TriggerPowerEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    protected void PlayPowerSfx(int index)
    {
        PlaySfx(index);
    }
}
