namespace ElneRex.Social
{
	/// <summary>
	/// The services a social player can have an account with. The names are used as keys in web
	/// requests (cSocialPlayer.GetConnectedServicesIDs).
	/// </summary>
	public enum eSocialType
	{
		SOCIAL_INVALID = -1,
		SOCIAL_SELF = 0,		// the local player on this install
		SOCIAL_NATIVE,			// the platform's sign-in service
	}
}
