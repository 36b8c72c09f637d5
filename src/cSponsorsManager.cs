using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using I2.Loc;
using ElneRex.RemoteData;
using ElneRex;

/// <summary>
/// Holds the three current sponsor challenges as Point3 slots: x is an index into
/// m_SponsorChallenges, y is the progress and z is the progress last shown. Slot 0 is easy, 1 is
/// medium and 2 is hard when the set is picked randomly.
/// </summary>
public class cSponsorsManager : MonoBehaviour
{
    #region cSponsorsManager types

    public enum eChallengeTypes
    {
        NONE = -1,
        AVOID_TACKLES = 0,
        TRUCK_UNDER_BARS = 1,
        JUMP_OBSTACLES = 2,
        TOTAL_POINT_SCORE = 3,
        RUSH_YARDS = 4,
        SHOWBOAT_FOR_SECONDS = 5,
        KNOCKOUT_DEFENDERS = 6,
        EARN_STARS = 7,
        SPIN_DODGE_TACKLES = 8,
        JUKE_DODGE_TACKLES = 9,
        JUMP_DODGE_TACKLES = 10,
        ACTIVE_BEASTMODE = 11,
        SMASH_THROUGH_GATES = 12,
        SCORE_TOUCHDOWNS = 13,
        BEAT_MOVING_DUMMIES = 14,
        BEAT_FALLING_DUMMIES = 15,
        RUN_THROUGH_TIME_GATES = 16
    };

    public enum eDifficulty
    {
        EASY,
        MEDIUM,
        HARD
    };

    public enum eRewardType
    {
        XP,
        BeastPoints,
        Energy
    };

    [System.Serializable]
    public struct sSponsorChallenge
    {
        public eChallengeTypes m_ChallengeType;
        public int m_Quantity;

        public eDifficulty m_Difficulty;
        public eRewardType m_RewardType;
        public int m_RewardAmount;

        public bool m_TutorialChallenge;
        public bool m_Day1Challenge;
    }
    #endregion

    [HideInInspector]
    public Sprite[] m_currentImgSponsors = new Sprite[3];

    #region Fields
    private System.DateTime m_SponsorChallengeExpireTime;
    private long m_SponsorChallengeExpireTicks;
    public bool m_bDebugChallenges = false;

    public List<Sprite> m_SponsorIcons = new List<Sprite>();
    public List<sSponsorChallenge> m_SponsorChallenges = new List<sSponsorChallenge>();

    private int m_nSponsorChallengeCount = 0;

    // Run challenge codes
    private int m_CurrentSponsorChallengesFlags = 0;
    [HideInInspector]
    public Point3[] m_CurrentSponsorChallenges = new Point3[3];
    public bool[] m_vHasCollectedChallenge = new bool[3];
    public bool[] m_vCompletedChallenge = new bool[3];
    public bool[] m_vWaitingToBeCollected = new bool[3];

    // Descriptions
    public Dictionary<eChallengeTypes, string> m_dDescriptions = new Dictionary<eChallengeTypes, string>();

    // String caches
    private cSpeedString m_TimeRemainingString = new cSpeedString(24);

    public bool m_bDisplayAtNextRequest = true;

    public int m_nPendingChallengeToSkip = -1;
    public bool m_bFTUEComplete = false;

    public float m_fTimeUntilSponsorProgressHides = 2.0f;

    private bool m_bProgressBarIn = false;
    private bool m_bProgressBarOut = false;

    public ElneRex.cUserNotificationManager.cLocalNotification.cLocalNotificationContents[] m_Notifications;

    public cTraitsUpgradeData m_TraitData;
    #endregion

    public cSponsorChallengeScreen m_SponsorChallengeScreen
    {
        get { return Main.m_SponsorChallengeScreen; }
    }
    public cSponsorCompleteScreen m_SponsorCompleteScreen
    {
        get { return Main.m_SponsorCompleteScreen; }
    }
    public cSponsorProgressScreen m_SponsorProgressScreen
    {
        get { return Main.m_SponsorProgressScreen; }
    }


