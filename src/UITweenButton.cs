/*
 * An active button turns its collider off and plays its tweeners forward; setting it inactive
 * turns the collider on and plays them backward.
 */
using UnityEngine;

public class UITweenButton : MonoBehaviour {
	
	[SerializeField]
	UITweener iconTweener;
	
	[SerializeField]
	UITweener bgTweener;

	public void SetButtonActive(bool active) {
		collider.enabled = !active;
		if(iconTweener != null)
            iconTweener.Play(active);
		if(bgTweener != null)
			bgTweener.Play(active);
	}
}
