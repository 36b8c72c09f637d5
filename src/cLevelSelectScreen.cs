/*
 * The level map page (LEVEL_SELECT_SCREEN) around the scrolling map: it owns the traits button.
 * The button is shown once a trait is unlocked, except while the map's line-fill sequence hides it
 * (ShowTraits); during the truck-trait tutorial it is forced on and calls for attention. Pressing it
 * goes to the traits screen through the transition screen.
 */
using UnityEngine;

public class cLevelSelectScreen : MonoBehaviour, IAwake
{
    public GameObject m_TraitsButton;
    public Animator m_TraitButtonAnimator;

    private bool m_bShowTraits = true;

    public void OnAwake()
    {
        Main.m_LevelSelectScreen = this;
    }

    private void OnEnable()
    {
        // A fill sequence the map has just started keeps the button hidden until it ends.
        bool bFilling = Main.m_LevelScrollMap != null && Main.m_LevelScrollMap.m_bAnimationInterupted;
        m_bShowTraits = !bFilling;

        RefreshTraitsButton();
        m_TraitButtonAnimator.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, Main.GameManager.m_bTraitUpgradeFTUEActive);
    }

    public void ShowTraits(bool show)
    {
        m_bShowTraits = show;
        RefreshTraitsButton();
    }

    /// <summary>
    /// Shows the traits button when it may be shown and a trait is unlocked (the truck-trait
    /// tutorial counts as one).
    /// </summary>
    public void RefreshTraitsButton()
    {
        m_TraitsButton.SetActive(m_bShowTraits && (IsAnyTraitUnlocked() || Main.GameManager.m_bTraitUpgradeFTUEActive));
    }

    /// <summary>
    /// The truck-trait tutorial has started on the map: the button shows and calls for attention.
    /// </summary>
    public void ForceShowForFtue()
    {
        m_TraitsButton.SetActive(true);
        m_TraitButtonAnimator.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, true);
    }

    public void OnTraitsPressed()
    {
        // A hidden button can't be pressed.
        if (!m_TraitsButton.activeSelf
            || Main.GameManager.m_State != cGameManager.eState.LEVEL_SELECT || Main.GameManager.IsTransitioning())
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.GameManager.TransitionToState(cGameManager.eState.TRAITS);
    }

    private bool IsAnyTraitUnlocked()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        return saveData.GetJumpTier() >= 0 || saveData.GetBeastModeTier() >= 0
            || saveData.GetTruckTier() >= 0 || saveData.GetSpinTier() >= 0;
    }
}
