using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's flow (issue 4): boot, privacy consent, menu navigation, deep links, the popup queue,
// touch input and remote tweakables, each started from the host as a player would; then the rules
// they rest on.
public class FlowTests
{
	static readonly string[] Accept = { "cPrivacyHelper.OnAcceptPressed", "wait 1" };

	// From the title screen to gameplay of level 1 (the first level's story dialogue read through).
	static readonly string[] PlayLevel1 =
	{
		"cTitleScreen.OnPlayPressed", "wait 1.5", "cLevelSelectSidePanel.Show 0", "wait 0.5", "cLevelSelectSidePanel.OnPlayPressed", "wait 14",
		"cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "wait 6",
	};

	static string Play(GameRun run, params object[] commands)
	{
		return run.Play(GameRun.Commands(commands));
	}

	// The pages of each `screen` print, in order.
	static List<List<string>> Screens(string output)
	{
		List<List<string>> screens = new List<List<string>>();
		bool inScreen = false;
		foreach (string line in output.Split('\n'))
		{
			if (line.StartsWith("page "))
			{
				if (!inScreen)
					screens.Add(new List<string>());
				screens[screens.Count - 1].Add(line.Substring(5).Replace("(Clone)", "").Trim());
				inScreen = true;
			}
			else if (!line.StartsWith("  "))
				inScreen = false;
		}
		return screens;
	}

