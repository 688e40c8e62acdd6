using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Science lab UI controller.
/// </summary>
public class ScienceLabUIController : MonoBehaviour 
{
	#region SerializeFields
	
	/// <summary>
	/// The raw inv robot cell.
	/// </summary>
	[SerializeField]
	private InvCell rawInvRobotCell;
	
	/// <summary>
	/// The raw inv resource cell.
	/// </summary>
	[SerializeField]
	private InvCell rawInvResourceCell;
	
	/// <summary>
	/// The inv scroll view.
	/// </summary>
	[SerializeField]
	private UIScrollView invScrollView;
	
	/// <summary>
	/// The inv cell container.
	/// </summary>
	[SerializeField]
	private UIGrid invCellContainer;
	
	/// <summary>
	/// The sprite selection mark.
	/// </summary>
	[SerializeField]
	private UISprite spSelectionMark;
	
	/// <summary>
	/// The group resource empty.
	/// </summary>
	[SerializeField]
	private Transform groupResEmpty;
	
	/// <summary>
	/// The coin info group.
	/// </summary>
	[SerializeField]
	private Transform coinInfoGroup;
	
	
	/// <summary>
	/// The button research lab.
	/// </summary>
	[SerializeField]
	private UIButton btn_ResearchLab;
	
	/// <summary>
	/// The btn upgrade lab.
	/// </summary>
	[SerializeField]
	private UIButton btn_UpgradeLab;
	
	/// <summary>
	/// The button skill upgrade.
	/// </summary>
	[SerializeField]
	private UIButton btn_SkillUpgrade;
	
	/// <summary>
	/// The button go back.
	/// </summary>
	[SerializeField]
	private UIButton btn_Goback;
	
	/// <summary>
	/// The button delete.
	/// </summary>
	[SerializeField]
	private UIButton btn_Delete;
	
	/// <summary>
	/// The btn_detail information.
	/// </summary>
	[SerializeField]
	private UIEventListener btn_DetailedInfo;
	
	/// <summary>
	/// The btn_robots tab.
	/// </summary>
	[SerializeField]
	private UIEnhancedImageButton btnRobotsTab;
	
	/// <summary>
	/// The btn_resources tab.
	/// </summary>
	[SerializeField]
	private UIEnhancedImageButton btnResourcesTab;
	
	/// <summary>
	/// The info viewer.
	/// </summary>
	[SerializeField]
	private ScienceLabInfoViewer infoViewer;
	
	/// <summary>
	/// The upgrade info viewer.
	/// </summary>
	[SerializeField]
	private ScienceLabInfoViewer upgradeInfoViewer;
	
	/// <summary>
	/// The group robots info.
	/// </summary>
	[SerializeField]
	private Transform groupRobotsInfo;
	
	/// <summary>
	/// The group resources info.
	/// </summary>
	[SerializeField]
	private Transform groupResourcesInfo;
	
	/// <summary>
	/// The group gacha info.
	/// </summary>
	[SerializeField]
	private Transform groupGachaInfo;
	
	/// <summary>
	/// The group upgrade info.
	/// </summary>
	[SerializeField]
	private Transform groupUpgradeInfo;
	
	/// <summary>
	/// the info view for before upgrade.
	/// </summary>
	[SerializeField]
	private ScienceLabInfoViewer upgradeBeforeInfoView;
	
	/// <summary>
	/// The info view for after upgrade.
	/// </summary>
	[SerializeField]
	private ScienceLabInfoViewer upgradeAfterInfoView;
	
	/// <summary>
	/// The panel_ inventory.
	/// </summary>
	[SerializeField]
	private UIPanel panel_Inventory;
	
	/// <summary>
	/// The panel_ research.
	/// </summary>
	[SerializeField]
	private UIPanel panel_Research;
	
	/// <summary>
	/// The title_ Upgrade.
	/// </summary>
	[SerializeField]
	private Transform title_Upgrade;
	
	/// <summary>
	/// The title_ Research.
	/// </summary>
	[SerializeField]
	private Transform title_Research;
	
	/// <summary>
	/// The number selecter.
	/// </summary>
	[SerializeField]
	private ScienceLabNumberSelecter numberSelecter;
	
	
	[SerializeField]
	private GameObject screenPlanePrefab;
	
	#endregion
	
	
	#region Some Enum Type
	
	/// <summary>
	/// Phase.
	/// </summary>
	public enum Phase
	{
		/// <summary>
		/// The robots tab.
		/// </summary>
		RobotsTab,
		/// <summary>
		/// The resources tab.
		/// </summary>
		ResourcesTab,
		/// <summary>
		/// The research lab.
		/// </summary>
		ResearchLab,
		/// <summary>
		/// The upgrade lab.
		/// </summary>
		UpgradeLab,
	}

	/// <summary>
	/// Switch phase delegate.
	/// </summary>
	/// <param name='nowPhase'>
	/// Now phase.
	/// </param>
	/// <param name='nextPhase'>
	/// Next phase.
	/// </param>
	public delegate void SwicthPhaseDelegate( Phase nowPhase, Phase nextPhase );

