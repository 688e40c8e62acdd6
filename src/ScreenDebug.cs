/*
 * Draws a debug panel with Unity's immediate-mode GUI. OnGUI2 draws a transparent "Debug" button;
 * once TriggerMenu opens the panel, it draws a scrolling list of profile data with buttons that
 * edit coins, gems, heroes, inventory and resources in place. Layout runs on the shared rowIndex
 * counter: each row pre-increments it and sits at drawPoint.y + rowIndex * rowHeight, so the
 * helpers must run in order within one OnGUI2 pass after the reset to 0. TriggerMenu loads the
 * profile that every draw method reads, and the tab field picks the inventory, resource or
 * gacha-simulator section.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// The whole panel is rebuilt on each OnGUI2 pass; anything that must survive between passes is
/// held in the fields below.
/// </summary>
public class ScreenDebug : MonoBehaviour {

	/// <summary>
	/// Shared by all instances; each Awake replaces it with a fresh empty dictionary.
	/// </summary>
	public static Dictionary<string,string> screenMessage;
	
	/// <summary>
	/// True while the panel is open; toggled only by TriggerMenu.
	/// </summary>
	private bool trigger;
	
	/// <summary>
	/// Used as the height of every control and as a right-hand margin in the scroll view sizes.
	/// </summary>
	private int rowSize = 30;
	/// <summary>
	/// Vertical step between rows, so row n sits at drawPoint.y + n * 40.
	/// </summary>
	private int rowHeight = 40;
	/// <summary>
	/// Row cursor, reset to 0 at the start of each open pass and advanced by every row drawn.
	/// </summary>
	private int rowIndex = 1;

	/// <summary>
	/// Kept across frames so GUI.BeginScrollView can carry the user's scroll offset.
	/// </summary>
	public Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Status text shown in the top row, set by the Add buttons, gacha parse errors and selection
	/// changes.
	/// </summary>
	private string message = string.Empty;
	/// <summary>
	/// Backing text of the key field shared by the inventory and resource tabs; reset to this
	/// placeholder after each Add.
	/// </summary>
	private string inputKey = "Input key";
	
	/// <summary>
	/// Content height for the scroll view and background, measured at the end of each open pass and
	/// used on the next one; 500 covers the first pass.
	/// </summary>
	private int maxHeight = 500;
	
	/// <summary>
	/// Profile that every draw method reads and edits; filled by TriggerMenu when the panel opens.
	/// </summary>
	private UserProfile userProfile;
	
	/// <summary>
	/// Collider object created on open and destroyed on close by TriggerMenu.
	/// </summary>
	private GameObject screenCollider;
	
	/// <summary>
	/// Top-left origin of the panel, recomputed each pass from the screen width.
	/// </summary>
	private Vector2 drawPoint;

	// unrelate to tab
	private string totalTimesStr = "1";
	/// <summary>
	/// Text field contents are kept as strings so partial input survives between frames; they are
	/// parsed only when Try is pressed.
	/// </summary>
	private string simplePerTryStr = "1";
	private string produceValueStr = "1";
	
	/// <summary>
	/// 0 shows the inventory tab, 1 the resources tab, and any other value the gacha simulator.
	/// </summary>
	private int tab = 0;

	// tab2
	Dictionary<string,string> displayResult = new Dictionary<string, string>();
	
	
	/// <summary>
	/// Runs before any OnGUI2 pass can use the shared dictionary.
	/// </summary>
	public void Awake(){
		screenMessage = new Dictionary<string, string>();
	}

	/// <summary>
	/// Renumbers SelectID to match each item's index in SelectedInGameSlot, keeping indices
	/// contiguous after a removal; e.g. slots [A,B,C] with B removed leave C with SelectID 1.
	/// Entries whose SlotID is not in InvData are skipped.
	/// </summary>
	private void RefreshSelectSlotID(){
		for(int i = 0 ; i < userProfile.SelectedInGameSlot.Count ; i++){
			if(userProfile.InvData.ContainsKey(userProfile.SelectedInGameSlot[i].SlotID)){
				userProfile.InvData[userProfile.SelectedInGameSlot[i].SlotID].SelectID = i;
			}
		}
	}

	/// <summary>
	/// The toggle button is always drawn, and everything after the early return runs only while the
	/// panel is open, ending with a raycast log of the current UI touch.
	/// </summary>
	public void OnGUI2(){
		// Alpha 0 draws the toggle button fully transparent while it still takes clicks; alpha 1
		// shows it once the panel is open.
		if(trigger){
			GUI.color = new Color(0f,0f,0f, 1f);
		}else{
			GUI.color = new Color(0f,0f,0f, 0f);
		}
		// Integer division halves the width first, so on a 1280-wide screen the button lands at x
		// = 640 + 10 + 60 = 710 and y = 0.
		Vector3 triggerButtonPos = new Vector3(Screen.width /2 + 10, 40f, 0);
		
		if( GUI.Button(
			new Rect(triggerButtonPos.x + 60, triggerButtonPos.y - 40, 100, 40),"Debug") ){
			TriggerMenu();
		}
		
		// Closed panel: nothing below, including the touch raycast, runs.
		if(!trigger){
			return;
		}
		
		GUI.color = new Color(1f,1f,1f,1f);
		GUI.skin.label.normal.textColor = Color.white;
		

		// Row 0 holds the status message and the Save and Restore buttons.
		rowIndex = 0;
		drawPoint =  new Vector2(Screen.width /2 + 10 + 60, 40f);
		// Background spans from the panel's left edge to past the screen's right edge and is as
		// tall as the previous pass's measured content.
		DrawQuad( new Rect(drawPoint.x - 5f, drawPoint.y -5f, Screen.width ,maxHeight), new Color(0f,0f,0f, 0.8f ));
		
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + rowIndex * rowHeight,100f, rowSize),message);
		
		// Writes selected slots, heroes, inventory, resources and in-game quantities through the
		// profile's save methods in that order.
		if( GUI.Button(
			new Rect(drawPoint.x + 100f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "Save inv") ){
			userProfile.SaveSelectedInGameSlot();
			userProfile.SaveHeroData();
			userProfile.SaveInvData();
			userProfile.SaveResoures();
			userProfile.SaveInGameQty();
			
		}

		
		// Restores the "slot01" profile and the game config, then sets that slot's selected hero
		// key.
		if( GUI.Button(
			new Rect(drawPoint.x + 200f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "Restore") ){
			
			Manager.UserProfileManager.Restore("slot01");
			Manager.UserProfileManager.RestoreGameConfig();
			Manager.UserProfileManager.AddKeyPairConfig("slot01_SelectedHero" ,"Hero01");
		}

		// Viewport starts one row down (rowIndex 1 gives y = 40 - 5 + 40 = 75), while the content
		// rect starts at the panel origin and is maxHeight tall, so rows inside are placed in
		// content coordinates.
		scrollPosition = GUI.BeginScrollView(
			new Rect(drawPoint.x -5f, drawPoint.y -5f + ++rowIndex * rowHeight,Screen.width  - (drawPoint.x -5f)- rowSize,Screen.height - rowSize), 
			scrollPosition, 
			new Rect(drawPoint.x -5f, drawPoint.y -5f, Screen.width - (drawPoint.x -5f) + rowSize , maxHeight));


		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,400f, rowSize), "tiny ID : " + MunerisController.Instance.TinyID);
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,400f, rowSize), "ParseID : " + Manager.UserProfileManager.ParseID);
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,400f, rowSize), "PlayerName : " + Manager.UserProfileManager.SocialUsername);

		
		// Coins and gems change in steps of 500 with no bound in either direction.
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), "Coins " + userProfile.Coins);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "+") ){
			userProfile.Coins += 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "-") ){
			userProfile.Coins -= 500;
		}
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), "Gems " + userProfile.Gems);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "+") ){
			userProfile.Gems += 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "-") ){
			userProfile.Gems -= 500;
		}
		
		
		// GetLastLevelProgress is called twice, once for the key and once for the value.
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,200f, rowSize), "Level Progress " + userProfile.GetLastLevelProgress().Key + ":" + userProfile.GetLastLevelProgress().Value);
		

		// 20-pixel translucent stripes separate the sections.
		DrawQuad( new Rect(drawPoint.x -5f, drawPoint.y + ++rowIndex * rowHeight ,Screen.width ,20f), new Color(1f,1f,1f, 0.5f ));
		

		{
			GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,300f, rowSize), "Selected Hero " + userProfile.SelectedHeroKey);
			// One key label plus Exp and Level rows per hero; the buttons edit the hero objects
			// inside HeroData directly.
			foreach(KeyValuePair<string,UnitData> pair in userProfile.HeroData){
				
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), "Hero Key " + pair.Value.Key);
				
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), "Hero Exp " + pair.Value.Exp);
				if( GUI.Button(
					new Rect(drawPoint.x + 100f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "+") ){
					pair.Value.Exp += 500;
				}
				if( GUI.Button(
					new Rect(drawPoint.x + 160f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "-") ){
					pair.Value.Exp -= 500;
				}
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), "Hero Level " + pair.Value.Level);
				if( GUI.Button(
					new Rect(drawPoint.x + 100f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "+") ){
					pair.Value.Level++;
				}
				if( GUI.Button(
					new Rect(drawPoint.x + 160f, drawPoint.y + rowIndex * rowHeight,60f, rowSize), "-") ){
					pair.Value.Level--;
				}
			}
			DrawQuad( new Rect(drawPoint.x -5f, drawPoint.y + ++rowIndex * rowHeight ,Screen.width ,20f), new Color(1f,1f,1f, 0.5f ));

			// The header appears only when at least one slot is selected; the auto-hero and army
			// lists below have no header.
			if(userProfile.SelectedInGameSlot.Count > 0){
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,200f, rowSize), "SelectedInGameSlot");
				for(int i = 0 ; i < userProfile.SelectedInGameSlot.Count ; i++){
					GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight, 200f, rowSize), 
					          "[" + i +"] "+ userProfile.SelectedInGameSlot[i].SlotID);
				}
			}
			for(int i = 0 ; i < userProfile.SelectedAutoHero.Count; i++){
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight, 200f, rowSize), 
				          "Auto Hero Key " + userProfile.SelectedAutoHero[i]);
			}
			for(int i = 0 ; i < userProfile.SelectedArmy.Count; i++){
				GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight, 200f, rowSize), 
				          "SelectedArmy[" + i +"] "+ userProfile.SelectedArmy[i]);
			}

			DrawQuad( new Rect(drawPoint.x -5f, drawPoint.y + ++rowIndex * rowHeight ,Screen.width , 20f), new Color(1f,1f,1f, 0.5f ));
		}
		
		// Only one tab button can react in a pass because of the else-if chain; choosing GachaSim
		// also clears the last simulation summary.
		if( GUI.Button(
			new Rect(drawPoint.x,  drawPoint.y + ++rowIndex * rowHeight , 60, rowSize),"inv")){
			tab = 0;
		}else if( GUI.Button(
			new Rect(drawPoint.x + 80,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"resource")){
			tab = 1;
		}else if( GUI.Button(
			new Rect(drawPoint.x + 160,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"GachaSim")){
			displayResult = new Dictionary<string,string>();
			tab = 2;
		}

		// The chosen tab draws after the fixed rows, so its rows continue the shared rowIndex
		// count.
		if(tab == 0){
			DrawInvMenu();
		}else if(tab == 1){
			DrawResourceMenu();
		}else{
			DrawGachaMenu();
		}
		
		// + 1 to get one more row
		maxHeight = (int)drawPoint.y + (++rowIndex) * rowHeight;
		
		
		// Must pair with BeginScrollView above; the content height used by it was updated just
		// before from the final rowIndex.
		GUI.EndScrollView();
		
		// Logs every collider along the UI camera's current touch ray, whether or not it belongs
		// to this panel.
		if ( UICamera.currentTouch != null)
		{
			UICamera cam = UICamera.currentCamera.GetComponent<UICamera>();
			// A positive rangeDistance on the UI camera is used as the ray length; otherwise the
			// length is the camera's far clip distance minus its near clip distance.
			float  range = cam.rangeDistance > 0f ? cam.rangeDistance : UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;
			RaycastHit[] hits = Physics.RaycastAll(UICamera.currentRay, range);
			for(int i =0 ; i < hits.Length ; i++){
				Debug.Log(  hits[i].transform.name +":"+ hits[i].transform.position);
			}
		}
	}
	
	/// <summary>
	/// Flips the open state, then on opening loads the selected profile and clears the status, or
	/// on closing destroys the collider.
	/// </summary>
	private void TriggerMenu(){
		trigger = !trigger;
		if(trigger){
			userProfile = Manager.UserProfileManager.GetSelectedProfile();
			message = string.Empty;
			
			// After Destroy, Unity's equality makes the destroyed object compare equal to null, so
			// the next open creates a new collider.
			if( screenCollider == null){
				screenCollider = new GameObject("Plane");
				BoxCollider col = screenCollider.AddComponent<BoxCollider>();
				col.size = new Vector3(1f,1f, 1f);
				col.transform.parent = UICamera.currentCamera.transform;
				col.transform.localPosition = new Vector3(0f,0f, -1f);
				
				// A unit box scaled to 1280 by 720 in the UI camera's local space, placed at local
				// z -1 on the UI layer.
				col.transform.localScale = new Vector3(1280f,720f, 0f);
				screenCollider.layer = LayerMask.NameToLayer("UI");
			
				// more widget
				UIWidget widget = screenCollider.AddComponent<UIWidget>();
				
				UIPanel[] panels = NGUITools.FindActive<UIPanel>();
				int count = panels.Length;
			
				// With no active panels the widget keeps its default depth.
				if (count > 0){
					// Sort by draw order using a comparision function
					System.Array.Sort(panels, UIPanel.CompareFunc);
					int lastDepth = panels[count - 1].depth;
					// Takes the depth of the last panel after sorting and places the widget far
					// beyond it; a last depth of 3 gives 3100.
					widget.depth = lastDepth * 1000 + 100;
				}
				
			}
		}else if (!trigger && screenCollider != null){
			// kill  
			Destroy(screenCollider);
		}
	}
	
	/// <summary>
	/// Reads three numeric inputs, runs the simulation on Try, and then lists the stored summary
	/// lines every pass.
	/// </summary>
	private void DrawGachaMenu(){
		float x = drawPoint.x;
		float y = drawPoint.y;
		

		GUI.Label( new Rect(x, y + ++rowIndex * rowHeight,200f, rowSize), "total count");
		totalTimesStr= GUI.TextField (new Rect (drawPoint.x + 200, drawPoint.y + rowIndex * rowHeight, 100f, rowSize), totalTimesStr, 25);

		x = drawPoint.x;
		y = drawPoint.y;
		GUI.Label( new Rect(x, y + ++rowIndex * rowHeight,200f, rowSize), "Sample In one try ");
		simplePerTryStr = GUI.TextField (new Rect (drawPoint.x + 200, drawPoint.y + rowIndex * rowHeight, 100f, rowSize), simplePerTryStr, 25);

		x = drawPoint.x;
		y = drawPoint.y;
		GUI.Label( new Rect(x, y + ++rowIndex * rowHeight,200f, rowSize), "target produce Value ");
		produceValueStr = GUI.TextField (new Rect (drawPoint.x + 200, drawPoint.y + rowIndex * rowHeight, 100f, rowSize), produceValueStr, 25);
		
		// The button gets its own row below the three input rows.
		if ( GUI.Button(
			new Rect(drawPoint.x + 100f, drawPoint.y + ++rowIndex * rowHeight,60f, rowSize), "Try") ){


			int totalTimes  = 1;
			int simplePerTry = 1;
			int produceValue = 1;
			// Any field that is not a valid int sets the error status and returns before the
			// summary list is drawn this pass.
			try{
				totalTimes = int.Parse(totalTimesStr);
				simplePerTry = int.Parse(simplePerTryStr);
				produceValue = int.Parse(produceValueStr);
			}catch(System.Exception){
				message = "error input";
				return;
			}


			// generate gacha list
			List<GachaMaterial> gachaList = new List<GachaMaterial>();
			GachaMaterial mat = new GachaMaterial();
			Definition def = new Definition();
			Definition subDef = new Definition();
			def.ChildObjectMap = new Hashtable();
			def.ChildObjectMap.Add("RankValue",subDef);
			subDef.AttributeMap = new Hashtable();
			subDef.AttributeMap.Add("produce",produceValueStr);
			mat.def = def;
			mat.qty = 1;
			gachaList.Add(mat);


			List<Dictionary<string,int>> sample = new List<Dictionary<string, int>>();

			// try
			// TOTAL_TIMES
			for(int i = 0 ; i < totalTimes ; i ++){
				// summation for one run
				Dictionary<string,int> individual = new Dictionary<string, int>();
				for(int j = 0 ; j < simplePerTry ; j++){
					// Each inner iteration is one draw at the entered produce value; null results
					// are skipped and not counted.
					BaseData data = Manager.GachaManager.Gacha(produceValue);
					if(data != null){
						int level = 1;
						// Units and skills are grouped by Level, and every other result is cast to
						// ItemData and grouped by Qty.
						if(data is UnitData){
							level = ((UnitData)data).Level;
						}else if(data is SkillData){
							level = ((SkillData)data).Level;
						}else{
							level = ((ItemData)data).Qty;
						}
						// Composite key such as "K_3" counts how often a given item and level came
						// up within one run.
						string Key = data.Key + "_" + level;
						if(!individual.ContainsKey(Key)){
							individual.Add(Key,0);
						}
						individual[Key] ++;
					}
				}
				sample.Add(individual);
			}
			
			Debug.Log("*** summary " + produceValueStr);
			displayResult = new Dictionary<string, string>();
			// Builds one summary line per distinct key, from the first run where it appears
			// onward.
			for(int i = 0 ; i < sample.Count ; i++){
				Dictionary<string,int> pair = sample[i];
				foreach(KeyValuePair<string,int> kpair in pair){
					// The first run containing a key builds its whole line, so later runs skip it,
					// and scanning from j = i loses nothing.
					if(!displayResult.ContainsKey(kpair.Key)){
						string[] keyParse = kpair.Key.Split('_');
						// This local shadows the field of the same name, so the status text is
						// left untouched.
						string message = keyParse[0] + "[" + keyParse[1] + "]";
						displayResult.Add(kpair.Key, message);
						for(int j = i ; j < sample.Count ; j++){
							Dictionary<string,int> individual = sample[j];
							if(individual.ContainsKey(kpair.Key)){
								// The percentage is relative to draws per run, not successful
								// draws; 3 hits out of 10 gives "*0:3[30%]".
								message += "\t\t *" + j + ":" + individual[kpair.Key]+"["+(((float)individual[kpair.Key]/(float)simplePerTry)*100f) +"%]";
							}
						}
						Debug.Log(message);
						displayResult[kpair.Key] = message;
					}
				}
			}
			
		}

		// Shows the stored summary every pass, not only on the frame Try was pressed.
		foreach(KeyValuePair<string ,string> pair in displayResult){
			GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,200f, rowSize), pair.Value);
		}
	}


	/// <summary>
	/// Key field plus Add button, then one block per inventory entry in slot order.
	/// </summary>
	private void DrawInvMenu(){

		inputKey= GUI.TextField (new Rect (drawPoint.x, drawPoint.y + ++rowIndex * rowHeight, 100f, rowSize), inputKey, 25); 
		
		if( GUI.Button(
			new Rect(drawPoint.x + 100,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"Add" )){
			
			message = "No key added";

			// Config lookup uses the upper-cased key; the config's type decides which data object
			// is created.
			inputKey = inputKey.ToUpper();
			int invMaxKey = 0;

			BaseData temp = userProfile.InvData.Values.MaxBy(kvp => kvp.SlotID);
			if(temp!=null)invMaxKey = temp.SlotID + 1;
			
			Configuration config = ConfigGroup.GetConfigByKey(inputKey);
			if(config is ArmyUnitConfiguration){
				Definition definition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(inputKey);

				
				// Summon life defaults to 20 unless the unit definition has a summonLife
				// attribute, which is parsed as int.
				int summonLife = 20;
				if(definition.AttributeMap.ContainsKey("summonLife")){
					summonLife = int.Parse(definition.GetAttributeValue("summonLife"));
				}

				userProfile.AddInvData(new UnitData(inputKey , 0 , summonLife));
				
				message = "New " + inputKey;
				
			}else if(config is SpecialAttackConfiguration){
				userProfile.AddInvData(new SkillData(inputKey , 0 ));
				message = "New " + inputKey;
			}else if(config is ItemConfiguration){
				userProfile.AddInvData(new ItemData(){Key = inputKey , Qty = 10});
				message = "New " + inputKey;
			}
			
			
			// Reset happens whether or not anything was added, leaving the status as "No key
			// added" for unknown keys.
			inputKey = "Input key";
		}

		// Shows the entry count over a fixed 20.
		GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,100f, rowSize), userProfile.InvData.Count+"/20");
		
		// iterate through uiudate
		Dictionary<int, BaseData> datas = new Dictionary<int, BaseData>(userProfile.InvData);
		// The loop runs over a copy because the Delete buttons remove from InvData during it, and
		// changing a Dictionary while it is enumerated throws.
		var sortedData = datas.OrderBy(pair => pair.Key);
		foreach( KeyValuePair<int , BaseData> pair in sortedData){
			
			// Any entry that is neither a unit nor a skill is drawn as ItemData.
			if(pair.Value is UnitData){
				DrawUnitData(drawPoint, (UnitData)pair.Value);
			}else if(pair.Value is SkillData){
				DrawSkillData(drawPoint, (SkillData)pair.Value);
			}else {
				DrawItemData(drawPoint, (ItemData)pair.Value);
			}
		}


	}

	/// <summary>
	/// Key field and Add button for resource items, then two fixed in-game items, then every
	/// resource item sorted by key.
	/// </summary>
	private void DrawResourceMenu(){
		Dictionary<string,ItemData> itemMap = userProfile.GetItemInfo(UserProfile.ItemDictIndex.Resource);

		float x = drawPoint.x;
		float y = drawPoint.y;

		inputKey= GUI.TextField (new Rect (drawPoint.x, drawPoint.y + ++rowIndex * rowHeight, 100f, rowSize), inputKey, 25); 
		
		if( GUI.Button(
			new Rect(drawPoint.x + 100,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"Add" )){
			
			message = "No key added";
			
			inputKey = inputKey.ToUpper();
			int invMaxKey = 0;
			
			// Add only increases Qty by 1 for an item config key that already exists in the
			// resource map; it never creates an entry.
			Configuration config = ConfigGroup.GetConfigByKey(inputKey);
			Debug.Log(config.GetType());
			if(config is ItemConfiguration ){
				if(itemMap.ContainsKey(inputKey)){
					itemMap[inputKey].Qty += 1;
					message = inputKey + " + 1";
				}else{
					message = inputKey + " no found";
				}
				
			}
			
			inputKey = "Input key";
		}

		// CI05 and RI01 must both exist in the in-game item dictionary, as the Dictionary indexer
		// throws KeyNotFoundException otherwise.
		ItemData cash = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["CI05"];
		DrawResData(drawPoint,cash);

		ItemData point = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)["RI01"];
		DrawResData(drawPoint,point);

		GUI.Label( new Rect(x, y + ++rowIndex * rowHeight,100f, rowSize), itemMap.Count+"");
		
		// iterate through uiudate
		Dictionary<string, ItemData> datas = new Dictionary<string, ItemData>(itemMap);

		// Iterates a copy, sorted by key ordinal order.
		var sortedData = datas.OrderBy(pair => pair.Key);
		foreach( KeyValuePair<string , ItemData> pair in sortedData){
			DrawResData(drawPoint, pair.Value);
		}
	}

	/// <summary>
	/// Draws a unit's rows: header with Delete, Exp, Level, life with select toggle, optional
	/// restart warning, and repair info.
	/// </summary>
	private void DrawUnitData(Vector2 drawPoint , UnitData data){
		// Draw unit information here
		float x = drawPoint.x;
		float y = drawPoint.y;
		
		 
		// Header pads the slot to three digits before the select index, e.g. slot 7 unselected
		// shows "[007/-1]KEY".
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight , 100, rowSize), "[" + data.SlotID.ToString ("000")+"/"+data.SelectID+ "]" + data.Key);

		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"Delete")){
			// Removes only the InvData entry; the selection lists are not changed here.
			userProfile.InvData.Remove(data.SlotID);
		} 
		
		GUI.Label(new Rect(x, y + ++rowIndex * rowHeight,100f, rowSize), "Exp \t" + data.Exp);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+500")){
			data.Exp += 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-500")){
			data.Exp -= 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+5k")){
			data.Exp += 5000;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 280f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-5k")){
			data.Exp -= 5000;
		}
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "Level \t" + data.Level);
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "Life \t" + data.SummonLife);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.SummonLife++;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.SummonLife--;
		}
		
		// A negative SelectID marks the unit as unselected, so the button adds it; otherwise it
		// removes it.
		if(data.SelectID < 0){
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"o")){
				userProfile.SelectedArmy.Add(data.SlotID+"");
				// The current count is the index the unit is about to occupy, so SelectID matches
				// its list position.
				data.SelectID = userProfile.SelectedInGameSlot.Count;
				userProfile.SelectedInGameSlot .Add(data);
				
				// In the PlayGame scene or the testGame2 level, any selection change reloads
				// PlayGame through the loading screen.
				if(Manager.SceneManager.CurrentScene == Scene.PlayGame || Application.loadedLevelName == "testGame2"){
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
				}
			}
		}else{
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"x")){
				userProfile.SelectedInGameSlot.Remove(data);
				userProfile.SelectedArmy.Remove(data.SlotID+"");
				data.SelectID = -1;
				// Renumbering after the removal keeps the remaining SelectIDs equal to their list
				// indices.
				RefreshSelectSlotID();
						
				if(Manager.SceneManager.CurrentScene == Scene.PlayGame
				   || Application.loadedLevelName == "testGame2" 
				   ){
				
					// reload otherwise slot will be null in some situation
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
					
				}
			}
		}
		if(Manager.SceneManager.CurrentScene == Scene.PlayGame || Application.loadedLevelName == "testGame2"){
			GUI.Label( new Rect(drawPoint.x, drawPoint.y + ++rowIndex * rowHeight,300f, rowSize), "Game will be restart if select slot got change");
		}

		GUI.Label(new Rect(x, y + ++rowIndex * rowHeight,500f, rowSize), "Repair info \t" + data.RepairSlotIndex + ":" + data.RepairStartTime);
	}
	
	/// <summary>
	/// Same row layout as a unit, but selecting a skill touches only SelectedInGameSlot and sets a
	/// warning status instead of reloading the scene.
	/// </summary>
	private void DrawSkillData(Vector2 drawPoint , SkillData data ){
		float x = drawPoint.x;
		float y = drawPoint.y;
		
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight , 100, rowSize), "[" + data.SlotID.ToString ("000") +"/"+data.SelectID+ "]" + data.Key);
		

		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"Delete")){
			userProfile.InvData.Remove(data.SlotID);
		} 
		
		GUI.Label(new Rect(x, y + ++rowIndex * rowHeight,100f, rowSize), "Exp \t" + data.Exp);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+500")){
			data.Exp += 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-500")){
			data.Exp -= 500;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+5k")){
			data.Exp += 5000;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 280f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-5k")){
			data.Exp -= 5000;
		}
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "Level \t" + data.Level);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.Level++;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.Level--;
		}
		
		// Toggle uses the same SelectID rules as units: a negative value means unselected, and a
		// new selection takes the current list count.
		if(data.SelectID < 0){
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"o")){
				data.SelectID = userProfile.SelectedInGameSlot.Count;
				userProfile.SelectedInGameSlot .Add(data);
				message = "Changing selected slot during may cause error";
			}
		}else{
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"x")){
				userProfile.SelectedInGameSlot.Remove(data);
				data.SelectID = -1;
				RefreshSelectSlotID();
				message = "Changing selected slot during may cause error";
			}
		}
	} 
	
	/// <summary>
	/// Item rows add Level and Qty adjusters; Qty here has no lower bound.
	/// </summary>
	private void DrawItemData(Vector2 drawPoint , ItemData data ){
		float x = drawPoint.x;
		float y = drawPoint.y;
		
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight , 100, rowSize), "[" + data.SlotID.ToString ("000") +"/"+data.SelectID+ "]" + data.Key);
		
		 
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"Delete")){
			userProfile.InvData.Remove(data.SlotID);
		} 
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "Level \t" + data.Level);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.Level++;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.Level--;
		}
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "Qty \t" + data.Qty);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.Qty++;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.Qty--;
		}
		
		
		// Selection rules match skills: append with the current count as index, or remove and
		// renumber.
		if(data.SelectID < 0){
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"o")){
				data.SelectID = userProfile.SelectedInGameSlot.Count;
				userProfile.SelectedInGameSlot .Add(data);
				message = "Changing selected slot during may cause error";
			}
		}else{
			if( GUI.Button(
				new Rect(drawPoint.x + 220f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"x")){
				userProfile.SelectedInGameSlot.Remove(data);
				data.SelectID = -1;
				RefreshSelectSlotID();
				message = "Changing selected slot during may cause error";
			}
		}
		
	}
	
	/// <summary>
	/// Shows an item's rank attributes from its config definition, plus level and quantity
	/// adjusters.
	/// </summary>
	private void DrawResData(Vector2 drawPoint , ItemData data ){
		float x = drawPoint.x;
		float y = drawPoint.y;

		
		// RankValue
		Definition definition = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(data.Key);
		// The item's definition must have a RankValue child whose attribute map holds display,
		// produce and require.
		Definition rankDef = (Definition)definition.ChildObjectMap["RankValue"];
		
		
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight , 200, rowSize), data.Key + "[R: "+ rankDef.AttributeMap["display"] + " " + rankDef.AttributeMap["produce"] + "/" + rankDef.AttributeMap["require"]+ "]");
		
		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "lv \t" + data.Level);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.Level++;
		}
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.Level--;
		}

		GUI.Label (new Rect(x, y + ++rowIndex * rowHeight, 100, rowSize), "qty \t" + data.Qty);
		if( GUI.Button(
			new Rect(drawPoint.x + 100f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"+")){
			data.Qty++;
		}
		// Unlike the other quantity buttons, this one clamps at 0, so 1 goes to 0 and 0 stays 0.
		if( GUI.Button(
			new Rect(drawPoint.x + 160f,  drawPoint.y + rowIndex * rowHeight , 60, rowSize),"-")){
			data.Qty--;
			if(data.Qty <= 0){
				data.Qty = 0;
			}
		}
	}
	
	/// <summary>
	/// One cached texture per color, shared by all instances.
	/// </summary>
	private static Dictionary<Color,Texture2D> quadTextures = new Dictionary<Color,Texture2D>();

	/// <summary>
	/// A 1x1 texture is made once per distinct color and reused on later calls. The shared box skin
	/// background is also replaced, which affects every later GUI.Box.
	/// </summary>
	public static void DrawQuad (Rect position, Color color) {
		Texture2D texture;
		// The null check also catches a cached texture that Unity has destroyed, which is then
		// rebuilt.
		if(!quadTextures.TryGetValue(color, out texture) || texture == null){
			texture = new Texture2D(1, 1);
			texture.SetPixel(0,0,color);
			texture.Apply();
			quadTextures[color] = texture;
		}
		GUI.skin.box.normal.background = texture;
		GUI.Box(position, GUIContent.none);
	}
	
	
}
