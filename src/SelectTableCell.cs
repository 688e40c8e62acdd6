/*
 * Shows one selectable entry (unit, skill or item) built from a Definition's attributes and turns
 * its button clicks into callbacks. A controller calls SetupCell with the config, definition, list
 * index and a click callback; SetupCell fills the avatar, name, attack, life, cost, new and
 * limited markers and quantity from the definition. Start hooks the select and detail buttons to
 * the cell's handlers. isLocked, selectInSlot and itemQty together decide whether a click is
 * passed on and whether LockCell may brighten the cell again. The detail button opens an info
 * popup built from the same definition and config.
 */
using UnityEngine;
using System.Collections;

public class SelectTableCell : MonoBehaviour {
  private const string KEY_SPRITE_NAME_HEAL = "icon_heal";
  public delegate void ClickCellHandler (SelectTableCell sender);
  public ClickCellHandler clickHandler;

  /* ui */
  [SerializeField] UISprite[] background;
  [SerializeField] UISprite hpIcon;
  [SerializeField] UISprite attackIcon;
  [SerializeField] UISprite hpBG;
  [SerializeField] UISprite attackBG;
  [SerializeField] UILabel hpLabel;
  [SerializeField] UILabel attackLabel;
  [SerializeField] UILabel mpLabel;
  [SerializeField] UISprite mpLabelBG;
  [SerializeField] UILabel qtyLabel;
  [SerializeField] UIImageButton selectButton;
  [SerializeField] UIButtonEventDispatcher detailButton;
  [SerializeField] UISprite starIcon;
  [SerializeField] UILabel newLabel;
  [SerializeField] UILabel nameLabel;

  /// <summary>
  /// Tints the main widgets of a locked or unfocused cell; secondary labels get half of it, (0.25,
  /// 0.25, 0.25, 0.5) with the default, because multiplying a Color scales alpha too.
  /// </summary>
  public Color lockColor = new Color(0.5f, 0.5f, 0.5f, 1f);
  public Color unlockColor = Color.white;

  private Configuration config;
  private Definition def;
  public Definition Def
  {
    get
    {
      return def;
    }
    set
    {
      def = value;
    }
  }

  public int cellId;
  public bool isLocked = false;
  public bool isFocus = false;
  /// <summary>
  /// Set when a select click is accepted; while set, LockCell(false) leaves the cell locked, and
  /// the controller's UnFocusAllCells clears it.
  /// </summary>
  public bool selectInSlot;
  /// <summary>
  /// -1 when the definition has no qty entry, 0 when the entry is zero or negative (the cell is
  /// then locked and LockCell(false) cannot unlock it), otherwise the quantity.
  /// </summary>
  public int itemQty;

  void Start ()
  {
    UIButtonEventDispatcher selectButtonEvent
      = selectButton.GetComponent<UIButtonEventDispatcher>();
    if (selectButtonEvent != null)
    {
      selectButtonEvent.ClickHandler += HandleSelectButtonClick;
    }

    if (detailButton != null)
    {
      detailButton.ClickHandler += HandleInfoButtonClick;
    }

    // Any UIPanel on the cell's own object is removed, leaving its widgets to an enclosing panel.
    UIPanel panel = gameObject.GetComponent<UIPanel>();
    if (panel != null)
    {
      Destroy(panel);
    }
  }

