/*
 * Stand-in for Unity's UnityEngine.Video.VideoPlayer. State only: Play marks the player as
 * playing, but no video is decoded or shown and no event fires.
 */
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		[SerializeField]
		private string m_Url = string.Empty;
		[SerializeField]
		private float m_TargetCameraAlpha = 1f;

		private bool m_bIsPlaying;

		public string url
		{
			get { return m_Url; }
			set { m_Url = value; }
		}

		public float targetCameraAlpha
		{
			get { return m_TargetCameraAlpha; }
			set { m_TargetCameraAlpha = value; }
		}

		public bool isPlaying
		{
			get { return m_bIsPlaying; }
		}

		public void Play()
		{
			m_bIsPlaying = true;
		}
	}
}
