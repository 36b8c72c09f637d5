using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ElneRex.RemoteData
{
	/// <summary>
	/// Fetches the game's remote data sets. The base URL comes from the environment variable
	/// GAME_REMOTE_DATA_URL (for example file:///path/ or http://127.0.0.1:8080/); without it no set
	/// exists and the game runs on its built-in defaults. Each set named by a registered component,
	/// asked for with GetRemoteDataSetWithName, or holding the FF message is fetched once from
	/// "base + name + .json". A set exists (empty) from the moment it is asked for; when its fetch
	/// has been parsed, every registered callback is called with (set, set name) and picks the
	/// names it wants. A copy of each fetched set is kept in persistentDataPath so the next session
	/// can tell whether it changed.
	/// </summary>
	public class cRemoteDataManager : MonoBehaviour
	{
		public const string REMOTE_DATA_URL_SETTING = "GAME_REMOTE_DATA_URL";

		[Tooltip("Adds ?rnd=<number> to the cross-promo download URL so caches serve a fresh copy (not for file:// URLs).")]
		public bool		m_AddRandomSeedToAvoidCache	= false;
		[Tooltip("The cross-promo data is downloaded by cCrossPromoCRC from base + this + .json.")]
		public string	m_CrossPromoDataName		= "crosspromo";
		[Tooltip("The data set that holds the house (FF) message.")]
		public string	m_FFMessageDataSetName		= "ffmessage";

		static List<KeyValuePair<Action<cRemoteData, string>, string>> ms_Registrations = new List<KeyValuePair<Action<cRemoteData, string>, string>>();

		string							m_BaseURL	= string.Empty;
		Dictionary<string, cRemoteData>	m_DataSets	= new Dictionary<string, cRemoteData>();

		void Awake()
		{
			Main.RemoteDataManager = this;

			string baseURL = Environment.GetEnvironmentVariable(REMOTE_DATA_URL_SETTING);
			m_BaseURL = (baseURL != null) ? baseURL.Trim() : string.Empty;
			if (m_BaseURL.Length == 0)
			{
				Debug.Log("[RemoteData] No " + REMOTE_DATA_URL_SETTING + " set: using the built-in defaults");
				return;
			}

			// Components that registered before this Awake get their sets now.
			RequestDataSet(m_FFMessageDataSetName);
			for (int i = 0; i < ms_Registrations.Count; ++i)
			{
				RequestDataSet(ms_Registrations[i].Value);
			}
		}

		void OnDestroy()
		{
			// Registrations belong to this manager's session.
			ms_Registrations.Clear();
		}

		public static void RegisterComponent(Action<cRemoteData, string> onRemoteDataProcessed, string dataSetName)
		{
			ms_Registrations.Add(new KeyValuePair<Action<cRemoteData, string>, string>(onRemoteDataProcessed, dataSetName));
			if (Main.RemoteDataManager != null)
			{
				Main.RemoteDataManager.RequestDataSet(dataSetName);
			}
		}

		public static void UnregisterComponent(Action<cRemoteData, string> onRemoteDataProcessed)
		{
			ms_Registrations.RemoveAll(registration => registration.Key.Equals(onRemoteDataProcessed));
		}

		/// <summary>
		/// The set with this name, which is empty until its fetch has arrived; null when no base URL
		/// is set.
		/// </summary>
		public cRemoteData GetRemoteDataSetWithName(string name)
		{
			return RequestDataSet(name);
		}

		/// <summary>
		/// The URL of the cross-promo data, or "" when no base URL is set.
		/// </summary>
		public string GetCRCCrossPromoPath()
		{
			if (m_BaseURL.Length == 0)
			{
				return string.Empty;
			}
			return m_BaseURL + m_CrossPromoDataName + ".json";
		}

		/// <summary>
		/// True when this session's fetch brought an FF message (a non-empty set) that differs from
		/// the one kept from the previous fetch.
		/// </summary>
		public bool HasGotNewFFMessage()
		{
			cRemoteData message;
			if (m_DataSets.TryGetValue(m_FFMessageDataSetName, out message))
			{
				return message.HasEntries() && message.m_bDataChanged;
			}
			return false;
		}

		cRemoteData RequestDataSet(string name)
		{
			if (m_BaseURL.Length == 0 || string.IsNullOrEmpty(name))
			{
				return null;
			}

			cRemoteData dataSet;
			if (!m_DataSets.TryGetValue(name, out dataSet))
			{
				dataSet = new cRemoteData(name);
				m_DataSets.Add(name, dataSet);
				StartCoroutine(FetchDataSet(dataSet));
			}
			return dataSet;
		}

		IEnumerator FetchDataSet(cRemoteData dataSet)
		{
			string url = m_BaseURL + dataSet.GetName() + ".json";
			Debug.Log("[RemoteData] Fetching " + url);

			WWW request = new WWW(url);
			yield return request;

			if (!string.IsNullOrEmpty(request.error))
			{
				Debug.Log("[RemoteData] Could not fetch " + url + ": " + request.error);
				yield break;
			}

			string json = request.text;
			string keptCopyPath = GetKeptCopyPath(dataSet.GetName());
			string previousJson = File.Exists(keptCopyPath) ? File.ReadAllText(keptCopyPath) : null;
			if (!dataSet.SetJsonString(json, previousJson))
			{
				Debug.Log("[RemoteData] " + url + " is not a JSON object; the set stays as it was");
				yield break;
			}
			File.WriteAllText(keptCopyPath, json);

			Debug.Log("[RemoteData] Data set \"" + dataSet.GetName() + "\" processed" + (dataSet.m_bDataChanged ? " (changed)" : ""));

			// A copy, since a callback may register or unregister.
			List<KeyValuePair<Action<cRemoteData, string>, string>> registrations = new List<KeyValuePair<Action<cRemoteData, string>, string>>(ms_Registrations);
			for (int i = 0; i < registrations.Count; ++i)
			{
				registrations[i].Key(dataSet, dataSet.GetName());
			}
		}

		string GetKeptCopyPath(string name)
		{
			return Application.persistentDataPath + "/_remoteData_" + name + ".json";
		}
	}
}
