/*
 * The start. Unity loads the Main scene asset and its serialized values; here the same objects are
 * built in code when the engine starts: the managers (in the order their Start must run: save data
 * first, then quality, UI manager before game manager), the canvas named "UI" and the camera named
 * "UICamera", and the page prefabs listed in cUIManager.m_PageDrawOrder (a root with cPage and an
 * inactive first child holding the page's screen components). Everything is built under an
 * inactive root and woken at once, as a scene is. Art is left to the engine's blank placeholders;
 * only behaviour and data are set here.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElneRex;
using ElneRex.RemoteData;
using ElneRex.SaveData;
using ElneRex.Store;
using ElneRex.UI;
using ElneRex.ZendeNor;

public static class MainScene
{
    static Transform m_Scene;

    [RuntimeInitializeOnLoadMethod]
    static void Load()
    {
        GameObject scene = new GameObject("Main");
        scene.SetActive(false);
        m_Scene = scene.transform;

        // Save data loads in its Start, before anything else reads it.
        GameObject save = Node("SaveData", m_Scene);
        save.AddComponent<cSaveDataManager>();
        save.AddComponent<cSaveDataComponent_Player>().m_SaveKey = "player";
        save.AddComponent<cSaveDataComponent_Stats>().m_SaveKey = "stats";
        save.AddComponent<cSaveDataComponent_Achievements>().m_SaveKey = "achievements";

        Node("QualityManager", m_Scene).AddComponent<cQualityManager>();

        RalsaTro ralsaTro = Node("RalsaTro", m_Scene).AddComponent<RalsaTro>();
        ralsaTro.m_VersionXML = Resources.Load<TextAsset>("Version");

        Node("TweakablesManager", m_Scene).AddComponent<cTweakablesManager>();

        GameObject remote = Node("RemoteData", m_Scene);
        remote.AddComponent<cRemoteDataManager>();
        remote.AddComponent<cCrossPromoVideoPlayer>();
        remote.AddComponent<cCrossPromoVideoLocations>();
        remote.AddComponent<cRemoteCrossPromoData>();

        GameObject social = Node("Social", m_Scene);
        social.AddComponent<cOfflineNativeSocialManager>();
        social.AddComponent<cSocialPlayerManager>().m_Leaderboards.Add(new cLeaderboardModes { m_LeaderboardName = "Main" });
        social.AddComponent<cFacebookManager>();

        Node("FatStoreManager", m_Scene).AddComponent<cFatStoreManager>();

        AdFrameworkInterface adInterface = Node("AdFrameworkInterface", m_Scene).AddComponent<AdFrameworkInterface>();
        adInterface.m_RewardCallbackObject = "AdFrameworkManager";
        adInterface.m_RewardQueuedFunction = "RewardQueuedCallBack";
        adInterface.m_RewardGivenFunction = "RewardGivenCallBack";
        adInterface.m_AdvertHasAudioFunction = "AdvertHasAudioCallBack";
        GameObject ads = Node("AdFrameworkManager", m_Scene);
        AdFrameworkManager adManager = ads.AddComponent<AdFrameworkManager>();
        adManager.m_AdNetworkInterface = adInterface;
        adManager.m_RemoteDataName = "ads";
        ads.AddComponent<cVideoAdsManager>();

        GameObject analytics = Node("Analytics", m_Scene);
        analytics.AddComponent<cAnalyticsManager>();
        analytics.AddComponent<cAppsFlyerSetup>();
        Node("AppsFlyerTrackerCallbacks", m_Scene);

        GameObject services = Node("Services", m_Scene);
        services.AddComponent<cFreeGiftManager>();
        services.AddComponent<FFMessageManager>();
        services.AddComponent<cRateMeManager>();
        services.AddComponent<cUIBackButtonManager>();
        services.AddComponent<cDeepLinkManager>();
        services.AddComponent<cUserNotificationManager>();
        services.AddComponent<cLocalNotificationFreeGift>().m_NotificationOptions = new[] { "Notification/FreeGift" };

        GameObject gameplay = Node("Gameplay", m_Scene);
        gameplay.AddComponent<cLevelManager>();
        gameplay.AddComponent<cSceneManager>();
        gameplay.AddComponent<cAudioManager>();
        gameplay.AddComponent<cCameraManager>();
        gameplay.AddComponent<cPlayerManager>();
        gameplay.AddComponent<cReplayManager>();
        gameplay.AddComponent<cEnergyManager>();
        gameplay.AddComponent<cExperienceManager>();
        gameplay.AddComponent<cCharacterCreationManager>();
        cGameModeManager gameMode = gameplay.AddComponent<cGameModeManager>();
        gameMode.m_FireworksPrefab = Engine.NewPrefab("Fireworks");
        gameMode.m_CheerleadersPrefab = Engine.NewPrefab("Cheerleaders");

        GameObject textures = Node("TextureGenerationManager", m_Scene);
        cStringCollection names = textures.AddComponent<cStringCollection>();
        names.m_Entries = new[] { "BAKER", "COLE", "DIAZ", "EVANS", "FORD", "GRANT", "HAYES", "REED" };
        cTextureGenerationManager textureGeneration = textures.AddComponent<cTextureGenerationManager>();
        Set(textureGeneration, "m_NamesCollection", names);
        Set(textureGeneration, "m_CreationLookupAsset", new cCharacterCreationLookup());

        cSponsorsManager sponsors = Node("SponsorsManager", m_Scene).AddComponent<cSponsorsManager>();
        for (int i = 0; i < 4; i++)
            sponsors.m_SponsorIcons.Add(Sprite.Create(new Texture2D(4, 4, TextureFormat.RGBA32, false), new Rect(0, 0, 4, 4), Vector2.zero));
        sponsors.m_SponsorChallenges.AddRange(SponsorChallenges());
        sponsors.m_Notifications = new[] { new cUserNotificationManager.cLocalNotification.cLocalNotificationContents { m_NotificationTitle = "Notification/SponsorsTitle", m_NotificationBody = "Notification/SponsorsBody" } };
        sponsors.m_TraitData = new cTraitsUpgradeData();

        GameObject input = Node("InputManager", m_Scene);
        input.AddComponent<EventSystem>();
        input.AddComponent<StandaloneInputModule>();
        input.AddComponent<cInputManager>();

        Camera uiCamera = Node("UICamera", m_Scene).AddComponent<Camera>();
        GameObject ui = Node("UI", m_Scene);
        RectTransform canvas = ui.AddComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        ui.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);

        cUIManager uiManager = Node("UIManager", m_Scene).AddComponent<cUIManager>();
        uiManager.m_UICamera = uiCamera;
        BuildPages(uiManager);

        cGameManager gameManager = Node("GameManager", m_Scene).AddComponent<cGameManager>();
        gameManager.m_FremiumGameConfig = new cFreemiumGameConfig();

        scene.SetActive(true);
    }

    static void BuildPages(cUIManager uiManager)
    {
        GameObject background = Page(uiManager, cPage.ePage.VIDEO_BACKGROUND_SCREEN);
        background.AddComponent<CanvasGroup>();
        Node("Backdrop", background.transform).AddComponent<cScrollyBackground>();

        GameObject title = Page(uiManager, cPage.ePage.TITLE_SCREEN, "[clear]");
        cTitleScreen titleScreen = title.AddComponent<cTitleScreen>();
        GameObject xProHolder = Node("XProHolder", title.transform);
        GameObject xPro = Node("XPro", xProHolder.transform);
        titleScreen.m_XProHolder = xProHolder;
        titleScreen.m_XPro = xPro.AddComponent<cCrossPromoVideoDisplay>();
        xPro.AddComponent<Animator>();
        Node("Button", xPro.transform).AddComponent<cButton>();
        Node("EnergyBar", title.transform).AddComponent<cEnergyBar>();

        Page(uiManager, cPage.ePage.TOP_BAR_SCREEN).AddComponent<cTopBarScreen>();
        Page(uiManager, cPage.ePage.TRANSITION_SCREEN);
        BuildLevelMap(Page(uiManager, cPage.ePage.LEVEL_SELECT_SCREEN, "Level Select"));
        Page(uiManager, cPage.ePage.LEVEL_LOADING_SCREEN, "[clear]");
        Page(uiManager, cPage.ePage.CHARACTER_SELECT_SCREEN);

        GameObject settings = Page(uiManager, cPage.ePage.SETTINGS_SCREEN, "Settings");
        cSettingsScreen settingsScreen = settings.AddComponent<cSettingsScreen>();
        foreach (string toggle in new[] { "m_MusicToggle", "m_SFXToggle", "m_VOToggle", "m_HapticToggle", "m_EnergySaverToggle", "m_TiltToggle" })
            Set(settingsScreen, toggle, Node(toggle, settings.transform).AddComponent<cSwitchToggle>());
        Set(settingsScreen, "m_GooglePlayButton", Node("GooglePlayButton", settings.transform).AddComponent<cButton>());
        Node("Scroll", settings.transform).AddComponent<ScrollRect>();
        GameObject quality = Node("QualitySlider", settings.transform);
        quality.AddComponent<Slider>().maxValue = 2;
        quality.AddComponent<cSlider>().m_Slider = cSlider.eSlider.GRAPHICS_QUALITY;
        foreach (cTextUpdater.eText text in new[] { cTextUpdater.eText.SETTINGS_MUSIC, cTextUpdater.eText.SETTINGS_SFX, cTextUpdater.eText.SETTINGS_VO })
        {
            GameObject label = Node(text.ToString(), settings.transform);
            label.AddComponent<TMPro.TextMeshProUGUI>();
            cTextUpdater updater = label.AddComponent<cTextUpdater>();
            updater.m_TextType = text;
            updater.m_bAccesFromManager = true;
        }
        Node("FacebookButton", settings.transform).AddComponent<cFacebookLogInOut>();

        GameObject traits = Page(uiManager, cPage.ePage.TRAITS_SCREEN, "Traits");
        cTraitsScreen traitsScreen = traits.AddComponent<cTraitsScreen>();
        traitsScreen.m_TraitInfoPopup = Node("TraitInfoPopup", traits.transform).AddComponent<cTraitPupupWindow>();
        traitsScreen.m_UniformSelector = Node("UniformSelector", traits.transform).AddComponent<cUniformSelector>();
        Set(traitsScreen, "m_TraitFTUESubScreen", Node("TraitFtue", traits.transform).AddComponent<cTraitFtueSubScreen>());

        Page(uiManager, cPage.ePage.SPONSORS_SCREEN, "Sponsors").AddComponent<cSponsorChallengeScreen>();

        GameObject store = Page(uiManager, cPage.ePage.STORE_SCREEN, "Store");
        store.AddComponent<cCoinsDisplay>();
        // The locker-key row: one icon and one effect a key (at most 3 keys are held).
        cTapesDisplay keys = store.AddComponent<cTapesDisplay>();
        keys.m_Icons = new GameObject[3];
        keys.m_Effects = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            keys.m_Icons[i] = Node("KeyIcon" + (i + 1), store.transform);
            keys.m_Effects[i] = Node("KeyEffect" + (i + 1), store.transform).AddComponent<ParticleSystem>();
        }
        foreach (string item in new[] { FatStore.COIN_PACK_SMALL_ITEM_ID, FatStore.COIN_PACK_MEDIUM_ITEM_ID, FatStore.COIN_PACK_LARGE_ITEM_ID, FatStore.COIN_PACK_HUGE_ITEM_ID, FatStore.COIN_PACK_HUMONGOUS_ITEM_ID, FatStore.REMOVE_ADVERTS_01_ITEM_ID, FatStore.UNLIMITED_ENERGY_ITEM_ID, FatStore.COMBO_PACK_ITEM_ID })
        {
            GameObject button = Node(item, store.transform);
            button.AddComponent<Button>();
            cStoreItemIAP storeItem = button.AddComponent<cStoreItemIAP>();
            storeItem.m_SoomlaItemID = item;
            // The sale badge's text sits on the badge, so it shows only with a sale.
            storeItem.m_SaleIcon = Node("SaleIcon", button.transform);
            storeItem.m_SaleText = Node("SaleText", storeItem.m_SaleIcon.transform).AddComponent<TMPro.TextMeshPro>();
        }
        Node("RestorePurchases", store.transform).AddComponent<cRestorePurchases>();

        GameObject energy = Page(uiManager, cPage.ePage.ENERGY_SCREEN);
        energy.AddComponent<cEnergyScreen>();
        energy.AddComponent<cEnergyBar>();
        Page(uiManager, cPage.ePage.FREE_GIFT_SCREEN, "Free Gift").AddComponent<cFreeGiftScreen>();

        GameObject hud = Page(uiManager, cPage.ePage.GAMEPLAY_SCREEN, "[clear]");
        hud.AddComponent<cScoreDisplay>();
        Node("CountDown", hud.transform).AddComponent<cCountDown>();
        Page(uiManager, cPage.ePage.EFFECTS_SCREEN).AddComponent<cScoreGameplayPopup>();
        Page(uiManager, cPage.ePage.FADE_TO_BLACK_SCREEN);
        Page(uiManager, cPage.ePage.TAP_TO_SKIP_SCREEN);
        Page(uiManager, cPage.ePage.PAUSE_SCREEN);
        Page(uiManager, cPage.ePage.OBJECTIVE_PROGRESS_SCREEN).AddComponent<cSponsorProgressScreen>();

        Page(uiManager, cPage.ePage.REPLAY_SCREEN);
        Page(uiManager, cPage.ePage.GAME_OVER_SCREEN).AddComponent<cGameOverScreen>();
        GameObject results = Page(uiManager, cPage.ePage.RESULTS_SCREEN, "[stage]");
        cResultScreen resultScreen = results.AddComponent<cResultScreen>();
        cResultScreen.cGoldStar[] stars = new cResultScreen.cGoldStar[3];
        for (int i = 0; i < stars.Length; i++)
        {
            GameObject star = Node("Star" + (i + 1), results.transform);
            stars[i] = new cResultScreen.cGoldStar
            {
                m_Sprite1 = Node("Sprite1", star.transform).AddComponent<Image>(),
                m_Sprite2 = Node("Sprite2", star.transform).AddComponent<Image>(),
                m_Anim = star.AddComponent<Animation>(),
                m_VFX = Node("VFX", star.transform),
            };
        }
        Set(resultScreen, "m_GoldStars", stars);
        GameObject leaderboard = Page(uiManager, cPage.ePage.LEADERBOARD_SCREEN, "Leaderboard");
        leaderboard.AddComponent<cLeaderboardDisplay>();
        for (int i = 0; i < 5; i++)
            Node("Row" + (i + 1), leaderboard.transform).AddComponent<cAvatarDisplay>();
        Page(uiManager, cPage.ePage.NARRATIVE_SCREEN).AddComponent<cFtueDialogueScreen>();
        Page(uiManager, cPage.ePage.YOU_WON_SCREEN, "[clear]");

        Page(uiManager, cPage.ePage.LEVEL_UP_SCREEN).AddComponent<cLevelUpScreen>();
        Page(uiManager, cPage.ePage.OBJECTIVE_COMPLETE_SCREEN).AddComponent<cSponsorCompleteScreen>();
        Page(uiManager, cPage.ePage.RATE_ME_SCREEN).AddComponent<cGenericPopupScreen>();
        Page(uiManager, cPage.ePage.VIDEO_LOADING_SCREEN);
        Page(uiManager, cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
        Page(uiManager, cPage.ePage.ELNEREX_MESSAGE_SCREEN);
        // Drawn over the title screen.
        Page(uiManager, cPage.ePage.PRIVACY_SCREEN).AddComponent<cPrivacyHelper>();
    }

    // The level map: a node for each level in groups of ten, the side panel, and the line-node
    // prefabs (the trait unlocks in eTraitUnlock order, then beast points, then the star gate).
    static void BuildLevelMap(GameObject page)
    {
        cLevelSelectScreen levelSelect = page.AddComponent<cLevelSelectScreen>();
        cLevelScrollMap map = page.AddComponent<cLevelScrollMap>();
        Set(map, "m_LevelSelectScreen", levelSelect);
        Set(map, "m_LevelSidePanel", Node("SidePanel", page.transform).AddComponent<cLevelSelectSidePanel>());
        Set(map, "m_TraitFTUESubScreen", Node("TraitFtue", page.transform).AddComponent<cTraitFtueSubScreen>());
        Set(map, "m_TraitsUpgradeData", new cTraitsUpgradeData());

        int levels = cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS;
        RectTransform[] groups = new RectTransform[levels / 10];
        cLevelNode[] nodes = new cLevelNode[levels];
        for (int i = 0; i < levels; i++)
        {
            if (i % 10 == 0)
                groups[i / 10] = Node("Group" + (i / 10 + 1), page.transform).AddComponent<RectTransform>();
            GameObject level = Node("Level" + (i + 1), groups[i / 10]);
            level.AddComponent<RectTransform>();
            cLevelNode node = level.AddComponent<cLevelNode>();
            node.m_Index = i;
            node.m_StarsEmpty = new GameObject[3];
            node.m_StarsFull = new GameObject[3];
            for (int star = 0; star < 3; star++)
            {
                node.m_StarsEmpty[star] = Node("StarEmpty" + (star + 1), level.transform);
                node.m_StarsFull[star] = Node("StarFull" + (star + 1), level.transform);
            }
            GameObject particles = Node("LineParticles", level.transform);
            particles.AddComponent<RectTransform>();
            node.m_LineParticles = particles.AddComponent<cUIParticleSystem>();
            nodes[i] = node;
        }
        Set(map, "m_Groups", groups);
        Set(map, "m_Nodes", nodes);

        cLevelSelectLineNode.eType[] types = { cLevelSelectLineNode.eType.JumpTrait, cLevelSelectLineNode.eType.BeastModeTrait, cLevelSelectLineNode.eType.TruckTrait, cLevelSelectLineNode.eType.SpinTrait, cLevelSelectLineNode.eType.BeastPoint, cLevelSelectLineNode.eType.StarGate };
        cLevelSelectLineNode[] lineNodes = new cLevelSelectLineNode[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            lineNodes[i] = Engine.NewPrefab(types[i].ToString()).AddComponent<cLevelSelectLineNode>();
            lineNodes[i].m_Type = types[i];
        }
        Set(map, "m_LineNodesPrefabs", lineNodes);
    }

    static IEnumerable<cSponsorsManager.sSponsorChallenge> SponsorChallenges()
    {
        yield return Challenge(cSponsorsManager.eChallengeTypes.TOTAL_POINT_SCORE, 1000, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.BeastPoints, 5, true);
        yield return Challenge(cSponsorsManager.eChallengeTypes.JUMP_OBSTACLES, 3, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.XP, 500, true);
        yield return Challenge(cSponsorsManager.eChallengeTypes.SCORE_TOUCHDOWNS, 2, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.Energy, 2, true);
        yield return Challenge(cSponsorsManager.eChallengeTypes.AVOID_TACKLES, 10, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.BeastPoints, 5, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.EARN_STARS, 5, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.XP, 300, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.SPIN_DODGE_TACKLES, 10, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.BeastPoints, 10, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.KNOCKOUT_DEFENDERS, 15, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.XP, 800, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.TRUCK_UNDER_BARS, 20, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.BeastPoints, 20, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.TOTAL_POINT_SCORE, 25000, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.Energy, 3, false);
    }

    static cSponsorsManager.sSponsorChallenge Challenge(cSponsorsManager.eChallengeTypes type, int quantity, cSponsorsManager.eDifficulty difficulty, cSponsorsManager.eRewardType reward, int amount, bool tutorial)
    {
        return new cSponsorsManager.sSponsorChallenge { m_ChallengeType = type, m_Quantity = quantity, m_Difficulty = difficulty, m_RewardType = reward, m_RewardAmount = amount, m_TutorialChallenge = tutorial };
    }

    // A page prefab: a root with cPage and an inactive first child for the page's screen components,
    // listed in the UI manager's draw order. Returns that child.
    static GameObject Page(cUIManager uiManager, cPage.ePage type, string topBarText = "")
    {
        GameObject root = Engine.NewPrefab(type.ToString());
        root.AddComponent<RectTransform>();
        cPage page = root.AddComponent<cPage>();
        page.m_Page = type;
        page.m_TopBarText = topBarText;
        GameObject content = Node("Content", root.transform);
        content.AddComponent<RectTransform>();
        content.SetActive(false);
        uiManager.m_PageDrawOrder.Add(new cUIManager.sPageResource { m_Type = type, m_Prefab = root });
        return content;
    }

    static GameObject Node(string name, Transform parent)
    {
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent, false);
        return node;
    }

    // A serialized field that is private to its class, as the scene would set it.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
