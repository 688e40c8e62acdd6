/*
 * Shows the selected profile's gem and coin counts, and can count them to new totals over half a
 * second. While the tween runs, Update stops copying profile values so the in-between numbers are
 * not overwritten. EndCoinAnimation writes the exact targets and turns live updates back on.
 */
using UnityEngine;

public class CoinInfo : MonoBehaviour {
	public UILabel gemText;
	public UILabel coinText;
	
	UserProfile userProfile;
	
	private bool startAnimation = false;
	private float animateGemsNo;
	private float animateCoinsNo;
	private float beforeGemsNo;
	private float beforeCoinsNo;
	
	// Use this for initialization
	public void Start () {
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
	}
	
	// Update is called once per frame
	public void Update () {
		if(userProfile != null && !startAnimation)
		{
			gemText.text = userProfile.Gems.ToString();	
			coinText.text = userProfile.Coins.ToString();	
		}
	}
	
	public void SetupCoinAnimation(int targetGems, int targetCoins)
	{
		animateGemsNo = targetGems;
		// The start values are read back from the labels, so the labels must hold plain integers.
		// For example, text 120 with target 200 shows 160 at tween value 0.5.
		beforeGemsNo = int.Parse(gemText.text);
		animateCoinsNo = targetCoins;
		beforeCoinsNo = int.Parse(coinText.text);
		
		startAnimation = true;
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from",0, "to", 1,"time", 0.5f, "easetype",iTween.EaseType.linear,
		                                            "onupdate", "UpdateCoinAnimate", "oncomplete", "EndCoinAnimation"));
	}
	
	public void UpdateCoinAnimate(float value)
	{
		gemText.text = ((int)(beforeGemsNo + ( animateGemsNo - beforeGemsNo ) * value)).ToString();
		coinText.text = ((int)(beforeCoinsNo + ( animateCoinsNo - beforeCoinsNo ) * value)).ToString();
	}
	
	public void EndCoinAnimation()
	{
		gemText.text = animateGemsNo.ToString();
		coinText.text = animateCoinsNo.ToString();
		startAnimation = false;
	}
}
