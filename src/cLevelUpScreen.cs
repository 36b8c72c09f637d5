/*
 * The level-up popup (page LEVEL_UP_SCREEN). The game manager opens it while a level-up is pending
 * (set by the experience manager) and no other popup is open; it shows the fan level reached. Its
 * button closes it, clears the pending level-up and turns the results page buttons back on, which
 * the results page held off while the level-up was pending.
 */
using UnityEngine;
using TMPro;

public class cLevelUpScreen : MonoBehaviour
{
    public TextMeshProUGUI m_LevelText;

    void OnEnable()
    {
        m_LevelText.SetText(string.Format("LEVEL {0}", Main.m_ExperienceManager.m_nLevelUpScreenToLevel));
    }

    public void OnContinuePressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        Main.GameManager.m_LevelUpPopupPending = false;
        Main.UIManager.HidePage(cPage.ePage.LEVEL_UP_SCREEN);
        Main.m_ResultScreen.ActivateButtons(true);
    }
}
