/*
 * Drives the summoned hero from on-screen controls and keeps one cooldown per hero special attack.
 * OnEnter reads each special's cooldown, preferring the level value of a matching SkillData in the
 * selected in-game slots, keeps a copy in spLevelCoolDown as the restart value, and links the
 * skill, move and swap-lane buttons back to this action. OnFixedUpdate counts cooldowns down by
 * deltaTime times skillCDSpeed, clamped at zero, and refreshes the skill buttons.
 * PressedSkillButton starts an attack only when ValidToStartSPAttack passes; Move and SwapLine
 * pass heroDirection or the swap-lane event to the hero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Control a character.")]
	[ActionCategory(ActionCategory.Enemy)]
	public class HeroControl : FsmStateAction {
		const string EVENT_NAME_SWAP_LANE = "START_SWAP_LANE";

		[RequiredField]
		[CheckForComponent(typeof(UnitManager))]
		[Tooltip("Character to control.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("MP Button")]
		private UnitManager unitManager;
		private Hero hero;
		/// <summary>
		/// Remaining cooldown in seconds per special, indexed like hero.SpDef.
		/// </summary>
		private List<float> spCoolDownTimer;
		/// <summary>
		/// Full cooldown per special, copied back into spCoolDownTimer on each attack.
		/// </summary>
		private List<float> spLevelCoolDown;

		private UserProfileManager userProfileMgr;
		private UserProfile userProfile;
		private SkillButton[] skillButtons;
		private HeroControlButton[] heroControlButtons;
		public SwapLaneButton swapLaneButton;
		
		/// <summary>
		/// Replaced in OnEnter by the FSM variable named freezeSkill; while true no special can
		/// start.
		/// </summary>
		public FsmBool freezeSkill = false;
		/// <summary>
		/// Multiplier on the countdown rate; 2 halves every wait.
		/// </summary>
		public FsmFloat skillCDSpeed = 1.0f;

		private Character.Direction heroDirection;
		private MPButton mpButton;

		public List<float> SpCoolDownTimer { get { return spCoolDownTimer; } set { spCoolDownTimer = value; } }
		public Character.Direction HeroMoveDirection { get{ return heroDirection; } set{ heroDirection = value; } }

		public override void Reset() {
			gameObject = null;
		}

		public override void OnEnter() {

			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

			unitManager = go.GetComponent<UnitManager>();
			hero = unitManager.SummonedHero;

			userProfileMgr = Manager.UserProfileManager;
			userProfile = userProfileMgr.GetSelectedProfile();

			freezeSkill =  Fsm.GetFsmBool("freezeSkill");

			spCoolDownTimer = new List<float>(hero.SpDef.Count);

			// Example: a special with a level 3 SkillData reads LevelArray[2]; if that level gives
			// a null attackCoolDown, the base attribute is parsed instead.
			for(int tI=0;tI<hero.SpDef.Count;tI++)
			{
				var sp = hero.SpDef[tI];
				var cooldown =  (string)sp.AttributeMap["attackCoolDown"];
				//Fetch Cool Down Data from User Profile.
				foreach(var tD in userProfile.SelectedInGameSlot)
				{
					if(tD is SkillData && tD.Key == sp.Key)
					{
						SkillData tSkilData = (SkillData)tD;
						ObjectLevelDefinition tObjLevel = (ObjectLevelDefinition)sp.LevelArray[tSkilData.Level -1];
						cooldown = tObjLevel.GetAttributeValue("attackCoolDown");
						break;
					}
				}
				if(cooldown!= null)
				{
					// Parsed with invariant culture so a '.' decimal reads alike on every locale.
					spCoolDownTimer.Add(float.Parse(cooldown, System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					spCoolDownTimer.Add(float.Parse((string)sp.AttributeMap["attackCoolDown"], System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			spLevelCoolDown = new List<float>(spCoolDownTimer);

			string tGoPath = GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting];
			skillButtons = GameObject.Find(tGoPath).GetComponentsInChildren<SkillButton>();

			// Sorted by the buttons' own comparison so their array order is fixed before linking.
			Array.Sort(skillButtons);
			foreach (SkillButton btn in skillButtons) {
				btn.heroControl = this;
			}
			
			swapLaneButton.HeroController = this;
			swapLaneButton.enabled = true;

			heroControlButtons = GameObject.Find(GlobalConfig.GAMEOBJ_MOVECONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<HeroControlButton>();
			foreach (HeroControlButton btn in heroControlButtons) {
				btn.HeroController = this;
				btn.enabled = true;
			}
			heroDirection = Character.Direction.None;

			// With MP checks enabled, the MP button of the current layout is set to allow passing.
			if(GlobalConfig.ENABLE_MP_CHECK)
			{
				MPButton tMPButton =  GameObject.Find(GlobalConfig.GAMEOBJ_MP_BUTTON[(int)Manager.UserProfileManager.LayoutSetting]).GetComponent<MPButton>();
				tMPButton.AllowPass = true;
			}
		}

		/// <summary>
		/// Every cooldown is reset to zero and the skill buttons lose their link to this action.
		/// </summary>
		public override void OnExit() {
			for (int i = 0; i < spCoolDownTimer.Count; i++) {
				spCoolDownTimer[i] = 0.0f;
			}

			foreach (SkillButton btn in skillButtons) {
				btn.heroControl = null;
			}
		}

		public override void OnFixedUpdate() {
			// A timer above zero falls whether or not skills are frozen or a Special Attack runs,
			// e.g. 3 s at skillCDSpeed 1.5 reaches zero after 2 s; only the first SelectedSP.Count
			// specials are counted.
			for (int i = 0; i < spCoolDownTimer.Count && i < userProfile.SelectedSP.Count; i++) {
				if (!ValidToStartSPAttack(i)) {
					spCoolDownTimer[i] = Math.Max(spCoolDownTimer[i] - (Time.deltaTime * skillCDSpeed.Value), 0.0f);
				}
			}

			UpdateSkillButton();
		}

		void UpdateSkillButton() {
			for (int i = 0; i < skillButtons.Length && i < userProfile.SelectedSP.Count; i++) {
				// A ready special enables its button; an unready one disables it and updates its
				// cooldown layer.
				if (ValidToStartSPAttack(skillButtons[i].spIndex)) {
					if (spCoolDownTimer[skillButtons[i].spIndex] <= 0.0f) {
						skillButtons[i].DisableButton(false);
						skillButtons[i].UpdateCoolDownLayer(spCoolDownTimer[i]);
					}
				} else {
					skillButtons[i].DisableButton(true);
					skillButtons[i].UpdateCoolDownLayer(spCoolDownTimer[i]);
				}
			}
		}

		public bool ValidToStartSPAttack(int spIndex) {
			try {
				// Ready means cooldown done, skills not frozen and the hero's FSM not in its
				// Special Attack state; any exception, such as an out-of-range index, is logged
				// and counts as not ready.
				if (spCoolDownTimer[spIndex] <= 0.0f && !freezeSkill.Value && !hero.Fsm.ActiveStateName.Equals("Special Attack")) {
					return true;
				}
			} catch (Exception ex) {
				Debug.LogWarning(ex.Message + "\n" +
					spCoolDownTimer.Count + " " + spIndex + " " + freezeSkill.Value + " " + hero.Fsm);
			}

			return false;
		}

		public bool PressedSkillButton(int spIndex) {
			if (ValidToStartSPAttack(spIndex)) {
				StartSPAttack(spIndex);
				return true;
			}

			return false;
		}

		public void StartSPAttack(int spIndex) {
			// The level comes from the profile's SPLevel entry for this special's key, so that
			// entry must exist and parse as an int.
			int skillLvl = int.Parse(userProfile.SPLevel[hero.SpDef[spIndex].Key].LevelNum);
			// The restarted cooldown is the level value from OnEnter.
			spCoolDownTimer[spIndex] = spLevelCoolDown[spIndex];
			hero.DoHeroSPAttack(spIndex, skillLvl);
			List<string> selectedSP = userProfile.SelectedSP;
			// Every other button within the selected specials' count is disabled until
			// UpdateSkillButton finds it ready again.
			for (int i = 0; i < selectedSP.Count; i++)
			{
				var tBtnIsAlreadyExisting = i < skillButtons.Length;
				if (tBtnIsAlreadyExisting)
				{
					var tBtnNotSetForHeroProperty = skillButtons[i].spIndex != spIndex;
					if (tBtnNotSetForHeroProperty)
					{
						skillButtons[i].DisableButton(true);
					}

				}

			}
		}

		/// <summary>
		/// Copies HeroMoveDirection to the hero; any value other than Left or Right becomes None,
		/// and nothing happens without a hero.
		/// </summary>
		public void Move() {
			if (hero != null) {
				if (heroDirection == Character.Direction.Left) {
					hero.MoveDirection = Character.Direction.Left;
				} else if (heroDirection == Character.Direction.Right) {
					hero.MoveDirection = Character.Direction.Right;
				} else {
					hero.MoveDirection = Character.Direction.None;
				}
				
			}
		}

		public void SwapLine() {
			hero.Fsm.SendEvent(EVENT_NAME_SWAP_LANE);
		}
	}
}
