/*
 * Scales a character's move speed from its value at Awake and plays the walk and run animations at
 * the same ratio. Reset restores both.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class MoveSpeedBuff : Buff
{
    private const string WALK_ANIMATION_NAME = "Walk";
    private const string RUN_ANIMATION_NAME = "Run";

    private Character character;
    private float originalMoveSpeed;
    private exSpriteAnimation spriteAnimation;
    private exSpriteAnimState moveAnimation;

    protected override void Awake()
    {
        base.Awake();

        character = GetComponent<Character>();
        originalMoveSpeed = character.MoveSpeed;
    }

    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);
        
        // Animation rate is the current speed over the Awake speed, so 150 over 100 plays at 1.5x.
        SetAnimationTimeScale(WALK_ANIMATION_NAME, character.MoveSpeed / originalMoveSpeed);
        SetAnimationTimeScale(RUN_ANIMATION_NAME, character.MoveSpeed / originalMoveSpeed);
    }

    protected override void Reset()
    {
        character.MoveSpeed = originalMoveSpeed;
        SetAnimationTimeScale(WALK_ANIMATION_NAME, 1f);
        SetAnimationTimeScale(RUN_ANIMATION_NAME, 1f);
    }

    protected override void UpdateValue(float value)
    {
        // The factor is 1 + value, floored at 0.1. A value of -0.5 halves the speed, and -2 gives
        // 10% instead of zero or a negative speed.
        character.MoveSpeed = originalMoveSpeed * Mathf.Max(1f + value, 0.1f);
    }   
}
