/*
 * Runs the in-game slot bar during a match. On entering the state it gathers the non-empty slot
 * buttons, points them back at this action and builds a list of cooldown timers; each fixed step
 * then counts the timers down and enables or disables buttons. Button presses come back through
 * the Pressed methods, which check cooldowns and other conditions before summoning a unit, firing
 * the hero's special attack or using an item. Index i of slotButtons, coolDownTimer and the
 * profile's SelectedInGameSlot list is treated as the same slot throughout. A summon pushes its
 * cooldown onto the other summon buttons.
 */
using HutongGames.PlayMaker;
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Summon Control")]
	public class InGameSlotControl:FsmStateAction {
		[Tooltip("Find Unit Manager to summon unit")][CheckForComponent(typeof(UnitManager))][RequiredField]
		public FsmOwnerDefault UnitManagerObject;
		[RequiredField][Tooltip("Game object which contin slotbutton")]
		public FsmOwnerDefault slotButtonGroup;
		private UnitManager unitManager;
		private ItemManager itemManager;
		public FsmFloat summonInterval=0;
		public FsmFloat skillCDSpeed=1;
		public FsmBool freezeSkill=false;
		/// <summary>
		/// Sentinel value for summonInterval: while it equals -10, summons are refused, summon
		/// buttons are not re-enabled, and summon timers stop counting down.
		/// </summary>
		public const float SUMMON_LOCK=-10;
		/// <summary>
		/// One entry per slot, in seconds; a slot is usable only when its entry is at or below
		/// zero.
		/// </summary>
		private List<float> coolDownTimer;
		private UserProfileManager userProfileMgr;
		private UserProfile userProfile;
		private int spawnCount=0;
		
		private List<InGameSlotButton> slotButtons;
		public InGameFriendButton friendButton;
		private Hero hero;
		private bool trigger;

		private Vector2 scrollViewVector = Vector2.zero;
		private Vector2 scrollViewVector2 = Vector2.zero;

		public override void Awake(){
			// Without this, PlayMaker does not call OnFixedUpdate, and no cooldown would ever
			// count down.
			Fsm.HandleFixedUpdate=true;
		}

		public override void OnEnter ()
		{
			var obj=Fsm.GetOwnerDefaultTarget(UnitManagerObject);
			unitManager=obj.GetComponent<UnitManager>();
			itemManager=obj.GetComponent<ItemManager>();
			userProfileMgr = Manager.UserProfileManager;
			userProfile = userProfileMgr.GetSelectedProfile();
			hero=unitManager.SummonedHero;
			var s=ConfigGroup.GameConfig.GetDefinitionByInternalKey("game");
			summonInterval=Fsm.GetFsmFloat("summonInterval");
			// The config string is parsed with the invariant culture, so a value such as "1.5"
			// reads the same on every device locale.
			summonInterval.Value=float.Parse((string)s.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);

			List<InGameSlotButton> tmp=new List<InGameSlotButton>();
			var slotTmp=Fsm.GetOwnerDefaultTarget(slotButtonGroup);
			slotButtons=slotTmp.GetComponentsInChildren<InGameSlotButton>().ToList();
			tmp.AddRange(slotButtons);
			// Walks backwards so that RemoveAt on slotButtons does not shift the indices still to
			// be visited; empty buttons are dropped and the others are wired to this action.
			for(int i=tmp.Count-1;i>=0;i--) {
				if(!tmp[i].isEmpty) {
					tmp[i].slotControl=this;
					tmp[i].enabled=true;
					tmp[i].collider.enabled=true;
				} else {
					slotButtons.RemoveAt(i);
				}
			} 

			// A timer is added for every button found, empty or not, all starting at 0 so that
			// each slot is ready at once.
			coolDownTimer=new List<float>();
			for(int i=0;i<tmp.Count;i++) {
				if(!tmp[i].isEmpty) {
					tmp[i].PlayReadyEffect(true);
				}
				coolDownTimer.Add(0);
			}
			friendButton.InGameSlotControl=this;
            friendButton.TriggerButton(true);
		}

		public override void OnExit ()
		{
			if(slotButtons!=null)
			{
				// Iterates over a copy, and unhooks only summon buttons from this action.
				var list=new List<InGameSlotButton>(slotButtons);
				for(int i=0;i<list.Count;i++) {
					if(list[i] is InGameSummonButton)
						((InGameSummonButton)list[i]).slotControl=null;
				}
				// Resets the timers so that entering the state again starts with every slot ready.
				for(int i=0;i<coolDownTimer.Count;i++) {
					coolDownTimer[i]=0;
				}
			}
		}

		/// <summary>
		/// Spawns every troop in the friend list. Success only means the list was present and not
		/// empty, even if no spawn returned an object. The sound depends only on the last spawn.
		/// </summary>
		public bool PressedFriendButton()
		{
			bool isSuccess=false;
			GameObject unitSummoned=null;
			List<TroopInfo> friendUnit;
			friendUnit=Manager.Parse.ParseFriend.FrdTroopInfo;
			if(friendUnit!=null){
				foreach(TroopInfo unit in friendUnit){
					UnitData temp=new UnitData(unit.UnitID,unit.Exp);
					unitSummoned = unitManager.UnitSpawn(temp);
					isSuccess=true;
				}
				
				if(unitSummoned!=null){
					Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Summon);
				}
			}
			
			return isSuccess;
		}
		
		public GameObject PressedSummonButton(int buttonIndex,int coolDownTimerIndex){
			UnitData unit=((UnitData)userProfile.SelectedInGameSlot[buttonIndex]);
            // A summon needs the unit manager's approval, at least one remaining summon life, an
            // expired timer for this slot, and summons not being locked.
            if (unitManager.AbleSummonUnit(unit.Key) && unit.SummonLife - 1 >= 0 && coolDownTimer[coolDownTimerIndex] <= 0 && summonInterval.Value!=SUMMON_LOCK)
            {
				GameObject obj=SummonUnit(buttonIndex,coolDownTimerIndex,UnitOwner.Player);
				return obj;
			}
			return null;
		}
		
		/// <summary>
		/// Only UnitOwner.Player does anything here; any other owner gets null and no sound.
		/// </summary>
		public GameObject SummonUnit(int buttonIndex,int coolDownTimerIndex,UnitOwner unitOwner){
			GameObject obj=null;
			if(unitOwner==UnitOwner.Player){
				UnitData unit=((UnitData)userProfile.SelectedInGameSlot[buttonIndex]);
                unit.SummonLife--;
				Definition def=ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unit.Key);
				// The unit's "lanes" attribute is upper-cased and parsed into the Lanes enum, and
				// only Lanes.AIR sets the airborne flag on the spawn. An unknown name makes
				// Enum.Parse throw.
				string lanesStr=def.GetAttributeValue("lanes").ToUpper();
				Lanes lanes=(Lanes)Enum.Parse(typeof(Lanes),lanesStr);
				var unitName = unitManager.GetNextSummonUnitName(UnitOwner.Player, unit.Key);
				var position = unitManager.GetNextSpawnPosition(def, UnitOwner.Player);
                obj = unitManager.UnitSpawn(unitName, def, position,UnitOwner.Player, unit.Level, lanes==Lanes.AIR, false);
                ((InGameSummonButton)slotButtons[buttonIndex]).RefreshButton(unit);
                // The pressed button's full cooldown becomes the minimum for every summon button,
                // so summons share one cooldown.
                SyncCoolDownTimer(slotButtons[buttonIndex].MaxCDTime);
			}

			if(obj!=null)
			{
				Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Summon);
			}
			return obj;
		}
		
		public bool PressedSkillButton(int buttonIndex) {
			if(ValidToStartSPAttack(buttonIndex)) {
				StartSPAttack(buttonIndex);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// The cast fails if the slot is not a skill button, so callers check validity first.
		/// </summary>
		public void StartSPAttack(int buttonIndex) {
			InGameSkillButton skillButton=((InGameSkillButton)slotButtons[buttonIndex]);
			SkillData skillData=(SkillData)userProfile.SelectedInGameSlot[buttonIndex];
			int level=skillData.Level;
			hero.DoHeroSPAttack(skillButton.spIndex,level);
			coolDownTimer[buttonIndex]=skillButton.MaxCDTime;
			// Disables every enabled skill button, including the one just pressed.
			// UpdateSlotButton re-enables each one once its own timer has run out and the hero has
			// left the "Special Attack" state.
			for(int i=0;i<slotButtons.Count;i++) {
				if(slotButtons[i] is InGameSkillButton && !slotButtons[i].Disabled){
					((InGameSkillButton)slotButtons[i]).DisableButton(true);
					slotButtons[i].PlayReadyEffect(false);
				}
			}
		}
		
		public bool ValidToStartSPAttack(int buttonIndex) {
			try{
				// A skill is allowed only when its timer has run out, skills are not frozen, and
				// the hero is not already in its "Special Attack" state.
				if(coolDownTimer[buttonIndex]<=0 && !freezeSkill.Value && !hero.Fsm.ActiveStateName.Equals("Special Attack")) {
					return true;
				}
			}catch(Exception ex){
				// A bad index or a missing hero or FSM lands here. The details are logged and the
				// press counts as invalid instead of throwing.
				Debug.LogWarning(ex.Message+"\n"+coolDownTimer.Count+" "+buttonIndex+" "+freezeSkill.Value+" "+(hero!=null?hero.Fsm:null));
			}
			return false;
		}
		
		public bool PressedItemButton(int buttonIndex) {
			if(ValidToUseItem(buttonIndex)) {
				var result=UseSlotItem(buttonIndex,Utils.Hash(ItemArgsKey.EventSender,"Host"));
				return result;
			}
			return false;
		}

		public bool UseSlotItem(int buttonIndex)
        {
			return UseSlotItem(buttonIndex,new Hashtable());
		}

		/// <summary>
		/// The cooldown starts and the quantity drops only if the item manager reports the item as
		/// used; the quantity is kept at 0 or above.
		/// </summary>
		public bool UseSlotItem(int buttonIndex,Hashtable hashTable) {
			if(itemManager.UseSlotItem(userProfile.SelectedInGameSlot[buttonIndex].Key,hashTable)) {
				coolDownTimer[buttonIndex]=slotButtons[buttonIndex].MaxCDTime;
				((ItemData)userProfile.SelectedInGameSlot[buttonIndex]).Qty=Mathf.Max(0,((ItemData)userProfile.SelectedInGameSlot[buttonIndex]).Qty-1);
				return true;
			}
			return false;
		}
		
		public bool ValidToUseItem(int buttonIndex) {
			if(coolDownTimer[buttonIndex]<=0 && ((ItemData)userProfile.SelectedInGameSlot[buttonIndex]).Qty>0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raises summon timers and never lowers them. For example, with timeValue 5, a summon
		/// timer at 2 becomes 5 and one at 7 stays 7. Buttons whose index is -1 or out of range are
		/// skipped.
		/// </summary>
		private void SyncCoolDownTimer(float timeValue)
        {
			foreach(InGameSlotButton button in slotButtons)
			{
				if(button is InGameSummonButton
				&& button.coolDownTimerIndex!=-1
				&& button.coolDownTimerIndex<coolDownTimer.Count
				&& coolDownTimer[button.coolDownTimerIndex] < timeValue)
				{
					coolDownTimer[button.coolDownTimerIndex]=timeValue;
					button.coolDownTime=timeValue;
				}
			}
        }
		
		public override void OnFixedUpdate() {
			if(coolDownTimer!=null) {
				for(int i=0;i<coolDownTimer.Count;i++) {
					// Only running timers are touched. Skill timers shrink at skillCDSpeed times
					// real time and stop at 0. Summon timers pause while summons are locked. Other
					// timers may drop below zero, which the <= 0 checks still treat as ready.
					if(coolDownTimer[i]>0) {
						if(slotButtons[i] is InGameSummonButton && Fsm.GetFsmFloat("summonInterval").Value==SUMMON_LOCK){ }
						else if(slotButtons[i] is InGameSkillButton)
							coolDownTimer[i]=Math.Max((coolDownTimer[i]-Time.deltaTime*skillCDSpeed.Value),0);
						else 
							coolDownTimer[i]-=Time.deltaTime;
					}
				}
			}
			UpdateSlotButton();
		}
		
		/// <summary>
		/// Called every fixed step after the timers tick. It redraws each cooldown layer and
		/// toggles the PlayReadyEffect only when a button's state actually changes.
		/// </summary>
		private void UpdateSlotButton()
        {
			var list=new List<InGameSlotButton>();
			list.AddRange(slotButtons);
			for(int i=0;i<list.Count;i++) {
				list[i].UpdateCoolDownLayer(coolDownTimer[i]);
				if(userProfile.SelectedInGameSlot[i] is UnitData) {
					UnitData ud=(UnitData)userProfile.SelectedInGameSlot[i];
					bool isAble=unitManager.AbleSummonUnit(ud.Key);
					if(isAble&& coolDownTimer[i]<=0 && ud.SummonLife>0 && summonInterval.Value!=SUMMON_LOCK) {
						if(list[i].Disabled) {
							list[i].DisableButton(false);
							list[i].PlayReadyEffect(true);
						}
					} else if(!isAble || coolDownTimer[i]>0 || ud.SummonLife<=0) {
						if(!list[i].Disabled) {
							list[i].DisableButton(true);
							list[i].PlayReadyEffect(false);
						}
					}
				} else if(userProfile.SelectedInGameSlot[i] is SkillData) {
					// Skill and item buttons are only re-enabled here; they are disabled where
					// they are used.
					if(ValidToStartSPAttack(i) && list[i].Disabled && coolDownTimer[i]<=0) {
						list[i].DisableButton(false);
						list[i].PlayReadyEffect(true);
					}
				} else if(userProfile.SelectedInGameSlot[i] is ItemData) {
					if(ValidToUseItem(i) && list[i].Disabled && coolDownTimer[i]<=0) {
						list[i].DisableButton(false);
						list[i].PlayReadyEffect(true);
					}
				} 
			}
		}
	}
}
