/*
 * Lane swap button. Once a HeroControl is assigned, a press swaps the hero's line and shows the
 * sprite for the hero's air state. It then disables the collider while an iTween fades the cover
 * from full to empty over 3 seconds, and re-enables the collider at the end.
 */
using UnityEngine;

public class SwapLaneButton : MonoBehaviour {
	
	[SerializeField]
	private UnitManager unitManager;
	
	HutongGames.PlayMaker.Actions.HeroControl heroControl;
	bool isReady;
	
	[SerializeField]
	private UISprite bgSprite;
	[SerializeField]
	private UISprite bgCover;

	private bool disableControl = false;
	public bool DisableControl {
		get { return disableControl; }
		set { disableControl = value; }
	}
	
	public HutongGames.PlayMaker.Actions.HeroControl HeroController {
		get { return heroControl; }
		set{
			heroControl = value;
			if(heroControl != null){
				isReady = true;
			}
		}
	}
	
	public void UpdateFill(float value){
		bgCover.fillAmount = value;
	}
	
	public void FinishFill(){
		this.collider.enabled = true;
	}
	
	void OnPress(bool isPressed){
		if(!isReady || disableControl) {
			return;
		}
		
		if(isPressed){
			heroControl.SwapLine();	
			// The sprite is chosen from InAir as read after SwapLine returns.
			if(unitManager.SummonedHero.InAir) {
				//GOGOGO
				bgSprite.spriteName = "btn_fly_down";
			} else {
				//Come Back
				bgSprite.spriteName = "btn_fly_up";
			}
			
			this.collider.enabled = false;
			bgCover.fillAmount = 1.0f;
			
			// iTween calls UpdateFill and FinishFill by name on this object, so those public
			// methods must keep their names.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 3.0f, "onupdate", "UpdateFill", "oncomplete", "FinishFill"));
		}
	}
	
}
