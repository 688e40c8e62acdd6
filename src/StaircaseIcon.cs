/*
 * Edge marker for a unit. SetupIcon stores the unit type and side, then picks the hero, army or
 * enemy sprite and moves the icon and background to the matching side.
 */
using UnityEngine;

public class StaircaseIcon : MonoBehaviour {
	
	public const string HERO_ICON_SP_NAME = "edge_hero";
	public const string ARMY_ICON_SP_NAME = "edge_army";
	public const string ENEMEY_ICON_SP_NAME = "edge_enemey";
	
	public bool isLeft;
	public UISprite icon;
	public UISprite bg;
	
	public UnitType type;
	
	public void SetupIcon(UnitType pTpye, bool pIsLfet) {
		this.type = pTpye;
		this.isLeft = pIsLfet;
		
		UpdateUI();
	}
	
	public void SetEnable(bool enable) {
		icon.enabled = enable;
		bg.enabled = enable;
	}
	
	private void UpdateUI() {
		// Unit types other than these three cases keep whatever sprite was set before.
		switch(type) {
		case UnitType.Hero:
			icon.spriteName = HERO_ICON_SP_NAME;
			break;
		case UnitType.SummonUnit:
			icon.spriteName = ARMY_ICON_SP_NAME;
			break;
		case UnitType.EnemyUnit:
			icon.spriteName = ENEMEY_ICON_SP_NAME;
			break;
		} 
		icon.MakePixelPerfect();
		
		int extraOffSetX = 0;
		if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01) {
			extraOffSetX = 52;
		}
		// The side chooses only the sign of x, and the Tablet01 offset adds to the magnitude. An
		// icon at x = -30 ends at 30 on the left, or at 82 on Tablet01.
		if (isLeft) {
			Vector3 localPos = icon.cachedTransform.localPosition;
			localPos.x = Mathf.Abs(localPos.x) + extraOffSetX;
			icon.cachedTransform.localPosition = localPos;
			
			localPos = bg.cachedTransform.localPosition;
			localPos.x = Mathf.Abs(localPos.x) + extraOffSetX;
			bg.cachedTransform.localPosition = localPos;
			
			// The background is turned 180 degrees only on the left.
			bg.cachedTransform.eulerAngles = new Vector3(0,0,180);
		} else {
			Vector3 localPos = icon.cachedTransform.localPosition;
			localPos.x = -Mathf.Abs(localPos.x) - extraOffSetX;
			icon.cachedTransform.localPosition = localPos;	
			
			localPos = bg.cachedTransform.localPosition;
			localPos.x = -Mathf.Abs(localPos.x) - extraOffSetX;
			bg.cachedTransform.localPosition = localPos;
		}
	}
	
	void Update () {
		;
	}
}
