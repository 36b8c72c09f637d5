using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;
using Soomla.Store;

/* # # # # # # # # # # # # # # # # #
 * Player Save Component
 * 
 * This save component will manage the player's game data such as energy, experience level, achievments etc.
 * 
 * # # # # # # # # # # # # # # # # # */

[RequireComponent(typeof(cSaveDataManager))]
public class cSaveDataComponent_Player : cSaveDataComponent
{
    // Board state enum
    // This is used by the LEVEL SELECT menu and SPONSOR BOARD to indicate the state of the board
    public enum eBoardState
    {
        LOCKED,
        UNCLAIMED,
        UNLOCKED
    };

    // All collectable player setting enums.
    public enum ePlayerSettings
    {
        PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY,
        PLAYER_HAS_DISABLED_ADVERTS,
        PLAYER_HAS_DISBLED_AUDIO,
        PLAYER_HAS_ENABLED_REPLAYKIT,
        PLAYER_HAS_LIKED_FB_PAGE,
        PLAYER_HAS_RECEIVED_INITIAL_COINS,
        PLAYER_HAS_DISBLED_SFX,
        PLAYER_HAS_DISABLED_TILT,
        PLAYER_HAS_DISABLED_HAPTIC,
        PLAYER_HAS_DISABLED_VO,
        PLAYER_SETTINGS_COUNT
    }

    /// <summary>
    /// The purchase handler is added here and is never removed in this class, so a destroyed
    /// instance would stay subscribed to StoreEvents.
    /// </summary>
    private void Awake()
    {
        Main.SaveDataComponentPlayer = this;
        m_SaveData = new cSaveDataPlayer();

        StoreEvents.OnMarketPurchase += onMarketPurchase;
    }

    void Start()
    {
        // We need this 1st boot time value to be saved when the save data is fresh - we'll just check for it on first start
        if (!PlayerPrefs.HasKey("FirstBootTime"))
        {
            // Only the first start on a device records this, and it stays in PlayerPrefs, so
            // resetting the save data does not clear it.
            PlayerPrefs.SetString("FirstBootTime", System.DateTime.Now.ToString());
        }
    }

    // Resets the save file if the user has requested it. This does not save the file however so it's HIGHLY important
    // for the user to restart-on-confirm-reset, which Main.SaveDataManager currently handles for us
    private void ResetData()
    {
        GetSaveData().ResetToDefault();
    }

    public cSaveDataPlayer GetSaveData()
    {
        return (cSaveDataPlayer)m_SaveData;
    }

    protected override void BeforeSave() { }

    /// <summary>
    /// The ad manager is told about a past no-ads purchase on every load, because that state is not
    /// kept in the ad manager itself. FixSaveData fills in arrays that come back null from saves
    /// written before those fields existed.
    /// </summary>
    protected override void AfterLoad()
    {
        // regardless of how this value is set, we need it set in the manager
        if (GetSaveData().GetPlayerSetting(ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS))
        {
            Main.AdFrameworkManager.SetPaymentMade();
        }

        GetSaveData().FixSaveData();
    }

    protected override void BeforeDelete()
    {
        ResetData();
    }

    public override void ObjectToSaveData(System.Object obj)
    {
        m_SaveData = (cSaveDataPlayer)obj;
    }

    /// <summary>
    /// Called when a valid IAP purchase is made. We listen for this event to determine when to make the 'has spent real money' setting a true value.
    /// Although only "No Ads" is the only purchase we have at the moment, that will be change. So there's a unique condition to check if "No Ads" was purchased, rather
    /// than just setting the above setting value to true by default.
    /// </summary>
    /// <param name="pvi"></param>
    /// <param name="purchaseToken"></param>
    /// <param name="dict"></param>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict)
    {
        if (!GetSaveData().GetPlayerSetting(ePlayerSettings.PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY))
        {
            GetSaveData().SetPlayerSetting(ePlayerSettings.PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY, true);
        }

        if (!GetSaveData().GetPlayerSetting(ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS))
        {
            // Note that currently, we don't have legacy code checking what items have been purchased
            // since we have all different IAPs, so we can just assume that since we've made a purchase
            // and still don't have ads disabled, it means that the purchase was for no ads
            if (String.Compare(pvi.ItemId, "mlpff_noads") == 0)
            {
                GetSaveData().SetPlayerSetting(ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS, true);
                if (Main.AdFrameworkManager != null)
                {
                    Main.AdFrameworkManager.SetPaymentMade();
                }
            }
        }
    }

    /* 
     * ==============================================================================
     * SAVE DATA CLASS
     * ==============================================================================
     */
    [System.Serializable]
    public class cSaveDataPlayer : cSaveData
    {
        //keep this the same as the one our contract team is using
        //for simply assurance we dont load a box with malformed data
        private const int m_NumPlayerSettings = 50;

