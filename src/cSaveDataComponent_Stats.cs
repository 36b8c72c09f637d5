/*
 * Saved player statistics as a save component. Each stat has three float slots: the running value
 * for the current run (temp), the stored total (save) and the previous run's value. Callers add to
 * temp values during a run. A commit adds the truncated temp values into the totals, moves temp
 * into previous, and asks cSaveDataManager for a full save. The achievements variant also counts
 * the run and resubmits completed achievements. The outer component mostly forwards calls to the
 * nested data object, which the load and delete hooks replace or reset.
 */
using UnityEngine;
using ElneRex.SaveData;
using System;

/// <summary>
/// The manager collects its components with GetComponents in its Start. Every Awake on the object
/// runs before that, so m_SaveData exists before loading begins.
/// </summary>
[RequireComponent(typeof(cSaveDataManager))]
public class cSaveDataComponent_Stats : cSaveDataComponent
{
	[System.Serializable]
    public class cSaveDataStats : cSaveData
    {
        /// <summary>
        /// The arrays hold 50 slots, but the setters reject any index from STAT_COUNT up, so the
        /// slots past the enum stay 0.
        /// </summary>
        private const int m_NumStats = 50;

        [SerializeField]
        private int m_nNumberOfCompletedRuns;

        [SerializeField]
        private int m_nNumberOfBootups;

        [SerializeField]
        private bool m_bCompletedTheGame;

        /// <summary>
        /// Temp values build up during a run. ResetTempStats copies them into m_PreviousTempStats
        /// before zeroing them.
        /// </summary>
        private float[] m_TempStats = new float[m_NumStats];
        private float[] m_PreviousTempStats = new float[m_NumStats];

        [SerializeField]
        private float[] m_SaveStats = new float[m_NumStats];

        /// <summary>
        /// These three start at -1. ResetToDefault does not change them, nor the bootup count.
        /// </summary>
        [SerializeField]
        private int m_nLastAllowNotificationPopupDay = -1;

        [SerializeField]
        private int m_nLastAllowNotificationPopupStage = -1;

        [SerializeField]
        private int m_nLastRateMePopupDay = -1;

        /// <summary>
        /// Field initialisers run first, so the arrays already exist when ResetToDefault fills
        /// them.
        /// </summary>
        public cSaveDataStats()
        {
            ResetToDefault();
        }

        public void ResetToDefault()
        {
            m_nNumberOfCompletedRuns = 0;
            m_bCompletedTheGame = false;

            for (int i = 0; i < m_NumStats; ++i)
            {
                m_SaveStats[i] = 0;
                m_TempStats[i] = 0;
                m_PreviousTempStats[i] = 0;
            }
        }

        public void FixSaveData()
        {

        }

        public int GetNumberOfCompletedRuns()
        {
            return m_nNumberOfCompletedRuns;
        }

        public void SetNumberOfCompletedRuns(int nValue)
        {
            m_nNumberOfCompletedRuns = nValue;
        }

        /// <summary>
        /// With the default argument, temp 120 becomes previous 120 and temp becomes 0. With true,
        /// both become 0.
        /// </summary>
        public void ResetTempStats(bool bResetPreviousTempStats = false)
        {
            for (int i = 0; i < m_NumStats; ++i)
            {
                if (bResetPreviousTempStats == true)
                {
                    m_PreviousTempStats[i] = 0;
                }
                else
                {
                    m_PreviousTempStats[i] = m_TempStats[i];
                }
                
                m_TempStats[i] = 0;
            }
        }

        public int GetNumberOfBootups()
        {
            return m_nNumberOfBootups;
        }

        public void SetNumberOfBootups(int boots)
        {
            m_nNumberOfBootups = boots;
        }

        public bool GetHasCompletedTheGame()
        {
            return m_bCompletedTheGame;
        }

        public void SetHasCompletedTheGame(bool bWon)
        {
            m_bCompletedTheGame = bWon;
        }

        public int GetLastAllowNotificationsPopupStage()
        {
            return m_nLastAllowNotificationPopupStage;
        }

