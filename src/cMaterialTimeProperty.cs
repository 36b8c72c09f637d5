using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a float shader property with wrapping time on a per-object material copy.
/// </summary>
public class cMaterialTimeProperty : MonoBehaviour {
    public Image    m_Image;
    public Renderer m_Renderer;
    public string   m_PropertyName          = "_MaterialTime";
    public float    m_TimeMax               = 1.0f;             // When time passes this value, it resets by subtracting it
    public float    m_TimeMultiplier        = 1.0f;             // Multiplier when incrementing the time (use this to slow or speed up the effect)
    public float    m_CurrentTime;

    protected Material m_MaterialInstance;
    private int m_MaterialPropertyNameID;

    void Start() {
        m_MaterialPropertyNameID = Shader.PropertyToID(m_PropertyName);
        SetupImageMaterial();
        SetupRendererMaterial(false);
    }

    void Update() {
        if(m_MaterialInstance == null) {
            return;
        }
        // Increment timer
        m_CurrentTime += Time.deltaTime * m_TimeMultiplier;
        // Check if we have hit our max time period
        if(m_CurrentTime > m_TimeMax) {
            // If we are over the time reset, keep going
            m_CurrentTime -= m_TimeMax;
        }
        // Send it through to the property
        m_MaterialInstance.SetFloat(m_MaterialPropertyNameID, m_CurrentTime);
    }

    void SetupImageMaterial() {
        if (m_Image == null) {
            return;
        }

        if (m_MaterialInstance == null) {
            // Copied so that animating it does not affect other Images that share the material.
            m_MaterialInstance = new Material(m_Image.material);
        }
        // When both an Image and a Renderer are set, the Renderer setup keeps this same instance.
        m_Image.material = m_MaterialInstance;
    }

    public void SetupRendererMaterial(bool bForceChange = false) {
        if(m_Renderer == null) {
            return;
        }

        if (m_MaterialInstance == null || bForceChange) {
            if (m_MaterialInstance && m_MaterialInstance != m_Renderer.sharedMaterial) {
                Destroy(m_MaterialInstance);
            }

            // Renderer.material returns a per-renderer instance; the previous one is destroyed to
            // avoid leaking it, unless the renderer still holds it and hands it back here.
            m_MaterialInstance = m_Renderer.material;
        } else if (m_MaterialInstance) {
            m_Renderer.material = m_MaterialInstance;
        }
    }
}
