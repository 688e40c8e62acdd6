/*
 * Holds one save slot's player state and moves it between memory, the UserProfileManager key-pair
 * and list store, and encrypted XML files. The state covers the chosen hero and its levels,
 * support, army and auto-hero levels, the inventory, item quantities, dungeon progress, currency,
 * the tutorial step and friend select times. The constructor that takes a manager calls Load,
 * which first resets everything through ResetUserProfile and then rebuilds it from configuration
 * lists and stored keys, most of them prefixed with the slot key. The save methods each write one
 * part back, and SaveUserProfile bundles several of them. Inventory files are named by slot ID,
 * type letter and key, and the slot's "_writeXML" list records them so that Load can find them and
 * SaveInvData can delete stale ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UserProfile
{
	/// <summary>
	/// Separator in the stored "_LevelProgress" string, split by LoadLevelProgress;
	/// SaveLevelProgress joins with the same character.
	/// </summary>
	private const char delimiter = ',';
	private const int MAP_INDEX = 0;
	private const int STAGE_INDEX = 1;

	private GamePlayMode playMode;

    /// <summary>
    /// Prefix for nearly every stored key and list name of this profile, so several slots can share
    /// one UserProfileManager; "CoinTotal", "GemTotal", "DungeonUnlock" and the friend keys are
    /// written without it.
    /// </summary>
    private string saveSlotKey;

	private string selectedHeroKey;
	private int heroLevel;

	//Support Profile
	private List<string> selectedSP;
	/// <summary>
	/// Support selections per hero key, filled for every listed hero in Load; SelectedSP and
	/// SaveSelectedSP use the entry of selectedHeroKey.
	/// </summary>
	private Dictionary<string,List<string>> selectedSPDict;
	/// <summary>
	/// Support-level tables per hero key, each built by LoadLevelDef from that hero's support list.
	/// </summary>
	private Dictionary<string,Dictionary<string, ObjectLevelDefinition>> spLevelDict;
	private Dictionary<string, ObjectLevelDefinition> allSupportLevel;
	private Dictionary<string, UnitData> heroData;
	private string[] SUMMON_HERO_KEY = {"B01","B02","B03"};

	//Hero Profile
	private List<string> selectedAutoHero;
	private Dictionary<string, ObjectLevelDefinition> allHeroLevel;
	private Dictionary<string, ObjectLevelDefinition> allAutoHeroLevel;

	//Army Profile
	private Dictionary<string, ObjectLevelDefinition> allArmyLevel;
	private int autoHeroSlot;

	//Item profile
	private readonly int invLimit = 50;
	private int summonLimitMax = 10;
	/// <summary>
	/// Inventory keyed by slot ID; entries added by AddInvData or Load carry that same value in
	/// their own SlotID.
	/// </summary>
	private Dictionary<int, BaseData> invData;
	private List<BaseData> selectedInGameSlot;
	private List<string> selectedArmy;
	private List<string> selectedSummonArmy;
	private int ingameSlotLimit;
	private int summonLimit;
	private int spSlot;
	private int spSlotLimit;

	public enum ItemDictIndex
	{
		ActiveItem,BeforeGameItem,InGameItem,Resource
	}
	// UITutorialProgress steps the select menu checks; 7 means no tutorial (as MainMenuPanel sets it).
	public enum ProgressTutorialPlayGame
	{
		Forward1 = 1,Forward2,Forward3_1,Forward3_2,Complete = 7
	}
	/// <summary>
	/// One dictionary per ItemDictIndex, keyed by item key; Load adds all four, so GetItemInfo and
	/// the item save methods need Load to have run.
	/// </summary>
	private Dictionary<UserProfile.ItemDictIndex, Dictionary<string, ItemData>> itemDict;
	private Dictionary<string, int> activatedItem;
	private Dictionary<string, int> beforeGameItemQty;
	private Dictionary<string, int> inGameItemQty; 
    private Dictionary<int,List<string>> slotItemKey;

	//Dungeon and stage Info
	private int newDungeon;
    /// <summary>
    /// Highest stage reached per unlocked dungeon; a dungeon is unlocked exactly when it has a key
    /// here, and a value one above its stage count marks it cleared (see Advance).
    /// </summary>
    private Dictionary<int, int> levelProgress = new Dictionary<int,int>();
    private int currentDungeon;
    /// <summary>
    /// Index 0 is the current dungeon and index 1 the current stage, exposed as CurrentDungeon and
    /// CurrentStage.
    /// </summary>
    private int[] currentLevel = new int[2];

	//Coin
	private int coins;
    private int gems;

	//Low Level notification;
	private int unlockNoteLevel;
	private int unlockNoteDungeon;

    private int lastMapPoint;

	//Is Game End
	public bool IsGameEnded {get; set;}

	//Tutorial
	private int uiTutorialProgress;
	public int UITutorialProgress
	{
		get{return uiTutorialProgress;}
		set
		{
			// The setter logs and persists at once under "<slot>_UITutorialProgress", which Load
			// reads back as 0 when absent.
			Debug.Log("UI Tutorial Progress changed!!  original: "+uiTutorialProgress+"    , new value: "+value);
			uiTutorialProgress = value;
			userProfileMgr.AddKeyPairConfig(saveSlotKey+"_UITutorialProgress", uiTutorialProgress.ToString());
		}
	}

	public int InvLimit {
		get {
			return invLimit;
		}
	}

	public int IngameSlotLimit {
		get {
			return ingameSlotLimit;
		}
	}
		
	public GamePlayMode GameMode {
        get { return playMode; }
        set { playMode = value; }
    }

    public String SaveSlotKey
    {
        get { return saveSlotKey; }
        set { saveSlotKey = value; }
    }

	public String SelectedHeroKey {
		get { return selectedHeroKey; }
		set { selectedHeroKey = value; }
	}

	public int HeroLevel {
		get { return heroLevel; }
        set { heroLevel = value; }
	}

  

	public Dictionary<string, UnitData> HeroData {
		get { return heroData; }
	}

	/// <summary>
	/// The stored selection of the current selectedHeroKey, an empty list when none is stored.
	/// </summary>
	public List<string> SelectedSP {
		// The empty list returned when nothing is stored is not put in the dictionary, so items
		// added to it are lost; store a selection through the setter.
		get { return selectedSPDict.ContainsKey(selectedHeroKey) ? selectedSPDict[selectedHeroKey] : new List<string>(); }
		set { 
            selectedSPDict[selectedHeroKey] =  value ;
		}
	}

	public Dictionary<string, ObjectLevelDefinition> SPLevel {
		// Throws KeyNotFoundException for a hero key that Load did not find in the hero list.
		get { return spLevelDict[selectedHeroKey]; }
		set { spLevelDict[selectedHeroKey] =  value ; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllSupportLevel {
		get { return allSupportLevel; }
		set { allSupportLevel = value; }
	}

	public int SpSlot {
		get { return spSlot; }
		set { spSlot = value; }
	}

	public int SpSlotLimit {
		get { return spSlotLimit; }
		set { spSlotLimit = value; }
	}

	public List<string> SelectedAutoHero {
		get { return selectedAutoHero; }
		set { selectedAutoHero = value; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllHeroLevel {
		get { return allHeroLevel; }
		set { allHeroLevel = value; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllAutoHeroLevel {
		get { return allAutoHeroLevel; }
		set { allAutoHeroLevel = value; }
	}

	public Dictionary<string, ObjectLevelDefinition> AllArmyLevel {
		get { return allArmyLevel; }
		set { allArmyLevel = value; }
	}

	public int AutoHeroSlot {
		get { return autoHeroSlot; }
		set { autoHeroSlot = value; }
	}



	public int SummonLimit {
		get { return summonLimit; }
		set { summonLimit = value; }
	}



	public Dictionary<int, BaseData> InvData {
		get { return invData; }
		set { invData = value; }
	}

	public List<BaseData> SelectedInGameSlot {
		get { return selectedInGameSlot; }
		set { selectedInGameSlot = value; }
	}

	public List<string> SelectedArmy {
		get { return selectedArmy; }
		set { selectedArmy = value; }
	}

	public List<string> SelectedSummonArmy {
		get { return selectedSummonArmy; }
		set { selectedSummonArmy = value; }
	}

  

	public Dictionary<int, List<string>> SlotItemKey {
		get { return slotItemKey; }
		set { slotItemKey = value; }
	}

	/// <summary>
	/// Throws KeyNotFoundException until Load has filled itemDict.
	/// </summary>
	public Dictionary<string, ItemData> GetItemInfo(UserProfile.ItemDictIndex index){
		return itemDict[index];
	}
		
	public int Coins {
		get { return coins; }
		set { coins = value; }
	}

    public int Gems {
        get { return gems; }
        set { gems = value; }
    }

	public int UnlockNotificationLevel {
		get { return unlockNoteLevel; }
		set { unlockNoteLevel = value; }
	}

	public int UnlockNotificationDungeon {
		get { return unlockNoteDungeon; }
		set { unlockNoteDungeon = value; }
	}

	public int LastMapPoint {
		get { return lastMapPoint; }
		set { lastMapPoint = value; }
	}

    //social
    Dictionary<string, DateTime> lastSelectFrdDate;

    public Dictionary<string, DateTime> LastSelectFrdDate
    {
        get { return lastSelectFrdDate; }
    }

    //MP_Model
    private int mpLevel;

    public int MPLevel
    {
        get { return mpLevel; }
        set { mpLevel = value; }
    }

	//for MP
	public bool IsReplay()
	{
		// Without any progress in the current dungeon the stage cannot be a replay.
		if(!LevelProgress.ContainsKey(CurrentDungeon)) //Dungeon isn't unlock
			return false;


		// Reads the progress of whichever profile the manager reports as selected, which need not
		// be this instance.
		KeyValuePair<int, int> lastLevel = Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress();

		// A replay is when the furthest reached stage has a higher stage level in DungeonConfig
		// than the current stage, or when the current dungeon's stored progress equals 21.
		if (ConfigGroup.DungeonConfig.GetStageLevel(lastLevel.Key, lastLevel.Value) > ConfigGroup.DungeonConfig.GetStageLevel(CurrentDungeon, CurrentStage)
            || LevelProgress[CurrentDungeon] == 21)
			return true;
		else
			return false;
	}
	 
	/// <summary>
	/// Skills and items are unique by key in the inventory, while units always get a new slot;
	/// returns false when a SkillData or ItemData with the same Key is already stored.
	/// </summary>
	private bool CanAddNewInvData(BaseData data)
	{
		if(data is SkillData || data is ItemData)
		{
			foreach (KeyValuePair<int,BaseData> kvp in invData) 
			{
				if (kvp.Value.Key == data.Key) {
					return false;
				}
			}
		}
		return true;
	}

	public void AddInvData(BaseData data)
	{
		// A duplicate item adds its quantity to the stored entry; a duplicate skill is dropped
		// with no change.
		if(!CanAddNewInvData(data))
		{
			if(data is ItemData)
			{
				foreach (KeyValuePair<int,BaseData> kvp in invData) 
				{
					if (kvp.Value.Key == data.Key) {
						((ItemData)kvp.Value).Qty += ((ItemData)data).Qty;
					}
				}
			}
		}
		else
		{
			int slotID = -1;

			// get avaliable SlotID
			List<int> invSlotIDList = invData.Values.Select(kvp=>kvp.SlotID).ToList () ;
			int idIndex = 0;
			int invSlotIDCount = invSlotIDList.Count > 0 ? invSlotIDList.Max () : -1;
			while(idIndex < invSlotIDCount)
			{
				if(!invSlotIDList.Contains(idIndex))
				{
					slotID = idIndex;
					data.SlotID = slotID;
					break;
				}

				idIndex++;
			}
			if(slotID==-1)
			{
				slotID = invSlotIDCount+1;
				data.SlotID = slotID;
			}

			// add to invData
			if(data is UnitData)
			{
				// Only UnitData, SkillData and ItemData are stored; any other BaseData subtype
				// gets its SlotID set but is not added.
				invData.Add(slotID,(UnitData)data);
			}
			else if(data is SkillData)
			{
				invData.Add(slotID,(SkillData)data);       
	        }
	        else if (data is ItemData)
	        {
				invData.Add(slotID,(ItemData)data);
	        }
		}
	}
    /// <summary>
    /// Moves to the next stage and raises stored progress when the new stage is beyond it. Example
    /// with 10 stages: at dungeon 2 stage 10 the stage becomes 11 and progress[2] becomes 11. Play
    /// then moves to dungeon 3 stage 1, and if dungeon 3 was locked, it adds progress[3]=1, saves
    /// it and sets NewDungeon.
    /// </summary>
    public void Advance()
    {
        currentLevel[1]++;

		Debug.Log ("Advance :" + currentLevel[1]);


        if (levelProgress.ContainsKey(currentLevel[0]))//dungeon unlock
        {
            if (currentLevel[1] > levelProgress[currentLevel[0]])
            {
                levelProgress[currentLevel[0]] = currentLevel[1];
            }
        }
        else
        {
            levelProgress.Add(currentLevel[0], currentLevel[1]);
        }

        int totalStage = ConfigGroup.DungeonConfig.GetTotalStages(currentLevel[0]);

        // Clearing the dungeon's last stage moves on to the next dungeon. Stored progress is then
        // totalStage+1, which marks the dungeon as finished.
        if (currentLevel[1] > totalStage)//go to next dungeon
        {
            currentLevel[0]++;

            // Past the last dungeon, the current dungeon steps back and the stage is set to its
            // last stage with IsGameEnded set; the stored progress keeps totalStage+1.
            if (currentLevel[0] > ConfigGroup.DungeonConfig.GetTotalDungeons())                  
            {
				Debug.Log ("Advance IsGameEnded :" + currentLevel[1]);
                currentLevel[0]--;
                if (currentLevel[1] > totalStage) //only for reset data
                {
                    currentLevel[1] = totalStage;
                    IsGameEnded = true;
                }
            }
            else
            {
                Debug.Log("Advance NotGameEnded:" + currentLevel[1]);
                if (!levelProgress.ContainsKey(currentLevel[0]))
                {
                    //dungeon unlock
                    levelProgress.Add(currentLevel[0], 1);
                    // Progress is persisted at once only here; other progress changes wait for
                    // SaveLevelProgress.
                    SaveLevelProgress();

                    NewDungeon = currentLevel[0];
                }
                currentLevel[1] = 1;
            }
        }
    }

	/// <summary>
	/// The setter writes "&lt;slot&gt;_NewDungeon" only when the value changes, so assigning the
	/// same dungeon again causes no write.
	/// </summary>
	public int NewDungeon {
        get { return newDungeon; }
        set {
			if(value != newDungeon)
			{
				userProfileMgr.AddKeyPairConfig(saveSlotKey+"_NewDungeon", value.ToString());
				newDungeon = value;
			}            
        }
    }

    public Dictionary<int,int> LevelProgress {
        get { return levelProgress; }
        set { levelProgress = value; }
    }

    public int CurrentDungeon {
        get { return currentLevel[0]; }
         set { currentLevel[0] = value; }
    }

    public int CurrentStage {
          get { return  currentLevel[1]; }
         set { currentLevel[1] = value; }
    }

    //Get the max dungeon and stage are unlock
    public KeyValuePair<int, int> GetLastLevelProgress()
    {
        // Max throws InvalidOperationException on an empty dictionary; Load and ResetUserProfile
        // always leave a (1,1) entry, but the LevelProgress setter can replace the dictionary.
        int maxDungeon =  levelProgress.Keys.Max(k => k);
        int maxStage  = levelProgress[maxDungeon];
        return new KeyValuePair<int,int>(maxDungeon, maxStage); 
    }

    [Obsolete("Use GetLastLevelProgress")]
    public int GetLastDungeon()
    {
        // Returns 0 when levelProgress is empty.
        int lastDungeon = 0;
        foreach (var kpv in levelProgress)
        {
            lastDungeon = Math.Max(kpv.Key, lastDungeon);
        }
        return lastDungeon;
    }

    [Obsolete("Use GetLastLevelProgress")]
    public int GetLastStage(int dungeonId)
    {
        // Throws KeyNotFoundException for a locked dungeon.
        return levelProgress[dungeonId];
    }

    public bool IsStageUnlocked(int dungeonId, int stageId) 
    {
        // IsDungeonUnlocked runs first so the indexer never sees a missing key. Example: progress
        // {1:11, 2:4} unlocks stages up to 4 in dungeon 2 and none in dungeon 3.
        if (IsDungeonUnlocked(dungeonId) && levelProgress[dungeonId] >= stageId)
        { return true; }
        return false;
    }

    public bool IsDungeonUnlocked(int dungeonId)
    {
        return levelProgress.ContainsKey(dungeonId);
    }

	/// <summary>
	/// Writes one character per dungeon, in ID order from 1: "1" when the setting has no
	/// unlockPrice or it is "0", else "0". Example: prices "0", "500" and none give "101". The key
	/// has no slot prefix, so all slots share it.
	/// </summary>
	public void ResetDungeonLock()
	{
		int dungeonCount = ConfigGroup.DungeonConfig.GetTotalDungeons();
		string dungeonUnlockLog = string.Empty;
		for (int i=0; i<dungeonCount; i++) {
			Definition dungeonDef = ConfigGroup.DungeonConfig.getDungeonSetting (i+1);
			if(dungeonDef.AttributeMap["unlockPrice"]!=null)
			{
				if(dungeonDef.GetAttributeValue("unlockPrice")=="0")
				{
					dungeonUnlockLog += "1";
				}
				else
				{
					dungeonUnlockLog += "0";
				}
			}
			else
			{
				dungeonUnlockLog += "1";
			}
		}
		Debug.Log("UnLockDungeon AddKeyPairConfig - "+dungeonUnlockLog);
		userProfileMgr.AddKeyPairConfig("DungeonUnlock",dungeonUnlockLog);
	}

    private UserProfileManager userProfileMgr;

    /// <summary>
    /// Leaves userProfileMgr and every collection null; Load, the save methods and the
    /// UITutorialProgress setter need the other constructor.
    /// </summary>
    public UserProfile() 
    { 
    }

    public UserProfile(UserProfileManager userProfileMgr, string slotKey)
    {
        // The slot key and the manager are set before Load because Load builds every stored key
        // from them.
        this.saveSlotKey = slotKey;
        this.userProfileMgr = userProfileMgr;
        Load();
    }

	public void ReloadUserProfile()
	{
		// Load resets state before reading, so unsaved in-memory changes are discarded.
		Load ();
	}
	public void ResetUserProfile()
	{
		// Defaults for a blank slot: fresh empty collections, one SP slot out of a limit of two,
		// no auto-hero slot, zero currency, and progress plus current position at dungeon 1 stage
		// 1.
		heroLevel = 1;
		heroData = new Dictionary<string, UnitData>();
		invData = new Dictionary<int, BaseData>();
		selectedInGameSlot = new List<BaseData>();
		selectedSPDict = new Dictionary<string, List<string>>();
		spLevelDict = new Dictionary<string, Dictionary<string, ObjectLevelDefinition>>();
		allSupportLevel = new Dictionary<string, ObjectLevelDefinition>();
		spSlot = 1;
		spSlotLimit = 2;
		selectedAutoHero = new List<string>();
        allAutoHeroLevel = new Dictionary<string, ObjectLevelDefinition>();
		autoHeroSlot = 0;
		selectedArmy = new List<string>();
        selectedSummonArmy = new List<string>();
		allArmyLevel = new Dictionary<string, ObjectLevelDefinition>();
		itemDict = new Dictionary<UserProfile.ItemDictIndex, Dictionary<string, ItemData>>();
		activatedItem = new Dictionary<string, int>();
		beforeGameItemQty = new Dictionary<string, int>();
		inGameItemQty = new Dictionary<string, int>();
		mpLevel = 0;
		coins = 0;
		gems = 0;
        
		levelProgress.Clear();
		levelProgress.Add(1, 1);
		currentLevel[0] = 1;
		currentLevel[1] = 1;
		unlockNoteLevel = 0;
		unlockNoteDungeon = 0;
	}
    public void Load()
    {
		float start = Time.realtimeSinceStartup;
		Debug.Log (" "+start);
		ResetUserProfile ();
        /*load Hero stuff here*/
        string userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey+"_SelectedHero");
        // Falls back to "Hero01" when no hero choice is stored.
        selectedHeroKey = userKey == null? "Hero01" : userKey;
               
		List<Definition> alist = ConfigGroup.ArmyUnitConfig.GetHeroList().ArrayToList<Definition>();

		// defaultLv -1 is clamped to 0, so a hero with no stored level gets a locked copy of its
		// first level; the next line throws KeyNotFoundException if selectedHeroKey is not in the
		// hero list.
		allHeroLevel = LoadLevelDef(alist,-1);
		heroLevel = int.Parse(allHeroLevel[selectedHeroKey].LevelNum);
		foreach(Definition hero in alist)
		{
			// Every hero in the configuration list gets a support-level table and its stored
			// selection, so SelectedSP and SPLevel work for any listed hero.
			spLevelDict[hero.Key] = LoadLevelDef(ConfigGroup.SpConfig.GetHeroSPList(hero.Key),0);
			selectedSPDict[hero.Key] = userProfileMgr.GetListConfig(saveSlotKey+"_"+hero.Key+"_SelectedSP");
		}
		List<Definition> army = ConfigGroup.ArmyUnitConfig.GetSummonableUnitList().ArrayToList<Definition>();
		army.AddRange(ConfigGroup.EnvUnitConfig.EnvUnitList.ArrayToList<Definition>());
		// Summonable army units and environment units share one level table.
		allArmyLevel = LoadLevelDef(army,0);
		// Only the first hero (index 0) has its UnitData read from the XML file named by its key;
		// a missing or undeserializable file gives a new UnitData at 0. Throws if the hero list is
		// empty.
		for(int i=0;i<1;i++)
		{
			String xmlContent = SerializeSupport.ReadFromFile(alist[i].Key);
			if(string.IsNullOrEmpty(xmlContent))
			{
				UnitData data = new UnitData(alist[i].Key, 0);
				heroData.Add(alist[i].Key, data);
			}
			else
			{
				UnitStoreObject sObj = SerializeSupport.DeserializeFromEncryptedXml<UnitStoreObject>(xmlContent);
				UnitData addData = null;
				if (sObj != null) {
					addData = new UnitData (sObj);
					addData.NeedSave = false;
					heroData.Add (addData.Key, addData);
				} 
				else {
					addData = new UnitData (alist[i].Key, 0);
					addData.NeedSave = false;
					heroData.Add (addData.Key, addData);
				}
			}

		}

		// Both auto heroes start locked ("-1") on every load; SaveSelectedArmy writes "Lock" for
		// each entry still at "-1".
		allAutoHeroLevel.Add("B01", new ObjectLevelDefinition("-1"));
        allAutoHeroLevel.Add("B02", new ObjectLevelDefinition("-1"));


		selectedSummonArmy = userProfileMgr.GetListConfig(saveSlotKey+"_SummonList");
		selectedArmy = userProfileMgr.GetListConfig(saveSlotKey+"_ArmySummonList");
		
		// File names written by SaveInvData, shaped like "007_U_A01": token 1 is the type letter
		// and token 2 the key. Names without '_' are skipped.
		List<string> createdList =  userProfileMgr.GetListConfig(saveSlotKey+"_writeXML");
		for(int i=0;i<createdList.Count;i++)
		{
			string pattern = createdList[i];
			string[] tokens = pattern.Split(new[] { '_' });
			if(tokens.Length > 1)
			{
				try{

                    BaseData loadData = null; 
					string xmlContent = SerializeSupport.ReadFromFile(createdList[i]);
                    if (tokens[1] == "U")// Load Unit Date
                    {
						UnitStoreObject ss = SerializeSupport.DeserializeFromEncryptedXml<UnitStoreObject>(xmlContent);
						if(ss == null)
						{
							loadData = new UnitData(tokens[2],0,20);
							loadData.SlotID = i;
						}
						else
						{
							loadData = new UnitData(ss);
						}


                    }
                    else if (tokens[1] == "S")// Load Skill Date
                    {
						SkillStoreObject ss = SerializeSupport.DeserializeFromEncryptedXml<SkillStoreObject>(xmlContent);
						if(ss == null){
							loadData = new SkillData(tokens[2],0,0);
							loadData.SlotID = i;
						}
						else{
							loadData = new SkillData(ss);
						}
                    }
                    else if (tokens[1] == "I")// Lookup for the Item Definition
                    {
						ItemStoreObject ss = SerializeSupport.DeserializeFromEncryptedXml<ItemStoreObject>(xmlContent);
						if(ss == null){
							loadData = new ItemData(tokens[2],0,0);
							loadData.SlotID = i;
						}
						else{
							loadData = new ItemData(ss);
						}
                    }
					// Any other type letter leaves loadData null so this throws; that and a
					// duplicate slot ID are caught below, logged, and the entry is skipped.
					invData.Add(loadData.SlotID,loadData);
					loadData.NeedSave = false;
				}
				catch(Exception exc)
				{
					Debug.LogError(exc.Message);
				}

				
			}
		}
		
		// initialize the selected slot in invData.
		List<string> inGameSlotidlist = userProfileMgr.GetListConfig(saveSlotKey+"_SeletectInGameSlot");	
		// Stored slot IDs missing from invData are skipped; a non-numeric entry makes int.Parse
		// throw out of Load.
		for(int i=0;i<inGameSlotidlist.Count;i++)
		{
			int id = int.Parse(inGameSlotidlist[i]);
			if(invData.ContainsKey(id))
			{
				selectedInGameSlot.Add(invData[id]);
			}
		}

		// Support levels cover the game's support list plus the environment base and units; this
		// table must hold "inGameSlotLimit" or the lines below throw KeyNotFoundException.
		List<Definition> support = ConfigGroup.GameConfig.SupportList.ArrayToList<Definition>();
		support.Add(ConfigGroup.EnvUnitConfig.BaseDef);
		support.AddRange(ConfigGroup.EnvUnitConfig.EnvUnitList.ArrayToList<Definition>());
		
        allSupportLevel = LoadLevelDef(support,0);


		Definition def= ConfigGroup.GameConfig.GetDefinitionByInternalKey("inGameSlotLimit");
		// summonLimitMax is the "size" of the last configured level of inGameSlotLimit, while
		// ingameSlotLimit and summonLimit use the player's current level. Example: sizes 4, 6, 8
		// with the player at level 2 give a max of 8 and a limit of 6.
		summonLimitMax = int.Parse(((ObjectLevelDefinition)def.LevelArray[def.LevelArray.Count-1]).GetAttributeValue("size"));
        ingameSlotLimit = int.Parse(allSupportLevel["inGameSlotLimit"].GetAttributeValue("size"));
		summonLimit = ingameSlotLimit;

		foreach(KeyValuePair<string, ObjectLevelDefinition> kvp in allSupportLevel)
		{
			Debug.Log(kvp.Key+":"+kvp.Value.LevelNum);
		}


		// Quantities come from "<slot>_<itemKey>_ItemQty", 0 when absent; a key listed twice
		// across the PVE, PVP and shared lists makes Add throw.
		Dictionary<string, ItemData> inGameItem = new Dictionary<string, ItemData>();
		List<Definition> ig = ConfigGroup.ItemConfig.GetPVEInGameItemList().ArrayToList<Definition>();
		ig.AddRange(ConfigGroup.ItemConfig.GetPVPInGameItemList().ArrayToList<Definition>());
		ig.AddRange(ConfigGroup.ItemConfig.GetSharedInGameItemList().ArrayToList<Definition>());
		for(int i=0;i<ig.Count;i++)
		{
			userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey + "_"+ ig[i].Key+"_ItemQty");
			int _qty = userKey == null? 0 : int.Parse(userKey);
			inGameItem.Add(ig[i].Key, new ItemData(ig[i].Key, _qty));
		}
		itemDict.Add(UserProfile.ItemDictIndex.InGameItem, inGameItem);

		Dictionary<string, ItemData> beforeGameItem = new Dictionary<string, ItemData>();
		foreach(Definition bg in ConfigGroup.ItemConfig.BeforeItemList)
		{
			userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey + "_"+ bg.Key+"_ItemQty");
			beforeGameItem.Add(bg.Key, new ItemData(bg.Key, userKey == null? 0 : int.Parse(userKey)));
		}
		itemDict.Add(UserProfile.ItemDictIndex.BeforeGameItem, beforeGameItem);
		// Active items always start empty; nothing stored is read for them.
		itemDict.Add(UserProfile.ItemDictIndex.ActiveItem, new Dictionary<string, ItemData>());
		
		Dictionary<string, ItemData> resourceItem = new Dictionary<string, ItemData>();
		// Resources also restore a level from "<slot>_<key>_ItemLv", 0 when absent.
		List<Definition> resource = ConfigGroup.ItemConfig.GetResourceList();
		for(int i=0;i<resource.Count;i++)
		{
			userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey + "_"+ resource[i].Key+"_ItemQty");
			int i_qty = userKey == null? 0 : int.Parse(userKey);
			userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey + "_"+ resource[i].Key+"_ItemLv");
			int i_lv = userKey == null? 0 : int.Parse(userKey);
			resourceItem.Add(resource[i].Key, new ItemData(resource[i].Key, i_qty, i_lv));
		}
		itemDict.Add(UserProfile.ItemDictIndex.Resource, resourceItem);

		float coinGetTime = Time.realtimeSinceStartup;
		// Coins and gems use keys without the slot prefix, so all slots share one balance; absent
		// keys keep the zero set by ResetUserProfile.
		userKey = userProfileMgr.GetKeyPairConfig("CoinTotal");
		coins = userKey == null? coins:int.Parse(userKey);
		userKey = userProfileMgr.GetKeyPairConfig("GemTotal");
		gems = userKey == null? gems:int.Parse(userKey);

        // Resets progress to (1,1) itself before reading the stored string.
        LoadLevelProgress();

		userKey =
			userProfileMgr.GetKeyPairConfig(saveSlotKey+"_UITutorialProgress");
		uiTutorialProgress = userKey == null? 0 : int.Parse(userKey);
		List<string> aList = new List<string>();
		lastSelectFrdDate = new Dictionary<string,DateTime>();
		// Only friends in "FriendList" that have a stored "FriendSelectTime_" value get a date,
		// decoded with DateTime.FromBinary from the long that SaveLastFriendSelectDate writes.
		aList = userProfileMgr.GetListConfig("FriendList");
		foreach(string tinyid in aList)
		{

			userKey = userProfileMgr.GetKeyPairConfig("FriendSelectTime_"+tinyid);
			if(userKey!=null)
			{

				long temp = Convert.ToInt64(userKey);
				lastSelectFrdDate.Add (tinyid, DateTime.FromBinary(temp));
			}

		}
		Debug.Log (" " + coinGetTime + ", time used : " + (coinGetTime - start));

     
    }

    /// <summary>
    /// Parses "&lt;slot&gt;_LevelProgress" as dungeon,stage pairs. Example: "1,11,2,4" gives {1:11,
    /// 2:4} and current position dungeon 2 stage 4. An odd token count ignores the whole string,
    /// and pairs with a non-number or a value below 1 are skipped. The seeded (1,1) stays unless a
    /// pair overrides dungeon 1.
    /// </summary>
    private void LoadLevelProgress()
    {
        levelProgress.Clear();
        levelProgress.Add(1, 1);
        currentLevel[0] = 1;
        currentLevel[1] = 1;
        
        string dungeonLevel = userProfileMgr.GetKeyPairConfig(saveSlotKey + "_LevelProgress");
        if (dungeonLevel == null)
        {
        }
        else
        {
            int curDungeon = 1;
            int curStage = 1;
            string[] tokens = dungeonLevel.Split(delimiter);
            if (tokens.Length % 2 == 0)
            {
                for (var i = 0; i < tokens.Length; i += 2)
                {
                    int dungeon, stage;

                    if (int.TryParse(tokens[i], out dungeon) && 
                        int.TryParse(tokens[i+1], out stage) && dungeon>0 && stage>0)
                    {
                        // The current position follows the highest dungeon; among pairs with the
                        // same dungeon ID the later one wins.
                        if (dungeon >= curDungeon)
                        {
                            curDungeon = dungeon;
                            curStage = stage;
                        }
                        if (!levelProgress.ContainsKey(dungeon))
                        {
                            levelProgress.Add(dungeon, stage);
                        }
                        else
                        {
                            levelProgress[dungeon] = stage;
                        }
                        
                    }
                }
            }

            if (levelProgress.Count > 0)
            {
                currentLevel[0] = curDungeon;
                currentLevel[1] = curStage;
            }

        }  
    }


	//To get ObjectLevelDefinition with unitkey,in summon Interface
	public ObjectLevelDefinition GetCurrectLevel(Configuration config, String key)
	{
		// Passes the stored level, or -1 when none is stored, to config.GetSpecificLevel.
		String userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey+"_"+key);
		
		int _level = userKey==null ? -1 : int.Parse(userKey);
		ObjectLevelDefinition def = config.GetSpecificLevel(key,_level);
		return def;
	}

	public int GetCurrectLevelByKey(String key)
	{
		// Returns the level stored under "<slot>_<key>", or -1 when absent; a non-numeric value
		// throws FormatException.
		String userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey+"_"+key);
		
		return userKey==null ? -1 : int.Parse(userKey);
	}



	//get current hero in int;
	public int GetSelectedHeroInt()
	{
		// Reads the two digits after "Hero" as a 1-based number. "Hero01" gives 0. This throws if
		// the key is shorter than 6 characters or those characters are not digits.
		return int.Parse(selectedHeroKey.Substring(4,2))-1;	
	}

	//To save current level of each data at object Level Def dictionary in this profile, and in SummonModule
	public void SaveUserProfile()
	{
        Debug.Log("Start save " + saveSlotKey + " profile");
        // Stores the selected hero's level under "<slot>_<heroKey>", the key LoadLevelDef reads
        // for heroes.
        userProfileMgr.AddKeyPairConfig(saveSlotKey+"_"+selectedHeroKey, heroLevel.ToString());

		// The result is not checked, so an army over its limit leaves its stored lists as they
		// were while the rest still saves.
		SaveSelectedArmy ();
		SaveInGameQty ();
	



		// Support levels are appended here as list entries; SaveAllSupport writes the key-pair
		// form that LoadLevelDef reads.
		foreach(KeyValuePair<string, ObjectLevelDefinition> kvp in allSupportLevel)
		{
			userProfileMgr.AddListConfig(saveSlotKey+"_"+kvp.Key, kvp.Value.LevelNum.ToString());
		}


        SaveLevelProgress();
        SaveCoins();


		userProfileMgr.AddKeyPairConfig(saveSlotKey + "_UnlockNotificationLevel", unlockNoteLevel.ToString());
		userProfileMgr.AddKeyPairConfig(saveSlotKey + "_UnlockNotificationDungeon", unlockNoteDungeon.ToString());
        Debug.Log("Finish save " + saveSlotKey + " profile");
    }

	public void SaveAllSupport()
	{
		foreach(KeyValuePair<string, ObjectLevelDefinition> kvp in allSupportLevel)
		{
			Debug.Log("save " + saveSlotKey + " allSupportLevel " + kvp.Key + " " + kvp.Value.LevelNum);
			// Writes "<slot>_<key>" with the LevelNum, which LoadLevelDef reads on the next Load.
			userProfileMgr.AddKeyPairConfig(saveSlotKey+"_"+kvp.Key, kvp.Value.LevelNum.ToString());
		}
	}
	
	public void SaveSelectedHero(String hero)
	{
		// Only persists the choice; selectedHeroKey is unchanged until Load reads
		// "<slot>_SelectedHero".
		userProfileMgr.AddKeyPairConfig(saveSlotKey+"_SelectedHero", hero);	
    }
    
    public void SaveLevelProgress()
    {
        // Writes the pairs LoadLevelProgress parses, in dictionary enumeration order: {1:11, 2:4}
        // becomes "1,11,2,4". An empty dictionary writes nothing and keeps the old string.
        if (levelProgress.Count > 0)
        {
            List<String> values = new List<string>();
            foreach (int dungeonId in levelProgress.Keys)
            {
                values.Add(dungeonId.ToString());
                values.Add(levelProgress[dungeonId].ToString());
            }
            userProfileMgr.AddKeyPairConfig(saveSlotKey + "_LevelProgress", string.Join(",", values.ToArray()));
        }
      
    }

	public bool SaveHeroData()
	{
		try
		{

            // Writes each hero with NeedSave set to an encrypted file named by its hero key, the
            // name Load reads, then clears the flag; an exception stops the loop and returns
            // false, and heroes already written stay written.
            foreach (var heroEntry in heroData)
            {
                String xmlFileName = heroEntry.Key;
                if (heroEntry.Value.NeedSave)
                {
                    String xmlContent = SerializeSupport.SerializeToEncryptedXml(heroEntry.Value.CreateStoreObject());
                    SerializeSupport.WriteToFile(xmlFileName, xmlContent);
                    heroEntry.Value.NeedSave = false;
                }
            }

			
		}
		catch(Exception exce)
		{
			Debug.LogWarning(exce.Message);
			return false;
		}
		return true;
	}
    
    private String GetSaveXMLName(BaseData saveData)
    {

        // Name is the slot ID padded to three digits plus type letter and key: slot 7 with unit
        // "A01" gives "007_U_A01". Other types get only the digits, which Load skips because they
        // contain no '_'.
        String xmlFileName = saveData.SlotID.ToString("000");
        if(saveData is UnitData)
        {
            xmlFileName = saveData.SlotID.ToString("000")+"_U_"+((UnitData)saveData).Key;
        }
        else if(saveData is SkillData)
        {
            xmlFileName = saveData.SlotID.ToString("000")+"_S_"+((SkillData)saveData).Key;            
        }
        else if(saveData is ItemData)
        {
            xmlFileName = saveData.SlotID.ToString("000")+"_I_"+((ItemData)saveData).Key;         
        }
        return xmlFileName;
    }

	public bool SaveSingleInvData(BaseData saveData)
	{
		String xmlFileName = GetSaveXMLName (saveData);
		return SaveSingleInvData (xmlFileName, saveData);
	}

	public bool SaveSingleInvData(String xmlFileName, BaseData saveData)
	{
		try
		{

			// Serializes before the NeedSave check but writes and clears NeedSave only when it is
			// set; any exception returns false without a log.
			String xmlContent = null;
			if(saveData is UnitData)
			{
				xmlContent = SerializeSupport.SerializeToEncryptedXml(((UnitData)saveData).CreateStoreObject());
			}
			else if(saveData is SkillData)
			{
				xmlContent = SerializeSupport.SerializeToEncryptedXml(((SkillData)saveData).CreateStoreObject());
			}
			else if(saveData is ItemData)
			{
				xmlContent = SerializeSupport.SerializeToEncryptedXml(((ItemData)saveData).CreateStoreObject());
			}
			if(saveData.NeedSave)
			{
				SerializeSupport.WriteToFile (xmlFileName, xmlContent);
				saveData.NeedSave = false;
			}			
		}
		catch(Exception)
		{
			return false;
		}
		return true;	
	}

	public bool SaveInvData()
	{
		try
		{
			// Rebuilds "<slot>_writeXML" from the current inventory and deletes files left by
			// earlier saves. Example: an item that moved from slot 3 to 5 had "003_I_x" listed;
			// "005_I_x" is marked true, "003_I_x" stays false, and its file is removed.
			List<string> createdList =  userProfileMgr.GetListConfig(saveSlotKey+"_writeXML");
			Dictionary<string, bool> tempDic = createdList.ToDictionary(p=>p, x=>false);
			
			userProfileMgr.ResetListConfig(saveSlotKey+"_writeXML");
			foreach(KeyValuePair<int, BaseData> kvp in invData)
			{
				
				String xmlFileName = GetSaveXMLName(kvp.Value);
				
				// The result is not checked; the name is listed even if the write failed.
				SaveSingleInvData(xmlFileName, kvp.Value);
					
				tempDic[xmlFileName] = true;
			}
			foreach(KeyValuePair<string, bool> kvp in tempDic)
			{
				if(kvp.Value == true)
				{
					userProfileMgr.AddListConfig(saveSlotKey+"_writeXML", kvp.Key);
				}
				else if(kvp.Value == false)
				{
					SerializeSupport.RemoveFile(kvp.Key);
				}
			}
			
		}
		catch(Exception exce)
		{
			Debug.LogWarning(exce.Message);
			return false;
		}
		return true;
		
	}
	

	
	public bool SaveSelectedInGameSlot()
	{
		// The stored list is cleared before the limit check, so an over-limit selection returns
		// false and leaves no stored selection; entries are slot IDs, which Load reads back.
		userProfileMgr.ResetListConfig (saveSlotKey + "_SeletectInGameSlot");
		if(ingameSlotLimit < selectedInGameSlot.Count)
		{
			Debug.Log("selected ingame slot > ingameslotlimit");
			
			return false;
		}
		else
		{
			for(int i=0;i<selectedInGameSlot.Count;i++)
			{
				userProfileMgr.AddListConfig(saveSlotKey+"_"+"SeletectInGameSlot", selectedInGameSlot[i].SlotID.ToString());
			}
		}
		return true;
	}

	
	public bool SaveSelectedSP()
	{


		
		// Uses Manager.UserProfileManager, not this profile's userProfileMgr. Throws
		// KeyNotFoundException when selectedHeroKey has no selection entry; over the limit it
		// returns false before the stored list is touched.
		UserProfileManager up = Manager.UserProfileManager;
        if (spSlotLimit < selectedSPDict[selectedHeroKey].Count)
		{
			Debug.Log("selected sp > slot limit");
			
			return false;
		}
		else
		{
            up.ResetListConfig(saveSlotKey + "_" + selectedHeroKey+"_SelectedSP");
            for (int i = 0; i < selectedSPDict[selectedHeroKey].Count; i++)
			{
				up.AddListConfig(saveSlotKey+"_" +selectedHeroKey+"_SelectedSP", selectedSPDict[selectedHeroKey][i]);
			}
		}

		return true;
	}
	
	public bool SaveSelectedArmy()
	{
		// Checks the army against the current inGameSlotLimit size, then rewrites three lists.
		// "_SummonList" gets one entry per auto hero (its key or "Lock"), then summonLimitMax army
		// entries. Example: B01 unlocked, B02 locked, summonLimitMax 3 and army [A, B] give [B01,
		// Lock, A, B, Lock].
		UserProfileManager up = Manager.UserProfileManager;
		// This local shadows the summonLimit field and leaves it unchanged.
		int summonLimit = int.Parse(allSupportLevel["inGameSlotLimit"].GetAttributeValue("size"));
		if(summonLimit < selectedArmy.Count)
		{
			Debug.Log("selected army > summonLimit");
			
			return false;
		}
		else
		{
		
			up.ResetListConfig(saveSlotKey+"_SummonList");
			up.ResetListConfig(saveSlotKey+"_AutoHeroSummonList");
			up.ResetListConfig(saveSlotKey+"_ArmySummonList");

			foreach(var key in allAutoHeroLevel)
			{
				if(key.Value.LevelNum != "-1")
				{
					up.AddListConfig(saveSlotKey+"_AutoHeroSummonList", key.Key);	
					up.AddListConfig(saveSlotKey+"_SummonList", key.Key);
				}	
				else{
					up.AddListConfig(saveSlotKey+"_SummonList", "Lock");
				}
			}

			for(int i=0;i<summonLimitMax;i++)
			{
				if(i<selectedArmy.Count)
				{
					up.AddListConfig(saveSlotKey+"_ArmySummonList", selectedArmy[i]);	
					up.AddListConfig(saveSlotKey+"_SummonList", selectedArmy[i]);
				}
				else{
					up.AddListConfig(saveSlotKey+"_SummonList", "Lock");
				}
			}
			
			// Reads the list back from the store so memory matches what was written.
			selectedSummonArmy = up.GetListConfig(saveSlotKey+"_SummonList");
		}
		return true;
	}

    public void SaveSlotItemKey()
    {
        // Only lists 0 and 1 are cleared first. slotItemKey is indexed from 0 to Count-1, so its
        // keys must run from 0 without gaps, and it must be set through SlotItemKey before this
        // runs.
        for(int i=0;i<2;i++)
        {
            userProfileMgr.ResetListConfig(saveSlotKey + "_" + i + "_SlotItem");
        }
        for (int i = 0; i < slotItemKey.Count; i++)
        {
			for(int j=0;j<slotItemKey[i].Count;j++)
			{
				userProfileMgr.AddListConfig(saveSlotKey + "_" + i + "_SlotItem", slotItemKey[i][j]);
			}
            
        }
    }

	public void SaveInGameQty()
	{

		// Writes in-game and before-game quantities under the same "<slot>_<key>_ItemQty" keys
		// Load reads.
		foreach(KeyValuePair<string,ItemData> kvp in itemDict[UserProfile.ItemDictIndex.InGameItem].Concat(itemDict[UserProfile.ItemDictIndex.BeforeGameItem]))
		{
			userProfileMgr.AddKeyPairConfig(saveSlotKey+"_"+kvp.Key+"_ItemQty", kvp.Value.Qty.ToString());				
		}

	}

	public void SaveResoures()
	{
		
		// Quantity and level keys match those Load reads for resources.
		foreach(KeyValuePair<string,ItemData> kvp in itemDict[UserProfile.ItemDictIndex.Resource])
		{
			userProfileMgr.AddKeyPairConfig(saveSlotKey+"_"+kvp.Key+"_ItemQty", kvp.Value.Qty.ToString());				
			userProfileMgr.AddKeyPairConfig(saveSlotKey+"_"+kvp.Key+"_ItemLv", kvp.Value.Level.ToString());				
		}
		
	}

	public void SaveCoins()
	{
		// No slot prefix: these totals are shared by every save slot.
		userProfileMgr.AddKeyPairConfig("CoinTotal", coins.ToString());
        userProfileMgr.AddKeyPairConfig("GemTotal", gems.ToString());
	}


    public void RemoveSocialFriend(string tinyID)
    {
        // The friend stays in the stored "FriendList" until SaveLastFriendSelectDate rewrites it
        // from the dictionary.
        lastSelectFrdDate.Remove(tinyID);
        userProfileMgr.RemoveKeyPairConfig("FriendSelectTime_" + tinyID);
    }

	public void SaveLastFriendSelectDate()
	{
		// Rebuilds "FriendList" from the dictionary, so friends without a select date drop out;
		// times are stored as DateTime.ToBinary longs.
		userProfileMgr.ResetListConfig("FriendList");
		foreach(KeyValuePair<string,DateTime> kvp in lastSelectFrdDate)
		{
			userProfileMgr.AddListConfig("FriendList", kvp.Key);
			userProfileMgr.AddKeyPairConfig("FriendSelectTime_"+ kvp.Key, kvp.Value.ToBinary().ToString());
		}

	}

	//To Load level of each data,base hero,army and SP
	private Dictionary<string, ObjectLevelDefinition>LoadLevelDef(List<Definition> keyList, int defaultLv)
	{
		// Maps each definition key to its current level from "<slot>_<key>". A stored level n is
		// 1-based and maps to LevelArray[n-1], so "3" gives the third level. With nothing stored,
		// a new "-1" level takes the attributes of LevelArray[defaultLv] clamped to the array, so
		// a defaultLv of -1 or 0 both use the first level. Duplicate keys make Add throw.
		Dictionary<string, ObjectLevelDefinition> list= new Dictionary<string, ObjectLevelDefinition>(keyList.Count);
		for(int i=0;i<keyList.Count;i++)
		{
			string userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey +"_"+keyList[i].Key);
			int _level = userKey==null ? -1 : int.Parse(userKey);
			ObjectLevelDefinition oDef= null;
			if(_level == -1)
			{	
				int level = Mathf.Clamp(defaultLv,0,keyList[i].LevelArray.Count-1);
				// A locked copy of the level, so the configuration's own level keeps its number.
				oDef = new ObjectLevelDefinition("-1");
				oDef.AttributeMap = ((ObjectLevelDefinition)keyList[i].LevelArray[level]).AttributeMap;
			}
			else
			{
				oDef = (ObjectLevelDefinition)keyList[i].LevelArray[_level-1];
			}

			list.Add(keyList[i].Key, oDef);
		}
		return list;
	}

	//To Load level of each data,base hero,army and SP
	[Obsolete("User LoadLevelDef")]
	private Dictionary<string, ObjectLevelDefinition>LoadUnitLevel(Configuration config, List<Definition> keyList, int defaultLv)
	{
		Dictionary<string, ObjectLevelDefinition> list= new Dictionary<string, ObjectLevelDefinition>(keyList.Count);
		for(int i=0;i<keyList.Count;i++)
		{
			// Lets config.GetSpecificLevel resolve each key from its stored level, or -1 when none
			// is stored.
			string userKey = userProfileMgr.GetKeyPairConfig(saveSlotKey +"_"+keyList[i].Key);
			int _level = userKey==null ? -1 : int.Parse(userKey);
			ObjectLevelDefinition oDef =  config.GetSpecificLevel(keyList[i].Key,_level);
			list.Add(keyList[i].Key, oDef);
		}
		return list;
	}
}
