/*
 * Applies quality downgrades once in Awake, then disables itself. It can hide the object on LOW or
 * below HIGH, swap the shader on LOW, and turn shadows off below HIGH.
 */
using UnityEngine;

public class cDisableOnQuality : MonoBehaviour {
    public bool m_bDisableOnLow;
    public bool m_bDisableOnMedium;
    public Shader m_ShaderToSwap;
    public bool m_bDisableShadowsOnLowEnd;

    // Use this for initialization
    void Awake () {
        cQualityManager.eQuality Quality = Main.QualityManager.GetQualityLevel();
        Renderer Renderer = GetComponent<Renderer>();
        if (m_bDisableOnLow && Quality == cQualityManager.eQuality.LOW) {
            gameObject.SetActive(false);
        }

        // Any level other than HIGH matches, so this option also hides the object on LOW.
        if (m_bDisableOnMedium && Quality != cQualityManager.eQuality.HIGH) {
            gameObject.SetActive(false);
        }

        if (Quality == cQualityManager.eQuality.LOW && Renderer != null && m_ShaderToSwap != null) {
            // Changing sharedMaterial affects every renderer that uses this material.
            Renderer.sharedMaterial.shader = m_ShaderToSwap;
            cMaterialTimeProperty TimerProperty = GetComponent<cMaterialTimeProperty>();
            if (TimerProperty != null) {
                // Stops cMaterialTimeProperty so it no longer updates the swapped material.
                TimerProperty.enabled = false;
            }
        }

        if (m_bDisableShadowsOnLowEnd && Quality != cQualityManager.eQuality.HIGH && Renderer != null) {
            Renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            Renderer.receiveShadows = false;
        }
        enabled = false;
    }
}
