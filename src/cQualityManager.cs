/*
 * Keeps the graphics quality level (low, medium, high) and the frame-rate target. The level is
 * read from PlayerPrefs at start and saved there when the settings screen changes it; components
 * that depend on it (quality culling, the menu backdrop, the quality slider) read GetQualityLevel.
 * The frame-rate target is lowered while the battery saver (PlayerPrefs "prefs_key_battery_saver",
 * set by the settings screen) is on. m_NativeResolution is the screen's resolution at start, before
 * anything changes it.
 */
using UnityEngine;

public class cQualityManager : MonoBehaviour
{
    public enum eQuality
    {
        LOW,
        MEDIUM,
        HIGH
    }

    public eQuality m_DefaultQuality = eQuality.MEDIUM;
    public int m_nTargetFrameRate = 60;
    public int m_nBatterySaverFrameRate = 30;

    [HideInInspector]
    public Resolution m_NativeResolution;

    private eQuality m_eQuality;

    private void Awake()
    {
        Main.QualityManager = this;

        m_NativeResolution = Screen.currentResolution;

        m_eQuality = (eQuality)Mathf.Clamp(PlayerPrefs.GetInt(cGlobalData.PREF_KEY_QUALITY_LEVEL, (int)m_DefaultQuality), (int)eQuality.LOW, (int)eQuality.HIGH);
        Debug.Log("Quality level: " + m_eQuality);

        UpdateTargetFrameRate();
    }

    public eQuality GetQualityLevel()
    {
        return m_eQuality;
    }

    /// <summary>
    /// Applies the level and saves it for the next launch.
    /// </summary>
    public void SetQualityLevel(eQuality quality)
    {
        m_eQuality = quality;

        PlayerPrefs.SetInt(cGlobalData.PREF_KEY_QUALITY_LEVEL, (int)quality);
        PlayerPrefs.Save();

        Debug.Log("Quality level set to " + quality);
    }

    public void UpdateTargetFrameRate()
    {
        bool bBatterySaver = PlayerPrefs.GetInt(cGlobalData.PREF_KEY_BATTERY_SAVER, 0) != 0;
        Application.targetFrameRate = bBatterySaver ? m_nBatterySaverFrameRate : m_nTargetFrameRate;
    }
}