        /// <summary>
        /// Sized 50 rather than PLAYER_SETTINGS_COUNT so settings can be added without changing the
        /// length of the serialized array.
        /// </summary>
        [SerializeField] private bool[] m_PlayerSettings = new bool[m_NumPlayerSettings];
        [SerializeField] private int m_LastFreeGiftGiven = -1;
        [SerializeField] private int m_LastFreeGiftIndex = -1;
        [SerializeField] private int m_FreeGiftsRecieved = 0;
        [SerializeField] private int m_nFreeCoinsThreshold = -1;
        [SerializeField] private int m_nFreeCoinsGameCount = 0;
        [SerializeField] private int m_HighScore = 0;
        [SerializeField] private int m_nExperienceLevel = 1;
        [SerializeField] private int m_nExperiencePoints = 0;
        [SerializeField] private int m_nLevelUnlockedIndex = 0;
        [SerializeField] private int[] m_nLevelStars = new int[NUM_LEVELS];
        [SerializeField] private int[] m_nLevelHighScores = new int[NUM_LEVELS];
        [SerializeField] private int m_nStarsCollected = 0;
        [SerializeField] private int m_nBeastModeTraitTier = -1;
        [SerializeField] private int m_nTruckTraitTier = -1;
        [SerializeField] private int m_nJumpTraitTier = -1;
        [SerializeField] private int m_nSpinTraitTier = -1;
        [SerializeField] private long m_nLastDailyLoginDate = 0;
        [SerializeField] private int m_nDailyCount = 0;
        [SerializeField] private int m_nSponsorChallenge_ExpireYear = -1;
        [SerializeField] private int m_nSponsorChallenge_ExpireMonth = -1;
        [SerializeField] private int m_nSponsorChallenge_ExpireDay = -1;
        [SerializeField] private int m_nSponsorChallenge_ExpireHour = -1;
        [SerializeField] private int m_nSponsorChallenge_ExpireMinute = -1;
        [SerializeField] private int m_nSponsorChallenge_ExpireSecond = -1;
        [SerializeField] private Point3[] m_SponsorChallenges = new Point3[3];
        [SerializeField] private bool m_SponsorChallengesRewardCollected = false;
        [SerializeField] private int m_SponsorsCompleted = 0;
        [SerializeField] private int m_nBeastPoints = 0;
        [SerializeField] private int m_nPlayerNumber = 24; // the player can set this through the pre-game player edit, otherwise it's this default value
        [SerializeField] private int m_nPlayerTeam = 0; // the player can select this a team, or use this default value of Arizona
        [SerializeField] private int m_nPlayerSkinColour = 1; // the player has a set of 6 color skins to select, and sets it through the pre-game player edit, otherwise it's this default value
        [SerializeField] private bool m_bPlayerCreated = false;
        [SerializeField] private char[] m_nPlayerName = new char[PLAYER_NAME_MAX_LENGTH];
        [SerializeField] private bool[] m_bUnlockedTeams = new bool[TEAMS_MAX_LENGTH];
        [SerializeField] private bool m_bShowedPriberexWelcomDialogue = false;
        [SerializeField] private bool m_bShowedTruckTraitUpgradeFTUE = false;
        [SerializeField] private bool[] m_vHasCollectedChallenge = new bool[3];
        [SerializeField] private bool[] m_vWaitingToBeCollectedChallenge = new bool[3];
        [SerializeField] private bool m_bShownBeastPointPopupFTUE = false;
        [SerializeField] private int[] m_nLevelAttempts = new int[NUM_LEVELS];
        [SerializeField] private int m_nLockedStargateLevelIndex = -1;
        [SerializeField] private int[] m_nRecentSponsorChallengeTypes = new int[RECENT_SPONSOR_CHALLENGE_SIZE];

        // Energy stuff
        [SerializeField] private int m_nEnergyPips = 0;
        [SerializeField] private long m_nEnergyRegenStart = 0; // stored in ticks
        [SerializeField] private long m_nTempUnlimitedEnergyEnd = 0; // stored in ticks

        // Combo Pack popup settings
        [SerializeField] private bool m_bComboPackContentGiven = false;
        [SerializeField] private int m_nComboPackPopupMenusCounter = 0;     // ticks when the player hits a menu screen, at certain numbers, roll out UI for the combo pack, so the player knows it's given to them, reset when bought
        [SerializeField] private int m_nComboPackPopupMenusIndex = 0;       // which POI this rolled out on last, cycles 1-3
        [SerializeField] private int m_nComboPackPopupNoEnergyCounter = 0;  // ticks when the player runs out of energy, at certain numbers, post UI for the combo pack, reset when bought
        [SerializeField] private int m_nComboPackPopupNoEnergyIndex = 0;    // which POI this displayed on last, cycles 1-4
        [SerializeField] private int m_nGamesPlayedLastSession = 0;      // how many games did the user play in his last sessoion. used for session stats

        // Gyro Calibration
        [SerializeField] private float m_GyroCalibrationX;
        [SerializeField] private float m_GyroCalibrationY;
        [SerializeField] private float m_GyroCalibrationZ;

