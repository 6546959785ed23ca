// Stand-in for UnityEngine's coroutine types (YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, CustomYieldInstruction, AsyncOperation, ResourceRequest) and the
// scheduler that resumes coroutines during the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutines.Wait wait;
		internal int resumeFrame;
		internal float resumeTime;
		internal Func<bool> condition;
		internal Coroutine waitingOn;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A yield instruction that is polled each frame (as a nested IEnumerator) while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitUntil;
		public WaitForSecondsRealtime(float time) { waitUntil = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool isDoneValue;
		internal float progressValue;
		public bool isDone { get { return isDoneValue; } }
		public float progress { get { return progressValue; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object assetValue;
		public Object asset { get { return assetValue; } }
	}

	internal static class Coroutines
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Fixed, Condition }

		internal static readonly List<Coroutine> all = new List<Coroutine>();
		internal static bool endOfFramePassed;  // the end-of-frame turn of the current frame has been taken

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.InScene)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			all.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			all.Remove(co);
			if (co.owner != null) co.owner.coroutines.Remove(co);
		}

		// Runs the coroutine until its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop(co);
					return;
				}
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Stop(co);
						ResumeWaiters(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.resumeFrame = Time.frameCount + 1;
				co.condition = null;
				co.waitingOn = null;
				if (y is WaitForSeconds)
				{
					co.wait = Wait.Seconds;
					co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co.wait = Wait.EndOfFrame;
					if (!endOfFramePassed) co.resumeFrame = Time.frameCount;
				}
				else if (y is WaitForFixedUpdate)
				{
					co.wait = Wait.Fixed;
				}
				else if (y is Coroutine)
				{
					Coroutine other = (Coroutine)y;
					co.wait = Wait.Condition;
					co.waitingOn = other;
					co.condition = () => other.done;
				}
				else if (y is AsyncOperation)
				{
					AsyncOperation op = (AsyncOperation)y;
					co.wait = Wait.Condition;
					co.condition = () => op.isDone;
				}
				else
				{
					co.wait = Wait.NextFrame;
				}
				return;
			}
		}

		// A coroutine waiting for one that has just finished goes on at once.
		static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine co in all.ToArray())
			{
				if (!co.done && co.waitingOn == finished && Time.frameCount >= co.resumeFrame) Advance(co);
			}
		}

		// Resumes, in start order, the coroutines whose wait of one of the given kinds is over.
		internal static void Resume(bool endOfFrame, bool fixedStep)
		{
			foreach (Coroutine co in all.ToArray())
			{
				if (co.done || Time.frameCount < co.resumeFrame) continue;
				bool ready;
				if (endOfFrame) ready = co.wait == Wait.EndOfFrame;
				else if (fixedStep) ready = co.wait == Wait.Fixed;
				else if (co.wait == Wait.Seconds) ready = Time.time >= co.resumeTime;
				else if (co.wait == Wait.Condition) ready = co.condition();
				else ready = co.wait == Wait.NextFrame;
				if (ready) Advance(co);
			}
		}
	}
}
