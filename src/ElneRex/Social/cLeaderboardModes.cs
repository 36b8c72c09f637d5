/*
 * Serializable settings for one leaderboard: its name, whether it is a weekly tournament, how many
 * history slots it keeps, and which weekly board to show at runtime.
 */
using UnityEngine;

namespace ElneRex.Social
{
	[System.Serializable]
	public class cLeaderboardModes
	{
		//--------------------------------------------------------------
		#region PUBLIC VARIABLES
		//--------------------------------------------------------------
		
		public	bool							m_IsWeeklyTournament			= false;
		public	string							m_LeaderboardName				= string.Empty;
		[Tooltip("Must be at least 1. Defines how long the board is kept in history (useful for weekly tournaments etc)")]
		public	int								m_HistoryLength					= 1;
		/// <summary>
		/// Unity does not serialize a private field without SerializeField, so this stays at -1
		/// until set through ShowWeeklyLeaderboardIndex.
		/// </summary>
		private int								m_ShowWeeklyLeaderboardIndex	= -1;

		public string Name { get { return m_LeaderboardName; } }
		public bool IsWeeklyTournament { get { return m_IsWeeklyTournament; } }
		/// <summary>
		/// Any stored value of 0 or below reads as 1, so callers always get at least one slot.
		/// </summary>
		public int HistoryLength { get { if ( m_HistoryLength <= 0 ) return 1; return m_HistoryLength; } }
		
		public int ShowWeeklyLeaderboardIndex { get { return m_ShowWeeklyLeaderboardIndex; } set { m_ShowWeeklyLeaderboardIndex = value; } }
		
		//--------------------------------------------------------------
		#endregion
	}
}
