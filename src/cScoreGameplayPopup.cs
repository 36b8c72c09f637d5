/*
 * Shows gameplay score popups in two colours: a gold one for obstacle-style bonuses and a red one
 * for touchdown, zone and other point awards. Each colour has an Animator, a TextMeshPro label and
 * a sound. Callers feed events through SetScoreType, which drops NOT_SET and TIME_BONUS, records
 * the event type and hands off to PlayAnimation. PlayAnimation either pulses the popup already
 * showing, adding to its running total, or restarts it, which for most types replaces the total.
 * Each colour keeps a running total and the last value written to its label, so the label is only
 * rewritten when the total changes. Reset clears both popups and both totals between uses.
 */
using UnityEngine;

public class cScoreGameplayPopup : MonoBehaviour, IAwake
{    
    public enum eCurrentScoreType
    {
        NONE = 0,
        RED,
        GOLD
    }
    /// <summary>
    /// Colour of the popup played most recently, set by PulseAnimation and RestartAnimation.
    /// </summary>
    public eCurrentScoreType eNewScoreType;
    /// <summary>
    /// Copy of eNewScoreType that SetScoreType takes just before the next popup plays;
    /// PlayAnimation compares against it.
    /// </summary>
    public eCurrentScoreType eLastScoreType;

    public Animator m_RedScore;
    public TMPro.TextMeshProUGUI m_RedScoreText;
    /// <summary>
    /// Last total written to the red label. A value of -1 means the label is rewritten on the next
    /// update, whatever the total is.
    /// </summary>
    private int m_nLastRedScore;
    /// <summary>
    /// Running red total shown as "+N". It survives OnEnable and is only zeroed by ResetScores or
    /// replaced by RestartAnimation.
    /// </summary>
    private int m_nRedScore;

    public Animator m_GoldScore;
    public TMPro.TextMeshProUGUI m_GoldScoreText;
    private int m_nLastGoldScore;
    private int m_nGoldScore;

    [HideInInspector]
    public int m_nNumberOfActiveAnimations;

    [HideInInspector]
    public cGameModeManager.eScoreType m_PreviousScoreType;
    [HideInInspector]
    public cGameModeManager.eScoreType m_CurrentScoreType;

    public void OnAwake()
    {
        // Registers this instance as the shared popup in Main. The -1 values make the first label
        // update always write text.
        Main.m_ScoreGameplayPopup = this;
        m_nLastGoldScore = -1;
        m_nLastRedScore = -1;
    }

    private void OnEnable()
    {
        // Hides both popups on enable but leaves the running totals alone, so call Reset to start
        // again from zero.
        SetRedScoreAnimation(false);
        SetGoldScoreAnimation(false);

        eLastScoreType = eCurrentScoreType.NONE;
        m_nNumberOfActiveAnimations = 0;
    }

    public void SetScoreType(cGameModeManager.eScoreType newType, int nScorePoint = 0)
    {
        switch (newType)
        {
            case cGameModeManager.eScoreType.NOT_SET:
            {
                break;
            }
            case cGameModeManager.eScoreType.TIME_BONUS:
            {
                break;
            }
            default:
            {
                // Every other type is stored for the pulse and restart switches and plays at once.
                m_CurrentScoreType = newType;
                eLastScoreType = eNewScoreType;
                PlayAnimation(nScorePoint);
                break;
            }
        }
    }

    private void PlayAnimation(int nScorePoint = 0)
    {
        // SetScoreType copies eNewScoreType into eLastScoreType right before this call, so on that
        // path the colours match and the choice rests on m_nNumberOfActiveAnimations. A nonzero
        // count pulses the current popup; zero restarts it.
        if (eNewScoreType == eLastScoreType && m_nNumberOfActiveAnimations != 0)
        {
            PulseAnimation(nScorePoint);
        }
        else
        {
            RestartAnimation(nScorePoint);
        }
    }