        public static readonly int NUM_LEVELS = 80;
        public static readonly int PLAYER_NAME_MAX_LENGTH = 12; // keep this in sync with persistence manager
        public static readonly int TEAMS_MAX_LENGTH = 31;
        public static readonly int RECENT_SPONSOR_CHALLENGE_SIZE = 5; // how many challenges should be stored in our recent list

        /// <summary>
        /// The constructor resets everything, so a freshly made object always has the same defaults
        /// as a reset save.
        /// </summary>
        public cSaveDataPlayer()
        {
            ResetToDefault();
        }

        public int EnergyPips { get { return m_nEnergyPips; } set { m_nEnergyPips = value; } }
        public long EnergyRegenStart { get { return m_nEnergyRegenStart; } set { m_nEnergyRegenStart = value; } }
        public bool ComboPackContentGiven { get { return m_bComboPackContentGiven; } set { m_bComboPackContentGiven = value; } }
        public int ComboPackPopupMenusCounter { get { return m_nComboPackPopupMenusCounter; } set { m_nComboPackPopupMenusCounter = value; } }
        public int ComboPackPopupMenusIndex { get { return m_nComboPackPopupMenusIndex; } set { m_nComboPackPopupMenusIndex = value; } }
        public int ComboPackPopupNoEnergyCounter { get { return m_nComboPackPopupNoEnergyCounter; } set { m_nComboPackPopupNoEnergyCounter = value; } }
        public int ComboPackPopupNoEnergyIndex { get { return m_nComboPackPopupNoEnergyIndex; } set { m_nComboPackPopupNoEnergyIndex = value; } }
        public int GamesPlayedLastSession { get { return m_nGamesPlayedLastSession; } set { m_nGamesPlayedLastSession = value; } }

        // Resets all of the save file settings to their default state, but DOES NOT save the game
        // after resetting
        public void ResetToDefault()
        {
            for(int i = 0; i < m_NumPlayerSettings; ++i)
            {
                m_PlayerSettings[i] = false;
            }
            m_LastFreeGiftGiven = -1;
            m_LastFreeGiftIndex = -1;
            m_FreeGiftsRecieved = 0;
            m_nFreeCoinsThreshold = -1;
            m_nFreeCoinsGameCount = 0;
            m_HighScore = 0;
            m_nExperienceLevel = 1;
            m_nExperiencePoints = 0;
            m_nLevelUnlockedIndex = 0; // Should be 0, but for testing purposes we can increment this.

            m_nLevelStars = new int[NUM_LEVELS];
            m_nLevelHighScores = new int[NUM_LEVELS];
            m_nLevelAttempts = new int[NUM_LEVELS];
            m_nStarsCollected = 0;

            m_nBeastModeTraitTier = -1;
            m_nTruckTraitTier = -1;
            m_nJumpTraitTier = -1;
            m_nSpinTraitTier = -1;

            m_nLastDailyLoginDate = 0;
            m_nDailyCount = 0;
            m_nSponsorChallenge_ExpireYear = -1;
            m_nSponsorChallenge_ExpireMonth = -1;
            m_nSponsorChallenge_ExpireDay = -1;
            m_nSponsorChallenge_ExpireHour = -1;
            m_nSponsorChallenge_ExpireMinute = -1;
            m_nSponsorChallenge_ExpireSecond = -1;
            m_SponsorChallenges = new Point3[3];
            m_SponsorChallengesRewardCollected = false;

            m_nBeastPoints = 0;

            m_nPlayerNumber = 24; // the player can set this through the pre-game player edit, otherwise it's this default value
            m_nPlayerTeam = 0; // the player can select this a team, or use this default value of Arizona
            m_nPlayerSkinColour = 1; // the player has a set of 6 color skins to select, and sets it through the pre-game player edit, otherwise it's defautl

            m_bPlayerCreated = false;
            m_bShowedPriberexWelcomDialogue = false;
            m_bShowedTruckTraitUpgradeFTUE = false;
            m_vHasCollectedChallenge = ArrayExtensionMethods.Populate(new bool[3]);
            m_vWaitingToBeCollectedChallenge = ArrayExtensionMethods.Populate(new bool[3]);
            m_nPlayerName = new char[PLAYER_NAME_MAX_LENGTH];
            // The default name is written through SetPlayerName, so it is padded with spaces to
            // the fixed length.
            SetPlayerName("ElneRex");

            for (int i = 0; i < TEAMS_MAX_LENGTH; i++)
            {
                m_bUnlockedTeams[i] = false;
            }
            m_SponsorsCompleted = 0;
            m_nLockedStargateLevelIndex = -1;
            m_nRecentSponsorChallengeTypes = new int[RECENT_SPONSOR_CHALLENGE_SIZE];
            for(int i = 0; i < m_nRecentSponsorChallengeTypes.Length; ++i)
            {
                // -1 marks an empty slot in the recent sponsor list, so a real challenge type of
                // -1 would look like an unused slot.
                m_nRecentSponsorChallengeTypes[i] = -1;
            }

            // energy
            m_nEnergyPips = 0;
            m_nEnergyRegenStart = 0;
            m_nTempUnlimitedEnergyEnd = 0;

            // Combo Pack
            m_bComboPackContentGiven = false;
            m_nComboPackPopupMenusCounter = 0;
            m_nComboPackPopupMenusIndex = 0;
            m_nComboPackPopupNoEnergyCounter = 0;
            m_nComboPackPopupNoEnergyIndex = 0;
            m_nGamesPlayedLastSession = 0;


            m_GyroCalibrationX = 0.0f;
            m_GyroCalibrationY = 0.0f;
            m_GyroCalibrationZ = 0.0f;
        }