	#endregion
	
	/// <summary>
	/// The inventory coin position.
	/// </summary>
	private Vector3 inventoryCoinPos = new Vector3( 195, -325, 0 );
	
	/// <summary>
	/// The research coin position.
	/// </summary>
	private Vector3 ResearchCoinPos = new Vector3( 195, 220, 0 );
	
	/// <summary>
	/// Gets or sets the upgrade info viewer.
	/// </summary>
	/// <value>
	/// The upgrade info viewer.
	/// </value>
	public ScienceLabInfoViewer UpgradeInfoViewer { get { return upgradeInfoViewer; } set { upgradeInfoViewer = value; } }

	/// <summary>
	/// The robot inventory list.
	/// </summary>
	private List <InvCell> robotInventoryList;
	
	/// <summary>
	/// The resource inventory list.
	/// </summary>
	private List <InvCell> resourceInventoryList;

	/// <summary>
	/// The selected inv cell.
	/// </summary>
	private InvCell selectedInvCell;
	
	/// <summary>
	/// Gets or sets the selected inv cell.
	/// </summary>
	/// <value>
	/// The selected inv cell.
	/// </value>
	public InvCell SelectedInvCell { get { return selectedInvCell; } set { selectedInvCell = value; } }
	
	/// <summary>
	/// Gets the now phase.
	/// </summary>
	/// <value>
	/// The now phase.
	/// </value>
	public Phase NowPhase 
	{ 
		get { return nowPhase; } 
	}
	
	/// <summary>
	/// The now phase.
	/// </summary>
	private Phase nowPhase;
	
	/// <summary>
	/// The on phase change.
	/// </summary>
	public SwicthPhaseDelegate onPhaseChange;
	
	/// <summary>
	/// The animation controller.
	/// </summary>
	private ScienceLabAnimationController animationController;
	
	/// <summary>
	/// The research controller.
	/// </summary>
	private ResearchController researchController;
	
	/// <summary>
	/// The Dictionary of List of sorted InvData.
	/// Sorting standard is defined in SelectInventoryView.SortInvDataByType().
	/// </summary>
	private Dictionary<InvDataType, List<BaseData>> sortedInvData;
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() 
	{
		// check safes
		RepairController.InitInSlotData();
		
		
		UIEventListener.Get( btn_DetailedInfo.gameObject ).onClick = CallInfoPopup;

		robotInventoryList = new List<InvCell>();
		resourceInventoryList = new List<InvCell>();

		animationController = GetComponent<ScienceLabAnimationController>();
		
		researchController = GetComponent<ResearchController>();
		
		GotoInventory();
		
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		KeyValuePair<int, int> lastLevelProgress = profile.GetLastLevelProgress();
		
		// tutorial section
		if( lastLevelProgress.Key != 1 ) // just in case user played tutorial but UITututorialProgress wasn't 7
			profile.UITutorialProgress = 7;
		
		// Each tutorial only starts when the stored progress and the last level progress value
		// agree: 0 with 2, 2 with 3, and 4 with 4. Any other pairing plays nothing.
		switch( profile.UITutorialProgress )
		{
		case 0: // the whole ui tutorial has not yet executed; play first tutorial
			if( lastLevelProgress.Value == 2 )
			{
				tutorialIndex = 0;
				playTutorial = true;
			}
			break;
		case 2: // first tutorial played; play second tutorial
			if( lastLevelProgress.Value == 3 )
			{
				tutorialIndex = 1;
				playTutorial = true;
			}
			break;
		case 4: // second tutorial played; play third tutorial
			if( lastLevelProgress.Value == 4 )
			{
				tutorialIndex = 2;
				playTutorial = true;
			}
			break;
		default:
			playTutorial = false;
			break;
		}
		tutorialPhase = 0;
		if( playTutorial )
			ProceedTutorial( tutorialPhase );
	}
	
	#region tutorial
	private bool playTutorial;
	private int tutorialIndex;
	private int tutorialPhase;
	private GameObject screenPlane;
	private bool needToSelectUnit = false;
	
	public bool PlayTutorial { get { return playTutorial; } }
	public int TutorialIndex { get { return tutorialIndex; } }
	public int TutorialPhase { get { return tutorialPhase; } }
	
	public void ProceedTutorial( int phase )
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		
		// The first and second tutorials skip phase 0, which is the Hero01 selection step, and
		// start at phase 1. Only the third tutorial, index 2, asks the player to select a unit
		// first.
		if( tutorialIndex < 2 ) // first and second tutorial
			if( phase == 0 )
			{
				phase = 1;
				tutorialPhase = 1;
			}
		
