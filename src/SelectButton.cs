/*
 * Represents one selectable entry. It holds a Definition, shows its name and icon, passes clicks
 * to pressHandler, and dims itself when locked. SetupButton must run before LockButton, because
 * SetupButton caches the UIImageButton that LockButton recolours.
 */
using UnityEngine;

public class SelectButton : MonoBehaviour
{
    public delegate void PressHandler(SelectButton selectButton);
    /// <summary>
    /// Assigned by the owning panel, which receives this button on every click.
    /// </summary>
    public PressHandler pressHandler;

    /** the definition attribute of this item*/
    private Definition def;
    [SerializeField]
    UILabel selectName;
    [SerializeField]
    UILabel[] labels;
    [SerializeField]
    UISprite attributeIcon;
    [SerializeField]
    UISprite background;

    private UIImageButton imageButton;
    /// <summary>
    /// Set by the panels when the definition goes into a slot. Refresh reads it to decide whether
    /// the button is dimmed.
    /// </summary>
    public bool inSlot = false;

    public UILabel[] Labels
    {
        get { return labels; }
    }

    public Definition Def
    {
        get { return def; }
        set { def = value; }
    }

    public UISprite AttributeIcon
    {
        get { return attributeIcon; }
        set { attributeIcon = value; }
    }

    public void SetupButton(Definition def)
    {
        this.def = def;
        selectName.text = def.GetAttributeValue("name");
        imageButton = this.GetComponent<UIImageButton>();
        // The same icon is used for the normal, hover and pressed sprites, so the button looks the
        // same in every state.
        imageButton.normalSprite = def.GetAttributeValue("icon");
        imageButton.hoverSprite = imageButton.normalSprite;
        imageButton.pressedSprite = imageButton.normalSprite;

        imageButton.target.spriteName = imageButton.normalSprite;
        imageButton.target.MakePixelPerfect();
    }

    public void OnClick()
    {
        pressHandler(this);
    }

    public void LockButton(bool isLock)
    {
        if (isLock)
        {
            // Locking sets alpha to 0.3 on both the background and the icon, and unlocking
            // restores white. Only the colour changes; clicks still reach OnClick.
            background.color = new Color(1, 1, 1, 0.3f);
            imageButton.target.color = new Color(1, 1, 1, 0.3f);
        }
        else
        {
            background.color = Color.white;
            imageButton.target.color = Color.white;
        }
    }
}
