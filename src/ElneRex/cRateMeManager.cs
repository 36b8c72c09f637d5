/*
 * Decides when the rate-the-app prompt may appear and records the player's answer. It keeps the
 * status, the last-asked time and the app version in PlayerPrefs so they survive restarts. Start
 * builds a cRateMeRules, loads or seeds the saved values, and resets them when the stored version
 * differs from the current one; only after that does it let the rules count the session. Callers
 * ask CanShowRateMePopup or TryShowRateMePopupAndClearConditions, which combine the status with
 * the rules, then report the player's choice through the PlayerResponse methods.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;
using Facebook.MiniJSON;

namespace ElneRex
{
	public class cRateMeManager : MonoBehaviour
	{
    
		cRateMeRules	m_RateMeRules;
    
		const string	m_RateMeVersionKey  = "RateMeP4Version";
		int 			m_RateMeVersion;
    
		/// <summary>
		/// Saved in PlayerPrefs as an int (NOT_ASKED -1, RATED 0, DENIED 1, DID_NOT_LIKE 2), so
		/// reordering or renumbering changes what already-saved values mean.
		/// </summary>
		public enum		eRateMeStatus
		{
			NOT_ASKED	= -1,
			RATED,
			DENIED,
			DID_NOT_LIKE,
		};    
    
		eRateMeStatus	m_Status = eRateMeStatus.NOT_ASKED;
		const string	m_RateMeStatusKey   = "RateMeStatus";
    
		const string	m_RateMeLastAskedKey = "RateMeLastAsked";
		int				m_RateMeLastAsked;
    
		//======================================================================================================
		bool m_IsAppUpdate = false;
    
		//======================================================================================================
		public cRateMeRules	GetRateMeRules() { if (m_RateMeRules != null) { return m_RateMeRules; } return null; }
		public bool HasRatingBeenGiven() { return (m_Status == eRateMeStatus.RATED); }
		public bool HasRatingBeenDenied() { return (m_Status == eRateMeStatus.DENIED); }
		public bool IsWaitingToBeAsked() { return (m_Status == eRateMeStatus.NOT_ASKED); }
		public bool HasRatingBeenDisliked() { return (m_Status == eRateMeStatus.DID_NOT_LIKE); }
		public int GetTimeLastAsked() { return m_RateMeLastAsked; }
		/// <summary>
		/// Both times are whole seconds since the Unix epoch in UTC. When the player was never
		/// asked, or after a version reset, the stamp is 0, so the result is the full epoch count
		/// and far above the one-day gap the rules require.
		/// </summary>
		public int GetTimeSinceLastAsked()
		{
			System.DateTime nowTime = DateTime.UtcNow;
			System.DateTime epochTime = new System.DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			int iTimeNow = (int)(nowTime - epochTime).TotalSeconds;

			return (iTimeNow - m_RateMeLastAsked);
		}
    
    
		//======================================================================================================
		void Awake()
		{
			// Registers as the shared instance in Awake, because cRateMeRules reaches this object
			// through Main.RateMeManager.
			Main.RateMeManager = this;
		}
	
		//======================================================================================================
		void Start()
		{
			// The rules object must exist before SetupRateMeManager, which may call
			// OnVersionUpgraded on it. SetupRules runs after any reset, so an upgrade sets the
			// session count to 0 and this start then lifts it to 1.
			m_RateMeRules = new cRateMeRules();
			SetupRateMeManager();
			m_RateMeRules.SetupRules();

			// Disabling the component only stops Unity's per-frame callbacks; other code still
			// calls the public methods directly.
			this.enabled = false;
		}
    
		//======================================================================================================
		// On/Off Logic
		//======================================================================================================
		void UpdateTimeAsked()
		{
			System.DateTime nowTime = DateTime.UtcNow;
			System.DateTime epochTime = new System.DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			m_RateMeLastAsked = (int)(nowTime - epochTime).TotalSeconds;

			PlayerPrefs.SetInt(m_RateMeLastAskedKey, m_RateMeLastAsked);
		}
    
		//======================================================================================================
		void UpdateVersionAsked()
		{
			m_RateMeVersion = Main.RalsaTro.GetP4Version();
			PlayerPrefs.SetInt(m_RateMeVersionKey, m_RateMeVersion);
		}
    
		//======================================================================================================
		void UpdateStatus( eRateMeStatus status )
		{
			m_Status = status;
			PlayerPrefs.SetInt(m_RateMeStatusKey, (int)m_Status);
		}
    
		//======================================================================================================
		void SetupRateMeManager()
		{
			// On a first run every key is missing, so the current version is stored as the asked
			// version and no update is detected. Example: with saved version 3 and current version
			// 4, this marks an update, clears the status and last-asked time, resets the rules'
			// counters, then saves 4 so the next start is not an update.
			int iPlistVersion = Main.RalsaTro.GetP4Version();

			// Latest time asked...
			if (PlayerPrefs.HasKey(m_RateMeLastAskedKey))
			{
				m_RateMeLastAsked = PlayerPrefs.GetInt(m_RateMeLastAskedKey);
			}
			else
			{
				m_RateMeLastAsked = 0;
				PlayerPrefs.SetInt(m_RateMeLastAskedKey, m_RateMeLastAsked);
			}
        
			// Version of app that the player was asked
			if (PlayerPrefs.HasKey(m_RateMeVersionKey))
			{
				m_RateMeVersion = PlayerPrefs.GetInt(m_RateMeVersionKey);
			}
			else
			{
				m_RateMeVersion = iPlistVersion;
				PlayerPrefs.SetInt(m_RateMeVersionKey, m_RateMeVersion );
			}
        
			if (PlayerPrefs.HasKey(m_RateMeStatusKey))
			{
				m_Status = (eRateMeStatus)PlayerPrefs.GetInt(m_RateMeStatusKey);
			}
			else
			{
				UpdateStatus( eRateMeStatus.NOT_ASKED );
			}

			if (iPlistVersion != m_RateMeVersion)
			{
				// True only for the session in which the version change was seen; later starts
				// find matching versions and leave it false.
				m_IsAppUpdate = true;
				UpdateStatus(eRateMeStatus.NOT_ASKED);
				m_RateMeLastAsked = 0;
				PlayerPrefs.SetInt(m_RateMeLastAskedKey, m_RateMeLastAsked);
				PlayerPrefs.SetInt(m_RateMeStatusKey, (int)m_Status);

				// Handle what to reset when app changes version
				m_RateMeRules.OnVersionUpgraded();

				// Now the data is new so set this as the last time asked for a rating
				UpdateVersionAsked();
			}
		}
    
		//======================================================================================================
		bool IsAppUpdate()
		{
			return m_IsAppUpdate;
		}
    
		//======================================================================================================
		bool CheckRules()
		{
			// Gate for TryShow. RATED never asks again, and DID_NOT_LIKE asks again only in an
			// update session. NOT_ASKED picks the new-version or first-request rule, and DENIED
			// uses the re-request rule with its once-per-day limit.
			switch( m_Status )
			{
			case eRateMeStatus.RATED:
				return false;
			case eRateMeStatus.DID_NOT_LIKE:
				return IsAppUpdate() && m_RateMeRules.PassRulesForNewVersionRequest();
			case eRateMeStatus.NOT_ASKED:
				if( IsAppUpdate() )
				{
					return m_RateMeRules.PassRulesForNewVersionRequest();
				}
				else
				{
					return m_RateMeRules.PassRulesForFirstRequest();
				}
			case eRateMeStatus.DENIED:
				return m_RateMeRules.PassRulesForReRequest();
			}
			return false;
		}
    
		//======================================================================================================
		public bool TryShowRateMePopupAndClearConditions()
		{
			if( m_RateMeRules != null && CheckRules() )
			{
				// Stamps time, version and calendar day when the prompt is approved. The day feeds
				// the same-day check in PassRulesForReRequest, and the time feeds the one-day gap
				// in HasPassedRulesForReRequest. The day uses local time while the stamp uses UTC.
				UpdateTimeAsked();
				UpdateVersionAsked();
				Main.SaveDataStats.SetLastRateMePopupDay(System.DateTime.Now.DayOfYear);
				return true;
			}
			return false;
		}
    
		//======================================================================================================
		// Call from GUI
		//======================================================================================================    
		public void PlayerResponse_DontRateMe()
		{
			UpdateStatus(eRateMeStatus.DENIED);
		}
    
		//======================================================================================================
		public void PlayerResponse_DoRateMe()
		{
			UpdateStatus(eRateMeStatus.RATED);
			OpenRateMeViaURL();
		}
    
		//======================================================================================================
		public void PlayerResponse_DidNotLike()
		{
			UpdateStatus(eRateMeStatus.DID_NOT_LIKE);
		}
    
		//======================================================================================================
		// Pressed OPEN, open in app store...
		//======================================================================================================    
		void OpenRateMeViaURL()
		{
			string url = Main.RalsaTro.RATE_APP_URL;
			// An empty URL leaves the status as RATED but opens nothing.
			if (url.Length > 0)
			{
				Application.OpenURL(url);
			}
		}
    
		//======================================================================================================
		void OpenRateMeViaGameCenter()
		{
		}
    
		//======================================================================================================
		public bool CanShowRateMePopup()
		{
			// Unlike CheckRules, this uses the rules' session, run-count, elapsed-time and
			// additional-condition checks, and it treats DID_NOT_LIKE the same as NOT_ASKED rather
			// than waiting for an update.
			switch (m_Status)
			{
			case eRateMeStatus.RATED:
				{
					return false;
				}
			case eRateMeStatus.NOT_ASKED:
			case eRateMeStatus.DID_NOT_LIKE:
				{
					if (IsAppUpdate())
					{
						return m_RateMeRules.HasPassedRulesForNewVersionRequest();
					}
					else
					{
						return m_RateMeRules.HasPassedRulesForFirstRequest();
					}
				}
			case eRateMeStatus.DENIED:
				{
					return m_RateMeRules.HasPassedRulesForReRequest();
				}
			}
			return false;
		}
	}
}
