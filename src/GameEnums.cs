/// <summary>
/// Game-wide enumerations for actor behaviour, tutorial checks and settings, config kinds, physics
/// layers, UI popups, scenes, purchases and unit classes. All but CustomLayer take implicit values
/// counted from zero, so inserting or reordering members changes the number behind every later
/// member.
/// </summary>
public enum ACTORBEHAVIOR
{
    NONE,
    WALK,
    TALK,
    TURN,
    PLAY,
    WAIT,
    SETUP,
    DROP,
    PERFORM
}

public enum AttackType
{
    Mix,
    Melee,
    Range,
    Heal,
    Summoner,
    NoAttack
}

public enum BuyUnit
{
    Coins,
    Gems
}

public enum CHECKING_TYPE
{
    NONE,
    MOVE,
    MEET,
    HIT,
    DEAD,
    SKILL_READY,
    SKILL_USED,
    SUMMON_READY,
    SUMMON_USED,
    PICK_ITEM,
    USE_ITEM,
    MP_UPGRADE,
    PANEL_SLIDED,
    ITEM_SWITCH
}

public enum ConfigType
{
    ArmyUnit,
    Item,
    Level,
    EnvUnit,
    SpecialAttack,
    Game,
    Dungeon,
    Package,
    Tutorial,
    Gift,
    Achievement,
    Dialog,
    StoryBoard,
    Exp
}

public enum CriticalWave
{
    None,
    WithEffect,
    NoEffect
}

/// <summary>
/// Values are explicit Unity layer indices, which must stay within 0 to 31; most body layers pair
/// with a sight layer one higher (AllyBody 8, AllySight 9), while the wild and heal sight layers
/// stand alone.
/// </summary>
public enum CustomLayer
{
    AllyBody = 8,
    AllySight = 9,
    EnemyBody = 10,
    EnemySight = 11,
    AllyPortal = 12,
    AllyPortalSight = 13,
    EnemyPortal = 14,
    EnemyPortalSight = 15,
    AllyAirBody = 20,
    AllyAirSight = 21,
    EnemyAirBody = 22,
    EnemyAirSight = 23,
    AllyWildSight = 24,
    EnemyWildSight = 25,
    AllyHealSight = 28,
    EnemyHealSight = 29
}

public enum GameEventType
{
    GameStart,
    HeroSummon,
    UnitSummon,
    UnitDead,
    PlayerPressItem
}

public enum GameLanguage
{
    English,
    Japanese,
    zh_Hant,
    zh_Hans,
    Korean,
    French,
    German,
    Italian,
    Spanish,
    Portuguese
}

public enum GamePlayMode
{
    PVE,
    Tournament
}

public enum InvDataType
{
    Skill,
    Robot,
    Item,
    Resource
}

public enum ItemArgsKey
{
    EventSender,
    Hero
}

public enum ItemType
{
    Basic,
    Currency,
    InGame,
    BeforeGame,
    Resource,
    /// <summary>
    /// As the last member, its value 5 equals the number of item types declared before it.
    /// </summary>
    AllItemType
}

public enum Lanes
{
    FRONT,
    MID,
    BACK,
    AIR
}

/// <summary>
/// Member order differs from GameLanguage, so the numbers do not line up: GameLanguage.Japanese is
/// 1, but LocaleIndex 1 is DE.
/// </summary>
public enum LocaleIndex
{
    EN,
    DE,
    FR,
    JA,
    KO,
    ZH_HANS,
    ZH_HANT
}

public enum LogLevel
{
    Default,
    InGame,
    Battle
}

/// <summary>
/// Normal is 0, so a default-initialized value reads as Normal rather than as any result.
/// </summary>
public enum PlayerWinLose
{
    Normal,
    Win,
    Draw,
    Lose
}

public enum PopupAnimationType
{
    Alpha,
    Position,
    Scale
}

public enum PopupResponse
{
    FinishSetupUI,
    Confirm,
    Cancel,
    Close,
    FinishShow,
    FinishHide,
    Timesup,
    CloseByHome
}

public enum PopupType
{
    None,
    Message,
    Upgrade,
    Shop,
    Hints,
    Lobby,
    Revive,
    Result,
    Option,
    Dungeon,
    Pause,
    Transfer,
    Unlock,
    Info,
    Language,
    Banner,
    DailyReward,
    Reward,
    Dialog,
    SelectCellView,
    RecycleResult,
    InvDataInfo,
    GooglePlay,
    MessageWithCoin,
    FacilityCell
}

public enum PurchaseType
{
    Hero,
    Base,
    AutoHero,
    Unit,
    SpecialSkill,
    Item,
    Support,
    EnvUnit
}

public enum SETTING_TYPE
{
    NONE,
    HP,
    MP,
    MP_RATE,
    DEFENSE,
    ATK,
    SKILL,
    SUMMON,
    ITEM,
    CONTROL,
    DISABLE,
    DESTROY,
    STOP_ALL_UNITS
}

public enum Scene
{
    Title,
    MainMenu,
    MapSelection,
    UserProfile,
    UpgradeMenu,
    SelectionMenu,
    PlayGame,
    Loading,
    Tutorial,
    OP_Hero1,
    OP_Hero2,
    OP_Hero3,
    Lobby,
    Ending,
    Option,
    Repair,
    Gacha,
    Facility,
    CreateSocialProfile,
    SocialUI
}

public enum SelectionTab
{
    Skill,
    Ally,
    Item,
    PVPItem,
    Hero,
    Ship
}

public enum TutorialType
{
    Upgrade,
    Select,
    InGame
}

public enum UILayout
{
    PhoneLeft,
    PhoneRight,
    Tablet01
}

public enum UnitOwner
{
    Player,
    Unit,
    Enemy
}

public enum UnitType
{
    Base,
    Hero,
    SummonHero,
    SummonUnit,
    EnvUnit,
    ItemSummon,
    EnemyUnit,
    Boss,
    /// <summary>
    /// As the last member, its value 8 equals the number of unit types declared before it.
    /// </summary>
    AllUnitType
}

public enum UpgradeTab
{
    Hero,
    Ally,
    Support,
    Item
}
