public partial class cCrossPromoVideoDisplay
{
	/// <summary>
	/// Seconds between the start of the show animation and the first video.
	/// </summary>
	const float msc_fFirstVideoDelay = 0.5f;

	/// <summary>
	/// The counterpart of Hide: brings the panel up for m_Location when the remote data lists that
	/// location, enough runs have been played for it ("gamesplayed") and the player has a video to
	/// show; otherwise the panel stays down and IsShowing() is false. The first video starts
	/// msc_fFirstVideoDelay later, with the location's loop count ("videoloops").
	/// </summary>
	public void Show()
	{
		cCrossPromoVideoLocations locations = FindObjectOfType<cCrossPromoVideoLocations>();
		cCrossPromoVideoLocations.cXProLocationInfo info = (locations != null) ? locations.GetLocationInfo(m_Location) : null;
		int nRunsPlayed = (Main.SaveDataStats != null) ? Main.SaveDataStats.GetNumberOfCompletedRuns() : 0;

		if (info == null || nRunsPlayed < info.m_NumberOfGames || !Main.CrossPromoVideoPlayer.CanShowAds())
		{
			m_bShowing = false;
			return;
		}

		locations.SetLastActiveLocation(m_Location);
		m_iloopingCount = info.m_NumberOfLoops;
		m_fDelay = msc_fFirstVideoDelay;

		m_Animator.ResetTrigger("Hide");
		m_Animator.SetTrigger("Show");
		m_bShowing = true;
		DebugExtensions.LogCrossPromo("Show at " + m_Location);
	}
}