        /// <summary>
        /// Only these three arrays are repaired. Other arrays that come back null or with an older
        /// length are not resized here.
        /// </summary>
        public void FixSaveData()
        {
            if(m_vWaitingToBeCollectedChallenge == null)
            {
                m_vWaitingToBeCollectedChallenge = ArrayExtensionMethods.Populate(new bool[3]);
            }
            if(m_vHasCollectedChallenge == null)
            {
                m_vHasCollectedChallenge = ArrayExtensionMethods.Populate(new bool[3]);
            }
            if (m_nLevelAttempts == null)
            {
                m_nLevelAttempts = new int[NUM_LEVELS];
            }
        }

        /// <summary>
        /// An index outside [0, PLAYER_SETTINGS_COUNT) reads as false rather than throwing, so an
        /// out-of-range cast value looks like an unset flag.
        /// </summary>
        public bool GetPlayerSetting(ePlayerSettings playerSetting)
        {
            return ((int)playerSetting >= 0 && (int)playerSetting < (int)ePlayerSettings.PLAYER_SETTINGS_COUNT) ? m_PlayerSettings[(int)playerSetting] : false;
        }

        /// <summary>
        /// Every accepted change is written to disk at once through the save manager; an
        /// out-of-range setting is ignored and nothing is saved.
        /// </summary>
        public void SetPlayerSetting(ePlayerSettings playerSetting, bool setting)
        {
            if ((int)playerSetting >= 0 && (int)playerSetting < (int)ePlayerSettings.PLAYER_SETTINGS_COUNT)
            {
                m_PlayerSettings[(int)playerSetting] = setting;
                Main.SaveDataManager.SaveGame();
            }
        }

        /*
         * Free gift properties
         */

        public void GetLastFreeGiftData( out int lastGivenTime, out int timeSinceLastGift, out int lastGivenIndex )
        {
            // get current UTC time
            System.DateTime epocTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int secondsSinceEpoc = (int)(System.DateTime.UtcNow - epocTime).TotalSeconds;
            lastGivenTime = m_LastFreeGiftGiven;
            timeSinceLastGift = secondsSinceEpoc - m_LastFreeGiftGiven;
            lastGivenIndex = m_LastFreeGiftIndex;
        }

        /// <summary>
        /// The timestamp is the moment of the call, not when the gift was earned, and the save is
        /// written straight away.
        /// </summary>
        public void SetLastFreeGiftData( int lastGivenIndex )
        {
            // Store the last given index
            m_LastFreeGiftIndex = lastGivenIndex;

            // We can't use persistence for the last save time because the same save game of the app can have different time zones settings
            // so instead, we'll store it as UTC time, which is valid no matter what the time zone is set to
            // get current UTC time
            System.DateTime epocTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int secondsSinceEpoc = (int)(System.DateTime.UtcNow - epocTime).TotalSeconds;
            m_LastFreeGiftGiven = secondsSinceEpoc;

            Main.SaveDataManager.SaveGame();
        }

        // Get the total number of free gifts received so far
        public int GetFreeGiftRecievedCount()
        {
            return m_FreeGiftsRecieved;
        }

        // Increase the total number of free gifts received
        public void IncreaseFreeGiftRecieved()
        {
            m_FreeGiftsRecieved += 1;
        }

        /*
         * Free coins ad game count properties
         */

        public int GetFreeCoinsGameCount()
        {
            return m_nFreeCoinsGameCount;
        }

        public void ResetFreeCoinsGameCount()
        {
            m_nFreeCoinsGameCount = 0;
        }

        public void IncreaseFreeCoinsGameCount()
        {
            m_nFreeCoinsGameCount += 1;
        }

        public int GetFreeCoinsThreshold()
        {
            return m_nFreeCoinsThreshold;
        }

        public void SetFreeCoinsThreshold( int threshold )
        {
            m_nFreeCoinsThreshold = threshold;
        }

        /*
         * High Score properties
         */

        public bool TrySetHighScore( int score )
        {
            if( score > m_HighScore )
            {
                m_HighScore = score;
                return true;
            }
            return false;
        }

        public int GetHighScore()
        {
            return m_HighScore;
        }

        public int GetExperienceLevel()
        {
            return m_nExperienceLevel;
        }

        public void SetExperienceLevel( int newLevel )
        {
            m_nExperienceLevel = newLevel;
        }

        public int GetExperiencePoints()
        {
            return m_nExperiencePoints;
        }

        public void SetExperiencePoints( int newPoints )
        {
            m_nExperiencePoints = newPoints;
        }

