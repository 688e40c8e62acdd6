/*
 * Runs one upgrade or purchase entry in a tabbed UI. It holds the entry's purchase type,
 * configuration, definition and level, and turns them into label texts and lock, max-level and
 * cash flags that display code reads through properties. SetupButton stores the inputs and may
 * replace the level from the profile for auto-unlocked entries. It then calls the virtual
 * RefreshButton, which subclasses extend. OnClick opens an upgrade popup whose answer reaches
 * ConfirmUpgrade. That either runs ClickUpgrade or chains a shortfall message into the shop or
 * transfer popup, after which the current tab is refreshed.
 */
using UnityEngine;
using System.Collections;

public class UpgradeButton: MonoBehaviour
{
	private UIDragScrollView mDrag;
	
	/// <summary>
	/// Kept from OnClick so ConfirmUpgrade can set SkipAnimation on the popup it opened.
	/// </summary>
	private UpgradePopup upgradePopup;
	protected UITabHost tabHost;
	protected UIPanel buttonHolder;
	protected PurchaseType purType;
	protected Configuration config;
	protected Definition def;
	/// <summary>
	/// -1 marks an entry not yet bought; items are forced to 0. RefreshButton and ClickUpgrade
	/// overwrite it with the profile's level.
	/// </summary>
	protected int currentLevel;
	/// <summary>
	/// Set by RefreshButton from the profile's coins or gems against the price. ConfirmUpgrade uses
	/// it to choose between upgrading and showing the shortfall popup.
	/// </summary>
	protected bool notEnoughCash;
	/// <summary>
	/// Set together with locked in RefreshButton; this is the flag that makes OnClick return early.
	/// </summary>
	protected bool isLocked;
	protected bool isMaxLevel;
	/// <summary>
	/// Parsed from the buyUnit attribute in RefreshButton. It selects which balance is checked and
	/// whether a shortfall leads to the shop or the transfer popup.
	/// </summary>
	BuyUnit buyUnit;
	
	[SerializeField]
	protected UILabel unlockMsg;
	[SerializeField]
	protected UISprite lockedIcon;
	[SerializeField]
    protected UILabel newLabel;
    public UISprite upgradeIcon;
    public UISprite iconBg;
	/// <summary>
	/// Raised by OnWarningPopupClose with this button's currency.
	/// </summary>
	public PurchaseHandler OnNotEnoughCash;
	UISprite buyUnitSprite;
	
	protected string unlockText;
	protected string upgradeText;
	protected string buyAmountLabel;
	protected string buttonLabel;
	protected string levelLabel;
	protected bool buyUnitBool;
	protected bool upgradeIconBG;
	protected bool locked;
	protected string upgradeTitle;
    
    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public bool IsMaxLevel
    {
        get { return isMaxLevel; }
        set { isMaxLevel = value; }
    }

    public string UpgradeText
    {
        get { return upgradeText; }
        set { upgradeText = value; }
    }

    public string BuyAmountLabel
    {
        get { return buyAmountLabel; }
        set { buyAmountLabel = value; }
    }

    public string ButtonLabel
    {
        get { return buttonLabel; }
        set { buttonLabel = value; }
    }

    public string LevelLabel
    {
        get { return levelLabel; }
        set { levelLabel = value; }
    }

    public bool BuyUnitBool
    {
        get { return buyUnitBool; }
        set { buyUnitBool = value; }
    }

    public bool UpgradeIconBG
    {
        get { return upgradeIconBG; }
        set { upgradeIconBG = value; }
    }

    public bool Locked
    {
        get { return locked; }
        set { locked = value; }
    }

    public string UpgradeTitle
    {
        get { return upgradeTitle; }
        set { upgradeTitle = value; }
    }

    public string UnlockText
    {
        get { return unlockText; 
        }
        set { unlockText = value; }
    }

    public bool NotEnoughCash
    {
        get { return notEnoughCash; 
        }
        set { notEnoughCash = value; }
    }

    public void Awake()
    {
    }

    public virtual void SetupButton(UIPanel buttonHolder, PurchaseType type, Configuration config, Definition def, int currentLevel)
    {
        // tabHost comes from the parent chain. Refreshes after an upgrade call tabHost.CurrentTab
        // without a check, so the button must sit under a UITabHost.
        tabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);

        this.buttonHolder = buttonHolder;

        this.purType = type;
        this.config = config;
        this.def = def;

