/*
 * Wraps a native advertising library in a Unity component. Every public method forwards its
 * arguments to a matching imported native function and returns its bool, int or string result
 * unchanged. Awake registers the component in Main.AdFrameworkInterface, pre-initialises the
 * plugin with this object's name and subscribes to privacy consent. The first consent answer or
 * bypass runs Initialise once, which sends the settings JSON, a unique ID and the callback names,
 * then asks for a queue drain. Queue drains only ever run from Update, on a flag set by Initialise
 * or by DrainMessageQueue, so they happen inside Unity's frame loop.
 */
using UnityEngine;
using System.Runtime.InteropServices;

// Base class for interface object; provides a wrapper for platform specific functionality to the plugin
public class AdFrameworkInterface : MonoBehaviour, IPrivacyListener
{
	/// <summary>
	/// Name of the native library that every DllImport below binds to; changing it retargets all of
	/// the imports at once.
	/// </summary>
	private const string FRAMEWORK_DLL = "fatappads-unityplugin";

    // DLL Functions
    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_setGDPRConsent(bool bConsented);

    /// <summary>
    /// Takes the name of the GameObject that hosts this component. Awake passes gameObject.name, so
    /// renaming the object changes what the plugin is given.
    /// </summary>
    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_preInit(string gameObjectName);
    
    // Initialiser
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_init(string gameObjectName, string json, string uuid);

    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_initCrossPromoOnly(string json, bool fromJson);
    
    /// <summary>
    /// Only Update calls this, and only when m_MessageQueueNeedsDraining is set.
    /// </summary>
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_drainMessageQueue();
    
    // Destroy interface
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_kill();
    
    // Callbacks
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_setRewardCallbacks(string callbackClass, string callbackRewardQueuedFunction, string callbackRewardFunction, string callbackRewardOfferWallFunction, string callbackPurchaseFunction, string callbackAdHasAudioFunction, string callbackBannerAdShowingFunction);
    
    // Check New Data
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_setNewData(string strData);
    
    // Display network status
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_showNetworkStatus();
    
    // Allow framework to listen to reachability
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_setListenToReachability(bool bListen);
    
