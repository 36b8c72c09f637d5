/*
 * Takes the player's touches during gameplay: while input is on it is the input manager's
 * receiver, and tracks the press and counts the taps and swipes (with the last swipe's direction) for the character.
 * Also holds the tilt-steering switch of the settings.
 */
using UnityEngine;

public class cPlayerController : MonoBehaviour, IReceiveInput
{
    public float m_fMinimumSwipeLength = 50.0f;

    public bool m_bInputEnabled = false;
    public bool m_bTiltEnabled = true;

    public bool m_bPressed = false;
    public int m_nTapCount = 0;
    public int m_nSwipeCount = 0;
    public Vector2 m_vLastSwipeDirection = Vector2.zero;

    public void SetPlayerInputEnabled(bool on)
    {
        m_bInputEnabled = on;
        Main.InputManager.RegisterInputReceiver(this, on);
    }

    public void SetTiltEnabled(bool on)
    {
        m_bTiltEnabled = on;
    }

    public void ProcessTapDown(Vector2 position)
    {
        m_bPressed = m_bInputEnabled;
    }

    public void ProcessTapUp(Vector2 startPosition, Vector2 endPosition)
    {
        if (m_bInputEnabled)
        {
            m_nTapCount++;
        }
        m_bPressed = false;
    }

    public void ProcessSwipe(Vector2 startPosition, Vector2 endPosition)
    {
        m_bPressed = false;
        if (m_bInputEnabled)
        {
            m_nSwipeCount++;
            Vector2 swipe = endPosition - startPosition;
            m_vLastSwipeDirection = swipe / Mathf.Max(swipe.magnitude, 0.0001f);
        }
    }

    public float GetMinimumSwipeLength()
    {
        return m_fMinimumSwipeLength;
    }
}
