// Stand-in for Unity's coroutines and yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal int yieldFrame, yieldStep, yieldPhase;
		internal bool done;
	}

	internal enum Phase { Fixed = 0, Update = 1, EndOfFrame = 2 }

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		internal static Phase currentPhase = Phase.Update;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in running)
				if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
		}

		internal static void StopAllOn(GameObject go)
		{
			foreach (Coroutine c in running)
				if (!c.done && c.owner.gameObject == (object)go) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { c.done = true; Debug.LogException(e); break; }
				if (c.done) break;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
				if (current is Coroutine other && (other.done || other == c)) continue;
				c.waitingOn = current;
				c.yieldFrame = Time.frameCount;
				c.yieldStep = EngineLoop.fixedStepCount;
				c.yieldPhase = (int)currentPhase;
				if (current is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
				break;
			}
		}

		static bool CanResume(Coroutine c, Phase phase)
		{
			object w = c.waitingOn;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed && EngineLoop.fixedStepCount > c.yieldStep;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame && (Time.frameCount > c.yieldFrame || c.yieldPhase < (int)Phase.EndOfFrame);
			if (phase != Phase.Update) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt && Time.frameCount > c.yieldFrame;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return Time.frameCount > c.yieldFrame;
		}

		internal static void Run(Phase phase)
		{
			currentPhase = phase;
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (CanResume(c, phase)) Advance(c);
			}
			running.RemoveAll(c => c.done);
			currentPhase = Phase.Update;
		}

		internal static void Clear() { running.Clear(); }
	}
}