        public void SetLastAllowNotificationsPopupStage(int stage)
        {
            m_nLastAllowNotificationPopupStage = stage;
        }

        public int GetLastAllowNotificationsPopupDay()
        {
            return m_nLastAllowNotificationPopupDay;
        }

        public void SetLastAllowNotificationsPopupDay(int day)
        {
            m_nLastAllowNotificationPopupDay = day;
        }

        public int GetLastRateMePopupDay()
        {
            return m_nLastRateMePopupDay;
        }

        public void SetLastRateMePopupDay(int day)
        {
            m_nLastRateMePopupDay = day;
        }

        /// <summary>
        /// Order: add temp to the totals, count the run, reset temps (moving them to previous),
        /// save everything, then resubmit achievements if that component exists.
        /// </summary>
        public void CommitStatsToSaveDataWithAchievements()
        {
            for (int i = 0; i < m_NumStats; ++i)
            {
                // The cast truncates toward zero, so 3.9 adds 3 and -1.5 adds -1. For example, a
                // total of 10 with temp 3.9 becomes 13.
                m_SaveStats[i] += (int)m_TempStats[i];
            }

            ++m_nNumberOfCompletedRuns;

            cSaveDataComponent_Achievements saveDataComponentAchievements = Main.SaveDataComponentAchievements;

            ResetTempStats();

            Main.SaveDataManager.SaveGame();

            if (saveDataComponentAchievements != null)
            {
                saveDataComponentAchievements.ResubmitCompletedAchievements();
            }
        }

        /// <summary>
        /// Same as above but without counting a run or resubmitting achievements.
        /// </summary>
        public void CommitStatsToSaveData()
        {
            for (int i = 0; i < m_NumStats; ++i)
            {
                m_SaveStats[i] += (int)m_TempStats[i];
            }
            
            ResetTempStats();

            Main.SaveDataManager.SaveGame();
        }

        /// <summary>
        /// The casts truncate, so a value of 2.9 reads as 2. The default branch is reached only for
        /// a statType outside the three enum values.
        /// </summary>
        public int GetStatAsInt(eStats stat, eStatType statType)
        {
            switch (statType)
            {
                case eStatType.TEMP_STAT:
                    return (int)m_TempStats[(int)stat];
                case eStatType.SAVE_STAT:
                    return (int)m_SaveStats[(int)stat];
                case eStatType.PREVIOUS_TEMP_STAT:
                    return (int)m_PreviousTempStats[(int)stat];
                default:
                    Debug.LogError("Trying to access an undefined stat: " + (int)stat);
                    return 0;
            }
        }

        public float GetStatAsFloat(eStats stat, eStatType statType)
        {
            switch (statType)
            {
                case eStatType.TEMP_STAT:
                    return m_TempStats[(int)stat];
                case eStatType.SAVE_STAT:
                    return m_SaveStats[(int)stat];
                case eStatType.PREVIOUS_TEMP_STAT:
                    return m_PreviousTempStats[(int)stat];
                default:
                    Debug.LogError("Trying to access an undefined stat: " + (int)stat);
                    return 0;
            }
        }
        

        /// <summary>
        /// With bOverwriteSaveData, the stored total is set to the same value directly, without
        /// truncation.
        /// </summary>
        public void SetTempStat(eStats stat, float value, bool bOverwriteSaveData)
        {
            if (stat >= eStats.STAT_COUNT)
            {
                Debug.LogError("Trying to access an out of bounds stat");
                return;
            }

            m_TempStats[(int)stat] = value;

            if (bOverwriteSaveData == true)
            {
                m_SaveStats[(int)stat] = value;
            }
        }

        /// <summary>
        /// Converting to float keeps integers exactly only up to 16,777,216.
        /// </summary>
        public void SetTempStat(eStats stat, int value, bool overwriteSaveData)
        {
            SetTempStat(stat, (float)value, overwriteSaveData);
        }

