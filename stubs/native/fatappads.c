/*
 * Stand-in for the native advertising library "fatappads-unityplugin" that
 * src/AdFrameworkInterface.cs imports with [DllImport]. No ad network exists here: no ad is
 * ever available, can-show and show answer false, nothing is active or cached, block times,
 * counts and rewards are 0, and every text answer is an empty string. Calls that hand data
 * in are accepted, printed (see below) and otherwise ignored.
 *
 * Marshalling, as declared on the C# side: a C# bool parameter or return is a 4-byte int
 * (the default P/Invoke bool), a string parameter is a const char*, a float is a float, and
 * every text result is imported as IntPtr and read with Marshal.PtrToStringAnsi, which does
 * not free it, so a static empty string is returned.
 *
 * Each call that hands data in or asks the library to act is printed to standard output, one
 * line each ("AdFramework: <call> <arguments>"), so a run shows what the game sent; queries are
 * not printed. The library never calls back into the game.
 */

#include <stdarg.h>
#include <stdio.h>

static const char s_EmptyString[] = "";

/* Printed and flushed at once, so the lines keep their place among the game's own output. */
static void Log(const char *format, ...)
{
	va_list args;
	va_start(args, format);
	fputs("AdFramework: ", stdout);
	vprintf(format, args);
	fputs("\n", stdout);
	fflush(stdout);
	va_end(args);
}

/* A string argument as printed: an empty one as "" and a missing one as (null). */
static const char *Text(const char *text)
{
	if (text == NULL)
	{
		return "(null)";
	}
	return text[0] != '\0' ? text : "\"\"";
}

/* Set up and tear down */
void _AdFramework_setGDPRConsent(int bConsented) { Log("setGDPRConsent %d", bConsented); }
void _AdFramework_preInit(const char *gameObjectName) { Log("preInit %s", Text(gameObjectName)); }
void _AdFramework_init(const char *gameObjectName, const char *json, const char *uuid) { Log("init %s %s %s", Text(gameObjectName), Text(json), Text(uuid)); }
void _AdFramework_initCrossPromoOnly(const char *json, int fromJson) { Log("initCrossPromoOnly %s %d", Text(json), fromJson); }
void _AdFramework_drainMessageQueue(void) { Log("drainMessageQueue"); }
void _AdFramework_kill(void) { Log("kill"); }
void _AdFramework_setRewardCallbacks(const char *callbackClass, const char *callbackRewardQueuedFunction, const char *callbackRewardFunction, const char *callbackRewardOfferWallFunction, const char *callbackPurchaseFunction, const char *callbackAdHasAudioFunction, const char *callbackBannerAdShowingFunction)
{
	Log("setRewardCallbacks %s %s %s %s %s %s %s", Text(callbackClass), Text(callbackRewardQueuedFunction), Text(callbackRewardFunction), Text(callbackRewardOfferWallFunction),
		Text(callbackPurchaseFunction), Text(callbackAdHasAudioFunction), Text(callbackBannerAdShowingFunction));
}
void _AdFramework_setNewData(const char *strData) { Log("setNewData %s", Text(strData)); }
void _AdFramework_showNetworkStatus(void) { Log("showNetworkStatus"); }
void _AdFramework_setListenToReachability(int bListen) { Log("setListenToReachability %d", bListen); }

/* Offer wall, interstitials and rewarded videos: never available */
int _AdFramework_showOfferWall(const char *pszLocation) { Log("showOfferWall %s", Text(pszLocation)); return 0; }
int _AdFramework_canShowOfferWall(const char *pszLocation) { (void)pszLocation; return 0; }
int _AdFramework_showInterstitial(const char *pszLocation) { Log("showInterstitial %s", Text(pszLocation)); return 0; }
int _AdFramework_canShowInterstitial(const char *pszLocation) { (void)pszLocation; return 0; }
int _AdFramework_hasInterstitialCache(void) { return 0; }
int _AdFramework_hasRewardedVideoCache(void) { return 0; }
int _AdFramework_hasFFMessageCache(void) { return 0; }
int _AdFramework_showRewardedVideo(const char *pszLocation, const char *pszCurrency) { Log("showRewardedVideo %s %s", Text(pszLocation), Text(pszCurrency)); return 0; }
int _AdFramework_canShowRewardedVideo(const char *pszLocation) { (void)pszLocation; return 0; }
void _AdFramework_enableVideoLogMessages(int bEnable) { Log("enableVideoLogMessages %d", bEnable); }
void _AdFramework_enableOfferWallVCSCheck(int bEnable, float fSetTickTimer) { Log("enableOfferWallVCSCheck %d %g", bEnable, fSetTickTimer); }

