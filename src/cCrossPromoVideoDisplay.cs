/*
 * Shows the cross-promo video on a RawImage and drives show and hide through an Animator, stopping
 * playback for its location once hidden. Awake links it as the shared display and subscribes to
 * static download and catalog events, and OnDestroy unsubscribes them. A caller must invoke
 * UpdateManually each frame to copy the current video texture and run the replay delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using ElneRex.RemoteData;

public partial class cCrossPromoVideoDisplay : MonoBehaviour
{
	public RawImage m_VideoImage;
	public Animator m_Animator;
	float m_fDelay = 0f;
	
	public string m_Location = "TitleScreen";

	int m_iloopingCount = -1;
	bool m_bShowing = true;


	void Awake()
	{
		Main.CrossPromoVideoDisplay = this;

		cButton button = GetComponentInChildren<cButton>(true);
		if (button == null)
		{
			DebugExtensions.LogCrossPromo("Missing button!");
		}
		else
		{
			button.m_Button = cButton.eButton.CROSS_PROMO_VIDEO_TAPPED;
		}

		if (m_Animator == null)
		{
			m_Animator = GetComponentInChildren<Animator>(true);
		}

		// These static events keep a reference to this object, so OnDestroy must remove the same
		// handlers.
		cRemoteCrossPromoData.OnStartDownloadingAssets += OnStartDownloadingAssets;
		cCrossPromoVideoPlayer.OnAvailableItemRemoved += OnAvailableItemRemoved;
		cCrossPromoVideoPlayer.OnCatalogUpdated += OnCatalogUpdated;
	}

	void OnDestroy()
	{
		cRemoteCrossPromoData.OnStartDownloadingAssets -= OnStartDownloadingAssets;
		cCrossPromoVideoPlayer.OnAvailableItemRemoved -= OnAvailableItemRemoved;
		cCrossPromoVideoPlayer.OnCatalogUpdated -= OnCatalogUpdated;

		m_VideoImage.texture = null;
	}

	public void UpdateManually()
	{
		UpdateDisplay();
		// When positive, the delay counts down by frame time, and the next video starts once it
		// reaches zero or below; after that it stops counting. Example: 0.5 with 0.2-second frames
		// starts the video on the third call, at -0.1.
		if (m_fDelay > 0f)
		{
			m_fDelay -= Time.deltaTime;
			if (m_fDelay <= 0f)
			{
				Main.CrossPromoVideoPlayer.PlayNextVideo(m_iloopingCount);
			}
		}
	}

	void UpdateDisplay()
	{
		m_VideoImage.texture = Main.CrossPromoVideoPlayer.GetVideoTexture();
	}

	public void Hide(bool instant)
	{
		if (instant)
		{
			// An instant hide resets the animator and stops videos now. The animated path instead
			// clears any pending Show trigger and leaves stopping to OnTransitionOutComplete.
			m_Animator.SetTrigger("Reset");
			DebugExtensions.LogCrossPromo("Stop video in hide()");
			Main.CrossPromoVideoPlayer.StopVideos(m_Location);
		}
		else
		{
			m_Animator.ResetTrigger("Show");
			m_Animator.SetTrigger("Hide");
		}

		m_bShowing = false;
	}

	public void OnTransitionInComplete()
	{
	}

	public void OnTransitionOutComplete()
	{
		// Stops only if no Show came after the Hide.
		if (!m_bShowing)
		{
			Main.CrossPromoVideoPlayer.StopVideos(m_Location);
		}
	}

	public void OnStartDownloadingAssets()
	{
		if (gameObject.activeInHierarchy)
		{
			Main.CrossPromoVideoPlayer.StopVideos(m_Location);
			Hide(false);
		}
	}

	public void OnCatalogUpdated()
	{
		if (gameObject.activeInHierarchy)
		{
			// Hides, then shows, so the display restarts with the updated catalog.
			Hide(false);
			Show();
		}
	}

	public void OnAvailableItemRemoved()
	{
		if (!Main.CrossPromoVideoPlayer.CanShowAds())
		{
			Hide(true);
		}
	}

	public void OnRemoveAdsStoreEvent()
	{
		if (!Main.CrossPromoVideoPlayer.CanShowAds())
		{
			Hide(false);
		}
	}

	public bool IsShowing()
	{
		return m_bShowing;
	}
}
