using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 6: the level map, traits, kit selector, settings, texture generation and the visual helpers.
public class ScreensTests
{
	const string Accept = "cPrivacyHelper.OnAcceptPressed";

	static readonly string[] OpenMap = { "cTitleScreen.OnPlayPressed", "wait 3" };
	static readonly string[] OpenTraits = { "cTitleScreen.OnTraitsPressed", "wait 3" };

	// From the open map: tap the level, play it, skip its tutorial, score, touchdown, then back to
	// the map from the results.
	static IEnumerable<string> WinLevel(int number)
	{
		return new[]
		{
			"cLevelScrollMap.OnLevelButtonPressed " + number, "cLevelSelectSidePanel.OnPlayPressed", "wait 8",
			"cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "wait 5",
			"cGameModeManager.AddScore TOUCHDOWN 30000", "cGameModeManager.TriggerTouchdown", "wait 15",
			"cLevelUpScreen.OnContinuePressed", "wait 1", "cGameManager.OnResultsContinuePressed", "wait 10",
		};
	}

	static string Play(GameRun run, params IEnumerable<string>[] parts)
	{
		string output = run.Play(parts.SelectMany(p => p).Concat(new[] { "quit" }).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	static string[] Cmd(params string[] commands)
	{
		return commands;
	}

	// Each `screen` printout (its "page" and label lines), in order; a printout names each page
	// once, so a page named again starts the next one.
	static List<string> Screens(string output)
	{
		List<string> screens = new List<string>();
		List<string> current = null;
		foreach (string line in output.Split('\n').Select(l => l.TrimEnd()).Append(""))
		{
			bool page = line.StartsWith("page ");
			if (current != null && (page ? current.Contains(line) : !line.StartsWith("  ")))
			{
				screens.Add(string.Join("\n", current));
				current = null;
			}
			if (page || (current != null && line.StartsWith("  ")))
				(current ??= new List<string>()).Add(line);
		}
		return screens;
	}

	// The values printed by value-returning commands ("= x"), in order.
	static List<string> Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).Trim()).ToList();
	}

	// J5 and the line drawn after a win: each won level fills its line, and the line past level 5
	// pays its beast points with the one-time popup.
	[Fact]
	public void WonLevelsFillTheMapLineAndPayItsBeastPoints()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1"), OpenMap, Cmd("cLevelScrollMap.OnLevelButtonPressed 1", "screen"),
			Enumerable.Range(1, 5).SelectMany(WinLevel), Cmd("screen", "Main.SaveDataPlayer.GetBeastPoints"));
		List<string> screens = Screens(output);
		Assert.Contains("m_LevelNumberText: 1\n  m_StarsText: 0/3", screens[0]);
		Assert.Contains("ButtonGold_Text: 5", screens[1]);
		Assert.Contains("m_BeastPointsText: 10", screens[1]);
		Assert.Contains("You earned 10 Beast Points!", screens[1]);
		Assert.Equal("10", Values(output).Last());
	}

	// A tapped gate opens the level after it and moves the lock on to the next gate, in this
	// session (level 1 stays open) and after a restart (the passed gate stays open).
	[Fact]
	public void StarGateOpensAndTheLockMovesToTheNextGate()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1"), GameRun.Progress(10, 10), OpenMap, Cmd("screen", "cLevelScrollMap.OnStargatePressed 9", "wait 6",
			"pause", "resume", "cTopBarScreen.OnHomeButtonPressed", "wait 3"), OpenMap, Cmd("screen", "Main.SaveDataPlayer.GetLockedStarGateLevelIndex"));
		List<string> screens = Screens(output);
		Assert.DoesNotContain("ButtonDefault_Text: 11", screens[0]);
		Assert.Contains("ButtonGold_Text: 1\n", screens[1]);
		Assert.Contains("ButtonDefault_Text: 11", screens[1]);
		Assert.Equal("19", Values(output).Last());

		string again = Play(run, Cmd("wait 1"), OpenMap, Cmd("screen"));
		Assert.Contains("ButtonDefault_Text: 11", Screens(again).Last());
	}

	[Fact]
	public void StarGateWithTooFewStarsSaysHowManyAreMissing()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1"), GameRun.Progress(5, 9), OpenMap,
			Cmd("cLevelScrollMap.OnStargatePressed 9", "screen", "cGenericPopupScreen.OnOkPressed", "wait 1", "screen"));
		List<string> screens = Screens(output);
		Assert.Contains("m_ContentText: You require 5 more stars to progress.", screens[0]);
		Assert.DoesNotContain("RATE_ME_SCREEN", screens[1]);
		Assert.Contains("ButtonDefault_Text: 10", screens[1]);
	}

	// A level whose trait tier is not reached offers the skill screen; its home button goes back to
	// the map it came from.
	[Fact]
	public void LevelNeedingATraitTierOffersTheSkillScreen()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1"), GameRun.Progress(30, 30), Cmd("Main.SaveDataPlayer.SetLockedStarGateLevelIndex 39"), OpenMap,
			Cmd("cLevelScrollMap.OnLevelButtonPressed 31", "screen", "cGenericPopupScreen.OnGoPressed", "wait 3", "screen",
				"cTopBarScreen.OnHomeButtonPressed", "wait 3", "screen"));
		List<string> screens = Screens(output);
		Assert.Contains("You'll need tier 2 in your truck skill! Go to the skill screen?", screens[0]);
		Assert.DoesNotContain("m_LevelNumberText", screens[0]);
		// Scrolled to the unlocked level: only the groups near it are shown.
		Assert.Contains("ButtonGold_Text: 30", screens[0]);
		Assert.DoesNotContain("ButtonGold_Text: 1\n", screens[0]);
		Assert.Contains("page TRAITS_SCREEN", screens[1]);
		Assert.Contains("TruckLevel_Text: Level 1", screens[1]);
		Assert.Contains("page LEVEL_SELECT_SCREEN", screens[2]);
	}

	// Winning level 29 starts the truck-trait tutorial on the map; upgrading the truck to tier 2
	// ends it.
	[Fact]
	public void TruckTutorialStartsOnTheMapAndEndsAtTruckTier2()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1", "Main.SaveDataPlayer.SetBeastPoints 20"), GameRun.Progress(28, 28), OpenMap, WinLevel(29),
			Cmd("screen", "cFtueDialogueScreen.OnNextPressed", "cFtueDialogueScreen.OnNextPressed", "wait 1", "cLevelSelectScreen.OnTraitsPressed", "wait 3",
				"screen", "cTraitsScreen.UpgradeTruck", "cGenericPopupScreen.OnConfirmPressed", "wait 1", "screen", "Main.SaveDataPlayer.GetHasShownTruckTraitUpgrade"));
		List<string> screens = Screens(output);
		Assert.Contains("m_DialogueText: The defense is getting tougher, rookie!", screens[0]);
		Assert.Contains("TraitsButton_Text: SKILLS", screens[0]);
		Assert.Contains("TraitFtueCost_Text: 15", screens[1]);
		Assert.DoesNotContain("TraitFtue_Text", screens[2]);
		Assert.Contains("TruckLevel_Text: Level 2", screens[2]);
		Assert.Equal("True", Values(output).Last());
	}

	// J14: a confirmed upgrade spends the beast points, raises and saves the tier; the info popup
	// and the interstitial visit counter follow.
	[Fact]
	public void TraitUpgradeSpendsBeastPoints()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1", "Main.SaveDataPlayer.SetBeastPoints 40", "Main.SaveDataPlayer.SetSpinTier 1"), OpenTraits,
			Cmd("screen", "cTraitsScreen.UpgradeSpin", "screen", "cGenericPopupScreen.OnConfirmPressed", "wait 1", "screen",
				"cTraitsScreen.ShowTraitInfoPopup SPIN", "cTraitsScreen.ShowTraitInfoPopup JUMP", "screen",
				"cTopBarScreen.OnHomeButtonPressed", "wait 3"), OpenTraits, Cmd("Main.FreemiumGameConfig.m_nTraitsInterstitialVisitCounter.ToString"));
		List<string> screens = Screens(output);
		Assert.Contains("SpinCost_Text: 15", screens[0]);
		Assert.Contains("JumpLocked_Text: LOCKED", screens[0]);
		Assert.Contains("m_ContentText: Upgrade SPIN for 15 Beast Points?", screens[1]);
		Assert.Contains("SpinLevel_Text: Level 2", screens[2]);
		Assert.Contains("m_BeastPointsText: 25", screens[2]);
		Assert.Contains("m_InfoText: Unlocks at level 13", screens[3]);
		Assert.Equal(new[] { "2" }, Values(output));

		Assert.Equal(new[] { "2", "25" }, Values(Play(run, Cmd("wait 1", "Main.SaveDataPlayer.GetSpinTier", "Main.SaveDataPlayer.GetBeastPoints"))));
	}

	[Fact]
	public void TraitUpgradeWithoutEnoughBeastPointsChangesNothing()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1", "Main.SaveDataPlayer.SetBeastPoints 14", "Main.SaveDataPlayer.SetSpinTier 1"), OpenTraits,
			Cmd("cTraitsScreen.UpgradeSpin", "screen", "escape", "wait 1", "screen", "Main.SaveDataPlayer.GetSpinTier", "Main.SaveDataPlayer.GetBeastPoints"));
		List<string> screens = Screens(output);
		Assert.Contains("m_ContentText: You need more Beast Points for SPIN.", screens[0]);
		Assert.DoesNotContain("RATE_ME_SCREEN", screens[1]);
		Assert.Equal(new[] { "1", "14" }, Values(output));
	}

	// J15 (and J18 on demand): browse the kits, buy a locked one, and it is worn (saved, its name
	// texture rendered in the kit's colour) once the screen closes.
	[Fact]
	public void KitBoughtWithBeastPointsIsWornAfterClosing()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1", "Main.SaveDataPlayer.SetIsPlayerCreated true", "Main.SaveDataPlayer.SetBeastPoints 30", "wait 5"), OpenTraits,
			Cmd("cUniformSelector.OnHoldDownStarted -1", "wait 0.1", "cUniformSelector.OnHoldDownEnded", "screen",
				"cUniformSelector.OnHoldDownStarted 1", "wait 1.1", "cUniformSelector.OnHoldDownEnded", "screen",
				"cUniformSelector.TryPurchaseSelectedTeam", "screen", "cGenericPopupScreen.OnConfirmPressed", "wait 1", "screen",
				"cTopBarScreen.OnHomeButtonPressed", "wait 3", "Main.SaveDataPlayer.GetPlayerTeam", "TextMeshProUGUI[m_NameTextComponent].get_color"));
		List<string> screens = Screens(output);
		Assert.Contains("KitName_Text: Washington\n  KitIndex_Text: 31/31\n  KitCost_Text: 170", screens[0]);
		Assert.Contains("KitName_Text: Atlanta\n  KitIndex_Text: 2/31\n  KitCost_Text: 25", screens[1]);
		Assert.Contains("m_ContentText: Buy the Atlanta kit for 25 Beast Points?", screens[2]);
		Assert.Contains("m_BeastPointsText: 5", screens[3]);
		Assert.DoesNotContain("KitCost_Text", screens[3]);
		Assert.Equal(new[] { "1", "RGBA(0.100, 0.200, 0.500, 1.000)" }, Values(output));
	}

	// J16: the switches flip the saved settings (applied at once: frame rate, quality) and are
	// read back on the next start.
	[Fact]
	public void SettingsAreSavedAndReadBackOnTheNextStart()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd(Accept, "wait 1", "cTitleScreen.OnSettingsPressed", "wait 3", "screen",
			"cSettingsScreen.OnMusicToggleButtonPressed", "cSettingsScreen.OnTiltToggleButtonPressed", "cSettingsScreen.OnHapticToggleButtonPressed",
			"cSettingsScreen.OnEnergySaverToggleButtonPressed", "cSettingsScreen.OnQualityButtonPressed 2", "wait 1", "screen",
			"Application.get_targetFrameRate", "cQualityManager.GetQualityLevel", "cTopBarScreen.OnHomeButtonPressed", "wait 3"));
		List<string> screens = Screens(output);
		Assert.Contains("Music: On", screens[0]);
		Assert.Contains("m_GooglePlayButtonText: Log In", screens[0]);
		Assert.DoesNotContain("Haptics", screens[0]);
		Assert.Contains("Music: Off\n  SFX: On\n  Voice: On\n  BatterySaver: On\n  Tilt: Off\n  SETTINGS_MUSIC: Off", screens[1]);
		Assert.Equal(new[] { "30", "HIGH" }, Values(output));

		string again = Play(run, Cmd("wait 1", "Application.get_targetFrameRate", "cTitleScreen.OnSettingsPressed", "wait 3", "screen"));
		Assert.Contains("Music: Off\n  SFX: On\n  Voice: On\n  BatterySaver: On\n  Tilt: Off", Screens(again).Last());
		Assert.Equal("30", Values(again)[0]);
	}

	// J18: at start, the player's and five opponents' names, then the numbers 01-99 (slot 0 the
	// player's), are rendered one a frame.
	[Fact]
	public void NameAndNumberTexturesAreRenderedAtStart()
	{
		using GameRun run = new GameRun();
		string output = Play(run, Cmd("wait 5", "Main.m_TexGenManager.m_CreationLookupAsset.m_KitNameTextures.GetLength 0",
			"Main.m_TexGenManager.m_CreationLookupAsset.m_KitNumberTextues.GetLength 0", "cTextureGenerationManager.get_m_bIsBusy"));
		Assert.Equal(new[] { "6", "100", "False" }, Values(output));
		// The render sizes' Point2 compares coordinates, not hash codes.
		Assert.False(new Point2(10000, 0).Equals((object)new Point2(0, 1)));
	}

	// The sponsor manager reads its saved challenge set once the save has loaded, so a restart keeps
	// the set and its expiry.
	[Fact]
	public void SponsorChallengeSetSurvivesARestart()
	{
		using GameRun run = new GameRun();
		Assert.Equal(new[] { "True", "23h 59m" }, Values(Play(run, Cmd("wait 1", "cSponsorsManager.DisplaySponsorChallengeScreen", "cSponsorsManager.GetChallengeTimeRemainingString"))));
		Assert.Equal("23h 59m", Values(Play(run, Cmd("wait 1", "cSponsorsManager.GetChallengeTimeRemainingString")))[0]);
	}

	// J19 from the host: the game camera renders depth, the backdrop video plays from
	// StreamingAssets, the play button pulses up and back.
	[Fact]
	public void VisualHelpersRunFromTheStart()
	{
		using GameRun run = new GameRun();
		List<string> values = Values(Play(run, Cmd("wait 1", "Camera[GameCamera].get_depthTextureMode", "VideoPlayer[Video].get_isPlaying",
			"VideoPlayer[Video].get_url", "cScaleAnimation.PlayScaleAnimation", "wait 0.25", "Transform[PlayButton].get_localScale", "wait 0.5",
			"Transform[PlayButton].get_localScale")));
		Assert.Equal(new[] { "Depth", "True" }, values.Take(2));
		Assert.EndsWith("StreamingAssets/MenuBackground.mp4", values[2]);
		Assert.Equal(new[] { "(1.18, 1.18, 1.18)", "(1.00, 1.00, 1.00)" }, values.Skip(3));
	}

	// J19 state: the backdrop pans and fades in each frame; the quality level culls objects and
	// effects at start (medium, then low after a restart).
	[Fact]
	public void BackdropMovesEachFrameAndQualityCullsAtStart()
	{
		using InProcessGame game = new InProcessGame();
		Renderer backdrop = GameObject.Find("Backdrop").GetComponent<Renderer>();
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		int pan = Shader.PropertyToID("_LayerPanAXY_BXY"), fade = Shader.PropertyToID("_LayerAFade");
		backdrop.GetPropertyBlock(block);
		float pan0 = block.GetVector(pan).x, fade0 = block.GetFloat(fade);
		Engine.Run(1);
		backdrop.GetPropertyBlock(block);
		Assert.True(block.GetVector(pan).x < pan0);
		Assert.True(block.GetFloat(fade) > fade0);
		// While its canvas fades, the backdrop keeps the alpha material.
		backdrop.transform.parent.GetComponent<CanvasGroup>().alpha = 0.5f;
		Engine.Frame();
		Assert.Same(backdrop.GetComponent<cScrollyBackground>().m_AlphaMaterial, backdrop.sharedMaterial);

		Transform stadium = GameObject.Find("Stadium").transform;
		Assert.False(stadium.Find("Flags").gameObject.activeSelf);
		Assert.True(stadium.Find("Floodlights").gameObject.activeSelf);
		cMaterialTimeProperty crowdTime = stadium.Find("Crowd").GetComponent<cMaterialTimeProperty>();
		Assert.True(crowdTime.enabled);
		Engine.Run(0.5f);
		Assert.InRange(crowdTime.m_CurrentTime, 0.01f, crowdTime.m_TimeMax);
		Assert.Equal(crowdTime.m_CurrentTime, crowdTime.GetComponent<Renderer>().material.GetFloat(Shader.PropertyToID(crowdTime.m_PropertyName)));

		PlayerPrefs.SetInt(cGlobalData.PREF_KEY_QUALITY_LEVEL, (int)cQualityManager.eQuality.LOW);
		Engine.Quit();
		Engine.Reset();
		Engine.Start(typeof(Main).Assembly);
		Engine.Run(1);
		stadium = GameObject.Find("Stadium").transform;
		Assert.False(stadium.Find("Floodlights").gameObject.activeSelf);
		Transform crowd = stadium.Find("Crowd");
		Assert.False(crowd.GetComponent<cMaterialTimeProperty>().enabled);
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, crowd.GetComponent<Renderer>().shadowCastingMode);
		Assert.False(GameObject.Find("LogoShine").GetComponent<cMaterialTimeProperty>().enabled);
	}
}
