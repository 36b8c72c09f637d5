using System;
using System.IO;
using UnityEngine;

// Starts the game inside the test process (for a test that must act as code, e.g. the billing
// side), in its own data folder; prints go to Output.
public sealed class InProcessGame : IDisposable
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	public readonly StringWriter Output = new StringWriter();
	readonly TextWriter m_Console = Console.Out;

	public InProcessGame()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Console.SetOut(Output);
		Engine.Start(typeof(Main).Assembly);
		Engine.Frame();
	}

	public void Dispose()
	{
		Engine.Quit();
		Engine.Reset();
		Console.SetOut(m_Console);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
