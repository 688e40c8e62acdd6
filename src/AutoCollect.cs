using UnityEngine;
using System.Collections;

/// <summary>
/// Name : AutoCollect
/// Description : Auto Collecting all items
/// Trigger : Using Item -> Triggering AutoCollecting
/// </summary>
public class AutoCollect : Item
{
    private DropItemsManager dropItemManager;

    protected override void Awake()
	{
		base.Awake();
		dropItemManager = GameObject.Find("GameCore").GetComponent<DropItemsManager>();
    }
	
	public override bool TriggerEffect(GameEventType eventType, Hashtable args)
	{
        // Only sets the flag; DropItemsManager does the collecting. False when GameCore lacks that
        // manager.
        if (dropItemManager != null)
        	dropItemManager.AutoCollect = true;
        else return false;
        return true;
	} 
}
