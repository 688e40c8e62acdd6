using UnityEngine;

public class LoadingScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Called by the loading scene on start to move on to the queued scene.
		Manager.SceneManager.LoadNextScene ();
	}
}
