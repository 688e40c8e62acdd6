/*
 * Slides an item panel, and its button if there is one, in or out each time the switch button is
 * clicked, then reports the new state through onPanelTrigger. Each toggle plays the tweens from
 * the start. FinishTweenItemPanel swaps their from and to values, so the next toggle moves the
 * other way.
 */
using UnityEngine;

public class ItemPanel : MonoBehaviour {

    public UIEventListener.BoolDelegate onPanelTrigger; 

    public TweenPosition panelTweenPosition;
    public TweenPosition buttonTweenPosition; 
    
    public bool isShowing = false;
    
    public UIButtonEventDispatcher switchButton;   
    
    private bool finishShow = true;
    
    public bool disableButton = false;

    public void OnEnable(){   
        if(switchButton){
            switchButton.ClickHandler += HandleSwitchButtonClickHandler;
        }      
    }
    private void HandleSwitchButtonClickHandler(GameObject sender){
        TriggerItemPanel();
    }
    
    public void TriggerItemPanel(){
        // Toggles are refused while disableButton is set, or until FinishTweenItemPanel has run
        // after the previous toggle.
        if(!finishShow || disableButton){
            return;
        }
        
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
        
        // isShowing flips before the tween plays, so it already holds the state being moved to.
        isShowing = !isShowing;
        
        finishShow = false;
        panelTweenPosition.ResetToBeginning();
        panelTweenPosition.enabled = true;

        if(buttonTweenPosition){
            buttonTweenPosition.ResetToBeginning();
            buttonTweenPosition.enabled = true;
        }
    }
    
    public void FinishTweenItemPanel(){
        finishShow = true;
        
        Vector3 temp = panelTweenPosition.to;
        panelTweenPosition.to = panelTweenPosition.from;
        panelTweenPosition.from = temp;
        panelTweenPosition.enabled = false;

        if(buttonTweenPosition){
            temp = buttonTweenPosition.to;
            buttonTweenPosition.to = buttonTweenPosition.from;
            buttonTweenPosition.from = temp;
            buttonTweenPosition.enabled = false;
        }
        
        if(onPanelTrigger != null){
            onPanelTrigger(this.gameObject, isShowing);
        }
    }
}