        /// <summary>
        /// An out-of-range index is logged and returns -1, which callers must keep apart from a
        /// real score of 0.
        /// </summary>
        public int GetHighscoreForLevel( int levelIndex )
        {
            if (levelIndex < 0 || levelIndex >= NUM_LEVELS)
            {
                Debug.LogErrorFormat("[PlayerSaveData] (GetHighscoreFromLevel) The level index '{0}' is not in the range of [0, {1}[. Returning '-1'...", levelIndex, NUM_LEVELS);
                return -1;
            }

            return m_nLevelHighScores[levelIndex];
        }

        /// <summary>
        /// Only a strictly higher score replaces the stored one, and the caller has to save.
        /// </summary>
        public bool TrySetHighscoreForLevel( int levelIndex, int score )
        {
            if (levelIndex < 0 || levelIndex >= NUM_LEVELS)
            {
                Debug.LogErrorFormat("[PlayerSaveData] (GetHighscoreFromLevel) The level index '{0}' is not in the range of [0, {1}[. Returning out of the function without saving...", levelIndex, NUM_LEVELS);
                return false;
            }

            if (m_nLevelHighScores[levelIndex] < score)
            {
                m_nLevelHighScores[levelIndex] = score;
                return true;
            }
            return false;
        }

        /*
         * Level Data properties
         */
        public int GetLevelUnlockedIndex()
        {
            return m_nLevelUnlockedIndex;
        }

