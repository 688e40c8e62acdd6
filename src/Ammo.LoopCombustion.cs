/*
 * Runs a start clip, then a loop clip repeated loopTime times, then an end clip whose completion
 * destroys the object. It keeps a list of the Units that are inside its trigger. On each animation
 * frame event named "DoDamage" it spawns hit effects on those Units and may repulse Characters.
 * Awake must run first to hook both animation callbacks.
 */
using UnityEngine;

public class LoopCombustion : Ammo
{
    public string startAnimationClipName;
    public string loopAnimationClipName;
    public string endAnimationClipName;
    /// <summary>
    /// Counts plays of the loop clip and drops by one each time that clip completes. 1 gives one
    /// play and 3 gives three; 0 or below still gives one, because the check only runs after the
    /// first loop clip ends.
    /// </summary>
    public int loopTime = 1;

    public bool repulseEnemy = false;
    /// <summary>
    /// Repulse probability; it is replaced from the "chance" config entry on every damage event.
    /// </summary>
    private float chance = 0.5f;

    public enum AmmoState
    {
        START,
        LOOP,
        END
    }

    private AmmoState state;

    private const string DO_DAMAGE = "DoDamage";

    /// <summary>
    /// Units inside the trigger: added on enter, removed on exit, and cleared of destroyed objects
    /// before each damage pass.
    /// </summary>
    private System.Collections.Generic.List<Unit> targets;

    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]
    {
        "chance"
    };

    /// animation
    private tk2dAnimatedSprite defaultAnimation;

    protected override void Awake()
    {
        Debug.Log("LoopCombustion Awake");
        base.Awake();

        this.state = AmmoState.START;

        defaultAnimation = GetComponent<tk2dAnimatedSprite>();
        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAniamtion;

        this.targets = new System.Collections.Generic.List<Unit>();
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        // The comparison ignores case, so an event named "dodamage" also triggers damage.
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            DoCombustionDamage();
        }
    }

    public void CompleteAniamtion(tk2dAnimatedSprite sprite, int clipId)
    {
        Debug.Log("LoopCombustion CompleteAniamtion - " + clipId);
        // Trace with loopTime 2: START ends and the loop clip plays. The first LOOP end drops
        // loopTime to 1 and replays the loop. The second drops it to 0 and starts the end clip.
        // END completion calls Explode.
        switch (state)
        {
            case AmmoState.START:
                state = AmmoState.LOOP;
                defaultAnimation.Play(loopAnimationClipName);
                break;
            case AmmoState.LOOP:
                if (--loopTime < 1)
                {
                    defaultAnimation.Play(endAnimationClipName);
                    state = AmmoState.END;
                }
                else
                {
                    defaultAnimation.Play(loopAnimationClipName);
                }
                break;
            case AmmoState.END:
                Explode();
                break;
        }
    }

    protected override void Fire()
    {
        IsFlying = true;

        // Nothing moves when distance.x is zero, even with a nonzero distance.y.
        if (distance.x != 0)
        {
            RefreshFlyingDirection();

            // The move is linear and lasts as long as the currently playing clip, so the travel
            // ends together with that clip.
            iTween.MoveTo(this.gameObject, iTween.Hash(
                "x", ammoTransform.position.x + distance.x,
                "y", ammoTransform.position.y + distance.y,
                "time", defaultAnimation.ClipTimeSeconds,
                "easetype", iTween.EaseType.linear
            ));
        }
    }

    private void Update()
    {
    }

    protected override void Explode()
    {
        IsFlying = false;
        iTween.Stop(this.gameObject);
        Destroy(this.gameObject);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        // The Contains check keeps each Unit once, so it gets only one hit effect and one repulse
        // roll per damage event.
        if (target != null && !targets.Contains(target))
        {
            targets.Add(target);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        if (target != null)
        {
            targets.Remove(target);
        }
    }

    private void DoCombustionDamage()
    {
        // Parsed with the invariant culture, so "0.25" reads as 0.25 on any locale. The "chance"
        // entry must exist in SpecialKeyConfig.
        chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]], System.Globalization.CultureInfo.InvariantCulture);

        // Destroyed Units compare equal to null in Unity and are dropped here before they are
        // used.
        targets.RemoveAll(u => u == null);

        foreach (Unit unit in targets)
        {
            if (hitEffects != null && hitEffects.Length > 0)
            {
                GameObject hitEffectPrefab = hitEffects[Random.Range(0, hitEffects.Length)];

                // hitEffect position
                BoxCollider attackCollider = unit.BodyCollider;
                // The effect lands within a quarter of the body collider's size around its center.
                // An 80 by 120 collider gives offsets of up to ±20 in x and ±30 in y.
                Vector2 randomRange = new Vector2(attackCollider.size.x / 4, attackCollider.size.y / 4);
                Vector2 randomPosition = new Vector2(Random.Range(-randomRange.x, randomRange.x), Random.Range(-randomRange.y, randomRange.y));
                Transform attackEffectParent = unit.transform.parent;
                Vector2 bodyColliderLocalPosition = attackCollider.transform.localPosition;
                Vector2 bodColliderCenter = attackCollider.center;
                // The collider transform's local position plus the collider center gives a point
                // in the parent's space, which TransformPoint turns into world space.
                bodColliderCenter = new Vector2(bodyColliderLocalPosition.x + bodColliderCenter.x, bodyColliderLocalPosition.y + bodColliderCenter.y);
                bodColliderCenter = attackEffectParent.TransformPoint(bodColliderCenter);
                Vector3 effectPosition = new Vector3(bodColliderCenter.x + randomPosition.x, bodColliderCenter.y + randomPosition.y, -100);

                Instantiate(hitEffectPrefab, effectPosition, Quaternion.identity);
            }

            float r = Random.Range(0f, 1f);
            // r runs from 0 to 1, so with chance 0.5 about half of the Characters are repulsed,
            // and Units that are not Characters never are. DoRepulse gets AttackPower and
            // KnockbackDistance; this method deals no other damage.
            if (repulseEnemy && unit is Character && r <= chance)
            {
                (unit as Character).DoRepulse(this.AttackPower, this.KnockbackDistance);
            }
        }
    }

    public override void PlayAmmoSfx(int index)
    {
        // An index at or past the array length plays nothing.
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
