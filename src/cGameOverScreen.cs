/*
 * The game-over page (GAME_OVER_SCREEN): shown before the results when a run is lost and the player
 * may still continue it. It shows the score reached. Its buttons: retry goes on from the last
 * checkpoint (a retry while this page is up counts as a revive: the score, time and energy pip
 * are given back); watch-video asks for the checkpoint-revive video; skip ends the run and shows
 * the results.
 */
using UnityEngine;
using TMPro;

public class cGameOverScreen : MonoBehaviour
{
    public TextMeshProUGUI m_ScoreText;

    void OnEnable()
    {
        // The replay that may have led here is over.
        Main.UIManager.HidePage(cPage.ePage.REPLAY_SCREEN);
        cGlobalData.SetFormattedNumber(m_ScoreText, Main.GameModeManager.GetScore());
    }

    bool CanPress()
    {
        return Main.GameManager.m_State == cGameManager.eState.LEVEL_COMPLETE
            && Main.UIManager.IsPageActive(cPage.ePage.GAME_OVER_SCREEN);
    }

    public void OnRetryPressed()
    {
        if (!CanPress())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        if (!Main.m_EnergyManager.HasEnergy())
        {
            Main.UIManager.ShowPage(cPage.ePage.ENERGY_SCREEN);
            return;
        }

        Main.GameManager.StartCoroutine(Main.GameManager.ResultsRetryRoutine(false));
    }

    public void OnWatchVideoPressed()
    {
        if (!CanPress())
        {
            return;
        }

        // The page stays up, so the video's reward starts the level as a revive.
        Main.VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.CHECKPOINT_REVIVE, cGameManager.eState.NONE, cPage.ePage.NONE);
    }

    public void OnSkipPressed()
    {
        if (!CanPress())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.UIManager.HidePage(cPage.ePage.GAME_OVER_SCREEN);
        // The results page does the scoring and saving when it is enabled.
        Main.UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);
    }
}
