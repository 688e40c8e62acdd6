/*
 * Opens the pause popup and pauses the level, whether from a tap, the Escape key or the app going
 * to the background, and reports pause changes through pauseButtonHandler.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public delegate void PauseButtonHandler(bool isPaused);
	public PauseButtonHandler pauseButtonHandler;
	LevelManager levelManager;
	private bool showedPausePopup;
	[SerializeField] private UISprite pauseImage;
	
	public void Start () {
		levelManager = GameObject.Find("GameCore").GetComponent<LevelManager>();
	}
	
	void Update () {
		// HandleBackButtonDown runs only when no popup is showing, and if it reports the key as
		// handled, Escape does not pause.
		if (InputControl.TryKeyDown(KeyCode.Escape) && !showedPausePopup 
				&& !Manager.PopupManager.IsShowing
				&& !Manager.PopupManager.HandleBackButtonDown()) {
			OnClick();
		}
	}
	
	
	public void OnClick() {
		Debug.Log("Pause on click");
		
		showedPausePopup = true;
		Manager.PopupManager.ShowPopup(PopupType.Pause, PauseResponse, null);
		
		// The popup opens even when the level is already paused, but the pause call and the
		// handler fire only on a fresh pause.
		if(!levelManager.isGamePaused()){
			levelManager.PauseInGame();
			
			if(pauseButtonHandler != null)
				pauseButtonHandler(true);
		}
	}
	
	
	private void PauseResponse(PopupResponse response) {
		switch (response) {
		case PopupResponse.Confirm:
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			showedPausePopup = false;
			
			
			// The same PauseInGame call is made again here while the game is paused. Listeners get
			// false on Cancel and true on Confirm or Close.
			if(levelManager.isGamePaused()) {
				levelManager.PauseInGame();
				if(response == PopupResponse.Cancel){
					if(pauseButtonHandler != null)
						pauseButtonHandler(false);
				}else{
				
					if(pauseButtonHandler != null)
						pauseButtonHandler(true);
				}
			}
			break;
		case PopupResponse.FinishShow:
			showedPausePopup = false;
			break;
		}
	}
	
	void OnApplicationPause(bool pause) {
		Debug.Log("Game Paused~~~~~~~~~~~~~~~~~~~~~~~");
		if(pause) {
			// The popup is shown before PauseInGame, so if that call throws, the catch only logs
			// it and the popup stays up. This path neither sets showedPausePopup nor notifies
			// pauseButtonHandler.
			if ( levelManager == null || (levelManager!=null && !levelManager.isGamePaused())){
				//if there is no any popup in current possible
				if (!Manager.PopupManager.IsShowing) {
					try {
						Manager.PopupManager.ShowPopup(PopupType.Pause, PauseResponse, null);
						
						levelManager.PauseInGame();
					}
					catch (System.Exception ex) {
						Debug.Log(ex.Message);
				  	}
				}
			}
		}
	}
}