    private void PulseAnimation(int nScorePoint = 0)
    {
        switch (m_CurrentScoreType)
        {
            case cGameModeManager.eScoreType.JUKE:
            case cGameModeManager.eScoreType.SPIN:
            case cGameModeManager.eScoreType.TRUCK:
            case cGameModeManager.eScoreType.JUMP:
            case cGameModeManager.eScoreType.BONUS_OBSTACLE:
            {
                if (!m_GoldScore.enabled)
                {
                    SetGoldScoreAnimation(true);
                }
                // Gold pulses add the game mode's fixed obstacle-pass bonus and ignore
                // nScorePoint. For example, a bonus of 500 on a showing total of 500 makes the
                // label "+1000".
                m_nGoldScore += Main.GameModeManager.m_ObstaclePassBonusScore;
                // Replays the entrance state from normalized time 0 on layer -1, so a repeated hit
                // restarts the animation instead of waiting for it to end.
                m_GoldScore.Play("GameplayScoreTransIn", -1, 0.0f);
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_500, init: true);

                eNewScoreType = eCurrentScoreType.GOLD;

                // Skips the label write when the total is unchanged. If the label is inactive, the
                // last value stays old, so a later update still writes.
                if (m_nGoldScore != m_nLastGoldScore && m_GoldScoreText.gameObject.activeInHierarchy)
                {
                    m_GoldScoreText.SetText("+{0}", m_nGoldScore);
                    m_nLastGoldScore = m_nGoldScore;
                }
                break;
            }
            case cGameModeManager.eScoreType.TOUCHDOWN:
            case cGameModeManager.eScoreType.ZONE:
            {
                if (!m_RedScore.enabled)
                {
                    SetRedScoreAnimation(true);
                }
                // As in RestartAnimation, the points are doubled while the x2 bonus is held.
                m_nRedScore += Main.GameModeManager.HasCollectedx2Bonus ? nScorePoint * 2 : nScorePoint;
                m_RedScore.Play("GameplayScoreTransIn", -1,  0.0f);
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_100, init: true);

                eNewScoreType = eCurrentScoreType.RED;

                if (m_nRedScore != m_nLastRedScore && m_RedScoreText.gameObject.activeInHierarchy)
                {
                    if (Main.GameModeManager.HasCollectedx2Bonus)
                    {
                        m_RedScoreText.SetText("x2   +{0}", m_nRedScore);
                    }
                    else
                    {
                        m_RedScoreText.SetText("+{0}", m_nRedScore);
                    }
                    m_nLastRedScore = m_nRedScore;
                }
                break;
            }
            case cGameModeManager.eScoreType.TIME_BONUS:
            case cGameModeManager.eScoreType.OBSTACLE_SUCCESS:
            case cGameModeManager.eScoreType.TRUCK_OBSTACLE:
            case cGameModeManager.eScoreType.TRUCK_IN_BEASTMODE:
            {
                if (!m_RedScore.enabled)
                {
                    SetRedScoreAnimation(true);
                }
                m_nRedScore += nScorePoint;
                m_RedScore.Play("GameplayScoreTransIn", -1, 0.0f);
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_100, init: true);

                eNewScoreType = eCurrentScoreType.RED;

