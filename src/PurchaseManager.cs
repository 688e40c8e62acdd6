/*
 * Buys upgrades and items with the selected profile's coins or gems, and builds idle display
 * models of units. Upgrade, PurchaseItem and AutoUnlock read prices and unlock levels from
 * configuration definitions and compare them, through IsLocked or NextUnlockLevel, with the stage
 * level of the player's last progress. They then charge through Purchase and record the result
 * both on the profile and in the key-pair store. ShowUpgradePopup opens a confirm popup whose
 * answer reaches ConfirmUpgrade, and processingUpgradePopup keeps a second popup from opening
 * until that answer is handled. The cached userProfile is refreshed by some methods and read as is
 * by others, so Awake must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ObjectDictionary = System.Collections.Generic.Dictionary<string, ObjectLevelDefinition>;

public class PurchaseManager : MonoBehaviour {
	private const string KEY_BUY_UNIT  = "buyUnit";
	private const string KEY_UPGRADE_PRICE   = "upgradePrice";
    private const string KEY_UNLOCK_LEVEL    = "unlockLevel";
    private const string KEY_UNLOCK_PRICE    = "unlockPrice";
    	

    private UserProfileManager userProfileMgr;
    private UserProfile userProfile;
    /// <summary>
    /// Set when an upgrade popup opens and cleared once its confirm, cancel or close answer has
    /// been handled; while set, ShowUpgradePopup returns at once.
    /// </summary>
    private bool processingUpgradePopup = false;

    /// <summary>
    /// Caches the profile manager and the selected profile; IsLocked and AutoUnlock read
    /// userProfile without refreshing it, so they see the profile fetched here or by the last
    /// method that refreshed it.
    /// </summary>
    public void Awake(){
        userProfileMgr = Manager.UserProfileManager;
        userProfile = userProfileMgr.GetSelectedProfile();
    }

    /// <summary>
    /// Raises the object named by key one level, or unlocks it at level 1, when it is below its
    /// maximum, unlocked for the current stage and affordable; otherwise it logs a line and returns
    /// false before changing anything.
    /// </summary>
    public bool Upgrade(PurchaseType purType, Configuration config, string key){
        if (config == null){
            Debug.Log("Config can not be null");
            return false;
        }

        userProfile = userProfileMgr.GetSelectedProfile();
        Definition evoDef = config.GetDefinitionByInternalKey(key);
        ObjectLevelDefinition currectLevelDef = userProfile.GetCurrectLevel(config, key);
        // LevelNum "-1" marks an object not yet owned. The maximum test only stops owned objects:
        // a LevelArray of 5 entries with current level 5 stops here, and so does an upgradePrice
        // of "Max".
        int currectLevel = int.Parse(currectLevelDef.LevelNum);
        if (evoDef.LevelArray.Count <= currectLevel || (currectLevelDef.LevelNum != "-1" &&  currectLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE).Equals("Max"))){
            Debug.Log("reach max level");
            return false;
        }
        // Prices start from the definition's buyUnit and unlockPrice, which apply to a first
        // unlock. A missing buyUnit becomes "0", which Enum.Parse reads as the BuyUnit whose value
        // is 0, and a missing price means free.
        string buyUnit = evoDef.AttributeMap[KEY_BUY_UNIT] == null ? "0"  : evoDef.AttributeMap[KEY_BUY_UNIT].ToString(); 
        int upgradePrice = evoDef.AttributeMap[KEY_UNLOCK_PRICE] == null ? 0 : int.Parse(evoDef.AttributeMap[KEY_UNLOCK_PRICE].ToString());
        // An owned object pays instead with its current level's buyUnit and upgradePrice.
        if (currectLevel != -1){
            buyUnit = currectLevelDef.GetAttributeValue(KEY_BUY_UNIT);
            upgradePrice = int.Parse(currectLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE));
        }
        
        if (IsLocked(purType, evoDef)){
            Debug.Log("level locked");
            return false;
        }

        BuyUnit unit = (BuyUnit)Enum.Parse(typeof(BuyUnit), buyUnit);
        // Any unit other than Coins is paid from Gems.
        int ownCurrency = unit == BuyUnit.Coins ? userProfile.Coins : userProfile.Gems; 
        if (ownCurrency >= upgradePrice ){
            // Example: at level 2 with an upgradePrice of 300 coins and 500 coins owned, the
            // object goes to level 3 and Purchase leaves 200 coins; an unowned object goes from -1
            // to 1.
            currectLevel = currectLevel == -1 ? 1 : currectLevel + 1;
            ObjectLevelDefinition levelDef = config.GetSpecificLevel(key, currectLevel);
            // The hero level is kept as a number, and the other types keep the level definition in
            // their own dictionary; any other purchase type only gets the charge and the saved key
            // below.
            if (purType == PurchaseType.Hero){
                userProfile.HeroLevel = currectLevel;
            } else if (purType == PurchaseType.AutoHero){
                userProfile.AllAutoHeroLevel[key] = levelDef;
            } else if (purType == PurchaseType.Unit){
                userProfile.AllArmyLevel[key] = levelDef;
            } else if (purType == PurchaseType.SpecialSkill){
                userProfile.SPLevel[key] = levelDef;
            } else if (purType == PurchaseType.Support){
                userProfile.AllSupportLevel[key] = levelDef;
            }

            // Currency is taken only after the level is stored, and the new level is also saved
            // under "<save slot>_<key>", where GetCurrectLevel reads it.
            Purchase(unit, upgradePrice);
            userProfileMgr.AddKeyPairConfig(userProfile.SaveSlotKey + "_" + key, currectLevel.ToString());
            return true;
        } else{
            Debug.Log("not enough " + unit);
            return false;
        }
    }

    /// <summary>
    /// Buys a single unit of the item.
    /// </summary>
    public bool PurchaseItem(string key){
        return PurchaseItem(key, 1);
    }

    /// <summary>
    /// Buys amount units of an item from the item configuration when the last reached stage meets
    /// its unlockLevel and the balance covers price times amount. It then adds them to both stored
    /// quantities and reports the purchase.
    /// </summary>
    public bool PurchaseItem(string key, int amount){
        userProfile = userProfileMgr.GetSelectedProfile();
        Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);

        // isLocked
        object pricaObj = itemDef.AttributeMap[KEY_UNLOCK_LEVEL];
        int unlockLevel = pricaObj == null ? 0 : int.Parse(pricaObj.ToString());
        int dungeon = userProfile.GetLastDungeon();
        int stage = userProfile.GetLastStage(dungeon);
        int level = ConfigGroup.DungeonConfig.GetStageLevel(dungeon, stage);
        // For example, an unlockLevel of 5 against a stage level of 4 is locked; a missing
        // unlockLevel counts as 0.
        if ( unlockLevel > level){
            Debug.Log("level locked");
            return false;
        }

        // is enough currency
        pricaObj = itemDef.AttributeMap[KEY_BUY_UNIT];
        string buyUnit = pricaObj == null ? "0"  : pricaObj.ToString(); 

        BuyUnit unit = (BuyUnit)Enum.Parse(typeof(BuyUnit), buyUnit);

        pricaObj = itemDef.AttributeMap[KEY_UPGRADE_PRICE];
        int upgradePrice = pricaObj == null ? 0 : int.Parse(pricaObj.ToString());

        int ownCurrency = unit == BuyUnit.Coins ? userProfile.Coins : userProfile.Gems; 
        // A price of 20 and an amount of 3 need at least 60 of the unit, and the same product is
        // charged.
        if (ownCurrency >= upgradePrice * amount ){
            // purchase item
            Purchase(unit, upgradePrice * amount);

            // The running quantity is kept under "<save slot>_<key>_ItemQty" in the key-pair store
            // and starts from 0 when nothing is stored yet.
            string key2 =  userProfile.SaveSlotKey + "_" + key + "_ItemQty";
            int ownQTY = 0;
            if (userProfileMgr.GetKeyPairConfig(key2) != null){
                ownQTY = int.Parse(userProfileMgr.GetKeyPairConfig(key2));
            }

            ownQTY += amount;
            userProfileMgr.AddKeyPairConfig(key2, ownQTY.ToString());

            pricaObj = itemDef.AttributeMap["itemType"];
            string itemType = pricaObj == null ? "0"  : pricaObj.ToString(); 
            // The itemType attribute decides which of the profile's item dictionaries gets the
            // same amount; a missing itemType becomes "0" and is parsed as the ItemType value 0.
            ItemType itemTypeEnum = (ItemType)Enum.Parse(typeof(ItemType), itemType);
            if (itemTypeEnum == ItemType.BeforeGame){
                userProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[key].Qty += amount;    
            } else{
                userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[key].Qty += amount;
            }
            Hashtable ht = new Hashtable();
            ht.Add("ID", key);
            ht.Add("Qty", ownQTY);
            // The report carries the item key and the new total from the key-pair store.
            M3Wrapper.Report("[" + Manager.UserProfileManager.GetSelectedProfile().GameMode + "] Purchase " + PurchaseType.Item, ht);
            return true;
        } else{
            Debug.Log("not enough " + unit + ", require " + upgradePrice * amount);
            return false;
        }
    }

    /// <summary>
    /// Subtracts amount from coins or gems without checking the balance, saves the new total under
    /// "CoinTotal" or "GemTotal" and returns it. A negative amount adds, so -10 gems raises 40 to
    /// 50; any other unit changes nothing and returns 0.
    /// </summary>
    public int Purchase(BuyUnit buyUnit, int amount){
        int totalBalance = 0;
        if (buyUnit == BuyUnit.Coins){
            userProfile.Coins -= amount;
            userProfileMgr.AddKeyPairConfig("CoinTotal", userProfile.Coins + "");
            totalBalance = userProfile.Coins;
        } else if (buyUnit == BuyUnit.Gems){
            userProfile.Gems -= amount;
            userProfileMgr.AddKeyPairConfig("GemTotal", userProfile.Gems + "");
            totalBalance = userProfile.Gems;
        }
        
        return totalBalance;
    }

    /// <summary>
    /// True when the object's next unlock level is above the stage level of the last dungeon and
    /// stage reached, for example unlock level 6 against stage level 5.
    /// </summary>
    public bool IsLocked(PurchaseType purType, Definition def){
        int dungeon = userProfile.GetLastDungeon();
        int stage = userProfile.GetLastStage(dungeon);
        int stageUnlockLevel = ConfigGroup.DungeonConfig.GetStageLevel(dungeon, stage);
        return (NextUnlockLevel(purType, def) > stageUnlockLevel ? true : false);
    }

    /// <summary>
    /// Gives the stage level needed for the object's next step. For unowned objects (LevelNum "-1")
    /// this is the definition's unlockLevel, and for owned ones it is the unlockLevel of their
    /// current level definition; missing values count as 0.
    /// </summary>
    public int NextUnlockLevel(PurchaseType purType, Definition def){
        string unlockLevel = "0";
        ObjectDictionary dict = new ObjectDictionary(); 
       
        userProfile = userProfileMgr.GetSelectedProfile();
        // Hero and Base put their single current level into the fresh dictionary; the other types
        // replace it with the profile's own dictionary, which must hold def.Key.
        if (purType == PurchaseType.Hero){
            // HeroLevel is 1-based, so level 1 reads LevelArray[0].
            dict.Add(def.Key, (ObjectLevelDefinition)def.LevelArray[userProfile.HeroLevel - 1]);
        } else if (purType == PurchaseType.Base){
            dict.Add(def.Key, userProfile.GetCurrectLevel(ConfigGroup.EnvUnitConfig, def.Key));
        } else if (purType == PurchaseType.AutoHero){
            dict = userProfile.AllAutoHeroLevel;
            // An unowned auto hero is unlocked by the selected hero's level instead, read from
            // that hero's "unlock" + key attribute, or 0 when that attribute is absent.
            if (dict[def.Key].LevelNum.Equals("-1")){
				string heroKey = userProfile.SelectedHeroKey;
				Definition heroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
				string unlockHeroLv = heroDef.GetAttributeValue("unlock" + def.Key) ;
				if (unlockHeroLv != null){
					return int.Parse(unlockHeroLv);
				} else{
					return 0;
				}
            }
           
        } else if (purType == PurchaseType.Unit){
            dict = userProfile.AllArmyLevel;
        } else if (purType == PurchaseType.SpecialSkill){
            dict = userProfile.SPLevel;
        } else if (purType == PurchaseType.Support){
            dict = userProfile.AllSupportLevel;
        } else if (purType == PurchaseType.Item){
            // Items read unlockLevel from the definition itself and skip the dictionary lookup.
            return int.Parse(def.GetAttributeValue(KEY_UNLOCK_LEVEL));
        }
        
        if (dict[def.Key].LevelNum.Equals("-1")){
            unlockLevel = def.GetAttributeValue(KEY_UNLOCK_LEVEL) == null ? "0" : def.GetAttributeValue(KEY_UNLOCK_LEVEL);
        } else{
            unlockLevel = dict[def.Key].GetAttributeValue(KEY_UNLOCK_LEVEL) == null ? "0" : dict[def.Key].GetAttributeValue(KEY_UNLOCK_LEVEL);
        }

        return int.Parse(unlockLevel);
    }

    /// <summary>
    /// Unlocks an object for free when the player's progress stands exactly on its unlock level,
    /// the object is not yet owned and its unlockPrice is missing or "0". The work is done by
    /// Upgrade, which repeats its own lock and balance checks.
    /// </summary>
    public bool AutoUnlock(PurchaseType purType, Configuration config, Definition def){
        if (purType == PurchaseType.Item){
            return false;
        }

        // check stage match the unlock level
        KeyValuePair<int, int> currentDungeonStage = userProfile.GetLastLevelProgress();
        int dungeon = currentDungeonStage.Key;
        int stage = currentDungeonStage.Value;
        int levelProgress = ConfigGroup.DungeonConfig.GetStageLevel(dungeon, stage);

        // The test is equality rather than at-or-above, so only the stage where the object unlocks
        // qualifies and a later stage returns false.
        if (NextUnlockLevel(purType, def) != levelProgress){
            return false;
        }

        // Levels -1 and 0 pass; any owned level stops here.
        if (int.Parse(userProfile.GetCurrectLevel(config, def.Key).LevelNum) > 0){
            return false;
        }

        if (def.AttributeMap[KEY_UNLOCK_PRICE] == null){
            return Upgrade(purType, config, def.Key);
        } 
        
        if (def.GetAttributeValue(KEY_UNLOCK_PRICE) == "0"){
            return Upgrade(purType,config, def.Key);
        }
        
        return false;
    }

    /// <summary>
    /// Spawns a unit's prefab at the origin with unit scale and puts its Character, if it has one,
    /// into a frozen, looping idle pose. Errors while posing are logged and the model is still
    /// returned.
    /// </summary>
    public GameObject SetUpModel(Definition unitDef){
        GameObject model = SpwanModel(unitDef.Key, unitDef, Vector3.zero);
        model.transform.localScale = Vector3.one;
        Character character = model.GetComponentInChildren<Character>();
        if (character != null){
            try{
                character.TriggerFreezeUnit(true);
				// Keys containing "D02" use the lowercase animation name; all others use "Idle".
				if(unitDef.Key.Contains("D02")){
					character.CharAnimation.animationName = "idle";
				}else{
					character.CharAnimation.animationName = "Idle";
				}
                
                character.CharAnimation.useAnimationName = true;
                character.CharAnimation.loop = true;
                // Hero models take the skin named by the current hero level's skinName and are
                // reinitialised so it applies; the object holding their body collider is then
                // destroyed.
                if (unitDef.Key.Contains("Hero")){
                    ObjectLevelDefinition heroLevelDef = (ObjectLevelDefinition)unitDef.LevelArray[userProfileMgr.GetSelectedProfile().HeroLevel - 1];
                    character.CharAnimation.initialSkinName = heroLevelDef.GetAttributeValue("skinName");
                    character.CharAnimation.Initialize();
                    Destroy(character.BodyCollider.transform.parent.gameObject);
                }
                character.CharAnimation.state.SetAnimation(character.CharAnimation.animationName, true);
            } catch (Exception e){
                Debug.Log("error: " + e.Message);
            }
        }
        
        return model;
    }

    /// <summary>
    /// Instantiates the unit prefab from Resources, names it spawnName, and removes the HUD child
    /// and the SP child if it is present.
    /// </summary>
    public GameObject SpwanModel(string spawnName, Definition unitDef, Vector3 position){
        string resourcePath = GetUnitResourcePath(unitDef);
        GameObject model = null;
        try{
            model = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
            model.name = spawnName;

            // disable play maker, otherwise it may mess up the idle motion
            PlayMakerFSM fsm = model.GetComponentInChildren<PlayMakerFSM>();
            fsm.enabled = false;
            
            Destroy(model.transform.Find("HUD").gameObject);
            Transform damageEffectTransform = model.transform.Find("SP");
            if (damageEffectTransform != null){
                Destroy(damageEffectTransform.gameObject);
            }
            
        } catch(ArgumentException e){
            // Reached when instantiation throws ArgumentException, for example when Resources.Load
            // found nothing at the path and Instantiate was given null; model is then returned as
            // null.
            Debug.Log("** EXCEPTION " + e.Message + " " + unitDef.AttributeMap["unitType"] + "Resource load: " + resourcePath);
        }
        return model;
    }

    /// <summary>
    /// Builds the Resources path from the definition's resourceName, or from its key when that
    /// attribute is absent; a key of "U1" with no resourceName gives
    /// "Prefabs/Creatures/Allies/Units/U1".
    /// </summary>
    private string GetUnitResourcePath(Definition unitDef){
        string resourcePath = null;
        string resourceName = unitDef.Key;
        if (unitDef.AttributeMap["resourceName"] != null){
            resourceName = unitDef.GetAttributeValue("resourceName");
        }

        resourcePath = "Prefabs/Creatures/Allies/Units/" + resourceName;
        return resourcePath;
    }

    /// <summary>
    /// Sets the layer on obj and, depth first, on every descendant; a null obj does nothing.
    /// </summary>
    public void SetLayerRecursively(GameObject obj, int newLayer){
        if (null == obj){
            return;
        }
        
        obj.layer = newLayer;
        
        foreach (Transform child in obj.transform){
            if (null == child){
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public enum UpgradeType{
        Unit,
        Skill,
        Item,
        Other
    }

    // PopupType.Upgrade
    public void ShowUpgradePopup(PurchaseType purType, string key, GameDelegate.BoolDelegate handlePopupFinished){
        
        // A popup still waiting for an answer blocks a new one.
        if (processingUpgradePopup){
            return;
        }
        processingUpgradePopup = true;
        Configuration config  = ConfigGroup.GetConfigByPurchaseType(purType);
        Definition def = config.GetDefinitionByInternalKey(key);

        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);

        Hashtable ht  = new Hashtable();
        ht.Add("Configuration", config);
        ht.Add("Definition", def);
        // Confirm hands over to ConfirmUpgrade, which reports the result and clears the flag;
        // cancel and close report false and clear the flag here.
        Manager.PopupManager.ShowPopup(PopupType.Upgrade,(response)=>{
            if(response == PopupResponse.Confirm){
                ConfirmUpgrade(purType, config, def, handlePopupFinished);
            }else if(response == PopupResponse.Cancel || response == PopupResponse.Close){
                handlePopupFinished(false);
                processingUpgradePopup = false;
            }
        },ht);
    }

    public void ConfirmPurchaseItem(UpgradeCell cell){
        if (Manager.UpgradeManager.PurchaseItem(cell.KeyId)){

        }
    }

    /// <summary>
    /// Runs the purchase behind a confirmed popup through Manager.UpgradeManager, passes success or
    /// failure to handlePopupFinished, and clears processingUpgradePopup on both the item path and
    /// the upgrade path.
    /// </summary>
    public void ConfirmUpgrade(PurchaseType purType, Configuration config, Definition def, GameDelegate.BoolDelegate handlePopupFinished){
        if (purType == PurchaseType.Item){
            if (Manager.UpgradeManager.PurchaseItem(def.Key)){
                handlePopupFinished(true);
            }else{
                handlePopupFinished(false);
            }
            processingUpgradePopup = false;
            return;
        }

        // The level is read before and after Upgrade so the report can show the step, for example
        // "-1>1" for a first unlock or "2>3".
        int fromLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
        Debug.Log("fromlevel: " + fromLevel);
        if(Manager.UpgradeManager.Upgrade(purType, config, def.Key)){
            if (purType == PurchaseType.Hero){
                // A successful hero upgrade also marks the "1stUpgradeHero" action complete.
                Manager.M3Wrapper.CompleteAction("1stUpgradeHero");
                
            }
            int toLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
            Manager.Audio.SoundControl.PlaySFX(0);
            
            Hashtable ht = new Hashtable();
            ht.Add("ID", def.Key);
            ht.Add("ToLevel", def.Key + ":" + toLevel);
            ht.Add(def.Key, fromLevel + ">" + toLevel);

            M3Wrapper.Report("[" + Manager.UserProfileManager.GetSelectedProfile().GameMode + "] Upgrade " + Enum.GetName(typeof(PurchaseType), purType), ht);
            
            handlePopupFinished(true);
            Debug.Log("UpgradeManager - ConfirmUpgrade - Upgraded");
        }else{
            handlePopupFinished(false);
            Debug.Log("UpgradeManager - ConfirmUpgrade - fail");
        }
        processingUpgradePopup = false;
    }
}
