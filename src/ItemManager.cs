/*
 * Runs in-game items as components on one holder object: each item definition names a class that
 * is added to the holder at run time. AddBeforeGameItem turns the profile's active before-game
 * items into components. RefreshItemDict then groups every holder component by its configured
 * event type, so ItemEventListener can pass each game event to the matching items. UseSlotItem and
 * TriggerItemEffect add one item and fire it at once with the press event. Coin and gem counts
 * collected in play are kept here for other code to read and set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{
		private ItemConfiguration itemConfig;
		/// <summary>
		/// Maps each event type to the items that respond to it; RefreshItemDict rebuilds it whole.
		/// </summary>
		private Dictionary<GameEventType, List<Item>> activitedItemDict;
		private GameObject itemParentObject;
		private int collectedCoin;
		private int collectedGem;
		private UserProfile userProfile;

		private List<string> activitedBuffKeys;

		public List<string> ActivitedBuffKeys {
				get {
						return activitedBuffKeys;
				}
		}

		public ItemManager ()
		{
		}

		/// <summary>
		/// Reuses an existing object named ActivitedItem if one is found; otherwise creates one
		/// under this component.
		/// </summary>
		public void Awake ()
		{
				activitedItemDict = new Dictionary<GameEventType, List<Item>> ();
				itemConfig = ConfigGroup.ItemConfig;
				collectedCoin = 0;
				collectedGem = 0;
				userProfile = Manager.UserProfileManager.GetSelectedProfile ();
				activitedBuffKeys = new List<string> ();

				if (itemParentObject == null) {
						itemParentObject = GameObject.Find ("ActivitedItem");
						if (itemParentObject == null) {
								itemParentObject = new GameObject ("ActivitedItem");
								itemParentObject.transform.parent = this.transform;
						}
				}
	}
	public int CollectedCoin {
		get {
			return this.collectedCoin;  
		}
		set { 
			collectedCoin = value;
		}
	}

	public int CollectedGem {
		get {
			return this.collectedGem;  
		}
		set { 
			collectedGem = value;
		}
	}

	/// <summary>
	/// Items whose type is not BeforeGame are skipped and stay in the profile. Any exception, such
	/// as an unknown type name, is logged and ends the setup, so later items are not added and
	/// RefreshItemDict does not run.
	/// </summary>
	public void AddBeforeGameItem (){
			Debug.Log("setup buff item");
		try{
		Dictionary<string, ItemData> itemData = userProfile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem);
		foreach(KeyValuePair<string, ItemData> data in itemData){
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(data.Key);
			string itemTypeName = itemDef.GetAttributeValue("itemType");
			ItemType itemType =(ItemType) System.Enum.Parse(typeof(ItemType),itemTypeName);

			if(itemType == ItemType.BeforeGame){
				string itemClassName = string.Empty;
				if(itemDef.AttributeMap.ContainsKey("itemClass"))
					itemClassName = (string)itemDef.AttributeMap["itemClass"];
				// The class is looked up by name at run time, so the configured name must match an
				// Item subclass.
				Item newItem = (Item)itemParentObject.AddComponent(System.Type.GetType(itemClassName));
				newItem.ItemDef = itemDef;
				newItem.ItemLevel = data.Value.Level;
				}

		}
		RefreshItemDict ();
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("** EXCEPTION " + e.Message);
		}
	}

	/// <summary>
	/// Groups every Item component on the holder, including ones added by UseSlotItem or
	/// TriggerItemEffect. Each key is appended to activitedBuffKeys, which is never cleared, and
	/// removed from the profile's active items, so the profile no longer lists it as active.
	/// </summary>
	public void RefreshItemDict ()
	{
		activitedItemDict = new Dictionary<GameEventType, List<Item>> ();
		Item[] components = itemParentObject.GetComponents<Item> ();
		for (int i = 0; i < components.Length; i++) {
			GameEventType eventTime = (GameEventType)System.Enum.Parse (typeof(GameEventType), components [i].ItemDef.GetAttributeValue ("eventTime"));
			List<Item> itemList = null;
			if (!activitedItemDict.TryGetValue (eventTime, out itemList)) {
				itemList = new List<Item> ();
				itemList.Add (components [i]);
				activitedItemDict.Add (eventTime, itemList);
			} else {
				itemList.Add (components [i]);
				activitedItemDict [eventTime] = itemList;
			}
			activitedBuffKeys.Add(components [i].ItemDef.Key);
			userProfile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem).Remove(components [i].ItemDef.Key);
		}
	}

	/// <summary>
	/// An event type with no items does nothing. An exception in any item is logged and skips the
	/// remaining items for that event.
	/// </summary>
	public void ItemEventListener (GameEventType eventType, object sender, Hashtable args)
	{
		try {
			List<Item> itemList = null;
			if (activitedItemDict.TryGetValue (eventType, out itemList)) {
				foreach (Item item in itemList) {
					item.TriggerEffect (eventType, args);
				}
			}
		} catch (System.Exception e) {
			Debug.Log ("** EXCEPTION " + e.Message + ", eventType : " + eventType + ":" + activitedItemDict);
		}
			
	}
		

	public bool UseSlotItem (string key)
	{
		return UseSlotItem(key, new Hashtable());
	}

	/// <summary>
	/// Returns the item's own TriggerEffect result for the press event. The component stays on the
	/// holder either way.
	/// </summary>
	public bool UseSlotItem (string key, Hashtable hashTable)
	{
		Definition itemDef = itemConfig.GetDefinitionByInternalKey (key);
		Item newItem;
		string itemClassName = string.Empty;
		if (itemDef.AttributeMap.ContainsKey ("itemClass")) {
				itemClassName = (string)itemDef.AttributeMap ["itemClass"];
		}
		newItem = (Item)itemParentObject.AddComponent (System.Type.GetType (itemClassName));
		newItem.ItemDef = itemDef;
		if (newItem.TriggerEffect (GameEventType.PlayerPressItem, hashTable)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works like UseSlotItem, but with an empty argument table and a class name taken from the key
	/// when the definition has no itemClass attribute.
	/// </summary>
	public bool TriggerItemEffect (string key)
	{
			Debug.Log ("TriggerItemEffect:" + key);
			Definition itemDef = itemConfig.GetDefinitionByInternalKey (key);
			Item newItem;
			// The part after the first underscore is the fallback class name, e.g. "item_Shield"
			// gives "Shield"; a key with no underscore gives an empty name.
			string[] parseString = key.Split (new char[] { '_' });
			string itemClassName = parseString.Length > 1 ? parseString [1] : string.Empty;
			if (itemDef.AttributeMap.ContainsKey ("itemClass")) {
					itemClassName = (string)itemDef.AttributeMap ["itemClass"];
			}
			newItem = (Item)itemParentObject.AddComponent (System.Type.GetType (itemClassName));
			newItem.ItemDef = itemDef;
			if (newItem.TriggerEffect (GameEventType.PlayerPressItem, new Hashtable ())) {
					return true;
			}
			return false;
	}
}
