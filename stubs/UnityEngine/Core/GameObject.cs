// Stand-in for the Unity engine: GameObject (components, activation, tags, Find, SendMessage). A GameObject under
// a prefab asset root (Engine.NewPrefab) is not live: it gets no messages and no Find sees it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// The GameObject whose component is being constructed (read by the Component constructor).
		internal static GameObject s_Constructing;

		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_bActiveSelf = true;
		// Root of a prefab asset: it and everything under it is not live.
		internal bool m_bIsAsset;
		// Root of an Instantiate clone still being built: not live until it is complete.
		internal bool m_bSuspended;
		// A placeholder made for a serialized reference: a child that childCount / GetChild / sibling indexes skip.
		internal bool m_bHiddenChild;
		internal bool m_bDestroying;
		internal string m_Tag = "Untagged";
		internal int m_Layer;

		public GameObject() : this("New Game Object", false, false)
		{
		}

		public GameObject(string name) : this(name, false, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false, false)
		{
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
		}

		internal GameObject(string name, bool rectTransform, bool suspended)
		{
			m_Name = name ?? "";
			m_bSuspended = suspended;
			m_Transform = (Transform)NewComponent(this, rectTransform ? typeof(RectTransform) : typeof(Transform));
			m_Transform.m_bAwoken = true;
			m_Transform.m_bStarted = true;
			m_Components.Add(m_Transform);
			Engine.Register(this);
			Engine.Register(m_Transform);
		}

		internal static Component NewComponent(GameObject go, Type t)
		{
			GameObject previous = s_Constructing;
			s_Constructing = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(t, true);
				c.m_GameObject = go;
				return c;
			}
			finally
			{
				s_Constructing = previous;
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; g != null; g = g.ParentObject)
				{
					if (!g.m_bActiveSelf || g.m_bDestroyed)
					{
						return false;
					}
				}
				return true;
			}
		}

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		internal GameObject ParentObject
		{
			get { return m_Transform.m_Parent == null ? null : m_Transform.m_Parent.m_GameObject; }
		}

		// Not destroyed, not part of a prefab asset, not a clone under construction.
		internal bool IsLive
		{
			get
			{
				for (GameObject g = this; g != null; g = g.ParentObject)
				{
					if (g.m_bDestroyed || g.m_bIsAsset || g.m_bSuspended)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Live and active in the hierarchy: the state in which components get messages.
		internal bool IsEffectivelyActive
		{
			get
			{
				for (GameObject g = this; g != null; g = g.ParentObject)
				{
					if (!g.m_bActiveSelf || g.m_bDestroyed || g.m_bDestroying || g.m_bIsAsset || g.m_bSuspended)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_bDestroyed || m_bActiveSelf == value)
			{
				return;
			}
			m_bActiveSelf = value;
			RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_bDestroyed)
			{
				return null;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add " + (componentType == null ? "null" : componentType.FullName) + " to '" + m_Name + "'");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return m_Transform;
			}
			if (componentType == typeof(RectTransform))
			{
				return m_Transform as RectTransform ?? ReplaceWithRectTransform();
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				AddRequired(req.m_Type0);
				AddRequired(req.m_Type1);
				AddRequired(req.m_Type2);
			}
			Component c = AddComponentRaw(componentType);
			if (c == null)
			{
				return null;
			}
			CoreSerializer.FillNew(c);
			CoreMessages.Refresh(c);
			return c;
		}

		void AddRequired(Type t)
		{
			if (t != null && !t.IsAbstract && GetComponent(t) == null)
			{
				AddComponent(t);
			}
		}

		// Creates and registers a component without placeholders or messages.
		internal Component AddComponentRaw(Type t)
		{
			Component c;
			try
			{
				c = NewComponent(this, t);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			m_Components.Add(c);
			Engine.Register(c);
			return c;
		}

		// As Unity does: the Transform becomes a RectTransform, keeping parent, sibling place and children.
		RectTransform ReplaceWithRectTransform()
		{
			Transform old = m_Transform;
			Vector3 localPosition = old.localPosition;
			RectTransform rt = (RectTransform)NewComponent(this, typeof(RectTransform));
			rt.m_bAwoken = true;
			rt.m_bStarted = true;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
			{
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			rt.m_Children = old.m_Children;
			foreach (Transform child in rt.m_Children)
			{
				child.m_Parent = rt;
			}
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			m_Transform = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			rt.localPosition = localPosition;
			old.m_Children = new List<Transform>();
			old.m_Parent = null;
			old.m_bDestroyed = true;
			Engine.Register(rt);
			return rt;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found && !c.m_bDestroyed)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> results = new List<T>();
			GetComponents<T>(results);
			return results.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components)
			{
				if (c is T found && !c.m_bDestroyed)
				{
					results.Add(found);
				}
			}
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> results = new List<Component>();
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
				{
					results.Add(c);
				}
			}
			return results.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		// Depth first, this object first; only objects active in the hierarchy unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> results = new List<T>();
			CollectInChildren(this, includeInactive, results, true);
			return results.Count > 0 ? results[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> results = new List<T>();
			CollectInChildren(this, includeInactive, results, false);
			return results.ToArray();
		}

		static bool CollectInChildren<T>(GameObject g, bool includeInactive, List<T> results, bool firstOnly)
		{
			if (includeInactive || g.activeInHierarchy)
			{
				foreach (Component c in g.m_Components)
				{
					if (c is T found && !c.m_bDestroyed)
					{
						results.Add(found);
						if (firstOnly)
						{
							return true;
						}
					}
				}
			}
			foreach (Transform child in g.m_Transform.m_Children)
			{
				if (CollectInChildren(child.m_GameObject, includeInactive, results, firstOnly) && firstOnly)
				{
					return true;
				}
			}
			return false;
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (GameObject g = this; g != null; g = g.ParentObject)
			{
				if (includeInactive || g.activeInHierarchy)
				{
					foreach (Component c in g.m_Components)
					{
						if (c is T found && !c.m_bDestroyed)
						{
							return found;
						}
					}
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, value, true, options);
		}

		// Calls the method on every MonoBehaviour of this object (disabled ones too); inactive objects get nothing.
		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (IsEffectivelyActive)
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_bDestroyed && CoreMessages.Send(c, methodName, value, hasValue))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// The first live, active object with that name; "a/b" names a path ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in Engine.s_GameObjects)
			{
				if (!g.m_bDestroyed && g.IsEffectivelyActive && MatchesPath(g, parts, rooted))
				{
					return g;
				}
			}
			return null;
		}

		static bool MatchesPath(GameObject g, string[] parts, bool rooted)
		{
			Transform t = g.m_Transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.m_GameObject.m_Name != parts[i])
				{
					return false;
				}
				t = t.m_Parent;
			}
			return !rooted || t == null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> results = new List<GameObject>();
			foreach (GameObject g in Engine.s_GameObjects)
			{
				if (!g.m_bDestroyed && g.m_Tag == tag && g.IsEffectivelyActive)
				{
					results.Add(g);
				}
			}
			return results.ToArray();
		}

		internal static void CollectTree(GameObject root, List<GameObject> list)
		{
			list.Add(root);
			foreach (Transform child in root.m_Transform.m_Children.ToArray())
			{
				CollectTree(child.m_GameObject, list);
			}
		}

		// After a change of activation, parent, asset state or destruction: every component in the subtree gets
		// the messages that its new state calls for.
		internal static void RefreshTree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			CollectTree(root, list);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is Transform))
					{
						CoreMessages.Refresh(c);
					}
				}
			}
		}

		// OnDisable for what was enabled, then OnDestroy for every component that had its Awake, children included;
		// then the objects are gone.
		internal void DestroyNow()
		{
			if (m_bDestroyed || m_bDestroying)
			{
				return;
			}
			m_bDestroying = true;
			RefreshTree(this);
			List<GameObject> list = new List<GameObject>();
			CollectTree(this, list);
			foreach (GameObject g in list)
			{
				g.m_bDestroying = true;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is Transform))
					{
						c.DestroyComponentNow();
					}
				}
			}
			// Again, for what the messages added meanwhile.
			list.Clear();
			CollectTree(this, list);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is Transform))
					{
						c.DestroyComponentNow();
					}
				}
				g.m_Transform.m_bDestroyed = true;
				g.m_Components.Clear();
				g.m_bDestroyed = true;
			}
			if (m_Transform.m_Parent != null)
			{
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
			}
		}
	}
}
