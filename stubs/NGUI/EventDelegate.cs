// Stand-in for NGUI's EventDelegate: a callback, or a target component and method name as an
// inspector would wire it, kept in lists that widgets execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;

	public EventDelegate (Callback call) { Set(call); }

	public EventDelegate (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	void Set (Callback call)
	{
		mCachedCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		mMethodName = call == null ? null : call.Method.Name;
	}

	bool Matches (Callback call)
	{
		return mCachedCallback != null ? mCachedCallback == call : (call != null && call.Target == (object)mTarget && call.Method.Name == mMethodName);
	}

	/// <summary>
	/// Calls the callback; a target+name delegate calls the named parameterless method of the target
	/// (public or not). Returns false when there was nothing to call.
	/// </summary>
	public bool Execute ()
	{
		if (mCachedCallback != null)
		{
			// A callback on a destroyed component is skipped, as the engine no longer runs it.
			MonoBehaviour mb = mCachedCallback.Target as MonoBehaviour;
			if (!ReferenceEquals(mb, null) && mb == null) return false;
			mCachedCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mTarget, null);
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
		return false;
	}

	/// <summary>
	/// Runs every delegate of the list, in order, over a copy so a callback may change the list.
	/// </summary>
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	/// <summary>
	/// Adds the callback unless the list already holds it.
	/// </summary>
	static public EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback)) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	static public bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
