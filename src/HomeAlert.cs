/*
 * Shows a set of alert sprites while the home portal is being hit and the hero is far from it,
 * then hides them after a timeout. Start hooks HomePortalBeingAttack onto the portal's damage
 * delegate and caches both parent transforms. Each qualifying hit refills alertDuration, which
 * Update counts down while the first sprite is enabled.
 */
using UnityEngine;

public class HomeAlert : MonoBehaviour {
	[SerializeField]
	private UnitManager unitManager;	
	
	[SerializeField]
	private UISprite[] alertSprite;

	public float defaultAlertDuration = 3f;

	public float heroDistance =200f;

	private Character homePortal;

	private float alertDuration;

	private Transform heroTransform;

	private Transform homePortalTransform;


	// Use this for initialization
	void Start () {

		homePortal = unitManager.HomePortal;		

		if (homePortal != null) {
			homePortal.dealDamageDelegate = new Unit.DamageDelegate(HomePortalBeingAttack);
			homePortalTransform = homePortal.transform.parent;
		}

		if (unitManager.SummonedHero) {
			heroTransform = unitManager.SummonedHero.transform.parent;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (alertSprite[0].enabled) {
			alertDuration -= Time.deltaTime;
			
			if (alertDuration < 0) {
				for (int i = 0; i < alertSprite.Length; i++) {
					alertSprite [i].enabled = false;
				}
			}
		}
	}

	void HomePortalBeingAttack(){
		if (homePortalTransform != null) {
			// Only vertical separation counts: a hero at y 450 and a portal at y 100 give 350,
			// above the default 200, so the alert shows.
			float distance = heroTransform.localPosition.y - homePortalTransform.localPosition.y;
			if( distance > heroDistance){
				alertDuration = defaultAlertDuration;
				if (!alertSprite [0].enabled) {
					for (int i = 0; i < alertSprite.Length; i++) {
						alertSprite [i].enabled = true;
					}
				}
			}
		}

	}


}