    #region MonoBehaviour Methods
    void Awake()
    {
        Main.SponsorManager = this;

        DontDestroyOnLoad(gameObject);

        // The count is taken again when remote data adds entries, so the pick loops offer them.
        m_nSponsorChallengeCount = m_SponsorChallenges.Count;

        // The saved challenges are read once the save data has loaded (cSaveDataManager.Start).
        ElneRex.SaveData.cSaveDataManager.OnGameDataStart += LoadFromSaveData;

        m_dDescriptions.Add(eChallengeTypes.AVOID_TACKLES, ScriptLocalization.UI_SponsorChallenge.AvoidTackleTotal);
        m_dDescriptions.Add(eChallengeTypes.TRUCK_UNDER_BARS, ScriptLocalization.UI_SponsorChallenge.TruckUnderBarsTotal);
        m_dDescriptions.Add(eChallengeTypes.JUMP_OBSTACLES, ScriptLocalization.UI_SponsorChallenge.JumpObstacleTotal);
        m_dDescriptions.Add(eChallengeTypes.TOTAL_POINT_SCORE, ScriptLocalization.UI_SponsorChallenge.TotalPointScore);
        m_dDescriptions.Add(eChallengeTypes.RUSH_YARDS, ScriptLocalization.UI_SponsorChallenge.RushedYardTotal);
        m_dDescriptions.Add(eChallengeTypes.KNOCKOUT_DEFENDERS, ScriptLocalization.UI_SponsorChallenge.DefendersKnockdOutTotal);
        m_dDescriptions.Add(eChallengeTypes.EARN_STARS, ScriptLocalization.UI_SponsorChallenge.EarntStarsTotal);
        m_dDescriptions.Add(eChallengeTypes.SPIN_DODGE_TACKLES, ScriptLocalization.UI_SponsorChallenge.SpinDodgeTotal);
        m_dDescriptions.Add(eChallengeTypes.JUKE_DODGE_TACKLES, ScriptLocalization.UI_SponsorChallenge.JukeDodgeTotal);
        m_dDescriptions.Add(eChallengeTypes.JUMP_DODGE_TACKLES, ScriptLocalization.UI_SponsorChallenge.JumpDodgeTotal);
        m_dDescriptions.Add(eChallengeTypes.ACTIVE_BEASTMODE, ScriptLocalization.UI_SponsorChallenge.BeastmodeActivationTotal);
        m_dDescriptions.Add(eChallengeTypes.SMASH_THROUGH_GATES, ScriptLocalization.UI_SponsorChallenge.SmashedGatesTotal);
        m_dDescriptions.Add(eChallengeTypes.SCORE_TOUCHDOWNS, ScriptLocalization.UI_SponsorChallenge.TouchdownsScoredTotal);
        m_dDescriptions.Add(eChallengeTypes.BEAT_MOVING_DUMMIES, ScriptLocalization.UI_SponsorChallenge.DodgedMovingDummiesTotal);
        m_dDescriptions.Add(eChallengeTypes.BEAT_FALLING_DUMMIES, ScriptLocalization.UI_SponsorChallenge.FallingMovingDummiesTotal);
        m_dDescriptions.Add(eChallengeTypes.RUN_THROUGH_TIME_GATES, ScriptLocalization.UI_SponsorChallenge.PassTimeGatesTotal);


        // Remote "tweakables" can change or add challenges after Awake, and OnDestroy unregisters
        // the callback.
        cRemoteDataManager.RegisterComponent(onRemoteDataProcessed, "tweakables");
    }

    void OnDestroy()
    {
        cRemoteDataManager.UnregisterComponent(onRemoteDataProcessed);
        ElneRex.SaveData.cSaveDataManager.OnGameDataStart -= LoadFromSaveData;
    }

    void LoadFromSaveData()
    {
        m_SponsorChallengeExpireTime = Main.SaveDataPlayer.GetCurrentSponsorChallengeExpireDate();
        m_SponsorChallengeExpireTicks = m_SponsorChallengeExpireTime.Ticks;

        m_CurrentSponsorChallenges = Main.SaveDataPlayer.GetSponsorChallenges();

        // Set Challenge Code Flags
        m_vHasCollectedChallenge = Main.SaveDataPlayer.GetChallengeCompleted();
        m_vWaitingToBeCollected = Main.SaveDataPlayer.GetChallengeWaitingToBeCollected();
        // This reads m_SponsorChallenges, so the saved slot indices must still lie within the
        // challenge list when the save data loads.
        for (int n = 0; n < m_CurrentSponsorChallenges.Length; n++)
            m_CurrentSponsorChallengesFlags = m_CurrentSponsorChallengesFlags + (1 << (int)m_SponsorChallenges[m_CurrentSponsorChallenges[n].x].m_ChallengeType);
    }

