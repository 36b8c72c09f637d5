/*
 * A marker on the map's path after a level: a star gate (shows the stars needed and, when it can
 * be opened, a tap button that calls cLevelScrollMap.OnStargatePressed), a beast point reward, or a
 * trait unlock. The map instantiates one prefab per marked level (prefabs 0..3 trait unlocks in
 * eTraitUnlock order, 4 beast point, 5 star gate) and switches its locked state and gate button;
 * m_Animation is the reveal played when the filling line passes the marker.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cLevelSelectLineNode : MonoBehaviour
{
    public enum eType
    {
        StarGate,
        BeastPoint,
        JumpTrait,
        BeastModeTrait,
        TruckTrait,
        SpinTrait
    }

    public eType m_Type;

    public Animation m_Animation;

    /// <summary>
    /// The stars needed (star gates only).
    /// </summary>
    public TextMeshProUGUI m_Text;

    public GameObject m_UnlockedHolder;
    public GameObject m_LockedHolder;

    /// <summary>
    /// The gate's tap button; it must sit on a child object, as it is switched on and off.
    /// </summary>
    public Button m_StargateButton;

    public void SetText(string text)
    {
        m_Text.SetText(text);
    }

    public void SetLockedState(bool locked)
    {
        m_LockedHolder.SetActive(locked);
        m_UnlockedHolder.SetActive(!locked);
    }

    public void SetStargateButton(bool active)
    {
        m_StargateButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// The line passes an opened gate: the tap button goes, the gate shows unlocked and plays its
    /// reveal.
    /// </summary>
    public void TriggerStargateTapUnlock()
    {
        SetStargateButton(false);
        SetLockedState(false);
        m_Animation.Play();
    }
}
