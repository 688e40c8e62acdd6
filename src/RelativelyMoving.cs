/*
 * Moves a target vertically with a reference transform: above zero it copies the reference's y,
 * below zero it maps the reference's travel fraction onto the target's own range.
 */
using UnityEngine;

public class RelativelyMoving : MonoBehaviour {

    public Transform relativeTransform;

    public Transform targetTransform;

    public float relativeHeight;
    public float targetHeight;

    private float maxRelativeMoveDis;
    private float maxTargetMoveDis;

    private float screenHeight;

	// Use this for initialization
	void Start () {
        // Example: on a 1080×1920 screen, 1920 × 720 / 1080 = 1280.
        screenHeight = Screen.height * 720 / Screen.width;
        maxRelativeMoveDis = relativeHeight - screenHeight;
        maxTargetMoveDis = targetHeight - screenHeight;
	}
	
	// Update is called once per frame
    void Update() {

        Vector3 pos = targetTransform.localPosition;

        if (relativeTransform.localPosition.y < 0) {
            // Example: a maxRelativeMoveDis of 1280 with a reference y of −640 gives 0.5, and a
            // maxTargetMoveDis of 640 then puts the target at y −320.
            float percent = Mathf.Min(1, Mathf.Abs(relativeTransform.localPosition.y) / maxRelativeMoveDis);
            pos.y = maxTargetMoveDis * percent * -1.0f;
        } else {
            pos.y = relativeTransform.localPosition.y;
        }

        targetTransform.localPosition = pos;

    }

}
