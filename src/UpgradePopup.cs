/*
 * Fills the upgrade popup from a definition and a configuration passed in a hashtable, choosing
 * between two layouts. Owned objects show price, attribute and life for the current and next
 * level. Objects at level -1 show an unlock price, a held item quantity, or a level-1 preview.
 * SetupAttackText supplies attack text when no named upgrade attribute exists and records missing
 * attack in noneAtt, while the owned path records missing next-level life in noneHP.
 * HideUselessInfo uses both flags at the end to hide empty rows and center the rest, and the price
 * is compared with the player's coins or gems.
 */
#region USING_DIRECTIVES

using UnityEngine;

#endregion

/// <summary>
/// 업그레이드용 팝업. 능력치가 아닌 업글 비용을 보여줌, 린그리스테 업글 팝업창 수준
/// </summary>
public class UpgradePopup : BasicPopup
{

  // 정보 라벨들.
  private enum InfoLabel
  {
    /// <summary>
    /// Each value is an index into infoLabels, so the serialized array must list its labels in this
    /// order.
    /// </summary>
    Name, Price,
    Level,
    CurAttribute, CurLife,
    NextLevel,
    NextAttribute, NextLife,
    Qty,
    UpgradeLabel
  }

  // 팝업 초기화용.
  public const string ATTKEY_POPUP_CONFIG = "Configuration";
  public const string ATTKEY_POPUP_DEFINITION = "Definition";
  
  // 정의 키.
  private const string KEY_BUY_UNIT = "buyUnit";
  /// <summary>
  /// Attribute names looked up on definitions and level definitions.
  /// </summary>
  private const string KEY_UPGRADE_PRICE = "upgradePrice";
  private const string KEY_UNLOCK_LEVEL = "unlockLevel";
  private const string KEY_UNLOCK_PRICE = "unlockPrice";
  private const string KEY_UPGRADE_ATTRIBUTE = "upgradeAttribute";

  // Info Transfrom
  private enum InfoTransfom { CurrentHP, CurrentAtk, NextHP, NextAtk }
  #region SERIALIZED_FIELDS
  // 레벨
  [SerializeField]
  UIPanel levelPanel;

  // info label
  [SerializeField]
  Transform[] infoTransform;
  // 공격력 아이콘.
  [SerializeField]
  UISprite atkIcon;
  // 레벨업 화살표
  [SerializeField]
  UISprite[] lvupArrow;

  // 업그레이드할 아이콘.
  [SerializeField]
  UISprite upgradeIcon;

  // 아이콘 베이스.
  [SerializeField]
  UISprite iconBase;

  // 아이콘 그림자.
  [SerializeField]
  UISprite iconShadow;

  // 아이콘 광선 효과.
  [SerializeField]
  UISprite iconLight;

  // 비용 표시 아이콘.
  [SerializeField]
  UISprite buyUnitIcon;

  // 경고 아이콘.
  [SerializeField]
  UISprite warningIcon;

  // 정보 표시들.
  [SerializeField]
  UILabel[] infoLabels;

  // 부연설명.
  [SerializeField]
  UILabel desc;
  #endregion

  #region FIELDS
  private Definition def;
  private Configuration config;
  /// <summary>
  /// Level read from the selected profile; -1 sends SetupUI down the unlock path.
  /// </summary>
  private int currentLevel;
  /// <summary>
  /// Set when no attack value or next-level life exists; HideUselessInfo and the description check
  /// read them after setup.
  /// </summary>
  bool noneAtt = false;
  bool noneHP = false;
  /// <summary>
  /// True when the object is in the profile's in-game or before-game item inventory; such entries
  /// show quantity and description instead of stats.
  /// </summary>
  bool isItem = false;
  int itemQty = 0;
  #endregion

  #region OVERRIDDEN_METHODS
  // 팝업 타입 리턴.
  public override PopupType GetPopupType(){
    return PopupType.Upgrade;
  }

