// Stands in for UnityEngine.Camera. State only: the settings are kept, Render() draws nothing.
namespace UnityEngine
{
	/// <summary>
	/// Keeps camera settings only; Render draws nothing here, whereas Unity's Camera.Render renders
	/// the view.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		private DepthTextureMode m_DepthTextureMode = DepthTextureMode.None;
		private RenderTexture m_TargetTexture;
		private bool m_ForceIntoRenderTexture;
		private float m_FieldOfView = 60f;

		public CameraClearFlags clearFlags
		{
			get { return m_ClearFlags; }
			set { m_ClearFlags = value; }
		}

		public DepthTextureMode depthTextureMode
		{
			get { return m_DepthTextureMode; }
			set { m_DepthTextureMode = value; }
		}

		public RenderTexture targetTexture
		{
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		public bool forceIntoRenderTexture
		{
			get { return m_ForceIntoRenderTexture; }
			set { m_ForceIntoRenderTexture = value; }
		}

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		// Nothing is drawn.
		public void Render()
		{
		}
	}
}
