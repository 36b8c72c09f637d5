/*
 * The title screen (page TITLE_SCREEN). Its buttons lead to the menu states through the transition
 * screen: play (the level map), settings, traits and sponsors; the store opens as an overlay page
 * closed by the top bar's home button. It also holds the cross-promo video panel that the game
 * manager shows when the page has come in. While the trait-upgrade tutorial runs, the traits button
 * calls for attention.
 */
using UnityEngine;

public class cTitleScreen : MonoBehaviour, IAwake
{
    public cCrossPromoVideoDisplay m_XPro;
    public GameObject m_XProHolder;
    public Animator m_TraitsButtonAnimator;

    public void OnAwake()
    {
        Main.m_TitleScreen = this;
    }

    void OnEnable()
    {
        m_TraitsButtonAnimator.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, Main.GameManager.m_bTraitUpgradeFTUEActive);
    }

    public void OnPlayPressed()
    {
        GoTo(cGameManager.eState.LEVEL_SELECT);
    }

    public void OnSettingsPressed()
    {
        GoTo(cGameManager.eState.SETTINGS);
    }

    public void OnTraitsPressed()
    {
        GoTo(cGameManager.eState.TRAITS);
    }

    public void OnSponsorsPressed()
    {
        GoTo(cGameManager.eState.SPONSORS);
    }

    public void OnStorePressed()
    {
        if (!CanPress())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.UIManager.ShowPage(cPage.ePage.STORE_SCREEN);
        // The home button closes the store again.
        Main.m_TopBarScreen.ShowHomeButton();
    }

    void GoTo(cGameManager.eState state)
    {
        if (!CanPress())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.GameManager.TransitionToState(state);
    }

    bool CanPress()
    {
        // Buttons work only on the settled title screen, not under the privacy page.
        return Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN
            && !Main.GameManager.IsTransitioning()
            && !Main.UIManager.IsPageActive(cPage.ePage.PRIVACY_SCREEN);
    }
}
