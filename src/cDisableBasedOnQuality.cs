/*
 * In Awake, disables the chosen script when the device quality level is strictly below the
 * Inspector threshold by enum order; with no script set, it deactivates the whole GameObject
 * instead.
 */
using UnityEngine;

public class cDisableBasedOnQuality : MonoBehaviour {
    [Header("If scirpt is not set then the whole game object will be disabled")]
    public MonoBehaviour m_ScriptToDisable;

    [Header("Only disables if game quality level is LOWER than selected value")]
    public cQualityManager.eQuality m_DisableBelow;

    // Use this for initialization
    void Awake () {
        cQualityManager.eQuality Quality = Main.QualityManager.GetQualityLevel();
        if((int)Quality < (int)m_DisableBelow) {
            if (m_ScriptToDisable != null) {
                m_ScriptToDisable.enabled = false;
            } else {
                gameObject.SetActive(false);
            }
        }
    }
}
