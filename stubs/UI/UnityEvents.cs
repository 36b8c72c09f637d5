/*
 * Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and the UnityEvent classes
 * that UI components raise. Only runtime listeners (AddListener) exist; Invoke calls them in the
 * order they were added.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not part of the serialized event, as in Unity: they are kept by event
		// instance outside its fields, so the copy that Instantiate makes of an event starts with none.
		private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> ms_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		protected void AddCall(Delegate call)
		{
			ms_Calls.GetOrCreateValue(this).Add(call);
		}

		/// <summary>
		/// A copy of the listeners, so a listener may add or remove listeners while the event runs.
		/// </summary>
		protected Delegate[] GetCalls()
		{
			return ms_Calls.GetOrCreateValue(this).ToArray();
		}

		public void RemoveAllListeners()
		{
			ms_Calls.GetOrCreateValue(this).Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void Invoke()
		{
			foreach (Delegate l_Call in GetCalls())
			{
				((UnityAction)l_Call)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate l_Call in GetCalls())
			{
				((UnityAction<T0>)l_Call)(arg0);
			}
		}
	}
}
