/*
 * Plays the online 75-ball room against a scripted server: commands starting with "server" push
 * socket messages to the client, and GameServer.Emitted records what the client sends back.
 * EnterRoom logs in, scripts a room with the local player and one other player, and opens room 3
 * in the state passed to it. Balls, State and Chat are small builders for the nextBall and
 * newGameState messages and for reading the chat log. The tests follow the lobby, buying cards,
 * the prize calls, late joining with Play Now, chat and players joining or leaving, refusals and
 * errors, private rooms and level-ups.
 */
using System.Linq;
using BestHTTP.SocketIO;
using UnityEngine;
using Xunit;

public class OnlineRoomTests : OnlineTest
{
    /// <summary>
    /// JSON for one player entry; the other tests copy it with the id and name swapped to make the
    /// local player and a third player.
    /// </summary>
    const string Bob = "{\"playerId\":\"p2\",\"playerName\":\"Bob\",\"avatar\":2,\"fbPicture\":\"\",\"level\":3,\"totalBingos\":1,\"totalDoubles\":0,\"totalLines\":2}";

    static string Me
    {
        get { return PlayerController.Instance.GetPlayerId(); }
    }

    static void EnterRoom(string state = "Waiting")
    {
        StartOnline();
        Run("call MainMenu.onSkipTutorial");
        // Scripts the roomData for the join with two players, the local player first; the state
        // argument lets a test join a game already in progress.
        Run("server join roomData {\"roomName\":\"Online75\",\"playersInfo\":[" + Bob.Replace("p2", Me).Replace("Bob", "Ann") + "," + Bob + "],\"gameState\":\"" + state + "\",\"jackpotTotalCards\":500,\"gameTotalCards\":0,\"gameWinners\":{}}");
        // Menu index 3 is the room the lobby test finds in ScrollRoom3, the Online75 room.
        Run("call MainMenu.onGame 3");
        EngineHost.Run(2f);
    }

    static object[] Emitted(string eventName)
    {
        // Takes the arguments of the most recent emit with that name; Last throws if the event was
        // never emitted, which fails the test.
        return GameServer.Emitted.Last(e => e.Event == eventName).Args;
    }

    static void Balls(params int[] balls)
    {
        // ballsCalled always carries the full list so far and ballsLeft is 75 minus its length;
        // for example, five balls give 70.
        Run("server nextBall {\"ballsLeft\":" + (75 - balls.Length) + ",\"ballsOnHype\":[],\"ballsCalled\":[" + string.Join(",", balls) + "]}");
    }

    static void State(string state, string playerId = "")
    {
        Run("server newGameState {\"gameState\":\"" + state + "\",\"playerId\":\"" + playerId + "\"}");
    }

    static string[] Chat()
    {
        // Each entry is the name text and the message text joined by a space.
        return Find<ChatGUI>().m_ChatContent.GetComponentsInChildren<ChatMessageGUI>(true).Select(m => m.m_ChatPlayerNameText.text + " " + m.m_ChatMessageText.text).ToArray();
    }

    [Fact]
    public void TheMainMenuConnectsAndShowsTheLobby()
    {
        StartOnline();
        PlayerController.Instance.Player.level = 6;
        EngineHost.LoadScene("MainMenu");
        EngineHost.Run(1f);
        Assert.True(MultiplayerController.Instance.IsConnected());
        // The join carries a version string and the player id.
        Assert.Equal(new object[] { "1.29", Me }, Emitted("join"));

        Run("server lobbyData {\"totalPlayers\":12,\"numUpdate\":1,\"rooms\":[{\"roomName\":\"Online75\",\"numPlayers\":7,\"maxPlayers\":50,\"jackpot\":520,\"gameState\":\"ToLine\"},{\"roomName\":\"Online90\",\"numPlayers\":50,\"maxPlayers\":50,\"jackpot\":0,\"gameState\":\"Waiting\"}]}");
        EngineHost.Run(1f);

        Assert.Equal("12", TextOf(Find<MainMenu>().m_OnlineGUI.playersOnlineText));
        ScrollRoom online75 = Find<ScrollRoom>("ScrollRoom3/ScrollRoom"), online90 = Find<ScrollRoom>("ScrollRoom4/ScrollRoom");
        Assert.Equal("7/50", TextOf(online75.onlinePlayersText));
        Assert.Equal("JACKPOT 520", TextOf(online75.jackpotText));
        Assert.Equal("Playing for line", TextOf(online75.gameStateText));
        // The second room has 50 of 50 players, so it is shown as full and cannot be picked.
        Assert.True(online90.roomFull.activeInHierarchy);
        Assert.False(online90.unlocked.interactable);
    }

