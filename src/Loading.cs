/*
 * Runs the loading screen. On start it shows one random tip with its matching image group and
 * captures the base loading text. Each frame after a short delay, it asks the scene manager to
 * load the next scene and shows async progress as a percentage. On a timer it appends dots to the
 * label, cycling back to the base text.
 */
using UnityEngine;
using System;

public class Loading : MonoBehaviour {	
	float loadingDelay = 0.2f;
	
	[SerializeField]
	private UISprite randomIcon;
	[SerializeField]
	private UISprite randomImage;
	[SerializeField]
	private UILabel progressText;
    [SerializeField]
    private UILabel tips;
	[SerializeField]
	private UILabel lbl;
	
	[SerializeField]
	private GameObject[] imageSpriteGroupList;
	
	
	GameObject screenPlaneClone;
	
	public float now_Time;
	public float delay;
	public string ori;
	
	float startTime;
	
	public void Start(){
		if(tips != null){
		    // With int bounds, Range excludes the upper one, so tipIndex is 1 to 8. For example, 3
		    // activates list entry 2 and looks up txt_tips03.
		    int tipIndex = UnityEngine.Random.Range(1, 9);
		    imageSpriteGroupList[tipIndex-1].SetActive(true);
		    Localization localization = Localization.instance;
		    tips.text = localization.Get("txt_tips" + tipIndex.ToString("00"));
		}
		    
		lbl.text = Localization.instance.Get("txt_LoadingNoDot");
		ori=lbl.text;
		startTime = Time.time;
	}
	
	public void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			return;
		}
		
		if(Time.time - startTime > loadingDelay) {
			Manager.SceneManager.LoadNextScene();
		}
		
		if(Manager.SceneManager.IsAsync) {
			progressText.text = Mathf.RoundToInt(Manager.SceneManager.LoadProgress * 100) + "%";
		}
		
		if (Time.time - now_Time > delay) {
				Debug.Log("*************************************");
			Debug.Log("1_" +lbl.text);
			lbl.text += ".";
			// If the base text has 8 characters, the third dot reaches length 11 and resets it, so
			// at most two dots are shown.
			if (lbl.text.Length >= 11) {
				lbl.text = ori;
			}
			now_Time = Time.time;
		}
	}
	
}
