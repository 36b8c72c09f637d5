// Stands in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK): no analytics service is
// reached; each call is accepted and logged with Debug.Log in one line.

using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined = 0,
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public enum GAResourceFlowType
	{
		Undefined = 0,
		Source = 1,
		Sink = 2
	}

	public class GameAnalytics
	{
		private static Setup.Settings m_Settings = new Setup.Settings();

		public static Setup.Settings SettingsGA
		{
			get { return m_Settings; }
		}

		public static void Initialize()
		{
			Debug.Log("GameAnalytics: Initialize");
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("GameAnalytics: NewBusinessEvent currency=" + currency + " amount=" + amount + " itemType=" + itemType + " itemId=" + itemId + " cartType=" + cartType);
		}

		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("GameAnalytics: NewDesignEvent " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics: NewDesignEvent " + eventName + " value=" + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			LogProgression(progressionStatus, progression01, null, null, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			LogProgression(progressionStatus, progression01, null, null, score);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			LogProgression(progressionStatus, progression01, progression02, null, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			LogProgression(progressionStatus, progression01, progression02, null, score);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			LogProgression(progressionStatus, progression01, progression02, progression03, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			LogProgression(progressionStatus, progression01, progression02, progression03, score);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics: NewResourceEvent " + flowType + " currency=" + currency + " amount=" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + " itemType=" + itemType + " itemId=" + itemId);
		}

		private static void LogProgression(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
		{
			string progression = progression01;
			if (progression02 != null)
			{
				progression += ":" + progression02;
			}
			if (progression03 != null)
			{
				progression += ":" + progression03;
			}
			string scoreText = score.HasValue ? " score=" + score.Value : string.Empty;
			Debug.Log("GameAnalytics: NewProgressionEvent " + progressionStatus + " " + progression + scoreText);
		}
	}
}

namespace GameAnalyticsSDK.Setup
{
	/// <summary>
	/// The SDK's settings object (GameAnalytics.SettingsGA); only the flags src sets.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// Nothing in this stub reads these flags, so setting them changes no logging; in the
		/// GameAnalytics SDK they decide whether errors and average and critical frame rates are
		/// sent.
		/// </summary>
		public bool SubmitErrors = true;
		public bool SubmitFpsAverage = true;
		public bool SubmitFpsCritical = true;
	}
}
