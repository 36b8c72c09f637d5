/*
 * Tracks achievement progress as percentages in a serializable save object and reports it to
 * cNativeSocial.Agent. SetAchievementProgress scales a 0–1 fraction to 0–100, stores it and flags
 * the entry as changed. SubmitAchievements sends only the flagged entries and clears their flags,
 * while ResubmitCompletedAchievements sends every entry at 100 regardless of flags. Awake
 * registers the component in Main and creates empty save data if none exists. An eAchievements
 * value indexes the ID table, the progress array and the change flags alike.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using ElneRex.Social;



using System.Runtime.Serialization.Formatters.Binary;



namespace ElneRex.SaveData
{
/////////////////////////////////////////////////////////////////////////
	[RequireComponent(typeof(cSaveDataManager))]
	public class cSaveDataComponent_Achievements : cSaveDataComponent
	{
		/// <summary>
		/// Enum position n pairs with achievementIDs[n], so a new achievement needs an entry at the
		/// same position in both.
		/// </summary>
		public class cAchievements
		{
			static string[] achievementIDs_google = new string [] 
			{
				"ACHIEVEMENT_ID_01",
				"ACHIEVEMENT_ID_02",
				"ACHIEVEMENT_ID_03",
				"ACHIEVEMENT_ID_04",
				"ACHIEVEMENT_ID_05",
				"ACHIEVEMENT_ID_06",
				"ACHIEVEMENT_ID_07",
				"ACHIEVEMENT_ID_08",
				"ACHIEVEMENT_ID_09",
				"ACHIEVEMENT_ID_10",
				"ACHIEVEMENT_ID_11",
				"ACHIEVEMENT_ID_12",
				"ACHIEVEMENT_ID_13",
				"ACHIEVEMENT_ID_14",
				"invalid" 
			};

			public enum eAchievements
			{
				REACH_STAGE_5	= 	0,
				REACH_STAGE_15,
				REACH_STAGE_25,
				REACH_STAGE_50,
				REACH_STAGE_60,
				REACH_STAGE_80,
				UNLOCK_JUMP,
				UNLOCK_TRUCK,
				UNLOCK_BEASTMODE,
				UNLOCK_SPIN,
				COMPLETE_3_SPONSORS,
				COMPLETE_15_SPONSORS,
				COMPLETE_30_SPONSORS,
				MAX_UPGRADES,
				ACHIEVEMENT_COUNT,
			}
			
			public static string[] achievementIDs 
			{
				get
				{ 
				    return achievementIDs_google;
				}
			}
		}
		
		[Serializable]
		public class cSaveDataAchievements : cSaveData
		{
			/// <summary>
			/// Holds one percentage (0 to 100) per achievement, indexed by enum value; only the
			/// first entries are used by the current enum.
			/// </summary>
			[SerializeField]
			public float[] m_AchievementProgressData = new float [128];

			public cSaveDataAchievements()
			{
				for (int i = 0; i < m_AchievementProgressData.Length; ++i) {
					m_AchievementProgressData[i] = 0;
				}
			}
		}

		/// <summary>
		/// Holds one flag per enum value below ACHIEVEMENT_COUNT (14 entries), marking progress not
		/// yet submitted.
		/// </summary>
		bool [] m_bAchievementChanged = new bool[(int)cAchievements.eAchievements.ACHIEVEMENT_COUNT];
		
		public override void ObjectToSaveData(object obj)
		{
			// A file holding a different type throws InvalidCastException here, which LoadFile
			// catches and logs.
			m_SaveData = ((cSaveDataAchievements)obj);
		}
		
		public cSaveDataAchievements GetSaveData()
		{
			return (cSaveDataAchievements)m_SaveData;
		}

		/// <summary>
		/// Only creates default save data; it never reads a file.
		/// </summary>
		void Load()
		{
			if (GetSaveData() == null)
			{
				// Handle not existing.
				m_SaveData = new cSaveDataAchievements();
			}
		}

		/// <summary>
		/// Creating the data here means GetSaveData returns non-null for later calls unless
		/// something assigns SaveData null.
		/// </summary>
		void Awake()
		{
			Main.SaveDataComponentAchievements = this;

			for(int i = 0;i < m_bAchievementChanged.Length; ++i)
			{
				m_bAchievementChanged[i] = false;
			}

			Load();
		}

		public bool SetAchievementProgress(cAchievements.eAchievements achievement, float progress = 1.0f, bool forceSubmit = false)
		{	
			// For example, 0.4 becomes 40, 1.5 becomes 150 and is clamped to 100, and -0.2 is
			// clamped to 0.
			progress *= 100;

			if (progress > 100)
				progress = 100;

			if (progress < 0)
				progress = 0;

			
			bool bDidChange = false;
			// Writing the same value again leaves the flag untouched and the method returns false.
			if (GetSaveData().m_AchievementProgressData[(int)achievement] != progress )
			{
				GetSaveData().m_AchievementProgressData[(int)achievement] = progress;
				m_bAchievementChanged[(int)achievement] = true;

				bDidChange = true;
			}
			
			// Submits every pending flag, not just this achievement's, and runs even when nothing
			// changed.
			if (forceSubmit)
			{
				SubmitAchievements();
			}
				
			return bDidChange;
		}
		
		public void SubmitAchievements()
		{
			Dictionary<string, double> achievements = new Dictionary<string, double>();

			var cachedData = GetSaveData();

			for (int i = 0; i < m_bAchievementChanged.Length; ++i)
			{
				if (m_bAchievementChanged[i])
				{
					achievements.Add(cAchievements.achievementIDs[i], cachedData.m_AchievementProgressData[i]);
					m_bAchievementChanged[i] = false;
				}
			}

			if (achievements.Count > 0)
			{
				cNativeSocial.Agent.SubmitAchievements(achievements, true);
			}

		}

		public void ResubmitCompletedAchievements()
		{
			Dictionary<string, double> achievements = new Dictionary<string, double>();
			
			var cachedData = GetSaveData();

			// The bound is the ID table's length, 15, so the loop checks progress slots 0 to 14.
			int achievementCount = cAchievements.achievementIDs.Length;
			for (int i = 0; i < achievementCount; ++i)
			{
				// A stored value reaches 100 only when the scaled progress was 100 or more and was
				// clamped.
				if (cachedData.m_AchievementProgressData[i] >= 100f)
				{
					achievements.Add(cAchievements.achievementIDs[i], cachedData.m_AchievementProgressData[i]);
				}
			}
			
			if (achievements.Count > 0)
			{
				cNativeSocial.Agent.SubmitAchievements(achievements, true);
			}
		}
	}
}