  // 팝업 속성 셋업.
  public override void SetupUI(System.Collections.Hashtable pAttributeHash)
  {
    // 로컬라이징 참조.
    Localization loc = Localization.instance;
    // 정의, 설정 할당.
    def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
    config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];
    // The currency index defaults to 0 unless the caller passes buyUnit; on the owned path the
    // current level's buyUnit attribute replaces it.
    string buyUnitString = !pAttributeHash.ContainsKey(KEY_BUY_UNIT) ? "0" : 
                                                                      pAttributeHash[KEY_BUY_UNIT].ToString(); // 0 = coins, 1 = gems
    // The profile stores LevelNum as text, so it is parsed here.
    currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config,def.Key).LevelNum);

    if (def.AttributeMap["icon"] != null){
      upgradeIcon.spriteName = def.GetAttributeValue("icon");
      upgradeIcon.MakePixelPerfect();
      iconBase.enabled = true;
      iconShadow.enabled = false;
    }
    if(def.AttributeMap["name"] != null){
      infoLabels[(int)InfoLabel.Name].text = loc.Get(def.GetAttributeValue("name"));
    }
    if(def.AttributeMap["upgradeIcon"] != null){
      atkIcon.spriteName = def.GetAttributeValue("upgradeIcon");
    }
    
    
    // On the owned path values come from the level definitions for currentLevel and currentLevel +
    // 1, e.g. level 3 shows "Level 3" with stats of levels 3 and 4.
    if(currentLevel != -1) {

      ObjectLevelDefinition def_cur_lvl = config.GetSpecificLevel(def.Key, currentLevel);
      ObjectLevelDefinition def_next_lvl = config.GetSpecificLevel(def.Key, currentLevel+1);
      buyUnitString =  def_cur_lvl.GetAttributeValue(KEY_BUY_UNIT);
      // 가격.
      infoLabels[(int)InfoLabel.Price].text =  def_cur_lvl.GetAttributeValue(KEY_UPGRADE_PRICE);
      // 레벨.
      infoLabels[(int)InfoLabel.Level].text = loc.Get("txt_Level")+ " " + currentLevel.ToString();
      // next level
      infoLabels[(int)InfoLabel.NextLevel].text = (currentLevel+1).ToString();
      // 현재 level up text
      infoLabels[(int)InfoLabel.UpgradeLabel].text = loc.Get("txt_LevelUp");
      // 속성.
      if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null && 
          def_cur_lvl.GetAttributeValue(((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE])) != null){
        // upgradeAttribute names which level attribute to show; when it or its value is missing,
        // SetupAttackText derives attack text and may set noneAtt.
        infoLabels[(int)InfoLabel.CurAttribute].text = def_cur_lvl.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
      } else {
       SetupAttackText(InfoLabel.CurAttribute, def, currentLevel);
      }

      // HP
      if(def_cur_lvl.HasAttribute("maxLife") && def_cur_lvl.GetAttributeValue("maxLife") != null){
        infoLabels[(int)InfoLabel.CurLife].text = def_cur_lvl.GetAttributeValue("maxLife");
      } else {
        //노HP디스플레이..  벨런싱문서에도 HP가 업그레이드에 따라서 올라가지는것 같지 않아서 패널을 없엔다.
        // 이럴땐 그냥 HP 라는 글자도 없어야 더 이쁠 것 같아서 옮겨주는데 이건뭐 한아이만 쓰니까 대충짬.
        infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
        // Without maxLife the HP row is hidden and the attack row is moved to the origin so it
        // sits alone in the center.
        infoTransform[(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
      }
      // 다음 레벨 속성
      if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null && 
          def_next_lvl.GetAttributeValue(((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE])) != null){
        infoLabels[(int)InfoLabel.NextAttribute].text = def_next_lvl.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
      } else {
        Debug.Log("SetupAttackText- next attack Damage");
        SetupAttackText(InfoLabel.NextAttribute, def, currentLevel + 1);
      }
      // 다음 레벨 라이프.
      if (def_next_lvl.HasAttribute("maxLife") && def_next_lvl.GetAttributeValue("maxLife") != null) {
        // Missing next-level life sets noneHP, which HideUselessInfo later uses to hide the HP
        // row.
        infoLabels[(int)InfoLabel.NextLife].text = def_next_lvl.GetAttributeValue("maxLife");
      } else {
        //노HP디스플레이3
        noneHP = true;
      }

    } else {
      // 해금 가격.
      if (def.AttributeMap[KEY_UNLOCK_PRICE] != null) {
        // On the unlock path the price is unlockPrice, else upgradePrice, else 0.
        infoLabels[(int)InfoLabel.Price].text = def.AttributeMap[KEY_UNLOCK_PRICE].ToString();
      }
      // 해금이 아니고 업그레이드인 것들 일부
      else if (def.AttributeMap[KEY_UPGRADE_PRICE] != null) {
        infoLabels[(int)InfoLabel.Price].text = def.AttributeMap[KEY_UPGRADE_PRICE].ToString();
      }
      else {
        infoLabels[(int)InfoLabel.Price].text = "0";
      }
			// The level panel is hidden on this path unless the level-1 preview below enables it
			// again.
			levelPanel.enabled = false;

			//SpConfig 특수공격 화면 보이기
			infoTransform [(int)InfoTransfom.CurrentHP].gameObject.SetActive (!noneHP);

      // HP
      // 무과금 /유과금 동일 테이블인 특수 공격용 textHP 자리에 숫자를 붙여서 보여준다.
      UserProfile prof = Manager.UserProfileManager.GetSelectedProfile();

      // -1 marks the object as not held; in-game items are checked before before-game items, and a
      // held quantity of 0 still counts as held.
      int itemInInven = -1;
      ItemData itemInfo = null;
      if (prof.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).TryGetValue(def.Key, out itemInfo)){      
        itemInInven = itemInfo.Qty;
        isItem = true;
      }
      else if (prof.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem).TryGetValue(def.Key, out itemInfo)) {
        itemInInven =  itemInfo.Qty;
        isItem = true;
      }
      if (itemInInven != -1) {
        // Held items show a buy label and an "x N" quantity without level arrows.
        infoLabels[(int)InfoLabel.UpgradeLabel].text = loc.Get("txt_Buy");
        infoLabels[(int)InfoLabel.Qty].text = "x " + itemInInven;
        infoLabels[(int)InfoLabel.Qty].enabled = true;

        for (int i = 0; i < lvupArrow.Length;i++){
          lvupArrow [i].gameObject.SetActive (false);
        }
        upgradeIcon.MakePixelPerfect();
        isItem = true;
			}

      if (!isItem) {
        // Objects that are not items preview their level-1 values.
        ObjectLevelDefinition def_lvl = config.GetSpecificLevel(def.Key, 1);

        //레벨 1의 attributeList를 받은 변수
        // HP
        if (def_lvl.HasAttribute("maxLife") && def_lvl.GetAttributeValue("maxLife") != null) {
          infoLabels[(int)InfoLabel.CurLife].text = def_lvl.GetAttributeValue("maxLife");
        } else {
          //HP가 없는 LVL처리
          infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
          infoTransform[(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
        }
        // 속성.
        if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null &&
            def_lvl.GetAttributeValue(((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE])) != null) {
          infoLabels[(int)InfoLabel.CurAttribute].text = def_lvl.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
        } else {
          //레벨 1이 전부 없을경우
					//못해금씀. 화살표 표시
					for (int i = 0; i<lvupArrow.Length;i++){
						lvupArrow[i].gameObject.SetActive (false);
					}
					// With no level-1 attribute value, the popup shows only the first arrow and a
					// centered "Level 1" label, current attack 0, and the level-1 attack as the
					// next value.
					lvupArrow [0].gameObject.SetActive (true);
					infoTransform[(int)InfoTransfom.NextAtk].gameObject.SetActive(true);
					infoTransform [(int)InfoTransfom.NextAtk].localPosition = Vector3.zero;
					infoLabels [(int)InfoLabel.NextLevel].text = loc.Get ("txt_Level") + " " + 1;
					infoLabels[(int)InfoLabel.NextLevel].pivot = UIWidget.Pivot.Center;

					infoLabels[(int)InfoLabel.NextLevel].transform.localPosition = new Vector3(0f, 0f, -2f);
					infoLabels[(int)InfoLabel.Level].text = " ";
					levelPanel.enabled = true;

          Debug.Log("SetupAttackText- current HP");
					infoLabels[(int)InfoLabel.CurAttribute].text = "0";
					SetupAttackText(InfoLabel.NextAttribute, def, 1);

        }
      }
      else {
        // Items show neither the HP row nor the attack row.
        infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);

        infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);
      }
      // 레벨 정보.
      infoLabels[(int)InfoLabel.Name].transform.localPosition += new Vector3(0f, -20f, 0f);
    }
    
    // 부연 설명
    if ((noneAtt && noneHP) || isItem) {
      // The description appears only when both stat rows are empty or for an item; if the
      // Description attribute is missing, desc keeps whatever enabled state it had.
      if (def.AttributeMap["Description"] != null) {
        desc.enabled = true;
        desc.text = Localization.instance.Get(def.GetAttributeValue("Description"));

      }
    } else {
      desc.enabled = false;
    }

    // Enum.Parse accepts either a member name or its number, so "0" and "1" map to the BuyUnit
    // values with those numbers.
    BuyUnit buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnitString); // #DEF 넘겨주는 인자가 이거 하나라니... ㅠㅠ

    // Coins use the money icon; any other unit uses the gems icon.
    buyUnitIcon.spriteName = buyUnit == BuyUnit.Coins ? "icon_money" : "icon_gems";

    // Compares the player's balance in that currency with the price label text, parsed with
    // invariant culture, so the label must hold a number by now; a shortfall turns the price red.
    int currentCurrency = (buyUnit == BuyUnit.Coins) ? Manager.UserProfileManager.GetSelectedProfile().Coins :
                                                         Manager.UserProfileManager.GetSelectedProfile().Gems;


    // 비용이 부족하면 가격을 빨간색으로 표시한다.
    if(currentCurrency < float.Parse(infoLabels[(int)InfoLabel.Price].text, System.Globalization.CultureInfo.InvariantCulture)){
      warningIcon.enabled = false;
      infoLabels[(int)InfoLabel.Price].color = Color.red;
    }
    else {
      warningIcon.enabled = false;
    }
    //불필요한 Lebel정리
    HideUselessInfo();

  }



  #endregion

  #region PRIVATE_METHODS
  private void SetupAttackText(InfoLabel labelIndex, Definition def, int level) {
    // Levels count from 1 while LevelArray counts from 0, and Max clamps level 0 or below to the
    // first entry, e.g. level 1 reads index 0 and level 4 reads index 3.
    ObjectLevelDefinition objDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(level - 1, 0)];
    if (config is SpecialAttackConfiguration) {
      float damage = 0;
      // Special attacks sum each present damage key times its matching hit count, e.g. damages 10
      // and 5 with hit counts 3 and 2 give 40.
      for (int i = 0; i < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; ++i) {
        if (objDef.HasAttribute(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i])) {
          damage += float.Parse(objDef.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]), System.Globalization.CultureInfo.InvariantCulture) * 
                    float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[i]), System.Globalization.CultureInfo.InvariantCulture);
        }
      }
      infoLabels[(int)labelIndex].text = damage.ToString();
    } else if (objDef.HasAttribute("attackDamage")) {
      // Otherwise the first of attackDamage, rangeAtkDamage, rangeHeal and damage that is found is
      // shown; rangeHeal also switches the icon.
      infoLabels[(int)labelIndex].text = objDef.GetAttributeValue("attackDamage");
    } else if (objDef.HasAttribute("rangeAtkDamage")) {
      infoLabels[(int)labelIndex].text = objDef.GetAttributeValue("rangeAtkDamage");
    } else if (objDef.HasAttribute("rangeHeal")) {
      atkIcon.spriteName = "icon_Heal";
      infoLabels[(int)labelIndex].text = objDef.GetAttributeValue("rangeHeal");
    } else if (objDef.HasAttribute("damage")) {
      infoLabels[(int)labelIndex].text = objDef.GetAttributeValue("damage");
    } else {
      //CurrentDisplay off
      infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);

      //NextLevel Change
      infoTransform[(int)InfoTransfom.NextAtk].gameObject.SetActive(false);
      // With no attack value both attack rows are hidden and noneAtt is recorded.
      noneAtt = true;
    }
  }

	/// <summary>
	///  노HP디스플레이3
	///  불필요한 라벨 치우기 : 만약 HP라벨이 꺼져있으면 중앙으로 정렬
	///  공격력라벨이 꺼져 있으면 YPos 만 뺴고 현 위치 유지
	/// </summary>
	private void HideUselessInfo() {
		// Hides whichever stat row has no data and moves the other row to the origin; when both
		// are missing, both rows are hidden.
		if (noneAtt && !noneHP) {
			infoTransform [(int)InfoTransfom.CurrentAtk].gameObject.SetActive (false);
			infoTransform [(int)InfoTransfom.CurrentHP].localPosition = Vector3.zero;
		} else {
			if (!noneAtt && noneHP) {
				infoTransform [(int)InfoTransfom.CurrentHP].gameObject.SetActive (false);
				infoTransform [(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
			} else {
				if (noneAtt && noneHP) {
					infoTransform [(int)InfoTransfom.CurrentHP].gameObject.SetActive (false);
					infoTransform [(int)InfoTransfom.CurrentAtk].gameObject.SetActive (false);
				}
			}
		}
		// Items never show the level panel.
		if (isItem) {
			levelPanel.enabled = false;
		}
  }


  #endregion
}
