/*
 * Destroys its own game object when a tween finish callback invokes TweenFinish by name.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	void TweenFinish()
    {
        Destroy(gameObject);
    }
}