    // Show various systems
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showOfferWall(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_canShowOfferWall(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showInterstitial(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_canShowInterstitial(string pszLocation);
    
    // Check for ad cache
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_hasInterstitialCache();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_hasRewardedVideoCache();

    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_hasFFMessageCache();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showRewardedVideo(string pszLocation, string pszCurrency);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_canShowRewardedVideo(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_enableVideoLogMessages(bool bEnable);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_enableOfferWallVCSCheck(bool bEnable, float fSetTickTimer);
    
    // Various time get / set functions
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getInterstitialAvailableTime(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getRewardedVideoAvailableTime(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getTimeSinceInterstitial();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getTimeSinceRewardedVideo();
    
    // Remaining counts
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getInterstitialsRemaining(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getRewardedVideosRemaining(string pszLocation);
    
    // Rewards
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getRewardForNonPremiumCurrency(string pszCurrency);

    /// <summary>
    /// Functions that return text are imported as IntPtr rather than string, and the wrappers
    /// convert them with Marshal.PtrToStringAnsi, so the marshaller does not try to free the native
    /// buffer.
    /// </summary>
    [DllImport (FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getRewardCurrencyForLocation(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern int _AdFramework_getRewardValueForLocation(string pszLocation);

    [DllImport (FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getRewardFallbackForLocation(string pszLocation);
    
    // Banner
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_cacheAdBanner();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showAdBanner(string pszLocation);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_hideAdBanner();
    
    // FFMessage
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showFFMessage(bool bForced);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_canShowFFMessage(bool bForced);
    
    // CrossPromo only
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_canShowCrossPromo();

    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_isCrossPromoLoading();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_showCrossPromo();
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_setDeviceOrientation(bool bPortrait);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern bool _AdFramework_isActive();
    
    // Payments
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_paymentMade(int nValue);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_iap_ad_playBillingResolution(int billingResponseCode);
    
    [DllImport (FRAMEWORK_DLL)]
    private static extern void _AdFramework_iap_ad_otherResolution(int resolution);
    
    // Interstitial Time
    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_setInterstitialBlockTime(int nSeconds);
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getInterstitialBlockTime();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern bool _AdFramework_getInterstitialPaymentBlock();
    
    // Banner Get and Set Time
    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_setBannerBlockTime(int nSeconds);
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getBannerBlockTime();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern bool _AdFramework_getBannerPaymentBlock();
    
    // Get Interstitial Skip Count
    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getInterstitialSkipCount(string pszLocation);
    
    // Reset interstitial shown counter
    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_resetInterstitialShownCounter(string pszLocation, bool bUseRemoteOffset);
    
    // Cross promo spend blocker
    [DllImport(FRAMEWORK_DLL)]
    private static extern bool _AdFramework_getCrossPromoPaymentBlock();
    
    // Can show helpers
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_testCanShowInterstitial(string pszLocation);
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_testCanShowRewardedVideo(string pszLocation);
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_testCanShowOfferWall(string pszLocation);
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_testCanShowBanner(string pszLocation);

    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getCrossPromoBlockInterstitialsTime();

    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getFFMessageBlockInterstitialsTime();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getInterstitialBlockInterstitialsTime();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getVideosBlockInterstitialsTime();
    
    /// <summary>
    /// Each location list comes back as one native pointer, which the matching Get...Locations
    /// wrapper turns into a single string without parsing it.
    /// </summary>
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getInterstitialLocations();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getRewardedVideoLocations();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getBannerLocations();
    
    [DllImport(FRAMEWORK_DLL)]
    private static extern System.IntPtr _AdFramework_getOfferWallLocations();

    [DllImport(FRAMEWORK_DLL)]
    private static extern int _AdFramework_getTimerEvent(string name);

    [DllImport(FRAMEWORK_DLL)]
    private static extern void _AdFramework_setTimerEvent(string name);

    // --------
    
    // Platform initialiser settings
    [TextArea(1, 10)] public string m_IOS_InitialiserJSON = "{}";
    [TextArea(1, 10)] public string m_Google_InitialiserJSON = "{}";
    [TextArea(1, 10)] public string m_Amazon_InitialiserJSON = "{}";

    // Callbacks
    public string m_RewardCallbackObject = string.Empty;
    /// <summary>
    /// The object named in m_RewardCallbackObject and these method names are read only by
    /// Initialise, which sends all seven to the plugin in one call in the order declared here.
    /// Edits made after Initialise has run are never sent.
    /// </summary>
    public string m_RewardQueuedFunction = string.Empty;
    public string m_RewardGivenFunction = string.Empty;
    public string m_RewardOfferWallGivenFunction = string.Empty;
    public string m_AdvertPurchaseFunction = string.Empty;
    public string m_AdvertHasAudioFunction = string.Empty;
    public string m_BannerAdShowingFunction = string.Empty;
    
    // Flags
    private bool m_InitialiseCalled = false;
    /// <summary>
    /// Set by Initialise and by DrainMessageQueue, and cleared by Update just before it drains, so
    /// any number of requests within one frame lead to a single drain.
    /// </summary>
    private bool m_MessageQueueNeedsDraining = false;
    
    private void Awake() 
	{
		// Register as the manager instance
		Main.AdFrameworkInterface = this;
        // Client hook for RalsaTroTrunkInterface, paired with clientPause in OnApplicationPause
        // and clientDestroy in OnApplicationQuit.
        RalsaTroTrunkInterface.clientAwake();
		// Pre-initialisation only hands over the object name. The full setup waits for Initialise,
		// which runs once consent is given or bypassed.
		_AdFramework_preInit(gameObject.name);
		
		// Subscribing comes last, so whenever consent handling reaches Initialise, the plugin has
		// already been pre-initialised and the shared reference is already set.
		RegisterPrivacyListener();
	}

	/// <summary>
	/// Consent is forwarded on every call, even after initialisation, so later changes still reach
	/// the plugin; only the first answer also triggers Initialise. Sending consent before
	/// Initialise means the plugin is started with the user's choice already set.
	/// </summary>
	public void OnConsentGiven(bool bConsented)
	{
		_AdFramework_setGDPRConsent(bConsented);
		
		if (!m_InitialiseCalled)
		{
			Initialise();
		}
	}
	
	/// <summary>
	/// Starts the plugin without sending any consent value from here; later calls do nothing
	/// because of the m_InitialiseCalled guard.
	/// </summary>
	public void OnConsentBypassed()
	{
		if (!m_InitialiseCalled)
		{
			Initialise();
		}
	}
	
	public void RegisterPrivacyListener()
	{
		cPrivacyHelper.RegisterListener(this);
	}
	
	/// <summary>
	/// Counterpart to RegisterPrivacyListener. Nothing in this class calls it, so the caller
	/// decides when to stop receiving consent events.
	/// </summary>
	public void UnregisterPrivacyListener()
	{
		cPrivacyHelper.UnregisterPrivacyListener(this);
	}
	
	/// <summary>
	/// Public, so other code can start the plugin directly. Because m_InitialiseCalled is set at
	/// the end and never cleared, repeat calls from anywhere, including the consent callbacks, do
	/// nothing.
	/// </summary>
	public void Initialise()
	{
		// Send the settings to the plugin
		if (!m_InitialiseCalled)
		{
			string strJSON;
			// The ID from ElneRex.RalsaTro.GetUniqueID is fetched once per initialisation and
			// handed to the plugin together with the settings JSON.
			string strUUID = ElneRex.RalsaTro.GetUniqueID();
			
			// The JSON sent is always m_Google_InitialiserJSON. It is inspector text and is passed
			// through without being parsed or checked here.
			strJSON = m_Google_InitialiserJSON;
			
			// Initialise the framework
			_AdFramework_init(gameObject.name, strJSON, strUUID);
			
			// Setup the callbacks
			_AdFramework_setRewardCallbacks(m_RewardCallbackObject, m_RewardQueuedFunction, m_RewardGivenFunction, m_RewardOfferWallGivenFunction, m_AdvertPurchaseFunction, m_AdvertHasAudioFunction, m_BannerAdShowingFunction);
			
			// Start listening to changes in the network reachability
			_AdFramework_setListenToReachability(true);
			
			// Drain the queue on the next update (all items are queued until setRewardCallbacks is called)
			m_MessageQueueNeedsDraining = true;
			
			// Mark as called
			m_InitialiseCalled = true;
		}
	}
	
	// Pass on the application pause call to the client
	public void OnApplicationPause(bool pauseStatus) 
	{
        // Unity calls this with true when the app is paused and false when it resumes; the flag is
        // passed on unchanged.
        RalsaTroTrunkInterface.clientPause(pauseStatus);
    }
	
	// The plugin has to be terminated on application quit
	public void OnApplicationQuit()
	{
		// The plugin is killed before the client is destroyed, which is the reverse of Awake,
		// where the client wakes before preInit.
		_AdFramework_kill();
        RalsaTroTrunkInterface.clientDestroy();
    }
	
	// Update should only do minimal calls to the framework
	void Update ()
	{
		// Drain the message queue
		if (m_MessageQueueNeedsDraining)
		{
			// The flag is cleared before draining, so a DrainMessageQueue request raised while the
			// drain runs sets it again and is served next frame instead of being lost.
			m_MessageQueueNeedsDraining = false;
			_AdFramework_drainMessageQueue();
		}
	}
	
	/// <summary>
	/// Nothing in this class calls it, and the string argument is not read. It only raises the
	/// flag, so the actual drain is deferred to the next Update.
	/// </summary>
	void DrainMessageQueue(string param)
	{
		// The native container has registered a need to drain the queue, so set to drain it
		m_MessageQueueNeedsDraining = true;
	}
	
	// Shutdown
	void OnDestroy()
	{
		// Clears the shared reference so that code going through Main.AdFrameworkInterface no
		// longer reaches a destroyed component.
		Main.AdFrameworkInterface = null;
	}
	
	// New Data
	public void SetNewData(string strData)
	{
		// The string is passed to the plugin as is; no format check happens here.
		_AdFramework_setNewData(strData);
	}
	
	// Debug UI
	public void ShowNetworkStatus()
	{
		_AdFramework_showNetworkStatus();
	}
	
	// Reachability
	public void SetListenToReachability(bool bListen)
	{
		_AdFramework_setListenToReachability(bListen);
	}
	
	// Show an offer wall
	public bool ShowOfferWall(string strLocation)
	{
		// Like the other Show and CanShow wrappers, the bool comes straight from the plugin and is
		// not cached, so each call crosses into native code. None of these wrappers checks
		// m_InitialiseCalled.
		return _AdFramework_showOfferWall(strLocation);
	}
	
	
	// Show a rewarded video
	public bool ShowRewardedVideo(string strLocation, string strCurrency)
	{
		// Both the location and the currency strings go to the plugin unchanged, and the plugin's
		// bool is returned as is.
		return _AdFramework_showRewardedVideo(strLocation, strCurrency);
	}
	
	// Show an interstitial
	public bool ShowInterstitial(string strLocation)
	{
		return _AdFramework_showInterstitial(strLocation);
	}
	
	// Check if an offer wall is available
	public bool CanShowOfferWall(string strLocation)
	{
		return _AdFramework_canShowOfferWall(strLocation);
	}
	
	
	// Check if a rewarded video is available
	public bool CanShowRewardedVideo(string strLocation)
	{
		return _AdFramework_canShowRewardedVideo(strLocation);
	}
	
	// Check if Interstitial/CrossPromo Ad is available
	public bool CanShowInterstitial(string strLocation)
	{
		return _AdFramework_canShowInterstitial(strLocation);
	}
	
	// Check if Interstitial ad cache is available
	public bool HasInterstitialCache()
	{
		return _AdFramework_hasInterstitialCache();
	}
	
	// Check if Rewarded Video ad cache is available
	public bool HasRewardedVideoCache()
	{
		// Cache checks take no location, unlike CanShowRewardedVideo, which asks about a specific
		// location.
		return _AdFramework_hasRewardedVideoCache();
	}
	
	public bool HasFFMessageCache()
	{
		return _AdFramework_hasFFMessageCache();
	}
	
	// Use this to enable logging video messages to the native debug out
	public void EnableVideoLogMessages(bool bEnable)
	{
		_AdFramework_enableVideoLogMessages(bEnable);
	}
	
	// Use this to enable vcs checking for the offer wall
	public void EnableOfferWallVCSCheck(bool bEnable, float fSetTickTimer)
	{
		// The enable flag and fSetTickTimer go to the plugin as given; no range check is made
		// here.
		_AdFramework_enableOfferWallVCSCheck(bEnable, fSetTickTimer);
	}
	
	/// <summary>
	/// The int comes straight from the plugin for the given location; this wrapper does no unit
	/// conversion or clamping.
	/// </summary>
	public int GetInterstitialAvailableTime(string strLocation)
	{
		return _AdFramework_getInterstitialAvailableTime(strLocation);
	}
	
	public int GetRewardedVideoAvailableTime(string strLocation)
	{
		return _AdFramework_getRewardedVideoAvailableTime(strLocation);
	}
	
	public int GetTimeSinceInterstitial()
	{
		return _AdFramework_getTimeSinceInterstitial();
	}
	
	public int GetTimeSinceRewardedVideo()
	{
		return _AdFramework_getTimeSinceRewardedVideo();
	}
	
	/// <summary>
	/// The remaining count is per location and read fresh from the plugin on every call.
	/// </summary>
	public int GetInterstitialsRemaining(string strLocation)
	{
		return _AdFramework_getInterstitialsRemaining(strLocation);
	}
	
	public int GetRewardedVideosRemaining(string strLocation)
	{
		return _AdFramework_getRewardedVideosRemaining(strLocation);
	}
	
	public int GetRewardForNonPremiumCurrency(string strCurrency)
	{
		return _AdFramework_getRewardForNonPremiumCurrency(strCurrency);
	}
	
	/// <summary>
	/// The native pointer is copied into a managed string up to its first zero byte by
	/// Marshal.PtrToStringAnsi, which returns null for a zero pointer.
	/// </summary>
	public string GetRewardCurrencyForLocation(string pszLocation)
	{
		string strResult = "Unknown";

        strResult = Marshal.PtrToStringAnsi(_AdFramework_getRewardCurrencyForLocation(pszLocation));
		
		return strResult;
	}
	
	public int GetRewardValueForLocation(string pszLocation)
	{
		return _AdFramework_getRewardValueForLocation(pszLocation);
	}

	/// <summary>
	/// Uses the same conversion as GetRewardCurrencyForLocation, so a zero pointer here also yields
	/// null rather than an empty string.
	/// </summary>
	public string GetRewardFallbackForLocation(string pszLocation)
	{
		string strResult = string.Empty;

        strResult = Marshal.PtrToStringAnsi(_AdFramework_getRewardFallbackForLocation(pszLocation));

		return strResult;
	}
	
	// Banner
	public void CacheBanner()
	{
		// Caching takes no location, while ShowBanner takes one and returns what the plugin
		// reports for it.
		_AdFramework_cacheAdBanner();
	}
	
	public bool ShowBanner(string strLocation)
	{
		return _AdFramework_showAdBanner(strLocation);
	}
	
	public void HideBanner()
	{
		_AdFramework_hideAdBanner();
	}
	
	/// <summary>
	/// Takes the same bForced flag as ShowFFMessage, which is forwarded unchanged.
	/// </summary>
	public bool CanShowFFMessage(bool bForced)
	{
		return _AdFramework_canShowFFMessage(bForced);
	}
	
	public bool ShowFFMessage(bool bForced)
	{
		return _AdFramework_showFFMessage(bForced);
	}
	
	// Check if Next game promo ad is available
	public bool CanShowCrossPromo()
	{
		return _AdFramework_canShowCrossPromo();
	}

	// Check if next game promo ad is loading
	public bool IsCrossPromoLoading()
	{
		return _AdFramework_isCrossPromoLoading();
	}
	
	// For Cross Promo only
	public bool ShowCrossPromo()
	{
		return _AdFramework_showCrossPromo();
	}
	
	/// <summary>
	/// true means portrait; the flag goes to the plugin directly.
	/// </summary>
	public void SetDeviceOrientation(bool bPortrait)
	{
		_AdFramework_setDeviceOrientation(bPortrait);
	}
	
	// Does the client think the framework is working or not
	public bool IsActive()
	{
		return _AdFramework_isActive();
	}
	
	// Inform the system of a payment has been made	
	public void SetPaymentMade(int nValue)
	{
		// nValue is forwarded as an int with no scaling or validation here.
		_AdFramework_paymentMade(nValue);
	}

	/// <summary>
	/// The billing response code is forwarded untouched; SetOtherBillingResolution reports other
	/// resolution values through a separate native call.
	/// </summary>
	public void SetPlayBillingResolution(int billingResponseCode)
	{
        _AdFramework_iap_ad_playBillingResolution(billingResponseCode);
	}
	
	// Inform of other resolution responses that should be reported
	public void SetOtherBillingResolution(int resolution)
	{
        _AdFramework_iap_ad_otherResolution(resolution);
    }

    // Interstitial Block Time
    public void SetInterstitialBlockTime(int nSeconds)
    {
        // The block time is given in seconds and forwarded. GetInterstitialBlockTime reads the
        // plugin's current value back.
        _AdFramework_setInterstitialBlockTime(nSeconds);
    }
    
    public int GetInterstitialBlockTime()
    {
        return _AdFramework_getInterstitialBlockTime();
    }
    
    public bool GetInterstitialPaymentBlock()
    {
		return _AdFramework_getInterstitialPaymentBlock();
    }

    // Get interstitial skip count for RV
	public int GetInterstitialSkipCount(string strLocation)
	{
		return _AdFramework_getInterstitialSkipCount(strLocation);
	}
	
	/// <summary>
	/// The location and the bUseRemoteOffset flag are forwarded exactly as given.
	/// </summary>
	public void ResetInterstitialShownCounter(string strLocation, bool bUseRemoteOffset)
	{
		_AdFramework_resetInterstitialShownCounter(strLocation, bUseRemoteOffset);
	}
	
	// Banner Block Time
	public void SetBannerBlockTime(int nSeconds)
	{
		// Banner block time in seconds, set the same way as SetInterstitialBlockTime and read back
		// by GetBannerBlockTime.
		_AdFramework_setBannerBlockTime(nSeconds);
	}
	    
	public int GetBannerBlockTime()
	{
		return _AdFramework_getBannerBlockTime();
	}
	    
	public bool GetBannerPaymentBlock()
	{
		return _AdFramework_getBannerPaymentBlock();
	}
	
	public bool GetCrossPromoPaymentBlock()
	{
		return _AdFramework_getCrossPromoPaymentBlock();
	}
	
	// Can show tests
	public string TestCanShowInterstitial(string strLocation)
	{
        // Returns the plugin's text result for the can-show test, converted from a native pointer;
        // a zero pointer yields null. The three wrappers below work the same way.
        return Marshal.PtrToStringAnsi(_AdFramework_testCanShowInterstitial(strLocation));
	}
	
	public string TestCanShowRewardedVideo(string strLocation)
	{
		return Marshal.PtrToStringAnsi(_AdFramework_testCanShowRewardedVideo(strLocation));
	}
	
	public string TestCanShowOfferWall(string strLocation)
	{
        return Marshal.PtrToStringAnsi(_AdFramework_testCanShowOfferWall(strLocation));
	}

	public string TestCanShowBanner(string strLocation)
	{
        return Marshal.PtrToStringAnsi(_AdFramework_testCanShowBanner(strLocation));
	}
	
	/// <summary>
	/// These four getters return the plugin's block times. The wrapper names differ from the native
	/// ones; for example, GetInterstitialBlockedByRewardedVideoTime calls
	/// _AdFramework_getVideosBlockInterstitialsTime.
	/// </summary>
	public int GetInterstitialBlockedByCrossPromoTime()
	{
		return _AdFramework_getCrossPromoBlockInterstitialsTime();
	}
	
	public int GetInterstitialBlockedByFFMessageTime()
	{
		return _AdFramework_getFFMessageBlockInterstitialsTime();
	}
	
	public int GetInterstitialBlockedByInterstitialTime()
	{
		return _AdFramework_getInterstitialBlockInterstitialsTime();
	}
	
	public int GetInterstitialBlockedByRewardedVideoTime()
	{
		return _AdFramework_getVideosBlockInterstitialsTime();
	}
	
	// Location lists
	public string GetInterstitialLocations()
	{
        // Each location list is one string from the plugin, returned without splitting; a zero
        // pointer yields null.
        return Marshal.PtrToStringAnsi(_AdFramework_getInterstitialLocations());
	}
	
	public string GetRewardedVideoLocations()
	{
        return Marshal.PtrToStringAnsi(_AdFramework_getRewardedVideoLocations());
	}
	
	public string GetBannerLocations()
	{
        return Marshal.PtrToStringAnsi(_AdFramework_getBannerLocations());
	}
	
	public string GetOfferWallLocations()
	{
        return Marshal.PtrToStringAnsi(_AdFramework_getOfferWallLocations());
    }

	/// <summary>
	/// Reads the int that the plugin holds for a named timer event; SetTimerEvent with the same
	/// name is the matching write.
	/// </summary>
	public int GetTimerEvent(string name)
	{
		return _AdFramework_getTimerEvent(name);
	}

	public void SetTimerEvent(string name)
	{
		_AdFramework_setTimerEvent(name);
	}
}
