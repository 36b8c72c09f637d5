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
using ElneRex.Social;

/// <summary>
/// Builds the game's object tree in code at startup. Load creates the root and every manager, and
/// BuildPages and its helpers add the UI pages. The small helpers Node, Label, Page and Set create
/// objects and fill fields. Nothing here keeps running after Load returns; the built components
/// take over.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The transform of the "Main" root. Load sets it before any helper uses it, and the manager
    /// nodes and BuildStadium hang their objects under it, so BuildStadium must not run before the
    /// root exists.
    /// </summary>
    static Transform m_Scene;

    /// <summary>
    /// Unity calls this once per play session. No load type is given, so the attribute's default
    /// applies: it runs after the first scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Load()
    {
        GameObject scene = new GameObject("Main");
        // The root is made inactive before anything is added. Objects that Node hangs under it
        // therefore do not run Awake while their fields are still being filled; they all wake
        // together when the root is activated at the end of Load.
        scene.SetActive(false);
        m_Scene = scene.transform;

        // Save data loads in its Start, before anything else reads it.
        GameObject save = Node("SaveData", m_Scene);
        // Each of the three save components gets a different key. Main.SaveDataPlayer and
        // Main.SaveDataStats later reach the player and stats data through these components, and
        // return null until those components exist.
        save.AddComponent<cSaveDataManager>();
        save.AddComponent<cSaveDataComponent_Player>().m_SaveKey = "player";
        save.AddComponent<cSaveDataComponent_Stats>().m_SaveKey = "stats";
        save.AddComponent<cSaveDataComponent_Achievements>().m_SaveKey = "achievements";

        Node("QualityManager", m_Scene).AddComponent<cQualityManager>();

        RalsaTro ralsaTro = Node("RalsaTro", m_Scene).AddComponent<RalsaTro>();
        // Resources.Load returns null when no asset named Version is found in a Resources folder,
        // and this field is then null.
        ralsaTro.m_VersionXML = Resources.Load<TextAsset>("Version");

        Node("TweakablesManager", m_Scene).AddComponent<cTweakablesManager>();

        GameObject remote = Node("RemoteData", m_Scene);
        remote.AddComponent<cRemoteDataManager>();
        remote.AddComponent<cCrossPromoVideoPlayer>();
        remote.AddComponent<cCrossPromoVideoLocations>();
        remote.AddComponent<cRemoteCrossPromoData>();

        GameObject social = Node("Social", m_Scene);
        // Its Awake calls becomeAgent, so this offline manager is what cNativeSocial.Agent
        // returns. It reports never being signed in and keeps the highest submitted progress per
        // achievement.
        social.AddComponent<cOfflineNativeSocialManager>();
        // BuildLeaderboards gives each player one history list and one highscore per configured
        // board, so with this single "Main" entry every player has one of each.
        social.AddComponent<cSocialPlayerManager>().m_Leaderboards.Add(new cLeaderboardModes { m_LeaderboardName = "Main" });
        // cFacebookManager's Awake sets Main.FacebookManager, which the FacebookButton on the
        // settings page reads; until the root wakes, that button's methods do nothing.
        social.AddComponent<cFacebookManager>();

        Node("FatStoreManager", m_Scene).AddComponent<cFatStoreManager>();

        AdFrameworkInterface adInterface = Node("AdFrameworkInterface", m_Scene).AddComponent<AdFrameworkInterface>();
        // The callback object named here is the same string as the AdFrameworkManager node created
        // next. The three function names are also plain strings, so the compiler checks none of
        // them.
        adInterface.m_RewardCallbackObject = "AdFrameworkManager";
        adInterface.m_RewardQueuedFunction = "RewardQueuedCallBack";
        adInterface.m_RewardGivenFunction = "RewardGivenCallBack";
        adInterface.m_AdvertHasAudioFunction = "AdvertHasAudioCallBack";
        GameObject ads = Node("AdFrameworkManager", m_Scene);
        AdFrameworkManager adManager = ads.AddComponent<AdFrameworkManager>();
        // The manager gets a direct reference to the interface, while the interface points back
        // only through the strings set above.
        adManager.m_AdNetworkInterface = adInterface;
        adManager.m_RemoteDataName = "ads";
        ads.AddComponent<cVideoAdsManager>();

        GameObject analytics = Node("Analytics", m_Scene);
        analytics.AddComponent<cAnalyticsManager>();
        analytics.AddComponent<cAppsFlyerSetup>();
        // Created with no component; only the named object is made here.
        Node("AppsFlyerTrackerCallbacks", m_Scene);

        GameObject services = Node("Services", m_Scene);
        services.AddComponent<cFreeGiftManager>();
        services.AddComponent<FFMessageManager>();
        services.AddComponent<cRateMeManager>();
        services.AddComponent<cUIBackButtonManager>();
        services.AddComponent<cDeepLinkManager>();
        services.AddComponent<cUserNotificationManager>();
        // The one option is a term key in the same "Notification/" form as the sponsor texts
        // below. cUserNotificationManager.GetTranslatedMessage returns a term unchanged when it
        // has no translation.
        services.AddComponent<cLocalNotificationFreeGift>().m_NotificationOptions = new[] { "Notification/FreeGift" };

        GameObject gameplay = Node("Gameplay", m_Scene);
        gameplay.AddComponent<cLevelManager>();
        gameplay.AddComponent<cSceneManager>();
        gameplay.AddComponent<cAudioManager>();
        // The game camera renders a depth texture (forward rendering).
        cCameraManager cameraManager = gameplay.AddComponent<cCameraManager>();
        cameraManager.m_CameraHolder = Node("CameraHolder", gameplay.transform);
        GameObject gameCamera = Node("GameCamera", cameraManager.m_CameraHolder.transform);
        // The chained assignment puts the same Camera in both m_Camera and m_CameraComponent.
        cameraManager.m_Camera = cameraManager.m_CameraComponent = gameCamera.AddComponent<Camera>();
        gameCamera.AddComponent<EnableCameraDepthInForward>();
        gameplay.AddComponent<cPlayerManager>();
        gameplay.AddComponent<cReplayManager>();
        gameplay.AddComponent<cEnergyManager>();
        gameplay.AddComponent<cExperienceManager>();
        gameplay.AddComponent<cCharacterCreationManager>();
        cGameModeManager gameMode = gameplay.AddComponent<cGameModeManager>();
        // Both prefabs come from Engine.NewPrefab with only a name; nothing is added to them here.
        gameMode.m_FireworksPrefab = Engine.NewPrefab("Fireworks");
        gameMode.m_CheerleadersPrefab = Engine.NewPrefab("Cheerleaders");

        // Called here, after m_Scene is set, so the stadium hangs under the inactive root and
        // wakes with the rest.
        BuildStadium();

        GameObject textures = Node("TextureGenerationManager", m_Scene);
        cStringCollection names = textures.AddComponent<cStringCollection>();
        // The eight name entries reach the texture generation manager through Set, because
        // m_NamesCollection is private to that class.
        names.m_Entries = new[] { "BAKER", "COLE", "DIAZ", "EVANS", "FORD", "GRANT", "HAYES", "REED" };
        cTextureGenerationManager textureGeneration = textures.AddComponent<cTextureGenerationManager>();
        Set(textureGeneration, "m_NamesCollection", names);
        Set(textureGeneration, "m_CreationLookupAsset", new cCharacterCreationLookup());

        cSponsorsManager sponsors = Node("SponsorsManager", m_Scene).AddComponent<cSponsorsManager>();
        for (int i = 0; i < 4; i++)
            sponsors.m_SponsorIcons.Add(Sprite.Create(new Texture2D(4, 4, TextureFormat.RGBA32, false), new Rect(0, 0, 4, 4), Vector2.zero));
        // AddRange runs the iterator to its end at once, adding all ten challenges in the order
        // they are yielded.
        sponsors.m_SponsorChallenges.AddRange(SponsorChallenges());
        // One title and body pair, both term keys in the "Notification/" form; like the free-gift
        // option above, they are kept as keys here.
        sponsors.m_Notifications = new[] { new cUserNotificationManager.cLocalNotification.cLocalNotificationContents { m_NotificationTitle = "Notification/SponsorsTitle", m_NotificationBody = "Notification/SponsorsBody" } };
        sponsors.m_TraitData = new cTraitsUpgradeData();

        GameObject input = Node("InputManager", m_Scene);
        // The EventSystem with its StandaloneInputModule delivers pointer events to the uGUI
        // Buttons, ScrollRects and Sliders built on the pages.
        input.AddComponent<EventSystem>();
        input.AddComponent<StandaloneInputModule>();
        input.AddComponent<cInputManager>();

        Camera uiCamera = Node("UICamera", m_Scene).AddComponent<Camera>();
        GameObject ui = Node("UI", m_Scene);
        RectTransform canvas = ui.AddComponent<RectTransform>();
        // The canvas node is sized to the screen's pixel size at the moment Load runs.
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        // CanvasScaler requires a Canvas, so adding it also adds one. The portrait reference of
        // 1080 by 1920 matches the size given to the level map's viewport.
        ui.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);

        cUIManager uiManager = Node("UIManager", m_Scene).AddComponent<cUIManager>();
        uiManager.m_UICamera = uiCamera;
        // BuildPages needs the uiManager created on the line above, because every page it builds
        // is registered with that manager.
        BuildPages(uiManager);

        cGameManager gameManager = Node("GameManager", m_Scene).AddComponent<cGameManager>();
        // Main.FreemiumGameConfig returns this same object through GameManager, and returns null
        // until Main.GameManager is set.
        gameManager.m_FremiumGameConfig = new cFreemiumGameConfig();

        // Activating the root runs the deferred Awake calls of every component built under it, in
        // one pass, as a loaded scene would.
        scene.SetActive(true);
    }

    /// <summary>
    /// Builds every page in draw order, from the video background first to the privacy page last.
    /// It adds the screen components, buttons and labels that each page's code reads through its
    /// fields.
    /// </summary>
    static void BuildPages(cUIManager uiManager)
    {
        // Page returns the inactive Content child, so every component added to background goes
        // onto that child, not onto the page root.
        GameObject background = Page(uiManager, cPage.ePage.VIDEO_BACKGROUND_SCREEN);
        background.AddComponent<CanvasGroup>();
        Node("Backdrop", background.transform).AddComponent<cScrollyBackground>();
        GameObject video = Node("Video", background.transform);
        UnityEngine.Video.VideoPlayer player = video.AddComponent<UnityEngine.Video.VideoPlayer>();
        cVideoPlayer videoPlayer = video.AddComponent<cVideoPlayer>();
        // The player and the clip file name are private fields of cVideoPlayer, so they go in
        // through Set.
        Set(videoPlayer, "m_Player", player);
        Set(videoPlayer, "m_ClipFileName", "MenuBackground.mp4");

        // The third argument is stored in cPage.m_TopBarText exactly as written; pages built
        // without it get the empty default.
        GameObject title = Page(uiManager, cPage.ePage.TITLE_SCREEN, "[clear]");
        cTitleScreen titleScreen = title.AddComponent<cTitleScreen>();
        GameObject xProHolder = Node("XProHolder", title.transform);
        GameObject xPro = Node("XPro", xProHolder.transform);
        // The title screen keeps both the holder and the cross-promo display on its child, which
        // also carries an Animator and a cButton child.
        titleScreen.m_XProHolder = xProHolder;
        titleScreen.m_XPro = xPro.AddComponent<cCrossPromoVideoDisplay>();
        xPro.AddComponent<Animator>();
        Node("Button", xPro.transform).AddComponent<cButton>();
        Node("EnergyBar", title.transform).AddComponent<cEnergyBar>();
        // The play button pulses; the logo's shine runs on shader time (not below medium quality)
        // and the sparkles show at high quality only.
        GameObject playButton = Node("PlayButton", title.transform);
        cScaleAnimation pulse = playButton.AddComponent<cScaleAnimation>();
        Set(pulse, "m_ScaleObject", playButton.transform);
        Set(pulse, "m_TopScale", 1.2f);
        // The curve rises from 0 to 1 at its midpoint and falls back to 0 at time 1, with 1.2 as
        // the top scale value.
        Set(pulse, "m_Curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
        GameObject logo = Node("LogoShine", title.transform);
        cMaterialTimeProperty shine = logo.AddComponent<cMaterialTimeProperty>();
        shine.m_Image = logo.AddComponent<Image>();
        // cDisableBasedOnQuality is pointed at the shine script added above, and the next line
        // fetches that same component again to set its threshold.
        logo.AddComponent<cDisableBasedOnQuality>().m_ScriptToDisable = shine;
        logo.GetComponent<cDisableBasedOnQuality>().m_DisableBelow = cQualityManager.eQuality.MEDIUM;
        GameObject sparkles = Node("Sparkles", title.transform);
        sparkles.AddComponent<ParticleSystem>();
        // The sparkles get no m_ScriptToDisable here; only the HIGH threshold is set.
        sparkles.AddComponent<cDisableBasedOnQuality>().m_DisableBelow = cQualityManager.eQuality.HIGH;

        Page(uiManager, cPage.ePage.TOP_BAR_SCREEN).AddComponent<cTopBarScreen>();
        // Several pages get no screen component here; Page still adds each of them to the draw
        // order.
        Page(uiManager, cPage.ePage.TRANSITION_SCREEN);
        // BuildLevelMap fills the level-select content with the scroll map, the level nodes and
        // the line-node prefabs.
        BuildLevelMap(Page(uiManager, cPage.ePage.LEVEL_SELECT_SCREEN, "Level Select"));
        Page(uiManager, cPage.ePage.LEVEL_LOADING_SCREEN, "[clear]");
        Page(uiManager, cPage.ePage.CHARACTER_SELECT_SCREEN);

        GameObject settings = Page(uiManager, cPage.ePage.SETTINGS_SCREEN, "Settings");
        cSettingsScreen settingsScreen = settings.AddComponent<cSettingsScreen>();
        // The switch rows scroll; the haptic row (with its layout height) is hidden where haptics
        // are unavailable. Each switch shows "On" or "Off".
        ScrollRect settingsScroll = Node("Scroll", settings.transform).AddComponent<ScrollRect>();
        RectTransform rows = Node("Rows", settingsScroll.transform).AddComponent<RectTransform>();
        rows.sizeDelta = new Vector2(1000, 1400);
        settingsScroll.content = rows;
        GameObject hapticRow = Node("HapticRow", rows);
        hapticRow.AddComponent<LayoutElement>().preferredHeight = 200;
        // m_HapticHolderGameObject is the row, not the switch, so hiding it takes the haptic
        // switch with it.
        Set(settingsScreen, "m_HapticHolderGameObject", hapticRow);
        // Pairs of strings: each even entry is a field name on cSettingsScreen, and the odd entry
        // after it names the switch node. The loop steps by two, so the twelve entries give six
        // switches; at i = 0 the node "MusicSwitch" is stored in m_MusicToggle.
        string[] toggles = { "m_MusicToggle", "Music", "m_SFXToggle", "SFX", "m_VOToggle", "Voice", "m_HapticToggle", "Haptics", "m_EnergySaverToggle", "BatterySaver", "m_TiltToggle", "Tilt" };
        for (int i = 0; i < toggles.Length; i += 2)
        {
            // Only the haptic switch is parented under hapticRow; the other five go straight under
            // Rows.
            cSwitchToggle toggle = Node(toggles[i + 1] + "Switch", toggles[i] == "m_HapticToggle" ? hapticRow.transform : rows).AddComponent<cSwitchToggle>();
            toggle.m_OnObject = Node("On", toggle.transform);
            toggle.m_OffObject = Node("Off", toggle.transform);
            // Both labels are named after the switch (for example "Music") and differ only in
            // their text and in their On or Off parent.
            Label(toggles[i + 1], toggle.m_OnObject.transform, "On");
            Label(toggles[i + 1], toggle.m_OffObject.transform, "Off");
            // Each even entry must name a field of cSettingsScreen, because Set throws when the
            // field is not found.
            Set(settingsScreen, toggles[i], toggle);
        }
        Set(settingsScreen, "m_GooglePlayButton", Node("GooglePlayButton", settings.transform).AddComponent<cButton>());
        GameObject quality = Node("QualitySlider", settings.transform);
        // The slider's value runs from the default minimum of 0 up to 2.
        quality.AddComponent<Slider>().maxValue = 2;
        quality.AddComponent<cSlider>().m_Slider = cSlider.eSlider.GRAPHICS_QUALITY;
        // Three labels, each named after its eText value and filled by a cTextUpdater with
        // m_bAccesFromManager set.
        foreach (cTextUpdater.eText text in new[] { cTextUpdater.eText.SETTINGS_MUSIC, cTextUpdater.eText.SETTINGS_SFX, cTextUpdater.eText.SETTINGS_VO })
        {
            GameObject label = Node(text.ToString(), settings.transform);
            label.AddComponent<TMPro.TextMeshProUGUI>();
            cTextUpdater updater = label.AddComponent<cTextUpdater>();
            updater.m_TextType = text;
            updater.m_bAccesFromManager = true;
        }
        // The FacebookButton carries cFacebookLogInOut, which reaches the Facebook manager built
        // on the Social node through Main.
        Node("FacebookButton", settings.transform).AddComponent<cFacebookLogInOut>();

        BuildTraits(Page(uiManager, cPage.ePage.TRAITS_SCREEN, "Traits"));

        Page(uiManager, cPage.ePage.SPONSORS_SCREEN, "Sponsors").AddComponent<cSponsorChallengeScreen>();

        GameObject store = Page(uiManager, cPage.ePage.STORE_SCREEN, "Store");
        store.AddComponent<cCoinsDisplay>();
        // The locker-key row: one icon and one effect a key (at most 3 keys are held).
        cTapesDisplay keys = store.AddComponent<cTapesDisplay>();
        // Both arrays are sized to 3 before filling, so icon i and effect i belong to key i + 1.
        keys.m_Icons = new GameObject[3];
        keys.m_Effects = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            keys.m_Icons[i] = Node("KeyIcon" + (i + 1), store.transform);
            keys.m_Effects[i] = Node("KeyEffect" + (i + 1), store.transform).AddComponent<ParticleSystem>();
        }
        // Eight IAP items. Each is a node named after its store item ID, with a Button and a
        // cStoreItemIAP for that ID, and the buttons are added in this order.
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
        // The energy page gets both its screen and an energy bar on the same Content object.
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
        // Three gold stars. Each is a node with two Image children, an Animation on the star
        // itself and a VFX child, and the array goes into the private m_GoldStars through Set.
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
        // Five rows, each a cAvatarDisplay on its own child node.
        for (int i = 0; i < 5; i++)
            Node("Row" + (i + 1), leaderboard.transform).AddComponent<cAvatarDisplay>();
        Page(uiManager, cPage.ePage.NARRATIVE_SCREEN).AddComponent<cFtueDialogueScreen>();
        Page(uiManager, cPage.ePage.YOU_WON_SCREEN, "[clear]");

        Page(uiManager, cPage.ePage.LEVEL_UP_SCREEN).AddComponent<cLevelUpScreen>();
        Page(uiManager, cPage.ePage.OBJECTIVE_COMPLETE_SCREEN).AddComponent<cSponsorCompleteScreen>();
        Page(uiManager, cPage.ePage.RATE_ME_SCREEN).AddComponent<cGenericPopupScreen>();
        Page(uiManager, cPage.ePage.VIDEO_LOADING_SCREEN);
        Page(uiManager, cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
        Page(uiManager, cPage.ePage.ELNEREX_MESSAGE_SCREEN).AddComponent<cElneRexMessageScreen>();
        Page(uiManager, cPage.ePage.ADS_POPUP_SCREEN).AddComponent<cAdsPopupScreen>();
        // Drawn over the title screen.
        Page(uiManager, cPage.ePage.PRIVACY_SCREEN).AddComponent<cPrivacyHelper>();
    }

    // The stadium seen behind the menus: the crowd's animated shader (a plain shader at low
    // quality, no shadows below high), floodlights off at low quality, flags at high quality only.
    static void BuildStadium()
    {
        GameObject stadium = Node("Stadium", m_Scene);
        GameObject crowd = Node("Crowd", stadium.transform);
        MeshRenderer crowdRenderer = crowd.AddComponent<MeshRenderer>();
        // The time-driven material script is given the crowd's MeshRenderer, and the quality
        // component on the same object only has its low-end shadow flag set.
        crowd.AddComponent<cMaterialTimeProperty>().m_Renderer = crowdRenderer;
        cDisableOnQuality crowdQuality = crowd.AddComponent<cDisableOnQuality>();
        crowdQuality.m_bDisableShadowsOnLowEnd = true;
        // Each quality flag is set on its own object, so floodlights, flags and crowd are switched
        // independently.
        Node("Floodlights", stadium.transform).AddComponent<cDisableOnQuality>().m_bDisableOnLow = true;
        Node("Flags", stadium.transform).AddComponent<cDisableOnQuality>().m_bDisableOnMedium = true;
    }

    // The traits (skills) page: for each trait its title (the gold one at the top tier), the
    // unlocked part (tier label, red and gold tier bars, the upgrade button with its cost) and the
    // locked part; the kit selector with the preview character (shown once a player exists); the
    // trait info popup and the truck-trait tutorial overlay with the truck's cost.
    static void BuildTraits(GameObject page)
    {
        // The traits screen's fields are filled by name. Most are private, so they go through Set,
        // with names built as "m_" plus the trait plus a suffix.
        cTraitsScreen traitsScreen = page.AddComponent<cTraitsScreen>();
        traitsScreen.m_TraitInfoPopup = Node("TraitInfoPopup", page.transform).AddComponent<cTraitPupupWindow>();
        // A separate overlay from the one the level map built earlier, since TraitFtue makes a new
        // one per call.
        cTraitFtueSubScreen ftue = TraitFtue(page.transform);
        Set(traitsScreen, "m_TraitFTUESubScreen", ftue);
        // The truck cost label is placed inside the overlay's holder and starts empty.
        Set(traitsScreen, "m_FTUETruckCostText", Label("TraitFtueCost_Text", ftue.m_FtueHolder.transform, string.Empty));
        // Each trait name must match the field names of cTraitsScreen, since every field below is
        // found as "m_" plus the trait plus a suffix; for "Truck" the title goes to
        // m_TruckTitleText.
        foreach (string trait in new[] { "BeastMode", "Truck", "Jump", "Spin" })
        {
            GameObject row = Node(trait, page.transform);
            // "BeastMode" becomes "BEAST MODE"; other traits are upper-cased as they stand, so
            // "Spin" becomes "SPIN".
            string title = trait == "BeastMode" ? "BEAST MODE" : trait.ToUpper();
            Set(traitsScreen, "m_" + trait + "TitleText", Label(trait + "Title_Text", row.transform, title).gameObject);
            GameObject goldTitle = Label(trait + "GoldTitle_Text", row.transform, title).gameObject;
            // Both a plain and a gold title are built, and only the plain one starts active.
            goldTitle.SetActive(false);
            Set(traitsScreen, "m_" + trait + "GoldTitleText", goldTitle);
            GameObject unlocked = Node(trait + "Unlocked_Holder", row.transform);
            GameObject locked = Node(trait + "Locked_Holder", row.transform);
            Label(trait + "Locked_Text", locked.transform, "LOCKED");
            Set(traitsScreen, "m_" + trait + "UnlockedHolder", unlocked);
            Set(traitsScreen, "m_" + trait + "LockedHolder", locked);
            Set(traitsScreen, "m_" + trait + "LevelText", Label(trait + "Level_Text", unlocked.transform, string.Empty));
            // One red and one gold bar per tier, TRAIT_TIER_MAX of each; the gold bars start
            // hidden.
            GameObject[] redBars = new GameObject[cTraitsUpgradeData.TRAIT_TIER_MAX];
            GameObject[] goldBars = new GameObject[cTraitsUpgradeData.TRAIT_TIER_MAX];
            for (int i = 0; i < redBars.Length; i++)
            {
                redBars[i] = Node(trait + "RedBar" + (i + 1), unlocked.transform);
                goldBars[i] = Node(trait + "GoldBar" + (i + 1), unlocked.transform);
                goldBars[i].SetActive(false);
            }
            Set(traitsScreen, "m_" + trait + "RedBars", redBars);
            Set(traitsScreen, "m_" + trait + "GoldBars", goldBars);
            GameObject upgrade = Node(trait + "Upgrade_Button", unlocked.transform);
            // The upgrade button is stored as a GameObject, with its cost label inside it.
            Set(traitsScreen, "m_" + trait + "UpgradeButton", upgrade);
            Set(traitsScreen, "m_" + trait + "CostText", Label(trait + "Cost_Text", upgrade.transform, string.Empty));
        }

        GameObject characterHolder = Node("CharacterHolder", page.transform);
        Set(traitsScreen, "m_CharacterHolder", characterHolder);
        cUniformSelector selector = Node("UniformSelector", page.transform).AddComponent<cUniformSelector>();
        traitsScreen.m_UniformSelector = selector;
        // The preview character sits under the character holder, not under the selector, while the
        // selector keeps the reference.
        Set(selector, "m_Character", Node("Character", characterHolder.transform).AddComponent<cCharacterCreationReferences>());
        Set(selector, "m_TeamNameText", Label("KitName_Text", selector.transform, string.Empty));
        Set(selector, "m_ArrayIndexText", Label("KitIndex_Text", selector.transform, string.Empty));
        GameObject kitLocked = Node("KitLocked_Holder", selector.transform);
        Set(selector, "m_LockedHolder", kitLocked);
        // The kit cost label is a child of the locked holder, so it is visible only while that
        // holder is active.
        Set(selector, "m_CostText", Label("KitCost_Text", kitLocked.transform, string.Empty));
    }

    // The level map: a node for each level in groups of ten, the side panel, and the line-node
    // prefabs (the trait unlocks in eTraitUnlock order, then beast points, then the star gate).
    // The map scrolls sideways: a viewport one screen wide shows the map content, on which the
    // groups sit side by side (1000 wide each, a level every 100). A level's number label sits on
    // its button inside the unlocked holder, so only unlocked levels show it.
    static void BuildLevelMap(GameObject page)
    {
        cLevelSelectScreen levelSelect = page.AddComponent<cLevelSelectScreen>();
        GameObject traitsButton = Node("TraitsButton", page.transform);
        Label("TraitsButton_Text", traitsButton.transform, "SKILLS");
        levelSelect.m_TraitsButton = traitsButton;

        ScrollRect scroller = Node("Scroll", page.transform).AddComponent<ScrollRect>();
        RectTransform viewport = Node("Viewport", scroller.transform).AddComponent<RectTransform>();
        // The viewport is one 1080 by 1920 portrait screen, the same as the canvas reference
        // resolution.
        viewport.sizeDelta = new Vector2(1080, 1920);
        GameObject content = Node("Map", viewport);
        RectTransform contentRect = content.AddComponent<RectTransform>();
        // The Map node is the ScrollRect's content. It also carries cLevelScrollMap, a
        // ContentSizeFitter and a HorizontalLayoutGroup, all handed to the map through Set.
        scroller.content = contentRect;
        cLevelScrollMap map = content.AddComponent<cLevelScrollMap>();
        Set(map, "m_Scroller", scroller);
        Set(map, "m_ViewportRect", viewport);
        Set(map, "m_ContentRect", contentRect);
        Set(map, "m_ContentSizeFitter", content.AddComponent<ContentSizeFitter>());
        Set(map, "m_LayoutGroup", content.AddComponent<HorizontalLayoutGroup>());
        Set(map, "m_LevelSelectScreen", levelSelect);
        Set(map, "m_LevelSidePanel", Node("SidePanel", page.transform).AddComponent<cLevelSelectSidePanel>());
        // The map gets its own trait tutorial overlay, separate from the one the traits page
        // builds.
        Set(map, "m_TraitFTUESubScreen", TraitFtue(page.transform));
        Set(map, "m_TraitsUpgradeData", new cTraitsUpgradeData());
        // The trait-upgrade dialogue is a public field of the map, set directly with its speaker
        // and its two lines as written.
        map.m_TraitUpgradeFtueDialogue = new cFtueDialogue
        {
            m_Type = cFtueDialogue.eType.TRAIT_UPGRADE,
            m_SpeakerName = "Coach",
            m_Lines = new[] { "The defense is getting tougher, rookie!", "Upgrade your Truck skill to tier 2 on the skill screen." },
        };

        // The code expects NUM_LEVELS to be a multiple of 10: groups holds levels / 10 entries,
        // and each level goes into groups[i / 10].
        int levels = cSaveDataComponent_Player.cSaveDataPlayer.NUM_LEVELS;
        contentRect.pivot = new Vector2(0, 0.5f);
        // The content is 100 units per level, so the groups of 1000 cover it exactly; with 30
        // levels it is 3000 wide.
        contentRect.sizeDelta = new Vector2(levels * 100, 1920);
        RectTransform[] groups = new RectTransform[levels / 10];
        cLevelNode[] nodes = new cLevelNode[levels];
        for (int i = 0; i < levels; i++)
        {
            // A new group starts at levels 1, 11, 21 and so on. Group k (counting from 1) is
            // placed at x = (k - 1) * 1000, since i is then a multiple of 10.
            if (i % 10 == 0)
            {
                RectTransform group = Node("Group" + (i / 10 + 1), content.transform).AddComponent<RectTransform>();
                group.anchorMin = group.anchorMax = group.pivot = new Vector2(0, 0.5f);
                group.sizeDelta = new Vector2(1000, 1920);
                group.anchoredPosition = new Vector2(i * 100, 0);
                groups[i / 10] = group;
            }
            GameObject level = Node("Level" + (i + 1), groups[i / 10]);
            RectTransform levelRect = level.AddComponent<RectTransform>();
            levelRect.anchorMin = levelRect.anchorMax = new Vector2(0, 0.5f);
            // Within its group a level sits at its remainder by ten times 100, plus 50, which
            // centres it in its 100-unit slot. Level 24 (i = 23) is at 350 in Group3, so 2350
            // along the map.
            levelRect.anchoredPosition = new Vector2(i % 10 * 100 + 50, 0);
            cLevelNode node = level.AddComponent<cLevelNode>();
            // m_Index is zero-based, while every name and label uses i + 1.
            node.m_Index = i;
            node.m_Animation = level.AddComponent<Animation>();

            node.m_Root = Node("Root", level.transform).transform;
            node.m_UnlockedHolder = Node("Unlocked_Holder", node.m_Root).transform;
            node.m_LockedHolder = Node("Locked_Holder", node.m_Root).transform;
            // The button, its number labels and the stars holder all live under the unlocked
            // holder.
            GameObject button = Node("Level_" + (i + 1) + "_Button", node.m_UnlockedHolder);
            node.m_Button = button.AddComponent<Button>();
            node.m_ButtonAnimator = button.AddComponent<Animator>();
            node.m_LabelDefault = Label("ButtonDefault_Text", button.transform, (i + 1).ToString());
            node.m_LabelGold = Label("ButtonGold_Text", button.transform, (i + 1).ToString());
            Transform stars = Node("StarsHolder", node.m_UnlockedHolder).transform;
            // Three empty and three full stars per level, named 1 to 3.
            node.m_StarsEmpty = new GameObject[3];
            node.m_StarsFull = new GameObject[3];
            for (int star = 0; star < 3; star++)
            {
                node.m_StarsEmpty[star] = Node("StarEmpty" + (star + 1) + "_Sprite", stars);
                node.m_StarsFull[star] = Node("StarFull" + (star + 1) + "_Holder", stars);
            }
            node.m_MiniNodeHolder = Node("MiniNode_Holder", node.m_Root);
            node.m_MiniNodeImage = Node("MiniNode_Image", node.m_MiniNodeHolder.transform).AddComponent<Image>();

            // The path on to the next level: the background line with the filling line on it, and
            // the particles that run along it while it fills.
            GameObject path = Node("Path", level.transform);
            path.AddComponent<RectTransform>();
            node.m_BackgroundLine = Node("BackgroundLine", path.transform).AddComponent<Image>();
            node.m_UnlockLine = Node("UnlockLine", node.m_BackgroundLine.transform).AddComponent<Image>();
            GameObject particles = Node("LineParticles", path.transform);
            particles.AddComponent<RectTransform>();
            // The spark emitter is a child of LineParticles and emits 30 per second; the
            // cUIParticleSystem sits on LineParticles itself.
            Node("Sparks", particles.transform).AddComponent<ParticleSystem>().emissionRate = 30;
            node.m_LineParticles = particles.AddComponent<cUIParticleSystem>();
            nodes[i] = node;
        }
        // Groups and nodes go in through Set as whole arrays after the loop; node index i is level
        // number i + 1.
        Set(map, "m_Groups", groups);
        Set(map, "m_Nodes", nodes);

        // Index i of this array and of lineNodes refers to the same type, and each prefab is named
        // after its enum value.
        cLevelSelectLineNode.eType[] types = { cLevelSelectLineNode.eType.JumpTrait, cLevelSelectLineNode.eType.BeastModeTrait, cLevelSelectLineNode.eType.TruckTrait, cLevelSelectLineNode.eType.SpinTrait, cLevelSelectLineNode.eType.BeastPoint, cLevelSelectLineNode.eType.StarGate };
        cLevelSelectLineNode[] lineNodes = new cLevelSelectLineNode[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            GameObject prefab = Engine.NewPrefab(types[i].ToString());
            prefab.AddComponent<RectTransform>();
            cLevelSelectLineNode lineNode = prefab.AddComponent<cLevelSelectLineNode>();
            lineNode.m_Type = types[i];
            lineNode.m_Animation = prefab.AddComponent<Animation>();
            lineNode.m_LockedHolder = Node("Locked", prefab.transform);
            lineNode.m_UnlockedHolder = Node("Unlocked", prefab.transform);
            // The gate's tap button and the stars it needs.
            lineNode.m_StargateButton = Node("TapButton", lineNode.m_UnlockedHolder.transform).AddComponent<Button>();
            // The label's name is the enum name plus "_Text", for example "StarGate_Text", and it
            // starts empty.
            lineNode.m_Text = Label(types[i] + "_Text", prefab.transform, string.Empty);
            lineNodes[i] = lineNode;
        }
        Set(map, "m_LineNodesPrefabs", lineNodes);
    }

    // The truck-trait tutorial overlay (one on the map, one on the traits screen).
    static cTraitFtueSubScreen TraitFtue(Transform parent)
    {
        // Each call builds a new overlay under the given parent; the level map and the traits page
        // call it once each.
        cTraitFtueSubScreen ftue = Node("TraitFtue", parent).AddComponent<cTraitFtueSubScreen>();
        ftue.m_FtueHolder = Node("FtueHolder", ftue.transform);
        Label("TraitFtue_Text", ftue.m_FtueHolder.transform, "Upgrade your Truck skill!");
        return ftue;
    }

    // A text label, as the scene's art would hold one.
    static TMPro.TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        GameObject label = Node(name, parent);
        // The RectTransform is added before the text component, so the label is a UI object from
        // the start.
        label.AddComponent<RectTransform>();
        TMPro.TextMeshProUGUI tmp = label.AddComponent<TMPro.TextMeshProUGUI>();
        tmp.text = text;
        // Callers that store a GameObject take .gameObject of the returned component.
        return tmp;
    }

    static IEnumerable<cSponsorsManager.sSponsorChallenge> SponsorChallenges()
    {
        // The arguments are type, quantity, difficulty, reward type, reward amount and tutorial
        // flag. This first challenge asks for 1000 total points at easy difficulty and pays 5
        // beast points.
        yield return Challenge(cSponsorsManager.eChallengeTypes.TOTAL_POINT_SCORE, 1000, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.BeastPoints, 5, true);
        yield return Challenge(cSponsorsManager.eChallengeTypes.JUMP_OBSTACLES, 3, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.XP, 500, true);
        yield return Challenge(cSponsorsManager.eChallengeTypes.SCORE_TOUCHDOWNS, 2, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.Energy, 2, true);
        // From here on the tutorial flag is false, so three of the ten challenges are tutorial
        // challenges.
        yield return Challenge(cSponsorsManager.eChallengeTypes.AVOID_TACKLES, 10, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.BeastPoints, 5, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.EARN_STARS, 5, cSponsorsManager.eDifficulty.EASY, cSponsorsManager.eRewardType.XP, 300, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.SPIN_DODGE_TACKLES, 10, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.BeastPoints, 10, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.KNOCKOUT_DEFENDERS, 15, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.XP, 800, false);
        yield return Challenge(cSponsorsManager.eChallengeTypes.TRUCK_UNDER_BARS, 20, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.BeastPoints, 20, false);
        // TOTAL_POINT_SCORE appears twice: 1000 at easy and 25000 at hard.
        yield return Challenge(cSponsorsManager.eChallengeTypes.TOTAL_POINT_SCORE, 25000, cSponsorsManager.eDifficulty.HARD, cSponsorsManager.eRewardType.Energy, 3, false);
        // Open from the first level (juke unlock level 1), so a new player's set has a medium challenge.
        yield return Challenge(cSponsorsManager.eChallengeTypes.JUKE_DODGE_TACKLES, 8, cSponsorsManager.eDifficulty.MEDIUM, cSponsorsManager.eRewardType.XP, 400, false);
    }

    static cSponsorsManager.sSponsorChallenge Challenge(cSponsorsManager.eChallengeTypes type, int quantity, cSponsorsManager.eDifficulty difficulty, cSponsorsManager.eRewardType reward, int amount, bool tutorial)
    {
        // Maps the six arguments onto the matching fields with an object initializer.
        return new cSponsorsManager.sSponsorChallenge { m_ChallengeType = type, m_Quantity = quantity, m_Difficulty = difficulty, m_RewardType = reward, m_RewardAmount = amount, m_TutorialChallenge = tutorial };
    }

    // A page prefab: a root with cPage and an inactive first child for the page's screen components,
    // listed in the UI manager's draw order. Returns that child.
    static GameObject Page(cUIManager uiManager, cPage.ePage type, string topBarText = "")
    {
        // The root is named after the page type and gets a cPage holding that type and the top-bar
        // text.
        GameObject root = Engine.NewPrefab(type.ToString());
        root.AddComponent<RectTransform>();
        cPage page = root.AddComponent<cPage>();
        page.m_Page = type;
        page.m_TopBarText = topBarText;
        GameObject content = Node("Content", root.transform);
        content.AddComponent<RectTransform>();
        // Content starts inactive, so components added to it do not wake when created; IAwake
        // exists for components that must register before the page is first shown.
        content.SetActive(false);
        // Each call appends one entry, so the order of Page calls sets m_PageDrawOrder.
        uiManager.m_PageDrawOrder.Add(new cUIManager.sPageResource { m_Type = type, m_Prefab = root });
        // Returns Content, not the root, so callers attach screen components beneath cPage.
        return content;
    }

    static GameObject Node(string name, Transform parent)
    {
        GameObject node = new GameObject(name);
        // With worldPositionStays false, the new object keeps a default local position, rotation
        // and scale relative to its parent. Under the inactive root it is inactive in the
        // hierarchy until the root is activated.
        node.transform.SetParent(parent, false);
        return node;
    }

    // A serialized field that is private to its class, as the scene would set it.
    static void Set(object target, string field, object value)
    {
        // GetField with NonPublic finds private fields declared on the target's own type, not
        // private fields of a base class. When no field matches it returns null and the SetValue
        // call throws; a value of the wrong type also makes SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