		switch( phase )
		{
		case 0:
			int dialogID = 29;
			CreateDialog( dialogID );
			InvCell hero1Inventory = null;
			for( int i = 0; i < robotInventoryList.Count; ++i )
			{
				if( robotInventoryList[i].BaseData.Key == "Hero01" )
				{
					hero1Inventory = robotInventoryList[i];
					break;
				}
			}
			if( hero1Inventory != null )
				TutorialHighlightBtn( hero1Inventory.gameObject );
			needToSelectUnit = true;
			break;
		case 1: // unselect hero1 inventory cell
			InvCell hero1 = null;
			for( int i = 0; i < robotInventoryList.Count; ++i )
			{
				if( robotInventoryList[i].BaseData.Key == "Hero01" )
				{
					hero1 = robotInventoryList[i];
					break;
				}
			}
			if( hero1 != null )
				TutorialUnHighlightBtn( hero1.gameObject, false );
			dialogID = (tutorialIndex < 2 ) ? 30 : 31;
			CreateDialog( dialogID );
			TutorialHighlightBtn( (tutorialIndex == 2) ? btn_UpgradeLab.gameObject : btn_ResearchLab.gameObject );
			break;
		case 2:
			TutorialUnHighlightBtn( (tutorialIndex == 2) ? btn_UpgradeLab.gameObject : btn_ResearchLab.gameObject );
			dialogID = tutorialIndex + 32;
			CreateDialog( dialogID );
			TutorialHighlightBtn( researchController.ResearchSlotArray[0].gameObject );
			break;
		case 3:
			TutorialUnHighlightBtn( researchController.ResearchSlotArray[0].gameObject );
			dialogID = 35;
			StartCoroutine( CreateDelayedDialog( dialogID, 0.5f ) );
			break;
		case 4:
			dialogID = 36;
			CreateDialog( dialogID );
			TutorialHighlightBtn( researchController.BtnConfirm );
			break;
		case 5:
			TutorialUnHighlightBtn( researchController.BtnConfirm );
			dialogID = tutorialIndex + 37;
			CreateDialog( dialogID );
			TutorialHighlightBtn( btn_Goback.gameObject );
			break;
		case 6:
			TutorialUnHighlightBtn( btn_Goback.gameObject );
			if( tutorialIndex == 1)
			{
				dialogID = 40;
				CreateDialog( dialogID );
			}
			tutorialPhase = 0;
			playTutorial = false;
			if( screenPlane != null )
				Destroy( screenPlane );
			return;
		}
		
