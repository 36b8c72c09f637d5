/*
 * The panel that slides in on the level map when a level is tapped (cLevelScrollMap calls Show
 * with the level index). It shows the level number, the stars won and the best score, and its play
 * button starts that level the way the game starts any level: the level manager is pointed at it and
 * the game manager enters LEVEL_LOADING (the loading page, then the run). Without energy the energy
 * page opens instead; the panel's video button asks for the quick energy video. The panel is open
 * while its object is active; a short slide (on unscaled time) runs when it opens and before it
 * closes.
 */
using UnityEngine;
using TMPro;

public class cLevelSelectSidePanel : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_LevelNumberText;
    public TextMeshProUGUI m_StarsText;
    public TextMeshProUGUI m_HighscoreText;

    public float m_fSlideDuration = 0.25f;

    private int m_nNodeIndex = -1;
    private float m_fSlideTimer = 0f;
    private bool m_bClosing = false;

    public void OnAwake()
    {
        // The panel starts closed.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (m_fSlideTimer <= 0f)
        {
            return;
        }

        m_fSlideTimer = Mathf.Max(0f, m_fSlideTimer - Time.unscaledDeltaTime);
        if (m_fSlideTimer <= 0f && m_bClosing)
        {
            m_bClosing = false;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the panel for the level at nodeIndex (0-based).
    /// </summary>
    public void Show(int nodeIndex)
    {
        m_nNodeIndex = nodeIndex;
        m_bClosing = false;

        m_LevelNumberText.SetText((nodeIndex + 1).ToString());
        m_StarsText.SetText(string.Format("{0}/3", Main.SaveDataPlayer.GetLevelStars(nodeIndex)));
        cGlobalData.SetFormattedNumber(m_HighscoreText, Main.SaveDataPlayer.GetHighscoreForLevel(nodeIndex));

        gameObject.SetActive(true);
        m_fSlideTimer = m_fSlideDuration;
    }

    /// <summary>
    /// Closes the panel: at once, or after the slide out.
    /// </summary>
    public void Hide(bool instant)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (instant)
        {
            m_fSlideTimer = 0f;
            m_bClosing = false;
            gameObject.SetActive(false);
            return;
        }

        if (!m_bClosing)
        {
            m_bClosing = true;
            m_fSlideTimer = m_fSlideDuration;
        }
    }

    public int GetCurrentNodeIndex()
    {
        return m_nNodeIndex;
    }

    public bool IsAnimPlaying()
    {
        return m_fSlideTimer > 0f;
    }

    // ---------------------------------------------------------------- Buttons

    public void OnPlayPressed()
    {
        if (m_nNodeIndex < 0 || m_bClosing
            || Main.GameManager.m_State != cGameManager.eState.LEVEL_SELECT
            || Main.GameManager.IsTransitioning())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        if (!Main.m_EnergyManager.HasEnergy())
        {
            Main.UIManager.ShowPage(cPage.ePage.ENERGY_SCREEN);
            return;
        }

        Main.LevelManager.SetCurrentLevel(m_nNodeIndex);
        Hide(true);
        Main.GameManager.StartState(cGameManager.eState.LEVEL_LOADING);
    }

    // The video ads manager pays the reward to the energy manager (OnQuickAdSuccess).
    public void OnWatchVideoPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.ENERGY_GAIN_QUICK, cGameManager.eState.NONE, cPage.ePage.NONE);
    }

    public void OnClosePressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Hide(false);
    }
}
