/*
 * Drives the science lab screen's material slots, coin cost, hint bar and result window in two
 * phases: research, which spends resources for a random unit, skill or item, and upgrade, which
 * spends resources to raise the selected unit or skill. A slot click opens a selection popup. Its
 * cells call SelectButtonClick, which copies the chosen item and quantity into researchSlotArray,
 * mirrors them into rawMaterial, rewrites the coin label and animates the hint bar.
 * ConfirmButtonClick later reads that label and those slots, runs the gacha, deducts materials and
 * coins, saves and clears the slots. Phase changes from ScienceLabUIController reset the slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ResearchController : MonoBehaviour {
	// Constants
	private const int minProduceValue = 1800;
	/// <summary>
	/// Upper edge of the highest bounded analytics bucket in ProduceValueToFlurryKey; the hint bar
	/// divides by the same 6000 written as a literal.
	/// </summary>
	private const int maxProduceValue = 6000;
	/// <summary>
	/// Seconds the hint bar takes to move between any two values, whatever the distance.
	/// </summary>
	private const float slideBarAnimationTime = 1;

	// Outlets
	[SerializeField]
	private ScienceLabUIController uiMainController;
	[SerializeField]
	private UIPanel panel_ResultWindow;
	[SerializeField]
	private ScienceLabInfoViewer panelResultInfoView;
	[SerializeField]
	private Transform groupGachaInfo;
	
	[SerializeField]
	private Transform groupUpgradeInfo;
	[SerializeField]
	private ScienceLabInfoViewer upgradeBeforeInfoView;
	[SerializeField]
	private ScienceLabInfoViewer upgradeAfterInfoView;
	
	[SerializeField]
	private ResourceCell rawCellPref;
	/// <summary>
	/// Slots holding the chosen material and quantity; index i here pairs with rawMaterial[i].
	/// </summary>
	[SerializeField]
	private ResourceCell[] researchSlotArray;
	public ResourceCell[] ResearchSlotArray {
		get { return researchSlotArray; }
	}
	
	
	/// <summary>
	/// Fetched from this same GameObject in Start; plays the result and experience animations.
	/// </summary>
	private ScienceLabAnimationController animationController;
	[SerializeField]
	private UIEventListener btnCloseResultWindow;
	[SerializeField]
	private UIEventListener btnConfirm;
	public GameObject BtnConfirm {
		get { return btnConfirm.gameObject; }
	}
	[SerializeField]
	private UILabel lblCostCoin;

	/// <summary>
	/// Last phase received from onPhaseChange; it picks the branch in the confirm, cost and hint
	/// logic.
	/// </summary>
	private ScienceLabUIController.Phase nowPhase;
	
	/// <summary>
	/// Slot whose selection popup is open; SelectButtonClick writes into this slot.
	/// </summary>
	private int researchSlotIndex;
	
	/// <summary>
	/// True between the selection popup's FinishShow and FinishHide responses, so SelectButtonClick
	/// only hides a popup that has finished appearing.
	/// </summary>
	private bool finishShowPopup;
	
	/// <summary>
	/// Scratch list passed to GachaManager, one entry per slot, rebuilt from the slots before each
	/// use.
	/// </summary>
	private List<GachaMaterial> rawMaterial;

	#region UnityMethod

	/// <summary>
	/// Builds rawMaterial before RefreshResearchLab, which indexes it by slot, and sets the hint
	/// bar to full before the first refresh animates it.
	/// </summary>
	public void Start() {
		animationController = GetComponent<ScienceLabAnimationController>();
		rawMaterial = new List<GachaMaterial>();
		for (int i = 0; i < researchSlotArray.Length; i++) {
			GachaMaterial item = new GachaMaterial();
			item.def = null;
			item.qty = 0;
			rawMaterial.Add(item);
		}
		InitHintBarValues();
		RefreshResearchLab();
	}
	
	/// <summary>
	/// Handlers are assigned rather than added on the button listeners, so each button keeps a
	/// single click handler.
	/// </summary>
	void OnEnable() {
		uiMainController.onPhaseChange += PhaseChange;
		UIEventListener.Get(btnCloseResultWindow.gameObject).onClick = CloseResultWindow;
		UIEventListener.Get(btnConfirm.gameObject).onClick = ConfirmButtonClick;
		
		for (int i = 0; i < researchSlotArray.Length; i++) {
			UIEventListener.Get(researchSlotArray[i].gameObject).onClick = ResearchSlotClick;
		}
	}

	#endregion

	#region Logics

	/// <summary>
	/// nowPhase is set first because the cost and hint code run by RefreshResearchLab read it.
	/// </summary>
	private void PhaseChange(ScienceLabUIController.Phase phase, ScienceLabUIController.Phase nextPhase) {
		nowPhase = nextPhase;
		if (nextPhase == ScienceLabUIController.Phase.ResearchLab || nextPhase == ScienceLabUIController.Phase.UpgradeLab) {
			RefreshResearchLab();
		}
	}
	
	/// <summary>
	/// Empties every slot and its rawMaterial entry, then recomputes the cost, which is 0 with no
	/// materials, and sends the hint bar back toward full; the hint step does nothing outside the
	/// research phase.
	/// </summary>
	public void RefreshResearchLab() {
		for (int i = 0; i < researchSlotArray.Length; ++i) {
			researchSlotArray[i].SetupCell("icon_unknown", "0");
			researchSlotArray[i].Def = null;
			researchSlotArray[i].CacheQty = 0;
			
			rawMaterial[i].def = null;
			rawMaterial[i].qty = 0;
		}
		RefreshCostCoin();
		SetHintByProduceValue(0);
	}
	#endregion
	#region Click Button
	/// <summary>
	/// The coin cost is read back from the label RefreshCostCoin wrote and stays 0 during the
	/// tutorial. Each check below returns before anything is deducted or saved.
	/// </summary>
	private void ConfirmButtonClick(GameObject button) {
		UserProfile selectedProfile = Manager.UserProfileManager.GetSelectedProfile();
		
		int costCoin = 0;
		if (!uiMainController.PlayTutorial) {
			int.TryParse(lblCostCoin.text, out costCoin);
		}
		if (selectedProfile.Coins < costCoin) {
			Localization localizeText = Localization.instance;
			Hashtable popupInfo = new Hashtable();
			popupInfo.Add("Title", localizeText.Get("txt_NotEnoughCoinTitle"));
			popupInfo.Add("Message", localizeText.Get("txt_NotEnoughCoinMsg"));
			popupInfo.Add("CloseButtonVisible", "false");
			Manager.PopupManager.ShowPopup(PopupType.Message, null, popupInfo);
			return;
		}
		
		// Slots are copied into rawMaterial so the gacha sees the current selection.
		for (int i = 0; i < researchSlotArray.Length; i++) {
			rawMaterial[i].def = researchSlotArray[i].Def;
			rawMaterial[i].qty = researchSlotArray[i].CacheQty;
		}
		int totalSrcValue = Manager.GachaManager.CalGachaSourceValue(rawMaterial);
		if (totalSrcValue <= 0) {
			Localization localizeText = Localization.instance;
			Hashtable popupInfo = new Hashtable();
			popupInfo.Add("Title", localizeText.Get("txt_NoResourceTitle"));
			popupInfo.Add("Message", localizeText.Get("txt_NoResourceSelect"));
			popupInfo.Add("CloseButtonVisible", "false");
			Manager.PopupManager.ShowPopup(PopupType.Message, null, popupInfo);
			return;
		}
		
		// Live resource dictionary of the profile; quantities are reduced in place below and
		// persisted by SaveResoures at the end.
		Dictionary<string, ItemData> selectedItemConfig = selectedProfile.GetItemInfo(UserProfile.ItemDictIndex.Resource);
		
		if (nowPhase == ScienceLabUIController.Phase.ResearchLab) {
			// Inventory capacity comes from the size attribute of the invSlotLimit support level;
			// a full inventory blocks research.
			int limitSize = int.Parse(selectedProfile.AllSupportLevel["invSlotLimit"].GetAttributeValue("size"));
			if (selectedProfile.InvData.Count >= limitSize) {
				Localization localizeText = Localization.instance;
				Hashtable popupInfo = new Hashtable();
				popupInfo.Add("Title", localizeText.Get("txt_InventoryFullTitle"));
				string message = string.Format(localizeText.Get("txt_InventoryFullMsg"),
				                               localizeText.Get("txt_FacilityLab"));
				popupInfo.Add("Message", message);
				popupInfo.Add("CloseButtonVisible", "false");
				Manager.PopupManager.ShowPopup(PopupType.Message, null, popupInfo);
				return;
			}
			
			BaseData gachaResult = Manager.GachaManager.GachaUnitAndSkill(totalSrcValue, 2000);

			// Tutorial steps replace the random result with a fixed skill or unit chosen by
			// TutorialIndex.
			if (uiMainController.PlayTutorial) {
				uiMainController.TutorialUnHighlightBtn(btnConfirm.gameObject, true);
				if (uiMainController.TutorialIndex == 0) {
					gachaResult = new SkillData("HEROSP02", 0, 1);
				} else if (uiMainController.TutorialIndex == 1) {
					gachaResult = new UnitData("G01", 0, 20);
				}
			}
			
			// A null result leaves materials, coins and the profile untouched.
			if (gachaResult == null) {
				return;
			}
			
			// Materials are consumed only if their key is in the dictionary, and a quantity never
			// drops below 0: 3 held and 5 used leaves 0.
			foreach (GachaMaterial mat in rawMaterial) {
				if (mat.def == null) {continue;}
				ItemData selectedItemData = null;
				if (selectedItemConfig.TryGetValue(mat.def.Key, out selectedItemData)) {
					selectedItemConfig[mat.def.Key].Qty = Math.Max(0, selectedItemData.Qty-mat.qty);
				}
			}
			
			Configuration config = ConfigGroup.GetConfigByKey(gachaResult.Key);
			Definition targetDef = config.GetDefinitionByInternalKey(gachaResult.Key);

			animationController.SetupAnimation(targetDef);

			panelResultInfoView.RefreshInfo(gachaResult);
			
			uiMainController.ConFirmGacha(null, null);
			// Moving the panel to the origin shows the result window; CloseResultWindow hides it
			// by moving it 2000 units along x.
			panel_ResultWindow.transform.localPosition = Vector3.zero;
			animationController.Play();
			
			// Units and special attacks go to the inventory. An item result raises the count of an
			// item already in the resource dictionary and is otherwise not stored.
			if (config is ArmyUnitConfiguration || config is SpecialAttackConfiguration) {
				selectedProfile.AddInvData(gachaResult);
				selectedProfile.SaveInvData();
				
				if (config is ArmyUnitConfiguration) {
					// The PlayerPrefs key makes this milestone report only once per device.
					string m3Key = "MadeFirstRobot";
					if (!PlayerPrefs.HasKey(m3Key)) {
						PlayerPrefs.SetInt(m3Key, 1);
						Manager.M3Wrapper.CompleteAction(m3Key);
					}
				}
			} else if (config is ItemConfiguration) {
				ItemData itemData = null;
				if (selectedItemConfig.TryGetValue(gachaResult.Key, out itemData)) {
					selectedItemConfig[gachaResult.Key].Qty++;
				}
			}
			// Analytics event keyed by the input value bucket, with the result key as the value;
			// 2500 falls in 2000 - 3000.
			Hashtable m3Params = new Hashtable();
			m3Params.Add("[Summary]InputProduceValue", ProduceValueToFlurryKey(totalSrcValue));
			m3Params.Add("[Summary]Result", gachaResult.Key);
			m3Params.Add(ProduceValueToFlurryKey(totalSrcValue), gachaResult.Key);
			M3Wrapper.Report("Research Lab Data", m3Params);
		}
		else if (nowPhase == ScienceLabUIController.Phase.UpgradeLab) {
			if (uiMainController.SelectedInvCell.BaseData is UnitData) {
				// A copy is taken before GachaUpgrade so the before state survives for the
				// experience animation and the before/after views.
				UnitData oldData = (UnitData)uiMainController.SelectedInvCell.BaseData;
				UnitData copyOldData = new UnitData(oldData);
				UnitData newData = (UnitData)Manager.GachaManager.GachaUpgrade(oldData, rawMaterial);
				
				foreach (GachaMaterial mat in rawMaterial) {
					if (mat.def == null) {continue;}
					ItemData selectedItemData = null;
					if (selectedItemConfig.TryGetValue(mat.def.Key, out selectedItemData)) {
						selectedItemConfig[mat.def.Key].Qty = Math.Max(0, selectedItemData.Qty-mat.qty);
					}
				}

				if (uiMainController.PlayTutorial) {
					uiMainController.TutorialUnHighlightBtn(btnConfirm.gameObject, true);
				}
				
				Configuration config = ConfigGroup.GetConfigByKey(newData.Key);
				Definition targetDef = config.GetDefinitionByInternalKey(newData.Key);
				
				animationController.SetupAnimation(targetDef);
				
				uiMainController.ConFirmGacha(copyOldData, newData);
				panel_ResultWindow.transform.localPosition = Vector3.zero;

				// Animates experience from the old value to the new one, using the old data's
				// experience type.
				animationController.SetExpAnimation(copyOldData.ExpType, copyOldData.Exp, newData.Exp, copyOldData);
				animationController.Play();
				
				// Unit upgrades save both inventory and hero data.
				selectedProfile.SaveInvData();
				selectedProfile.SaveHeroData();

				// Milestone reported once, when the upgraded unit is the profile's selected hero.
				if (oldData.Key == selectedProfile.SelectedHeroKey) {
					string m3Key = "1stUpgradeHero";
					if (!PlayerPrefs.HasKey(m3Key)) {
						PlayerPrefs.SetInt(m3Key, 1);
						Manager.M3Wrapper.CompleteAction(m3Key);
					}
				}

				// The analytics bucket uses total produced experience; 12000 falls in 10000 -
				// 30000.
				int totalProduceExp = Manager.GachaManager.CalculateTotalProduceExp(rawMaterial);
				Hashtable m3Params = new Hashtable();
				m3Params.Add("[Summary]InputProduceExp", ProduceExpToFlurryKey(totalProduceExp));
				m3Params.Add("[Summary]Upgrade Unit", newData.Key);
				m3Params.Add(ProduceExpToFlurryKey(totalProduceExp), newData.Key);
				M3Wrapper.Report("Upgrade Unit Data", m3Params);
			}
			else if (uiMainController.SelectedInvCell.BaseData is SkillData) {
				SkillData oldData = (SkillData)uiMainController.SelectedInvCell.BaseData;
				SkillData copyOldData = new SkillData(oldData);
				SkillData newData = (SkillData)Manager.GachaManager.GachaUpgrade(oldData, rawMaterial);
				// Skill definitions are looked up directly in the special attack configuration.
				Definition targetDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(newData.Key);
				
				foreach (GachaMaterial mat in rawMaterial) {
					if (mat.def == null) {continue;}
					ItemData selectedItemData = null;
					if (selectedItemConfig.TryGetValue(mat.def.Key, out selectedItemData)) {
						selectedItemConfig[mat.def.Key].Qty = Math.Max(0, selectedItemData.Qty-mat.qty);
					}
				}
				
				animationController.SetupAnimation(targetDef);
				
				uiMainController.ConFirmGacha(copyOldData, newData);
				panel_ResultWindow.transform.localPosition = Vector3.zero;

				animationController.SetExpAnimation(copyOldData.ExpType, copyOldData.Exp, newData.Exp, copyOldData);
				animationController.Play();
				
				// Only inventory data is saved for skill upgrades.
				selectedProfile.SaveInvData();

				int totalProduceExp = Manager.GachaManager.CalculateTotalProduceExp(rawMaterial);
				Hashtable m3Params = new Hashtable();
				m3Params.Add("[Summary]InputProduceExp", ProduceExpToFlurryKey(totalProduceExp));
				m3Params.Add("[Summary]Upgrade Skill", newData.Key);
				m3Params.Add(ProduceExpToFlurryKey(totalProduceExp), newData.Key);
				M3Wrapper.Report("Upgrade Skill Data", m3Params);
			}
		}
		// Coins are charged only after a branch has finished; in the tutorial the progress counter
		// advances instead. Saving resources persists the deducted material quantities before the
		// slots are cleared.
		if (!uiMainController.PlayTutorial) {
			Manager.UpgradeManager.Purchase(BuyUnit.Coins, costCoin);
		} else {
			selectedProfile.UITutorialProgress++;
		}
		selectedProfile.SaveResoures();
		RefreshResearchLab();
	}
	
	/// <summary>
	/// Maps a research input value to a bucket 1000 wide; all values of 6000 or more share the last
	/// one. 5999 gives 5000 - 6000 and 6000 gives &gt; 6000.
	/// </summary>
	private string ProduceValueToFlurryKey(int produceValue) {
		if (produceValue < 1000) {
			return "0 - 1000";
		} else if (produceValue < 2000) {
			return "1000 - 2000";
		} else if (produceValue < 3000) {
			return "2000 - 3000";
		} else if (produceValue < 4000) {
			return "3000 - 4000";
		} else if (produceValue < 5000) {
			return "4000 - 5000";
		} else if (produceValue < maxProduceValue) {
			return "5000 - 6000";
		} else {
			return "> 6000";
		}
	}
	
	/// <summary>
	/// Same bucketing for produced experience, with wider buckets as values grow; negative values
	/// land in the first bucket.
	/// </summary>
	private string ProduceExpToFlurryKey(int produceValue) {
		if (produceValue < 1000) {
			return "0 - 1000";
		} else if (produceValue < 5000) {
			return "1000 - 5000";
		} else if (produceValue < 10000) {
			return "5000 - 10000";
		} else if (produceValue < 30000) {
			return "10000 - 30000";
		} else if (produceValue < 50000) {
			return "30000 - 50000";
		} else if (produceValue < 100000) {
			return "50000 - 100000";
		} else if (produceValue < 200000) {
			return "100000 - 200000";
		} else {
			return "> 200000";
		}
	}
	
	/// <summary>
	/// Moves the panel off screen rather than disabling it, then refreshes the upgrade view so it
	/// shows the upgraded data.
	/// </summary>
	private void CloseResultWindow(GameObject button) {
		panel_ResultWindow.transform.localPosition = new Vector3(2000.0f, 0.0f, 0.0f);
		animationController.StopGotchaAnimation();
		if (nowPhase == ScienceLabUIController.Phase.UpgradeLab) {
			uiMainController.UpgradeInfoViewer.RefreshInfo(uiMainController.SelectedInvCell.BaseData);
		}

		// Tutorial phase 5 advances when the result window closes.
		if (uiMainController.PlayTutorial && uiMainController.TutorialPhase == 5) {
			uiMainController.ProceedTutorial(uiMainController.TutorialPhase);
		}
	}
	
	/// <summary>
	/// Opens the resource selection popup for the clicked slot, unless the profile holds no
	/// resource with a positive quantity.
	/// </summary>
	public void ResearchSlotClick(GameObject button) {
		UserProfile selectedProfile = Manager.UserProfileManager.GetSelectedProfile();
		Dictionary<string, ItemData> itemDict = selectedProfile.GetItemInfo(UserProfile.ItemDictIndex.Resource);

		bool noMoreItem = true;
		foreach (KeyValuePair<string, ItemData> item in itemDict) {
			if (item.Value.Qty > 0) {
				noMoreItem = false;
				break;
			}
		}
		if (noMoreItem) {
			Localization localizeText = Localization.instance;
			Hashtable popupInfo = new Hashtable();
			popupInfo.Add("Title", localizeText.Get("txt_NoResourceTitle"));
			popupInfo.Add("Message", localizeText.Get("txt_NoResourceMsg"));
			popupInfo.Add("CloseButtonVisible", "false");
			Manager.PopupManager.ShowPopup(PopupType.Message, null, popupInfo);
			return;
		}
		
		// Records which slot the selection will fill.
		for (int i = 0; i < researchSlotArray.Length; i++) {
			if (researchSlotArray[i].gameObject == button) {
				researchSlotIndex = i;
				break;
			}
		}

		Hashtable popupSettings = new Hashtable();
		popupSettings.Add("TitleVisible", "false");
		popupSettings.Add("MessageVisible", "false");
		popupSettings.Add("ConfirmButtonVisible", "false");
		popupSettings.Add("CancelButtonVisible", "false");
		// SelectViewHandler tracks the popup's show and hide state for SelectButtonClick.
		SelectCellViewPopup selectWindow = (SelectCellViewPopup)Manager.PopupManager.ShowPopup(PopupType.SelectCellView, SelectViewHandler, popupSettings);
		Manager.Audio.SoundControl.PlaySFX(0);

		// Hiding the close button during the tutorial leaves a selection as the only way forward.
		if (uiMainController.PlayTutorial) {
			selectWindow.CloseBtn.SetActive(false);
		}

		selectWindow.WidgetContainer.columns = 1;
		selectWindow.WidgetContainer.padding.y = 10;
		
		int recordIndex = 0;
		// Keys are sorted so the list order is stable, and recordIndex numbers only the cells
		// actually created.
		var itemDictKeyString = itemDict.Keys.ToList();
		itemDictKeyString.Sort();
		for (int i = 0; i < itemDictKeyString.Count; i++) {
			ItemData item = itemDict[itemDictKeyString[i]];

			bool haveAlreadySelect = false;
			// An item placed in another slot is left out, so no item fills two slots; the slot
			// being edited may keep its own item.
			for (int j = 0; j < researchSlotArray.Length; j++) {
				if (researchSlotIndex != j && researchSlotArray[j].Def != null && researchSlotArray[j].Def.Key == item.Key) {
					haveAlreadySelect = true;
					break;
				}
			}

			if (!haveAlreadySelect && item.Qty > 0) {
				Transform recordTrans = selectWindow.CreateCell(rawCellPref.gameObject);
				ResourceCell recordCell = recordTrans.GetComponent<ResourceCell>();
				recordCell.onFinishSelect = SelectButtonClick;
				recordCell.ButtonID = recordIndex;
				recordCell.SetupCell(item);
				++recordIndex;
				
				// Reopening a filled slot presets the cell's quantity and scroll bar: 3 of 12 sets
				// the bar to 0.25.
				if (researchSlotArray[researchSlotIndex].CacheQty > 0 && researchSlotArray[researchSlotIndex].Def.Key == item.Key) {
					recordCell.CacheQty = researchSlotArray[researchSlotIndex].CacheQty;
					recordCell.QtyScrollBar.value = (float)recordCell.CacheQty/(float)recordCell.MaxQty;
				}
			}
		}
		
		// Tutorial phase 3 advances once the popup is open.
		if (uiMainController.PlayTutorial && uiMainController.TutorialPhase == 3) {
			uiMainController.ProceedTutorial(uiMainController.TutorialPhase);
		}
	}
	#endregion
	
	/// <summary>
	/// Upgrade cost is the target's level times 10 times the total quantity in filled slots: level
	/// 3 with 5 and 2 gives 30 × 7 = 210. Research cost sums each material's produce attribute
	/// times its quantity: produce 100 × 4 = 400. Other phases cost 0.
	/// </summary>
	private void RefreshCostCoin() {
		int costCoin = 0;
		int lvValue = 0;
		int levelValue = 0;
		
		if (nowPhase == ScienceLabUIController.Phase.UpgradeLab) {
			// Data that is neither a unit nor a skill leaves the level factor, and so the cost, at
			// 0.
			if (uiMainController.SelectedInvCell.BaseData is UnitData) {
				lvValue = ((UnitData)uiMainController.SelectedInvCell.BaseData).Level * 10;
			}
			else if (uiMainController.SelectedInvCell.BaseData is SkillData) {
				lvValue = ((SkillData)uiMainController.SelectedInvCell.BaseData).Level * 10;
			}
			
			for (int i = 0; i < researchSlotArray.Length; i++) {
				if (researchSlotArray[i].Def != null) {
					levelValue += researchSlotArray[i].CacheQty;
				}
			}
			
			costCoin = lvValue*levelValue;
		} else if (nowPhase == ScienceLabUIController.Phase.ResearchLab) {
			for (int i = 0; i < researchSlotArray.Length; i++) {
				if (researchSlotArray[i].Def != null) {
					Definition rankConfig = (Definition)researchSlotArray[i].Def.ChildObjectMap["RankValue"];
					costCoin += int.Parse(rankConfig.GetAttributeValue("produce"))*researchSlotArray[i].CacheQty;
				}
			}
		}
		lblCostCoin.text = costCoin.ToString();
	}

	/// <summary>
	/// Called by a popup cell. Quantity 0 empties the slot, except in the tutorial, where the
	/// method returns and leaves the slot and popup unchanged.
	/// </summary>
	private void SelectButtonClick(ResourceCell selectedCell) {
		if (selectedCell.CacheQty == 0) {
			if (uiMainController.PlayTutorial) {
				return;
			}
			researchSlotArray[researchSlotIndex].SetupCell("icon_unknown", "0");
			researchSlotArray[researchSlotIndex].Def = null;
			researchSlotArray[researchSlotIndex].CacheQty = 0;
		} else {
			researchSlotArray[researchSlotIndex].SetupCell(selectedCell.Icon.spriteName, selectedCell.CacheQty.ToString());
			researchSlotArray[researchSlotIndex].Def = selectedCell.Def;
			researchSlotArray[researchSlotIndex].CacheQty = selectedCell.CacheQty;
		}
		
		// Hides the popup only once it has finished showing.
		if (finishShowPopup) {
			Manager.PopupManager.HideLastPopup();
		}
		
		RefreshCostCoin();

		if (uiMainController.PlayTutorial && uiMainController.TutorialPhase == 4) {
			uiMainController.ProceedTutorial(uiMainController.TutorialPhase);
		}

		// Mirrors the slots into rawMaterial so the hint reflects the new total source value.
		for (int i = 0; i < researchSlotArray.Length; i++) {
			rawMaterial[i].def = researchSlotArray[i].Def;
			rawMaterial[i].qty = researchSlotArray[i].CacheQty;
		}
		this.SetHintByProduceValue(Manager.GachaManager.CalGachaSourceValue(rawMaterial));
	}
	
	/// <summary>
	/// Cancel and Close only play a sound; FinishShow and FinishHide toggle finishShowPopup.
	/// </summary>
	private void SelectViewHandler(PopupResponse response) {
		switch (response) {
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			Manager.Audio.SoundControl.PlaySFX(1);
			break;
		case PopupResponse.FinishShow:
			finishShowPopup = true;
			break;
		case PopupResponse.FinishHide:
			finishShowPopup = false;
			break;
		}
	}
	
	[SerializeField]
	private UISlider hintSlider;
	[SerializeField]
	private UISprite hintBarBottom;
	private int hintBarHeight;
	
	private float enableHintBarValue;
	private float nowHintBarValue;

	/// <summary>
	/// The confirm threshold on the bar is 1 − 0.3^0.7 ≈ 0.57, the bar value reached at a produce
	/// value of 1800 (0.3 × 6000). The bottom sprite covers the remaining ≈ 0.43 of the bar height,
	/// so 86 of 200 pixels. The bar starts full with its thumb hidden.
	/// </summary>
	private void InitHintBarValues() {
		hintBarHeight = hintSlider.backgroundWidget.height;
		enableHintBarValue = 1 - Mathf.Pow(0.3f, 0.7f);
		hintBarBottom.height = Mathf.RoundToInt((1 - enableHintBarValue) * hintBarHeight);
		nowHintBarValue = 1.0f;
		hintSlider.value = 1.0f;
		hintSlider.thumb.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bar value is 1 − (value/6000)^0.7, clamped to 0..1: 0 gives 1, 1800 gives ≈ 0.57, and
	/// 6000 or more gives 0. Only the research phase moves the bar.
	/// </summary>
	private void SetHintByProduceValue(int produceValue) {
		if (nowPhase != ScienceLabUIController.Phase.ResearchLab) {
			return;
		}
		float oldValue = nowHintBarValue;
		nowHintBarValue = Mathf.Clamp01(1 - Mathf.Pow(produceValue / 6000f, 0.7f));

		// True only when the value crosses the threshold. Dropping to or below it enables confirm
		// and rising above it disables confirm; otherwise the button keeps its state.
		if ((oldValue > enableHintBarValue) == (nowHintBarValue <= enableHintBarValue)) {
			SetConfirmBtnActive(oldValue > enableHintBarValue);
		}
		
		 StartCoroutine(StartHintBarAnimation(oldValue, nowHintBarValue));
	}
	/// <summary>
	/// Moves the slider at a rate that covers the distance in slideBarAnimationTime seconds, so 1 →
	/// 0.57 moves at −0.43 per second. The target check runs before each step, so the value can
	/// pass the target by one frame's step. Changes of 0.01 or less skip the animation, and the
	/// thumb hides again when the target is full.
	/// </summary>
	private IEnumerator StartHintBarAnimation(float oldeValue, float nowValue) {
		hintSlider.thumb.gameObject.SetActive(true);
		if (Mathf.Abs(nowValue - oldeValue) > 0.01f) {
			float step = (nowValue - oldeValue) / slideBarAnimationTime;
			bool reachTarget = false;
			while (!reachTarget) {
				reachTarget = nowValue > oldeValue ? hintSlider.value >= nowValue : hintSlider.value <= nowValue;
				hintSlider.value += step * Time.deltaTime;
				yield return null;
			}
		}
		if (nowValue >= 1) {
			hintSlider.thumb.gameObject.SetActive(false);
		}
		StopCoroutine("StartHintBarAnimation");
	}


	/// <summary>
	/// The tutorial keeps the button usable whatever the hint says; toggling the collider switches
	/// whether it can be clicked.
	/// </summary>
	public void SetConfirmBtnActive(bool active) {
		if (active || uiMainController.PlayTutorial) {
			btnConfirm.GetComponentInChildren<UISprite>().spriteName = "science_lab_spin_btn";
			btnConfirm.collider.enabled = true;
		} else {
			btnConfirm.GetComponentInChildren<UISprite>().spriteName = "science_lab_spin_btn_blk";
			btnConfirm.collider.enabled = false;
		}
	}
}
