// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and the yield instructions the
// game's coroutines return (WaitForSeconds, WaitForSecondsRealtime, WaitUntil, WaitWhile,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction). Player resumes them on its clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>For stand-in instructions that finish on their own (requests, loads): override both.</summary>
		internal virtual bool HasOwnWait
		{
			get { return false; }
		}

		internal virtual bool KeepWaiting
		{
			get { return false; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			Frame,
			Seconds,
			EndOfFrame,
			Coroutine,
			IsDone
		}

		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal WaitKind m_wait;
		internal int m_resumeFrame;
		internal float m_until;
		internal Coroutine m_waitFor;
		internal object m_waitObj;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_owner = owner;
			m_root = root;
			m_methodName = methodName;
			m_stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Player resumes a coroutine that yields this as if it had yielded null: after Update on the
	/// next frame, not after a FixedUpdate step as in Unity.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (m_until < 0f)
					m_until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_until)
					return true;
				m_until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_predicate(); }
		}
	}
}
