/*
 * Shows the selected friend's picture, name and troop unit icons in battle, or deactivates itself
 * when there is no friend profile or troop list. Pressing it asks the slot control whether the
 * friend may be used. On success a message box fades in, stays for four seconds and fades out over
 * one more, and then the icon and background are greyed out.
 */
using UnityEngine;
using System.Collections;

public class InGameFriendButton : MonoBehaviour {

    private HutongGames.PlayMaker.Actions.InGameSlotControl inGameSlotControl;

    [SerializeField]
    private UISprite spIcon;
    [SerializeField]
    private UISprite spBG;
    [SerializeField]
    private UILabel lblName;
    [SerializeField]
    private UISprite[] unitIcon;
    [SerializeField]
    private TweenAlpha messageBoxTweenAlpha;

    public HutongGames.PlayMaker.Actions.InGameSlotControl InGameSlotControl{
        set{inGameSlotControl = value;}
        get{return inGameSlotControl;}
    }

    public void TriggerButton(bool trigger){
        // Switching the collider on or off controls whether the button receives presses at all.
        collider.enabled = trigger;
    }

    public void Start(){
        messageBoxTweenAlpha.gameObject.SetActive(false);

        if(Manager.Parse.SelectFrdProfile != null
            && Manager.Parse.ParseFriend.FrdTroopInfo != null
            && Manager.Parse.ParseFriend.FrdTroopInfo.Count > 0){
			
            string spName = Manager.Parse.SelectFrdProfile.Get<string>("ProfilePic");
            spIcon.spriteName = spName;
            string frdName = Manager.Parse.SelectFrdProfile.Get<string>("Name");
            lblName.text = frdName;

            int index = 0;
            foreach(TroopInfo tItem in Manager.Parse.ParseFriend.FrdTroopInfo){
                string UnitID = tItem.UnitID;
                Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(UnitID);
                // Each troop fills the next icon slot, so the troop list must not be longer than
                // unitIcon.
                unitIcon[index].spriteName = (string)unitDef.AttributeMap["icon"]+"_a";
                index++;
            }

            for(int i = index; i < unitIcon.Length; i++){
                unitIcon[i].enabled = false;
            }
           
            // The button starts unpressable, and presses only arrive once TriggerButton(true) is
            // called.
            TriggerButton(false);
        }else{
            gameObject.SetActive(false);
        }
    }
    private void OnPress(bool isPressed){
        if(isPressed){
            bool trigger = InGameSlotControl.PressedFriendButton();
            if(trigger){
                StartCoroutine(StartFade());
            }
        }
    }

    public IEnumerator StartFade(){
        messageBoxTweenAlpha.gameObject.SetActive(true);
        messageBoxTweenAlpha.PlayForward();

        // Turning off the collider here blocks a second press while the message plays.
        TriggerButton(false);

        yield return new WaitForSeconds(4f);

        messageBoxTweenAlpha.PlayReverse();

        yield return new WaitForSeconds(1f);
        spIcon.color = new Color(0.5f, 0.5f, 0.5f);
        spBG.color = new Color(0.5f, 0.5f, 0.5f);
    }
}
