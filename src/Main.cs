/*
 * The static locator for the game's managers and screens. Each component stores itself here when
 * it wakes (Main.X = this), and any other code reaches it as Main.X. The save data and the free-to-
 * play config are properties, so a read always returns the live object even after a load replaced
 * it. The store item ids come from the store catalogue (FatStore).
 */
using ElneRex;
using ElneRex.UI;
using ElneRex.Store;
using ElneRex.SaveData;
using ElneRex.RemoteData;
using ElneRex.Social;

public static class Main
{
    // Managers
    public static cGameManager GameManager;
    public static cGameModeManager GameModeManager;
    public static cUIManager UIManager;
    public static cInputManager InputManager;
    public static cLevelManager LevelManager;
    public static cAudioManager AudioManager;
    public static cCameraManager CameraManager;
    public static cPlayerManager PlayerManager;
    public static cReplayManager ReplayManager;
    public static cSceneManager SceneManager;
    public static cQualityManager QualityManager;
    public static cTweakablesManager TweakablesManager;
    public static cSponsorsManager SponsorManager;
    public static cAnalyticsManager AnalyticsManager;
    public static cVideoAdsManager VideoAdsManager;
    public static cUIBackButtonManager BackButtonManager;
    public static cEnergyManager m_EnergyManager;
    public static cExperienceManager m_ExperienceManager;
    public static cCharacterCreationManager m_CharacterCreationManager;
    public static cTextureGenerationManager m_TexGenManager;

    // Services
    public static AdFrameworkInterface AdFrameworkInterface;
    public static AdFrameworkManager AdFrameworkManager;
    public static FFMessageManager FFMessageManager;
    public static RalsaTro RalsaTro;
    public static cRateMeManager RateMeManager;
    public static cRemoteDataManager RemoteDataManager;
    public static cCrossPromoVideoPlayer CrossPromoVideoPlayer;
    public static cCrossPromoVideoDisplay CrossPromoVideoDisplay;
    public static cSocialPlayerManager SocialPlayerManager;
    public static cFacebookManager FacebookManager;
    public static cUserNotificationManager UserNotificationManager;
    public static cFreeGiftManager FreeGiftManager;
    public static cFatStoreManager FatStoreManager;

    // Save data
    public static cSaveDataManager SaveDataManager;
    public static cSaveDataComponent_Player SaveDataComponentPlayer;
    public static cSaveDataComponent_Stats SaveDataComponentStats;
    public static cSaveDataComponent_Achievements SaveDataComponentAchievements;

    // Screens
    public static cResultScreen m_ResultScreen;
    public static cScoreGameplayPopup m_ScoreGameplayPopup;
    public static cCountDown m_GameplayScreenCountDown;
    public static cLevelScrollMap m_LevelScrollMap;
    public static cLevelSelectScreen m_LevelSelectScreen;
    public static cTitleScreen m_TitleScreen;
    public static cTopBarScreen m_TopBarScreen;
    public static cGenericPopupScreen m_GenericPopupScreen;
    public static cFtueDialogueScreen m_FtueDialogueScreen;
    public static cTraitsScreen m_TraitsScreen;
    public static cUniformSelector m_TraitUniformSelector;
    public static cSponsorChallengeScreen m_SponsorChallengeScreen;
    public static cSponsorCompleteScreen m_SponsorCompleteScreen;
    public static cSponsorProgressScreen m_SponsorProgressScreen;
    public static cEnergyScreen EnergyScreen;

    // Store item ids
    public static readonly string ComboPackItemID = FatStore.COMBO_PACK_ITEM_ID;
    public static readonly string NoAdsItemID = FatStore.REMOVE_ADVERTS_01_ITEM_ID;
    public static readonly string UnlimitedEnergyItemID = FatStore.UNLIMITED_ENERGY_ITEM_ID;

    /// <summary>
    /// The player's progress data held by the player save component; null before that component
    /// exists.
    /// </summary>
    public static cSaveDataComponent_Player.cSaveDataPlayer SaveDataPlayer
    {
        get
        {
            if (SaveDataComponentPlayer == null)
            {
                return null;
            }
            return SaveDataComponentPlayer.GetSaveData();
        }
    }

    /// <summary>
    /// The statistics held by the stats save component; null before that component exists.
    /// </summary>
    public static cSaveDataComponent_Stats.cSaveDataStats SaveDataStats
    {
        get
        {
            if (SaveDataComponentStats == null)
            {
                return null;
            }
            return SaveDataComponentStats.GetSaveData();
        }
    }

    /// <summary>
    /// The same object as cGameManager.m_FremiumGameConfig.
    /// </summary>
    public static cFreemiumGameConfig FreemiumGameConfig
    {
        get
        {
            if (GameManager == null)
            {
                return null;
            }
            return GameManager.m_FremiumGameConfig;
        }
    }

    /// <summary>
    /// True when the player owns No Ads: either the saved setting written when the market purchase
    /// came in, or a store balance of the No Ads item (bought, or given with the combo pack).
    /// </summary>
    public static bool PurchasedNoAdsItem
    {
        get
        {
            cSaveDataComponent_Player.cSaveDataPlayer saveData = SaveDataPlayer;
            if (saveData != null && saveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS))
            {
                return true;
            }

            return FatStoreManager != null && FatStoreManager.GetItemBalance(NoAdsItemID) > 0;
        }
    }
}
