/*
 * A scene singleton holds every Configuration component beneath it. Awake stores the instance and
 * indexes those components by configType for GetConfigByKey. Each typed property loads lazily: on
 * first read it calls Reload, which runs Manager.LoadManager, and then caches the first matching
 * component found under configGroup. configGroup must be set by then, or the lookup fails with a
 * NullReferenceException. GetConfigByPurchaseType sends purchase categories to these properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigGroup : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so if several instances exist, the last one to wake is used.
	/// </summary>
	public static ConfigGroup configGroup;
	/// <summary>
	/// Null until Awake runs, so GetConfigByKey called earlier throws when it enumerates it.
	/// </summary>
	private static Dictionary<ConfigType, Configuration> configsDict;
		
	/// <summary>
	/// For example, Hero, AutoHero and Unit all resolve to ArmyUnitConfig, and Base and EnvUnit to
	/// EnvUnitConfig. A PurchaseType with no case returns null.
	/// </summary>
	public static Configuration GetConfigByPurchaseType(PurchaseType type){
		switch(type){
		case global::PurchaseType.Hero:
		case global::PurchaseType.AutoHero:
		case global::PurchaseType.Unit:
			return ArmyUnitConfig;
		case global::PurchaseType.Base:
		case global::PurchaseType.EnvUnit:
			return EnvUnitConfig;
		case global::PurchaseType.Support:
			return GameConfig;
		case global::PurchaseType.SpecialSkill:
			return SpConfig;
		case global::PurchaseType.Item:
			return ItemConfig;
		}
		return null;
	}
	
	public static Configuration GetConfigByKey(string key){
		// Dictionary order is not fixed, so if two configurations both define the key, either one
		// may be returned. Null means no indexed configuration has it.
		foreach(KeyValuePair<ConfigType, Configuration> entry in configsDict){
			if(entry.Value.DefParser.ChildObjectMap.ContainsKey(key))
				return entry.Value;	
		}
		return null;
	}
	
	private static GameConfiguration gameConfig;
	public static GameConfiguration GameConfig {
		// The cached field stays null if no such child component exists, so every read then
		// repeats Reload and the search. The same pattern holds for every property below.
		get { 
			if(gameConfig == null)
			{
				Reload();	
				// GetComponentInChildren checks the object itself first, then its children, and by
				// default skips inactive objects.
				gameConfig = configGroup.gameObject.GetComponentInChildren<GameConfiguration>();
			}
			return gameConfig;	
		}
	}
	
	private static LevelConfiguration levelConfig;
	public static LevelConfiguration LevelConfig {
		get { 
			if(levelConfig == null)
			{
				Reload();	
				levelConfig = configGroup.gameObject.GetComponentInChildren<LevelConfiguration>();
			}
			return levelConfig;	
		}
	}
	
	private static EnvUnitConfiguration envUnitConfig;
	public static EnvUnitConfiguration EnvUnitConfig {
		get { 
			if(envUnitConfig == null)
			{
				Reload();	
				envUnitConfig = configGroup.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
			}
			return envUnitConfig;	
		}
	}
	
	private static ArmyUnitConfiguration armyUnitConfig;
	public static ArmyUnitConfiguration ArmyUnitConfig {
		get { 
			if(armyUnitConfig == null)
			{
				Reload();	
				armyUnitConfig = configGroup.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
			}
			return armyUnitConfig;	
		}
	}
	
	private static SpecialAttackConfiguration spConfig;
	public static SpecialAttackConfiguration SpConfig {
		get { 
			if(spConfig == null)
			{
				Reload();	
				spConfig = configGroup.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
			}
			return spConfig;	
		}
	}
	
	private static ExpConfiguration expConfig;
	public static ExpConfiguration ExpConfig {
		get { 
			if(expConfig == null)
			{
				Reload();	
				expConfig = configGroup.gameObject.GetComponentInChildren<ExpConfiguration>();
			}
			return expConfig;	
		}
	}
	
	private static ItemConfiguration itemConfig;
	public static ItemConfiguration ItemConfig {
		get { 
			if(itemConfig == null)
			{
				Reload();	
				itemConfig = configGroup.gameObject.GetComponentInChildren<ItemConfiguration>();
			}
			return itemConfig;	
		}
	}
	
	private static DungeonConfiguration dungeonConfig;
	public static DungeonConfiguration DungeonConfig {
		get { 
			if(dungeonConfig == null)
			{
				Reload();	
				dungeonConfig = configGroup.gameObject.GetComponentInChildren<DungeonConfiguration>();
			}
			return dungeonConfig;	
		}
	}

	private static PackageConfiguration packageConfig;
	public static PackageConfiguration PackageConfig {
		get { 
			if(packageConfig == null)
			{
				Reload();	
				packageConfig = configGroup.gameObject.GetComponentInChildren<PackageConfiguration>();
			}
			return packageConfig;	
		}
	}
	
	private static GiftConfiguration giftConfig;
	public static GiftConfiguration GiftConfig {
		get { 
			if(giftConfig == null)
			{
				Reload();	
				giftConfig = configGroup.gameObject.GetComponentInChildren<GiftConfiguration>();
			}
			return giftConfig;	
		}
	}
	
	private static PopupConfiguration popupConfig;
	public static PopupConfiguration PopupConfig {
		get { 
			if(popupConfig == null)
			{
				Reload();	
				popupConfig = configGroup.gameObject.GetComponentInChildren<PopupConfiguration>();
			}
			return popupConfig;	
		}
	}
	
	private static TutorialConfiguration tutorialConfig;
	public static TutorialConfiguration TutorialConfig {
		get { 
			if(tutorialConfig == null)
			{
				Reload();	
				tutorialConfig = configGroup.gameObject.GetComponentInChildren<TutorialConfiguration>();
			}
			return tutorialConfig;	
		}
	}
	
	private static StoryboardConfiguration storyboardConfig;
	public static StoryboardConfiguration StoryboardConfig {
		get { 
			if(storyboardConfig == null)
			{
				Reload();	
				storyboardConfig = configGroup.gameObject.GetComponentInChildren<StoryboardConfiguration>();
			}
			return storyboardConfig;	
		}
	}
	
	private static AchievementConfiguration achConfig;
	public static AchievementConfiguration AchConfig {
		get { 
			if(achConfig == null)
			{
				Reload();	
				achConfig = configGroup.gameObject.GetComponentInChildren<AchievementConfiguration>();
			}
			return achConfig;	
		}
	}
	
	/// <summary>
	/// Shared by every lazy property. It runs before each lookup, so the configuration objects are
	/// loaded before they are searched.
	/// </summary>
	public static void Reload(){
		Manager.LoadManager();
	}
	
	void Awake(){
		configGroup = this;
		// Inactive children are left out of the index by default.
		Configuration[] configs = configGroup.gameObject.GetComponentsInChildren<Configuration>();
		configsDict = new Dictionary<ConfigType, Configuration>();
		foreach(Configuration config in configs){
			// Dictionary.Add throws if two children share a configType, which stops the rest of
			// Awake.
			configsDict.Add(config.configType , config);
		}
	}
}
