using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Playing a level (J6-J11) and energy (J13): the level's world is not written, so its events are
// typed as commands on cGameModeManager (AddScore, TriggerTouchdown, ...).
public class PlayTests
{
	// From the title screen to the level map.
	static readonly string[] ToMap = { "cPrivacyHelper.OnAcceptPressed", "cGameManager.TransitionToState LEVEL_SELECT", "wait 1.5" };

	// Starts a level from its side panel and skips the intro with a tap: it ends in the FTUE or
	// the countdown.
	static string[] Start(int level)
	{
		return new[] { "cLevelScrollMap.OnLevelButtonPressed " + level, "cLevelSelectSidePanel.OnPlayPressed", "wait 3", "touch", "wait 1" };
	}

	// From the countdown: scores, crosses the end zone, waits out the camera cut and closes the
	// level-up page.
	static string[] Win(int zoneScore)
	{
		return new[] { "wait 3", "cGameModeManager.AddScore ZONE " + zoneScore, "cGameModeManager.TriggerTouchdown", "wait 13", "cLevelUpScreen.OnContinuePressed" };
	}

	// From the countdown: runs out of bounds and waits for the end of the run.
	static readonly string[] Lose = { "wait 3", "cGameModeManager.TriggerOutOfBounds", "wait 3.5" };

	static readonly string[] Tutorial1 = { "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed" };

