/*
 * An on/off switch on the settings screen. SetState moves the switch with its animation (Animator
 * bool "On"); SetStateInstantly sets it without animating, used when the screen opens. The on and
 * off objects show which side the switch is on.
 */
using UnityEngine;

public class cSwitchToggle : MonoBehaviour
{
    public const string ANIM_ON_BOOL = "On";

    public GameObject m_OnObject;
    public GameObject m_OffObject;
    public Animator m_Animator;

    public void SetState(bool on)
    {
        ApplyState(on);
        m_Animator.SetBool(ANIM_ON_BOOL, on);
    }

    public void SetStateInstantly(bool on)
    {
        ApplyState(on);
    }

    void ApplyState(bool on)
    {
        m_OnObject.SetActive(on);
        m_OffObject.SetActive(!on);
    }
}
