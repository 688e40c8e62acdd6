/*
 * Fills one inventory cell's labels, sprites and info groups from a BaseData entry. SetupCell
 * stores the entry and branches on its runtime type (ItemData, UnitData or SkillData). It looks up
 * that entry's Definition by Key in the matching ConfigGroup configuration, then sets the icon,
 * text and base tint. Rank strings map to the static base colors, and GetBaseColor exposes the
 * same mapping as a static helper. spBase, spRare, rank and the two info groups are null-checked,
 * so prefabs lacking them skip those steps.
 */
using UnityEngine;

public class InvCell : BasicButton 
{
	public UILabel life;
	public UILabel lv;
	public UILabel rank;
	
	// For Item
	public UILabel qty;
	
	public UISprite spRare;
	public UISprite spBase;
	public UISprite spHeart;

	public Transform groupRobotInfo;
	public Transform groupItemInfo;
	
	BaseData baseData;

	/// <summary>
	/// Each property builds a new Color from 0–255 channel values divided by 255, e.g. 200/255f ≈
	/// 0.784 for the green of rank S.
	/// </summary>
	public static Color COLOR_BASE_RANK_S
	{
		get { return new Color(255/255f, 200/255f, 0/255f, 255/255f); } 
	}
	public static Color COLOR_BASE_RANK_A
	{
		get { return new Color(243/255f, 62/255f, 0/255f, 255/255f); }
	}
	public static Color COLOR_BASE_RANK_B
	{
		get { return new Color(255/255f, 255/255f, 255/255f, 255/255f); }
	}
	public static Color COLOR_BASE_RANK_C
	{
		get { return new Color(125/255f, 75/255f, 0/255f, 255/255f); }
	}
	public static Color COLOR_BASE_SP
	{
		get { return new Color(0/255f, 200/255f, 203/255f, 255/255f); }
	}
	
	/*	
	ARTIFACE S = 255 200 0
	ARTIFACE A = 243 62 0
	ARTIFACE B = 255 255 255 
	ARTIFACE c = 125 75 0
	Item,Skill = 0 200 203
	*/
	
	public static Color GetBaseColor(string rank)
	{
		// Any rank other than S, A, B, C or "Item", including null, falls to the default and gets
		// the rank B color (white).
		Color color = Color.white;
		switch (rank) {
		case "S":
			color = COLOR_BASE_RANK_S;
			break;
		case "A":
			color = COLOR_BASE_RANK_A;
			break;
		case "B":
			color = COLOR_BASE_RANK_B;
			break;
		case "C":
			color = COLOR_BASE_RANK_C;
			break;
		case "Item":
			color = COLOR_BASE_SP;
			break;
		default:
			color = COLOR_BASE_RANK_B;
			break;
		}
		return color;
	}
	
	/// <summary>
	/// Plain accessor over the field SetupCell writes; setting it does not refresh any widget.
	/// </summary>
	public BaseData BaseData
	{
		set
		{
			baseData = value;
		}
		get
		{
			return baseData;
		}
	}
	
