// The scene builders: what Unity's scene files would hold for the game's scenes Loading, MainMenu, Game and Admin.
// Each builds the scene's objects, their project components, the array sizes and prefabs the code uses and the
// events the scene wires; the engine stand-in's scene data step fills the remaining serialized fields.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Number of room buttons in the Admin room selector, roomButton0 to roomButton5.
    /// </summary>
    const int Rooms = 6;

    /// <summary>
    /// Maps each scene name to its builder; Program loads Loading unless it is given another name.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Loading", Loading);
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("Game", Game);
        EngineHost.RegisterScene("Admin", Admin);
    }

    /// <summary>
    /// Builds the Loading component with its hidden m_NewVersionPopup and m_FacebookPopup and their
    /// children, then its own ProfileGUI and PrivacyGUI, the InitializeUGS component and one
    /// EventSystem.
    /// </summary>
    static void Loading()
    {
        Loading loading = Build.Add<Loading>("Loading");
        loading.m_NewVersionPopup = Build.Obj("m_NewVersionPopup", loading.transform, false);
        loading.m_NewVersionEmail = Build.Add<Text>("m_NewVersionEmail", loading.m_NewVersionPopup.transform);
        loading.m_NewVersionFBPage = Build.Add<Text>("m_NewVersionFBPage", loading.m_NewVersionPopup.transform);
        loading.m_FacebookPopup = Build.Obj("m_FacebookPopup", loading.transform, false);
        // The close button is active inside the hidden popup, so it shows whenever the popup does.
        loading.m_FacebookCloseButton = Build.Obj("m_FacebookCloseButton", loading.m_FacebookPopup.transform);
        Profile();
        Privacy();
        Build.Add<InitializeUGS>("InitializeUGS");
        Build.Add<EventSystem>("EventSystem");
    }

    /// <summary>
    /// After Menu fills its parts, the menu gets the free-tickets button, a hidden tutorial panel
    /// and a hidden offline label. Profile, Economic, ZodiacGUI, Sound, Privacy and one EventSystem
    /// then go at the scene root.
    /// </summary>
    static void MainMenu()
    {
        MainMenu menu = Build.Add<MainMenu>("MainMenu");
        Transform t = menu.transform;
        Menu(menu);
        menu.m_FreeTicketsButton = FreeTicketsButton(t);
        menu.m_Tutorial = new MainMenu.TutorialGUI { panel = Build.Obj("tutorialPanel", t, false) };
        menu.m_OnlineGUI = new MainMenu.OnlineGUI { offlineText = Build.Label("offlineText", "No connection: offline mode", t, false).gameObject };
        Profile();
        Economic();
        Build.Add<ZodiacGUI>("ZodiacGUI");
        Sound();
        Privacy();
        Build.Add<EventSystem>("EventSystem");
    }

    /// <summary>
    /// The popup starts hidden, with the ads and analytics consent toggles active inside it.
    /// </summary>
    static void Privacy()
    {
        PrivacyGUI privacy = Build.Add<PrivacyGUI>("PrivacyGUI");
        privacy.popup = Build.Obj("popup", privacy.transform, false);
        privacy.adsConsentToggle = Build.Add<Toggle>("adsConsentToggle", privacy.popup.transform);
        privacy.analyticsConsentToggle = Build.Add<Toggle>("analyticsConsentToggle", privacy.popup.transform);
    }

    /// <summary>
    /// The panel starts hidden, and one In call fills all the listed fields. The change listeners
    /// below read birthdayDay, birthdayMonth and dialogPlayerNameInputField, so they must come
    /// after that call. The avatar prefab gets its component, toggle, background and a hidden
    /// fbImage child, and the twelve sign textures are named sign0 to sign11.
    /// </summary>
    static ProfileGUI Profile()
    {
        ProfileGUI profile = Build.Add<ProfileGUI>("ProfileGUI");
        profile.panel = Build.Obj("panel", profile.transform, false);
        In(profile.panel.transform, profile, "dialogPlayerNameText", "dialogPlayerImage", "dialogPlayerLevelText",
            "dialogPlayerXpSlider", "dialogPlayerXpText", "dialogTotalGamesText", "dialogBingosText",
            "dialogDoubleLinesText", "dialogLinesText", "dialogPeriodBingosText", "dialogPeriodDoubleLinesText",
            "dialogPeriodLinesText", "dialogPeriodCoinsText", "dialogPlayerIdText", "dialogPlayerNameInputField",
            "dialogPlayerNamePlaceholder", "birthdayDay", "birthdayMonth", "signRawImage", "avatarsScrollbar",
            "dialogSignupButton");
        profile.avatarsContent = Build.Obj("avatarsContent", profile.panel.transform);
        GameObject prefab = Build.Prefab("AvatarToggle");
        AvatarToggle avatar = prefab.AddComponent<AvatarToggle>();
        avatar.toggle = prefab.AddComponent<Toggle>();
        avatar.background = prefab.AddComponent<Image>();
        avatar.fbImage = Build.Add<RawImage>("fbImage", prefab.transform, false);
        // A closure on the AvatarToggle itself: Instantiate points each copy's listener at the copy.
        avatar.toggle.onValueChanged.AddListener(isOn => avatar.OnValueChange());
        profile.avatarTogglePrefab = prefab;
        profile.signs = Build.Assets<Texture2D>("sign", 12);
        // Day and month edits both call OnBirthdayChange, and the new value is dropped.
        Build.OnChange(profile.birthdayDay.onValueChanged, profile.OnBirthdayChange);
        Build.OnChange(profile.birthdayMonth.onValueChanged, profile.OnBirthdayChange);
        Build.OnChange(profile.dialogPlayerNameInputField.onValueChanged, profile.OnPlayerNameChange);
        return profile;
    }

    /// <summary>
    /// Each panel is a GAui whose move-out end runs the matching close method, and each struct's
    /// panel field is set to that GAui's object once the struct exists. Of these Panel calls, only
    /// the leaderboard's passes a move-in callback; the friends and objectives panels get one later
    /// in Friends and Shop. Friends, Leaderboard and Shop need the panel fields, so they run last.
    /// </summary>
    static EconomicGUI Economic()
    {
        EconomicGUI economic = Build.Add<EconomicGUI>("EconomicGUI");
        Transform t = economic.transform;
        economic.m_CurrenciesGUI = new EconomicGUI.CurrenciesGUI
        {
            panelCoins_anim = Build.Panel("panelCoins", t, null, economic.ClosePanelCoins),
            panelTickets_anim = Build.Panel("panelTickets", t, null, economic.ClosePanelTickets),
            panelEnergy_anim = Build.Panel("panelEnergy", t, null, economic.ClosePanelEnergy),
            panelKeys_anim = Build.Panel("panelKeys", t, null, economic.ClosePanelKeys)
        };
        EconomicGUI.CurrenciesGUI currencies = economic.m_CurrenciesGUI;
        currencies.panelCoins = currencies.panelCoins_anim.gameObject;
        currencies.panelTickets = currencies.panelTickets_anim.gameObject;
        currencies.panelEnergy = currencies.panelEnergy_anim.gameObject;
        currencies.panelKeys = currencies.panelKeys_anim.gameObject;
        // The deal button is a hidden GEAnim under EconomicGUI, not inside the deal panel.
        economic.m_LimitedTimeDealGUI = new EconomicGUI.LimitedTimeDealGUI
        {
            panel_anim = Build.Panel("limitedTimeDealPanel", t, null, economic.ClosePanelLimitedTimeOffer),
            dealButton = Build.Add<GEAnim>("dealButton", t, false)
        };
        economic.m_LimitedTimeDealGUI.panel = economic.m_LimitedTimeDealGUI.panel_anim.gameObject;
        SettingsAndCollections(economic);
        economic.m_ObjectivesGUI = new EconomicGUI.ObjectivesGUI
        {
            panel_anim = Build.Panel("objectivesPanel", t, null, economic.ClosePanelObjectives),
            buttonGEAnim = Build.Add<GEAnim>("objectivesButton", t, false)
        };
        economic.m_ObjectivesGUI.panel = economic.m_ObjectivesGUI.panel_anim.gameObject;
        economic.m_FriendsGUI = new EconomicGUI.FriendsGUI { panel_anim = Build.Panel("friendsPanel", t, null, economic.ClosePanelFriends) };
        economic.m_FriendsGUI.panel = economic.m_FriendsGUI.panel_anim.gameObject;
        economic.m_LeaderboardGUI = new EconomicGUI.LeaderboardGUI
        {
            panel_anim = Build.Panel("leaderboardPanel", t, economic.OnFinishOpenPanelLeaderboardLoadLeaderboards, economic.ClosePanelLeaderboard)
        };
        economic.m_LeaderboardGUI.panel = economic.m_LeaderboardGUI.panel_anim.gameObject;
        Friends(economic.m_FriendsGUI);
        Leaderboard(economic.m_LeaderboardGUI);
        Shop(economic);
        return economic;
    }

    static SoundController Sound()
    {
        return Build.Add<SoundController>("SoundController");
    }

    // Puts the named serialized fields of a group inside a panel: a GameObject field an inactive object, a UI
    // component field an object carrying that component, as the scene file nests them.
    static void In(Transform panel, object group, params string[] fields)
    {
        // Looks up each name as a public field of the group's type; a name with no such field
        // makes the call throw. A GameObject field gets a hidden object named after it. Any other
        // field gets an active object carrying a component of the field's declared type, e.g.
        // positionText in Position.
        foreach (string name in fields)
        {
            FieldInfo field = group.GetType().GetField(name);
            field.SetValue(group, field.FieldType == typeof(GameObject) ? Build.Obj(name, panel, false) : Build.Obj(name, panel).AddComponent(field.FieldType));
        }
    }
}
