// Stands in for UnityEngine.ParticleSystem. State only: no particles are made or drawn.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		// Unity's default rate, particles per second.
		[SerializeField]
		private float m_EmissionRate = 10f;

		private bool m_IsPlaying;

		public float emissionRate
		{
			get { return m_EmissionRate; }
			set { m_EmissionRate = value; }
		}

		public bool isPlaying
		{
			get { return m_IsPlaying; }
		}

		public void Play()
		{
			m_IsPlaying = true;
		}
	}
}
