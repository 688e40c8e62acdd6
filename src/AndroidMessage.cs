/*
 * Survives scene loads and, given a "true" or "false" string, pauses and mutes all audio or
 * resumes it at full volume.
 */
using UnityEngine;

public class AndroidMessage : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	void OnPause (string pause) {
        bool isPause = System.Convert.ToBoolean (pause);
		Debug.Log ("OnPause");
		AudioListener.pause = isPause;
        AudioListener.volume = (isPause) ? 0 : 1;
	}
}
