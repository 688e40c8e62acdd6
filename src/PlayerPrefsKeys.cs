/*
 * String constants naming stored values: layout, item and slot selections, hero and summon
 * choices, slot limits, progress, currency totals, PvP stats, account and settings flags, rewards,
 * achievements, cached messages, visit and award dates, and friend data.
 */
using UnityEngine;

public class PlayerPrefsKeys{
	/// <summary>
	/// Each value is the literal key text; stored entries are found by this text, so changing a
	/// value leaves data saved under the old text unread.
	/// </summary>
	public const string KEY_LAYOUT = "UILayout";
	public const string KEY_SLOT_ITEM = "SlotItem";
	public const string KEY_BEFORE_GAME_ITEM = "BeforeItem";
	public const string KEY_ITEM_QTY = "ItemQty";
	public const string KEY_ITEM_LV = "ItemLv";
	//select item
	public const string KEY_USED_ITEM = "UsedItem";
	public const string KEY_USED_ITEM_LEVEL = "UsedItemLevel";

	public const string KEY_SELECTED_SP = "SelectedSP";
	public const string KEY_SP_SLOT_LIMIT = "SPSlotLimit";
	public const string KEY_SELECTED_HERO = "SelectedHero";
	public const string KEY_SUMMON_KEY_LIST = "SummonList";
	public const string KEY_WRITE_XML = "writeXML";
	public const string KEY_INV_LIMIT = "invSlotLimit";
	public const string KEY_INGAME_SLOT_LIMIT = "inGameSlotLimit";
	public const string KEY_REPAIR_SLOT_LIMIT = "repairSlotLimit";
	/// <summary>
	/// The value's spelling differs from the constant name; it is the value that is stored, so it
	/// must stay as is for saved data to be found.
	/// </summary>
	public const string KEY_SELECT_INGAME_SLOT = "SeletectInGameSlot";
	public const string KEY_SELECT_ARMY_LIST = "ArmySummonList";
	public const string KEY_SELECT_AUTO_HERO_LIST = "AutoHeroSummonList";
	public const string KEY_AUTO_HERO_SLOT_LIMIT = "autoHeroSlotLimit";
	public const string KEY_SUMMON_SLOT_LIMIT = "summonSlotLimit";
	public const string KEY_MP_GENERATOR_LEVEL = "mpGeneratorLevel";
	public const string KEY_LEVEL_PROGRESS = "LevelProgress";
	public const string KEY_UITUTORIAL_PROGRESS = "UITutorialProgress";
	//money
	public const string KEY_CURRENT_DUNGEON = "CurrentDungeon";
	public const string KEY_COIN_TOTAL = "CoinTotal";
	public const string KEY_GEM_TOTAL = "GemTotal";
	/// <summary>
	/// The value text PaidMoneyTotal uses different wording from the constant's REALMONEY name.
	/// </summary>
	public const string KEY_REALMONEY_TOTAL = "PaidMoneyTotal";
	public const string KEY_REALMONEY_GEMS_TOTAL = "PaidGemsTotal";

	public const string KEY_PVP_POINT = "PvpPoint";
	public const string KEY_PVP_WIN = "PvpWin";
	public const string KEY_PVP_LOSE = "PvpLose";
	public const string KEY_LASTPVPTIME = "LastPvpPointTime";
	public const string KEY_PARSE_ID = "ParseID";
	public const string KEY_SOCIAL_USERNAME = "UserName";
	public const string KEY_WATCHED_OPENING = "WatchedOpening";
	public const string KEY_PASSED_TUTORIAL = "PassedTutorial";
	public const string KEY_WELCOME_GIFT = "WelcomeGift";

	public const string KEY_UNLOCK_NOTE_LEVEL = "UnlockNotificationLevel";
	public const string KEY_UNLOCK_NOTE_DUNGEON = "UnlockNotificationDungeon";
	public const string KEY_SFX_VOLUME = "SFXVolume";
	public const string KEY_BGM_VOLUME = "BGMVolume";
	public const string KEY_AUTO_LOGIN = "AutoLogin";
	public const string KEY_LANGUAGE = "GameLanguage";

	//Reward
	public const string KEY_PENDING_REWARD = "pReward";
	public const string KEY_RECEIVED_REWARD = "rReward";

	//base camp
	public const string KEY_DUNGEON_UNLOCK = "DungeonUnlock";
	//use for tutorial to hint the player the newly unlocked dungeon
	public const string KEY_NEW_DUNGEON = "NewDungeon";

	public const string KEY_RATING_POPUP_PERCENTAGE = "RatingPopupPercentage";

	public const string KEY_ACH_LIST = "AchList";

	/// <summary>
	/// These values keep the spelling Cahced; a key with any other spelling would address a
	/// different entry.
	/// </summary>
	public const string KEY_CACHED_COIN = "CahcedCoin";
	public const string KEY_CACHED_GEM = "CahcedGem";
	public const string KEY_CACHED_MSG = "CahcedMsg";
	public const string KEY_CACHED_TXT_MSG = "CahcedTxtMsg";

	/// <summary>
	/// The first-visit date is held as three separate entries, one each for year, month and day.
	/// </summary>
	public const string KEY_FIRST_VISIT_YEAR = "FirstVisitYear";
	public const string KEY_FIRST_VISIT_MONTH = "FirstVisitMonth";
	public const string KEY_FIRST_VISIT_DAY = "FirstVisitDay";

	public	const string	KEY_FIRST_AWARD_YEAR		= "FirstAwardYear";
	public	const string	KEY_FIRST_AWARD_MONTH	= "FirstAwardMonth";
	public	const string	KEY_FIRST_AWARD_DAY		= "FirstAwardDay";

	/// <summary>
	/// Unlike the first-award date, only a day value has a key here.
	/// </summary>
	public	const string	KEY_LAST_AWARD_DAY		= "LastAwardDay";

	public const string KEY_APP_VERSION = "appVersion";

	public const string KEY_ARGEE_POLICY = "ArgeePolicy";

	/// <summary>
	/// Has the same value as KEY_RATING_POPUP_PERCENTAGE, so both constants address one stored
	/// entry.
	/// </summary>
	public const string KEY_RATING_PERCENT = "RatingPopupPercentage";


	public const string KEY_FRIEND_LIST = "FriendList";
	public const string KEY_FRIEND_SELECT_TIME = "FriendSelectTime";
}
