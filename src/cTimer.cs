using UnityEngine;

/// <summary>
/// A repeating countdown on unscaled time (it runs while the game is paused). Update returns true
/// each time the duration has passed, then starts the next period.
/// </summary>
public class cTimer
{
	float m_fDuration;
	float m_fElapsed;

	public cTimer(float duration)
	{
		m_fDuration = duration;
		m_fElapsed = 0.0f;
	}

	public void ResetTimer()
	{
		m_fElapsed = 0.0f;
	}

	/// <summary>
	/// Call once a frame.
	/// </summary>
	public bool Update()
	{
		m_fElapsed += Time.unscaledDeltaTime;
		if (m_fElapsed >= m_fDuration)
		{
			m_fElapsed -= m_fDuration;
			if (m_fElapsed >= m_fDuration)
			{
				// A long frame fires once, not once per missed period.
				m_fElapsed = 0.0f;
			}
			return true;
		}
		return false;
	}
}
