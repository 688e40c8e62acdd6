/*
 * Follows a target vertically only, for the portrait layout. Once EnvManager reports the stage set
 * up, it computes a Y range from the visible height and the stage size and starts at the bottom of
 * that range. On each physics step it eases toward the target's Y, clamped to that range. The
 * range is recomputed on screen size changes, and when no target is set, it falls back to the
 * parent of the summoned hero.
 */
using UnityEngine;

public class CameraMovePortrait : MonoBehaviour
{	
	[SerializeField]
	private GameObject targetObject;	
	[SerializeField]
    private UnitManager unitManager;
    [SerializeField]
    private EnvManager envManager;

	[SerializeField]
	private float yMin;
	[SerializeField]
	private float yMax;
	private int previousHeight;
    private int previousWidth;

	[SerializeField]
	private float screenWidth = 720;

    [SerializeField]
    private float CAM_SPEED = 4;

	public void Awake()
	{
		GameObject gameCore = GameObject.Find("GameCore");
        unitManager = gameCore.GetComponent<UnitManager>();
        envManager = gameCore.GetComponent<EnvManager>();

		// SetupCamera waits for this event because the stage size it reads is only known once
		// setup finishes.
		envManager.OnStageSetupFinished += SetupCamera;
	}

	private void SetupCamera()
	{

		Vector3 mapSize = envManager.GetStageSize();
		 
		if(unitManager.SummonedHero != null)
		{
			
			targetObject = unitManager.SummonedHero.transform.parent.gameObject;
		}
      
	 
		// Visible height in world units at a fixed width: 1080x1920 with width 720 gives 1280.
		float visibleScreenHeight = Screen.height * screenWidth / Screen.width;
		if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01)
		{
			 // The lower bound is half the visible height minus a margin scaled against a
			 // 1280-tall reference. At 1280 visible this is 640 - 300 = 340.
			 yMin = visibleScreenHeight / 2 - 300 * visibleScreenHeight / 1280;
			 yMax = mapSize.y - visibleScreenHeight / 2;
		}
		else
		{
			yMin = visibleScreenHeight / 2 - 158 * visibleScreenHeight / 1280;
			yMax = mapSize.y - visibleScreenHeight / 2 + 110;
		}
        // Local position is set first, then world Y is forced to yMin regardless of any parent
        // offset.
        transform.localPosition = new Vector3(0, yMin, 0);
        Vector3 pos = transform.position;
        pos.y = yMin;
        transform.position = pos;
	}

	 
	void Update()
    {
		
        // The previous sizes start at zero, so this branch also runs on the first frame.
        if (Screen.height != previousHeight || Screen.width != previousWidth)
        {
            previousHeight = Screen.height;
            previousWidth = Screen.width;
			 

            float visibleScreenHeight = Screen.height * screenWidth / Screen.width;
            Vector3 mapSize = envManager.GetStageSize();
			// Margins are expressed for a 1280-high view and scaled by this ratio.
			float ratio = visibleScreenHeight / 1280;
			if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01)
			{
				
				yMin = visibleScreenHeight / 2 - 300 * ratio;
				yMax = mapSize.y - visibleScreenHeight / 2 + 0 * ratio;
			}
			else
			{
				yMin = visibleScreenHeight / 2 - 158 * ratio;
                yMax = mapSize.y - visibleScreenHeight / 2 + 110 * ratio;
			}
           
           
        }
    }
	
    public void ChangeTarget(GameObject newTarget)
    {
        targetObject = newTarget;
    }

    public void FixedUpdate()
    {
 
        if (targetObject != null)
        {
            Vector3 pos = transform.position;
			// The clamp keeps the camera inside the stage's vertical range even when the target
			// moves beyond it.
			var yTarget = Mathf.Clamp(targetObject.transform.position.y, yMin, yMax);
            pos.y = Mathf.Lerp(transform.position.y, yTarget, Time.smoothDeltaTime * CAM_SPEED);
            transform.position = pos;
        }
		else
		{
			if(unitManager.SummonedHero != null)
			{
				
				// Follows the hero's parent object, not the hero itself.
				targetObject = unitManager.SummonedHero.transform.parent.gameObject;
			}
		}
    }

	
	
}
