// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// A coroutine that yields this waits while it is true (checked once a frame, after Update).
		internal virtual bool Internal_KeepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Running, NextFrame, Seconds, FixedUpdate, EndOfFrame, OtherCoroutine, Instruction }

		internal MonoBehaviour m_owner;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal Wait m_wait;
		internal int m_waitFrame;
		internal int m_waitFixedStep;
		internal double m_waitUntil;
		internal YieldInstruction m_waitOn;
		internal List<Coroutine> m_waiters;

		internal Coroutine()
		{
		}
	}

	/// Runs coroutines and Invokes: resumed from the frame loop at the points Unity resumes them.
	internal static class CoroutineScheduler
	{
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static bool s_inEndOfFrame;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string methodName;
			public MethodInfo method;
			public double due;
			public float repeatRate;
			public bool cancelled;
		}
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

		internal static void Reset()
		{
			foreach (Coroutine c in s_coroutines)
				c.m_done = true;
			s_coroutines.Clear();
			s_invokes.Clear();
			s_inEndOfFrame = false;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_methodName = methodName;
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			owner.m_coroutines.Add(c);
			Step(c);
			return c;
		}

		/// Runs the coroutine until its next yield (nested IEnumerators run inside it) and records what it waits for.
		static void Step(Coroutine c)
		{
			c.m_wait = Coroutine.Wait.Running;
			c.m_waitOn = null;
			while (true)
			{
				if (c.m_done)
					return;
				if (c.m_owner.m_destroyed)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_done)
					return;
				if (!more)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.m_stack.Push(nested);
					continue;
				}
				SetWait(c, y);
				return;
			}
		}

		static void SetWait(Coroutine c, object y)
		{
			c.m_waitFrame = Time.s_frameCount;
			if (y is WaitForSeconds)
			{
				c.m_wait = Coroutine.Wait.Seconds;
				c.m_waitUntil = Time.s_time + ((WaitForSeconds)y).m_seconds;
			}
			else if (y is WaitForFixedUpdate)
			{
				c.m_wait = Coroutine.Wait.FixedUpdate;
				c.m_waitFixedStep = Time.s_fixedStepCount;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.m_wait = Coroutine.Wait.EndOfFrame;
				if (!s_inEndOfFrame)
					c.m_waitFrame = Time.s_frameCount - 1;
			}
			else if (y is Coroutine)
			{
				Coroutine other = (Coroutine)y;
				if (other.m_done || other == c)
				{
					c.m_wait = Coroutine.Wait.NextFrame;
				}
				else
				{
					c.m_wait = Coroutine.Wait.OtherCoroutine;
					c.m_waitOn = other;
					(other.m_waiters ?? (other.m_waiters = new List<Coroutine>())).Add(c);
				}
			}
			else if (y is YieldInstruction)
			{
				c.m_wait = Coroutine.Wait.Instruction;
				c.m_waitOn = (YieldInstruction)y;
			}
			else
			{
				c.m_wait = Coroutine.Wait.NextFrame;
			}
		}

		static void Finish(Coroutine c)
		{
			if (c.m_done)
				return;
			c.m_done = true;
			c.m_stack.Clear();
			if ((object)c.m_owner != null)
				c.m_owner.m_coroutines.Remove(c);
			List<Coroutine> waiters = c.m_waiters;
			c.m_waiters = null;
			if (waiters == null)
				return;
			foreach (Coroutine w in waiters)
				if (!w.m_done && w.m_wait == Coroutine.Wait.OtherCoroutine && w.m_waitOn == c)
					Step(w);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.m_coroutines.Count == 0)
				return;
			foreach (Coroutine c in owner.m_coroutines.ToArray())
				Finish(c);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in owner.m_coroutines.ToArray())
				if (c.m_methodName == methodName)
					Finish(c);
		}

		/// After Update: coroutines waiting on null, WaitForSeconds, a Coroutine that is done, a WWW.
		internal static void ResumeAfterUpdate()
		{
			int n = s_coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = s_coroutines[i];
				if (c.m_done || Time.s_frameCount <= c.m_waitFrame)
					continue;
				switch (c.m_wait)
				{
					case Coroutine.Wait.NextFrame:
						Step(c);
						break;
					case Coroutine.Wait.Seconds:
						if (Time.s_time + 1e-9 >= c.m_waitUntil)
							Step(c);
						break;
					case Coroutine.Wait.Instruction:
						if (!c.m_waitOn.Internal_KeepWaiting)
							Step(c);
						break;
				}
			}
		}

		internal static void ResumeAfterFixedStep()
		{
			int n = s_coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = s_coroutines[i];
				if (!c.m_done && c.m_wait == Coroutine.Wait.FixedUpdate && Time.s_fixedStepCount > c.m_waitFixedStep)
					Step(c);
			}
		}

		internal static void ResumeEndOfFrame()
		{
			s_inEndOfFrame = true;
			try
			{
				int n = s_coroutines.Count;
				for (int i = 0; i < n; i++)
				{
					Coroutine c = s_coroutines[i];
					if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame && Time.s_frameCount > c.m_waitFrame)
						Step(c);
				}
			}
			finally
			{
				s_inEndOfFrame = false;
			}
		}

		internal static void Compact()
		{
			s_coroutines.RemoveAll(c => c.m_done);
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			MethodInfo m = Messages.FindNoArgs(owner.GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			s_invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, method = m, due = Time.s_time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in s_invokes)
				if (e.owner == (object)owner && (methodName == null || e.methodName == methodName))
					e.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in s_invokes)
				if (!e.cancelled && e.owner == (object)owner && (methodName == null || e.methodName == methodName))
					return true;
			return false;
		}

		/// After the coroutines: Invokes whose time has come (a repeating one once a frame at most).
		internal static void RunInvokes()
		{
			int n = s_invokes.Count;
			for (int i = 0; i < n; i++)
			{
				InvokeEntry e = s_invokes[i];
				if (e.cancelled)
					continue;
				if (e.owner.m_destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (Time.s_time + 1e-9 < e.due)
					continue;
				if (e.repeatRate > 0f)
					e.due += e.repeatRate;
				else if (e.repeatRate == 0f)
					e.due = Time.s_time;
				else
					e.cancelled = true;
				Messages.Call(e.owner, e.method, null);
			}
		}
	}
}
