using UnityEngine;
using System.Collections.Generic;

public class cVideoAdsManager : MonoBehaviour
{
  bool                  m_ViewAttempted = false;

  // Gameplay references
  cGameManager.eState   m_OnSuccessState = cGameManager.eState.NONE;
  eAdType               m_CurrentAdType = eAdType.NONE;
  cPage.ePage           m_ControllingPage = cPage.ePage.NONE;

  // Video ad variables
  struct sAdsData
  {
    public string m_Location;
    public string m_Currency;

    public sAdsData(string location, string currency)
    {
      m_Location = location;
      m_Currency = currency;
    }
  }

  Dictionary<eAdType, sAdsData> m_AdsData = new Dictionary<eAdType, sAdsData>()
  {
    { eAdType.NONE,                 new sAdsData(string.Empty, string.Empty) },
    { eAdType.DISABLE_ADS,          new sAdsData("AdsPopup", "DisableAds") },
    { eAdType.CHECKPOINT_REVIVE,    new sAdsData("Continue_Vid", "Continue_Vid") },
    { eAdType.ENERGY_GAIN_STORE,    new sAdsData("Energy_Vid", "Energy_Vid") },
    { eAdType.ENERGY_GAIN_QUICK,    new sAdsData("Energy_Vid", "Energy_Vid") }
  };

  public enum eAdType
  {
    NONE,
    DISABLE_ADS,
    CHECKPOINT_REVIVE,
    ENERGY_GAIN_STORE,
    ENERGY_GAIN_QUICK
  };

