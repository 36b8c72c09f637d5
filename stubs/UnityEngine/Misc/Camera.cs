// Stands in for UnityEngine.Camera. State only: the settings are kept, Render() draws nothing.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private float m_Depth;
		private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		private DepthTextureMode m_DepthTextureMode = DepthTextureMode.None;
		private RenderTexture m_TargetTexture;
		private bool m_ForceIntoRenderTexture;
		private float m_OrthographicSize = 5f;
		private float m_FieldOfView = 60f;

		// The first enabled camera on an active object tagged "MainCamera", else the first live
		// camera, else null.
		public static Camera main
		{
			get
			{
				Camera[] cameras = Object.FindObjectsOfType<Camera>();
				foreach (Camera cam in cameras)
				{
					if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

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

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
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
