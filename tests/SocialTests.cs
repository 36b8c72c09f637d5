using System;
using System.IO;
using ElneRex.Social;
using Soomla.Store;
using UnityEngine;
using Xunit;

// Cross-promo, rate-me, social and the back button (issue 11). Remote data sets are files in a
// temp folder, given to the game as a file:// base URL (GAME_REMOTE_DATA_URL).
public class SocialTests
{
	const string XPro = "{\"crosspromo\":{\"tags\":[\"GameA\",\"GameB\"],\"locations\":{\"TitleScreen\":{\"videoloops\":2,\"gamesplayed\":0}},\"noAdsDisables\":1}}";
	const string CrossPromo = "{\"games\":[\"GameA\",\"GameB\"]}";

	// A folder holding the given sets (name, json, name, json, ...); returns its file:// base URL.
	static string RemoteData(string folder, params string[] sets)
	{
		Directory.CreateDirectory(folder);
		for (int i = 0; i < sets.Length; i += 2)
			File.WriteAllText(Path.Combine(folder, sets[i] + ".json"), sets[i + 1]);
		return "file://" + folder + "/";
	}

	[Fact]
	public void CrossPromoIsDownloadedShownOnTitleAndLoadedFromTheCopyNextStart()
	{
		using GameRun run = new GameRun();
		string url = RemoteData(Path.Combine(run.DataDir, "remote"), "xpro", XPro, "crosspromo", CrossPromo);

		string first = run.PlayWith("GAME_REMOTE_DATA_URL", url, "wait 3", "cCrossPromoVideoDisplay.IsShowing", "cPrivacyHelper.OnAcceptPressed",
			"cGameManager.TransitionToState SPONSORS", "wait 2", "escape", "wait 3", "quit");
		Assert.Contains("[CrossPromo] No file exists with filename", first);
		Assert.Contains("[CrossPromo] Downloading CrossPromo crc from: " + url + "crosspromo.json", first);
		Assert.Contains("[CrossPromo] Catalog updated: 2 video(s)", first);
		Assert.Contains("[CrossPromo] Show at TitleScreen", first);
		Assert.Contains("[CrossPromo] Playing video GameA at TitleScreen (loops 2)", first);
		Assert.Contains("= True", first);
		// Back on the title screen the panel comes up again with the next video.
		Assert.Contains("[CrossPromo] Playing video GameB at TitleScreen (loops 2)", first);

		// No URL this time: the saved copy is what loads.
		string second = run.Play("wait 1", "cRemoteCrossPromoData.GetJsonString", "quit");
		Assert.DoesNotContain("No file exists", second);
		Assert.Contains("= " + CrossPromo, second);
	}

	[Fact]
	public void CrossPromoFailedDownloadKeepsTheCopyAndNoUrlIsRefused()
	{
		using GameRun run = new GameRun();
		string folder = Path.Combine(run.DataDir, "remote");
		string url = RemoteData(folder, "xpro", XPro, "crosspromo", CrossPromo);
		run.PlayWith("GAME_REMOTE_DATA_URL", url, "wait 2", "quit");

		File.Delete(Path.Combine(folder, "crosspromo.json"));
		string failed = run.PlayWith("GAME_REMOTE_DATA_URL", url, "wait 2", "cRemoteCrossPromoData.IsDownloading", "cRemoteCrossPromoData.GetJsonString", "quit");
		Assert.Contains("[CrossPromo] Error in request to " + url + "crosspromo.json", failed);
		Assert.Contains("= False", failed);
		Assert.Contains("= " + CrossPromo, failed);

		// Without a URL the code refuses the download and is no longer downloading.
		string noUrl = run.Play("wait 1", "cRemoteCrossPromoData.RequestDownload", "cRemoteCrossPromoData.IsDownloading", "quit");
		Assert.Contains("[CrossPromo] Can't download data as no URL is provided\n= True\n= False", noUrl);
	}

