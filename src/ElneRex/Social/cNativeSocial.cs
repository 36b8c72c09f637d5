namespace ElneRex.Social
{
	/// <summary>
	/// Holds the active native social agent: the cNativeSocialManager that called becomeAgent most
	/// recently.
	/// </summary>
	public static class cNativeSocial
	{
		static cNativeSocialManager ms_Agent;

		public static cNativeSocialManager Agent
		{
			get { return ms_Agent; }
		}

		public static void setAgent( cNativeSocialManager agent )
		{
			ms_Agent = agent;
		}
	}
}
