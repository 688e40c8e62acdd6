/*
 * Drives one slot in a selection menu, showing a chosen unit, skill or item as an icon, a level
 * and a small stat readout. SetUpSlot fills the widgets from the data and caches the definition,
 * level entry and the stat strings. SwitchMode, RechargeSlotUnit and ClearSlot then work from that
 * cached state, so SetUpSlot must run first. For units, each call to SwitchUnitInfoDisplay shows
 * the next of life, HP and attack and fades the info group in again.
 */
using UnityEngine;

/// <summary>
/// Select menu slot.
/// include the interaction process between unit button and
/// it's info display
/// </summary>
public class SelectMenuSlot : MonoBehaviour {
	
	//	ui components
	[SerializeField]
	private UISprite spIcon;
	[SerializeField]
	private UISprite spBase;
	[SerializeField]
	private UISprite spHeart;
	[SerializeField]
	private UISprite spInfoOverLay;
	[SerializeField]
	private UISprite spRecoverLight;
	[SerializeField]
	private UISprite spStar;
	[SerializeField]
	private UILabel lblLv;
	[SerializeField]
	private UILabel lblLvValue;
	[SerializeField]
	private UILabel lblAttributeName;
	[SerializeField]
	private UILabel lblLife;
	[SerializeField]
	private UIButton btnClear;	
	[SerializeField]
	private GameObject groupInfo;
	
	/// <summary>
	/// SwitchUnitInfoDisplay cycles these with modulo 3, so it relies on exactly three members in
	/// this order.
	/// </summary>
	public enum DisplayInfo { life, hp, atk };
	/// <summary>
	/// Next stat the readout will show; reset to life on each unit setup.
	/// </summary>
	DisplayInfo currentDisplayInfo = DisplayInfo.life;
	/// <summary>
	/// Taken from groupInfo in Awake, so groupInfo must carry a TweenAlpha; it replays the fade-in
	/// whenever the readout changes.
	/// </summary>
	TweenAlpha infoAlpha;
	
	//	other things
	Definition slotDef;
	SelectMenuUIController.SlotMode currentMode = SelectMenuUIController.SlotMode.Normal;
	int slotID;	
	BaseData selectedData;
	ObjectLevelDefinition levelDef;
	/// <summary>
	/// switchLife, switchHP and switchATK hold the text cached at setup, which
	/// SwitchUnitInfoDisplay shows in turn.
	/// </summary>
	string switchLife;
	string switchHP;
	string switchATK;
	/// <summary>
	/// Picks the heart sprite in the life view: b when full, c when below the definition's
	/// summonLife.
	/// </summary>
	bool isFullLife= true;
	
	//	function

	public int SlotID {
		get { return slotID; }
		set { slotID = value; }
	}
	
	public BaseData SelectedData {
		get { return selectedData; }
	}

