using UnityEngine;
using ElneRex;

/// <summary>
/// Reference-counts clients so the trunk starts on the first clientAwake and stops on the last
/// clientDestroy.
/// </summary>
public class RalsaTroTrunkInterface
{
	private static int gNumClients = 0;
	private static bool gResumed = false;
	
	private static AndroidJavaClass getTrunk()
	{
		return RalsaTro_AndroidJava.NewAndroidJavaClass("com.elnerex.fatapptrunk.a");
	}
	
	public static void clientAwake()
	{
		// Post-increment: only the call taking the count from 0 to 1 starts the trunk.
		if(gNumClients++ == 0)
		{
			using AndroidJavaClass trunk = getTrunk();
			trunk.CallStatic("p"/*START_UNITY*/, RalsaTro_AndroidJava.GetUnityPlayerClass(), RalsaTro_AndroidJava.GetCurrentActivity());
			gResumed = true;
		}
	}

	public static void clientPause(bool pauseStatus)
	{
		// NOTE: there's a potential race condition in calling multiple instances of this method 
		// due to the manipulation of gResumed.  Probably safest to only call from the Unity main thread.
		if(gResumed == pauseStatus && gNumClients > 0)
		{
			gResumed = !pauseStatus;
			using AndroidJavaClass trunk = getTrunk();
			trunk.CallStatic("q"/*SET_PAUSED*/, pauseStatus);
		}
	}

	public static void clientDestroy()
	{
		// Pre-decrement: only the call taking the count to 0 stops the trunk; unmatched calls push
		// it below zero.
		if(--gNumClients == 0)
		{
			using AndroidJavaClass trunk = getTrunk();
			if(gResumed)
			{
				gResumed = false;
				// Sent before STOP_UNITY so the trunk is marked paused before it stops.
				trunk.CallStatic("q"/*SET_PAUSED*/, true);
			}
			trunk.CallStatic("r"/*STOP_UNITY*/);
		}
	}
}
