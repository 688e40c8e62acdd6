// Stand-in for the PlayMaker FSM plug-in: the PlayMakerFSM component that owns and runs an Fsm.
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	HutongGames.PlayMaker.Fsm fsm;

	public HutongGames.PlayMaker.Fsm Fsm
	{
		get
		{
			// An Instantiate copy may still point at the original's Fsm: it gets its own.
			if (fsm == null)
			{
				fsm = new HutongGames.PlayMaker.Fsm(this);
			}
			else if (fsm.Owner != this)
			{
				fsm = fsm.CopyFor(this);
			}
			return fsm;
		}
	}

	public FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	// Sends the event to every active PlayMakerFSM.
	public static void BroadcastEvent(string eventName)
	{
		foreach (PlayMakerFSM target in FindObjectsOfType<PlayMakerFSM>())
		{
			target.SendEvent(eventName);
		}
	}

	void Update()
	{
		Fsm.Update();
	}

	void FixedUpdate()
	{
		Fsm.FixedUpdate();
	}
}