	// Use this for initialization
	void Start () {
		if (m_currentImgSponsors[0] == null)
        {
            GetRandomSponsorIcon(ref m_currentImgSponsors[0]);
        }
        if (m_currentImgSponsors[1] == null)
        {
            GetRandomSponsorIcon(ref m_currentImgSponsors[1]);
        }
        if (m_currentImgSponsors[2] == null)
        {
            GetRandomSponsorIcon(ref m_currentImgSponsors[2]);
        }
    }
    #endregion
    public bool HasCompletedAllChallenges()
    {
        int n = 0;
        for (int a = 0; a < m_vHasCollectedChallenge.Length; a++)
        {
            if (m_vHasCollectedChallenge[a])
                n++;
        }

        // All three must be collected. This reads the collected flags, not m_vCompletedChallenge.
        if (n == 3)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Get the formatted challenge description.
    /// </summary>
    /// <returns>The challenge description.</returns>
    public string GetChallengeDescription(int index)
    {
        string baseStr = string.Empty;
        string formatedStr = string.Empty;

        var challengeType = m_SponsorChallenges[m_CurrentSponsorChallenges[index].x].m_ChallengeType;
        if (m_dDescriptions.TryGetValue(challengeType, out baseStr))
        {
            // "[num]" in the localized text becomes the target quantity. A type with no
            // description gives an empty string.
            formatedStr = baseStr.Replace("[num]", m_SponsorChallenges[m_CurrentSponsorChallenges[index].x].m_Quantity.ToString());
        }

        return formatedStr;
    }

    public void StartProgressBarIn(float time)
    {
        m_bProgressBarIn = true;
        m_fTimeUntilSponsorProgressHides = time;
    }

    public void StartProgressBarOut(float time)
    {
        m_bProgressBarOut = true;
        m_fTimeUntilSponsorProgressHides = time;
    }

    /// <summary>
    /// Challenges can only take a single point for data, therefore this function implements a function whenever an object formed in code has been destroyed is checked.
    /// This function checks through the challenge types that need to use this function and increments the run challenge data accordingly.
    /// </summary>
    /// <param name="type">An object type cast to a challenge type.</param>
    public void CheckObjectCollisionType(eChallengeTypes type)
    {
        switch (type)
        {
            case eChallengeTypes.BEAT_FALLING_DUMMIES:
                Main.GameManager.m_RunData.AddFallingDummySuccess();
                break;
            case eChallengeTypes.BEAT_MOVING_DUMMIES:
                Main.GameManager.m_RunData.AddMovingDummySuccess();
                break;
            case eChallengeTypes.RUN_THROUGH_TIME_GATES:
                Main.GameManager.m_RunData.AddTimeGateSuccess();
                break;
            case eChallengeTypes.JUMP_OBSTACLES:
                Main.GameManager.m_RunData.AddJumpedObstacle();
                break;
            case eChallengeTypes.TRUCK_UNDER_BARS:
                Main.GameManager.m_RunData.AddTruckedUnderBar();
                break;
        }
    }

    /// <summary>
    /// This function set a random sprite from the current sprite array, which has no duplicate sprites within the array
    /// </summary>
    /// <param name="newSprite">cast as a pointer to the array of sprites already displayed. The output sprite can be used to link to the relevant button</param>
    public void GetRandomSponsorIcon(ref Sprite newSprite)
    {
        // This picks again until it gets an icon not already in m_currentImgSponsors. It needs
        // more icons than the three slots hold, or it recurses without end.
        int index = UnityEngine.Random.Range(0, m_SponsorIcons.Count);
        int nDuplicates = 0;

        for (int i = 0; i < m_currentImgSponsors.Length; i++)
        {
            if (m_currentImgSponsors[i] == m_SponsorIcons[index])
                nDuplicates++;
        }
        if (nDuplicates == 0)
            newSprite = m_SponsorIcons[index];
        else
            GetRandomSponsorIcon(ref newSprite);
    }

    #region RemoteData

    void onRemoteDataProcessed(cRemoteData remoteData, string crcName)
    {
        if (string.Compare(crcName, "tweakables") == 0)
        {
            XmlNode node = remoteData.GetNodeFromXML(crcName);

            string strChallenge = remoteData.GetStringFromXml("SponsorChallenges", node, string.Empty);
            if (string.Compare(strChallenge, string.Empty) != 0)
            {
                string[] challenges = strChallenge.Split('|');

                int nChallenges = challenges.Length;
                for (int n = 0; n < nChallenges; n++)
                {
                    // Each challenge reads as "index,type,quantity,tutorial,day1", and challenges
                    // are split by '|'. A line with fewer than five fields throws.
                    string[] param = challenges[n].Split(',');

                    // Get Index
                    int index = int.Parse(param[0]);
                    // Only one entry is added per line, so an index must be at most the current
                    // count. A larger index makes the indexer below throw.
                    if (m_SponsorChallenges.Count <= index)
                        m_SponsorChallenges.Add(new sSponsorChallenge());

                    sSponsorChallenge challenge = m_SponsorChallenges[index];

                    // Get Type
                    challenge.m_ChallengeType = (eChallengeTypes)int.Parse(param[1]);
                    // Get Quantity
                    challenge.m_Quantity = int.Parse(param[2]);
                    // Is Tutorial Challenge
                    challenge.m_TutorialChallenge = 0 == string.Compare(param[3], "true");
                    // Is Day 1 Challenge
                    challenge.m_Day1Challenge = 0 == string.Compare(param[4], "true");

                    m_SponsorChallenges[index] = challenge;
                }
                m_nSponsorChallengeCount = m_SponsorChallenges.Count;
            }
        }
    }
    #endregion

    #region Get Sponsor Challenge Data

    public double GetSponsorChallengeTimeRemaining()
    {
        // The result is negative once the set has expired.
        return m_SponsorChallengeExpireTime.Subtract(System.DateTime.Now).TotalSeconds;
    }

    public string GetChallengeTimeRemainingString()
    {
        m_TimeRemainingString.Clear();

        var diff = m_SponsorChallengeExpireTime.Subtract(System.DateTime.Now);
        // Hours leaves out whole days, so 26 hours left reads as 02h.
        if (diff.Ticks < 0)
            m_TimeRemainingString.Append("0h : 0m");
        else
        {
            m_TimeRemainingString.Append(diff.Hours.ToString("D2"));
            m_TimeRemainingString.Append("h ");
            m_TimeRemainingString.Append(diff.Minutes.ToString("D2"));
            m_TimeRemainingString.Append("m");
        }

        return m_TimeRemainingString.string_base;
    }
    #endregion

    #region Sponsor Challenge Utility Functions

    public bool DisplaySponsorChallengeScreen()
    {
        double n = System.DateTime.Now.Ticks;

        // A zero tick count means no expiry has ever been saved. The first set is then made of the
        // tutorial challenges, and the screen is shown.
        if (m_SponsorChallengeExpireTicks == 0)
        {
            SetTutorialChallenges();
            return true;
        }
        else if (SponsorChallengeRefreshRequired())
            return true;
        else
            return m_bDisplayAtNextRequest;
    }

    public bool SponsorChallengeRefreshRequired()
    {
        return System.DateTime.Now.Ticks >= m_SponsorChallengeExpireTicks;
    }

    public void AutoCompleteSponsorChallenge(int index)
    {
        m_CurrentSponsorChallenges[index].y = m_SponsorChallenges[m_CurrentSponsorChallenges[index].x].m_Quantity;

        GetRunChallengeData(false);
    }

    private void SetTutorialChallenges()
    {
        int index = 0;
        Point3[] tutorialChallenges = new Point3[3];
        // The first three challenges flagged as tutorial fill the slots in list order. If fewer
        // than three exist, the rest keep x = 0 and an error is logged.
        for (int i = 0; i < m_nSponsorChallengeCount; i++)
        {
            if (m_SponsorChallenges[i].m_TutorialChallenge)
            {
                tutorialChallenges[index] = new Point3(i, 0, 0);
                index++;
            }

            // BUGFIX: We wouldn't quit loop until all m_SponsorChallenges.Count so quit early.
            if (index == 3)
                break;
        }

        if (index != 3)
        {
            Debug.LogError(index + " Tutorials Challenges Not Found!");
        }

        m_CurrentSponsorChallenges = tutorialChallenges;

        System.DateTime now = System.DateTime.Now;
        System.DateTime newExpireTime = now.AddMinutes(Main.TweakablesManager.m_nSponsorChallengeRefreshTimeMinutes);
        Main.SaveDataPlayer.SetSponsorChallengeExpireDate(newExpireTime);
        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);
        Main.SaveDataPlayer.SetSponsorChallengeRewardCollected(false);

        m_SponsorChallengeExpireTime = Main.SaveDataPlayer.GetCurrentSponsorChallengeExpireDate();
        m_SponsorChallengeExpireTicks = m_SponsorChallengeExpireTime.Ticks;
    }

