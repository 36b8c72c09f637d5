/*
 * Holds the thresholds behind the rate-me prompt in two tests. The PassRules methods test play
 * progress read from game state; the HasPassedRules methods test pacing from the PlayerPrefs
 * session count, completed runs, elapsed time and an external flag. SetupRules must run once per
 * start to count sessions, and OnVersionUpgraded resets that count and the first-played time when
 * the app version changes. Each new-version method reuses the matching first-request test.
 */
using UnityEngine;

namespace ElneRex
{
	[System.Serializable]
	public class cRateMeRules
	{
		const string m_TimeFirstPlayedKey = "RateMe_FirstPlayedTime";
		const string m_SessionsStartedKey = "RateMe_SessionsStarted";

		/// <summary>
		/// Seconds between prompts: 86400 is one day, compared with the value from
		/// GetTimeSinceLastAsked.
		/// </summary>
		int m_TimeBetwenRequests = 86400;
		/// <summary>
		/// Minimum number of started sessions before HasPassedRulesForFirstRequest can pass.
		/// </summary>
		int m_DontShowBeforePlaySessions = 2;
		//======================================================================================================
		// Setups
		//======================================================================================================
		bool m_PassedAdditionalConditions;
    
		//======================================================================================================
		public void SetupRules()
		{
			// Only the first start ever, or a version upgrade, writes the first-played time; later
			// starts leave it as it is.
			if (!PlayerPrefs.HasKey(m_TimeFirstPlayedKey))
			{
				System.DateTime nowTime = System.DateTime.UtcNow;
				System.DateTime epochTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
				int iTimeNow = (int)(nowTime - epochTime).TotalSeconds;

				PlayerPrefs.SetInt(m_TimeFirstPlayedKey, iTimeNow);
			}
        
			if (!PlayerPrefs.HasKey(m_SessionsStartedKey))
			{
				// Counts starts: the first start writes 1, and each later start adds one.
				PlayerPrefs.SetInt(m_SessionsStartedKey, 1);
			}
			else
			{
				int iSessions = PlayerPrefs.GetInt(m_SessionsStartedKey);
				iSessions += 1;
				PlayerPrefs.SetInt(m_SessionsStartedKey, iSessions);
			}
		}
    
		//======================================================================================================
		public void OnVersionUpgraded()
		{
			PlayerPrefs.SetInt(m_SessionsStartedKey, 0);

			System.DateTime nowTime = System.DateTime.UtcNow;
			System.DateTime epochTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int iTimeNow = (int)(nowTime - epochTime).TotalSeconds;

			PlayerPrefs.SetInt(m_TimeFirstPlayedKey, iTimeNow);

			// -1 matches no DayOfYear (1 to 366), so the same-day check in PassRulesForReRequest
			// passes after an upgrade.
			Main.SaveDataStats.SetLastRateMePopupDay(-1);
		}
    
		//======================================================================================================
		// First Request - bootups > 1 and level 5
		//======================================================================================================    
		public bool PassRulesForFirstRequest()
		{
			int nBootups = Main.SaveDataStats.GetNumberOfBootups();
			// Requires at least two boots and a level index of 4 or above, plus any one progress
			// flag or at least four plays. Example: 3 boots, index 4, no flags and a play count of
			// 4 passes; the same with a play count of 3 fails.
			bool bBootupOk = (nBootups > 1);

			bool bLevelOk = ( Main.SaveDataPlayer.GetLevelUnlockedIndex() >= 4 );

			bool bLevelUpMoney		= Main.GameModeManager.m_bRateMeReachedNewLevel;
			bool bNewTrait			= Main.GameModeManager.m_bRateMeUnlockedNewTrait;
			bool bNewPersonalBest	= Main.GameModeManager.m_bRateMeNewPersonalBest;
			bool bFameLevelUp		= Main.GameModeManager.m_bRateMeFameLeveledUp;
			bool bPlayedEnough		= (Main.GameModeManager.m_nPlayCount >= 4);

			return (bBootupOk && bLevelOk && 
				(bLevelUpMoney || bNewPersonalBest || bPlayedEnough || bNewTrait || bFameLevelUp));
		}
    
		//======================================================================================================
		public bool PassRulesForNewVersionRequest()
		{
			return PassRulesForFirstRequest();//Just make sure theyre still good to ask
		}
    
		//======================================================================================================
		// Asking again (not 1st time)
		// Date is ok (not the same as when last asked)
		//======================================================================================================
		public bool PassRulesForReRequest()
		{
			int iLastAsked = Main.SaveDataStats.GetLastRateMePopupDay();

			bool bRulesForFirstPassed	= PassRulesForFirstRequest();
			// Compares only the day-of-year number with the stored one, so a second prompt is
			// refused until the local date moves on.
			bool bDayOk				= (iLastAsked != System.DateTime.Now.DayOfYear);

			if( !bRulesForFirstPassed ) { return false; }
			return bDayOk;
		}
    
		//======================================================================================================
		public void SetHasPassedAdditionalConditions( bool status )
		{
			// The flag starts false and changes only here, so every HasPassed check fails until
			// some caller sets it true.
			m_PassedAdditionalConditions = status;
		}
    
		//======================================================================================================
		public bool HasPassedRulesForFirstRequest()
		{
			// Example: after a version upgrade the count is 1 on that start, which is below 2, so
			// the prompt waits for the next start even if enough runs are completed.
			int nSessionsStarted = PlayerPrefs.GetInt(m_SessionsStartedKey);
			bool bSessionsOk = (nSessionsStarted >= m_DontShowBeforePlaySessions);
        
			// checks if the player have finished at least 'x' number of times the experience dictated in this variable.
			int numberOfCompletedRuns = Main.SaveDataStats.GetNumberOfCompletedRuns();
			bool numberOfCompletedLevelsOk = numberOfCompletedRuns >= Main.TweakablesManager.m_NumberOfRunsForRateMe;
        
			if (bSessionsOk &&
				numberOfCompletedLevelsOk &&
				m_PassedAdditionalConditions)
			{
				return true;
			}
			return false;
		}
    
		//======================================================================================================
		public bool HasPassedRulesForReRequest()
		{
			int iAgo = Main.RateMeManager.GetTimeSinceLastAsked();
			// Example: a prompt 3600 seconds ago gives 3600 < 86400, so this returns false without
			// checking the other conditions.
			if (iAgo < m_TimeBetwenRequests)
			{
				return false;
			}
        
			return HasPassedRulesForFirstRequest();
		}
    
		//======================================================================================================
		public bool HasPassedRulesForNewVersionRequest() 
		{ 
			return HasPassedRulesForFirstRequest();//Just make sure theyre still good to ask 
		}
    

	}
}
