/*
 * Plays a one-shot scale pulse on a transform. PlayScaleAnimation starts a countdown, and Update
 * maps it through the curve between the resting scale read in OnAwake and m_TopScale, using
 * unscaled time.
 */
using UnityEngine;

public class cScaleAnimation : MonoBehaviour, IAwake
{
    [SerializeField] private Transform m_ScaleObject;

    private float m_OriginalScale;
    [SerializeField] private float m_TopScale;

    [SerializeField] private AnimationCurve m_Curve;

    [SerializeField] private float m_fDuration = 0.5f;
    private float m_fTimer = 0.0f;

    public void OnAwake()
    {
        m_OriginalScale = m_ScaleObject.transform.localScale.x;
    }

    void OnEnable()
    {
        m_ScaleObject.transform.localScale = Vector3.one * m_OriginalScale;
        m_fTimer = 0.0f;
    }

    void Update()
    {
        m_fTimer = Mathf.Max(0.0f, m_fTimer - Time.unscaledDeltaTime);
        // With the timer at zero the percent is 1, so the scale rests on the curve's end value.
        float percent = 1 - (m_fTimer / m_fDuration);
        float curveValue = m_Curve.Evaluate(percent);

        m_ScaleObject.localScale = Vector3.one * Mathf.Lerp(m_OriginalScale, m_TopScale, curveValue);
    }

    public void PlayScaleAnimation() 
    {
        m_fTimer = m_fDuration;
    }
}
