/*
 * The narrative page (NARRATIVE_SCREEN): shows a cFtueDialogue one line at a time. Setup loads a
 * dialogue before the page is shown; each tap (OnNextPressed) moves to the next line, and after the
 * last line the page closes and the flow moves on: a level's tutorial goes on to the countdown, a
 * story scene after a level goes on from the leaderboard state (unless the leaderboard page is still
 * open; its own button moves on then). A page opened with no lines closes itself.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class cFtueDialogueScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_SpeakerText;
    public TextMeshProUGUI m_DialogueText;

    cFtueDialogue m_Dialogue;
    int m_nLine = 0;

    public void OnAwake()
    {
        Main.m_FtueDialogueScreen = this;
    }

    public void Setup(cFtueDialogue dialogue)
    {
        m_Dialogue = dialogue;
        m_nLine = 0;
        Refresh();
    }

    void OnEnable()
    {
        if (HasLines())
        {
            Main.AnalyticsManager.LogFTUE(m_Dialogue.m_Type);
        }
        Refresh();
    }

    void Update()
    {
        // Checked here rather than in OnEnable, so the page is not hidden while it is being shown.
        if (!HasLines())
        {
            Finish();
        }
    }

    public void OnNextPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        m_nLine++;
        if (!HasLines() || m_nLine >= m_Dialogue.m_Lines.Length)
        {
            Finish();
        }
        else
        {
            Refresh();
        }
    }

    bool HasLines()
    {
        return m_Dialogue != null && m_Dialogue.m_Lines != null && m_Dialogue.m_Lines.Length > 0;
    }

    void Refresh()
    {
        if (!HasLines())
        {
            m_SpeakerText.SetText(string.Empty);
            m_DialogueText.SetText(string.Empty);
            return;
        }

        int nLine = Mathf.Clamp(m_nLine, 0, m_Dialogue.m_Lines.Length - 1);
        m_SpeakerText.SetText(Translate(m_Dialogue.m_SpeakerName));
        m_DialogueText.SetText(Translate(m_Dialogue.m_Lines[nLine]));
    }

    static string Translate(string strTerm)
    {
        string strText;
        if (!string.IsNullOrEmpty(strTerm) && LocalizationManager.TryGetTermTranslation(strTerm, out strText))
        {
            return strText;
        }
        return strTerm ?? string.Empty;
    }

    void Finish()
    {
        m_Dialogue = null;
        Main.UIManager.HidePage(cPage.ePage.NARRATIVE_SCREEN);

        cGameManager.eState state = Main.GameManager.m_State;
        if (state == cGameManager.eState.PLAYING && Main.GameModeManager.m_eGameState == cGameModeManager.InGameState.FTUE)
        {
            Main.GameModeManager.SetState(cGameModeManager.InGameState.Countdown);
        }
        else if (state == cGameManager.eState.LEADERBOARD)
        {
            cPage leaderboard = Main.UIManager.TryGetPage(cPage.ePage.LEADERBOARD_SCREEN);
            if (leaderboard == null || !leaderboard.IsPageActive())
            {
                Main.GameManager.ContinueAfterLeaderboard();
            }
        }
    }
}
