/*
 * Runs scripted storyboard shots inside the game scene. StartShot loads a shot definition and its
 * ordered action list, pauses the MP generator's trigger timer and starts SetupAction at index 0.
 * Each action applies a setup directly, drops an item, or drives an actor's director FSM, which
 * reports back through EndActionHandler to start the next action. After the last action, EndShot
 * runs twice: first it arms the shot's "checking" condition, a player move, skill, summon, item,
 * panel or kill event; then, once the check is met or skipped, it fires onCutHandler, prunes
 * destroyed actor FSMs and returns the camera to the hero. Item quantities changed by the script
 * are saved in origItemQty and restored on level load or quit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The Director for Preview in Watching the StoryBoard
/// </summary>
public class DramaDirector : MonoBehaviour
{
	
	//-----------------------------------
	// Properties
	//-----------------------------------
	private int currentShotID;
	
	/// <summary>
	/// Index into actionList of the running action; EndActionHandler moves it forward by one.
	/// </summary>
	private int currentActionID;
	
	/// <summary>
	/// Definition of the current shot; its optional "checking" child decides whether EndShot waits
	/// for player input before finishing.
	/// </summary>
	private Definition shotDif;
	
	/// <summary>
	/// Ordered actions of the current shot, indexed by currentActionID.
	/// </summary>
	private List<Definition> actionList;
	
	/// <summary>
	/// Maps storyboard actor IDs to the director FSM made for that actor, so later actions in the
	/// shot reuse the same FSM. Awake and level load replace it with a fresh dictionary.
	/// </summary>
	private Dictionary<string, PlayMakerFSM> actorFSMDict;
	
	/// <summary>
	/// World position of the unit that met a DEAD check; a later DROP action places its item here.
	/// It stays at the origin until a DEAD check completes.
	/// </summary>
	private Vector3 lastUintDeadPos = Vector3.zero;
	
	private UnitManager unitManager;
	
	private EnvManager envManager;
	
	private DropItemsManager dropItemsManager;
	
	private MPGenerator mPGenerator;
	
	private PlayMakerFSM gameCoreFSM;
	
	private GameObject gameCore;
	
	/// <summary>
	/// True while EndShot has not yet handled the shot's checking step. Check handlers set it false
	/// before calling EndShot, so the second pass finishes the shot instead of arming the check
	/// again. That pass sets it back to true.
	/// </summary>
	private bool beforeChecking = true;

	private CameraMove cameraMove;
	
	/// <summary>
	/// Prefab instantiated once per new actor to carry the scripted FSM; when unassigned, actors
	/// are still spawned but get no director FSM and no dictionary entry.
	/// </summary>
	[SerializeField]
	private GameObject actorFSMPrefab;
	
	/// <summary>
	/// Trigger object instantiated for MOVE checks and placed at the configured offset from the
	/// target.
	/// </summary>
	[SerializeField]
	private GameObject dummyColliderPrefab;
	
	/// <summary>
	/// Checking definition of the current shot. SetupChecking reads checkingType, target and
	/// targetValue from this field rather than from its parameter.
	/// </summary>
	private Definition checkingDef;
	
	/// <summary>
	/// Root object of the actor the current check watches; handlers clear it once the check is met.
	/// </summary>
	private GameObject checkingTarget;
	
	private GameObject dummyCollider;
	
	/// <summary>
	/// UI object whose event the current check subscribed to, kept so the handler can unsubscribe
	/// from that same object.
	/// </summary>
	private GameObject checkingButtonObject;

	/// <summary>
	/// Character produced when a SUMMON_USED check completes; later actions with actorID "SUMMON"
	/// act on it.
	/// </summary>
	private Character summonUnit;
	
	/// <summary>
	/// Item placed by the most recent DROP action; a PICK_ITEM check waits for its pick event.
	/// </summary>
	private Item dropedItem;
	
	/// <summary>
	/// Active checking type. Every handler returns early unless its type matches, so an event from
	/// another kind of check cannot end the shot.
	/// </summary>
	private CHECKING_TYPE currentYype;
	
	/// <summary>
	/// Raw targetValue of the check, parsed per type as an offset, an index or a bool.
	/// </summary>
	private string checkValue;
	
	/// <summary>
	/// MP generation rate read when the game core is found, before any MP_RATE setup changes it.
	/// </summary>
	private double origMpRate;
	
	/// <summary>
	/// Hint popup reused across actions and checks: shown once, then refilled or hidden.
	/// </summary>
	private HintsPopup hintsPopup;
	
	/// <summary>
	/// Original quantity of each in-game item keyed by item key, recorded the first time the script
	/// changes that item.
	/// </summary>
	private Dictionary<string, int> origItemQty;
	
	/// <summary>
	/// Callbacks run when a shot fully ends. StartShot adds its handler on every call, so a handler
	/// passed twice runs twice unless RemoveOnCutHandler removes it.
	/// </summary>
	public event GameDelegate.VoidDelegate onCutHandler;
	
	//-----------------------------------
	// MonoBehaviour Functions
	//-----------------------------------
	public void Awake()
	{
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		// Assigning null drops every subscriber at once.
		onCutHandler = null;
		
		FindGameCore();
	}
	
	/// <summary>
	/// Resets per-level state. The game core is looked up only in the PlayGame scene, while item
	/// quantities are restored on every level load.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		onCutHandler = null;

		if (Manager.SceneManager.CurrentScene == Scene.PlayGame)
		{
			FindGameCore();
		}
		ResetItemQty();
	}
	
	private void OnApplicationQuit()
	{
		ResetItemQty();
	}
	
	/// <summary>
	/// Writes each saved quantity back into the selected profile's in-game item dictionary, then
	/// clears the record, so a second call does nothing. Example: an item at 3 that AddItemToButton
	/// raised to 5 is set back to 3.
	/// </summary>
	public void ResetItemQty()
	{
		if (origItemQty != null && origItemQty.Count > 0)
		{
			foreach (string key in origItemQty.Keys)
			{
				Dictionary<string, ItemData> itemDict = Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem);
				itemDict[key].Qty = origItemQty[key];
			}
			
			origItemQty.Clear();
		}
	}
	
	/// <summary>
	/// Finds the object named "GameCore" and caches its managers and FSM; if none is found, the
	/// cached fields keep their previous values. The camera mover is taken from the main camera
	/// when one exists.
	/// </summary>
	private void FindGameCore()
	{
		gameCore = GameObject.Find("GameCore");
		
		if (gameCore)
		{
			unitManager = gameCore.GetComponent<UnitManager>();
			envManager = gameCore.GetComponent<EnvManager>();
			dropItemsManager = gameCore.GetComponent<DropItemsManager>();
			mPGenerator = gameCore.GetComponent<MPGenerator>();
			gameCoreFSM = gameCore.GetComponent<PlayMakerFSM>();
			
			// Taken here, so the rate stored is whatever the generator holds when the core is
			// found.
			origMpRate = mPGenerator.GenMPRate;
			
		}
		
		if (Camera.main != null)
		{
		 	cameraMove = Camera.main.GetComponent<CameraMove>();
		}
	}
	
	/// <summary>
	/// Starts the shot by pShotID.
	/// </summary>
	/// <param name='pShotID'>
	/// The shot ID should be play.
	/// </param>
	public void StartShot(int pShotID, GameDelegate.VoidDelegate endShotHandler)
	{
		// Check UI Tutorial
		if (pShotID == 101)
		{
			// Shot 101 restarts the UI tutorial by setting the profile's progress back to 0.
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			profile.UITutorialProgress = 0;
		}
		// Summon First Tutorial Story
		else if (pShotID == 301)
		{
			// First Summon Time
			foreach(KeyValuePair<int, BaseData> unitKVP in Manager.UserProfileManager.GetSelectedProfile().InvData)
			{
				// Only the first inventory entry with key G01 is changed; the loop breaks after
				// it.
				if (unitKVP.Value.Key == "G01")
				{
					UnitData unit = (UnitData)unitKVP.Value;
					// summonLife from config is raised to at least 1, so a config value of 0 gives
					// a summon life of 1. The unit is saved and the first summon button is
					// refreshed with it.
					int PoonLifeTime = int.Parse(ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey("G01").GetAttributeValue("summonLife"));
					unit.SummonLife = System.Math.Max(1, PoonLifeTime);
					Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(unit);
					
					Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<InGameSummonButton>()[0].RefreshButton(unit);
					break;
				}
			}
		}

		currentShotID = pShotID;
		
		// Added before the actions run, so the handler is already in place when the final EndShot
		// fires.
		onCutHandler += endShotHandler;
		
		shotDif = ConfigGroup.StoryboardConfig.GetShotDefinition(pShotID);
		
		actionList = ConfigGroup.StoryboardConfig.GetShotActionList(pShotID);
		
		// Stop Enemy Trigger
		mPGenerator.TriggerTimer = false;
		
		// Starts the action chain; the shot needs at least one action, because index 0 is read
		// directly.
		SetupAction(0);
	}
	
	/// <summary>
	/// Called twice per shot when it has a checking step: once to arm the check, then again from a
	/// check handler with beforeChecking false.
	/// </summary>
	private void EndShot()
	{
		// The trigger timer resumes on every pass, including the pass that only arms the check.
		mPGenerator.TriggerTimer = true;
		
		// Checking setting after shot
		if (beforeChecking && shotDif.ChildObjectMap.ContainsKey("checking"))
		{
			checkingDef = (Definition)shotDif.ChildObjectMap["checking"];
			SetupChecking(checkingDef);
		}
		else
		{
			// Reset here so the next shot runs its own checking step.
			beforeChecking = true;

			if (onCutHandler != null)
			{
				onCutHandler();
			}
			
			// Keys whose FSM has been destroyed (Unity objects compare equal to null after
			// destruction) are gathered first, because removing entries while enumerating the
			// dictionary throws.
			List<string> removeActorList = new List<string>();
			
			foreach(string key in actorFSMDict.Keys)
			{
				if (actorFSMDict[key] == null)
				{
					removeActorList.Add(key);
				}
				else
				{
					Debug.Log("DramaDirector EndShot actorFSMDict - keep ref -" + key);
				}
			}
			
			foreach(string key in removeActorList)
			{
				if (actorFSMDict[key] != null)
				{
					Destroy(actorFSMDict[key].gameObject);	
				}
				
				actorFSMDict.Remove(key);
			}
			
			// Return to Hero
			cameraMove.ChangeTarget(((Unit)unitManager.SummonedHero).gameObject);
		}
	}
	
	/// <summary>
	/// Loads the item from config, sets its floor height to the given y and a long appear time, and
	/// moves it to the given position. The item is kept in dropedItem for a PICK_ITEM check.
	/// </summary>
	private void DropItem(string key, Vector3 pos)
	{
		Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);

		dropedItem = dropItemsManager.LoadItem(itemDef).GetComponent<Item>();
		dropedItem.FloorHeight = pos.y;
		dropedItem.SetAppearTime(10000F);
		dropedItem.gameObject.transform.position = pos;
	}
	
	/// <summary>
	/// Adds qty to the item in every slot button whose buttonIndex matches, then rebuilds the
	/// button. Example: a slot item with Qty 4 and qty 2 saves 4 as its original and becomes 6; a
	/// later +1 makes 7 while the saved original stays 4.
	/// </summary>
	private void AddItemToButton(int btnIndex, int qty)
	{
		if (origItemQty == null)
		{
			origItemQty = new Dictionary<string, int>();	
		}
		
		InGameItemButton[] itemButtons = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<InGameItemButton>();
		
		foreach(InGameItemButton btn in itemButtons)
		{
			if (btn.buttonIndex == btnIndex)
			{				
				UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
				
				Dictionary<string, ItemData> itemDict = Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem);
				
				string key = profile.SelectedInGameSlot[btn.buttonIndex].Key;
				
				// Only the first change per key is recorded, so ResetItemQty restores the value
				// held before the script touched it.
				if (!origItemQty.ContainsKey(key))
				{
					origItemQty.Add(key, itemDict[key].Qty);
				}
				
				itemDict[key].Qty += qty;
				
				Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);

				btn.SetupButton(itemDef, profile.SelectedInGameSlot[btn.buttonIndex]);				
			}
		}
	}
	
	/// <summary>
	/// Arms the shot's closing condition. targetUILayout is a colon-separated list of layouts; if
	/// the current layout is not in it, the check is skipped, beforeChecking is set false and
	/// EndShot finishes the shot at once.
	/// </summary>
	private void SetupChecking(Definition def)
	{
		if (def.AttributeMap["targetUILayout"] != null)
		{
			bool checking = true;
			string[] targetUILList = def.GetAttributeValue("targetUILayout").Split(new char[]{':'});
			foreach(string uil in targetUILList)
			{
				UILayout uiLayout = (UILayout)System.Enum.Parse(typeof(UILayout), uil, true);
				if (Manager.UserProfileManager.LayoutSetting == uiLayout)
				{
					checking = false;	
				}
			}
			
			if (checking == true)
			{
				beforeChecking = false;
				
				EndShot();	
				return ;
			}
		}	
		
		//Show Hints
		if (def.AttributeMap["hints"] != null)
		{
			Debug.Log("SetupChecking " + def.GetAttributeValue("hints"));
			
			if (hintsPopup)
			{
				hintsPopup.SetupUI(ConfigGroup.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
			else
			{
				hintsPopup = (HintsPopup)Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
		}
		else if (hintsPopup)
		{
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}
		
		currentYype = (CHECKING_TYPE)System.Enum.Parse(typeof(CHECKING_TYPE), checkingDef.GetAttributeValue("checkingType"), true);
		string target = checkingDef.GetAttributeValue("target");
		checkValue = checkingDef.GetAttributeValue("targetValue");
		
		// The target must be an actor already created in this shot; otherwise an error is logged
		// and the method returns without arming a check.
		if (!actorFSMDict.ContainsKey(target))
		{
			Debug.LogError("DramaDirector SetupChecking - config setting error : target not find");
			return ;
		}
		
		checkingTarget = actorFSMDict[target].FsmVariables.GetFsmGameObject("root").Value;
		
		switch(currentYype)
		{
			case CHECKING_TYPE.MOVE:
				// targetValue is "x" or "x,y": x is parsed as an invariant float and y as an
				// integer. Example: "120.5,250" gives offset (120.5, 250, 0), and since y is above
				// 200 the box is widened to 5000 by 100 by 100.
				Vector3 triggerOffset = Vector3.zero;
				
				string[] offsetStringArray = checkValue.Split(new char[]{','});
				triggerOffset.x = float.Parse(offsetStringArray[0], CultureInfo.InvariantCulture);
				
				if (offsetStringArray.Length == 2)
				{
					// It's y
					triggerOffset.y = int.Parse(offsetStringArray[1]);
				}
				
				dummyCollider =  (GameObject)Instantiate(dummyColliderPrefab); 
				
				PhysicsEventDispatcher phd = dummyCollider.GetComponent<PhysicsEventDispatcher>();
				
				// Parented beside the target under the same parent, so the offset is measured in
				// that parent's local space.
				phd.gameObject.transform.parent = checkingTarget.transform.parent;
				phd.gameObject.transform.localPosition = triggerOffset;
				phd.TriggerEnterHandler += HandleAllyTriggerEnter;
					
				if (triggerOffset.y > 200)
				{
					BoxCollider bCol = phd.GetComponent<BoxCollider>();
					bCol.size = new Vector3(5000F, 100F, 100F);
				}
					
				break;
			
			// Every skill button whose spIndex matches is subscribed; checkingButtonObject ends up
			// pointing to the last match.
			case CHECKING_TYPE.SKILL_READY:
				// Add listener to skillbutton : ready
				InGameSkillButton[] skillButtons = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<InGameSkillButton>();
				
				foreach (InGameSkillButton btn in skillButtons)	
				{
					if (btn.spIndex == int.Parse(checkValue))
					{
						Debug.Log("!!!!!!!!!!  : " + btn.buttonIndex + "  , " + btn.spIndex);
						checkingButtonObject = btn.gameObject;
						btn.readyHandler += HandleSkillReady;
					}
				}

				break;
			
			case CHECKING_TYPE.SKILL_USED:
				// Add listener to skillbutton - Used
				InGameSkillButton[] sButtons = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<InGameSkillButton>();
				
				foreach (InGameSkillButton btn in sButtons)	
				{
					if (btn.spIndex == int.Parse(checkValue))
					{
						checkingButtonObject = btn.gameObject;
						btn.skillActivedHandler += HandleSkillActived;
					}
				}
				break;
			
			// Listens on the first Character found under the target.
			case CHECKING_TYPE.DEAD:
				checkingTarget.GetComponentInChildren<Character>().unitDeadEvent += HandleUnitDead;
				break;
				
			case CHECKING_TYPE.HIT:
				checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate += HandleHitTargetDelegate;
				break;
			
			// Summon and item buttons are matched on buttonIndex, whereas skill buttons are
			// matched on spIndex.
			case CHECKING_TYPE.SUMMON_READY:
				InGameSummonButton[] sumButtons = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<InGameSummonButton>();
				
				foreach (InGameSummonButton btn in sumButtons)	
				{
					if (btn.buttonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = btn.gameObject;
						btn.readyHandler += HandleSummonReady;
					}
				}
				
				break;
			
			case CHECKING_TYPE.SUMMON_USED:
				InGameSummonButton[] sumsButtons = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<InGameSummonButton>();
				
				foreach (InGameSummonButton btn in sumsButtons)	
				{
					if (btn.buttonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = btn.gameObject;
						btn.slotbuttonHandler += HandleSummonedUnit;
					}
				}
				break;
			
			case CHECKING_TYPE.PICK_ITEM:
				// With no item from a DROP action, the handler is called directly and the shot
				// finishes straight away.
				if (dropedItem == null)
				{				
					// No Destined Drop Item
					HandleDropedItemitemPickEvent(null);
					return ;
				}
				
				dropedItem.itemPickEvent += HandleDropedItemitemPickEvent;
				break;
			
			case CHECKING_TYPE.USE_ITEM:
				InGameItemButton[] itemButtons = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<InGameItemButton>();
				
				foreach (InGameItemButton btn in itemButtons)	
				{
					if (btn.buttonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = btn.gameObject;
						btn.slotItemHandler += HandleItemUsed;
					}
				}
				break;
			
			case CHECKING_TYPE.MP_UPGRADE:
				checkingButtonObject = Manager.PopupManager.UICollector.mpButtonObject;
				
				checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler += HandleMpLevelUp;
				break;

			// On the Tablet01 layout the check is skipped. Otherwise, if the panel is already in
			// the requested swapped state, the shot ends now; if not, it waits for the panel to
			// swap.
			case CHECKING_TYPE.PANEL_SLIDED:
				if (Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01)
				{
					UIEnhancedDragObject uiEDO = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
					if (uiEDO.swapped == bool.Parse(checkValue))
					{
						beforeChecking = false;
						
						EndShot();
						return ;
					}
					uiEDO.onPanelSwapped += HandlePanelSwapped;
				}
				else
				{
					beforeChecking = false;
						
					EndShot();
					return ;
				}
				break;
			
			// If the item panel already shows the requested state ("true" or "false"), the shot
			// ends now; otherwise it waits for the panel to trigger.
			case CHECKING_TYPE.ITEM_SWITCH:
				ItemPanel ipComponent = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
				if (ipComponent.isShowing == bool.Parse(checkValue))
				{
					beforeChecking = false;
					
					EndShot();
					return ;
				}
				ipComponent.onPanelTrigger += HandleItemPanelTrigger;
				break;
		}
	}
	
	/// <summary>
	/// Each check handler follows the same pattern: it ignores events for other checking types,
	/// unsubscribes, sets beforeChecking false and calls EndShot to finish the shot.
	/// </summary>
	private void HandleDropedItemitemPickEvent(Item sender)
	{
		if (currentYype != CHECKING_TYPE.PICK_ITEM)
			return ;
			
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandleHitTargetDelegate()
	{
		if (currentYype != CHECKING_TYPE.HIT)
			return ;
		
		if (checkingTarget)
		{
			checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate -= HandleHitTargetDelegate;
		}
		
		checkingTarget = null;
		
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandleUnitDead(object sender)
	{
		if (currentYype != CHECKING_TYPE.DEAD)
			return ;
		
		if (checkingTarget)
		{
			// The position is recorded before checkingTarget is cleared, so a DROP action in a
			// later shot can place its item where the unit died.
			lastUintDeadPos = checkingTarget.transform.position;
			checkingTarget.GetComponentInChildren<Character>().unitDeadEvent -= HandleUnitDead;
		}
		
		checkingTarget = null;
		
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandleAllyTriggerEnter(Collider other)
	{
		if (currentYype != CHECKING_TYPE.MOVE)
			return ;
		
		// The character is read from the collider's attached rigidbody; entries with no Character
		// are ignored.
		Character character = other.attachedRigidbody.GetComponent<Character>();
		
		if (character == null)
			return ;
		
		// Only the watched actor counts: the character's parent must be the checked root, so other
		// units can pass through the trigger without ending the shot.
		if (checkingTarget == character.transform.parent.gameObject)
		{
			Destroy(dummyCollider);
			dummyCollider = null;
			
			beforeChecking = false;
			
			EndShot();
		}
	}
	
	private void HandleSkillReady(int spIndex)
	{
		Debug.Log("DramaDirector HandleSkillReadyEnter - isReady" + spIndex);
		
		if (currentYype != CHECKING_TYPE.SKILL_READY)
			return ;
		
		checkingButtonObject.GetComponent<InGameSkillButton>().readyHandler -= HandleSkillReady;
		
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandleSkillActived(int spIndex)
	{
		if (currentYype != CHECKING_TYPE.SKILL_USED)
			return ;
		
		checkingButtonObject.GetComponent<InGameSkillButton>().skillActivedHandler -= HandleSkillActived;
		
		beforeChecking = false;
		
		EndShot();

	}
	
	private void HandleSummonReady(int summonIndex)
	{
		if (currentYype != CHECKING_TYPE.SUMMON_READY)
			return ;
		
		checkingButtonObject.GetComponent<InGameSummonButton>().readyHandler -= HandleSummonReady;
		
		beforeChecking = false;
		
		EndShot();
	}

	private void HandleSummonedUnit(GameObject unitGameObject)
	{
		if (currentYype != CHECKING_TYPE.SUMMON_USED)
			return ;
		
		// Stored so later actions with actorID "SUMMON" act on this unit.
		summonUnit = unitGameObject.GetComponentInChildren<Character>();
		
		checkingButtonObject.GetComponent<InGameSummonButton>().slotbuttonHandler -= HandleSummonedUnit;
		
		beforeChecking = false;
		
		EndShot();
	}

	private void HandleItemPanelTrigger(GameObject sender, bool Swapped)
	{
		if (currentYype != CHECKING_TYPE.ITEM_SWITCH)
			return ;
			
		ItemPanel ipComponent = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
		
		// The listener is removed before the state is compared, so only the first panel trigger is
		// evaluated.
		ipComponent.onPanelTrigger -= HandleItemPanelTrigger;
		if (ipComponent.isShowing == bool.Parse(checkValue))
		{
			beforeChecking = false;
			
			EndShot();
		}
	}
	
	private void HandleItemUsed(string key)
	{
		if (currentYype != CHECKING_TYPE.USE_ITEM)
			return ;
			
		checkingButtonObject.GetComponent<InGameItemButton>().slotItemHandler -= HandleItemUsed;
		
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandleMpLevelUp()
	{
		if (currentYype != CHECKING_TYPE.MP_UPGRADE)
			return ;
		
		checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler -= HandleMpLevelUp;
		
		beforeChecking = false;
		
		EndShot();
	}
	
	private void HandlePanelSwapped(GameObject sender, bool Swapped)
	{
		if (currentYype != CHECKING_TYPE.PANEL_SLIDED)
			return ;
			
		UIEnhancedDragObject uiEDO = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
		// The listener is removed before the state is compared, so only the first swap is
		// evaluated.
		uiEDO.onPanelSwapped -= HandlePanelSwapped;
		if (uiEDO.swapped == bool.Parse(checkValue))
		{
			beforeChecking = false;
			
			EndShot();
		}
	}
	
	//-----------------------------------
	// Public Functions
	//-----------------------------------
	public void RemoveOnCutHandler(GameDelegate.VoidDelegate endShotHandler)
	{
		onCutHandler -= endShotHandler;
	}
	
	//-----------------------------------
	// Private Functions
	//-----------------------------------
	private void SetupActor(Character actor, Definition actionDef)
	{
		SETTING_TYPE setupType = (SETTING_TYPE)System.Enum.Parse(typeof(SETTING_TYPE), actionDef.GetAttributeValue("setupType"), true);
		
		string setupValue = string.Empty;
		if (actionDef.AttributeMap["setupValue"] != null)
		{
			setupValue = actionDef.GetAttributeValue("setupValue");
		}
		else
		{
			Debug.LogError("SetupActor OnEnter - config setting error : setupValue not find");	
		}
		
		switch(setupType)
		{
			case SETTING_TYPE.HP:
				actor.Hp = float.Parse(setupValue, CultureInfo.InvariantCulture);
				
				break;
			case SETTING_TYPE.MP:
				// MP is added to the static PlayerMP; the other numeric settings overwrite their
				// value.
				MPGenerator.PlayerMP += float.Parse(setupValue, CultureInfo.InvariantCulture);
				
				break;
			case SETTING_TYPE.MP_RATE:
				mPGenerator.GenMPRate = float.Parse(setupValue, CultureInfo.InvariantCulture);
				
				break;
			case SETTING_TYPE.ATK:
				actor.gameObject.GetComponent<MeleeAttack>().Power = float.Parse(setupValue, CultureInfo.InvariantCulture);
				
				break;
			case SETTING_TYPE.DEFENSE:
				actor.Defense = float.Parse(setupValue, CultureInfo.InvariantCulture);
				
				break;
			case SETTING_TYPE.SKILL:
				// Only "LOCK" and "UNLOCK" are acted on; any other value does nothing.
				if (setupValue == "LOCK")
				{
					LockSkill(true);
				}
				else if (setupValue == "UNLOCK")
				{
					LockSkill(false);
				}
				break;
			case SETTING_TYPE.ITEM:
				// Format is "slot:qty". For example, "1:3" adds 3 to the item in slot button 1.
				// Any other shape is ignored.
				string[] input = setupValue.Split(new char[]{':'});
				
				if (input.Length == 2)
				{
					AddItemToButton(int.Parse(input[0]), int.Parse(input[1]));
				}
				
				break;
			case SETTING_TYPE.CONTROL:
				SetupControl(setupValue);
				break;
			
			case SETTING_TYPE.DISABLE:
				// "true" deactivates the actor's parent object and "false" activates it again.
				actor.transform.parent.gameObject.SetActive(!bool.Parse(setupValue));
				
				break;
			
			case SETTING_TYPE.DESTROY:
				actor.Fsm.SendEvent("GO_TO_HELL");
				
				break;
			
			case SETTING_TYPE.STOP_ALL_UNITS:
				// Sends STOP_ACTION when true and START_IDLE when false to every player unit and
				// every enemy unit in the spawn lists.
				bool isStop = bool.Parse(setupValue);				
				
				foreach(Character player in unitManager.UnitCounter.PlayerSpawnList.Values)
				{
					if (isStop)
					{
						player.Fsm.SendEvent("STOP_ACTION");
					}
					else
					{
						player.Fsm.SendEvent("START_IDLE");
					}
				}
				foreach(Character enemy in unitManager.UnitCounter.EnemySpawnList.Values)
				{
					if (isStop)
					{
						enemy.Fsm.SendEvent("STOP_ACTION");
					}
					else
					{
						enemy.Fsm.SendEvent("START_IDLE");	
					}
				}
				break;
		}
		
		// Setup actions complete at once and do not wait for an FSM.
		EndActionHandler(false);
	}
	
	/// <summary>
	/// "MOVE:false" locks every move button (DisableControl = !false) and "MOVE:true" unlocks them.
	/// "ITEMSWITCH:OPEN" opens the item panel and any other value closes it; the panel is toggled
	/// only when its state differs. Strings without exactly one colon are ignored.
	/// </summary>
	private void SetupControl(string dataString)
	{
		string[] input = dataString.Split(new char[]{':'});
		if (input.Length == 2)
		{
			if (input[0] == "MOVE")
			{
				bool lockFlag = !bool.Parse(input[1]);
				HeroControlButton[] moveButtons = Manager.PopupManager.UICollector.moveControlGroup.GetComponentsInChildren<HeroControlButton>();
				
				foreach (HeroControlButton btn in moveButtons)
				{
					btn.DisableControl = lockFlag;
				}
			}
			else if (input[0] == "ITEMSWITCH")
			{
				ItemPanel ipComponent = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>(); 
				
				if ((!ipComponent.isShowing && input[1] == "OPEN") || (ipComponent.isShowing && input[1] != "OPEN"))
				{
					ipComponent.TriggerItemPanel();
				}
			}
		}
	}

	/// <summary>
	/// Setups the action by specific action ID.
	/// </summary>
	/// <param name='actionID'>
	/// Specific action in the shot
	/// </param>
	private void SetupAction(int actionID)
	{
		// Stored first, so EndActionHandler can advance from here even when the action is skipped.
		currentActionID = actionID;
		
		Definition actionDef = actionList[actionID];
		
		//UILayout Check
		if (actionDef.AttributeMap["targetUILayout"] != null)
		{
			bool checking = true;
			string[] targetUILList = actionDef.GetAttributeValue("targetUILayout").Split(new char[]{':'});
			foreach(string uil in targetUILList)
			{
				UILayout uiLayout = (UILayout)System.Enum.Parse(typeof(UILayout), uil, true);
				if (Manager.UserProfileManager.LayoutSetting == uiLayout)
				{
					checking = false;
				}
			}
			
			if (checking == true)
			{
				EndActionHandler(false);
				return ;
			}
		}
		
		Debug.Log("SetupAction " + actionID + " actionDef.Key - " + actionDef.Key);
		
		string actorID = actionDef.GetAttributeValue("actorID");
		bool cameraChecking = false;
		
		if (actionDef.AttributeMap["cameraFocus"] != null)
		{
			cameraChecking = true;
		}
				
		GameObject actorFSMTarget;
		
		ACTORBEHAVIOR actorAction = (ACTORBEHAVIOR)System.Enum.Parse(typeof(ACTORBEHAVIOR), actionDef.GetAttributeValue("actionType"), true);
		// DROP places the item at the last recorded death position and continues at once, without
		// an actor.
		if (actorAction == ACTORBEHAVIOR.DROP)
		{
			Vector3 dropPos = lastUintDeadPos;
			DropItem(actionDef.GetAttributeValue("itemKey"), dropPos);
			
			EndActionHandler(false);
			return ;
		}
		
		// Actor already created in this shot: SETUP goes to the Character on its "script" object;
		// any other action updates the FSM's actionID and sends ACTION again.
		if (actorFSMDict.ContainsKey(actorID))
		{
			if (actorAction == ACTORBEHAVIOR.SETUP)
			{
				SetupActor(actorFSMDict[actorID].FsmVariables.GetFsmGameObject("script").Value.GetComponent<Character>(), actionDef);
				return ;
			}
			
			actorFSMDict[actorID].FsmVariables.GetFsmInt("actionID").Value = currentActionID;
			
			actorFSMTarget = actorFSMDict[actorID].FsmVariables.GetFsmGameObject("root").Value;
				
			// When the director FSM was switched off, every FSM under the root is disabled first,
			// and then only the director FSM is enabled again.
			if (!actorFSMDict[actorID].enabled)
			{
				// Reset the fsm that need to play again
				PlayMakerFSM[] actorFsms = actorFSMTarget.GetComponentsInChildren<PlayMakerFSM>();
				
				foreach(PlayMakerFSM fsm in actorFsms)
				{
					fsm.enabled = false;
				}
			}
				
			actorFSMDict[actorID].enabled = true;
			
			actorFSMDict[actorID].SendEvent("ACTION");
		}
		else if (actorID == "HERO" || actorID == "H_PORTAL" || actorID == "E_PORTAL" || actorID == "SUMMON")
		{
			Character actor;
			if (actorID == "HERO")
			{
				actor = unitManager.SummonedHero;
			}
			else if (actorID == "H_PORTAL")
			{
				actor = unitManager.HomePortal;
			}
			else if (actorID == "E_PORTAL")
			{
				actor = unitManager.EnemyPortal;
			}
			else
			{
				actor = summonUnit;
			}
			
			if (actorAction == ACTORBEHAVIOR.SETUP)
			{
				SetupActor(actor, actionDef);
				return ;
			}
			
			actorFSMTarget = actor.gameObject;
			
			PlayMakerFSM fsmComponent = actor.Fsm;
			if (fsmComponent)
			{	
				fsmComponent.enabled = false;
			}
			
			if (actorFSMPrefab)
			{
				PlayMakerFSM pmf = ((GameObject)Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				
				// Setup Variables
				pmf.gameObject.transform.parent = actorFSMTarget.transform.parent;
				pmf.gameObject.transform.localPosition = Vector3.zero;
				pmf.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				pmf.FsmVariables.GetFsmString("unitKey").Value = "G01";
				pmf.FsmVariables.GetFsmGameObject("script").Value = actorFSMTarget;
				pmf.FsmVariables.GetFsmGameObject("root").Value = actorFSMTarget.transform.parent.gameObject;
				
				// The FSM's bool event calls EndActionHandler, which is how an FSM-driven action
				// hands control to the next action.
				pmf.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
				
				actorFSMDict.Add(actorID, pmf);
				
				// Send Event to Start FSM
				pmf.SendEvent("ACTION");
				
				actorFSMTarget = pmf.FsmVariables.GetFsmGameObject("root").Value;
			}
		}
		else
		{
			// Unknown actors are spawned from the config named in actorUnit. EnemyUnit and Boss
			// types belong to the enemy and all other types to the player.
			if (actorAction == ACTORBEHAVIOR.SETUP)
			{
				Debug.LogError("Need to creat actor before SETUP");
				return ;
			}
			
			Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(actionDef.GetAttributeValue("actorUnit"));
			UnitType unitType = (UnitType)System.Enum.Parse(typeof(UnitType), (string)unitDef.AttributeMap["unitType"], true);
			
			UnitOwner owner = UnitOwner.Player;
			if (unitType == UnitType.EnemyUnit || unitType == UnitType.Boss)
			{
				owner = UnitOwner.Enemy;
			}
			
			Vector3 spawnPos = unitManager.GetNextSpawnPosition(unitDef, owner);
			if (owner == UnitOwner.Player)
			{
				// Player units start on lane 0 of stage floor 0 at z 5.
				spawnPos.y = envManager.GetStageBGPositionY(0) + unitManager.LANES_POSITION[0];
				
				spawnPos.z = 5F;
			}
			
			// startPoint is "x,floor". For example, "300,1" puts a player unit on floor 1's lane
			// 0, or moves an enemy onto floor 1, and then sets x to 300.
			if (actionDef.AttributeMap["startPoint"] != null)
			{
				string[] pointArray = actionDef.GetAttributeValue("startPoint").Split(new char[]{','});
				
				if (pointArray.Length == 2)
				{
					if (owner == UnitOwner.Player)
					{
						spawnPos.y = envManager.GetStageBGPositionY(int.Parse(pointArray[1])) + unitManager.LANES_POSITION[0];
					}
					else
					{
						spawnPos = envManager.GetPositionOnTargetFloor(spawnPos, int.Parse(pointArray[1]));
					}
					spawnPos.x = float.Parse(pointArray[0], CultureInfo.InvariantCulture);
				}
			}
			
			actorFSMTarget = unitManager.UnitSpawn(actorID, unitDef, spawnPos, owner, false);
			
			PlayMakerFSM fsmComponent = actorFSMTarget.GetComponentInChildren<PlayMakerFSM>();
			if (fsmComponent)
			{	
				fsmComponent.enabled = false;
			}

			if (actorFSMPrefab)
			{
				PlayMakerFSM pmf = ((GameObject)Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				
				// Setup Variables
				pmf.gameObject.transform.parent = actorFSMTarget.transform;
				pmf.gameObject.transform.localPosition = Vector3.zero;
				pmf.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				pmf.FsmVariables.GetFsmString("unitKey").Value = unitDef.Key;
				pmf.FsmVariables.GetFsmGameObject("script").Value = actorFSMTarget.GetComponentInChildren<Unit>().gameObject;
				pmf.FsmVariables.GetFsmGameObject("root").Value = actorFSMTarget;
				
				pmf.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
				
				actorFSMDict.Add(actorID, pmf);
				
				// Send Event to Start FSM
				pmf.SendEvent("ACTION");
				
				actorFSMTarget = pmf.FsmVariables.GetFsmGameObject("root").Value;
			}
		}
			
		// Need to CameraMove
		if (cameraChecking)
		{
			cameraMove.ChangeTarget(actorFSMTarget);
		}
		
		//Show Hints
		if (actionDef.AttributeMap["hints"] != null)
		{
			Debug.Log("SetupAction " + actionDef.GetAttributeValue("hints"));
			
			if (hintsPopup)
			{
				hintsPopup.SetupUI(ConfigGroup.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
			else 
			{
				hintsPopup = (HintsPopup)Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
		}
		else if (hintsPopup)
		{
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}
	}
	
	/// <summary>
	/// Advances to the next action, or ends the shot after the last one. Example: with 3 actions,
	/// finishing index 2 gives 3 &lt; 3, which is false, so EndShot runs.
	/// </summary>
	private void EndActionHandler(bool endShot)
	{
		if (currentActionID + 1 < actionList.Count)
		{
			SetupAction(currentActionID+1);
		}
		else
		{
			EndShot();
		}
	}
	
	/// <summary>
	/// Sets the game core FSM's freezeSkill flag and switches skill-button colliders off while
	/// locked and back on when unlocked.
	/// </summary>
	public void LockSkill(bool isLock)
	{
		gameCoreFSM.FsmVariables.GetFsmBool("freezeSkill").Value = isLock;
		
		InGameSkillButton[] skillButtons = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<InGameSkillButton>();

		foreach (InGameSkillButton skillButton in skillButtons)	
		{
			skillButton.collider.enabled = !isLock;
		}		
	}
	
	//-----------------------------------
	// Public
	//-----------------------------------
	public Definition getActionDefinition(int actID)
	{
		if (actID < actionList.Count)
		{
			return actionList[actID];
		}

		return null;
	}
	
	
	/// <summary>
	/// Resolves the built-in actor names used by SetupAction, apart from "SUMMON"; any other name
	/// returns null.
	/// </summary>
	public GameObject GetUnitGameObjectByNameString(string name)
	{
		if (name == "H_PORTAL")
		{
			return unitManager.HomePortal.gameObject;	
		}
		else if (name == "E_PORTAL")
		{
			return unitManager.EnemyPortal.gameObject;
		}
		else if (name == "HERO")
		{
			return unitManager.SummonedHero.gameObject;
		}
		
		return null;
	}	
	
}
