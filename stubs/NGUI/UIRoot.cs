// Stand-in for NGUI's UIRoot: the top of a UI hierarchy; keeps its design height and reaches every
// UI object with a broadcast.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static List<UIRoot> mRoots = new List<UIRoot>();

	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	void OnEnable () { mRoots.Add(this); }

	void OnDisable () { mRoots.Remove(this); }

	/// <summary>
	/// Sends the message (with its argument) to every object under every active UI root.
	/// </summary>
	static public void Broadcast (string funcName, object param)
	{
		foreach (UIRoot root in mRoots.ToArray())
		{
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
