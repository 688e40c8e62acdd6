// Stand-in for the PlayMaker iTween add-on: the base of actions that run an iTween and finish when it completes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	// Protocol used by the callers: OnEnteriTween(target) gives the action a fresh itweenID; the
	// action starts an iTween on the target with oncomplete "iTweenOnComplete" and oncompleteparams
	// itweenID; when that message arrives the action sends finishEvent and finishes.
	public abstract class iTweenFsmAction : FsmStateAction
	{
		static int lastID;

		public FsmEvent finishEvent;

		public int itweenID;

		public string itweenType = "";

		public void OnEnteriTween(FsmOwnerDefault anOwner)
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(anOwner);
			if (go == null)
			{
				return;
			}
			itweenID = ++lastID;
			iTweenFsmEvents events = go.GetComponent<iTweenFsmEvents>();
			if (events == null)
			{
				events = go.AddComponent<iTweenFsmEvents>();
			}
			events.waiting[itweenID] = this;
		}

		public void OnExitiTween(FsmOwnerDefault anOwner)
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(anOwner);
			iTweenFsmEvents events = go == null ? null : go.GetComponent<iTweenFsmEvents>();
			if (events != null)
			{
				events.waiting.Remove(itweenID);
			}
		}

		internal void TweenCompleted()
		{
			if (finishEvent != null)
			{
				Fsm.Event(finishEvent);
			}
			Finish();
		}
	}

	// Put on the tweened GameObject by OnEnteriTween: receives iTween's completion message and
	// passes it to the action that is waiting for that tween.
	public class iTweenFsmEvents : MonoBehaviour
	{
		internal readonly Dictionary<int, iTweenFsmAction> waiting = new Dictionary<int, iTweenFsmAction>();

		void iTweenOnComplete(int aniTweenID)
		{
			iTweenFsmAction action;
			if (waiting.TryGetValue(aniTweenID, out action))
			{
				waiting.Remove(aniTweenID);
				action.TweenCompleted();
			}
		}
	}
}
