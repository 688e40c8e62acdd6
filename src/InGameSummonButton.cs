/*
 * A summon slot button that shows the unit's SummonLife on its MP label. On release it asks the
 * slot control to summon the unit and passes any spawned object to slotbuttonHandler.
 */
using UnityEngine;

public class InGameSummonButton : InGameSlotButton {

    public event GameDelegate.GameObjectDelegate slotbuttonHandler;    

    [SerializeField]
    protected UILabel mpLabel;

	public override void DisableButton(bool disable){
		base.DisableButton(disable);
	}

	public override void LockButton(){
		base.LockButton();
	}
    
    public override void EmptyButton(){
        base.EmptyButton();
    }
    
	public override void SetupButton(Definition def, BaseData unitData) {
        base.SetupButton(def, unitData);
        mpLabel.text = ((UnitData)unitData).SummonLife.ToString();
	}

    public void RefreshButton(UnitData unitData){
        mpLabel.text = ((UnitData)unitData).SummonLife.ToString();
    }
    
    protected override void HideIcon(){
        base.HideIcon();
        // The MP label hides together with the icon, so locked and empty slots show no value.
        mpLabel.enabled = false;
    }
    
    public override void OnPress(bool isPressed){
        base.OnPress(isPressed);
        if(!isPressed){
            SummonUnit();
        }
    }

    public GameObject SummonUnit(){
        // Returns null when the component is disabled, the slot is empty, there is no slot
        // control, or the slot control spawns nothing.
        if(enabled && !isEmpty && slotControl != null){
            GameObject unit = slotControl.PressedSummonButton(buttonIndex, coolDownTimerIndex);    
            if(unit != null){
                if(slotbuttonHandler != null){
                    slotbuttonHandler(unit);
                }
            }
            return unit;
        }
        return null;
    }
}
