// Stand-in for the PlayMaker FSM plug-in: the state machine (Fsm), its states and FsmTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// A state: its actions, run in order, and its transitions (event name -> next state name;
	// a null next state leaves the FSM without an active state).
	public class FsmState
	{
		public string Name { get; private set; }
		public List<FsmStateAction> Actions { get; private set; }
		public Dictionary<string, string> Transitions { get; private set; }

		internal FsmState(string name, FsmStateAction[] actions)
		{
			Name = name;
			Actions = new List<FsmStateAction>(actions);
			Transitions = new Dictionary<string, string>();
		}
	}

	// The graph is scene data and is not written: a host or test builds the states it needs with
	// AddState/AddTransition and enters one with SetState. Events are recorded in LastEvent and
	// EventLog, and move the FSM on when the active state has a transition for them.
	public class Fsm
	{
		readonly List<FsmState> states = new List<FsmState>();
		readonly List<string> declaredEvents = new List<string>();

		public PlayMakerFSM Owner { get; private set; }
		public string Name { get; set; }
		public FsmVariables Variables { get; private set; }
		public FsmState ActiveState { get; private set; }
		public bool HandleFixedUpdate { get; set; }
		public FsmEvent LastEvent { get; private set; }
		public List<string> EventLog { get; private set; }

		internal Fsm(PlayMakerFSM owner)
		{
			Owner = owner;
			Name = "FSM";
			Variables = new FsmVariables();
			EventLog = new List<string>();
		}

		public GameObject GameObject { get { return Owner == null ? null : Owner.gameObject; } }

		public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }

		public FsmInt GetFsmInt(string name) { return Variables.GetFsmInt(name); }
		public FsmFloat GetFsmFloat(string name) { return Variables.GetFsmFloat(name); }
		public FsmBool GetFsmBool(string name) { return Variables.GetFsmBool(name); }
		public FsmString GetFsmString(string name) { return Variables.GetFsmString(name); }

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null)
			{
				return null;
			}
			if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
			{
				return GameObject;
			}
			return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
		}

		// Adds a state; its actions belong to this FSM from now on and get their Awake, as when the
		// FSM starts up.
		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(name, actions);
			states.Add(state);
			foreach (FsmStateAction action in actions)
			{
				action.Init(this, state);
			}
			foreach (FsmStateAction action in actions)
			{
				action.Awake();
			}
			return state;
		}

		public void AddTransition(string fromState, string eventName, string toState)
		{
			FindState(fromState).Transitions[eventName] = toState;
			if (!declaredEvents.Contains(eventName))
			{
				declaredEvents.Add(eventName);
			}
		}

		// True if the graph uses an event of this name (in a transition).
		public bool HasEvent(string eventName)
		{
			return declaredEvents.Contains(eventName);
		}

		// Leaves the active state (OnExit of its actions) and enters the named one (OnEnter of its
		// actions in order, stopping if one of them moves the FSM on). null leaves only.
		public void SetState(string stateName)
		{
			FsmState next = stateName == null ? null : FindState(stateName);
			FsmState previous = ActiveState;
			ActiveState = null;
			if (previous != null)
			{
				foreach (FsmStateAction action in previous.Actions)
				{
					action.Exit();
				}
			}
			if (next == null)
			{
				return;
			}
			ActiveState = next;
			foreach (FsmStateAction action in next.Actions)
			{
				action.Finished = false;
			}
			foreach (FsmStateAction action in next.Actions)
			{
				action.Enter();
				if (ActiveState != next)
				{
					return;
				}
			}
		}

		FsmState FindState(string stateName)
		{
			FsmState state = states.Find(s => s.Name == stateName);
			if (state == null)
			{
				throw new ArgumentException("FSM " + Name + " has no state " + stateName);
			}
			return state;
		}

		public void Event(string eventName)
		{
			if (!string.IsNullOrEmpty(eventName))
			{
				Event(FsmEvent.GetFsmEvent(eventName));
			}
		}

		public void Event(FsmEvent fsmEvent)
		{
			// A disabled PlayMakerFSM takes no events.
			if (fsmEvent == null || (Owner != null && !Owner.enabled))
			{
				return;
			}
			LastEvent = fsmEvent;
			EventLog.Add(fsmEvent.Name);
			string next;
			if (ActiveState != null && ActiveState.Transitions.TryGetValue(fsmEvent.Name, out next))
			{
				SetState(next);
			}
		}

		// Called by an action's Finish: once every action of the active state is done the state
		// raises FINISHED.
		internal void ActionFinished(FsmState state)
		{
			if (state != ActiveState)
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.Finished)
				{
					return;
				}
			}
			Event(FsmEvent.Finished);
		}

		internal void Update()
		{
			Tick(false);
		}

		internal void FixedUpdate()
		{
			if (HandleFixedUpdate)
			{
				Tick(true);
			}
		}

		// Runs OnUpdate (or OnFixedUpdate) of the active state's unfinished actions, stopping if the
		// FSM moves on.
		void Tick(bool fixedUpdate)
		{
			FsmState state = ActiveState;
			if (state == null)
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions.ToArray())
			{
				if (!action.Finished)
				{
					if (fixedUpdate)
					{
						action.OnFixedUpdate();
					}
					else
					{
						action.OnUpdate();
					}
				}
				if (ActiveState != state)
				{
					return;
				}
			}
		}

		// The FSM of an instantiated copy: same name and variable values, own variable objects.
		// States are not copied; the host gives the copy its own.
		internal Fsm CopyFor(PlayMakerFSM owner)
		{
			Fsm copy = new Fsm(owner);
			copy.Name = Name;
			copy.Variables = Variables.Copy();
			return copy;
		}
	}

	public static class FsmTime
	{
		public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
	}
}
