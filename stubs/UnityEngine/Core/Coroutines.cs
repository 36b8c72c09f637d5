// Stand-in for the Unity engine: coroutines and Invoke timers (YieldInstruction and its kinds, Coroutine,
// AsyncOperation, and the scheduler that Engine.Frame drives). A coroutine runs to its first yield at once and is
// resumed by the frame phases; an exception inside one is logged and ends that coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntilTime = -1f;

		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0f)
				{
					m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
				}
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime - 1e-5f;
				if (!wait)
				{
					m_WaitUntilTime = -1f;
				}
				return wait;
			}
		}

		public override void Reset()
		{
			m_WaitUntilTime = -1f;
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	// A background operation; a coroutine that yields it waits until isDone. Derived stand-ins set m_bIsDone or
	// override isDone.
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Unlike Unity's AsyncOperation, this class has no completed event and no priority.
		/// </summary>
		protected bool m_bIsDone;

		public AsyncOperation()
		{
		}

		internal AsyncOperation(bool done)
		{
			m_bIsDone = done;
		}

		public virtual bool isDone { get { return m_bIsDone; } }
		/// <summary>
		/// In this class progress is only 0 or 1 unless a derived class overrides it; Unity's
		/// AsyncOperation also reports values in between.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Only stored in this class; in Unity, setting it to false keeps a loaded scene from
		/// activating.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum eWait
		{
			NEXT_FRAME,
			SECONDS,
			END_OF_FRAME,
			CUSTOM,
			ASYNC,
			CHILD,
			POLL
		}

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_bDone;
		internal eWait m_Wait;
		internal object m_WaitObject;
		internal int m_WaitFrame;
		internal double m_WaitUntil;
		internal int m_WaitPass;

		internal Coroutine()
		{
		}
	}

	internal static class CoreScheduler
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public double m_Due;
			public double m_Rate;
			public bool m_bCancelled;
		}

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static int s_EndOfFramePass;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			c.m_MethodName = methodName;
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			object current;
			try
			{
				if (!c.m_Routine.MoveNext())
				{
					c.m_bDone = true;
					return;
				}
				current = c.m_Routine.Current;
			}
			catch (Exception e)
			{
				c.m_bDone = true;
				Debug.LogException(e);
				return;
			}
			if (c.m_bDone)
			{
				return;
			}
			c.m_WaitObject = current;
			c.m_WaitFrame = Time.frameCount;
			if (current is WaitForSeconds)
			{
				c.m_Wait = Coroutine.eWait.SECONDS;
				c.m_WaitUntil = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				c.m_Wait = Coroutine.eWait.END_OF_FRAME;
				c.m_WaitPass = s_EndOfFramePass;
			}
			else if (current is CustomYieldInstruction)
			{
				c.m_Wait = Coroutine.eWait.CUSTOM;
				// Unity asks the instruction once at the yield (WaitForSecondsRealtime starts its clock there).
				try
				{
					Ready(c);
				}
				catch (Exception e)
				{
					c.m_bDone = true;
					Debug.LogException(e);
				}
			}
			else if (current is AsyncOperation)
			{
				c.m_Wait = Coroutine.eWait.ASYNC;
			}
			else if (current is Coroutine)
			{
				c.m_Wait = Coroutine.eWait.CHILD;
			}
			else if (current is IEnumerator)
			{
				c.m_Wait = Coroutine.eWait.CHILD;
				c.m_WaitObject = Start(c.m_Owner, (IEnumerator)current, null);
			}
			else if (current != null && IsDoneProperty(current.GetType()) != null)
			{
				c.m_Wait = Coroutine.eWait.POLL;
			}
			else
			{
				c.m_Wait = Coroutine.eWait.NEXT_FRAME;
			}
		}

		static PropertyInfo IsDoneProperty(Type t)
		{
			PropertyInfo p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			return p != null && p.PropertyType == typeof(bool) && p.GetIndexParameters().Length == 0 ? p : null;
		}

		static bool Ready(Coroutine c)
		{
			bool later = Time.frameCount > c.m_WaitFrame;
			switch (c.m_Wait)
			{
				case Coroutine.eWait.SECONDS:
					return later && Time.s_Time >= c.m_WaitUntil - 1e-5;
				case Coroutine.eWait.CUSTOM:
					return !((CustomYieldInstruction)c.m_WaitObject).keepWaiting && later;
				case Coroutine.eWait.ASYNC:
					return later && ((AsyncOperation)c.m_WaitObject).isDone;
				case Coroutine.eWait.CHILD:
					return ((Coroutine)c.m_WaitObject).m_bDone;
				case Coroutine.eWait.POLL:
					return later && (bool)IsDoneProperty(c.m_WaitObject.GetType()).GetValue(c.m_WaitObject);
				case Coroutine.eWait.END_OF_FRAME:
					return false;
				default:
					return later;
			}
		}

		// Frame phase after Update: every coroutine whose wait is over takes its next step.
		internal static void RunCoroutines()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_bDone || c.m_Wait == Coroutine.eWait.END_OF_FRAME)
				{
					continue;
				}
				if (!c.m_Owner)
				{
					c.m_bDone = true;
					continue;
				}
				bool ready;
				try
				{
					ready = Ready(c);
				}
				catch (Exception e)
				{
					c.m_bDone = true;
					Debug.LogException(e);
					continue;
				}
				if (ready)
				{
					Step(c);
				}
			}
			s_Coroutines.RemoveAll(IsDone);
		}

		// Frame phase after LateUpdate: the coroutines waiting for the end of the frame.
		internal static void RunEndOfFrame()
		{
			s_EndOfFramePass++;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_bDone && c.m_Wait == Coroutine.eWait.END_OF_FRAME && c.m_WaitPass < s_EndOfFramePass)
				{
					if (!c.m_Owner)
					{
						c.m_bDone = true;
						continue;
					}
					Step(c);
				}
			}
			s_Coroutines.RemoveAll(IsDone);
		}

		static bool IsDone(Coroutine c)
		{
			return c.m_bDone;
		}

		internal static void Stop(Coroutine c)
		{
			if (c != null)
			{
				c.m_bDone = true;
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, owner) && c.m_Routine == routine)
				{
					c.m_bDone = true;
				}
			}
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName)
				{
					c.m_bDone = true;
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, owner))
				{
					c.m_bDone = true;
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
		{
			InvokeEntry e = new InvokeEntry();
			e.m_Owner = owner;
			e.m_Method = method;
			e.m_Due = Time.s_Time + time;
			e.m_Rate = repeatRate;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (ReferenceEquals(e.m_Owner, owner) && (method == null || e.m_Method == method))
				{
					e.m_bCancelled = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (!e.m_bCancelled && ReferenceEquals(e.m_Owner, owner) && (method == null || e.m_Method == method))
				{
					return true;
				}
			}
			return false;
		}

		// Frame phase after the coroutines: the Invoke timers that are due (scaled time) on active objects; a
		// repeating one fires at most once a frame.
		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.m_bCancelled)
				{
					continue;
				}
				if (!e.m_Owner)
				{
					e.m_bCancelled = true;
					continue;
				}
				if (!e.m_Owner.m_GameObject.IsEffectivelyActive || Time.s_Time < e.m_Due - 1e-5)
				{
					continue;
				}
				if (e.m_Rate < 0)
				{
					e.m_bCancelled = true;
				}
				else
				{
					e.m_Due += e.m_Rate;
				}
				CoreMessages.CallByName(e.m_Owner, e.m_Method);
			}
			s_Invokes.RemoveAll(IsCancelled);
		}

		static bool IsCancelled(InvokeEntry e)
		{
			return e.m_bCancelled;
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_Coroutines)
			{
				c.m_bDone = true;
			}
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_EndOfFramePass = 0;
		}
	}
}
