/*
 * Connects a remote-data set to the ad-network interface. Start looks up the data set named
 * m_RemoteDataName, sends its JSON to m_AdNetworkInterface and registers so the JSON is sent again
 * whenever that set is reprocessed. String callbacks for a queued reward, a given reward and
 * advert audio update a queued message, a table of the last reward per currency and an audio flag,
 * which game code reads back through the getters. Availability queries go to the interface, and an
 * interstitial that cannot be shown is reported as an analytics design event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElneRex;
using System;
using ElneRex.RemoteData;
using Facebook.MiniJSON;

public class AdFrameworkManager : MonoBehaviour
{
#region Variables
	#region Remote
	public string		m_RemoteDataName	= string.Empty;
	#endregion
	
	#region Internal
	private cRemoteData m_RemoteData;
	private string		m_QueuedString;
	private bool		m_AdHasAudio;
	#endregion
	
	#region Components
	/// <summary>
	/// Starts as a no-op lambda so it can be invoked with no subscribers; AdvertHasAudioCallBack
	/// raises it with the parsed flag.
	/// </summary>
	public static Action<bool>		AdvertsHaveAudio		= (x) => {};

	public AdFrameworkInterface 	m_AdNetworkInterface;
	#endregion

	#region Rewards
	/// <summary>
	/// Holds the most recent amount for each currency key, so a new reward for the same currency
	/// overwrites the old one.
	/// </summary>
	IDictionary<string, int> m_Rewards = new Dictionary<string, int>();
	#endregion
#endregion

	private void Awake()
	{
		// Set in Awake so other objects can reach this manager through Main by the time their
		// Start runs.
		Main.AdFrameworkManager = this;
	}

	private void Start()
	{
		LinkRemoteData();
	}

	private void TestFakeData()
	{
		m_AdNetworkInterface.SetNewData("{\"ads\":{\"locations\":[\"Startup\",\"Results\"],\"networks\":[\"fyber\",\"chartboost\"], \"premium\":[\"currency_coins\", \"currency_microfilms\"],\"nonpremium\":{\"exact_coins\":1234,\"exact_microfilms\":2}, \"adsstart\":0,\"adstimer\":10,\"noadspaid\":1}}");
	}

	private void SetupReward(string currency, int amount)
	{
		m_Rewards[currency] = amount;
	}

	public int GetLastReward(string currency)
	{
		int rewardAmount = 0;
		// When the currency has never been rewarded, TryGetValue leaves rewardAmount at 0, so
		// unknown currencies read as 0.
		m_Rewards.TryGetValue(currency, out rewardAmount);
		return rewardAmount;
	}


	private void LinkRemoteData()
	{
		if(m_RemoteDataName.Length>0 && Main.RemoteDataManager)
		{
			m_RemoteData = Main.RemoteDataManager.GetRemoteDataSetWithName(m_RemoteDataName);
		}
		
		// If the name is empty, or no manager or data set is found, m_RemoteData stays null and
		// nothing is registered or sent to the interface.
		if(m_RemoteData!=null)
		{
			Debug.Log("Registering for remote data callback");
			cRemoteDataManager.RegisterComponent(OnRemoteDataProcessed, m_RemoteDataName);
			UpdateAdFrameworkWithNewData();
		}
	}

	public void OnRemoteDataProcessed(cRemoteData remoteData, string crcName)
	{
		// Callbacks whose name differs from m_RemoteDataName are ignored.
		if(string.Compare(crcName, m_RemoteDataName)==0)
		{
			Debug.Log("Received callback as remote data has been processed - update the adFramework!");
			UpdateAdFrameworkWithNewData();
		}
	}

	private void UpdateAdFrameworkWithNewData()
	{
		if(m_RemoteData!=null)
		{
			m_AdNetworkInterface.SetNewData(m_RemoteData.GetJsonString());
		}
	}

	public void RewardQueuedCallBack(string message)
	{
		m_QueuedString = message;
	}

	public void RewardGivenCallBack(string message)
	{
		Debug.Log("AdFramework - reward given callback - message: " + message);
		Dictionary<string, object> dict = Json.Deserialize(message) as Dictionary<string, object>;
		if(dict == null)
		{
			Debug.LogWarning("AdFramework - failed to parse reward message.");
			return;
		}

		double reward = 0.0;
		int error = 0;
		string currency = string.Empty;
		// Every key other than extra and error is treated as a currency, and if several are
		// present the last one enumerated wins. For example, {"currency_coins":50,"error":0} gives
		// currency currency_coins, reward 50 and error 0.
		foreach(string key in dict.Keys)
		{
			if(string.Equals(key, "extra"))
			{
				// received extra offer - silently fail
				continue;
			}
			else if(string.Equals(key, "error"))
			{
				error = Convert.ToInt32(dict["error"]);
				continue;
			}
			else
			{
				currency = key;
				reward = Convert.ToDouble(dict[key]);
			}
		}

		Debug.Log("AdFramework - reward - currency = " + currency + " amount = " + reward + " - error = " + error);
		// The cast truncates, so 2.9 is stored as 2. A message with no currency key stores 0 under
		// string.Empty. A finished reward also clears the queued message and the audio flag.
		SetupReward(currency, (int)reward);
		m_QueuedString = null;
		m_AdHasAudio = false;
	}

	public void AdvertHasAudioCallBack(string message)
	{
		// Only the exact string "1" means audio; any other value, including null, clears the flag.
		m_AdHasAudio = message == "1";
		AdvertsHaveAudio(m_AdHasAudio);
	}

	public bool DoesAdvertHaveAudio()
	{
		return m_AdHasAudio;
	}

	public string GetQueuedString()
	{
		return m_QueuedString;
	}

	public bool CanShowInterstitial(string location)
	{
		bool canShow = m_AdNetworkInterface.CanShowInterstitial(location);

		// This goes through cAnalyticsManager, so it only reaches GameAnalytics once consent has
		// enabled it.
		if(!canShow)
			Main.AnalyticsManager.NewDesignEvent("Interstitial:Unavailable:"+location);

		return canShow;
	}

	public bool ShowInterstitial(string location)
	{
		return false;
	}

	public bool ShowRewardedVideo(string location, string strCurrency)
	{
		return false;
	}

	public bool CanShowRewardedVideo(string location)
	{
		return m_AdNetworkInterface.CanShowRewardedVideo(location);
	}

	public bool IsActive()
	{
		return m_AdNetworkInterface.IsActive();
	}

	public void SetPaymentMade()
	{
		m_AdNetworkInterface.SetPaymentMade(1);
	}
}
