// Stand-in for the Unity engine: what its serializer does for a running game. Instantiate copies a GameObject
// hierarchy with its components' field values (references into the copied hierarchy point at the copies, also
// inside arrays, lists and [Serializable] values), and a new component gets what a scene would hold for its
// serialized fields: blank placeholders for engine references (UnityEngine / TMPro types), empty arrays and lists,
// and instances of [Serializable] classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class CoreSerializer
	{
		const BindingFlags c_Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int c_MaxDepth = 12;

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_StructHasReferences = new Dictionary<Type, bool>();
		static readonly List<Type> s_Creating = new List<Type>();
		static int s_PlaceholderDepth;

		// Instance fields declared by t itself (not its bases).
		static FieldInfo[] DeclaredFields(Type t)
		{
			FieldInfo[] fields;
			if (!s_Fields.TryGetValue(t, out fields))
			{
				fields = t.GetFields(c_Declared);
				s_Fields[t] = fields;
			}
			return fields;
		}

		// The engine's own classes whose fields are engine state, not serialized data.
		static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
		}

		static bool IsEngineNamespace(Type t)
		{
			string ns = t.Namespace ?? "";
			return t.Assembly == typeof(Object).Assembly && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro");
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool setParent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).m_GameObject;
			}
			if (source == null)
			{
				return CloneAsset(original);
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> copied = new List<Component>();
			GameObject root = CloneTree(source, null, map, copied);
			root.m_Name = source.m_Name + "(Clone)";
			root.m_bHiddenChild = false;
			foreach (Component c in copied)
			{
				CopyComponent(c, (Component)map[c], map);
			}
			Transform rt = root.m_Transform;
			if (setParent && parent != null)
			{
				rt.AttachRaw(parent);
			}
			if (setPose)
			{
				rt.position = position;
				rt.rotation = rotation;
			}
			else if ((setParent && parent != null && worldStays) || (!setParent && source.m_Transform.m_Parent != null))
			{
				rt.rotation = source.m_Transform.rotation;
				rt.position = source.m_Transform.position;
			}
			root.m_bSuspended = false;
			GameObject.RefreshTree(root);
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : null;
		}

		// The copy of one object and its children, built "suspended" (not live) and without messages.
		static GameObject CloneTree(GameObject source, Transform parentCopy, Dictionary<object, object> map, List<Component> copied)
		{
			GameObject g = new GameObject(source.m_Name, source.m_Transform is RectTransform, parentCopy == null);
			g.m_bActiveSelf = source.m_bActiveSelf;
			g.m_Tag = source.m_Tag;
			g.m_Layer = source.m_Layer;
			g.m_bHiddenChild = source.m_bHiddenChild;
			map[source] = g;
			map[source.m_Transform] = g.m_Transform;
			if (parentCopy != null)
			{
				g.m_Transform.AttachRaw(parentCopy);
			}
			g.m_Transform.CopyFrom(source.m_Transform);
			foreach (Component c in source.m_Components.ToArray())
			{
				if (c is Transform || c.m_bDestroyed)
				{
					continue;
				}
				Component d = g.AddComponentRaw(c.GetType());
				if (d != null)
				{
					map[c] = d;
					copied.Add(c);
				}
			}
			foreach (Transform child in source.m_Transform.m_Children.ToArray())
			{
				if (!child.m_GameObject.m_bDestroyed)
				{
					CloneTree(child.m_GameObject, g.m_Transform, map, copied);
				}
			}
			return g;
		}

		static void CopyComponent(Component source, Component target, Dictionary<object, object> map)
		{
			if (source is Behaviour)
			{
				((Behaviour)target).m_bEnabled = ((Behaviour)source).m_bEnabled;
			}
			for (Type t = source.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in DeclaredFields(t))
				{
					// C# events are not serialized: the copy keeps no subscribers.
					if (t.GetEvent(f.Name, c_Declared) != null)
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), f.GetValue(target), map, 0));
				}
			}
		}

		// A copy of a field value: engine objects of the copied hierarchy become their copies (others stay shared),
		// arrays, lists, dictionaries, hash sets, [Serializable] and engine value classes are copied, delegates follow
		// their target's copy; any other object keeps what the new component's constructor made, or else is shared.
		static object CopyValue(object value, object fresh, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (value is Delegate)
			{
				return CopyDelegate((Delegate)value, map);
			}
			if (t.IsValueType)
			{
				if (!StructHasReferences(t) || depth > c_MaxDepth)
				{
					return value;
				}
				// value is a fresh box: its fields can be replaced in place.
				for (Type k = t; k != null && k != typeof(ValueType); k = k.BaseType)
				{
					foreach (FieldInfo f in DeclaredFields(k))
					{
						f.SetValue(value, CopyValue(f.GetValue(value), null, map, depth + 1));
					}
				}
				return value;
			}
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (depth > c_MaxDepth)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array a = (Array)value;
				if (a.Rank != 1)
				{
					return a.Clone();
				}
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[value] = copy;
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CopyValue(a.GetValue(i), null, map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t, list.Count);
				map[value] = copy;
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, null, map, depth + 1));
				}
				return copy;
			}
			if (value is YieldInstruction || value is CustomYieldInstruction)
			{
				// Coroutine handles and running requests are not serialized.
				return fresh;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) || IsEngineNamespace(t))
			{
				object copy = s_MemberwiseClone.Invoke(value, null);
				map[value] = copy;
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				{
					foreach (FieldInfo f in DeclaredFields(k))
					{
						f.SetValue(copy, CopyValue(f.GetValue(value), null, map, depth + 1));
					}
				}
				return copy;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
			{
				object copy = Activator.CreateInstance(t, value);
				map[value] = copy;
				return copy;
			}
			return fresh ?? value;
		}

		static object CopyDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate p = part;
				object target;
				if (part.Target != null && map.TryGetValue(part.Target, out target))
				{
					try
					{
						p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
					}
					catch (ArgumentException)
					{
					}
				}
				result = Delegate.Combine(result, p);
			}
			return result;
		}

		static bool StructHasReferences(Type t)
		{
			bool has;
			if (!s_StructHasReferences.TryGetValue(t, out has))
			{
				s_StructHasReferences[t] = false;
				foreach (FieldInfo f in DeclaredFields(t))
				{
					Type ft = f.FieldType;
					if (!ft.IsValueType || (!ft.IsPrimitive && !ft.IsEnum && ft != t && StructHasReferences(ft)))
					{
						has = true;
						break;
					}
				}
				s_StructHasReferences[t] = has;
			}
			return has;
		}

		// Instantiate of an asset that is not a GameObject or component (material, texture...): a copy of it.
		static Object CloneAsset(Object original)
		{
			Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
			copy.m_InstanceID = Object.NextInstanceID();
			copy.m_bDestroyed = false;
			copy.m_Name = original.m_Name + "(Clone)";
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			for (Type t = original.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in DeclaredFields(t))
				{
					object value = f.GetValue(original);
					f.SetValue(copy, CopyValue(value, value, map, 0));
				}
			}
			return copy;
		}

		// ---- what a scene holds for a new component's serialized fields ----

		internal static void FillNew(Component c)
		{
			if (s_PlaceholderDepth > 3)
			{
				return;
			}
			s_PlaceholderDepth++;
			try
			{
				for (Type t = c.GetType(); !IsEngineBase(t); t = t.BaseType)
				{
					foreach (FieldInfo f in DeclaredFields(t))
					{
						if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(c) != null)
						{
							continue;
						}
						object value;
						if (typeof(Object).IsAssignableFrom(f.FieldType))
						{
							value = f.IsDefined(typeof(HideInInspector), false) ? null : Placeholder(c, f.FieldType, f.Name);
						}
						else
						{
							value = DefaultValue(f.FieldType);
						}
						if (value != null)
						{
							f.SetValue(c, value);
						}
					}
				}
			}
			finally
			{
				s_PlaceholderDepth--;
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		// A blank stand-in for what the scene would reference: a child object named after the field (holding the
		// component asked for), or a new asset made with its parameterless constructor.
		static Object Placeholder(Component owner, Type type, string fieldName)
		{
			if (!IsEngineNamespace(type) || type.IsAbstract || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				return null;
			}
			if (type == typeof(GameObject))
			{
				return NewChild(owner, fieldName, false);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject child = NewChild(owner, fieldName, IsUIType(type));
				return type == typeof(Transform) ? child.m_Transform : child.AddComponent(type);
			}
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor == null)
			{
				return null;
			}
			try
			{
				Object asset = (Object)ctor.Invoke(null);
				asset.m_Name = fieldName;
				return asset;
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}

		// UI elements always sit on a RectTransform.
		static bool IsUIType(Type type)
		{
			string ns = type.Namespace ?? "";
			return ns == "UnityEngine.UI" || ns == "UnityEngine.EventSystems" || ns == "TMPro";
		}

		// Under a RectTransform owner, or for a UI element, the child has a RectTransform.
		static GameObject NewChild(Component owner, string name, bool rectTransform)
		{
			GameObject child = new GameObject(name, rectTransform || owner.m_GameObject.m_Transform is RectTransform, false);
			child.m_bHiddenChild = true;
			child.m_Transform.AttachRaw(owner.m_GameObject.m_Transform);
			return child;
		}

		// Empty arrays and lists, and new instances of [Serializable] classes (their own fields filled alike).
		static object DefaultValue(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType()) ? Array.CreateInstance(type.GetElementType(), 0) : null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableElement(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
			}
			if (!type.IsClass || type.IsAbstract || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type) || !type.IsDefined(typeof(SerializableAttribute), false) || s_Creating.Contains(type))
			{
				return null;
			}
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor == null)
			{
				return null;
			}
			s_Creating.Add(type);
			try
			{
				object o = ctor.Invoke(null);
				for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
				{
					foreach (FieldInfo f in DeclaredFields(k))
					{
						if (IsSerialized(f) && !f.FieldType.IsValueType && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null)
						{
							object v = DefaultValue(f.FieldType);
							if (v != null)
							{
								f.SetValue(o, v);
							}
						}
					}
				}
				return o;
			}
			catch (TargetInvocationException)
			{
				return null;
			}
			finally
			{
				s_Creating.Remove(type);
			}
		}

		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsValueType)
			{
				return !t.IsGenericType;
			}
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}
	}
}
