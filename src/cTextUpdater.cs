/*
 * Keeps a TextMeshPro label in step with a player setting chosen by m_TextType, writing the
 * localized On, Off or N/A word taken from save data. It fills the text once in Start, then every
 * frame unless m_bUpdateEnabled is false. When m_bAccesFromManager is set, it registers with the
 * UI manager, so other code can refresh it or overwrite it by type with a string or a formatted
 * number.
 */
using UnityEngine;
using TMPro;

public class cTextUpdater : MonoBehaviour
{
    public enum eText
    {
        NOT_SET = 0,

        SETTINGS_MUSIC,
        SETTINGS_REPLAYKIT,
        SETTINGS_SFX,
        SETTINGS_VO,

        COUNT
    }
    public eText m_TextType;

    private TextMeshProUGUI m_Text;

    public bool m_bAccesFromManager;
    public bool m_bUpdateEnabled = true;

    public bool m_bRefreshOnPageTransition;

    private void Awake()
    {
        m_Text = GetComponent<TextMeshProUGUI>();

        // A missing type returns before registration, so the manager can never reach this label.
        if (m_TextType == eText.NOT_SET)
        {
            Debug.LogError("Text type not set!" + gameObject.name, gameObject);
            return;
        }

        if (m_bAccesFromManager)
        {
            // The manager keeps only the first label per type and logs any later one.
            Main.UIManager.RegisterText(m_TextType, this);
        }
    }
    
    private void Start()
    {
        // Disabling the component stops Unity's per-frame Update, so the direct call below is the
        // only automatic fill when updating is off.
        enabled = m_bUpdateEnabled;
        Update();
    }

    public void Update()
    {
        // Waits quietly until the label and save data exist; with updating on, the next frame
        // tries again.
        if (m_Text == null || Main.SaveDataPlayer == null)
        {
            return;
        }

        switch (m_TextType)
        {
            case eText.SETTINGS_MUSIC:
                // These flags record that a sound channel is disabled, so true shows Off.
                if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO))
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.Off);
                }
                else
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.On);
                }
                break;
            case eText.SETTINGS_SFX:
                if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX))
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.Off);
                }
                else
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.On);
                }
                break;
            case eText.SETTINGS_VO:
                if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_VO))
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.Off);
                }
                else
                {
                    m_Text.SetText(I2.Loc.ScriptLocalization.UI_General.On);
                }
                break;
            case eText.SETTINGS_REPLAYKIT:
                // When ReplayKit is unavailable the label shows N/A whatever is saved. Otherwise
                // this flag records enabling, so true shows On.
                if(!Main.RalsaTro.IsReplayKitAvailable())
                {
                    m_Text.text = I2.Loc.ScriptLocalization.UI_General.NA;
                }
                else if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT))
                {
                    m_Text.text = I2.Loc.ScriptLocalization.UI_General.On;
                }
                else
                {
                    m_Text.text = I2.Loc.ScriptLocalization.UI_General.Off;
                }
                break;
        }
    }

    public void SetText(string text)
    {
        m_Text.SetText(text);
    }

    public void RefreshText()
    {
        // Recomputes the text from settings; the manager calls this when UpdateText gets no
        // string.
        Update();
    }
    public void SetFormattedNumber(int value)
    {
        cGlobalData.SetFormattedNumber(m_Text, value);
    }
}
