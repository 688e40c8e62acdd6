/*
 * Sets the move speed of each spawned unit on the buff owner's side to a multiple of that unit's
 * remembered speed, and shows an item effect under that side's life display. Awake picks the
 * player or enemy spawn list by owner and records each unit's speed by key. UpdateValue records
 * newly spawned units before scaling, and Reset writes the recorded speeds back to the units still
 * listed. Each method resolves the list again from UnitManager.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

public class SpeedBuff: Buff
{
    protected const string RESOURCE_EFFECT = "Prefabs/Effects/Item/ItemEffect";

    Character character;
    float originalSpeed;
	UnitManager unitManager;
	Dictionary<string, Character> currentSpawnList;
	Dictionary<string, float> resetSpawnList;
	
	protected exSpriteAnimation effectAnimation;
	private ItemEffect itemEffect;

    InGamePanel inGamePanel;
     
    protected override void Awake()
    {
        base.Awake();

        character = GetComponent<Character>();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        inGamePanel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();

        // Setup spawn list.
		resetSpawnList = new Dictionary<string, float>();
        // Player-owned buffs affect the player list; any other owner affects the enemy list.
        if (character.UnitOwner == UnitOwner.Player)
		{
			currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else
		{
			currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		foreach (KeyValuePair<string, Character> entry in currentSpawnList)
		{
            // Keys come from the spawn dictionary, so they are unique and Add cannot hit a
            // duplicate here.
            resetSpawnList.Add(entry.Key, entry.Value.MoveSpeed);
        }   

    }
    /**
     * @override {@inheritdoc}
     */
    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);

        // Create item effect.
        try
        {
            // A failure while loading or setting up the effect is only logged, and the buff stays
            // applied by base.AddBuff.
            GameObject effect = (GameObject)Instantiate(Resources.Load(RESOURCE_EFFECT, typeof(GameObject)));
            itemEffect = effect.GetComponent<ItemEffect>();
            itemEffect.SetupEffect("CI_25");
            if(character.UnitOwner == UnitOwner.Player)
            {
				effect.transform.parent = inGamePanel.HeroLife.transform;
            }
            else
            {
				effect.transform.parent = inGamePanel.EnemyLife.transform;
            }
            // Position is local to the chosen life display, and scale is reset to one after
            // reparenting.
            effect.transform.localPosition = new Vector3(260f, -120f, 1f);
			effect.transform.localScale = Vector3.one;
        }
        catch (Exception e)
        {
			Debug.LogWarning(e.Message);
		}
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void Reset()
    {
    
    	Dictionary<string, Character> currentSpawnList;
        if (character.UnitOwner == UnitOwner.Player)
		{
            currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else
		{
            currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
        }

        foreach (KeyValuePair<string, Character> entry in currentSpawnList)
        {
            // Only recorded units are restored. Units added since then and never scaled keep their
            // current speed.
            if(resetSpawnList.ContainsKey(entry.Key))
            {
                entry.Value.MoveSpeed = resetSpawnList[entry.Key];                
            }
        } 
        // Unity's object truth test also treats a destroyed effect as false.
        if(itemEffect)
        {
            itemEffect.EndBuff();
        }
        if (effectAnimation != null)
        {
            Destroy(effectAnimation.gameObject);
        }
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void UpdateValue(float value)
    {
    	Dictionary<string, Character> currentSpawnList;

        if (character.UnitOwner == UnitOwner.Player)
		{
		    currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else
		{
            currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
        }

        foreach (KeyValuePair<string, Character> entry in currentSpawnList)
        {
			// Units spawned after Awake get their current speed recorded on first sight, before
			// any scaling.
			if(!resetSpawnList.ContainsKey(entry.Key))
            {
				resetSpawnList.Add(entry.Key, entry.Value.MoveSpeed);
            }
            // New speed is the recorded speed times value, so value is a plain multiplier. 1.5 on
            // a unit recorded at 2 gives 3, and repeated calls do not compound.
            entry.Value.MoveSpeed = resetSpawnList[entry.Key] * value;
        }
    }

}
