// Stands in for UnityEngine.Mesh and UnityEngine.MeshFilter. The geometry is kept (and normals
// computed) but never drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];
		private int[] m_Triangles = new int[0];
		private Vector3[] m_Normals = new Vector3[0];

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
		}

		// Each vertex normal is the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i];
				int b = m_Triangles[i + 1];
				int c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]).normalized;
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			m_Normals = sums;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}
}
