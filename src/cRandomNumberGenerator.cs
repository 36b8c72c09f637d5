/// <summary>
/// A small deterministic pseudo-random generator (Marsaglia's 32-bit xorshift): the same seed always
/// gives the same sequence, on every platform. RalsaTro.GetUniqueGameID draws the save-file key from
/// it, so the algorithm must never change.
/// </summary>
public class cRandomNumberGenerator
{
	// xorshift never leaves the all-zero state, so a zero seed is replaced by this value.
	const uint ZERO_SEED_REPLACEMENT = 0x9E3779B9u;

	uint m_State;

	public cRandomNumberGenerator(int seed)
	{
		m_State = (seed != 0) ? (uint)seed : ZERO_SEED_REPLACEMENT;
	}

	/// <summary>
	/// The next number of the sequence, from 0 to int.MaxValue.
	/// </summary>
	public int Random()
	{
		m_State ^= m_State << 13;
		m_State ^= m_State >> 17;
		m_State ^= m_State << 5;
		return (int)(m_State & 0x7FFFFFFFu);
	}
}
