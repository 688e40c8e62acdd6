/*
 * Builds the title screen's glow burst. CreateEffectList destroys any effect points left from an
 * earlier call. It then instantiates twenty copies of the prefab under the group object, each at
 * local origin and unit scale, and restarts each copy's randomized animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleAstroBoyFire : MonoBehaviour {

	private const int effectAmount = 20;
	
	public GameObject glowEffectPrefab;
	
	public GameObject groupGlowEffect;
	
	public UISprite spBase;	
	public UISprite spBG;
	
	TweenScale baseScale;
	TweenAlpha bgAlpha;
	
	List<FireEffectPoint> effectPointList;
	
	void Awake () {
		baseScale = spBase.GetComponent<TweenScale>();
		bgAlpha = spBG.GetComponent<TweenAlpha>();
		
		effectPointList = new List<FireEffectPoint>();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void CreateEffectList() {
		if(effectPointList.Count > 0) {
			foreach(FireEffectPoint effectPoint in effectPointList) {
				Destroy(effectPoint.gameObject);
			}
			effectPointList.Clear();
		}	
		
		for(int i = 0; i < effectAmount; ++i) {
			GameObject glowEffect = Instantiate(glowEffectPrefab) as GameObject;
			Radical.SetParent(glowEffect, groupGlowEffect);
			glowEffect.transform.localPosition = Vector3.zero;
			glowEffect.transform.localScale = Vector3.one;
			
			FireEffectPoint firePoint = glowEffect.GetComponent<FireEffectPoint>();
			// Each point is kept in the list so the next call can destroy it before building a new
			// set.
			effectPointList.Add(firePoint);
			firePoint.ResetAnimation();
		}
	}
}
