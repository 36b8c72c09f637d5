/*
 * Drives the settings screen: each toggle mirrors a stored setting when the screen is enabled and
 * flips it when pressed, passing the change on to audio, haptics, tilt or frame rate. Most
 * settings live in the player save data as "disabled" flags, so toggles show their inverse; the
 * energy saver is kept in PlayerPrefs instead. Awake records the scroll content height, which
 * OnEnable uses to shrink the list when haptics are unsupported. Update refreshes the login button
 * text on a timer and applies a chosen quality level only after a short delay. Disabling the
 * screen saves the game.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class cSettingsScreen : MonoBehaviour, IAwake
{
    [SerializeField]
    private GameObject m_HapticHolderGameObject;
    [SerializeField]
    [Space]
    private cSwitchToggle m_MusicToggle;
    [SerializeField]
    private cSwitchToggle m_SFXToggle;
    [SerializeField]
    private cSwitchToggle m_VOToggle;
    [SerializeField]
    private cSwitchToggle m_HapticToggle;
    [SerializeField]
    private cSwitchToggle m_EnergySaverToggle;

    [SerializeField]
    private cSwitchToggle m_TiltToggle;
    [SerializeField]
    private cButton m_GooglePlayButton;
    [SerializeField]
    private TextMeshProUGUI m_GooglePlayButtonText;

    [Space]
    [SerializeField]
    private RectTransform m_QualitySliderNob;
    [SerializeField]
    private RectTransform m_LowQualityNobPosition;
    [SerializeField]
    private RectTransform m_MediumQualityNobPosition;
    [SerializeField]
    private RectTransform m_HighQualityNobPosition;

    /// <summary>
    /// Fetched from the save data component on first use and kept after that.
    /// </summary>
    cSaveDataComponent_Player.cSaveDataPlayer saveData;
    public cSaveDataComponent_Player.cSaveDataPlayer m_SaveData
    {
        get
        {
            if (saveData == null)
            {
                saveData = Main.SaveDataComponentPlayer.GetSaveData();
            }
            return saveData;
        }
    }

    ScrollRect m_ScrollRect;
    float m_OriginalScrollHeight;
    LayoutElement m_HapticLayout;
    bool m_bIsHapticSupported;

    /// <summary>
    /// Paces how often the login button text is refreshed while the screen is open.
    /// </summary>
    cTimer m_GooglePlayLoginTimer = new cTimer(0.5f);

    /// <summary>
    /// Pending delayed quality change, or null when none is waiting. m_QualitySwitchTo is the level
    /// last chosen on the slider, whether pending or applied.
    /// </summary>
    cTimer m_SettingsSwitchTimer;
    cQualityManager.eQuality m_QualitySwitchTo = cQualityManager.eQuality.MEDIUM;

    public void OnAwake()
    {
        Main.QualityManager.UpdateTargetFrameRate();
    }

    void Awake()
    {
        m_ScrollRect = GetComponentInChildren<ScrollRect>();
        // Measured once, before OnEnable can shrink the content, so each enable sizes from the
        // full height instead of shrinking it again.
        m_OriginalScrollHeight = m_ScrollRect.content.rect.height;
        m_HapticLayout = m_HapticHolderGameObject.GetComponent<LayoutElement>();
    }

    void OnEnable()
    {

        // Haptic support is checked again on every enable.
        m_bIsHapticSupported = (iOSHapticFeedback.Instance.GetCanUseHaptic());

        // Stored flags mean disabled, so each toggle is set to the inverse of its flag.
        m_MusicToggle.SetStateInstantly(!m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
        m_SFXToggle.SetStateInstantly(!m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX));
        m_VOToggle.SetStateInstantly(!m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_VO));

        m_TiltToggle.SetStateInstantly(!m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_TILT));

        // Creates the key with 0 (off) on first use, so the read below and later presses always
        // find a value.
        if (!PlayerPrefs.HasKey("prefs_key_battery_saver"))
        {
            PlayerPrefs.SetInt("prefs_key_battery_saver", 0);
        }

        m_EnergySaverToggle.SetStateInstantly(PlayerPrefs.GetInt("prefs_key_battery_saver") != 0 ? true : false);

        Vector2 newSize = m_ScrollRect.content.sizeDelta;

        if (m_bIsHapticSupported)
        {
            m_HapticLayout.gameObject.SetActive(true);
            m_HapticToggle.SetStateInstantly(!m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_HAPTIC));
            newSize.y = m_OriginalScrollHeight;
        }
        else
        {
            m_HapticLayout.gameObject.SetActive(false);
            // Without haptics, the row is hidden and its preferred height is taken off the
            // scrolling content height.
            newSize.y = m_OriginalScrollHeight - m_HapticLayout.preferredHeight;
        }

        RefreshGooglePlayLoginButton();
        m_GooglePlayLoginTimer.ResetTimer();

        m_ScrollRect.content.sizeDelta = newSize;

        // Any quality switch still waiting on its timer is dropped, and the slider is placed at
        // the level currently in effect. Levels other than LOW and MEDIUM show the HIGH position.
        m_SettingsSwitchTimer = null;
        m_QualitySwitchTo = Main.QualityManager.GetQualityLevel();
        switch(m_QualitySwitchTo)
        {
            case cQualityManager.eQuality.LOW:
                m_QualitySliderNob.anchoredPosition = m_LowQualityNobPosition.anchoredPosition;
                break;
            case cQualityManager.eQuality.MEDIUM:
                m_QualitySliderNob.anchoredPosition = m_MediumQualityNobPosition.anchoredPosition;
                break;
            default:
                m_QualitySliderNob.anchoredPosition = m_HighQualityNobPosition.anchoredPosition;
                break;
        }
    }

    void OnDisable()
    {
        // Persists any settings changed while the screen was open.
        Main.SaveDataManager.SaveGame();
    }

    private void Update()
    {
        if(m_GooglePlayLoginTimer.Update())
        {
            RefreshGooglePlayLoginButton();
        }

        // Applies the chosen level once the delay timer reports done, then clears the timer so it
        // fires only once.
        if(m_SettingsSwitchTimer != null && m_SettingsSwitchTimer.Update())
        {
            m_SettingsSwitchTimer = null;
            Main.QualityManager.SetQualityLevel(m_QualitySwitchTo);
        };
    }

    void RefreshGooglePlayLoginButton()
    {
        bool bSignIn = ElneRex.Social.cNativeSocial.Agent.IsLoggedIn();

        // The button offers the opposite of the current login state.
        m_GooglePlayButtonText.SetText(bSignIn == false ? "Log In" : "Log Out");
    }

    public void OnMusicToggleButtonPressed()
    {
        // state is the old disabled flag, and the stored flag becomes its inverse. Since the
        // toggle shows the inverse of the flag, state is also the new on state: a flag of true
        // becomes false, and the toggle and music turn on.
        bool state = m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO);
        m_SaveData.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO, !state);
        m_MusicToggle.SetState(state);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
        Main.AudioManager.ToggleMusicGlobal(state);
    }

    public void OnSFXToggleButtonPressed()
    {
        bool state = m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX);
        m_SaveData.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX, !state);
        m_SFXToggle.SetState(state);
        // Sounds are switched before the click is requested, unlike in the music and voice
        // handlers, so the request is made under the new setting.
        Main.AudioManager.ToggleSoundsGlobal(state);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
    }

    public void OnVOToggleButtonPressed()
    {
        bool state = m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_VO);
        m_SaveData.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_VO, !state);
        m_VOToggle.SetState(state);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
        Main.AudioManager.ToggleVOGlobal(state);
    }

    public void OnHapticToggleButtonPressed()
    {
        if (m_bIsHapticSupported == false)
        {
            Debug.Log("[Settings] GGG: Haptic toggle not responding, because Haptic is not supported.");
            return;
        }

        // Unlike the other handlers, state here is the new disabled flag, so haptics are wanted
        // and the toggle is shown on when it is false.
        bool state = !m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_HAPTIC);
        m_SaveData.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_HAPTIC, state);

        iOSHapticFeedback.Instance.SetWantUseHaptic(!state);

        m_HapticToggle.SetState(!state);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
    }

    public void OnTiltToggleButtonPressed()
    {
        bool state = m_SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_TILT);
        m_SaveData.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_TILT, !state);
        m_TiltToggle.SetState(state);
        Main.PlayerManager.m_PlayerController.SetTiltEnabled(state);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);

    }

    public void OnEnergySaverToggleButtonPressed()
    {
        if (!PlayerPrefs.HasKey("prefs_key_battery_saver"))
        {
            PlayerPrefs.SetInt("prefs_key_battery_saver", 0);
        }

        // stateOff holds the new value: the inverse of the stored one. It is written back as 1 or
        // 0 before the target frame rate is updated.
        bool stateOn = PlayerPrefs.GetInt("prefs_key_battery_saver") != 0 ? true : false;

        bool stateOff = !stateOn;

        PlayerPrefs.SetInt("prefs_key_battery_saver", (stateOff == true) ? 1 : 0);
        m_EnergySaverToggle.SetState(stateOff);
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
        Main.QualityManager.UpdateTargetFrameRate();
    }

    public void OnQualityButtonPressed(int qualityIndex)
    {
        cQualityManager.eQuality newQualitySetting;
        RectTransform newSliderTransform;
        // Index 0 or below maps to LOW, 1 to MEDIUM, and 2 or above to HIGH.
        if (qualityIndex <= 0)
        {
            newQualitySetting = cQualityManager.eQuality.LOW;
            newSliderTransform = m_LowQualityNobPosition;
        }
        else if (qualityIndex == 1)
        {
            newQualitySetting = cQualityManager.eQuality.MEDIUM;
            newSliderTransform = m_MediumQualityNobPosition;
        }
        else
        {
            newQualitySetting = cQualityManager.eQuality.HIGH;
            newSliderTransform = m_HighQualityNobPosition;
        }

        // Compared against the last chosen level, so pressing the same level again does nothing.
        // Each new choice moves the nob at once and starts a fresh 0.1 s timer, replacing any
        // pending one, so fast presses apply only the last choice.
        if(newQualitySetting != m_QualitySwitchTo)
        {
            m_QualitySliderNob.anchoredPosition = newSliderTransform.anchoredPosition;
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_TOGGLE, null, true);
            m_QualitySwitchTo = newQualitySetting;
            m_SettingsSwitchTimer = new cTimer(0.1f);
        }

    }
}
