/*
 * Builds the in-game slot bar when the state is entered. It reads the summon cooldown from the
 * game config into the FSM's summonInterval variable, then creates one button for each entry in
 * the selected profile's SelectedInGameSlot list. The prefab is chosen by data type: unit, skill
 * or item. Empty buttons then fill the bar up to eight slots. Every button is copied from a prefab
 * and placed under the slot group. Only filled buttons get their slot indices and join the
 * internal list; empty ones are reset to the empty look. The control action that runs next relies
 * on this order.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Setup summon UI")]
	public class InGameSlotSetup:FsmStateAction {
		[Tooltip("Find Unit Manager to summon unit")]
		public FsmOwnerDefault UnitManagerObject;
		[Tooltip("Auto hero buttons")]
        public AutoHeroSummonButton[] heroSummonButtons;
		[Tooltip("Auto hero BG")]
		public UISprite autoHeroBG;
		private readonly int[] AUTO_HERO_BG_WIDTH = new int[] { 80, 160 };

		[RequiredField][Tooltip("Game object which contain slot button")]
		public FsmOwnerDefault slotButtonGroup;

		[RequiredField][Tooltip("Raw SlotButton prefab")]
		public FsmOwnerDefault[] rawSlotButton;

		private UserProfile userProfile;
		
		private List<InGameSlotButton> slotButton;

		public override void Reset() {
		}
		
		public override void OnEnter ()
        {
			userProfile=Manager.UserProfileManager.GetSelectedProfile();

			RepairController.RefreshTime();
			var s=ConfigGroup.GameConfig.GetDefinitionByInternalKey("game");
			var summonInterval=Fsm.GetFsmFloat("summonInterval");
			summonInterval.Value=float.Parse((string)s.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);
			slotButton=new List<InGameSlotButton>();
			// Entries that are none of the three data types get no button, which leaves a gap at
			// that position.
			for(int i=0;i<userProfile.SelectedInGameSlot.Count;i++) {
				if(userProfile.SelectedInGameSlot[i] is UnitData) {
					UnitData unitData=(UnitData)userProfile.SelectedInGameSlot[i];
					Definition def=ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitData.Key);
					var summonButton=Fsm.GetOwnerDefaultTarget(rawSlotButton[0]);
					CreateSlotbutton<UnitData,InGameSummonButton>(summonButton,i,def);
				} else if(userProfile.SelectedInGameSlot[i] is SkillData) {
					SkillData sd=(SkillData)userProfile.SelectedInGameSlot[i];
					Definition def=ConfigGroup.SpConfig.GetDefinitionByInternalKey(sd.Key);
					var skillButton=Fsm.GetOwnerDefaultTarget(rawSlotButton[1]);
					CreateSlotbutton<SkillData,InGameSkillButton>(skillButton,i,def);
				}  else if(userProfile.SelectedInGameSlot[i] is ItemData) {
					ItemData sd=(ItemData)userProfile.SelectedInGameSlot[i];
					Definition def=ConfigGroup.ItemConfig.GetDefinitionByInternalKey(sd.Key);
					var itemButton=Fsm.GetOwnerDefaultTarget(rawSlotButton[2]);
					CreateSlotbutton<ItemData,InGameItemButton>(itemButton,i,def);
				}
			}
			// Pads the bar to eight buttons with empty summon-style buttons; with eight or more
			// entries this loop does nothing.
			for(int i=userProfile.SelectedInGameSlot.Count;i<8;i++) {
				var raw=Fsm.GetOwnerDefaultTarget(rawSlotButton[0]);
				CreateSlotbutton<UnitData,InGameSlotButton>(raw,i,null);
			}
		}

		/// <summary>
		/// Places button n at x = 88 * n and names it with a two-digit prefix, so slot 3 sits at x
		/// = 264 and is named "03_" followed by the prefab name. The z of -1 and unit scale are set
		/// after parenting.
		/// </summary>
		private TSlotButton CreateSlotbutton<TSlotData,TSlotButton>(GameObject rawSlotButton,int buttonIndex,Definition def) where TSlotData : BaseData where TSlotButton : InGameSlotButton
		{
			var btn=(GameObject)GameObject.Instantiate(rawSlotButton);
			btn.transform.parent=Fsm.GetOwnerDefaultTarget(slotButtonGroup).transform;
			btn.name=buttonIndex.ToString("00")+"_"+btn.name;
			btn.transform.localPosition=new Vector3(0+88*buttonIndex,0,-1);
			btn.transform.localScale=Vector3.one;
			var slotButton=btn.GetComponent<TSlotButton>();
			if(def!=null) {
				// Setup runs only when the slot's data matches TSlotData, but indices are assigned
				// whenever a definition exists.
				if(userProfile.SelectedInGameSlot[buttonIndex] is TSlotData) {
					TSlotData id=(TSlotData)userProfile.SelectedInGameSlot[buttonIndex];
					slotButton.SetupButton(def,id);
				}
				slotButton.coolDownTimerIndex=buttonIndex;
				slotButton.buttonIndex=buttonIndex;
				this.slotButton.Add(slotButton);
			} else {
				slotButton.EmptyButton();
			}
			return slotButton;
		}
	}
}