	/// <summary>
	/// Data of any type other than the three handled is stored but leaves every widget as it was.
	/// </summary>
	public void SetupCell(BaseData setData)
	{
		this.baseData = setData;
		if(this.baseData is ItemData)
		{
			ItemData item = (ItemData)this.baseData;
		
			// Item definitions come from ItemConfig by the entry's Key; the RankValue child holds
			// the rank letter shown on the cell.
			Definition IOD = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(baseData.Key);
			Definition IOD_RV = (Definition)IOD.ChildObjectMap["RankValue"];	
			Icon.spriteName = (string)IOD.AttributeMap["icon"];
			// R starts as B but is always overwritten: with the definition's display rank when the
			// cell has a rank label, otherwise with "Item", which selects the cyan base tint and
			// no rare mark.
			string R = "B";
			if(rank != null)
			{
				R = (string)IOD_RV.AttributeMap["display"];
				rank.text = R;
			}
			else
			{
				R = "Item";
			}
			qty.text = item.Qty.ToString();
			if(spBase != null)
			{
					switch(R)
					{
					case "S":
						spBase.color = COLOR_BASE_RANK_S;
						break;
					case "A":
						spBase.color = COLOR_BASE_RANK_A;
						break;
					case "B":
						spBase.color = COLOR_BASE_RANK_B;
						break;
					case "C":
						spBase.color = COLOR_BASE_RANK_C;
						break;
					case "Item":
						spBase.color = COLOR_BASE_SP;
						break;
					default:
						spBase.color = COLOR_BASE_RANK_B;
						break;
					}
			}
			// Only S and A show the rare sprite; e.g. R = "B" hides it.
			bool isRare = (R =="A" || R=="S")? true:false;
			if(spRare != null)
				spRare.gameObject.SetActive(isRare);
			// The item branch hides the unit info group and level label and shows the item group,
			// the reverse of the unit branch.
			if(groupRobotInfo != null)
			{
				groupRobotInfo.gameObject.SetActive(false);
				lv.gameObject.SetActive(false);
			}
			if(groupItemInfo != null)
			{
				groupItemInfo.gameObject.SetActive(true);
			}
		}
		else if(this.baseData is UnitData)
		{
			UnitData unit = (UnitData)this.baseData;
			// Units are looked up through whichever configuration GetConfigByKey returns for the
			// key, and their icon name gets an "_a" suffix.
			Configuration conf = ConfigGroup.GetConfigByKey(unit.Key);
			Definition UOD = conf.GetDefinitionByInternalKey(unit.Key);
			Icon.spriteName = (string)UOD.AttributeMap["icon"]+"_a";
			lv.text = unit.Level.ToString();
			life.text = unit.SummonLife.ToString();
			// Heart and life label show only when the definition has summonLife; life below that
			// parsed value uses icon_life_c, otherwise icon_life_b. E.g. life 3 with summonLife 5
			// picks icon_life_c.
			if(UOD.AttributeMap.ContainsKey("summonLife"))
			{
				if(unit.SummonLife < int.Parse(UOD.GetAttributeValue("summonLife")))
				{
					spHeart.spriteName = "icon_life_c";
				}
				else
				{
					spHeart.spriteName = "icon_life_b";
				}
				spHeart.enabled = true;
				life.enabled = true;
			}
			else
			{
				spHeart.enabled = false;
				life.enabled = false;
			}
			
			if(spBase != null)
			{
				Definition UOD_RV = (Definition)UOD.ChildObjectMap["RankValue"];
				// When RankValue maps to null, the base color keeps its previous value; there is
				// no "Item" case here.
				if(UOD_RV != null)
				{
					string uRank =  (string)UOD_RV.AttributeMap["display"];
					switch(uRank)
					{
					case "S":
						spBase.color = COLOR_BASE_RANK_S;
						break;
					case "A":
						spBase.color = COLOR_BASE_RANK_A;
						break;
					case "B":
						spBase.color = COLOR_BASE_RANK_B;
						break;
					case "C":
						spBase.color = COLOR_BASE_RANK_C;
						break;
					default:
						spBase.color = COLOR_BASE_RANK_B;
						break;
					}
				}
			}
			if(groupRobotInfo != null)
			{
				groupRobotInfo.gameObject.SetActive(true);
				lv.gameObject.SetActive(true);
			}
			if(groupItemInfo != null)
			{
				groupItemInfo.gameObject.SetActive(false);
			}
		}
		else if(this.baseData is SkillData)
		{
			SkillData sd = (SkillData)this.baseData;
			// Skills use SpConfig, always get the cyan base tint, and show the level label while
			// hiding both info groups.
			Definition SOD = ConfigGroup.SpConfig.GetDefinitionByInternalKey(baseData.Key);
			Icon.spriteName = (string)SOD.AttributeMap["icon"]+"_a";
			lv.text = sd.Level.ToString();	
			if(spBase != null)
			{
				spBase.color = COLOR_BASE_SP;
			}
			if(groupRobotInfo != null)
			{
				groupRobotInfo.gameObject.SetActive(false);
				lv.gameObject.SetActive(true);
			}
			if(groupItemInfo != null)
			{
				groupItemInfo.gameObject.SetActive(false);
			}
		}
	}
}
