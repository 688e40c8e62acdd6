/*
 * Loads item definitions and splits them into cached lists by attribute filters. The in-game lists
 * are split by the PVE and PVP flags: both set, PVE only, or PVP only. Before-game, currency and
 * resource items each get their own list. All lists are built in one pass by LoadDefinitions,
 * which Awake calls. Most getters load on first use when that has not happened yet. BeforeItemList
 * and CoinItemList return their fields directly, so they stay null until loading has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemConfiguration : BaseConfiuration
{
    public ItemConfiguration()
    {
    }

    // ** Item slot **
    public const int PVE_ITEM_SLOT_LIMIT = 1;

    public const int PVP_ITEM_SLOT_LIMIT = 4;
    public const int ITEM_SET_LIMTT = 2;

    public const string KEY_ITEM_TYPE = "itemType";
    public const string KEY_IS_PVE = "PVE";
    public const string KEY_IS_PVP = "PVP";
    public const string KEY_ITEM_APPEAR_DURATION = "appearDuration";
    public const string KEY_ITEM_RESOURCE_NAME = "resourceName";
    public const string KEY_ITEM_BOX = "Box";
    public const string KEY_ITEM_BOX_B = "BoxB";
    public const string KEY_ITEM_EQUIPPEDABLE = "equippedable";
    public const string KEY_ITEM_HIDDEN = "hidden";
    public const string KEY_ITEM_COINS = "Coins";

    /// <summary>
    /// Inspector-assigned asset that becomes DefinitionXMLName before parsing.
    /// </summary>
    public TextAsset itemDefinitionXmlName;
    private ArrayList itemList;
    private ArrayList sharedInGameItemList;
    private ArrayList pveInGameItemList;
    private ArrayList pvpInGameItemList;
    private ArrayList beforeItemList;
    private ArrayList coinItemList;
	private List<Definition> resourceList;
		
		public ArrayList BeforeItemList
    {
        // Unlike the Get methods below, this getter does not trigger a lazy load.
        get { return beforeItemList; }
        set { beforeItemList = value; }
    }

    public ArrayList CoinItemList
    {
        get { return coinItemList; }
        set { coinItemList = value; }
    }
	
    /** Interface methods **/
    void Awake()
    {
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {
			this.configType = ConfigType.Item;
			this.DefinitionXMLName = this.itemDefinitionXmlName;
			ParseDefinitions(configType);
			
			// An empty filter map places no attribute condition on the definitions.
			Dictionary<string, string> tempMap = new Dictionary<string, string>();
			itemList = filterByAttributeMap(tempMap);
			
			// One map is reused across filters. It must be cleared before each new set of
			// conditions, because Dictionary.Add throws on a key that is already present.
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
			tempMap.Add(KEY_IS_PVE, "1");
			tempMap.Add(KEY_IS_PVP, "1");
			// An item with PVE "1" and PVP "1" lands only in the shared list, never in the
			// PVE-only or PVP-only lists, since each filter requires exact flag values.
			sharedInGameItemList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
			tempMap.Add(KEY_IS_PVE, "1");
			tempMap.Add(KEY_IS_PVP, "0");
			pveInGameItemList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
			tempMap.Add(KEY_IS_PVE, "0");
			tempMap.Add(KEY_IS_PVP, "1");
			pvpInGameItemList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.BeforeGame));
			beforeItemList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.Currency));
			coinItemList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.Resource));
			// Only the resource list is converted to a typed List<Definition>. The other lists
			// stay as ArrayList.
			resourceList=UtilsExtensions.ArrayToList<Definition>(filterByAttributeMap(tempMap));
			
			DefinitionsLoaded = true;
    }

    public ArrayList GetItemList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return itemList;
    }

    public ArrayList GetSharedInGameItemList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return sharedInGameItemList;
    }

    public ArrayList GetPVEInGameItemList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return pveInGameItemList;
    }

    public ArrayList GetPVPInGameItemList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return pvpInGameItemList;
    }
		
		public List<Definition> GetResourceList(){
			if (!DefinitionsLoaded)
				LoadDefinitions();
			return resourceList;
		}
		
		/**
		 *  Level Require Happend
		 */
		public ArrayList GetItemListByUnlockLevel (int unlockLevel)
		{
				if (!DefinitionsLoaded)
						LoadDefinitions ();
				
				Dictionary<string, string> tempMap = new Dictionary<string, string> ();
				// Only the unlock level is matched, so items of every type qualify. The level is
				// compared as decimal text, so 5 becomes "5".
				tempMap.Add (KEY_UNLOCK_LEVEL, unlockLevel.ToString ());
				ArrayList resultList = filterByAttributeMap (tempMap);
				return resultList;
		}
}
