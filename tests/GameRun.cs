using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host (example/) as a player would, each run in its own data folder.
public sealed class GameRun : IDisposable
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	public GameRun()
	{
		Directory.CreateDirectory(DataDir);
	}

	// Types the commands (one a line) into a fresh start of the game and returns what it printed.
	public string Play(params string[] commands)
	{
		return PlayWith(null, null, commands);
	}

	// The same, with a setting (an environment variable that the README names) for this start alone.
	public string PlayWith(string setting, string value, params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = DataDir,
		};
		info.Environment["GAME_DATA_DIR"] = DataDir;
		if (setting != null)
			info.Environment[setting] = value;
		using Process process = Process.Start(info);
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		var error = process.StandardError.ReadToEndAsync();
		string output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(120000), "the game did not stop");
		return output + error.Result;
	}

	// The commands and lists of commands given, in one list ending in "quit".
	public static string[] Commands(params object[] parts)
	{
		return parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).Append("quit").ToArray();
	}

	// A save in which the first `levels` levels have 3 stars and the level at index `unlocked` is unlocked.
	public static string[] Progress(int levels, int unlocked)
	{
		return Enumerable.Range(0, levels).Select(i => "Main.SaveDataPlayer.SetLevelStars " + i + " 3")
			.Concat(new[] { "Main.SaveDataPlayer.SetLevelUnlockedIndex " + unlocked, "Main.SaveDataPlayer.CalculateTotalCollectedStars" }).ToArray();
	}

	// Each part is in the output, after the one before it.
	public static void InOrder(string output, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			int found = output.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing in order: " + part + "\n" + output);
			at = found + part.Length;
		}
	}

	public void Dispose()
	{
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
