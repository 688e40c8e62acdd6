/*
 * Switches a level-select button's background sprite between three named states and can lock the
 * button; it also carries the dungeon and stage it stands for. The sprite names come from public
 * static fields shared by every instance, so changing one affects every later SetNormal,
 * SetCurrent or SetSelect call on all buttons.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    #region External attributes

    public static string NORMAL_BUTTON_BG = "btn_common_a_small_blue";
    public static string SELECTED_BUTTON_BG = "btn_common_a_small_green";
    public static string CURRENT_BUTTON_BG = "btn_common_a_small_red";

    #endregion

    #region Unity inspector fields

    [SerializeField]
    private int buttonIndex;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UISprite background;

    [SerializeField]
    private UILabel label;
	
	[SerializeField]
	private UITweener tweener;

    #endregion

    #region Internal logic attributes

    // default value is last dungeon and stage
    public int Dungeon;
    public int Stage;

    #endregion

    #region Public properties

    public int ButtonIndex
    {
        get { return buttonIndex; }
        set { buttonIndex = value; }
    }

    public UISprite Background
    {
        get { return background; }
        set { background = value; }
    }

    public UISprite Icon
    {
        get { return icon; }
        set { icon = value; }
    }

    public UILabel Label
    {
        get { return label; }
        set { label = value; }
    }

    #endregion

    #region Public methods

    public void SetNormal()
    {
        background.spriteName = NORMAL_BUTTON_BG;
    }

    public void SetCurrent()
    {
        background.spriteName = CURRENT_BUTTON_BG;
    }

    public void SetSelect()
    {
        background.spriteName = SELECTED_BUTTON_BG;
    }

    /// <summary>
    /// Greys the background and turns off the collider so the button no longer receives clicks. No
    /// method here undoes this; the color and collider must be set back by other code.
    /// </summary>
    public void DisableButton()
    {
        background.color = Color.grey;
        collider.enabled = false;
    }

    #endregion
}
