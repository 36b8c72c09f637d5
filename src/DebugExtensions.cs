using UnityEngine;

/// <summary>
/// Log channels of the game.
/// </summary>
public static class DebugExtensions
{
	public static void LogCrossPromo(string message)
	{
		Debug.Log("[CrossPromo] " + message);
	}
}
