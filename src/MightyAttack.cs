/*
 * Gives StrongAttack's damage, shot and targeted shot calls and PlayerAction's effect and sound
 * helpers Mighty-prefixed names by plain forwarding.
 */
using UnityEngine;

public class MightyAttack : StrongAttack
{
    protected void DoMightyDamage()
    {
        DoStrongDamage();
    }

    protected void FireMightyShot()
    {
        FireStrongShot();
    }

    protected void FireMightyTargetedShot()
    {
        FireTargetedShot();
    }

    protected void TriggerMightyEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    protected void PlayMightySfx(int index)
    {
        PlaySfx(index);
    }
}