	// The values that the host printed for the calls that return one ("= value"), in order.
	static List<string> Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).Trim()).ToList();
	}

	// J1: the first boot counts 1, fills the energy and opens the privacy page over the title screen;
	// the second counts 2, keeps the energy as it was left and logs the session event.
	[Fact]
	public void BootCountsSessionsAndFillsEnergyOnlyOnTheFirst()
	{
		using GameRun run = new GameRun();
		string first = Play(run, "wait 1", "screen", Accept, "cEnergyManager.AddPips -1");
		string second = Play(run, "wait 1", "screen");

		Assert.Contains("Boot Count: 1", first);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TITLE_SCREEN", "TOP_BAR_SCREEN", "PRIVACY_SCREEN" }, Screens(first)[0]);
		Assert.Contains("m_PipsText: 5", first);
		Assert.DoesNotContain("CoreLoops:Session", first);

		Assert.Contains("Boot Count: 2", second);
		Assert.Contains("GameAnalytics: NewDesignEvent CoreLoops:Session:Session_1:Games_0", second);
		Assert.Contains("m_PipsText: 4", second);
		Assert.DoesNotContain("PRIVACY_SCREEN", second);
	}

	// J2: the first answer is kept and passed on (a decline starts neither analytics nor install
	// tracking); a second press changes nothing, the title buttons wait for the answer, and the next
	// boot does not ask again.
	[Fact]
	public void PrivacyAnswerIsAskedOnceAndKept()
	{
		using GameRun run = new GameRun();
		string first = Play(run, "wait 1", "cTitleScreen.OnPlayPressed", "cPrivacyHelper.OnDeclinePressed", "cPrivacyHelper.OnAcceptPressed", "wait 1", "screen");
		string second = Play(run, "wait 1", "screen", "cPrivacyHelper.GetConsentRequired");

		Assert.DoesNotContain("-> TRANSITION", first);
		Assert.Contains("Privacy consent: False", first);
		Assert.DoesNotContain("Privacy consent: True", first);
		Assert.DoesNotContain("PRIVACY_SCREEN", Screens(first)[0]);
		Assert.DoesNotContain("GameAnalytics: Initialize", first + second);
		Assert.DoesNotContain("AppsFlyer: init", first + second);
		Assert.DoesNotContain("PRIVACY_SCREEN", second);
		Assert.Equal(new[] { "False" }, Values(second));
	}

	// J2: every registered listener is told the first answer once; one registering later is told
	// the kept answer at once.
	[Fact]
	public void PrivacyListenersAreToldOnce()
	{
		using InProcessGame game = new InProcessGame();
		ConsentListener early = new ConsentListener();
		cPrivacyHelper.RegisterListener(early);
		Engine.Run(1);
		cPrivacyHelper page = UnityEngine.Object.FindObjectsOfType<cPrivacyHelper>()[0];
		page.OnAcceptPressed();
		page.OnDeclinePressed();
		Engine.Frame();
		ConsentListener late = new ConsentListener();
		cPrivacyHelper.RegisterListener(late);

		Assert.Equal(new[] { true }, early.m_Answers);
		Assert.Equal(new[] { true }, late.m_Answers);
		Assert.False(Main.UIManager.IsPageActive(cPage.ePage.PRIVACY_SCREEN));
		cPrivacyHelper.UnregisterPrivacyListener(early);
		cPrivacyHelper.UnregisterPrivacyListener(late);
	}

	// J3: a title button goes through the transition screen to its state's page; the top bar follows
	// and its home button leads back.
	[Fact]
	public void MenuButtonsMoveThroughTheTransitionScreen()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept,
			"cTitleScreen.OnPlayPressed", "screen", "wait 1.5", "screen",
			"cTopBarScreen.OnHomeButtonPressed", "wait 1.5", "screen",
			"cTitleScreen.OnTraitsPressed", "wait 1.5", "screen");

		List<List<string>> screens = Screens(output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "TRANSITION_SCREEN" }, screens[0]);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "LEVEL_SELECT_SCREEN" }, screens[1]);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TITLE_SCREEN", "TOP_BAR_SCREEN" }, screens[2]);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "TRAITS_SCREEN" }, screens[3]);
		Assert.Contains("m_GameStateText: Level Select", output);
		Assert.Contains("m_GameStateText: Traits", output);
		Assert.Contains("GameManager: TRANSITION -> TITLE_SCREEN", output);
	}

	// J3: a state whose page is not in the scene is entered with the UI manager's own error.
	[Fact]
	public void MissingPageGivesTheUIManagersError()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept, "cGameManager.TransitionToState CREDITS", "wait 1.5", "screen");

		Assert.Contains("GameManager: TRANSITION -> CREDITS", output);
		Assert.Contains("[ShowPage] Page CREDITS_SCREEN doesn't exist in the scene!", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN" }, Screens(output)[0]);
	}

	// J4: "FreeGift" on the title screen opens the free gift page in place of the title.
	[Fact]
	public void FreeGiftDeepLinkOpensTheFreeGiftScreen()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept, "cDeepLinkManager.OnDeepLink FreeGift", "wait 1", "screen");

		Assert.Contains("GameManager: TITLE_SCREEN -> FREE_GIFT_ENTER", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "FREE_GIFT_SCREEN" }, Screens(output)[0]);
	}

	// J4: another link only shows its text; a link while the title's pages are still coming in, or
	// on another screen, is dropped.
	[Fact]
	public void OtherDeepLinksAlertOrAreDropped()
	{
		using GameRun run = new GameRun();
		string output = Play(run,
			"cDeepLinkManager.OnDeepLink FreeGift", "wait 1", Accept,
			"cDeepLinkManager.OnDeepLink Store",
			"cTitleScreen.OnPlayPressed", "wait 1.5",
			"cDeepLinkManager.OnDeepLink FreeGift", "wait 1", "screen");

		Assert.Contains("Deep Link: Store", output);
		Assert.DoesNotContain("FREE_GIFT", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "LEVEL_SELECT_SCREEN" }, Screens(output)[0]);
	}

	// J12: a level-up waits while a blocking popup is open, then shows; its button closes it for good.
	[Fact]
	public void LevelUpWaitsForOpenPopup()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept,
			"cUIManager.ShowPage RATE_ME_SCREEN", "cExperienceManager.AddExperience 2500 true", "wait 1",
			"cUIManager.IsPageActive RATE_ME_SCREEN", "cUIManager.IsPageActive LEVEL_UP_SCREEN",
			"cGenericPopupScreen.OnOkPressed", "wait 1", "cUIManager.IsPageActive LEVEL_UP_SCREEN", "screen",
			"cLevelUpScreen.OnContinuePressed", "wait 1", "cUIManager.IsPageActive LEVEL_UP_SCREEN");

		Assert.Equal(new[] { "True", "False", "True", "False" }, Values(output));
		Assert.Contains("m_LevelText: LEVEL 2", output);
	}

	// J12: with a sponsor reward waiting, the map is interrupted by the collection page and reached
	// once the reward is collected.
	[Fact]
	public void WaitingSponsorRewardInterruptsThenResumesTheMap()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept,
			"cTitleScreen.OnSponsorsPressed", "wait 1.5", "cTopBarScreen.OnHomeButtonPressed", "wait 1.5",
			"cSponsorsManager.AutoCompleteSponsorChallenge 0", "cSponsorCompleteScreen.MarkWaitingChallenges",
			"cTitleScreen.OnPlayPressed", "wait 1.5", "screen",
			"cSponsorCompleteScreen.OnCollectPressed", "wait 1", "screen");

		List<List<string>> screens = Screens(output);
		Assert.Contains("GameManager: TRANSITION -> SPONSOR_COLLECTION", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "OBJECTIVE_COMPLETE_SCREEN" }, screens[0]);
		Assert.Contains("GameManager: SPONSOR_COLLECTION -> LEVEL_SELECT", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "LEVEL_SELECT_SCREEN" }, screens[1]);
		Assert.Contains("m_BeastPointsText: 5", output);
	}

	// J20: during play a swipe reaches the input manager and its receiver; a tutorial blocker stops
	// the next one; the ad blocker clears itself. The finished run is counted for the session.
	[Fact]
	public void SwipesReachTheGameUnlessBlocked()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept, PlayLevel1,
			"swipe 300 0", "cInputManager.GetEndPosition",
			"cInputManager.SetInputBlockerActive Tutorial true", "swipe -300 0", "cInputManager.GetEndPosition",
			"cInputManager.SetInputBlockerActive Tutorial false", "cInputManager.SetInputBlockerActive AdFramework true",
			"cInputManager.IsInputBlocked", "swipe 0 200", "cInputManager.GetEndPosition",
			"PlayerPrefs.GetInt prefs_key_runs_per_session",
			"cGameModeManager.TriggerTouchdown", "wait 15", "PlayerPrefs.GetInt prefs_key_runs_per_session");

		Assert.Contains("GameManager: LEVEL_STARTING -> PLAYING", output);
		Assert.Equal(new[] { "(840.00, 960.00)", "(840.00, 960.00)", "False", "(540.00, 1160.00)", "0", "1" }, Values(output));
		Assert.Contains("GameManager: PLAYING -> LEVEL_COMPLETE", output);
	}

	// J25: a "tweakables" set served from this machine changes the sale discount and the runs before
	// the first interstitial, so the next menu move goes through the interstitial decision.
	[Fact]
	public void RemoteTweakablesChangeTheValues()
	{
		using GameRun run = new GameRun();
		string folder = Path.Combine(run.DataDir, "remote");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "tweakables.json"), "{\"tweakables\":{\"RemovedAds\":30,\"numberOfRunsBeforeFirstInterstitial\":0}}");
		string output = run.PlayWith("GAME_REMOTE_DATA_URL", new Uri(folder + "/").AbsoluteUri, GameRun.Commands("wait 1", Accept,
			"cTweakablesManager.IsItemOnSale mlpff_noads", "cTweakablesManager.IsItemOnSale coin_doubler_01",
			"cGameManager.StartStateAfterAds Title_Int LEVEL_SELECT", "wait 1", "screen"));

		Assert.Contains("[RemoteData] Data set \"tweakables\" processed", output);
		Assert.Equal(new[] { "30", "0" }, Values(output));
		Assert.Contains("GameManager: TITLE_SCREEN -> ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON", output);
		Assert.Contains("GameManager: ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON -> LEVEL_SELECT", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "LEVEL_SELECT_SCREEN" }, Screens(output)[0]);
	}

	// J3: without enough runs for an interstitial the decision goes straight on, and the title page
	// gives way to the map.
	[Fact]
	public void InterstitialDecisionGoesStraightOnBeforeEnoughRuns()
	{
		using GameRun run = new GameRun();
		string output = Play(run, "wait 1", Accept, "cGameManager.StartStateAfterAds Title_Int LEVEL_SELECT", "wait 1", "screen");

		Assert.Contains("GameManager: TITLE_SCREEN -> LEVEL_SELECT", output);
		Assert.DoesNotContain("ADS_SHOW_INTERSTITIAL", output);
		Assert.Equal(new[] { "VIDEO_BACKGROUND_SCREEN", "TOP_BAR_SCREEN", "LEVEL_SELECT_SCREEN" }, Screens(output)[0]);
	}

	// J25: every ITweakable is told when it registers and again when the set arrives, with the new
	// values applied and the keys the set lacks left as they were.
	[Fact]
	public void EveryTweakableIsToldWhenTheSetArrives()
	{
		string dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		string folder = Path.Combine(dataDir, "remote");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "tweakables.json"), "{\"tweakables\":{\"initialCoins\":50,\"FreeCoinsFirstThreshold\":20}}");
		TextWriter console = Console.Out;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_URL", new Uri(folder + "/").AbsoluteUri);
		Console.SetOut(new StringWriter());
		try
		{
			// Started without a frame, so the listener registers before any Start runs.
			Engine.Start(typeof(Main).Assembly);
			Tweakable listener = new Tweakable();
			Main.TweakablesManager.RegisterForTweakablesUpdate(listener);
			Engine.Run(1);

			Assert.Equal(5, listener.m_InitialCoins.First());
			Assert.Equal(50, listener.m_InitialCoins.Last());
			Assert.True(listener.m_InitialCoins.Count >= 2);
			Assert.Equal(20, Main.TweakablesManager.m_FreeCoinsFirstThreshold);
			Assert.Equal(5, Main.TweakablesManager.m_NumberOfRunsForRateMe);
			// The game manager, told at its Start before the set arrived, gave the built-in amount once.
			Assert.Equal(5, Main.FatStoreManager.GetItemBalance("currency_coins"));
		}
		finally
		{
			Engine.Quit();
			Engine.Reset();
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_URL", null);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}

	// The native side's safe-area insets (left, right, bottom, top) reach the UI manager's sides.
	[Fact]
	public void SafeAreaInsetsReachTheirSides()
	{
		using InProcessGame game = new InProcessGame();
		Main.RalsaTro.onSafeAreaChanged("10,20,30,40");

		Assert.Equal(new[] { 10f, 20f, 30f, 40f }, new[] { cUIManager.m_SafeBorderLeft, cUIManager.m_SafeBorderRight, cUIManager.m_SafeBorderBottom, cUIManager.m_SafeBorderTop });
	}

	class ConsentListener : IPrivacyListener
	{
		public List<bool> m_Answers = new List<bool>();
		public void OnConsentGiven(bool bConsented) { m_Answers.Add(bConsented); }
		public void OnConsentBypassed() { }
	}

	class Tweakable : ITweakable
	{
		public List<int> m_InitialCoins = new List<int>();
		public void UpdateTweakables() { m_InitialCoins.Add(Main.TweakablesManager.m_nInitialCoins); }
	}
}
