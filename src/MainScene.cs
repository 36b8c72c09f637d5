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
        social.AddComponent<cSocialPlayerManager>();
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
        services.AddComponent<FFMessageManager>();
        services.AddComponent<cRateMeManager>();
        services.AddComponent<cUIBackButtonManager>();
        services.AddComponent<cDeepLinkManager>();
        services.AddComponent<cUserNotificationManager>();
        services.AddComponent<cLocalNotificationFreeGift>();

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
        GameObject title = Page(uiManager, cPage.ePage.TITLE_SCREEN, "[clear]");
        cTitleScreen titleScreen = title.AddComponent<cTitleScreen>();
        GameObject xProHolder = Node("XProHolder", title.transform);
        GameObject xPro = Node("XPro", xProHolder.transform);
        titleScreen.m_XProHolder = xProHolder;
        titleScreen.m_XPro = xPro.AddComponent<cCrossPromoVideoDisplay>();
        xPro.AddComponent<Animator>();
        Node("Button", xPro.transform).AddComponent<cButton>();

        Page(uiManager, cPage.ePage.PRIVACY_SCREEN).AddComponent<cPrivacyHelper>();
        Page(uiManager, cPage.ePage.TOP_BAR_SCREEN).AddComponent<cTopBarScreen>();
        Page(uiManager, cPage.ePage.RATE_ME_SCREEN).AddComponent<cGenericPopupScreen>();
        Page(uiManager, cPage.ePage.NARRATIVE_SCREEN).AddComponent<cFtueDialogueScreen>();
        Page(uiManager, cPage.ePage.TRANSITION_SCREEN);
        Page(uiManager, cPage.ePage.VIDEO_BACKGROUND_SCREEN);

        GameObject settings = Page(uiManager, cPage.ePage.SETTINGS_SCREEN, "Settings");
        cSettingsScreen settingsScreen = settings.AddComponent<cSettingsScreen>();
        foreach (string toggle in new[] { "m_MusicToggle", "m_SFXToggle", "m_VOToggle", "m_HapticToggle", "m_EnergySaverToggle", "m_TiltToggle" })
            Set(settingsScreen, toggle, Node(toggle, settings.transform).AddComponent<cSwitchToggle>());
        Set(settingsScreen, "m_GooglePlayButton", Node("GooglePlayButton", settings.transform).AddComponent<cButton>());
        Node("Scroll", settings.transform).AddComponent<ScrollRect>();

        GameObject store = Page(uiManager, cPage.ePage.STORE_SCREEN, "Store");
        store.AddComponent<cCoinsDisplay>();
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
