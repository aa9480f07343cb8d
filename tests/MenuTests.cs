/*
 * Exercises the offline main menu and its panels, plus two online menu flows: room tiles and
 * locks, daily rewards, private rooms, settings, collections, rating prompts, contact, quitting
 * and seasonal decoration. StartMenu gives an offline menu past the tutorial; Saved resets the
 * engine and reads the player again, so a test can check what outlived the run; Logged captures
 * console output to check the links a command opens. Tests often change Player fields directly and
 * reload the MainMenu scene so the menu redraws from them.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static MainMenu StartMenu()
    {
        StartOffline();
        Run("call MainMenu.onSkipTutorial");
        return Find<MainMenu>();
    }

    internal static Player Saved()
    {
        // Reading the player after a reset shows what was kept, such as selectedRoom or settings;
        // callers that need the menu again start it anew.
        EngineHost.Reset();
        return PlayerController.Instance.Player;
    }

    internal static string Logged(string command)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Output is redirected only for this command; the finally restores it even when the error
        // assertion in Run throws.
        Console.SetOut(log);
        try { Run(command); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void RoomTilesShowTheirRoomsAndUnlockAsTheLevelRises()
    {
        StartMenu();
        ScrollRoom[] tiles = Find<ScrollRooms>().rooms;
        // Six tiles: the three room types offline, then the same three online, with tile 3
        // labelled Online.
        Assert.Equal(new[] { "Bingo 75", "Bingo 90", "Fast 60", "Bingo 75", "Bingo 90", "Fast 60" }, Array.ConvertAll(tiles, t => TextOf(t.bingoTypeText)));
        Assert.Equal("Online", TextOf(tiles[3].onlineText));
        // A new player has only the first tile unlocked.
        Assert.Equal(new[] { true, false, false, false, false, false }, Array.ConvertAll(tiles, t => t.unlocked.gameObject.activeSelf));

        Run("call ScrollRoom[4].OnLockedRoom");
        MainMenu menu = Find<MainMenu>();
        // Tile 4's locked message names the level it needs.
        Assert.Equal("Reach level 6 to unlock this room", TextOf(menu.m_LockedRoomText));
        Run("call MainMenu.OnLockedClose");
        Assert.False(menu.m_LockedRoomPanel.activeSelf);

        // Level 4 plus a scene reload redraws the tiles: 0 to 3 unlocked, 4 and 5 locked, and tile
        // 3, though unlocked, marked online-only and not clickable while offline.
        PlayerController.Instance.Player.level = 4;
        EngineHost.LoadScene("MainMenu");
        EngineHost.Run(1f);
        tiles = Find<ScrollRooms>().rooms;
        Assert.Equal(new[] { true, true, true, true, false, false }, Array.ConvertAll(tiles, t => t.unlocked.gameObject.activeSelf));
        Assert.Equal(new[] { false, false, false, false, true, true }, Array.ConvertAll(tiles, t => t.locked.gameObject.activeSelf));
        Assert.True(tiles[3].onlyOnline.activeSelf);
        Assert.False(tiles[3].unlocked.interactable);

        // Tile 2 is offline and unlocked, so it opens a public game and its index is saved as
        // selectedRoom.
        Run("call ScrollRoom[2].OnRoom");
        EngineHost.Run(1f);
        Assert.Equal("Game", EngineHost.SceneName);
        Assert.True(RoomController.Instance.PublicGame);
        Assert.Equal(2, Saved().selectedRoom);
    }

    [Fact]
    public void OfflineTheDailyRewardPanelSendsThePlayerToTheSettings()
    {
        MainMenu menu = StartMenu();
        Assert.True(menu.m_DailyRewardGUI.panelOffline.activeInHierarchy);
        Assert.False(menu.m_DailyRewardGUI.panelOnline.activeInHierarchy);
        Run("call MainMenu.OnClaimRewardOffline");
        Assert.True(Find<EconomicGUI>().m_SettingsGUI.panel.activeInHierarchy);
    }

    [Fact]
    public void DailyRewardStreakStopsAtTheLastDayAndResetsWhenADayIsMissed()
    {
        StartMenu();
        PlayerController players = PlayerController.Instance;
        Player player = players.Player;
        // Day 6 is the last index: claiming adds the seventh day's 350 coins and 4 tickets to 500
        // and 20, and the count stays 6 instead of moving past the end.
        player.rewardDaysCollected = 6;
        player.rewardLeftTime = BackendController.GetServerTime().AddMinutes(-1);
        players.GetDailyReward();
        Assert.Equal(500 + 350, player.coins);
        Assert.Equal(20 + 4, player.tickets);
        Assert.Equal(6, player.rewardDaysCollected);
        // The next reward is now a day ahead, so the time left starts at 23h 59m.
        Assert.StartsWith("23h 59m", players.GetRewardTimeLeft());

        // SanePlayer keeps the streak while the due time is 23 hours past and resets it to 0 at 25
        // hours past.
        player.rewardLeftTime = BackendController.GetServerTime().AddHours(-23);
        players.SanePlayer();
        Assert.Equal(6, player.rewardDaysCollected);
        player.rewardLeftTime = BackendController.GetServerTime().AddHours(-25);
        players.SanePlayer();
        Assert.Equal(0, player.rewardDaysCollected);

        // A due time three days ahead is expected to leave no time left to show.
        player.rewardLeftTime = BackendController.GetServerTime().AddDays(3);
        players.SanePlayer();
        Assert.Null(players.GetRewardTimeLeft());
    }

    [Fact]
    public void PrivateRoomKeepsItsPasswordAndTypeAndEntersTheGame()
    {
        MainMenu menu = StartMenu();
        MainMenu.PrivateRoomsGUI rooms = menu.m_PrivateRoomsGUI;
        Run("call MainMenu.OpenPanelPrivateRooms");
        Assert.True(rooms.panel.activeInHierarchy);
        // Create-or-join stays off until a password is set; text assigned directly with spaces
        // leaves share off, while the set command with abcd1 turns both buttons on.
        Assert.False(rooms.createOrJoinButton.interactable);
        rooms.dialogPasswordInputField.text = " abc ";
        Assert.False(rooms.shareButton.interactable);
        Run("set MainMenu.m_PrivateRoomsGUI.dialogPasswordInputField abcd1");
        Assert.True(rooms.createOrJoinButton.interactable && rooms.shareButton.interactable);
        // Room type toggles act as one group: selecting type 2 clears type 0 and sets
        // PrivateRoomNum to 2.
        Run("set roomType2/Toggle true");
        Assert.False(rooms.roomTypes[0].isOn);
        Assert.Equal(2, RoomController.Instance.PrivateRoomNum);
        Run("call MainMenu.OnPrivateRoomShare");
        Assert.True(FacebookController.IsLoggedIn());

        // After a reset the panel is expected to bring back the password and type, and
        // create-or-join opens a private game.
        EngineHost.Reset();
        menu = StartMenu();
        Run("call MainMenu.OpenPanelPrivateRooms");
        Assert.Equal("abcd1", menu.m_PrivateRoomsGUI.dialogPasswordInputField.text);
        Assert.True(menu.m_PrivateRoomsGUI.roomTypes[2].isOn);
        Run("call MainMenu.OnPrivateRoomCreateOrJoin");
        EngineHost.Run(1f);
        Assert.Equal("Game", EngineHost.SceneName);
        Assert.False(RoomController.Instance.PublicGame);
    }

    [Fact]
    public void SettingsShowAndKeepTheirValues()
    {
        StartMenu();
        Run("call EconomicGUI.OpenPanelSettings");
        EconomicGUI.SettingsGUI settings = Find<EconomicGUI>().m_SettingsGUI;
        // Defaults are music 0.4 and offline speed 2.
        Assert.Equal(0.4f, settings.musicScrollbar.value);
        Assert.Equal(2, settings.offlineDropdown.value);
        Run("set EconomicGUI.m_SettingsGUI.musicScrollbar 0.8");
        Run("set EconomicGUI.m_SettingsGUI.soundsScrollbar 0.5");
        Run("set EconomicGUI.m_SettingsGUI.offlineDropdown 4");
        Run("set EconomicGUI.m_SettingsGUI.norepeatNumbersToggle true");
        Assert.Equal(0.8f, SoundController.Instance.m_MusicVolume);
        Run("call EconomicGUI.OnOpenCredits");
        Assert.True(settings.credits.activeInHierarchy);
        Run("call EconomicGUI.OnCloseCredits");
        Assert.False(settings.credits.activeInHierarchy);
        Assert.Contains("OpenURL https://www.instagram.com/examplegame/", Logged("call EconomicGUI.OnInstagramPage"));
        Run("call EconomicGUI.ClosePanelSettingsWithAnim");
        Assert.False(settings.panel.activeInHierarchy);

        // The saved settings are read after entering a game; a new menu run then shows all four
        // values kept.
        Run("call MainMenu.onGame 0");
        EngineHost.Run(1f);
        Assert.True(Saved().noRepeatNumbers);
        StartMenu();
        Run("call EconomicGUI.OpenPanelSettings");
        settings = Find<EconomicGUI>().m_SettingsGUI;
        Assert.Equal(0.8f, settings.musicScrollbar.value);
        Assert.Equal(0.5f, settings.soundsScrollbar.value);
        Assert.Equal(4, settings.offlineDropdown.value);
        Assert.True(settings.norepeatNumbersToggle.isOn);
    }

    [Fact]
    public void OfflineBallsFollowTheSpeedSetting()
    {
        StartMenu();
        Run("set EconomicGUI.m_SettingsGUI.offlineDropdown 4");
        Run("call MainMenu.onGame 0");
        EngineHost.Run(2f);
        Run("call GameGUI.SelectCards 0");
        // Waits up to 1800 frames for the first ball; at speed 4, 2.1 more seconds bring exactly
        // one more, two in all.
        for (int i = 0; i < 1800 && RoomController.Instance.GetBallsCalled().Count == 0; i++) EngineHost.Frame();
        EngineHost.Run(2.1f);
        Assert.Equal(2, RoomController.Instance.GetBallsCalled().Count);
    }

    [Fact]
    public void CollectionsShowEachRoomsItemsAndReward()
    {
        StartMenu();
        bool[,] items = PlayerController.Instance.Player.collectedItems;
        // Room 0 gets only item 3, room 1 all eight of its items.
        items[0, 3] = true;
        for (int i = 0; i < 8; i++) items[1, i] = true;
        Run("call EconomicGUI.OpenPanelCollections");
        EconomicGUI.CollectionablesGUI collections = Find<EconomicGUI>().m_CollectionablesGUI;
        Assert.Equal("Classic 75", TextOf(collections.roomName));
        Assert.True(collections.itemsRawImage[3].gameObject.activeInHierarchy);
        Assert.False(collections.itemsRawImage[2].gameObject.activeInHierarchy);
        Assert.True(collections.blackItemsRawImage[2].gameObject.activeInHierarchy);
        // Room 0, still incomplete, shows completeText with its +10 reward, while room 1 shows
        // completedText.
        Assert.True(collections.completeText.gameObject.activeInHierarchy);
        Assert.Equal("+10", TextOf(collections.rewardCoinsText));
        // Previous is off at the first room.
        Assert.False(collections.prevButton.interactable);

        Run("call EconomicGUI.OnNextCollection");
        Assert.Equal("Classic 90", TextOf(collections.roomName));
        Assert.True(collections.completedText.gameObject.activeInHierarchy);
        Assert.True(collections.itemsRawImage[2].gameObject.activeInHierarchy);
        Run("call EconomicGUI.OnPrevCollection");
        Assert.Equal("Classic 75", TextOf(collections.roomName));
    }

    static RateFeedbackGUI AskToRate()
    {
        StartMenu();
        Player player = PlayerController.Instance.Player;
        // Five games, last asked a day ago, three plays and not yet rated; the scene is reloaded
        // so the prompt is checked as the menu loads.
        player.totalGames = 5;
        player.appRateLastAskedTime = BackendController.GetServerTime().AddDays(-1);
        player.timesPlayed = 3;
        player.appRated = AppRated.NotYet;
        EngineHost.LoadScene("MainMenu");
        EngineHost.Run(1f);
        RateFeedbackGUI rate = Find<RateFeedbackGUI>();
        Assert.True(rate.m_EnjoyPopup.activeInHierarchy);
        return rate;
    }

    [Fact]
    public void RatingTheAppOpensTheStoreAndIsNotAskedAgain()
    {
        RateFeedbackGUI rate = AskToRate();
        Run("call RateFeedbackGUI.OnEnjoyYes");
        Assert.True(rate.m_RatePopup.activeInHierarchy);
        Assert.Contains("OpenURL market://details?id=com.example.app", Logged("call RateFeedbackGUI.OnRateYes"));
        Assert.True(rate.m_FinalMessageRated.activeInHierarchy);
        Assert.Equal(AppRated.Done, Saved().appRated);
        // Even with the last ask set as far back as possible, a Done rating stops further prompts.
        PlayerController.Instance.Player.appRateLastAskedTime = DateTime.MinValue;
        Assert.False(PlayerController.Instance.AskForRateApp());
    }

    [Fact]
    public void NotEnjoyingTheAppAsksForFeedback()
    {
        RateFeedbackGUI rate = AskToRate();
        Run("call RateFeedbackGUI.OnEnjoyNo");
        // Feedback yes opens contact and saves Contact; a second prompt answered no to feedback
        // saves DontAskMore instead.
        Run("call RateFeedbackGUI.OnFeedbackYes");
        Assert.True(Find<MainMenu>().m_ContactGUI.panel.activeInHierarchy);
        Assert.Equal(AppRated.Contact, Saved().appRated);

        rate = AskToRate();
        Run("call RateFeedbackGUI.OnEnjoyNo");
        Run("call RateFeedbackGUI.OnFeedbackNo");
        Assert.True(rate.m_FinalMessageFeedback.activeInHierarchy);
        Assert.Equal(AppRated.DontAskMore, Saved().appRated);
    }

    [Fact]
    public void ContactSendsThePlayerIdAndEscapeAsksToQuit()
    {
        MainMenu menu = StartMenu();
        Run("call MainMenu.OnContactOpen");
        Assert.True(menu.m_ContactGUI.emailButton.activeInHierarchy);
        // The mail link's subject carries the player's id.
        Assert.Contains("OpenURL mailto:support@games.example?subject=Support%20player%20ID:" + PlayerController.Instance.GetPlayerId(), Logged("call MainMenu.OnSendFeedbackByMail"));
        Run("call MainMenu.OnContactClose");
        Assert.False(menu.m_ContactGUI.panel.activeInHierarchy);

        // Escape opens the exit dialog; closing hides it, and quitting sets the engine's quit
        // flag.
        Run("key Escape");
        Assert.True(menu.m_DialogExit.activeInHierarchy);
        Run("call MainMenu.OnDialogExitClose");
        Assert.False(menu.m_DialogExit.activeInHierarchy);
        Run("call MainMenu.OnQuit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Theory]
    [InlineData(12, 23, true)]
    [InlineData(12, 22, false)]
    [InlineData(1, 24, false)]
    public void DecorationIsChristmasFrom23To31December(int month, int day, bool christmas)
    {
        StartMenu();
        // The clock is set once the menu is up and the scene reloaded with no frames run, so the
        // decoration is expected to be chosen as the scene loads; the cases are the first day of
        // the test name's range, the day before it, and a day outside December.
        SetServerTime(new DateTime(2026, month, day, 12, 0, 0));
        EngineHost.LoadScene("MainMenu");
        Decoration decoration = Find<Decoration>();
        Assert.Equal(christmas, decoration.xmasImage.activeInHierarchy);
        Assert.Equal(!christmas, decoration.normalImage.activeInHierarchy);
    }
}

public class OnlineMenuTests : OnlineTest
{
    [Fact]
    public void DailyRewardShowsItsTimerAndIsClaimedWhenDue()
    {
        StartOnline();
        Run("call MainMenu.onSkipTutorial");
        MainMenu.DailyRewardGUI reward = Find<MainMenu>().m_DailyRewardGUI;
        // A fresh online player's next reward is a day away, so the timer starts at 23h 59m and no
        // claim button shows.
        Assert.StartsWith("23h 59m", TextOf(reward.rewardTimer));
        Assert.False(reward.getRewardButton.activeInHierarchy);
        Assert.Equal("Online", TextOf(Find<ScrollRooms>().rooms[3].onlineText));

        Player player = PlayerController.Instance.Player;
        // Due 90 seconds ago: a second later the claim button appears, and the panel timer reads
        // 23h 58m, a day less the time already past.
        player.rewardLeftTime = BackendController.GetServerTime().AddSeconds(-90);
        // Room 1's eight items make the one completed collection and +10 bonus the panel shows.
        for (int i = 0; i < 8; i++) player.collectedItems[1, i] = true;
        EngineHost.Run(1f);
        Assert.True(reward.getRewardButton.activeInHierarchy);
        Run("call MainMenu.OnPanelRewardOpen");
        Assert.True(reward.collectButton.interactable);
        Assert.StartsWith("23h 58m", TextOf(reward.panelTimerText));
        // Index 6 is the seventh day: 350 coins and 4 tickets.
        Assert.Equal("350", TextOf(reward.coinsText[6]));
        Assert.Equal("4", TextOf(reward.ticketsText[6]));
        Assert.True(reward.dayIndicators[0].activeInHierarchy && reward.difuminators[1].activeInHierarchy);
        Assert.Equal("1", TextOf(reward.completedCollectionsText));
        Assert.Equal("+10", TextOf(reward.bonusCoinsText));

        // Claiming schedules a notification 86400 seconds, one day, ahead and closes the popup; a
        // second later the timer restarts at 23h 59m.
        Assert.Contains("Schedule daily reward notification in 86400s", MenuTests.Logged("call MainMenu.OnClaimReward"));
        Assert.False(reward.popup.activeInHierarchy);
        EngineHost.Run(1f);
        Assert.False(reward.getRewardButton.activeInHierarchy);
        Assert.StartsWith("23h 59m", TextOf(reward.rewardTimer));
        // Coins come from the live controller, tickets and streak from the player reloaded by
        // Saved.
        Assert.Equal(560, PlayerController.Instance.GetCoins());
        Player saved = MenuTests.Saved();
        Assert.Equal(22, saved.tickets);
        Assert.Equal(1, saved.rewardDaysCollected);
    }

    [Fact]
    public void OfflineOnlySettingStartsTheGameAgainOffline()
    {
        StartOnline();
        Run("call MainMenu.onSkipTutorial");
        Run("call EconomicGUI.OpenPanelSettings");
        // Turning on offline-only sends the game back to Loading; connecting from there is
        // expected to land in an offline MainMenu, with the flag saved.
        Run("set EconomicGUI.m_SettingsGUI.offlineOnly true");
        EngineHost.Run(1f);
        Assert.Equal("Loading", EngineHost.SceneName);
        Run("call Loading.ConnectBackendWithCustomID");
        EngineHost.Run(1f);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.False(PlayerController.online);
        Assert.True(Find<MainMenu>().m_DailyRewardGUI.panelOffline.activeInHierarchy);
        Assert.True(MenuTests.Saved().offlineOnly);
    }
}
