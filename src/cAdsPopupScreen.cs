/*
 * The ads popup (ADS_POPUP_SCREEN), opened by its page; closing it notes the time
 * (cGameManager.SetAdsPageClosedTime). Its three choices are the ones the "Ads Popup" event names:
 * keep the ads (closes), watch a video for minutes without interstitials (the video ads manager
 * pays them and logs that choice; a failed video shows this page again), or buy the no-ads item
 * (closes once bought).
 */
using UnityEngine;

public class cAdsPopupScreen : MonoBehaviour
{
    public void OnKeepAdsPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.AnalyticsManager.LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.Enable);
        Close();
    }

    public void OnWatchVideoPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.DISABLE_ADS, cGameManager.eState.NONE, cPage.ePage.ADS_POPUP_SCREEN);
    }

    public void OnBuyNoAdsPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.AnalyticsManager.LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.IAP);
        Main.FatStoreManager.StartPurchaseItem(Main.NoAdsItemID, true, null, itemID => Close());
    }

    void Close()
    {
        Main.UIManager.HidePage(cPage.ePage.ADS_POPUP_SCREEN);
        Main.GameManager.SetAdsPageClosedTime();
    }
}