	[Fact]
	public void CrossPromoPanelHidesOnlyWhenTheNoAdsPurchaseTurnsItOff()
	{
		string folder = Path.Combine(Path.GetTempPath(), "socialtest-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_URL", RemoteData(folder, "xpro", XPro, "crosspromo", CrossPromo));
		try
		{
			using InProcessGame game = new InProcessGame();
			Engine.Run(3);
			cCrossPromoVideoDisplay display = Main.CrossPromoVideoDisplay;
			Assert.True(display.IsShowing());

			// The store event without a no-ads item leaves the panel up.
			display.OnRemoveAdsStoreEvent();
			Assert.True(display.IsShowing());

			// The no-ads item, with "noAdsDisables": cross-promo goes.
			StoreInventory.GiveItem(Main.NoAdsItemID, 1);
			StoreEvents.OnItemPurchased(StoreInfo.GetItemByItemId(Main.NoAdsItemID) as PurchasableVirtualItem, "");
			Assert.False(display.IsShowing());
			Assert.False(Main.CrossPromoVideoPlayer.CanShowAds());
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_URL", null);
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void RateMeAnswerRateOpensTheStoreLinkAndIsKept()
	{
		using GameRun run = new GameRun();
		string first = run.Play("wait 1", "cGenericPopupScreen.SetupRateMePopup", "cUIManager.ShowPage RATE_ME_SCREEN", "wait 1", "screen", "cGenericPopupScreen.OnGoPressed", "wait 1", "quit");
		Assert.Contains("page RATE_ME_SCREEN", first);
		Assert.Contains("m_TitleText: RATE US", first);
		Assert.Contains("Application.OpenURL: market://details?id=", first);

		string second = run.Play("wait 1", "cRateMeManager.HasRatingBeenGiven", "PlayerPrefs.GetInt RateMe_SessionsStarted", "cRateMeManager.TryShowRateMePopupAndClearConditions", "quit");
		Assert.Contains("= True", second);
		Assert.Contains("= 2", second);
		Assert.Contains("= False", second);
	}

	[Fact]
	public void RateMeAsksAfterARunOnlyWhenTheRulesPassAndNotAgainTheSameDay()
	{
		using InProcessGame game = new InProcessGame();
		Engine.Run(1);
		cGenericPopupScreen popup = Main.m_GenericPopupScreen;

		// First boot: not asked.
		popup.TryShowRateMePopup();
		Assert.False(Main.UIManager.IsPageActive(cPage.ePage.RATE_ME_SCREEN));

		// A later boot, level 5 unlocked and a new personal best: asked.
		Main.SaveDataStats.SetNumberOfBootups(2);
		Main.SaveDataPlayer.SetLevelUnlockedIndex(4);
		Main.GameModeManager.m_bRateMeNewPersonalBest = true;
		popup.TryShowRateMePopup();
		Assert.True(Main.UIManager.IsPageActive(cPage.ePage.RATE_ME_SCREEN));
		Assert.Equal("RATE US", popup.m_TitleText.text);

		// "Later": not asked again the same day.
		popup.OnCancelPressed();
		Assert.True(Main.RateMeManager.HasRatingBeenDenied());
		Assert.False(Main.UIManager.IsPageActive(cPage.ePage.RATE_ME_SCREEN));
		Assert.False(Main.RateMeManager.TryShowRateMePopupAndClearConditions());

		// The next day it asks again; "never" stops it.
		Main.SaveDataStats.SetLastRateMePopupDay(DateTime.Now.AddDays(-1).DayOfYear);
		popup.TryShowRateMePopup();
		Assert.True(Main.UIManager.IsPageActive(cPage.ePage.RATE_ME_SCREEN));
		popup.OnNeverPressed();
		Assert.True(Main.RateMeManager.HasRatingBeenDisliked());
		Assert.False(Main.RateMeManager.TryShowRateMePopupAndClearConditions());
		Assert.DoesNotContain("Application.OpenURL", game.Output.ToString());
	}

	[Fact]
	public void LeaderboardRowShowsTheBestScoreAndASaveDeleteResetsIt()
	{
		using GameRun run = new GameRun();
		string output = run.Play("wait 1",
			"cSocialPlayerManager.SubmitScore Main 1500",
			"cSocialPlayerManager.SubmitScore Main 900",
			"cUIManager.ShowPage LEADERBOARD_SCREEN", "wait 1", "screen",
			"cSaveDataManager.DeleteSave",
			"cUIManager.HidePage LEADERBOARD_SCREEN", "wait 1",
			"cUIManager.ShowPage LEADERBOARD_SCREEN", "wait 1", "screen",
			"cFacebookLogInOut.ToggleFacebookLoginState", "quit");
		Assert.Contains("[Social] Score 1500 on \"Main\": HIGHSCORE_UPDATED (best 1500)", output);
		Assert.Contains("[Social] Score 900 on \"Main\": NO_CHANGE (best 1500)", output);
		int best = output.IndexOf("m_Score: 1,500");
		Assert.True(best > 0);
		Assert.Contains("m_AlternateFontText: Me", output);
		Assert.Contains("m_Score: 0", output.Substring(best));
		Assert.Contains("[Facebook] Login failed: no Facebook service", output);
	}

	[Fact]
	public void WeeklyBoardsRollOverAndOtherBoardsKeepTheirScores()
	{
		using InProcessGame game = new InProcessGame();
		cSocialPlayerManager manager = Main.SocialPlayerManager;
		cSocialPlayer me = manager.GetMe();
		Assert.Equal(cSocialPlayerManager.eSetScoreResult.NO_CHANGE, manager.SubmitScore("NoSuchBoard", 100));

		// A new week: "Main" is not a weekly tournament, so its score stays.
		manager.SubmitScore("Main", 700);
		int week = me.GetLastProcessedWeek();
		me.SetLastProcessedWeek(week - 1);
		Engine.Frame();
		Assert.Equal(week, me.GetLastProcessedWeek());
		Assert.Equal(700, me.GetScore("Main"));

		// A weekly board: the week's score moves into the history, the best stays.
		manager.m_Leaderboards.Add(new cLeaderboardModes { m_LeaderboardName = "Weekly", m_IsWeeklyTournament = true, m_HistoryLength = 2 });
		cSocialPlayer player = new cSocialPlayer(eSocialType.SOCIAL_NATIVE, "p1", "Ann", "Lee", null);
		Assert.Equal(cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED, player.SetScore(500, "Weekly"));
		player.SetLastProcessedWeek(week - 1);
		player.MoveAlongWeeklyScores("Weekly", week);
		Assert.Equal(0, player.GetScore("Weekly", 0));
		Assert.Equal(500, player.GetScore("Weekly", 1));
		Assert.Equal(500, player.GetHighscore("Weekly"));
		// A rank given later replaces the best score's unset (-1) rank.
		Assert.Equal(cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED, player.SetHighscore(500, "Weekly", -1, 3));

		// With a linked account, a Soomla UID goes to the account of its social ID alone.
		player.AddSocialAccount(eSocialType.SOCIAL_SELF, "p2", "Ann", "Lee", null);
		player.AddSoomlaUID("p1", "uid1");
		Assert.Equal("uid1", player.GetPlayerDataForID("p1").SoomlaUID);
		Assert.Equal(string.Empty, player.GetPlayerDataForID("p2").SoomlaUID);
	}

	[Fact]
	public void EscapeGoesToTheNewestListenerFirst()
	{
		using GameRun run = new GameRun();
		string output = run.Play("wait 2", "cPrivacyHelper.OnAcceptPressed", "wait 1",
			"cGameManager.TransitionToState SPONSORS", "wait 2",
			"cGenericPopupScreen.SetupRateMePopup", "cUIManager.ShowPage RATE_ME_SCREEN", "wait 1",
			"escape", "wait 1", "cUIManager.IsPageActive RATE_ME_SCREEN", "cRateMeManager.HasRatingBeenDenied",
			"escape", "wait 2", "quit");
		// The popup (newest) takes the first press: it closes as "later"; the top bar's home button takes the second.
		int closed = output.IndexOf("= False\n= True");
		Assert.True(closed > 0, output);
		Assert.DoesNotContain("SPONSORS -> TRANSITION", output.Substring(0, closed));
		Assert.Contains("TRANSITION -> TITLE_SCREEN", output.Substring(closed));
	}
}
