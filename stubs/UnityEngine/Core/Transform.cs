// Stand-in for the Unity engine: Transform and RectTransform. The hierarchy (parent, children, sibling order,
// Find) is real; positions, rotations and scales are stored values combined up the parents (nothing is drawn).
// A RectTransform keeps anchors, pivot, size and anchored position; its rect follows the parent's rect (the screen
// for a root).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		protected Transform()
		{
		}

		internal virtual Vector3 GetLocalPosition()
		{
			return m_LocalPosition;
		}

		internal virtual void SetLocalPosition(Vector3 value)
		{
			m_LocalPosition = value;
		}

		internal virtual void CopyFrom(Transform source)
		{
			m_LocalPosition = source.m_LocalPosition;
			m_LocalRotation = source.m_LocalRotation;
			m_LocalScale = source.m_LocalScale;
		}

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition()); }
			set { SetLocalPosition(m_Parent == null ? value : m_Parent.InverseTransformPoint(value)); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 up
		{
			get { return rotation * V(0f, 1f, 0f); }
			set { rotation = FromToRotation(V(0f, 1f, 0f), value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + GetLocalPosition();
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - GetLocalPosition()), m_LocalScale);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (m_bDestroyed || m_GameObject == null || m_GameObject.m_bDestroyed)
			{
				return;
			}
			if ((object)p != null && (p.m_bDestroyed || p.IsChildOf(this)))
			{
				Debug.LogError("SetParent: '" + name + "' cannot be put under '" + p.name + "'");
				return;
			}
			m_GameObject.m_bHiddenChild = false;
			if (ReferenceEquals(p, m_Parent))
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			AttachRaw(p);
			if (worldPositionStays)
			{
				rotation = worldRotation;
				position = worldPosition;
				m_LocalScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
			}
			GameObject.RefreshTree(m_GameObject);
		}

		// Moves this transform under p (last child) with no messages and no change of local values.
		internal void AttachRaw(Transform p)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
			}
		}

		/// <summary>
		/// Children flagged as hidden are left out here, so childCount, GetChild, GetSiblingIndex,
		/// SetSiblingIndex and enumeration skip them, unlike Unity, where every child of the
		/// transform is counted and enumerated.
		/// </summary>
		List<Transform> VisibleChildren()
		{
			List<Transform> list = new List<Transform>(m_Children.Count);
			foreach (Transform t in m_Children)
			{
				if (!t.m_GameObject.m_bHiddenChild)
				{
					list.Add(t);
				}
			}
			return list;
		}

		public int childCount { get { return VisibleChildren().Count; } }

		public Transform GetChild(int index)
		{
			List<Transform> list = VisibleChildren();
			if (index < 0 || index >= list.Count)
			{
				// This stub throws ArgumentOutOfRangeException, unlike Unity, which throws a
				// UnityException with this message.
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			}
			return list[index];
		}

		public int GetSiblingIndex()
		{
			if (m_Parent == null)
			{
				// A root transform always reports 0 in this stub, and SetSiblingIndex on a root
				// does nothing, unlike Unity, where root objects keep their own order among the
				// scene's roots.
				return 0;
			}
			int index = m_Parent.VisibleChildren().IndexOf(this);
			return index >= 0 ? index : m_Parent.m_Children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
			{
				return;
			}
			List<Transform> all = m_Parent.m_Children;
			all.Remove(this);
			List<Transform> visible = m_Parent.VisibleChildren();
			if (index < 0)
			{
				index = 0;
			}
			if (index >= visible.Count)
			{
				all.Add(this);
			}
			else
			{
				all.Insert(all.IndexOf(visible[index]), this);
			}
		}

		// A direct child by name, or a path "a/b" of names down the children.
		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (!child.m_bDestroyed && child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return VisibleChildren().GetEnumerator();
		}

		// ---- vector and rotation arithmetic on the fields (x, y, z, w) ----

		internal static Vector3 V(float x, float y, float z)
		{
			return new Vector3(x, y, z);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return V(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		static Vector3 Normalize(Vector3 a)
		{
			float n = MathF.Sqrt(Dot(a, a));
			return n > 1e-8f ? V(a.x / n, a.y / n, a.z / n) : V(0f, 0f, 0f);
		}

		static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = Normalize(from);
			Vector3 b = Normalize(to);
			float d = Dot(a, b);
			if (d >= 1f - 1e-6f)
			{
				return Quaternion.identity;
			}
			if (d <= -1f + 1e-6f)
			{
				Vector3 axis = Vector3.Cross(V(1f, 0f, 0f), a);
				if (Dot(axis, axis) < 1e-6f)
				{
					axis = Vector3.Cross(V(0f, 1f, 0f), a);
				}
				axis = Normalize(axis);
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 c = Vector3.Cross(a, b);
			float w = 1f + d;
			float n = MathF.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z + w * w);
			return new Quaternion(c.x / n, c.y / n, c.z / n, w / n);
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		Vector2 m_AnchoredPosition = new Vector2(0f, 0f);

		RectTransform()
		{
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return m_AnchoredPosition; }
			set { m_AnchoredPosition = value; }
		}

		// In local space, with the pivot at the origin.
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 ParentSize()
		{
			RectTransform p = m_Parent as RectTransform;
			return p != null ? p.Size() : new Vector2(Screen.width, Screen.height);
		}

		Vector2 Size()
		{
			Vector2 parentSize = ParentSize();
			return new Vector2(m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y));
		}

		// Where anchoredPosition (0, 0) lies in the parent's space; the origin for a root.
		Vector2 AnchorReference()
		{
			RectTransform p = m_Parent as RectTransform;
			if (p == null)
			{
				return new Vector2(0f, 0f);
			}
			Vector2 ps = p.Size();
			float x = -p.m_Pivot.x * ps.x + ps.x * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x);
			float y = -p.m_Pivot.y * ps.y + ps.y * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
			return new Vector2(x, y);
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 a = AnchorReference();
			return V(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalPosition.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			Vector2 a = AnchorReference();
			m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
			m_LocalPosition.z = value.z;
		}

		internal override void CopyFrom(Transform source)
		{
			base.CopyFrom(source);
			RectTransform r = source as RectTransform;
			if (r != null)
			{
				m_AnchorMin = r.m_AnchorMin;
				m_AnchorMax = r.m_AnchorMax;
				m_Pivot = r.m_Pivot;
				m_SizeDelta = r.m_SizeDelta;
				m_AnchoredPosition = r.m_AnchoredPosition;
			}
		}
	}
}
