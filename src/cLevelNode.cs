/*
 * One level on the map (cLevelScrollMap). It holds the level button, the unlocked and locked
 * holders, the star icons, the labels, the unlock animation and the path line that leads on to the
 * next level. The map drives everything; the node only fills its line and switches its
 * call-to-action animation. m_Index is the 0-based level index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cLevelNode : MonoBehaviour
{
    public enum eLineState
    {
        Empty,
        Half,
        Full
    }

    /// <summary>
    /// The Animator bool that makes a button call for attention (also used by the traits buttons).
    /// </summary>
    public const string ANIM_CALL_TO_ACTION_BOOL = "CallToAction";

    public int m_Index;

    public Button m_Button;
    public Animator m_ButtonAnimator;
    public Transform m_Root;
    public Transform m_UnlockedHolder;
    public Transform m_LockedHolder;

    public GameObject m_MiniNodeHolder;
    public Image m_MiniNodeImage;

    public GameObject[] m_StarsEmpty = new GameObject[0];
    public GameObject[] m_StarsFull = new GameObject[0];

    public TextMeshProUGUI m_LabelDefault;
    public TextMeshProUGUI m_LabelGold;

    /// <summary>
    /// The unlock animation, played when the line reaches this level.
    /// </summary>
    public Animation m_Animation;

    // The path towards the next level: the background line, the line that fills over it, and the
    // particles that run along it while it fills.
    public Image m_BackgroundLine;
    public Image m_UnlockLine;
    public cUIParticleSystem m_LineParticles;

    /// <summary>
    /// The star gate, trait or beast point marker on this node's line; made by the map at start.
    /// </summary>
    [HideInInspector]
    public cLevelSelectLineNode m_LineNode;
    [HideInInspector]
    public int m_nStarsRequiredToProgress;
    [HideInInspector]
    public eLineState m_LineState = eLineState.Empty;

    /// <summary>
    /// Fills the unlock line to progress (0 empty, 1 full). The line grows along its length (local
    /// y scale).
    /// </summary>
    public void SetLineProgress(float progress)
    {
        Vector3 scale = m_UnlockLine.transform.localScale;
        scale.y = Mathf.Clamp01(progress);
        m_UnlockLine.transform.localScale = scale;
    }

    public void SetCallToAction(bool on)
    {
        m_ButtonAnimator.SetBool(ANIM_CALL_TO_ACTION_BOOL, on);
    }

    /// <summary>
    /// Editor helper: puts a copy of template in this node's place (same parent and index) and
    /// removes this node.
    /// </summary>
    public cLevelNode ReplaceWithClone(cLevelNode template)
    {
        cLevelNode clone = Instantiate(template, transform.parent);
        clone.m_Index = m_Index;
        clone.gameObject.name = gameObject.name;
        clone.transform.position = transform.position;

        DestroyImmediate(gameObject);

        return clone;
    }
}
