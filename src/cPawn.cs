/*
 * The player's character on the field. Its state follows the run: INTRO during the countdown,
 * RUNNINGSTART when play begins. Going out of bounds (the game mode sets it when time runs out)
 * ends the run; dying does too. After a fall or death the pawn lies still after a moment, and
 * after a touchdown its celebration ends after a while: the game-over camera waits for either.
 */
using UnityEngine;

public class cPawn : MonoBehaviour
{
    public enum eState
    {
        INTRO,
        RUNNINGSTART,
        OUT_OF_BOUNDS,
        FALLING,
        DEAD
    }

    public eState m_State = eState.INTRO;

    public bool m_bFinsihedTouchDown = false;
    public bool m_bDeadAndStationary = false;

    public float m_fTimeToStationary = 1.0f;
    public float m_fTouchdownCelebrationTime = 2.5f;

    float m_fTimeInState = 0.0f;
    float m_fCelebrationTimer = 0.0f;

    public void SetState(eState state)
    {
        m_State = state;
        m_fTimeInState = 0.0f;

        switch (state)
        {
            case eState.INTRO:
            case eState.RUNNINGSTART:
                m_bFinsihedTouchDown = false;
                m_bDeadAndStationary = false;
                m_fCelebrationTimer = 0.0f;
                break;

            case eState.OUT_OF_BOUNDS:
                Main.GameModeManager.TriggerOutOfBounds();
                break;

            case eState.DEAD:
                Main.GameModeManager.TriggerPlayerDied();
                break;
        }
    }

    void Update()
    {
        m_fTimeInState += Time.deltaTime;

        if ((m_State == eState.FALLING || m_State == eState.DEAD) && m_fTimeInState >= m_fTimeToStationary)
        {
            m_bDeadAndStationary = true;
        }

        cGameModeManager gameMode = Main.GameModeManager;
        if (gameMode.m_eGameState == cGameModeManager.InGameState.Gameover && gameMode.m_bWon && !m_bFinsihedTouchDown)
        {
            m_fCelebrationTimer += Time.deltaTime;
            if (m_fCelebrationTimer >= m_fTouchdownCelebrationTime)
            {
                m_bFinsihedTouchDown = true;
            }
        }
    }
}
