/*
 * The energy page (ENERGY_SCREEN): the pips out of the limit, the time until the next one, and a
 * button to watch a video for more energy (the video ads manager pays the reward and refreshes this
 * screen).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cEnergyScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_PipsText;
    public TextMeshProUGUI m_TimerText;
    public Button m_WatchVideoButton;

    public string m_FullText = "FULL";

    public void OnAwake()
    {
        Main.EnergyScreen = this;
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        cEnergyManager energy = Main.m_EnergyManager;
        bool bUnlimited = energy.HasUnlimitedEnergy();
        int nSeconds = energy.GetSecondsUntilNextPip();

        m_PipsText.SetText(string.Format("{0}/{1}", energy.GetPips(), energy.GetLimit()));
        m_TimerText.SetText(bUnlimited || nSeconds <= 0 ? m_FullText : cGlobalData.GetFormattedTime(nSeconds, false, true, false));
        m_WatchVideoButton.interactable = !bUnlimited;
    }

    public void OnWatchVideoPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.ENERGY_GAIN_STORE, cGameManager.eState.NONE, cPage.ePage.NONE);
    }

    public void OnClosePressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.UIManager.HidePage(cPage.ePage.ENERGY_SCREEN);
    }
}
