// Stand-in for iTween: each tween is an iTween component on its GameObject that moves, scales, shakes or counts a value over frames, then sends oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only five of iTween's ease types exist here; iTween has many more.
	/// </summary>
	public enum EaseType { easeInQuad, easeOutSine, easeOutExpo, linear, spring }
	/// <summary>
	/// The loop type that restarts from the beginning is missing here; iTween also has loop.
	/// </summary>
	public enum LoopType { none, pingPong }

	enum Kind { MoveTo, MoveAdd, ScaleBy, ValueTo, ShakePosition }

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	[NonSerialized] Kind kind;
	[NonSerialized] Hashtable args;
	[NonSerialized] float delay;
	[NonSerialized] float duration;
	[NonSerialized] EaseType ease;
	[NonSerialized] LoopType loopType;
	[NonSerialized] bool started;
	[NonSerialized] bool stopped;
	[NonSerialized] bool reverse;
	[NonSerialized] float elapsed;
	[NonSerialized] Vector3 fromVector;
	[NonSerialized] Vector3 toVector;
	[NonSerialized] float fromValue;
	[NonSerialized] float toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// An odd count silently drops the last key here, where iTween logs an error and returns
		// null.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ValueTo); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition); }

	/// <summary>Ends every tween on the target at once, without sending oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Kill();
	}

	static void Launch(GameObject target, Hashtable rawArgs, Kind kind)
	{
		// Keys are read case-insensitively ("LoopType" and "looptype" alike).
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in rawArgs) args[e.Key.ToString().ToLowerInvariant()] = e.Value;

		// A new tween replaces an older one that drives the same thing on the same object.
		foreach (iTween old in target.GetComponents<iTween>())
			if (!old.stopped && Group(old.kind) == Group(kind) && (kind != Kind.ValueTo || Equals(old.args["onupdate"], args["onupdate"])))
				old.Kill();

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		// Only enum values are taken here. A name given as a string fails the cast, though iTween
		// accepts one.
		tween.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : DefaultEase;
		tween.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
	}

	static int Group(Kind kind)
	{
		return kind == Kind.MoveAdd ? (int)Kind.MoveTo : (int)kind;
	}

	void Kill()
	{
		// A shake cut short puts the object back where the shake found it.
		if (kind == Kind.ShakePosition && started && !stopped) transform.position = fromVector;
		stopped = true;
		Destroy(this);
	}

	protected virtual void Update()
	{
		if (stopped || args == null) return;
		float dt = Time.deltaTime;
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
				dt = -delay;
			}
			Begin();
		}
		elapsed += dt;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(reverse ? 1f - t : t);
		if (t < 1f || stopped) return;
		if (loopType == LoopType.pingPong)
		{
			reverse = !reverse;
			elapsed = 0f;
			return;
		}
		stopped = true;
		Destroy(this);
		SendComplete();
	}

	// Start values are taken when the tween starts (after its delay), as the object is then.
	void Begin()
	{
		started = true;
		Transform t = transform;
		switch (kind)
		{
			case Kind.MoveTo:
				fromVector = t.position;
				// A Transform given as position fails the Vector3 cast here; iTween also takes a
				// Transform.
				toVector = Axes(args.Contains("position") ? (Vector3)args["position"] : fromVector);
				break;
			case Kind.MoveAdd:
				fromVector = t.position;
				toVector = fromVector + Amount(Vector3.zero);
				break;
			case Kind.ScaleBy:
				fromVector = t.localScale;
				toVector = Vector3.Scale(fromVector, Amount(Vector3.one));
				break;
			case Kind.ShakePosition:
				fromVector = t.position;
				toVector = Amount(Vector3.zero);
				break;
			case Kind.ValueTo:
				fromValue = Convert.ToSingle(args["from"]);
				toValue = Convert.ToSingle(args["to"]);
				break;
		}
		duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : DefaultTime;
		if (args.Contains("speed") && (kind == Kind.MoveTo || kind == Kind.MoveAdd))
		{
			float speed = Convert.ToSingle(args["speed"]);
			duration = speed > 0f ? Vector3.Distance(fromVector, toVector) / speed : 0f;
		}
	}

	/// <summary>
	/// Only the x and y keys are read here; iTween also reads z.
	/// </summary>
	Vector3 Axes(Vector3 v)
	{
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		return v;
	}

	Vector3 Amount(Vector3 unset)
	{
		return args.Contains("amount") ? (Vector3)args["amount"] : Axes(unset);
	}

	void Apply(float t)
	{
		float e = Ease(ease, t);
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveAdd:
				transform.position = fromVector + (toVector - fromVector) * e;
				break;
			case Kind.ScaleBy:
				transform.localScale = fromVector + (toVector - fromVector) * e;
				break;
			case Kind.ShakePosition:
				// Random offsets within the amount, fading out; back at the start position at the end.
				float left = 1f - t;
				transform.position = t >= 1f ? fromVector : fromVector + new Vector3(
					UnityEngine.Random.Range(-toVector.x, toVector.x) * left,
					UnityEngine.Random.Range(-toVector.y, toVector.y) * left,
					UnityEngine.Random.Range(-toVector.z, toVector.z) * left);
				break;
			case Kind.ValueTo:
				float value = fromValue + (toValue - fromValue) * e;
				// onupdatetarget is ignored, so the value always goes to this object; iTween sends
				// it to that target when one is given.
				if (args.Contains("onupdate")) gameObject.SendMessage((string)args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
				break;
		}
	}

	void SendComplete()
	{
		if (!args.Contains("oncomplete")) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		if (target == null) return;
		string method = (string)args["oncomplete"];
		if (args.Contains("oncompleteparams")) target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			// Overshoots the end and settles on it: 1 - (1-t)^2 cos(3 pi t).
			case EaseType.spring: return 1f - (1f - t) * (1f - t) * Mathf.Cos(3f * Mathf.PI * t);
			default: return t;
		}
	}
}
