/*
 * Shows one purchasable entry in a facility list and carries out its purchase. One SetUpCell
 * overload fills the cell from an item's BaseData, with quantity capped at MaxQty. The other fills
 * it from a definition key and its current level definition, capped at the definition's level
 * count. UpgradeButtonClick reads the price back from lblPrice and the currency from the buy-unit
 * sprite name. If funds are short it shows a message popup; otherwise it upgrades or buys,
 * refreshes the labels and saves the profile. NotEnoughMoneyHandler opens the remembered shop once
 * that popup has finished hiding.
 */
using System;
using System.Collections;
using UnityEngine;

public class FacilityCell : MonoBehaviour
{
	/// <summary>
	/// Quantity at which an item cell switches to its max state and stops accepting purchases.
	/// </summary>
	private const int MaxQty = 99;

	/// <summary>
	/// The label attribute name.
	/// </summary>
	public UILabel lblAttributeName;

	/// <summary>
	/// The label nowLv.
	/// </summary>
	public UILabel lblnowLv;

	/// <summary>
	/// The label now property value.
	/// </summary>
	public UILabel lblnowAttributeValue;

	/// <summary>
	/// The lblnext lv attribute value.
	/// </summary>
	public UILabel lblnextLvAttributeValue;

	/// <summary>
	/// The label name.
	/// </summary>
	public UILabel lblName;
	/// <summary>
	/// The label desc.
	/// </summary>
	public UILabel lblDesc;
	/// <summary>
	/// 升級顯示的文字
	/// </summary>
	public UILabel lblUpgrade;

	/// <summary>
	/// The lbl price.
	/// </summary>
	public UILabel lblPrice;

	/// <summary>
	/// 圖片
	/// </summary>
	public UISprite spIcon;

	/// <summary>
	/// spBuyUnitIcon
	/// </summary>
	public UISprite spBuyUnitIcon;

	/// <summary>
	/// 按鈕
	/// </summary>
	public UIEnhancedImageButton btnUpgrade;

	/// <summary>
	/// 資料
	/// </summary>
	private BaseData baseData;

	/// <summary>
	/// Set only by the level-based SetUpCell; UpgradeButtonClick takes the upgrade path when it is
	/// non-null and the item path otherwise.
	/// </summary>
	private Definition cellDef;

	private int nowLv;

	/// <summary>
	/// 能否點擊升級
	/// </summary>
	private bool canUpgrade = true;

	/// <summary>
	/// 一鍵升級 依照不同項目而有不同字尾
	/// </summary>
	/// <value>The item upgrade increase qty.</value>
	private int itemUpgradeIncreaseQty = 1;

	/// <summary>
	/// The shop type.
	/// </summary>
	private PopupType shopType = PopupType.None;

	/// <summary>
	/// Exposes the current data, which UpgradeButtonClick may replace with a new ItemData.
	/// </summary>
	public BaseData BaseData
	{
		get { return this.baseData; }
	}


	// Use this for initialization
	private void Start()
	{

	}

	// Update is called once per frame
	private void Update()
	{

	}

	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="setData">Set data.</param>
	public void SetUpCell(BaseData setData)
	{
		baseData = setData;
		// Only ItemData fills the cell; any other BaseData is just stored.
		if (baseData is ItemData)
		{
			Localization localLoader = Localization.instance;
			ItemData itemData = (ItemData)baseData;
			Definition definition = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(baseData.Key);
			this.lblName.text = localLoader.Get((string)definition.AttributeMap["name"]);
			this.lblDesc.text = localLoader.Get((string)definition.AttributeMap["description"]);
			this.spIcon.spriteName = (string)definition.AttributeMap["icon"];

			// A missing buyUnit becomes "0", which then counts as coins.
			string _buyUint = definition.AttributeMap["buyUnit"] == null ? "0" : definition.AttributeMap["buyUnit"].ToString();

			// The currency is kept only as the sprite name; UpgradeButtonClick later compares it
			// with icon_gem.
			this.spBuyUnitIcon.spriteName = (_buyUint == "Gems") ? "icon_gem" : "icon_coin";
			// The price label text is also the price source: UpgradeButtonClick parses it back.
			this.lblPrice.text = (string)definition.AttributeMap["upgradePrice"];

			lblAttributeName.text = localLoader.Get("txt_Quantity");
			lblnowLv.gameObject.SetActive(false);
			lblnowAttributeValue.text = itemData.Qty.ToString();
			itemUpgradeIncreaseQty = 1;

			// The preview shows the quantity after one more purchase; e.g. Qty 4 shows 5.
			lblnextLvAttributeValue.text = (itemData.Qty + itemUpgradeIncreaseQty).ToString();
			lblUpgrade.text = localLoader.Get("txt_Pruchase");

			// e.g. Qty 99 disables the button, hides the price, currency icon and preview, and
			// colours the quantity yellow.
			if (itemData.Qty >= MaxQty)
			{
				lblnextLvAttributeValue.gameObject.SetActive(false);
				canUpgrade = false;
				btnUpgrade.isEnabled = false;
				spBuyUnitIcon.enabled = false;
				lblUpgrade.text = localLoader.Get("txt_Max");
				lblAttributeName.color = Color.yellow;
				lblnowAttributeValue.color = Color.yellow;
				lblPrice.enabled = false;
			}
		}
	}

