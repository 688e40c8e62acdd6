/*
 * Makes the camera follow a target with smoothed motion, holding a fixed X offset and the vertical
 * gap it starts with, and bounds it to the map through EnvManager on each physics step. Start
 * takes the summoned hero from the GameCore object's UnitManager as the first target. ChangeTarget
 * and ChangeXDiff retarget the camera or shift the offset at runtime.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [SerializeField]
    private float CAM_WIDTH = -2;
    [SerializeField]
    private float CAM_SPEED = 4;
    [SerializeField]
    private float CAM_START_CHASE_DIST = 1;
    [SerializeField]
    private float CAM_X_DIFF = -100;
    [SerializeField]
    private float BG_Y_OFFSET = 380f;

    private GameObject targetObject;
    private UnitManager unitManager;
    private EnvManager envManager;
    private float yDiff;
    private float orthographicSize = 360;

    public void Start()
    {
        GameObject gameCore = GameObject.Find("GameCore");
        unitManager = gameCore.GetComponent<UnitManager>();
        targetObject = unitManager.SummonedHero.gameObject;

        // Set initial X position.
        float targetX = targetObject.transform.position.x;
        Vector3 pos = transform.position;
        // The camera sits at target x minus CAM_X_DIFF, so the default -100 puts it 100 units
        // right of the target.
        pos.x = targetX - CAM_X_DIFF;
        transform.position = pos;
        // The vertical gap is captured once here and kept while following.
        yDiff = transform.position.y - targetObject.transform.position.y;
        envManager = gameCore.GetComponent<EnvManager>();
        orthographicSize = Camera.main.orthographicSize;
    }

    public void ChangeTarget(GameObject newTarget)
    {
        targetObject = newTarget;
    }

    public void ChangeXDiff(float newXDiff)
    {
        CAM_X_DIFF = newXDiff;
    }

    public void FixedUpdate()
    {
        if (targetObject != null)
        {
            Vector3 pos = transform.position;
            // The lerp factor is frame time times CAM_SPEED, so each step closes that fraction of
            // the gap. At 0.02 s and speed 4 it closes 8%.
            pos.x = Mathf.Lerp(transform.position.x, targetObject.transform.position.x - CAM_X_DIFF, Time.smoothDeltaTime * CAM_SPEED);
            pos.y = Mathf.Lerp(transform.position.y, targetObject.transform.position.y + yDiff, Time.smoothDeltaTime * CAM_SPEED);
            transform.position = pos;
			
		    // Screen.height / orthographicSize is pixels per world unit, so both X components are
		    // the visible width in world units. The Y pair offsets orthographicSize by BG_Y_OFFSET
		    // in each direction.
		    envManager.BoundInMap(gameObject, new Vector2(Screen.width / (Screen.height / orthographicSize), Screen.width / (Screen.height / orthographicSize)),
				 new Vector2(BG_Y_OFFSET +  orthographicSize, -BG_Y_OFFSET + orthographicSize));
		    
        }
    }

    private void ShakeCamera()
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 40, "time", 0.5f, "easetype", iTween.EaseType.spring));
    }
	
}
