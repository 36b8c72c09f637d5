// Stands in for the iOS haptic-feedback plugin (global class iOSHapticFeedback): there is no
// haptic hardware here, so haptics are unavailable and the calls do nothing.

public class iOSHapticFeedback
{
	private static iOSHapticFeedback m_Instance = new iOSHapticFeedback();

	public static iOSHapticFeedback Instance
	{
		get { return m_Instance; }
	}

	public bool GetCanUseHaptic()
	{
		return false;
	}

	public void SetWantUseHaptic(bool wantUseHaptic)
	{
	}
}
