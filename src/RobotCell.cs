/*
 * List cell showing one army unit's icon, name, level and life, with a yellow rank base when the
 * display value is 50 or more; clicks pass the cell to onFinishSelect.
 */
using UnityEngine;
using Parse;
using System.Security.Cryptography;
public class RobotCell : BasicButton {
	public delegate void OnClickSelectButton(RobotCell robotCell);
	
	[SerializeField]
	private UILabel lblLife;
	[SerializeField]
	private UILabel lblLifeMax;
	[SerializeField]
	private UILabel lblLv;
	
	[SerializeField]
	private UISprite spriteRankBase;
	[SerializeField]
	private GameObject btnSelectButton;
	public OnClickSelectButton onFinishSelect;

	private UnitData unitData;
	public UnitData UnitData {
		get { return unitData; }
	}

	/// <summary>
	/// Each attribute is applied only if the definition has it. The icon is the definition's icon
	/// name plus an _a suffix, and level and current life come from the unit data.
	/// </summary>
	public void SetupCell(UnitData data) {
		unitData = data;
		Definition itemDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(data.Key);
		
		
		if (itemDef.AttributeMap.ContainsKey("display")) {
			if (int.Parse((string)itemDef.AttributeMap["display"]) >= 50) {
				spriteRankBase.color = UnityEngine.Color.yellow;
			}
		}
		
		if (itemDef.AttributeMap.ContainsKey("icon")) {
			Icon.spriteName = itemDef.GetAttributeValue("icon") + "_a";
		}
		
		if (itemDef.AttributeMap.ContainsKey("name")) {
			Label.text = Localization.instance.Get(itemDef.GetAttributeValue("name"));
		}
		
		if (itemDef.AttributeMap.ContainsKey("summonLife")) {
			lblLifeMax.text = itemDef.GetAttributeValue("summonLife");
		}
		lblLv.text = data.Level.ToString();
		lblLife.text = data.SummonLife.ToString();
		
		// The whole cell is the click target, unlike ResourceCell's separate select button.
		ClickObjectEventListener button = ClickObjectEventListener.Get<RobotCell>(gameObject);
		button.onClick = OnClickSelect;
	}

	public void OnClickSelect(Component go) {
		if (onFinishSelect != null) {
			onFinishSelect(this);
		}
	}
}
