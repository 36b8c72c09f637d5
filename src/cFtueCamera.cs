/*
 * The camera that shows a level's tutorial feature while its FTUE dialogue is on screen. The level
 * manager creates it with the level; StartFtueState switches it on, and it switches itself off
 * once the run leaves the FTUE phase.
 */
using UnityEngine;

public class cFtueCamera : MonoBehaviour
{
    public Camera m_Camera;

    bool m_bActive = false;

    void Awake()
    {
        m_Camera.enabled = false;
    }

    public void StartFtueState()
    {
        m_bActive = true;
        m_Camera.enabled = true;
    }

    void Update()
    {
        if (m_bActive && Main.GameModeManager.m_eGameState != cGameModeManager.InGameState.FTUE)
        {
            m_bActive = false;
            m_Camera.enabled = false;
        }
    }
}
