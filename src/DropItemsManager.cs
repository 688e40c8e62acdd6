/*
 * Decides what a defeated Character drops, spawns the item prefabs with a launch velocity, and
 * tallies what the player picks up until the totals are written to the selected UserProfile. Start
 * must run before DropItem, because it builds the per-level limits and counters that the drop
 * rolls read. A drop first tries forced items (probability of at least 1). Failing that, it makes
 * one roll over the basic items. If that yields nothing or would overshoot its limit, it makes one
 * roll over the character's item list. Spawned items report pickups through itemPickEvent to
 * ItemPicked, and AddPickedItemToProfile and SavePickedCoins later apply the resulting tallies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class DropItemsManager : MonoBehaviour
{
	/// <summary>
	/// Divisor for the coin quantity, and also the lower bound of the random upward launch speed in
	/// LoadItemResource, whose upper bound is 250.
	/// </summary>
	private const float DROP_ITEM_EDGE_LIMIT = 200;
	private const string RESOURCE_ITEM_DIR = "Prefabs/Item/";
	
	private const string KEY_COINS_LIMIT = "coinsLimit";
	private const string KEY_GEMS_LIMIT = "gemsLimit";
	private const string KEY_MP_LIMIT = "mpLimit";
	private const string KEY_CI_ITEM_LIMIT = "dropItemLimit";
	private const string KEY_ITEM_PROB = "prob";
	private const string KEY_ITEM_QTY = "quantity";
	private const int DROP_ROUND = 1;

	[SerializeField]private Transform itemParent;
	/// <summary>
	/// x is the first horizontal launch speed given to clones and y caps every later one; see
	/// CloneItem.
	/// </summary>
	[SerializeField]private Vector2 itemRandomRangeX = new Vector2(-200, 180);

	private Hero hero;
	private ItemConfiguration itemConfig;
	private LevelConfiguration levelConfig;
	private EnvManager envManager;
	private LevelDefinition levelDef;

	private Dictionary<string, int> dropItemSummary;	// for checking number of item dropped with limitedItem
	/// <summary>
	/// Keys of picked items other than coins and gems, one entry per unit picked, so the same key
	/// can appear many times.
	/// </summary>
	private List<string> pickedList;
	/// <summary>
	/// Extra passes over the item list in RandomItem; each added pass raises the chance that the
	/// roll hits something.
	/// </summary>
	private float bonusRound;
	/// <summary>
	/// Units dropped so far per limit key; every key is created at zero in Start, so the increments
	/// never miss a key.
	/// </summary>
	private Dictionary<string, int> dropCounter;
	/// <summary>
	/// Per-level caps read from the level settings; the Gems and MP entries exist only when
	/// configured or enabled.
	/// </summary>
	private Dictionary<string, int> dropLimit;

	private int collectedCoins;
	private int collectedGems;
	private bool autoCollect = true;
	private float bonusRate = 1.0f;

	public List<string> PickedList {
		get {
			return pickedList;
		}
	}

	public int CollectedCoins {
		get {
			return collectedCoins;
		}
	}

	public int CollectedGems {
		get {
			return collectedGems;
		}
	}

	public float BonusRound {
		get {
			return bonusRound;
		}
		set {
			bonusRound = value;
		}
	}

	public bool AutoCollect {
		get {
			return autoCollect;
		}
		set {
			autoCollect = value;
		}
	}

	public void Start () 
	{
		itemConfig = ConfigGroup.ItemConfig;
		levelConfig = ConfigGroup.LevelConfig;
		envManager = gameObject.GetComponent<EnvManager>();

		LevelDefinition stage = ConfigGroup.LevelConfig.GetLevel( LevelManager.CurrentLevel );

		if ( stage.LevelSetting.ContainsKey("bonusRate") )
		{
			bonusRate = float.Parse(stage.LevelSetting["bonusRate"], CultureInfo.InvariantCulture);
		}

		// Takes the hero from the UnitManager on the same GameObject unless one is already set;
		// auto-collected items fly to this hero.
		if ( hero == null )
		{
			UnitManager manager = gameObject.GetComponent<UnitManager>();
			hero = manager.SummonedHero;
		}
		
		int currentLevel = LevelManager.CurrentLevel;
		levelDef = levelConfig.GetLevel(currentLevel);

		dropLimit = new Dictionary<string, int>();
		// All rates are 1, so each limit equals the configured value truncated to int.
		float coinRate = 1.0f;
		float gemRate = 1.0f;
		float mpRate = 1.0f;
		float itemLimitRate = 1.0f;

		// coinsLimit and dropItemLimit must exist in the level settings, or the indexer throws and
		// Start stops here; gemsLimit is optional and mpLimit is read only when the MP check is
		// on.
		dropLimit.Add("Coins", (int)(int.Parse(levelDef.LevelSetting[KEY_COINS_LIMIT]) * coinRate));
		if ( levelDef.LevelSetting.ContainsKey(KEY_GEMS_LIMIT) )
		{
			dropLimit.Add("Gems", (int)(int.Parse(levelDef.LevelSetting[KEY_GEMS_LIMIT]) * gemRate));
		}
		if ( GlobalConfig.ENABLE_MP_CHECK )
		{
			dropLimit.Add("MP", (int)(int.Parse(levelDef.LevelSetting[KEY_MP_LIMIT]) * mpRate));
		}
		dropLimit.Add(KEY_CI_ITEM_LIMIT, (int)(int.Parse(levelDef.LevelSetting[KEY_CI_ITEM_LIMIT]) * itemLimitRate));

		// The counter holds all four keys even when dropLimit lacks Gems or MP, which is why
		// DropItem tests both dictionaries before comparing them.
		dropCounter = new Dictionary<string, int>();
		dropCounter.Add("Coins", 0);
		dropCounter.Add("Gems", 0);
		dropCounter.Add("MP", 0);
		dropCounter.Add(KEY_CI_ITEM_LIMIT, 0);

		dropItemSummary = new Dictionary<string, int>();
		pickedList = new List<string>();
	}
	
	/// <summary>
	/// Death handler: only a Character sender with a non-null ItemList can drop anything.
	/// </summary>
	public void DropItem(object sender)
	{
		if ( ( sender is Character ) == false )
		{
			return;
		}
		if ( sender == null )
		{
			return;
		}
		
		Character deadChar = (Character) sender;
		Dictionary<string, float> droppableItem = new Dictionary<string, float>();
		if ( deadChar != null && deadChar.ItemList != null )
		{
			droppableItem = deadChar.ItemList;
		}
		else
		{
			return;
		}
		
		// Replays never force drops. Otherwise every item with a probability of at least 1 drops
		// at once, and the random rolls below are skipped.
		bool forceDrop = false;
		if ( Manager.UserProfileManager.GetSelectedProfile().IsReplay() ) 
		{
			forceDrop = false;
		} 
		else
		{
			forceDrop = ProcessForceDrop( deadChar );
		}

		if ( forceDrop == false )
		{
			string randomDropKey = RandomBasicItem( deadChar );
			// Rejects the basic roll when its quantity would push the counter past the limit.
			// Example: Coins limit 100, counter 95, quantity 10 gives 105 > 100, so the key is
			// cleared and the item-list roll gets a chance instead.
			if ( ( randomDropKey != null ) 
			    && ( dropLimit.ContainsKey(randomDropKey) && dropCounter.ContainsKey(randomDropKey) )
			    && ( deadChar.BasicItemDict.ContainsKey(randomDropKey) && dropLimit[randomDropKey] < dropCounter[randomDropKey] + int.Parse(deadChar.BasicItemDict[randomDropKey][KEY_ITEM_QTY]) ) )
			{
				randomDropKey = null;
			}
			// The item-list roll runs only while fewer non-basic items than dropItemLimit have
			// dropped.
			if ( randomDropKey == null && dropLimit[KEY_CI_ITEM_LIMIT] > dropCounter[KEY_CI_ITEM_LIMIT] )
			{
				randomDropKey = RandomItem( droppableItem );
			}

			if ( randomDropKey != null )
			{
				// Whether the key is a basic item decides which counter StartDropItem charges.
				StartDropItem(deadChar, randomDropKey, ( ( deadChar.BasicItemDict.ContainsKey(randomDropKey) ) ? ( true ) : ( false ) ), false);
			}
		}
	}
	
	public void DirectDropItem(Vector3 dropPosition, string dropItemKey)
	{
		try
		{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(dropItemKey);

			GameObject cloneInstance = LoadItemResource( null, itemDef );
			if ( cloneInstance != null )
			{
				cloneInstance.transform.position = dropPosition;
				StartCoroutine( CloneItem( cloneInstance, itemDef, dropPosition, 1 ) );
			}
			else 
			{
				Debug.Log("Fail to load drop item resource, " + itemDef.Key);
			}
			
		}
		catch ( System.Exception e )
		{
			Debug.Log("Fail to load drop item  " + e.Message);
		}
	}

	/// <summary>
	/// Charges a drop to its limit counters and spawns it. Forced drops spawn but leave the
	/// counters untouched, so they never use up the level limits. Any exception, such as an unknown
	/// key, is logged and nothing spawns.
	/// </summary>
	private void StartDropItem(Character deadChar, string dropItemKey, bool isBasicItem, bool isForceDrop)
	{
		try
		{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(dropItemKey);
			
			if ( dropItemKey == "Coins" )
			{
				int qty = int.Parse(deadChar.BasicItemDict[dropItemKey][KEY_ITEM_QTY]);
				qty = Mathf.Min( Mathf.CeilToInt(qty/DROP_ITEM_EDGE_LIMIT), 2) + 1;
			}

			int times = 1;
			if ( isBasicItem == true )
			{
				// A basic item spawns one instance per unit of its quantity, and affectedValue is
				// set to 1 so each instance is worth a single unit; five coins become five pickups
				// of 1.
				times = int.Parse(deadChar.BasicItemDict[itemDef.Key][KEY_ITEM_QTY]);
				itemDef.AttributeMap["affectedValue"] = "1";

				if ( isForceDrop == false )
				{
					dropCounter[itemDef.Key] += times;
				}
			}
			else
			{
				if ( isForceDrop == false )
				{
					// A non-basic drop counts once toward dropItemLimit and once toward its own
					// total in dropItemSummary, which ValidToDrop compares with the level's
					// LimitedItem cap.
					dropCounter[KEY_CI_ITEM_LIMIT]++;
					if ( dropItemSummary.ContainsKey(dropItemKey) )
					{
						dropItemSummary[dropItemKey]++;
					}
					else
					{
						dropItemSummary.Add(dropItemKey, 1);
					}
				}
			}
			
			// This instance is only a template: CloneItem hides it, spawns the visible copies from
			// it and destroys it afterwards.
			GameObject cloneInstance = LoadItemResource( null, itemDef );
			if ( cloneInstance != null )
			{
				cloneInstance.transform.position = deadChar.transform.position;
				StartCoroutine( CloneItem( cloneInstance, itemDef, deadChar.transform.position, times ) );

				Debug.Log(deadChar.SummonName + " drop item : " + itemDef.Key + " " + cloneInstance.name);
			}
			else 
			{
				Debug.Log("Fail to load drop item resource, " + itemDef.Key);
			}
		}
		catch ( System.Exception e )
		{
			Debug.Log("Fail to load drop item  " + e.Message);
		}
	}

	/// <summary>
	/// Spawns times copies of the template, spread over about half a second in total; with times 4,
	/// each wait is 0.125 s. Each copy is placed at z -10, kept inside the stage's x bounds, and
	/// given the drop point's y as its floor height.
	/// </summary>
	private IEnumerator CloneItem(GameObject itemInstance, Definition itemDef, Vector3 startPos, int times) 
	{
		string itemName = itemInstance.name;
		GameObject sourceItem = itemInstance;
		sourceItem.gameObject.transform.position = startPos;
		sourceItem.gameObject.SetActive(false);
		float force = itemRandomRangeX.x;
		float lastForce = itemRandomRangeX.x;
		for ( int i=0; i < times; i++ )
		{
			yield return new WaitForSeconds(0.5f/times);
			// Each launch speed is drawn between the previous one and 30 more, capped at
			// itemRandomRangeX.y, so the copies fan out; starting from -200, the first falls
			// between -200 and -170.
			force = Mathf.Min( Random.Range(lastForce+30, lastForce), itemRandomRangeX.y );
			lastForce = force;
			
			GameObject cloneItem = LoadItemResource( sourceItem, itemDef, force );
			cloneItem.name = itemName + i.ToString("000");

			Vector3 randomPos = startPos;
			randomPos.z = -10;
			cloneItem.transform.position = randomPos;
			cloneItem.gameObject.SetActive(true);

			cloneItem.GetComponent<Item>().FloorHeight = startPos.y;
			envManager.BoundInMap(cloneItem);

			if ( autoCollect )
			{
				cloneItem.GetComponent<Item>().SentAutoCollect( hero, autoCollect );
			}
		}

		// The template is destroyed only after the last copy is made, since every copy is
		// instantiated from it.
		Destroy(sourceItem);
	}

	/// <summary>
	/// Records picks that arrive outside the item event: Coins and Gems add to the totals, and any
	/// other key is added itemQTY times to pickedList.
	/// </summary>
	public void AddPickedItem(string key, int itemQTY)
	{
		if ( key == "Coins" )
		{
			collectedCoins += itemQTY;
		}
		else if ( key == "Gems" )
		{
			collectedGems += itemQTY;
		}
		else
		{
			for ( int i = 0; i < itemQTY; i++ )
			{
				pickedList.Add( key );
			}
		}
	}
	
	/// <summary>
	/// Receives itemPickEvent from each item that LoadItemResource sets up. Coins are recognised by
	/// component type and add their affectedValue, and Gems are recognised by definition key. Any
	/// other pick adds one key to pickedList, whatever its affectedValue.
	/// </summary>
	private void ItemPicked(Item sender)
	{
		if ( sender.GetType() == typeof(Coins) )
		{
			collectedCoins += (int) sender.affectedValue;
			Debug.Log("Coins collected =  " + (int) sender.affectedValue + "("+collectedCoins+")");
		}
		else
		{
			string key = sender.ItemDef.Key;

			if ( key == "Gems" )
			{
				collectedGems += (int) sender.affectedValue;
			}
			else
			{
				pickedList.Add(key);
			}
			Debug.Log("item Picked " + key);
		}

	}

	public GameObject LoadItem(Definition itemDef)
	{
		return LoadItemResource(null, itemDef);
	}

	public GameObject LoadItemResource(GameObject sourceObject, Definition itemDef)
	{
		return LoadItemResource(sourceObject, itemDef, 0);
	}

	/// <summary>
	/// Loads a new prefab when sourceObject is null, otherwise clones sourceObject. It then binds
	/// the definition, appear time and pickup handler, and launches the rigidbody. The path is
	/// chosen in order: a hidden item uses a Box_ prefab named by its RankValue display attribute,
	/// then an explicit resourceName, then the key's text before the first underscore (Potion_Small
	/// loads Potion), and otherwise the key itself. Failures are logged, and the instance is still
	/// returned.
	/// </summary>
	public GameObject LoadItemResource(GameObject sourceObject, Definition itemDef, float xForce)
	{
		GameObject instance = sourceObject;
		string resourcePath = null;

		try 
		{
			// load instance
			if ( instance == null )
			{
				resourcePath = RESOURCE_ITEM_DIR + "/" + itemDef.Key;
				if ( itemDef.AttributeMap.ContainsKey("hidden") && (string) itemDef.AttributeMap["hidden"] != "0" )
				{
					Definition childDef = (Definition) itemDef.ChildObjectMap["RankValue"];
					string display = childDef.GetAttributeValue("display");
					
					resourcePath = "Prefabs/Item/Box_" + display;
				}
				else if ( itemDef.AttributeMap.ContainsKey("resourceName") )
				{
					resourcePath = RESOURCE_ITEM_DIR + itemDef.AttributeMap["resourceName"];
				}
				else
				{
					string[] itemInfo = itemDef.Key.Split('_');
					if ( itemInfo.Length > 1 )
					{
						resourcePath = RESOURCE_ITEM_DIR + itemInfo[0];
					}
				}
				instance = (GameObject) Instantiate( Resources.Load(resourcePath, typeof(GameObject)) );
			}
			else 
			{
				instance = (GameObject) Instantiate( sourceObject );
			}
			instance.transform.parent = this.itemParent;
			
			Item newItem = instance.GetComponent<Item>();
			newItem.ItemDef = itemDef;
			
			string appearDurationKey = "appearDuration";
			if ( itemDef.AttributeMap.ContainsKey(appearDurationKey) )
			{
				newItem.SetAppearTime( float.Parse( (string) itemDef.AttributeMap[appearDurationKey] , CultureInfo.InvariantCulture) );
			}
			newItem.itemPickEvent += new ItemPickHandler( ItemPicked );
			
			if ( newItem.rigidbody )
			{
				newItem.rigidbody.isKinematic = false;
				newItem.rigidbody.useGravity = true;
				newItem.rigidbody.WakeUp();
				// The caller supplies the x velocity; the upward speed is random between 200 and
				// 250.
				newItem.rigidbody.velocity = new Vector3(xForce, Random.Range(DROP_ITEM_EDGE_LIMIT, 250), 0f);
			}
		}
		catch ( System.Exception e )
		{
			Debug.LogWarning("** EXCEPTION " + e.Message + "\n" + resourcePath);
		}
		
		return instance;
	}

	/// <summary>
	/// Gathers every basic item whose prob parses to at least 1 and every list item valued at least
	/// 1, drops each as a forced drop, and returns true when any were found. A key present in both
	/// sources drops twice.
	/// </summary>
	private bool ProcessForceDrop(Character deadChar)
	{
		List<string> forceDropItemList = new List<string>();
		if ( deadChar.BasicItemDict != null )
		{
			foreach(KeyValuePair<string, Dictionary<string, string>> kv in deadChar.BasicItemDict )
			{
				if ( float.Parse(kv.Value[KEY_ITEM_PROB], CultureInfo.InvariantCulture) >= 1.0f )
				{
					forceDropItemList.Add(kv.Key);
				}
			}
		}

		if ( deadChar.ItemList != null )
		{
			foreach(KeyValuePair<string, float> kv in deadChar.ItemList )
			{
				if ( kv.Value >= 1.0f )
				{
					forceDropItemList.Add(kv.Key);
				}
			}
		}
		
		for(int i = 0; i < forceDropItemList.Count; i++)
		{
			Debug.Log("forceDropItemList  " + forceDropItemList[i]);
			StartDropItem(deadChar, forceDropItemList[i], ( ( deadChar.BasicItemDict.ContainsKey(forceDropItemList[i]) ) ? ( true ) : ( false ) ), true);
		}

		return forceDropItemList.Count > 0;
	}

	/// <summary>
	/// One roll walked over cumulative probabilities in dictionary order. With Coins 0.3 then Gems
	/// 0.1, a roll of 0.35 passes 0.3 and lands under 0.4, so it picks Gems. Returns null when the
	/// roll exceeds the total or the dictionary is null.
	/// </summary>
	private string RandomBasicItem(Character deadCharacter)
	{
		Utils.SeedRandomizer();
		
		float rollDice = Random.Range(0f, 1f);
		float range = 0f;
		if ( deadCharacter.BasicItemDict == null )
		{
			return null;
		}
		foreach(KeyValuePair<string, Dictionary<string, string>> kv in deadCharacter.BasicItemDict)
		{
			float itemPoint = range + float.Parse(kv.Value[KEY_ITEM_PROB], CultureInfo.InvariantCulture);
			if ( rollDice < itemPoint )
			{
				return kv.Key;
			}
			
			range += float.Parse(kv.Value[KEY_ITEM_PROB], CultureInfo.InvariantCulture);
		}
		
		return null;
	}

	/// <summary>
	/// The same cumulative walk over droppableItem, repeated DROP_ROUND + bonusRound times with a
	/// single roll and a running total that keeps growing, so extra rounds add chances. Example: A
	/// 0.2, B 0.1, roll 0.45. One round ends at 0.3 with no hit; with bonusRound 1, the second pass
	/// reaches 0.5 at A. A hit that fails ValidToDrop does not add to the total.
	/// </summary>
	private string RandomItem(Dictionary<string, float> droppableItem)
	{
		Utils.SeedRandomizer();
		
		float rollDice = Random.Range(0f, 1f);
		float range = 0f;

		for ( int i = 0; i < ( DROP_ROUND + bonusRound ); i++ )
		{
			foreach( string key in droppableItem.Keys)
			{
				float itemPoint = range + droppableItem[key];
				if ( rollDice < itemPoint )
				{
					if ( ValidToDrop( key ) )
					{
						return key;
					}
				}
				else
				{
					range += droppableItem[key];
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Only items listed in the level's LimitedItem with a positive cap may drop, and only until
	/// dropItemSummary reaches that cap; with a cap of 2 and 2 already dropped, it returns false.
	/// </summary>
	private bool ValidToDrop( string dropItemKey )
	{
		if ( levelDef.LimitedItem.ContainsKey(dropItemKey) == false )
		{
			return false;
		}
		
		int limitQTY = int.Parse( levelDef.LimitedItem[dropItemKey] );
		if ( limitQTY <= 0 )
		{
			return false;
		}
		if ( dropItemSummary.ContainsKey(dropItemKey) && limitQTY <= dropItemSummary[dropItemKey])
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// First merges inventory slots that share an item key, then credits each entry of pickedList
	/// to the profile.
	/// </summary>
	public void AddPickedItemToProfile()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Dictionary<string, ItemData> itemCategory = profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem);

		Dictionary<string, ItemData> slotIndex = new Dictionary<string, ItemData>();
		List<int> removeKeyList = new List<int>();
		
		// The first slot seen for a key is kept. A later duplicate sets the kept slot to the
		// larger of the two quantities (3 and 5 give 5, not 8). If the duplicate is selected, the
		// kept slot takes its place in SelectedInGameSlot, and an earlier selection of the kept
		// slot is removed so it is not listed twice.
		foreach( KeyValuePair<int, BaseData> kv in profile.InvData )
		{
			if ( kv.Value as ItemData != null )
			{
				if ( slotIndex.ContainsKey(kv.Value.Key) == false )
				{
					slotIndex.Add(kv.Value.Key, (ItemData) kv.Value);
				}
				else
				{
					int amount = Mathf.Max( ((ItemData) kv.Value).Qty, slotIndex[kv.Value.Key].Qty  );
					ItemData sourceItem = (ItemData) profile.InvData[slotIndex[kv.Value.Key].SlotID];
					sourceItem.Qty = amount;
					slotIndex[kv.Value.Key].Qty = amount;

					if ( profile.SelectedInGameSlot.Contains(kv.Value)  )
					{
						int targetSlotIndex = profile.SelectedInGameSlot.IndexOf(kv.Value);
						bool sourceSelected = profile.SelectedInGameSlot.Contains(slotIndex[kv.Value.Key]);
						profile.SelectedInGameSlot[targetSlotIndex] = sourceItem;
						
						if ( sourceSelected )
						{
							profile.SelectedInGameSlot.Remove(slotIndex[kv.Value.Key]);
						}
					}	
					removeKeyList.Add(kv.Key);
				}
			}
		}
		
		// Duplicates are removed after the loop so that InvData is not changed while it is being
		// enumerated.
		if ( removeKeyList.Count > 0 )
		{
			foreach(int removeSlotID in removeKeyList)
			{
				profile.InvData.Remove(removeSlotID);
			}
		}
		
		foreach( string key in pickedList)
		{
			Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);
			if ( itemDef != null )
			{
				string itemType = itemDef.GetAttributeValue("itemType");
				ItemType typeOfItem = (ItemType) System.Enum.Parse(typeof(ItemType), itemType);
				// A resource only raises an entry the profile already has; an unknown resource key
				// adds nothing.
				if ( typeOfItem == ItemType.Resource )
				{
					if ( profile.GetItemInfo(UserProfile.ItemDictIndex.Resource).ContainsKey(key) )
					{
						profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)[key].Qty++;
					}
				}
				else
				{
					// An in-game item with no equippedable flag, or with the flag set to 0, raises
					// the in-game count, which must already hold the key. Everything else stacks
					// onto the merged inventory slot or gets a new slot of quantity 1.
					if ( typeOfItem == ItemType.InGame 
					    && ((itemDef.AttributeMap.ContainsKey("equippedable") == false) || (itemDef.AttributeMap.ContainsKey("equippedable") && (string) itemDef.AttributeMap["equippedable"] == "0")))
					{
						profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[key].Qty ++;
					}
					else
					{
						if ( slotIndex.ContainsKey(key) )
						{
							ItemData sourceItem = (ItemData) profile.InvData[slotIndex[key].SlotID];
							sourceItem.Qty++;
						}
						else
						{
							ItemData itemData = new ItemData(key, 1);
							profile.AddInvData(itemData);
						}
					}
				}
			}
			else
			{
				// Keys missing from the item config are tried as skills and, if found, added as
				// new skill data.
				Definition spDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(key);
				if ( spDef != null )
				{
					SkillData itemData = new SkillData(key, 0, 1);
					profile.AddInvData(itemData);
				}
			}
		}
	}

	/// <summary>
	/// Adds this round's coin and gem totals to the profile; the totals are not reset here, so a
	/// second call adds them again.
	/// </summary>
	public void SavePickedCoins()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Coins += this.collectedCoins;
		profile.Gems += this.collectedGems;
	}

	/// <summary>
	/// Builds a comma-separated icon list: each picked item's icon, then one icon_money per
	/// collected gem when addGems is true. Two items with icons a and b plus 2 gems give
	/// a,b,icon_money,icon_money.
	/// </summary>
	public string GetPickedItemIcons(bool addGems)
	{
		string icons = string.Empty;
		for ( int i = 0; i < pickedList.Count; i++ )
		{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey( pickedList[i] );
			if ( itemDef != null && itemDef.AttributeMap["icon"] != null )
			{
				icons += itemDef.GetAttributeValue("icon");
				if ( i < pickedList.Count-1)
				{
					icons += ",";
				}
			}
		}

		if ( pickedList.Count > 0 && collectedGems > 0 && addGems == true)
		{
			icons += ",";
		}

		if ( addGems == true )
		{
			for ( int i = 0; i < collectedGems; i++ )
			{
				icons += "icon_money";
				if ( i < collectedGems-1)
				{
					icons += ",";
				}
			}
		}

		Debug.Log("GetPickedItemIcons - " + icons);
		return icons;
	}
}
