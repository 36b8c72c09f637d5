/*
 * Drives the in-game score, multiplier and countdown labels. While enabled it listens to the
 * game-mode manager's score-change event. Each score change starts coroutines that count the text
 * from the previous value to the new one and pop the label's scale, and a multiplier change pops
 * its own label. Update shows either the countdown or the infinite-time object, depending on
 * whether the level has a time limit, and plays the timer animation once when under five seconds
 * remain.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class cScoreDisplay : MonoBehaviour
{
    public TextMeshProUGUI m_ScoreValueText;
    public TextMeshProUGUI m_ScoreMultiplierText;
    public TextMeshProUGUI m_TimeValueText;

    public GameObject m_InfiniteTimeValueObject;

    [SerializeField] private Animation m_TimeTextAnimation;
    /// <summary>
    /// Set after the low-time pulse, so the pulse plays once per enable.
    /// </summary>
    private bool m_bPulsedTimer = false;

    [SerializeField] private float m_fTallyUpDuration = 1.0f;
    [SerializeField] private float m_fChangeScale = 2.5f;

    /// <summary>
    /// Last score the display was moved toward; a new tally starts from here, not from the number
    /// currently on screen.
    /// </summary>
    private int m_nScoreValue = 0;
    private int m_nMultiplierValue = 1;

    private Coroutine m_ScoreScaleRoutine;
    private Coroutine m_ScoreTallyeRoutine;
    private Coroutine m_MultiplierScaleRoutine;
     
    void OnEnable()
    {
        m_bPulsedTimer = false;

        // Removed in OnDisable; the two must stay paired so the handler is never added twice.
        Main.GameModeManager.OnScoreChange += OnScoreChanged;

        {
            // Snaps the labels to the current values without animation, so an enabled display does
            // not tally up from old numbers.
            m_nScoreValue = Main.GameModeManager.GetScore();
            m_nMultiplierValue = Main.GameModeManager.GetScoreMultiplier();

            m_ScoreValueText.SetText(m_nScoreValue.ToString());
            m_ScoreValueText.transform.localScale = Vector3.one;

            m_ScoreMultiplierText.SetText(string.Format("x{0}", m_nMultiplierValue));
            m_ScoreMultiplierText.transform.localScale = Vector3.one;
        }
    }

    void OnDisable()
    {
        Main.GameModeManager.OnScoreChange -= OnScoreChanged;
    }

    void Update()
    {
        // A time limit of zero or less means an untimed level, which shows the infinite-time
        // object instead of the countdown.
        bool showTimer = Main.LevelManager.m_currentLevel.m_fTimeLimit > 0;
        
        if (m_InfiniteTimeValueObject != null && m_InfiniteTimeValueObject.activeSelf != !showTimer)
        {
            m_InfiniteTimeValueObject.SetActive(!showTimer);
        }

        if (m_TimeValueText != null)
        {
            // Toggles the label's parent so anything framing the time hides with it; SetActive is
            // called only when the state changes.
            if (m_TimeValueText.transform.parent.gameObject.activeSelf != showTimer)
                m_TimeValueText.transform.parent.gameObject.SetActive(showTimer);
            
            if (showTimer)
            {
                float fTime = Mathf.Max(0, Main.GameModeManager.m_fCountdownTimer);
                cGlobalData.SetFormattedTime(m_TimeValueText, fTime, false, true, false);

                if (fTime < 5.0f)
                {
                    if (m_bPulsedTimer == false)
                    {
                        m_TimeTextAnimation.Play();

                        m_bPulsedTimer = true;
                    }
                }
            }
        }
    }

    private void OnScoreChanged() 
    {
        // don't bother playing the animation while destroying any active objects in the scene
        if (m_ScoreValueText == null) return;

        // update score text
        {
            int nNewScore = Main.GameModeManager.GetScore();

            if (nNewScore != m_nScoreValue)
            {
                // scale score
                {
                    // Stopping the running routine first keeps two tallies or pops from writing to
                    // the same label; e.g. a change to 200 during a 0 to 100 tally restarts as 100
                    // to 200.
                    if (m_ScoreScaleRoutine != null) StopCoroutine(m_ScoreScaleRoutine);
                    m_ScoreScaleRoutine = StartCoroutine(ScaleAnimation(m_ScoreValueText.transform, m_fTallyUpDuration));
                }

                // update score
                {
                    if (m_ScoreTallyeRoutine != null) StopCoroutine(m_ScoreTallyeRoutine);
                    m_ScoreTallyeRoutine = StartCoroutine(TallyAnimation(m_ScoreValueText, m_nScoreValue, nNewScore, m_fTallyUpDuration));
                }

                m_nScoreValue = nNewScore;
            }
        }

        // update multiplier
        {
            int nNewMultiplierValue = Main.GameModeManager.GetScoreMultiplier();

            if (nNewMultiplierValue != m_nMultiplierValue)
            {
                m_ScoreMultiplierText.SetText(string.Format("x{0}", Main.GameModeManager.GetScoreMultiplier()));

                // scale multiplier
                {
                    if (m_MultiplierScaleRoutine != null) StopCoroutine(m_MultiplierScaleRoutine);
                    m_MultiplierScaleRoutine = StartCoroutine(ScaleAnimation(m_ScoreMultiplierText.transform, m_fTallyUpDuration));
                }

                m_nMultiplierValue = nNewMultiplierValue;
            }
        }
    }

    IEnumerator ScaleAnimation(Transform item, float duration)
    {
        float timer = duration;

        // Jumps to m_fChangeScale, then eases back to 1 over the duration in unscaled time, so the
        // pop still plays when the game's time scale changes.
        item.localScale = Vector3.one * m_fChangeScale;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            float percent = Mathf.Clamp01(1 - (timer / duration));

            float currentScale = Mathf.SmoothStep(m_fChangeScale, 1.0f, percent);
            item.localScale = Vector3.one * currentScale;

            yield return 0;
        }

        yield break;
    }

    IEnumerator TallyAnimation(TextMeshProUGUI text, int fromValue, int toValue, float duration)
    {
        float timer = duration;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            float percent = Mathf.Clamp01(1 - (timer / duration));
            // The clamp makes the last frame reach percent 1, so the label ends on toValue
            // exactly; values in between are truncated.
            int currentValue = (int)Mathf.SmoothStep(fromValue, toValue, percent);
            text.SetText(currentValue.ToString());

            yield return 0;
        }

        yield break;
    }
}
