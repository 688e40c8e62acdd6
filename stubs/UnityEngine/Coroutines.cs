// Stand-in for Unity's engine: coroutine handles and the yield instructions the frame loop understands.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Kind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Routine, Async }
		internal readonly MonoBehaviour owner;
		internal readonly string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Kind kind;
		internal int resumeFrame;
		internal float resumeTime;
		internal Coroutine waitFor;
		internal AsyncOperation waitAsync;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			this.owner = owner; this.method = method;
			if (routine != null) stack.Push(routine);
		}
		internal void SetWait(object y, int nextFrame, int endFrame)
		{
			resumeFrame = nextFrame;
			waitFor = null; waitAsync = null;
			if (y is WaitForSeconds) { kind = Kind.Seconds; resumeTime = Time.time + ((WaitForSeconds)y).seconds; }
			else if (y is WaitForEndOfFrame) { kind = Kind.EndOfFrame; resumeFrame = endFrame; }
			else if (y is WaitForFixedUpdate) kind = Kind.FixedUpdate;
			else if (y is Coroutine) { kind = Kind.Routine; waitFor = (Coroutine)y; resumeFrame = 0; }
			else if (y is AsyncOperation) { kind = Kind.Async; waitAsync = (AsyncOperation)y; }
			else kind = Kind.NextFrame;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>
	/// Unlike Unity's AsyncOperation, this one has no progress; isDone is its only state.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone { get { return done; } }
		internal void Complete() { done = true; }
	}
}
