/*
 * Turns single-finger touches into tap-down, swipe and tap-up callbacks for one registered
 * receiver, and gates both that touch handling and Unity's UI event system behind a bitmask of
 * blockers. Update polls the sub-frame input source each frame and runs ProcessTouchInput only
 * when no blocker in the low 16 bits is set. It then clears the ad blocker once the ad framework
 * reports inactive, and drops the one-frame blocker. SetInputBlockerActive and Update re-check the
 * event-system mask to switch the EventSystem and its input module together. A receiver must be
 * registered first, since registration also sets the swipe threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class cInputManager : MonoBehaviour
{
    /// <summary>
    /// Bit flags, combined in m_InputBlockers so several systems can block at once and each clears
    /// only its own bit.
    /// </summary>
    public enum InputBlocker
    {
        None = 0,
        AdFramework  = 1 << 0,
        Tutorial     = 1 << 1,
        Purchasing   = 1 << 2,

        GameTouchInput   = 1 << 8,
        TouchInputNextFrame = 1 << 9,
        GameEventSystem  = 65536,
    }

    private bool m_bPressed = false;
    private bool m_bSwiped = false;
    private float m_fSwipeMinimumLength;
    private Vector2 m_EndPosition = Vector2.zero;
    private Vector2 m_StartPosition = Vector2.zero;
    private EventSystem m_EventSystem;
    private StandaloneInputModule m_InputModule;

    public IReceiveInput m_InputReceiver = null;

    /// <summary>
    /// Covers bits 0 to 15: every blocker except GameEventSystem (bit 16), so that flag alone
    /// leaves touch processing running.
    /// </summary>
    private const int msc_TouchInputMask = 0xFFFF;
    /// <summary>
    /// Covers bits 0 to 7 and 16 to 23, so GameTouchInput (256) and TouchInputNextFrame (512) block
    /// touches while the UI event system stays on.
    /// </summary>
    private const int msc_EventSystemMask = 0xFF00FF;

    private int m_InputBlockers = 0;

    void Awake()
    {
        // Both components are expected on this same GameObject.
        m_EventSystem = GetComponent<EventSystem>();
        m_InputModule = GetComponent<StandaloneInputModule>();
        m_InputModule.forceModuleActive = false;
        
        // Publishes this instance through Main.InputManager for other code to reach.
        Main.InputManager = this;
    }

    private void OnEnable()
    {
        // Drops any press in progress so a re-enabled manager never resumes a stale touch.
        ResetInput();
    }

    private void SetEventSystemEnabled(bool bEnabled)
    {
        m_EventSystem.enabled = bEnabled;
        m_InputModule.enabled = bEnabled;
    }

    public void SetInputBlockerActive(InputBlocker blocker, bool active = true)
    {
        if(active)
        {
            m_InputBlockers |= (int)blocker;
        }
        else
        {
            m_InputBlockers &= ~(int)blocker;
        }

        // With only GameTouchInput set, 256 & 0xFF00FF is 0, so the event system is re-enabled
        // even though game touches stay blocked.
        if((m_InputBlockers & msc_EventSystemMask) != 0)
        {
            SetEventSystemEnabled(false);
        }
        else
        {
            SetEventSystemEnabled(true);
        }
    }

    public bool IsInputBlocked()
    {
        // True for any flag, including the one-frame TouchInputNextFrame bit.
        return (m_InputBlockers != 0);
    }

    void Update()
    {
        ElneRex.SubFrameInput.Update();
        
        if ((m_InputBlockers & msc_TouchInputMask) == 0 && m_InputReceiver != null)    
        {
            ProcessTouchInput();
        }
        
        if(m_InputBlockers != 0)
        {
            // The ad blocker is lifted here automatically, with no SetInputBlockerActive call,
            // once the ad framework is no longer active.
            if((m_InputBlockers & (int)InputBlocker.AdFramework) != 0 && !Main.AdFrameworkInterface.IsActive())
            {
                m_InputBlockers &= ~(int)InputBlocker.AdFramework;

                // clear out the newly started touches we might have for this frame
                // so they are not passed on as game input once the ad has closed
                ElneRex.SubFrameInput.CancelAllTouches();
            }

            // clear the input next frame flag after the first frame
            m_InputBlockers &= ~(int)InputBlocker.TouchInputNextFrame;

            // Update only re-enables; disabling happens in SetInputBlockerActive.
            if((m_InputBlockers & msc_EventSystemMask) == 0)
            {
                // reenable the event system
                SetEventSystemEnabled(true);
            }
        }
    }

    /// <summary>
    /// Counts a hit only when it or a parent has a Button, so touches over other UI graphics still
    /// reach the game.
    /// </summary>
    bool IsPositionOverUIObject(Vector2 Position)
    {
        if (EventSystem.current == null)
        {
            return false;
        }

        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Position;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        for(int i = 0; i < results.Count; i++)
        {
            if(results[i].gameObject.GetComponentInParent<UnityEngine.UI.Button>() != null)
            {
                return true;
            }
        }
        return false;
    }

    void ProcessTouchInput()
    {
        if (ElneRex.SubFrameInput.touchCount > 0)
        {
            // Walks every sub-frame sample of finger 0, from index GetBackTouchCount(0) down to 0.
            for (int i = ElneRex.SubFrameInput.GetBackTouchCount(0); i >= 0; i--)
            {
                ElneRex.ConciseTouch t = ElneRex.SubFrameInput.GetTouch(0, i);

                // (m_bPressed) is true while the touch that started the press is still active.
                if (m_bPressed)
                {
                    // Updated before the release check so swipe and tap-up both use the latest
                    // point.
                    m_EndPosition = t.position;

                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    {
                        m_bPressed = false;
                    }

                    // Evaluated on every sample of a press, so ProcessSwipe can fire repeatedly
                    // while the distance stays over the threshold.
                    if (IsSwipe())
                    {
                        // A swipe has happened
                        m_bSwiped = true;
                        // inform the game of the swipe.
                        m_InputReceiver.ProcessSwipe(m_StartPosition, m_EndPosition);
                    }

                    if(m_bPressed == false)
                    {
                        // Fires on release even after a swipe; m_bSwiped is then cleared for the
                        // next press.
                        m_InputReceiver.ProcessTapUp(m_StartPosition, m_EndPosition);
                        m_bSwiped = false;
                    }
                }
                else if (t.phase == TouchPhase.Began)
                {
                    // check to see if the user tapped on a UI button, if they did
                    // ignore the touch.
                    if (!IsPositionOverUIObject(t.position))
                    {
                        m_EndPosition = t.position;
                        m_StartPosition = t.position;
                        m_bPressed = true;
                        m_InputReceiver.ProcessTapDown(m_StartPosition);
                    }
                }
                else
                {
                    // A non-Began sample with no active press, such as a touch that began over a
                    // button, just clears state.
                    ResetInput();
                }
            }
        }
    }

    bool IsSwipe()
    {
        float length = (m_EndPosition - m_StartPosition).magnitude;

        // Inclusive: a distance exactly equal to the threshold counts as a swipe.
        return (length >= m_fSwipeMinimumLength) ? true : false;
    }

    public void ResetInput()
    {
        m_bPressed = false;
        m_bSwiped = false;
        m_StartPosition = Vector3.zero;
        m_EndPosition = m_StartPosition;
    }

    public bool IsPressed()
    {
        return m_bPressed;
    }

    public bool HasSwiped()
    {
        return m_bSwiped;
    }

    /// <summary>
    /// Reads Unity's Input directly, ignoring blockers and the sub-frame source; position is
    /// written only when true is returned.
    /// </summary>
    public bool IsPressed(ref Vector2 position, bool bTouchBegan)
    {
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);

            // bTouchBegan determines if we want to end or begin a tap.
            if ((bTouchBegan == true && t.phase == TouchPhase.Began) || (bTouchBegan == false && t.phase == TouchPhase.Ended))
            {          
                position.x = t.position.x;
                position.y = t.position.y;
                return true;
            }
        }

        return false;
    }

    public Vector2 GetEndPosition()
    {
        return m_EndPosition;
    }

    public void RegisterInputReceiver(IReceiveInput receiver, bool bReceive)
    {
        if(bReceive)
        {
            m_InputReceiver = receiver;
            // Scaled by device DPI: a receiver value of 50 at 424 DPI gives 50 * 424 / 212 = 100
            // pixels.
            m_fSwipeMinimumLength = m_InputReceiver.GetMinimumSwipeLength();

            // increase the minimum swipe length based on the dpi of the device, assume
            // that 212 is the lowest dpi of a device for now.
            m_fSwipeMinimumLength *= ElneRex.EffectiveDPI.Value / 212.0f;
        }
        else if (m_InputReceiver == receiver)
        { 
            // Unregistering clears the slot only if this receiver currently holds it, so an older
            // receiver cannot remove a newer one.
            m_InputReceiver = null;
        }
    }
}
