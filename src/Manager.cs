/*
 * Serves as a global access point: static properties hand out the game's subsystems, such as
 * audio, scenes, popups, profiles and purchases, each cached in a static field after the first
 * lookup. Every property first calls LoadManager, which finds the scene object named Manager or
 * instantiates it from a prefab, so callers need no reference. Awake claims the static instance,
 * wires ConfigGroup, runs first-launch profile setup when started from InitScene, and keeps the
 * object alive across scene loads.
 */
using UnityEngine;

public class Manager : MonoBehaviour {

	public const string PACKAGE_ID 						= 	"com.pelmevel.amazon.astroboydefense";
	public const string FB_APP_ID						= 	"YOUR_FB_APP_ID";
	public const string IOS_APP_ID						= 	"YOUR_IOS_APP_ID";
	/// <summary>
	/// Member names are compared as strings with CurrentStore, so CurrentStore has to spell a
	/// member exactly to match.
	/// </summary>
	public enum Store { ITunes = 0, Google = 1, Amazon = 2}
	static string version_google = "v1.0.0 (0)";
	static string version_amazon = "v1.0.0 (A)";
	static string version_itunes = "v1.0.0 (I)";
	
	/// <summary>
	/// Matches CurrentStore against the ITunes and Google names; any other value, including the
	/// default "Amazon", returns the Amazon label.
	/// </summary>
	public static string Version{
		get{
			if(Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.ITunes))
				return version_itunes;
			else if( Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
				return version_google;
			else
				return version_amazon;
		}
	}
	public static string CurrentStore = "Amazon";
	private static Manager instance;	

	/// <summary>
	/// The last level button pressed in OnGUI2, shown in the confirmation label whenever it is not
	/// -1.
	/// </summary>
	private int lastTouchLevel;
	private bool showLevels;
	private bool showLanguage;
	
	private static AudioManager audioManager;
	/// <summary>
	/// Audio, SceneManager and UpgradeManager add a new component to the manager object on first
	/// access. The other properties look up components that must already exist on the prefab or its
	/// children; one that is missing stays null and is looked up again on every access.
	/// </summary>
	public static AudioManager Audio{
		get{
			if(audioManager==null)
			{
				LoadManager();			
				audioManager = instance.gameObject.AddComponent<AudioManager>();
			}	
			
			return audioManager;
		}
	}
	
	private static SceneManager sceneManager;
	public static SceneManager SceneManager{
		get{
			if(sceneManager==null)
			{
				LoadManager();			
				sceneManager = instance.gameObject.AddComponent<SceneManager>();
			}	
			
			return sceneManager;
		}
	}
	
	private static PanelManager panelManager;
	public static PanelManager PanelManager{
		get{
			if(panelManager==null)
			{
				LoadManager();						
				panelManager = instance.gameObject.GetComponent<PanelManager>();
			}	
			
			return panelManager;
		}
	}
	
	private static PopupManager popupManager;
	public static PopupManager PopupManager{
		get{
			if(popupManager==null)
			{
				LoadManager();						
				popupManager = instance.gameObject.GetComponent<PopupManager>();
			}
			return popupManager;
		}
	}
	
	private static DramaDirector dramaDirector;
	public static DramaDirector DramaDirector{
		get{
			if(dramaDirector==null)
			{
				LoadManager();						
				dramaDirector = instance.gameObject.GetComponent<DramaDirector>();
			}	
			
			return dramaDirector;
		}
	}
	
	private static M3Wrapper m3Wrapper;
	public static M3Wrapper M3Wrapper {
		get{
			if(m3Wrapper==null)
			{
				LoadManager();						
				m3Wrapper = instance.gameObject.GetComponent<M3Wrapper>();
			}
			
			return m3Wrapper;
		}	
	}
	
	private static UserProfileManager userProfileMgr;
	public static UserProfileManager UserProfileManager{
		get{
			if(userProfileMgr==null)
			{
				LoadManager();						
				userProfileMgr = instance.gameObject.GetComponentInChildren<UserProfileManager>();
			}
			
			return userProfileMgr;
		}	
	}
	
