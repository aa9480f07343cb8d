/*
 * Plays the scripted tutorial game, auto-play, the room chat and the players list, and checks word
 * masking directly. Daub taps every cell that shows a called mark. PlayTutorial repeats that each
 * half engine second, also calling when a line or double-line hint shows, until the game-end panel
 * appears. The tutorial checks rely on a fixed card and a fixed ball order that advances only
 * after the player's daubs and calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialChatTests : GameTest
{
    /// <summary>
    /// Cells are tapped by index through the CardGUI path built from the card name; cells without
    /// an active called mark are left alone.
    /// </summary>
    static void Daub(string card)
    {
        CardGUI gui = Find<CardGUI>(card + "/CardGUI");
        for (int cell = 0; cell < gui.calledMarks.Length; cell++)
        {
            if (gui.calledMarks[cell].activeSelf) Run("call " + card + "/CardGUI.OnCellClick " + cell);
        }
    }

    static void PlayTutorial()
    {
        GameGUI game = Find<GameGUI>();
        // At most 300 half-second steps, 150 engine seconds, run before the end-panel assert
        // decides.
        for (int i = 0; i < 300 && !game.m_GameEndGUI.panel.activeInHierarchy; i++)
        {
            EngineHost.Run(0.5f);
            Daub("Room75Card0");
            if (game.m_Room75.tutorialLine.activeSelf || game.m_Room75.tutorialDouble.activeSelf) Run("call Room75Card0/CardGUI.OnCallClick");
        }
        Assert.True(game.m_GameEndGUI.panel.activeInHierarchy);
    }

    [Fact]
    public void ANewPlayerPlaysTheTutorialGameOnce()
    {
        StartOffline();
        Assert.True(Find<MainMenu>().m_Tutorial.panel.activeInHierarchy);
        // Tickets are read before the tutorial game to show it costs none.
        int tickets = PlayerController.Instance.GetTickets();

        Run("call MainMenu.onGameTutorial 0");
        EngineHost.Run(2f);
        // The card is fixed. The first ball, 65, sits at index 21, the cell the next test taps.
        Assert.Equal(new[] { 11, 5, 7, 6, 3, 21, 16, 23, 17, 20, 42, 41, 0, 36, 31, 55, 51, 50, 57, 48, 70, 65, 66, 67, 72 }, RoomController.Instance.GetCard(0).numbers);
        Assert.Equal(tickets, PlayerController.Instance.GetTickets());
        PlayTutorial();
        // The player alone wins both the line and the double line.
        Assert.Equal(new[] { 65, 16, 5, 41, 51, 1, 7, 55, 23, 50 }, RoomController.Instance.GetBallsCalled().Take(10));
        GameWinners winners = RoomController.Instance.GetGameWinners();
        Assert.Equal(new[] { PlayerController.Instance.GetPlayerId() }, winners.line);
        Assert.Equal(winners.line, winners.doubleline);
        // After the results and chests are closed, the tutorial flag is off and stays off after a
        // restart.
        EngineHost.Run(8f);
        Run("call GameGUI.OnGameResultOK");
        Run("call GameGUI.OnOpenAllChests");
        Run("call GameGUI.OnCloseOpenChests");

        Assert.Equal("Well done! Now you know how to play bingo.", TextOf(Find<GameGUI>().m_TutorialEndText));
        Assert.False(PlayerController.Instance.Player.tutorial);
        Assert.Empty(EngineHost.Errors);
        EngineHost.Reset();
        StartOffline();
        Assert.False(PlayerController.Instance.Player.tutorial);
        Assert.False(Find<MainMenu>().m_Tutorial.panel.activeInHierarchy);
    }

    [Fact]
    public void TheTutorialBallsWaitForTheDaubAndTheCallNotForTheBots()
    {
        StartOffline();
        Run("call MainMenu.onGameTutorial 0");
        // No ball after 65 comes while it is undaubed, even after 32 engine seconds with bots in
        // the room.
        EngineHost.Run(12f);
        Assert.Equal(new[] { 65 }, RoomController.Instance.GetBallsCalled());
        EngineHost.Run(20f);
        Assert.Equal(new[] { 65 }, RoomController.Instance.GetBallsCalled());

        // Tapping cell 21, which holds 65, releases 16. Four more daub rounds each release one
        // ball, for six in total.
        Run("call Room75Card0/CardGUI.OnCellClick 21");
        EngineHost.Run(5f);
        Assert.Equal(new[] { 65, 16 }, RoomController.Instance.GetBallsCalled());
        for (int i = 0; i < 4; i++)
        {
            Daub("Room75Card0");
            EngineHost.Run(5f);
        }
        Assert.Equal(new[] { 65, 16, 5, 41, 51, 1 }, RoomController.Instance.GetBallsCalled());
        // The count stays at six until the player calls; the call sets the state to Line and the
        // seventh ball follows.
        EngineHost.Run(20f);
        Assert.Equal(6, RoomController.Instance.GetBallsCalled().Count);

        Run("call Room75Card0/CardGUI.OnCallClick");
        Assert.Equal(GameState.Line, RoomController.Instance.GetGameState());
        EngineHost.Run(10f);
        Assert.Equal(7, RoomController.Instance.GetBallsCalled().Count);
    }

    [Fact]
    public void TheTutorialIsSkippedFromTheMenuOrFromTheGame()
    {
        // The tutorial flag is cleared both by skipping from the menu and by skipping inside a
        // tutorial game, which returns to the main menu.
        StartOffline();
        Run("call MainMenu.onSkipTutorial");
        Assert.False(PlayerController.Instance.Player.tutorial);
        Assert.False(Find<MainMenu>().m_Tutorial.panel.activeInHierarchy);

        PlayerController.Instance.Player.tutorial = true;
        Run("call MainMenu.onGameTutorial 0");
        EngineHost.Run(2f);
        Run("call GameGUI.onSkipTutorial");
        EngineHost.Run(1f);
        Assert.False(PlayerController.Instance.Player.tutorial);
        Assert.Equal("MainMenu", EngineHost.SceneName);
    }

    [Fact]
    public void AutoPlayBuysDaubsCallsAndCollectsWithoutTaps()
    {
        StartOffline();
        Run("call MainMenu.onSkipTutorial");
        // With no bots the player is alone. Auto-play is on before the room is entered, and the
        // loop waits up to 100 five-second steps for the first finished game.
        InfoController.Instance.GameInfo.Rooms[0].maxBots = 0;
        Run("call EconomicGUI.OnPlayAuto");
        Assert.True(PlayerController.Instance.playauto);
        Run("call MainMenu.onGame 0");
        Player player = PlayerController.Instance.Player;
        for (int i = 0; i < 100 && player.totalGames == 0; i++)
        {
            EngineHost.Run(5f);
        }
        EngineHost.Run(1f);

        // One line, one double line and one bingo. Coins rose above the 500 start, tickets fell
        // from 20 to 19, and the chat holds only the three call announcements.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { player.totalLines, player.totalDoubleLines, player.totalBingos });
        Assert.Equal(player.coins.ToString(), TextOf(Find<EconomicGUI>().m_CurrenciesGUI.coinsText));
        Assert.True(player.coins > 500);
        Assert.Equal("19", TextOf(Find<EconomicGUI>().m_CurrenciesGUI.ticketsText));
        ChatMessageGUI[] chat = Find<ChatGUI>().m_ChatContent.GetComponentsInChildren<ChatMessageGUI>(true);
        Assert.Equal(new[] { " calls LINE!", " calls DOUBLE LINE!", " calls BINGO!" }, chat.Select(message => message.m_ChatMessageText.text).Distinct());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChatMessagesAndStickersShowInTheRoomChat()
    {
        OfflineGameTests.EnterRoom(0);
        Run("call SocialChatGUI.OnOpenXat");
        ChatGUI chat = Find<ChatGUI>();
        Assert.True(chat.gameObject.activeInHierarchy);

        // The message with the masked word is sent twice, yet only three messages exist, so the
        // repeat adds none. The sticker counts as a chat message. The last text is sent with the
        // chat closed, so the unread badge reads 1 until the chat reopens.
        Run("set ChatGUI.ChatInputField \"Hello you SHIT\"");
        Run("call ChatGUI.OnNewMessage");
        Run("call ChatGUI.OnNewMessage");
        Run("call ChatGUI.OnOpenStickers");
        Run("call ChatGUI.OnNewSticker 3");
        Run("call SocialChatGUI.OnCloseXat");
        Run("set ChatGUI.ChatInputField hi");
        Run("call ChatGUI.OnNewMessage");

        ChatMessageGUI[] messages = chat.m_ChatContent.GetComponentsInChildren<ChatMessageGUI>(true);
        Assert.Equal(3, messages.Length);
        Assert.Equal("Hello you ****", messages[0].m_ChatMessageText.text);
        Assert.Equal("sticker3", messages[1].m_ChatStickerImage.texture.name);
        Assert.Equal("hi", messages[2].m_ChatMessageText.text);
        Assert.False(chat.m_ChatStickersPanel.activeSelf);
        Assert.Equal(3, PlayerController.Instance.Player.totalChatMessages);
        Assert.Equal("1", TextOf(Find<SocialChatGUI>().m_MsgNumText));
        Run("call SocialChatGUI.OnOpenXat");
        Assert.False(Find<SocialChatGUI>().m_MsgNumGameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ModerateStringMasksOffensiveWordsInAnyCase()
    {
        // Matching ignores case and only the matched letters become asterisks, so a suffix and
        // punctuation stay; text without such words comes back unchanged.
        Assert.Equal("you ****ty *****!", UtilsBingo.ModerateString("you Shitty BITCH!"));
        Assert.Equal("a clean message", UtilsBingo.ModerateString("a clean message"));
    }

    [Fact]
    public void ThePlayersListShowsThePlayerAndTheBotsOrderedByWins()
    {
        OfflineGameTests.EnterRoom(0);
        // The game runs until the first line is claimed, so one entry has a win.
        Run("call GameGUI.SelectCards 0");
        for (int i = 0; i < 300 && RoomController.Instance.GetGameState() != GameState.Line; i++)
        {
            EngineHost.Run(0.5f);
        }

        Run("call SocialChatGUI.OnOpenPlayers");

        PlayerItemGUI[] items = Find<PlayersGUI>().m_PlayersContent.GetComponentsInChildren<PlayerItemGUI>();
        PlayerInRoom[] players = RoomController.Instance.GetPlayersInRoom().ToArray();
        // The list order matches GetPlayersInRoom mapped to names. The first entry has one line
        // and hides its level, the second has none, and the last has an empty name and shows level
        // 1.
        Assert.Equal(new[] { "Max", "Lucy", "" }, items.Select(item => TextOf(item.nameText)));
        Assert.Equal(players.Select(p => InfoController.Instance.GetPlayerName(p.playerId)), items.Select(item => item.nameText.text));
        Assert.Equal("1", TextOf(items[0].lineText));
        Assert.Equal("", TextOf(items[1].lineText));
        Assert.Equal("1", TextOf(items[2].levelText));
        Assert.False(items[0].levelGameObject.activeSelf);
    }
}
