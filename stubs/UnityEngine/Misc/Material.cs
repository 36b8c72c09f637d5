// Stands in for UnityEngine.Material, UnityEngine.MaterialPropertyBlock and UnityEngine.Shader.
// State only: shader properties are kept in dictionaries by property id; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> s_PropertyIDs = new Dictionary<string, int>();

		internal Shader()
		{
		}

		// The same name always gives the same id; different names give different ids.
		public static int PropertyToID(string name)
		{
			lock (s_PropertyIDs)
			{
				int id;
				if (!s_PropertyIDs.TryGetValue(name, out id))
				{
					id = s_PropertyIDs.Count + 1;
					s_PropertyIDs[name] = id;
				}
				return id;
			}
		}
	}

	public class Material : Object
	{
		[SerializeField]
		private Shader m_Shader;

		private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

		internal Material()
		{
		}

		// A copy of the source's shader and property values (an empty material for null).
		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				m_Shader = source.m_Shader;
				foreach (KeyValuePair<int, float> pair in source.m_Floats)
				{
					m_Floats[pair.Key] = pair.Value;
				}
			}
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public void SetFloat(int nameID, float value)
		{
			m_Floats[nameID] = value;
		}

		// 0 for a property never set.
		public float GetFloat(int nameID)
		{
			float value;
			return m_Floats.TryGetValue(nameID, out value) ? value : 0f;
		}
	}

	public sealed class MaterialPropertyBlock
	{
		private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();

		public void SetFloat(int nameID, float value)
		{
			m_Floats[nameID] = value;
		}

		public void SetVector(int nameID, Vector4 value)
		{
			m_Vectors[nameID] = value;
		}

		public float GetFloat(int nameID)
		{
			float value;
			return m_Floats.TryGetValue(nameID, out value) ? value : 0f;
		}

		public Vector4 GetVector(int nameID)
		{
			Vector4 value;
			return m_Vectors.TryGetValue(nameID, out value) ? value : Vector4.zero;
		}

		// Replaces this block's values with the other's.
		internal void CopyFrom(MaterialPropertyBlock other)
		{
			m_Floats.Clear();
			m_Vectors.Clear();
			foreach (KeyValuePair<int, float> pair in other.m_Floats)
			{
				m_Floats[pair.Key] = pair.Value;
			}
			foreach (KeyValuePair<int, Vector4> pair in other.m_Vectors)
			{
				m_Vectors[pair.Key] = pair.Value;
			}
		}
	}
}
