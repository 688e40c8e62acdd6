// Stand-in for the PlayMaker FSM plug-in: the base class of FSM actions and their life cycle.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// Life cycle (driven by Fsm): Awake once when the action's state is added to an FSM, OnEnter
	// when the state is entered, then OnUpdate (and OnFixedUpdate when Fsm.HandleFixedUpdate is set)
	// each frame until Finish, and OnExit when the state is left.
	// Reset is the editor's "defaults" call and is not part of the run.
	public abstract class FsmStateAction
	{
		FsmState state;
		bool entered;

		public Fsm Fsm { get; private set; }
		internal bool Finished { get; set; }

		public GameObject Owner { get { return Fsm == null ? null : Fsm.GameObject; } }

		internal void Init(Fsm fsm, FsmState state)
		{
			Fsm = fsm;
			this.state = state;
		}

		internal void Enter()
		{
			entered = true;
			OnEnter();
		}

		internal void Exit()
		{
			if (entered)
			{
				entered = false;
				OnExit();
			}
		}

		public virtual void Reset() { }
		public virtual void Awake() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnFixedUpdate() { }
		public virtual void OnExit() { }

		// Marks the action done: no more updates; the state raises FINISHED once all its actions are done.
		public void Finish()
		{
			Finished = true;
			if (Fsm != null)
			{
				Fsm.ActionFinished(state);
			}
		}

		public void Log(string text)
		{
			Debug.Log(Prefix() + text);
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(Prefix() + text);
		}

		public void LogError(string text)
		{
			Debug.LogError(Prefix() + text);
		}

		string Prefix()
		{
			return (Fsm == null ? "" : Fsm.Name + " : ") + (state == null ? "" : state.Name + " : ") + GetType().Name + " : ";
		}
	}
}
