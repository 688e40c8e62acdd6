/*
 * Holds the string keys for stage settings and presets, plus a marker value for stages with no
 * kill-count target.
 */
using UnityEngine;

public class StageDef {

    public const string KEY_NAME = "name";
    public const string KEY_DESC = "desc";
    public const string KEY_ICON = "icon";
    public const string KEY_LEVEL_SETTING= "level_setting";
    public const string KEY_TIME_LIMIT = "timeLimit";
    public const string KEY_KILL_COUNT = "killCount";

    public const string KEY_PRESET_TYPE = "presetType";
    public const string KEY_PRESET_HERO = "hero";
    public const string KEY_PRESET_ARMY = "army";
    public const string KEY_PRESET_ENV_UNIT = "envUnit";
    public const string KEY_PRESET_SKILL = "skill";
    public const string KEY_PRESET_MP_LEVEL = "mpLevel";
    public const string KEY_PARENT_STAGE = "parentStage";

    /// <summary>
    /// Being negative, -1 cannot match a real kill count of zero or more.
    /// </summary>
    public const int NO_KILL_COUNT_TARGET = -1;
}
