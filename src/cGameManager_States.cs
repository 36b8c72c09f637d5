/*
 * The state entries of cGameManager (the other half of the partial class is cGameManager.cs).
 * StartState leaves the current state (hiding the page that belongs to it), sets m_State before any
 * page is shown (the UI manager reads it for the top bar), and then does what the new state needs:
 * shows its pages, starts the run, counts runs, and so on; Update in cGameManager.cs then moves the
 * timed states on. Menu states can be interrupted by waiting sponsor rewards: the requested state is
 * kept, the collection page opens, and StartStateInteruptedByCollection resumes it afterwards.
 * Also here: the results and you-won page buttons and the step after the leaderboard or story scene.
 */
using UnityEngine;

public partial class cGameManager
{
    // Lets the ad queue finish between the end screens and the title screen.
    public float m_fPauseAfterLoadTime = 1.0f;

    /// <summary>
    /// Enters a state. bAfterAdsDecision is true when the state follows StartStateAfterAds (an
    /// interstitial may have been shown just before); HasShownAds then still tells whether one was.
    /// Any other entry clears that record. StartState(NONE) does nothing.
    /// </summary>
    public void StartState(eState state, bool bAfterAdsDecision = false)
    {
        if (state == eState.NONE)
        {
            return;
        }

        if (!bAfterAdsDecision && state != eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON)
        {
            m_bShowedAds = false;
        }

        // Sponsor rewards waiting to be collected come first; the requested state is resumed after.
        if ((state == eState.TITLE_SCREEN || state == eState.LEVEL_SELECT)
            && Main.SponsorManager != null
            && Main.SponsorManager.CheckChallengeWaitingCount() > 0
            && CanShowPopup())
        {
            m_CollectionInteruptedState = state;
            state = eState.SPONSOR_COLLECTION;
        }

        eState previousState = m_State;
        if (previousState != state)
        {
            LeaveState(previousState, state);
        }

        Debug.Log("GameManager: " + previousState + " -> " + state);

        m_State = state;
        m_fTimeInState = 0.0f;

        switch (state)
        {
            case eState.TITLE_SCREEN:
                // Coming back from the house message, the title screen is still up.
                if (previousState != eState.FFMESSAGE_SCREEN)
                {
                    EnterMenus();
                    Main.UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
                }
                break;

            case eState.FFMESSAGE_SCREEN:
                Main.FFMessageManager.ShowInterstitial();
                break;

            case eState.FREE_GIFT_ENTER:
                Main.UIManager.ShowPage(cPage.ePage.FREE_GIFT_SCREEN);
                break;

            case eState.LEVEL_SELECT:
                EnterMenus();
                Main.UIManager.ShowPage(cPage.ePage.LEVEL_SELECT_SCREEN);
                break;

            case eState.TRAITS:
                // Opened from the map's popup directly, or through the transition screen.
                cTraitsScreen.m_bCameFromLevelSelectScreen = previousState == eState.LEVEL_SELECT
                    || (previousState == eState.TRANSITION && m_TransitionFromState == eState.LEVEL_SELECT);
                Main.UIManager.HidePage(cPage.ePage.LEVEL_SELECT_SCREEN);
                EnterMenus();
                Main.UIManager.ShowPage(cPage.ePage.TRAITS_SCREEN);
                break;

            case eState.SETTINGS:
            case eState.CREDITS:
            case eState.SPONSORS:
            case eState.DAILY_REWARDS:
            case eState.CHARACTER_SELECT:
                EnterMenus();
                Main.UIManager.ShowPage(GetStatePage(state));
                break;

            case eState.SPONSOR_COLLECTION:
                EnterMenus();
                SetupChallengeCollect();
                break;

            case eState.LEVEL_LOADING:
                m_bLevelLoadingComplete = false;
                HideEndOfRunPages();
                Main.UIManager.HidePage(cPage.ePage.LEVEL_SELECT_SCREEN);
                // The scene load starts when this page has come in (PageTransitionInEnded).
                Main.UIManager.ShowPage(cPage.ePage.LEVEL_LOADING_SCREEN);
                break;

            case eState.LEVEL_STARTING:
                Main.UIManager.HidePage(cPage.ePage.LEVEL_LOADING_SCREEN);
                Main.UIManager.HidePage(cPage.ePage.TOP_BAR_SCREEN);
                HideEndOfRunPages();

                // The retry routine left the results buttons off.
                cPage resultsPage = Main.UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN);
                if (resultsPage != null)
                {
                    resultsPage.SetButtonsInteractable(true);
                }

                // A fresh start (not a retry or revive) begins at the level's spawn point.
                if (!m_bRetryLevel)
                {
                    RetryLevel(false, false);
                }
                m_bRetryLevel = false;

                m_bTappedToSkip = false;

                // Every start costs one energy pip; SetupGame gives it back on a revive.
                Main.m_EnergyManager.AddPips(-1);

                Main.GameModeManager.StartCoroutine(Main.GameModeManager.SetupGame());
                break;

            case eState.PLAYING:
                // Entered from SetupGame with the intro camera running; a tap may skip it.
                m_bTappedToSkip = false;
                Main.UIManager.HidePage(cPage.ePage.TOP_BAR_SCREEN);
                Main.UIManager.ShowPage(cPage.ePage.GAMEPLAY_SCREEN);
                Main.UIManager.ShowPage(cPage.ePage.TAP_TO_SKIP_SCREEN);
                TryToggleReplayKitRecording(true);
                break;

            case eState.PAUSED:
                Time.timeScale = 0.0f;
                Main.UIManager.HidePage(cPage.ePage.TOP_BAR_SCREEN);
                Main.UIManager.ShowPage(cPage.ePage.PAUSE_SCREEN);
                break;

            case eState.LEVEL_COMPLETE:
                TryToggleReplayKitRecording(false);

                PlayerPrefs.SetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION, PlayerPrefs.GetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION) + 1);

                Main.UIManager.HidePage(cPage.ePage.FADE_TO_BLACK_SCREEN);
                Main.UIManager.HidePage(cPage.ePage.TAP_TO_SKIP_SCREEN);
                Main.UIManager.ShowPage(cPage.ePage.TOP_BAR_SCREEN);
                // A lost run that may still be continued offers the game-over page first.
                if (!Main.GameModeManager.m_bWon && m_nTimesRevivedThisRun < Main.TweakablesManager.m_nWatchToContinueAllowedCount)
                {
                    Main.UIManager.ShowPage(cPage.ePage.GAME_OVER_SCREEN);
                    break;
                }
                // The results page does the scoring and saving when it is enabled.
                Main.UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);
                break;

            case eState.LEADERBOARD:
                Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
                CanShowDialogue();

                // Nothing to show after all: go straight on.
                if (!IsPageShown(cPage.ePage.LEADERBOARD_SCREEN) && !IsPageShown(cPage.ePage.NARRATIVE_SCREEN))
                {
                    ContinueAfterLeaderboard();
                }
                break;

            case eState.YOU_WON_THE_GAME:
                Main.SaveDataStats.SetHasCompletedTheGame(true);
                Main.SaveDataManager.SaveGame();
                m_GameBeaten = false;

                EnterMenus();
                Main.UIManager.ShowPage(cPage.ePage.YOU_WON_SCREEN);
                break;

            case eState.PAUSE_AFTER_LOAD:
                HideEndOfRunPages();
                m_fGameFinishingLoadTimer = m_fPauseAfterLoadTime;
                break;

            default:
                // TRANSITION: the caller shows the transition page and sets the timer.
                // ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON: the ad is already requested; Update waits.
                break;
        }
    }

    /// <summary>
    /// The page that belongs to a state and is hidden when the state is left.
    /// </summary>
    cPage.ePage GetStatePage(eState state)
    {
        switch (state)
        {
            case eState.SETTINGS: return cPage.ePage.SETTINGS_SCREEN;
            case eState.CREDITS: return cPage.ePage.CREDITS_SCREEN;
            case eState.TRAITS: return cPage.ePage.TRAITS_SCREEN;
            case eState.SPONSORS: return cPage.ePage.SPONSORS_SCREEN;
            case eState.DAILY_REWARDS: return cPage.ePage.DAILY_REWARDS_SCREEN;
            case eState.CHARACTER_SELECT: return cPage.ePage.CHARACTER_SELECT_SCREEN;
            case eState.SPONSOR_COLLECTION: return cPage.ePage.OBJECTIVE_COMPLETE_SCREEN;
            case eState.FREE_GIFT_ENTER: return cPage.ePage.FREE_GIFT_SCREEN;
            case eState.YOU_WON_THE_GAME: return cPage.ePage.YOU_WON_SCREEN;
            case eState.PAUSED: return cPage.ePage.PAUSE_SCREEN;
            default: return cPage.ePage.NONE;
        }
    }

    void LeaveState(eState state, eState nextState)
    {
        if (state == eState.PAUSED)
        {
            Time.timeScale = 1.0f;
        }

        // TransitionToState hides these itself; a direct entry (after the interstitial decision)
        // hides them here. The house message shows over the title screen.
        if (state == eState.TITLE_SCREEN && nextState != eState.FFMESSAGE_SCREEN)
        {
            Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
        }
        else if (state == eState.LEVEL_SELECT)
        {
            Main.UIManager.HidePage(cPage.ePage.LEVEL_SELECT_SCREEN);
        }

        cPage.ePage page = GetStatePage(state);
        if (page != cPage.ePage.NONE)
        {
            Main.UIManager.HidePage(page);
        }
    }

    /// <summary>
    /// The menu backdrop, camera and music, and the top bar.
    /// </summary>
    void EnterMenus()
    {
        HideEndOfRunPages();
        BackToMenus();
        Main.UIManager.ShowPage(cPage.ePage.TOP_BAR_SCREEN);
    }

    void HideEndOfRunPages()
    {
        Main.UIManager.HidePage(cPage.ePage.GAMEPLAY_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.GAME_OVER_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.LEADERBOARD_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.NARRATIVE_SCREEN);
    }

    bool IsPageShown(cPage.ePage page)
    {
        cPage pageObject = Main.UIManager.TryGetPage(page);
        return pageObject != null && pageObject.IsPageActive();
    }

    /// <summary>
    /// After the leaderboard or the story scene that follows a level: the outro when the game was
    /// just beaten, else the map when the player asked for it, else the next level.
    /// </summary>
    public void ContinueAfterLeaderboard()
    {
        if (m_State != eState.LEADERBOARD)
        {
            return;
        }

        Main.UIManager.HidePage(cPage.ePage.LEADERBOARD_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.NARRATIVE_SCREEN);
        m_bResultContinuePressed = false;

        if (m_GameBeaten)
        {
            StartState(eState.YOU_WON_THE_GAME);
        }
        else if (Main.GameModeManager.m_bPostLeaderboardToMap)
        {
            StartState(eState.LEVEL_SELECT);
        }
        else
        {
            StartState(eState.LEVEL_LOADING);
        }
    }

    // ---------------------------------------------------------------- Results page buttons

    // The buttons act only while the results page is up (the game-over page may come first) and no
    // popup (such as the level-up page) is over it.
    bool CanPressResultsButton()
    {
        return m_State == eState.LEVEL_COMPLETE && IsPageShown(cPage.ePage.RESULTS_SCREEN)
            && !m_LevelUpPopupPending && CanShowPopup();
    }

    // A level start costs a pip; without one the energy page opens instead.
    bool HasEnergyToStart()
    {
        if (Main.m_EnergyManager.HasEnergy())
        {
            return true;
        }

        Main.UIManager.ShowPage(cPage.ePage.ENERGY_SCREEN);
        return false;
    }

    public void OnResultsRetryPressed()
    {
        if (!CanPressResultsButton())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        if (HasEnergyToStart())
        {
            StartCoroutine(ResultsRetryRoutine(true));
        }
    }

    public void OnResultsNextLevelPressed()
    {
        // The results page hides this button when the map must be seen first or on the last level.
        if (!CanPressResultsButton() || !Main.m_ResultScreen.m_NextLevelButton.gameObject.activeSelf)
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        if (HasEnergyToStart())
        {
            // The dialogue shown next belongs to the level just finished (see CanShowDialogue).
            m_bResultContinuePressed = true;
            StartCoroutine(ResultsNextLevelRoutine());
        }
    }

    public void OnResultsContinuePressed()
    {
        if (!CanPressResultsButton())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        m_bResultContinuePressed = false;
        Main.GameModeManager.EndGameToLevelSelect();
    }

    // The you-won page's button: the finish screens give way to the title screen.
    public void OnYouWonContinuePressed()
    {
        if (m_State != eState.YOU_WON_THE_GAME)
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        StartState(eState.PAUSE_AFTER_LOAD);
    }
}
