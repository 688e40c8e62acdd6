/*
 * Moves the object through the route points over duration seconds at constant speed, starting from
 * its own start position. Each leg between points sets a unit direction plus per-second rotation
 * and scale rates, so angle and scale reach the next point's values as the leg ends. Update
 * advances along the leg and, once its length is covered, switches to the next leg. After the last
 * leg the component either disables itself or, when looping, hides the sprite, waits loopDelay and
 * restarts.
 */
using UnityEngine;
using System.Collections;

public class MoveAlongRoute : MonoBehaviour {
	public float duration;
	[SerializeField]
	private Transform[] route;
	public bool loop;
	public float loopDelay;
	
	UISprite spriteImage;
	
	float speed;
	float totalDistance;
	
	Vector3 nowStartPosition;
	int nowTargetIndex;
	float nowDistance;
	
	Vector3 originalPosition;
	Vector3 originalAngle;
	Vector3 originalScale; 
	
	Vector3 nowDirection;
	Vector3 nowAngle;
	Vector3 nowScale;
	
	bool onHold = false;
	
	void Start () {
		spriteImage = GetComponent<UISprite>();
		
		onHold = false;
		nowTargetIndex = 0;
		originalPosition = transform.position;
		originalAngle = transform.eulerAngles;
		originalScale = transform.localScale;
		
		// Total distance runs from the start position through every route point. For example, legs
		// of 4 and 6 give 10, and a duration of 5 then gives speed 2. The route needs at least one
		// point and duration must be nonzero.
		totalDistance = (route[0].position - originalPosition).magnitude;
		for(int i = 0; i < route.Length -1; ++i) {
			totalDistance += (route[i + 1].position - route[i].position).magnitude;
		}
		
		speed = totalDistance/duration;
		// The first leg is set up once the speed is known, as its turn and scale rates need it.
		SetNowDirection(nowTargetIndex);
	}
	
	// Update is called once per frame
	void Update () {
		if(onHold) {
			return;
		}
		transform.position += nowDirection * speed * Time.deltaTime;
		transform.Rotate(nowAngle * Time.deltaTime);
		transform.localScale += nowScale * Time.deltaTime;
		
		// Distance is measured from the leg start, so overshooting the target still ends the leg.
		// The next leg then resets the transform to the point just reached.
		if((transform.position - nowStartPosition).magnitude >= nowDistance) {
			++nowTargetIndex;
			if(!SetNowDirection(nowTargetIndex)) {				
				//reset
				if(loop) {
					// pause
					onHold = true;
					StartCoroutine(DelayBySeconds (loopDelay));
				} else {
					enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false past the last point without changing state. Leg 0 starts from the saved start
	/// transform instead of a previous point. A leg of length 4 at speed 2 lasts 2 seconds, so a 90
	/// degree turn becomes 45 degrees per second.
	/// </summary>
	bool SetNowDirection(int index) {
		if(index > route.Length -1 || index < 0) {
			return false;
		}
		Vector3 startAngle;
		Vector3 startScale;
		if(index == 0) {
			nowStartPosition = originalPosition;
			startAngle = originalAngle;
			startScale = originalScale; 
		
			nowDirection = route[0].position - originalPosition;
			nowAngle = route[0].eulerAngles - originalAngle;
			nowScale = route[0].localScale - originalScale;
		} else {
			nowStartPosition = route[index -1].position;
			startAngle = route[index -1].eulerAngles;
			startScale = route[index -1].localScale;
			
			nowDirection = route[index].position - route[index -1].position;
			nowAngle = route[index].eulerAngles - route[index -1].eulerAngles;
			nowScale = route[index].localScale - route[index -1].localScale;
		}
		transform.position = nowStartPosition;
		transform.eulerAngles = startAngle;
		transform.localScale = startScale;
		
		nowDirection = nowDirection.normalized;
		nowDistance = GetDistanceByIndex(index);
		float durationPerOne = nowDistance/speed;
		nowAngle = nowAngle/durationPerOne;
		nowScale = nowScale/durationPerOne;
		return true;
	}
	
	/// <summary>
	/// Gives -1 for an out-of-range index; SetNowDirection only calls it after its own range check.
	/// </summary>
	float GetDistanceByIndex(int index) {
		if(index > route.Length -1 || index < 0) {
			return -1;
		}
		if(index == 0) {
			return (route[0].position - originalPosition).magnitude;
		}
		return (route[index].position - route[index -1].position).magnitude;
	}
	
	/// <summary>
	/// Runs while onHold stops Update. The sprite stays hidden during the wait, and the restart
	/// resets position, angle and scale to the saved start.
	/// </summary>
	IEnumerator DelayBySeconds(float seconds)
	{
		spriteImage.enabled = false;
		
		yield return new WaitForSeconds(seconds);
		
		onHold = false;
		nowTargetIndex = 0;
		transform.position = originalPosition;
		SetNowDirection(nowTargetIndex);
		
		spriteImage.enabled = true;
		
		StopCoroutine("DelayBySeconds");
	}
}