        /// <summary>
        /// Adds to the current run only; for example, 2.5 then 1 gives 3.5, which a commit adds to
        /// the total as 3.
        /// </summary>
        public void IncreaseTempStat(eStats stat, float increaseValue)
        {
            if (stat >= eStats.STAT_COUNT)
            {
                Debug.LogError("Trying to access an out of bounds stat");
                return;
            }

            m_TempStats[(int)stat] += increaseValue;
        }

        public void IncreaseTempStat(eStats stat, int increaseValue)
        {
            IncreaseTempStat(stat, (float)increaseValue);
        }
    }

    /// <summary>
    /// Chooses which of the three arrays a stat read comes from.
    /// </summary>
    public enum eStatType
    {
        TEMP_STAT,
        SAVE_STAT,
        PREVIOUS_TEMP_STAT
    }

    /// <summary>
    /// Each value is an array index. STAT_COUNT marks the bound and is not a stat, so new stats go
    /// before it and must stay below 50.
    /// </summary>
    public enum eStats
    {
        PLAYER_SCORE = 0,
        POINTS_DISTANCE,
        VIDEO_CONTINUE,
        LOCKER_GAMES_PLAYED,
        LOCKER_GAMES_SINCE_WIN,
        LOCKER_KEYS_COLLECTED,
        VIDEO_LOCKER,
        LEVELS_COMPLETED,
        STAT_COUNT
    }

    // Use this for initialization
    void Awake()
    {
        // Registers itself in Main and starts with fresh data. A load later swaps in the stored
        // object through ObjectToSaveData.
        Main.SaveDataComponentStats = this;
        m_SaveData = new cSaveDataStats();
    }

    public cSaveDataStats GetSaveData()
    {
        return (cSaveDataStats)m_SaveData;
    }

    protected override void BeforeSave()
    {
        
    }

    /// <summary>
    /// Clears the run count, the completed flag and all stat arrays before the file is removed.
    /// </summary>
    protected override void BeforeDelete()
    {
        GetSaveData().ResetToDefault();
    }

    /// <summary>
    /// Clears both temp and previous values, so nothing from an earlier session carries into the
    /// loaded data.
    /// </summary>
    protected override void AfterLoad()
    {
        GetSaveData().FixSaveData();
        GetSaveData().ResetTempStats(true);
    }

    /// <summary>
    /// Also resets the local social player's data, when a social player manager exists.
    /// </summary>
    protected override void AfterDelete()
    {
        if (Main.SocialPlayerManager != null)
        {
            Main.SocialPlayerManager.GetMe().ResetAllData();
        }
    }

    public override void ObjectToSaveData(object obj)
    {
        // Replaces the whole data object. The cast throws when obj is not a cSaveDataStats.
        m_SaveData = (cSaveDataStats)obj;
    }

    public void ResetTempStats()
    {
        GetSaveData().ResetTempStats();
    }

    public void CommitStatsToSaveDataWithAchievements()
    {
        GetSaveData().CommitStatsToSaveDataWithAchievements();
    }

    public void CommitStatsToSaveData()
    {
        GetSaveData().CommitStatsToSaveData();
    }

    /// <summary>
    /// Unless the last argument is true, only the current run's value changes.
    /// </summary>
    public void SetTempStat(eStats stat, int value, bool overWriteSaveData = false)
    {
        SetTempStat(stat, (float)value, overWriteSaveData);
    }

    public void SetTempStat(eStats stat, float value, bool overWriteSaveData = false)
    {
        GetSaveData().SetTempStat(stat, value, overWriteSaveData);
    }

    public void IncreaseTempStat(eStats stat, int increaseValue)
    {
        IncreaseTempStat(stat, (float)increaseValue);
    }

    public void IncreaseTempStat(eStats stat, float increaseValue)
    {
        GetSaveData().IncreaseTempStat(stat, increaseValue);
    }

    public int GetStatAsInt(eStats stat, eStatType statType)
    {
        return GetSaveData().GetStatAsInt(stat, statType);
    }

    public float GetStatAsFloat(eStats stat, eStatType statType)
    {
        return GetSaveData().GetStatAsFloat(stat, statType);
    }

    public int GetNumberOfCompletedRuns()
    {
        return GetSaveData().GetNumberOfCompletedRuns();
    }
}
