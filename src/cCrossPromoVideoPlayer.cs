using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the cross-promo videos: state only, no video is decoded or shown. The catalog is the list
/// of promoted videos named by the "xpro" remote data (cCrossPromoVideoLocations' tags). The player
/// also drives the on-screen cCrossPromoVideoDisplay (its UpdateManually) while that panel shows.
/// </summary>
public class cCrossPromoVideoPlayer : MonoBehaviour
{
	public static Action OnAvailableItemRemoved = delegate { };
	public static Action OnCatalogUpdated = delegate { };

	[Tooltip("What GetVideoTexture gives while a video plays.")]
	public Texture m_VideoTexture;

	List<string>	m_Catalog				= new List<string>();
	bool			m_bDisabledOnNoAds		= true;
	int				m_iCurrentVideo			= -1;
	string			m_CurrentVideoName		= string.Empty;
	int				m_iLoopsLeft			= -1;
	bool			m_bPlaying				= false;

	void Awake()
	{
		Main.CrossPromoVideoPlayer = this;
	}

	void Update()
	{
		cCrossPromoVideoDisplay display = Main.CrossPromoVideoDisplay;
		if (display != null && display.gameObject.activeInHierarchy && display.IsShowing())
		{
			display.UpdateManually();
		}
	}

	/// <summary>
	/// Rebuilds the catalog from the cross-promo locations. Raises OnAvailableItemRemoved when a
	/// video that was available is gone, then OnCatalogUpdated.
	/// </summary>
	public void UpdateCatalog()
	{
		List<string> catalog = new List<string>();
		cCrossPromoVideoLocations locations = FindObjectOfType<cCrossPromoVideoLocations>();
		if (locations != null)
		{
			for (int i = 0; i < locations.m_RemoteTags.Count; ++i)
			{
				string tag = locations.m_RemoteTags[i];
				if (!string.IsNullOrEmpty(tag) && !catalog.Contains(tag))
				{
					catalog.Add(tag);
				}
			}
			m_bDisabledOnNoAds = locations.m_bDisabledOnNoAds;
		}

		bool bItemRemoved = false;
		for (int i = 0; i < m_Catalog.Count; ++i)
		{
			if (!catalog.Contains(m_Catalog[i]))
			{
				bItemRemoved = true;
			}
		}

		m_Catalog = catalog;
		if (m_bPlaying && !m_Catalog.Contains(m_CurrentVideoName))
		{
			StopVideos(string.Empty);
		}
		m_iCurrentVideo = -1;
		DebugExtensions.LogCrossPromo("Catalog updated: " + m_Catalog.Count + " video(s)");

		if (bItemRemoved)
		{
			OnAvailableItemRemoved();
		}
		OnCatalogUpdated();
	}

	/// <summary>
	/// True when there is a video to show and the no-ads purchase does not turn cross-promo off.
	/// </summary>
	public bool CanShowAds()
	{
		if (m_Catalog.Count == 0)
		{
			return false;
		}
		return !(m_bDisabledOnNoAds && Main.PurchasedNoAdsItem);
	}

	/// <summary>
	/// Starts the next video of the catalog (round robin). loopingCount is how often it repeats;
	/// -1 when the location gives no count.
	/// </summary>
	public void PlayNextVideo(int loopingCount)
	{
		if (m_Catalog.Count == 0)
		{
			return;
		}

		m_iCurrentVideo = (m_iCurrentVideo + 1) % m_Catalog.Count;
		m_CurrentVideoName = m_Catalog[m_iCurrentVideo];
		m_iLoopsLeft = loopingCount;
		m_bPlaying = true;

		string location = string.Empty;
		cCrossPromoVideoLocations locations = FindObjectOfType<cCrossPromoVideoLocations>();
		if (locations != null && locations.m_LastActiveLocation != null)
		{
			location = locations.m_LastActiveLocation;
		}
		DebugExtensions.LogCrossPromo("Playing video " + m_CurrentVideoName + " at " + location + " (loops " + m_iLoopsLeft + ")");
		if (Main.AnalyticsManager != null)
		{
			Main.AnalyticsManager.LogCrossPromoVideoShown(m_CurrentVideoName, location);
		}
	}

	public void StopVideos(string location)
	{
		if (m_bPlaying)
		{
			DebugExtensions.LogCrossPromo("Stopped video " + m_CurrentVideoName + " at " + location);
		}
		m_bPlaying = false;
		m_CurrentVideoName = string.Empty;
		m_iLoopsLeft = -1;
	}

	/// <summary>
	/// The current frame of the playing video; null when nothing plays.
	/// </summary>
	public Texture GetVideoTexture()
	{
		return m_bPlaying ? m_VideoTexture : null;
	}
}
