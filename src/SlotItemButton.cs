/*
 * Item slot button. SetupButton reads the item's quantity from the selected profile's in-game
 * items, shows it and greys the icon when the count is zero. A click asks the assigned ItemControl
 * to use the item, then re-reads the count, greys the icon when none remain and raises
 * slotItemHandler with the item key. Awake must run before SetupButton, since it caches the
 * profile.
 */
using UnityEngine;
using System;

public class SlotItemButton : MonoBehaviour, IComparable<SlotItemButton> {
	
	public delegate void SlotItemHandler(string itemKey);
	public SlotItemHandler slotItemHandler;
	
	private string itemKey;

	private int itemKeyQty;

	private HutongGames.PlayMaker.Actions.ItemControl itemControl;
	public int buttonIndex;

	private UserProfile userProfile;
	
	[SerializeField] protected UISprite coolDownLayer;
	[SerializeField] protected UILabel itemLabel;
	[SerializeField] protected UISprite itemIcon;
	private string buttonOnImageName;
	protected string originalText;
	
	/// <summary>
	/// Set only through MaxCDTime. UpdateCoolDownLayer divides by it, so 3 of 6 seconds fills half
	/// the cover.
	/// </summary>
	private float maxCDTime;

	public string ItemKey {
		get { return itemKey; }
		set { itemKey = value; }
	}

	public float MaxCDTime {
		get { return maxCDTime; }
		set { maxCDTime = value; }
	}

	public UILabel ItemLabel {
		get { return itemLabel; }
		set { itemLabel = value; }
	}

	public HutongGames.PlayMaker.Actions.ItemControl ItemControl {
		get { return itemControl; }
		set { itemControl = value; }
	}

	public void Awake () {
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		
		originalText = itemLabel.text;
	}

	
	public void UpdateCoolDownLayer (float timerValue)
	{
		coolDownLayer.fillAmount = ((float)timerValue)/maxCDTime;
	}
	
	public void LockButton()
	{
		itemIcon.spriteName = buttonOnImageName;
		itemIcon.color = new Color(0.7f,0.7f,0.7f);
		itemLabel.text="0";
		// 将按钮设置为不可触发状态
		this.gameObject.SetActive(false);
	}

	public void SetupButton (Definition itemDef)
	{
	
		itemKey = itemDef.Key;
		itemKeyQty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[itemKey].Qty;
		itemLabel.text = itemKeyQty.ToString();
		
		if (itemDef.GetAttributeValue("icon") != null) {
			// Without an icon attribute the previous sprite name is kept.
			buttonOnImageName = itemDef.GetAttributeValue("icon");
		}
		
		if (itemKeyQty == 0) {
			itemIcon.color = new Color(0.7f,0.7f,0.7f);
		} else {
			itemIcon.color = Color.white;
		}
	
		itemIcon.spriteName = buttonOnImageName;
		itemIcon.MakePixelPerfect();
		// The icon gets pixel-perfect sizing first and is then shrunk to 60 percent, so a
		// 100-pixel sprite ends at 60.
		itemIcon.transform.localScale = itemIcon.transform.localScale*0.6f;

		
	}
	
	public void OnClick() {
		if (this.enabled && itemControl!=null) {
			bool isPressed = itemControl.PressedItemButton(itemKey);
			if (isPressed) {
				// The count is re-read from the profile rather than decremented here, so the label
				// follows whatever the item control left there.
				itemKeyQty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[itemKey].Qty;
				itemLabel.text = itemKeyQty.ToString();
				if (itemKeyQty <= 0) {
					// Greying is only visual; later clicks still reach PressedItemButton, which
					// decides whether the item can be used.
					DisableButton(true);
				}
				
				if (slotItemHandler!=null) {
					slotItemHandler(itemKey);
				}
			}
		}
	}
	
	public void DisableButton (bool disable){			
		
		if(disable) {
			itemIcon.color =  new Color(0.7f,0.7f,0.7f);
		} else {
			itemIcon.color = Color.white;
		}
		itemIcon.spriteName = buttonOnImageName;
	}
	
	public int CompareTo (SlotItemButton other)
	{
		return buttonIndex.CompareTo(other.buttonIndex);
	}

}
