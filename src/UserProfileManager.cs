/*
 * Keeps a player's settings and save-slot progress in EncryptedPlayerPrefs. Single values go under
 * fixed keys, and lists go under numbered keys such as key00 and key01, which AddListConfig
 * writes, GetListConfig reads and ResetListConfig clears. Several properties write a default the
 * first time they are read, and some keep the value in a field. Restore and RestoreDefaultProfile
 * rebuild a slot by clearing its lists and writing defaults under keys built from the slot prefix
 * and each definition key. Two timer components measure elapsed time from Time.time while running
 * and format it as minutes, seconds and hundredths, and a static helper throws when an asserted
 * condition is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Wraps storage access in properties and helpers, so other code goes through this component and
/// the storage key names stay in one place.
/// </summary>
public class UserProfileManager : MonoBehaviour
{
    //New data save slot define
    //_SelectedHero Key / HeroKeyValue Value : SelectedHero
    //_(HeroKey) Key / _(IsUnlock) Value : Heroes
    //_(HeroKey)_SelectedSP Key / (UnitDefKey) Value : Heroes SelectedSP
    private const int MAX_LIST_COUNT = 128;
    /// <summary>
    /// A negative value means the count is not loaded yet. SavePVPRecord then reads the stored
    /// count before adding to it.
    /// </summary>
    int pvpWin = -1;
    int pvpLose = -1;
    /// <summary>
    /// Field defaults used by SaveOptionSetting if it runs before the matching getter has loaded
    /// the stored value. The SFX getter stores 0.8 on first use, not this 0.5.
    /// </summary>
    float sfxVolume = 0.5f;
    float bgmVolume = 0.5f;
    bool autoLogin = true;
    /// <summary>
    /// A negative value marks the cached percentage as not loaded, so RatingPopupPercentage reads
    /// storage once and keeps the result.
    /// </summary>
    float ratingPopupPercentrage = -1f;
    int gameLevel;
    String parseID;
    String socialUsername;

    public const int PVP_POINT_INTERVAL = 30;
    public const int PVP_POINT_MAX = 90;
    public const int PVP_POINT_CONSUME = 30;
    float pvpPoint;
    DateTime lastGetPvpPoint;

    UserProfile userProfile;

    bool receivedWelcomeGift;

    /// <summary>
    /// Compares against the selected profile's Coins when buyUnit is Coins and against Gems
    /// otherwise. The check passes when the balance equals the price, for example 30 coins against
    /// a price of 30.
    /// </summary>
    public bool IsEnoughCash(BuyUnit buyUnit, int value)
    {
        int curValue = (buyUnit == BuyUnit.Coins) ? GetSelectedProfile().Coins : GetSelectedProfile().Gems;
        if (curValue < value)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public int CachedCoins
    {
        // Returns 0 when nothing has been stored yet, and writes nothing on read. Keys are used
        // exactly as spelled here, so any other reader must use the same spelling.
        get { return EncryptedPlayerPrefs.GetInt("CahcedCoin", 0); }
        set { EncryptedPlayerPrefs.SetInt("CahcedCoin", value); }
    }
    public int CachedGems
    {
        get { return EncryptedPlayerPrefs.GetInt("CahcedGem", 0); }
        set { EncryptedPlayerPrefs.SetInt("CahcedGem", value); }
    }
    public string CachedMsg
    {
        // Missing messages read as string.Empty, not null.
        get { return EncryptedPlayerPrefs.GetString("CahcedMsg", string.Empty); }
        set { EncryptedPlayerPrefs.SetString("CahcedMsg", value); }
    }
    public string CachedTextMsg
    {
        get { return EncryptedPlayerPrefs.GetString("CahcedTxtMsg", string.Empty); }
        set { EncryptedPlayerPrefs.SetString("CahcedTxtMsg", value); }
    }

    public DateTime FirstVisitTime
    {
        get
        {
            // On the first read the date is stored as three separate ints for year, month and day,
            // and every later read rebuilds the date from those ints. The time of day is dropped
            // because DateTime.Today is used.
            DateTime now = DateTime.Today;
            if (!EncryptedPlayerPrefs.HasKey("FirstVisitYear") ||
                !EncryptedPlayerPrefs.HasKey("FirstVisitMonth") ||
                        !EncryptedPlayerPrefs.HasKey("FirstVisitDay"))
            {
                //First Time Opening
                EncryptedPlayerPrefs.SetInt("FirstVisitYear", now.Year);
                EncryptedPlayerPrefs.SetInt("FirstVisitMonth", now.Month);
                EncryptedPlayerPrefs.SetInt("FirstVisitDay", now.Day);
            }

            int visitYear = EncryptedPlayerPrefs.GetInt("FirstVisitYear");
            int visitMonth = EncryptedPlayerPrefs.GetInt("FirstVisitMonth");
            int visitDay = EncryptedPlayerPrefs.GetInt("FirstVisitDay");

            return new DateTime(visitYear, visitMonth, visitDay);
        }
    }

    public int DayVisited
    {
        get
        {
            // The visit count starts at 1. A first visit stored today gives 1, and one stored
            // three days ago gives 4.
            return (DateTime.Today - FirstVisitTime).Days + 1;
        }
    }

    public DateTime FirstAwardDayTime
    {
        get
        {
            // When no award date is stored, the default is today's month and day fifty years
            // earlier. The setter stores only the date part of the value it is given.
            DateTime now = DateTime.Today;

            if (!EncryptedPlayerPrefs.HasKey("FirstAwardYear") ||
                !EncryptedPlayerPrefs.HasKey("FirstAwardMonth") ||
                        !EncryptedPlayerPrefs.HasKey("FirstAwardDay"))
            {
                //First Time Opening
                EncryptedPlayerPrefs.SetInt("FirstAwardYear", now.Year - 50);
                EncryptedPlayerPrefs.SetInt("FirstAwardMonth", now.Month);
                EncryptedPlayerPrefs.SetInt("FirstAwardDay", now.Day);
            }

            int visitYear = EncryptedPlayerPrefs.GetInt("FirstAwardYear");
            int visitMonth = EncryptedPlayerPrefs.GetInt("FirstAwardMonth");
            int visitDay = EncryptedPlayerPrefs.GetInt("FirstAwardDay");

            return new DateTime(visitYear, visitMonth, visitDay);
        }

        set
        {
            EncryptedPlayerPrefs.SetInt("FirstAwardYear", value.Year);
            EncryptedPlayerPrefs.SetInt("FirstAwardMonth", value.Month);
            EncryptedPlayerPrefs.SetInt("FirstAwardDay", value.Day);
        }
    }

    public int LastAwardDay
    {
        // Returns 0 when no award day has been stored.
        get { return EncryptedPlayerPrefs.GetInt("LastAwardDay", 0); }
        set { EncryptedPlayerPrefs.SetInt("LastAwardDay", value); }
    }

    public string LastVersion
    {
        get
        {
            // On the first read this records the running Manager.Version, so later reads return
            // whatever was stored until the setter changes it.
            if (!EncryptedPlayerPrefs.HasKey("appVersion"))
            {
                EncryptedPlayerPrefs.SetString("appVersion", Manager.Version);
            }
            return EncryptedPlayerPrefs.GetString("appVersion");
        }
        set { EncryptedPlayerPrefs.SetString("appVersion", value); }
    }

    [Obsolete("Pend to remove")]
    public bool ArgeePolicy
    {

        get
        {
            if (!EncryptedPlayerPrefs.HasKey("ArgeePolicy"))
            {

                EncryptedPlayerPrefs.SetInt("ArgeePolicy", 0);
            }
            // Only a stored 1 counts as true. Any other stored int reads as false.
            return EncryptedPlayerPrefs.GetInt("ArgeePolicy") == 1 ? true : false;

        }
        set
        {
            EncryptedPlayerPrefs.SetInt("ArgeePolicy", value ? 1 : 0);
        }
    }

    public float RatingPopupPercentage
    {
        get
        {
            // Loads the stored value once and defaults to 1 when the key is missing. Later reads
            // use the field until the setter writes a different value.
            if (ratingPopupPercentrage < 0)
            {
                ratingPopupPercentrage = EncryptedPlayerPrefs.GetFloat("RatingPopupPercentage", 1f);
            }
            return ratingPopupPercentrage;
        }
        set
        {
            // Writes to storage only when the value changes, so setting the same value again costs
            // nothing.
            if (value != ratingPopupPercentrage)
            {
                ratingPopupPercentrage = value;
                EncryptedPlayerPrefs.SetFloat("RatingPopupPercentage", ratingPopupPercentrage);
            }
        }
    }

    public bool ReceivedWelcomeGift
    {
        get
        {
            // Unlike the other flags, this one is stored as the string "0" or "1" through
            // AddKeyPairConfig. A missing key is created as "0" on first read.
            if (!EncryptedPlayerPrefs.HasKey("WelcomeGift"))
            {
                receivedWelcomeGift = false;
                AddKeyPairConfig("WelcomeGift", "0");
            }
            else
            {
                receivedWelcomeGift = GetKeyPairConfig("WelcomeGift") == "1";
            }
            return receivedWelcomeGift;
        }

        set
        {
            receivedWelcomeGift = value;
            AddKeyPairConfig("WelcomeGift", receivedWelcomeGift ? "1" : "0");
        }
    }

    List<string> pRewardList;
    public List<string> PendRewardList
    {
        get
        {
            // The list is re-read from storage whenever it is null or empty. An empty list
            // therefore always triggers a storage read.
            if (pRewardList == null || (pRewardList != null && pRewardList.Count == 0))
            {
                pRewardList = GetListConfig("pReward");
            }

            return pRewardList;
        }

        set
        {
            // The caller's list becomes the cached list. Storage is cleared and each element is
            // appended under pReward00, pReward01 and so on. A later change to that list is not
            // saved until the property is set again, and the value must not be null because its
            // Count is read.
            pRewardList = value;
            ResetListConfig("pReward");
            for (int i = 0; i < pRewardList.Count; i++)
            {
                AddListConfig("pReward", pRewardList[i]);
            }
        }
    }

    List<string> rRewardList;
    public List<string> RecRewardList
    {
        get
        {
            // Works the same way as PendRewardList but under the rReward list key.
            if (rRewardList == null || (rRewardList != null && rRewardList.Count == 0))
            {
                rRewardList = GetListConfig("rReward");
            }

            return rRewardList;
        }

        set
        {
            rRewardList = value;
            ResetListConfig("rReward");
            for (int i = 0; i < rRewardList.Count; i++)
            {
                AddListConfig("rReward", rRewardList[i]);
            }
        }
    }

    void Awake()
    {
        // With no stored language, reading CurrentLanguage writes English as the default, and that
        // name is passed to the localization system.
        if (string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("GameLanguage"))) //No Language
        {
            Debug.Log("UserProfileManager Awake DO NOT HAS PlayerPrefsKeys.KEY_LANGUAGE");
            Debug.Log("Finish locale initial");
            Localization.instance.currentLanguage = Enum.GetName(typeof(GameLanguage), CurrentLanguage);
        }
    }

    public void Start()
    {
    }

    void Update()
    {
        // Polls credits and messages once per frame, but only while no popup is showing.
        if (!Manager.PopupManager.IsShowing)
        {
            Manager.M3Wrapper.GetCreditsAndMessages();
        }
    }

    /// <summary>
    /// Creates the single cached profile for "slot01" on first call, passing this manager to it.
    /// Later calls return the same instance.
    /// </summary>
    public UserProfile GetSelectedProfile()
    {
        if (userProfile != null)
        {
            return userProfile;
        }
        userProfile = new UserProfile(this, "slot01");
        return userProfile;
    }

    public void Restore(string saveSlotKey)
    {
        // Rebuilds a save slot in place. It assumes the hero list has at least one entry, because
        // allUnitList[0] is used after the loop.
        Debug.Log("Start restore " + saveSlotKey + " profile");

        //StreamingAssets/DataResource/Datas
        //All defined units

        //Units xml file
        List<Definition> allUnitList = ConfigGroup.ArmyUnitConfig.GetHeroList().ArrayToList<Definition>();
        Debug.Log(saveSlotKey + "_writeXML");

        //Create xml data only when it's not exits
        for (int i = 0; i < allUnitList.Count; i++)
        {
            // A hero's data file is created only when reading it yields null or an empty string.
            // An existing file is kept as it is.
            string xmlString = (String)SerializeSupport.ReadFromFile(allUnitList[i].Key);
            if (string.IsNullOrEmpty(xmlString))
            {
                // The new hero record starts with the values 0 and 1 passed to UnitData, and is
                // serialized to encrypted XML before being written.
                UnitData data = new UnitData(allUnitList[i].Key, 0, 1);
                SerializeSupport.WriteToFile(allUnitList[i].Key, SerializeSupport.SerializeToEncryptedXml(data.CreateStoreObject()));
            }
            ResetListConfig(saveSlotKey + "_writeXML");
            try
            {
                // Failures while deleting files with the ".d" ending in the data directory are
                // logged as warnings and do not stop the restore.
                SerializeSupport.RemoveFileInDirectory(SerializeSupport.GetDataPath(), ".d");
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }
        }

        //the first hero, selected on a first run, is unlocked from start
        AddKeyPairConfig(saveSlotKey + "_" + allUnitList[0].Key, "1");
        //Env unit e.i base must be unlock from start
        Definition envBaseDef = ConfigGroup.EnvUnitConfig.BaseDef;
        AddKeyPairConfig(saveSlotKey + "_" + envBaseDef.Key, "1");
        AddKeyPairConfig(saveSlotKey + "_mpGeneratorLevel", "1");

        //Set slot limit
        AddKeyPairConfig(saveSlotKey + "_invSlotLimit", "1");
        AddKeyPairConfig(saveSlotKey + "_inGameSlotLimit", "1");
        AddKeyPairConfig(saveSlotKey + "_repairSlotLimit", "1");


        // GetKeyPairConfig returns null only for a missing key, so the removal runs only when
        // level progress exists.
        if (GetKeyPairConfig(saveSlotKey + "_LevelProgress") != null)
        {
            RemoveKeyPairConfig(saveSlotKey + "_LevelProgress");
        }

        //Set dungeon progress to "1"
        AddKeyPairConfig(saveSlotKey + "_CurrentDungeon", "1");

        AddKeyPairConfig("CoinTotal", "0");
        // The gem total is reset to the stored PaidGemsTotal when that key exists, and to "0"
        // otherwise. Coins are always reset to zero.
        AddKeyPairConfig("GemTotal", (Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal") == null) ? "0" : Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal"));

        //Clear all equiped hero slot items
        ResetListConfig(saveSlotKey + "_UsedItem");

        ResetListConfig(saveSlotKey + "_BeforeItem");

        //Slot card receive list
        for (int i = 0; i < 2; i++)
        {
            ResetListConfig(saveSlotKey + "_" + i + "_SlotItem");
        }

        ItemConfiguration ic = ConfigGroup.ItemConfig;
        // Slot list 0 receives shared items followed by PVE items, and slot list 1 receives shared
        // items only.
        List<Definition> boughtItemList = ic.GetSharedInGameItemList().ArrayToList<Definition>();
        boughtItemList.AddRange(ic.GetPVEInGameItemList().ArrayToList<Definition>());
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddListConfig(saveSlotKey + "_0_SlotItem", boughtItemList[i].Key);
        }
        boughtItemList = ic.GetSharedInGameItemList().ArrayToList<Definition>();
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddListConfig(saveSlotKey + "_1_SlotItem", boughtItemList[i].Key);
        }
        // Every shared, PVP, PVE, before-battle and resource item gets a quantity of "0". Items
        // that appear in more than one source list are written more than once with the same value.
        boughtItemList = ic.GetPVPInGameItemList().ArrayToList<Definition>();
        boughtItemList.AddRange(ic.GetPVEInGameItemList().ArrayToList<Definition>());
        boughtItemList.AddRange(ic.GetSharedInGameItemList().ArrayToList<Definition>());
        boughtItemList.AddRange(ic.BeforeItemList.ArrayToList<Definition>());
        boughtItemList.AddRange(ic.GetResourceList());
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddKeyPairConfig(saveSlotKey + "_" + boughtItemList[i].Key + "_ItemQty", "0");
        }

        ResetListConfig(saveSlotKey + "_UsedItem");

        AddKeyPairConfig(saveSlotKey + "_UnlockNotificationLevel", "0");
        AddKeyPairConfig(saveSlotKey + "_UnlockNotificationDungeon", "0");
        AddKeyPairConfig("WatchedOpening", "0");

        // Writes the option fields first. The two SetFloat calls further down then replace the
        // stored volumes with 0.5 for music and 0.8 for effects.
        SaveOptionSetting();

        //Clear all summoned army
        ResetListConfig(saveSlotKey + "_ArmySummonList");

        ResetListConfig(saveSlotKey + "_SummonList");
        // Appends seven "Lock" entries. The "_SummonList" list is reset just above, so the
        // entries start at index 00.
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");

        // Assigning through the property clears the stored pReward entries and leaves an empty
        // cached list.
        PendRewardList = new List<String>();

        // Setting an empty string stores it. Only null deletes the ParseID key.
        ParseID = String.Empty;

        EncryptedPlayerPrefs.SetFloat("BGMVolume", 0.5f);
        EncryptedPlayerPrefs.SetFloat("SFXVolume", 0.8f);

        Debug.Log("Finish restore " + saveSlotKey + " profile");
    }

    /// <summary>
    /// Resets a slot to the default unlock state computed from the unit, special attack and item
    /// configurations. It needs at least one hero, because heroList[0] becomes the selected hero.
    /// </summary>
    public void RestoreDefaultProfile(string saveSlotKey)
    {
        Debug.Log("Start restore " + saveSlotKey + " profile");

        //StreamingAssets/DataResource/Datas
        //All defined units
        ArmyUnitConfiguration auc = ConfigGroup.ArmyUnitConfig;
        EnvUnitConfiguration euc = ConfigGroup.EnvUnitConfig;
        SpecialAttackConfiguration spc = ConfigGroup.SpConfig;
        ItemConfiguration ic = ConfigGroup.ItemConfig;

        List<Definition> heroList = ConfigGroup.ArmyUnitConfig.GetHeroList().ArrayToList<Definition>();
        AddKeyPairConfig(saveSlotKey + "_SelectedHero", heroList[0].Key);//Select Hero default
        //Units xml config file

        //Create hero data and unlock default hero
        for (int i = 0; i < heroList.Count; i++)
        {
            ResetListConfig(saveSlotKey + "_" + heroList[i].Key);
            // A hero whose unlockLevel is 1 or lower starts unlocked ("1"), and any other hero
            // starts locked ("-1"). For example, unlockLevel "1" gives "1" and "5" gives "-1". The
            // string must parse as an int, or int.Parse throws.
            if (heroList[i].AttributeMap["unlockLevel"] != null &&
                int.Parse((String)heroList[i].AttributeMap["unlockLevel"]) <= 1)
            {
                AddKeyPairConfig(saveSlotKey + "_" + heroList[i].Key, "1");
            }
            else
            {
                AddKeyPairConfig(saveSlotKey + "_" + heroList[i].Key, "-1");
            }
        }

        //Create hero SP data and select default HP
        for (int i = 0; i < heroList.Count; i++)
        {
            ResetListConfig(saveSlotKey + "_" + heroList[i].Key + "_SelectedSP");

            // For each hero, special attacks with Default set to "1" are added to that hero's
            // selected list and unlocked. All others are locked, so a hero can start with several
            // selected attacks or none.
            List<Definition> spList = spc.GetHeroSPList(heroList[i].Key);
            for (int j = 0; j < spList.Count; j++)
            {
                if (spList[j].AttributeMap["Default"] != null &&
                            spList[j].GetAttributeValue("Default").Equals("1"))
                {
                    AddListConfig(saveSlotKey + "_" + heroList[i].Key + "_SelectedSP", spList[j].Key);
                    AddKeyPairConfig(saveSlotKey + "_" + spList[j].Key, "1");
                }
                else
                {
                    AddKeyPairConfig(saveSlotKey + "_" + spList[j].Key, "-1");
                }
            }
        }

        //Reset auto unit as default
        ResetListConfig(saveSlotKey + "_AutoHeroSummonList");

        List<Definition> autoHeroList = auc.GetAutoHeroList().ArrayToList<Definition>();
        for (int i = 0; i < autoHeroList.Count; i++)
        {
            // Every auto hero starts locked, and the auto hero slot limit is set to "-1" further
            // down.
            AddKeyPairConfig(saveSlotKey + "_" + autoHeroList[i].Key, "-1");
        }

        //Set slot default list
        ResetListConfig(saveSlotKey + "_ArmySummonList");
        ResetListConfig(saveSlotKey + "_SummonList");
        List<Definition> summonableList = auc.GetSummonableUnitList().ArrayToList<Definition>();
        // Summonable army units and environment units share the same unlockLevel rule as heroes.
        // The base definition is unlocked afterwards whatever its level.
        summonableList.AddRange(euc.EnvUnitList.ArrayToList<Definition>());
        for (int i = 0; i < summonableList.Count; i++)
        {
            if (summonableList[i].AttributeMap["unlockLevel"] != null &&
                int.Parse((String)summonableList[i].AttributeMap["unlockLevel"]) <= 1)
            {
                AddKeyPairConfig(saveSlotKey + "_" + summonableList[i].Key, "1");
            }
            else
            {
                AddKeyPairConfig(saveSlotKey + "_" + summonableList[i].Key, "-1");
            }
        }

        Definition envBaseDef = ConfigGroup.EnvUnitConfig.BaseDef;
        AddKeyPairConfig(saveSlotKey + "_" + envBaseDef.Key, "1");

        //Set Generator level to one
        AddKeyPairConfig(saveSlotKey + "_mpGeneratorLevel", "1");

        //Set slot limit
        AddKeyPairConfig(saveSlotKey + "_summonSlotLimit", "1");
        AddKeyPairConfig(saveSlotKey + "_autoHeroSlotLimit", "-1");
        AddKeyPairConfig(saveSlotKey + "_SPSlotLimit", "1");

        if (GetKeyPairConfig(saveSlotKey + "_LevelProgress") != null)
        {
            RemoveKeyPairConfig(saveSlotKey + "_LevelProgress");
        }

        //Set dungeon progress to 1
        AddKeyPairConfig(saveSlotKey + "_CurrentDungeon", "1");

        AddKeyPairConfig("CoinTotal", "0");
        AddKeyPairConfig("GemTotal", (Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal") == null) ? "0" : Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal"));

        //Clear all equiped hero slot items
        ResetListConfig(saveSlotKey + "_UsedItem");

        ResetListConfig(saveSlotKey + "_BeforeItem");

        //Slot card receive list
        for (int i = 0; i < 2; i++)
        {
            ResetListConfig(saveSlotKey + "_" + i + "_SlotItem");
        }

        List<Definition> boughtItemList = ic.GetSharedInGameItemList().ArrayToList<Definition>();
        boughtItemList.AddRange(ic.GetPVEInGameItemList().ArrayToList<Definition>());
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddListConfig(saveSlotKey + "_0_SlotItem", boughtItemList[i].Key);
        }
        boughtItemList = ic.GetSharedInGameItemList().ArrayToList<Definition>();
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddListConfig(saveSlotKey + "_1_SlotItem", boughtItemList[i].Key);
        }
        boughtItemList = ic.GetPVPInGameItemList().ArrayToList<Definition>();
        boughtItemList.AddRange(ic.GetPVEInGameItemList().ArrayToList<Definition>());
        boughtItemList.AddRange(ic.GetSharedInGameItemList().ArrayToList<Definition>());
        boughtItemList.AddRange(ic.BeforeItemList.ArrayToList<Definition>());
        boughtItemList.AddRange(ic.GetResourceList());
        for (int i = 0; i < boughtItemList.Count; i++)
        {
            AddKeyPairConfig(saveSlotKey + "_" + boughtItemList[i].Key + "_ItemQty", "0");
        }

        ResetListConfig(saveSlotKey + "_UsedItem");

        AddKeyPairConfig(saveSlotKey + "_UnlockNotificationLevel", "0");
        AddKeyPairConfig(saveSlotKey + "_UnlockNotificationDungeon", "0");

        SaveOptionSetting();

        //Clear all summoned army
        ResetListConfig(saveSlotKey + "_ArmySummonList");

        // The summon list was cleared earlier, and no call since then appends to it, so these
        // seven "Lock" entries start at index 00.
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");
        AddListConfig(saveSlotKey + "_SummonList", "Lock");

        PendRewardList = new List<string>();
        Debug.Log("Finish restore " + saveSlotKey + " profile");
    }

    public void RestoreGameConfig()
    {
        // Only the stored counters change. The cached pvpWin and pvpLose fields keep their values.
        AddKeyPairConfig("PvpWin", "0");
        AddKeyPairConfig("PvpLose", "0");

    }
    public String ParseID
    {
        get
        {
            // A missing key returns null without caching, so a key written later is still found on
            // the next read.
            if (parseID == null)
            {
                if (!EncryptedPlayerPrefs.HasKey("ParseID"))
                    return null;

                parseID = EncryptedPlayerPrefs.GetString("ParseID");
            }
            return parseID;
        }

        set
        {
            if (value == null)
            {
                parseID = null;
                // Null removes the stored key rather than storing an empty value.
                EncryptedPlayerPrefs.DeleteKey("ParseID");
            }
            else
            {
                parseID = value;
                EncryptedPlayerPrefs.SetString("ParseID", value);
            }
        }
    }

    public String SocialUsername
    {
        get
        {
            // Reads storage only while the cached name is null.
            if (socialUsername == null)
            {
                if (!EncryptedPlayerPrefs.HasKey("UserName"))
                    return null;

                socialUsername = EncryptedPlayerPrefs.GetString("UserName");
            }
            return socialUsername;
        }
        set
        {
            // Unlike ParseID, a null value is passed on to SetString instead of deleting the key.
            socialUsername = value;
            EncryptedPlayerPrefs.SetString("UserName", value);
        }
    }


    public List<String> LoadAchievementList()
    {
        return GetListConfig("AchList");
    }

    public void SaveAchievement(List<string> achKeyList)
    {
        Debug.Log("save SaveAchievement");
        // Clears up to MAX_LIST_COUNT stored entries and then appends the given keys in order, so
        // AchList00 holds the first key.
        ResetListConfig("AchList");
        for (int i = 0; i < achKeyList.Count; i++)
        {
            AddListConfig("AchList", achKeyList[i]);
        }
    }

    public bool EnoughPvpPoint()
    {
        return true;
	}
    /// <summary>
    /// The counters start at -1 and are loaded from storage on first use, so the first saved win
    /// or loss adds to any stored tally.
    /// </summary>
    public void SavePVPRecord(PlayerWinLose winLose)
    {
        if (winLose == PlayerWinLose.Win)
        {
            if (pvpWin < 0)
            {
                // A missing key gives null, and int.TryParse then sets the counter to 0. For
                // example, with no stored wins the first win saves "1", and with a stored "4" it
                // saves "5".
                int.TryParse(GetKeyPairConfig("PvpWin"), out pvpWin);
            }
            pvpWin += 1;
            AddKeyPairConfig("PvpWin", pvpWin.ToString());

        }
        else if (winLose == PlayerWinLose.Lose)
        {
            if (pvpLose < 0)
            {
                int.TryParse(GetKeyPairConfig("PvpLose"), out pvpLose);
            }
            pvpLose += 1;
            AddKeyPairConfig("PvpLose", pvpLose.ToString());
        }
    }

    public float SoundEffectVolume
    {
        get
        {
            // A missing key is first filled with 0.8. The stored value is read back on every call,
            // so changes made directly to storage are seen.
            if (!EncryptedPlayerPrefs.HasKey("SFXVolume"))
            {
                sfxVolume = 0.8f;
                EncryptedPlayerPrefs.SetFloat("SFXVolume", sfxVolume);
            }
            sfxVolume = EncryptedPlayerPrefs.GetFloat("SFXVolume");
            return sfxVolume;
        }

        set
        {
            sfxVolume = value;
            EncryptedPlayerPrefs.SetFloat("SFXVolume", sfxVolume);
        }
    }

    public float BackgroundMusicVolume
    {
        get
        {
            // Same pattern as SoundEffectVolume, with a default of 0.5.
            if (!EncryptedPlayerPrefs.HasKey("BGMVolume"))
            {
                bgmVolume = 0.5f;
                EncryptedPlayerPrefs.SetFloat("BGMVolume", bgmVolume);
            }
            bgmVolume = EncryptedPlayerPrefs.GetFloat("BGMVolume");
            return bgmVolume;
        }

        set
        {
            bgmVolume = value;
            EncryptedPlayerPrefs.SetFloat("BGMVolume", bgmVolume);
        }
    }

    public bool PVPAutoLogin
    {
        get
        {
            if (!EncryptedPlayerPrefs.HasKey("AutoLogin"))
            {
                autoLogin = true;
                EncryptedPlayerPrefs.SetInt("AutoLogin", autoLogin ? 1 : 0);
            }
            // Stored as an int, and only 1 reads as true.
            autoLogin = EncryptedPlayerPrefs.GetInt("AutoLogin") == 1 ? true : false;

            return autoLogin;
        }

        set
        {
            autoLogin = value;
            EncryptedPlayerPrefs.SetInt("AutoLogin", autoLogin ? 1 : 0);
        }
    }

    GameLanguage currentLang;

    bool watchedOpening;

    bool passedTutorial;
    bool shouldActiveTutorial;
    public GameLanguage CurrentLanguage
    {
        get
        {
            if (string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("GameLanguage")))
            {
                currentLang = GameLanguage.English;
                EncryptedPlayerPrefs.SetString("GameLanguage", Enum.GetName(typeof(GameLanguage), currentLang));
            }
            // The stored name must match a GameLanguage member, or Enum.Parse throws. An empty
            // stored string is replaced by English first.
            currentLang = (GameLanguage)((int)Enum.Parse(typeof(GameLanguage), EncryptedPlayerPrefs.GetString("GameLanguage")));

            return currentLang;
        }

        set
        {
            currentLang = value;
            EncryptedPlayerPrefs.SetString("GameLanguage", Enum.GetName(typeof(GameLanguage), currentLang));
        }
    }

    public bool ActiveTutorial
    {
        get
        {
            // Until the tutorial is marked passed, this always returns true and resets the field
            // to true. After that it returns the value last assigned, which starts as false.
            if (isPassedTutorial)
            {
                return shouldActiveTutorial;
            }
            else
            {
                shouldActiveTutorial = true;
                return shouldActiveTutorial;
            }
        }

        set
        {
            shouldActiveTutorial = value;
        }
    }

    public bool isWatchedOpening
    {
        get
        {
            // RestoreDefault and Restore write "0" with AddKeyPairConfig, and this getter reads
            // the same key with GetInt.
            if (!EncryptedPlayerPrefs.HasKey("WatchedOpening"))
            {
                watchedOpening = false;
                EncryptedPlayerPrefs.SetInt("WatchedOpening", watchedOpening ? 1 : 0);
            }
            watchedOpening = EncryptedPlayerPrefs.GetInt("WatchedOpening") == 1 ? true : false;

            return watchedOpening;
        }

        set
        {
            watchedOpening = value;
            EncryptedPlayerPrefs.SetInt("WatchedOpening", watchedOpening ? 1 : 0);
        }
    }

    public bool isPassedTutorial
    {
        get
        {
            // A missing key is stored as 0, so a new player starts with the tutorial not passed.
            if (!EncryptedPlayerPrefs.HasKey("PassedTutorial"))
            {
                passedTutorial = false;
                EncryptedPlayerPrefs.SetInt("PassedTutorial", passedTutorial ? 1 : 0);
            }
            passedTutorial = EncryptedPlayerPrefs.GetInt("PassedTutorial") == 1 ? true : false;

            return passedTutorial;
        }

        set
        {
            passedTutorial = value;
            EncryptedPlayerPrefs.SetInt("PassedTutorial", passedTutorial ? 1 : 0);
        }
    }


    UILayout layoutSetting;
    public UILayout LayoutSetting
    {
        get
        {
            // An empty or missing layout becomes PhoneLeft. Any other stored name must match a
            // UILayout member for Enum.Parse to succeed.
            if (string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("UILayout")))
            {
                layoutSetting = UILayout.PhoneLeft;
                EncryptedPlayerPrefs.SetString("UILayout", Enum.GetName(typeof(UILayout), layoutSetting));
            }
            layoutSetting = (UILayout)((int)Enum.Parse(typeof(UILayout), EncryptedPlayerPrefs.GetString("UILayout")));
            return layoutSetting;
        }

        set
        {
            layoutSetting = value;
            EncryptedPlayerPrefs.SetString("UILayout", Enum.GetName(typeof(UILayout), layoutSetting));
        }
    }

    public void RestoreSetting()
    {
        // Sets the fields back to their defaults and then saves them. Music 0.5, effects 0.8, auto
        // login on and PhoneLeft are what the getters read afterwards.
        sfxVolume = 0.8f;
        bgmVolume = 0.5f;
        autoLogin = true;
        layoutSetting = UILayout.PhoneLeft;
        SaveOptionSetting();
    }

    public void SaveOptionSetting()
    {
        // Writes whatever is in the fields, which may not be what storage holds if a getter has
        // not loaded the stored value yet.
        EncryptedPlayerPrefs.SetFloat("SFXVolume", sfxVolume);
        EncryptedPlayerPrefs.SetFloat("BGMVolume", bgmVolume);
        EncryptedPlayerPrefs.SetInt("AutoLogin", autoLogin ? 1 : 0);
        EncryptedPlayerPrefs.SetString("UILayout", Enum.GetName(typeof(UILayout), layoutSetting));
    }

    public void AddKeyPairConfig(string key, string value)
    {
        // Storage errors are logged and swallowed, so callers continue as if the write had
        // succeeded.
        try
        {
            EncryptedPlayerPrefs.SetString(key, value);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public void RemoveKeyPairConfig(string key)
    {
        try
        {
            EncryptedPlayerPrefs.DeleteKey(key);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public string GetKeyPairConfig(string key)
    {
        // Returns null only when the key is missing, so callers can tell a missing key from an
        // empty stored string.
        if (EncryptedPlayerPrefs.HasKey(key))
        {
            return EncryptedPlayerPrefs.GetString(key);
        }

        return null;
    }

    //Handle list encrypt enocude and read each value
    public List<string> GetListConfig(string key)
    {
        int index = 0;
        List<string> list = new List<string>();
        // Index 0 gives key + "00". Reading stops at the first missing index, so entries after a
        // gap are not returned.
        string listItemKey = key + index.ToString("00");

        while (EncryptedPlayerPrefs.HasKey(listItemKey))
        {
            list.Add(EncryptedPlayerPrefs.GetString(listItemKey));
            index++;
            listItemKey = key + index.ToString("00");
        }
        return list;
    }

    //Return the list item key
    public string AddListConfig(string key, string value)
    {
        int count = 0;
        string listItemKey;

        // Tries key00, key01 and so on, and writes to the first free index. Deleted entries are
        // refilled before the list grows. For example, with 00 and 01 present the value lands in
        // key02.
        do
        {
            listItemKey = key + count.ToString("00");
            count++;
        }
        while (EncryptedPlayerPrefs.HasKey(listItemKey));

        EncryptedPlayerPrefs.SetString(listItemKey, value);

        return listItemKey;
    }

    public void ResetListConfig(string key)
    {
        // Index 5 gives key + "05". Deleting a key that does not exist is harmless, so all 128
        // indices are visited whatever the list length.
        for (int i = 0; i < MAX_LIST_COUNT; i++)
        {
            string resetListItemKey = key + i.ToString("00");
            EncryptedPlayerPrefs.DeleteKey(resetListItemKey);
        }
    }
}

/// <summary>
/// Timer driven by a component that runs per frame. It stays idle until PauseTimer is called,
/// because timerTrigger starts false.
/// </summary>
public class GameTimer : MonoBehaviour
{
    private float startTime;
    private String formatTime;
    private bool timerTrigger;
    private float ellapsedTime;
    private float timeLimit;

    public float TimeLimit
    {
        get { return timeLimit; }
        set { timeLimit = value; }
    }

    public float EllapsedTime
    {
        get { return ellapsedTime; }
        set { ellapsedTime = value; }
    }
    void Awake()
    {
        // Timing counts from Awake until ResetTimer moves the start point.
        startTime = Time.time;
    }

    void Update()
    {
        if (timerTrigger)
        {
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        // Elapsed time is measured from startTime on every update. Because pausing does not move
        // startTime, time spent paused is counted once updates resume.
        ellapsedTime = Time.time - startTime;
        int min = ((int)ellapsedTime) / 60;
        int sec = ((int)ellapsedTime) % 60;
        // Uses hundredths of a second. For 75.456 s, min is 1, sec is 15 and msec is 7545 % 100 =
        // 45, which gives "1:15:45".
        int msec = ((int)(ellapsedTime * 100f)) % 100;
        formatTime = min.ToString() + ":" + sec.ToString("00") + ":" + msec.ToString("00");
    }

    public String FormatTime
    {
        // Null until the first UpdateTimer call.
        get { return formatTime; }
    }

    public float GetTimeBaseOnSecond()
    {
        return ellapsedTime;
    }

    public bool IsTimeUp()
    {
        // Strict comparison, with timeLimit defaulting to 0. Without a limit set, this reports
        // true as soon as any time has elapsed.
        return ellapsedTime > timeLimit;
    }

    /// <summary>
    /// Leaves FormatTime and the running state unchanged until the next update.
    /// </summary>
    public void ResetTimer()
    {
        startTime = Time.time;
        ellapsedTime = 0f;
    }

    public void PauseTimer()
    {
        // Toggles between running and paused, then refreshes elapsed time and text once, so a
        // first call starts the timer.
        timerTrigger = !timerTrigger;
        UpdateTimer();
    }

    public void StopTimer()
    {
        // Always stops the timer, unlike PauseTimer, and records the elapsed time at that moment.
        timerTrigger = false;
        UpdateTimer();
    }
}

/// <summary>
/// Works the same way as GameTimer but has no time limit or stop method.
/// </summary>
public class SpawnWaveTimer : MonoBehaviour
{
    private float startTime;
    private String formatTime;
    private bool timerTrigger;
    private float ellapsedTime;

    void Awake()
    {
        startTime = Time.time;
    }

    void Update()
    {
        if (timerTrigger)
        {
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        ellapsedTime = Time.time - startTime;
        int min = ((int)ellapsedTime) / 60;
        int sec = ((int)ellapsedTime) % 60;
        int msec = ((int)(ellapsedTime * 100f)) % 100;
        // Minutes are padded to two digits here. For 75.456 s the text is "01:15:45".
        formatTime = min.ToString("00") + ":" + sec.ToString("00") + ":" + msec.ToString("00");
    }

    public String FormatTime
    {
        get { return formatTime; }
    }

    public float GetTimeBaseOnSecond()
    {
        return ellapsedTime;
    }

    public void ResetTimer()
    {
        startTime = Time.time;
        ellapsedTime = 0f;
    }

    public void PauseTimer()
    {
        timerTrigger = !timerTrigger;
        UpdateTimer();
    }
}

class Assertion
{
    /// <summary>
    /// The private constructor prevents instances, so only the static methods are used.
    /// </summary>
    private Assertion()
    {
    }

    public static void Assert(bool expression, String assertErrorMessage)
    {
        if (!expression)
        {
            // A false expression throws InvalidOperationException carrying the given message, and
            // a true one does nothing.
            throw new InvalidOperationException(assertErrorMessage);
        }
    }

    public static void AssertNotNull(System.Object pointer, String name)
    {
        // Builds the message from the name. For example, a null pointer named "profile" throws
        // with "profile should not be null".
        Assert(pointer != null, name + " should not be null");
    }
}