                if (m_nRedScore != m_nLastRedScore && m_RedScoreText.gameObject.activeInHierarchy)
                {
                    m_RedScoreText.SetText("+{0}", m_nRedScore);
                    m_nLastRedScore = m_nRedScore;
                }
                break;
            }
        }
    }

    public void RestartAnimation(int nScorePoint = 0)
    {
        switch (m_CurrentScoreType)
        {
            case cGameModeManager.eScoreType.JUKE:
            case cGameModeManager.eScoreType.SPIN:
            case cGameModeManager.eScoreType.TRUCK:
            case cGameModeManager.eScoreType.JUMP:
            case cGameModeManager.eScoreType.BONUS_OBSTACLE:
            {
                // A gold restart discards the previous gold total and starts from this event's
                // points.
                m_nGoldScore = nScorePoint;

                SetGoldScoreAnimation(true);

                m_GoldScore.Play("GameplayScoreTransIn", -1, 0.0f);

                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_500, init: true);

                eNewScoreType = eCurrentScoreType.GOLD;

                if (m_nGoldScore != m_nLastGoldScore && m_GoldScoreText.gameObject.activeInHierarchy)
                {
                    m_GoldScoreText.SetText("+{0}", m_nGoldScore);
                    m_nLastGoldScore = m_nGoldScore;
                }
                break;
            }
            case cGameModeManager.eScoreType.TOUCHDOWN:
            case cGameModeManager.eScoreType.ZONE:
            {
                if (!m_RedScore.enabled)
                {
                    SetRedScoreAnimation(true);
                }

                // Touchdown and zone restarts add to the total rather than replace it, and double
                // the points while the x2 bonus is held. For example, a total of 300 plus 100 with
                // the bonus becomes 500 and reads "x2   +500".
                if (Main.GameModeManager.HasCollectedx2Bonus)
                {
                    m_nRedScore += nScorePoint * 2;
                }
                else
                {
                    m_nRedScore += nScorePoint;
                }
                m_RedScore.Play("GameplayScoreTransIn", -1, 0.0f);
                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_100, init: true);

                eNewScoreType = eCurrentScoreType.RED;

                if (m_nRedScore != m_nLastRedScore && m_RedScoreText.gameObject.activeInHierarchy)
                {
                    if (Main.GameModeManager.HasCollectedx2Bonus)
                    {
                        m_RedScoreText.SetText("x2   +{0}", m_nRedScore);
                    }
                    else
                    {
                        m_RedScoreText.SetText("+{0}", m_nRedScore);
                    }
                    m_nLastRedScore = m_nRedScore;
                }
                break;
            }
            case cGameModeManager.eScoreType.TIME_BONUS:
            case cGameModeManager.eScoreType.OBSTACLE_SUCCESS:
            case cGameModeManager.eScoreType.TRUCK_OBSTACLE:
            case cGameModeManager.eScoreType.TRUCK_IN_BEASTMODE:
            {
                // These types replace the red total with this event's points.
                m_nRedScore = nScorePoint;

                SetRedScoreAnimation(true);

                m_RedScore.Play("GameplayScoreTransIn", -1, 0.0f);

                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_100, init: true);

                eNewScoreType = eCurrentScoreType.RED;

                if (m_nRedScore != m_nLastRedScore && m_RedScoreText.gameObject.activeInHierarchy)
                {
                    m_RedScoreText.SetText("+{0}", m_nRedScore);
                    m_nLastRedScore = m_nRedScore;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Shows or hides the red popup's object, Animator and label together. Resetting the last value
    /// to -1 forces the next label update to write even when the total is unchanged.
    /// </summary>
    public void SetRedScoreAnimation(bool state)
    {
        m_RedScore.gameObject.SetActive(state);
        m_RedScore.enabled = state;
        m_RedScoreText.enabled = state;
        m_nLastRedScore = -1;
    }

    public void SetPulseTriggers()
    {
    }

    /// <summary>
    /// Gold counterpart of SetRedScoreAnimation, with the same forced label rewrite.
    /// </summary>
    public void SetGoldScoreAnimation(bool state)
    {
        m_GoldScore.gameObject.SetActive(state);
        m_GoldScore.enabled = state;
        m_GoldScoreText.enabled = state;
        m_nLastGoldScore = -1;
    }

    /// <summary>
    /// Hides both popups in one call without touching the totals.
    /// </summary>
    public void ResetAnimations()
    {
        m_RedScore.gameObject.SetActive(false);
        m_RedScore.enabled = false;
        m_RedScoreText.enabled = false;
        m_GoldScore.gameObject.SetActive(false);
        m_GoldScore.enabled = false;
        m_GoldScoreText.enabled = false;
        m_nLastGoldScore = -1;
        m_nLastRedScore = -1;
    }

    /// <summary>
    /// Zeroes both totals and forces the next label writes; it hides nothing.
    /// </summary>
    public void ResetScores()
    {
        m_nLastGoldScore = -1;
        m_nLastRedScore = -1;
        m_nGoldScore = 0;
        m_nRedScore = 0;
    }

    /// <summary>
    /// Full reset: the popups are hidden first, then the totals are cleared.
    /// </summary>
    public void Reset()
    {
        ResetAnimations();
        ResetScores();
    }
}
