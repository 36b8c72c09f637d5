/*
 * Builds the end-of-run result page when its object is enabled. It totals the run's score from the
 * game-mode manager's tracker, records the highscore, experience, stars and level unlocks in save
 * data, reports analytics and chooses which continue buttons to show. OnEnable does this work once
 * per play count, so enabling the page again in the same run only redoes the button lock and the
 * log line. Update then counts the shown score up from zero, and OnDisable releases the render
 * texture that SetupRenderTextureBackground fills with a single camera frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;

public class cResultScreen : MonoBehaviour, IAwake
{
    [SerializeField] private TextMeshProUGUI m_ScoreDisplayText;
    [SerializeField] private float m_fTallyUpDuration = 2.5f;

    [SerializeField] private TextMeshProUGUI[] m_BanerStageNumberText = new TextMeshProUGUI[0];
    /// <summary>
    /// Star slots in display order; slot i is lit when at least i+1 stars were won.
    /// </summary>
    [SerializeField] private cGoldStar[] m_GoldStars = new cGoldStar[0];
    /// <summary>
    /// Mixed components switched with the new-highscore flag; only TextMeshProUGUI, Animation and
    /// Image entries are acted on, and any other type is left untouched.
    /// </summary>
    [SerializeField] private Component[] m_HighscoreComponents = new Component[0];

    /// <summary>
    /// Sum of all score types for the last run, with the zone score multiplied; the target the
    /// tally counts toward.
    /// </summary>
    private int m_nScore = 0;
    /// <summary>
    /// Seconds left in the score tally; zero means no tally is running.
    /// </summary>
    private float m_fTallyUpTimer = 0.0f;

    /// <summary>
    /// Play count last processed; compared with the game-mode manager's count so the award and save
    /// steps in OnEnable run once per play.
    /// </summary>
    private int m_nPlayCount = 0;
    [HideInInspector] public int m_nStarsWon;
    [HideInInspector] public bool m_bAlreadyPassed;
    [HideInInspector] public bool m_bLevelCompletedFirstTime;

    [SerializeField] private GameObject m_NewHighscoreObject;

    [Space]
    public Button m_RetryButton;
    public Button m_ContinueCenterButton;
    public Button m_ContinueRightButton;
    public Button m_NextLevelButton;

    [Space]
    public TextMeshProUGUI m_TimeBonusScoreText;
    public TextMeshProUGUI m_JukeScoreText;
    public TextMeshProUGUI m_SpinScoreText;
    public TextMeshProUGUI m_TruckScoreText;
    public TextMeshProUGUI m_JumpScoreText;
    public TextMeshProUGUI m_ZoneScoreText;
    public TextMeshProUGUI m_BonusScoreZoneText;
    public TextMeshProUGUI m_ObstacleScoreText;
    public TextMeshProUGUI m_TotalScoreText;

    [System.Serializable]
    public class cGoldStar
    {
        public Image m_Sprite1;
        public Image m_Sprite2;
        public Animation m_Anim;
        public GameObject m_VFX;

        /// <summary>
        /// Turns the animation and both images on or off, but the effect object is only ever
        /// switched off here, never on.
        /// </summary>
        public void SetActive(bool active)
        {
            m_Anim.enabled = active;
            m_Sprite1.enabled = active;
            m_Sprite2.enabled = active;
            if (active == false) m_VFX.SetActive(active);
        }
    }

    [Space]
    [SerializeField] private RenderTexture m_RenderTexture;

    public void OnAwake()
    {
        Debug.Log("ResultScreen---OnAwake");

        Main.m_ResultScreen = this;
    }

    /// <summary>
    /// Flips the enabled flag of the four Button components and leaves their game objects active;
    /// which buttons are visible is set separately at the end of OnEnable.
    /// </summary>
    public void ActivateButtons(bool bActive) 
    {
        m_RetryButton.enabled = bActive;
        m_ContinueCenterButton.enabled = bActive;
        m_ContinueRightButton.enabled = bActive;
        m_NextLevelButton.enabled = bActive;
    }

    void OnEnable()
    {
        Debug.Log("ResultScreen---OnEnable");

        // if level up is expected, hide buttons until level up page appears
        if (Main.GameManager.m_LevelUpPopupPending)
        {
            ActivateButtons(false);
        }

        // skip if already done this time
        if (m_nPlayCount >= Main.GameModeManager.m_nPlayCount) return;
        // Storing the count before any work means a later enable with the same count returns at
        // the check above, so experience, stars and the completed-run counter are not added twice.
        m_nPlayCount = Main.GameModeManager.m_nPlayCount;

        // fade music back
        Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU); // on enable

        // force render the background
        Main.CameraManager.RenderResultTextureLate();

        bool won = Main.GameModeManager.m_bWon;

        // update stage number display
        {
            if (won)
            {
                int nCurrentLevelIndex = Main.LevelManager.m_iCurrentLevelIndex;
                int displayNumber = nCurrentLevelIndex + 1;

                string stageNumb = displayNumber.ToString("0");

                for (int i = 0; i < m_BanerStageNumberText.Length; i++) 
                {
                    m_BanerStageNumberText[i].SetText(stageNumb); 
                }
            }
        }
        
        // update score
        m_nScore = 0;

        // sum up the scores of all types
        cGameModeManager.sScoreTracker tracker = Main.GameModeManager.m_ScoreCountTracker;
        // Adds every score type from 0 up to COUNT-1, and only ZONE is scaled; e.g. zone 300 with
        // multiplier 2 plus 500 from the other types gives 1100.
        for (int i = 0; i < (int)cGameModeManager.eScoreType.COUNT; i++)
        {
            cGameModeManager.eScoreType scoreType = (cGameModeManager.eScoreType)i;
            if (scoreType == cGameModeManager.eScoreType.ZONE) 
            {
                m_nScore += tracker.GetScore(scoreType) * Main.GameModeManager.GetScoreMultiplier();
            }
            else
            {
                m_nScore += tracker.GetScore(scoreType);
            }
        }
        // The display starts at zero and Update counts it up to m_nScore.
        m_ScoreDisplayText.SetText("0");

        // see if this was the new highscore
        bool newHighscore = Main.SaveDataPlayer.TrySetHighscoreForLevel(Main.LevelManager.m_iCurrentLevelIndex, m_nScore);

        m_NewHighscoreObject.SetActive(newHighscore);

        if (newHighscore)
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.NEW_HIGH_SCORE);
        }

        // Keeps the flag true once it has been set; otherwise it takes this run's highscore
        // result.
        Main.GameModeManager.m_bRateMeNewPersonalBest = Main.GameModeManager.m_bRateMeNewPersonalBest ? true : newHighscore;

        // toggle highscore display components on/off
        for (int i = 0; i < m_HighscoreComponents.Length; i++)
        {
            Component c = m_HighscoreComponents[i];
            if (c is TextMeshProUGUI)
            {
                (c as TextMeshProUGUI).enabled = newHighscore;
            }
            else if (c is Animation)
            {
                (c as Animation).enabled = newHighscore;
            }
            else if (c is Image)
            {
                (c as Image).enabled = newHighscore;
            }
        }

        // A zero score skips the tally, the experience award, the resource event and the
        // experience save.
        if (m_nScore > 0)
        {
            m_fTallyUpTimer = m_fTallyUpDuration;

            Main.m_ExperienceManager.AddExperience(m_nScore, false);

            Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Fans", m_nScore, "Play", string.Format("Stage_{0}", Main.LevelManager.m_iCurrentLevelIndex + 1));

            Main.m_ExperienceManager.SaveToSaveData(false);
        }
        else
        {
            m_fTallyUpTimer = 0.0f;
        }

        // save data
        m_bAlreadyPassed = false;
        {
            // Read before this run's unlock is written further down, so the flag describes
            // progress as it stood before this result.
            int lockedLevelIndex = Main.SaveDataPlayer.GetLevelUnlockedIndex();

            // The last level counts as passed once the unlocked index has reached it and it holds
            // at least one star.
            if (lockedLevelIndex + 1 == cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS && Main.SaveDataPlayer.GetLevelStars(cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS - 1) > 0)
            {
                m_bAlreadyPassed = true;
            }
            else if (lockedLevelIndex > Main.LevelManager.m_iCurrentLevelIndex)
            {
                m_bAlreadyPassed = true;
            }
        }

        // Evaluated before this run's stars are saved, so its star checks see the stars stored
        // before the run.
        bool isEssential = IsMapScreenEssential();
        // A lost run earns no stars, which also keeps the progression log, the star saving and the
        // unlock steps below from running.
        m_nStarsWon = won ? Main.LevelManager.m_currentLevel.GetStarsForScore(m_nScore) : 0; 

        // log progression the first time the level is passed
        if (won && m_nStarsWon > 0 && Main.SaveDataPlayer.GetLevelStars(Main.LevelManager.m_iCurrentLevelIndex) == 0)
        {
            Main.AnalyticsManager.LogProgression(Main.LevelManager.m_iCurrentLevelIndex);
        }

        // toggle stars on/off by the number of stars won
        for (int i = 0; i < m_GoldStars.Length; i++)
        {
            // E.g. two stars won with three slots lights slots 0 and 1 and hides slot 2.
            m_GoldStars[i].SetActive(i + 1 <= m_nStarsWon);
        }

        if (won)
        {
            int nCurrentLevelIndex = Main.LevelManager.m_iCurrentLevelIndex;
            int savedStars = Main.SaveDataPlayer.GetLevelStars(nCurrentLevelIndex);
            // Only an improvement is saved, and only the difference is credited; e.g. 1 stored
            // star and 3 won adds 2 star points.
            if (m_nStarsWon > savedStars)
            {
                int diff = m_nStarsWon - savedStars;

                Main.SaveDataPlayer.SetLevelStars(nCurrentLevelIndex, m_nStarsWon);

                Main.m_TopBarScreen.AddStarPoints(diff, true);

                // update scroll display
                Main.m_LevelScrollMap.UpdateLevelStars(nCurrentLevelIndex, m_nStarsWon);

                // save the acquired stars
                Main.GameManager.m_RunData.AddStarCount(diff);
            }

            // Uses the stars stored before this run, so it is true only when the level had none
            // saved.
            m_bLevelCompletedFirstTime = savedStars == 0;

            // content unlocks
            int unlockedIndex = Main.SaveDataPlayer.GetLevelUnlockedIndex() + 1;
            int nextLevel = nCurrentLevelIndex + 1;
            // Reached only when the next level lies at or past the saved unlocked index; e.g.
            // unlocked index 4 and current level 4 gives next level 5, and 5 ≥ 5.
            if (nextLevel >= unlockedIndex)
            {
                int lockedLevelIndex = Main.SaveDataPlayer.GetLevelUnlockedIndex();
                int starsNeeded = Main.LevelManager.m_LevelList.m_Levels[lockedLevelIndex].m_nStarRequiredToProgress;
                int starsCollected = Main.SaveDataPlayer.GetStarsCollected();

                // The next level unlocks when the level at the unlocked index needs no stars or
                // the collected stars meet its requirement; otherwise the index stays as it was.
                if (starsNeeded > 0 && starsNeeded <= starsCollected)
                {
                    Main.SaveDataPlayer.SetLevelUnlockedIndex(nextLevel);
                }
                else if (starsNeeded <= 0)
                {
                    Main.SaveDataPlayer.SetLevelUnlockedIndex(nextLevel);
                }

                // analytics -- note that this will never fire if a level has no star requirement to unlock the next one...
                if (starsNeeded > 0)
                {
                    // Positive while stars are still missing, zero or negative once the
                    // requirement is met.
                    int diff = starsNeeded - starsCollected;
                    Main.AnalyticsManager.LogReachedBlockerLevel(nextLevel, diff);
                }
            }

            // rate me prompt conditions
            if (nCurrentLevelIndex < Main.LevelManager.m_iLevelCount - 1)
            {
                Main.GameModeManager.m_bRateMeReachedNewLevel = true;
            }
            // Set for level index 8 and every index after it.
            if (nCurrentLevelIndex >= 8)
            {
                Main.GameModeManager.m_bRateMeReachedLevel10 = true;
            }
        }

        // scoring popup
        UpdateScoreBreakdown();

        // show 2x next to zone if that was on
        if (Main.GameModeManager.HasCollectedx2Bonus)
        {
            m_BonusScoreZoneText.gameObject.SetActive(true);
        }
        else
        {
            m_BonusScoreZoneText.gameObject.SetActive(false);
        }

        // hide next level button if it's the last stage
        int nCurrentLvlIndex = Main.LevelManager.m_iCurrentLevelIndex;
        // Clamping keeps the index inside m_Levels; on the last level it equals the current index,
        // which makes hasNextLevel false.
        int nextLvlIndex  = Mathf.Clamp(nCurrentLvlIndex + 1, 0, Main.LevelManager.m_iLevelCount - 1);
        cLevelData nextLvl = Main.LevelManager.m_LevelList.m_Levels[nextLvlIndex];

        // check that it's not the last level
        bool hasNextLevel = nCurrentLvlIndex < nextLvlIndex;

        // hide the button if the map screen has to be shown
        bool showNextLevel = hasNextLevel && isEssential == false;

        // When a next level is offered, the next-level and centre continue buttons appear;
        // otherwise only the right continue button does.
        m_NextLevelButton.gameObject.SetActive(showNextLevel);
        m_ContinueCenterButton.gameObject.SetActive(showNextLevel);
        m_ContinueRightButton.gameObject.SetActive(!showNextLevel);

        // analytics
        {
            Main.AnalyticsManager.NewDesignEvent(string.Format("Gameplay:Success:Stage_{0}:{1}:{2}", nCurrentLvlIndex+1, m_nScore, m_nStarsWon));
        }

        // Run
        {
            Main.SaveDataStats.SetNumberOfCompletedRuns(Main.SaveDataStats.GetNumberOfCompletedRuns() + 1);
        }

        // The run's score goes on the leaderboard; the rate-me flags above may bring up the question.
        Main.SocialPlayerManager.SubmitScore("Main", m_nScore);
        Main.m_GenericPopupScreen.TryShowRateMePopup();

        // Saves after all the save-data changes above have been made.
        Main.SaveDataManager.SaveGame();
    }

    void OnDisable()
    {
        Debug.Log("ResultScreen---Ondisable");
        // Frees the texture's contents and GPU memory while the page is hidden; Unity recreates it
        // the next time something renders into it.
        m_RenderTexture.DiscardContents();
        
        m_RenderTexture.Release();
    }

    /// <summary>
    /// Returns true at the first condition that calls for the map screen. These are the
    /// character-select level, a star-gated level where this or the next level has no stars, a
    /// reward level not yet passed, a tier requirement above the player's tiers, or an ability
    /// unlocking at the next level number. Because of clamping, the last level checks itself as its
    /// own next level.
    /// </summary>
    private bool IsMapScreenEssential() 
    {
        int nCurrentLevelIndex = Main.LevelManager.m_iCurrentLevelIndex;
        int nCurrentLevelNumber = nCurrentLevelIndex + 1;

        int nextLevelIndex = Mathf.Clamp(nCurrentLevelIndex + 1, 0, Main.LevelManager.m_iLevelCount - 1);
        int nextLevelNumber = nextLevelIndex + 1;

        // book car character select
        if (nCurrentLevelNumber == Main.LevelManager.m_CharacterSelectLevel)
        {
            return true;
        }

        // already passed level conditions
        if (Main.LevelManager.m_currentLevel.m_nStarRequiredToProgress > 0) 
        {
            bool passedThisLevel = Main.SaveDataPlayer.GetLevelStars(nCurrentLevelIndex) > 0;
            bool passedNextLevel = Main.SaveDataPlayer.GetLevelStars(nextLevelIndex) > 0;
            if (!passedThisLevel || !passedNextLevel)
            {
                return true;
            }
        }

        // level to complete
        if (Main.LevelManager.m_currentLevel.m_RewardBeastPoints > 0) 
        {
            bool passedThisLevel = Main.SaveDataPlayer.GetLevelStars(nCurrentLevelIndex) > 0;
            if (!passedThisLevel)
            {
                return true;
            }
        }

        cLevelData nextLevel = Main.LevelManager.m_LevelList.m_Levels[nextLevelIndex];
        cTraitsUpgradeData upgrades = Main.PlayerManager.m_TraitUpgradeData;

        // character upgrade conditions
        if (nextLevel.m_nMinJumpTierRequired > Mathf.Max(0, upgrades.m_nJumpTier))
        {
            return true;
        }
        if (nextLevel.m_nMinBeastModeTierRequired > Mathf.Max(0, upgrades.m_nBeastModeTier))
        {
            return true;
        }
        if (nextLevel.m_nMinTruckTierRequired > Mathf.Max(0, upgrades.m_nTruckTier))
        {
            return true;
        }

        // character unlocks
        if (upgrades.m_nBeastModeUnlockLevel == nextLevelNumber)
        {
            return true;
        }
        if (upgrades.m_nTruckUnlockLevel == nextLevelNumber)
        {
            return true;
        }
        if (upgrades.m_nJumpUnlockLevel == nextLevelNumber)
        {
            return true;
        }
        if (upgrades.m_nSpinUnlockLevel == nextLevelNumber)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the replay and tap-to-skip pages on every frame the result page is up, then advances
    /// the score tally.
    /// </summary>
    void Update()
    {
        // hide replay button
        if (Main.UIManager.IsPageActive(cPage.ePage.REPLAY_SCREEN))
        {
            Main.UIManager.HidePage(cPage.ePage.REPLAY_SCREEN);
        }
        if (Main.UIManager.IsPageActive(cPage.ePage.TAP_TO_SKIP_SCREEN))
        {
            Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
        }

        {
            if (m_fTallyUpTimer > 0.0f)
            {
                m_fTallyUpTimer = Mathf.Max(0.0f, m_fTallyUpTimer - Time.deltaTime);

                // E.g. a duration of 2.5 with 1.25 s left gives 0.5, and SmoothStep then shows 500
                // of a 1000 score; the count eases in and out and ends exactly on the score.
                float percent = Mathf.Clamp01(1 - (m_fTallyUpTimer / m_fTallyUpDuration));
                int currentScore = (int)Mathf.SmoothStep(0, m_nScore, percent);
                m_ScoreDisplayText.SetText(currentScore.ToString());

                if (m_fTallyUpTimer <= 0.0f) 
                {
                    // Runs once, on the frame the tally reaches zero.
                    Main.m_ExperienceManager.UpdateSubscribedDisplays(false);
                }
            }
        }
    }

    /// <summary>
    /// Renders a single frame from the main camera into m_RenderTexture with skybox clearing, then
    /// restores the camera's clear flags and sends its output back to the screen.
    /// </summary>
    public void SetupRenderTextureBackground()
    {
        Camera camera = Main.CameraManager.m_CameraComponent;
        CameraClearFlags flags = camera.clearFlags;
        camera.clearFlags = CameraClearFlags.Skybox;
        camera.targetTexture = m_RenderTexture;
        camera.Render();

        camera.clearFlags = flags;
        camera.targetTexture = null;
    }

    /// <summary>
    /// Fills the breakdown labels from the same tracker as the total. Truck adds both truck types
    /// and zone is multiplied as in OnEnable. The time bonus shows the achieved score over the
    /// first bonus's score, or a dash when the level has none.
    /// </summary>
    private void UpdateScoreBreakdown() 
    {
        // timer bonus
        bool hasBonus = Main.LevelManager.m_currentLevel.m_TimeBonusses != null && Main.LevelManager.m_currentLevel.m_TimeBonusses.Count > 0;
        
        if (hasBonus)
        {
            int totalTimeBonus = Main.LevelManager.m_currentLevel.m_TimeBonusses[0].m_nScore;
            int achievedTimeBonus = Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.TIME_BONUS);
            m_TimeBonusScoreText.SetText(string.Format("{0}/{1}", achievedTimeBonus, totalTimeBonus));
        }
        else
        {
            m_TimeBonusScoreText.SetText("-");
        }

        // juke
        m_JukeScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.JUKE)));

        // spin
        m_SpinScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.SPIN)));

        // truck
        m_TruckScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.TRUCK) + Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.TRUCK_IN_BEASTMODE)));

        // jump
        m_JumpScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.JUMP))); 

        // zone
        m_ZoneScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.ZONE) * Main.GameModeManager.GetScoreMultiplier()));

        // obstacle bonus
        m_ObstacleScoreText.SetText(string.Format("{0}", Main.GameModeManager.m_ScoreCountTracker.GetScore(cGameModeManager.eScoreType.OBSTACLE_SUCCESS)));

        // total score
        m_TotalScoreText.SetText(string.Format("{0}", m_nScore));
    }
}
