/*
 * Finds the in-game scene objects by name when the component starts, caches them, and then answers
 * requests for particular UI buttons. FindGameObject fills the references, and the getters search
 * the children of those cached groups by index or by side. GetUIObjectByNameString turns a
 * category string and a sub-value into one of those lookups. The skill, summon and slot item
 * groups all point to the same object, so every button lookup searches one subtree.
 */
using UnityEngine;

public class InGameObjectCollector : MonoBehaviour {
	
	public UnitManager unitManager;
	
	public GameObject gameCore;
	public GameObject skillGroup;
	public GameObject summonGroup;
	public GameObject slotItemGroup;
	public GameObject mpButtonObject;
	public GameObject moveControlGroup;
	public GameObject controlDragPanel;
	
	public InGamePanel ingamePanel;
	
	public UIRoot uiRoot;
	public Camera mainUICamera;
	
	// Use this for initialization
	void Start () {
		FindGameObject();
	}
	
	/// <summary>
	/// The order of steps matters: unitManager needs gameCore, mainUICamera needs uiRoot, and
	/// ingamePanel needs mainUICamera. The first four references keep any value already assigned,
	/// while the later ones are overwritten on every call.
	/// </summary>
	public void FindGameObject() {
		if(!gameCore) gameCore = GameObject.Find("GameCore");
		if(!unitManager) unitManager = gameCore.GetComponent<UnitManager>();
		
		if(!uiRoot) uiRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
		if(!mainUICamera) mainUICamera = uiRoot.GetComponentInChildren<Camera>();
		
		skillGroup = GameObject.Find("SlotButton");
		summonGroup = skillGroup;
		slotItemGroup = skillGroup;
		mpButtonObject = GameObject.Find("HPBar");
		// The move control object name comes from the array entry indexed by the profile's layout
		// setting cast to int.
		moveControlGroup = GameObject.Find(GlobalConfig.GAMEOBJ_MOVECONTROL[(int)Manager.UserProfileManager.LayoutSetting]);
		
		// The drag panel is the direct parent of the slot button object.
		controlDragPanel = skillGroup.transform.parent.gameObject;
		
		ingamePanel = mainUICamera.GetComponentInChildren<InGamePanel>();
		
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();	
		// The swap lane button is hidden only in dungeon 1 before stage 8, so stage 7 hides it and
		// stage 8 keeps it.
		if(profile.CurrentDungeon == 1 && profile.CurrentStage < 8)
		{
			SwapLaneButton swapLaneButton = moveControlGroup.GetComponentInChildren<SwapLaneButton>();
			swapLaneButton.gameObject.SetActive(false);
		}
			
	}
	
	/// <summary>
	/// Returns the first skill button under the group whose spIndex equals index, or null if none
	/// matches or the group is missing.
	/// </summary>
	public GameObject GetSkillButtonObject(int index) {
		if(skillGroup) {
			InGameSkillButton[] ingameSKbuttons = skillGroup.GetComponentsInChildren<InGameSkillButton>();
			foreach(InGameSkillButton skButton in ingameSKbuttons) {
				if(skButton.spIndex == index) {
					return skButton.gameObject;
				}
			}
		}
		return null;
	}
	
	public GameObject GetSummonButtonObject(int index) {
		if(summonGroup) {
			InGameSummonButton[] ingameSummonButtons = summonGroup.GetComponentsInChildren<InGameSummonButton>();
			foreach(InGameSummonButton summonButton in ingameSummonButtons) {
				if(summonButton.buttonIndex == index) {
					return summonButton.gameObject;
				}
			}
		}
		return null;
	}
	
	public GameObject GetItemPanelObject() {
		if(slotItemGroup) {
			// The item panel is the grandparent of the slot button object.
			return slotItemGroup.transform.parent.parent.gameObject;
		}		
		return null;
	}
	
	public GameObject GetSlotItemButtonObject(int index) {
		if(slotItemGroup) {
			InGameItemButton[] ingameItemButtons = slotItemGroup.GetComponentsInChildren<InGameItemButton>();
			foreach(InGameItemButton itemButton in ingameItemButtons) {
				if(itemButton.buttonIndex == index) {
					return itemButton.gameObject;
				}
			}
		}
		return null;
	}
	
	public GameObject GetMoveControlButtonObject(bool isLeft) {
		if(moveControlGroup) {
			HeroControlButton[] controlButtons = moveControlGroup.GetComponentsInChildren<HeroControlButton>();
			foreach(HeroControlButton control in controlButtons) {
				if(control.isLeftButton == isLeft) {
					return control.gameObject;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// SKILL, SUMMON and ITEM parse subVar as an int, so a non-numeric subVar throws
	/// FormatException; an unknown name returns null.
	/// </summary>
	public GameObject GetUIObjectByNameString(string name, string subVar) {
		if(name == "SKILL") {
			return GetSkillButtonObject(int.Parse(subVar));
		} else if(name == "SUMMON") {
			return GetSummonButtonObject(int.Parse(subVar));
		} else if(name == "ITEM") {
			return GetSlotItemButtonObject(int.Parse(subVar));
		} else if(name == "ITEMSWITCH") {
			return GetItemPanelObject();
		} else if(name == "MOVE") {
			// "Up" returns the swap lane button, "L" returns the left move button, and any other
			// value returns the button whose isLeftButton is false.
			if(subVar == "Up") {
				SwapLaneButton button = moveControlGroup.GetComponentInChildren<SwapLaneButton>();
				return button.gameObject;
			} else {
				return GetMoveControlButtonObject(subVar == "L");
			}
		} else if(name == "MP") {
			return mpButtonObject;
		} else {
			return null;
		}
	}
}
