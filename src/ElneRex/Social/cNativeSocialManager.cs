using UnityEngine;
using MiniJSON;
using System;

namespace ElneRex.Social
{
	/// <summary>
	/// Base for the platform-specific social agents. Listeners subscribe to the static actions
	/// below; each starts as an empty delegate, so raising one with no subscribers never throws.
	/// </summary>
	public abstract class cNativeSocialManager : MonoBehaviour
	{
		//---------------------------------------------------------------
		
		#region EXTERNAL HANDLING
		
		public static System.Action OnAuthenticatedSuccess = delegate { };
		public static System.Action OnAuthenticatedFailed = delegate { };
		/// <summary>
		/// Raised only for an account that has never connected before, not on every successful
		/// sign-in.
		/// </summary>
		public static System.Action OnFirstEverAuthenticatedSuccess = delegate { };						// only fired when the current connected account has never connected before (i.e. new faccebook user using the system)
		public static System.Action OnSubmitScoreSuccess = delegate { };
		public static System.Action OnSubmitScoreFailed = delegate { };
		public static System.Action OnAchievementProgressChanged = delegate { };
		public static System.Action OnAchievementsResetSuccess = delegate { };
		public static System.Action OnAchievementsResetFailed = delegate { };
		
		#endregion
		
		
		
		//-----------------------------------------------------------------
		
		
		#region PUBLIC TYPES
		
		protected enum eLeaderboardStatus
		{
			STATE_IDLE,				
			STATE_REQUESTING,		// The current system is trying to pull leaderboards (for all friends) from the website
			/// <summary>
			/// Global requests depend on the player collection being set up on the server side.
			/// </summary>
			STATE_REQUESTING_GLOBAL	// The current system is trying to pull global (for over all players) leaderboards from the website (note this relies on the playercollection being setup on the website)
		}
		
		public enum eLeaderboardPlayerScope
		{
			COLLECTION_FRIENDS_ONLY,
			COLLECTION_GLOBAL
		}
		
		
		public enum eLeaderboardTimeScope
		{
			SCOPE_TODAY,
			SCOPE_THIS_WEEK,
			SCORE_ALL_TIME
		}
		
		#endregion
		
		//-----------------------------------------------------------------
		
		
		#region PUBLIC VARIABLES
		
		[Header("Initialisation Options")]
		public bool									m_AutoGetFriends	= true;		// Should the system automatically download / grab friends?
		public bool									m_AutoGetScores		= true;		// Should the system automatically pull scores down? (for normal and high score leaderboards)
		
		[Header("Banner Options")]
		public bool									m_ShowDefaultAchievementBanners = true;
		
		[Header("Timeout Options")]
		[Tooltip("How long till we time out and give up?")]
		public float								m_TimeOutPeriod		= 30.0f;
		
		#endregion
		
		//-----------------------------------------------------------------
		
		
		#region INTERNAL VARIABLES
		
		
		protected float								m_TimeOutTimer		= 0.0f;
		
		
		#endregion
		
		
		//------------------------------------------
		
		
		#region INTERNALS
		
		protected void becomeAgent()
		{
			// Registers this instance as the active agent, so the most recent caller wins.
			cNativeSocial.setAgent( this );				
		}
		
		#endregion
		
		public abstract bool IsLoggedIn();
		public abstract string SocialName { get; }
		public abstract void SubmitAchievements( System.Collections.Generic.Dictionary<string, double> achievements, bool valuesArePercent );
		
		
	}
}
