// The MainMenu scene's menu parts: room tiles, daily reward, private rooms, locked room, exit and contact dialogs,
// rate popups and decoration; and the settings and collections panels of EconomicGUI.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fills the MainMenu's GUI fields with objects built under the menu's transform. The variable
    /// panel is reused: first it holds the reward popup's animated panel, then, from the private
    /// rooms section on, the private rooms panel, so later lines parent to whichever it holds at
    /// that point.
    /// </summary>
    static void Menu(MainMenu menu)
    {
        Transform t = menu.transform;
        MainMenu.DailyRewardGUI reward = menu.m_DailyRewardGUI = new MainMenu.DailyRewardGUI();
        reward.panelOnline = Build.Obj("panelOnline", t);
        In(reward.panelOnline.transform, reward, "getRewardButton", "rewardTimer");
        reward.panelOffline = Build.Obj("panelOffline", t);
        reward.popup = Build.Obj("popup", t, false);
        reward.panel_anim = Build.Panel("panel_anim", reward.popup.transform, null, menu.OnPanelRewardClose);
        Transform panel = reward.panel_anim.transform;
        // Four arrays of seven entries each are built under the reward panel (coins texts, tickets
        // texts, day indicators and difuminators), so their lengths match.
        reward.coinsText = Build.Many<Text>("coinsText", 7, panel);
        reward.ticketsText = Build.Many<Text>("ticketsText", 7, panel);
        reward.dayIndicators = Build.Objs("dayIndicator", 7, panel);
        reward.difuminators = Build.Objs("difuminator", 7, panel);
        In(panel, reward, "completedCollectionsText", "bonusCoinsText", "bonusTicketsText", "leaderboardPositionText",
            "leaderboardTicketsText", "rewardTimeText", "resetTimeText", "panelTimerText", "collectButton", "closeButton");

        MainMenu.PrivateRoomsGUI rooms = menu.m_PrivateRoomsGUI = new MainMenu.PrivateRoomsGUI();
        panel = Build.Obj("privateRoomsPanel", t, false).transform;
        rooms.panel = panel.gameObject;
        In(panel, rooms, "dialogPasswordInputField");
        Transform roomTypes = Build.Add<ToggleGroup>("RoomTypeToggleGroup", panel).transform;
        rooms.roomTypes = Build.Many<Toggle>("roomType", 3, roomTypes);
        // Every toggle joins the one ToggleGroup added above and reports its own position. type is
        // computed on each pass, so the second toggle calls OnPrivateRoomTypeChange(1).
        foreach (Toggle roomType in rooms.roomTypes)
        {
            roomType.group = roomTypes.GetComponent<ToggleGroup>();
            int type = System.Array.IndexOf(rooms.roomTypes, roomType);
            Build.OnChange(roomType.onValueChanged, () => menu.OnPrivateRoomTypeChange(type));
        }
        // Reads rooms.dialogPasswordInputField, which must already be set at this point or the
        // subscription fails.
        Build.OnChange(rooms.dialogPasswordInputField.onValueChanged, menu.OnPrivateRoomPasswordChange);
        In(panel, rooms, "createOrJoinButton", "shareNote", "shareButton", "shareSendDialog", "allwaysFree");

        menu.m_LockedRoomPanel = Build.Obj("m_LockedRoomPanel", t, false);
        In(menu.m_LockedRoomPanel.transform, menu, "m_LockedRoomText");
        menu.m_ContactGUI = new MainMenu.ContactGUI { panel = Build.Obj("contactPanel", t, false) };
        In(menu.m_ContactGUI.panel.transform, menu.m_ContactGUI, "facebookButton", "emailButton", "emailText");

        ScrollRooms scrollRooms = Build.Add<ScrollRooms>("ScrollRooms");
        // Builds one ScrollRoom per Rooms. Each then gets a locked and an unlocked Button, and an
        // Image is added to each button's object.
        scrollRooms.rooms = Build.Many<ScrollRoom>("ScrollRoom", Rooms, scrollRooms.transform);
        foreach (ScrollRoom room in scrollRooms.rooms)
        {
            room.locked = Build.Add<Button>("locked", room.transform);
            room.unlocked = Build.Add<Button>("unlocked", room.transform);
            room.locked.gameObject.AddComponent<Image>();
            room.unlocked.gameObject.AddComponent<Image>();
        }

        RateFeedbackGUI rate = Build.Add<RateFeedbackGUI>("RateFeedbackGUI");
        // The feedback popup is the same GameObject as the contact panel, so both GUIs show and
        // hide one object.
        rate.m_FeedbackPopup = menu.m_ContactGUI.panel;
        rate.m_FinalMessagePopup = Build.Obj("m_FinalMessagePopup", rate.transform, false);
        In(rate.m_FinalMessagePopup.transform, rate, "m_FinalMessageRated", "m_FinalMessageNotRated", "m_FinalMessageFeedback");
        Build.Add<Decoration>("Decoration");
    }

    /// <summary>
    /// Builds the settings and collections panels under the EconomicGUI. In both, panel is the
    /// gameObject of panel_anim, so the two fields name one object. The five OnChange subscriptions
    /// read settings controls, so they stay after those controls are set.
    /// </summary>
    static void SettingsAndCollections(EconomicGUI economic)
    {
        Transform t = economic.transform;
        EconomicGUI.SettingsGUI settings = economic.m_SettingsGUI = new EconomicGUI.SettingsGUI();
        settings.panel_anim = Build.Panel("settingsPanel", t, null, economic.ClosePanelSettings);
        settings.panel = settings.panel_anim.gameObject;
        In(settings.panel.transform, settings, "musicScrollbar", "soundsScrollbar", "offlineDropdown", "offlineOnly",
            "norepeatNumbersToggle", "credits", "fbLoginButton", "fbLoginButtonText", "fbLogoutButtonText");
        Build.OnChange(settings.musicScrollbar.onValueChanged, economic.OnSettingsMusicValueChange);
        Build.OnChange(settings.soundsScrollbar.onValueChanged, economic.OnSettingsSoundsValueChange);
        Build.OnChange(settings.offlineDropdown.onValueChanged, economic.OnOfflineVelocityChange);
        Build.OnChange(settings.offlineOnly.onValueChanged, economic.OnOfflineOnlyChange);
        Build.OnChange(settings.norepeatNumbersToggle.onValueChanged, economic.OnNoRepeatnumbersChange);

        EconomicGUI.CollectionablesGUI collections = economic.m_CollectionablesGUI = new EconomicGUI.CollectionablesGUI();
        collections.panel_anim = Build.Panel("collectionsPanel", t, null, economic.ClosePanelCollections);
        collections.panel = collections.panel_anim.gameObject;
        // The collections button sits under the EconomicGUI's own transform, outside the
        // collections panel.
        collections.buttonGEAnim = Build.Add<GEAnim>("collectionsButton", t, false);
        Transform panel = collections.panel.transform;
        In(panel, collections, "roomName");
        // Item images and black item images are parallel arrays of eight entries each.
        collections.itemsRawImage = Build.Many<RawImage>("item", 8, panel, false);
        collections.blackItemsRawImage = Build.Many<RawImage>("blackItem", 8, panel, false);
        In(panel, collections, "rewardCoinsText", "rewardTicketsText", "prevButton", "nextButton");
        // These two labels get fixed English text here.
        collections.completeText = Build.Label("completeText", "Complete the collection for a daily bonus", panel);
        collections.completedText = Build.Label("completedText", "Collection completed: daily bonus", panel);
    }
}
