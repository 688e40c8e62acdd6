/*
 * A boss version of the strong attack. It passes damage, shots, effects and sound calls through to
 * the base action, and runs a tornado move that slides the owner's parent sideways while its body
 * collider is shifted away. It can also remove one ordinary target in a kidnap, and it can deal
 * damage whenever a unit enters its sight trigger. StartTonardoAttack pairs with EndTonardoAttack,
 * and StartEnterDoDamage pairs with EndEnterDoDamage, which OnDisable also calls.
 */
using UnityEngine;

public class BossAction : StrongAttack
{
    [SerializeField]
    bool chaseHeroFloor = false;

    public bool ChaseHeroFloor
    {
        get { return chaseHeroFloor; }
        set { chaseHeroFloor = value; }
    }

    public override bool NeedToUse
    {
        // Ready as soon as the cooldown reaches zero or below, whatever the targets are.
        get
        {
            // the strong attack is usually in cooldown because it's seldom to be used.
            return cooldown <= 0;
        }
    }

    protected void DoDamage()
    {
        DoStrongDamage();
    }

    void ShakeCamera(float duration)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40,
			                                                     "time", duration,
			                                                     "easetype", iTween.EaseType.spring));
    }

    protected void FireShot()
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

    public void StartTonardoAttack(float duration)
    {
        // The collider gets a fixed offset here, and EndTonardoAttack puts it back by setting its
        // local position to zero, so its resting local position must be zero.
        OwnerCharacter.BodyCollider.transform.position += new Vector3(2000, 4000, 0);
        TweenPosition tp = ownerCharacter.transform.parent.gameObject.GetComponent<TweenPosition>();
        tp.duration = duration;
        // The tween starts from its current value and ends 300 units from the parent, +x for a
        // player owner and -x for an enemy owner.
        tp.from = tp.value;
        if(OwnerCharacter.UnitOwner == UnitOwner.Player) {
            tp.to = ownerCharacter.transform.parent.position + new Vector3(300, 0, 0);
        } else {
            tp.to = ownerCharacter.transform.parent.position - new Vector3(300, 0, 0);
        }
        tp.enabled = true;
        // Setting the factor back to 0 restarts a tween that already ran.
        tp.tweenFactor = 0;
    }

    public void EndTonardoAttack()
    {
        OwnerCharacter.BodyCollider.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Takes only the first target that is neither Hero nor Base, then returns true; returns
    /// false if none is found.
    /// </summary>
    public bool KidnapUnit()
    {
        foreach(Unit target in targets) {
            // Heroes and bases are skipped. The first other unit is taken even if it is at the
            // front of the list.
            if(target.UnitType != UnitType.Hero && target.UnitType != UnitType.Base) {
                if(target.BodyCollider != null)
                    target.BodyCollider.transform.position = new Vector3(32767, 32767, 32767);
                // This fades the target from 1 to 0.2 over one second through its SetSpriteAlpha,
                // then calls DestroySelf on it.
                iTween.ValueTo(target.gameObject, iTween.Hash(new object[]{"from", 1.0f,
                                                                     "to", 0.2f,
                                                                     "time", 1.0f,
                                                                     "easetype", iTween.EaseType.linear,
                                                                     "onupdate", "SetSpriteAlpha",
                                                                     "oncomplete", "DestroySelf"}));
                // Turning off the FSM stops the unit from acting while its looping Walk animation
                // plays out the fade.
                target.Fsm.enabled = false;
                target.CharAnimation.animationName = "Walk";
                target.CharAnimation.useAnimationName = true;
                target.CharAnimation.state.SetAnimation(target.CharAnimation.animationName, true);

                // Listeners hear about the death now, though the object is only removed when the
                // fade completes.
                target.TriggerUnitDeadEvent();
                return true;
            }
        }

        return false;
    }

    public void StartEnterDoDamage()
    {
        // Calling this twice without EndEnterDoDamage adds the handler twice, so each unit that
        // enters causes two hits.
        sight.TriggerEnterHandler += EnterSightAction;
        DoDamage();
        Target.Clear();
    }

    public void EnterSightAction(Collider other)
    {
        Unit unit = other.attachedRigidbody.GetComponent<Unit>();
        // Only colliders whose rigidbody carries a Unit cause a hit, and the hit goes through
        // DoDamage, after which Target is cleared.
        if(unit != null)
        {
            DoDamage();
            Target.Clear();
        }
    }

    public void EndEnterDoDamage()
    {
        // Removing a handler that was never added does nothing, so this is harmless when called
        // from OnDisable.
        if(sight != null)
            sight.TriggerEnterHandler -= EnterSightAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EndEnterDoDamage();
    }
}
