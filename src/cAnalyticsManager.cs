/*
 * Gathers the game's analytics. Awake publishes the manager through Main and stamps the session
 * start. Start subscribes to store, free-grant and social events and registers with
 * cPrivacyHelper, and OnDestroy undoes these and saves accumulated play time. GameAnalytics is
 * initialised only on the first consent, and every New* wrapper drops its event while consent is
 * off. Many events are tagged with a play-time bucket, computed from seconds saved in PlayerPrefs
 * plus the current session. A few one-off or throttled events keep their markers in PlayerPrefs so
 * they survive restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex;
using ElneRex.Store;
using System;
using ElneRex.Events;
using Soomla.Store;
using ElneRex.Social;
using ElneRex.Email;
using System.Text;
using GameAnalyticsSDK;

public class cAnalyticsManager : MonoBehaviour, IPrivacyListener 
{
#region Nested
	public enum eAdvertRemoval
	{
		Enable,
		Video,
		IAP
	}
#endregion
	
#region Variables
	public bool m_DebugLogging;

	private DateTime m_StartSessionTime;

	private bool m_GameAnalyticsInitialised;
	private bool m_GameAnalyticsEnabled;

	/// <summary>
	/// Boundaries are in seconds, and each value is the exclusive upper limit of the name at the
	/// same index. The names array has one extra entry, "3+ days", for times at or past the last
	/// boundary.
	/// </summary>
	private long[] m_TimeBoundaries 		= { 15, 30, 60, 120, 180, 240, 300, 600, 900, 1200, 1800, 2700, 3600, 7200, 14400, 21600, 28800, 36000, 54000, 72000, 86400, 172800, 259200 };
	private string[] m_TimeRangeNames		= { "< 15 seconds", "15-30 seconds", "30-60 seconds", "1-2 mins", "2-3 mins", "3-4 mins", "4-5 mins", "5-10 mins", "10-15 mins", "15-20 mins", "20-30 mins", "30-45 mins", "45-60 mins", "1-2 hours", "2-4 hours", "4-6 hours", "6-8 hours", "8-10 hours", "10-15 hours", "15-20 hours", "20-24 hours", "1-2 days", "2-3 days", "3+ days"};	

	private const string PREFS_NEXT_LOG_LEVELPROG 	= "prefs_next_log_levelprog";
	private const string PREFS_FIRST_TIME_BLOCKER   = "prefs_first_time_blocker";
	private const string PREFS_FIRST_TIME_FFMESSAGE = "prefs_first_time_ffmessage";
	private const string PREFS_FIRST_TIME_FREE_GIFT = "prefs_first_time_free_gift";

	/// <summary>
	/// Both start as no-op lambdas so they can be invoked without subscribers.
	/// </summary>
	protected static Action<PurchasableVirtualItem>	OnAfterItemPurchasedEvent	= (x) => {};
	protected static Action<string, string, int> 	OnAfterMarketPurchaseEvent	= (x,y,z) => {};
#endregion

	private void Awake()
	{
		Main.AnalyticsManager = this;
		// The session clock starts in Awake, so play time covers the time since this object was
		// created.
		StartSession();
	}

	private void Start()
	{
		cNativeSocialManager.OnFirstEverAuthenticatedSuccess 	+= LogInfirstTimeNativeService;

		StoreEvents.OnMarketPurchase							+= onMarketPurchase;
		StoreEvents.OnItemPurchased								+= onItemPurchased;

		cFatStoreManager.OnGiveCurrencyForFree					+= GiveCurrencyForFree;
		cFatStoreManager.OnGiveItemForFree						+= GiveItemForFree;

		StoreEvents.OnMarketPurchaseStarted						+= onMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled					+= onMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError                      += onUnexpectedStoreError;

		// Registering as an IPrivacyListener is how OnConsentGiven and OnConsentBypassed get
		// called.
		cPrivacyHelper.RegisterListener(this);
	}

	// Note: if you change the first bool, update the GA Settings object
	public void OnConsentGiven(bool bConsented)
	{
		// GameAnalytics.Initialize runs at most once. Withdrawing consent later only clears the
		// enabled flag and the submit settings, and never undoes initialisation.
		if(bConsented && !m_GameAnalyticsInitialised)
		{
			m_GameAnalyticsInitialised = true;
			GameAnalytics.Initialize();
		}

		// This flag gates every New* wrapper below. It stays false until consent arrives, so
		// earlier events are dropped rather than queued.
		m_GameAnalyticsEnabled = bConsented;
		GameAnalytics.SettingsGA.SubmitErrors  = bConsented;
		GameAnalytics.SettingsGA.SubmitFpsAverage  = bConsented;
		GameAnalytics.SettingsGA.SubmitFpsCritical = bConsented;
	}

	public void OnConsentBypassed()
	{
		// Bypassing consent is treated the same as granting it.
		OnConsentGiven(true);
	}

	//---------------------------------------------------------
	//
	// Note: only send certain events down the pipe to GA if enabled.
	//
	//---------------------------------------------------------

	public void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewBusinessEvent(currency, amount, itemType, itemId, cartType);
	}

	public void NewDesignEvent(string eventName)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewDesignEvent(eventName);
	}

	public void NewDesignEvent(string eventName, float eventValue)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewDesignEvent(eventName, eventValue);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, string progression02)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01, progression02);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01, progression02, progression03);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, int score)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01, score);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01, progression02, score);
	}

	public void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
	{
		if(!m_GameAnalyticsEnabled)
			return;

		GameAnalytics.NewProgressionEvent (progressionStatus, progression01, progression02, progression03, score);
	}

	public void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
	{
		if(!m_GameAnalyticsEnabled)
			return;
		
		GameAnalytics.NewResourceEvent(flowType, currency, amount, itemType, itemId);
	}

	private void OnDestroy()
	{
		// Unregisters every handler that Start added, so the static events do not hold a reference
		// to a destroyed object.
		cPrivacyHelper.UnregisterPrivacyListener(this);

		cNativeSocialManager.OnFirstEverAuthenticatedSuccess 	-= LogInfirstTimeNativeService;

		StoreEvents.OnMarketPurchase							-= onMarketPurchase;
		StoreEvents.OnItemPurchased								-= onItemPurchased;

		cFatStoreManager.OnGiveCurrencyForFree					-= GiveCurrencyForFree;
		cFatStoreManager.OnGiveItemForFree						-= GiveItemForFree;
		
		StoreEvents.OnMarketPurchaseStarted						-= onMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled					-= onMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError                      -= onUnexpectedStoreError;

		// Saves the running play-time total into PlayerPrefs.
		EndSession();
	}

	private void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
	{
		LogEvent("Purchase Verification", "Type", "STARTED", "STARTED", pvi.ID);
	}

	private void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
		LogEvent("Purchase Verification", "Type", "CANCELLED", "CANCELLED", pvi.ID);
	}

	private void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict)
    {
		// Must be a valid purchase
		if(pvi == null)
			return;

		// Any nonzero isRestored value marks a restore; a missing or unparsable value stays 0 and
		// counts as a new purchase.
		int isRestore = 0;
		if(dict.ContainsKey("isRestored"))
		{
			int.TryParse(dict["isRestored"], out isRestore);
		}

		string complete = isRestore==0?"COMPLETED":"RESTORED";
		LogEvent("Purchase Verification", "Type", complete, complete, pvi.ID);

		string iapType 	= "Other";
		string product	= pvi.ItemId;
		int amount		= 1;

        // This is an exact type check, so a subclass of VirtualCurrencyPack is not matched. For a
        // currency pack, iapType becomes the currency's item id and amount becomes the pack's
        // currency amount; any other item keeps "Other" and 1.
        if (pvi.GetType() == typeof(VirtualCurrencyPack))
        {
			iapType 	= ((VirtualCurrencyPack)pvi).CurrencyItemId;
			amount		= ((VirtualCurrencyPack)pvi).CurrencyAmount;
			RecievedCurrency(iapType, amount, "In-App Purchase");
			NewResourceEvent(GAResourceFlowType.Source, "Coins", amount, "IAP", iapType);
        }

		string category = "Unknown";
		VirtualCategory cat = StoreInfo.GetCategoryForVirtualGood(pvi.ItemId);
		if(cat!=null)
		{
			category = cat.Name;
		}

		// Restores are logged as verification only, so a restore never creates a second business
		// event for the same product.
		if(isRestore==0)
		{
			LogEvent("In-App Purchase", amount, "Type", category, category, product, "Time", GetTimePlayedCategory());
			// The business event always uses amount 1 and the "IAP" currency label, whatever the
			// pack contains.
			NewBusinessEvent("IAP", 1, product, "IAP", category);
		}
		
		// Subscribers get iapType, which is "Other" for items that are not currency packs.
		OnAfterMarketPurchaseEvent(iapType, product, amount);
	}

	private void onUnexpectedStoreError(int errorCode)
    {
		// if expected there was no connection so it was allowed
		if(errorCode == 1)
		{
			LogEvent("Purchase Verification", "Type", "VERIFICATION CONNECTION", "VERIFICATION CONNECTION", "Allowed");
		}
		else
		{
			LogEvent("Purchase Verification", "Type", "VERIFICATION ERROR", "VERIFICATION ERROR", errorCode.ToString());
		}
	}

	private void GiveItemForFree(string soomlaID, string why, bool bSilent=false)
	{
		PurchasableVirtualItem pvItem = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(soomlaID);

		// PVI goes straight to selectable vg as it has been pre-owned
		string selectableItem = soomlaID;

		// it could be an upgrade however, so get the related SelectableVG 
		if(pvItem.GetType()==typeof(UpgradeVG))
		{
			// An upgrade is reported under the good it upgrades, so that good's category can be
			// looked up.
			selectableItem = ((UpgradeVG)pvItem).GoodItemId;
		}

		// Now go to the category of the selectableVG
		VirtualCategory cat = StoreInfo.GetCategoryForVirtualGood(selectableItem);
		if(cat!=null)
		{
			// When a category exists, its name replaces the item id. With no category, the id
			// itself is the label, giving for example "someId - someId".
			selectableItem = cat.Name;
		}

		string sentence = selectableItem + " - " + soomlaID;
		// With bSilent set, nothing is logged, although the category lookup still runs.
		if(!bSilent)
		{
			LogEvent("Free IG Item", "Type", selectableItem, selectableItem, sentence, "Reason", why);
		}
	}

	private void RecievedCurrency(string currencyId, int amount, string why)
	{
		string categoryName = "Recieved IGC - " + currencyId;
		LogEvent(categoryName, amount, "Type", why);
	}

	private void GiveCurrencyForFree(string currencyId, int amount, string why)
	{
		string categoryName = "Free IGC - " + currencyId;
		LogEvent(categoryName, amount, "Type", why);
		// Free currency is logged twice: once as a free grant and once as a general
		// received-currency event.
		RecievedCurrency(currencyId, amount, why);
	}

	private void onItemPurchased(PurchasableVirtualItem pvi, string payload)
	{
		// Only purchases paid with a virtual item, meaning in-game currency, are logged here.
		// Real-money purchases arrive through onMarketPurchase.
		if (pvi.PurchaseType is PurchaseWithVirtualItem)
		{
			string category = pvi.ItemId;
			if(pvi is UpgradeVG)
			{
				category = ((UpgradeVG)pvi).GoodItemId;
			}
			VirtualCategory cat = StoreInfo.GetCategoryForVirtualGood(category);
			if(cat!=null)
			{
				category = cat.Name;
			}

			// Amount is the price paid, and TargetItemId names the currency spent, which becomes
			// both the event suffix and the spent-currency name.
			int finalPrice = ((PurchaseWithVirtualItem)pvi.PurchaseType).Amount;
			string reason = ((PurchaseWithVirtualItem)pvi.PurchaseType).TargetItemId;

			string categoryName = "Virtual Purchase - " + reason;
			LogEvent(categoryName, finalPrice, "Type", category, category, pvi.ItemId, "Time", GetTimePlayedCategory());
			LogSpentMoneyEvent(reason, finalPrice, category);

			OnAfterItemPurchasedEvent(pvi);
		}
	}

	private void LogInFirstTimeFacebook()
	{
		OnLogInSocialFirstTime("Facebook");
	}

	private void LogInfirstTimeNativeService()
	{
		OnLogInSocialFirstTime(cNativeSocial.Agent.SocialName);
	}

	private void OnLogInSocialFirstTime(string socialName)
	{
		LogEvent("Social", "Type", socialName, "Time", GetTimePlayedCategory());
	}

	private void OnShareSuccess()
	{
		LogEvent("Social", "Facebook Interaction", "Share", "Time", GetTimePlayedCategory());
	}

	public string GetTimePlayedCategory()
	{
		long time = GetTotalPlayTime();
		int i=0;
		// Finds the first boundary above the total. For example, 45 seconds passes 15 and 30,
		// stops at 60 with i = 2 and gives "30-60 seconds". A total of 259200 or more runs the
		// loop to i = 23, which gives "3+ days".
		for(; i<m_TimeBoundaries.Length; ++i)
		{
			if(time<m_TimeBoundaries[i])
			{
				break;
			}
		}
		return m_TimeRangeNames[i];
	}

	private void StartSession()
	{
		m_StartSessionTime = DateTime.Now;
	}

	private void EndSession()
	{
		IncreasePlayTime();
	}

	public long GetSessionPlayTime()
	{
		// Whole seconds since StartSession, with fractions dropped by the cast.
		return(long)((System.DateTime.Now-m_StartSessionTime).TotalSeconds);
	}

	private void IncreasePlayTime()
	{
		// Writes the saved total plus this session's seconds back under PLAY_TIME.
		BackupLong("PLAY_TIME", GetTotalPlayTime());
	}
	
	private long GetTotalPlayTime()
	{
		// Adds this session's seconds to the stored total, without changing what is stored.
		long time = RestoreLong("PLAY_TIME", 0);
		return time + GetSessionPlayTime();
	}
	
	private void BackupLong(string key, long value)
	{
		// Stored as a string because PlayerPrefs has no long type.
		PlayerPrefs.SetString(key, value.ToString());
	}
	
	private long RestoreLong(string key, long defaultValue)
	{
		long value = defaultValue;
		string valueStr = PlayerPrefs.GetString(key, defaultValue.ToString());
		// A missing key returns the default through GetString's fallback, and an unparsable value
		// also falls back to the default.
		if(!long.TryParse(valueStr, out value))
		{
			return defaultValue;
		}
	
		return value;
	}

	private void LogEvent(string eventName, params string[] args)
	{
	}
	
	private void LogEvent(string eventName, double sum, params string[] args)
	{
	}

	private void LogSpentMoneyEvent(string currencyName, int amount, string reason)
	{
		string categoryName = "Spent IGC - " + currencyName;
		LogEvent(categoryName, amount, "Type", reason);
	}

	public void LogAdvertRemovalScreen(eAdvertRemoval choice)
	{
		StringBuilder sb = new StringBuilder();
		// Builds the column label, for example "Video - Time" for eAdvertRemoval.Video.
		sb.Append(choice.ToString());
		sb.Append(" - Time");
		LogEvent("Ads Popup", "Choice", choice.ToString(), sb.ToString(), GetTimePlayedCategory());

		NewDesignEvent("AdsPopup:Choice:" + choice);
	}

	public string GetOnlineStatusString(RalsaTro.eOnlineStatus onlineStatus)
	{
		string status = "Offline";
		// Any status other than Wifi or 3G is reported as "Offline".
		if(onlineStatus == RalsaTro.eOnlineStatus.ONLINE_STATUS_WIFI)
		{
			status = "Wifi";
		}
		else if(onlineStatus == RalsaTro.eOnlineStatus.ONLINE_STATUS_3G)
		{
			status = "3G";
		}
		return status;
	}

	public void LogVideoUnavailable(string location)
	{
		// Each video log tags the event with the current connection type. Only the unavailable
		// event includes it in the GameAnalytics design event name.
		string networkType = GetOnlineStatusString(Main.RalsaTro.GetOnlineStatus());
		LogEvent("Video Unavailable", "Location", location, location, networkType);
		NewDesignEvent("Video:Unavailable:" + location + ":" + networkType);
	}

	public void LogVideoWatched(string location)
	{
		string networkType = GetOnlineStatusString(Main.RalsaTro.GetOnlineStatus());
		LogEvent("Video Watched", "Location", location, location, networkType);
		NewDesignEvent("Video:Watched:" + location);
	}

	public void LogVideoNotComplete(string location)
	{
		string networkType = GetOnlineStatusString(Main.RalsaTro.GetOnlineStatus());
		LogEvent("Video Not Complete", "Location", location, location, networkType);
		NewDesignEvent("Video:NotComplete:" + location);
	}

	public void LogFreeKit(string strKit)
	{
		LogEvent("Free IG Item", "Type", "Kit", "Kit", strKit, "Reason", "Character Creation");
	}

	public void LogTraitPurchase(eTrait trait, int cost)
	{
		LogEvent("Virtual Purchase - Beast Points", cost, "Type", "Trait", "Trait", trait.ToString(), "Time", GetTimePlayedCategory());
	}

	public void LogKitPurchase(string strKit, int cost)
	{
		LogEvent("Virtual Purchase - Beast Points", cost, "Type", "Kit", "Kit", strKit, "Time", GetTimePlayedCategory());
	}

    public void LogReceivedBeastPoints(int nPoints, string reason)
    {
        LogEvent("Received IGC - Beast Points", nPoints, "Type", reason);
    }
	
	public void LogCrossPromoVideoPressed(string videoName, string location)
	{
		// realtimeSinceStartup is attached as the event value. The same press is also sent
		// directly to AppsFlyer as a content-view event.
		NewDesignEvent("CrossPromoVideo:VideoPressed:" + videoName + ":Location:" + location, Time.realtimeSinceStartup);

		string eventName = "af_content_view";
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_type", "CrossPromoVideo");
		eventValues.Add("af_content_id", videoName);
		eventValues.Add("af_param_1", location);
		AppsFlyer.trackRichEvent (eventName, eventValues);
	}

	public void LogCrossPromoVideoShown(string videoName, string location)
	{
		NewDesignEvent("CrossPromoVideo:VideoShown:" + videoName + ":Location:" + location, Time.realtimeSinceStartup);
	}

	public void LogResultsScreen(bool passed)
	{

		string event_name;
		// The level index is zero-based, so it is shifted by one for the event name; index 4 logs
		// "Results - 5".
		int levelNumber = Main.LevelManager.m_iCurrentLevelIndex + 1;
		event_name = levelNumber.ToString ();

		if(passed)
		{
			// The attempt and time details are only sent on the first pass of a level.
			if(!Main.m_ResultScreen.m_bAlreadyPassed)
			{
				LogEvent("Results - " + event_name, 	"Stars Earned", Main.m_ResultScreen.m_nStarsWon.ToString(),
														"Already Passed", "No",
														"Attempts", Main.SaveDataPlayer.GetAttemptCount(Main.LevelManager.m_iCurrentLevelIndex).ToString(),
														"Total Attempts", Main.SaveDataPlayer.GetAttemptCount(Main.LevelManager.m_iCurrentLevelIndex).ToString(),
														"Time Taken", GetTimePlayedCategory());
			}
			else
			{
				LogEvent("Results - " + event_name, "Stars Earned", Main.m_ResultScreen.m_nStarsWon.ToString(),
													"Already Passed", "Yes");
			}
		}
		else
		{
			LogEvent("Results - " + event_name, "Fail Reason", Main.GameModeManager.m_DeathReason,
													"Stars Earned", "0",
												    "Already Passed", Main.m_ResultScreen.m_bAlreadyPassed? "Yes" : "No");
		}
	}

	public void LogProgression(int level)
	{
		LogEvent("Progression", "Level", (level+1).ToString());
	}

	public void LogLevelProgression(int level)
	{
		// Only log when they're the right level - because we'll be called multiple times for the same level incase the sessions are properly ended.
		if(PlayerPrefs.HasKey(PREFS_NEXT_LOG_LEVELPROG))
		{
			// Returns while the level is still below the stored next threshold, so repeated calls
			// for the same level log only once.
			if(PlayerPrefs.GetInt(PREFS_NEXT_LOG_LEVELPROG) > level)
			{
				return;
			}
		}

		LogEvent("Progression", "Player Level", level.ToString());

		// Sets the next level worth logging. Under 10, every level is logged (7 leads to 8). Under
		// 100, steps are tens (23 gives ((2)+1)*10 = 30). From 100 up, steps are fifties (137
		// gives 150).
		if(level < 10)
		{
			PlayerPrefs.SetInt(PREFS_NEXT_LOG_LEVELPROG, level+1);
		}
		else if(level < 100)
		{
			PlayerPrefs.SetInt(PREFS_NEXT_LOG_LEVELPROG, ((level / 10) + 1)*10);
		}
		else
		{
			PlayerPrefs.SetInt(PREFS_NEXT_LOG_LEVELPROG, ((level / 50) + 1)*50);
		}
		// Saved at once so the threshold holds even if the session is not ended cleanly.
		PlayerPrefs.Save();
	}

	public void LogReachedBlockerLevel(int nLevel, int nRequiredStars)
	{
		if(PlayerPrefs.HasKey(PREFS_FIRST_TIME_BLOCKER))
		{
			// Only the most recently logged blocker is remembered, so the same level twice in a
			// row logs once, but going back to an earlier blocker logs again.
			if(PlayerPrefs.GetInt(PREFS_FIRST_TIME_BLOCKER) == nLevel)
			{
				return;
			}
		}

		PlayerPrefs.SetInt(PREFS_FIRST_TIME_BLOCKER, nLevel);
		PlayerPrefs.Save();
		// nLevel + 1 is added before the string is joined, so nLevel 4 gives "5 - Stars Needed".
		LogEvent("Blockers", nLevel+1 + " - Stars Needed", nRequiredStars.ToString());
	}

	public void LogFTUE(cFtueDialogue.eType type)
	{
		string strType = type.ToString();
		string currentLevel = (Main.LevelManager.m_iCurrentLevelIndex + 1).ToString();
		LogEvent("FTUE", "Stage", strType, strType + " - Level", currentLevel);
	}

	public void LogFFMessage()
	{
		string timeCategory = GetTimePlayedCategory();

		// The first press is marked in PlayerPrefs and gets an extra "First Time" pair carrying
		// the same time bucket.
		if(!PlayerPrefs.HasKey(PREFS_FIRST_TIME_FFMESSAGE))
		{
			PlayerPrefs.SetInt(PREFS_FIRST_TIME_FFMESSAGE, 1);
			PlayerPrefs.Save();
			LogEvent("FF Message Press", "Time", timeCategory, "First Time", timeCategory);
		}
		else
		{
			LogEvent("FF Message Press", "Time", timeCategory);
		}
	}

	public void LogDailyPlay(int nDay)
	{
		// nDay is zero-based, so day 0 is logged as "Day 1".
		string strDay = (nDay+1).ToString();
		LogEvent("Daily Play", "Day", strDay, "Day "+strDay, GetTimePlayedCategory());
	}

	public void LogUnlockSnowboard(string boardName)
	{
		LogEvent("Free IG Item", "Type", "Board", "Board", boardName, "Reason", "Mission");
	}

	public void LogFreeGift()
	{
		string timeCategory = GetTimePlayedCategory();
		// The coin balance is logged as the event's sum, meaning the coins held at collection
		// time.
		int coins_held = Main.FatStoreManager.GetItemBalance("currency_coins");

		// watching ad will destroy screen before claiming reward
		// so we assess while the screen exists.
		bool bWatchedVideo = (Main.FreeGiftManager.m_FreeGiftScreen != null && Main.FreeGiftManager.m_FreeGiftScreen.HasDoubleReward());

		// The first collection is marked in PlayerPrefs and also sends the tutorial design event.
		// Later collections skip both.
		if(!PlayerPrefs.HasKey(PREFS_FIRST_TIME_FREE_GIFT))
		{
			PlayerPrefs.SetInt(PREFS_FIRST_TIME_FREE_GIFT, 1);
			PlayerPrefs.Save();
			LogEvent("Locker Screen", coins_held, "Time", timeCategory, "First Time", timeCategory, "Watched Video", bWatchedVideo?"YES":"NO");
			NewDesignEvent("FTUE:Tutorial:CollectCoins");
		}
		else
		{
			LogEvent("Locker Screen", coins_held, "Time", timeCategory, "Watched Video", bWatchedVideo?"YES":"NO");
		}

	}

	private string GetScoreRange(int score)
	{
		if(score <= 99)
		{
			return "0 - 99";
		}
		else if(score <= 499)
		{
			return "100 - 499";
		}
		else if(score <= 999)
		{
			return "500 - 999";
		}
		else if(score <= 2999)
		{
			return "1000 - 2999";
		}
		else if(score <= 5999)
		{
			return "3000 - 5999";
		}
		else if(score <= 9999)
		{
			return "6000 - 9999";
		}
		else if(score <= 19999)
		{
			return "10000 - 19999";
		}
		else if(score <= 34999)
		{
			return "20000 - 34999";
		}
		else if(score <= 49999)
		{
			return "35000 - 49999";
		}
		else
		{
			return "50000+";
		}
	}
}
