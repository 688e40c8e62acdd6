/*
 * Toggles between the skill and summon button groups by tweening them past each other between a
 * front and a back position. On Start it sizes the panel base to the screen's aspect ratio.
 */
using UnityEngine;

public class InGameSwitchButton : MonoBehaviour {

    [SerializeField]
    private TweenPosition skillsTween;
    [SerializeField]
    private TweenPosition summonTween;
    [SerializeField]
    private UISprite switchPanelBase;

    [SerializeField]
    private Vector3 BUTTON_FRONT_POS = new Vector3(90f,80f, -2f);
    [SerializeField]
    private Vector3 BUTTON_BACK_POS = new Vector3(110f,60f, 0f);
    private bool showingSkills = true;
    
    public bool disableSwitch = false;
    
	// Use this for initialization
	void Start () {
        // The width uses integer math before the cast. Both 1280x720 and 1920x1080 give 1280 - 400
        // = 880.
        switchPanelBase.cachedTransform.localScale = new Vector3((float)(Screen.width * 720 / Screen.height - 400),
                                                            46f,
                                                            1f);
        skillsTween.eventReceiver = gameObject;
        skillsTween.callWhenFinished = "HandleButtonSwitchEnd";
	}
	
	void OnClick(){
        // Clicks are ignored while either tween is still playing or disableSwitch is set. Switch
        // itself checks neither.
        if(skillsTween.enabled || summonTween.enabled || disableSwitch){
            return;
        }
        Switch();
	}
	
    public void Switch(){
        // The group being shown moves from front to back and the other from back to front. With
        // the defaults, front is (90,80,-2) and back is (110,60,0).
        if(showingSkills){
            skillsTween.from = BUTTON_FRONT_POS;
            skillsTween.to = BUTTON_BACK_POS;
            
            summonTween.from = BUTTON_BACK_POS;
            summonTween.to = BUTTON_FRONT_POS;
        }else{
            skillsTween.from = BUTTON_BACK_POS;
            skillsTween.to = BUTTON_FRONT_POS;
            
            summonTween.from = BUTTON_FRONT_POS;
            summonTween.to = BUTTON_BACK_POS;
        }
           
        skillsTween.ResetToBeginning();
        summonTween.ResetToBeginning();
            
        skillsTween.enabled = true;
        summonTween.enabled = true;
        
        showingSkills = !showingSkills;
    }

    void HandleButtonSwitchEnd(){
    }
}
