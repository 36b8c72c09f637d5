// Stands in for UnityEngine.Animation and UnityEngine.AnimationClip (legacy animation). State only:
// nothing is animated; a played clip counts as playing for its length in game time.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField]
		private float m_Length = 0f;

		public AnimationClip()
		{
		}

		// Seconds; a placeholder clip is 0 long.
		public float length
		{
			get { return m_Length; }
		}

		// Would pose the object at the given time; there are no curves here.
		public void SampleAnimation(GameObject go, float time)
		{
		}
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField]
		private AnimationClip m_Animation;

		private AnimationClip m_Playing;
		private float m_PlayStartTime;

		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		public bool isPlaying
		{
			get { return m_Playing != null && Time.time < m_PlayStartTime + m_Playing.length; }
		}

		// Plays the default clip; false when there is none.
		public bool Play()
		{
			return StartClip(m_Animation);
		}

		// Plays the clip of that name; only the default clip is known here.
		public bool Play(string animation)
		{
			if (m_Animation == null || m_Animation.name != animation)
			{
				return false;
			}
			return StartClip(m_Animation);
		}

		private bool StartClip(AnimationClip animClip)
		{
			if (animClip == null)
			{
				return false;
			}
			m_Playing = animClip;
			m_PlayStartTime = Time.time;
			return true;
		}
	}
}
