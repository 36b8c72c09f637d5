// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object: identity, "a destroyed
// object equals null", Destroy (at the end of the frame), Instantiate (see CoreSerializer) and FindObjectsOfType
// (live objects active in the hierarchy, never prefab assets).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every object takes the next number from a static counter that starts at 1 as its instance
	/// ID, which also serves as its hash code. Equality, the != operator and the bool conversion
	/// all treat a destroyed object as null. Destroy and DestroyImmediate do nothing for a null or
	/// destroyed object; otherwise they queue the object with Engine or destroy it there at once.
	/// </summary>
	public class Object
	{
		static int s_NextInstanceID = 1;

		internal int m_InstanceID;
		internal bool m_bDestroyed;
		internal string m_Name = "";

		public Object()
		{
			m_InstanceID = NextInstanceID();
		}

		internal static int NextInstanceID()
		{
			return s_NextInstanceID++;
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return m_Name;
		}

		internal virtual void SetObjectName(string value)
		{
			m_Name = value ?? "";
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return Same(this, (Object)other);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.m_bDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			return Same(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Same(x, y);
		}

		static bool Same(Object x, Object y)
		{
			bool xNull = (object)x == null;
			bool yNull = (object)y == null;
			if (xNull && yNull)
			{
				return true;
			}
			if (yNull)
			{
				return x.m_bDestroyed;
			}
			if (xNull)
			{
				return y.m_bDestroyed;
			}
			return ReferenceEquals(x, y);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// At the end of the frame in which t seconds (scaled time) have passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				Engine.QueueDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
			{
				Engine.DestroyNow(obj);
			}
		}

		// There is one scene and nothing unloads it.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object Instantiate(Object original)
		{
			return CoreSerializer.Instantiate(original, null, false, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return CoreSerializer.Instantiate(original, parent, true, false, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<Object> found = Engine.FindLive(typeof(T), includeInactive, false);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType<T>(false);
		}

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
		{
			List<Object> found = Engine.FindLive(typeof(T), includeInactive, true);
			return found.Count > 0 ? (T)found[0] : null;
		}
	}
}
