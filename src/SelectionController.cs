/*
 * Runs a three-step pre-stage selection screen: Hero, then Skill, then Ally. The next button moves
 * forward through the steps, and the back button or Escape moves backward. Each step rebuilds its
 * slots from the keys saved in the profile and its table cells from the profile's level data,
 * copying current level values into the definitions that the cells show. Clicking a cell fills an
 * empty slot, and clicking a filled slot empties it again, except on the Hero step, where
 * centering a cell swaps the single hero slot. Every step change saves the current slots to the
 * profile first; currentTab and currentProfile are the state that all handlers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Start wires up all handlers and builds the first step, and Update polls each frame for credits
/// and the Escape key.
/// </summary>
public class SelectionController : MonoBehaviour
{
	//UI
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel stageLabel;
	[SerializeField]
	private UILabel listLabel;
	[SerializeField]
	private UILabel countDownMessage;

	[SerializeField]
	private SlotController slotController;
	[SerializeField]
	private SelectTableController tableController;
	[SerializeField]
	private UIButtonEventDispatcher backButtonDispatcher;
	[SerializeField]
	private UIButtonEventDispatcher nextButtonDispatcher;
	[SerializeField]
	private InfoPanel infoPanel;

	[SerializeField]
	private SelectUICenterController centerController;
	/// <summary>
	/// Start reads this value, so a value set in the inspector decides which step is built first;
	/// the button handlers then move it through Hero, Skill and Ally.
	/// </summary>
	public SelectionTab currentTab = SelectionTab.Hero;
	/// <summary>
	/// Fetched once in Start; every reload and save method below reads or writes this same profile
	/// object.
	/// </summary>
	private UserProfile currentProfile;
	/// <summary>
	/// Cleared for half a second after each Escape press by BlockBackButton, so one press cannot
	/// step back twice.
	/// </summary>
	private bool canUseBackButton = true;

	[SerializeField]
	private UISprite[] backgroundSprites;
	[SerializeField]
	private tk2dSprite[] backgroundBars;
	[SerializeField]
	private GameObject enemyPanel;
	private const float COUNT_DOWN_LIMIT = 10f;
	/// <summary>
	/// Width of the stretched background is this height times the screen aspect, e.g. 1920x1080
	/// gives 720*1920/1080 = 1280 and 2340x1080 gives 1560.
	/// </summary>
	private const int FIXED_SCREEN_HEIGHT = 720;

	void Start()
	{
		// Both center events are subscribed before the table is built and recentered at the end of
		// Start, so the handlers are already attached when that happens.
		centerController.handleBeforeCenterCell += HandleBeforeCenterCell;
		centerController.handleCenterCell += HandleCenterCell;

		currentProfile = Manager.UserProfileManager.GetSelectedProfile();

		//title
		titleLabel.text = Localization.instance.Get("txt_Select"+Enum.GetName(typeof(SelectionTab),currentTab));
		// Only the story mode (PVE) shows a stage number; in other modes the label is hidden.
		int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
			stageLabel.text = Localization.instance.Get("txt_StageNum")+" "+stageLevel;
		else
			stageLabel.enabled = false;


		//button
		if (backButtonDispatcher != null)
		{
			backButtonDispatcher.ClickHandler += HandleBackButtonClick;
		}
		if (nextButtonDispatcher != null)
		{
			nextButtonDispatcher.ClickHandler += HandleNextButtonClick;
		}

		//此效果調整背景大小 配合UIStrtchChange使用
		backgroundSprites[5].transform.localScale = new Vector3((float)FIXED_SCREEN_HEIGHT*Screen.width/Screen.height, 490, 1);

		//slot and table
		ReloadSlot();
		// Slots are built before the table, and both exist before the lock and focus passes below,
		// because those passes look up a table cell for each filled slot.
		ReloadTable();
		listLabel.text = Localization.instance.Get("txt_HeroList");
		// The list label and background are set for Hero whatever currentTab holds at this point.
		ChangeBackground(SelectionTab.Hero);
		//設定最一開始進入這個選擇選單的一些初始化
		if (currentTab == SelectionTab.Hero)
		{
			// On the Hero step the saved hero's cell is focused instead of locked, because hero
			// choice works by centering rather than by clicking into slots.
			tableController.UnFocusAllCells();
			FocusSelectedCell();
		}
		else
		{
			// On the other steps cells already in slots are locked so they cannot be added twice;
			// with no empty slot left, every cell is locked.
			LockAllSelectedCell();
			if (slotController.emptySlotCount == 0)
			{
				tableController.LockAllCells();
				Debug.Log("emptySlotCount:"+ slotController.emptySlotCount);
			}
		}
		// The info panel starts on the army unit "G01", shown with the Ally layout.
		var def = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey("G01");
		infoPanel.setupInfo(SelectionTab.Ally,def);
		// Runs last because it needs the table cells built above.
		RecenterCells();


	}
	/// <summary>
	/// While no popup is showing, credits and messages are polled every frame. Escape first goes to
	/// the popup manager, which may consume it; otherwise it acts as the back button.
	/// </summary>
	void Update()
	{
		if (!Manager.PopupManager.IsShowing)
		{
			Manager.M3Wrapper.GetCreditsAndMessages();
		}

		// Back Button Event
		if (InputControl.TryKeyDown(KeyCode.Escape) && canUseBackButton)
		{
			// define action to launch when back button down
			if (Manager.PopupManager.HandleBackButtonDown())
				return;

			HandleBackButtonClick(null);
			// Stops repeated or held key presses from skipping several steps within half a second.
			StartCoroutine(BlockBackButton(0.5f));
		}
	}
	IEnumerator BlockBackButton(float second)
	{
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton = true;
	}


	/// <summary>
	/// Locks the all selected cell.
	/// </summary>
	private void LockAllSelectedCell()
	{
		// Each slot holding a definition marks its table cell as held and locks it. The table must
		// contain a cell for every filled slot's definition, because the lookup result is used
		// directly.
		foreach(var slot in slotController.slotList)
		{
			if (slot.Def != null)
			{
				var cell = tableController.FindCellWithDef(slot.Def);
				cell.selectInSlot = true;
				cell.LockCell(true);
			}
		}
	}

	/// <summary>
	/// Focuses the selected cell.
	/// </summary>
	private void FocusSelectedCell()
	{
		// Hero-step counterpart of LockAllSelectedCell: the cell is flagged locked directly and
		// given focus rather than going through LockCell.
		foreach(var slot in slotController.slotList)
		{
			if (slot.Def != null)
			{
				var cell = tableController.FindCellWithDef(slot.Def);
				cell.selectInSlot = true;
				cell.isLocked = true;
				cell.FocusCell(true);
			}
		}
	}

	/// <summary>
	/// Recenters the cell.
	/// </summary>
	private void RecenterCells()
	{
		Transform theTransformOfThisCell = null;
		Transform localTransformOfThisCell = null;
		SelectTableCell firstCell = null;
		// Chooses the cell to center by step: the profile's selected hero index for Hero, the
		// first list cell for Ally, and the first SelectTableCell found among the table's children
		// for Skill.
		if (tableController.cellList != null)
		{
			switch(currentTab)
			{
			case SelectionTab.Hero:
				// GetSelectedHeroInt is used as an index into cellList, so it has to fall within
				// the number of hero cells built.
				theTransformOfThisCell = tableController.cellList[currentProfile.GetSelectedHeroInt()].transform;
				Debug.Log("TransfromLocal: x:"+theTransformOfThisCell.localPosition.x+
				          "y: "+theTransformOfThisCell.localPosition.y+
				          "z: "+theTransformOfThisCell.localPosition.z);
				centerController.Recenter(theTransformOfThisCell);
				break;
			case SelectionTab.Ally:
				theTransformOfThisCell = tableController.cellList[0].transform;
				Debug.Log("TransfromLocal: x:"+theTransformOfThisCell.localPosition.x+
				          "y: "+theTransformOfThisCell.localPosition.y+
				          "z: "+theTransformOfThisCell.localPosition.z);
				centerController.Recenter(theTransformOfThisCell);
				break;
			case SelectionTab.Skill:
				firstCell = tableController.gameObject.GetComponentInChildren<SelectTableCell>();
				localTransformOfThisCell = firstCell.transform;
				Debug.Log("Transfrom: x:"+localTransformOfThisCell.position.x+
				          "y: "+localTransformOfThisCell.position.y+
				          "z: "+localTransformOfThisCell.position.z);
				centerController.Recenter(localTransformOfThisCell);
				break;



			}






		}

		// After recentering, the NGUI table is laid out at once and also flagged to reposition
		// again on its next update.
		UITable uiTable = tableController.gameObject.GetComponent<UITable>();
		uiTable.Reposition();
		uiTable.repositionNow = true;

	}
	/// <summary>
	/// Reloads the table.
	/// </summary>
	private void ReloadTable()
	{
		List<Definition> definitionList = new List<Definition>();

		// Picks the source of the cell list for the current step; each source copies profile level
		// values into the definitions before they are handed to the table.
		switch (currentTab)
		{
		case SelectionTab.Hero:
			definitionList = getHeroCellDefinitionList();
			break;
		case SelectionTab.Ally:
			definitionList = getAllyCellDefinitionList();
			break;
		case SelectionTab.Skill:
			definitionList = getSkillCellDefinitionList();
			break;
		}

		// Every cell built here reports clicks to HandlerCellClicked.
		tableController.AddCells(currentTab, definitionList, HandlerCellClicked);
		Debug.Log("cellLis count: "+tableController.cellList.Count);
	}

	/// <summary>
	/// Reloads the slot.
	/// </summary>
	private void ReloadSlot()
	{
		List<Definition> definitionList = new List<Definition>();
		List<string> selectedKeys = new List<string>();

		// The slot count is fixed at one for Hero and taken from the profile for Skill and Ally.
		int slotLimit = 1;
		Configuration config = ConfigGroup.ArmyUnitConfig;
		switch (currentTab)
		{
		case SelectionTab.Hero:
			config = ConfigGroup.ArmyUnitConfig;
			string nameOfSelectHero = currentProfile.SelectedHeroKey;
			// An empty saved hero key falls back to "Hero01", so the Hero step always has one key
			// to show.
			if(nameOfSelectHero == string.Empty)
				nameOfSelectHero = "Hero01";
			selectedKeys.Add(nameOfSelectHero);
			slotLimit = 1;
			break;
		case SelectionTab.Skill:
			config = ConfigGroup.SpConfig;
			// The profile's own list object is used here, not a copy.
			selectedKeys = currentProfile.SelectedSP;
			slotLimit = currentProfile.SpSlotLimit;
			break;
		case SelectionTab.Ally:
			config = ConfigGroup.ArmyUnitConfig;
			// When no army is saved yet, it is set to just "G01" as the ally step loads. This
			// list object is the one the slots are built from.
			if (currentProfile.SelectedArmy.Count == 0)
			{
				currentProfile.SelectedArmy.Add("G01");
			}
			selectedKeys = currentProfile.SelectedArmy;
			slotLimit = currentProfile.SummonLimit;
			break;
		}
		// The keys are turned into exactly slotLimit definitions, with null entries standing for
		// empty slots.
		definitionList = getSlotDefinitionList(config, selectedKeys, slotLimit);


		slotController.AddSlots(currentTab, definitionList, HandlerSlotClicked);
	}

	/// <summary>
	/// Gets the slot definition list.
	/// </summary>
	/// <returns>The slot definition list.</returns>
	/// <param name="config">Config.</param>
	/// <param name="selectedKeys">Selected keys.</param>
	/// <param name="slotLimit">Slot limit.</param>
	private List<Definition> getSlotDefinitionList(Configuration config, List<string> selectedKeys, int slotLimit)
	{
		List<Definition> slotDefinitionList = new List<Definition>();
		// Returns exactly slotLimit entries: keys beyond the limit are dropped, and missing keys
		// are padded with null. Example: limit 3 with keys ["G01"] gives [definition of G01, null,
		// null]; limit 0 gives an empty list.
		for(int i = 0; i < slotLimit; i++)
		{
			if (i > selectedKeys.Count - 1)
			{
				slotDefinitionList.Add( null);
			}
			else
			{
				slotDefinitionList.Add(config.GetDefinitionByInternalKey(selectedKeys[i]));
			}
		}
		return slotDefinitionList;
	}

	private List<Definition> getHeroCellDefinitionList()
	{
		List<Definition> UIHeroCell = new List<Definition>();
		// Iterates a copy of the profile's hero level dictionary. It skips entries whose LevelNum
		// is "-1" and keys that the army config does not treat as unit keys.
		Dictionary<string , ObjectLevelDefinition> heroProfile = new Dictionary<string, ObjectLevelDefinition>(currentProfile.AllHeroLevel);
		Configuration config = ConfigGroup.ArmyUnitConfig;
		Debug.Log("AllHeroCount: "+currentProfile.AllHeroLevel.Count);
		foreach(KeyValuePair<string,ObjectLevelDefinition> pair in heroProfile)
		{
			Debug.Log("LevelNum: "+pair.Value.LevelNum+" keyValue: "+pair.Key);
			if(pair.Value.LevelNum!="-1" && ConfigGroup.ArmyUnitConfig.IsUnitKey(pair.Key))
			{
				string nameAttributeValue;
				Definition tempHero = config.GetDefinitionByInternalKey(pair.Key);
				// Only one main stat is written. The attribute named by the definition's
				// "upgradeAttribute" wins if the profile has it; otherwise the first of
				// attackDamage, rangeAtkDamage or rangeHeal that the profile holds is used. Each
				// write adds the key when the map lookup gives null and overwrites it otherwise.
				if (tempHero.AttributeMap["upgradeAttribute"] != null &&
				    pair.Value.GetAttributeValue((string)tempHero.AttributeMap["upgradeAttribute"]) != null)
				{
					Debug.Log("getAllyCellDefinitionList:"+tempHero.AttributeMap["upgradeAttribute"]+
					          " "+pair.Value.GetAttributeValue((string)tempHero.AttributeMap["upgradeAttribute"]));
					nameAttributeValue = pair.Value.GetAttributeValue((string)tempHero.AttributeMap["upgradeAttribute"]);
					
					if (tempHero.AttributeMap[(string)tempHero.AttributeMap["upgradeAttribute"]] == null)
					{
						tempHero.AttributeMap.Add(((string)tempHero.AttributeMap["upgradeAttribute"]), nameAttributeValue);
					}
					else
					{
						tempHero.AttributeMap[(string)tempHero.AttributeMap["upgradeAttribute"]] = nameAttributeValue;
					}

				}
				else if (pair.Value.GetAttributeValue("attackDamage") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("attackDamage");


					if (tempHero.AttributeMap["attackDamage"] == null)
					{
						tempHero.AttributeMap.Add("attackDamage", nameAttributeValue);
					}
					else
					{
						tempHero.AttributeMap["attackDamage"] = nameAttributeValue;
					}
				}
				else if (pair.Value.GetAttributeValue("rangeAtkDamage") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("rangeAtkDamage");


					if (tempHero.AttributeMap["rangeAtkDamage"] == null)
					{
						tempHero.AttributeMap.Add("rangeAtkDamage", nameAttributeValue);
					}
					else
					{
						tempHero.AttributeMap["rangeAtkDamage"] = nameAttributeValue;
					}
				}
				else if (pair.Value.GetAttributeValue("rangeHeal") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("rangeHeal");


					if (tempHero.AttributeMap["rangeHeal"] == null)
					{
						tempHero.AttributeMap.Add("rangeHeal", nameAttributeValue);
					}
					else
					{
						tempHero.AttributeMap["rangeHeal"] = nameAttributeValue;
					}
				}
				// maxLife is checked apart from the chain above, so it is written alongside
				// whichever main stat was chosen.
				if (pair.Value.GetAttributeValue("maxLife") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("maxLife");
					
					
					if (tempHero.AttributeMap["maxLife"] == null)
					{
						tempHero.AttributeMap.Add("maxLife", nameAttributeValue);
					}
					else
					{
						tempHero.AttributeMap["maxLife"] = nameAttributeValue;
					}
				}
				// The definition added is the one GetDefinitionByInternalKey returned, with the
				// profile values written into its AttributeMap.
				UIHeroCell.Add(tempHero);
			}
		}
		return UIHeroCell;
	}
	/// <summary>
	/// Gets the ally cell definition list.
	/// </summary>
	/// <returns>The ally cell definition list.</returns>
	private List<Definition> getAllyCellDefinitionList()
	{
		List<Definition> UIAllyCell = new List<Definition>();
		// Same steps as the hero list, run over the profile's army level dictionary instead.
		Dictionary<string , ObjectLevelDefinition> allyProfile = new Dictionary<string, ObjectLevelDefinition>(currentProfile.AllArmyLevel);
		Configuration config = ConfigGroup.ArmyUnitConfig;
		foreach(KeyValuePair<string,ObjectLevelDefinition> pair in allyProfile)
		{
			Debug.Log("LevelNum"+pair.Value.LevelNum+" Key:"+pair.Key);
			if(pair.Value.LevelNum!="-1" && ConfigGroup.ArmyUnitConfig.IsUnitKey(pair.Key))
			{
				Definition tempAlly = config.GetDefinitionByInternalKey(pair.Key);
				string nameAttributeValue = string.Empty;
				if (tempAlly.AttributeMap["upgradeAttribute"] != null &&
				    pair.Value.GetAttributeValue((string)tempAlly.AttributeMap["upgradeAttribute"]) != null)
				{
					Debug.Log("getAllyCellDefinitionList:"+tempAlly.AttributeMap["upgradeAttribute"]+
					          " "+pair.Value.GetAttributeValue((string)tempAlly.AttributeMap["upgradeAttribute"]));
					nameAttributeValue = pair.Value.GetAttributeValue((string)tempAlly.AttributeMap["upgradeAttribute"]);
					
					if (tempAlly.AttributeMap[(string)tempAlly.AttributeMap["upgradeAttribute"]] == null)
					{
						tempAlly.AttributeMap.Add(((string)tempAlly.AttributeMap["upgradeAttribute"]), nameAttributeValue);
					}
					else
					{
						tempAlly.AttributeMap[(string)tempAlly.AttributeMap["upgradeAttribute"]] = nameAttributeValue;
					}
					
				}
				else if (pair.Value.GetAttributeValue("attackDamage") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("attackDamage");
					
					
					if (tempAlly.AttributeMap["attackDamage"] == null)
					{
						tempAlly.AttributeMap.Add("attackDamage", nameAttributeValue);
					}
					else
					{
						tempAlly.AttributeMap["attackDamage"] = nameAttributeValue;
					}
				}
				else if (pair.Value.GetAttributeValue("rangeAtkDamage") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("rangeAtkDamage");
					
					
					if (tempAlly.AttributeMap["rangeAtkDamage"] == null)
					{
						tempAlly.AttributeMap.Add("rangeAtkDamage", nameAttributeValue);
					}
					else
					{
						tempAlly.AttributeMap["rangeAtkDamage"] = nameAttributeValue;
					}
				}
				else if (pair.Value.GetAttributeValue("rangeHeal") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("rangeHeal");
					
					
					if (tempAlly.AttributeMap["rangeHeal"] == null)
					{
						tempAlly.AttributeMap.Add("rangeHeal", nameAttributeValue);
					}
					else
					{
						tempAlly.AttributeMap["rangeHeal"] = nameAttributeValue;
					}
				}
				if (pair.Value.GetAttributeValue("maxLife") != null)
				{
					nameAttributeValue = pair.Value.GetAttributeValue("maxLife");
					
					
					if (tempAlly.AttributeMap["maxLife"] == null)
					{
						tempAlly.AttributeMap.Add("maxLife", nameAttributeValue);
					}
					else
					{
						tempAlly.AttributeMap["maxLife"] = nameAttributeValue;
					}
				}
				UIAllyCell.Add(tempAlly);
			}
		}
		return UIAllyCell;
	}
	/// <summary>
	/// Gets the skill cell definition list.
	/// </summary>
	/// <returns>The skill cell definition list.</returns>
	private List<Definition> getSkillCellDefinitionList()
	{
		List<Definition> UISkillCell = new List<Definition>();
		// Skills need no unit-key check, and their values are parsed as invariant-culture floats.
		Dictionary<string , ObjectLevelDefinition> SpProfile = new Dictionary<string, ObjectLevelDefinition>(currentProfile.SPLevel);
		Configuration config = ConfigGroup.SpConfig;
		foreach(KeyValuePair<string,ObjectLevelDefinition> pair in SpProfile)
		{

			if(pair.Value.LevelNum!="-1")
			{
				Definition tempSkill = config.GetDefinitionByInternalKey(pair.Key);
				float nameAttributeValue = 0.0f;

				if (tempSkill.AttributeMap["upgradeAttribute"] != null &&
				    pair.Value.GetAttributeValue((string)tempSkill.AttributeMap["upgradeAttribute"]) != null)
				{
					// The "upgradeAttribute" value is parsed to a float and then stored back as
					// text through ToString.
					nameAttributeValue = float.Parse(pair.Value.GetAttributeValue((string)tempSkill.AttributeMap["upgradeAttribute"]), System.Globalization.CultureInfo.InvariantCulture);

					if (tempSkill.AttributeMap[(string)tempSkill.AttributeMap["upgradeAttribute"]] == null)
					{
						tempSkill.AttributeMap.Add(((string)tempSkill.AttributeMap["upgradeAttribute"]), nameAttributeValue.ToString());
					}
					else
					{
						tempSkill.AttributeMap[(string)tempSkill.AttributeMap["upgradeAttribute"]] = nameAttributeValue.ToString();
					}

				}
				else
				{
					// Without an upgrade attribute, damage is summed over every attack-damage key
					// that the definition has, each term being profile damage times the
					// definition's hit count at the same index. The running total is written after
					// each term, so damages 10 and 20 with hit counts 3 and 2 store "30" under the
					// first key and "70" under the second. The profile must hold a value for every
					// damage key the definition has, and KEY_ATTACK_HIT_COUNT must be at least as
					// long as KEY_ATTACK_DAMAGE.
					for (int i = 0; i < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
					{
						if (tempSkill.AttributeMap[(object)ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]] != null)
						{
							nameAttributeValue += (float.Parse(
								pair.Value.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]), System.Globalization.CultureInfo.InvariantCulture)
							                      * float.Parse(tempSkill.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[i]), System.Globalization.CultureInfo.InvariantCulture));


							if (tempSkill.AttributeMap[(object)ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]] == null)
							{
								tempSkill.AttributeMap.Add(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i], nameAttributeValue.ToString());
							}
							else
							{
								tempSkill.AttributeMap[(object)ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]] = nameAttributeValue.ToString();
							}
						}
					}
				}
				UISkillCell.Add(tempSkill);
			}
		}
		return UISkillCell;
	}

	/// <summary>
	/// Gets the item cell definition list.
	/// </summary>
	/// <returns>The item cell definition list.</returns>
	private List<Definition> getItemCellDefinitionList()
	{
		// Builds the item list with quantities. In PVE, before-game items flagged for PVE get the
		// owned count minus one for each key also found among the active items, so 3 owned and
		// active gives 2. In other modes, each PVP in-game item gets its in-game quantity.
		List<Definition> itemList = new List<Definition>();
		ItemConfiguration itemConfig = ConfigGroup.ItemConfig;
		Dictionary<string, int> selectableItem = new Dictionary<string, int>();
		if (currentProfile.GameMode == GamePlayMode.PVE) // beforeItem
		{
			AddBeforeGameToSelectableList(selectableItem, currentProfile.GameMode);
			foreach (string key in currentProfile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem).Keys)
			{
				if (selectableItem.ContainsKey(key))
				{
					selectableItem[key]--;
				}
			}
		}
		else
		{
			Dictionary<string, ItemData> inGameItem = new Dictionary<string, ItemData>(currentProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem));
			List<Definition> pvpItemList = UtilsExtensions.ArrayToList<Definition>(itemConfig.GetPVPInGameItemList());
			for(int i = 0; i < pvpItemList.Count; i++)
			{
				// The dictionary indexer throws if the profile has no in-game entry for a listed
				// PVP item.
				selectableItem.Add(pvpItemList[i].Key, inGameItem[pvpItemList[i].Key].Qty);
			}
		}
		foreach(KeyValuePair<string, int> pair in selectableItem)
		{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(pair.Key);
			// The quantity is written into the item definition's own AttributeMap under "qty".
			if (itemDef.AttributeMap["qty"] == null)
				itemDef.AttributeMap.Add("qty", pair.Value);
			else
				itemDef.AttributeMap["qty"] = pair.Value;
			itemList.Add(itemDef);
		}
		return itemList;
	}

	/// <summary>
	/// Adds the before game to selectable list.
	/// </summary>
	/// <param name="selectableItem">Selectable item.</param>
	/// <param name="gameMode">Game mode.</param>
	private void AddBeforeGameToSelectableList(Dictionary<string, int> selectableItem, GamePlayMode gameMode)
	{
		// An item qualifies when its attribute named "PVE" or "PVP", matching the mode, equals
		// "1". Its quantity comes from the profile's before-game inventory, which must contain the
		// key; a key listed twice would make Dictionary.Add throw.
		string gameMadeKey = (gameMode == GamePlayMode.PVE) ? "PVE" : "PVP";

		List<Definition> beforeGameItem = UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.BeforeItemList);
		for(int i = 0; i < beforeGameItem.Count; i++)
		{
			if ((string)beforeGameItem[i].AttributeMap[gameMadeKey] == "1")
			{
				selectableItem.Add(beforeGameItem[i].Key, currentProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[beforeGameItem[i].Key].Qty);
			}
		}
	}


	/// <summary>
	/// Saves the slot to profile.
	/// </summary>
	/// <returns>The slot to profile.</returns>
	private int SaveSlotToProfile()
	{
		// The Hero step saves only the first key, so the slot list must not be empty there, or
		// index 0 throws. Skill and Ally replace the profile list with the list returned by the
		// slot controller. The returned count is what the next button checks for at least one
		// selection.
		List<string> selectedSlotKeyList = slotController.GetSelectedSlotKeyList();
		switch (currentTab)
		{
		case SelectionTab.Hero:
			Debug.Log("SaveSlotToProfile:"+ selectedSlotKeyList[0]);
			currentProfile.SelectedHeroKey = selectedSlotKeyList[0];
			currentProfile.SaveSelectedHero(selectedSlotKeyList[0]);
			break;
		case SelectionTab.Ally:
			Debug.Log("SaveSlotToProfile:Ally");
			currentProfile.SelectedArmy = selectedSlotKeyList;
			currentProfile.SaveSelectedArmy();
			break;
		case SelectionTab.Skill:
			Debug.Log("SaveSlotToProfile:Skill");
			currentProfile.SelectedSP = selectedSlotKeyList;
			currentProfile.SaveSelectedSP();
			break;
		}
		return selectedSlotKeyList.Count;
	}

	/// <summary>
	/// Raises the slot clicked event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void HandlerSlotClicked(Slot sender)
	{
		// Hero slots ignore clicks here; the Hero slot is also set to be unclickable in
		// Slot.SetupSlot.
		if (currentTab != SelectionTab.Hero)
		{
			// release slot in table
			var cell = tableController.FindCellWithDef(sender.Def);
			// Frees the matching table cell before the slot forgets its definition, because the
			// lookup needs sender.Def.
			if (cell != null) cell.selectInSlot = false;

			// clear this slot
			slotController.ClearSlot(sender);

			// unlock all cell
			if (slotController.emptySlotCount > 0)
			{
				// Once at least one slot is free again, unselected cells can be picked again.
				tableController.UnlockAllUnselectedCells();
			}
		}
	}

	/// <summary>
	/// Raises the cell clicked event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void HandlerCellClicked(SelectTableCell sender)
	{
		// The info panel shows the clicked cell on every step.
		infoPanel.setupInfo(currentTab,sender.Def);
		infoPanel.showInfo(true);
		// the cell is locked when select, if not, it action when locked cell is clicked
		Debug.Log(sender.Def.Key);
		// Outside Hero, a click locks the cell and puts its definition into the next empty slot;
		// when this fills the last slot, every cell is locked. On the Hero step the choice is made
		// by centering instead, in HandleCenterCell.
		if (currentTab != SelectionTab.Hero)
		{
			sender.LockCell(true);
			slotController.AddToEmptySlot(sender.Def);
			if (slotController.emptySlotCount == 0)
			{
				tableController.LockAllCells();
			}
		}
	}

	private void HandleBackButtonClick(GameObject sender)
	{
		// Saves before leaving, so the choices made on this step are kept when stepping back. From
		// Hero the scene itself goes back; from Skill the screen returns to Hero, and from Ally it
		// returns to Skill.
		SaveSlotToProfile();
		Definition firstDef = null;

		switch (currentTab)
		{
		case SelectionTab.Hero:
			Manager.SceneManager.OnClickBack();
			return;
		case SelectionTab.Skill:
			currentTab = SelectionTab.Hero;
			listLabel.text = Localization.instance.Get("txt_HeroList");
			ChangeBackground(SelectionTab.Hero);
			break;
		case SelectionTab.Ally:
			currentTab = SelectionTab.Skill;
			firstDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey("HEROSP01");
			listLabel.text = Localization.instance.Get("txt_SkillList");
			ChangeBackground(SelectionTab.Skill);
			break;
		}

		// firstDef is only set when going from Ally back to Skill, so the panel keeps its content
		// when going from Skill back to Hero.
		if (firstDef != null)
			infoPanel.setupInfo(currentTab,firstDef);
		// Old slots are removed before the step's slots are rebuilt; the focus or lock pass then
		// follows the same rule as in Start.
		slotController.RemoveAllSlots();
		ReloadSlot();
		ReloadTable();
		if (currentTab == SelectionTab.Hero)
		{
			tableController.UnFocusAllCells();
			FocusSelectedCell();
		}
		else
		{
			LockAllSelectedCell();
			if (slotController.emptySlotCount == 0)
			{
				tableController.LockAllCells();
			}
		}
		// Title is rebuilt from the new tab name and resized for crisp pixels.
		titleLabel.text = Localization.instance.Get("txt_Select"+Enum.GetName(typeof(SelectionTab),currentTab));
		titleLabel.MakePixelPerfect();
		RecenterCells();
	}


	private void HandleNextButtonClick(GameObject sender)
	{
		// A step moves forward only when at least one slot key was saved; otherwise the
		// "selectAlly" popup is shown and the step stays. Hero leads to Skill, Skill to Ally, and
		// Ally continues into the stage.
		infoPanel.showInfo(false);

		int selectedItemCount = SaveSlotToProfile();
		Definition firstDef = null;
		switch (currentTab)
		{
		case SelectionTab.Hero:
			if (selectedItemCount < 1)
			{
				Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetMessageSettingHash("selectAlly"));
				return;
			}
			else
			{
				currentTab = SelectionTab.Skill;
				LockAllSelectedCell();
				listLabel.text = Localization.instance.Get("txt_SkillList");
				firstDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey("HEROSP01");
				ChangeBackground(SelectionTab.Skill);
			}
			break;
		case SelectionTab.Skill:
			if (selectedItemCount < 1)
			{
				Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetMessageSettingHash("selectAlly"));
				return;
			}
			else
			{
				currentTab = SelectionTab.Ally;
				LockAllSelectedCell();
				ChangeBackground(SelectionTab.Ally);
				listLabel.text = Localization.instance.Get("txt_AllyList");
				firstDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey("G01");
			}
			break;


		case SelectionTab.Ally:
			// From Ally the scene moves into the stage.
			Manager.SceneManager.OnClickContinue();
			return;
		}

		if (firstDef != null)
			infoPanel.setupInfo(currentTab, firstDef);
		// Next never lands on Hero, so after rebuilding it always runs the lock pass, locking
		// every cell when no slot is empty.
		ReloadSlot();
		ReloadTable();
		LockAllSelectedCell();
		if (slotController.emptySlotCount == 0)
		{
			tableController.LockAllCells();
		}
		titleLabel.text = Localization.instance.Get("txt_Select"+Enum.GetName(typeof(SelectionTab),currentTab));
		titleLabel.MakePixelPerfect();
		RecenterCells();
	}

	/// <summary>
	/// Only on the Hero step: the cell that was centered before loses focus and its held flag as
	/// another cell moves in.
	/// </summary>
	private void HandleBeforeCenterCell(SelectTableCell beforecell)
	{

		if (currentTab == SelectionTab.Hero)
		{
			beforecell.FocusCell(false);
			beforecell.selectInSlot=false;
		}

	}
	private void HandleCenterCell(SelectTableCell cell)
	{
		// The info panel follows whichever cell is centered, on every step.
		infoPanel.setupInfo(cell.Def);
		Debug.Log("Load Info: " + cell.Def.Key);
		if (currentTab == SelectionTab.Hero)
		{
			// On the Hero step the single slot is emptied and refilled with the centered cell's
			// definition, so scrolling the table chooses the hero.
			slotController.ClearSlot(slotController.slotList[0]);
			slotController.AddToEmptySlot(cell.Def);
			//focus cell
			Debug.Log("Key: "+cell.Def.Key);
			cell.FocusCell(true);
		}
	}
	/// <summary>
	/// Requires backgroundBars to have at least five entries; only bars 2 to 4 and the enemy panel
	/// change. Hero shows bars 3 and 4, Skill shows none of them, and Ally shows bars 2 and 4 plus
	/// the enemy panel.
	/// </summary>
	private void ChangeBackground(SelectionTab tab)
	{
		switch(tab)
		{
		case SelectionTab.Hero:
			backgroundBars[2].gameObject.SetActive(false);
			backgroundBars[3].gameObject.SetActive(true);
			backgroundBars[4].gameObject.SetActive(true);
			enemyPanel.SetActive(false);
			break;
		case SelectionTab.Skill:
			backgroundBars[2].gameObject.SetActive(false);
			backgroundBars[3].gameObject.SetActive(false);
			backgroundBars[4].gameObject.SetActive(false);
			enemyPanel.SetActive(false);
			break;
		case SelectionTab.Ally:
			backgroundBars[2].gameObject.SetActive(true);
			backgroundBars[3].gameObject.SetActive(false);
			backgroundBars[4].gameObject.SetActive(true);
			enemyPanel.SetActive(true);
			break;
		}
	}
}