  /* configure images/labels by unit def */
  public void SetupCell (Configuration config,
                         Definition def,
                         int cellId,
                         ClickCellHandler clickDelegate)
  {
    this.cellId = cellId;

    this.config = config;
    this.def = def;

    this.clickHandler = clickDelegate;

    /* set avatar */
    selectButton.normalSprite = def.GetAttributeValue("icon");
    // The same icon name is used for all button states, so the avatar does not change on hover or
    // press.
    selectButton.hoverSprite = selectButton.normalSprite;
    selectButton.pressedSprite = selectButton.normalSprite;
    selectButton.target.spriteName = selectButton.normalSprite;
    selectButton.target.MakePixelPerfect();

    Localization loc = Localization.instance;

    // set name
    if (nameLabel != null) {
      nameLabel.text = loc.Get(def.GetAttributeValue("name"));
    }

    /* set attack label */
    if (attackLabel && attackIcon)
    {
      //use icon value.
      if (def.AttributeMap["upgradeIcon"] != null)
      {
        attackIcon.spriteName = def.GetAttributeValue("upgradeIcon");
      }

      // Priority for the attack value: the attribute named by upgradeAttribute (upgradeAttribute
      // "x" shows the value of "x"), then attackDamage, powerAtkDamage, rangeAtkDamage, and lastly
      // rangeHeal, the only case that also swaps the icon to the heal sprite. With none of them
      // the label keeps its prefab text.
      if (def.AttributeMap["upgradeAttribute"] != null
          && def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
      {
        attackLabel.text = def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
      }
      else if (def.AttributeMap["attackDamage"] != null)
      {
        attackLabel.text = def.GetAttributeValue("attackDamage");
      }
      else if (def.AttributeMap["powerAtkDamage"] != null) 
      {
        attackLabel.text = def.GetAttributeValue("powerAtkDamage");
      }
      else if (def.AttributeMap["rangeAtkDamage"] != null) 
      {
        attackLabel.text = def.GetAttributeValue("rangeAtkDamage");
      }
      else if (def.AttributeMap["rangeHeal"] != null) 
      {
        attackIcon.spriteName = KEY_SPRITE_NAME_HEAL;
        attackLabel.text = def.GetAttributeValue("rangeHeal");
      }
    }

    if (hpIcon && hpLabel && def.AttributeMap["maxLife"] != null )
    {
      hpLabel.text = def.GetAttributeValue("maxLife");
    }

    if (mpLabel && def.AttributeMap["requireMP"] != null) 
    {
      mpLabel.text = def.GetAttributeValue("requireMP");
    }

    if (newLabel)
    {
      var userProfile = Manager.UserProfileManager.GetSelectedProfile();
      int lastDungeon = userProfile.GetLastDungeon();
      int lastStage = userProfile.GetLastStage(lastDungeon);
      int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel(lastDungeon, lastStage);
      // The new marker shows when the unit unlocks at exactly the stage level of the profile's
      // last stage, skipping level 1; stage level 3 with unlockLevel "3" shows it. int.Parse
      // throws if unlockLevel is not an integer.
      if (stageLevel != 1 && def.AttributeMap["unlockLevel"] != null && int.Parse(def.GetAttributeValue("unlockLevel")) == stageLevel)
      {
        newLabel.enabled = true;
      }
      else
      {
        newLabel.enabled = false;
      }
    }

    if (starIcon)
    {
      // Only the exact string "1" marks a limited summon.
      if (def.AttributeMap.Contains("limitedSummon") && (string)def.AttributeMap["limitedSummon"] == "1")
      {
        starIcon.enabled = true;
      }
      else
      {
        starIcon.enabled = false;
      }
    }
    
    if (qtyLabel && def.AttributeMap["qty"] != null) {
      itemQty = 0;
      // The entry is unboxed as int, so it must hold an int. A quantity of zero or less shows "X0"
      // and locks the cell.
      if ((int)def.AttributeMap["qty"] > 0)
      {
        itemQty = (int)def.AttributeMap["qty"];
      }
      else
      {
        //Lock for no qty.
        LockCell(true);
      }

      qtyLabel.text = "X" + itemQty;
      // qty stays on the shared definition, so setting up the same def again gives the same
      // quantity and lock.
    }
    else
    {
      itemQty = -1;
    }
  }

  /* focus the cell and make it looks highlight */
  public void FocusCell (bool isFocus)
  {
    // Focus also clears isLocked, except for a cell with no quantity, so an unfocused cell looks
    // dim but still accepts clicks.
    this.isFocus = isFocus;

    if (itemQty != 0) isLocked = false;

    // These colors depend only on focus, so calling FocusCell after LockCell replaces the locked
    // look.
    Color mainColor = this.isFocus ? Color.white : lockColor;
    Color subColor = this.isFocus ? Color.white : lockColor*0.5f;
    Color nameColor = this.isFocus ? Color.black : Color.black*0.75f;

    selectButton.target.color = mainColor;

    if (hpLabel) hpLabel.color = subColor;
    if (hpIcon) hpIcon.color = mainColor;
    if (hpBG) hpBG.color = mainColor;

    if (attackLabel) attackLabel.color = subColor;
    if (attackIcon) attackIcon.color = mainColor;
    if (attackBG) attackBG.color = mainColor;
    if (mpLabel) mpLabel.color = mainColor;
    if (mpLabelBG) mpLabelBG.color = mainColor;
    if (qtyLabel) qtyLabel.color = subColor;

    if (starIcon) starIcon.color = mainColor;
    if (nameLabel) nameLabel.color = nameColor;
  }

  public void LockCell (bool isLock)
  {
    // Locking always applies; unlocking is ignored for a cell already picked into a slot or one
    // with zero quantity, which is what lets the controller's UnlockAllUnselectedCells skip them.
    if (!isLock && selectInSlot) return;
    if (!isLock && itemQty == 0) return;

    isLocked = isLock;

    Color mainColor = isLocked ? lockColor : Color.white;
    // unlockColor applies only to the secondary labels; main widgets return to plain white.
    Color subColor = isLocked ? lockColor*0.5f : unlockColor;
    Color nameColor = isLocked ? Color.black*0.75f : Color.black;

    selectButton.target.color = mainColor;

    if (hpLabel) hpLabel.color = subColor;
    if (hpIcon) hpIcon.color = mainColor;
    if (hpBG) hpBG.color = mainColor;

    if (attackLabel) attackLabel.color = subColor;
    if (attackIcon) attackIcon.color = mainColor;
    if (attackBG) attackBG.color = mainColor;
    if (mpLabel) mpLabel.color = mainColor;
    if (mpLabelBG) mpLabelBG.color = mainColor;
    if (qtyLabel) qtyLabel.color = subColor;

    if (starIcon) starIcon.color = mainColor;
    if (nameLabel) nameLabel.color = nameColor;
  }

  private void HandleSelectButtonClick (GameObject sender)
  {
    if (isLocked) return;

    // selectInSlot is set even when no handler is attached; the handler receives the cell only
    // when a definition is set.
    selectInSlot = true;
    
    if (clickHandler != null && def != null)
    {
      clickHandler(this);
    }
  }

  private void HandleInfoButtonClick (GameObject sender)
  {
    Localization loc = Localization.instance;
    Hashtable popupInfo = new Hashtable();
    // The popup gets the icon, the localized description and name, and the config and definition
    // themselves.
    popupInfo.Add("Image", def.AttributeMap["icon"]);
    popupInfo.Add("Message", loc.Get((string)def.AttributeMap["Description"]));
    popupInfo.Add("Title", loc.Get((string)def.AttributeMap["name"]));
    popupInfo.Add("ConfirmButtonVisible", "True");
    popupInfo.Add("CloseButtonVisible", "False");
    popupInfo.Add("Configuration", config);
    popupInfo.Add("Definition", def);
    Manager.PopupManager.ShowPopup(PopupType.Info, null, popupInfo);
    Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
  }
}
