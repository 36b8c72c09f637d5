// Stand-in for the Unity engine: the player loop. Not a Unity type: the host (example/) and the tests drive the
// game with it. Frames run at a fixed step of game time (FrameTime); nothing ever waits for real time. Within a
// frame: Start for components enabled since the last Start phase, Update, coroutines, Invoke timers, LateUpdate,
// end-of-frame coroutines, then the objects destroyed with Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		struct PendingDestroy
		{
			public Object m_Object;
			public double m_Due;
		}

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Component> s_PendingStart = new List<Component>();
		static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();

		// Game time of one frame, in seconds.
		public static float FrameTime { get; set; } = 1f / 30f;

		// Reset, then every static method marked [RuntimeInitializeOnLoadMethod] in the assemblies (BeforeSceneLoad
		// and earlier load types first, then AfterSceneLoad). With no assembly given: every loaded assembly that
		// references this one.
		public static void Start(params Assembly[] assemblies)
		{
			Reset();
			if (assemblies == null || assemblies.Length == 0)
			{
				assemblies = AssembliesUsingEngine();
			}
			List<MethodInfo> methods = new List<MethodInfo>();
			List<int> orders = new List<int>();
			foreach (Assembly a in assemblies)
			{
				foreach (Type t in TypesOf(a))
				{
					if (t.ContainsGenericParameters)
					{
						continue;
					}
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>(false);
						if (attr != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
						{
							methods.Add(m);
							orders.Add(LoadOrder(attr.loadType));
						}
					}
				}
			}
			for (int order = 0; order <= 4; order++)
			{
				for (int i = 0; i < methods.Count; i++)
				{
					if (orders[i] != order)
					{
						continue;
					}
					try
					{
						methods[i].Invoke(null, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException ?? e);
					}
				}
			}
		}

		static int LoadOrder(RuntimeInitializeLoadType type)
		{
			switch (type)
			{
				case RuntimeInitializeLoadType.SubsystemRegistration:
					return 0;
				case RuntimeInitializeLoadType.AfterAssembliesLoaded:
					return 1;
				case RuntimeInitializeLoadType.BeforeSplashScreen:
					return 2;
				case RuntimeInitializeLoadType.BeforeSceneLoad:
					return 3;
				default:
					return 4;
			}
		}

		static Type[] TypesOf(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				List<Type> types = new List<Type>();
				foreach (Type t in e.Types)
				{
					if (t != null)
					{
						types.Add(t);
					}
				}
				return types.ToArray();
			}
		}

		static Assembly[] AssembliesUsingEngine()
		{
			Assembly engine = typeof(Engine).Assembly;
			string engineName = engine.GetName().Name;
			List<Assembly> result = new List<Assembly>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a == engine)
				{
					result.Add(a);
					continue;
				}
				foreach (AssemblyName n in a.GetReferencedAssemblies())
				{
					if (n.Name == engineName)
					{
						result.Add(a);
						break;
					}
				}
			}
			return result.ToArray();
		}

		// One frame of FrameTime game time.
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			RunStarts();
			RunUpdates(false);
			CoreScheduler.RunCoroutines();
			CoreScheduler.RunInvokes();
			RunUpdates(true);
			CoreScheduler.RunEndOfFrame();
			RunDestroys();
			s_GameObjects.RemoveAll(IsDestroyedObject);
			s_Components.RemoveAll(IsDestroyedComponent);
			try
			{
				PlayerPrefs.Flush();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			Input.EndFrame();
		}

		// Frames until that much unscaled game time has passed (at least one frame).
		public static void Run(float seconds)
		{
			double start = Time.s_UnscaledTime;
			do
			{
				Frame();
			}
			while (Time.s_UnscaledTime - start < seconds - 1e-6);
		}

		// One tap: a touch that begins at the screen centre for one frame.
		public static void Touch()
		{
			UnityEngine.Touch t = new UnityEngine.Touch();
			t.fingerId = 0;
			t.phase = TouchPhase.Began;
			t.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
			t.rawPosition = t.position;
			t.tapCount = 1;
			SetTouches(t);
			Frame();
		}

		// The back key: GetKeyDown(KeyCode.Escape) for one frame.
		public static void Escape()
		{
			Input.SetNextKey(KeyCode.Escape);
			Frame();
		}

		// The touches that the next frame sees (Input.touchCount / GetTouch).
		public static void SetTouches(params UnityEngine.Touch[] touches)
		{
			Input.SetNextTouches(touches);
		}

		// The message (public or not) to every live component on an active object that has had its Awake.
		public static void SendToAll(string message, params object[] args)
		{
			if (args == null)
			{
				args = new object[0];
			}
			foreach (Component c in s_Components.ToArray())
			{
				if (c.m_bDestroyed || !c.m_bAwoken || c is Transform || !c.m_GameObject.IsEffectivelyActive)
				{
					continue;
				}
				MethodInfo m = CoreMessages.Find(c.GetType(), message, args.Length);
				if (m != null)
				{
					CoreMessages.Call(c, m, args);
				}
			}
		}

		// As Unity quits: OnApplicationQuit to every component, then every object is destroyed (OnDisable /
		// OnDestroy), then PlayerPrefs are written.
		public static void Quit()
		{
			SendToAll("OnApplicationQuit");
			DestroyAll();
			PlayerPrefs.Save();
		}

		// Destroys every object at once (OnDisable / OnDestroy for the live ones), prefab assets included, and
		// clears time, input, screen size, coroutines, Invoke timers and the PlayerPrefs cache (written first if
		// changed).
		public static void Reset()
		{
			DestroyAll();
			s_GameObjects.Clear();
			s_Components.Clear();
			s_PendingStart.Clear();
			s_PendingDestroy.Clear();
			CoreScheduler.Clear();
			Time.Reset();
			Input.Reset();
			try
			{
				PlayerPrefs.ResetCache();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void DestroyAll()
		{
			for (int pass = 0; pass < 4; pass++)
			{
				List<GameObject> roots = new List<GameObject>();
				foreach (GameObject g in s_GameObjects)
				{
					if (!g.m_bDestroyed && g.m_Transform.m_Parent == null)
					{
						roots.Add(g);
					}
				}
				if (roots.Count == 0)
				{
					break;
				}
				foreach (GameObject g in roots)
				{
					try
					{
						g.DestroyNow();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		// As the native side's UnitySendMessage: the live active GameObject of that name gets the message.
		public static void SendMessage(string objectName, string method, string arg)
		{
			GameObject g = GameObject.Find(objectName);
			if (g == null)
			{
				Debug.LogWarning("SendMessage: object " + objectName + " not found");
				return;
			}
			g.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
		}

		// A prefab asset: it and everything put under it get no messages and are never found; Instantiate makes
		// live copies.
		public static GameObject NewPrefab(string name)
		{
			GameObject g = new GameObject(name);
			g.m_bIsAsset = true;
			return g;
		}

		// Every live GameObject (not destroyed, not part of a prefab asset), active or not, in creation order.
		public static GameObject[] AllLiveGameObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject g in s_GameObjects)
			{
				if (g.IsLive)
				{
					result.Add(g);
				}
			}
			return result.ToArray();
		}

		// ---- internals ----

		internal static void Register(GameObject g)
		{
			s_GameObjects.Add(g);
		}

		internal static void Register(Component c)
		{
			s_Components.Add(c);
		}

		static bool IsDestroyedObject(GameObject g)
		{
			return g.m_bDestroyed;
		}

		static bool IsDestroyedComponent(Component c)
		{
			return c.m_bDestroyed;
		}

		// Live objects of that type (GameObjects or components) on objects active in the hierarchy.
		internal static List<Object> FindLive(Type type, bool includeInactive, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				foreach (GameObject g in s_GameObjects)
				{
					if (g.IsLive && (includeInactive || g.activeInHierarchy))
					{
						result.Add(g);
						if (firstOnly)
						{
							return result;
						}
					}
				}
			}
			foreach (Component c in s_Components)
			{
				if (!c.m_bDestroyed && type.IsInstanceOfType(c) && c.m_GameObject.IsLive && (includeInactive || c.m_GameObject.activeInHierarchy))
				{
					result.Add(c);
					if (firstOnly)
					{
						return result;
					}
				}
			}
			return result;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			PendingDestroy p;
			p.m_Object = obj;
			p.m_Due = Time.s_Time + Math.Max(0f, delay);
			s_PendingDestroy.Add(p);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject)
			{
				((GameObject)obj).DestroyNow();
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component)
			{
				((Component)obj).DestroyComponentNow();
			}
			else if ((object)obj != null)
			{
				obj.m_bDestroyed = true;
			}
		}

		static void RunStarts()
		{
			// Components enabled during this phase start in it too.
			for (int i = 0; i < s_PendingStart.Count; i++)
			{
				Component c = s_PendingStart[i];
				c.m_bStartQueued = false;
				if (c.m_bDestroyed || c.m_bStarted || !c.m_bEnabledState)
				{
					continue;
				}
				c.m_bStarted = true;
				CoreMessages.CallStart(c);
			}
			s_PendingStart.Clear();
		}

		static void RunUpdates(bool late)
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (c.m_bDestroyed || !c.m_bStarted || !c.m_bEnabledState)
				{
					continue;
				}
				CoreMessageSet set = CoreMessages.SetFor(c);
				MethodInfo m = late ? set.m_LateUpdate : set.m_Update;
				if (m != null)
				{
					CoreMessages.Call(c, m, null);
				}
			}
		}

		static void RunDestroys()
		{
			List<PendingDestroy> keep = new List<PendingDestroy>();
			for (int i = 0; i < s_PendingDestroy.Count; i++)
			{
				PendingDestroy p = s_PendingDestroy[i];
				if (p.m_Due > Time.s_Time + 1e-5)
				{
					keep.Add(p);
					continue;
				}
				try
				{
					DestroyNow(p.m_Object);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			s_PendingDestroy.Clear();
			s_PendingDestroy.AddRange(keep);
		}
	}
}
