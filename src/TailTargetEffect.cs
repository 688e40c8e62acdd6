/*
 * Moves its object linearly to TargetPosition over a fixed 0.6 seconds after Delay, then destroys
 * it through iTween's oncomplete callback. Both properties must be set before Start runs, since
 * the tween reads them only once.
 */
using UnityEngine;

public class TailTargetEffect : MonoBehaviour
{
	private Vector2 targetPosition;
	
	public Vector2 TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}
	
    private float delay;

    public float Delay
    {
    	get { return delay; }
    	set { delay = value; }
    }
    
    // fixed travel time
    private float time = 0.6f;
    
	void Start () 
	{   
		//Move to target position
        iTween.MoveTo(gameObject,iTween.Hash(
        "x", targetPosition.x ,"y",targetPosition.y,"delay",delay,"time",time,"easetype",iTween.EaseType.linear,"oncomplete","TweenFinish"
        ));
	}
	
    void TweenFinish()
    {
        Destroy(gameObject);
    }
    
}
