using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// Sponsor challenges (J17), the free gift screen that the "FreeGift" deep link opens (J4) and the
// local reminders scheduled on pause (J33, P9), through the start and the host.
public class SponsorsTests
{
	static readonly string[] Title = { "cPrivacyHelper.OnAcceptPressed", "wait 1.5" };
	static readonly string[] OpenSponsors = { "cTitleScreen.OnSponsorsPressed", "wait 1.5" };
	static readonly string[] Home = { "cTopBarScreen.OnHomeButtonPressed", "wait 1.5" };

	// From the map: starts level 1 and skips its intro (a tap) and its tutorial dialogue; the
	// countdown then runs.
	static readonly string[] StartLevel1 = { "cLevelScrollMap.OnLevelButtonPressed 1", "cLevelSelectSidePanel.OnPlayPressed", "wait 3", "touch", "wait 1",
		"cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed" };

	// The values that the host printed for the calls that return one ("= value"), in order.
	static string[] Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).Trim()).ToArray();
	}

	static int Count(string output, string text)
	{
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	// Plays with a "tweakables" remote data set served from a folder of the run's own.
	static string PlayWithTweakables(GameRun run, string json, string[] commands)
	{
		string folder = Path.Combine(run.DataDir, "remote");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "tweakables.json"), json);
		return run.PlayWith("GAME_REMOTE_DATA_URL", new Uri(folder + "/").AbsoluteUri, commands);
	}

	// J17: the first visit seeds the three tutorial challenges with 24 h to go.
	[Fact]
	public void FirstVisitShowsTheTutorialSet()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, OpenSponsors, "screen"));

		Assert.Contains("TRANSITION -> SPONSORS", output);
		Assert.Contains("m_Challenge1DescriptionText: Score 1000 points", output);
		Assert.Contains("m_Challenge1ProgressText: 0/1000", output);
		Assert.Contains("m_Challenge1RewardText: 5 Beast Points", output);
		Assert.Contains("m_Challenge2DescriptionText: Jump 3 obstacles", output);
		Assert.Contains("m_Challenge3DescriptionText: Score 2 touchdowns", output);
		Assert.Contains("m_Challenge3RewardText: 2 Energy", output);
		Assert.Contains("m_TimeRemainingText: 23h 59m", output);
		Assert.DoesNotContain("Exception", output);
	}

	// J17: the set and its collected reward are kept by the next start; once the saved expiry has
	// passed, opening the page makes a new easy/medium/hard set open at this progress, with nothing
	// collected (the old set's per-slot flags do not carry over).
	[Fact]
	public void NewSetOnceTheSavedExpiryHasPassed()
	{
		using GameRun run = new GameRun();
		run.Play(Commands(Title, OpenSponsors, "cSponsorChallengeScreen.OnSkipPressed 1", "cSponsorChallengeScreen.OnCollectPressed 1"));
		string kept = run.Play(Commands("wait 1.5", OpenSponsors, "screen",
			"Main.SaveDataPlayer.SetSponsorChallengeExpireDate \"2000-01-01 00:00:00\"", "cSaveDataManager.SaveGame"));
		string renewed = run.Play(Commands("wait 1.5", OpenSponsors, "screen"));

		Assert.Contains("m_Challenge1ProgressText: Collected", kept);
		Assert.Contains("m_Challenge2DescriptionText: Jump 3 obstacles", kept);

		Assert.Matches("m_Challenge1DescriptionText: (Avoid 10 tackles|Earn 5 stars)", renewed);
		Assert.Contains("m_Challenge2DescriptionText: Juke past 8 tacklers", renewed);
		Assert.Contains("m_Challenge3DescriptionText: Score 25000 points", renewed);
		Assert.DoesNotContain("Collected", renewed);
		Assert.Contains("m_TimeRemainingText: 23h 59m", renewed);
		Assert.DoesNotContain("Exception", kept + renewed);
	}

	// J17, J12: two runs add up at their game overs (the banner at the second run's start shows the
	// first run's 600); the second completes the challenge, the banner shows it and hides; the
	// reward then waits and interrupts the way back to the map, and collecting it resumes the map.
	[Fact]
	public void ProgressFromTwoRunsIsCollectedOnTheWayToTheMap()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, OpenSponsors, Home, "cGameManager.TransitionToState LEVEL_SELECT", "wait 1.5",
			StartLevel1, "wait 3", "cGameModeManager.AddScore ZONE 600", "cGameModeManager.TriggerOutOfBounds", "wait 3.5",
			"cSponsorsManager.GetChallengeProgressNormalised 1", "cSponsorsManager.CheckChallengeWaitingCount",
			"cGameOverScreen.OnSkipPressed", "cGameManager.OnResultsContinuePressed", "wait 1.5",
			StartLevel1, "wait 2", "screen", "cUIManager.IsPageActive OBJECTIVE_PROGRESS_SCREEN",
			"wait 1", "cGameModeManager.AddScore ZONE 600", "cGameModeManager.TriggerOutOfBounds", "wait 1", "screen",
			"cUIManager.IsPageActive OBJECTIVE_PROGRESS_SCREEN", "wait 5", "cUIManager.IsPageActive OBJECTIVE_PROGRESS_SCREEN",
			"cSponsorsManager.CheckChallengeWaitingCount", "cGameOverScreen.OnSkipPressed", "cGameManager.OnResultsContinuePressed", "wait 1.5", "screen",
			"cSponsorCompleteScreen.OnCollectPressed", "wait 1.5", "screen"));

		Assert.Equal(new[] { "0.6", "0", "True", "True", "False", "1" }, Values(output));
		Assert.Contains("m_ProgressText: 600/1000", output);
		Assert.Contains("m_ProgressText: 1000/1000", output);
		Assert.Contains("LEVEL_COMPLETE -> SPONSOR_COLLECTION", output);
		Assert.Contains("m_DescriptionText: Score 1000 points", output);
		Assert.Contains("m_RewardText: 5 Beast Points", output);
		Assert.Contains("Sponsor challenge 1 collected: 5 BeastPoints", output);
		Assert.Contains("m_BeastPointsText: 5", output.Substring(output.IndexOf("SPONSOR_COLLECTION -> LEVEL_SELECT")));
		Assert.DoesNotContain("Exception", output);
	}

	// A touchdown counts at its own run's game over: two won runs complete "Score 2 touchdowns".
	[Fact]
	public void EachTouchdownCountsAtItsOwnGameOver()
	{
		using GameRun run = new GameRun();
		string[] win = { "wait 3", "cGameModeManager.AddScore ZONE 100", "cGameModeManager.TriggerTouchdown", "wait 13",
			"cLevelUpScreen.OnContinuePressed", "cGameManager.OnResultsContinuePressed", "wait 1.5" };
		string output = run.Play(Commands(Title, OpenSponsors, Home, "cGameManager.TransitionToState LEVEL_SELECT", "wait 1.5",
			StartLevel1, win, "cLevelScrollMap.OnLevelButtonPressed 1", "cLevelSelectSidePanel.OnPlayPressed", "wait 3", "touch", "wait 1", win,
			"cSponsorCompleteScreen.OnCollectPressed", "cSponsorCompleteScreen.OnCollectPressed", "wait 1.5", Home, OpenSponsors, "screen"));

		Assert.Contains("Sponsor challenge 3 collected: 2 Energy", output);
		Assert.Contains("m_Challenge3ProgressText: Collected", output);
		Assert.DoesNotContain("Exception", output);
	}

	// J17: skip counts a challenge as done and its reward is collected once; a reset takes the
	// progress back to 0 and with it the waiting reward, so leaving the page is not interrupted.
	[Fact]
	public void SkipCollectAndResetOnTheSponsorPage()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, OpenSponsors,
			"cSponsorChallengeScreen.OnSkipPressed 1", "cSponsorChallengeScreen.OnCollectPressed 1", "cSponsorChallengeScreen.OnCollectPressed 1",
			"cSponsorChallengeScreen.OnSkipPressed 2", "cSponsorsManager.CheckChallengeWaitingCount", "screen",
			"cSponsorChallengeScreen.OnResetPressed 2", "cSponsorsManager.CheckChallengeWaitingCount", "wait 2", "screen", Home));

		Assert.Equal(new[] { "1", "0" }, Values(output));
		Assert.Equal(1, Count(output, "Sponsor challenge 1 collected: 5 BeastPoints"));
		Assert.Contains("m_Challenge1ProgressText: Collected", output);
		Assert.Contains("m_Challenge2ProgressText: Complete", output);
		Assert.Contains("m_Challenge2ProgressText: 0/3", output);
		Assert.Contains("m_BeastPointsText: 5", output);
		Assert.Contains("SPONSORS -> TRANSITION", output);
		Assert.Contains("TRANSITION -> TITLE_SCREEN", output);
		Assert.DoesNotContain("SPONSOR_COLLECTION", output);
		Assert.DoesNotContain("Exception", output);
	}

	// screens.md §4, 8-9: a remote override turns the easy AVOID_TACKLES into SHOWBOAT_FOR_SECONDS
	// (no description, no progress: never picked) and the only unlocked medium challenge into one
	// locked until level 27 (no medium can be picked: the slot keeps the list's first entry).
	[Fact]
	public void NewSetSkipsShowboatingAndSurvivesADifficultyWithNothingOpen()
	{
		using GameRun run = new GameRun();
		string output = PlayWithTweakables(run, "{\"SponsorChallenges\":\"3,5,10,false,false|9,6,8,false,false\"}",
			Commands(Title, OpenSponsors, "cSponsorsManager.ResetTotalSponsorChallenges", Home, OpenSponsors, "screen"));

		Assert.Contains("Data set \"tweakables\" processed", output);
		string page = output.Substring(output.LastIndexOf("page SPONSORS_SCREEN"));
		Assert.Contains("m_Challenge1DescriptionText: Earn 5 stars", page);
		Assert.Contains("m_Challenge2DescriptionText: Score 1000 points", page);
		Assert.Contains("m_Challenge3DescriptionText: Score 25000 points", page);
		Assert.DoesNotContain("Exception", output);
	}

	// J4: the free gift is given once (coins through the store, counted, timer restarted); opened
	// again while not ready, the page shows the time left and claiming is refused.
	[Fact]
	public void FreeGiftGivenThenRefusedWhileNotReady()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, "cFatStoreManager.GetItemBalance currency_coins",
			"cDeepLinkManager.OnDeepLink FreeGift", "wait 1", "screen", "cFreeGiftScreen.OnClaimPressed", "wait 1.5",
			"cFatStoreManager.GetItemBalance currency_coins", "cDeepLinkManager.OnDeepLink FreeGift", "wait 1", "screen",
			"cFreeGiftScreen.OnClaimPressed", "cFreeGiftScreen.OnClosePressed", "wait 1.5",
			"cFatStoreManager.GetItemBalance currency_coins", "Main.SaveDataPlayer.GetFreeGiftRecievedCount"));

		int[] values = Values(output).Select(int.Parse).ToArray();
		Assert.Equal(2, Count(output, "TITLE_SCREEN -> FREE_GIFT_ENTER"));
		Assert.Contains("m_RewardText: 10 Coins", output);
		Assert.Equal(1, Count(output, "Free gift given: 10 COINS"));
		Assert.Matches("m_TimerText: 0[34]:[0-5][0-9]:[0-5][0-9]", output);
		Assert.Matches("No free gift to claim: next one in 14[34][0-9][0-9] s", output);
		Assert.Equal(new[] { values[0] + 10, values[0] + 10, 1 }, values.Skip(1).ToArray());
		Assert.DoesNotContain("Exception", output);
	}

	// J33, P9: on pause the free gift gets its reminder when it is ready and a follow-up 3 h later,
	// and the sponsor set its reminder at its expiry; on resume they are cancelled.
	[Fact]
	public void RemindersScheduledOnPauseAndCancelledOnResume()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, "cDeepLinkManager.OnDeepLink FreeGift", "wait 1", "cFreeGiftScreen.OnClaimPressed", "wait 1.5",
			OpenSponsors, "pause", "resume"));

		Assert.Matches("Notification scheduled in 14[34][0-9][0-9] s: \"Your free gift is ready!\"", output);
		Assert.Matches("Notification scheduled in 25[12][0-9][0-9] s: \"Your free gift is ready!\"", output);
		Assert.Matches("Notification scheduled in 86[34][0-9][0-9] s: \"New sponsor challenges\" / \"Your sponsors have new challenges for you!\"", output);
		Assert.Contains("Notifications cancelled: 3", output);
	}

	// A ready gift gets only the follow-up reminder; with no sponsor set yet (expiry long past)
	// the sponsor reminder is not scheduled.
	[Fact]
	public void PauseWithGiftReadyAndNoSponsorSet()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(Title, "pause"));

		Assert.Equal(1, Count(output, "Notification scheduled"));
		Assert.Contains("Notification scheduled in 10800 s: \"Your free gift is ready!\"", output);
		Assert.Contains("Notification not scheduled (due time already passed): New sponsor challenges", output);
	}
}
