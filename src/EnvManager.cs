/*
 * Builds the stage: stacks one background prefab per configured floor, links the staircases of
 * neighbouring floors, sizes the stage collider and bound rectangle to the configured width, and
 * starts the battle music, raising OnStageSetupFinished at the end. The order in Start matters,
 * because SetupStageBound and every height query read floorsHeight, which only LoadStageBG fills.
 * The bound rectangle then clamps objects in x, while the floor heights plus floorGap convert
 * between y positions and floor numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnvManager : MonoBehaviour
{
	public const int STAGE_BOUNDARY_OFFSET = -1;
	public const float FLOOR_HEIGHT = 260;	// default floor height
	/// <summary>
	/// Default stage width; layouts are built for this width and shifted when the level sets its
	/// own stageWidth.
	/// </summary>
	public const float FLOOR_WIDTH = 5120;	// tower width
	public const float FLOOR_STAIRCASE_WIDTH = 200;
	public const float HUD_HEIGHT = 110;	
	public const float HUD_HEIGHT_TABLET = 0f;	
	public const float CONTROL_UI_HEIGHT = 158;	
	public const float CONTROL_UI_HEIGHT_TABLET = 300;	
	public const float FLYING_HEIGHT = 400;	
	private const float STAGE_OFFSET_Y = 0f;
	private const float DEFAULT_FLOOR_GAP = 0f;

	private const string KEY_STAGE_BG = "stageBackground";
	private const string KEY_STAGE_FLOOR = "stageFloor";
	private const string RESOURCE_STAGE_BG_DIR = "Prefabs/BG/";
	
	private const string KEY_STAGE_BGM = "stageBGM";
	private const string RESOURCE_STAGE_BGM_DIR = "Sound/BGM/battle/";
	private const string RESOURCE_PVP_STAGE_BGM = "SavageThor_gameplay1";
	private const string RESOURCE_TUTORIAL_BGM = "SavageThor_upgrade";
	
	private GameObject bgParent;
	private LevelConfiguration levelConfig;

	private int currentLevel;
	private string stageBGM;
	private bool isFinishLoad;
	private Rect bgBound;
	private List<float> floorsHeight;
	/// <summary>
	/// Extra vertical space added above every floor; it is still zero while LoadStageBG places the
	/// floors, so only later queries see a nonzero gap.
	/// </summary>
	private float floorGap;
	private float floorOffsetY;

	private int numFloor;
	private float floorWidth = FLOOR_WIDTH;
	public event GameDelegate.VoidDelegate OnStageSetupFinished;
	
	public bool IsFinishLoad{
		get{
			return this.isFinishLoad;
		}
		set{
			isFinishLoad = value;
		}
	}
	
	public Rect BgBound{
		get{
			return bgBound;
		}
		set{
			bgBound = value;
		}
	}

	public float FloorOffsetY{
		get{
			return floorOffsetY;
		}
	}

	public int NumberOfFloor{
		get{
			return numFloor;
		}
	}
	public float FloorWidth{
		get{
			return floorWidth;
		}
	}

	public void Start()
	{
		levelConfig = ConfigGroup.LevelConfig;
		currentLevel = LevelManager.CurrentLevel;
		Definition stageDef = levelConfig.GetLevelSetting( currentLevel );
		if ( stageDef.AttributeMap.ContainsKey("stageWidth") )
		{
			// Parsed with the invariant culture so the width reads the same under any locale.
			floorWidth = float.Parse(stageDef.GetAttributeValue("stageWidth"), System.Globalization.CultureInfo.InvariantCulture);
		}
		bgParent = GameObject.Find("StageBG");

		LoadStageBG();
		SetupStageBound();
		LoadStageBGM();
		isFinishLoad = true;

		// Listeners run only after bounds and music are set, and IsFinishLoad is already true by
		// then.
		if ( OnStageSetupFinished != null )
		{
			OnStageSetupFinished();
		}
	}
	
	private void SetupStageBound()
	{
		this.numFloor = ConfigGroup.LevelConfig.GetLevel(currentLevel).StageBackgrounds.Count;

		// With fewer than 4 floors, the free screen height is spread as gaps: the screen height in
		// stage units (height times 5120 over width), minus the stage, HUD and control heights,
		// divided by 4. A 1024x768 screen with three 260 floors gives (3840-780-110-158)/4 = 698.
		// Gaps under 10 become zero.
		if ( this.numFloor < 4 )
		{
			if ( Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01 )
			{
				floorGap = ( (Screen.height*FLOOR_WIDTH/Screen.width) - GetStageHeight() - HUD_HEIGHT - CONTROL_UI_HEIGHT_TABLET )  / 4;
			}
			else
			{
				floorGap = ( (Screen.height*FLOOR_WIDTH/Screen.width) - GetStageHeight() - HUD_HEIGHT - CONTROL_UI_HEIGHT )  / 4;
			}

			if ( floorGap < 10 )
			{
				floorGap = 0;
			}
		}
		else
		{
			floorGap = 0;
		}

		bgParent = GameObject.Find("StageBG");
		BoxCollider bgBoxCollider = bgParent.GetComponent<BoxCollider>();
		// Shifting the center by half the width change keeps the left edge fixed. Width 4096 gives
		// center -512 and left edge -512-2048 = -2560, the same as the default width with a zero
		// center.
		bgBoxCollider.center = new Vector3( ((-FLOOR_WIDTH+floorWidth)/2) , bgBoxCollider.center.y, bgBoxCollider.center.z );
		bgBoxCollider.size = new Vector3( floorWidth, bgBoxCollider.size.y, bgBoxCollider.size.z );
		
		bgBound.width = floorWidth;
		bgBound.height = bgBoxCollider.size.y;
		bgBound.center = bgBoxCollider.center;

		// Static copies of the bound for BoundVectorInMap; the most recent setup of any instance
		// wins.
		bgBoundMin = bgBound.x;
		bgBoundMax = bgBound.xMax;
	}

	public float GetStageHeight()
	{
		float stageHeight = 0;
		for ( int i = 0; i < floorsHeight.Count; i++ )
		{
			stageHeight += (floorsHeight[i] + floorGap);
		}
		return stageHeight;
	}
	
	public float GetStageBGPositionY(int floorNumber)
	{
		float position = 0;
		for ( int i = 0; i < floorNumber; i++ )
		{
			Debug.Log("floorNum: " + floorNumber);
			position += (floorsHeight[i] + floorGap);
		}
		return position;
	}

	/// <summary>
	/// Counts the floors whose cumulative top lies at or below positionY. With heights of 260 and
	/// no gap, y 600 passes 260 and 520 and stops at 780, giving floor 2.
	/// </summary>
	public int GetFloorNumberFromPositionY( float positionY )
	{
		int floorNum = 0;
		float height = 0;
		
		for ( int i = 0; i < numFloor; i++ )
		{
			height += floorsHeight[i] + floorGap;
			if ( height <= positionY )
			{
				floorNum = i+1;
			}
			else
			{
				break;
			}
		}
		
		return floorNum;
	}

	/// <summary>
	/// Keeps the height above the current floor's base and moves it onto the target floor's base; x
	/// and z stay unchanged.
	/// </summary>
	public Vector3 GetPositionOnTargetFloor( Vector3 origPos, int targetFloor)
	{
		Vector3 convertPos = Vector3.zero;
		convertPos.x = origPos.x;
		convertPos.z = origPos.z;

		int currentFloor = GetFloorNumberFromPositionY (origPos.y);

		convertPos.y = origPos.y - GetStageBGPositionY (currentFloor) + GetStageBGPositionY (targetFloor);

		return convertPos;
	}
	
	private void LoadStageBG() 
	{	
		LevelDefinition stage = levelConfig.GetLevel( currentLevel );
		floorsHeight = new List<float>();

		string resourcePath = null;
		
		try
		{
			Staircase lastLeftStaircase = null;

			for ( int i = 0; i < stage.StageBackgrounds.Count; i++ )
			{
				// The floor keys must run stageFloor00, stageFloor01 and so on, with no gaps. A
				// missing key is logged and ends the loading with the floors before it.
				if ( stage.StageBackgrounds.ContainsKey(KEY_STAGE_FLOOR + i.ToString("00")) )
				{
					Debug.Log("LoadStageBG - " + stage.StageBackgrounds[KEY_STAGE_FLOOR + i.ToString("00")]);
					resourcePath = RESOURCE_STAGE_BG_DIR + stage.StageBackgrounds[KEY_STAGE_FLOOR + i.ToString("00")];
				}
				else
				{
					Debug.LogError("** Stage Floor Key Naming Error ");
					Debug.Log("Fail to load Stage Floor : " + "stageFloor"+i.ToString("00"));
					return;
				}
				
				GameObject bgInstance = (GameObject) Instantiate( Resources.Load(resourcePath, typeof(GameObject)) );
				bgInstance.transform.parent = bgParent.transform;
				bgInstance.transform.localPosition = new Vector3(0, GetStageBGPositionY(i), 0);

				TowerFloor newFloor = bgInstance.GetComponent<TowerFloor>();
				if (newFloor != null)
				{
					newFloor.floorNumber = i;

					// The new floor's right staircase and the previous floor's left staircase
					// point to each other, so adjacent floors link both ways.
					if ( i != 0 && lastLeftStaircase != null ) {
						newFloor.RightStaircase.exitStaircase = lastLeftStaircase;
						lastLeftStaircase.exitStaircase = newFloor.RightStaircase;
					}

					lastLeftStaircase = newFloor.leftStaircase;

					float defaultRightStairCaseX = (FLOOR_WIDTH/2);
					float defaultDistanceToCenter = (defaultRightStairCaseX - newFloor.RightStaircase.transform.localPosition.x);
					float currentDistanceToCenter = (floorWidth/2 - defaultDistanceToCenter);

					// Keeps the right staircase's distance from the right edge as it was at the
					// default width. With unit scale, local x 2400 (160 inside 2560) at width 4096
					// moves by -512 + (1888-2400) = -1024, to 1376, which is 160 inside the new
					// right edge at 1536.
					newFloor.RightStaircase.transform.Translate( new Vector3(((-FLOOR_WIDTH+floorWidth)/2) + (currentDistanceToCenter - newFloor.RightStaircase.transform.localPosition.x), 0, 0) );

					// A floor's height comes from its left staircase collider; a floor without a
					// TowerFloor or such a collider adds no height.
					BoxCollider collider = lastLeftStaircase.GetComponent<BoxCollider>();
					if ( collider ){
						floorsHeight.Add (collider.size.y);
					}
				}
			}
		}
		catch(ArgumentException e)
		{
			// A missing prefab makes Instantiate throw ArgumentException; it is logged with the
			// path, and the remaining floors are not loaded.
			Debug.LogWarning("** EXCEPTION " + e.Message + " " + resourcePath);
		}
	}
	
	public Vector3 GetStageSize()
	{
		return new Vector3( FLOOR_WIDTH, GetStageHeight(), 1 );
	}
	
	public void BoundInMap(GameObject gameObject)
	{
		BoundInMap( gameObject, 0 );
	}
	
	public void BoundInMap(GameObject gameObject, float xOffset)
	{
		BoundInMap( gameObject, xOffset, xOffset );
	}
	
	public void BoundInMap(GameObject gameObject, float xLeftOffset, float xRightOffset)
	{
		Vector3 position = gameObject.transform.position;
		// Clamps only x, between the bound's edges moved inward by the offsets.
		position.x = Mathf.Clamp(position.x, bgBound.x+xLeftOffset, bgBound.xMax-xRightOffset);
		gameObject.transform.position = position;
	}

	public void BoundInMap(GameObject gameObject, Vector2 xOffset, Vector2 yOffset)
	{
		Vector3 position = gameObject.transform.position;
		position.x = Mathf.Clamp(position.x, bgBound.x+xOffset.x, bgBound.xMax-xOffset.y);
		position.y = Mathf.Clamp(position.y, bgBound.y+yOffset.x, bgBound.yMax-yOffset.y);
		gameObject.transform.position = position;
	}
	private static float bgBoundMin = 0; 
	private static float bgBoundMax;
	public static Vector3 BoundVectorInMap(Vector3 position, float xLeftOffset, float xRightOffset)
	{
		Vector3 InMapPos = position;
		InMapPos.x = Mathf.Clamp(position.x, bgBoundMin + xLeftOffset, bgBoundMax-xRightOffset);
		return InMapPos;
	}

	public Vector3 ConvertPositionToOtherSide( UnitOwner owner, Vector3 position )
	{
		Vector3 otherSidePos = position;
		otherSidePos.x = owner == UnitOwner.Player ? ( 2360f - ( position.x - (-2280f) ) ) : ( -2280f + ( 2360f - position.x ) );
		return otherSidePos;
	}
	
	private void LoadStageBGM()
	{
		string resourcePath = null;

		try
		{
			Manager.Audio.ReloadSoundVolume();

			UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
			// The music follows the profile's current dungeon and stage rather than currentLevel;
			// any failure is logged and no music is started here.
			int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel( userProfile.CurrentDungeon, userProfile.CurrentStage );
			stageBGM = ConfigGroup.LevelConfig.GetLevelSetting( stageLevel ).GetAttributeValue( KEY_STAGE_BGM );

			resourcePath = RESOURCE_STAGE_BGM_DIR + stageBGM;

			AudioClip myAudioClip = (AudioClip)Resources.Load(resourcePath);
			Manager.Audio.PlayBackgroundMusic( myAudioClip );
		}
		catch(Exception e)
		{
			Debug.LogError("** EXCEPTION " + e.Message);
			Debug.Log("Fail to play BGM, current level : " + currentLevel);
		}
	}

	/// <summary>
	/// Re-reads the bound from the collider on every GUI event, taking the width from the
	/// collider's x size.
	/// </summary>
	public void OnGUI()
	{
		BoxCollider bgBoxCollider = bgParent.GetComponent<BoxCollider>();

		bgBound.width = bgBoxCollider.size.x;
		bgBound.height = bgBoxCollider.size.y;
		bgBound.center = bgBoxCollider.center;
	}
}
