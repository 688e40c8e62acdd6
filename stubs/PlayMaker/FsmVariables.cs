// Stand-in for the PlayMaker FSM plug-in: named FSM variables (FsmInt, FsmFloat, ...), FsmVar, FsmOwnerDefault and FsmVariables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		internal NamedVariable Copy()
		{
			return (NamedVariable)MemberwiseClone();
		}
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}

	public enum OwnerDefaultOption
	{
		UseOwner,
		SpecifyGameObject
	}

	// "Which GameObject": the FSM's owner, or a given one (Fsm.GetOwnerDefaultTarget resolves it).
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; }

		public FsmOwnerDefault()
		{
			GameObject = new FsmGameObject();
		}
	}

	// A method argument. What it is bound to is scene data, which is not written, so it holds no value.
	public class FsmVar
	{
		public void UpdateValue()
		{
		}

		public object GetValue()
		{
			return null;
		}
	}

	// An FSM's variables by name. The graph that declares them is scene data, so a variable is
	// created the first time it is asked for and the same object is returned afterwards.
	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

		T Get<T>(string name) where T : NamedVariable, new()
		{
			string key = typeof(T).Name + ":" + name;
			NamedVariable v;
			if (!variables.TryGetValue(key, out v))
			{
				v = new T();
				variables[key] = v;
			}
			return (T)v;
		}

		internal FsmVariables Copy()
		{
			FsmVariables copy = new FsmVariables();
			foreach (KeyValuePair<string, NamedVariable> pair in variables)
			{
				copy.variables[pair.Key] = pair.Value.Copy();
			}
			return copy;
		}
	}
}
