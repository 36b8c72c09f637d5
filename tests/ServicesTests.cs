/*
 * These tests drive the game's ad, consent, analytics, house-message and native-service code
 * through `GameRun`, which takes command strings and returns the text the game printed, and
 * through `InProcessGame` for direct calls. Most checks use `InOrder`, which needs the given
 * fragments to appear in that order, or `Count`. Several `Play` calls on one `GameRun` share
 * `run.DataDir`, so a later start sees the files and prefs an earlier one saved. Order inside a
 * command list matters: consent is usually accepted first, because the ad plugin, analytics and
 * AppsFlyer only start after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElneRex.Store;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static GameRun;

// Ads, the house message, analytics, AppsFlyer and the native services (issue 10, J26-J32), on
// the native ads stand-in (no ad is ever available; it prints what it is sent) and the inert Java
// bridge (it prints the calls that act).
public class ServicesTests
{
	/// <summary>
	/// Counts non-overlapping occurrences of a literal fragment; it is escaped because fragments
	/// such as "fatapptrunk.a.q(" hold '.' and '(' which would otherwise act as regex syntax, and
	/// an unclosed '(' would make the pattern invalid.
	/// </summary>
	static int Count(string output, string part)
	{
		return Regex.Matches(output, Regex.Escape(part)).Count;
	}

	// J26
	[Fact]
	public void InterstitialsNeedEnoughRunsAndNoAdsRemovalAndTheFollowOnStateStartsAfterTheAd()
	{
		using GameRun run = new GameRun();
		// The first ShouldShowAdverts answers False and LEVEL_SELECT follows at once; after eight
		// completed runs it answers True and the interstitial state comes first. Setting the
		// disabled-adverts flag turns it False, and SaveGame keeps that flag for the next start.
		string output = run.Play("cPrivacyHelper.OnAcceptPressed", "cGameManager.ShouldShowAdverts",
			"cGameManager.StartStateAfterAds Retry_Int LEVEL_SELECT", "cGameManager.StartState TITLE_SCREEN",
			"Main.SaveDataStats.SetNumberOfCompletedRuns 8", "cGameManager.ShouldShowAdverts",
			"cGameManager.StartStateAfterAds Retry_Int LEVEL_SELECT", "wait 0.5", "cGameManager.HasShownAds",
			"Main.SaveDataPlayer.SetPlayerSetting PLAYER_HAS_DISABLED_ADVERTS true", "cGameManager.ShouldShowAdverts",
			"cSaveDataManager.SaveGame", "quit");
		// "= True" is listed twice: once for ShouldShowAdverts after eight runs and once for
		// HasShownAds after the carry-on.
		InOrder(output, "= False", "TITLE_SCREEN -> LEVEL_SELECT", "= True", "TITLE_SCREEN -> ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON",
			"ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON -> LEVEL_SELECT", "= True", "= False");
		// In this session the removal flag was only set, never loaded, so the plugin is not yet
		// told about a payment.
		Assert.DoesNotContain("paymentMade", output);
		// The removal bought is told to the plugin on every load.
		Assert.Contains("AdFramework: paymentMade 1", run.Play("wait 1", "quit"));
	}

	// J27
	[Fact]
	public void AVideoFromTheEnergyScreenEndsInTheUnavailableAlert()
	{
		using GameRun run = new GameRun();
		// The energy screen's video button is pressed with no ad available; afterwards the manager
		// must not be busy and the energy page must still be up.
		string output = run.Play("cPrivacyHelper.OnAcceptPressed", "cUIManager.ShowPage ENERGY_SCREEN", "wait 1",
			"cEnergyScreen.OnWatchVideoPressed", "wait 1", "cVideoAdsManager.IsBusy", "screen", "quit");
		// The "Unavailable" analytics event and the alert are printed before the "Requested"
		// event, and the alert has one OK button.
		InOrder(output, "NewDesignEvent Video:Unavailable:Energy_Vid:Offline", "setTitle(Video Unavailable)",
			"setButton(-1, OK, ", ".show()", "NewDesignEvent Video:Requested:Energy_Vid", "= False", "page ENERGY_SCREEN");
		Assert.DoesNotContain("page VIDEO_LOADING_SCREEN", output);
	}

	// J28
	[Fact]
	public void TheAdPluginStartsOnTheFirstConsentAnswerAndDrainsItsQueueFromUpdate()
	{
		using GameRun run = new GameRun();
		// The first "wait 1" runs with no consent answer, so only preInit may appear before the
		// accept. The explicit DrainMessageQueue message adds a second drain next to the one from
		// Update.
		string output = run.Play("wait 1", "cPrivacyHelper.OnAcceptPressed", "wait 1",
			"Engine.SendMessage AdFrameworkInterface DrainMessageQueue x", "quit");
		// The install id file is written by the run; its trimmed text must be the last argument of
		// init.
		string id = File.ReadAllText(Path.Combine(run.DataDir, "fauid.txt")).Trim();
		// The consent value, 1 for accept, is sent before init, and kill comes from quitting.
		InOrder(output, "AdFramework: preInit AdFrameworkInterface", "Boot Count: 1", "Privacy consent: True",
			"AdFramework: setGDPRConsent 1", "AdFramework: init AdFrameworkInterface {} " + id,
			"AdFramework: setRewardCallbacks AdFrameworkManager RewardQueuedCallBack RewardGivenCallBack \"\" \"\" AdvertHasAudioCallBack \"\"",
			"AdFramework: setListenToReachability 1", "AdFramework: drainMessageQueue", "AdFramework: drainMessageQueue", "AdFramework: kill");
		// Accepting and the later message must not start the plugin a second time.
		Assert.Equal(1, Count(output, "AdFramework: init "));
		// A later start has the answer at once: the plugin starts in Awake.
		InOrder(run.Play("quit"), "AdFramework: preInit", "AdFramework: setGDPRConsent 1", "AdFramework: init ", "Boot Count: 2");
	}

	// J28
	[Fact]
	public void TheRemoteAdConfigIsPushedWhenItsDataSetArrives()
	{
		using GameRun run = new GameRun();
		// A folder inside the run's data dir stands in for the remote server; the game gets its
		// file URL.
		string remote = Path.Combine(run.DataDir, "remote");
		Directory.CreateDirectory(remote);
		// The config JSON is checked verbatim against setNewData, so the plugin must receive the
		// data set's text unchanged.
		string config = "{\"ads\":{\"locations\":[\"Title_Int\",\"Retry_Int\"],\"networks\":[\"house\"],\"adsstart\":0,\"adstimer\":10,\"noadspaid\":1}}";
		File.WriteAllText(Path.Combine(remote, "ads.json"), config);
		// The trailing slash makes AbsoluteUri a base URL, so "ads.json" resolves inside the
		// folder.
		string output = run.PlayWith("GAME_REMOTE_DATA_URL", new Uri(remote + "/").AbsoluteUri, "wait 1", "quit");
		InOrder(output, "Registering for remote data callback", "Data set \"ads\" processed", "AdFramework: setNewData " + config);
	}

	// J28
	[Fact]
	public void RewardAndAudioCallbacksAreParsedAsThePluginSendsThem()
	{
		using GameRun run = new GameRun();
		// The reward message has amount 2.9; the log shows 2.9 but GetLastReward then gives 2. The
		// second GetQueuedString gives null, so the queued string is gone once the reward arrives.
		// The audio callback takes "1" as True and "yes" as False.
		string output = run.Play("Engine.SendMessage AdFrameworkManager RewardQueuedCallBack queued", "AdFrameworkManager.GetQueuedString",
			"Engine.SendMessage AdFrameworkManager RewardGivenCallBack {\\\"extra\\\":1,\\\"Energy_Vid\\\":2.9,\\\"error\\\":0}",
			"AdFrameworkManager.GetLastReward Energy_Vid", "AdFrameworkManager.GetQueuedString",
			"cUIManager.ShowPage VIDEO_LOADING_SCREEN", "wait 1",
			"Engine.SendMessage AdFrameworkManager AdvertHasAudioCallBack 1", "AdFrameworkManager.DoesAdvertHaveAudio", "wait 1", "screen",
			"Engine.SendMessage AdFrameworkManager AdvertHasAudioCallBack yes", "AdFrameworkManager.DoesAdvertHaveAudio", "quit");
		// "page TITLE_SCREEN" after the first audio answer shows the loading page was closed.
		InOrder(output, "= queued", "currency = Energy_Vid amount = 2.9 - error = 0", "= 2", "= null", "= True", "page TITLE_SCREEN", "= False");
		// The audio callback took the loading page down.
		Assert.DoesNotContain("page VIDEO_LOADING_SCREEN", output);
	}

	// J28: the mistakes the parser checks
	[Fact]
	public void ARewardWithBadJsonIsRefusedAndOneWithNoCurrencyPaysNothing()
	{
		using GameRun run = new GameRun();
		// The first message is valid and pays Continue_Vid 1. The second has no closing brace or
		// quotes and is refused with a warning, so the reward stays 1. The third has only an
		// error, so it logs an empty currency with amount 0.
		string output = run.Play("Engine.SendMessage AdFrameworkManager RewardGivenCallBack {\\\"Continue_Vid\\\":1}",
			"Engine.SendMessage AdFrameworkManager RewardGivenCallBack {Continue_Vid:3",
			"AdFrameworkManager.GetLastReward Continue_Vid",
			"Engine.SendMessage AdFrameworkManager RewardGivenCallBack {\\\"error\\\":3}", "AdFrameworkManager.GetLastReward \"\"", "quit");
		// The last "= 0" is GetLastReward for the empty currency.
		InOrder(output, "Warning: AdFramework - failed to parse reward message.", "= 1", "currency =  amount = 0 - error = 3", "= 0");
	}

	// J29
	[Fact]
	public void TheHouseMessageShowsInALaterSessionWhenANewOneArrivesAndTheStateWaitsUntilItCloses()
	{
		using GameRun run = new GameRun();
		// Each PlayWith gets the same URL, so the session after the file changes downloads the new
		// message.
		string remote = Path.Combine(run.DataDir, "remote");
		Directory.CreateDirectory(remote);
		string url = new Uri(remote + "/").AbsoluteUri;
		File.WriteAllText(Path.Combine(remote, "ffmessage.json"), "{\"message\":\"one\"}");
		// In the first session after install, the session number is 0 and no interstitial is
		// allowed, even though the set arrived changed.
		string first = run.PlayWith("GAME_REMOTE_DATA_URL", url, "cPrivacyHelper.OnAcceptPressed", "wait 1",
			"FFMessageManager.GetSessionNumber", "FFMessageManager.CanShowInterstitial", "quit");
		InOrder(first, "Data set \"ffmessage\" processed (changed)", "= 0", "= False");

		// The first message is only stored, never shown.
		Assert.DoesNotContain("FFMESSAGE_SCREEN", first);

		// New content marks the set changed on the next start.
		File.WriteAllText(Path.Combine(remote, "ffmessage.json"), "{\"message\":\"two\"}");
		// The message arrives after the title screen is up and shows on its own, once.
		string second = run.PlayWith("GAME_REMOTE_DATA_URL", url, "wait 2", "screen",
			"escape", "wait 1", "FFMessageManager.CanShowInterstitial", "quit");
		// The showFFMessage call and the message page come between entering and leaving
		// FFMESSAGE_SCREEN, and the state goes back to the title only after escape closes it.
		InOrder(second, "LOADING -> TITLE_SCREEN", "processed (changed)", "TITLE_SCREEN -> FFMESSAGE_SCREEN", "AdFramework: showFFMessage 0",
			"page ELNEREX_MESSAGE_SCREEN", "FFMESSAGE_SCREEN -> TITLE_SCREEN", "= False");
		// Exactly one line enters FFMESSAGE_SCREEN, so the message is shown once in this session.
		Assert.Single(second.Split('\n'), l => l.EndsWith("-> FFMESSAGE_SCREEN"));
		// The same message again: not shown.
		Assert.DoesNotContain("FFMESSAGE_SCREEN", run.PlayWith("GAME_REMOTE_DATA_URL", url, "wait 2", "quit"));
	}

	// J29: the sessions after an update are counted apart
	[Fact]
	public void AnUpdateStartsANewSessionCount()
	{
		using GameRun run = new GameRun();
		// This first start records the current version as the last seen one.
		run.Play("quit");
		// The version seen last is made an older one: the next start is the first after an update.
		Assert.Contains("= 1", run.Play("FFMessageManager.GetSessionNumber", "PlayerPrefs.SetInt crc_ff_message_last_p4_key 0", "quit"));
		// After the faked update the count starts again at 0.
		Assert.Contains("= 0", run.Play("FFMessageManager.GetSessionNumber", "quit"));
		// The next start without an update counts 1.
		Assert.Contains("= 1", run.Play("FFMessageManager.GetSessionNumber", "quit"));
		// PlayerPrefs are saved as tab-separated lines; each counter must have ended at 1.
		string prefs = File.ReadAllText(Path.Combine(run.DataDir, "PlayerPrefs.txt"));
		Assert.Contains("crc_ff_message_updated_count\t1", prefs);
		Assert.Contains("crc_ff_message_no_update_count\t1", prefs);
	}

	// J30, J31
	[Fact]
	public void AnalyticsAndAppsFlyerStartOnConsentAndLogEventsAndPlayTime()
	{
		using GameRun run = new GameRun();
		// "Before" is logged before consent and must be dropped, not queued.
		string output = run.Play("cAnalyticsManager.NewDesignEvent Before", "cPrivacyHelper.OnAcceptPressed",
			"cAnalyticsManager.NewDesignEvent After", "cAnalyticsManager.NewProgressionEvent Complete Stage_1",
			"cAnalyticsManager.NewResourceEvent Sink Coins 5 Trait Jump", "cAnalyticsManager.NewBusinessEvent USD 99 IAP noads Store",
			"quit");
		// AppsFlyer is set up and tracking is switched on before GameAnalytics initializes; each
		// logger call then appears with its arguments spelled out.
		InOrder(output, "Privacy consent: True", "AppsFlyer: setAppsFlyerKey", "AppsFlyer: setAppID com.example.game",
			"AppsFlyer: init devKey=YOUR_APPSFLYER_DEV_KEY callbackObject=AppsFlyerTrackerCallbacks", "AppsFlyer: stopTracking False",
			"GameAnalytics: Initialize", "GameAnalytics: NewDesignEvent After", "GameAnalytics: NewProgressionEvent Complete Stage_1",
			"GameAnalytics: NewResourceEvent Sink currency=Coins amount=5 itemType=Trait itemId=Jump",
			"GameAnalytics: NewBusinessEvent currency=USD amount=99 itemType=IAP itemId=noads cartType=Store");
		Assert.DoesNotContain("NewDesignEvent Before", output);
		// The saved prefs must hold a PLAY_TIME entry with a digits-only value.
		Assert.Matches("s\tPLAY_TIME\t\\d+", File.ReadAllText(Path.Combine(run.DataDir, "PlayerPrefs.txt")));
	}

	// J30, J31: a declined answer
	[Fact]
	public void DeclinedConsentKeepsAnalyticsAndAppsFlyerOff()
	{
		using GameRun run = new GameRun();
		// Declining still reaches the ad plugin, as consent 0.
		string output = run.Play("cPrivacyHelper.OnDeclinePressed", "cAnalyticsManager.NewDesignEvent After", "quit");
		Assert.Contains("AdFramework: setGDPRConsent 0", output);
		Assert.DoesNotContain("GameAnalytics:", output);
		Assert.DoesNotContain("AppsFlyer:", output);
		// The stored answer keeps them off on the next start too.
		Assert.DoesNotContain("AppsFlyer:", run.Play("wait 1", "quit"));
	}

	// J30: store events (the test acts as the billing side, which never pays here)
	[Fact]
	public void AMarketPurchaseIsLoggedAsAResourceAndABusinessEventButARestoreOnlyAsAResource()
	{
		using InProcessGame game = new InProcessGame();
		// One engine step lets the game start before consent is set directly.
		Engine.Run(1);
		cPrivacyHelper.SetConsent(true);
		// The small coin pack is used; its currency amount is read below, so the expected text
		// does not hard-code it.
		PurchasableVirtualItem pack = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(FatStore.COIN_PACK_SMALL_ITEM_ID);
		StoreEvents.OnMarketPurchase(pack, "token", new Dictionary<string, string>());
		// The same pack is bought twice; the second carries isRestored "1", marking a restore.
		StoreEvents.OnMarketPurchase(pack, "token", new Dictionary<string, string> { { "isRestored", "1" } });
		string output = game.Output.ToString();
		int amount = ((VirtualCurrencyPack)pack).CurrencyAmount;
		string resource = "NewResourceEvent Source currency=Coins amount=" + amount + " itemType=IAP itemId=currency_coins";
		// Both purchases log the resource event, but only the first, non-restored one logs the
		// business event between them.
		InOrder(output, resource, "NewBusinessEvent currency=IAP amount=1 itemType=" + pack.ItemId + " itemId=IAP", resource);
		Assert.Equal(1, Count(output, "NewBusinessEvent"));
	}

	// J32
	[Fact]
	public void NativeServicesGiveOnlineStatusVersionAndStoreAndShareLinks()
	{
		using GameRun run = new GameRun();
		// GAME_ONLINE makes the device report online; status is NONE at start and WIFI after 3.5
		// s.
		string output = run.PlayWith("GAME_ONLINE", "1", "RalsaTro.GetOnlineStatus", "wait 3.5", "RalsaTro.IsOnline",
			"RalsaTro.GetOnlineStatus", "RalsaTro.GetBundleVersion", "RalsaTro.GetP4Version", "RalsaTro.get_SHARE_APP_URL",
			"RalsaTro.get_RATE_APP_URL", "ElneRex.RalsaTro.OpenElneRexOnAppStore", "quit");
		// Bundle version prints as "1.0 (0)" and the other version as 1; the share and rate links
		// differ in scheme.
		InOrder(output, "= ONLINE_STATUS_NONE", "= True", "= ONLINE_STATUS_WIFI", "= 1.0 (0)", "= 1",
			"= http://play.google.com/store/apps/details?id=com.example.game", "= market://details?id=com.example.game",
			"Application.OpenURL: market://search?q=pub:ElneRex");
		// Without the setting the device stays offline.
		Assert.Contains("= False", run.Play("wait 3.5", "RalsaTro.IsOnline", "quit"));
	}

	// J32
	[Fact]
	public void NativeAlertAnswersAreActedOnAndAnUnknownAnswerIsOnlyLogged()
	{
		using GameRun run = new GameRun();
		// There are five ShowVersionUpdate calls and one ShowVersionForceUpdate call. The second
		// call comes while the first alert is up, and the unknown answer "maybe" still lets the
		// final prompt show.
		string output = run.Play("RalsaTro.ShowVersionUpdate", "RalsaTro.ShowVersionUpdate", "RalsaTro.onNativeAlertCallback 0",
			"RalsaTro.ShowVersionUpdate", "RalsaTro.onNativeAlertCallback 1",
			"RalsaTro.ShowVersionForceUpdate", "RalsaTro.onNativeAlertCallback 0",
			"RalsaTro.onDontHaveUserNotificationPermissions x", "RalsaTro.onNativeAlertCallback 1",
			"RalsaTro.ShowVersionUpdate", "RalsaTro.onNativeAlertCallback maybe", "RalsaTro.ShowVersionUpdate", "quit");
		// Answer 1 on the update prompt and 0 on the force-update prompt both open the store;
		// answer 1 on the notification alert opens settings.
		InOrder(output, "setTitle(New Version)", "setButton(-2, Not Now, ", "setButton(-1, OK, ", ".show()",
			"Button pressed = 0", "setTitle(New Version)", "Button pressed = 1", "Application.OpenURL: market://details?id=com.example.game",
			"Button pressed = 0", "Application.OpenURL: market://details?id=com.example.game",
			"setTitle(Notifications)", "setButton(-1, Settings, ", "Button pressed = 1", ".startActivity(android.content.Intent(android.settings.SETTINGS))",
			"Can't determine the button press", "setTitle(New Version)");
		// The second update prompt, while the first was up, was not shown; the answer 0 opened nothing.
		Assert.Equal(5, Count(output, "setTitle(New Version)"));
		// Six prompt calls give five titles, because one was skipped. The two store openings come
		// from answer 1 on the update prompt and answer 0 on the forced one.
		Assert.Equal(2, Count(output, "Application.OpenURL"));
	}

	// J32
	[Fact]
	public void TheInstallIdFileIsMadeKeptAndRepaired()
	{
		using GameRun run = new GameRun();
		// The id file sits in the run's data dir and outlives each start.
		string path = Path.Combine(run.DataDir, "fauid.txt");
		run.Play("cPrivacyHelper.OnAcceptPressed", "quit");
		string id = File.ReadAllText(path).Trim();
		// The first start after consent must write a parseable GUID.
		Assert.True(Guid.TryParse(id, out _));
		Assert.Contains("AdFramework: init AdFrameworkInterface {} " + id, run.Play("quit"));
		// Overwriting it with text that is not a GUID forces a new one.
		File.WriteAllText(path, "not an id\n");
		string output = run.Play("quit");
		string repaired = File.ReadAllText(path).Trim();
		Assert.True(Guid.TryParse(repaired, out _));
		// The replacement is a new GUID, and the next init uses it.
		Assert.NotEqual(id, repaired);
		Assert.Contains("AdFramework: init AdFrameworkInterface {} " + repaired, output);
	}

	// J32: the Java trunk (mended: it is told "paused" before it stops)
	[Fact]
	public void TheJavaTrunkFollowsPauseAndIsPausedBeforeItStops()
	{
		using GameRun run = new GameRun();
		// Two pauses in a row, then resume and quit.
		string output = run.Play("pause", "pause", "resume", "quit");
		// The repeated pause adds no call. Quitting kills the ad plugin, then sends q(True) before
		// r().
		InOrder(output, "Java: com.elnerex.fatapptrunk.a.p(", "Java: com.elnerex.fatapptrunk.a.q(True)", "Java: com.elnerex.fatapptrunk.a.q(False)",
			"AdFramework: kill", "Java: com.elnerex.fatapptrunk.a.q(True)", "Java: com.elnerex.fatapptrunk.a.r()");
		// Three q calls in all: first pause, resume and quit.
		Assert.Equal(3, Count(output, "fatapptrunk.a.q("));
	}

	// J27: the ads popup's video is unavailable, its purchase answers unpaid, keeping the ads closes it.
	[Fact]
	public void TheAdsPopupChoicesEndAsTheCodeSays()
	{
		using GameRun run = new GameRun();
		// IsPageActive is checked after buying, where the popup stays, and after keeping ads,
		// where it closes.
		string output = run.Play("cPrivacyHelper.OnAcceptPressed", "cUIManager.ShowPage ADS_POPUP_SCREEN", "wait 1",
			"cAdsPopupScreen.OnWatchVideoPressed", "wait 1", "cAdsPopupScreen.OnBuyNoAdsPressed", "wait 1",
			"cUIManager.IsPageActive ADS_POPUP_SCREEN", "cAdsPopupScreen.OnKeepAdsPressed", "wait 1",
			"cUIManager.IsPageActive ADS_POPUP_SCREEN", "quit");
		// Buying logs the IAP choice and the purchase ends unpaid.
		InOrder(output, "Video:Unavailable:AdsPopup", "setTitle(Video Unavailable)", "Video:Requested:AdsPopup",
			"AdsPopup:Choice:IAP", "is cancelled unpaid", "= True", "AdsPopup:Choice:Enable", "= False");
		// With no ad shown, the video choice is never logged.
		Assert.DoesNotContain("AdsPopup:Choice:Video", output);
	}

	// J27: out of energy, the level panel's video asks for the quick energy video.
	[Fact]
	public void TheQuickEnergyVideoFromTheLevelPanelEndsInTheUnavailableAlert()
	{
		using GameRun run = new GameRun();
		// Taking five pips empties the energy, so pressing play on level 0 leads to the panel's
		// video option.
		string output = run.Play("cPrivacyHelper.OnAcceptPressed", "cEnergyManager.AddPips -5", "cGameManager.StartState LEVEL_SELECT",
			"wait 1", "cLevelSelectSidePanel.Show 0", "wait 1", "cLevelSelectSidePanel.OnPlayPressed", "wait 1",
			"cLevelSelectSidePanel.OnWatchVideoPressed", "wait 1", "cEnergyManager.GetPips", "cVideoAdsManager.IsBusy", "quit");
		// Energy is still 0 after the unavailable video, and the manager is not busy.
		InOrder(output, "Video:Unavailable:Energy_Vid", "setTitle(Video Unavailable)", "Video:Requested:Energy_Vid", "= 0", "= False");
		Assert.DoesNotContain("page VIDEO_LOADING_SCREEN", output);
	}
}