	private static DailyRewardManager dailyRewardManager;
	public static DailyRewardManager DailyRewardManager{
		get{
			if(dailyRewardManager==null)
			{
				LoadManager();						
				dailyRewardManager = instance.gameObject.GetComponentInChildren<DailyRewardManager>();
			}
			
			return dailyRewardManager;
		}
	}

	private static AchievementManager achManager;
	public static AchievementManager AchManager {
		get{
			if(achManager==null)
			{
				LoadManager();						
				achManager = instance.gameObject.GetComponentInChildren<AchievementManager>();
			}
			
			return achManager;
		}	
	}

	private static VersionControl versionControl;
	public static VersionControl VersionControl {
		get{
			if(versionControl==null)
			{
				LoadManager();						
				versionControl = instance.gameObject.GetComponentInChildren<VersionControl>();
			}	
			
			return versionControl;
		}	
	}

	private static PurchaseManager upgradeManager;
	public static PurchaseManager UpgradeManager{
		get{
			if(upgradeManager==null)
			{
				LoadManager();						
				upgradeManager = instance.gameObject.AddComponent<PurchaseManager>() as PurchaseManager;
			}	
			
			return upgradeManager;
		}
	}

	private static GachaManager gachaManager;
	public static GachaManager GachaManager {
		get{
			if(gachaManager==null)
			{
				LoadManager();						
				gachaManager = instance.gameObject.GetComponentInChildren<GachaManager>();
			}	
			
			return gachaManager;
		}	
	}

	private static ParseController parseController;
	public static ParseController Parse {
		get{
			if(parseController==null)
			{
				LoadManager();						
				parseController = instance.gameObject.GetComponentInChildren<ParseController>();
			}	
			
			return parseController;
		}	
	}
	
	/// <summary>
	/// Does nothing once instance is set. Otherwise it uses the object named Manager in the scene,
	/// or instantiates the Prefabs/Core/Manager resource if there is none. Instantiating runs that
	/// copy's Awake, which also sets instance. ConfigGroup is wired only if it is still unset.
	/// </summary>
	public static void LoadManager ()
	{				
		if(instance==null)
		{
			GameObject masterGO = GameObject.Find("Manager");
			if(masterGO==null)
			{
				masterGO = (GameObject) Instantiate(Resources.Load("Prefabs/Core/Manager", typeof(GameObject)));
				instance = (Manager) masterGO.GetComponent<Manager>();
			}else{
				instance = (Manager) masterGO.GetComponent<Manager>();
			}
			if(ConfigGroup.configGroup == null){
				ConfigGroup.configGroup = instance.GetComponentInChildren<ConfigGroup>();	
			}

		}
		
		
	}
	
