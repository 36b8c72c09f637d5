/*
 * Holds everything known about one player across linked social services. The per-service account
 * records, score records, cross-account game data and the player object that gathers them all live
 * here. cSocialPlayer keeps one cSocialPlayerData per eSocialType, a list of score slots per
 * leaderboard indexed by history (slot 0 is the current period), and one highscore record per
 * leaderboard. Both score collections are filled by Main.SocialPlayerManager.BuildLeaderboards
 * when the player is constructed. SetScore and SetScoreFromExternalSource only ever improve stored
 * values and then pass the incoming values to SetHighscore, while the Force methods overwrite
 * them. MoveAlongWeeklyScores ages the slots, and the nested comparers sort players by score,
 * breaking ties around the local player returned by GetMe().
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ElneRex.Social
{
	#region SUB CLASSES
	
	/// <summary>
	/// Identity of the player on a single service: primary ID, names, avatar, the IDs of the same
	/// person's other linked accounts, and a Soomla UID.
	/// </summary>
	[System.Serializable]
	public class cSocialPlayerData
	{
		//--------------------------------------------------------------
		#region PUBLIC VARIABLES & VALUES
		//--------------------------------------------------------------
		
		public string ID { get { return m_ID; } }
		public string FirstName { get { return m_FirstName; } }
		public string LastName { get { return m_LastName; } }
		/// <summary>
		/// When first and last name are equal, only the first name is returned, so "Sam","Sam"
		/// gives "Sam" and two empty names give "" instead of " ". Otherwise "Sam","Lee" gives "Sam
		/// Lee".
		/// </summary>
		public string FullName { get { if ( string.Compare( m_FirstName, m_LastName ) == 0 ) return m_FirstName; else return m_FirstName + " " + m_LastName; } }
		public Texture2D Avatar { get { return m_Avatar; } set { m_Avatar = value; } }
		public bool Underage { get { return m_Underage; } set { m_Underage = value; } }
		public List<string> AdditionalIDs { get { return m_AdditionalIDs; } }
		public string SoomlaUID { get { return m_SoomlaUID; } }
		
		#endregion
		
		//--------------------------------------------------------------
		#region INTERNAL VARIABLES
		//--------------------------------------------------------------
		
		private string					m_ID							= string.Empty;
    	private Texture2D				m_Avatar						= null;
		private bool					m_Underage						= false;
		/// <summary>
		/// Filled by cSocialPlayer.ResolveAdditionalIDs with the primary IDs of the player's other
		/// accounts.
		/// </summary>
		private List<string>			m_AdditionalIDs					= new List<string>();			// same ID across linked services
		private string					m_SoomlaUID						= string.Empty;
		private string					m_FirstName						= string.Empty;
		private string					m_LastName						= string.Empty;
		
		#endregion		
		
		//--------------------------------------------------------------
		#region CTRL METHODS
		//--------------------------------------------------------------
		
   		public cSocialPlayerData( string id, string firstname, string lastname, Texture2D avatar, bool underage = false )
		{
			m_ID			= id;
			m_FirstName		= firstname;
			m_LastName		= lastname;
			m_Avatar		= avatar;
			m_Underage		= underage;
		}		
		
		#endregion
		
		//--------------------------------------------------------------
		#region PUBLIC MUTATORS
		//--------------------------------------------------------------
		
		public void AddSoomlaUID( string soomlaUID ) { m_SoomlaUID = soomlaUID; }
			
		#endregion
		
		//--------------------------------------------------------------
		#region PUBLIC ACCESSORS
		//--------------------------------------------------------------
		
		public void AddAdditionalId( string id )																	// note this actually checks and prevents itself being added to the additional id array
		{
			if ( string.Compare( ID, id ) != 0 )		// only add this if the additional id is different to the proper socialid
			{
				// The Contains check keeps the list free of duplicates, so resolving the same IDs
				// again changes nothing.
				if ( m_AdditionalIDs.Contains( id ) == false )
				{
					m_AdditionalIDs.Add( id );
				}
			}
		}
		
		public string GetAdditionalId( int index )
		{
			// An index outside 0..Count-1 yields an empty string rather than throwing.
			if ( index < 0 || index >= m_AdditionalIDs.Count ) return string.Empty;
			return m_AdditionalIDs[ index ];
		}
		
		public int GetNumberOfAdditioalIds()
		{
			return m_AdditionalIDs.Count;
		}
		
		public bool ContainsAdditionalId( string id )
		{
			if ( m_AdditionalIDs.Contains( id ) == true ) return true;
			return false;
		}
		
		#endregion		
	}
	
	// this simple class is used to store individual account scores for local or leaderboard score
	[System.Serializable]
	public class cSocialPlayerScores
	{
		/// <summary>
		/// For AdditionalData and NativeRank, -1 means unset: the SetScore and SetHighscore rules
		/// let any other value replace it. For a rank, a lower number counts as better.
		/// </summary>
		private int		m_Score				= 0;
		private int		m_AdditionalData	= -1;
		private int		m_NativeRank		= -1;

		//---------------------------------------------
		// mutators
		//---------------------------------------------
		
		public int Score { get { return m_Score; } set { m_Score = value; } }
		public int AdditionalData { get { return m_AdditionalData; } set { m_AdditionalData = value; } }
		public int NativeRank { get { return m_NativeRank; } set { m_NativeRank = value; } }
	}	

	// this class is used to store game data which is SYNCED across all accounts (i.e. when signing into different accounts on the same device this data will be the same, so if you have unlocked X or Y on one device then logged in to a different account you will still have X or Y unlocked
	[System.Serializable]
	public class cSocialPlayerGameData
	{
		/// <summary>
		/// Chooses how UpdateHighestLevel treats an incoming value against the stored one.
		/// </summary>
		public enum eUpdateDataRules
		{
			ALWAYS,
			ONLY_IF_LARGER,
			ONLY_IF_SMALLER
		}
		
		/// <summary>
		/// The same key is written by GetDataForSync and read back by UpdateDataFromSync, so a
		/// renamed key breaks the round trip.
		/// </summary>
		const string 		m_HighestLevelKey			= "HighestLevel";
		public int			m_HighestLevel				= 0;
		
		public void ClearData()
		{
			m_HighestLevel = 0;
		}
		
		/// <summary>
		/// A null source leaves the current data unchanged.
		/// </summary>
		public void CopyData( cSocialPlayerGameData copy )
		{
			if ( copy != null )
			{
				m_HighestLevel		= copy.m_HighestLevel;
			}
		}
		
		/// <summary>
		/// Builds a fresh dictionary on each call, so the caller may change it freely.
		/// </summary>
		public Dictionary<string,object> GetDataForSync()
		{
			Dictionary<string,object> returnValue = new Dictionary<string,object>();
			
			returnValue.Add( m_HighestLevelKey, m_HighestLevel );
			
			return returnValue;
		}
		
		/// <summary>
		/// dict must not be null. A payload without the key leaves the stored level as it is.
		/// </summary>
		public void UpdateDataFromSync( Dictionary<string,object> dict )
		{
			if ( dict.ContainsKey( m_HighestLevelKey ) == true )
			{
				// Convert.ToInt32 accepts any boxed numeric type, such as a long from a parsed
				// payload. Doubles are rounded to the nearest whole number, with halves going to
				// the even one.
				int val = Convert.ToInt32( dict[m_HighestLevelKey] );
				eUpdateDataRules rule = eUpdateDataRules.ONLY_IF_LARGER;	// this seems like the best rule for these existing syncs
				// With ONLY_IF_LARGER, a sync can only raise the level: with 7 stored, an incoming
				// 5 keeps 7 and an incoming 9 stores 9.
				UpdateHighestLevel( val, rule );						
			}			
		}

		public int GetHighestLevel() { return m_HighestLevel; }
		public void UpdateHighestLevel( int value, eUpdateDataRules updateRule )
		{
			// Any rule value not listed leaves the stored level unchanged.
			switch( updateRule )
			{
				case eUpdateDataRules.ALWAYS:
					m_HighestLevel = value;
					break;
				
				case eUpdateDataRules.ONLY_IF_LARGER:
					if ( value > m_HighestLevel ) m_HighestLevel = value;
					break;
				
				case eUpdateDataRules.ONLY_IF_SMALLER:
					if ( value < m_HighestLevel ) m_HighestLevel = value;
					break;
			}
		}
	}
	#endregion
	
	
	/// <summary>
	/// One player, possibly linked to several services, with that player's scores and synced game
	/// data.
	/// </summary>
	public class cSocialPlayer : System.IComparable
	{
		//--------------------------------------------------------------
		#region INTERNAL VARIABLES
		//--------------------------------------------------------------
		
		Dictionary<eSocialType,cSocialPlayerData> m_PlayerData = new Dictionary<eSocialType,cSocialPlayerData>();
		/// <summary>
		/// The key is a leaderboard name and each list index is a history slot. Slot 0 is the
		/// current period and higher indices are older periods that MoveAlongWeeklyScores fills.
		/// </summary>
		Dictionary<string,List<cSocialPlayerScores>>	m_PlayerScores		= new Dictionary<string, List<cSocialPlayerScores>>();
		/// <summary>
		/// One best-ever record per leaderboard, kept apart from the history slots.
		/// </summary>
		Dictionary<string,cSocialPlayerScores>			m_PlayerHighscores	= new Dictionary<string, cSocialPlayerScores>();
		cSocialPlayerGameData					m_PlayerGameData	= new cSocialPlayerGameData();
		/// <summary>
		/// The week up to which the history slots have been aged. MoveAlongWeeklyScores reads it
		/// but never writes it.
		/// </summary>
		int										m_LastProcessedWeek	= 0;
		
		#endregion
		
		//--------------------------------------------------------------
		#region CTRL METHODS
		//--------------------------------------------------------------
		
		public cSocialPlayer( eSocialType socialType, string id, string firstName, string lastName, Texture2D avatar )
		{
			// The account is added before the leaderboards are built. Without BuildLeaderboards
			// both score dictionaries stay empty, so every score lookup returns 0 and every
			// SetScore returns NO_CHANGE.
			AddSocialAccount( socialType, id, firstName, lastName, avatar );
			Main.SocialPlayerManager.BuildLeaderboards( ref m_PlayerScores, ref m_PlayerHighscores );
		}
		
		/// <summary>
		/// Zeroes the highest level, every history slot and every highscore, with additional data
		/// and rank set back to -1. Linked accounts and the last processed week are kept.
		/// </summary>
		public void ResetAllData()
		{
			// normal achievements
			m_PlayerGameData.ClearData();

			// leaderboard scores
			foreach( KeyValuePair<string,List<cSocialPlayerScores>> kP in m_PlayerScores )		// for each leaderboard
			{
				for ( int i = 0, n = kP.Value.Count; i < n; ++i ) 	// for each score entry
				{
					// Only the fields of existing score objects change, not the dictionary itself,
					// so changing them inside the foreach is allowed.
					ForceScoreUpdate( 0, kP.Key, i );		// i.e. change all leaderboards
				}
			}	
			
			// leaderboard highscores
			foreach( KeyValuePair<string,cSocialPlayerScores> kP in m_PlayerHighscores )
			{
				ForceHighScoreUpdate( 0, kP.Key );		// i.e. change all leaderboards
			}
		}

		public cSocialPlayerGameData GetPlayerGameData() { return m_PlayerGameData; }
		
		public int GetLastProcessedWeek() { return m_LastProcessedWeek; }
		public void SetLastProcessedWeek( int week ) { m_LastProcessedWeek = week; }
		
		int IComparable.CompareTo( System.Object obj )
		{
			return -1;	// this is necessary for the static method right afterwards to function correctly
		}
		
		/// <summary>
		/// Returns a comparer for List.Sort that ranks players by one history slot of a
		/// leaderboard.
		/// </summary>
		public static IComparer<cSocialPlayer> SortByLeaderboardScore( string leaderboardName, int historyIndex = 0, cSocialPlayerManager.eEqualResult equalResolver = cSocialPlayerManager.eEqualResult.ME_FIRST, bool descending = true )
		{		
			return new SortByLeaderboardScoreHelper( leaderboardName, historyIndex, equalResolver, descending );
		}
		
		public static IComparer<cSocialPlayer> SortByAllTimeHighscore( string leaderboardName, cSocialPlayerManager.eEqualResult equalResolver = cSocialPlayerManager.eEqualResult.ME_FIRST, bool descending = true )
		{		
			return new SortByAllTimeHighscoreHelper( leaderboardName, equalResolver, descending );
		}		
		
		private class SortByLeaderboardScoreHelper : IComparer<cSocialPlayer>
		{
			private int									m_SortHistoryIndex				= 0;
			private string								m_SortLeaderboardName			= "Main";
			private cSocialPlayerManager.eEqualResult	m_SortEqualResolver				= cSocialPlayerManager.eEqualResult.ME_FIRST;
			private bool								m_SortDescending				= true;

			public SortByLeaderboardScoreHelper( string leaderboardName, int historyIndex = 0, cSocialPlayerManager.eEqualResult equalResolver = cSocialPlayerManager.eEqualResult.ME_FIRST, bool descending = true )
			{
				m_SortLeaderboardName	= leaderboardName;
				m_SortHistoryIndex		= historyIndex;
				m_SortEqualResolver		= equalResolver;
				m_SortDescending		= descending;
			}
			
			int IComparer<cSocialPlayer>.Compare( cSocialPlayer x, cSocialPlayer y )
			{
				// The same reference on both sides counts as equal, so the tie resolver below is
				// never reached for a player compared with itself.
				if ( x == y ) return 0;	// short circuit here			
				
				int xScore = x.GetScore( m_SortLeaderboardName, m_SortHistoryIndex );
				int yScore = y.GetScore( m_SortLeaderboardName, m_SortHistoryIndex );
				
				int compareValue = 0;
				
				// In descending order, y is compared with x so higher scores come first: x at 50
				// and y at 80 give 80.CompareTo(50) = 1, which puts x after y.
				if ( m_SortDescending == true )
				{
					compareValue = yScore.CompareTo( xScore );
				}
				else
				{
					compareValue = xScore.CompareTo( yScore );
				}
				
				if ( compareValue == 0 )	// equal
				{
					// On equal scores, FIRST_FOUND returns 0. ME_FIRST returns -1 when x is the
					// local player, so that player sorts ahead of anyone tied with them.
					switch( m_SortEqualResolver )
					{
						case cSocialPlayerManager.eEqualResult.FIRST_FOUND:
							break;
						
						case cSocialPlayerManager.eEqualResult.ME_FIRST:
							if ( x == Main.SocialPlayerManager.GetMe() ) return -1;
							return 1;
						
						case cSocialPlayerManager.eEqualResult.ME_LAST:
							if ( y == Main.SocialPlayerManager.GetMe() ) return 1;
							return -1;
					}
					
					return compareValue;
				}
				else
				{
					return compareValue;
				}
			}
		}
		
		/// <summary>
		/// Works like the history-slot comparer, but reads each player's best-ever record, so it
		/// takes no history index.
		/// </summary>
		private class SortByAllTimeHighscoreHelper : IComparer<cSocialPlayer>
		{
			private string								m_SortLeaderboardName			= "Main";
			private cSocialPlayerManager.eEqualResult	m_SortEqualResolver				= cSocialPlayerManager.eEqualResult.ME_FIRST;
			private bool								m_SortDescending				= true;

			public SortByAllTimeHighscoreHelper( string leaderboardName, cSocialPlayerManager.eEqualResult equalResolver = cSocialPlayerManager.eEqualResult.ME_FIRST, bool descending = true )
			{
				m_SortLeaderboardName	= leaderboardName;
				m_SortEqualResolver		= equalResolver;
				m_SortDescending		= descending;
			}
			
			int IComparer<cSocialPlayer>.Compare( cSocialPlayer x, cSocialPlayer y )
			{
				if ( x == y ) return 0;	// short circuit here	
				
				// GetHighscore gives 0 for a leaderboard the player lacks, so such players sort as
				// if they scored 0.
				int xScore = x.GetHighscore( m_SortLeaderboardName );
				int yScore = y.GetHighscore( m_SortLeaderboardName );
				
				int compareValue = 0;
				
				if ( m_SortDescending == true )
				{
					compareValue = yScore.CompareTo( xScore );
				}
				else
				{
					compareValue = xScore.CompareTo( yScore );
				}
				
				if ( compareValue == 0 )	// equal
				{
					switch( m_SortEqualResolver )
					{
						case cSocialPlayerManager.eEqualResult.FIRST_FOUND:
							break;
						
						case cSocialPlayerManager.eEqualResult.ME_FIRST:
							if ( x == Main.SocialPlayerManager.GetMe() ) return -1;
							return 1;
						
						case cSocialPlayerManager.eEqualResult.ME_LAST:
							if ( y == Main.SocialPlayerManager.GetMe() ) return 1;
							return -1;
					}
					
					return compareValue;
				}
				else
				{
					return compareValue;
				}
			}
		}		
		
		#endregion
		
		//--------------------------------------------------------------
		#region PUBLIC MUTATORS
		//--------------------------------------------------------------
		
		public void AddSocialAccount( eSocialType socialType, string id, string firstName, string lastName, Texture2D avatar )
		{
			if ( IsConnectedToSocialService( socialType ) == true )		// already connected! this would overwrite the former account's entry
			{
				return;
			}

			// Once the account is added, every account's list of additional IDs is rebuilt to
			// include the new one.
			m_PlayerData.Add( socialType, new cSocialPlayerData( id, firstName, lastName, avatar ) );
			
			ResolveAdditionalIDs();
		}
		
		/// <summary>
		/// Stores the UID on each account whose primary ID equals socialId. If none matches,
		/// nothing is stored.
		/// </summary>
		public void AddSoomlaUID( string socialId, string soomlaUID )
		{
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				// The UID is set on the account whose ID matches socialId.
				if ( string.Compare( kP.Value.ID, socialId ) == 0 )
				{
					kP.Value.AddSoomlaUID( soomlaUID );
				}
			}
		}
		
		/// <summary>
		/// Each account except the one whose own ID is socialId records that ID as linked.
		/// </summary>
		public void AddAdditionalSocialID( string socialId )
		{
			// pass this ID to all sub accounts
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				if ( string.Compare( kP.Value.ID, socialId ) != 0 )
				{
					kP.Value.AddAdditionalId( socialId );
				}
			}
		}
		
		/// <summary>
		/// Returns the account's own list, not a copy, so changes made by the caller alter the
		/// stored data. Returns null when the service is not connected.
		/// </summary>
		public List<string> GetAdditionalIDsForService( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				return m_PlayerData[socialType].AdditionalIDs;
			}
			
			return null;		
		}
		
		/// <summary>
		/// Links each account to all the others. For example, NATIVE "a" and FACEBOOK "b" end up
		/// with NATIVE listing [b] and FACEBOOK listing [a]. Running it again adds nothing new.
		/// </summary>
		public void ResolveAdditionalIDs()		// this is essential to making the system work.
		{
			List<string> baseServiceIDs = new List<string>();
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				baseServiceIDs.Add( kP.Value.ID );
			}
			
			foreach( string id in baseServiceIDs )
			{
				AddAdditionalSocialID( id );
			}
		}
		
		#endregion
		
		//--------------------------------------------------------------
		#region PUBLIC ACCESSORS
		//--------------------------------------------------------------

		public void RemoveSocialAccount( eSocialType socialType )
		{
			// Removing an account does not take its ID out of the other accounts' additional ID
			// lists.
			if ( socialType == eSocialType.SOCIAL_SELF ) return;		// you may only remove native social accounts
			
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				m_PlayerData.Remove( socialType );
			}
		}
		
		public bool IsConnectedToSocialService( eSocialType socialType )
		{
			if ( m_PlayerData.ContainsKey( socialType ) == true )
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns the first account whose primary ID matches exactly, or null when there is none.
		/// </summary>
		public cSocialPlayerData GetPlayerDataForID( string id )		// used to check if THIS player is a correct and valid reference for a given compound ID string
		{
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				if ( string.Compare( id, kP.Value.ID ) == 0 )
				{
					return kP.Value;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Hands out the live dictionaries, not copies, so any change made through them changes
		/// this player.
		/// </summary>
		public void GetAllPlayerData( out Dictionary<eSocialType,cSocialPlayerData> playerData, out Dictionary<string,List<cSocialPlayerScores>> playerScores, out Dictionary<string, cSocialPlayerScores> playerHighscores )
		{
			playerData			= m_PlayerData;
			playerScores		= m_PlayerScores;
			playerHighscores	= m_PlayerHighscores;
		}
		
		/// <summary>
		/// Services already connected keep their own entry, and only new ones are added. The added
		/// records are the same objects as in the source dictionary, and ResolveAdditionalIDs is
		/// not called.
		/// </summary>
		public void AddPlayerDataToPlayer( Dictionary<eSocialType,cSocialPlayerData> playerData )
		{
			foreach( KeyValuePair<eSocialType,cSocialPlayerData>kP in playerData )
			{
				if ( IsConnectedToSocialService( kP.Key ) == false )
				{
					m_PlayerData.Add( kP.Key, kP.Value );
				}
			}
		}
		
		/// <summary>
		/// True if at least one listed type is connected. An empty array gives false.
		/// </summary>
		public bool IsConnectedToSocialService( eSocialType[] socialTypes )
		{
			foreach( eSocialType type in socialTypes )
			{
				if ( m_PlayerData.ContainsKey( type ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		public int GetNumberOfSocialServices()
		{
			return m_PlayerData.Count;
		}
		
		public void UpdateAvatar( bool force )
		{
			// FOR NOW - only use avatars for native social
			if ( IsConnectedToSocialService( eSocialType.SOCIAL_NATIVE ) == false ) return;
		}
		
		/// <summary>
		/// Matches primary IDs only. CheckForAdditionalID below searches the linked ID lists
		/// instead.
		/// </summary>
		public bool CheckForID( string id )
		{
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				if ( string.Compare( kP.Value.ID, id ) == 0 )
				{
					return true;
				}
			}
			
			return false;
		}
		
		public bool CheckForAdditionalID( string id )
		{
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				if ( kP.Value.ContainsAdditionalId( id ) == true )
				{
					return true;
				}
			}
			
			return false;			
		}
		
		/// <summary>
		/// With no avatar of its own, the manager's default texture is used if there is one.
		/// Whenever this returns false, avatar is left as the caller passed it.
		/// </summary>
		public bool GetAvatar( eSocialType socialType, ref Texture2D avatar )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				if ( m_PlayerData[socialType].Avatar == null )
				{
					if ( Main.SocialPlayerManager.HasDefaultTexture() == true )
					{
						avatar = Main.SocialPlayerManager.GetDefaultTexture();
						return true;
					}
					
					return false;
				}
				else
				{
					avatar = m_PlayerData[socialType].Avatar;
					return true;
				}
			}
			
			return false;
		}
		
		public bool HasAvatar( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				if ( m_PlayerData[socialType].Avatar != null )
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// This accessor and the three name accessors below return an empty string for a service
		/// that is not connected.
		/// </summary>
		public string GetId( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				return m_PlayerData[socialType].ID;
			}
			
			return string.Empty;
		}
		
		public string GetFirstName( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				return m_PlayerData[socialType].FirstName;
			}
			
			return string.Empty;
		}
		
		public string GetLastName( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				return m_PlayerData[socialType].LastName;
			}
			
			return string.Empty;
		}
		
		public string GetFullName( eSocialType socialType )
		{
			if ( IsConnectedToSocialService( socialType ) == true )
			{
				return m_PlayerData[socialType].FullName;
			}
			
			return string.Empty;
		}
		
		// check a leaderboard for score
		public int GetScore( string leaderboardName, int historyIndex = 0 )
		{
			// An unknown leaderboard or a history index out of range gives 0.
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true && m_PlayerScores[leaderboardName].Count > historyIndex && historyIndex >= 0 )
			{
				return m_PlayerScores[leaderboardName][historyIndex].Score;
			}
			
			return 0;
		}
		public int GetScore_Highscore( string leaderboardName ) { return GetHighscore( leaderboardName ); }

		/// <summary>
		/// A missing board or slot gives 0, while a slot whose rank was never set gives its stored
		/// -1.
		/// </summary>
		public int GetRank( string leaderboardName, int historyIndex = 0 )
		{
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true && m_PlayerScores[leaderboardName].Count > historyIndex && historyIndex >= 0 )
			{
				return m_PlayerScores[leaderboardName][ historyIndex ].NativeRank;
			}
			
			return 0;
		}
		
		public int GetHighscore( string leaderboardName )
		{
			if ( m_PlayerHighscores.ContainsKey( leaderboardName ) == true )
			{
				return m_PlayerHighscores[leaderboardName].Score;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Merges a result into one history slot, keeping only improvements, then offers the same
		/// incoming values to the highscore record. The return value is HIGHSCORE_UPDATED if the
		/// highscore changed, SCORE_UPDATED if only the slot changed, and NO_CHANGE otherwise.
		/// </summary>
		public cSocialPlayerManager.eSetScoreResult SetScore( int score, string leaderboardName, int historyIndex = 0, int additionalData = -1, int nativeRank = -1, bool updateHighscore = true, bool ignoreIfWeeklyLeaderboard = false )
		{
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true && m_PlayerScores[leaderboardName].Count > historyIndex && historyIndex >= 0 )
			{
				bool highscoreChanged = false;
				bool doNormalScore = false;
				// GetLeaderboardMode must return a mode for every leaderboard that has slots, or
				// this line throws.
				bool isWeeklyLeaderboard = Main.SocialPlayerManager.GetLeaderboardMode( leaderboardName ).IsWeeklyTournament;
				
				// Taken together with the checks below, the slot is written in every case except a
				// weekly board with ignoreIfWeeklyLeaderboard set. In that case the change is
				// still reported and still passed to SetHighscore.
				if ( isWeeklyLeaderboard == true && ignoreIfWeeklyLeaderboard == false )
				{
					doNormalScore = true;
				}
				
				bool anythingUpdated = false;
				
				int currentScore = m_PlayerScores[leaderboardName][historyIndex].Score;
				int currentAdditional = m_PlayerScores[leaderboardName][historyIndex].AdditionalData;
				int currentNativeRank = m_PlayerScores[leaderboardName][historyIndex].NativeRank;
				
				if ( score > currentScore )	// only log highscore
				{
					if ( isWeeklyLeaderboard == false || doNormalScore == true )	// insert highscore only if not a weekly leaderboard or we're allowing it
					{
						m_PlayerScores[leaderboardName][historyIndex].Score = score;
					}
					
					anythingUpdated = true;
				}

				// Higher additional data wins, and any value replaces an unset -1: a stored -1
				// with an incoming 0 stores 0, while a stored 3 with an incoming 2 keeps 3.
				if ( additionalData > currentAdditional || ( currentAdditional == -1 && additionalData != -1 ) )
				{
					if ( isWeeklyLeaderboard == false || doNormalScore == true )	// insert highscore only if not a weekly leaderboard or we're allowing it
					{
						m_PlayerScores[leaderboardName][historyIndex].AdditionalData = additionalData;
					}
				
					anythingUpdated = true;
				}
				
				// A lower rank is better: a stored 5 with an incoming 3 stores 3. An incoming -1
				// never replaces a rank.
				if ( ( nativeRank < currentNativeRank && nativeRank != -1 ) || ( currentNativeRank == -1 && nativeRank != -1 ) )
				{
					if ( isWeeklyLeaderboard == false || doNormalScore == true )	// insert highscore only if not a weekly leaderboard or we're allowing it
					{
						m_PlayerScores[leaderboardName][historyIndex].NativeRank		= nativeRank;
					}
					
					anythingUpdated = true;
				}
				
				if ( anythingUpdated == true )
				{
					if ( updateHighscore == true )
					{
						// SetHighscore receives the incoming arguments, not the merged slot
						// values, and applies its own improve-only rules.
						highscoreChanged = SetHighscore( score, leaderboardName, additionalData, nativeRank ) == cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;
					}
				}
				
				if ( highscoreChanged == true )
				{
					return cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;					
				}
				else if ( anythingUpdated == true )
				{
					return cSocialPlayerManager.eSetScoreResult.SCORE_UPDATED;	
				}
				else
				{
					return cSocialPlayerManager.eSetScoreResult.NO_CHANGE;	
				}

			}
			
			return cSocialPlayerManager.eSetScoreResult.NO_CHANGE;
		}
		
		// use only when you don't want to check for individual updates, such as when updating based on a remote source (which will auto update from the native system) coupled with something like GameState
		public cSocialPlayerManager.eSetScoreResult SetScoreFromExternalSource( int score, string leaderboardName, int historyIndex = 0, int additionalData = -1, int nativeRank = -1, bool updateHighscore = true, bool ignoreIfWeeklyLeaderboard = false )
		{
			// only process this if the target is NOT the local player
			if ( Main.SocialPlayerManager.GetMe() == this )
			{
				// For the local player, the weekly-board rules in SetScore apply.
				return SetScore( score, leaderboardName, historyIndex, additionalData, nativeRank, updateHighscore, ignoreIfWeeklyLeaderboard );
			}
			
			// For any other player, the improvements below are written regardless of the board's
			// weekly mode, so ignoreIfWeeklyLeaderboard has no effect here.
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true && m_PlayerScores[leaderboardName].Count > historyIndex && historyIndex >= 0 )
			{
				bool highscoreChanged = false;
				
				bool anythingUpdated = false;
				
				int currentScore = m_PlayerScores[leaderboardName][historyIndex].Score;
				int currentAdditional = m_PlayerScores[leaderboardName][historyIndex].AdditionalData;
				int currentNativeRank = m_PlayerScores[leaderboardName][historyIndex].NativeRank;
				
				if ( score > currentScore )	// only log highscore
				{
					m_PlayerScores[leaderboardName][historyIndex].Score = score;
					
					anythingUpdated = true;
				}

				if ( additionalData > currentAdditional || ( currentAdditional == -1 && additionalData != -1 ) )
				{
					m_PlayerScores[leaderboardName][historyIndex].AdditionalData = additionalData;
				
					anythingUpdated = true;
				}
				
				if ( ( nativeRank < currentNativeRank && nativeRank != -1 ) || ( currentNativeRank == -1 && nativeRank != -1 ) )
				{
					m_PlayerScores[leaderboardName][historyIndex].NativeRank		= nativeRank;
					
					anythingUpdated = true;
				}
				
				if ( anythingUpdated == true )
				{
					if ( updateHighscore == true )
					{
						highscoreChanged = SetHighscore( score, leaderboardName, additionalData, nativeRank ) == cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;
					}
				}
				
				if ( highscoreChanged == true )
				{
					return cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;					
				}
				else if ( anythingUpdated == true )
				{
					return cSocialPlayerManager.eSetScoreResult.SCORE_UPDATED;	
				}

			}
			
			return cSocialPlayerManager.eSetScoreResult.NO_CHANGE;
		}

		// will force change the scores regardless of what they already are
		public void ForceScoreUpdate( int score, string leaderboardName, int historyIndex = 0, int additionalData = -1, int nativeRank = -1 )
		{
			// Does nothing for an unknown board or an out-of-range slot. Left at their defaults,
			// additional data and rank are reset to -1.
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true && m_PlayerScores[leaderboardName].Count > historyIndex && historyIndex >= 0 )
			{
				m_PlayerScores[leaderboardName][historyIndex].Score 			= score;
				m_PlayerScores[leaderboardName][historyIndex].AdditionalData	= additionalData;
				m_PlayerScores[leaderboardName][historyIndex].NativeRank		= nativeRank;			
			}
		}

		public cSocialPlayerManager.eSetScoreResult SetScore_Highscore( int score, string leaderboardName, int additionalData = -1, int nativeRank = -1 ) { return SetHighscore( score, leaderboardName, additionalData, nativeRank ); }
		/// <summary>
		/// Each field is improved on its own, and HIGHSCORE_UPDATED is returned if any field
		/// changed, even if only the rank did. For example, a stored 100/-1/-1 given (90, 4, 12)
		/// keeps 100, stores 4 and 12, and reports HIGHSCORE_UPDATED.
		/// </summary>
		public cSocialPlayerManager.eSetScoreResult SetHighscore( int score, string leaderboardName, int additionalData = -1, int nativeRank = -1 )
		{
			if ( m_PlayerHighscores.ContainsKey( leaderboardName ) == true )
			{
				bool replaceValue = false;
				
				int currentScore = m_PlayerHighscores[leaderboardName].Score;
				int currentAdditional = m_PlayerHighscores[leaderboardName].AdditionalData;
				int currentNativeRank = m_PlayerHighscores[leaderboardName].NativeRank;
				
				// The score must be strictly higher, so an equal score leaves the record as it is.
				if ( score > currentScore )	// only log highscore
				{
					m_PlayerHighscores[leaderboardName].Score = score;
					replaceValue = true;
				}

				// Unlike the slot rules, additional data must also be above 0. For rank, as in the
				// slot rules, a stored -1 is unset and any valid rank replaces it.
				if ( additionalData > currentAdditional  && additionalData > 0 )
				{
					m_PlayerHighscores[leaderboardName].AdditionalData = additionalData;
					replaceValue = true;
				}

				if ( ( nativeRank < currentNativeRank  && nativeRank != -1 ) || ( currentNativeRank == -1 && nativeRank != -1 ) )
				{
					m_PlayerHighscores[leaderboardName].NativeRank = nativeRank;
					replaceValue = true;
				}
				
				if ( replaceValue == true )
				{
					return cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;	
				}
			}
			
			return cSocialPlayerManager.eSetScoreResult.NO_CHANGE;
		}
		
		// will force change the scores regardless of what they already are
		public void ForceHighScoreUpdate( int score, string leaderboardName, int additionalData = -1, int nativeRank = -1 )
		{
			// Overwrites the record even with worse values. Does nothing for an unknown
			// leaderboard.
			if ( m_PlayerHighscores.ContainsKey( leaderboardName ) == true )
			{
				m_PlayerHighscores[leaderboardName].Score			= score;
				m_PlayerHighscores[leaderboardName].AdditionalData	= additionalData;
				m_PlayerHighscores[leaderboardName].NativeRank		= nativeRank;
			}
		}
		
		#endregion
		
		//--------------------------------------------------------------
		#region PUBLIC METHODS
		//--------------------------------------------------------------
		
		// INTENDED for use with building web calls - simple replaces rather than add
		// INTENDED also for making sure friends and such are pulled in / updated
		public void GetConnectedServicesIDs( ref Dictionary<string,string> dict, bool useEncryption, bool includeFacebookID )
		{
			// Entries are keyed by the enum name, such as the ToString of the service type.
			// dict.Add throws if that key is already in dict, so the caller must pass a dictionary
			// without those keys.
			foreach( KeyValuePair<eSocialType,cSocialPlayerData> kP in m_PlayerData )
			{
				if ( kP.Key == eSocialType.SOCIAL_SELF || kP.Key == eSocialType.SOCIAL_NATIVE ) continue;	// it is assumed that:
				// 1) we never want SOCIAL_SELF because that is invalid (its a special character)
				// 2) we never want SOCIAL_NATIVE because it is handled as 'id' base setting in web requests

				if ( useEncryption == true )
				{
					string encryptedEntry = Main.SocialPlayerManager.GetSimplerAESEncryption().Encrypt( kP.Value.ID );		// encrypt every ID being added up - without encryption there could be compatibility issues with https websites
					dict.Add( kP.Key.ToString(), encryptedEntry );
				}
				else
				{
					dict.Add( kP.Key.ToString(), kP.Value.ID );
				}
			}
		}
		
		/// <summary>
		/// Ages one board's history once for each week from m_LastProcessedWeek up to currentWeek.
		/// Each pass moves every slot one step older, drops the oldest value and clears slot 0.
		/// With three slots [30,20,10], last week 5 and current week 7, the board becomes [0,30,20]
		/// and then [0,0,30]. If currentWeek is not greater, nothing changes. The caller must then
		/// call SetLastProcessedWeek(currentWeek), or the next call ages the board again.
		/// </summary>
		public void MoveAlongWeeklyScores( string leaderboardName, int currentWeek )
		{
			if ( m_PlayerScores.ContainsKey( leaderboardName ) == true )
			{
				int max = m_PlayerScores[leaderboardName].Count;
				
				for ( int w = m_LastProcessedWeek; currentWeek > w; ++w )		// ++w means that we want to move along the boards until we reach THIS week (i.e. the real now)
				{
					// Copying from the end backwards lets each slot take its neighbour's value
					// before that neighbour is overwritten. Only field values move; the score
					// objects stay in place. With a single slot, the loop does nothing and slot 0
					// is just cleared.
					for ( int i = max - 1; i > 0; --i )
					{
						m_PlayerScores[leaderboardName][i].Score			= m_PlayerScores[leaderboardName][i-1].Score;
						m_PlayerScores[leaderboardName][i].AdditionalData	= m_PlayerScores[leaderboardName][i-1].AdditionalData;
						m_PlayerScores[leaderboardName][i].NativeRank		= m_PlayerScores[leaderboardName][i-1].NativeRank;
					}
					
					// finally reset the weekly data
					m_PlayerScores[leaderboardName][0].Score = 0;
					m_PlayerScores[leaderboardName][0].AdditionalData	= -1;
					m_PlayerScores[leaderboardName][0].NativeRank		= -1;
				}
			}
		}
		#endregion
	}
}
