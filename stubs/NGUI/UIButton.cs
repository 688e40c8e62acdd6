// Stand-in for NGUI's UIButton: a clickable object whose click runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick ()
	{
		// A disabled button (component or collider off) ignores the click.
		Collider col = collider;
		if (!enabled || (col != null && !col.enabled)) return;
		EventDelegate.Execute(onClick);
	}
}
