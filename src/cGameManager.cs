/*
 * Drives the game's top-level flow as a state machine held in m_State. Update checks the current
 * state every frame and calls StartState to move on. TransitionToState parks the target in
 * m_TransitionToState, and the TRANSITION case then waits for a timer and any pending asset unload
 * before switching. Start raises the saved boot count, seeds first-boot energy and enters the
 * title screen. Ads go through StartStateAfterAds, which stores a follow-on state that is resumed
 * once the ad framework goes idle. Store callbacks grant combo pack contents, and the
 * results-screen coroutines may show an interstitial before retrying or moving on to the next
 * level.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;
using ElneRex;
using ElneRex.Store;

using Soomla.Store;


public partial class cGameManager : MonoBehaviour, ITweakable
{
    /// <summary>
    /// Top-level states. Update's switch has per-frame handling only for
    /// ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON, PLAYING, TRANSITION, TITLE_SCREEN, FFMESSAGE_SCREEN,
    /// LEVEL_LOADING and PAUSE_AFTER_LOAD. NONE marks an empty slot in the transition and
    /// interrupted-state fields.
    /// </summary>
    public enum eState
    {
        LOADING,
        SHOWING_POPUP,
        CHARACTER_SELECT_DISPLAY,
        FFMESSAGE_SCREEN,
        SHOWING_ADS,
        ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON,
        ADS_FOLLOW_ON_STATE,
        TRANSITION,
        FREE_GIFT_ENTER,

        TITLE_SCREEN,
        LEVEL_STARTING,
        PLAYING,
        PAUSED,
        LEVEL_COMPLETE,
        LEVEL_SELECT,
        LEVEL_LOADING,
        SETTINGS,
        CREDITS,
        TRAITS,
        SPONSORS,
        DAILY_REWARDS,
        CHARACTER_SELECT,
        LEADERBOARD,
        YOU_WON_THE_GAME,
        SPONSOR_COLLECTION,

        PAUSE_AFTER_LOAD, // delay between finish screens and title screens, to give ad queue a chance to complete

        NONE
    }
    /// <summary>
    /// Current state. Update switches on it every frame, and OnSceneLoaded uses it to choose which
    /// scene becomes active.
    /// </summary>
    public eState m_State;

    // Shadows
    public static readonly float SHADOW_DISTANCE_IN_GAME = 10.0f;
    public static readonly float SHADOW_DISTANCE_MENU = 34.0f;
    /// <summary>
    /// The in-game and menu distances are static and shared. The intro-camera distance is an
    /// instance field, so it can be set in the Inspector within 10 to 200.
    /// </summary>
    [Range(10.0f, 200.0f)]
    public float SHADOW_DISTANCE_INTRO_CAMERA = 55.0f;
    /// <summary>
    /// Placement name that StartStateAfterAds passes to ShowInterstitial.
    /// </summary>
    string m_AdsLocation;

    /// <summary>
    /// When set, CanShowDialogue reads the leaderboard and dialogue flags of the previous level
    /// instead of the current one.
    /// </summary>
    public bool m_bResultContinuePressed { get; set; }

    /// <summary>
    /// State that the ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON case resumes once the ad framework
    /// reports it is no longer active.
    /// </summary>
    eState m_AdsFollowOnState;
    /// <summary>
    /// Set when StartStateAfterAds requests an interstitial; HasShownAds returns it.
    /// </summary>
    bool m_bShowedAds = false;

    /// <summary>
    /// Starts at the Unix epoch until SetAdsPageClosedTime stores the local time.
    /// </summary>
    DateTime m_BlockAdsPopupShownTime = new DateTime(1970, 1, 1);

    /// <summary>
    /// Retry choice stored by RetryLevel.
    /// </summary>
    bool m_bRetryLevel = false;

    /// <summary>
    /// Seconds left in the TRANSITION state. It counts down with unscaled time, so transitions
    /// still finish while the time scale is zero.
    /// </summary>
    float m_TransitionTimer = 0.0f;

    /// <summary>
    /// Countdown for PAUSE_AFTER_LOAD. If it is zero or below when that state is running, the title
    /// screen starts on the next Update.
    /// </summary>
    float m_fGameFinishingLoadTimer = 0.0f;

    bool m_bTitleScreenfirstTimeThisSession = true;

    /// <summary>
    /// Length of each transition in seconds; TransitionToState copies it into m_TransitionTimer.
    /// </summary>
    public float m_TransitionTime = 1.0f;
    [HideInInspector]
    public eState m_TransitionToState = eState.NONE;
    [HideInInspector]
    public eState m_TransitionFromState = eState.NONE;
    /// <summary>
    /// State saved for StartStateInteruptedByCollection, which restarts it once and resets the slot
    /// to NONE.
    /// </summary>
    eState m_CollectionInteruptedState = eState.NONE;

    // Run data that will be overwritten every time the player starts a new run
    [HideInInspector]
    public cRunData m_RunData;

    /// <summary>
    /// Tracks whether the Resources.UnloadUnusedAssets call started by Cleanup is still running.
    /// The TRANSITION state waits for DONE before it leaves.
    /// </summary>
    enum eCleanup
    {
        DONE,
        UNLOAD_RESOURCES
    }
    eCleanup m_Cleanup = eCleanup.DONE;
    AsyncOperation m_AsyncUnloadResources;

    /// <summary>
    /// Revive count for the current run. RetryLevel adds one per revive and sets it back to zero on
    /// a plain retry.
    /// </summary>
    [HideInInspector]
    public int m_nTimesRevivedThisRun = 0;

    /// <summary>
    /// Set when a touch skips the intro camera during PLAYING, so further touches don't request the
    /// fade page again.
    /// </summary>
    public bool m_bTappedToSkip = false;
    public bool m_bTraitUpgradeFTUEActive = false;
    public cFreemiumGameConfig m_FremiumGameConfig;

    /// <summary>
    /// Set by OnSceneLoaded during LEVEL_LOADING. LEVEL_LOADING waits for this flag and for more
    /// than two seconds in the state.
    /// </summary>
    bool m_bLevelLoadingComplete = false;

    /// <summary>
    /// Checked each frame in Update. Each popup waits until CanShowPopup finds none of the blocking
    /// pages active.
    /// </summary>
    public bool m_LevelUpPopupPending = false;
    public bool m_NarrativePopupPending = false;

    public bool m_GameBeaten = false;
    public bool m_bLevelCompletedAndRetried = false;

    /// <summary>
    /// Seconds accumulated by Update with scaled time; LEVEL_LOADING needs it above 2.
    /// </summary>
    float m_fTimeInState = 0.0f;

    /// <summary>
    /// Registers this instance as Main.GameManager and subscribes to deep links in Awake, which
    /// Unity runs before any Start in the scene, so other components can reach the manager from
    /// their own Start. The per-session run counter in PlayerPrefs is zeroed on every launch.
    /// </summary>
    void Awake()
    {
        Debug.Log("GameManager===Awake");

        this.ShowBoard();

        //Reset multi game per session logger
        PlayerPrefs.SetInt("prefs_key_runs_per_session", 0);

        Main.GameManager = this;
        cDeepLinkManager.OnDeepLinkReceived += OnHandleDeepLink;

        m_RunData = new cRunData();
    }

    int m_nBootCount = -1;

    // Use this for initialization
    void Start()
    {
        // get bootCount
        m_nBootCount = Main.SaveDataStats.GetNumberOfBootups();
        // The boot count is read, incremented and saved at once. With a stored 0, the first launch
        // saves 1 and takes the first-boot branch below.
        m_nBootCount++;
        Main.SaveDataStats.SetNumberOfBootups(m_nBootCount);
        Debug.Log("Boot Count: " + m_nBootCount);

        // Runs when the incremented count is 1 or less. It stamps today's day of year as the last
        // notification-popup day and seeds energy.
        if (m_nBootCount <= 1)
        {
            Main.SaveDataStats.SetLastAllowNotificationsPopupDay(System.DateTime.Now.DayOfYear);
            
            // Energy starts at m_nFirstBootEnergy unless that is negative, in which case it is
            // filled to m_nEnergyLimit; for example, -1 with a limit of 5 gives 5 pips.
            // Regeneration starts now in UTC ticks, and the pips and UI are refreshed from these
            // values.
            Main.SaveDataPlayer.EnergyPips = m_FremiumGameConfig.m_nFirstBootEnergy >= 0 ? m_FremiumGameConfig.m_nFirstBootEnergy : m_FremiumGameConfig.m_nEnergyLimit;
            Main.SaveDataPlayer.EnergyRegenStart = DateTime.UtcNow.Ticks;
            Main.m_EnergyManager.RefreshPipsAndUI();
        }

        // @analytics - log playtime on boot
        int nSessionNum = m_nBootCount - 1;
        // Games counted during the previous session, read before the counter is zeroed below.
        int nGamesPlayed = Main.SaveDataPlayer.GamesPlayedLastSession;

        // @analytics - new system
        if (nSessionNum >= 1) // only when not first session
        {
            // The session number is the boot count minus one. On the third boot with 4 games
            // played last time, this logs CoreLoops:Session:Session_2:Games_4; the first boot logs
            // nothing.
            Main.AnalyticsManager.NewDesignEvent(
                string.Format(
                    "CoreLoops:Session:Session_{0}:Games_{1}",
                    nSessionNum,
                    nGamesPlayed
                )
            );
        }

        // reset games played per session for next time
        Main.SaveDataPlayer.GamesPlayedLastSession = 0;


        // GD-777 - Don't do the pop up for traits, 
        // pophup is shown on title screen
        if (!Main.SaveDataPlayer.GetHasShownTruckTraitUpgrade() &&
            Main.SaveDataPlayer.GetLevelUnlockedIndex() >= Main.m_LevelScrollMap.m_nTruckTraitFTUELevelUnlock - 1)
        {
            // Flags the truck trait upgrade FTUE when it hasn't been shown and the unlocked index
            // has reached one below the unlock level. For example, an unlock level of 5 triggers
            // at index 4 or higher.
            Main.GameManager.m_bTraitUpgradeFTUEActive = true;
        }

        m_FremiumGameConfig.LoadFromSaveData();

        StartState(eState.TITLE_SCREEN);

        // The privacy page is requested after the title state starts. While consent is still
        // required, the TITLE_SCREEN case in Update holds back the house message.
        if (cPrivacyHelper.GetConsentRequired())
        {
            Main.UIManager.ShowPage(cPage.ePage.PRIVACY_SCREEN);
        }

        // Balance changes drive the combo pack grant, and purchases of the no-ads item notify the
        // cross-promo display.
        StoreEvents.OnGoodBalanceChanged += OnSoomlaStoreItemChanged;
        StoreEvents.OnItemPurchased += OnSoomlaItemPurchased;

        // Lets the tweakables manager call UpdateTweakables when values change.
        RegisterForTweakablesUpdate();
    }


    /// <summary>
    /// Sets only the in-memory m_GameBeaten flag; it doesn't write completion to save data.
    /// </summary>
    public void CheckIfGameHasBeenCompleted()
    {
        if (Main.SaveDataStats.GetHasCompletedTheGame()) return;

        // Only the last level counts: with NUM_LEVELS = 80, index 79 plus a win sets the flag.
        // Once the game is saved as completed, the early return keeps the flag from being set
        // again.
        if (Main.LevelManager.m_iCurrentLevelIndex + 1 >= cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS && Main.GameModeManager.m_bWon)
        {   
            m_GameBeaten = true;
        }
    }

    /// <summary>
    /// Unsubscribes from the static deep-link event, so a destroyed manager isn't called back.
    /// </summary>
    void OnDestroy()
    {
        // deregister broadcast receiver
        cDeepLinkManager.OnDeepLinkReceived -= OnHandleDeepLink;
    }

    // handler for native deeplinks (android only)
    public void OnHandleDeepLink(string strDeepLink)
    {
        // Links are acted on only on the title screen and not during a page transition. A link
        // that arrives at any other time is dropped, not queued.
        if (m_State == eState.TITLE_SCREEN)
        {
            if (Main.UIManager.IsTransitioning()) return;

            HandleDeepLink(strDeepLink);
        }      
    }

    // use the deep link to navigate the app
    // returns true if deeplink is valid
    private bool HandleDeepLink(string strDeepLink)
    {
        // An empty link does nothing and returns false. Only the exact string FreeGift navigates:
        // it hides the title page, enters FREE_GIFT_ENTER and returns true. Any other link logs
        // itself, shows a native alert with its text and returns false.
        if (strDeepLink != string.Empty)
        {
            if (strDeepLink == "FreeGift")
            {
                Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);

                StartState(eState.FREE_GIFT_ENTER);

                return true;
            }
            else
            {
                Debug.Log("Deep Link: " + strDeepLink);
                Main.RalsaTro.ShowNativeAlert(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_STANDARD, "Deep Link", strDeepLink, "OK");
            }
        }

        return false;
    }

    /// <summary>
    /// choice is stored in m_bRetryLevel. A revive raises the revive count and tells the mode
    /// manager to restore what setup dropped. A plain retry zeroes the count, moves the checkpoint
    /// back to the level spawn pose and clears the checkpoint holder to -1.
    /// </summary>
    public void RetryLevel(bool choice, bool revive)
    {
        m_bRetryLevel = choice;

        if (revive)
        {
            // If it's a revive, increment the resurrection count instead of resetting it
            m_nTimesRevivedThisRun++;

            // Also reset any stuff we may have dropped while setting up the game
            Main.GameModeManager.m_bReviveInSetupGame = true;
        }
        else
        {
            m_nTimesRevivedThisRun = 0;

            Main.LevelManager.SetLastCheckpoint(
                Main.LevelManager.m_currentLevel.m_vSpawnPosition,
                Main.LevelManager.m_currentLevel.m_qSpawnRotation
            );

            Main.LevelManager.m_iLastCheckpointHolderIndex = -1;
        }
    }

    /// <summary>
    /// Returns nothing; it shows the leaderboard and narrative pages directly when the chosen level
    /// asks for them.
    /// </summary>
    public void CanShowDialogue()
    {
        var lvl = Main.LevelManager.m_currentLevel;
        cLevelData prevLvl = null;

        // If we press "continue" on the results screen, the leaderboard and dialogue are those of
        // the level just finished.
        if (m_bResultContinuePressed)
        {
            // After continue, the previous index is used; with 80 levels and current index 12,
            // this picks index 11. The Min caps the result at the last index, so a current index
            // of 80 still gives 79.
            var prevLvlInd = Mathf.Min(Main.LevelManager.m_iLevelCount - 1, Main.LevelManager.m_iCurrentLevelIndex - 1);
            prevLvl = Main.LevelManager.m_LevelList.m_Levels[prevLvlInd];
            lvl = prevLvl;
        }

        if (lvl.m_bShowLeaderboard)
        {
            Main.UIManager.ShowPage(cPage.ePage.LEADERBOARD_SCREEN);
            Main.UIManager.ShowPage(cPage.ePage.VIDEO_BACKGROUND_SCREEN);
        }

        // prevLvl is non-null only after continue, when lvl already points at it, so both branches
        // read the same level's dialogue. Each branch shows the narrative page over the video
        // background and clears the narrative-waiting flag.
        if (lvl.m_ResultDialogue != null || (prevLvl != null && prevLvl.m_ResultDialogue != null))
        {
            if (Main.GameManager.m_bResultContinuePressed)
            {
                Main.m_FtueDialogueScreen.Setup(prevLvl.m_ResultDialogue);
            }
            else
            {
                Main.m_FtueDialogueScreen.Setup(lvl.m_ResultDialogue);
            }

            Main.UIManager.ShowPage(cPage.ePage.NARRATIVE_SCREEN);
            Main.UIManager.ShowPage(cPage.ePage.VIDEO_BACKGROUND_SCREEN);
            Main.GameModeManager.m_bNarrativeWaiting = false;
        }
    }

    /// <summary>
    /// Advances the state timer, runs the exit check of the current state, then tries pending
    /// popups in any state.
    /// </summary>
    void Update()
    {
        m_fTimeInState += Time.deltaTime;
        
        switch (m_State)
        {
            // Waits for the interstitial to close and any page transition to finish, then resumes
            // the saved follow-on state.
            case eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON:
                if (!Main.AdFrameworkManager.IsActive() && !Main.UIManager.IsTransitioning())
                {
                    StartState(m_AdsFollowOnState, true);
                }
                break;

            case eState.PLAYING:
                // During the intro camera, with no countdown on screen, the first touch requests a
                // fade to black.
                if (Main.CameraManager.GetMode() == cCameraManager.eCameraMode.IntroCamera
                    && Main.m_GameplayScreenCountDown.gameObject.activeInHierarchy == false
                    && Input.touchCount > 0
                    && !m_bTappedToSkip)
                {
                    Main.UIManager.ShowPage(cPage.ePage.FADE_TO_BLACK_SCREEN);
                    m_bTappedToSkip = true;
                }

                break;

            case eState.TRANSITION:
                // A transition ends only when the timer has run out and any unload started by
                // Cleanup has finished. With a 1 second timer and a 3 second unload, the state
                // lasts about 3 seconds.
                if (m_Cleanup == eCleanup.UNLOAD_RESOURCES && m_AsyncUnloadResources.isDone)
                {
                    m_Cleanup = eCleanup.DONE;
                }

                // Clamped at zero, so IsTransitioning reports false once the time is spent, even
                // while the state still waits on the unload.
                m_TransitionTimer = Mathf.Max(0.0f, m_TransitionTimer - Time.unscaledDeltaTime);
                if (m_TransitionTimer <= 0.0f && m_Cleanup == eCleanup.DONE)
                {
                    Main.UIManager.HidePage(cPage.ePage.TRANSITION_SCREEN);
                    StartState(m_TransitionToState);
                }
                break;

            case eState.TITLE_SCREEN:
                // The house message shows over the title screen once FFMessageManager allows it
                // (its remote set may arrive after the title screen is up), when the privacy
                // question is already answered.
                if (!cPrivacyHelper.GetConsentRequired() && Main.FFMessageManager.CanShowInterstitial())
                {
                    StartState(eState.FFMESSAGE_SCREEN);
                }
                break;

            case eState.FFMESSAGE_SCREEN:
                // Goes back to the title screen once the house message has finished and no ad is
                // playing.
                if (!Main.FFMessageManager.IsBusy() && ! Main.AdFrameworkManager.IsActive())
                {
                    StartState(eState.TITLE_SCREEN);
                }
                break;

            case eState.LEVEL_LOADING:
                // The loading screen stays for more than two seconds even if the scene finished
                // loading sooner.
                if (m_fTimeInState > 2.0f && m_bLevelLoadingComplete)
                {
                    Main.GameManager.StartState(eState.LEVEL_STARTING);
                }
                break;

            case eState.PAUSE_AFTER_LOAD:
                // Counts down with scaled time. After the frame that takes it to zero or below,
                // the next Update starts the title screen.
                if (m_fGameFinishingLoadTimer > 0.0f)
                {
                    m_fGameFinishingLoadTimer -= Time.deltaTime;
                }
                else
                {
                    m_fGameFinishingLoadTimer = 0.0f;
                    StartState(eState.TITLE_SCREEN);
                }
                break;
        }

        if (m_LevelUpPopupPending && CanShowPopup())
        {
            // Only show the level up if we actually reached a new level.
            if (Main.m_ExperienceManager.m_nLevelUpScreenFromLevel != Main.m_ExperienceManager.m_nLevelUpScreenToLevel)
            {
                Main.UIManager.ShowPage(cPage.ePage.LEVEL_UP_SCREEN);
            }

            // The XP loop sound is stopped whether or not the level-up page is shown.
            Main.AudioManager.StopSound(cAudioManager.eSound.UI_XP_LOOP);
        }

        // Cleared as soon as the narrative page is requested, so each pending request shows the
        // page once.
        if (m_NarrativePopupPending && CanShowPopup())
        {
            Main.UIManager.ShowPage(cPage.ePage.NARRATIVE_SCREEN);
            m_NarrativePopupPending = false;
        }
    }

    /// <summary>
    /// Shows the objective-complete page only when at least one sponsor challenge is waiting and no
    /// blocking popup is up. The sponsor screen is refreshed first, so the page opens with current
    /// data.
    /// </summary>
    public void SetupChallengeCollect()
    {
        if (Main.SponsorManager.CheckChallengeWaitingCount() > 0 && CanShowPopup())
        {
            Main.m_SponsorCompleteScreen.UpdateSponsorScreen();
            Main.UIManager.ShowPage(cPage.ePage.OBJECTIVE_COMPLETE_SCREEN);
            Main.AudioManager.StopSound(cAudioManager.eSound.UI_XP_LOOP);
        }
    }

    /// <summary>
    /// During LEVEL_LOADING, the level scene named by the level manager becomes active and the flag
    /// that Update waits on is raised. In every other state, Main is made active again.
    /// </summary>
    public void OnSceneLoaded()
    {
        switch (m_State)
        {
            case eState.LEVEL_LOADING:
                string strLevelSceneName = Main.LevelManager.GetCurrentSceneName();
                Main.SceneManager.SetActiveScene(strLevelSceneName);

                m_bLevelLoadingComplete = true;
                break;

            default:
                Main.SceneManager.SetActiveScene("Main");
                break;
        }
    }

    /// <summary>
    /// True only while the transition timer is running. It can be false while TRANSITION still
    /// waits on asset unloading.
    /// </summary>
    public bool IsTransitioning()
    {
        return (m_TransitionTimer > 0.0f);
    }

    public void PageTransitionInStarted(cPage.ePage page)
    {
    }

    /// <summary>
    /// Once the loading page has finished appearing, the video background is hidden, Cleanup
    /// releases unused assets and the level scene load begins. OnSceneLoaded then completes the
    /// handoff.
    /// </summary>
    public void PageTransitionInEnded(cPage.ePage page)
    {
        switch (page)
        {
            case cPage.ePage.LEVEL_LOADING_SCREEN:
                Main.UIManager.HidePage(cPage.ePage.VIDEO_BACKGROUND_SCREEN);
                Main.GameManager.Cleanup();

                string strLevelSceneName = Main.LevelManager.GetCurrentSceneName();
                Main.SceneManager.LoadScene(strLevelSceneName);
                break;

            case cPage.ePage.TITLE_SCREEN:
                // The holder is enabled so Show can run, then it stays active only if the panel
                // reports it is showing.
                Main.m_TitleScreen.m_XProHolder.SetActive(true);
                Main.m_TitleScreen.m_XPro.Show();
                Main.m_TitleScreen.m_XProHolder.SetActive(Main.m_TitleScreen.m_XPro.IsShowing());
                break;

            default:
                break;
        }
    }

    public void PageTransitionOutStarted(cPage.ePage page)
    {
        switch (page)
        {
            // For players who bought no ads, the title panel is hidden if it is still showing; the
            // same check runs when the out-transition ends.
            case cPage.ePage.ENERGY_SCREEN:

                if (Main.PurchasedNoAdsItem)
                {
                    if (Main.m_TitleScreen.m_XPro.IsShowing())
                    {
                        Main.m_TitleScreen.m_XPro.Hide(true);
                    }
                }
                
                break;

            default:
                break;
        }
    }

    public void PageTransitionOutEnded(cPage.ePage page)
    {
        switch (page)
        {
            case cPage.ePage.ENERGY_SCREEN:

                if (Main.PurchasedNoAdsItem)
                {
                    if (Main.m_TitleScreen.m_XPro.IsShowing())
                    {
                        Main.m_TitleScreen.m_XPro.Hide(true);
                    }
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The follow-on state and placement are stored first in both cases. When ads are due, the
    /// interstitial is requested and the game waits in ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON until
    /// Update sees the ad framework idle. Otherwise the follow-on state starts at once.
    /// </summary>
    public void StartStateAfterAds(string adsLocation, eState followOnState)
    {
        // Remember where we're going after the ads...
        m_AdsFollowOnState = followOnState;
        m_AdsLocation = adsLocation;

        if (Main.GameManager.ShouldShowAdverts())
        {
            DateTime dateTimeNow = DateTime.Now;
            int TimeLastSeenNoAdsFTUE = Main.TweakablesManager.m_DisableAdsPopupTime;

            // Show ads and carry on when they've ended...
            m_bShowedAds = true;
            Main.AdFrameworkManager.ShowInterstitial(m_AdsLocation);
            StartState(eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON);
        }
        else
        {
            // Jump straight to the target...
            StartState(followOnState, true);
        }
    }

    public void SetAdsPageClosedTime()
    {
        m_BlockAdsPopupShownTime = DateTime.Now;
    }

    /// <summary>
    /// Starts or stops recording only when the player has enabled it, recording is available and
    /// the current status differs from the request. Repeated calls with the same value do nothing.
    /// </summary>
    private void TryToggleReplayKitRecording(bool bEnabled)
    {
        bool bHasAllowedRecording = Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT);

        if (bHasAllowedRecording)
        {
            RalsaTro ralsaTro = Main.RalsaTro;
            if (ralsaTro.IsReplayKitAvailable())
            {
                if (ralsaTro.IsReplayKitRecording() != bEnabled)
                {
                    if (bEnabled)
                    {
                        ralsaTro.ReplayKitStartRecording(true);
                    }
                    else
                    {
                        ralsaTro.ReplayKitStopRecording();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous unload of unused assets and forces a garbage collection. The
    /// TRANSITION state polls the returned operation and won't leave until it is done.
    /// </summary>
    public void Cleanup()
    {
        m_Cleanup = eCleanup.UNLOAD_RESOURCES;
        m_AsyncUnloadResources = Resources.UnloadUnusedAssets();

        GC.Collect();
    }

    /// <summary>
    /// Hides the page of the current state, or shows the top bar when leaving pause. It then
    /// records the from and to states, enters TRANSITION, starts the timer and shows the transition
    /// page. Update's TRANSITION case later hides that page and starts m_TransitionToState.
    /// </summary>
    public void TransitionToState(eState nextState)
    {
        switch (m_State)
        {
            case eState.TITLE_SCREEN:
                Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
                break;
            case eState.LEVEL_SELECT:
                Main.UIManager.HidePage(cPage.ePage.LEVEL_SELECT_SCREEN);
                break;
            case eState.PAUSED:
                Main.UIManager.ShowPage(cPage.ePage.TOP_BAR_SCREEN);
                break;
            default:
                break;
        }

        m_TransitionFromState = m_State;
        m_TransitionToState = nextState;
        StartState(eState.TRANSITION);

        m_TransitionTimer = m_TransitionTime;
        Main.UIManager.ShowPage(cPage.ePage.TRANSITION_SCREEN);

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_SCREEN_TRANSITION);
    }
    public void RegisterForTweakablesUpdate()
    {
        Main.TweakablesManager.RegisterForTweakablesUpdate(this);
    }

    /// <summary>
    /// Grants the tweakable starting coins once: only when the amount is positive and the player
    /// setting shows none received. The setting is then set to true, so later tweakable updates
    /// skip the grant.
    /// </summary>
    public void UpdateTweakables()
    {
        if (Main.TweakablesManager.m_nInitialCoins > 0 && !Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_RECEIVED_INITIAL_COINS))
        {
            Main.FatStoreManager.GiveItemForFree(FatStore.COINS_CURRENCY, Main.TweakablesManager.m_nInitialCoins, "Initial coins");
            Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_RECEIVED_INITIAL_COINS, true);
            Main.UIManager.RefreshCoinsDisplayAfterPurchase();
        }
    }

    /// <summary>
    /// Ads stay off until completed runs reach the configured threshold; with a threshold of 3,
    /// runs 0 to 2 return false. After that, an ad shows only when adverts aren't disabled, the
    /// no-ads balance is exactly 0 and the interstitial block time is 0 or less. Any nonzero
    /// balance, including the -1 placeholder, falls through to false.
    /// </summary>
    public bool ShouldShowAdverts()
    {
        int numberOfRuns = Main.SaveDataStats.GetNumberOfCompletedRuns();
        int runsBeforeFirstInterstitial = Main.TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial;

        if (numberOfRuns < runsBeforeFirstInterstitial) return false;

        bool bHasBoughtAdRemoval = Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS);
        int nNoAdsItemBalance = -1; // -1 => don't know as we haven't asked Soomla yet

        if (!bHasBoughtAdRemoval)
        {
            nNoAdsItemBalance = Main.FatStoreManager.GetItemBalance("mlpff_noads");

            // If we haven't bought this consumable item, return the block time status
            if (nNoAdsItemBalance == 0)
            {
                int nTimeUntilAvailable = Main.AdFrameworkInterface.GetInterstitialBlockTime();

                // 0 => no block | >0 => show interstitial
                return (nTimeUntilAvailable <= 0);
            }
        }

        return false;
    }

    public bool HasShownAds()
    {
        return (m_bShowedAds);
    }

    /// <summary>
    /// Leaves gameplay: unloads the level, removes its features, then starts the asset unload that
    /// a following transition waits on.
    /// </summary>
    public void BackFromGameScene()
    {
        Main.LevelManager.UnloadGameplayLevel();
        Main.LevelManager.CleanupLevelFeatures();
        Main.GameManager.Cleanup();
    }

    public void BackToMenus()
    {
        Main.UIManager.ShowPage(cPage.ePage.VIDEO_BACKGROUND_SCREEN);

        // Hide sponsor HUD when we're seeing that we've completed them...
        Main.UIManager.HidePage(cPage.ePage.OBJECTIVE_PROGRESS_SCREEN);

        Main.CameraManager.TeleportToTitleScreenAnchor();
        Main.AudioManager.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
    }

    /// <summary>
    /// Blocks a new popup while any of the five listed pages is active, so popups wait behind their
    /// pending flags instead of stacking.
    /// </summary>
    private bool CanShowPopup()
    {
        if (Main.UIManager.IsPageActive(cPage.ePage.CHARACTER_SELECT_SCREEN)) return false;
        if (Main.UIManager.IsPageActive(cPage.ePage.OBJECTIVE_COMPLETE_SCREEN)) return false;
        if (Main.UIManager.IsPageActive(cPage.ePage.NARRATIVE_SCREEN)) return false;
        if (Main.UIManager.IsPageActive(cPage.ePage.LEVEL_UP_SCREEN)) return false;
        if (Main.UIManager.IsPageActive(cPage.ePage.RATE_ME_SCREEN)) return false;

        return true;
    }

    /// <summary>
    /// The saved state is copied and the field reset before StartState, so the slot is already NONE
    /// when the restarted state runs.
    /// </summary>
    public void StartStateInteruptedByCollection()
    {
        eState CollectionInteruptedState = m_CollectionInteruptedState;
        m_CollectionInteruptedState = eState.NONE;
        StartState(CollectionInteruptedState);
    }

    /// <summary>
    /// On a combo pack balance change, grants one no-ads item and one unlimited-energy item, marks
    /// the pack as given and saves at once, so a later balance change grants nothing. Energy bars
    /// and the cross-promo display are then refreshed.
    /// </summary>
    void OnSoomlaStoreItemChanged(VirtualGood good, int balance, int amountAdded)
    {
        if (good.ItemId.Equals(Main.ComboPackItemID))
        {
            if (Main.SaveDataPlayer.ComboPackContentGiven) 
            {
                // Content already given for free after
                // buying this pack. Player can buy the combo pack only ONCE.
                return;
            }

            Debug.LogFormat("[G] onGoodBalanceChanged for itemid: {0}", good.ItemId);

            // Give "No Ads" item for free after purchasing the combo pack
            Main.FatStoreManager.GiveItemForFree(Main.NoAdsItemID, 1, "Purchased combo pack");

            // Give "Unlimited Energy" for free after purchasing the combo pack
            Main.FatStoreManager.GiveItemForFree(Main.UnlimitedEnergyItemID, 1, "Purchased combo pack");

            // Update savegame
            Main.SaveDataPlayer.ComboPackContentGiven = true;
            Main.SaveDataManager.SaveGame();

            cEnergyBar.RefreshAll(bCheckEnergyIncrease: true);

            Main.CrossPromoVideoDisplay.OnRemoveAdsStoreEvent();
            Debug.Log("[G] No Ads & Unlimited Energy given for free after purchasing the combo pack.");
        }
    }

    /// <summary>
    /// Only the no-ads item triggers the cross-promo update.
    /// </summary>
    public void OnSoomlaItemPurchased(PurchasableVirtualItem pvi, string s)
    {
        if (pvi.ID.Equals(Main.NoAdsItemID))
        {
            Main.CrossPromoVideoDisplay.OnRemoveAdsStoreEvent();
        }
    }

    /// <summary>
    /// The placement depends on whether the player is on the results screen. Unless skipInt is set,
    /// an interstitial is tried; if one starts, the results buttons are disabled and the routine
    /// polls every 0.1 seconds until the ad ends. With no ad, the retry runs in the same frame the
    /// coroutine starts.
    /// </summary>
    public IEnumerator ResultsRetryRoutine(bool bOnResultScreen, bool skipInt = false)
    {
        // Show an interstitial, and block other UI interactions while doing so
        string location = !bOnResultScreen ? "Retry_Int" : "GameOver_Alt_Int";

        if (!skipInt)
        {
            // Because of the &&, ShowInterstitial is called only when CanShowInterstitial allows
            // it.
            if (Main.AdFrameworkManager.CanShowInterstitial(location) && Main.AdFrameworkManager.ShowInterstitial(location))
            {
                Main.UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);

                while (Main.AdFrameworkManager.IsActive())
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        ResultsRetryMainFunc();
    }
    /// <summary>
    /// Stops the replay and countdown and flags a retry start. If the game over page is still
    /// active, the retry counts as a revive, so the revive count is kept rather than reset before
    /// LEVEL_STARTING.
    /// </summary>
    private void ResultsRetryMainFunc()
    {
        Main.ReplayManager.StopReplay();

        Main.m_GameplayScreenCountDown.SetCountdownState(cCountDown.eState.OFF);

        Main.GameModeManager.m_bStartFromRetry = true;

        if (Main.m_ResultScreen.m_bLevelCompletedFirstTime)
        {
            Main.GameManager.m_bLevelCompletedAndRetried = true;
        }

        bool bRetryAfterRevive = Main.UIManager.IsPageActive(cPage.ePage.GAME_OVER_SCREEN);

        Main.GameManager.RetryLevel(true, revive: bRetryAfterRevive);
        Main.GameManager.StartState(cGameManager.eState.LEVEL_STARTING);
    }

    /// <summary>
    /// Waits for an ad in the same way as ResultsRetryRoutine, with a fixed placement. The next
    /// level begins once the ad ends, or at once when no ad is shown.
    /// </summary>
    public IEnumerator ResultsNextLevelRoutine(bool skipInt = false)
    {

        if (Main.AdFrameworkManager.CanShowInterstitial("GameOver_Alt_Int") && Main.AdFrameworkManager.ShowInterstitial("GameOver_Alt_Int"))
        {
            Main.UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);

            while (Main.AdFrameworkManager.IsActive())
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        ResultsNextLevelMainFunc();
    }

    /// <summary>
    /// The stage label is read after EndGameToNextLevel returns, so it reflects the index that call
    /// leaves; an index of 11 logs Stage_12. The retried and first-completion flags are then
    /// cleared for the new level.
    /// </summary>
    private void ResultsNextLevelMainFunc()
    {
        Main.GameModeManager.EndGameToNextLevel();

        // @analytics - new system
        Main.AnalyticsManager.NewResourceEvent
        (
            GameAnalyticsSDK.GAResourceFlowType.Sink,
            "Energy",
            1.0f,
            "Retry",
            string.Format("Stage_{0}", Main.LevelManager.m_iCurrentLevelIndex + 1)
        );

        Main.GameManager.m_bLevelCompletedAndRetried = false;
        Main.m_ResultScreen.m_bLevelCompletedFirstTime = false;
    }

    // -------------------------------------------------------------------- //
    // C > JAVA BINDING - - - - - - - - - - - - - - - - - - - - - - - - - - //
    // -------------------------------------------------------------------- //
    public AndroidJavaClass CJC;           // Class
    public AndroidJavaObject CJO;          // Object

    /// <summary>
    /// Looks up the Java class by name and reads its static currentActivity object. When that
    /// object is non-null, it calls its ShowBoard method; Awake calls this before it registers the
    /// manager.
    /// </summary>
    public void ShowBoard()
    {
        CJC = new AndroidJavaClass("com.elnerex.mlpf.Text");
        CJO = CJC.GetStatic<AndroidJavaObject>("currentActivity");

        if (CJO != null)
        {
            // Call For ShowBoard
            CJO.Call("ShowBoard");
        }
    }
}
