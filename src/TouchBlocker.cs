/*
 * Destroys its own GameObject on its first Update, so it lasts one frame.
 */
using UnityEngine;

public class TouchBlocker : MonoBehaviour {
	void Update()
	{
		Destroy(this.gameObject);
	}
}
