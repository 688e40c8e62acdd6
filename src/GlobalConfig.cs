/*
 * Holds string names, pool keys and feature flags shared across the program as constants and
 * static read-only fields, so every caller uses one spelling of each value.
 */
using UnityEngine;

public class GlobalConfig {

    public const string GAMEOBJ_MANAGER = "Manager";
    public const string GAMEOBJ_CONFIG = "Configuration";
    public const string GAMEOBJ_GAMECORE = "GameCore";
    public const string GAMEOBJ_INGAMEPANEL = "InGamePanel";
    public const string GAMEOBJ_USERPROFILE = "UserProfile";
    public const string GAMEOBJ_BACKGROUND = "StageBG";
    public const string GAMEOBJ_BACKGROUND_PVP = "StageBGPVP";
    public const string GAMEOBJ_PROGRESSBAR = "ProgressBar";
    public const string GAMEOBJ_POPUPROOT = "PopupRoot";
    public const string GAMEOBJ_AUTOHEROCONTROL= "AutoHeroControl";

    //Left, Right, Top on Screen
    public static readonly string[] GAMEOBJ_MOVECONTROL = new string[] {"MovementControl", "r_MovementControl", "t_MovementControl"};
    /// <summary>
    /// Each of these arrays follows the same three-slot order as the movement array: index 0 left,
    /// 1 right, 2 top. The right and top entries carry r_ and t_ prefixes.
    /// </summary>
    public static readonly string[] GAMEOBJ_SKILLCONTROL = new string[] {"SkillControl", "r_SkillControl", "t_SkillControl"};
    public static readonly string[] GAMEOBJ_SUMMONCONTROL = new string[] {"SummonControl", "r_SummonControl", "t_SummonControl"};
    public static readonly string[] GAMEOBJ_MP_BUTTON = new string[] { "MPButton", "r_MPButton", "t_MPButton" };
    public static readonly string[] GAMEOBJ_SLOT_ITEM = new string[] { "SlotItem", "r_SlotItem", "t_SlotItem" };

    /// <summary>
    /// These flags are static readonly rather than const, so their values are read at run time
    /// instead of being copied into referencing code when it is compiled.
    /// </summary>
    public static readonly bool ENABLE_PVP = true;
    public static readonly bool ENABLE_AUTO_HERO = false;
    public static readonly bool ENABLE_MP_CHECK = false;
    /// <summary>
    /// The two pool keys are plain lowercase strings, separate from the object names above.
    /// </summary>
    public const string PRELOAD_POOL_BULLET = "bullets";
    public const string PRELOAD_POOL_EFFECT = "effects";
}