  // MonoBehaviours
  private void Awake()
  {
    // Update the manager singletons
    Main.VideoAdsManager = this;
    // Update only runs while a video is pending; it is switched on when a video starts and off
    // once the result is handled.
    enabled = false;
    AdFrameworkManager.AdvertsHaveAudio += AdvertsHaveAudio;
  }
  private void OnDestroy()
  {
    AdFrameworkManager.AdvertsHaveAudio -= AdvertsHaveAudio;
  }
  public bool IsBusy()
  {
    // The manager reports busy from the request until Update has handled the result, not only
    // while the framework is showing an ad.
    return Main.AdFrameworkManager.IsActive() || m_ViewAttempted;
  }
  private void Update()
  {
    // The result is handled on the first frame after the ad framework goes inactive, once a view
    // has been started.
    if( !Main.AdFrameworkManager.IsActive() && m_ViewAttempted )
    {
      Main.UIManager.HidePage( cPage.ePage.VIDEO_LOADING_SCREEN );

      // Check if we finished watching the ad so that we can get the reward
      int nReward = Main.AdFrameworkManager.GetLastReward( m_AdsData[m_CurrentAdType].m_Currency );
      if( nReward > 0 )
      {
        switch( m_CurrentAdType )
        {
          case eAdType.DISABLE_ADS:
            // Set the reward for hiding interstitials. Video reward times are in minutes
            Main.AdFrameworkInterface.SetInterstitialBlockTime( nReward * 60 );
            Main.AnalyticsManager.LogAdvertRemovalScreen( cAnalyticsManager.eAdvertRemoval.Video );
            break;
          case eAdType.ENERGY_GAIN_STORE:
            Main.m_EnergyManager.AddPips( nReward );
            Main.EnergyScreen.Refresh();
            // Resource flow log
            Main.AnalyticsManager.NewResourceEvent( GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", nReward, "VideoWatched", "Store" );
            break;
          case eAdType.ENERGY_GAIN_QUICK:
            Main.m_EnergyManager.OnQuickAdSuccess( nReward );
            break;
          case eAdType.CHECKPOINT_REVIVE:
            // Get rid of the time distortion effect now the game is starting again
            Main.ReplayManager.StopReplay();
            // Stop counting down
            Main.m_GameplayScreenCountDown.SetCountdownState( cCountDown.eState.OFF );
            // Tell the game to start from the retry point
            Main.GameModeManager.m_bStartFromRetry = true;
            // Note the LEVEL_COMPLETED event into the analytics
            if( Main.m_ResultScreen.m_bLevelCompletedFirstTime )
            {
              // Marks the level as completed and then continued, so the analytics can tell these
              // runs apart.
              Main.GameManager.m_bLevelCompletedAndRetried = true;
            }
            // Retry has to be set up before LEVEL_STARTING begins, so the level starts from the
            // checkpoint.
            Main.GameManager.RetryLevel( true, Main.UIManager.IsPageActive( cPage.ePage.GAME_OVER_SCREEN ) );
            Main.GameManager.StartState( cGameManager.eState.LEVEL_STARTING, false );
            // Design: Level Completed (From continue)
            Main.AnalyticsManager.NewDesignEvent( string.Format( "Gameplay:Success:Stage_{0}", Main.LevelManager.m_iCurrentLevelIndex + 1 ) );
            break;
        }

        // Track if the video was watched fully for analytics purposes
        Main.AnalyticsManager.LogVideoWatched( m_AdsData[m_CurrentAdType].m_Location );

        // Go to the desired state
        if( m_OnSuccessState != cGameManager.eState.NONE )
        {
          // The success state is entered after the per-type reward, so it runs with that reward
          // already applied.
          Main.GameManager.StartState( m_OnSuccessState, false );
        }
      }
      else
      {
        // Track if the video was watched fully for analytics purposes
        Main.AnalyticsManager.LogVideoNotComplete( m_AdsData[m_CurrentAdType].m_Location );

        // Show the controlling page again
        if( m_ControllingPage != cPage.ePage.NONE )
        {
          // The controlling page was hidden when the video started, so a failed or skipped video
          // shows it again.
          Main.UIManager.ShowPage( m_ControllingPage );
        }

        // -- After Failed Operations -- //
        // Note: Starting State is not captured as this will be left to each individual page fail case
        switch( m_CurrentAdType )
        {
          case eAdType.ENERGY_GAIN_STORE:
            Main.EnergyScreen.Refresh();
            break;
          case eAdType.ENERGY_GAIN_QUICK:
            Main.m_EnergyManager.OnQuickAdFailed();
            break;
        }
      }
      // Clearing these lets a new AttemptToWatchVideo go ahead and stops Update from handling the
      // same result twice.
      m_ViewAttempted = false;
      enabled = false;
    }
  }

  public void AttemptToWatchVideo( eAdType type, cGameManager.eState onSuccessState, cPage.ePage controllingPage )
  {
    // Don't setup any new video ads 'processes'
    if( !Main.AdFrameworkManager.IsActive() && m_ViewAttempted == false )
    {
      m_CurrentAdType = type;
      m_OnSuccessState = onSuccessState;
      m_ControllingPage = controllingPage;

      // Attempt to show the version
      m_ViewAttempted = Main.AdFrameworkManager.ShowRewardedVideo( m_AdsData[type].m_Location, m_AdsData[type].m_Currency );
      if( m_ViewAttempted )
      {
        // Let the player know an video is loading
        Main.UIManager.ShowPage( cPage.ePage.VIDEO_LOADING_SCREEN );
        if( controllingPage != cPage.ePage.NONE )
        {
          // Hide the controlling page
          Main.UIManager.HidePage( controllingPage );
        }
        enabled = true;
      }
      else
      {
        // Alert the player and analytics that the video was unavailable
        Main.AnalyticsManager.LogVideoUnavailable( m_AdsData[type].m_Location );
        Main.RalsaTro.ShowNativeAlert( ElneRex.RalsaTro.eNativeMessageType.NATIVE_MESSAGE_STANDARD, I2.Loc.ScriptLocalization.UI_Video.UnavailableTitle, I2.Loc.ScriptLocalization.UI_Video.UnavailableDescription, I2.Loc.ScriptLocalization.UI_General.OKButton );
        if( Main.UIManager.IsPageActive( cPage.ePage.FREE_GIFT_SCREEN ) )
        {
          // Buttons on the free gift screen are turned back on when no video can start.
          Main.UIManager.TryGetPage( cPage.ePage.FREE_GIFT_SCREEN ).SetButtonsInteractable( true );
        }
        enabled = false;
      }

      // Track the start of the video
      Main.AnalyticsManager.NewDesignEvent( "Video:Requested:" + m_AdsData[m_CurrentAdType].m_Location );
    }
  }

  void AdvertsHaveAudio( bool bHaveAudio )
  {
    if( bHaveAudio )
    {
      // Once the ad is playing audio, the loading screen is hidden before the ad ends.
      Main.UIManager.HidePage( cPage.ePage.VIDEO_LOADING_SCREEN );
    }
  }

  public string GetLocation( eAdType type )
  {
    return m_AdsData[type].m_Location;
  }

  public string GetCurrency( eAdType type )
  {
    return m_AdsData[type].m_Currency;
  }
};
