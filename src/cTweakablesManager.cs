/*
 * Holds tunable gameplay, advert and store values whose inspector defaults can be replaced by a
 * remote data set named "tweakables". Start registers a callback with cRemoteDataManager and also
 * applies any set that is already loaded. Each time the set is processed, the sale discounts are
 * rebuilt and every value is re-read. Objects registered as ITweakable are then told to refresh
 * their own copies.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex;
using ElneRex.RemoteData;
using System.Xml;

public class cTweakablesManager : MonoBehaviour
{
  [Header( "Rate Me" )]
  public int m_NumberOfRunsForRateMe = 5;
  public int m_RateMeRewardAmount = 10;
  [Header( "FF Message" )]
  public int m_NumberOfRunsBeforeFFMessage = 0;
  public int m_NumberOfSessionsBeforeFFMessage = 1;
  public int m_NumberOfPostUpdateSessionsBeforeFFMessage = 1;
  public int m_FFMessageBlockInterstitialTime = 30;
  public int m_FFMessageBlockedByAdvertsTime = 10;
  public bool m_AdPaymentBlocksFFMessage = false;
  public int m_FFMessageViewsPerSession = 1;
  public int m_FFMessageTimeBetweenViews = 60;
  [Header( "Lockers" )]
  public int m_NumberOfLockerLossesToCheat = 5;
  [Header( "Ads" )]
  public int m_DisableAdsPopupTime = 300;
  public int m_nWatchToContinueAllowedCount = 1;
  public int m_nNumberOfRunsBeforeFirstInterstitial = 8;
  [Header( "Free Coins" )]
  public int m_FreeCoinsFirstThreshold = 10;
  public int m_FreeCoinsWatchedOneVideoThreshold = 3;
  public int m_FreeCoinsContinuingThreshold = 5;
  [Header( "Coins Store" )]
  public int m_nInitialCoins = 5;
  [Header( "Sponsor Challenges" )]
  public int m_nSponsorChallengeRefreshTimeMinutes = 1440;
  public List<string> m_CoinPacksOnSale = new List<string>();

  [Header( "Quality Settings" )]
  public float m_fAndroidLowDeviceScore = 17.0f;
  public float m_fAndroidHighDeviceScore = 19.5f;

  [Header( "FF Button" )]
  public  bool                      m_ShowFFButton  = false;

  public enum eFreeGiftType
  {
    COINS,
    LOCKER_KEYS
  }

  [System.Serializable]
  public struct sFreeGiftItem
  {
    public eFreeGiftType eFreeGiftType;
    public int m_nQuantity;
    [Range( 0.0f, 100.0f )]
    public float m_fChance;
  }

  /// <summary>
  /// Listeners told to re-read values after each remote update; duplicates are kept, so an object
  /// registered twice is refreshed twice per update.
  /// </summary>
  List<ITweakable> m_TweakablesToUpdate = new List<ITweakable>();

  /// <summary>
  /// Store ID to discount amount; only discounts above zero are stored, and the map is rebuilt on
  /// every remote update.
  /// </summary>
  Dictionary<string, int> m_ItemsOnSale = new Dictionary<string, int>();

  Dictionary<string, bool> m_BestValueItems = new Dictionary<string, bool>();

  Dictionary<string, bool> m_BestSellerItems = new Dictionary<string, bool>();

  /// <summary>
  /// Remote variable name to store ID; the RemovedAds and CoinDoubler lookups below index this map
  /// directly, so removing either entry would throw KeyNotFoundException when remote data is
  /// processed.
  /// </summary>
  Dictionary<string, string> m_RemoteVariableToSoomlaID = new Dictionary<string, string>()
  {
    { "RemovedAds", "mlpff_noads" },
    { "CoinDoubler", "coin_doubler_01" }
  };

  private void Awake()
  {
    Main.TweakablesManager = this;
  }

  void Start()
  {
    // Registering first catches sets processed later, while the lookup below covers a set that
    // finished processing before this component started.
    cRemoteDataManager.RegisterComponent( onRemoteDataProcessed, "tweakables" );
    cRemoteData remoteData = Main.RemoteDataManager.GetRemoteDataSetWithName( "tweakables" );
    if( remoteData != null )
    {
      onRemoteDataProcessed( remoteData, "tweakables" );
    }
  }

  private void OnDestroy()
  {
    // Unregistering stops the remote data manager from calling back into a destroyed component.
    cRemoteDataManager.UnregisterComponent( onRemoteDataProcessed );
  }

  /// <summary>
  /// Calling UpdateTweakables straight away gives a new listener the current values without waiting
  /// for the next remote update.
  /// </summary>
  public void RegisterForTweakablesUpdate( ITweakable usingTweakable )
  {
    m_TweakablesToUpdate.Add( usingTweakable );
    usingTweakable.UpdateTweakables();
  }

  void UpdateTweakables()
  {
    // The count is read once, so a listener that registers during this loop is skipped in this
    // pass; it has already had its own immediate update.
    int tweakableCount = m_TweakablesToUpdate.Count;
    for( int updateCount = 0; updateCount < tweakableCount; ++updateCount )
    {
      m_TweakablesToUpdate[updateCount].UpdateTweakables();
    }
  }

  /// <summary>
  /// Returns the stored discount, or 0 when the item is not on sale; for example, RemovedAds set to
  /// 25 in remote data makes IsItemOnSale("mlpff_noads") return 25.
  /// </summary>
  public int IsItemOnSale( string soomlaID )
  {
    if( m_ItemsOnSale.ContainsKey( soomlaID ) )
    {
      return m_ItemsOnSale[soomlaID];
    }
    return 0;
  }

  /// <summary>
  /// A missing key counts as false, so items are only flagged when the map holds true for them.
  /// </summary>
  public bool IsBestValueItem( string soomlaID )
  {
    return m_BestValueItems.ContainsKey( soomlaID ) && m_BestValueItems[soomlaID];
  }

  public bool IsBestSellerItem( string soomlaID )
  {
    return m_BestSellerItems.ContainsKey( soomlaID ) && m_BestSellerItems[soomlaID];
  }

  void onRemoteDataProcessed( cRemoteData remoteData, string crcName )
  {
    // The callback may receive other data sets, so anything not named "tweakables" is ignored.
    if( string.Compare( crcName, "tweakables" ) == 0 )
    {
      XmlNode tweakablesNode = remoteData.GetNodeFromXML( crcName );

      // Clear out the 'items on sale'
      m_ItemsOnSale.Clear();
      // A missing key gives 0, which leaves the item off sale; because the map was cleared just
      // above, Add cannot throw on a duplicate ID.
      int discount = remoteData.GetIntFromXml("RemovedAds", tweakablesNode, 0);
      if (discount > 0)
      {
        m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["RemovedAds"], discount);
      }
      discount = remoteData.GetIntFromXml("VIP_Pass", tweakablesNode, 0);
      // VIP_Pass is only added when the name map has an entry for it, so a discount with no store
      // ID is dropped rather than throwing.
      if (discount > 0 && m_RemoteVariableToSoomlaID.ContainsKey("VIP_Pass"))
      {
        m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["VIP_Pass"], discount);
      }
      discount = remoteData.GetIntFromXml("CoinDoubler", tweakablesNode, 0);
      if (discount > 0)
      {
        m_ItemsOnSale.Add(m_RemoteVariableToSoomlaID["CoinDoubler"], discount);
      }

      m_BestValueItems.Clear();
      m_BestSellerItems.Clear();

      // Each read passes the field's current value as the default, so a key missing from the
      // remote set keeps the inspector or previously received value.
      m_nInitialCoins = remoteData.GetIntFromXml( "initialCoins", tweakablesNode, m_nInitialCoins );
      m_NumberOfRunsForRateMe = remoteData.GetIntFromXml( "numberOfRunsForRateMe", tweakablesNode, m_NumberOfRunsForRateMe );
      m_RateMeRewardAmount = remoteData.GetIntFromXml( "rateMeReward", tweakablesNode, m_RateMeRewardAmount );
      m_NumberOfRunsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterRuns", tweakablesNode, m_NumberOfRunsBeforeFFMessage);
      m_NumberOfSessionsBeforeFFMessage = remoteData.GetIntFromXml( "FFMessageAfterSessions", tweakablesNode, m_NumberOfSessionsBeforeFFMessage );
      m_NumberOfPostUpdateSessionsBeforeFFMessage = remoteData.GetIntFromXml( "FFMessageAfterUpdateSessions", tweakablesNode, m_NumberOfPostUpdateSessionsBeforeFFMessage);

      m_AdPaymentBlocksFFMessage = remoteData.GetBoolFromXml( "FFMessageBlockedByPayment", tweakablesNode, m_AdPaymentBlocksFFMessage );
      m_FFMessageBlockInterstitialTime = remoteData.GetIntFromXml( "FFMessageBlockInterstitialTime", tweakablesNode, m_FFMessageBlockInterstitialTime );
      m_FFMessageBlockedByAdvertsTime = remoteData.GetIntFromXml("FFMessageBlockedByAdvertsTime", tweakablesNode, m_FFMessageBlockedByAdvertsTime );
      m_FFMessageViewsPerSession = remoteData.GetIntFromXml( "FFMessageViewsPerSession", tweakablesNode, m_FFMessageViewsPerSession );
      m_FFMessageTimeBetweenViews = remoteData.GetIntFromXml( "FFMessageTimeBetweenViews", tweakablesNode, m_FFMessageTimeBetweenViews );

      m_NumberOfLockerLossesToCheat = remoteData.GetIntFromXml( "NumberOfLockerLossesToCheat", tweakablesNode, m_NumberOfLockerLossesToCheat );

      m_FreeCoinsFirstThreshold = remoteData.GetIntFromXml( "FreeCoinsFirstThreshold", tweakablesNode, m_FreeCoinsFirstThreshold );
      m_FreeCoinsWatchedOneVideoThreshold = remoteData.GetIntFromXml( "FreeCoinsWatchedOneVideoThreshold", tweakablesNode, m_FreeCoinsWatchedOneVideoThreshold );
      m_FreeCoinsContinuingThreshold = remoteData.GetIntFromXml( "FreeCoinsContinuingThreshold", tweakablesNode, m_FreeCoinsContinuingThreshold );
      m_DisableAdsPopupTime = remoteData.GetIntFromXml("disableAdsPopupTime", tweakablesNode, m_DisableAdsPopupTime);
      m_nNumberOfRunsBeforeFirstInterstitial = remoteData.GetIntFromXml("numberOfRunsBeforeFirstInterstitial", tweakablesNode, m_nNumberOfRunsBeforeFirstInterstitial);
      m_nWatchToContinueAllowedCount = remoteData.GetIntFromXml("watchToContinueAllowedCount", tweakablesNode, m_nWatchToContinueAllowedCount);

      m_fAndroidLowDeviceScore = remoteData.GetFloatFromXml( "androidLowDeviceScore", tweakablesNode, m_fAndroidLowDeviceScore );
      m_fAndroidHighDeviceScore = remoteData.GetFloatFromXml( "androidHighDeviceScore", tweakablesNode, m_fAndroidHighDeviceScore );

      m_ShowFFButton            = remoteData.GetBoolFromXml( "showFFButton", tweakablesNode, m_ShowFFButton );

      // Listeners are notified only after every field is assigned, so they never read a
      // half-updated set.
      UpdateTweakables();
    }
  }
}
