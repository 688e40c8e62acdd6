using UnityEngine;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// hero control button.
/// This class handles the pressing events for the move left and move right buttons.
/// </summary>
public class HeroControlButton : MonoBehaviour {
	private HeroControl heroControl;
	private bool isReady;
	
	private bool disableControl;

	/// <summary>
	/// Setting this to true also stops the hero, so a button held down when control is disabled
	/// does not leave the hero walking.
	/// </summary>
	public bool DisableControl {
		get {
			return disableControl;
		}
		set {
			// The stop only runs once a controller is assigned; the flag is stored either way.
			if(value && heroControl != null) {
				// stop moving
				heroControl.HeroMoveDirection = Character.Direction.None;
				heroControl.Move();
			}
			
			disableControl = value;
		}
	}

	public bool isLeftButton = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public HeroControl HeroController {
		get {
			return heroControl;
		}
		set {
			heroControl = value;
			if(heroControl != null) {
				// Presses are ignored until a non-null controller arrives. Setting it back to null
				// leaves isReady true.
				isReady = true;
			}
		}
	}
	
	void OnPress(bool isPressed){
		Debug.Log("HeroControlButton OnPress ");
		if(!isReady || disableControl) {
			return;
		} 
		
		if(isPressed) {
			if(isLeftButton) {
				heroControl.HeroMoveDirection = Character.Direction.Left;
			} else {
				heroControl.HeroMoveDirection = Character.Direction.Right;
			}
		} else {
			// Releasing either button clears the direction, so letting go of one while the other
			// is held also stops the hero.
			heroControl.HeroMoveDirection = Character.Direction.None;
		}
		
		heroControl.Move();
	}
	
	void OnDrag (Vector2 delta) {
	}
}
