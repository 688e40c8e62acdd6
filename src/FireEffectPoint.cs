/*
 * Drives one particle of a burst. Each ResetAnimation call picks a random direction, size, speed
 * and lifetime, then restarts the position and alpha tweens so the sprite flies out from its local
 * origin and fades. The tween and sprite components are fetched once in Awake, so they must sit on
 * the same object.
 */
using UnityEngine;

public class FireEffectPoint : MonoBehaviour {
	
	UISprite spEfx;
	TweenAlpha tweenAlpha;
	TweenPosition tweenPos;
	float effectSpeed = 2f;
	float effectDieOutTime = 2f;
	
	void Awake () {
		spEfx = GetComponent<UISprite>();
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenPos = GetComponent<TweenPosition>();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ResetAnimation() {
		effectDieOutTime = Random.Range(1f, 1.5f);
		effectSpeed = Random.Range(2f, 3f);
		tweenPos.duration = effectDieOutTime;
		tweenPos.delay = Random.Range(0, 1f);;
		tweenAlpha.delay = effectDieOutTime - 0.5f;
		
		Vector3 eulerAngles =  new Vector3(0, 0, Random.Range(0, 360f));
    	this.transform.eulerAngles = eulerAngles;
		this.transform.localScale = Vector3.one * Random.Range(0.7f, 1.5f);
		// Example: angle 90 and speed 2 rotate (0,-100,0) to (100,0,0), giving a target of
		// (200,0,0). The fade starts half a second before the lifetime ends and runs for a full
		// lifetime.
		tweenPos.to = Quaternion.Euler(eulerAngles) * new Vector3(0, -100, 0) * effectSpeed;
		tweenPos.from = Vector3.zero;
		tweenAlpha.duration = effectDieOutTime;
		this.transform.localPosition = Vector3.zero;
		spEfx.alpha = 1;
		// Each tween is reset before PlayForward so a replay starts from its from values rather
		// than where the last run finished.
		tweenPos.ResetToBeginning();
		tweenPos.enabled = true;
		tweenPos.PlayForward();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		tweenAlpha.PlayForward();
	}
}