        if (purType == PurchaseType.Item)
        {
            this.currentLevel = 0;
        }
        else
        {
            this.currentLevel = currentLevel;
        }

        // Names the parent object after type and key; a Hero entry with key K gives Hero_K.
        this.transform.parent.name = type + "_" + def.Key;

        if (Manager.UpgradeManager.AutoUnlock(purType, config, def))
        {
            // For auto-unlocked entries, the level passed in is replaced by the profile's current
            // level, parsed from its string LevelNum.
            this.currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
        }

        unlockMsg.enabled = false;

        // RefreshButton is virtual, so a subclass override runs here, before any code the subclass
        // puts after its base call.
        RefreshButton();
    }

    public virtual void RefreshButton()
    {
        //update button labels
        Localization l = Localization.instance;
        buttonLabel = l.Get("txt_LevelUp");

        // Defaults for an unbought entry: currency "0", and price from unlockPrice, or 0 when that
        // attribute is absent.
        string buyUnitAmount = def.AttributeMap["buyUnit"] == null ? "0" : def.AttributeMap["buyUnit"].ToString();
        int buyAmount = def.AttributeMap["unlockPrice"] == null ? 0 : int.Parse(def.AttributeMap["unlockPrice"].ToString());

        ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, currentLevel);

        // A bought non-item entry takes its currency and upgradePrice from the current level. An
        // upgradePrice of Max leaves the unlock price in buyAmount.
        if (currentDef != null && currentLevel != -1 && purType != PurchaseType.Item)
        {
            levelLabel = l.Get("txt_Level") + " " + currentLevel;
            buyUnitAmount = currentDef.GetAttributeValue("buyUnit");

            //Not max
            if (!(currentDef.GetAttributeValue("upgradePrice").Equals("Max")))
            {
                buyAmount = int.Parse(currentDef.GetAttributeValue("upgradePrice"));
            }
        }
        else
        {
            levelLabel = " ";
            buttonLabel = l.Get("txt_Buy");
        }

        // Enum.Parse accepts a member name or a numeric string, so the default "0" maps to the
        // member with value 0; an unknown name throws.
        buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnitAmount);
        buyAmountLabel = buyAmount.ToString();


        //------------------팝업으로 안띄우고 바로 버튼에 LOCK 이라고 표시 해줌
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        int dungeon = profile.GetLastDungeon();
        int stage = profile.GetLastStage(dungeon);

        // Player progress is the stage level of the last dungeon and stage. An entry whose next
        // unlock level exceeds it is locked: unlock level 5 against progress 3 locks it and
        // formats 5 into the lock message.
        int currentStage = ConfigGroup.DungeonConfig.GetStageLevel(dungeon, stage);
        if ( Manager.UpgradeManager.NextUnlockLevel(purType, def) > currentStage)
        {
            // isLocked is set here and cleared in the else branch once the item is unlocked.
            isLocked = true;
            buyAmountLabel = l.Get("txt_Lock");
            lockedIcon.enabled = true;

            locked = true;

            int unlockLevel = Manager.UpgradeManager.NextUnlockLevel(purType, def);
            unlockText = string.Format(l.Get("txt_LockMsg"), unlockLevel);
        }
        else
        {
            lockedIcon.enabled = false;
            locked = false;
            isLocked = false;
         
            if (currentStage != 1 &&  def.AttributeMap["unlockLevel"] != null && int.Parse(def.GetAttributeValue("unlockLevel")) == currentStage)
            {
                newLabel.enabled = true;
            }else{
               newLabel.enabled = false;
			}
            // A free unbought entry (level -1, price 0) is upgraded at once and the tab refreshed.
            // Labels computed earlier in this same call still describe the unbought state.
            if (this.currentLevel == -1 && buyAmount == 0)
            {
                Manager.UpgradeManager.Upgrade(purType, config, def.Key);
                currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);

                tabHost.CurrentTab.RefreshTab(false);
            }
        }
		
		// A locked entry loses its level-up or buy text, but the max-level check below can still
		// replace the label.
		if(isLocked)
		{
			  buttonLabel = " ";
		}
		
		newLabel.enabled = false;
		
		// The entry counts as max level when the stored level exceeds the level count (6 with 5
		// levels), or when the current level's upgradePrice is Max. The price label then shows the
		// max text instead of a number.
		if(def.LevelArray.Count < currentLevel || ( currentDef != null && currentDef.LevelNum != "-1" && ((string)currentDef.GetAttributeValue("upgradePrice")).Equals("Max")  ))
		{
			isMaxLevel = true;
			buyAmountLabel  = l.Get("txt_Max");
			buttonLabel = l.Get("txt_MaxLevel");
		}
        
        if (iconBg != null && upgradeIcon != null)
        {
            upgradeIcon.spriteName = (string)def.AttributeMap["icon"];

            // MakePixelPerfect resizes the sprite to its native size after the sprite name
            // changes. The y == 0 test matches the one the allies button uses for the character
            // tint.
            upgradeIcon.MakePixelPerfect();

            if (gameObject.transform.parent.transform.localPosition.y == 0)
            {
                upgradeIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
                iconBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
        }

        upgradeTitle = l.Get(def.GetAttributeValue("name"));

        // Any currency other than coins is checked against gems. A price of 300 coins with 250
        // coins in the profile sets notEnoughCash. The price used is buyAmount as computed above,
        // even for a max-level entry.
        int userCash = (buyUnit == BuyUnit.Coins) ? profile.Coins : profile.Gems;
		if(userCash < buyAmount)
		{
            notEnoughCash = true;
		}
		else
		{
            notEnoughCash = false;
		}
    }
	public void OnClick()
	{
        // Both paths below open the same upgrade popup. A shortfall is only acted on once
        // ConfirmUpgrade receives Confirm.
        if (isLocked || isMaxLevel) return;

        if(notEnoughCash && !isMaxLevel)
		{
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);

            Hashtable param = new Hashtable();
            param.Add("Configuration", config);
            param.Add("Definition", def);

            upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup(PopupType.Upgrade, ConfirmUpgrade, param);

            return;
		}

        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);

        {
            Hashtable param = new Hashtable();
            param.Add("Configuration", config);
            param.Add("Definition", def);

            upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup(PopupType.Upgrade, ConfirmUpgrade, param);
        }
	}
	/// <summary>
	/// The info popup's type follows the first attribute present among unitType, itemType and
	/// owner, otherwise Other. Description and name must hold string keys, since they are cast
	/// before localization.
	/// </summary>
	public virtual void OnClickIcon()
	{
		Localization l = Localization.instance;
		
		Hashtable param = new Hashtable();
		PurchaseManager.UpgradeType p = PurchaseManager.UpgradeType.Other;
		if(def.AttributeMap["unitType"] != null  )
		{
			p = PurchaseManager.UpgradeType.Unit;
		}
		else if(def.AttributeMap["itemType"] != null  )
		{
			p = PurchaseManager.UpgradeType.Item;
		}
		
		else if(def.AttributeMap["owner"] != null  )
		{
			p = PurchaseManager.UpgradeType.Skill;
		}
		else
		{
			p = PurchaseManager.UpgradeType.Other;
		}
		
		param.Add("UpgradeType",p);
		
		param.Add("Image",def.AttributeMap["icon"]);
		param.Add("Message", l.Get((string)def.AttributeMap["Description"]));
		param.Add("Title", l.Get((string)def.AttributeMap["name"]));
	
		param.Add("ConfirmButtonVisible", "True");
		param.Add("CloseButtonVisible", "False");
		
		param.Add("Configuration", config);
		param.Add("Definition", def);

        Manager.PopupManager.ShowPopup(PopupType.Info, null, param);
		
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
	}

	/// <summary>
	/// Confirm with a shortfall skips the upgrade popup's animation and opens a coin or gem message
	/// that reports to OnNotEnoughPopupClose. Confirm with enough cash upgrades. Cancel and Close
	/// do nothing.
	/// </summary>
	void ConfirmUpgrade(PopupResponse response)
	{
		switch(response)
		{
			case PopupResponse.Confirm:
                if (notEnoughCash)
                {
                    upgradePopup.SkipAnimation = true;
                    Hashtable param = new Hashtable();
                    if (buyUnit == BuyUnit.Gems)
                    {
                        param.Add("Title", Localization.instance.Get("txt_NotEnoughGemsTitle"));
                        param.Add("Message", Localization.instance.Get("txt_NotEnoughGemsMsg"));
                    }
                    else
                    {
                        param.Add("Title", Localization.instance.Get("txt_NotEnoughCoinTitle"));
                        param.Add("Message", Localization.instance.Get("txt_NotEnoughCoinMsg"));    
                    }
                    param.Add("CloseButtonVisible", "false");
                    param.Add("PopupIcon", "icon_notice");

                    Manager.PopupManager.ShowPopup(PopupType.Message, OnNotEnoughPopupClose, param);
                }
                else
                {
                    ClickUpgrade();
                }
                
                break;
			case PopupResponse.Cancel:
                break;

			case PopupResponse.Close:
                break;
		}
	}

    /// <summary>
    /// fromLevel is read before the upgrade so the report can show the step: key K going from 2 to
    /// 3 reports ToLevel as K:3 and K as 2&gt;3. On failure nothing changes besides the log line.
    /// On success the level is re-read, the tab refreshed and a sound played.
    /// </summary>
    public virtual void ClickUpgrade()
    {
        int fromLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);

        Debug.Log("fromlevel: " + fromLevel);
        if (Manager.UpgradeManager.Upgrade(purType, config, def.Key))
        {
            if (purType == PurchaseType.Hero)
            {
                Manager.M3Wrapper.CompleteAction("1stUpgradeHero");
            }

            currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
            tabHost.CurrentTab.RefreshTab(false);

            Manager.Audio.SoundControl.PlaySFX(0);

            Hashtable hashTable = new Hashtable();
            hashTable.Add("ID", def.Key);
            hashTable.Add("ToLevel", def.Key + ":" + currentLevel);
            hashTable.Add(def.Key, fromLevel + ">" + currentLevel);
            
            M3Wrapper.Report("[" + Manager.UserProfileManager.GetSelectedProfile().GameMode + "] Upgrade " + System.Enum.GetName(typeof(PurchaseType), purType), hashTable);
        }
        
        Debug.Log("Click upgrade button!!");
    }

	/// <summary>
	/// Confirm opens the shop for coins and the transfer popup for any other currency. Both report
	/// back to OnShopPopupClose.
	/// </summary>
	public void OnNotEnoughPopupClose(PopupResponse response)
	{
		switch(response)
		{
			case PopupResponse.Confirm:
				if(buyUnit == BuyUnit.Coins)
				{
					Manager.PopupManager.ShowPopup(PopupType.Shop, OnShopPopupClose, null);
				}
				else
				{
					Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose, null);
				}
                break;
			
			case PopupResponse.Cancel:
                break;
			
			case PopupResponse.Close:
                break;
		}
	}

	/// <summary>
	/// Confirm and Close both refresh the current tab so lock, price and cash state are recomputed
	/// after a possible purchase; Cancel leaves it. The null check covers a button whose setup
	/// found no tab host.
	/// </summary>
	public void OnShopPopupClose(PopupResponse response)
	{
        Debug.Log("Shop Close: " + response.ToString());

        switch (response)
		{
			case PopupResponse.Confirm:
                if (tabHost != null)
                {
                    tabHost.RefreshCurrentTab();
                }
                break;

			case PopupResponse.Cancel:
                break;
			
			case PopupResponse.Close:
                if (tabHost != null)
                {
                    tabHost.RefreshCurrentTab();
                }
                break;
		}
	}

	/// <summary>
	/// Coin wording is chosen when buyUnitSprite shows icon_money, gem wording otherwise. The
	/// popup's answer goes to OnWarningPopupClose.
	/// </summary>
	void ShowWarningPopup()
	{
		Localization l = Localization.instance;
		
		Hashtable param = new Hashtable();
		if(buyUnitSprite.spriteName == "icon_money")
		{
			param.Add("Title", l.Get("txt_NotEnoughCoinTitle"));
			param.Add("Message", l.Get("txt_NotEnoughCoinMsg"));
		}
		else
		{
			param.Add("Title", l.Get("txt_NotEnoughGemsTitle"));
			param.Add("Message", l.Get("txt_NotEnoughGemsMsg"));
		}
		param.Add("PopupIcon", "icon_notice");
		param.Add("ConfirmButtonLabel", " ");
		param.Add("CancelButtonVisible", "False");
		Manager.PopupManager.ShowPopup(PopupType.Message, OnWarningPopupClose, param);
	}
	public void OnWarningPopupClose(PopupResponse response)
	{
		// Only Confirm raises OnNotEnoughCash, and only when a handler is attached.
		if(response == PopupResponse.Confirm)
		{
			if(OnNotEnoughCash !=null)
			{
				OnNotEnoughCash(buyUnit);
			}
		}
	}

    /// <summary>
    /// Receives the currency the player lacked.
    /// </summary>
    public delegate void PurchaseHandler(BuyUnit uType);
}
