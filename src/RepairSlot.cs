/*
 * Shows one repair slot: the unit's icon, its life as current/max, and a countdown to full repair,
 * recomputed every frame from the unit's RepairStartTime, or an empty look when no unit is set.
 * SetupCell sets the slot's free state from whether data is passed, and RepairController reads
 * that state on click. A blocker sprite covers locked slots; pressing it opens a facility popup,
 * and when that popup hides the owning controller rebuilds all slots.
 */
using UnityEngine;
using System;

public class RepairSlot : BasicButton {
    /// <summary>
    /// Set by RepairController when it lays out the slots; used to rebuild them after the facility
    /// popup hides.
    /// </summary>
    public RepairController mainController;

    [SerializeField]
    private TweenAlpha tweenLifeAlpha;

    [SerializeField]
    private UISprite spriteLife;

    [SerializeField]
    private UISprite spriteRedLife;

    [SerializeField]
    private UISprite spriteClose;

    [SerializeField]
    private UISprite spriteLabelBG;

    [SerializeField]
    private UILabel labelState;

    [SerializeField]
    private UILabel labelLife;

    [SerializeField]
    private UISprite spriteCoinIcon;

    [SerializeField]
    private UISprite spriteBlocker;

    private UIEventListener blockerBtn;

    /// <summary>
    /// True when no unit is shown; RefreshTime then shows the empty text.
    /// </summary>
    private bool isFreeSlot;

    /// <summary>
    /// Last unit passed to SetupCell; it stays after the slot is cleared but is not read while
    /// isFreeSlot is true.
    /// </summary>
    private UnitData currentData;


    public UISprite SpriteBlocker
    {
        get { return spriteBlocker; }
        set { spriteBlocker = value; }
    }

    public UISprite SpriteClose
    {
        get { return spriteClose; }
        set { spriteClose = value; }
    }

    public bool IsFreeSlot
    {
        get { return isFreeSlot; }
        set { isFreeSlot = value; }
    }

    public void Start()
    {
        blockerBtn = UIEventListener.Get(spriteBlocker.gameObject);
        blockerBtn.onPress += BlockerPressed;
    }

    public void SetupCell(BaseData data)
    {
        bool hasData = data != null;

        if (hasData)
        {
            currentData = (UnitData)data;

            Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(currentData.Key);

            if (itemDefinition.AttributeMap.ContainsKey("icon"))
            {
                // Uses the "_a" variant of the definition's icon; without an icon key the previous
                // sprite stays.
                this.Icon.spriteName = itemDefinition.GetAttributeValue("icon") + "_a";
            }
            if (tweenLifeAlpha != null)
            {
                // Restarts the life tween from its beginning each time a unit is set.
                tweenLifeAlpha.enabled = true;
                tweenLifeAlpha.ResetToBeginning();
                tweenLifeAlpha.PlayForward();
            }
            spriteLabelBG.color = Color.red;
            labelState.color = Color.white;
        }
        else
        {
            spriteLabelBG.color = Color.white;
            this.Icon.spriteName = "icon_unknown";
            labelState.color = Color.grey;
        }
        spriteRedLife.enabled = hasData;
        spriteLife.enabled = hasData;
        spriteCoinIcon.enabled = hasData;
        spriteClose.enabled = hasData;

        // The free state depends only on whether data was given.
        isFreeSlot = !hasData;

        Label.color = Color.white;

        labelState.fontSize = 27;
        labelState.transform.localPosition = new Vector3(0, -155, 0);
        // Refreshes the text at once so it is correct before the next Update.
        RefreshTime();
    }

    public void Update()
    {
        RefreshTime();
    }

    public void RefreshTime()
    {
        Localization loca = Localization.instance;

        if (isFreeSlot)
        {
            Label.text = "--:--:--";
            labelState.text = loca.Get("txt_Empty");
            labelLife.text = string.Empty;
            return;
        }

        DateTime timeNow = DateTime.Now;

        TimeSpan diff = timeNow - currentData.RepairStartTime;

        Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(currentData.Key);

        int _timeTotal = int.Parse(itemDefinition.GetAttributeValue("repairElapseSecond"));

        int _maxLife = int.Parse(itemDefinition.GetAttributeValue("summonLife"));

        // Seconds to full repair, from the missing life times seconds per point, using the base
        // summonLife attribute rather than a level value.
        int RequireTime = ((_maxLife - currentData.SummonLife) * _timeTotal);

        int _toFinish = (RequireTime - (int)diff.TotalSeconds);

        // Zero or less shows the complete state in green and hides the life and coin sprites.
        if (_toFinish <= 0)
        {
            Label.text = "0:00:00";
            Label.color = Color.green;

            labelState.transform.localPosition = new Vector3(0, -155, 0);
            labelState.text = loca.Get("txt_Complete");
            labelLife.text = string.Empty;

            spriteLabelBG.color = Color.green;
            spriteLife.enabled = false;
            spriteRedLife.enabled = false;
            spriteCoinIcon.enabled = false;

        }
        else
        {
            // Shown as h:mm:ss; e.g. 3725 s gives 3725/3600 = 1, 62 % 60 = 2 and 5, displayed as
            // 1:02:05.
            Label.text = ((_toFinish / 60 / 60) % 60) + ":" + ((_toFinish / 60) % 60).ToString("00") + ":" + (_toFinish % 60).ToString("00");

            labelLife.text = currentData.SummonLife + "/" + _maxLife;
            labelState.text = loca.Get("txt_FinishNow");
            labelState.fontSize = 22;
            labelState.transform.localPosition = new Vector3(15, -155, 0);
        }
    }

    /// <summary>
    /// Sets the unit's life to the definition's base summonLife; the controller then marks the unit
    /// fully charged.
    /// </summary>
    public void FinishNow()
    {
        Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(currentData.Key);

        int _maxLife = int.Parse(itemDefinition.GetAttributeValue("summonLife"));

        currentData.SummonLife = _maxLife;
    }
    #region eveltn handler

    public void BlockerPressed(GameObject button, bool isPressed)
    {
        // Acts only on release.
        if (isPressed) return;

        Debug.Log("Show facility cell popup!");

        FacilityCellPopup _popup = Manager.PopupManager.ShowPopup(PopupType.FacilityCell, FacilityCellPopupHandler) as FacilityCellPopup;
        _popup.SetupCell("repairSlotLimit");
    }

    private void FacilityCellPopupHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                break;
            case PopupResponse.Cancel:
                break;


            // After the facility popup hides, all slots are rebuilt so a changed slot limit takes
            // effect.
            case PopupResponse.FinishHide:
                mainController.RefreshRepairSlots();
                break;
            default:
                break;
        }
    }

    #endregion eveltn handler
}
