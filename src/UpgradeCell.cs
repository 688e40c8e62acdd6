/*
 * Shows one upgrade list entry from a string dictionary and forwards its clicks to whatever
 * subscribes to the Handle delegates. SetupCell parses the lock flag, currency, price and level,
 * recomputes the cash shortfall and greys a locked cell. OnEnable and OnDisable add and remove the
 * same NGUI click listeners as a pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeCell : MonoBehaviour {
	public delegate void UpgradeCellHandler(UpgradeCell cell);
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel price;
	[SerializeField]
	private UICellAttributes attributes;
	[SerializeField]
	private UISprite bg;
	[SerializeField]
	private GameObject upgradeButton;
	public UpgradeCellHandler HandleClickUpgrade;
	public UpgradeCellHandler HandleUpdateCell;
	public UpgradeCellHandler HandleClickInfo;
	
	private bool isLocked;
	
	/// <summary>
	/// Dictionary keys for SetupCell. Of these, only locked, price, buyUnit, name, icon, level and
	/// attributes are read here.
	/// </summary>
	public static string KEY_ID = "id";
	public static string KEY_NAME = "name";
	public static string KEY_ICON = "icon";
	public static string KEY_LEVEL = "level";
	public static string KEY_ATTRIBUTES = "attributes";
	public static string KEY_PRICE = "price";
	public static string KEY_BUY_UNIT = "buyUnit";
	public static string KEY_NO_ENOUGH_CASH = "notEnoughCash";
	public static string KEY_LOCKED = "locked";
    public static string KEY_TYPE = "type";

    private bool notEnoughCash;

    public bool NotEnoughCash
    {
        get { return notEnoughCash; }
        set { notEnoughCash = value; }
    }
	bool isMaxLevel;
	
	PurchaseType purchaseType;

    public PurchaseType PurchaseType
    {
        get { return purchaseType; }
        set { purchaseType = value; }
    }
	BuyUnit buyUnit;
	string id;

    public string KeyId
    {
        get { return id; }
        set { id = value; }
    }
	int level;
	Configuration config;
	Definition def;
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps one listener per enable cycle. The
	/// upgrade button is optional; the cell itself always gets the info listener.
	/// </summary>
	void OnEnable()
	{
		if(upgradeButton)
		{
			UIEventListener.Get(upgradeButton).onClick += HandelClickUpgrade;
		}
		UIEventListener.Get(this.gameObject).onClick += HandelClickInfo;
	}
	void OnDisable()
	{
		if(upgradeButton)
		{
			UIEventListener.Get(upgradeButton).onClick -= HandelClickUpgrade;
		}
		UIEventListener.Get(this.gameObject).onClick -= HandelClickInfo;
	}
	
	/// <summary>
	/// With needUpdate false, or with no subscriber, nothing happens.
	/// </summary>
	public void UpdateCellData(bool needUpdate)
	{
		if(needUpdate)
		{
			if(HandleUpdateCell != null)
			{
				HandleUpdateCell(this);
			}
		}
	}
	
	private void HandelClickUpgrade(GameObject go)
	{
		// Clicks on a locked cell are dropped before HandleClickUpgrade is raised.
		if(isLocked || isMaxLevel)return;
		
		if(HandleClickUpgrade != null)
		{
			HandleClickUpgrade(this);
		}
	}
	
	private void HandelClickInfo(GameObject go)
	{
	}
	
	/// <summary>
	/// Keys not present in dict leave the earlier values in place, except the locked flag, which a
	/// dict without it clears. The price label must hold an integer, because it is parsed for the
	/// cash check even when dict has no price.
	/// </summary>
	public void SetupCell(Dictionary<string, string> dict)
	{
		
		if(dict.ContainsKey(KEY_LOCKED))
		{
			isLocked = bool.Parse(dict[KEY_LOCKED]);
		}
		else
		{
			isLocked = false;
		}
		if(price && dict.ContainsKey(KEY_PRICE))
		{
			price.text = dict[KEY_PRICE];
		}
		
		if(dict.ContainsKey(KEY_BUY_UNIT))
		{
			buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), dict[KEY_BUY_UNIT]);
		

		}
		
		// Uses the currency from this call or an earlier one. The price text turns red on a
		// shortfall and white otherwise.
		notEnoughCash = !Manager.UserProfileManager.IsEnoughCash(buyUnit,int.Parse(price.text));

		price.color = notEnoughCash?Color.red:Color.white;
		
		if(nameLabel && dict.ContainsKey(KEY_NAME))
		{
			nameLabel.text = dict[KEY_NAME];
		}
		
		
		if(icon && dict.ContainsKey(KEY_ICON))
		{
			icon.spriteName = dict[KEY_ICON];
		}
		
		if(levelLabel && dict.ContainsKey(KEY_LEVEL))
		{
			// The label reads like "Level : 3" with the localized word.
			level = int.Parse(dict[KEY_LEVEL]);
			
			levelLabel.text = Localization.instance.Get("txt_Level") + " : " + dict[KEY_LEVEL];
			levelLabel.gameObject.SetActive(true);
		}
		else
		{
			// This branch uses levelLabel unchecked, so it must be assigned even when no level is
			// passed.
			levelLabel.gameObject.SetActive(false);
		}
		
		if(attributes && dict.ContainsKey(KEY_ATTRIBUTES))
		{
			attributes.SetAttributes(dict[KEY_ATTRIBUTES]);
			attributes.gameObject.SetActive(true);
		}
		else
		{
			// This branch uses attributes unchecked, so it must be assigned.
			attributes.gameObject.SetActive(false);
		}
		
		
		// The tint also changes icon without a check, so a cell with bg needs icon as well.
		if(bg)
		{
			
			// Locked cells are greyed, and set back to normal once unlocked.
			if(isLocked)
			{
				bg.color = Color.gray;
				icon.color = Color.gray;
			}
			else
			{
				bg.color = Color.white;
				icon.color = Color.white;
			}
			
			
			
			
		}
	
	}

}
