/*
 * Turns the JSON of the "xpro" remote data set into a list of tags and per-location loop and
 * games-played settings, then asks the video player to rebuild its catalog. Start links the data
 * set, registers for later processing callbacks and runs the handler at once, so data that is
 * already loaded takes effect. GetLocationInfo then serves lookups by location name.
 */
using UnityEngine;
using Facebook.MiniJSON;
using ElneRex.RemoteData;
using System.Collections.Generic;

public class cCrossPromoVideoLocations : MonoBehaviour
{
	[HideInInspector] public List<cXProLocationInfo> m_Locations = new List<cXProLocationInfo>();
	[HideInInspector] public List<string> m_RemoteTags = new List<string>();

	public class cXProLocationInfo
	{
		public int m_NumberOfLoops;
		public int m_NumberOfGames;
		public string name;

		public cXProLocationInfo(string locName, int loops, int numberOfGames)
		{
			m_NumberOfLoops = loops;
			name = locName;
			m_NumberOfGames = numberOfGames;
		}
	}

	[HideInInspector] public string m_LastActiveLocation;
	[HideInInspector] public bool m_bDisabledOnNoAds = true;

	ElneRex.RemoteData.cRemoteData m_RemoteData;
	string m_RemoteDataName = "xpro";

	void Start()
	{
		LinkRemoteData();
	}

	void LinkRemoteData()
	{
		if (m_RemoteDataName.Length > 0 && Main.RemoteDataManager)
		{
			m_RemoteData = Main.RemoteDataManager.GetRemoteDataSetWithName(m_RemoteDataName);
		}

		if (m_RemoteData != null)
		{
			cRemoteDataManager.RegisterComponent(OnRemoteDataProcessed, m_RemoteDataName);
			// Applies data that was loaded before this component registered.
			OnRemoteDataProcessed(m_RemoteData, m_RemoteDataName);
		}
	}

	public void OnRemoteDataProcessed(cRemoteData remoteData, string crcName)
	{
		if (string.Compare(crcName, m_RemoteDataName) == 0)
		{
			DebugExtensions.LogCrossPromo("locations remotedata processed started");
			string jsonData = remoteData.GetJsonString();
			if (!string.IsNullOrEmpty(jsonData))
			{
				// Reparses only when the data has changed or no locations are held yet, so
				// repeated callbacks with unchanged data do nothing.
				if (remoteData.m_bDataChanged || m_Locations.Count == 0)
				{
					Dictionary<string, object> dictionary = Json.Deserialize(jsonData) as Dictionary<string, object>;
					// Missing or non-object JSON, or no "crosspromo" key, empties both lists and
					// skips the catalog update.
					if (dictionary == null || !dictionary.ContainsKey("crosspromo"))
					{
						m_RemoteTags.Clear();
						m_Locations.Clear();
						return;
					}

					Dictionary<string, object> dict = dictionary["crosspromo"] as Dictionary<string, object>;

					List<object> tagsDict = dict["tags"] as List<object>;
					m_RemoteTags.Clear();
					foreach (object tag in tagsDict)
					{
						m_RemoteTags.Add(tag as string);
					}

					Dictionary<string, object> locsDict = dict["locations"] as Dictionary<string, object>;
					m_Locations.Clear();
					// Example: {"TitleScreen":{"videoloops":2}} gives one entry named TitleScreen
					// with 2 loops and 0 games. A missing key keeps -1 loops or 0 games, and a
					// non-numeric value makes int.Parse throw.
					foreach (KeyValuePair<string, object> kv in locsDict)
					{
						string locKey = kv.Key;
						Dictionary<string, object> locInfo = locsDict[locKey] as Dictionary<string, object>;
						int numberOfLoops = -1;
						if (locInfo.ContainsKey("videoloops"))
						{
							numberOfLoops = int.Parse(locInfo["videoloops"].ToString());
						}
						int numberOfGames = 0;
						if (locInfo.ContainsKey("gamesplayed"))
						{
							numberOfGames = int.Parse(locInfo["gamesplayed"].ToString());
						}

						m_Locations.Add(new cXProLocationInfo(locKey, numberOfLoops, numberOfGames));
					}

					if (dict.ContainsKey("noAdsDisables"))
					{
						// Any value above 0 sets the flag; without the key, the previous value
						// stays, which is true at start.
						int noAdsValue = int.Parse(dict["noAdsDisables"].ToString());
						m_bDisabledOnNoAds = (noAdsValue > 0);
					}

					Main.CrossPromoVideoPlayer.UpdateCatalog();
				}
			}
		}
	}

	public cXProLocationInfo GetLocationInfo(string location)
	{
		// Searches linearly and returns the first exact name match, or null when none matches; an
		// empty list only logs before returning null.
		if (m_Locations.Count <= 0)
		{
			DebugExtensions.LogCrossPromo("locations = 0");
		}
		for (int i = 0; i < m_Locations.Count; ++i)
		{
			if (m_Locations[i].name == location)
			{
				return m_Locations[i];
			}
		}

		return null;
	}

	public void SetLastActiveLocation(string location)
	{
		m_LastActiveLocation = location;
	}
}
