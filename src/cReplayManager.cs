/*
 * The replay after a lost run: it measures how long the gameplay lasted and, when the run enters
 * its Replay phase, plays back the last seconds of it in slow motion (the time distortion) with
 * the replay and tap-to-skip pages up. IsComplete tells when the playback has ended; StopReplay
 * ends it at once and restores normal time.
 */
using UnityEngine;

public class cReplayManager : MonoBehaviour
{
    public float m_fMaxReplayDuration = 5.0f;
    public float m_fMinReplayDuration = 1.0f;
    public float m_fReplayTimeScale = 0.5f;

    float m_fRecordedTime = 0.0f;
    float m_fReplayTimer = 0.0f;
    bool m_bPlaying = false;
    bool m_bComplete = false;
    bool m_bTimeDistorted = false;
    cGameModeManager.InGameState m_LastGameState = cGameModeManager.InGameState.LevelCreation;

    void Awake()
    {
        Main.ReplayManager = this;
    }

    void Update()
    {
        cGameModeManager.InGameState state = Main.GameModeManager.m_eGameState;

        if (state == cGameModeManager.InGameState.Gameplay)
        {
            if (m_LastGameState != cGameModeManager.InGameState.Gameplay)
            {
                m_fRecordedTime = 0.0f;
            }
            m_fRecordedTime += Time.deltaTime;
        }
        else if (state == cGameModeManager.InGameState.Replay && m_LastGameState != cGameModeManager.InGameState.Replay)
        {
            StartReplay();
        }
        else if (state != cGameModeManager.InGameState.Replay && m_bPlaying)
        {
            // The replay was skipped.
            StopReplay();
        }

        m_LastGameState = state;

        if (m_bPlaying)
        {
            m_fReplayTimer -= Time.unscaledDeltaTime;
            if (m_fReplayTimer <= 0.0f)
            {
                EndPlayback();
                m_bComplete = true;
            }
        }
    }

    void StartReplay()
    {
        m_fReplayTimer = Mathf.Clamp(m_fRecordedTime, m_fMinReplayDuration, m_fMaxReplayDuration);
        m_bPlaying = true;
        m_bComplete = false;

        Time.timeScale = m_fReplayTimeScale;
        m_bTimeDistorted = true;

        Main.UIManager.ShowPage(cPage.ePage.REPLAY_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.TAP_TO_SKIP_SCREEN);
    }

    void EndPlayback()
    {
        m_bPlaying = false;
        if (m_bTimeDistorted)
        {
            Time.timeScale = 1.0f;
            m_bTimeDistorted = false;
        }
    }

    public bool IsComplete()
    {
        return m_bComplete;
    }

    public void StopReplay()
    {
        EndPlayback();
        m_bComplete = false;

        if (Main.UIManager.IsPageActive(cPage.ePage.REPLAY_SCREEN))
        {
            Main.UIManager.HidePage(cPage.ePage.REPLAY_SCREEN);
        }
    }
}
