/*
 * A tagged UI button. Its Button's onClick calls OnPressed, which plays the press sound and does
 * what the tag (m_Button) asks: a cross-promo video tap is logged for analytics with the location
 * of the promo display the button belongs to.
 */
using UnityEngine;

public class cButton : MonoBehaviour
{
    public enum eButton
    {
        NONE,
        CROSS_PROMO_VIDEO_TAPPED
    }

    public eButton m_Button = eButton.NONE;

    public void OnPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        if (m_Button == eButton.CROSS_PROMO_VIDEO_TAPPED)
        {
            cCrossPromoVideoDisplay display = GetComponentInParent<cCrossPromoVideoDisplay>();
            string strLocation = display != null ? display.m_Location : string.Empty;
            Main.AnalyticsManager.LogCrossPromoVideoPressed(gameObject.name, strLocation);
        }
    }
}
