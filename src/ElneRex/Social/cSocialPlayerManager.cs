using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.Social
{
	/// <summary>
	/// Owns the local player (GetMe), a cSocialPlayer with a SOCIAL_SELF account keyed by this
	/// install's ID, and the leaderboard configuration its scores are kept for. Weekly tournament
	/// boards roll over at the start of each week (Monday 00:00 UTC): the history moves one slot per
	/// week and the current slot starts again at 0. There is no online database in this build, so
	/// upload requests are gathered once a frame and logged.
	/// </summary>
	public class cSocialPlayerManager : MonoBehaviour
	{
		public enum eEqualResult
		{
			FIRST_FOUND,	// ties keep the order found
			ME_FIRST,		// the local player goes before an equal score
			ME_LAST,		// the local player goes after an equal score
		}

		public enum eSetScoreResult
		{
			NO_CHANGE,
			SCORE_UPDATED,
			HIGHSCORE_UPDATED,
		}

		[Tooltip("The boards scores are kept for; a name passed to SetScore must be here.")]
		public List<cLeaderboardModes>	m_Leaderboards		= new List<cLeaderboardModes>();
		[Tooltip("The avatar shown for players without one.")]
		public Texture2D				m_DefaultAvatar;
		public string					m_LocalPlayerName	= "Player";

		// Week numbers count from Monday 5 January 1970.
		static readonly DateTime ms_FirstMonday = new DateTime( 1970, 1, 5, 0, 0, 0, DateTimeKind.Utc );

		cSocialPlayer	m_Me;
		cSimplerAES		m_Encryption;
		bool			m_bUploadRequested	= false;
		int				m_nUploadRequests	= 0;

		void Awake()
		{
			// Registered first: the cSocialPlayer constructor calls back into this manager.
			Main.SocialPlayerManager = this;

			m_Me = new cSocialPlayer( eSocialType.SOCIAL_SELF, RalsaTro.GetUniqueID(), m_LocalPlayerName, m_LocalPlayerName, null );
			m_Me.SetLastProcessedWeek( GetCurrentWeek() );
		}

		void Update()
		{
			int currentWeek = GetCurrentWeek();
			if ( currentWeek > m_Me.GetLastProcessedWeek() )
			{
				for ( int i = 0; i < m_Leaderboards.Count; ++i )
				{
					if ( m_Leaderboards[i].IsWeeklyTournament )
					{
						m_Me.MoveAlongWeeklyScores( m_Leaderboards[i].Name, currentWeek );
					}
				}
				m_Me.SetLastProcessedWeek( currentWeek );
			}

			if ( m_bUploadRequested )
			{
				m_bUploadRequested = false;
				UploadPlayerData();
			}
		}

		public cSocialPlayer GetMe()
		{
			return m_Me;
		}

		/// <summary>
		/// Puts a score of the local player on a board (current week's slot and the all-time best,
		/// each only when it improves) and logs what changed.
		/// </summary>
		public eSetScoreResult SubmitScore( string leaderboardName, int score )
		{
			eSetScoreResult result = m_Me.SetScore( score, leaderboardName );
			Debug.Log( "[Social] Score " + score + " on \"" + leaderboardName + "\": " + result + " (best " + m_Me.GetHighscore( leaderboardName ) + ")" );
			return result;
		}

		/// <summary>
		/// Gives a player one history list (HistoryLength slots) and one highscore per configured
		/// board.
		/// </summary>
		public void BuildLeaderboards( ref Dictionary<string, List<cSocialPlayerScores>> playerScores, ref Dictionary<string, cSocialPlayerScores> playerHighscores )
		{
			for ( int i = 0; i < m_Leaderboards.Count; ++i )
			{
				cLeaderboardModes mode = m_Leaderboards[i];
				if ( playerScores.ContainsKey( mode.Name ) )
				{
					continue;
				}

				List<cSocialPlayerScores> history = new List<cSocialPlayerScores>();
				for ( int slot = 0; slot < mode.HistoryLength; ++slot )
				{
					history.Add( new cSocialPlayerScores() );
				}
				playerScores.Add( mode.Name, history );
				playerHighscores[mode.Name] = new cSocialPlayerScores();
			}
		}

		/// <summary>
		/// The configured board with this name; null when there is none.
		/// </summary>
		public cLeaderboardModes GetLeaderboardMode( string leaderboardName )
		{
			for ( int i = 0; i < m_Leaderboards.Count; ++i )
			{
				if ( m_Leaderboards[i].Name == leaderboardName )
				{
					return m_Leaderboards[i];
				}
			}
			return null;
		}

		public bool HasDefaultTexture()
		{
			return m_DefaultAvatar != null;
		}

		public Texture2D GetDefaultTexture()
		{
			return m_DefaultAvatar;
		}

		/// <summary>
		/// Encrypts account IDs for web parameters, keyed with the game's ID (RalsaTro.GetUniqueGameID).
		/// </summary>
		public cSimplerAES GetSimplerAESEncryption()
		{
			if ( m_Encryption == null )
			{
				m_Encryption = new cSimplerAES( Convert.FromBase64String( RalsaTro.GetUniqueGameID() ) );
			}
			return m_Encryption;
		}

		/// <summary>
		/// Asks for the player's data to be uploaded; requests made in one frame give one upload.
		/// </summary>
		public void RequestDatabaseUpload()
		{
			m_bUploadRequested = true;
		}

		void UploadPlayerData()
		{
			Dictionary<string, string> ids = new Dictionary<string, string>();
			m_Me.GetConnectedServicesIDs( ref ids, true, true );
			Dictionary<string, object> gameData = m_Me.GetPlayerGameData().GetDataForSync();

			++m_nUploadRequests;
			Debug.Log( "[Social] Upload " + m_nUploadRequests + " of the player data (" + ids.Count + " linked account(s), " + gameData.Count + " synced value(s)): no online database in this build, kept in memory for this session only" );
		}

		static int GetCurrentWeek()
		{
			return (int)( ( DateTime.UtcNow - ms_FirstMonday ).TotalDays / 7.0 );
		}
	}
}
