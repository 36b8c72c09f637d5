// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, and the script messages (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy, SendMessage, Invoke), found by reflection (private included,
// the most derived declaration wins) and cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>
	/// Unlike Unity's Component, this class declares no tag, CompareTag, SendMessage or
	/// BroadcastMessage.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_bAwoken;
		internal bool m_bEnabledState;
		internal bool m_bStarted;
		internal bool m_bStartQueued;
		internal bool m_bDestroying;
		internal CoreMessageSet m_Messages;

		public Component()
		{
			// AddComponent sets the GameObject before the constructor runs, so constructors can reach it.
			m_GameObject = GameObject.s_Constructing;
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }

		internal override string GetObjectName()
		{
			return m_GameObject != null ? m_GameObject.m_Name : m_Name;
		}

		internal override void SetObjectName(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.m_Name = value ?? "";
			}
			else
			{
				m_Name = value ?? "";
			}
		}

		internal virtual bool IsEnabledFlag { get { return true; } }

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return m_GameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInParent<T>(includeInactive);
		}

		// OnDisable (if enabled), OnDestroy (if it had its Awake), then gone from its GameObject.
		internal void DestroyComponentNow()
		{
			if (m_bDestroyed || m_bDestroying)
			{
				return;
			}
			m_bDestroying = true;
			CoreMessageSet set = CoreMessages.SetFor(this);
			if (m_bEnabledState)
			{
				m_bEnabledState = false;
				CoreMessages.Call(this, set.m_OnDisable, null);
			}
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
			{
				CoreScheduler.StopAll(mb);
				CoreScheduler.CancelInvoke(mb, null);
			}
			if (m_bAwoken)
			{
				CoreMessages.Call(this, set.m_OnDestroy, null);
			}
			m_bDestroyed = true;
			if (m_GameObject != null)
			{
				m_GameObject.m_Components.Remove(this);
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
				{
					return;
				}
				m_bEnabled = value;
				CoreMessages.Refresh(this);
			}
		}

		internal override bool IsEnabledFlag { get { return m_bEnabled; } }
	}

	/// <summary>
	/// Unlike Unity's MonoBehaviour, this class declares no IsInvoking or print.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!CanStartCoroutine())
			{
				return null;
			}
			return CoreScheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!CanStartCoroutine())
			{
				return null;
			}
			MethodInfo m = CoreMessages.FindForArgument(GetType(), methodName, value, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = CoreMessages.Call(this, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
			return routine == null ? null : CoreScheduler.Start(this, routine, methodName);
		}

		bool CanStartCoroutine()
		{
			if (m_bDestroyed || m_GameObject == null || !m_GameObject.IsEffectivelyActive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return false;
			}
			return true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoreScheduler.Stop(this, routine);
		}

		/// <summary>
		/// Stops the coroutine whichever behaviour started it; in Unity a coroutine has to be
		/// stopped through the MonoBehaviour that started it.
		/// </summary>
		public void StopCoroutine(Coroutine routine)
		{
			CoreScheduler.Stop(routine);
		}

		public void StopCoroutine(string methodName)
		{
			CoreScheduler.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			CoreScheduler.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			CoreScheduler.Invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (repeatRate <= 0.00001f)
			{
				Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
				return;
			}
			CoreScheduler.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			CoreScheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			CoreScheduler.CancelInvoke(this, methodName);
		}

	}

	internal sealed class CoreMessageSet
	{
		internal MethodInfo m_Awake;
		internal MethodInfo m_OnEnable;
		internal MethodInfo m_OnDisable;
		internal MethodInfo m_Start;
		internal MethodInfo m_Update;
		internal MethodInfo m_LateUpdate;
		internal MethodInfo m_OnDestroy;
	}

	internal static class CoreMessages
	{
		static readonly Dictionary<Type, CoreMessageSet> s_Sets = new Dictionary<Type, CoreMessageSet>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		const BindingFlags c_Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The engine's own base classes hold no messages of the game.
		internal static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		internal static CoreMessageSet SetFor(Component c)
		{
			if (c.m_Messages == null)
			{
				Type t = c.GetType();
				CoreMessageSet set;
				if (!s_Sets.TryGetValue(t, out set))
				{
					set = new CoreMessageSet();
					set.m_Awake = Find(t, "Awake", 0);
					set.m_OnEnable = Find(t, "OnEnable", 0);
					set.m_OnDisable = Find(t, "OnDisable", 0);
					set.m_Start = Find(t, "Start", 0);
					set.m_Update = Find(t, "Update", 0);
					set.m_LateUpdate = Find(t, "LateUpdate", 0);
					set.m_OnDestroy = Find(t, "OnDestroy", 0);
					s_Sets[t] = set;
				}
				c.m_Messages = set;
			}
			return c.m_Messages;
		}

		internal static MethodInfo Find(Type t, string name, int paramCount)
		{
			MethodInfo m;
			if (!s_Methods.TryGetValue((t, name, paramCount), out m))
			{
				m = Search(t, name, paramCount);
				s_Methods[(t, name, paramCount)] = m;
			}
			return m;
		}

		static MethodInfo Search(Type t, string name, int paramCount)
		{
			for (Type k = t; k != null && !IsEngineBase(k); k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(c_Declared))
				{
					if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
					{
						return m;
					}
				}
			}
			return null;
		}

		// A method for SendMessage / StartCoroutine(string): one that takes the value, or one without parameters.
		internal static MethodInfo FindForArgument(Type t, string name, object value, bool hasValue)
		{
			MethodInfo zero = null;
			MethodInfo one = null;
			for (Type k = t; k != null && !IsEngineBase(k); k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(c_Declared))
				{
					if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && zero == null)
					{
						zero = m;
					}
					else if (ps.Length == 1 && one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
					{
						one = m;
					}
				}
			}
			return hasValue ? (one ?? zero) : (zero ?? one);
		}

		// Calls a message; an exception inside it is logged and the loop goes on.
		internal static object Call(Component c, MethodInfo m, object[] args)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static bool Send(Component c, string name, object value, bool hasValue)
		{
			MethodInfo m = FindForArgument(c.GetType(), name, value, hasValue);
			if (m == null)
			{
				return false;
			}
			Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			return true;
		}

		internal static void CallByName(MonoBehaviour mb, string method)
		{
			MethodInfo m = Find(mb.GetType(), method, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			Call(mb, m, null);
		}

		internal static void CallStart(Component c)
		{
			MethodInfo m = SetFor(c).m_Start;
			if (m == null)
			{
				return;
			}
			IEnumerator routine = Call(c, m, null) as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			if (routine != null && mb != null && !mb.m_bDestroyed && mb.m_GameObject.IsEffectivelyActive)
			{
				CoreScheduler.Start(mb, routine, null);
			}
		}

		// Brings a component's messages in line with its state: Awake when its object is first active in the
		// hierarchy, OnEnable/OnDisable when "active and enabled" changes, coroutines stopped on deactivation.
		// Each step re-reads the state, since a message may change it.
		internal static void Refresh(Component c)
		{
			if (c.m_bDestroyed || c.m_GameObject == null)
			{
				return;
			}
			GameObject go = c.m_GameObject;
			CoreMessageSet set = SetFor(c);
			if (!go.IsEffectivelyActive)
			{
				if (c.m_bEnabledState)
				{
					c.m_bEnabledState = false;
					Call(c, set.m_OnDisable, null);
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					CoreScheduler.StopAll(mb);
				}
				return;
			}
			if (!c.m_bAwoken)
			{
				c.m_bAwoken = true;
				Call(c, set.m_Awake, null);
				if (c.m_bDestroyed || !go.IsEffectivelyActive)
				{
					return;
				}
			}
			bool want = c.IsEnabledFlag;
			if (want && !c.m_bEnabledState)
			{
				c.m_bEnabledState = true;
				if (!c.m_bStarted && !c.m_bStartQueued)
				{
					if (set.m_Start == null && set.m_Update == null && set.m_LateUpdate == null)
					{
						c.m_bStarted = true;
					}
					else
					{
						c.m_bStartQueued = true;
						Engine.s_PendingStart.Add(c);
					}
				}
				Call(c, set.m_OnEnable, null);
			}
			else if (!want && c.m_bEnabledState)
			{
				c.m_bEnabledState = false;
				Call(c, set.m_OnDisable, null);
			}
		}
	}
}
