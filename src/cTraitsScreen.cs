/*
 * Runs the skill upgrade screen. On enable it redraws the tier bars, level labels and costs for
 * the four traits, shows the kit selector only once a player exists, and may show an interstitial
 * ad. Each upgrade button goes through TryUpgradeTrait, which stores the chosen trait and opens
 * either a confirmation popup or a not-enough-points popup; it spends nothing. OnPurchaseConfirm
 * later charges for whatever trait was last stored, upgrades it, logs analytics and ends the truck
 * tutorial once the truck reaches tier 2. The stored trait is the only state carried from the
 * button press to the confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using I2.Loc;

public class cTraitsScreen : MonoBehaviour, IAwake
{
    public static bool m_bCameFromLevelSelectScreen = false;

    public void OnAwake()
    {
        // Publishes this instance through Main.m_TraitsScreen.
        Main.m_TraitsScreen = this;
    }

    private void OnEnable()
    {
        // Redraws first, so bars, labels and costs match the current save data each time the
        // screen opens.
        UpdateBars();

        bool bHasPlayerBeenCreated = Main.SaveDataPlayer.GetIsPlayerCreated();
        // Without a created player, the kit selector and character preview stay hidden. Activating
        // the selector runs its own OnEnable, which loads the saved team.
        m_UniformSelector.gameObject.SetActive(bHasPlayerBeenCreated);
        m_CharacterHolder.SetActive(bHasPlayerBeenCreated);

        // During the truck upgrade tutorial, the upgrade button plays its call-to-action animation
        // and the home button is hidden. OnPurchaseConfirm undoes both once the truck reaches tier
        // 2.
        if (Main.GameManager.m_bTraitUpgradeFTUEActive)
        {
            m_FtueButtonAnim.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, true);

            Main.m_TopBarScreen.HideHomeButton();
        }

        // Interstitial
        Main.FreemiumGameConfig.m_nTraitsInterstitialVisitCounter++;
        // Both the config check and the ad framework's check for the "Trait_Int" placement must
        // pass. The visit counter is reset only after an ad is shown, so visits keep adding up
        // while either check fails.
        if (Main.FreemiumGameConfig.ShouldShowInterstitial() && Main.AdFrameworkManager.CanShowInterstitial("Trait_Int"))
        {
            Main.AdFrameworkManager.ShowInterstitial("Trait_Int");
            Main.FreemiumGameConfig.m_nTraitsInterstitialVisitCounter = 0;
        }
    }

    private void OnDisable()
    {
        if (m_TraitInfoPopup.IsShown())
        {
            m_TraitInfoPopup.Hide(true);
        }

        // The call-to-action animation is always switched off on exit. OnEnable turns it back on
        // only if the tutorial is still active.
        m_FtueButtonAnim.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, false);
    }

    /// <summary>
    /// The four public upgrade handlers differ only in the trait they pass to TryUpgradeTrait.
    /// </summary>
    public void UpgradeBeastMode()
    {
        TryUpgradeTrait(eTrait.BEAST_MODE);
    }

    public void UpgradeTruck()
    {
        TryUpgradeTrait(eTrait.TRUCK);
    }

    public void UpgradeJump()
    {
        TryUpgradeTrait(eTrait.JUMP);
    }

    public void UpgradeSpin()
    {
        TryUpgradeTrait(eTrait.SPIN);
    }

    /// <summary>
    /// Only opens a popup and spends nothing. It stores the trait in m_PurchaseTrait for
    /// OnPurchaseConfirm and compares the balance with GetTraitCost for that trait.
    /// </summary>
    private void TryUpgradeTrait(eTrait trait)
    {
        m_PurchaseTrait = trait;

        int nHas = Main.SaveDataPlayer.GetBeastPoints();
        int nNeed = Main.PlayerManager.m_TraitUpgradeData.GetTraitCost(m_PurchaseTrait );

        // Builds the popup's item name from the enum name; for example, BEAST_MODE becomes "BEAST
        // MODE".
        string sItemName = m_PurchaseTrait.ToString().ToUpper().Replace('_', ' ');

        // An exact balance is enough: 10 points against a cost of 10 opens the confirmation.
        if (nHas >= nNeed)
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
            Main.m_GenericPopupScreen.SetupTraitPurchaseConfirmation(nNeed, sItemName);
        }
        else
        {
            // A lower-pitched press sound (pitch 0.6) goes with the not-enough-points popup.
            Main.AudioManager.TryPlaySoundPitched(cAudioManager.eSound.BUTTON_PRESS, 0.6f);
            Main.m_GenericPopupScreen.SetupInsufficientBeastPoints(sItemName);
        }

        // Attempt to show the rate us popup.
        Main.UIManager.ShowPage(cPage.ePage.RATE_ME_SCREEN);
    }

    /// <summary>
    /// Re-reads both the balance and the cost instead of reusing the values from TryUpgradeTrait,
    /// and acts on whatever trait m_PurchaseTrait last held.
    /// </summary>
    public void OnPurchaseConfirm()
    {
        int nHas = Main.SaveDataPlayer.GetBeastPoints();
        int nNeed = Main.PlayerManager.m_TraitUpgradeData.GetTraitCost(m_PurchaseTrait);
        // Clamps the balance at zero: if it had fallen to 5 against a cost of 8, it is stored as
        // 0, not -3.
        int nNew = Mathf.Max(0, nHas - nNeed);

        Main.SaveDataPlayer.SetBeastPoints(nNew);
        Main.m_TopBarScreen.AddBeastPoints(0);

        // Logs a GameAnalytics sink of BeastPoints for the cost, with item type "Skill" and the
        // enum name as the item id, for example "TRUCK".
        Main.AnalyticsManager.NewResourceEvent(
            GameAnalyticsSDK.GAResourceFlowType.Sink,
            "BeastPoints",
            nNeed, "Skill",
            m_PurchaseTrait.ToString()
        );

        string sStrippedText = string.Empty;

        Main.AnalyticsManager.LogTraitPurchase(m_PurchaseTrait, nNeed);

        // The cost was read before the upgrade call, so analytics record the price paid. Each
        // branch then upgrades its trait and rewrites the level label from the tier now in save
        // data; at tier 3, for example, [num] is replaced by 3.
        switch (m_PurchaseTrait)
        {
            case eTrait.JUMP:
                Main.PlayerManager.m_TraitUpgradeData.UpgradeJumpTrait();
                sStrippedText = ScriptLocalization.UI_Traits.LevelText.Replace("[num]", Main.SaveDataPlayer.GetJumpTier().ToString());
                m_JumpLevelText.SetText(sStrippedText);
                break;

            case eTrait.BEAST_MODE:
                Main.PlayerManager.m_TraitUpgradeData.UpgradeBeastModeTrait();
                sStrippedText = ScriptLocalization.UI_Traits.LevelText.Replace("[num]", Main.SaveDataPlayer.GetBeastModeTier().ToString());
                m_BeastModeLevelText.SetText(sStrippedText);
                break;

            case eTrait.TRUCK:
                Main.PlayerManager.m_TraitUpgradeData.UpgradeTruckTrait();
                sStrippedText = ScriptLocalization.UI_Traits.LevelText.Replace("[num]", Main.SaveDataPlayer.GetTruckTier().ToString());
                m_TruckLevelText.SetText(sStrippedText);
                break;

            case eTrait.SPIN:
                Main.PlayerManager.m_TraitUpgradeData.UpgradeSpinTrait();
                sStrippedText = ScriptLocalization.UI_Traits.LevelText.Replace("[num]", Main.SaveDataPlayer.GetSpinTier().ToString());
                m_SpinLevelText.SetText(sStrippedText);
                break;
        }
        
        // Checked after any trait purchase, not only a truck one. At truck tier 2 or more it
        // clears the tutorial flag, switches off the tutorial sub-screen and the animation, saves
        // that the truck upgrade was shown and brings back the home button.
        if (Main.SaveDataPlayer.GetTruckTier() >= 2)
        {
            Main.GameManager.m_bTraitUpgradeFTUEActive = false;
            m_TraitFTUESubScreen.SetFtueActive(false);

            Main.SaveDataPlayer.SetHasShownTruckTraitUpgrade(true);

            m_FtueButtonAnim.SetBool(cLevelNode.ANIM_CALL_TO_ACTION_BOOL, false);

            Main.m_TopBarScreen.ShowHomeButton();
        }

        // Stats are committed, with achievement checks, before the screen redraws: this counts a
        // completed run and resubmits completed achievements to the social agent.
        Main.SaveDataStats.CommitStatsToSaveDataWithAchievements();

        OnUpgradeButtonPressed();
    }

    /// <summary>
    /// Runs after every confirmed purchase. It re-initializes the upgrade data so tiers and costs
    /// reflect the upgrade, plays the press and spend sounds, then redraws.
    /// </summary>
    private void OnUpgradeButtonPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        Main.PlayerManager.m_TraitUpgradeData.Initialize();

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_SPEND_BP);

        UpdateBars();
    }

    /// <summary>
    /// Repeats one block for each of the four traits and uses two tier sources. GetTraitTier from
    /// the upgrade data decides whether the trait is locked (below 0) and drives the red bars, gold
    /// bars and upgrade button. The tier from save data drives the level label and the gold title.
    /// The cost label is written in every case, even for locked or fully upgraded traits.
    /// </summary>
    private void UpdateBars()
    {
        // Set the beast mode bars.
        cTraitsUpgradeData UpgradeDataHandler = Main.PlayerManager.m_TraitUpgradeData;
        // Initialize runs first so every tier and cost read below is current.
        UpgradeDataHandler.Initialize();

        string sStrippedText = string.Empty;

        // Update beast mode
        int nTraitTierSelected = UpgradeDataHandler.GetTraitTier(eTrait.BEAST_MODE);
        bool bIsTraitUnlocked = nTraitTierSelected >= 0;
        m_BeastModeUnlockedHolder.SetActive(bIsTraitUnlocked);
        m_BeastModeLockedHolder.SetActive(!bIsTraitUnlocked);
        int nTraitSelectedTierActual = Main.SaveDataPlayer.GetBeastModeTier();
        // A tier of 0 or less leaves the label blank; tier 2 shows LevelText with [num] replaced
        // by 2.
        sStrippedText = nTraitSelectedTierActual <= 0 ? string.Empty : ScriptLocalization.UI_Traits.LevelText.Replace("[num]", nTraitSelectedTierActual.ToString());
        m_BeastModeLevelText.SetText(sStrippedText);
        // This only switches to the gold title; nothing in this method switches back to the normal
        // one.
        if (nTraitSelectedTierActual >= cTraitsUpgradeData.TRAIT_TIER_MAX)
        {
            m_BeastModeTitleText.SetActive(false);
            m_BeastModeGoldTitleText.SetActive(true);
        }
        // For a locked trait the bars and upgrade button are left as they were; only the locked
        // and unlocked holders change.
        if (bIsTraitUnlocked)
        {
            bool bIsTraitFullyUpgraded = nTraitTierSelected >= cTraitsUpgradeData.TRAIT_TIER_MAX;
            for (int nIndex = 0; nIndex < m_BeastModeRedBars.Length; nIndex++)
            {
                // Red bar i is lit while i is below the tier, so at tier 3 bars 0, 1 and 2 show.
                m_BeastModeRedBars[nIndex].SetActive(nIndex < nTraitTierSelected);
            }
            for (int nIndex = 0; nIndex < m_BeastModeGoldBars.Length; nIndex++)
            {
                // All gold bars appear together, and only once the tier reaches TRAIT_TIER_MAX;
                // the upgrade button is hidden at the same point.
                m_BeastModeGoldBars[nIndex].SetActive(bIsTraitFullyUpgraded);
            }
            m_BeastModeUpgradeButton.SetActive(!bIsTraitFullyUpgraded);
        }
        m_BeastModeCostText.SetText(UpgradeDataHandler.GetTraitCost(eTrait.BEAST_MODE).ToString());

        // Update truck
        nTraitTierSelected = UpgradeDataHandler.GetTraitTier(eTrait.TRUCK);
        bIsTraitUnlocked = nTraitTierSelected >= 0;
        m_TruckUnlockedHolder.SetActive(bIsTraitUnlocked);
        m_TruckLockedHolder.SetActive(!bIsTraitUnlocked);
        nTraitSelectedTierActual = Main.SaveDataPlayer.GetTruckTier();
        sStrippedText = nTraitSelectedTierActual <= 0 ? string.Empty : ScriptLocalization.UI_Traits.LevelText.Replace("[num]", nTraitSelectedTierActual.ToString());
        m_TruckLevelText.SetText(sStrippedText);
        if (nTraitSelectedTierActual >= cTraitsUpgradeData.TRAIT_TIER_MAX)
        {
            m_TruckTitleText.SetActive(false);
            m_TruckGoldTitleText.SetActive(true);
        }
        if (bIsTraitUnlocked)
        {
            bool bIsTraitFullyUpgraded = nTraitTierSelected >= cTraitsUpgradeData.TRAIT_TIER_MAX;
            for (int nIndex = 0; nIndex < m_TruckRedBars.Length; nIndex++)
            {
                m_TruckRedBars[nIndex].SetActive(nIndex < nTraitTierSelected);
            }
            for (int nIndex = 0; nIndex < m_TruckGoldBars.Length; nIndex++)
            {
                m_TruckGoldBars[nIndex].SetActive(bIsTraitFullyUpgraded);
            }
            m_TruckUpgradeButton.SetActive(!bIsTraitFullyUpgraded);
        }
        int nTempCost = UpgradeDataHandler.GetTraitCost(eTrait.TRUCK);
        m_TruckCostText.SetText(nTempCost.ToString());
        // The tutorial panel shows the same truck cost as the regular truck cost label.
        m_FTUETruckCostText.SetText(nTempCost.ToString());

        // Update jump
        nTraitTierSelected = UpgradeDataHandler.GetTraitTier(eTrait.JUMP);
        bIsTraitUnlocked = nTraitTierSelected >= 0;
        m_JumpUnlockedHolder.SetActive(bIsTraitUnlocked);
        m_JumpLockedHolder.SetActive(!bIsTraitUnlocked);
        nTraitSelectedTierActual = Main.SaveDataPlayer.GetJumpTier();
        sStrippedText = nTraitSelectedTierActual <= 0 ? string.Empty : ScriptLocalization.UI_Traits.LevelText.Replace("[num]", nTraitSelectedTierActual.ToString());
        m_JumpLevelText.SetText(sStrippedText);
        if (nTraitSelectedTierActual >= cTraitsUpgradeData.TRAIT_TIER_MAX)
        {
            m_JumpTitleText.SetActive(false);
            m_JumpGoldTitleText.SetActive(true);
        }
        if (bIsTraitUnlocked)
        {
            bool bIsTraitFullyUpgraded = nTraitTierSelected >= cTraitsUpgradeData.TRAIT_TIER_MAX;
            for (int nIndex = 0; nIndex < m_JumpRedBars.Length; nIndex++)
            {
                m_JumpRedBars[nIndex].SetActive(nIndex < nTraitTierSelected);
            }
            for (int nIndex = 0; nIndex < m_JumpGoldBars.Length; nIndex++)
            {
                m_JumpGoldBars[nIndex].SetActive(bIsTraitFullyUpgraded);
            }
            m_JumpUpgradeButton.SetActive(!bIsTraitFullyUpgraded);
        }
        m_JumpCostText.SetText(UpgradeDataHandler.GetTraitCost(eTrait.JUMP).ToString());

        // Update spin
        nTraitTierSelected = UpgradeDataHandler.GetTraitTier(eTrait.SPIN);
        bIsTraitUnlocked = nTraitTierSelected >= 0;
        m_SpinUnlockedHolder.SetActive(bIsTraitUnlocked);
        m_SpinLockedHolder.SetActive(!bIsTraitUnlocked);
        nTraitSelectedTierActual = Main.SaveDataPlayer.GetSpinTier();
        sStrippedText = nTraitSelectedTierActual <= 0 ? string.Empty : ScriptLocalization.UI_Traits.LevelText.Replace("[num]", nTraitSelectedTierActual.ToString());
        m_SpinLevelText.SetText(sStrippedText);
        if (nTraitSelectedTierActual >= cTraitsUpgradeData.TRAIT_TIER_MAX)
        {
            m_SpinTitleText.SetActive(false);
            m_SpinGoldTitleText.SetActive(true);
        }
        if (bIsTraitUnlocked)
        {
            bool bIsTraitFullyUpgraded = nTraitTierSelected >= cTraitsUpgradeData.TRAIT_TIER_MAX;
            for (int nIndex = 0; nIndex < m_SpinRedBars.Length; nIndex++)
            {
                m_SpinRedBars[nIndex].SetActive(nIndex < nTraitTierSelected);
            }
            for (int nIndex = 0; nIndex < m_SpinGoldBars.Length; nIndex++)
            {
                m_SpinGoldBars[nIndex].SetActive(bIsTraitFullyUpgraded);
            }
            m_SpinUpgradeButton.SetActive(!bIsTraitFullyUpgraded);
        }
        m_SpinCostText.SetText(UpgradeDataHandler.GetTraitCost(eTrait.SPIN).ToString());
    }

    /// <summary>
    /// Uses the same lock rule as UpdateBars: a tier of 0 or more shows the unlocked view.
    /// </summary>
    public void ShowTraitInfoPopup( eTrait trait)
    {
        if ( Main.PlayerManager.m_TraitUpgradeData.GetTraitTier(trait) >= 0 )
        {
            m_TraitInfoPopup.ShowUnlocked(trait);
        }
        else
        {
            m_TraitInfoPopup.ShowLocked(trait);
        }
    }

    public cTraitPupupWindow    m_TraitInfoPopup;
    public cUniformSelector     m_UniformSelector;

    /// <summary>
    /// Switched off by OnPurchaseConfirm when the truck tutorial ends.
    /// </summary>
    [SerializeField]
    private cTraitFtueSubScreen m_TraitFTUESubScreen = null;

    /// <summary>
    /// Shown only when a player has been created, together with the kit selector.
    /// </summary>
    [SerializeField]
    private GameObject          m_CharacterHolder = null;

    // Beast Mode
    [Header("=====[ BEAST MODE TRAIT ]=====")]
    [SerializeField]
    private GameObject          m_BeastModeTitleText = null;
    [SerializeField]
    private GameObject          m_BeastModeGoldTitleText = null;
    [SerializeField]
    private GameObject          m_BeastModeUpgradeButton = null;
    [SerializeField]
    private GameObject          m_BeastModeUnlockedHolder = null;
    [SerializeField]
    private GameObject          m_BeastModeLockedHolder = null;
    [SerializeField]
    private GameObject[]        m_BeastModeRedBars = new GameObject[0];
    [SerializeField]
    private GameObject[]        m_BeastModeGoldBars = new GameObject[0];
    [SerializeField]
    private TextMeshProUGUI     m_BeastModeCostText = null;
    [SerializeField]
    private TextMeshProUGUI     m_BeastModeLevelText = null;

    // Truck
    [Header("=====[ TRUCK TRAIT ]=====")]
    [SerializeField]
    private GameObject          m_TruckTitleText = null;
    [SerializeField]
    private GameObject          m_TruckGoldTitleText = null;
    [SerializeField]
    private GameObject          m_TruckUpgradeButton = null;
    [SerializeField]
    private GameObject          m_TruckUnlockedHolder = null;
    [SerializeField]
    private GameObject          m_TruckLockedHolder = null;
    [SerializeField]
    private GameObject[]        m_TruckRedBars = new GameObject[0];
    [SerializeField]
    private GameObject[]        m_TruckGoldBars = new GameObject[0];
    [SerializeField]
    private TextMeshProUGUI     m_TruckCostText = null;
    [SerializeField]
    private TextMeshProUGUI     m_FTUETruckCostText = null;
    [SerializeField]
    private TextMeshProUGUI     m_TruckLevelText = null;

    // Jump
    [Header("=====[ JUMP TRAIT ]=====")]
    [SerializeField]
    private GameObject          m_JumpTitleText = null;
    [SerializeField]
    private GameObject          m_JumpGoldTitleText = null;
    [SerializeField]
    private GameObject          m_JumpUpgradeButton = null;
    [SerializeField]
    private GameObject          m_JumpUnlockedHolder = null;
    [SerializeField]
    private GameObject          m_JumpLockedHolder = null;
    [SerializeField]
    private GameObject[]        m_JumpRedBars = new GameObject[0];
    [SerializeField]
    private GameObject[]        m_JumpGoldBars = new GameObject[0];
    [SerializeField]
    private TextMeshProUGUI     m_JumpCostText = null;
    [SerializeField]
    private TextMeshProUGUI     m_JumpLevelText = null;

    // Spin
    [Header("=====[ SPIN TRAIT ]=====")]
    [SerializeField]
    private GameObject          m_SpinTitleText = null;
    [SerializeField]
    private GameObject          m_SpinGoldTitleText = null;
    [SerializeField]
    private GameObject          m_SpinUpgradeButton = null;
    [SerializeField]
    private GameObject          m_SpinUnlockedHolder = null;
    [SerializeField]
    private GameObject          m_SpinLockedHolder = null;
    [SerializeField]
    private GameObject[]        m_SpinRedBars = new GameObject[0];
    [SerializeField]
    private GameObject[]        m_SpinGoldBars = new GameObject[0];
    [SerializeField]
    private TextMeshProUGUI     m_SpinCostText = null;
    [SerializeField]
    private TextMeshProUGUI     m_SpinLevelText = null;

    /// <summary>
    /// Its call-to-action bool is set on enable during the tutorial and cleared on disable or when
    /// the tutorial ends.
    /// </summary>
    [SerializeField]
    private Animator            m_FtueButtonAnim = null;

    /// <summary>
    /// Carries the chosen trait from TryUpgradeTrait to OnPurchaseConfirm; BEAST_MODE is only the
    /// starting value.
    /// </summary>
    private eTrait              m_PurchaseTrait = eTrait.BEAST_MODE;
}