		// Every handled phase except 6 moves the step on by one here. At 6 the player presses go
		// back, and Goback then calls phase 6 to close the tutorial.
		tutorialPhase++;
	}
	
	private void CreateDialog( int dialogID )
	{
		Hashtable paramTable = ConfigGroup.PopupConfig.GetDialogSettingHash( dialogID );
		Manager.PopupManager.ShowPopup( DialogPopupHandler, paramTable );
	}
	
	private IEnumerator CreateDelayedDialog( int dialogID, float delayTime )
	{
		yield return new WaitForSeconds( delayTime );
		
		CreateDialog( dialogID );
		StopCoroutine( "CreateDelayedDialog" );
	}
	
	private void DialogPopupHandler( PopupResponse response )
	{
		switch( response )
		{
		case PopupResponse.Confirm:
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			break;
		}
	}
	
	private void TutorialHighlightBtn( GameObject button )
	{
		if( button == null )
			return;
		
		if( screenPlane == null )
		{
			// The plane is created once and shared between highlights; it is parented to the UI
			// root so it covers the whole screen.
			screenPlane = Instantiate( screenPlanePrefab ) as GameObject;
			screenPlane.transform.parent = btn_ResearchLab.transform.root;
		}
		screenPlane.transform.position = Vector3.zero;
		// The plane is moved to the button's layer so the camera that draws the button draws the
		// plane too.
		if( screenPlane.layer != button.layer )
			screenPlane.layer = button.layer;
		
		// The extra UIPanel with depth 1000 draws the button above the screen plane.
		// TutorialUnHighlightBtn uses this panel as its sign that a highlight exists.
		UIPanel questPanel = button.AddComponent<UIPanel>();
		questPanel.depth = 1000;
		
		UISprite[] buttonSprites = button.GetAllComponentsInChildren<UISprite>();
		foreach( UISprite sprite in buttonSprites )
			if( sprite.enabled )
			{
				sprite.enabled = false;
				sprite.enabled = true;
			}
		UILabel[] buttonLabels = button.GetAllComponentsInChildren<UILabel>();
		foreach( UILabel label in buttonLabels )
			if( label.enabled )
			{
				label.enabled = false;
				label.enabled = true;
			}
		
		TweenAlpha highlightBtn = button.AddComponent<TweenAlpha>();
		highlightBtn.to = 0.5f;
		highlightBtn.style = UITweener.Style.PingPong;
		highlightBtn.PlayForward();
	}
	
	public void TutorialUnHighlightBtn( GameObject button, bool destroyScreenPlane )
	{
		if( destroyScreenPlane )
			if( screenPlane != null )
				Destroy( screenPlane );
		
		TutorialUnHighlightBtn( button );
	}
	
	private void TutorialUnHighlightBtn( GameObject button )
	{
		if( button == null )
			return;
		
		// A button that has no highlight panel is left as it is, which makes it harmless to call
		// this again on a button that was never highlighted.
		UIPanel questPanel = button.GetComponent<UIPanel>();
		if( questPanel == null )
			return;
		
		Destroy( button.GetComponent<TweenAlpha>() );
		Destroy( questPanel );
		Destroy( button.rigidbody );
		
		UISprite[] buttonSprites = button.GetAllComponentsInChildren<UISprite>();
		foreach( UISprite sprite in buttonSprites )
		{
			// Re-registers the widgets after the highlight panel has been destroyed, so they
			// return to their normal panel.
			sprite.enabled = false;
			sprite.enabled = true;
		}
		UILabel[] buttonLabels = button.GetAllComponentsInChildren<UILabel>();
		foreach( UILabel label in buttonLabels )
		{
			label.enabled = false;
			label.enabled = true;
		}
	}
	#endregion
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		RepairController.RefreshTime();
		
		// use escape key for back button
		// update in Update() and don't register in Input, because blocked by gameobject mouse or touch event
		if( InputControl.TryKeyDown( KeyCode.Escape ) )
			if( !Manager.PopupManager.IsShowing && !animationController.IsPlayingAnimation && !playTutorial )
			{
				Goback();
			}
			else if( Manager.PopupManager.IsShowing && !animationController.IsPlayingAnimation && playTutorial )
			{
				// in tutorial, don't allow player to go back by pressing back button
				DialogPopup dialogPopup = Manager.PopupManager.PopupCamera.GetComponentInChildren<DialogPopup>();
				if( dialogPopup == null ) // no popup, roll back to previous tutorial
				{
					// With no dialog under the popup camera, the current step is replayed by
					// moving back one phase, because ProceedTutorial increments tutorialPhase
					// again after it runs.
					tutorialPhase--;
					ProceedTutorial( tutorialPhase );
				}
			}
		
	}
	
	#region Call Popup
	/// <summary>
	/// Calls the info popup.
	/// </summary>
	private void CallInfoPopup( GameObject button )
	{
		if( selectedInvCell.BaseData is UnitData || selectedInvCell.BaseData is SkillData )
		{
			InfomationPopup infoPopup = (InfomationPopup)Manager.PopupManager.ShowPopup( PopupType.InvDataInfo );
			infoPopup.SetPopupInfo( selectedInvCell.BaseData );
		}
	}
	
	#endregion
	
	#region Manage Lists
	
	/// <summary>
	/// Sorts the inv data.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	private void SortInvData( InvDataType type )
	{
		if( sortedInvData == null )
			sortedInvData = new Dictionary<InvDataType, List<BaseData>>();
		if( sortedInvData.ContainsKey( type ) )
			sortedInvData[type] = SelectInventoryView.SortInvDataByType( type );
		else
			sortedInvData.Add( type, SelectInventoryView.SortInvDataByType( type ) );
	}
	
	/// <summary>
	/// Refreshs the robot list content.
	/// </summary>
	public void RefreshRobotListContent()
	{
		// reuse inventory cells
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

		InvCell invCell = null;
		// player hero
		if( robotInventoryList.Count == 0 )
		{
			// get new InvCell
			invCell = Instantiate( rawInvRobotCell ) as InvCell;
			invCell.transform.parent = invCellContainer.transform;
			invCell.transform.localScale = Vector3.one;
			
			robotInventoryList.Add( invCell );
		}
		else
		{
			// reuse InvCell
			invCell = robotInventoryList[0];
		}
		
		// activate InvCell
		invCell.gameObject.SetActive( true );
		
		invCell.SetupCell( profile.HeroData[profile.SelectedHeroKey] );
		ClickObjectEventListener.Get( invCell.gameObject, invCell ).onPress = RobotInventoryCellClick;

		// item cells
		int cursor = 1;
		
		SortInvData( InvDataType.Skill );
		SortInvData( InvDataType.Robot );
		SortInvData( InvDataType.Item );
		
		// Walks the dictionary by casting 0..Count-1 to InvDataType, so it relies on the filled
		// keys being exactly the first enum values; the three SortInvData calls above supply those
		// keys.
		for( int i = 0; i < sortedInvData.Count; ++i )
			for( int j = 0; j < sortedInvData[(InvDataType)i].Count; ++j )
			{
				if( robotInventoryList.Count > cursor )
				{
					// reuse inventory cells
					invCell = robotInventoryList[cursor];
				}
				else
				{
					// get new InvCell
					invCell = Instantiate( rawInvRobotCell ) as InvCell;
					invCell.transform.parent = invCellContainer.transform;
					invCell.transform.localScale = Vector3.one;
					
					robotInventoryList.Add( invCell );
				}
				// activate InvCell
				invCell.gameObject.SetActive( true );
				
				// setup invCell Information
				invCell.SetupCell( sortedInvData[(InvDataType)i][j] );
				ClickObjectEventListener.Get( invCell.gameObject, invCell ).onPress = RobotInventoryCellClick;

				cursor++;
			}

		// remove unused cells in list
		for( int i = ( profile.InvData.Count + 1 ); i < robotInventoryList.Count; ++i )
		{
			robotInventoryList[i].gameObject.SetActive( false );
		}
		
		for( int i = 0; i < resourceInventoryList.Count; ++i )
		{
			resourceInventoryList[i].gameObject.SetActive( false );
		}

		invCellContainer.Reposition();
		
		// The slot limit is read as an integer from the size attribute. A value that does not
		// parse throws here.
		int inventorySlot = int.Parse( profile.AllSupportLevel["invSlotLimit"].GetAttributeValue( "size" ) );
		btnRobotsTab.label.text = Localization.instance.Get("txt_Robot") + "(" + (profile.InvData.Count) + "/" + inventorySlot + ")";

		
	}
	
	/// <summary>
	/// Refreshs the resource list content.
	/// </summary>
	public void RefreshResourceListContent()
	{
		// reuse inventory cells
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		
		int cursor = 0;
		foreach( KeyValuePair<string, ItemData> pair in profile.GetItemInfo(UserProfile.ItemDictIndex.Resource) )
		{
			InvCell invCell;

			if( resourceInventoryList.Count > cursor )
			{
				// reuse inventory cells
				invCell = resourceInventoryList[cursor];
			}
			else
			{
				// get new InvCell
				invCell = Instantiate( rawInvResourceCell ) as InvCell;
				invCell.transform.parent = invCellContainer.transform;
				invCell.transform.localScale = Vector3.one;
				
				resourceInventoryList.Add( invCell );
			}
			
			// setup invCell Information
			invCell.SetupCell( pair.Value );
			ClickObjectEventListener.Get( invCell.gameObject, invCell ).onPress = ResourceInventoryCellClick;

			if( pair.Value.Qty > 0 )
				invCell.gameObject.SetActive( true );
			else
				invCell.gameObject.SetActive( false );

			cursor++;
		}
		
		// remove unused cells in list
		for( int i = profile.GetItemInfo(UserProfile.ItemDictIndex.Resource).Count; i < resourceInventoryList.Count; ++i )
		{
			resourceInventoryList[i].gameObject.SetActive( false );
		}
		
		for( int i = 0; i < robotInventoryList.Count; ++i )
		{
			robotInventoryList[i].gameObject.SetActive( false );
		}

		invCellContainer.Reposition();
	}
	
	#endregion
	
	#region Switch Fuctions
	
	/// <summary>
	/// Robots the tab clicked.
	/// </summary>
	public void RobotsTabClicked()
	{
		// prepare search
		btn_DetailedInfo.enabled = true;
		btnRobotsTab.isEnabled = false;
		btnRobotsTab.label.color = Color.black;
		btnResourcesTab.isEnabled = true;
		btnResourcesTab.label.color = Color.white;
		
		// update ui
		SwitchPhase( Phase.RobotsTab );
		RefreshRobotListContent();
		
		// init scroll bar
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		groupResEmpty.gameObject.SetActive( false );
		
		// Cell 0 is the hero cell, so after a refresh the list is never empty and this branch
		// selects the hero.
		if( robotInventoryList.Count > 0 )
		{
			SetSelectedInvCell( robotInventoryList[ 0 ] );
			spSelectionMark.transform.localPosition = Vector3.zero;
		}
		else
		{
			infoViewer.gameObject.SetActive( false );
			spSelectionMark.gameObject.SetActive( false );
		}
		groupRobotsInfo.gameObject.SetActive( true );
		groupResourcesInfo.gameObject.SetActive( false );
		
		groupRobotsInfo.gameObject.SetActive( true );
		groupResourcesInfo.gameObject.SetActive( false );
		
		invScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Resources the tab clicked.
	/// </summary>
	public void ResourcesTabClicked()
	{
		// prepare search
		btn_DetailedInfo.enabled = false;
		btnRobotsTab.isEnabled = true;
		btnRobotsTab.label.color = Color.white;
		btnResourcesTab.isEnabled = false;
		btnResourcesTab.label.color = Color.black;
		
		// update ui
		SwitchPhase( Phase.ResourcesTab );
		RefreshResourceListContent();
		
		// init scroll bar
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		bool selectedCell = true;
		// Selects the first resource cell that has stock. If none has any, the empty-group message
		// is shown instead of the info panel.
		for( int i= 0 ; i < resourceInventoryList.Count; ++i )
		{
			if( ((ItemData)(resourceInventoryList[i].BaseData)).Qty > 0  )
			{
				selectedCell = false;
				SetSelectedInvCell( resourceInventoryList[ i ] );
				spSelectionMark.transform.localPosition = Vector3.zero;
				groupResEmpty.gameObject.SetActive( false );
				break;
			}
		}
		if( selectedCell )
		{
			infoViewer.gameObject.SetActive( false );
			spSelectionMark.gameObject.SetActive( false );
			groupResEmpty.gameObject.SetActive( true );
		}
		
		groupRobotsInfo.gameObject.SetActive( false );
		groupResourcesInfo.gameObject.SetActive( true );

		invScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Gotos the research lab.
	/// </summary>
	public void GotoResearchLab()
	{
		panel_Inventory.gameObject.SetActive( false );
		panel_Research.gameObject.SetActive( true );
		title_Research.gameObject.SetActive( true );
		title_Upgrade.gameObject.SetActive( false );
		
		// The coin display sits at a different place in the lab panel than in the inventory panel.
		coinInfoGroup.localPosition = ResearchCoinPos;
		
		SwitchPhase( Phase.ResearchLab );

		if( playTutorial && tutorialPhase == 2 )
		{
			ProceedTutorial( tutorialPhase );
		}
	}
	
	/// <summary>
	/// Gotos the inventory.
	/// </summary>
	public void GotoInventory()
	{
		panel_Inventory.gameObject.SetActive( true );
		panel_Research.gameObject.SetActive( false );
		
		coinInfoGroup.localPosition = inventoryCoinPos;
		
		// Opens the resources tab and then the robots tab, so both lists get built and the robots
		// tab ends up as the visible state. Swapping these two calls would leave the resources tab
		// showing.
		ResourcesTabClicked();
		RobotsTabClicked();
		
		// Runs after the tab calls so the phase is RobotsTab even if one of them changed it, and
		// onPhaseChange fires one more time.
		SwitchPhase( Phase.RobotsTab );
	}
	
	/// <summary>
	/// Gotos the upgrade lab.
	/// </summary>
	public void GotoUpgradeLab()
	{
		panel_Inventory.gameObject.SetActive( false );
		panel_Research.gameObject.SetActive( true );
		title_Research.gameObject.SetActive( false );
		title_Upgrade.gameObject.SetActive( true );
		
		coinInfoGroup.localPosition = ResearchCoinPos;

		SwitchPhase( Phase.UpgradeLab );
		// Needs a selected cell before it runs; the upgrade viewer shows whatever was selected in
		// the inventory.
		upgradeInfoViewer.RefreshInfo( selectedInvCell.BaseData );

		if( playTutorial && tutorialPhase == 2 )
		{
			ProceedTutorial( tutorialPhase );
		}
	}
	#endregion
	
	#region Select Fuctions
	
	/// <summary>
	/// Sets the inv cell.
	/// </summary>
	/// <param name='selectedCell'>
	/// Selected cell.
	/// </param>
	public void SetSelectedInvCell( InvCell selectedCell )
	{
		// set Selected Data
		selectedInvCell = selectedCell;
		
		// Update View
		spSelectionMark.transform.localPosition = selectedCell.transform.localPosition;
		spSelectionMark.gameObject.SetActive( true );


		// show/hide delete button
		if( nowPhase == Phase.ResourcesTab || selectedInvCell.BaseData is SkillData || 
			selectedInvCell == robotInventoryList[0] || 
			Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress < 7 )
		{
			btn_Delete.gameObject.SetActive( false );
		}
		else
		{
			btn_Delete.gameObject.SetActive( true );
		}
		
		// setup resource selector data
		if( selectedInvCell.BaseData is ItemData )
		{
			Configuration itemConfig = ConfigGroup.GetConfigByKey( selectedInvCell.BaseData.Key );
			Definition itemSetting = itemConfig.GetDefinitionByInternalKey( selectedInvCell.BaseData.Key );
			Definition rankValue = (Definition)itemSetting.ChildObjectMap["RankValue"];

			// The seller is limited to the quantity held, and the count is reset to zero so a
			// value from an earlier selection is never carried over.
			numberSelecter.MaxNumber = ((ItemData)selectedCell.BaseData).Qty;
			numberSelecter.singleValue = Mathf.RoundToInt( int.Parse( itemSetting.GetAttributeValue( "upgradePrice" ) ) );
			numberSelecter.ChangeSellNumber( 0 );
		}
		
		// setup infomation Panel
		infoViewer.RefreshInfo( selectedCell.BaseData );
		
		// Selecting a cell moves the tutorial on only in its selection step, which only the third
		// tutorial reaches.
		if( playTutorial && needToSelectUnit && tutorialPhase == 1)
		{
			ProceedTutorial( tutorialPhase );
		}
	}

	/// <summary>
	/// Switch the state of the science lab's logic.
	/// </summary>
	/// <param name="nextPhase">
	/// Next phase.
	/// </param>
	private void SwitchPhase( Phase nextPhase )
	{
		// Listeners receive the old and new phase before nowPhase is overwritten, so NowPhase
		// still reports the old phase while they run.
		if( onPhaseChange != null )
			onPhaseChange( nowPhase, nextPhase );	
		
		nowPhase = nextPhase;
		
		// The confirm button starts off in the research lab and on in the upgrade lab.
		if( nextPhase == Phase.ResearchLab )
		{
			researchController.SetConfirmBtnActive( false );
		}
		else if( nextPhase == Phase.UpgradeLab )
		{
			researchController.SetConfirmBtnActive( true );
		}
	}
	
	/// <summary>
	/// Robots the inventory cell click.
	/// </summary>
	/// <param name="paramCompoent">
	/// Parameter compoent.
	/// </param>
	/// <param name="isPressed">
	/// If set to <c>true</c> is pressed.
	/// </param>
	public void RobotInventoryCellClick( Component paramCompoent, bool isPressed )
	{
		// block when scrollview is still moving
		if( isPressed || invScrollView.currentMomentum.magnitude > 0 )
			return;
		
		// Casting
		InvCell pressObj = (InvCell)paramCompoent;

		// Update Seleted Data
		SetSelectedInvCell( pressObj );
		spSelectionMark.transform.localPosition = pressObj.transform.localPosition;		
	}
	
	/// <summary>
	/// Resources the inventory cell click.
	/// </summary>
	/// <param name="paramCompoent">
	/// Parameter compoent.
	/// </param>
	/// <param name="isPressed">
	/// If set to <c>true</c> is pressed.
	/// </param>
	public void ResourceInventoryCellClick( Component paramCompoent, bool isPressed )
	{
		// block when scrollview is still moving
		if( isPressed || invScrollView.currentMomentum.magnitude > 0 )
			return;
		
		// Casting
		InvCell pressObj = (InvCell)paramCompoent;

		// Update Seleted Data
		SetSelectedInvCell( pressObj );
		spSelectionMark.transform.localPosition = pressObj.transform.localPosition;
	}
	#endregion
	
	#region Delete Data

	
	/// <summary>
	/// Recycles the button pressed.
	/// Do Recycle after answering yes in ErrorMsg.
	/// </summary>
	public void RecycleBtnPressed()
	{
		// Recycling is locked until every UI tutorial has finished, which matches the rule that
		// hides the delete button.
		if( Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress < 7 )
		{
			return;
		}
		
		Localization loc = Localization.instance;
		Hashtable messageInfo = new Hashtable();

		messageInfo.Add("Title", loc.Get("txt_AreYouSureTitle"));
		Configuration config = ConfigGroup.GetConfigByKey( selectedInvCell.BaseData.Key );
		Definition definition = config.GetDefinitionByInternalKey( selectedInvCell.BaseData.Key );
		messageInfo.Add("Message", loc.Get("txt_RecycleConfirmMsg"));
		messageInfo.Add("CloseButtonVisible", "false");
		messageInfo.Add("Image", "icon_notice");
		messageInfo.Add("PopupBG", "bg_popup_red");

		Manager.PopupManager.ShowPopup( PopupType.Message, DeleteItemResponse, messageInfo );
	}

	/// <summary>
	/// Sells the button pressed.
	/// </summary>
	public void SellBtnPressed()
	{
		// Can't sell value of 0
		if( numberSelecter.SellNumber <= 0 )
		{
			return;
		}

		// The UI for confirmation when player press to sell the resource.
		Localization loc = Localization.instance;
		Hashtable messageInfo = new Hashtable();
		messageInfo.Add("Title", loc.Get("txt_AreYouSureTitle"));
		string msg = string.Format( loc.Get("txt_SellResourceMsg"), numberSelecter.SellNumber, numberSelecter.SellNumber * numberSelecter.singleValue );
		messageInfo.Add("Message", msg);
		messageInfo.Add("CloseButtonVisible", "false");
		messageInfo.Add("Image", "icon_notice");
		messageInfo.Add("PopupBG", "bg_popup_red");

		Manager.PopupManager.ShowPopup( PopupType.Message, DeleteItemResponse, messageInfo );
	}

	/// <summary>
	/// Deletes the item response.
	/// </summary>
	/// <param name='response'>
	/// Response.
	/// </param>
	private void DeleteItemResponse( PopupResponse response )
	{
		switch( response )
		{
		case PopupResponse.Confirm:
            UserProfile currentUser = Manager.UserProfileManager.GetSelectedProfile();
			// Robots are recycled through gacha using the rank's produce value. The gained
			// resources are added to existing resource entries, which must already hold every key
			// returned.
			if( selectedInvCell.BaseData is UnitData )
			{
				// Gachashop will do Recycle
				Configuration config = ConfigGroup.GetConfigByKey( selectedInvCell.BaseData.Key );
				Definition definition = config.GetDefinitionByInternalKey( selectedInvCell.BaseData.Key );
				Definition rankValue = (Definition)definition.ChildObjectMap["RankValue"];
				int recycleCost = int.Parse( rankValue.GetAttributeValue( "produce" ) );

				//about gachashop content
				List<BaseData> gachaResult = Manager.GachaManager.GachaRecycle( recycleCost );
				
                Localization loc = Localization.instance;
				Hashtable messageInfo = new Hashtable();
				
				messageInfo.Add("Title", loc.Get("txt_RecycleTitle"));
				messageInfo.Add("Message", loc.Get("txt_RecycleFinishMsg"));
				messageInfo.Add("CloseButtonVisible", "false");
				
				RecycleResultPopup recyclePopup = (RecycleResultPopup)Manager.PopupManager.ShowPopup( PopupType.RecycleResult, null, messageInfo );
				List<ItemData> gainedItemList = recyclePopup.AddCells( gachaResult );

				// unselect unit in selected in-game slot
				if( currentUser.SelectedInGameSlot.Contains( selectedInvCell.BaseData ) )
					currentUser.SelectedInGameSlot.Remove( selectedInvCell.BaseData );
				
				currentUser.InvData.Remove(selectedInvCell.BaseData.SlotID);

				for( int i=0; i< gainedItemList.Count; ++i)
				{
					Dictionary<string, ItemData> itemDic = currentUser.GetItemInfo(UserProfile.ItemDictIndex.Resource);
					itemDic[gainedItemList[i].Key].Qty += gainedItemList[i].Qty;
				}

				// The index of the selected cell is found before the refresh, because the refresh
				// may give that cell to a different entry.
				int targetIndex = 0;
				for( ; targetIndex < robotInventoryList.Count; ++targetIndex )
				{
					if( robotInventoryList[ targetIndex ] == selectedInvCell )
					{
						break;
					}
				}

                //update cell of table in ScienceLab.
                RefreshRobotListContent();
				// Keeps the selection at the same position after the removal, clamped to the last
				// cell still in use. Example: deleting the last of 4 entries (cell 4) leaves
				// InvData.Count at 3, so cell 3 is selected.
				targetIndex = Mathf.Min( targetIndex, currentUser.InvData.Count );
				if( robotInventoryList.Count > targetIndex )
				{
					SetSelectedInvCell( robotInventoryList[ targetIndex ] );
				}
                
				// The inventory and the resources are both saved after the change, because
				// recycling alters both.
				currentUser.SaveInvData();
                currentUser.SaveResoures();
			}
			else if( selectedInvCell.BaseData is ItemData )
			{
				// Resources are sold from the resource dictionary and the tab is rebuilt. In-game
				// items are sold from the inventory slot instead.
				if( currentUser.GetItemInfo(UserProfile.ItemDictIndex.Resource).ContainsKey( selectedInvCell.BaseData.Key ) )
				{
					currentUser.GetItemInfo(UserProfile.ItemDictIndex.Resource)[selectedInvCell.BaseData.Key].Qty -= numberSelecter.SellNumber;
                    currentUser.SaveResoures();
					// Purchase is given the negative of quantity times unit price. Example:
					// selling 3 at 20 each passes -60, so the coins are added rather than spent.
					Manager.UpgradeManager.Purchase( BuyUnit.Coins, -( numberSelecter.SellNumber * numberSelecter.singleValue ) );
					ResourcesTabClicked();
				}
				else if( currentUser.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey( selectedInvCell.BaseData.Key ) )
				{
					ItemData itemData = (ItemData)currentUser.InvData[selectedInvCell.BaseData.SlotID];
					
					// Only a strictly positive remainder keeps the entry; selling the whole stack,
					// or more, removes the slot entirely, so no zero-quantity entry stays in
					// InvData.
					if( itemData.Qty - numberSelecter.SellNumber > 0 )
					{
						itemData.Qty -= numberSelecter.SellNumber;
					}
					else
					{
						currentUser.InvData.Remove(selectedInvCell.BaseData.SlotID);
					}
					Manager.UpgradeManager.Purchase( BuyUnit.Coins, -( numberSelecter.SellNumber * numberSelecter.singleValue ) );
					currentUser.SaveInvData();

					int targetIndex = 0;
					
					for( ; targetIndex < robotInventoryList.Count; ++targetIndex )
					{
						if( robotInventoryList[ targetIndex ] == selectedInvCell )
						{
							break;
						}
					}

					RefreshRobotListContent();
					
					// Same clamping as the recycle branch, so the selection stays in the range of
					// cells still in use once the sold slot has been removed.
					targetIndex = Mathf.Min( targetIndex, currentUser.InvData.Count );
					SetSelectedInvCell( robotInventoryList[ targetIndex ] );
				}
			}
            
			break;
		}
	}
	#endregion
	
	#region Button listener
	/// <summary>
	/// Confirm gacha.
	/// </summary>
	/// <param name='originalData'>
	/// Original data.
	/// </param>
	/// <param name='resultData'>
	/// Result data.
	/// </param>
	public void ConFirmGacha( BaseData originalData, BaseData resultData )
	{
		
		// mutual exception
		if( this.nowPhase == Phase.ResearchLab )
		{
			groupGachaInfo.gameObject.SetActive( true );
			groupUpgradeInfo.gameObject.SetActive( false );
		}
		else if( this.nowPhase == Phase.UpgradeLab )
		{
			groupGachaInfo.gameObject.SetActive( false );
			groupUpgradeInfo.gameObject.SetActive( true );
			
			upgradeBeforeInfoView.RefreshInfo( originalData );
			upgradeBeforeInfoView.gameObject.SetActive( true );
		}
	}
	
	/// <summary>
	/// Gotos back.
	/// </summary>
	public void Goback()
	{
		switch( nowPhase )
		{
		case Phase.RobotsTab:
		case Phase.ResourcesTab:
			Manager.SceneManager.LoadSceneWithLoadingScreen( Scene.MainMenu );
			break;
		case Phase.ResearchLab:
			GotoInventory();
			break;
		case Phase.UpgradeLab:
			GotoInventory();
			break;
		default:
			break;
		}
		
		// In the tutorial's last step, going back finishes the tutorial.
		if( playTutorial && tutorialPhase == 6 )
		{
			ProceedTutorial( tutorialPhase );
		}
	}
	#endregion
}