/* Times and counts: all 0 */
int _AdFramework_getInterstitialAvailableTime(const char *pszLocation) { (void)pszLocation; return 0; }
int _AdFramework_getRewardedVideoAvailableTime(const char *pszLocation) { (void)pszLocation; return 0; }
int _AdFramework_getTimeSinceInterstitial(void) { return 0; }
int _AdFramework_getTimeSinceRewardedVideo(void) { return 0; }
int _AdFramework_getInterstitialsRemaining(const char *pszLocation) { (void)pszLocation; return 0; }
int _AdFramework_getRewardedVideosRemaining(const char *pszLocation) { (void)pszLocation; return 0; }

/* Rewards: none */
int _AdFramework_getRewardForNonPremiumCurrency(const char *pszCurrency) { (void)pszCurrency; return 0; }
const char *_AdFramework_getRewardCurrencyForLocation(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }
int _AdFramework_getRewardValueForLocation(const char *pszLocation) { (void)pszLocation; return 0; }
const char *_AdFramework_getRewardFallbackForLocation(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }

/* Banner */
void _AdFramework_cacheAdBanner(void) { Log("cacheAdBanner"); }
int _AdFramework_showAdBanner(const char *pszLocation) { Log("showAdBanner %s", Text(pszLocation)); return 0; }
void _AdFramework_hideAdBanner(void) { Log("hideAdBanner"); }

/* FF message and cross promo */
int _AdFramework_showFFMessage(int bForced) { Log("showFFMessage %d", bForced); return 0; }
int _AdFramework_canShowFFMessage(int bForced) { (void)bForced; return 0; }
int _AdFramework_canShowCrossPromo(void) { return 0; }
int _AdFramework_isCrossPromoLoading(void) { return 0; }
int _AdFramework_showCrossPromo(void) { Log("showCrossPromo"); return 0; }
void _AdFramework_setDeviceOrientation(int bPortrait) { Log("setDeviceOrientation %d", bPortrait); }
int _AdFramework_isActive(void) { return 0; }

/* Payments */
void _AdFramework_paymentMade(int nValue) { Log("paymentMade %d", nValue); }
void _AdFramework_iap_ad_playBillingResolution(int billingResponseCode) { Log("iap_ad_playBillingResolution %d", billingResponseCode); }
void _AdFramework_iap_ad_otherResolution(int resolution) { Log("iap_ad_otherResolution %d", resolution); }

/* Block times: setting is accepted and printed, reading answers 0 */
void _AdFramework_setInterstitialBlockTime(int nSeconds) { Log("setInterstitialBlockTime %d", nSeconds); }
int _AdFramework_getInterstitialBlockTime(void) { return 0; }
int _AdFramework_getInterstitialPaymentBlock(void) { return 0; }
void _AdFramework_setBannerBlockTime(int nSeconds) { Log("setBannerBlockTime %d", nSeconds); }
int _AdFramework_getBannerBlockTime(void) { return 0; }
int _AdFramework_getBannerPaymentBlock(void) { return 0; }
int _AdFramework_getInterstitialSkipCount(const char *pszLocation) { (void)pszLocation; return 0; }
void _AdFramework_resetInterstitialShownCounter(const char *pszLocation, int bUseRemoteOffset) { Log("resetInterstitialShownCounter %s %d", Text(pszLocation), bUseRemoteOffset); }
int _AdFramework_getCrossPromoPaymentBlock(void) { return 0; }

/* Can-show reports: empty */
const char *_AdFramework_testCanShowInterstitial(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }
const char *_AdFramework_testCanShowRewardedVideo(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }
const char *_AdFramework_testCanShowOfferWall(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }
const char *_AdFramework_testCanShowBanner(const char *pszLocation) { (void)pszLocation; return s_EmptyString; }
int _AdFramework_getCrossPromoBlockInterstitialsTime(void) { return 0; }
int _AdFramework_getFFMessageBlockInterstitialsTime(void) { return 0; }
int _AdFramework_getInterstitialBlockInterstitialsTime(void) { return 0; }
int _AdFramework_getVideosBlockInterstitialsTime(void) { return 0; }

/* Location lists: empty */
const char *_AdFramework_getInterstitialLocations(void) { return s_EmptyString; }
const char *_AdFramework_getRewardedVideoLocations(void) { return s_EmptyString; }
const char *_AdFramework_getBannerLocations(void) { return s_EmptyString; }
const char *_AdFramework_getOfferWallLocations(void) { return s_EmptyString; }

/* Timer events */
int _AdFramework_getTimerEvent(const char *name) { (void)name; return 0; }
void _AdFramework_setTimerEvent(const char *name) { Log("setTimerEvent %s", Text(name)); }
