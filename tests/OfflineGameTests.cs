/*
 * Drives the offline bingo rooms end to end through text commands sent with Run, moving simulated
 * time forward with EngineHost.Run and then checking controller and GUI state. EnterRoom starts an
 * offline session and opens a room by its index. DaubAndCall plays one card the way a player
 * would: it daubs each cell whose called mark shows, then calls the current prize once the card
 * has completed it. PlayUntilEnd repeats that every half second until the end panel shows and
 * returns the distinct states it saw. The tests build on these helpers to check the prize order,
 * rewards, refused calls, locked card rows, the deal setting, leaving the room and the jackpot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OfflineGameTests : GameTest
{
    /// <summary>
    /// Internal so that other test classes can enter a room the same way; the two seconds at the
    /// end let the room scene finish loading before any assertion.
    /// </summary>
    internal static void EnterRoom(int room)
    {
        StartOffline();
        Run("call MainMenu.onSkipTutorial");
        Run("call MainMenu.onGame " + room);
        EngineHost.Run(2f);
    }

    /// <summary>
    /// Clicks only the cells whose called mark is active, so the card is never daubed with a number
    /// that has not been called.
    /// </summary>
    static void DaubAndCall(string card)
    {
        CardGUI gui = Find<CardGUI>(card + "/CardGUI");
        for (int cell = 0; cell < gui.calledMarks.Length; cell++)
        {
            if (gui.calledMarks[cell].activeSelf)
            {
                Run("call " + card + "/CardGUI.OnCellClick " + cell);
            }
        }
        Card c = RoomController.Instance.GetCard(gui.numCard);
        GameState state = RoomController.Instance.GetGameState();
        GameCallType prize = state <= GameState.Line ? GameCallType.Line : state <= GameState.DoubleLine ? GameCallType.DoubleLine : GameCallType.Bingo;
        // Calls only when Cells2Call returns 0 for that prize and the card's matching flag
        // (isLine, isDoubleLine or isBingo) is still false, so a card that has already claimed a
        // prize is not called twice.
        if (c.Cells2Call(prize) == 0 && !(prize == GameCallType.Line ? c.isLine : prize == GameCallType.DoubleLine ? c.isDoubleLine : c.isBingo))
        {
            Run("call " + card + "/CardGUI.OnCallClick");
        }
    }

    /// <summary>
    /// Returns the run of states with consecutive repeats merged, so each stage appears once in the
    /// order it was reached.
    /// </summary>
    static List<GameState> PlayUntilEnd(string card)
    {
        var states = new List<GameState>();
        GameGUI game = Find<GameGUI>();
        // The bound of 1200 half-second steps caps a game at 600 simulated seconds; the loop stops
        // early as soon as the end panel is active.
        for (int i = 0; i < 1200 && !game.m_GameEndGUI.panel.activeInHierarchy; i++)
        {
            EngineHost.Run(0.5f);
            DaubAndCall(card);
            // Once the end panel shows, the step is recorded as EndGame whatever the controller
            // reports, so the last entry is EndGame whenever the game finished inside the bound.
            GameState state = game.m_GameEndGUI.panel.activeInHierarchy ? GameState.EndGame : RoomController.Instance.GetGameState();
            if (states.Count == 0 || states[states.Count - 1] != state) states.Add(state);
        }
        return states;
    }

    [Fact]
    public void PlaysAnOffline75BallGameAgainstBots()
    {
        EnterRoom(0);
        Assert.Equal(GameState.Waiting, RoomController.Instance.GetGameState());
        // Three players here are the local player plus bots; the winner check further down expects
        // bot ids to start with "bot".
        Assert.Equal(3, RoomController.Instance.GetPlayersInRoom().Count);
        int tickets = PlayerController.Instance.GetTickets();

        Run("call GameGUI.SelectCards 0");
        // Row 0 costs one ticket in this room.
        Assert.Equal(tickets - 1, PlayerController.Instance.GetTickets());
        EngineHost.Run(2f);
        Assert.True(Find<GameInfoGUI>("GameInfoGUI/GameInfoGUI").m_Seconds2Start.activeInHierarchy);
        List<GameState> states = PlayUntilEnd("Room75Card0");

        // Each prize stage must appear, with its waiting stage before it, in exactly this order.
        Assert.Equal(new[] { GameState.Waiting, GameState.ToLine, GameState.Line, GameState.ToDoubleLine, GameState.DoubleLine, GameState.ToBingo, GameState.Bingo, GameState.EndGame }, states.ToArray());
        GameWinners winners = RoomController.Instance.GetGameWinners();
        Assert.NotEmpty(winners.bingo);
        Assert.Contains(winners.line.Concat(winners.doubleline).Concat(winners.bingo), id => id.StartsWith("bot"));
        Assert.Equal(3, Find<RankingGUI>().GetComponentsInChildren<RankingItemGUI>().Length);
        Assert.True(Find<BingoBallsSlider>().balls[4].gameObject.activeInHierarchy);
        Assert.NotEqual("", Find<CalledNumbersTable>().calledText.text);
        ChatMessageGUI[] chat = Find<ChatGUI>().m_ChatContent.GetComponentsInChildren<ChatMessageGUI>(true);
        Assert.Contains(chat, message => message.m_ChatMessageText.text.EndsWith(" calls LINE!"));
        EngineHost.Run(3f);
        GameGUI game = Find<GameGUI>();
        Assert.True(game.m_GameEndGUI.resume.activeInHierarchy);
        Assert.NotEqual("", game.m_GameEndGUI.resumeGUI.lineWinners.rewardText.text);
        EngineHost.Run(5f);
        GameResult result = RoomController.Instance.GetGameResult();
        Assert.True(game.m_GameEndGUI.result.activeInHierarchy);
        // Coins and XP are read before the result is confirmed, so the gain can be measured
        // afterwards.
        int coins = PlayerController.Instance.GetCoins(), xp = PlayerController.Instance.GetXP();

        Run("call GameGUI.OnGameResultOK");
        Assert.Equal(coins + result.coins, PlayerController.Instance.GetCoins());
        // The or also accepts a level-up, after which the XP value may no longer be above the old
        // one.
        Assert.True(PlayerController.Instance.GetXP() > xp || PlayerController.Instance.GetLevel() > 1);
        Assert.Equal(1, PlayerController.Instance.Player.totalGames);
        // Confirming the result puts the room back in Waiting, ready for the next game.
        Assert.Equal(GameState.Waiting, RoomController.Instance.GetGameState());
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(1, "Room90Card0", 27)]
    [InlineData(2, "RoomFast60Card0", 16)]
    public void Plays90And60BallRoomsWithTheirCards(int room, string card, int cells)
    {
        EnterRoom(room);
        Run("call GameGUI.SelectCards 0");
        // The card size is what tells the room types apart: 27 cells in the 90-ball room and 16 in
        // the fast 60-ball room.
        Assert.Equal(cells, RoomController.Instance.GetCard(0).lenght);

        List<GameState> states = PlayUntilEnd(card);

        // For these rooms the test checks only the end state, a DoubleLine stage and a bingo
        // winner, not the full sequence of states.
        Assert.Equal(GameState.EndGame, states[states.Count - 1]);
        Assert.Contains(GameState.DoubleLine, states);
        Assert.NotEmpty(RoomController.Instance.GetGameWinners().bingo);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AWrongCallGivesNoRewardAndKeepsTheState()
    {
        EnterRoom(0);
        Run("call GameGUI.SelectCards 0");
        // Seven seconds after buying, the game is under way and playing for the line.
        EngineHost.Run(7f);
        Assert.Equal(GameState.ToLine, RoomController.Instance.GetGameState());

        // The call comes before any cell has been daubed, so it cannot match a line.
        Run("call Room75Card0/CardGUI.OnCallClick");

        Assert.Equal(GameState.ToLine, RoomController.Instance.GetGameState());
        Assert.Empty(RoomController.Instance.GetGameWinners().line);
        Assert.False(RoomController.Instance.GetGameResult().line);
        // A direct CallBingo on card 0 is refused as well, and the result keeps zero coins.
        Assert.False(RoomController.Instance.CallBingo(0));
        Assert.Equal(0, RoomController.Instance.GetGameResult().coins);
    }

    [Fact]
    public void ASecondLineCallInTheLineStatePaysTheLineOnce()
    {
        EnterRoom(0);
        // Row 1 deals two cards, so both are played below and either one may complete the line
        // first.
        Run("call GameGUI.SelectCards 1");
        string card = null;
        // At most 600 half-second steps; the loop stops once the result shows a line and notes
        // which card holds it.
        for (int i = 0; i < 600 && card == null; i++)
        {
            EngineHost.Run(0.5f);
            DaubAndCall("Room75Card0");
            DaubAndCall("Room75Card1");
            if (RoomController.Instance.GetGameResult().line) card = RoomController.Instance.GetCard(0).isLine ? "Room75Card0" : "Room75Card1";
        }
        // A second line call on the same card while the room is still in the Line state.
        Run("call " + card + "/CardGUI.OnCallClick");
        // Both calls are recorded, so the local player's id is listed twice among the line
        // winners.
        Assert.Equal(new[] { PlayerController.Instance.GetPlayerId(), PlayerController.Instance.GetPlayerId() }, RoomController.Instance.GetGameWinners().line);
        int coins = RoomController.Instance.GetGameResult().coins;
        int reward = RoomController.Instance.GetCoinsRewards()[GameCallType.Line];

        EngineHost.Run(6f);

        Assert.Equal(GameState.ToDoubleLine, RoomController.Instance.GetGameState());
        // The two entries each get half of the line reward, using integer division, so the total
        // never exceeds one reward; for example, a reward of 21 pays 10 twice, which is 20.
        Assert.Equal(coins + reward / 2 * 2, RoomController.Instance.GetGameResult().coins);
    }

    [Fact]
    public void ALineCalledAfterTheBallsRanOutIsRefused()
    {
        StartOffline();
        // With no bots, nobody calls a line, so the balls run out and the game ends with no
        // winners.
        InfoController.Instance.GameInfo.Rooms[0].maxBots = 0;
        Run("call MainMenu.onSkipTutorial");
        Run("call MainMenu.onGame 0");
        EngineHost.Run(2f);
        Run("call GameGUI.SelectCards 0");
        // Runs up to 600 one-second steps until the end panel shows.
        for (int i = 0; i < 600 && !Find<GameGUI>().m_GameEndGUI.panel.activeInHierarchy; i++)
        {
            EngineHost.Run(1f);
        }
        // Proves the card really does hold a line among the called balls, so the refusal below
        // depends only on the game having ended.
        Assert.True(RoomController.Instance.GetCard(0).CheckFor(GameCallType.Line, RoomController.Instance.GetBallsCalled()));

        Run("call Room75Card0/CardGUI.OnCallClick");

        Assert.Equal(GameState.EndGame, RoomController.Instance.GetGameState());
        Assert.Empty(RoomController.Instance.GetGameWinners().line);
    }

    [Fact]
    public void ALockedRowOpensTheLockedPopupAndMissingTicketsTheTicketsPanel()
    {
        EnterRoom(0);
        GameGUI game = Find<GameGUI>();

        // Row 2 is locked below level 3, so the popup opens instead and no cards are dealt.
        Run("call GameGUI.SelectCards 2");
        Assert.Equal("Reach level 3 to play with more cards", TextOf(game.m_BuyCardsGUI.lockedPopupLevelText));
        Assert.False(RoomController.Instance.HasCards());

        Run("call GameGUI.CloseLockedCardsPopup");
        // One ticket is too few for row 1, so the ticket panel opens and the balance stays at one.
        PlayerController.Instance.Player.tickets = 1;
        Run("call GameGUI.SelectCards 1");
        Assert.True(Find<EconomicGUI>().m_CurrenciesGUI.panelTickets.activeInHierarchy);
        Assert.Equal(1, PlayerController.Instance.GetTickets());
        Assert.False(RoomController.Instance.HasCards());
    }

    [Fact]
    public void TheNoRepeatedNumbersSettingDealsCardsWithoutRepeatedNumbers()
    {
        EnterRoom(0);
        // Turning the toggle on stores the choice on the player before any cards are dealt.
        Run("set EconomicGUI.m_SettingsGUI.norepeatNumbersToggle true");
        Assert.True(PlayerController.Instance.Player.noRepeatNumbers);

        Run("call GameGUI.SelectCards 1");

        var numbers = new List<int>();
        foreach (Card card in RoomController.Instance.GetCards())
        {
            Assert.IsType<Card75>(card);
            // Zero entries are skipped, so only real card numbers are collected.
            foreach (int number in card.numbers) if (number > 0) numbers.Add(number);
        }
        // 48 is two cards with 24 non-zero numbers each; the set check that follows fails on any
        // repeat, whether within one card or across both.
        Assert.Equal(48, numbers.Count);
        Assert.Equal(numbers.Count, new HashSet<int>(numbers).Count);
    }

    [Fact]
    public void LeavingTheRoomGoesBackToTheMainMenu()
    {
        EnterRoom(0);
        // Asking to leave an offline room pauses the game by setting the time scale to 0 until the
        // dialog is answered.
        Run("call GameGUI.onHome");
        Assert.Equal(0f, Time.timeScale);

        Run("call GameGUI.OnHomeConfirm");
        EngineHost.Run(1f);

        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal(GameState.ExitRoom, RoomController.Instance.GetGameState());
    }

    [Fact]
    public void ABingoWithinTheJackpotCalloutsWinsTheJackpot()
    {
        StartOffline();
        // Set before the room opens so the room picks it up; with 75 callouts, a bingo on any ball
        // falls within the jackpot window.
        InfoController.Instance.GameInfo.Rooms[0].calloutsjackpot = 75;
        Run("call MainMenu.onSkipTutorial");
        Run("call MainMenu.onGame 0");
        EngineHost.Run(2f);
        Run("call GameGUI.SelectCards 1");
        EngineHost.Run(1f);
        Dictionary<GameCallType, int> rewards = RoomController.Instance.GetCoinsRewards();
        // Every reward is checked against the line reward divided by 2; for example, a line reward
        // of 20 gives 10, so the double line must be 40, the bingo 80 and the jackpot 510.
        int cards = rewards[GameCallType.Line] / 2;
        Assert.Equal(4 * cards, rewards[GameCallType.DoubleLine]);
        Assert.Equal(8 * cards, rewards[GameCallType.Bingo]);
        Assert.Equal(500 + cards, rewards[GameCallType.Jackpot]);

        PlayUntilEnd("Room75Card0");

        GameWinners winners = RoomController.Instance.GetGameWinners();
        Assert.NotEmpty(winners.jackpot);
        // The jackpot goes to exactly the same players who won the bingo.
        Assert.Equal(winners.bingo, winners.jackpot);
    }
}