	static List<int> Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => int.Parse(l.Substring(2).Trim())).ToList();
	}

	[Fact]
	public void ALevelLoadsAtLeastTwoSecondsThenPlaysIntroTutorialCountdownAndGameplay()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, "cLevelScrollMap.OnLevelButtonPressed 1", "cLevelSelectSidePanel.OnPlayPressed",
			"wait 1", "screen", "wait 1.5", "cEnergyManager.GetPips",
			"wait 4.5", "screen", Tutorial1, "screen", "wait 4", "screen"));
		// After 1 s the scene is loaded but the loading page stays: loading lasts 2 s.
		InOrder(output, "LEVEL_SELECT -> LEVEL_LOADING", "Scene loaded: Level_01", "page LEVEL_LOADING_SCREEN",
			"LEVEL_LOADING -> LEVEL_STARTING", "LEVEL_STARTING -> PLAYING", "= 4",
			"page NARRATIVE_SCREEN", "m_DialogueText: Welcome to the team, rookie!",
			"GameModeManager-StartGame", "m_CountdownText: 3", "m_TimeValueText: 00:2");
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ATapSkipsTheIntroBehindAFadeAndALevelWithoutTutorialGoesStraightToTheCountdown()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, "cLevelScrollMap.OnLevelButtonPressed 3", "cLevelSelectSidePanel.OnPlayPressed",
			"wait 2.5", "touch", "screen", "wait 0.6", "screen"));
		string[] screens = output.Split("GAMEPLAY_SCREEN");
		InOrder(output, "LEVEL_STARTING -> PLAYING", "page FADE_TO_BLACK_SCREEN", "GameModeManager-StartGame", "m_CountdownText: 3");
		Assert.DoesNotContain("FADE_TO_BLACK", screens.Last());
		Assert.DoesNotContain("Tried to start the FTUE state", output);
	}

	[Fact]
	public void ScoreEventsShowOnTheHudAndRunningOutOfTimeEndsTheRun()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, Start(3), "wait 3", "cGameModeManager.AddScore JUKE 500",
			"cGameModeManager.IncreaseScoreMultiplier", "cGameModeManager.AddScore ZONE 400", "cGameModeManager.AddScore COUNT 50",
			"wait 1.5", "screen", "wait 33", "cGameOverScreen.OnSkipPressed", "wait 3", "screen"));
		// The juke is a gold popup, the zone a red one, each with its own total.
		InOrder(output, "m_ScoreValueText: 950", "m_ScoreMultiplierText: x2", "m_TimeValueText: 00:2", "m_RedScoreText: +400", "m_GoldScoreText: +500",
			"Gameplay:Death:Stage_3:950:OutOfTime", "PLAYING -> LEVEL_COMPLETE", "page RESULTS_SCREEN",
			"m_JukeScoreText: 500", "m_ZoneScoreText: 800", "m_TotalScoreText: 1300");
		// A lost run gets no stars.
		Assert.Contains("Gameplay:Success:Stage_3:1300:0", output);
	}

	// A touchdown pulsing the red popup while its animation plays counts double with the x2 bonus,
	// as a restart does.
	[Fact]
	public void RedPopupPulseWithTheX2BonusDoublesThePoints()
	{
		using InProcessGame game = new InProcessGame();
		Main.UIManager.ShowPage(cPage.ePage.EFFECTS_SCREEN);
		Engine.Run(1);
		cScoreGameplayPopup popup = Main.m_ScoreGameplayPopup;
		Main.GameModeManager.HasCollectedx2Bonus = true;
		popup.SetScoreType(cGameModeManager.eScoreType.TOUCHDOWN, 100);
		popup.m_nNumberOfActiveAnimations = 1;
		popup.SetScoreType(cGameModeManager.eScoreType.TOUCHDOWN, 100);
		Assert.Equal("x2   +400", popup.m_RedScoreText.text);
	}

	[Fact]
	public void ATouchdownEndsTheRunAfterTheCameraCutAndADeathGoesThroughTheReplay()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, Start(3), "# ignored during the countdown", "cGameModeManager.TriggerTouchdown",
			"wait 3", "cGameModeManager.TriggerTouchdown", "cGameModeManager.TriggerOutOfBounds", "cGameModeManager.TriggerCheerleaders",
			"wait 5", "# the celebration and the camera cut", "cEnergyManager.GetPips", "wait 2", "screen",
			"cLevelUpScreen.OnContinuePressed", "cGameManager.OnResultsRetryPressed", "wait 3", "touch", "wait 4", "cGameModeManager.TriggerPlayerDied", "wait 3.2",
			"screen", "wait 1", "screen"));
		InOrder(output, "= 4", "PLAYING -> LEVEL_COMPLETE", "page RESULTS_SCREEN", "m_TimeBonusScoreText: 1050/1050",
			"LEVEL_COMPLETE -> LEVEL_STARTING", "page TAP_TO_SKIP_SCREEN", "page REPLAY_SCREEN", "PLAYING -> LEVEL_COMPLETE",
			"page GAME_OVER_SCREEN");
		// The touchdown counted once: the win went to the results, not to the game-over page.
		Assert.Single(output.Split('\n').Where(l => l.Contains("Gameplay:Success:Stage_3")));
	}

	[Fact]
	public void ResultsSaveTheHighscoreStarsXpAndTheUnlock()
	{
		using GameRun run = new GameRun();
		// The new-highscore sound plays for a new best only (not for the lower retry).
		string first = run.Play(Commands(ToMap, Start(1), Tutorial1, "wait 3", "cGameModeManager.AddScore ZONE 1500",
			"cGameModeManager.TriggerTouchdown", "wait 7", "cAudioManager.IsSoundPlaying NEW_HIGH_SCORE", "wait 6", "screen",
			"cLevelUpScreen.OnContinuePressed", "cGameManager.OnResultsRetryPressed", "wait 3", "touch", "wait 4",
			"cGameModeManager.AddScore ZONE 100", "cGameModeManager.TriggerTouchdown", "wait 7", "cAudioManager.IsSoundPlaying NEW_HIGH_SCORE"));
		InOrder(first, "= True", "page RESULTS_SCREEN", "m_TotalScoreText: 2500", "page LEVEL_UP_SCREEN", "m_LevelText: LEVEL 2", "= False");
		Assert.Contains("Gameplay:Success:Stage_1:2500:2", first);

		string second = run.Play(Commands("cLevelManager.GetCurrentSceneName", ToMap, "cLevelScrollMap.OnLevelButtonPressed 1", "screen"));
		InOrder(second, "= Level_02", "m_StarsText: 2/3", "m_HighscoreText: 2,500");
	}

	[Fact]
	public void AStarGateKeepsTheNextLevelLockedWithoutEnoughStars()
	{
		using GameRun run = new GameRun();
		// Level 9 (no gate) unlocks level 10; level 10 needs 20 stars for level 11 and 6 are won.
		run.Play(Commands(ToMap, Start(9), Win(6000), "cGameManager.OnResultsContinuePressed", "wait 1",
			Start(10), Win(6000), "cGameManager.OnResultsContinuePressed", "wait 1", "cGameManager.ContinueAfterLeaderboard"));
		Assert.Contains("= Level_10", run.Play("cLevelManager.GetCurrentSceneName", "quit"));
	}

	[Fact]
	public void ALostRunOffersOneReviveThatGivesItsPipBackThenARetryCostsOne()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, Start(3), Lose, "screen", "cEnergyManager.GetPips",
			"# no rewarded video is ever available", "cGameOverScreen.OnWatchVideoPressed",
			"cGameManager.OnResultsRetryPressed", "cGameOverScreen.OnRetryPressed", "wait 1", "cEnergyManager.GetPips",
			"touch", "wait 1", Lose, "screen", "cGameManager.OnResultsRetryPressed", "wait 1", "cEnergyManager.GetPips"));
		InOrder(output, "page GAME_OVER_SCREEN", "Video:Unavailable:Continue_Vid", "Interstitial:Unavailable:Retry_Int",
			"LEVEL_COMPLETE -> LEVEL_STARTING", "page RESULTS_SCREEN", "Interstitial:Unavailable:GameOver_Alt_Int",
			"LEVEL_COMPLETE -> LEVEL_STARTING");
		// The results page's retry did nothing under the game-over page; the revive was free.
		Assert.Equal(new List<int> { 4, 4, 3 }, Values(output));
		Assert.Equal(2, output.Split("page GAME_OVER_SCREEN").Length);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void NextLevelLoadsItsSceneAndTheResultsContinueGoesBackToTheMap()
	{
		using GameRun run = new GameRun();
		string output = run.Play(Commands(ToMap, Start(1), Tutorial1, Win(1500), "cGameManager.OnResultsNextLevelPressed",
			"wait 1", "cEnergyManager.GetPips", "wait 2", "wait 4.5", "screen",
			"cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", Lose, "cGameOverScreen.OnSkipPressed",
			"cGameManager.OnResultsContinuePressed", "wait 1", "screen"));
		// After 1 s the second level's scene is loaded, but the load still waits out its 2 s.
		InOrder(output, "LEVEL_COMPLETE -> LEVEL_LOADING", "Sink currency=Energy amount=1 itemType=Retry itemId=Stage_2",
			"Scene loaded: Level_02", "= 4", "LEVEL_LOADING -> LEVEL_STARTING",
			"m_DialogueText: The faster you score", "LEVEL_COMPLETE -> LEVEL_SELECT", "page LEVEL_SELECT_SCREEN");
	}

	// J11: Next brings the leaderboard and story of the level just finished, then loads the next.
	[Fact]
	public void NextShowsTheFinishedLevelsLeaderboardAndStoryNotTheNextOnes()
	{
		using GameRun run = new GameRun();
		List<string> commands = Progress(21, 21).ToList();
		foreach (int level in new[] { 9, 19, 20 })
			commands.AddRange(ToMap.Concat(Start(level)).Concat(Win(9000)).Concat(new[] { "cEnergyManager.AddPips 5",
				"cGameManager.OnResultsNextLevelPressed", "wait 1", "screen", "cGameManager.ContinueAfterLeaderboard", "wait 3" }));
		string output = run.Play(Commands(commands.ToArray()));
		InOrder(output, "Scene loaded: Level_09", "LEVEL_COMPLETE -> LEVEL_LOADING", "Scene loaded: Level_10",
			"Scene loaded: Level_19", "LEVEL_COMPLETE -> LEVEL_LOADING", "Scene loaded: Level_20",
			"Scene loaded: Level_20", "LEVEL_COMPLETE -> LEADERBOARD", "page LEADERBOARD_SCREEN", "page NARRATIVE_SCREEN",
			"m_DialogueText: That's the first half of the season done.", "LEADERBOARD -> LEVEL_LOADING", "Scene loaded: Level_21");
		Assert.Single(output.Split('\n'), l => l.EndsWith("-> LEADERBOARD"));
	}

	[Fact]
	public void WinningTheLastLevelCompletesTheGameOnce()
	{
		using GameRun run = new GameRun();
		List<string> traits = new List<string> { "cTopBarScreen.AddBeastPoints 100000" };
		foreach (string trait in new[] { "JUMP", "JUMP", "JUMP", "JUMP", "BEAST_MODE", "BEAST_MODE", "BEAST_MODE", "BEAST_MODE", "TRUCK", "TRUCK", "TRUCK", "TRUCK", "TRUCK" })
			traits.AddRange(new[] { "cTraitsScreen.TryUpgradeTrait " + trait, "cGenericPopupScreen.OnConfirmPressed" });
		string output = run.Play(Commands(ToMap, "cLevelScrollMap.OnLevelButtonPressed 80", "screen", "cGenericPopupScreen.OnCancelPressed",
			traits.ToArray(), Start(79), Win(9000), "cGameManager.OnResultsNextLevelPressed", "wait 3", "touch", "wait 1",
			Win(9000), "cGameManager.OnResultsContinuePressed", "wait 1", "screen",
			"cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed",
			"cGameManager.ContinueAfterLeaderboard", "wait 1", "screen", "cGameManager.OnYouWonContinuePressed", "wait 2"));
		InOrder(output, "You'll need tier 3 in your jump skill!", "Scene loaded: Level_79", "LEVEL_COMPLETE -> LEVEL_LOADING",
			"Scene loaded: Level_80", "Gameplay:Success:Stage_80", "LEVEL_COMPLETE -> LEADERBOARD", "page LEADERBOARD_SCREEN",
			"page NARRATIVE_SCREEN", "m_DialogueText: Champions!", "LEADERBOARD -> YOU_WON_THE_GAME", "page YOU_WON_SCREEN",
			"YOU_WON_THE_GAME -> PAUSE_AFTER_LOAD", "PAUSE_AFTER_LOAD -> TITLE_SCREEN");

		// Saved as completed: winning the last level again goes back to the map.
		string again = run.Play(Commands(ToMap, Start(80), Win(9000), "# the rate-me popup", "cGenericPopupScreen.OnCancelPressed",
			"cGameManager.OnResultsContinuePressed", "wait 1"));
		InOrder(again, "Gameplay:Success:Stage_80", "LEVEL_COMPLETE -> LEVEL_SELECT");
		Assert.DoesNotContain("YOU_WON", again);
	}

	[Fact]
	public void EachStartSpendsAPipAndWithoutOneTheEnergyPageOpens()
	{
		using GameRun run = new GameRun();
		List<string> retries = new List<string>();
		for (int i = 0; i < 4; i++)
			retries.AddRange(new[] { "cGameManager.OnResultsRetryPressed", "wait 1", "touch", "wait 1" }.Concat(Lose).Append("cGameOverScreen.OnSkipPressed"));
		string output = run.Play(Commands(ToMap, Start(3), Lose, "cGameOverScreen.OnSkipPressed", retries.ToArray(),
			"cEnergyManager.GetPips", "cGameManager.OnResultsRetryPressed", "wait 1", "screen"));
		Assert.Equal(5, output.Split("-> LEVEL_STARTING").Length - 1);
		InOrder(output, "\n= 0", "page ENERGY_SCREEN");
		Assert.DoesNotContain("LEVEL_STARTING", output.Substring(output.IndexOf("\n= 0")));
	}

	[Fact]
	public void SpentPipsComeBackOverTimeUpToTheLimit()
	{
		using InProcessGame game = new InProcessGame();
		Main.m_EnergyManager.AddPips(-3);
		Assert.Equal(2, Main.m_EnergyManager.GetPips());
		long period = TimeSpan.FromSeconds(Main.GameManager.m_FremiumGameConfig.m_nEnergyRegenSeconds).Ticks;
		// The clock started when the first pip was spent; one period has now passed.
		Main.SaveDataPlayer.EnergyRegenStart -= period + TimeSpan.TicksPerSecond;
		Engine.Run(1.1f);
		Assert.Equal(3, Main.m_EnergyManager.GetPips());
		Main.SaveDataPlayer.EnergyRegenStart -= 10 * period;
		Engine.Run(1.1f);
		Assert.Equal(Main.m_EnergyManager.GetLimit(), Main.m_EnergyManager.GetPips());
	}
}
