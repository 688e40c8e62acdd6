/*
 * Collects string keys as constants so callers share one spelling of each image, icon, stamp and
 * button name. The keys are grouped by use: currency, popup icons, result screen, buttons, ranks
 * and gift button states.
 */
using UnityEngine;

public class SpriteName {

    public const string KEY_IMAGE_COINS = "icon_money";
    public const string KEY_IMAGE_GEMS = "icon_gems";

    /// <summary>
    /// Several constants carry strings worded differently from their names. For example,
    /// POPUP_ICON_CONGRATS holds icon_caution, and POPUP_ICON_WARNING holds icon_notice. The string
    /// value is what the constant supplies.
    /// </summary>
    public const string POPUP_ICON_INFO = "icon_info";
    public const string POPUP_ICON_CONFIRM = "icon_comfirm";
    public const string POPUP_ICON_WARNING = "icon_notice";
    public const string POPUP_ICON_CONGRATS = "icon_caution";
    public const string POPUP_ICON_LOADING = "icon_loading";
    public const string KEY_IMAGE_ICON_LOCK = "icon_lock";
    public const string KEY_IMAGE_ICON_EMPTY = "icon_empty";
    public const string KEY_IMAGE_ICON_UNKNOWN = "icon_unknown";
    public const string KEY_IMAGE_ICON_ATK = "icon_ATK";
    public const string KEY_IMAGE_ICON_HEAL = "icon_Heal";

    public const string KEY_IMAGE_ACCEPTED = "stamp_accepted";
    public const string KEY_IMAGE_EXPIRED = "stamp_expired";

    /// <summary>
    /// These three use a KEY_CD prefix and capitalised values, unlike the lowercase icon keys
    /// around them.
    /// </summary>
    public const string KEY_CD_WIN_BG = "VictoryBG";
    public const string KEY_CD_LOSE_BG = "LoseBG";
    public const string KEY_CD_RESULT_FRAME = "ResuktFrame";

    public const string KEY_IMAGE_LOSE_BG = "gra_lose";
    public const string KEY_IMAGE_BANDAGE = "deco_band";

    public const string KEY_IMAGE_WIN_BOARD = "WinBoard";
    public const string KEY_IMAGE_LOSE_BOARD = "LoseBoard";
    /// <summary>
    /// The win value includes a space and a trailing 1 as part of the key, while the lose value has
    /// neither.
    /// </summary>
    public const string KEY_IMAGE_WIN_CHAR = "Win_chara_garfield 1";
    public const string KEY_IMAGE_LOSE_CHAR = "Lose_chara_garfield";

    /// <summary>
    /// Paired keys give a base name and its _highlight variant.
    /// </summary>
    public const string KEY_IMAGE_RECOVERY = "btn_recovery";
    public const string KEY_IMAGE_RECOVERY_HIGHLIGHT = "btn_recovery_highlight";

    public const string KEY_IMAGE_MP_ICON = "icon_MP_beer";

    public const string KEY_IMAGE_FLY_UP = "btn_fly_up";
    public const string KEY_IMAGE_FLY_DOWN = "btn_fly_down";

    public const string KEY_IMAGE_ICON_CI23 = "CI_23";
    public const string KEY_IMAGE_ICON_CI25 = "CI_25";

    public const string KEY_IMAGE_ICON_FD_BASE = "friends_base_icon";
    public const string KEY_IMAGE_ICON_SP_BASE = "skill_base_icon";

    public const string KEY_IMAGE_ICON_POPCORN_TOP = "popcorn_icon_top";
    public const string KEY_IMAGE_ICON_POPCORN_IN = "popcorn_icon_in";

    /// <summary>
    /// There is one key per rank from A to D, each differing only in its final letter.
    /// </summary>
    public const string KEY_IMAGE_RANK_A = "icon_rank_a";
    public const string KEY_IMAGE_RANK_B = "icon_rank_b";
    public const string KEY_IMAGE_RANK_C = "icon_rank_c";
    public const string KEY_IMAGE_RANK_D = "icon_rank_d";

    /// <summary>
    /// The disabled key is the enabled key with a _gray suffix.
    /// </summary>
    public const string KEY_IMAGE_GIFT_ENABLE = "btn_send_heart";
    public const string KEY_IMAGE_GIFT_DISABLE = "btn_send_heart_gray";
}
