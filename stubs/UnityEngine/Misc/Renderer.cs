// Stands in for UnityEngine.Renderer and UnityEngine.MeshRenderer. State only: the material,
// shadow settings and property block are kept; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private Material m_Material;
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField]
		private bool m_ReceiveShadows = true;

		// The copy that the material getter made for this renderer.
		private Material m_OwnInstance;
		private readonly MaterialPropertyBlock m_PropertyBlock = new MaterialPropertyBlock();

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		// As in Unity: reading gives this renderer its own copy of the shared material (made once,
		// then reused while it stays assigned); writing assigns the material as it is.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					return null;
				}
				if (m_OwnInstance == null || m_Material != m_OwnInstance)
				{
					m_OwnInstance = new Material(m_Material);
					m_OwnInstance.name = m_Material.name + " (Instance)";
					m_Material = m_OwnInstance;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
			}
		}

		public ShadowCastingMode shadowCastingMode
		{
			get { return m_CastShadows; }
			set { m_CastShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_ReceiveShadows; }
			set { m_ReceiveShadows = value; }
		}

		// Copies this renderer's property values into the given block.
		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.CopyFrom(m_PropertyBlock);
		}

		// Keeps a copy of the block's values for this renderer.
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null)
			{
				m_PropertyBlock.CopyFrom(new MaterialPropertyBlock());
				return;
			}
			m_PropertyBlock.CopyFrom(properties);
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
