// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and AsyncOperation, and the scheduler that steps coroutines from the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A yieldable that keeps the coroutine waiting while keepWaiting is true (checked each frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Progress here jumps straight from 0 to 1 when isDone is set, unlike Unity, which reports
		/// intermediate values while the operation runs.
		/// </summary>
		public virtual float progress => isDone ? 1f : 0f;
		/// <summary>
		/// Stored but ignored here, unlike Unity, where false holds a scene load at 0.9 progress
		/// until it is set back to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal readonly IEnumerator Root;
		internal bool Done;
		internal Func<bool> Wait;
		internal bool AtEndOfFrame;
		internal int SteppedFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Root = routine;
			Stack.Push(routine);
		}
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> _running = new List<Coroutine>();

		internal static void Start(Coroutine co)
		{
			_running.Add(co);
			Step(co);
		}

		internal static void Stop(Coroutine co)
		{
			if (co != null) co.Done = true;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co.Owner == (object)owner && co.Root == routine) co.Done = true;
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co.Owner == (object)owner) co.Done = true;
			}
		}

		internal static void Clear() => _running.Clear();

		/// <summary>Resumes the coroutines whose wait is over: the frame ones, or (endOfFrame) those waiting for the frame's end.</summary>
		internal static void Tick(bool endOfFrame)
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co.Done || co.AtEndOfFrame != endOfFrame || (!endOfFrame && co.SteppedFrame == Time.frameCount)) continue;
				if (co.Wait != null && !co.Wait()) continue;
				Step(co);
			}
			_running.RemoveAll(c => c.Done);
		}

		static void Step(Coroutine co)
		{
			co.Wait = null;
			co.AtEndOfFrame = false;
			co.SteppedFrame = Time.frameCount;
			while (!co.Done)
			{
				if (co.Stack.Count == 0)
				{
					co.Done = true;
					return;
				}
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					co.Done = true;
					Debug.LogException(e);
					return;
				}
				if (!more)
				{
					co.Stack.Pop();
					continue;
				}
				if (top is CustomYieldInstruction)
				{
					return;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						co.Stack.Push(nested);
						continue;
					case Coroutine other:
						co.Wait = () => other.Done;
						return;
					case WaitForSeconds wait:
						float until = Time.time + wait.Seconds;
						co.Wait = () => Time.time >= until;
						return;
					case WaitForEndOfFrame _:
						co.AtEndOfFrame = true;
						return;
					case AsyncOperation op:
						co.Wait = () => op.isDone;
						return;
					default:
						return;
				}
			}
		}
	}
}
