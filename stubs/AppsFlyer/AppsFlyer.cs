// Stands in for the AppsFlyer Unity plugin (the older static API, global class AppsFlyer): no
// tracking service is reached; each call is accepted and logged with Debug.Log in one line.

using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("AppsFlyer: setAppsFlyerKey " + key);
	}

	public static void setAppID(string appleAppId)
	{
		Debug.Log("AppsFlyer: setAppID " + appleAppId);
	}

	public static void init(string devKey, string callbackObject)
	{
		Debug.Log("AppsFlyer: init devKey=" + devKey + " callbackObject=" + callbackObject);
	}

	public static void stopTracking(bool isTrackingStopped)
	{
		Debug.Log("AppsFlyer: stopTracking " + isTrackingStopped);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		List<string> values = new List<string>();
		if (eventValues != null)
		{
			foreach (KeyValuePair<string, string> kv in eventValues)
			{
				values.Add(kv.Key + "=" + kv.Value);
			}
		}
		Debug.Log("AppsFlyer: trackRichEvent " + eventName + " {" + string.Join(", ", values) + "}");
	}
}
