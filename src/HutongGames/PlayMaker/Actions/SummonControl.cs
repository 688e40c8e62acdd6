/*
 * Drives the main-game summon bar. SummonSetup prepares the buttons: it gives each button its list
 * position as both timer and summon index, marks locked slots, and switches every button off.
 * SummonControl then attaches itself to the same buttons in the same order, auto-hero buttons
 * first, switches them on, keeps seven cooldown slots and spawns player units when a ready button
 * is pressed. Both write the config's summonCoolDownTime into the FSM float "summonInterval", and
 * SUMMON_LOCK in that variable blocks summoning. The remaining actions handle the ending scene, an
 * exit event, and a reflection call on Manager.M3Wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Summon Control")]
public class SummonControl : FsmStateAction
	{
    /// <summary>
    /// When the FSM variable "summonInterval" holds this value, presses are refused and
    /// UpdateSummonButton re-enables no button.
    /// </summary>
    public const float SUMMON_LOCK = -10.0f;

		[Tooltip("Find Unit Manager to summon unit")]
		[RequiredField, CheckForComponent(typeof(UnitManager))]
		public FsmOwnerDefault UnitManagerObject;

    /// <summary>
    /// OnEnter replaces this with the FSM's own "summonInterval" variable, so setting Value here is
    /// what Fsm.GetFsmFloat("summonInterval") returns elsewhere in this file.
    /// </summary>
    public FsmFloat summonInterval = 0.0f;
    
    /// <summary>
    /// Show flag for the OnGUI2 debug panel; the two vectors hold its scroll positions.
    /// </summary>
    private bool trigger = true;
    Vector2 scrollViewVector = Vector2.zero;
    Vector2 scrollViewVector2 = Vector2.zero;

    private UnitManager unitManager;
    /// <summary>
    /// Seven slots, indexed by a button's coolDownTimerIndex; any value above 0 means that button
    /// is still cooling down.
    /// </summary>
    private List<float> coolDownTimer;
    private List<float> enemyCoolDownTimer;
    private List<float> enemyCoolDownTime;
    private UserProfileManager userProfileMgr;
    private UserProfile userProfile;

    private List<string> summonList;
    /// <summary>
    /// Numbers the debug spawns in OnGUI2; with spawnCount 7, a name becomes the unit key followed
    /// by "_07".
    /// </summary>
    private int spawnCount = 0;

    private SummonButton[] summonButtons;
    private AutoHeroSummonButton[] heroSummonButtons;

    private int strongestUnit = 0; //0:soldier, 1:knight, 2:archer

		public override void Awake()
		{
			// Lets PlayMaker call OnFixedUpdate for this FSM.
			Fsm.HandleFixedUpdate = true;
		}

		public override void OnEnter()
		{
			var unitManagerObject = Fsm.GetOwnerDefaultTarget(UnitManagerObject);
      unitManager = unitManagerObject.GetComponent<UnitManager>();
			userProfileMgr = Manager.UserProfileManager;

      //Setup global layout settings
      Definition gameConfig = ConfigGroup.GameConfig.GetDefinitionByInternalKey("game");
      summonInterval = this.Fsm.GetFsmFloat("summonInterval");
      // Parsed with invariant culture, so a value like "1.5" reads the same under any device
      // locale.
      summonInterval.Value = float.Parse((string)gameConfig.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);

      //Grab summon button and auto hero buttons
      var buttonList = new List<SummonButton>();
      //Grab Army Button
      summonButtons = GameObject.Find(GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();      
      //on/off auto hero
      if (GlobalConfig.ENABLE_AUTO_HERO) {
        // Hero buttons go before army buttons, the same order SummonSetup used when it numbered
        // them, so list positions keep matching the cooldown slots.
        heroSummonButtons = GameObject.Find("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();        
        buttonList.AddRange (heroSummonButtons);
        buttonList.AddRange (summonButtons);
      }
      else {
        buttonList.AddRange (summonButtons);
      }

      for (int i = 0; i < buttonList.Count; i++) {
        buttonList[i].summonControl = this;
        // Turns back on the input that SummonSetup switched off.
        buttonList[i].enabled = true;
        buttonList[i].collider.enabled = true;         
      }

			userProfile = userProfileMgr.GetSelectedProfile();
      // Summon keys by global index; PressedSummonButton and SummonUnit read it with summonIndex.
      summonList = userProfile.SelectedSummonArmy;

      // Seven slots for indices 0 to 6. All start at 0, so every button is ready on entry, and
      // every coolDownTimerIndex must stay below this count.
      coolDownTimer = new List<float>();
      //setup cool down timer
      coolDownTimer.Add (0.0f);
      coolDownTimer.Add (0.0f);
      coolDownTimer.Add (0.0f);
      coolDownTimer.Add (0.0f);
			coolDownTimer.Add (0.0f);
			coolDownTimer.Add (0.0f);
			coolDownTimer.Add (0.0f);
    }

    public override void OnExit()
		{
      // heroSummonButtons is only filled when auto hero is on. With it off, this block is skipped
      // and neither the buttons nor the timers are reset.
      if (heroSummonButtons != null && summonButtons != null) {
        //cancel all ui button event register
        var buttonList = new List<SummonButton>(heroSummonButtons); 
        buttonList.AddRange(summonButtons);
        for (int i = 0; i < buttonList.Count; i++) {
          buttonList[i].summonControl = null;
        }
        for (int i = 0; i < coolDownTimer.Count; i++) {
          coolDownTimer[i] = 0.0f;
        }
      }
    }

    /// <summary>
    /// Pressed the summon button.
    /// </summary>
    /// <param name='summonIndex'>
    /// Summon global index from 0 to 6.
    /// </param>
    /// <param name='coolDownTimerIndex'>
    /// Cool down timer index from 0 to 6.
    /// </param>
    public GameObject PressedSummonButton(int summonIndex, int coolDownTimerIndex)
    {
      // Three checks must all pass: the unit manager allows this unit, the given timer slot has
      // run out, and summoning is not locked. If any fails, the result is null.
      if (unitManager.AbleSummonUnit(summonList[summonIndex]) && coolDownTimer[coolDownTimerIndex] <= 0 && summonInterval.Value != SUMMON_LOCK) {
        return SummonUnit(summonIndex, coolDownTimerIndex, UnitOwner.Player);
      }
      return null;
    }

    /// <summary>
    /// Only a Player owner spawns anything; any other owner returns null and plays no sound.
    /// </summary>
    public GameObject SummonUnit(int summonIndex, int coolDownTimerIndex, UnitOwner unitOwner)
    {
      GameObject characterObject = null;

      if (unitOwner == UnitOwner.Player) {
        characterObject = unitManager.UnitSpawn(summonList[summonIndex]);
     
        //Grab summonButtons info and trigger onclick info
        var buttonList = new List<SummonButton>();
        if (GlobalConfig.ENABLE_AUTO_HERO) {
          buttonList.AddRange(heroSummonButtons);
        }
        buttonList.AddRange(summonButtons);

          
        foreach (var button in buttonList) {
          if(button.SummonIndex == summonIndex) {
            // The hero branch tests the coolDownTimerIndex passed in, not the button's own. Below
            // the hero button count, the spawned unit is treated as a Hero: its death starts that
            // button's cooldown and its life regeneration is set to 0. Otherwise the button's slot
            // is set to its MaxCDTime.
            if (GlobalConfig.ENABLE_AUTO_HERO && coolDownTimerIndex < heroSummonButtons.Length) {
              var character = characterObject.GetComponentInChildren<Character>();
              character.unitDeadEvent += ((AutoHeroSummonButton)button).CoolDownButton;
              ((Hero)character).LifeRegenRate = 0;//turn off recover function
            }
            else coolDownTimer[button.coolDownTimerIndex] = button.MaxCDTime;
          }
        }
      }

      if (characterObject != null) {
        // The sound plays only when a unit object came back.
        Manager.Audio.SoundControl.PlaySFX(2);
      }

      return characterObject;
    }

    /// <summary>
    /// Syncs the cool down timer.
    /// </summary>
    /// <param name='timeValue'>
    /// Time value.
    /// </param>
    private void SyncCoolDownTimer (float timeValue)
    {
      // Covers army buttons only and skips -1 and any index beyond the seven slots. It writes the
      // value both to the slot and to the button.
      foreach (SummonButton button in summonButtons) {
        if(button.coolDownTimerIndex != -1 && button.coolDownTimerIndex < coolDownTimer.Count) {
          coolDownTimer[button.coolDownTimerIndex] = timeValue;
          button.coolDownTime = timeValue;
        }
      }
    }

    private void EnemyRandomSummon()
    {
    }

		/// <summary>
		/// Updates the FSM. 
		/// </summary>
		public override void OnFixedUpdate()
    {
    }

    /// <summary>
    /// Uses list position i as the timer slot rather than coolDownTimerIndex. The two agree because
    /// SummonSetup set coolDownTimerIndex to that position in the same hero-then-army order.
    /// </summary>
    private void UpdateSummonButton ()
    {
			var buttonList = new List<SummonButton>();
			if (GlobalConfig.ENABLE_AUTO_HERO) {
				buttonList.AddRange(heroSummonButtons);
			}
			buttonList.AddRange(summonButtons);
			for (int i = 0; i < buttonList.Count; i++) {
				// -1 marks a locked or empty slot, which keeps whatever look SummonSetup gave it.
				if (buttonList[i].summonIndex == -1) continue;
        buttonList[i].UpdateCoolDownLayer(coolDownTimer[i]);
        bool isAlive = unitManager.AbleSummonUnit(summonList[buttonList[i].summonIndex]);            
        // A ready button is enabled, and its ready effect played, only when it changes from
        // disabled. If summoning is locked while the unit is allowed and the slot is at 0, neither
        // branch runs and the button keeps its state.
        if (isAlive && coolDownTimer[i] <= 0 && Fsm.GetFsmFloat("summonInterval").Value != SUMMON_LOCK) {
          if (buttonList[i].Disabled) {
            buttonList[i].DisableButton(false);
            buttonList[i].PlayReadyEffect (true);
          }
        }
        else if (!isAlive || coolDownTimer[i] > 0) {
          // The button is disabled when the unit is not allowed or its slot is still counting
          // down, for example with 2.5 left.
          if (!buttonList[i].Disabled) {
            buttonList[i].DisableButton(true);
            buttonList[i].PlayReadyEffect (false);        
          }
        }
      }

    }

    public void OnGUI2()
    {
      // With trigger off the colour's alpha is 0, so the Army and Enemy buttons are drawn
      // invisible but can still be clicked to show the panel again.
      if (trigger) {
        GUI.color = new Color(0, 0, 0, 1);
      }
      else {
        GUI.color = new Color(0, 0, 0, 0);
      }

      // Both buttons toggle the same flag, so the two columns always show together.
      if (GUI.Button(new Rect(0, 250, 80, 40), "Army")) {
        trigger = !trigger;
      }
      if (GUI.Button(new Rect(Screen.width - 80, 250, 80, 40), "Enemy")) {
        trigger = !trigger;
      }
			if (trigger) {
        // The content height leaves one extra 50-pixel row for the All button. For example, 6
        // entries give 350 pixels inside a 200-pixel view, so the column scrolls.
        scrollViewVector = GUI.BeginScrollView(new Rect(0, 300, 100, 200), scrollViewVector, new Rect(0, 0, 100, (ConfigGroup.ArmyUnitConfig.GetArmuUnitList().Count + 1)*50));
        GUI.color = new Color(1, 1, 1, 1);
        int offset = 0;
        foreach(Definition item in ConfigGroup.ArmyUnitConfig.GetArmuUnitList()) {
					// The player column lists only entries whose unitType is SummonUnit, and
					// offset counts only these, so the rows stay packed.
					if ((string)item.AttributeMap["unitType"] == "SummonUnit") {
	          if (GUI.Button(new Rect(0, 50 * (offset), 80, 40), item.Key)) {
	            spawnCount++;
	            var characterObject = unitManager.UnitSpawn(item.Key+"_"+spawnCount.ToString("00"), item, unitManager.GetNextSpawnPosition(item, UnitOwner.Player), UnitOwner.Player, true);
	          }
	          offset++;
					}
        }
        if (GUI.Button(new Rect(0, 50 * (offset) + 1, 80, 40), "All")) {
          foreach(Definition item in ConfigGroup.ArmyUnitConfig.GetArmuUnitList()) {
						if ((string)item.AttributeMap["unitType"] == "SummonUnit") {
		          spawnCount++;
		          var characterObject = unitManager.UnitSpawn(item.Key+"_"+spawnCount.ToString("00"), item, unitManager.GetNextSpawnPosition(item, UnitOwner.Player), UnitOwner.Player, true);
						}
          }
        }
        GUI.EndScrollView();


        scrollViewVector2 = GUI.BeginScrollView(new Rect(Screen.width - 100, 300, 100, 200), scrollViewVector2, new Rect(0, 0, 100, (ConfigGroup.ArmyUnitConfig.GetArmuUnitList().Count + 1)*50));
        offset = 0;
        // The enemy column lists every entry, whatever its unitType.
        foreach(Definition item in ConfigGroup.ArmyUnitConfig.GetArmuUnitList()) {
          if (GUI.Button(new Rect(0, 50 * (offset), 80, 40), item.Key)) {
            spawnCount++;
            var characterObject = unitManager.UnitSpawn(item.Key+"_"+spawnCount.ToString("00"), item, unitManager.GetNextSpawnPosition(item, UnitOwner.Enemy), UnitOwner.Enemy, true);
          }
          offset++;
        }
        if (GUI.Button(new Rect(0, 50 * (offset) + 1, 80, 40), "All")) {
          foreach(Definition item in ConfigGroup.ArmyUnitConfig.GetArmuUnitList()) {
            spawnCount++;
            var characterObject = unitManager.UnitSpawn(item.Key+"_"+spawnCount.ToString("00"), item, unitManager.GetNextSpawnPosition(item, UnitOwner.Enemy), UnitOwner.Enemy, true);
          }
        }
        GUI.EndScrollView();

        GUI.color = new Color(0, 0, 0, 1);
      }
    }
	}

  [ActionCategory("Game Logic - Main Game")]
  [Tooltip("Setup summon UI")]
  public class SummonSetup : FsmStateAction
  {

    [Tooltip("Find Unit Manager to summon unit")]
    public FsmOwnerDefault UnitManagerObject;

    [Tooltip("Auto hero buttons")]
    public AutoHeroSummonButton[] heroSummonButtons;

    [Tooltip("Auto hero BG")]
    public UISprite autoHeroBG;	

		/// <summary>
		/// Background widths for one or two filled hero slots.
		/// </summary>
		readonly int[] AUTO_HERO_BG_WIDTH = new int[] { 80, 160 };

		public override void Reset() {
		}

    /// <summary>
    /// Called when entering the state.
    /// </summary>
    public override void OnEnter()
		{
      var unitManagerObj = Fsm.GetOwnerDefaultTarget(UnitManagerObject);
      var unitManager = unitManagerObj.GetComponent<UnitManager>();
      var userProfile = Manager.UserProfileManager.GetSelectedProfile();

      var buttonList = new List<SummonButton>();
      //Grab Army Button
      heroSummonButtons = GameObject.Find("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();
      if (GlobalConfig.ENABLE_AUTO_HERO) {
        buttonList = new List<SummonButton>(heroSummonButtons);
      }
      else {
        foreach(AutoHeroSummonButton unit in heroSummonButtons) unit.LockButton();
        heroSummonButtons = new AutoHeroSummonButton[2];
      }

      //Grab Army Button
      var summonButtons = GameObject.Find(GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();
      buttonList.AddRange (summonButtons);

      //Setup global layout settings
      Definition gameConfig = ConfigGroup.GameConfig.GetDefinitionByInternalKey("game");
      var summonInterval = this.Fsm.GetFsmFloat("summonInterval");
      summonInterval.Value = float.Parse((string)gameConfig.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);

			//Setup summon list
			var summonList = userProfile.SelectedSummonArmy;
			// Moves a filled second slot forward: ["Lock", k] becomes [k, "Lock"], so a single
			// hero always sits in the first slot for the background sizing below.
			if (summonList[0] == "Lock" && summonList[1] != "Lock") {
				summonList[0] = summonList[1];
				summonList[1] = "Lock";
			}
			// The first two summon entries size the background: none filled hides it, one gives 80
			// and two give 160.
			if (summonList[0].Equals("Lock")) {
				autoHeroBG.enabled = false;
			}
			else if (summonList[1].Equals("Lock")) {
				autoHeroBG.width = AUTO_HERO_BG_WIDTH[0];
			}
			else {	
				autoHeroBG.width = AUTO_HERO_BG_WIDTH[1];
			}

      for (int i = 0; i < buttonList.Count; i++) {
				// Both indices take the list position, so summonList needs at least as many
				// entries as there are buttons.
				buttonList[i].coolDownTimerIndex = i;
        buttonList[i].summonIndex = i;
        if (GlobalConfig.ENABLE_AUTO_HERO && i < heroSummonButtons.Length) {
          ((AutoHeroSummonButton)buttonList[i]).CoolDownTimerLimit = summonInterval.Value;
        }
        // Locked entries get summonIndex -1. Those below CDClockLimit show as empty and the rest
        // as locked. For example, with two hero buttons and a SummonLimit of 3, locked entries at
        // positions 0 to 4 are empty and those from 5 onward are locked.
        if (summonList[i].Equals("Lock")) {
          buttonList[i].summonIndex = -1;
          int CDClockLimit = GlobalConfig.ENABLE_AUTO_HERO? heroSummonButtons.Length + userProfile.SummonLimit : userProfile.SummonLimit;
          if (i < CDClockLimit) {
            buttonList[i].EmptyButton();
          }
          else {
            buttonList[i].LockButton();
          }
        }
        else {
          Definition summonConfig = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(summonList[i]);
          buttonList[i].SetupButton(summonConfig);
          // && binds tighter than ||, so both parts need auto hero on. Hero slots are then always
          // enabled and army slots only when AbleSummonUnit agrees. With auto hero off, every
          // filled button starts disabled.
          if (GlobalConfig.ENABLE_AUTO_HERO && unitManager.AbleSummonUnit(summonList[i]) || (GlobalConfig.ENABLE_AUTO_HERO && i < heroSummonButtons.Length)) {
            buttonList[i].DisableButton(false);
          }
          else {
            buttonList[i].DisableButton(true);
          }
        }
				// SummonControl.OnEnter turns this input back on.
				buttonList[i].enabled = false;
				buttonList[i].collider.enabled = false;
      }

      Debug.Log ("Finish load SummonSetup ");
    }
  }

	[ActionCategory(ActionCategory.UnityObject)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class OnExitDebug : FsmStateAction
	{
		public FsmEvent sendEvent;

    public OnExitDebug()
		{

		}

		/// <summary>
		/// Called when exiting the state.
		/// </summary>
		public override void OnExit()
		{
			// The event is sent while the state is being left, before the log line.
			this.Fsm.Event(sendEvent);
			Debug.Log ("OnExitDebug OnExit");
		}
	}

	[ActionCategory(ActionCategory.UnityObject)]
	[Tooltip("Control a character.")]
	public class HandleEndingButtons : FsmStateAction
	{
    public UIButtonEventDispatcher[] buttonEventDispatchers;
    private bool canUseBackButton = true;

		public HandleEndingButtons()
		{
		}

		public override void Reset()
		{
			buttonEventDispatchers = null;
		}

		/// <summary>
		/// Called when entering the state.
		/// </summary>
		public override void OnEnter()
		{
      foreach (UIButtonEventDispatcher eventDispatcher in buttonEventDispatchers) {
        eventDispatcher.ClickHandler += HandleButtonClick;
      }
		}

    void HandleButtonClick (GameObject sender)
    {
			// Only a click on the first dispatcher's object continues; the other dispatchers do
			// nothing here.
			if (sender == buttonEventDispatchers[0].gameObject)	Manager.SceneManager.OnClickContinue();
    }

    public override void OnUpdate()
    {
      // Escape continues only when canUseBackButton is set and the popup manager did not handle
      // the back press itself.
      if ((InputControl.TryKeyDown(KeyCode.Escape) && canUseBackButton) && Manager.PopupManager.HandleBackButtonDown() == false) {
        Manager.SceneManager.OnClickContinue();
      }
    }

	}

	[ActionCategory(ActionCategory.UnityObject)]
	[Tooltip("Control a character.")]
	public class UpdateEndingScene : FsmStateAction
	{
    public Renderer[] heroRenderers;
    public UILabel messageLabel;

		public UpdateEndingScene()
		{
		}

		public override void Reset()
		{
			heroRenderers = null;
      messageLabel = null;
		}

		/// <summary>
		/// Called when entering the state.
		/// </summary>
		public override void OnEnter()
		{
      int heroIndex;
      // Reads the two digits after "Hero" of the selected hero key as a 1-based number. Example:
      // "Hero02" enables heroRenderers[1].
      if (int.TryParse(Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey.Substring(4, 2), out heroIndex)) {
        heroIndex--;
        // The index is not checked for being below zero, so "Hero00" gives -1.
        if (heroRenderers.Length > heroIndex) {
          heroRenderers[heroIndex].enabled = true;
        }
      }

      // The label is optional; when it is set, it shows the localized "txt_EndGameMsg" text.
      if (messageLabel != null) {
        var locator = Localization.instance;
        messageLabel.text = locator.Get("txt_EndGameMsg");
      }
			// The profile's ended flag is cleared each time this state is entered.
			Manager.UserProfileManager.GetSelectedProfile().IsGameEnded = false;
		}
	}

	[ActionCategory(ActionCategory.ScriptControl)]
	[Tooltip("Call Muneris Method")]
	public class CallMunerisMethod : FsmStateAction
	{
		[Tooltip("Name of the method to call on the component")]
		public FsmString methodName;

		[Tooltip("Method paramters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;


		// cache for reflection
		UnityEngine.Object cachedBehaviour;
		Type cachedType;
		System.Reflection.MethodInfo cachedMethodInfo;
		System.Reflection.ParameterInfo[] cachedParameterInfo;

		object[] parametersArray;
		string errorString;

		public override void OnEnter()
		{
			// Sized to match parameters and reused by each call.
			parametersArray = new object[parameters.Length];

			DoMethodCall();
			
			// Finishes right after the first call, so PlayMaker stops calling OnUpdate for this
			// action.
			Finish();
		}

		public override void OnUpdate()
		{
			DoMethodCall();
		}

		void DoMethodCall()
		{
			// The reflection cache is rebuilt whenever Manager.M3Wrapper is a different object
			// from the cached one.
			if (cachedBehaviour!=Manager.M3Wrapper)
			{

				errorString = string.Empty;

				if (!DoCache())
				{
					Debug.LogError( errorString );
					Finish();
					return;
				}
			}


			object result = null;

			// faster invoke we don't need to worry about parameters
			if (cachedParameterInfo.Length==0)
			{
				// A method with no parameters is invoked with null arguments.
				result = cachedMethodInfo.Invoke(cachedBehaviour,null);
			}
			else
			{
				// update the parameter values

				for(int i=0;i<parameters.Length;i++)
				{

					// Each FsmVar is refreshed and copied in order, so the parameters must match
					// the method's signature in count, order and type.
					FsmVar fsmVar = parameters[i];
					fsmVar.UpdateValue();
					parametersArray[i] = fsmVar.GetValue();

				}

				result = cachedMethodInfo.Invoke(cachedBehaviour, parametersArray);
			}

		}

		bool DoCache()
		{
			// get the component, we don't need to worry about game Object or prefab.
			cachedBehaviour = Manager.M3Wrapper;

			// Validate Behavior
			if (cachedBehaviour == null)
			{
				errorString += "Behaviour is invalid!\n";
				Finish();
				return false;
			}
	
			
			// GetMethod finds public methods by name only; an overloaded name makes it throw
			// AmbiguousMatchException.
			cachedType = Manager.M3Wrapper.GetType();

			// Validate method name
			cachedMethodInfo = cachedType.GetMethod(methodName.Value);
					
			if (cachedMethodInfo == null)
			{
				errorString += "Method Name is invalid: " + methodName.Value + "\n";
				Finish();
				return false;
			}

			cachedParameterInfo = cachedMethodInfo.GetParameters();
			return true;
		}

	}
}