    public void SetDay1Challenges()
    {
        // Make sure we have the right new challenges
        Main.GameManager.m_RunData.ResetTotalChallengeData();

        int index = 0;
        Point3[] day1Challenges = new Point3[3];
        // The first three challenges flagged as day 1 fill the slots in list order. Fewer than
        // three leaves the rest at index 0.
        for (int i = 0; i < m_nSponsorChallengeCount; i++)
        {
            if (m_SponsorChallenges[i].m_Day1Challenge)
            {
                day1Challenges[index] = new Point3(i, 0, 0);
                index++;
            }

            // BUGFIX: We wouldn't quit loop until all m_SponsorChallenges.Count so quit early.
            if (index == 3)
                break;
        }

        if (index != 3)
        {
            Debug.LogError(index + " Day 1 Challenges Not Found!");
        }

        m_CurrentSponsorChallenges = day1Challenges;

        System.DateTime now = System.DateTime.Now;
        System.DateTime newExpireTime = now.AddMinutes(Main.TweakablesManager.m_nSponsorChallengeRefreshTimeMinutes);
        Main.SaveDataPlayer.SetSponsorChallengeExpireDate(newExpireTime);
        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);
        Main.SaveDataPlayer.SetSponsorChallengeRewardCollected(false);

        m_SponsorChallengeExpireTime = Main.SaveDataPlayer.GetCurrentSponsorChallengeExpireDate();
        m_SponsorChallengeExpireTicks = m_SponsorChallengeExpireTime.Ticks;
    }

    public void ResetTotalSponsorChallenges()
    {
        // Make sure we have the right new challenges
        Main.GameManager.m_RunData.ResetTotalChallengeData();

        //A new challenge must be generated for an empty slot.
        Point3[] newChallenges = new Point3[3];
        int selectedTypeFlags = 0;
        int numSelected = 0;
        int randomIndex = -1;
        int flagCodeSelected = -1;
        bool easySelected = false;
        bool mediumSelected = false;
        bool hardSelected = false;

        // Reset Sponsor Banner to random
        GetRandomSponsorIcon(ref m_currentImgSponsors[0]);
        GetRandomSponsorIcon(ref m_currentImgSponsors[1]);
        GetRandomSponsorIcon(ref m_currentImgSponsors[2]);

        List<int> newChallengesSelection = new List<int>();
        List<int> newChallengeSelectionTemp = new List<int>();
        List<int> recentChallengesArray = new List<int>(Main.SaveDataPlayer.GetRecentSponsorChallengesArray());
        List<int> selectionWithoutRecentChallenges = new List<int>();

        // Cycle through each of the 3 difficulty types
        for (int d = 0; d < 3; d++)
        {
            // Reset the inner code new challenges selection loop ints and lists
            eDifficulty difficulty = (eDifficulty)d;
            newChallengesSelection.Clear();
            newChallengeSelectionTemp.Clear();
            selectionWithoutRecentChallenges.Clear();

            // Cycle through the entire potential selection of sponsor challenges
            for (int i = 0; i < m_nSponsorChallengeCount; i++)
            {
                // Check Not Tutorial Challenge
                if (m_SponsorChallenges[i].m_TutorialChallenge || m_SponsorChallenges[i].m_ChallengeType == eChallengeTypes.NONE)
                    continue;

                // Check Not Disabled Challenge
                if (!CanSelectChallenge(m_SponsorChallenges[i].m_ChallengeType))
                    continue;

                // Check Not Already Used
                int codeFlag = 1 << (int)m_SponsorChallenges[i].m_ChallengeType;
                // Types picked by earlier difficulty passes of this reset are skipped, so no type
                // fills two slots in one set.
                if ((selectedTypeFlags & codeFlag) != 0)
                    continue;

                // Select from the current inner code difficulty loop type
                if (m_SponsorChallenges[i].m_Difficulty == difficulty)
                {
                    // If we have not used this already as part of the current and previously selected challenges
                    if ((m_CurrentSponsorChallengesFlags & codeFlag) == 0)
                        newChallengesSelection.Add(i);

                    // Else keep whole list of challenges of same difficulty just in case
                    newChallengeSelectionTemp.Add(i);
                }
            }

            // If we have found some challenges from the above selection criteria
            // Select a random challenge from the list
            if (newChallengesSelection.Count > 0)
            {
                // Split off the available selection into those that have and those that have not been selected recently
                for(int i = 0; i < newChallengesSelection.Count; ++i)
                {
                    int selectionIndex = newChallengesSelection[i];
                    int type = (int)m_SponsorChallenges[selectionIndex].m_ChallengeType;

                    // if this challenge type has not been played recently
                    // add it to the list we will use to select challenges from
                    if (!recentChallengesArray.Contains(type))
                        selectionWithoutRecentChallenges.Add(selectionIndex);
                }

                // If we found some challenges that haven't been played recently
                // Prefer those
                // Otherwise, just aggregate and use the full list available
                if (selectionWithoutRecentChallenges.Count > 0)
                    randomIndex = selectionWithoutRecentChallenges[UnityEngine.Random.Range(0, selectionWithoutRecentChallenges.Count)];
                else
                    randomIndex = newChallengesSelection[UnityEngine.Random.Range(0, newChallengesSelection.Count)];
            }
            // else use the reserved possible random selection
            // In the case that we have seen all of these challenge types recently 
            // or if the fresh selection remains empty because we've already seen the only challenge available of this difficulty
            else
            {
                // No challenge of this difficulty can be picked at all (all gated by progress):
                // the slot keeps its default, the list's first entry.
                if (newChallengeSelectionTemp.Count == 0)
                    continue;
                // pick a random challenge type of the current difficulty
                randomIndex = newChallengeSelectionTemp[UnityEngine.Random.Range(0, newChallengeSelectionTemp.Count)];
                // This means we have seen the challenge recently without replacement so we're just playing the hand we've been delt
            }

            // add the new challenge result to the flag code that keeps track of which challenges chosen already
            flagCodeSelected = 1 << (int)m_SponsorChallenges[randomIndex].m_ChallengeType;

            // Lay down the random selected value on the correct tile
            switch (m_SponsorChallenges[randomIndex].m_Difficulty)
            {
                // Easy Challenge
                case eDifficulty.EASY:
                    if (!easySelected)
                    {
                        newChallenges[0] = new Point3(randomIndex, 0, 0);
                        selectedTypeFlags = selectedTypeFlags | flagCodeSelected;
                        easySelected = true;
                        numSelected++;
                    }
                    break;
                // Medium Challenge
                case eDifficulty.MEDIUM:
                    if (!mediumSelected)
                    {
                        newChallenges[1] = new Point3(randomIndex, 0, 0);
                        selectedTypeFlags = selectedTypeFlags | flagCodeSelected;
                        mediumSelected = true;
                        numSelected++;
                    }
                    break;
                // Hard Challenge
                case eDifficulty.HARD:
                    if (!hardSelected)
                    {
                        newChallenges[2] = new Point3(randomIndex, 0, 0);
                        selectedTypeFlags = selectedTypeFlags | flagCodeSelected;
                        hardSelected = true;
                        numSelected++;
                    }
                    break;
            }
        }

        m_CurrentSponsorChallenges = newChallenges;
        m_CurrentSponsorChallengesFlags = selectedTypeFlags;

        System.DateTime now = System.DateTime.Now;
        System.DateTime newExpireTime = now.AddMinutes(Main.TweakablesManager.m_nSponsorChallengeRefreshTimeMinutes);
        Main.SaveDataPlayer.SetSponsorChallengeExpireDate(newExpireTime);
        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);
        // Type numbers are appended to the saved recent list, which the next reset reads to avoid
        // repeats.
        Main.SaveDataPlayer.AddRecentSponsorChallenge((int)m_SponsorChallenges[m_CurrentSponsorChallenges[0].x].m_ChallengeType);
        Main.SaveDataPlayer.AddRecentSponsorChallenge((int)m_SponsorChallenges[m_CurrentSponsorChallenges[1].x].m_ChallengeType);
        Main.SaveDataPlayer.AddRecentSponsorChallenge((int)m_SponsorChallenges[m_CurrentSponsorChallenges[2].x].m_ChallengeType);
        // The new set starts with nothing collected or waiting.
        m_vHasCollectedChallenge = new bool[3];
        m_vWaitingToBeCollected = new bool[3];
        Main.SaveDataPlayer.SetChallengeComplete(m_vHasCollectedChallenge);
        Main.SaveDataPlayer.SetChallengeWaiting(m_vWaitingToBeCollected);
        Main.SaveDataPlayer.SetSponsorChallengeRewardCollected(false);

        // The expiry is read back from save data rather than taken from newExpireTime, so memory
        // matches what was stored.
        m_SponsorChallengeExpireTime = Main.SaveDataPlayer.GetCurrentSponsorChallengeExpireDate();
        m_SponsorChallengeExpireTicks = m_SponsorChallengeExpireTime.Ticks;
    }

    private bool CanSelectChallenge(eChallengeTypes challengeType)
    {
        int levelUnlocked = Main.SaveDataPlayer.GetLevelUnlockedIndex();

        switch (challengeType)
        {
            // Ignoring challenges
            case eChallengeTypes.NONE:
            case eChallengeTypes.AVOID_TACKLES:
            case eChallengeTypes.TOTAL_POINT_SCORE:
            case eChallengeTypes.RUSH_YARDS:
            case eChallengeTypes.SCORE_TOUCHDOWNS:
                return true;

            // Showboating has no description and no run total, so it could never be read or done.
            case eChallengeTypes.SHOWBOAT_FOR_SECONDS:
                return false;

            // Cap the maximum star challenge to avoid getting close to the final star count while in the sponsor challenge
            case eChallengeTypes.EARN_STARS:
                // Star challenges are offered only while the player is more than 21 stars below
                // the maximum. Example: with a maximum of 150, a player with 128 stars can get
                // one, and one with 129 cannot.
                return (Main.SaveDataPlayer.GetStarsCollected() < (Main.SaveDataPlayer.GetMaxStarCount() - 21));

            // Tutorial progress level
            case eChallengeTypes.KNOCKOUT_DEFENDERS:
                // Most unlock levels come from m_TraitData minus one, which compares them to the
                // zero-based unlocked level index. Example: a jump unlock level of 10 allows
                // JUMP_OBSTACLES from index 9.
                return levelUnlocked >= m_TraitData.m_nTruckUnlockLevel - 1;
            case eChallengeTypes.JUMP_OBSTACLES:
                return levelUnlocked >= m_TraitData.m_nJumpUnlockLevel - 1;
            case eChallengeTypes.TRUCK_UNDER_BARS:
                return levelUnlocked >= 32;
            case eChallengeTypes.SPIN_DODGE_TACKLES:
                return levelUnlocked >= m_TraitData.m_nSpinUnlockLevel - 1;
            case eChallengeTypes.JUKE_DODGE_TACKLES:
                return levelUnlocked >= m_TraitData.m_nJukeUnlockLevel - 1;

            // Same as jump
            case eChallengeTypes.JUMP_DODGE_TACKLES:
                return levelUnlocked >= 27;

            // Beast mode progress level
            case eChallengeTypes.ACTIVE_BEASTMODE:
                return levelUnlocked >= m_TraitData.m_nBeastModeUnlockLevel - 1;

            // Special progress level
            case eChallengeTypes.SMASH_THROUGH_GATES:
                return levelUnlocked >= 12;
            case eChallengeTypes.BEAT_MOVING_DUMMIES:
                return levelUnlocked >= 52;
            case eChallengeTypes.BEAT_FALLING_DUMMIES:
                return levelUnlocked >= 47;
            case eChallengeTypes.RUN_THROUGH_TIME_GATES:
                return levelUnlocked >= 57;
        }

        return true;
    }

    public void SkipChallenge()
    {
        // m_nPendingChallengeToSkip must be set to 0, 1 or 2 before this call. Its default of -1
        // throws.
        m_CurrentSponsorChallenges[m_nPendingChallengeToSkip].y = m_SponsorChallenges[m_CurrentSponsorChallenges[m_nPendingChallengeToSkip].x].m_Quantity;
        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);

        m_SponsorChallengeScreen.RefreshPage();
    }

    public void ResetChallenge(int challenge)
    {
        // challenge is one-based here, as in the accessors.
        m_CurrentSponsorChallenges[challenge - 1].y = 0;
        // A reward that was waiting is gone with the progress.
        m_vWaitingToBeCollected[challenge - 1] = false;
        Main.SaveDataPlayer.SetChallengeWaiting(m_vWaitingToBeCollected);
        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);

        m_SponsorChallengeScreen.RefreshPage();
    }

    public bool IsChallengeComplete(int currentChallengeIndex)
    {
        m_vCompletedChallenge[currentChallengeIndex] = m_CurrentSponsorChallenges[currentChallengeIndex].y >= m_SponsorChallenges[m_CurrentSponsorChallenges[currentChallengeIndex].x].m_Quantity;
        return m_vCompletedChallenge[currentChallengeIndex];
    }

    public bool HasChallenges()
    {
        if (m_CurrentSponsorChallenges[0].x == m_CurrentSponsorChallenges[1].x)
            return false;
        else
            return true;
    }

    /// <summary>
    /// THe main function which makes the contribution from the ingame data towards the completion of the sponsor challenges
    /// This function checks through each challenge and collects data from the cRunData number, then checks if each challenge has been completed.
    /// </summary>
    /// <param name="bResetTotal"></param>
    /// <returns></returns>
    public bool GetRunChallengeData(bool bResetTotal = false)
    {
        // Slots 0 and 1 pointing at the same index mean no real set exists, as in an all-zero
        // default, so no progress is counted.
        if (!HasChallenges())
            return false;

        bool bIsComplete = false;

        for (int i = 0; i < m_CurrentSponsorChallenges.Length; i++)
        {
            // Skip any completed challenges
            if (IsChallengeComplete(i))
                continue;

            sSponsorChallenge challenge = m_SponsorChallenges[m_CurrentSponsorChallenges[i].x];
            switch (challenge.m_ChallengeType)
            {
                case eChallengeTypes.AVOID_TACKLES:
                    // Progress is capped at the quantity, so y never goes past it. Example: y 8
                    // plus 5 against quantity 10 gives 10.
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalAvoidTackleCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.TRUCK_UNDER_BARS:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalTruckedUnderBarCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.JUMP_OBSTACLES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalObstaclesJumpedCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.TOTAL_POINT_SCORE:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalScore, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.RUSH_YARDS:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + (int)Main.GameManager.m_RunData.m_fTotalRushedDistance, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.KNOCKOUT_DEFENDERS:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalKnockedOutDefenderCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.EARN_STARS:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalStarCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.SPIN_DODGE_TACKLES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalSpinDodgeTackleCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.JUKE_DODGE_TACKLES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalJukeDodgeTackleCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.JUMP_DODGE_TACKLES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalJumpDodgeTackleCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.ACTIVE_BEASTMODE:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalActivatedBeastmodeCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.SMASH_THROUGH_GATES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalGateSmashCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.SCORE_TOUCHDOWNS:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalTouchdownCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.BEAT_MOVING_DUMMIES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalMovingDummiesDodgedCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.BEAT_FALLING_DUMMIES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalFallingDummiesDodgedCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
                case eChallengeTypes.RUN_THROUGH_TIME_GATES:
                    m_CurrentSponsorChallenges[i].y = Mathf.Min(m_CurrentSponsorChallenges[i].y + Main.GameManager.m_RunData.m_nTotalTimeGatesPassedCount, m_SponsorChallenges[m_CurrentSponsorChallenges[i].x].m_Quantity);
                    break;
            }

            // Check if just completed
            if (IsChallengeComplete(i))
            {
                m_bDisplayAtNextRequest = true;
                if (Main.GameModeManager.m_eGameState == cGameModeManager.InGameState.Gameover)
                {
                    // Progress is saved here only at the end of a run, when a challenge has just
                    // completed.
                    Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);
                    Main.SponsorManager.m_SponsorProgressScreen.SetProgressData(i, true);

                    // The banner appears after 0.5 s. Update then shows it for 4 s before hiding
                    // it.
                    StartProgressBarIn(0.5f);
                }
            }
        }
        // Run totals are cleared after they are added, so the same run is not counted twice.
        // Passing true keeps them.
        if (!bResetTotal)
            Main.GameManager.m_RunData.ResetTotalChallengeData();
        // bIsComplete is never set, so this always returns false.
        return bIsComplete;
    }

    public eChallengeTypes GetChallengeType(int challengeNumber)
    {
        return m_SponsorChallenges[m_CurrentSponsorChallenges[challengeNumber - 1].x].m_ChallengeType;
    }

    // Progress Screen Page
    public void SponsorProgressTimer(bool active)
    {
        // This Timer makes the progress screen page show if something happens
        // In the case when an enabled challenge has been completed whilst not on the game progress screen

        if (active && !Main.SponsorManager.HasCompletedAllChallenges())
        {
            Main.UIManager.ShowPage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);
        }
        else
        {
            Main.UIManager.HidePage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);
        }
    }
    #endregion
    #region Challenges Refresh

    void Update()
    {
        // The in phase counts the delay down, then shows the page and hands over to the out phase.
        // The out phase hides the page when its own timer ends.
        if (m_bProgressBarIn)
        {
            if (m_fTimeUntilSponsorProgressHides > 0)
                m_fTimeUntilSponsorProgressHides -= Time.deltaTime;
            else
            {
                Main.UIManager.ShowPage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);
                m_bProgressBarIn = false;
                m_fTimeUntilSponsorProgressHides = 0.0f;
                StartProgressBarOut(4.0f);
            }
        }
        if (m_bProgressBarOut)
        {
            if (m_fTimeUntilSponsorProgressHides > 0)
                m_fTimeUntilSponsorProgressHides -= Time.deltaTime;
            else
            {
                Main.UIManager.HidePage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);
                m_bProgressBarOut = false;
                m_fTimeUntilSponsorProgressHides = 0.0f;
            }
        }
    }

    // Menu Mission Button
    public int GetChallengeClosestToComplete()
    {
        int[] challengeProgresses = new int[3];
        // A completed slot scores -1, so an unfinished one always ranks higher. Example: 30 of 40
        // gives 75.
        challengeProgresses[0] =
            m_CurrentSponsorChallenges[0].y < m_SponsorChallenges[m_CurrentSponsorChallenges[0].x].m_Quantity
            ? Mathf.FloorToInt((float)m_CurrentSponsorChallenges[0].y / m_SponsorChallenges[m_CurrentSponsorChallenges[0].x].m_Quantity * 100)
            : -1;
        challengeProgresses[1] =
            m_CurrentSponsorChallenges[1].y < m_SponsorChallenges[m_CurrentSponsorChallenges[1].x].m_Quantity
            ? Mathf.FloorToInt((float)m_CurrentSponsorChallenges[1].y / m_SponsorChallenges[m_CurrentSponsorChallenges[1].x].m_Quantity * 100)
            : -1;
        challengeProgresses[2] =
            m_CurrentSponsorChallenges[2].y < m_SponsorChallenges[m_CurrentSponsorChallenges[2].x].m_Quantity
            ? Mathf.FloorToInt((float)m_CurrentSponsorChallenges[2].y / m_SponsorChallenges[m_CurrentSponsorChallenges[2].x].m_Quantity * 100)
            : -1;

        // Ties go to the lowest slot. The random fallback cannot be reached, because the maximum
        // is always one of the three values.
        int max = Mathf.Max(challengeProgresses);
        if (max == challengeProgresses[0])
            return 0;
        else if (max == challengeProgresses[1])
            return 1;
        else if (max == challengeProgresses[2])
            return 2;
        return Random.Range(0, 3);
    }

    #endregion

    #region Challenge Data Accessor Functions
    /// <summary>
    /// These accessors take a one-based challenge number, while IsChallengeComplete and
    /// GetChallengeDescription take a zero-based index.
    /// </summary>
    public int GetChallengeQuantity(int challengeNumber)
    {
        return m_SponsorChallenges[m_CurrentSponsorChallenges[challengeNumber - 1].x].m_Quantity;
    }

    public float GetChallengeProgressNormalised(int challengeNumber)
    {
        // A quantity of zero gives infinity or NaN here.
        return (m_CurrentSponsorChallenges[challengeNumber - 1].y) / (float)(m_SponsorChallenges[m_CurrentSponsorChallenges[challengeNumber - 1].x].m_Quantity);
    }

    public float GetChallengeProgressQuantityRemaining(int challengeNumber)
    {
        return m_SponsorChallenges[m_CurrentSponsorChallenges[challengeNumber - 1].x].m_Quantity - m_CurrentSponsorChallenges[challengeNumber - 1].y;
    }

    public float GetChallengeLastSeenProgressNormalised(int challengeNumber)
    {
        return (m_CurrentSponsorChallenges[challengeNumber - 1].z) / (float)(m_SponsorChallenges[m_CurrentSponsorChallenges[challengeNumber - 1].x].m_Quantity);
    }

    public void StoreLastSeenValues()
    {
        for (int i = 0; i < m_CurrentSponsorChallenges.Length; i++)
        {
            m_CurrentSponsorChallenges[i].z = m_CurrentSponsorChallenges[i].y;
        }

        Main.SaveDataPlayer.SetSponsorChallenges(m_CurrentSponsorChallenges);
    }

    public bool CheckWaitingToBeCollected()
    {
        // This always returns false, whatever m_vWaitingToBeCollected holds.
        return false;
    }

    public int CheckChallengeWaitingCount()
    {
        int n = 0;
        for (int i = 0; i < m_vWaitingToBeCollected.Length; i++)
        {
            if (m_vWaitingToBeCollected[i])
                n++;
        }
        return n;
    }

    #endregion

    #region Scheduled Notifications
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            ScheduleNotifications();
        }
    }

    /// <summary>
    /// Called on pause
    /// </summary>
    public void ScheduleNotifications()
    {
        int numOfNotifications = m_Notifications.Length;
        if (numOfNotifications > 0)
        {
            // Get the time remaining on sponsor challenges
            int timeRemaining = (int)GetSponsorChallengeTimeRemaining();

            // Schedule at Sponsor Challenge Reset time, select a random notification
            int randomIndex = UnityEngine.Random.Range(0, numOfNotifications);

            // Get the title and content strings from each notification
            string title = ScriptLocalization.Get(m_Notifications[randomIndex].m_NotificationTitle);
            string content = ScriptLocalization.Get(m_Notifications[randomIndex].m_NotificationBody);

            Main.UserNotificationManager.ScheduleNotification(title, content, timeRemaining, false);
        }
    }
    #endregion
}
