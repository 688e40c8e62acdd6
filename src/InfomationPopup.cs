/*
 * Detail popup for an owned unit or special skill. SetPopupInfo hides the confirm and cancel
 * buttons, fills the labels from the matching Definition and spawns a DisplayUnitController model
 * inside modelContainer. Numeric stats come through GetActionValue, which walks dash-separated
 * paths into a level definition and falls back from melee to ranged to spell power. For units, a
 * button can store the unit's icon as the player's social profile picture and sync it through
 * Manager.Parse.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfomationPopup : BasicPopup
{	
	[SerializeField]
	protected UILabel lblName;

	[SerializeField]
	protected UILabel lblLv;

	[SerializeField]
	protected UILabel lblRank;

	[SerializeField]
	protected UILabel lblDescription;
	
	[SerializeField]
	protected UISprite spBase;

	[SerializeField]
	protected UISprite spModelBG;
	
	[SerializeField]
	protected Transform modelContainer;

	[SerializeField]
	protected List<UILabel> attributeNameList;

	[SerializeField]
	protected List<UILabel> attributeValueList;

	[SerializeField]
	protected UISprite spMoveTypeIcon;

	[SerializeField]
	protected UISprite spAtkTypelIcon;

	[SerializeField]
	protected UISprite spMoveSpeedIcon;


	//"Profile Setting" Button. In UserInfoUI/SoldierInfoPopup
	[SerializeField]
	protected Transform setProfileButton;


	//About Unit Presentation
	private DisplayUnitController unitController;
	/// <summary>
	/// Icon name with an "_a" suffix, set for units. It is compared with the stored ProfilePic both
	/// when the button is shown and when the button is clicked.
	/// </summary>
	private string currentUnitIcon;

	//Check Link SoldierInfomationController (Popup) and TotalInfoManageUI (cell)
	//Change to GroupRobotInfo Object
	[SerializeField]
	protected Transform GroupRobotInfo;

	protected override void OnEnable()
	{
		base.OnEnable();

		if(setProfileButton)
		{
			UIEventListener.Get(setProfileButton.gameObject).onClick += OnClickSetProfile;
		}
	}

	/// <summary>
	/// OverridePopupInfo
	/// </summary>
	/// <param name="data">BaseData</param>
	public void SetPopupInfo(BaseData data)
	{
		Localization lang = Localization.instance;
		
		confirmBtnGO.SetActive(false);
		cancelBtnGO.SetActive(false);
		
		// Only UnitData and SkillData are handled; any other BaseData leaves the labels as they
		// were.
		if(data is UnitData)
		{
			GroupRobotInfo.gameObject.SetActive (true);
			// ** Case of Normal Unit
			icon.enabled = false;

			UnitData unitData = (UnitData)data;
			Definition unitDef 	  = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitData.Key);
			lblLv.text      = unitData.Level.ToString ();

			//unit Name
			if(unitDef.AttributeMap.ContainsKey("name"))
			{
				lblName.text = lang.Get(unitDef.GetAttributeValue("name"));
			}
			else
			{
				lblName.text = string.Empty;
			}
			
			if(unitDef.AttributeMap.ContainsKey("description"))
			{
				lblDescription.text = lang.Get(unitDef.GetAttributeValue("description"));
			}
			else
			{
				lblDescription.text = string.Empty;
			}
			
			//조건에서 쓰일 Lv
            int clampedLevel = Mathf.Clamp(unitData.Level, 1, unitDef.LevelArray.Count);
			// The level is clamped into the level list before indexing: level 0 reads entry 0, and
			// level 12 with 10 entries reads entry 9.
			ObjectLevelDefinition levelDef = (ObjectLevelDefinition)unitDef.LevelArray[clampedLevel - 1];
            
            // For units the first three value labels are fixed: summon life, max life and attack
            // power.
            attributeValueList[0].text = unitData.SummonLife.ToString();
			attributeValueList[1].text = GetActionValue(levelDef, "maxLife");
			
			//Check Attack damage Value
			string atkDmgString = GetActionValue(levelDef, "actions-melee-1-power");

			//Check Power
			attributeValueList[2].text = atkDmgString;
			
            float moveSpeed = 0;
            // A missing or unparsable moveSpeed stays 0 and picks speed_a. For example, 0.7 gives
            // speed_b and 1.9 or more gives speed_d.
            float.TryParse(unitDef.GetAttributeValue("moveSpeed"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out moveSpeed);
            if (moveSpeed < 0.6f) spMoveSpeedIcon.spriteName = "icon_attribute_speed_a";
            else if (moveSpeed < 0.8f) spMoveSpeedIcon.spriteName = "icon_attribute_speed_b";
            else if (moveSpeed < 1.9f) spMoveSpeedIcon.spriteName = "icon_attribute_speed_c";
            else spMoveSpeedIcon.spriteName = "icon_attribute_speed_d";
            
			if(unitDef.AttributeMap.ContainsKey("attackType"))
			{
                // Unknown attack types fall back to the melee icon; without an attackType key the
                // icon is left unchanged.
                switch(unitDef.GetAttributeValue("attackType"))
				{
					case "Melee":
						spAtkTypelIcon.spriteName = "icon_attribute_atk_a";
						break;
					case "Range":
						spAtkTypelIcon.spriteName = "icon_attribute_atk_b";
						break;
					case "Mix":
						spAtkTypelIcon.spriteName = "icon_attribute_atk_c";
						break;
					case "Heal":
						spAtkTypelIcon.spriteName = "icon_attribute_atk_d";
						break;
					case "Explosive":
						spAtkTypelIcon.spriteName = "icon_attribute_atk_e";
						break;
					default:
						spAtkTypelIcon.spriteName = "icon_attribute_atk_a";
						break;
				}
			}
			
			// An "air" lanes value gets route_b, any other lanes value gets route_a, and a missing
			// lanes key gets route_c.
			if(unitDef.AttributeMap.ContainsKey("lanes"))
			{
				if(unitDef.GetAttributeValue("lanes") == "air")
				{
					spMoveTypeIcon.spriteName = "icon_attribute_route_b";
				}
				else
				{
					spMoveTypeIcon.spriteName = "icon_attribute_route_a";
				}
			}
			else
			{
				spMoveTypeIcon.spriteName = "icon_attribute_route_c";
			}
			//Check Rank
			Definition rankDef = (Definition)unitDef.ChildObjectMap["RankValue"];
			// Expects a RankValue child with a display attribute. Its text both labels the rank
			// and picks the base colour, with unknown ranks using the B colour.
			string rank = (string)rankDef.AttributeMap["display"];
			lblRank.text = rank;
			
			//Rank Base Color
			if(spBase != null)
			{
				switch(rank)
				{
					case "S":
						spBase.color = InvCell.COLOR_BASE_RANK_S;
						break;
					case "A":
						spBase.color = InvCell.COLOR_BASE_RANK_A;
						break;
					case "B":
						spBase.color = InvCell.COLOR_BASE_RANK_B;
						break;
					case "C":
						spBase.color = InvCell.COLOR_BASE_RANK_C;
						break;
					case "Item":
						spBase.color = InvCell.COLOR_BASE_SP;
						break;
					default:
						spBase.color = InvCell.COLOR_BASE_RANK_B;
						break;
				}
			}
			

			GameObject model 	  = DisplayUnitController.CreateModel(unitDef);
			unitController 	      = model.AddComponent<DisplayUnitController>();
			// The model is tied to spBase for render ordering and set up with Idle in the Popup
			// layer before it is parented and resized.
			unitController.targetWidget = spBase;
			unitController.renderType = RenderQueueModifier.RenderType.FRONT;
			unitController.enabled    = true;
			
			unitController.SetupDisplayUnit("Idle", true, UnityEngine.LayerMask.NameToLayer("Popup"), false);
			
			unitController.transform.parent 		= modelContainer;
			unitController.transform.localPosition 	= Vector3.zero;
			
			FitModelSize(model.transform, unitDef);

			currentUnitIcon = unitDef.GetAttributeValue("icon") + "_a";

			// Shown only when the saved ProfilePic differs from this unit's icon, so the current
			// picture is not offered again.
			if(!Manager.Parse.SoicalProfile.ContainsKey("ProfilePic") || (string)Manager.Parse.SoicalProfile["ProfilePic"] != currentUnitIcon)
			{
				setProfileButton.gameObject.SetActive(true);
			}
		}
		else if(data is SkillData)
		{
			GroupRobotInfo.gameObject.SetActive (false);
			// ** Case of SpecialSkill
			icon.enabled = true;

			SkillData spData      			= (SkillData)data;
			Definition spDef 	  			= ConfigGroup.SpConfig.GetDefinitionByInternalKey(data.Key);
            
			lblLv.text = spData.Level.ToString ();

			//unit Name
			if(spDef.AttributeMap.ContainsKey("name"))
			{
				lblName.text = lang.Get(spDef.GetAttributeValue("name"));
			}
			else
			{
				lblName.text = string.Empty;
			}

			if(spDef.AttributeMap.ContainsKey("description"))
			{
				lblDescription.text = lang.Get(spDef.GetAttributeValue("description"));
			}
			else
			{
				lblDescription.text = string.Empty;
			}

			// icon name fit
			if(spDef.AttributeMap.ContainsKey("icon"))
			{
                // Skill icons use the "_c" variant of the icon name.
                icon.spriteName = spDef.GetAttributeValue("icon") + "_c";
			}
			
			//조건에서 쓰일 Lv
			int clampedLevel = Mathf.Clamp(spData.Level, 1, spDef.LevelArray.Count);
			ObjectLevelDefinition spLevDef = (ObjectLevelDefinition)spDef.LevelArray[clampedLevel - 1];
			
            string attributeString = spDef.GetAttributeValue("attributeString");
            // Name and value labels are driven by the same attributeString. Surplus name labels
            // are deactivated, while surplus value labels only have the label component disabled.
            List<string> attNames = SpecialAttackConfiguration.GetAttributeNamesByString(attributeString);
            for (int i = 0; i < attributeNameList.Count; i++)
            {
                if (i < attNames.Count)
                {
                    attributeNameList[i].GetComponent<UIEnhancedLocalize>().textKey = string.Empty;
                    attributeNameList[i].text = Localization.instance.Get(attNames[i]);
                }
                else
                {
                    attributeNameList[i].gameObject.SetActive(false);
                }
            }
            
            List<string> attabuteValueKeys = SpecialAttackConfiguration.GetAttributeValueKeyByString(attributeString);
            for (int i = 0; i < attributeValueList.Count; i++)
            {
                if (i < attabuteValueKeys.Count)
                {
                    // Each value key is a dash path that GetActionValue resolves against the
                    // clamped level definition.
                    attributeValueList[i].text = GetActionValue(spLevDef, attabuteValueKeys[i]);
                }
                else
                {
                    attributeValueList[i].enabled = false;
                }
                
            }
			
			spBase.color = InvCell.COLOR_BASE_SP;
			
            ArmyUnitConfiguration config = ConfigGroup.ArmyUnitConfig;
			// A skill shows the selected hero's model instead of a model of its own.
			Definition heroDef = config.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey);
            
			GameObject model 	  = DisplayUnitController.CreateModel(heroDef);
			unitController 	      = model.AddComponent<DisplayUnitController>();
            unitController.targetWidget = spBase;
			unitController.renderType = RenderQueueModifier.RenderType.FRONT;
			
			// Drops the first four characters of the skill key, so "ABCDWave" gives "Wave". It is
			// passed where the unit branch passes "Idle", with a last argument of true instead of
			// false.
			string modelKey = spData.Key.Substring(4);
			
			unitController.enabled    = true;
			unitController.SetupDisplayUnit(modelKey, true, UnityEngine.LayerMask.NameToLayer("Popup"), true);
			
			unitController.transform.parent 		= modelContainer;
			unitController.transform.localPosition 	= Vector3.zero;

			setProfileButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reads "displayPosScale" as "x,scale": "-20,1.5" puts the model at (-20,0,0) with scale 1.5.
	/// Without that key the model sits at the origin at scale 1. x goes through int.Parse, so it
	/// must be a whole number.
	/// </summary>
	protected void FitModelSize(Transform model, Definition infoDef)
	{
		int displayPosX = 0;
		float ratio = 1.0f;
		
		if(infoDef.AttributeMap.ContainsKey("displayPosScale"))
		{
			string posRatio = infoDef.GetAttributeValue("displayPosScale");
			
			string[] pos = posRatio.Split(',');
			
			displayPosX = int.Parse(pos[0]);
			ratio = float.Parse(pos[1], System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			//In case there is no modification, just keep default value
		}
		
		model.localPosition = new Vector3(displayPosX, 0, 0);
		model.localScale    = Vector3.one * ratio;
	}
	
	protected string GetActionValue(ObjectLevelDefinition levelDef, string attKeyPath)
	{
		// For example, "actions-melee-1-power" follows the ChildObjectMap entries actions, melee
		// and 1, then reads the attribute power. A single segment is read straight from the level
		// definition.
		string[] attKeyPathList = attKeyPath.Split(new char[] { '-' });
        
		try
		{
			if(attKeyPathList.Length == 1)
			{
				return levelDef.GetAttributeValue(attKeyPathList[0]);
			}
			else
			{
				Definition attElem = (Definition)levelDef.ChildObjectMap[attKeyPathList[0]];
				for (int i = 1; i < attKeyPathList.Length - 1; i++)
				{
					attElem = (Definition)attElem.ChildObjectMap[attKeyPathList[i]];
				}
				return attElem.GetAttributeValue(attKeyPathList[attKeyPathList.Length - 1]);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Get action value exception : " + e.Message);
		}
		
		// Fallbacks run only after an exception: melee power retries as ranged, ranged retries as
		// spell, and anything else, including a failed spell lookup, returns "-----".
		if(attKeyPath == "actions-melee-1-power")
		{
			return GetActionValue(levelDef, "actions-ranged-1-power");
		}
		else if (attKeyPath == "actions-ranged-1-power")
		{
			return GetActionValue(levelDef, "actions-spell-1-power");
		}
		
		return "-----";
	}
	
	public virtual void OnClickSetProfile(GameObject go)
	{
		// Clicks on a hidden button or a disabled collider are ignored.
		if(!setProfileButton.gameObject.activeInHierarchy || !setProfileButton.collider.enabled)
			return;
		
		if(isReady && isShowing)
		{
			if(!Manager.Parse.SoicalProfile.ContainsKey("ProfilePic") || (string)Manager.Parse.SoicalProfile["ProfilePic"] != currentUnitIcon)
			{
				setProfileButton.gameObject.SetActive(false);
				// The local profile is updated before the sync call, and the button is hidden
				// first so the same icon is not sent twice.
				Manager.Parse.SoicalProfile["ProfilePic"] = currentUnitIcon;
				Manager.Parse.SyncSoicalProfileToParse();
			}
		}
	}
}
