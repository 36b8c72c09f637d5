/*
 * The trait info popup on the traits screen (cTraitsScreen.ShowTraitInfoPopup). For an unlocked
 * trait it shows the trait and its tier; for a locked one, the level that unlocks it. The popup is
 * open while its object is active; it starts closed.
 */
using UnityEngine;
using TMPro;

public class cTraitPupupWindow : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_TitleText;
    public TextMeshProUGUI m_InfoText;

    public void OnAwake()
    {
        gameObject.SetActive(false);
    }

    public bool IsShown()
    {
        return gameObject.activeSelf;
    }

    public void ShowUnlocked(eTrait trait)
    {
        int nTier = Main.PlayerManager.m_TraitUpgradeData.GetTraitTier(trait);
        Show(trait, string.Format("Tier {0} of {1}", nTier, cTraitsUpgradeData.TRAIT_TIER_MAX));
    }

    public void ShowLocked(eTrait trait)
    {
        Show(trait, string.Format("Unlocks at level {0}", GetUnlockLevel(trait)));
    }

    public void Hide(bool instant)
    {
        if (!instant)
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The popup's close button.
    /// </summary>
    public void OnClosePressed()
    {
        Hide(false);
    }

    private void Show(eTrait trait, string info)
    {
        m_TitleText.SetText(trait.ToString().Replace('_', ' '));
        m_InfoText.SetText(info);
        gameObject.SetActive(true);
    }

    // The 1-based map level whose stars unlock the trait.
    private int GetUnlockLevel(eTrait trait)
    {
        cTraitsUpgradeData data = Main.PlayerManager.m_TraitUpgradeData;
        switch (trait)
        {
            case eTrait.JUMP:
                return data.m_nJumpUnlockLevel;
            case eTrait.TRUCK:
                return data.m_nTruckUnlockLevel;
            case eTrait.BEAST_MODE:
                return data.m_nBeastModeUnlockLevel;
            default:
                return data.m_nSpinUnlockLevel;
        }
    }
}
