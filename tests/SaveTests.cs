using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ElneRex.SaveData;
using Xunit;

// Save data (J21) and achievements (J22): each save component to its own file in GAME_DATA_DIR,
// loaded at start, saved on SaveGame, pause and currency changes, deleted, and kept across starts.
public class SaveTests
{
	// The numbers the host printed for calls that return a value ("= n").
	static List<int> Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => int.Parse(l.Substring(2).Trim())).ToList();
	}

	[Fact]
	public void ProgressSavedOnPauseIsThereOnTheNextStart()
	{
		using GameRun run = new GameRun();
		string first = run.Play("cTopBarScreen.AddBeastPoints 120", "pause", "quit");
		Assert.Contains("Boot Count: 1", first);
		foreach (string key in new[] { "player", "stats", "achievements" })
			Assert.True(File.Exists(Path.Combine(run.DataDir, "ffsvg01_" + key + ".ffg")), key);

		string second = run.Play("screen", "quit");
		Assert.Contains("Boot Count: 2", second);
		Assert.Contains("m_BeastPointsText: 120", second);
		Assert.DoesNotContain("Exception", first + second);
	}

	[Fact]
	public void CompletedAchievementsReachTheNativeSocialAgentAndAreKept()
	{
		using GameRun run = new GameRun();
		// Two jump upgrades: the trait unlocks (UNLOCK_JUMP, 100%) and MAX_UPGRADES reaches 1/20 (5%);
		// the upgrade itself submits it.
		string first = run.Play("cTopBarScreen.AddBeastPoints 100",
			"cTraitsScreen.TryUpgradeTrait JUMP", "cTraitsScreen.OnPurchaseConfirm",
			"cTraitsScreen.TryUpgradeTrait JUMP", "cTraitsScreen.OnPurchaseConfirm", "quit");
		Assert.Contains("[NativeSocial] Achievement ACHIEVEMENT_ID_07 submitted at 100%", first);
		// Only completed achievements are resubmitted: MAX_UPGRADES (ID_14) is at 5%.
		Assert.DoesNotContain("ACHIEVEMENT_ID_14", first);

		string second = run.Play("cSaveDataComponent_Stats.CommitStatsToSaveDataWithAchievements", "quit");
		Assert.Contains("[NativeSocial] Achievement ACHIEVEMENT_ID_07 submitted at 100%", second);
	}

	[Fact]
	public void VersionCounterRisesOnceForEachFullSave()
	{
		using GameRun run = new GameRun();
		string output = run.Play("cSaveDataManager.GetSaveDataVersion",
			"pause", "cSaveDataManager.GetSaveDataVersion",
			"cSaveDataManager.SaveGame player", "cSaveDataManager.GetSaveDataVersion",
			"cFatStoreManager.TakeItem currency_coins 1", "cSaveDataManager.GetSaveDataVersion", "quit");
		List<int> v = Values(output);
		Assert.Equal(4, v.Count);
		// Pause saves everything; a save of one component by key does not count; a coin change saves everything.
		Assert.Equal(new[] { 1, 0, 1 }, new[] { v[1] - v[0], v[2] - v[1], v[3] - v[2] });
	}

	[Fact]
	public void DamagedSaveFileStartsOnDefaultsAndIsKeptAside()
	{
		using GameRun run = new GameRun();
		run.Play("cTopBarScreen.AddBeastPoints 120", "pause", "quit");
		File.WriteAllBytes(Path.Combine(run.DataDir, "ffsvg01_player.ffg"), Encoding.ASCII.GetBytes("not a save file"));
		File.WriteAllBytes(Path.Combine(run.DataDir, "ffsvg01_stats.ffg"), new byte[0]);

		string output = run.Play("screen", "quit");
		Assert.Contains("m_BeastPointsText: 0", output);
		Assert.Contains("Boot Count: 1", output);
		Assert.DoesNotContain("Exception", output);
		// The unreadable file is reported and kept, not lost to the save of the defaults.
		Assert.Contains("Save file ffsvg01_player.ffg could not be loaded", output);
		Assert.Equal("not a save file", File.ReadAllText(Path.Combine(run.DataDir, "ffsvg01_player.ffg.corrupt")));
	}

	[Fact]
	public void DeletedSaveLeavesDefaultsOnTheNextStart()
	{
		using GameRun run = new GameRun();
		run.Play("cTopBarScreen.AddBeastPoints 120", "pause", "cSaveDataManager.DeleteSave", "quit");
		Assert.Empty(Directory.GetFiles(run.DataDir, "ffsvg01_*"));

		string output = run.Play("screen", "quit");
		Assert.Contains("m_BeastPointsText: 0", output);
		Assert.Contains("Boot Count: 1", output);
	}

	[Fact]
	public void FirstBootTimeIsWrittenOnTheFirstStart()
	{
		using GameRun run = new GameRun();
		string output = run.Play("PlayerPrefs.HasKey FirstBootTime", "quit");
		Assert.Contains("= True", output);
	}

	[Fact]
	public void EncryptedSaveLoadsWhatItSaved()
	{
		using InProcessGame game = new InProcessGame();
		foreach (cSaveDataComponent component in Main.SaveDataManager.GetComponents<cSaveDataComponent>())
			component.m_UseEncryption = true;
		Main.SaveDataPlayer.SetBeastPoints(77);
		Main.SaveDataManager.SaveGame();

		// [16-byte IV, no zero bytes][AES blocks]: neither the BinaryFormatter header nor a type name shows.
		byte[] file = File.ReadAllBytes(Path.Combine(game.DataDir, "ffsvg01_player.ffg"));
		Assert.True(file.Take(16).All(b => b != 0));
		Assert.Equal(0, file.Length % 16);
		Assert.DoesNotContain("cSaveDataPlayer", Encoding.ASCII.GetString(file));

		Main.SaveDataPlayer.SetBeastPoints(0);
		Main.SaveDataManager.LoadSaveGame();
		Assert.Equal(77, Main.SaveDataPlayer.GetBeastPoints());
	}
}