	/// <summary>
	/// Overwrites instance with this object, so the most recently awakened manager is the one the
	/// static properties use.
	/// </summary>
	void Awake(){
		instance = this;
		ConfigGroup.configGroup = instance.GetComponentInChildren<ConfigGroup>();
		
		Debug.Log (System.DateTime.Now.ToString ("MM/dd/yyyy") + "-StartGame");
		
		if(Application.loadedLevelName.Equals( "InitScene")){
			Application.runInBackground = true;
			// If slot01 not exist, assume it is for first run, create it.
			if(PlayerPrefs.HasKey("slot01_SelectedHero")==false){
				// Example: a 1920x1200 screen at 160 dpi has a diagonal of about 2264 pixels, or
				// 14.2 inches, so it gets the phone layout.
				if(IsTabLet(20.0F)){
					UserProfileManager.LayoutSetting = UILayout.Tablet01;
				}else{
					UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
				}
				UserProfileManager.Restore ("slot01");
				UserProfileManager.RestoreGameConfig ();
		
				// Writing this key marks the first run as done, so later launches skip this block.
				UserProfileManager.AddKeyPairConfig ("slot01_SelectedHero", "Hero01");
			}
			// Only InitScene jumps to Title; in any other scene Awake just sets up the instance.
			SceneManager.LoadScene(Scene.Title);
		}
		// Keeps the object across scene loads, so the cached subsystem components it hosts stay
		// valid.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Divides the pixel diagonal by the reported dpi. If Screen.dpi is 0, the float division gives
	/// infinity and the check returns true.
	/// </summary>
	public bool IsTabLet(float tabletInch){
		float diagonalPixel = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
		float diagonalInch = diagonalPixel/Screen.dpi;
		Debug.Log("Screen.width :" + Screen.width + " Screen.dpi : " + Screen.dpi + " IsTabLet :" + diagonalInch);
		if(diagonalInch >= tabletInch)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Debug overlay: a toggle button at top centre reveals a grid of level buttons, and each
	/// button moves the selected profile to that dungeon and stage and saves it.
	/// </summary>
	public void OnGUI2(){
		//Show Raycast in SceneView
		if(Camera.main!=null)
		{
			Vector3 pos=Camera.main.ScreenToViewportPoint(Input.mousePosition);
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction*1000, Color.yellow);
		}
		
		string btnLabel;
		if(!showLevels) btnLabel = "Shows Levels"; else btnLabel = "Hide Levels";
		if(showLevels)
		{
			GUI.color = new Color(0,0,0, 1);
		}else
		{
			GUI.color = new Color(0,0,0, 0.0f);
		}
		
		if(GUI.Button(new Rect(Screen.width/2-150, 10, 150, 30), btnLabel))
		{	
			showLevels = !showLevels;
		}
		
		if(!showLevels) return;
		
		Vector2 pivot = new Vector2(Screen.width/2-225, 50);
		UserProfile profile = UserProfileManager.GetSelectedProfile();
		//Dungeon Pannel
		{
			GUI.Label(new Rect(110, 10, 200, 20), "Dungeon :" + (profile.CurrentDungeon+1));
			if(userProfileMgr!=null && profile.SelectedHeroKey!=null)
				GUI.Label(new Rect(Screen.width-300, 10, 200, 20), "Selected Hero:" + profile.SelectedHeroKey );
		}
		
		//Level Buttons
		if(lastTouchLevel!=-1)
			GUI.Label(new Rect(Screen.width/2-300, 10, 150, 40), "Confirm to level "+ lastTouchLevel + "?\ntap again to confirm");
		int totalDungeons = ConfigGroup.DungeonConfig.GetTotalDungeons();
		for( int i = 0 ; i < totalDungeons ; i ++ ){
			Definition dungeon = ConfigGroup.DungeonConfig.getDungeonSetting(i+1);
			Definition levelMap = (Definition)dungeon.ChildObjectMap["levelConfig"];
			int y = 0;
			if( levelMap != null ){
				// Level keys are expected to run from "1" up to the key count, and each value
				// parses as the stage number shown on its button.
				for( int j = 1 ; j < levelMap.AttributeMap.Keys.Count+1 ; j ++)
				{
					int stage = int.Parse( (string)levelMap.AttributeMap[j.ToString()] );
					// Buttons sit on a 45-pixel grid, ten per row, and each dungeon gets two rows.
					// Example: dungeon index 1 with y 11 lands one column right and three rows
					// down from the pivot.
					if(GUI.Button(new Rect(pivot.x+45*(y%10), pivot.y+45*(y/10+i*2), 40, 40), "Lv " + stage )){
						profile.CurrentDungeon = i + 1;
						profile.CurrentStage = j;
						lastTouchLevel = stage;
						
						userProfileMgr.GetSelectedProfile().SaveUserProfile();
					}
					y++;
				}
			}
		}
		
		// This button is drawn whenever levels are shown, and pressing it removes the current user
		// through ParseController.
		if(GUI.Button(new Rect(20, 300, 200, 200), "!!!Remove Current User!!!")){
			Parse.RemoveUser();
			
		}
	}
	
	/// <summary>
	/// True for carrier data or local network reachability; this shows that a route exists, not
	/// that a server answered.
	/// </summary>
	public static bool IsConnectedToInternet(){
		bool bRet = false;
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			bRet = true;
		
		return bRet;
	}
}
