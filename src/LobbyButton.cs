/*
 * Hides its game object at start whenever GlobalConfig.ENABLE_PVP is false, so the button appears
 * only with PvP enabled.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour {
	
	public void Start() {
		if(!GlobalConfig.ENABLE_PVP) {
			gameObject.SetActive(false);
		}
	}
	
	public void OnClick() {
		
	}
	
	public void OnPress(bool isPressed) {
		if(isPressed) {
			
		} else {
			
		}
	}
	
	public UISprite glow;
}
