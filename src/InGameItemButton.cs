/*
 * An item slot button that shows an item's icon, quantity and cooldown. Setup replaces the base
 * icon name with the raw "icon" attribute, reads its cooldown from "itemCoolDown" and starts
 * disabled. A release asks the slot control to use the item and lowers the count if it was used.
 * It also reports the slot's item key to slotItemHandler.
 */
using UnityEngine;
using System;

public class InGameItemButton : InGameSlotButton, IComparable<InGameItemButton>{
    
    public delegate void SlotItemHandler(string itemKey);

    public SlotItemHandler slotItemHandler = null;

    [SerializeField]
    protected UILabel label;

    private int qty = 0;

    private Vector3 iconScale;

	public override void DisableButton(bool disable){
		base.DisableButton(disable);
	}
    
    public override void EmptyButton(){
        base.EmptyButton();
    }

	public override void SetupButton(Definition def, BaseData itemData) {
        base.SetupButton(def, itemData);
        buttonOnImageName = def.GetAttributeValue("icon");
        icon.spriteName = buttonOnImageName;
        coolDownLayer.spriteName = icon.spriteName;
        
        if(def.AttributeMap.ContainsKey("itemCoolDown")){
            // Without "itemCoolDown" the cooldown is 5 seconds. The value is parsed with invariant
            // culture, so "2.5" reads as 2.5 under any device locale.
            maxCDTime = float.Parse((string)def.AttributeMap["itemCoolDown"], System.Globalization.CultureInfo.InvariantCulture);
        }else{
            maxCDTime = 5f;
        }
        
        label.enabled = true;
        qty = ((ItemData)itemData).Qty;
        label.text = qty.ToString();
        
		DisableButton(true);
	}
    
    public override void UpdateCoolDownLayer(float timerValue){
        // Divides by maxCDTime, not the base coolDownTime. With an 8 second cooldown, 4 seconds
        // left gives a half-filled layer.
        coolDownLayer.fillAmount = timerValue / maxCDTime;
    }
    
    public void UnLockButton(){
        gameObject.SetActive(true);
    }
    
    public override void OnPress(bool isPressed){
        base.OnPress(isPressed);
        
        if(!isPressed){
            TriggerItem();
            if(slotItemHandler != null){
                // This runs on every release that reaches here, whether or not the item was used.
                slotItemHandler(Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot[buttonIndex].Key);
            }
        }
    }

	public void TriggerItem(){
        if(slotControl != null && !isEmpty){
            bool itemUsed = slotControl.PressedItemButton(buttonIndex);
            if(itemUsed){
                // The count never goes below zero.
                qty = Math.Max(qty - 1, 0);
                label.text = qty.ToString();
                
                DisableButton(true);
                PlayReadyEffect(false);
            }
        }
	}

    public int CompareTo(InGameItemButton other) {
        return buttonIndex.CompareTo(other.buttonIndex);
    }
}