	/// <summary>
	/// 設定唯讀格
	/// </summary>
	/// <param name="defKey">Def key.</param>
	public void SetUpCell(string defKey, ObjectLevelDefinition levelDef)
	{
		Definition def;

		// Keys that aren't environment units are read from the config that owns them; among
		// environment keys only the base definition is accepted, and any other logs and leaves the
		// cell unchanged.
		if (ConfigGroup.EnvUnitConfig.IsEnvUnitKey(defKey) == false)
		{
			// 讀gameConfig
			def = ConfigGroup.GetConfigByKey(defKey).GetDefinitionByInternalKey(defKey);
		}
		else if (defKey == ConfigGroup.EnvUnitConfig.BaseDef.Key)
		{
			// 讀 Base
			def = ConfigGroup.EnvUnitConfig.BaseDef;
		}
		else
		{
			Debug.Log("Def not found!");
			return;
		}

		this.cellDef = def;

		Localization localLoader = Localization.instance;
		this.lblName.text = localLoader.Get((string)def.AttributeMap["name"]);
		this.lblDesc.text = localLoader.Get((string)def.AttributeMap["description"]);
		this.spIcon.spriteName = (string)def.AttributeMap["icon"];

		string buyUint = levelDef.AttributeMap["buyUnit"] == null ? "0" : levelDef.AttributeMap["buyUnit"].ToString();

		this.spBuyUnitIcon.spriteName = (buyUint == "Gems") ? "icon_gem" : "icon_coin";
		this.lblPrice.text = (string)levelDef.AttributeMap["upgradePrice"];
		this.lblAttributeName.text = localLoader.Get("txt_Level");

		// The parsed level is clamped to zero or more; a non-numeric LevelNum makes int.Parse
		// throw.
		nowLv = Mathf.Max(int.Parse(levelDef.LevelNum), 0);
		lblnowLv.text = (nowLv).ToString();

		// Level 0 means not yet owned, so the button reads Unlock instead of Upgrade.
		lblUpgrade.text = (nowLv < 1) ? localLoader.Get("txt_Unlock") : localLoader.Get("txt_Upgrade");

		// PortalA shows its maxLife attribute labelled as HP; every other key shows size labelled
		// as slots.
		string effectVar = def.Key == "PortalA" ? "maxLife" : "size";

		lblAttributeName.text = def.Key == "PortalA" ? localLoader.Get("txt_HP") : localLoader.Get("txt_Slot");

		lblnowAttributeValue.text = nowLv < 1 ? "0" : levelDef.GetAttributeValue(effectVar);

		// The max state applies when the level definition's price is the literal Max or the level
		// equals the number of levels; e.g. with 5 entries, level 5 is max.
		if (lblPrice.text == "Max" || nowLv == cellDef.LevelArray.Count)
		{
			lblnextLvAttributeValue.gameObject.SetActive(false);
			canUpgrade = false;
			btnUpgrade.isEnabled = false;
			spBuyUnitIcon.enabled = false;
			lblUpgrade.text = localLoader.Get("txt_MaxLevel");
			lblAttributeName.color = Color.yellow;
			lblnowAttributeValue.color = Color.yellow;
			lblPrice.enabled = false;
		}
		else
		{
			// LevelArray is indexed by the current level and shown as level nowLv + 1; e.g. level
			// 2 reads index 2 and the preview says level 3.
			ObjectLevelDefinition lvDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(nowLv, 0)];
			lblnextLvAttributeValue.text = lvDef.GetAttributeValue(effectVar) + "(" + localLoader.Get("txt_Level") + ". " + (nowLv + 1) + ")";
			lblnextLvAttributeValue.gameObject.SetActive(true);
			btnUpgrade.isEnabled = true;
			spBuyUnitIcon.enabled = true;
		}

	}

	#region Handle

	/// <summary>
	/// Nots the enough gem handler.
	/// </summary>
	/// <param name="response">Response.</param>
	private void NotEnoughMoneyHandler(PopupResponse response)
	{
		// Only shopType is kept: Confirm leaves it set, Cancel or Close clear it, and on
		// FinishHide any remaining type is opened, so the shop appears only after the message
		// popup is gone.
		switch (response)
		{
			case PopupResponse.Confirm:
				Debug.Log("now type : " + shopType.ToString());
				break;

			case PopupResponse.Cancel:
				shopType = PopupType.None;
				break;

			case PopupResponse.Close:
				shopType = PopupType.None;
				break;

			case PopupResponse.FinishHide:
				if (shopType != PopupType.None)
				{
					Manager.PopupManager.ShowPopup(shopType, null, null);
				}

				break;

			default:
				break;
		}
	}

	#endregion

	#region button action

	/// <summary>
	/// 升級按鈕
	/// </summary>
	public void UpgradeButtonClick()
	{
		if (this.canUpgrade)
		{
			int price = 0;
			// A price label that isn't a number parses to 0.
			int.TryParse(lblPrice.text, out price);

			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			Localization localLoader = Localization.instance;

			//金額檢查
			if (spBuyUnitIcon.spriteName == "icon_gem")
			{
				if (profile.Gems < price)
				{
					Hashtable data = new Hashtable();
					data.Add("Title", localLoader.Get("txt_NotEnoughGemsTitle"));
					data.Add("Message", localLoader.Get("txt_NotEnoughGemsMsg"));
					data.Add("CloseButtonVisible", "false");
					// Gem shortage leads to the shop popup and coin shortage to the transfer
					// popup, opened by NotEnoughMoneyHandler once the message hides.
					shopType = PopupType.Shop;
					Manager.PopupManager.ShowPopup(PopupType.Message, NotEnoughMoneyHandler, data);
					return;
				}
			}
			else
			{
				if (profile.Coins < price)
				{
					Hashtable data = new Hashtable();
					data.Add("Title", localLoader.Get("txt_NotEnoughCoinTitle"));
					data.Add("Message", localLoader.Get("txt_NotEnoughCoinMsg"));
					data.Add("CloseButtonVisible", "false");
					shopType = PopupType.Transfer;
					Manager.PopupManager.ShowPopup(PopupType.Message, NotEnoughMoneyHandler, data);
					return;
				}
			}

			if (cellDef != null)
			{
				//升級
				if (cellDef.Key == "PortalA")
				{
					Manager.UpgradeManager.Upgrade(PurchaseType.Support, ConfigGroup.EnvUnitConfig, cellDef.Key);
				}
				else
				{
					Manager.UpgradeManager.Upgrade(PurchaseType.Support, ConfigGroup.GameConfig, cellDef.Key);
				}				

				// After the upgrade call, the cell is rebuilt from the profile's level entry for
				// this key, so labels, price and max state are refreshed.
				SetUpCell(cellDef.Key, profile.AllSupportLevel[cellDef.Key]);

				profile.SaveAllSupport();
			}
			else
			{
				if (baseData != null)
				{
					Definition definition = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(baseData.Key);
					// Items whose definition has an equippedable attribute go to the inventory,
					// which has a slot limit; the others are counted as in-game quantities.
					bool isInvItem = definition.AttributeMap.ContainsKey("equippedable");
					// 背包物件

					if (((ItemData)baseData).Qty > 0)  // 該道具存在背包數量
					{
						ItemData info = (ItemData)baseData;


						// An owned item gains one; e.g. Qty 5 becomes 6 and the preview shows 7.
						info.Qty += 1;
						lblnowAttributeValue.text = info.Qty.ToString();

						lblnextLvAttributeValue.text = (info.Qty + itemUpgradeIncreaseQty).ToString();

						if (info.Qty >= MaxQty)
						{
							lblnextLvAttributeValue.gameObject.SetActive(false);
							canUpgrade = false;
							btnUpgrade.isEnabled = false;
							spBuyUnitIcon.enabled = false;
							lblUpgrade.text = localLoader.Get("txt_Max");
							lblAttributeName.color = Color.yellow;
							lblnowAttributeValue.color = Color.yellow;
							lblPrice.enabled = false;
						}
					}
					else // 該道具原先數量為0
					{
						ItemData info = (ItemData)baseData;
						if (isInvItem)
						{
							// The slot limit is the size attribute of the profile's invSlotLimit
							// support level.
							int invSlotNum = int.Parse(profile.AllSupportLevel["invSlotLimit"].GetAttributeValue("size"));

							// When the inventory is full, the purchase stops before any money is
							// charged.
							if (profile.InvData.Count >= invSlotNum)
							{
								Hashtable data = new Hashtable();
								data.Add("Title", localLoader.Get("txt_InventoryFullTitle"));
								string msg = string.Format(localLoader.Get("txt_InventoryFullMsg"), localLoader.Get("txt_FacilityLab"));
								data.Add("Message", msg);
								data.Add("CloseButtonVisible", "false");
								Manager.PopupManager.ShowPopup(PopupType.Message, null, data);
								return;
							}

							// A new ItemData with quantity 1 replaces the cell's data and is added
							// to the inventory.
							info = new ItemData(baseData.Key, itemUpgradeIncreaseQty);

							baseData = info;
							profile.AddInvData(baseData);
						}
						else
						{
							info.Qty += 1;

						}

						lblnowAttributeValue.text = info.Qty.ToString();

						lblnextLvAttributeValue.text = (info.Qty + itemUpgradeIncreaseQty).ToString();
					}

					// The charged currency is read from the definition's buyUnit attribute, after
					// the quantity change.
					if (definition.GetAttributeValue("buyUnit") == "Gems")
					{
						Manager.UpgradeManager.Purchase(BuyUnit.Gems, price);
					}
					else
					{
						Manager.UpgradeManager.Purchase(BuyUnit.Coins, price);
					}

					// Saves either the inventory or the in-game quantities, depending on the item
					// kind.
					if (isInvItem)
					{
						profile.SaveInvData();
					}
					else
					{
						profile.SaveInGameQty();
					}
				}
			}
		}
	}
	#endregion
}
