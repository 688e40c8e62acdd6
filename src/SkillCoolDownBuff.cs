/*
 * Drives the skillCDSpeed variable of the GameCore state machine. UpdateValue writes the buff
 * value straight into it, and Reset restores the value read at Awake, then ends any item effect.
 * Awake requires objects named InGamePanel and GameCore to exist.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

public class SkillCoolDownBuff: Buff
{
    protected const string RESOURCE_EFFECT = "Prefabs/Effects/Item/ItemEffect";

    double originalCoolDown;
    PlayMakerFSM fsm;
    FsmFloat coolDown;
    Dictionary<string, string> originalDefList;
    
    protected exSpriteAnimation effectAnimation;
    private ItemEffect itemEffect; 

    InGamePanel inGamePanel;
    PlayMakerFSM gameCoreFsm;
    float originalSkillCDSpeed;
     
    protected override void Awake()
    {
        base.Awake();
        inGamePanel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();
        gameCoreFsm = GameObject.Find("GameCore").GetComponent<PlayMakerFSM>();
        // Taken once, so Reset returns to the speed from before any buff.
        originalSkillCDSpeed = gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value;

    }
    /**
     * @override {@inheritdoc}
     */
    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);

        try
        {
        }
        catch (Exception e)
        {

			Debug.LogWarning("SkillCoolDownBuff add buff " + e.Message);
		}
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void Reset()
    {
        gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value = originalSkillCDSpeed;
        // Each effect reference is checked on its own, since either one may be unset.
        if (effectAnimation != null)
        {
            Destroy(effectAnimation.gameObject);
        }
        if(itemEffect != null)
        {
            itemEffect.EndBuff();
        }
        Debug.Log("Reset " + Time.realtimeSinceStartup);
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void UpdateValue(float value)
    {
       // The value replaces the speed outright instead of scaling the original.
       gameCoreFsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value = value;
    }
}
