/*
 * Keeps the sprite's x scale proportional to the screen width measured at a fixed virtual height,
 * and rescales whenever the screen size changes; without a UISprite the component disables itself.
 */
using UnityEngine;

public class AutoScaleToScreenWidth : MonoBehaviour {
	public float screenHight = 1280;
	public float percentage = 100;
	private UISprite mSprite;
	private int previousHeight;
	private int previousWidth;

	// Use this for initialization
	void Start () {
		mSprite = GetComponent<UISprite>();
		if(mSprite==null){
			this.enabled = false;
		}else{
			RescaleSprite();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Screen.height!=previousHeight||Screen.width!=previousWidth){
			RescaleSprite();
		}
	}

	private void RescaleSprite(){
		previousHeight = Screen.height;
		previousWidth = Screen.width;
		// The math is in float because screenHight is a float: with 1280 on a 1080x1920 screen
		// this gives 1280 * 1080 / 1920 = 720, so a percentage of 50 sets an x scale of 360.
		float mScreenWidth = screenHight * Screen.width / Screen.height ;
		Vector3 scale = mSprite.cachedTransform.localScale;
		scale.x = mScreenWidth * percentage / 100;
		mSprite.cachedTransform.localScale = scale;

	}
}