        /// <summary>
        /// Unlocking only moves forward: an equal or lower index returns early, so the achievements
        /// are never pushed back. Progress uses the one-based stage number, so index 24 gives 25/25
        /// = 1.0 for REACH_STAGE_25 and 25/80 = 0.3125 for REACH_STAGE_80. Ratios above 1 are
        /// passed on as they are.
        /// </summary>
        public void SetLevelUnlockedIndex(int index)
        {
            // check if we're not trying to set the unlocked level backwards
            if(index <= m_nLevelUnlockedIndex)
            {
                return;
            }

            // increment achievement progression
            float prog = index + 1;

            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_80, prog / 80);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_60, prog / 60);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_50, prog / 50);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_25, prog / 25);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_15, prog / 15);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.REACH_STAGE_5, prog / 5);

            // The clamp runs after the achievements are updated, so an index past the last level
            // still reports its unclamped progress but is stored as 79.
            m_nLevelUnlockedIndex = Mathf.Clamp(index, 0, NUM_LEVELS - 1);
        }

        /// <summary>
        /// Out-of-range indices are clamped rather than rejected, so -5 reads level 0 and 200 reads
        /// level 79.
        /// </summary>
        public int GetLevelStars(int levelIndex)
        {
            levelIndex = Mathf.Clamp(levelIndex, 0, NUM_LEVELS - 1);
            return m_nLevelStars[levelIndex];
        }

        /// <summary>
        /// Stars are clamped to 0..3, matching GetMaxStarCount of NUM_LEVELS * 3 = 240. The cached
        /// total is not updated here.
        /// </summary>
        public void SetLevelStars(int levelIndex, int stars)
        {
            levelIndex = Mathf.Clamp(levelIndex, 0, NUM_LEVELS - 1);
            stars = Mathf.Clamp(stars, 0, 3);
            m_nLevelStars[levelIndex] = stars;
        }

        // calculate how many stars the player can collect in total
        public int GetMaxStarCount()
        {
            return NUM_LEVELS * 3;
        }

        // retrieve the total number of collected stars; this value is updated when a star is collected, or when it's re-calculated manually
        public int GetStarsCollected()
        {
            return m_nStarsCollected;
        }

        public void SetStarsCollected(int stars)
        {
            m_nStarsCollected = Mathf.Clamp(stars, 0, GetMaxStarCount());
        }

        /// <summary>
        /// Unlike SetStarsCollected this does not clamp, so the cached total can go past
        /// GetMaxStarCount or below zero until it is recalculated.
        /// </summary>
        public void IncreaseStarsCollected(int stars)
        {
            m_nStarsCollected += stars;
        }

        /// <summary>
        /// Only levels up to and including the unlocked index are summed, so stars stored for later
        /// levels are left out. The cached total is overwritten with the result.
        /// </summary>
        public int CalculateTotalCollectedStars()
        {
            int totalStarsCollected = 0;
            int levelMax = m_nLevelUnlockedIndex + 1;
            for (int index = 0; index < levelMax; index++)
            {
                totalStarsCollected += m_nLevelStars[index];
            }

            m_nStarsCollected = totalStarsCollected;

            return totalStarsCollected;
        }

        /*
         * Trait upgrade Properties
         */

        public int GetBeastModeTier()
        {
            return m_nBeastModeTraitTier;
        }

        /// <summary>
        /// The unlock achievement fires for any tier of 0 or more, even when the downgrade check
        /// below rejects the call. A tier lower than the current one is logged and dropped; a
        /// higher one is clamped to [-1, TRAIT_TIER_MAX].
        /// </summary>
        public void SetBeastModeTier(int tier)
        {
            if (tier >= 0)
            {
                Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.UNLOCK_BEASTMODE, 1);
            }

            if (tier < m_nBeastModeTraitTier)
            {
                Debug.LogError("Trying to set beastmode trait to a lower level then current level");
                return;
            }

            m_nBeastModeTraitTier = Mathf.Clamp(tier, -1, cTraitsUpgradeData.TRAIT_TIER_MAX);

            CheckMaxUpgrades();
        }

        public int GetTruckTier()
        {
            return m_nTruckTraitTier;
        }

        /// <summary>
        /// Same order as SetBeastModeTier: achievement first, then the downgrade guard, then the
        /// clamp and the max-upgrade update.
        /// </summary>
        public void SetTruckTier(int tier)
        {
            if (tier >= 0)
            {
                Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.UNLOCK_TRUCK, 1);
            }

            if (tier < m_nTruckTraitTier)
            {
                Debug.LogError("Trying to set truck trait to a lower level then current level");
                return;
            }

            m_nTruckTraitTier = Mathf.Clamp(tier, -1, cTraitsUpgradeData.TRAIT_TIER_MAX);

            CheckMaxUpgrades();
        }

        public int GetJumpTier()
        {
            return m_nJumpTraitTier;
        }

        /// <summary>
        /// Same order as SetBeastModeTier: achievement first, then the downgrade guard, then the
        /// clamp and the max-upgrade update.
        /// </summary>
        public void SetJumpTier(int tier)
        {
            if (tier >= 0)
            {
                Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.UNLOCK_JUMP, 1);
            }

            if (tier < m_nJumpTraitTier)
            {
                Debug.LogError("Trying to set jump trait to a lower level then current level");
                return;
            }

            m_nJumpTraitTier = Mathf.Clamp(tier, -1, cTraitsUpgradeData.TRAIT_TIER_MAX);

            CheckMaxUpgrades();
        }

        public int GetSpinTier()
        {
            return m_nSpinTraitTier;
        }

        /// <summary>
        /// Same order as SetBeastModeTier: achievement first, then the downgrade guard, then the
        /// clamp and the max-upgrade update.
        /// </summary>
        public void SetSpinTier(int tier)
        {
            if (tier >= 0)
            {
                Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.UNLOCK_SPIN, 1);
            }

            if (tier < m_nSpinTraitTier)
            {
                Debug.LogError("Trying to set spin trait to a lower level then current level");
                return;
            }

            m_nSpinTraitTier = Mathf.Clamp(tier, -1, cTraitsUpgradeData.TRAIT_TIER_MAX);

            CheckMaxUpgrades();
        }

        #region Achievement stuff
        /// <summary>
        /// Locked traits (-1) count as 0. The sum of the four tiers is divided by four times
        /// TRAIT_TIER_MAX; with a max of 5 and tiers 5, 5, 2 and -1 this gives 12/20 = 0.6. The
        /// float accumulator keeps the division from truncating to 0.
        /// </summary>
        void CheckMaxUpgrades()
        {
            float tmp = Mathf.Max(0, m_nBeastModeTraitTier);
            tmp += Mathf.Max(0, m_nTruckTraitTier);
            tmp += Mathf.Max(0, m_nJumpTraitTier);
            tmp += Mathf.Max(0, m_nSpinTraitTier);

            tmp /= (cTraitsUpgradeData.TRAIT_TIER_MAX * 4);

            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.MAX_UPGRADES, tmp);
        }
        #endregion

        public long GetLastDailyLoginDate()
        {
            return m_nLastDailyLoginDate;
        }

        public void SetLastDailyLoginDate(long time)
        {
            m_nLastDailyLoginDate = time;
        }

        public int GetDailyCount()
        {
            return m_nDailyCount;
        }

        public void SetDailyCount(int count)
        {
            m_nDailyCount = count;
        }

        public int GetBeastPoints()
        {
            return m_nBeastPoints;
        }

        /// <summary>
        /// Amounts are held in 0..999; anything above is dropped silently rather than carried over.
        /// </summary>
        public void SetBeastPoints(int amount)
        {
            // max of 999
            m_nBeastPoints = Mathf.Clamp(amount, 0, 999);
        }

        //==========================================================
        // Created Player Data

        public int GetPlayerNumber()
        {
            return m_nPlayerNumber;
        }

        public void SetPlayerNumber(int num)
        {
            m_nPlayerNumber = num;
        }

        public int GetPlayerTeam()
        {
            return m_nPlayerTeam;
        }

        public void SetPlayerTeam(int team)
        {
            m_nPlayerTeam = team;
        }

        public int GetPlayerSkinColour()
        {
            return m_nPlayerSkinColour;
        }

        public void SetPlayerSkinColour(int colour)
        {
            m_nPlayerSkinColour = colour;
        }

        /// <summary>
        /// The stored name is padded with spaces to the fixed length, so Trim takes them off.
        /// Leading spaces the player typed are removed too.
        /// </summary>
        public string GetPlayerName()
        {
            string playerName = new string(m_nPlayerName);
            playerName = playerName.Trim();
            return playerName;
        }

        /// <summary>
        /// Names longer than 12 characters are cut, and shorter ones are padded with spaces so
        /// every slot is written. A null name throws.
        /// </summary>
        public void SetPlayerName(string name)
        {
            if (name.Length > PLAYER_NAME_MAX_LENGTH)
            {
                name = name.Substring(0, PLAYER_NAME_MAX_LENGTH);
            }
            for (int i = 0; i < PLAYER_NAME_MAX_LENGTH; i++)
            {
                if (i < name.Length)
                {
                    m_nPlayerName[i] = name[i];
                }
                else
                {
                    m_nPlayerName[i] = ' ';
                }
            }
        }

        public bool GetIsPlayerCreated()
        {
            return m_bPlayerCreated;
        }

        public void SetIsPlayerCreated(bool created)
        {
            m_bPlayerCreated = created;
        }

        /// <summary>
        /// Sets the unlocked state of the team at the given index
        /// </summary>
        /// <param name="index">The index of the team</param>
        /// <param name="bUnlocked">The unlocked state of the team</param>
        public void SetTeamUnlocked(int index, bool bUnlocked)
        {
            //make sure the new index in range
            var newIndex = Mathf.Clamp(index, 0, TEAMS_MAX_LENGTH - 1);
            m_bUnlockedTeams[newIndex] = bUnlocked;
        }

        /// <summary>
        /// No clamp here, unlike SetTeamUnlocked; an index outside 0..30 throws.
        /// </summary>
        public bool GetTeamUnlocked(int index)
        {
            return m_bUnlockedTeams[index];
        }

        public bool[] GetChallengeCompleted()
        {
            return m_vHasCollectedChallenge;
        }

        public bool[] GetChallengeWaitingToBeCollected()
        {
            return m_vWaitingToBeCollectedChallenge;
        }

        /// <summary>
        /// The array is stored by reference, so later changes the caller makes to it also change
        /// the saved state.
        /// </summary>
        public void SetChallengeComplete(bool[] Challenges)
        {
            m_vHasCollectedChallenge = Challenges;
        }

        public void SetChallengeWaiting(bool[] Challenges)
        {
            m_vWaitingToBeCollectedChallenge = Challenges;
        }

        /// <summary>
        /// If any part is still -1 (never set, or reset), DateTime(0) is returned, which is before
        /// any real date and so reads as already expired.
        /// </summary>
        public System.DateTime GetCurrentSponsorChallengeExpireDate()
        {
            if(m_nSponsorChallenge_ExpireYear == -1 ||
                m_nSponsorChallenge_ExpireMonth == -1 ||
                m_nSponsorChallenge_ExpireDay == -1 ||
                m_nSponsorChallenge_ExpireHour == -1 ||
                m_nSponsorChallenge_ExpireMinute == -1 ||
                m_nSponsorChallenge_ExpireSecond == -1)
            {
                // An indefinite time - long in the past.
                return new System.DateTime(0);
            }

            return new System.DateTime(m_nSponsorChallenge_ExpireYear, m_nSponsorChallenge_ExpireMonth, m_nSponsorChallenge_ExpireDay, m_nSponsorChallenge_ExpireHour, m_nSponsorChallenge_ExpireMinute, m_nSponsorChallenge_ExpireSecond);
        }

        public Point3[] GetSponsorChallenges()
        {
            return m_SponsorChallenges;
        }

        /// <summary>
        /// Only whole seconds are kept and the DateTimeKind is lost, so the value read back is
        /// unspecified-kind local components.
        /// </summary>
        public void SetSponsorChallengeExpireDate(System.DateTime expireDate)
        {
            m_nSponsorChallenge_ExpireYear = expireDate.Year;
            m_nSponsorChallenge_ExpireMonth = expireDate.Month;
            m_nSponsorChallenge_ExpireDay = expireDate.Day;
            m_nSponsorChallenge_ExpireHour = expireDate.Hour;
            m_nSponsorChallenge_ExpireMinute = expireDate.Minute;
            m_nSponsorChallenge_ExpireSecond = expireDate.Second;
        }

        /// <summary>
        /// The array is stored by reference and saved at once.
        /// </summary>
        public void SetSponsorChallenges(Point3[] challenges)
        {
            m_SponsorChallenges = challenges;
            Main.SaveDataManager.SaveGame();
        }

        public void SetSponsorChallengeRewardCollected(bool collected)
        {
            m_SponsorChallengesRewardCollected = collected;
            Main.SaveDataManager.SaveGame();
        }

        public bool GetSponsorChallengeRewardCollected()
        {
            return m_SponsorChallengesRewardCollected;
        }

        /// <summary>
        /// Each call updates all three milestone achievements; for example 6 completions gives 0.2,
        /// 0.4 and 2.0 for the 30, 15 and 3 targets.
        /// </summary>
        public void IncrementSponsorsCompleted()
        {
            m_SponsorsCompleted++;

            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.COMPLETE_30_SPONSORS, m_SponsorsCompleted / 30f);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.COMPLETE_15_SPONSORS, m_SponsorsCompleted / 15f);
            Main.SaveDataComponentAchievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.COMPLETE_3_SPONSORS, m_SponsorsCompleted / 3f);
        }

        public int GetSponsorsCompleted()
        {
            return m_SponsorsCompleted;
        }

        public bool GetHasShownPriberexWelcomeDialogue()
        {
            return m_bShowedPriberexWelcomDialogue;
        }

        public void SetHasShownPriberexWelcomeDialogue(bool shown)
        {
            m_bShowedPriberexWelcomDialogue = shown;
        }

        public bool GetHasShownTruckTraitUpgrade()
        {
            return m_bShowedTruckTraitUpgradeFTUE;
        }

        public void SetHasShownTruckTraitUpgrade(bool shown)
        {
            m_bShowedTruckTraitUpgradeFTUE = shown;
        }

        /// <summary>
        /// Increases the attempt count of the level indexed by 1.
        /// The level index is the real index not how the game shows them off which is +1.
        /// So level 11 has an index of 10 as an example.
        /// </summary>
        /// <param name="level">The level index</param>
        public void IncreaseAttemptCount(int level)
        {
            if(level >= 0 && level < NUM_LEVELS)
            {
                m_nLevelAttempts[level]++;
            }
        }

        /// <summary>
        /// Returns the attempt count of the level given by its real index (counting start at 0).
        /// Meaning level 1 has an index of 0.
        /// If the index is invalid the function will returns the sum of attempts
        /// made accross all levels.
        /// </summary>
        /// <param name="level">The selected level index</param>
        /// <returns>The level attempt count of all levels if index is invalid or count for level given by its index if not</returns>
        public int GetAttemptCount(int level)
        {
            if(level >= 0 && level < NUM_LEVELS)
            {
                return m_nLevelAttempts[level];
            }

            //counter for all attempts
            int count = 0;

            for(int iterator = 0; iterator < NUM_LEVELS; iterator++)
            {
                count += m_nLevelAttempts[iterator];
            }

            return count;
        }

        // Returns true if the special trait upgrade popup FTUE has been viewed
        public bool GetShownBeastPointFTUEPopup()
        {
            return m_bShownBeastPointPopupFTUE;
        }

        // Indicate whether the special trait upgrade popup FTUE has been viewed
        public void SetShownBeastPointFTUEPopup(bool shown)
        {
            m_bShownBeastPointPopupFTUE = shown;
        }

        /// <summary>
        /// Returns the locked star gate level index. The index can be 0,1,2. Thats the valid range. Otherwise -1 means no locked level has been
        /// set and the default level index for the ftue is being used.
        /// </summary>
        /// <returns>The index of the star gate level that should be locked. -1 if no gate should be locked</returns>
        public int GetLockedStarGateLevelIndex()
        {
            return m_nLockedStargateLevelIndex;
        }
         
        /// <summary>
        /// You can pass values in the range of [0,2]. Means the second gate which is locked at the start is index 1. Thats default.
        /// If you pass -1 no gate should be locked on the next playthrough. The first two gates are always unlocked by default.
        /// </summary>
        /// <param name="index">Index must be in thr range of [0,2]. -1 For no locked gate</param>
        public void SetLockedStarGateLevelIndex(int index)
        {
            m_nLockedStargateLevelIndex = index;
        }

        //==========================================================
        // Sponsor challenges we've played

        public int[] GetRecentSponsorChallengesArray()
        {
            return m_nRecentSponsorChallengeTypes;
        }

        /// <summary>
        /// Newest first: every entry moves down one slot and the oldest, at index 4, falls off.
        /// With [3,1,-1,-1,-1], adding 7 gives [7,3,1,-1,-1].
        /// </summary>
        public void AddRecentSponsorChallenge(int challenge)
        {
            // go from the end of the array down
            for(int i = (RECENT_SPONSOR_CHALLENGE_SIZE - 1); i > 0; --i)
            {
                m_nRecentSponsorChallengeTypes[i] = m_nRecentSponsorChallengeTypes[i - 1];
            }

            m_nRecentSponsorChallengeTypes[0] = challenge;
        }

        //==========================================================
        // FREE ENERGY STUFF

        //pass out the temp unlimited energy end date as tick count
        public long GetTempUnlimitedEnergyEnd()
        {
            return m_nTempUnlimitedEnergyEnd;
        }

        //Set the temp unlimited energy end date as tick count
        public void SetTempUnlimitedEnergyEnd(long ticks)
        {
            m_nTempUnlimitedEnergyEnd = ticks;
        }

        //==========================================================
        // GYRO CALIBRATION
        public Vector3 GetGyroCalibration()
        {
            return new Vector3(m_GyroCalibrationX, m_GyroCalibrationY, m_GyroCalibrationZ);
        }

        public void SetGyroCalibration(Vector3 cal)
        {
            m_GyroCalibrationX = cal.x;
            m_GyroCalibrationY = cal.y;
            m_GyroCalibrationZ = cal.z;
        }
    }
}
