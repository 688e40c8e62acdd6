/*
 * Runs scripted storyboard shots inside the play scene. StartShot loads a shot's ordered action
 * list from config, and SetupAction runs one action at a time. Each action finishes through
 * EndActionHandler, which moves to the next index or calls EndShot. Actions either apply settings
 * directly or drive an actor through a PlayMaker FSM kept in actorFSMDict by actor ID. When the
 * list runs out, EndShot may start a "checking" step that subscribes to one game or UI event; that
 * event's handler clears beforeChecking and calls EndShot again, which then fires onCutHandler.
 * Item quantities changed by shots are restored on level load or quit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class DramaDirectorBAK : MonoBehaviour {

	private int currentShotID;
	/// <summary>
	/// Index into actionList of the action in progress. EndActionHandler advances from it, and it
	/// is written into each actor FSM's "actionID" variable.
	/// </summary>
	private int currentActionID;
	private Definition shotDif;
	/// <summary>
	/// Ordered action definitions of the current shot, replaced by each StartShot.
	/// </summary>
	List<Definition> actionList;
	/// <summary>
	/// Actor FSMs keyed by the config's actor ID. Entries persist across shots, so a later shot can
	/// reuse an actor. EndShot only drops entries whose FSM Unity already reports as destroyed.
	/// </summary>
	private Dictionary<string, PlayMakerFSM> actorFSMDict;

	private UnitManager unitManager;
	private EnvManager envManager;
	private DropItemsManager dropItemsManager;
	private MPGenerator mPGenerator;
	private PlayMakerFSM gameCoreFSM;

	private GameObject gameCore;
	private CameraMove cameraMove;
	[SerializeField] private GameObject actorFSMPrefab;
	[SerializeField] private GameObject dummyColliderPrefab;

	#region Checking
	/// <summary>
	/// Set by EndShot before SetupChecking runs. SetupChecking reads the check type, target and
	/// value from this field.
	/// </summary>
	private Definition checkingDef;
	/// <summary>
	/// Root GameObject of the actor the current check watches.
	/// </summary>
	private GameObject checkingTarget;
	/// <summary>
	/// Trigger object created for a MOVE check and destroyed when the target reaches it.
	/// </summary>
	private GameObject dummyCollider;
	/// <summary>
	/// UI button a check subscribed to, kept so its handler can unsubscribe.
	/// </summary>
	private GameObject checkingButtonObject;
	/// <summary>
	/// Unit captured by a SUMMON_USED check; later actions with actor ID "SUMMON" act on it.
	/// </summary>
	private Character summonUnit;
	/// <summary>
	/// Last item spawned by DropItem. A PICK_ITEM check listens on it, or passes at once if it is
	/// null.
	/// </summary>
	private Item dropedItem;

	/// <summary>
	/// True while a shot's actions run. A passed check sets it false so the next EndShot finishes
	/// the shot instead of starting the check again; finishing resets it to true.
	/// </summary>
	private bool beforeChecking = true;
	/// <summary>
	/// Where the last DEAD-check target was when it died. DROP actions spawn their item here, and
	/// it is zero until the first such death.
	/// </summary>
	private Vector3 lastUintDeadPos = Vector3.zero;

	/// <summary>
	/// Each handler compares itself against this type and returns early otherwise, so subscriptions
	/// left from other checks do nothing.
	/// </summary>
	private CHECKING_TYPE currentYype;
	/// <summary>
	/// Raw "targetValue" string, read per type: "x" or "x,floor" for MOVE, a button index for
	/// button checks, or a bool for panel checks.
	/// </summary>
	private string checkValue;

	/// <summary>
	/// mPGenerator.GenMPRate as read in FindGameCore, before MP_RATE setup actions change it.
	/// </summary>
	private double origMpRate;
	#endregion

	/// <summary>
	/// One hints popup reused across actions and checks: shown once, then updated with SetupUI, and
	/// hidden when a step has no hints.
	/// </summary>
	private HintsPopup hintsPopup;

	/// <summary>
	/// Quantity of each item key before the first AddItemToButton change, so ResetItemQty can write
	/// it back.
	/// </summary>
	private Dictionary<string, int> origItemQty;

	#region init game
	/// <summary>
	/// Invoked when a shot fully finishes, after any check. StartShot adds to it,
	/// RemoveOnCutHandler removes from it, and Awake and level loads clear it.
	/// </summary>
	public event GameDelegate.VoidDelegate onCutHandler;

	public void Awake() 
	{
		
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		onCutHandler = null;
		FindGameCore();
	}
	
	/// <summary>
	/// Drops actors and handlers left from the previous scene. Only the PlayGame scene re-finds
	/// GameCore, so manager references are otherwise left as they were. Changed item quantities are
	/// restored here.
	/// </summary>
	public void OnLevelWasLoaded (int level) 
	{
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		onCutHandler = null;
		if (Manager.SceneManager.CurrentScene == Scene.PlayGame) {
			FindGameCore();
		}
		ResetItemQty();
	}
	 
	private void OnApplicationQuit() 
	{
		ResetItemQty();
	}

	/// <summary>
	/// Writes each recorded original quantity back into the profile's in-game items, then clears
	/// the record so a second call does nothing. Example: an item with qty 3 raised by an ITEM
	/// action "0:2" to 5 goes back to 3.
	/// </summary>
	public void ResetItemQty()
	{
		if (origItemQty != null && origItemQty.Count > 0) {
			foreach(string key in origItemQty.Keys) {
				Dictionary<string, ItemData> costItemInfo = Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem);
				costItemInfo[key].Qty = origItemQty[key];
			}
			origItemQty.Clear();
		}
	}
	
	/// <summary>
	/// Looks GameCore up by name. If it is not found, the manager fields keep whatever they held
	/// before, and the camera mover is read only when a main camera exists.
	/// </summary>
	private void FindGameCore()
	{
		gameCore = GameObject.Find("GameCore");
		if (gameCore) {
			unitManager = gameCore.GetComponent<UnitManager>();
			envManager = gameCore.GetComponent<EnvManager>();
			dropItemsManager = gameCore.GetComponent<DropItemsManager>();
			mPGenerator = gameCore.GetComponent<MPGenerator>();
			gameCoreFSM = gameCore.GetComponent<PlayMakerFSM>();
			origMpRate = mPGenerator.GenMPRate;
		}
		
		if (Camera.main != null) {
			cameraMove = Camera.main.GetComponent<CameraMove>();
		}
	}
	#endregion
	#region Storyboard
	/// <summary>
	/// Registers the caller's end handler and loads the shot's definition and actions. It pauses
	/// the MP timer until EndShot turns it back on, then starts action 0, so actionList must not be
	/// empty.
	/// </summary>
	public void StartShot(int pShotID, GameDelegate.VoidDelegate endShotHandler)
	{
		currentShotID = pShotID;
		onCutHandler += endShotHandler;
		shotDif = ConfigGroup.StoryboardConfig.GetShotDefinition(pShotID);
		actionList = ConfigGroup.StoryboardConfig.GetShotActionList(pShotID);
		mPGenerator.TriggerTimer = false;
		SetupAction(0);

	}

	/// <summary>
	/// Works in two phases. On the first call, if the shot has a "checking" child, it sets the
	/// check up and returns without notifying anyone. On the call after the check passes, or when
	/// there is no check, it fires onCutHandler, prunes actors Unity reports destroyed, and
	/// refocuses the camera.
	/// </summary>
	private void EndShot()
	{
		mPGenerator.TriggerTimer = true;
		if (beforeChecking && shotDif.ChildObjectMap.ContainsKey("checking")) {
			checkingDef = (Definition) shotDif.ChildObjectMap["checking"];
			SetupChecking(checkingDef);
		}
		else {			
			beforeChecking = true;
			if (onCutHandler != null) {
				onCutHandler();
			}
			// Keys are gathered first because removing from a Dictionary while enumerating its
			// Keys throws.
			List<string> deleteKeys = new List<string>();
			foreach(string key in actorFSMDict.Keys) {
				// if the actor is empty , remove it from list
				if (actorFSMDict[key] == null) {
					deleteKeys.Add(key);
				}
				// avoid "Unit" FSM being deleting because of the spawn animation is still on going
				else {
					Debug.Log("DramaDirector EndShot actorFSMDict - keep ref -" + key);
				}
			}
			foreach(string key in deleteKeys) {
				if (actorFSMDict[key] != null) {
					Destroy(actorFSMDict[key].gameObject);
				}
				actorFSMDict.Remove(key);
			}
			// Returns the camera to the hero's parent object, so a summoned hero must exist here.
			cameraMove.ChangeTarget(unitManager.SummonedHero.transform.parent.gameObject);
		}
	}
	
	/// <summary>
	/// Builds the item from its config key. Its floor height is set to the drop height so it rests
	/// where it appears, and it is kept in dropedItem for a later PICK_ITEM check.
	/// </summary>
	private void DropItem(string key, Vector3 pos)
	{
		Definition dif = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);
		dropedItem = dropItemsManager.LoadItem(dif).GetComponent<Item>();
		dropedItem.FloorHeight = pos.y;
		dropedItem.SetAppearTime(10000f);
		dropedItem.gameObject.transform.position = pos;
	}

	/// <summary>
	/// For every slot button with the given index, it records the item's original quantity once,
	/// adds qty to the profile's count, and refreshes the button from the item config. Example:
	/// index 1 holding an item at qty 2 with qty 3 gives 5, and 2 is stored for ResetItemQty.
	/// </summary>
	private void AddItemToButton(int btnIndex, int qty)
	{
		if (origItemQty == null) {
			origItemQty = new Dictionary<string, int>();
		}
		SlotItemButton[] buttonList = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<SlotItemButton>();
		foreach(SlotItemButton button in buttonList) {
			if (button.buttonIndex == btnIndex) {
				Dictionary<string, ItemData> costItemInfo = Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem);
				if (!origItemQty.ContainsKey(button.ItemKey)) {
					origItemQty.Add(button.ItemKey, costItemInfo[button.ItemKey].Qty);
				}
				costItemInfo[button.ItemKey].Qty += qty;
				Definition idef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(button.ItemKey);
				button.SetupButton(idef);
			}
		}
	}
	#endregion
	#region Checking and Sequence
	/// <summary>
	/// If "targetUILayout" is set, the check applies only to the ':'-separated layouts it lists;
	/// for any other layout the check counts as passed at once. Next it updates the hints popup,
	/// parses the check type, resolves the target actor, and subscribes one handler chosen by type.
	/// </summary>
	private void SetupChecking(Definition def)
	{
		if (def.AttributeMap["targetUILayout"] != null) {
			bool showChecking = true;
			string[] layouts = def.GetAttributeValue("targetUILayout").Split(':');
			foreach(string layoutString in layouts) {
				UILayout layout = (UILayout) System.Enum.Parse(typeof(UILayout), layoutString, true);
				if (Manager.UserProfileManager.LayoutSetting == layout) {
					showChecking = false;
				}
			}
			if (showChecking) {
				beforeChecking = false;
				EndShot();
				return;
			}
		}
		if (def.AttributeMap["hints"] != null) {
			Debug.Log ("SetupChecking " + def.GetAttributeValue("hints"));
			if (hintsPopup) {
				hintsPopup.SetupUI(ConfigGroup.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
			else {
				hintsPopup = (HintsPopup) Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
		}
		else if (hintsPopup) {
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}
		// Parsing is case-insensitive, and a name that matches no CHECKING_TYPE throws.
		currentYype = (CHECKING_TYPE) System.Enum.Parse(typeof(CHECKING_TYPE), checkingDef.GetAttributeValue("checkingType"), true);

		string checkTargetKey = checkingDef.GetAttributeValue("target");
		checkValue = checkingDef.GetAttributeValue("targetValue");
		// The target must already be an actor created by an earlier action. Otherwise it logs and
		// returns with nothing subscribed, so the shot does not end.
		if (actorFSMDict.ContainsKey(checkTargetKey)) {
			checkingTarget = actorFSMDict[checkTargetKey].FsmVariables.GetFsmGameObject("root").Value;
		} else {
			Debug.LogError("DramaDirector SetupChecking - config setting error : target not find");
			return;
		}
		switch(currentYype) {
		// A value like "3.5,1" places the trigger at local x 3.5 and y at the stage background
		// height of floor 1. A single value leaves y at 0, and the trigger is parented beside the
		// target under its parent.
		case CHECKING_TYPE.MOVE:
			Vector3 fixPos = Vector3.zero;
			string[] xyArray = checkValue.Split(',');
			fixPos.x = float.Parse(xyArray[0], CultureInfo.InvariantCulture);
			if (xyArray.Length == 2) {
				fixPos.y = envManager.GetStageBGPositionY(int.Parse(xyArray[1]));
			}
			dummyCollider = (GameObject)Instantiate(dummyColliderPrefab);
			PhysicsEventDispatcher colliderScript = dummyCollider.GetComponent<PhysicsEventDispatcher>();
			colliderScript.transform.parent = checkingTarget.transform.parent;
			colliderScript.transform.localPosition = fixPos;
			colliderScript.TriggerEnterHandler += HandleAllyTriggerEnter;
			break;
		// Every skill button whose spIndex matches gets the handler, and checkingButtonObject
		// keeps the last match.
		case CHECKING_TYPE.SKILL_READY:
			SkillButton[] skillList = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
			foreach(SkillButton skill in skillList) {
				if (skill.spIndex == int.Parse(checkValue)) {
					checkingButtonObject = skill.gameObject;
					skill.skillReadyHandler += HandleSkillReady;
				}
			} 
			break;
		case CHECKING_TYPE.SKILL_USED:
			SkillButton[] activedskillList = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
			foreach(SkillButton skill in activedskillList) {
				if (skill.spIndex == int.Parse(checkValue)) {
					checkingButtonObject = skill.gameObject;
					skill.skillActivedHandler += HandleSkillActived;
				}
			} 
			break;
		// Passes when the target's Character raises its death event; the handler also records
		// where it died.
		case CHECKING_TYPE.DEAD:
			checkingTarget.GetComponentInChildren<Character>().unitDeadEvent += HandleUnitDead;
			break;
		case CHECKING_TYPE.HIT:
			checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate += HandleHitTargetDelegate;
			break;
		case CHECKING_TYPE.SUMMON_READY:
			SummonButton[] summonList = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<SummonButton>();
			foreach(SummonButton summon in summonList) {
				if (summon.summonIndex == int.Parse(checkValue)) {
					checkingButtonObject = summon.gameObject;
					summon.summonReadyHandler += HandleSummonReady;
				}
			} 
			break;
		case CHECKING_TYPE.SUMMON_USED:
			SummonButton[] activedSummonList = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<SummonButton>();
			foreach(SummonButton summon in activedSummonList) {
				if (summon.summonIndex == int.Parse(checkValue)) {
					checkingButtonObject = summon.gameObject;
					summon.summonHandler += HandleSummonedUnit;
				}
			} 
			break;
		// With no dropped item the check passes immediately.
		case CHECKING_TYPE.PICK_ITEM:
			if (dropedItem == null) {
				HandleDropedItemitemPickEvent(null);
			}
			else {
				dropedItem.itemPickEvent += HandleDropedItemitemPickEvent;
			}
			break;
		case CHECKING_TYPE.USE_ITEM:
			SlotItemButton[] activedItemList = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<SlotItemButton>();
			foreach(SlotItemButton item in activedItemList) {
				if (item.buttonIndex == int.Parse(checkValue)) {
					checkingButtonObject = item.gameObject;
					item.slotItemHandler += HandleItemUsed;
				}
			} 
			break;
		case CHECKING_TYPE.MP_UPGRADE:
			checkingButtonObject = Manager.PopupManager.UICollector.mpButtonObject;
			checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler += HandleMpLevelUp;
			break;
		// The Tablet01 layout, or a drag panel already in the wanted swapped state, passes at
		// once; otherwise it waits for the next swap.
		case CHECKING_TYPE.PANEL_SLIDED:
			if (Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01) {
				UIEnhancedDragObject dragObject = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
				if (dragObject.swapped == bool.Parse(checkValue)) {
					beforeChecking = false;
					EndShot();
				}
				else {
					dragObject.onPanelSwapped += HandlePanelSwapped;
				}
			}
			else {
				beforeChecking = false;
				EndShot();
			}
			break;
		// Passes at once if the item panel's showing state already equals the expected bool,
		// otherwise it waits for the panel to trigger.
		case CHECKING_TYPE.ITEM_SWITCH:
			ItemPanel panel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
			if (panel.isShowing == bool.Parse(checkValue)) {
				beforeChecking = false;
				EndShot();
			}
			else {
				panel.onPanelTrigger += HandleItemPanelTrigger;
			}
			break;
		}
	}

	/// <summary>
	/// Like the handlers below: it ignores events from other check types, then marks the check
	/// passed and calls EndShot.
	/// </summary>
	private void HandleDropedItemitemPickEvent(Item sender)
	{
		if (currentYype != CHECKING_TYPE.PICK_ITEM) {
			return;	
		}

		beforeChecking = false;
		EndShot();
	}

	/// <summary>
	/// Unsubscribes from the target's damage event before ending, so later hits do not end shots
	/// again.
	/// </summary>
	private void HandleHitTargetDelegate()
	{
		if (currentYype != CHECKING_TYPE.HIT) {
			return;	
		}
		if (checkingTarget) {			
			checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate -= HandleHitTargetDelegate;
		}
		checkingTarget = null;
		beforeChecking = false;
		EndShot();
	}
	
	/// <summary>
	/// Stores the target's position before clearing it, so a following DROP action spawns its item
	/// at the death spot.
	/// </summary>
	private void HandleUnitDead(object sender)
	{
		if (currentYype != CHECKING_TYPE.DEAD) {
			return;
		}
		if (checkingTarget) {
			lastUintDeadPos = checkingTarget.transform.position;
			checkingTarget.GetComponentInChildren<Character>().unitDeadEvent -= HandleUnitDead;
		}
		checkingTarget = null;
		beforeChecking = false;
		EndShot();
	}
	
	/// <summary>
	/// Counts only the checked actor: the collider's rigidbody must carry a Character whose parent
	/// is the target root.
	/// </summary>
	private void HandleAllyTriggerEnter(Collider other)
	{
		if (currentYype != CHECKING_TYPE.MOVE) {			
			return;
		}
		
		Character collidedUnit = other.attachedRigidbody.GetComponent<Character>();
		if (collidedUnit == null)	return;
		
		if (checkingTarget == collidedUnit.transform.parent.gameObject) {			
			Destroy(dummyCollider);
			dummyCollider = null;
			beforeChecking = false;
			EndShot();
		}
	}
	
	private void HandleSkillReady(int spIndex)
	{
		if (currentYype != CHECKING_TYPE.SKILL_READY) {
			return;
		}
		
		checkingButtonObject.GetComponent<SkillButton>().skillReadyHandler -= HandleSkillReady;
		beforeChecking = false;
		EndShot();
	}
	
	private void HandleSkillActived(int spIndex)
	{
		if (currentYype != CHECKING_TYPE.SKILL_USED) {
			return;
		}
		
		checkingButtonObject.GetComponent<SkillButton>().skillActivedHandler -= HandleSkillActived;
		beforeChecking = false;
		EndShot();
	}
	
	private void HandleSummonReady(int summonIndex)
	{
		if (currentYype != CHECKING_TYPE.SUMMON_READY) {
			return;
		}
		
		checkingButtonObject.GetComponent<SummonButton>().summonReadyHandler -= HandleSummonReady;
		beforeChecking = false;
		EndShot();
	}
	
	/// <summary>
	/// Keeps the summoned unit's Character so later actions with actor ID "SUMMON" address it.
	/// </summary>
	private void HandleSummonedUnit(GameObject unitGameObject)
	{
		if (currentYype != CHECKING_TYPE.SUMMON_USED) {
			return;
		}
		
		summonUnit = unitGameObject.GetComponentInChildren<Character>();
		checkingButtonObject.GetComponent<SummonButton>().summonHandler -= HandleSummonedUnit;
		beforeChecking = false;
		EndShot();
	}
	
	/// <summary>
	/// Unsubscribes on the first trigger. The shot ends only if the panel's state then equals the
	/// expected bool.
	/// </summary>
	private void HandleItemPanelTrigger(GameObject sender, bool Swapped)
	{
		if (currentYype != CHECKING_TYPE.ITEM_SWITCH) {
			return;
		}
		ItemPanel panel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
		panel.onPanelTrigger -= HandleItemPanelTrigger;
		if (panel.isShowing == bool.Parse(checkValue)) {
			beforeChecking = false;
			EndShot();
		}
	}
	
	private void HandleItemUsed(string key)
	{
		if (currentYype != CHECKING_TYPE.USE_ITEM) {
			return;
		}
		
		checkingButtonObject.GetComponent<SlotItemButton>().slotItemHandler -= HandleItemUsed;
		beforeChecking = false;
		EndShot();
	}
	
	private void HandleMpLevelUp()
	{
		if (currentYype != CHECKING_TYPE.MP_UPGRADE) {
			return;
		}
	
		checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler -= HandleMpLevelUp;
		beforeChecking = false;
		EndShot();
	}
	
	/// <summary>
	/// Same pattern as the item panel: unsubscribe, then end only if the swapped state matches the
	/// expected bool.
	/// </summary>
	private void HandlePanelSwapped(GameObject sender, bool Swapped)
	{
		if (currentYype != CHECKING_TYPE.PANEL_SLIDED) {
			return;
		}
		UIEnhancedDragObject dragObject = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
		dragObject.onPanelSwapped -= HandlePanelSwapped;
		if (dragObject.swapped == bool.Parse(checkValue)) {
			beforeChecking = false;
			EndShot();
		}
	}
	#endregion
	#region destroy
	public void RemoveOnCutHandler(GameDelegate.VoidDelegate endShotHandler)
	{
		onCutHandler -= endShotHandler;
	}

	#endregion
	#region Action
	/// <summary>
	/// Applies one config setting to an actor or to game state, then always completes the action
	/// synchronously through EndActionHandler. A missing "setupValue" is logged and left as an
	/// empty string.
	/// </summary>
	private void SetupActor(Character actor, Definition actionDef)
	{
		SETTING_TYPE settingType = (SETTING_TYPE) System.Enum.Parse(typeof(SETTING_TYPE), actionDef.GetAttributeValue("setupType"), true);
		string setupValue = string.Empty;
		if (actionDef.AttributeMap["setupValue"] != null) {
			 setupValue = actionDef.GetAttributeValue("setupValue");
		} else {
			Debug.LogError("SetupActor OnEnter - config setting error : setupValue not find");
		}

		switch(settingType) {
		case SETTING_TYPE.HP:
			actor.Hp = float.Parse(setupValue, CultureInfo.InvariantCulture);
			break;
		case SETTING_TYPE.MP:
			// Adds to the static PlayerMP pool rather than setting it.
			MPGenerator.PlayerMP += float.Parse(setupValue, CultureInfo.InvariantCulture);
			break;
		case SETTING_TYPE.MP_RATE:
			mPGenerator.GenMPRate = float.Parse(setupValue, CultureInfo.InvariantCulture);
			break;
		case SETTING_TYPE.DEFENSE:
			actor.Defense = float.Parse(setupValue, CultureInfo.InvariantCulture);
			break;
		case SETTING_TYPE.SKILL:
			if (setupValue == "LOCK") {
				LockSkill(true);
			}
			else if (setupValue == "UNLOCK") {
				LockSkill(false);										
			}
			break;
		// Value "index:qty", such as "1:3", adds 3 to the item on slot button 1; any other shape
		// is ignored.
		case SETTING_TYPE.ITEM:
			string[] data = setupValue.Split(':');
			if (data.Length == 2) {
				AddItemToButton(int.Parse(data[0]), int.Parse(data[1]));
			}
			break;
		case SETTING_TYPE.CONTROL:
			SetupControl(setupValue);
			break;
		case SETTING_TYPE.DISABLE:
			// "true" deactivates the actor's parent object and "false" reactivates it.
			actor.transform.parent.gameObject.SetActive(!bool.Parse(setupValue));
			break;
		case SETTING_TYPE.DESTROY:
			actor.Fsm.SendEvent("GO_TO_HELL");
			break;
		// Sends every spawned player and enemy unit's FSM a stop event or a resume-idle event.
		case SETTING_TYPE.STOP_ALL_UNITS:
			bool stop = bool.Parse(setupValue);
			foreach(Character unit in unitManager.UnitCounter.PlayerSpawnList.Values) {
				if (stop) {
					unit.Fsm.SendEvent("STOP_ACTION");
				}
				else {
					unit.Fsm.SendEvent("START_IDLE");
				}
			}
			foreach(Character unit in unitManager.UnitCounter.EnemySpawnList.Values) {
				if (stop) {
					unit.Fsm.SendEvent("STOP_ACTION");
				}
				else {
					unit.Fsm.SendEvent("START_IDLE");
				}
			}
			break;
		}
		
		EndActionHandler(false);
	}
	
	/// <summary>
	/// "MOVE:false" disables every move control button and "MOVE:true" enables them.
	/// "ITEMSWITCH:OPEN" opens the item panel; any other value closes it.
	/// </summary>
	private void SetupControl(string dataString)
	{
		string[] data = dataString.Split(':');		
		if (data.Length == 2) {
			if (data[0] == "MOVE") {				
				bool disable = !bool.Parse(data[1]);
				HeroControlButton[] moveButtons = Manager.PopupManager.UICollector.moveControlGroup.GetComponentsInChildren<HeroControlButton>();
				foreach(HeroControlButton button in moveButtons) {
					button.DisableControl = disable;				
				}
			} else if (data[0] == "ITEMSWITCH") {
				ItemPanel panel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
				// && binds tighter than ||, so the panel toggles only when its current state
				// differs from the requested one.
				if (!panel.isShowing && data[1] == "OPEN" || panel.isShowing && data[1] != "OPEN") {
					panel.TriggerItemPanel();
				}
			}
		}
	}
	
	/// <summary>
	/// Layout gating works as in SetupChecking, except skipped actions just advance. DROP and SETUP
	/// actions finish synchronously. Other actions drive an actor FSM, whose FSMEnentTransporter
	/// event later calls EndActionHandler. Actors come from actorFSMDict, from fixed names backed
	/// by existing units, or from a fresh spawn.
	/// </summary>
	private void SetupAction(int actionID)
	{
		Debug.Log ("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
		currentActionID = actionID;
		Definition actionDef = actionList[actionID];
		if (actionDef.AttributeMap["targetUILayout"] != null) {
			bool doAction = true;
			string[] layouts = actionDef.GetAttributeValue("targetUILayout").Split(':');
			foreach(string layoutString in layouts) {
				UILayout layout = (UILayout) System.Enum.Parse(typeof(UILayout), layoutString, true);
				if (Manager.UserProfileManager.LayoutSetting == layout) {
					doAction = false;
				}
			}
			if (doAction) {
				EndActionHandler(false);
				return;
			}
		}

		Debug.Log("SetupAction " + actionID + " actionDef.Key - " + actionDef.Key);
		string actorID = actionDef.GetAttributeValue("actorID");
		bool isCameraFocus = false;
		if (actionDef.AttributeMap["cameraFocus"] != null) {
			isCameraFocus = true;
		}
		GameObject unitObject;
		ACTORBEHAVIOR actionType = (ACTORBEHAVIOR) System.Enum.Parse(typeof(ACTORBEHAVIOR), actionDef.GetAttributeValue("actionType"), true);

		if (actionType == ACTORBEHAVIOR.DROP) {
			Vector3 dropPos = lastUintDeadPos;
			DropItem(actionDef.GetAttributeValue("itemKey"), dropPos);
			EndActionHandler(false);
			return;
		}

		if (actorFSMDict.ContainsKey(actorID)) {
			// Setup action
			if (actionType == ACTORBEHAVIOR.SETUP) {
				SetupActor(actorFSMDict[actorID].FsmVariables.GetFsmGameObject("script").Value.GetComponent<Character>(), actionDef);
				return;
			}
			// Reuses an existing actor: it updates its actionID and sends "ACTION"; its completion
			// subscription was made when it was created.
			actorFSMDict[actorID].FsmVariables.GetFsmInt("actionID").Value = currentActionID;
			unitObject = actorFSMDict[actorID].FsmVariables.GetFsmGameObject("root").Value;

			// When reviving a disabled actor FSM, it first disables every FSM under the unit root,
			// including the unit's own, then re-enables only the actor FSM.
			if (actorFSMDict[actorID].enabled == false) {
				PlayMakerFSM[] fsmList = unitObject.GetComponentsInChildren<PlayMakerFSM>();
				foreach(PlayMakerFSM fsm in fsmList) {
					fsm.enabled = false;
				}
			}
			actorFSMDict[actorID].enabled = true;
			
			actorFSMDict[actorID].SendEvent("ACTION");

		} else if (actorID == "HERO" || actorID == "H_PORTAL" || actorID == "E_PORTAL" || actorID == "SUMMON") {
			// summon unit
			Character actor;
			// HERO, the portals and SUMMON map to units that already exist. Their own FSM is
			// disabled, and a new actor FSM is placed beside the unit under its parent, with that
			// parent as "root".
			if (actorID == "HERO") {
				actor = unitManager.SummonedHero;
			} else if (actorID == "H_PORTAL") {
				actor = unitManager.HomePortal;
			} else if (actorID == "E_PORTAL") {
				actor = unitManager.EnemyPortal;
			} else {
				actor = summonUnit;
			}
			// Setup action
			if (actionType == ACTORBEHAVIOR.SETUP) {
				SetupActor(actor, actionDef);
				return;
			}

			unitObject = actor.gameObject;
			
			PlayMakerFSM fsm = actor.Fsm;
			if (fsm) {
				fsm.enabled = false;
			}
			
			if (actorFSMPrefab) {
				PlayMakerFSM actorFSM = ((GameObject) Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				actorFSM.transform.parent = unitObject.transform.parent;
				actorFSM.transform.localPosition = Vector3.zero;
				
				actorFSM.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				actorFSM.FsmVariables.GetFsmString("unitKey").Value = "G01";
				actorFSM.FsmVariables.GetFsmGameObject("script").Value = unitObject;
				actorFSM.FsmVariables.GetFsmGameObject("root").Value = unitObject.transform.parent.gameObject;

				// Completion wiring: the transporter's event advances to the next action.
				actorFSM.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
				actorFSMDict.Add(actorID, actorFSM);
				
				actorFSM.SendEvent("ACTION");
				
				unitObject = actorFSM.FsmVariables.GetFsmGameObject("root").Value;
			}
		} else {
			// Setup action
			if (actionType == ACTORBEHAVIOR.SETUP) {
				Debug.LogError("Need to creat actor before SETUP");
				return;
			}
			// new unit
			Definition def = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(actionDef.GetAttributeValue("actorUnit"));
			// EnemyUnit and Boss types spawn as enemies; every other type spawns as a player unit.
			UnitType unitType = (UnitType) System.Enum.Parse(typeof(UnitType), (string) def.AttributeMap["unitType"], true);
			UnitOwner owner = UnitOwner.Player;
			if (unitType == UnitType.EnemyUnit || unitType == UnitType.Boss) {
				owner = UnitOwner.Enemy;
			} 
			// Player units are then forced onto floor 0 at lane 0's offset with z 5, whatever the
			// spawn position returned.
			Vector3 startPos = unitManager.GetNextSpawnPosition(def, owner);
			
			if (owner == UnitOwner.Player) {
				startPos.y = envManager.GetStageBGPositionY(0) + unitManager.LANES_POSITION[0];
				startPos.z = 5f;
			}
			// A "startPoint" such as "2.0,1" moves player units to floor 1 plus lane 0's offset;
			// enemies are placed on floor 1 by GetPositionOnTargetFloor. Then x becomes 2.0.
			// Values without exactly two parts are ignored.
			if (actionDef.AttributeMap["startPoint"] != null) {
				string[] xyArray = actionDef.GetAttributeValue("startPoint").Split(',');
				if (xyArray.Length == 2) {
					if (owner == UnitOwner.Player) {
						startPos.y = envManager.GetStageBGPositionY(int.Parse(xyArray[1])) + unitManager.LANES_POSITION[0];
					} else {
						// Enemies take the position on the target floor, then x from startPoint.
						startPos = envManager.GetPositionOnTargetFloor(startPos, int.Parse(xyArray[1]));
					}
					startPos.x = float.Parse(xyArray[0], CultureInfo.InvariantCulture);
				}			
			}
			unitObject = unitManager.UnitSpawn(actorID, def, startPos, owner, false);
		
			PlayMakerFSM fsm = unitObject.GetComponentInChildren<PlayMakerFSM>();
			if (fsm) {
				fsm.enabled = false;
			}
			
			if (actorFSMPrefab) {
				PlayMakerFSM actorFSM = ((GameObject) Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				// For spawned units the actor FSM sits under the unit root itself, which is also
				// stored as "root".
				actorFSM.transform.parent = unitObject.transform;
				actorFSM.transform.localPosition = Vector3.zero;
				
				actorFSM.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				actorFSM.FsmVariables.GetFsmString("unitKey").Value = def.Key;
				actorFSM.FsmVariables.GetFsmGameObject("script").Value = unitObject.GetComponentInChildren<Unit>().gameObject;
				actorFSM.FsmVariables.GetFsmGameObject("root").Value = unitObject;
				
				actorFSM.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
				actorFSMDict.Add(actorID, actorFSM);
				
				actorFSM.SendEvent("ACTION");
				
				unitObject = actorFSM.FsmVariables.GetFsmGameObject("root").Value;
			}
		}
		
		// Only the presence of "cameraFocus" matters; its value is never read.
		if (isCameraFocus) {
			cameraMove.ChangeTarget(unitObject);
		}

		if (actionDef.AttributeMap["hints"] != null) {
			Debug.Log ("SetupAction " + actionDef.GetAttributeValue("hints"));
			if (hintsPopup) {
				hintsPopup.SetupUI(ConfigGroup.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
			else {
				hintsPopup = (HintsPopup) Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
		}
		else if (hintsPopup) {
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}
	}

	/// <summary>
	/// Runs the next action, or ends the shot after the last one. SETUP, DROP and skipped actions
	/// call back here at once, so a run of them executes in one call chain; for example, actions 1
	/// and 2 both being SETUP reach EndShot directly after action 0's FSM finishes.
	/// </summary>
	private void EndActionHandler(bool endShot)
	{
		if (currentActionID + 1 < actionList.Count) {
			SetupAction(currentActionID + 1);
		}
		else {
			EndShot();
		}
	}
	
	/// <summary>
	/// Sets the GameCore FSM's "freezeSkill" flag and turns every skill button's collider off when
	/// locking, or back on when unlocking.
	/// </summary>
	public void LockSkill(bool isLock)
	{
		gameCoreFSM.FsmVariables.GetFsmBool("freezeSkill").Value = isLock;
		SkillButton[] skillList = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
		foreach(SkillButton skill in skillList) {
			skill.collider.enabled = !isLock;
		}
	}
	
	/// <summary>
	/// Returns null when actID is at or past the end of the current shot's action list.
	/// </summary>
	public Definition getActionDefinition(int actID)
	{
		Definition def = null;
		if (actID < actionList.Count) {
			def = actionList[actID];
		}
		return def;
	}
	
	/// <summary>
	/// Maps the fixed actor names to their unit objects and returns null for any other name.
	/// </summary>
	public GameObject GetUnitGameObjectByNameString(string name)
	{
		GameObject obj = null;
		if (name == "H_PORTAL") {
			obj = unitManager.HomePortal.gameObject;
		} else if (name == "E_PORTAL") {
			obj = unitManager.EnemyPortal.gameObject;
		} else if (name == "HERO") {
			obj = unitManager.SummonedHero.gameObject;
		}
		return obj;
	}
	#endregion
}