	// Use this for initialization
	void Awake () {		
		infoAlpha = groupInfo.GetComponent<TweenAlpha>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Sets up slot button data include it Icon and Level of the unit selected.
	/// </summary>
	public void SetUpSlot (BaseData setData) {
		
		selectedData = setData;
		spRecoverLight.enabled = false;
		// Null resets the slot to a placeholder and hides the clear button; slotDef and levelDef
		// keep their previous values.
		if ( setData == null ) {
			spIcon.spriteName = "icon_unknown";			
			spHeart.spriteName = "icon_life_b";
			spHeart.MakePixelPerfect();
			spHeart.enabled = true;
			lblAttributeName.enabled = false;
			spBase.color = InvCell.COLOR_BASE_RANK_C;
			lblLv.text = Localization.instance.Get("txt_Level");
			lblLvValue.text = "--";
			lblLife.text = "--";
			btnClear.gameObject.SetActive(false);
		}
		else {
			btnClear.gameObject.SetActive(true);
			if (setData is UnitData) {
				UnitData data = setData as UnitData;
				// slotDef is kept for the summonLife checks in SwitchMode and RechargeSlotUnit.
				Configuration unitConfig = ConfigGroup.GetConfigByKey(data.Key);
				slotDef = unitConfig.GetDefinitionByInternalKey(data.Key);
				
				spIcon.spriteName = slotDef.AttributeMap["icon"] + "_a";
				lblLv.text = Localization.instance.Get("txt_Level");
				lblLvValue.text = data.Level.ToString();
				lblLife.text = data.SummonLife.ToString();
				lblAttributeName.enabled = false;
				
				//	decide the life display color to see that it's full life or not
				if ( slotDef.AttributeMap.ContainsKey("summonLife") ) {
					// Example: definition summonLife 5 with current life 3 gives the c sprite;
					// life 5 gives b.
					if ( data.SummonLife < int.Parse(slotDef.GetAttributeValue("summonLife")) ) {				
						spHeart.spriteName = "icon_life_c";
					}
					else {
						spHeart.spriteName = "icon_life_b";
					}
					spHeart.MakePixelPerfect();
					
					spHeart.enabled = true;
					lblLife.enabled = true;
				}
				else {
					spHeart.enabled = false;					
					lblLife.enabled = false;
				}
				
				// LevelArray is zero-based while levels start at 1, so level 3 reads index 2.
				levelDef = (ObjectLevelDefinition)slotDef.LevelArray[data.Level-1];
				// Units whose definition has no summonLife always count as full.
				isFullLife = !slotDef.AttributeMap.ContainsKey("summonLife") || data.SummonLife >= int.Parse(slotDef.GetAttributeValue("summonLife"));
				switchLife = data.SummonLife.ToString();
				switchHP = GetActionValue(levelDef, "maxLife");
				// GetActionValue falls back to ranged, then spell power, when no melee power
				// exists.
				switchATK = GetActionValue(levelDef, "actions-melee-1-power");
				
				// The call below shows life and advances the cycle to HP.
				currentDisplayInfo = DisplayInfo.life;
			}
			else if (setData is SkillData) {
				SkillData skillData = setData as SkillData;			
				slotDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(skillData.Key);
				
				spIcon.spriteName = slotDef.AttributeMap["icon"] + "_a";
				lblLv.text = Localization.instance.Get("txt_Level");
				lblLvValue.text = skillData.Level.ToString();
				spHeart.enabled = true;
				lblLife.enabled = true;
				lblAttributeName.enabled = false;
				
				// Skills reuse the heart sprite for their upgradeIcon and the number label for
				// powerAtkDamage at the current level.
				spHeart.spriteName = (string)slotDef.AttributeMap["upgradeIcon"];
				spHeart.MakePixelPerfect();
				
				levelDef = (ObjectLevelDefinition)slotDef.LevelArray[skillData.Level - 1];
				lblLife.text = levelDef.GetAttributeValue("powerAtkDamage");
				
			}
			else if (setData is ItemData) {
				ItemData itemData = setData as ItemData;
				slotDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(itemData.Key);				
				
				spIcon.spriteName = (string)slotDef.AttributeMap["icon"];
				lblLv.text = string.Empty;
				lblLvValue.text = string.Empty;
				spHeart.enabled = false;
				lblLife.enabled = true;
				lblAttributeName.enabled = true;
				// Items show "x" beside the quantity, e.g. "x" and "3".
				lblAttributeName.text = "x";
				lblLife.text = itemData.Qty.ToString();
			}
			
			// For skills and items this only stops the fade and leaves the info group fully
			// visible.
			SwitchUnitInfoDisplay();
		}
		
	}
	
	/// <summary>
	/// Switchs the mode of the slot.
	/// </summary>
	public void SwitchMode (SelectMenuUIController.SlotMode mode) {
		currentMode = mode;
		spRecoverLight.enabled = false;
		
		//	if there are no data in slot
		if ( selectedData == null ) {
			// Same placeholder as SetUpSlot with null, except the level label text is left as it
			// was.
			spIcon.spriteName = "icon_unknown";			
			spHeart.spriteName = "icon_life_b";
			spHeart.MakePixelPerfect();
			spHeart.enabled = true;
			lblAttributeName.enabled = false;
			spBase.color = InvCell.COLOR_BASE_RANK_C;		
			lblLvValue.text = "--";
			lblLife.text = "--";
			btnClear.gameObject.SetActive(false);
			return;
		}
		
		if (selectedData is UnitData) {
			btnClear.gameObject.SetActive(false);
			if (mode == SelectMenuUIController.SlotMode.UseItem) {
				// In UseItem mode only units below full summon life stay tappable, lit by the
				// recover light; full units are greyed out and their collider is disabled.
				if ( slotDef.AttributeMap.ContainsKey("summonLife") && (selectedData as UnitData).SummonLife < int.Parse(slotDef.GetAttributeValue("summonLife")) ) {
					spInfoOverLay.enabled = false;
					spRecoverLight.enabled = true;
					spIcon.color = Color.white;
					spBase.color = Color.white;
					collider.enabled = true;
				}
				else {
					spInfoOverLay.enabled = true;
					spIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
					spBase.color = new Color(0.5f, 0.5f, 0.5f, 1f);
					collider.enabled = false;
				}
			}
			else {
				spInfoOverLay.enabled = false;
				spIcon.color = Color.white;
				spBase.color = Color.white;
				btnClear.gameObject.SetActive(true);
				collider.enabled = true;
			}
		}
		else {
			// Skills and items cannot receive items, so UseItem greys them out and removes their
			// collider and clear button.
			if (mode == SelectMenuUIController.SlotMode.UseItem) {
				spInfoOverLay.enabled = true;
				spIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				spBase.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				btnClear.gameObject.SetActive(false);
				collider.enabled = false;				
			}
			else {
				spInfoOverLay.enabled = false;
				spIcon.color = Color.white;
				spBase.color = Color.white;
				btnClear.gameObject.SetActive(true);
				collider.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Recharges the slot's unit to its full summon life.
	/// </summary>
	public void RechargeSlotUnit () {
		//	update data first
		(selectedData as UnitData).SummonLife = int.Parse(slotDef.GetAttributeValue("summonLife"));
		// Assumes selectedData is a UnitData and slotDef has summonLife; the new value is cached
		// so the life view of the cycle shows it.
		switchLife = (selectedData as UnitData).SummonLife.ToString();
		lblLife.text = switchLife;
		
		//	replace the heart head color instead
		if ( slotDef.AttributeMap.ContainsKey("summonLife") ) {
			if ( (selectedData as UnitData).SummonLife < int.Parse(slotDef.GetAttributeValue("summonLife"))) {
				spHeart.spriteName = "icon_life_c";
				isFullLife = false;
			}
			else {
				spHeart.spriteName = "icon_life_b";
				isFullLife = true;
			}
			spHeart.MakePixelPerfect();
			spHeart.enabled = true;
			lblLife.enabled = true;
		}
		else {
			spHeart.enabled = false;
			lblLife.enabled = false;
		}
		
		//	save data then
		Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(selectedData);
		
		//	switch unit select menu display
		SwitchMode(currentMode);
		
		//	animation display to indicate the action success
		StartRecoverAnimation();
		
		// play sound
		Manager.Audio.SoundControl.PlaySFX(1, false);
	}
	
	/// <summary>
	/// Starts the recover animation. 
	/// </summary>
	public void StartRecoverAnimation () {
		// Both tweens on the star are rewound before enabling, so every recharge replays the
		// animation from the start.
		TweenPosition tp = spStar.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.enabled = true;
		
		TweenAlpha ta = spStar.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.enabled = true;
	}
	
	/// <summary>
	/// Clears the slot.
	/// </summary>
	public void ClearSlot () {
		// Clearing works only in Normal mode; the data is removed from the profile's in-game slot
		// list before the slot resets to the placeholder.
		if (currentMode == SelectMenuUIController.SlotMode.Normal) {
			Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot.Remove(selectedData);
			SetUpSlot(null);	
		}
	}
	
	/// <summary>
	/// Switchs the unit info display.
	/// </summary>
	public void SwitchUnitInfoDisplay () {
		
		// Non-units have no stat cycle, so the fade is stopped and the group alpha forced to 1
		// rather than left part-faded.
		if ( !(selectedData is UnitData) ) {
			infoAlpha.enabled = false;
			infoAlpha.ResetToBeginning();
			groupInfo.GetComponent<UIWidget>().alpha = 1f;
			return;
		}
			
		
		switch ( currentDisplayInfo ) {
		case DisplayInfo.life :
			
			if ( !isFullLife ) {
				spHeart.spriteName = "icon_life_c";
			}
			else {
				spHeart.spriteName = "icon_life_b";
			}
			lblLife.text = switchLife;
			break;
			
		case DisplayInfo.hp :
			spHeart.spriteName = "icon_hp";
			lblLife.text = switchHP;
			break;
			
		case DisplayInfo.atk :
			spHeart.spriteName = "icon_atk";
			lblLife.text = switchATK;
			break;
		}
		
		spHeart.MakePixelPerfect();
		// Rewinding before PlayForward restarts the fade on every switch, even mid-tween.
		infoAlpha.ResetToBeginning();
		infoAlpha.enabled = true;
		infoAlpha.PlayForward();
		
		// Advances life(0) to hp(1) to atk(2), then back to life(0).
		currentDisplayInfo = (DisplayInfo)((1 + (int)currentDisplayInfo) % 3);
	}
	
	string GetActionValue (ObjectLevelDefinition levelDef, string attKeyPath) {
		// "actions-melee-1-power" splits into child "actions", then "melee", then "1", with
		// attribute "power" read from the last child.
		string[] strKey = attKeyPath.Split(new char[]{'-'});
		
		// Any failure along the path, such as a missing key or a null child, is swallowed and
		// falls through to the fallbacks below.
		try {
			if (strKey.Length == 1) {
				return levelDef.GetAttributeValue(strKey[0]);
			}
			else {
				Definition def = levelDef.ChildObjectMap[strKey[0]] as Definition;
				for (int i=1; i< strKey.Length-1; ++i) {
					def = def.ChildObjectMap[strKey[i]] as Definition;
				}
				return def.GetAttributeValue(strKey[strKey.Length-1]);
			}
		}
		catch (System.Exception) {
			}		
		
		// Fallback chain is melee, then ranged, then spell; if all fail the result is "-----".
		if (attKeyPath == "actions-melee-1-power") return GetActionValue(levelDef, "actions-ranged-1-power");
		if (attKeyPath == "actions-ranged-1-power") return GetActionValue(levelDef, "actions-spell-1-power");

		return "-----";
	}
}
