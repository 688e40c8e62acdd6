/*
 * Drives a hero HP bar by scaling its life sprite on x to the current HP fraction. On Start a
 * player bar finds the UnitManager on the "GameCore" object and registers updateHeroHP as the
 * summoned hero's HP callback. It then starts a looping iTween that pulses the low-HP alert
 * sprites through SetSpriteColor. A drop in HP also plays an effect tween from the old width to
 * the new one.
 */
using UnityEngine;

public class HeroLife : MonoBehaviour {

	[SerializeField]
	private float MIN_HP_BAR_SCALE_X;

	[SerializeField]
	private UISprite lifeSprite;

    [SerializeField]
    private UILabel heroName;

	[SerializeField]
	private UISprite[] lifeAlertSprite;
	[SerializeField]
	private UISprite lifeEffect;

	private TweenScale lifeTween;
	private TweenScale lifeEffectTween;

	[SerializeField]
	private bool IsPlayer = true;

	private Vector3 alertScale;

	private float lifeAmount = 1f;
	public float hpAlertPoint = 0.3f;

	// Use this for initialization
	public void Start () {
		lifeTween = lifeSprite.GetComponent<TweenScale>();
		lifeEffectTween = lifeEffect.GetComponent<TweenScale>();

		UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();

		if(IsPlayer){
			Hero summonedHero = unitManager.SummonedHero;
            if(summonedHero != null){
                summonedHero.updateHPDelegate = updateHeroHP;
			}
		}

		if(lifeAlertSprite.Length > 0){
			alertScale = lifeAlertSprite[0].transform.localScale;
		}

		FlashSprite();
	}

	public void updateHeroHP(float updatedAmount, bool lifeRegen){
		// Only a loss that is not regeneration gets the effect tween. Going from 1.0 to 0.7 with
		// lifeRegen false sets it, while regeneration or a rise does not.
		bool eraseEffect = (!lifeRegen && (lifeAmount - updatedAmount) > 0.0f)?true:false;
		
		// Changes of 0.01 or less are ignored, leaving the bar, the effect and the alerts
		// untouched.
		if(System.Math.Abs(updatedAmount - lifeAmount) > 0.01){
			lifeAmount = updatedAmount;
			
			Vector3 newVec3 = new Vector3(lifeAmount, 1f, 1f);
			
			if(eraseEffect){
				lifeEffectTween.from = lifeSprite.cachedTransform.localScale;
				lifeEffectTween.to = newVec3;

				lifeEffectTween.ResetToBeginning();
				lifeEffectTween.enabled = true;
			}
			
			lifeSprite.cachedTransform.localScale = newVec3;

			if(IsPlayer){
				// Alerts show at or below hpAlertPoint. With the default 0.3, an amount of 0.3
				// turns them on and 0.31 turns them off.
				if(lifeAmount > hpAlertPoint){
					for(int i = 0; i < lifeAlertSprite.Length; i++){
						lifeAlertSprite[i].enabled = false;
					}
				}else{
					for(int i = 0; i < lifeAlertSprite.Length; i++){
						lifeAlertSprite[i].enabled = true;
					}
				}
			}
		}
	}

	private void LifeScaleFinished(){
		if(lifeEffect.transform.localScale.x == MIN_HP_BAR_SCALE_X){
			lifeEffect.enabled = false;
		}
	}

	private void FlashSprite(){
		iTween.ValueTo(gameObject, iTween.Hash("from",0.5,
											   "to",1,
											   "time",0.5f,
											   "looptype",iTween.LoopType.pingPong,
											   "easetype",iTween.EaseType.linear,
											   "onupdate","SetSpriteColor"));
	}

	private void SetSpriteColor(float value){
		if(IsPlayer){
			if(lifeAlertSprite == null || lifeAlertSprite.Length == 0 || !lifeAlertSprite[0].enabled){
				return;
			}

			if(lifeAlertSprite != null){
				for(int i = 0; i < lifeAlertSprite.Length; i++){
					lifeAlertSprite[i].color = new Color(lifeAlertSprite[i].color.r, lifeAlertSprite[i].color.g, lifeAlertSprite[i].color.b, value);
					// The pulse value runs from 0.5 to 1, so alpha moves between 0.5 and 1 and
					// scale between 1.5 and 2 times the scale saved in Start.
					lifeAlertSprite[i].transform.localScale = new Vector3(alertScale.x * (1f + value), alertScale.y * (1f+ value), 1f);
				}
			}
		}
	}
}