    [Fact]
    public void PlaysAnOnlineGameFromTheBuyPanelToTheRewards()
    {
        EnterRoom();
        // The false flag here compares with true in the private-room join further down.
        Assert.Equal(new object[] { "Online75", false, 0 }, Emitted("joinOrCreateRoom"));
        Assert.Equal(Me, ((System.Collections.Generic.Dictionary<string, object>)Emitted("playerProperties")[0])["playerId"]);
        Assert.Equal("2", TextOf(Find<GameInfoGUI>("GameInfoGUI/GameInfoGUI").m_NumPlayersText));
        Run("call SocialChatGUI.OnOpenPlayers");
        Assert.Equal(new[] { "Ann", "Bob" }, Find<PlayersGUI>().m_PlayersContent.GetComponentsInChildren<PlayerItemGUI>().Select(item => TextOf(item.nameText)));
        GameGUI game = Find<GameGUI>();
        Assert.True(game.m_BuyCardsGUI.panel.activeInHierarchy);

        Run("call GameGUI.SelectCards 1");
        Assert.Equal(new object[] { 2 }, Emitted("buyCards"));
        // Buying row 1 sends a request for two cards and leaves 16 tickets.
        Assert.Equal(16, PlayerController.Instance.GetTickets());
        Run("server totalCardsAndJackpot {\"jackpotTotalCards\":510,\"gameTotalCards\":10}");
        Run("server secondsLeft {\"secondsLeft\":3}");
        Assert.Equal("3", TextOf(Find<GameInfoGUI>("GameInfoGUI/GameInfoGUI").m_Seconds2StartText));
        State("ToLine");
        Card card = RoomController.Instance.GetCard(0);
        // The first five numbers on the card are called, so daubing cells 0 to 4 below matches
        // called balls.
        Balls(card.numbers.Take(5).ToArray());
        Assert.Equal("40", TextOf(Find<GameInfoGUI>("GameInfoGUI/GameInfoGUI").m_BallsLeftJackpotText));
        for (int cell = 0; cell < 5; cell++)
        {
            Run("call Room75Card0/CardGUI.OnCellClick " + cell);
        }
        // After those five cells the client sends a ranking of 0.
        Assert.Equal(new object[] { 0 }, Emitted("sendMyRanking"));
        Run("server ranking {\"playerId\":\"p2\",\"ranking\":3}");
        Assert.Contains("Bob", Find<RankingGUI>().GetComponentsInChildren<RankingItemGUI>().Select(item => item.nameText.text));
        Run("call Room75Card0/CardGUI.OnCallClick");
        Assert.Contains(GameServer.Emitted, e => e.Event == "callLine");

        // A state message that names the local player shows the first-person call text; one that
        // names another player shows that player's name.
        State("Line", Me);
        Assert.Equal("You called LINE!", TextOf(game.m_GameCallGUI.callText));
        Run("server gameWinners {\"gameWinners\":{\"lines\":[\"" + Me + "\"]}}");
        State("ToDoubleLine");
        Assert.Equal(20, RoomController.Instance.GetGameResult().coins);
        State("DoubleLine", "p2");
        State("ToBingo");
        State("Bingo", "p2");
        Assert.Equal("Bob calls BINGO!", TextOf(game.m_GameCallGUI.callText));
        Run("server gameWinners {\"gameWinners\":{\"lines\":[\"" + Me + "\"],\"doubles\":[\"p2\"],\"bingos\":[\"p2\"],\"jackpots\":[]}}");
        State("EndGame");
        EngineHost.Run(3f);
        Assert.True(game.m_GameEndGUI.resume.activeInHierarchy);
        EngineHost.Run(5f);
        Assert.Equal("20", TextOf(game.m_GameEndGUI.coinsText));

        Run("call GameGUI.OnGameResultOK");
        // Confirming adds the 20 coins, bringing the balance to 520.
        Assert.Equal(520, PlayerController.Instance.GetCoins());
        EngineHost.Run(2f);
        Assert.Equal("520", TextOf(Find<EconomicGUI>().m_CurrenciesGUI.coinsText));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ALatePlayerWaitsAndMayPlayNowWhileTheJackpotBallsLast()
    {
        // Joining while a game is under way shows the waiting panel instead of the card purchase.
        EnterRoom("ToLine");
        GameInfoGUI waiting = Find<GameInfoGUI>("GameInfoWaitingNextGameGUI/GameInfoGUI");
        Assert.True(waiting.gameObject.activeInHierarchy);
        Balls(5, 20, 33);
        Assert.Equal("42", TextOf(waiting.m_BallsLeftJackpotText));
        Assert.True(waiting.m_PlayNowButton.activeInHierarchy);

        Run("call GameGUI.PlayNow");
        Assert.False(waiting.gameObject.activeInHierarchy);
        Run("call GameGUI.SelectCards 0");
        Assert.Equal(new object[] { 1 }, Emitted("buyCards"));
        CardGUI card = Find<CardGUI>("Room75Card0/CardGUI");
        int[] numbers = RoomController.Instance.GetCard(0).numbers.ToArray();
        Assert.True(card.gameObject.activeInHierarchy);
        // All 25 cells are checked: a mark shows exactly where the card number is among the balls
        // called before the purchase.
        Assert.All(Enumerable.Range(0, 25), cell => Assert.Equal(new[] { 5, 20, 33 }.Contains(numbers[cell]), card.calledMarks[cell].activeSelf));
    }

    [Fact]
    public void PlayNowGoesAwayWhenTheJackpotBallsRunOut()
    {
        EnterRoom("ToLine");
        // Play Now is still offered after 33 balls.
        Balls(Enumerable.Range(1, 33).ToArray());
        GameInfoGUI waiting = Find<GameInfoGUI>("GameInfoWaitingNextGameGUI/GameInfoGUI");
        Assert.True(waiting.m_PlayNowButton.activeInHierarchy);

        // One more ball removes it.
        Balls(Enumerable.Range(1, 34).ToArray());

        Assert.Equal("11", TextOf(waiting.m_BallsLeftJackpotText));
        Assert.False(waiting.m_PlayNowButton.activeInHierarchy);
    }

    [Fact]
    public void ChatsWithThePlayersInTheRoom()
    {
        EnterRoom();
        Run("call SocialChatGUI.OnOpenXat");
        Run("set ChatGUI.ChatInputField hi all");
        Run("call ChatGUI.OnNewMessage");
        Assert.Equal(new object[] { "hi all" }, Emitted("sendChatMessage"));

        Run("server chatMessage {\"playerId\":\"p2\",\"message\":\"hello\"}");
        Run("server chatSticker {\"playerId\":\"p2\",\"sticker\":3}");
        // Only the first two entries are compared; the sticker is the third entry.
        Assert.Equal(new[] { "Ann: hi all", "Bob: hello" }, Chat().Take(2));
        ChatMessageGUI sticker = Find<ChatGUI>().m_ChatContent.GetComponentsInChildren<ChatMessageGUI>()[2];
        Assert.Equal("sticker3", sticker.m_ChatStickerImage.texture.name);

        Run("server playerJoinedRoom {\"playerInfo\":" + Bob.Replace("p2", "p3").Replace("Bob", "Cy") + "}");
        GameInfoGUI info = Find<GameInfoGUI>("GameInfoGUI/GameInfoGUI");
        // The joining player is built from the template with a new id and name.
        Assert.Equal("3", TextOf(info.m_NumPlayersText));
        Run("server playerLeavedRoom {\"playerId\":\"p2\"}");
        Assert.Equal("2", TextOf(info.m_NumPlayersText));
        // Sorting by id != Me puts the local player first, because false sorts before true.
        Assert.Equal(new[] { Me, "p3" }, RoomController.Instance.GetPlayersInRoom().Select(p => p.playerId).OrderBy(id => id != Me));
    }

    [Fact]
    public void AFullRoomRefusesTheJoin()
    {
        StartOnline();
        // The refusal is scripted before the join, so it answers the client's joinOrCreateRoom.
        Run("server ack joinOrCreateRoom \"room full\"");
        Run("call MainMenu.onSkipTutorial");
        Run("call MainMenu.onGame 3");
        EngineHost.Run(2f);

        GameGUI game = Find<GameGUI>();
        Assert.True(game.m_OnlineMessagesGUI.roomFull.activeInHierarchy);
        Assert.False(game.m_OnlineMessagesGUI.joiningRoom.activeInHierarchy);
        // No player properties are sent when the join is refused.
        Assert.DoesNotContain(GameServer.Emitted, e => e.Event == "playerProperties");
    }

    [Fact]
    public void AServerErrorOffersTheRefundOfTheTicketsOnLeaving()
    {
        EnterRoom();
        Run("call GameGUI.SelectCards 1");
        Assert.Equal(16, PlayerController.Instance.GetTickets());

        Commands.Run("server error {\"code\":5,\"message\":\"boom\"}");
        GameGUI game = Find<GameGUI>();
        Assert.True(game.m_OnlineMessagesGUI.serverError.activeInHierarchy);
        Run("call GameGUI.onHome");
        Assert.True(game.m_ConfirmLeaveRoomWithErrorDialog.activeInHierarchy);
        // The offered refund equals the four tickets spent on row 1, and confirming brings 16 back
        // to 20.
        Assert.Equal("+4", TextOf(game.m_ConfirmLeaveRoomWithErrorTickets));

        Run("call GameGUI.OnHomeWithErrorConfirm");
        EngineHost.Run(1f);
        Assert.Equal(20, PlayerController.Instance.GetTickets());
        Assert.Equal("MainMenu", EngineHost.SceneName);
    }

    [Fact]
    public void JoinsAPrivateRoomByItsPassword()
    {
        StartOnline();
        Run("call MainMenu.onSkipTutorial");
        Run("set MainMenu.m_PrivateRoomsGUI.dialogPasswordInputField abcd");
        Run("call MainMenu.OnPrivateRoomCreateOrJoin");
        EngineHost.Run(2f);

        Assert.Equal("Game", EngineHost.SceneName);
        // The password is upper-cased, appended to the room name, and sent with the flag set to
        // true.
        Assert.Equal(new object[] { "Private75ABCD", true, 0 }, Emitted("joinOrCreateRoom"));
        Assert.Equal("Private75", RoomController.Instance.GetRoomProperties().roomName);
    }

    [Fact]
    public void ALevelUpInTheRoomIsSentAndLeavingReturnsToTheMenu()
    {
        EnterRoom();
        // Thirty XP, the amount the profile shows as the next level's target, so the XP from this
        // game crosses into level 2.
        PlayerController.Instance.Player.xp = 30;
        Run("call GameGUI.SelectCards 0");
        State("ToLine");
        // Calls one ball, the card's first number, so daubing cell 0 counts.
        Balls(RoomController.Instance.GetCard(0).numbers[0]);
        Run("call Room75Card0/CardGUI.OnCellClick 0");
        State("EndGame");
        EngineHost.Run(3f);
        Run("call GameGUI.OnGameResultOK");
        Assert.True(Find<GameGUI>().m_NotificationsGUI.newLevelPopup.activeInHierarchy);
        Run("call GameGUI.OnNewLevelOK");
        // Closing the level-up popup tells the server the new level.
        Assert.Equal(new object[] { Me, 2 }, Emitted("changePlayerLevel"));

        Run("call GameGUI.onHome");
        // Unlike the offline room, asking to leave here keeps the time scale at 1.
        Assert.Equal(1f, Time.timeScale);
        Run("call GameGUI.OnHomeConfirm");
        EngineHost.Run(1f);
        // Leaving sends leaveRoom before the menu loads.
        Assert.Contains(GameServer.Emitted, e => e.Event == "leaveRoom");
        Assert.Equal("MainMenu", EngineHost.SceneName);
    }
}
