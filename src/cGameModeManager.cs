/*
 * Runs one play-through of a level as a state machine over InGameState. SetupGame tears down and
 * rebuilds the scene, then SetState walks Intro, FTUE, Countdown and Gameplay, and
 * TriggerTouchdown or TriggerOutOfBounds moves play into Gameover. Update drives the timed parts
 * of those states: the level time limit in Gameplay, the fireworks, fade and exit delays in
 * Gameover, and the skip check in Replay. Score is kept as a raw total, a multiplier applied only
 * when read, and per-type sums and counts in sScoreTracker; a checkpoint copy of these, plus the
 * remaining time, is what a revive restores. The EndGame methods close the run and pick the next
 * game-manager state from the win flag and the level data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Ft.Common;

public class cGameModeManager : MonoBehaviour
{
	/// <summary>
	/// Delay before the fireworks are switched on after a win; it only counts down while the
	/// game-over timer is still positive and m_bWon is set.
	/// </summary>
	private float m_fFireworksTimer;
    /// <summary>
    /// Time left before the fade-to-black after a win; the game-over timer does not start running
    /// until this reaches zero.
    /// </summary>
    private float m_fCameraCutTimer;
    /// <summary>
    /// Time left in Gameover before moving on; once it reaches zero or below, the guard in Update
    /// stops the transition from running again.
    /// </summary>
    private float m_fGameOverTimer;
  
    /// <summary>
    /// Set by TriggerPlayerDied and cleared in SetupGame and on entering results; on a loss it
    /// picks Replay over going straight to LEVEL_COMPLETE, and in Gameover it picks the replay
    /// camera.
    /// </summary>
    public bool m_bNeedsReplay;
    
    /// <summary>
    /// States in the order SetState walks them; FTUE may jump straight to Countdown, and a lost
    /// Gameover leads either to Replay then results or straight to LEVEL_COMPLETE.
    /// </summary>
    public enum InGameState
    {
        LevelCreation = 0,
        Intro = 1,
        FTUE = 2,
        Countdown = 3,
        Gameplay = 4,
        Replay = 5,
        Gameover = 6,
        results = 7
    }

    [Header("===== GAME STATES =====")]
    public float m_fGameLostDelay = 3f;
    public float m_fCameraCutDelay = 8f;
    public float m_fGameWonDelay = 4f;
    public float m_fFireworksDelay = 0.5f;

    [Space]
    public float m_fCountdownStartDelay = 4f;
    public float m_fCountdownTimeScale = 1.5f;


    [Header("===== SCORING =====")]
    public cExperienceRewards m_ExpRewards;

    /// <summary>
    /// COUNT must stay last because it sizes the tracker arrays; AddScore skips it and NOT_SET, so
    /// neither is ever tallied.
    /// </summary>
    public enum eScoreType
    {
        NOT_SET,

        TOUCHDOWN,
        JUKE,
        SPIN,
        TRUCK,
        JUMP,
        ZONE,
        TIME_BONUS,
		SHOWBOAT,
        OBSTACLE_SUCCESS,
        BONUS_OBSTACLE,
        TRUCK_OBSTACLE,
        JUMP_OBSTACLE,
		TRUCK_IN_BEASTMODE,

        COUNT
    }

    /// <summary>
    /// Keeps, per score type, the summed points and the number of awards. Being a struct holding
    /// arrays, a plain copy shares the arrays, so GetDeepCopy is used wherever a snapshot must not
    /// change with later scoring.
    /// </summary>
    public struct sScoreTracker
    {
        public int[] m_Scores;
        public int[] m_ScoreCounters;

        /// <summary>
        /// Must run before any other member: a default-constructed tracker has null arrays.
        /// </summary>
        public void Initialize()
        {
            m_Scores = new int[(int)eScoreType.COUNT];
            m_ScoreCounters = new int[(int)eScoreType.COUNT];
        }

        public int GetScore(eScoreType type)
        {
            return m_Scores[(int)type];
        }

        public int GetScoreCount(eScoreType type)
        {
            return m_ScoreCounters[(int)type];
        }

        /// <summary>
        /// Example: two JUKE awards of 100 leave GetScore(JUKE) at 200 and GetScoreCount(JUKE) at
        /// 2.
        /// </summary>
        public void AddToCounter(eScoreType type, int score)
        {
            m_Scores[(int)type] += score;
            ++m_ScoreCounters[(int)type];
        }

        /// <summary>
        /// Zeroes in place and keeps the same arrays, so any tracker sharing them through a plain
        /// copy is zeroed too.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < m_Scores.Length; ++i)
            {
                m_Scores[i] = 0;
                m_ScoreCounters[i] = 0;
            }
        }

        /// <summary>
        /// Builds new arrays and copies element by element, so the result shares nothing with this
        /// tracker.
        /// </summary>
        public sScoreTracker GetDeepCopy()
        {
            sScoreTracker output = new sScoreTracker();
            output.Initialize();

            for (int i = 0; i < m_Scores.Length; ++i)
            {
                output.m_Scores[i] = m_Scores[i];
                output.m_ScoreCounters[i] = m_ScoreCounters[i];
            }

            return output;
        }
    }

    /// <summary>
    /// Raw sum of every AddScore call; the multiplier is applied only in GetMultipliedScore.
    /// </summary>
    private int m_nScore;
    private int m_nScoreMultiplier = 1;

    /// <summary>
    /// Live tally for the current run; its arrays are built in Awake.
    /// </summary>
    public sScoreTracker m_ScoreCountTracker = new sScoreTracker();
    /// <summary>
    /// Snapshot restored on revive; it only gets arrays when SetupGame assigns it a deep copy on a
    /// fresh run.
    /// </summary>
    public sScoreTracker m_CheckpointScoreCountTrackerMem = new sScoreTracker();

    public Action OnScoreChange;

    /// <summary>
    /// Level time remaining; it counts down only in Gameplay, and a value of zero or less means no
    /// time-out fires.
    /// </summary>
    public float m_fCountdownTimer;

	/// <summary>
	/// Seconds spent in Gameplay; reset on entering Intro and Gameplay and read for the touchdown
	/// time bonus.
	/// </summary>
	private float m_fGameTimer = 0.0f;

	[Header("===== EFFECTS =====")]
	public GameObject m_FireworksPrefab;
	private GameObject m_Fireworks;


    [Header("===== CHEERLEADERS =====")]
    public GameObject m_CheerleadersPrefab;
    private GameObject m_Cheerleaders;


    [HideInInspector]
    public List<cEnemyAI> m_EnemyList = new List<cEnemyAI>();

    public int m_ObstaclePassScore = 150;
    public int m_ObstaclePassBonusScore = 600;

    [HideInInspector]
    public string m_DeathReason = "Unknown";

    public bool HasCollectedx2Bonus;

    /// <summary>
    /// Incremented once per StartGame that has a pawn, and written to GamesPlayedLastSession; it is
    /// never read back here.
    /// </summary>
    public int m_nPlayCount
    {
        get;
        private set;
    }

    public bool m_bWon
    {
        get;
        private set;
    }

    public InGameState m_eGameState
    {
        get;
        private set;
    }

    public InGameState m_ePreviousGameState
    {
        get;
        private set;
    }

    /// <summary>
    /// Checkpoint score, multiplier, tracker and m_fCheckpointTimer are restored together when
    /// m_bReviveInSetupGame is set; SetupGame resets them on a fresh run.
    /// </summary>
    public int m_nCheckpointScoreMem
    {
        get;
        set;
    }

    public int m_nCheckpointScoreMultiplierMem
    {
        get;
        set;
    }

    public bool m_bPostLeaderboardToMap
    {
        get;
        private set;
    }

    /// <summary>
    /// Read and cleared by SetupGame, so it only affects the next setup.
    /// </summary>
    public bool m_bReviveInSetupGame
    {
        get;
        set;
    }

    [HideInInspector]
    public bool m_bRateMeReachedLevel10;
    [HideInInspector]
    public bool m_bRateMeReachedNewLevel;
    [HideInInspector]
    public bool m_bRateMeNewPersonalBest;
    [HideInInspector]
    public bool m_bRateMeUnlockedNewTrait;
    [HideInInspector]
    public bool m_bRateMeFameLeveledUp;

    /// <summary>
    /// Set by StartGameCoroutine and cleared at the end of StartGame; while it is set, Intro skips
    /// the level-number sound and FTUE is skipped.
    /// </summary>
    public bool m_bStartFromRetry = false;

    /// <summary>
    /// Reset on every SetState; Replay uses it to ignore touches for the first half second.
    /// </summary>
    private float m_fTimeInState = 0.0f;

    public bool m_bNarrativeWaiting = false;

    /// <summary>
    /// Time limit a revive resumes with; a fresh run sets it to the level's full limit.
    /// </summary>
    public float m_fCheckpointTimer;
	
    /// <summary>
    /// Kept between calls to ShowAdmobs so the previous handles can be disposed before new ones are
    /// made.
    /// </summary>
    public AndroidJavaClass GJC;

    public AndroidJavaObject GJO;

    private void Awake()
    {
        // Registers itself in Main, so other managers and this class's own EndGame checks reach it
        // through Main.GameModeManager.
        Main.GameModeManager = this;

        m_ScoreCountTracker = new sScoreTracker();
        // Only the live tracker is initialized here; the checkpoint tracker gets its arrays in
        // SetupGame.
        m_ScoreCountTracker.Initialize();

        m_ePreviousGameState = InGameState.LevelCreation;
        m_eGameState = InGameState.LevelCreation;
    }

    public void StartGameCoroutine()
    {
        // Set before SetupGame starts, so the Intro and FTUE states that SetupGame later reaches
        // see a retry.
        m_bStartFromRetry = true;
		Main.GameManager.RetryLevel (true, false);
        StartCoroutine(SetupGame());
    }

    private void Update()
    {
        // Counted in every state, including the ones the switch below ignores.
        m_fTimeInState += Time.deltaTime;

        switch (m_eGameState)
        {
            case InGameState.Intro:
                break;

            case InGameState.Gameplay:
				m_fGameTimer += Time.deltaTime;
                // The guard makes the time-out fire on one frame only, because once the timer
                // crosses zero it is never positive again. Example: with 0.01 left and a 0.016
                // frame, the timer becomes -0.006, the sounds and OUT_OF_BOUNDS fire once, and
                // later frames skip this block.
                if (m_fCountdownTimer > 0)
                {                
                    m_fCountdownTimer -= Time.deltaTime;

                    if (m_fCountdownTimer <= 0)
                    {
                        Main.AudioManager.TryPlaySound(cAudioManager.eSound.GAME_OVER);
                        Main.AudioManager.TryPlaySound(cAudioManager.eSound.REDZONE);
                        Main.AudioManager.TryPlaySound(cAudioManager.eSound.INCORRECTDODGE_STING);
                        Main.AudioManager.GetCharacterIncorrectDodgeSound();
                        Main.PlayerManager.m_CharacterPawn.SetState(cPawn.eState.OUT_OF_BOUNDS);

                        // The stage number is 1-based, so index 0 is logged as Stage_1; the score
                        // logged is the raw total, not the multiplied one.
                        Main.AnalyticsManager.NewDesignEvent(string.Format("Gameplay:Death:Stage_{0}:{1}:OutOfTime",
                            Main.LevelManager.m_iCurrentLevelIndex + 1, GetScore()));

                        m_DeathReason = "Time";
                    }
                }
                break;

            case InGameState.Gameover:

                // Each branch lets this timer reach zero or below when it fires, so the guard
                // starts the end-of-game transition only once.
                if (m_fGameOverTimer > 0)
                {
                    // Won timeline with the default delays: fireworks at 0.5 s; the fade at 8 s,
                    // or earlier if the pawn finished its touchdown or lies dead; then
                    // LEVEL_COMPLETE 4 s after the fade, so about 12 s at most.
                    if (m_bWon)
                    {
                        if (m_fFireworksTimer > 0)
                        {
                            m_fFireworksTimer -= Time.deltaTime;
                            if (m_fFireworksTimer <= 0)
                            {
                                // Switching an already-active instance off first makes it go
                                // through a fresh enable every time.
                                if (m_Fireworks.gameObject.activeSelf)
                                {
                                    m_Fireworks.gameObject.SetActive(false);
                                }
                                m_Fireworks.gameObject.SetActive(true);
                            }
                        }


                        if (m_fCameraCutTimer > 0)
                        {
                            m_fCameraCutTimer -= Time.deltaTime;

                            if (m_fCameraCutTimer <= 0 || Main.PlayerManager.m_CharacterPawn.m_bFinsihedTouchDown || Main.PlayerManager.m_CharacterPawn.m_bDeadAndStationary)
                            {
                                Main.UIManager.ShowPage(cPage.ePage.FADE_TO_BLACK_SCREEN);

                                // Zeroing the timer sends later frames to the else branch, so the
                                // game-over countdown only starts after the fade has been shown.
                                m_fCameraCutTimer = 0;
                            }
                        }
                        else
                        {
                            m_fGameOverTimer -= Time.deltaTime;
                            if (m_fGameOverTimer <= 0)
                            {
                                Main.GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
                            }
                        }
                    }
                    else
                    {
                        m_fGameOverTimer -= Time.deltaTime;
                        // On a loss the wait ends early once the pawn is dead and stationary,
                        // instead of running the full m_fGameLostDelay (3 s by default).
                        if (m_fGameOverTimer <= 0 || Main.PlayerManager.m_CharacterPawn.m_bDeadAndStationary)
                        {
                            if (m_bNeedsReplay)
                            {
                                SetState(InGameState.Replay);
                                Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
                            }
                            else
                            {
                                Main.GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
                            }
                            m_fGameOverTimer = 0;
                        }
                    }
                }

                break;

            case InGameState.Replay:

                // Touches in the first 0.5 s after entering Replay do not end it, since SetState
                // resets m_fTimeInState.
                if (m_fTimeInState > 0.5f)
                {
                    if (Main.ReplayManager.IsComplete() || Input.touchCount > 0)
                    {
                        if (Main.UIManager.IsPageActive(cPage.ePage.TAP_TO_SKIP_SCREEN))
                        {
                            Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
                        }
                        // Entering results starts LEVEL_COMPLETE and clears m_bNeedsReplay.
                        SetState(InGameState.results);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Coroutine that rebuilds the level scene and resumes once level creation has finished; it
    /// ends by entering Intro and starting the PLAYING game state, so it must be run with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator SetupGame()
    {
        m_bWon = false;
        m_bNeedsReplay = false;

        // Restore data needed in the revive case.
        if (m_bReviveInSetupGame)
        {
            m_bReviveInSetupGame = false;
            
            // On a revive, the score, multiplier, per-type tally and remaining time return to
            // their checkpoint values, and one pip is added to the energy manager.
            m_nScore = m_nCheckpointScoreMem;
            m_nScoreMultiplier = m_nCheckpointScoreMultiplierMem;
            // A deep copy keeps the saved checkpoint unchanged if this life scores and then
            // revives again.
            m_ScoreCountTracker = m_CheckpointScoreCountTrackerMem.GetDeepCopy();
            m_fCountdownTimer = m_fCheckpointTimer;

            Main.m_EnergyManager.AddPips(1);
        }
        else
        {
            m_nScore = 0;
            m_nScoreMultiplier = 1;
            // Reset zeroes the existing arrays in place; GetDeepCopy then takes a separate
            // snapshot for the checkpoint.
            m_ScoreCountTracker.Reset();
            // A fresh run starts its checkpoint at the level start: no score, multiplier 1 and the
            // full level limit. The Intro state later copies the time into the live countdown.
            m_nCheckpointScoreMem = 0;
            m_nCheckpointScoreMultiplierMem = 1;
            m_CheckpointScoreCountTrackerMem = m_ScoreCountTracker.GetDeepCopy();
            m_fCheckpointTimer = Main.LevelManager.m_currentLevel.m_fTimeLimit;
            m_fCountdownTimer = m_fCheckpointTimer;
        }


        // Listeners hear about the restored or zeroed score before anything else is built.
        TriggerOnScoreChangeSafe();

        // Everything left from the previous run is destroyed before fresh instances are made: the
        // player holder, objects tagged RemoveOnLevelStart, the cheerleaders and the fireworks.
        Destroy(Main.PlayerManager.m_CharacterHolder);

        foreach( GameObject destroyGo in GameObject.FindGameObjectsWithTag("RemoveOnLevelStart") )
		{
			Destroy( destroyGo );
		}


		Destroy (m_Cheerleaders);

       

        Destroy(m_Fireworks);
        // Fresh instances start inactive; the won Gameover timer switches the fireworks on, and
        // TriggerCheerleaders switches the cheerleaders on.
        m_Fireworks = Instantiate(m_FireworksPrefab);
        if (m_Fireworks.gameObject.activeSelf)
        {
            m_Fireworks.gameObject.SetActive(false);
        }

        m_Cheerleaders = Instantiate(m_CheerleadersPrefab);

        if (m_Cheerleaders.gameObject.activeSelf)
        {
            m_Cheerleaders.gameObject.SetActive(false);
        }
		Main.PlayerManager.SpawnPlayer();

		Main.m_GameplayScreenCountDown.SetCountdownState( cCountDown.eState.OFF );

        // Puts the camera back into a known start: a 60-degree field of view, the start anchor, a
        // zeroed holder and rotation, and intro mode tracking the new pawn.
        Main.CameraManager.m_Camera.fieldOfView = 60;
		Main.CameraManager.TeleportToGameplayStartAnchor();
		

		Main.CameraManager.SetTrackTarget( Main.PlayerManager.m_CharacterPawn );
		Main.CameraManager.SetCameraMode( cCameraManager.eCameraMode.IntroCamera );

        Main.CameraManager.m_Animator.enabled = true;
		Main.CameraManager.m_CameraHolder.transform.position = Vector3.zero;
        Main.CameraManager.m_fLastRotation = 0;
        Main.CameraManager.transform.position = Vector3.zero;
        Main.CameraManager.transform.localEulerAngles = Vector3.zero;
        Main.CameraManager.m_Camera.enabled = true;

		Main.UIManager.HidePage( cPage.ePage.GAMEPLAY_SCREEN );

        Main.SponsorManager.m_SponsorProgressScreen.SetProgressData(Main.SponsorManager.GetChallengeClosestToComplete(), false);

		// Level features are built by a separate coroutine; the wait below polls IsCreatingLevel
		// each frame until it returns false.
		StartCoroutine( Main.LevelManager.CreateLevelFeatures() );

        // Cleared before the wait, so enemies that register while the level is built stay in the
        // list.
        m_EnemyList.Clear();

        yield return new WaitWhile(Main.LevelManager.IsCreatingLevel);

        // The FTUE camera and effects are made only after the level has finished building.
        Main.LevelManager.CreateFTUECamera();
		Main.LevelManager.CreateEffects();

        // Intro copies m_fCheckpointTimer into the countdown and resets the game timer.
        SetState(InGameState.Intro);

		Main.GameManager.StartState ( cGameManager.eState.PLAYING );

        Main.UIManager.ShowPage(cPage.ePage.EFFECTS_SCREEN);
    }

    /// <summary>
    /// Absent enemies are ignored, so a second call for the same enemy has no effect.
    /// </summary>
    public void RemoveAIFromToDodgeList(cEnemyAI enemy)
    {
        if (m_EnemyList.Contains(enemy))
        {
            m_EnemyList.Remove(enemy);
        }
    }

    public void RegisterEnemy(cEnemyAI enemy)
    {
        if (!m_EnemyList.Contains(enemy))
        {
            m_EnemyList.Add(enemy);
        }
    }

    /// <summary>
    /// Reached from SetState(Countdown). ShowAdmobs runs first, even when no pawn exists;
    /// everything else requires the pawn.
    /// </summary>
    public void StartGame()
    {
        Debug.Log("GameModeManager-StartGame");
       ShowAdmobs();
        if (Main.PlayerManager.m_CharacterPawn != null)
        {
            if (Main.UIManager.IsPageActive(cPage.ePage.TAP_TO_SKIP_SCREEN))
            {
                Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
            }
            
            HasCollectedx2Bonus = false;

            m_nPlayCount += 1;
            Main.SaveDataPlayer.GamesPlayedLastSession = m_nPlayCount;

             // Logs the 1-based stage number, as in the time-out event.
             Main.AnalyticsManager.NewDesignEvent(string.Format("Gameplay:Start:Stage_{0}", Main.LevelManager.m_iCurrentLevelIndex + 1));

            Main.SaveDataPlayer.IncreaseAttemptCount(Main.LevelManager.m_iCurrentLevelIndex);
            Main.AudioManager.GetCrowdCheerSound();

            Main.CameraManager.SetTrackTarget(Main.PlayerManager.m_CharacterPawn);

            Main.UIManager.HidePage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);

            Main.PlayerManager.m_CharacterPawn.SetState(cPawn.eState.INTRO);

			// The countdown screen takes this manager's start delay and time scale before it
			// starts.
			Main.m_GameplayScreenCountDown.m_fStartDelay = m_fCountdownStartDelay;
			Main.m_GameplayScreenCountDown.m_fTimeScale = m_fCountdownTimeScale;

			Main.m_GameplayScreenCountDown.StartCountDown();

			// The sponsor progress bar is scheduled only while some challenge is still open.
			if( !Main.SponsorManager.HasCompletedAllChallenges() )
				Main.SponsorManager.StartProgressBarIn( 1.0f );


            // Cleared last, after Intro and FTUE have already read it for this run.
            m_bStartFromRetry = false;
        }
    }

	/// <summary>
	/// Closes the run toward the map: stops the replay and countdown, removes the player and
	/// chooses the next game-manager state.
	/// </summary>
	public void EndGameToLevelSelect()
    {
        Main.ReplayManager.StopReplay();
        Main.m_GameplayScreenCountDown.SetCountdownState(cCountDown.eState.OFF);
        Main.GameManager.RetryLevel(false, false);
        Destroy(Main.PlayerManager.m_CharacterHolder);

        Main.GameManager.BackFromGameScene();

        cLevelData levelData = Main.LevelManager.m_currentLevel;

        Main.AudioManager.ChangeAmbient(cAudioManager.eAmbient.NOT_SET, 0f, cAudioManager.eAmbientTransitionType.FADE_IN_OUT);
        Main.GameManager.CheckIfGameHasBeenCompleted();

        // Differs from EndGameToNextLevel only in this flag, the missing level-index step and the
        // final fallback state.
        m_bPostLeaderboardToMap = true;

        // The leaderboard shows only when all three hold: the level was won or completed on an
        // earlier try, it has a leaderboard or result dialogue, and the game's completion is not
        // saved yet. Otherwise a beaten game goes to YOU_WON_THE_GAME and anything else goes to
        // level select.
        bool hasCompletedLevel = Main.GameModeManager.m_bWon || Main.GameManager.m_bLevelCompletedAndRetried;
        bool hasLeaderboardOrDialogue = (levelData.m_bShowLeaderboard || levelData.m_ResultDialogue != null);
        bool hasNotTriggeredOutro = !Main.SaveDataStats.GetHasCompletedTheGame();

        if (hasCompletedLevel && hasLeaderboardOrDialogue && hasNotTriggeredOutro)
        {
            Main.GameManager.StartState(cGameManager.eState.LEADERBOARD);
        }
        else if (Main.GameManager.m_GameBeaten)
        {
            Main.GameManager.StartState(cGameManager.eState.YOU_WON_THE_GAME);
        }
        else
        {
            Main.UIManager.HidePage(cPage.ePage.GAMEPLAY_SCREEN);
            Main.GameManager.StartState(cGameManager.eState.LEVEL_SELECT);
        }
		
		Main.UIManager.HidePage(cPage.ePage.EFFECTS_SCREEN);
    }

    public void EndGameToNextLevel()
    {
        Main.ReplayManager.StopReplay();
        Main.m_GameplayScreenCountDown.SetCountdownState(cCountDown.eState.OFF);
        Main.GameManager.RetryLevel(false, false);

        Destroy(Main.PlayerManager.m_CharacterHolder);
        Main.GameManager.BackFromGameScene();
        Main.GameManager.CheckIfGameHasBeenCompleted();

        // The level just finished: its leaderboard and story come before the next level loads.
        cLevelData levelData = Main.LevelManager.m_currentLevel;
        // The index advances before the next state is chosen, so both the leaderboard path and
        // LEVEL_LOADING start from the next level.
        Main.LevelManager.IncreamentLevelIndex();

        Main.AudioManager.ChangeAmbient(cAudioManager.eAmbient.NOT_SET, 0f, cAudioManager.eAmbientTransitionType.FADE_IN_OUT);

        m_bPostLeaderboardToMap = false;

        bool hasCompletedLevel = Main.GameModeManager.m_bWon || Main.GameManager.m_bLevelCompletedAndRetried;
        bool hasLeaderboardOrDialogue = (levelData.m_bShowLeaderboard || levelData.m_ResultDialogue != null);
        bool hasNotTriggeredOutro = !Main.SaveDataStats.GetHasCompletedTheGame();

        if (hasCompletedLevel && hasLeaderboardOrDialogue && hasNotTriggeredOutro)
        {
            Main.GameManager.StartState(cGameManager.eState.LEADERBOARD);
        }
        else if (Main.GameManager.m_GameBeaten)
        {
            Main.GameManager.StartState(cGameManager.eState.YOU_WON_THE_GAME);
        }
        else
        {
            // The fallback loads the next level instead of returning to level select.
            Main.GameManager.StartState(cGameManager.eState.LEVEL_LOADING);
        }
        
		Main.UIManager.HidePage(cPage.ePage.EFFECTS_SCREEN);
    }

    public bool IsInGame()
    {
        // Countdown counts as in-game; Intro and FTUE do not.
        return m_eGameState == InGameState.Countdown || m_eGameState == InGameState.Gameplay;
    }

    public bool CanCollectScoreZone()
    {
        // && binds tighter than ||, so this is the same rule as CanCollectCheckpointZone: true
        // during Gameplay, or after a win while the end-of-game timers run.
        return m_eGameState == InGameState.Gameover && m_bWon
            || m_eGameState == InGameState.Gameplay;
    }

    public bool CanCollectCheckpointZone()
    {
        return (m_eGameState == InGameState.Gameover && m_bWon)
            || (m_eGameState == InGameState.Gameplay);
    }

    /// <summary>
    /// The replay flag is set even when the state check in TriggerOutOfBounds ignores the call.
    /// </summary>
    public void TriggerPlayerDied()
    {
        m_bNeedsReplay = true;
        TriggerOutOfBounds();
    }

    /// <summary>
    /// Acts only in Gameplay, so a second call, or a death after a touchdown, changes nothing.
    /// </summary>
    public void TriggerOutOfBounds()
    {
        if (m_eGameState == InGameState.Gameplay)
        {
            SetState(InGameState.Gameover);
            m_bWon = false;
            m_fGameOverTimer = m_fGameLostDelay;
        }
    }

    public void TriggerTouchdown()
    {
        if (m_eGameState == InGameState.Gameplay)
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.STAGE_COMPLETE);
            m_bWon = true;
            // Counted before SetState(Gameover), where the sponsor challenges take this run's totals.
            Main.GameManager.m_RunData.AddTouchdown();
            SetState(InGameState.Gameover);
            m_fGameOverTimer = m_fGameWonDelay;
            m_fCameraCutTimer = m_fCameraCutDelay;
            m_fFireworksTimer = m_fFireworksDelay;
            // The game timer has stopped growing now that the state is Gameover, so the bonus uses
            // the time at touchdown. It goes through AddScore after SetState(Gameover), so it
            // reaches m_RunData after the sponsor data was taken.
            int timeBonus = Main.LevelManager.m_currentLevel.GetTimeBonus(GetGameTime());

            AddScore(eScoreType.TIME_BONUS, timeBonus);
        }
    }

    public void TriggerCheerleaders()
    {
        // Needs SetupGame to have made the instance; it stays active until the next SetupGame
        // destroys it.
        m_Cheerleaders.gameObject.SetActive(true);
    }

    /// <summary>
    /// Every transition stops UI_XP_LOOP, records the previous state and restarts the time-in-state
    /// clock before the entry work for the new state.
    /// </summary>
    public void SetState(InGameState newState)
    {
        if (Main.AudioManager.IsSoundPlaying(cAudioManager.eSound.UI_XP_LOOP))
        {
            Main.AudioManager.StopSound(cAudioManager.eSound.UI_XP_LOOP, false);
        }

        m_ePreviousGameState = m_eGameState;

        m_fTimeInState = 0.0f;
        m_eGameState = newState;

        switch (m_eGameState)
        {
            case InGameState.Intro:

                if(!m_bStartFromRetry)
                {
                    int levelNum = Main.LevelManager.m_iCurrentLevelIndex;
                    // Relies on the level-number sounds being consecutive in eSound: index 0 plays
                    // LEVEL_NUMBER_ONE, and index 2 plays the value two past it.
                    cAudioManager.eSound levelSound = (cAudioManager.eSound) (((int)cAudioManager.eSound.LEVEL_NUMBER_ONE) + levelNum);

                    Main.AudioManager.TryPlaySound (levelSound);
                }
				
                
                // The live countdown starts from the checkpoint time: the full limit on a fresh
                // run, or the saved remainder on a revive.
                m_fCountdownTimer = m_fCheckpointTimer;
                m_fGameTimer = 0.0f;

                break;
            case InGameState.FTUE:
                
                // True when the current index is at or past the stored unlocked index.
                bool levelIsUnlocked = (Main.LevelManager.m_iCurrentLevelIndex >= Main.SaveDataPlayer.GetLevelUnlockedIndex());
                
                if (Main.LevelManager.m_currentLevel.m_bHasFTUEData && levelIsUnlocked && !m_bStartFromRetry)
                {
                    if(Main.LevelManager.m_FtueCamera != null)
                    {
                        Main.LevelManager.m_FtueCamera.StartFtueState();
                    }
                    
                    Main.m_FtueDialogueScreen.Setup( Main.LevelManager.m_currentLevel.m_FtueDialogue );
                    Main.GameManager.m_NarrativePopupPending = true;
                }
                else
                {
                    if (!levelIsUnlocked)
                    {
                        Debug.Log("Level FTUE: Skipping the FTUE because it's not the 'newest' level.");
                    }
                    else if (m_bStartFromRetry)
                    {
                        Debug.Log("Level FTUE: Skipping the FTUE because it's a retry of this level.");
                    }
                    else
                    {
                        Debug.LogError("Level FTUE: Tried to start the FTUE state, but there was no data found! Skipping to the Countdown state instead...");
                    }
                    // Falls through to Countdown by recursion; the return ends this call after the
                    // nested SetState has already done the Countdown entry work.
                    SetState(InGameState.Countdown);
                    return;
                }
                break;
            case InGameState.Countdown:

                if (Main.UIManager.IsPageActive(cPage.ePage.TAP_TO_SKIP_SCREEN))
                {
                    Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
                }
                Main.m_ScoreGameplayPopup.Reset();
                StartGame();
                break;

            case InGameState.Gameplay:
                if (Main.UIManager.IsPageActive(cPage.ePage.TAP_TO_SKIP_SCREEN))
                {
                    Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
                }
                Main.PlayerManager.m_CharacterPawn.SetState(cPawn.eState.RUNNINGSTART);
                Main.PlayerManager.EnablePlayerControls(true);
                Main.CameraManager.EnableCameraShake(true);
                Main.CameraManager.SetCameraMode(cCameraManager.eCameraMode.InGameCamera);

                // The game time restarts here, so the Intro and Countdown seconds do not count
                // toward the time bonus.
                m_fGameTimer = 0.0f;
                break;

            case InGameState.Gameover:

                // Runs on every Gameover, won or lost, before the camera changes.
                Main.SponsorManager.GetRunChallengeData();

                Main.CameraManager.EnableCameraShake(false);

                Main.PlayerManager.m_PlayerController.SetPlayerInputEnabled(false);

                // A falling or dead pawn gets the tackle camera and any other pawn gets the
                // end-zone camera; on a death or a win, the replay mode set below then overrides
                // the camera mode.
                if (Main.PlayerManager.m_CharacterPawn.m_State == cPawn.eState.FALLING
                    || Main.PlayerManager.m_CharacterPawn.m_State == cPawn.eState.DEAD)
                {
                    Main.CameraManager.SetCameraToTackleMode();
                }
                else
                {
                    Main.CameraManager.SetCameraToEndZone();
                }

                if (m_bNeedsReplay || m_bWon)
                {
                    // Passes true on a death and false on a win.
                    Main.CameraManager.UpdateHolder(!m_bWon);
                    Main.CameraManager.SetCameraMode(cCameraManager.eCameraMode.GamesReplay);
                }
                else
                {
                    Main.CameraManager.SetCameraMode(cCameraManager.eCameraMode.EndZoneCamera);
                }

                Main.UIManager.HidePage(cPage.ePage.GAMEPLAY_SCREEN);
                break;

            case InGameState.results:

                Main.GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
                m_bNeedsReplay = false;
                
                break;
            case InGameState.Replay:

                Main.CameraManager.SetCameraMode(cCameraManager.eCameraMode.ReplayCamera);
                break;
        }
    }

    /// <summary>
    /// Adds the unmultiplied points to the total and the run data, shows the popup, then tallies
    /// them by type. Example: AddScore(JUKE, 100) raises the total by 100, m_Scores[JUKE] by 100
    /// and m_ScoreCounters[JUKE] by 1.
    /// </summary>
    public void AddScore(eScoreType type, int score)
    {
        m_nScore += score;

        Main.GameManager.m_RunData.AddNewScore(score);

        if( Main.m_ScoreGameplayPopup != null )
		{
			Main.m_ScoreGameplayPopup.SetScoreType( type, score );
		}
		else
		{
			Debug.LogError( "There's no 'ScoreGameplayPopup' script on any screen!" );
		}	

        switch (type)
        {
            // Neither type is tallied; COUNT would also be out of range for the arrays.
            case eScoreType.NOT_SET:
            case eScoreType.COUNT:
                break;

            default:
                m_ScoreCountTracker.AddToCounter(type, score);
                break;
        }

        if (OnScoreChange != null)
        {
            OnScoreChange.Invoke();
        }
    }

    public int GetScore()
    {
        return m_nScore;
    }

    public void IncreaseScoreMultiplier()
    {
        // There is no upper bound; only SetupGame puts it back, to 1 or to the checkpoint value.
        m_nScoreMultiplier += 1;
        TriggerOnScoreChangeSafe();
    }

    public int GetScoreMultiplier()
    {
        return m_nScoreMultiplier;
    }

    /// <summary>
    /// Example: a total of 1200 with multiplier 3 gives 3600, while the stored total stays 1200.
    /// </summary>
    public int GetMultipliedScore()
    {
        return m_nScore * m_nScoreMultiplier;
    }

    public void TriggerOnScoreChangeSafe()
    {
        if (OnScoreChange != null)
        {
            OnScoreChange.Invoke();
        }
    }

    public float GetGameTime () {
        return m_fGameTimer;
    }
	

    /// <summary>
    /// Each call disposes the handles from the previous call, makes a new class handle from the
    /// name string, reads its static currentActivity field and, if that is not null, calls
    /// ShowAdmobs on it.
    /// </summary>
    public void ShowAdmobs()
    {
        // The handles of the previous run are released before new ones are made.
        if(GJO != null)
            GJO.Dispose();
        if(GJC != null)
            GJC.Dispose();
        GJC = new AndroidJavaClass("com.elnerex.mlpf.RevmobEnter");
        GJO =  GJC.GetStatic<AndroidJavaObject>("currentActivity");
       
        if(GJO != null)
        {

            GJO.Call("ShowAdmobs");

        }
    }
}
