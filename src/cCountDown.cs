/*
 * The countdown on the gameplay screen before a run: it counts from m_fStartDelay down to zero at
 * m_fTimeScale times game speed, showing 3, 2, 1 and GO, then hides itself and starts the
 * gameplay phase. Its object is active only while it counts.
 */
using UnityEngine;
using TMPro;

public class cCountDown : MonoBehaviour, IAwake
{
    public enum eState
    {
        OFF,
        COUNTING
    }

    public TextMeshProUGUI m_CountdownText;
    public string m_GoText = "GO!";

    public float m_fStartDelay = 4.0f;
    public float m_fTimeScale = 1.0f;

    eState m_State = eState.OFF;
    float m_fTimer = 0.0f;

    public void OnAwake()
    {
        Main.m_GameplayScreenCountDown = this;
    }

    void Awake()
    {
        Main.m_GameplayScreenCountDown = this;
    }

    public void SetCountdownState(eState state)
    {
        m_State = state;
        gameObject.SetActive(state != eState.OFF);
    }

    public void StartCountDown()
    {
        // The countdown sits on the gameplay screen.
        if (!Main.UIManager.IsPageActive(cPage.ePage.GAMEPLAY_SCREEN))
        {
            Main.UIManager.ShowPage(cPage.ePage.GAMEPLAY_SCREEN);
        }

        m_fTimer = m_fStartDelay;
        SetCountdownState(eState.COUNTING);
        RefreshText();
    }

    void Update()
    {
        if (m_State != eState.COUNTING)
        {
            return;
        }

        m_fTimer -= Time.deltaTime * m_fTimeScale;
        if (m_fTimer <= 0.0f)
        {
            SetCountdownState(eState.OFF);
            Main.GameModeManager.SetState(cGameModeManager.InGameState.Gameplay);
            return;
        }

        RefreshText();
    }

    // 4 to 3 shows "3", ..., 1 to 0 shows "GO!".
    void RefreshText()
    {
        int nNumber = Mathf.CeilToInt(m_fTimer) - 1;
        m_CountdownText.SetText(nNumber > 0 ? nNumber.ToString() : m_GoText);
    }
}
