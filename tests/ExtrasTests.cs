/*
 * Plays offline room 0, entered through OfflineGameTests.EnterRoom, and checks boosters, daubed
 * prizes, chests, level-ups and collections. Each is checked both in the controllers and in what
 * was saved. Saved reads player.gd back with BinaryFormatter, so its values show what reached disk
 * rather than the live Player. CalledCell advances the engine half a second at a time until a card
 * shows a called mark, and DaubACalledCell clicks that cell through a "call" line; this is how the
 * tests earn booster steps and prizes. Tests set room properties, game results or player fields
 * directly before driving the GUI methods.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class ExtrasTests : GameTest
{
    /// <summary>
    /// Opens the file afresh on each call and closes it when the method returns, so each call sees
    /// the last write. It fails if nothing has been saved yet.
    /// </summary>
    Player Saved()
    {
        using FileStream file = File.OpenRead(Path.Combine(DataPath, "player.gd"));
        return (Player)new BinaryFormatter().Deserialize(file);
    }

    static int CalledCell(string card = "Room75Card0")
    {
        GameObject[] marks = Find<CardGUI>(card + "/CardGUI").calledMarks;
        // Waits at most 200 steps of 0.5 s, 100 seconds of game time, for a called mark. If none
        // appears, FindIndex gives -1.
        for (int i = 0; i < 200 && !marks.Any(mark => mark.activeSelf); i++)
        {
            EngineHost.Run(0.5f);
        }
        return System.Array.FindIndex(marks, mark => mark.activeSelf);
    }

    static void DaubACalledCell(string card = "Room75Card0")
    {
        Run("call " + card + "/CardGUI.OnCellClick " + CalledCell(card));
    }

    /// <summary>
    /// Indexing by (int)type ties this array's order to the order of the BoosterType values;
    /// reordering either breaks the mapping.
    /// </summary>
    static IList<bool> Marks(Card card, BoosterType type)
    {
        return new[] { card.isXpstars, card.isCoins, card.isTickets, card.isChests, card.isEnergy, card.isKey, card.isDisabled, card.isInstantBingo }[(int)type];
    }

    [Fact]
    public void AFullBoosterSpendsEnergyAndMarksTheCardsWithItsPrize()
    {
        OfflineGameTests.EnterRoom(0);
        // With boosterSteps 2, each daubed called cell fills half the slider: 0.5 after one daub
        // and 1 after two.
        RoomController.Instance.GetRoomProperties().boosterSteps = 2;
        Run("call GameGUI.SelectCards 1");
        BoostersGUI boosters = Find<BoostersGUI>();
        DaubACalledCell();
        Assert.Equal(0.5f, boosters.boosterSlider.value);
        // The press at half full is checked to leave energy at 5; the full press below brings it
        // to 3.
        Run("call BoostersGUI.OnBooster");
        Assert.Equal(5, PlayerController.Instance.GetEnergy());
        DaubACalledCell();
        Assert.Equal(1f, boosters.boosterSlider.value);

        // Once the slider is full, the press plus one second of play shows the booster text and
        // empties the slider. Energy goes from 5 to 3 in memory, in player.gd and on the energy
        // text, and both cards in play show a coin prize.
        Run("call BoostersGUI.OnBooster");
        EngineHost.Run(1f);

        Assert.Equal("Extra coins", TextOf(boosters.boosterText));
        Assert.Equal(0f, boosters.boosterSlider.value);
        Assert.Equal(3, PlayerController.Instance.GetEnergy());
        Assert.Equal(3, Saved().energy);
        Assert.Equal("3", TextOf(Find<EconomicGUI>().m_CurrenciesGUI.energyText));
        for (int card = 0; card < 2; card++)
        {
            CardGUI gui = Find<CardGUI>("Room75Card" + card + "/CardGUI");
            Assert.Contains(gui.boostTexts, text => text.gameObject.activeInHierarchy && text.text.StartsWith("Coins +"));
        }

        // With energy at 0, two daubs, one per card, refill the slider from 0 to 1. Pressing then
        // opens the energy panel instead, and the slider stays at 1.
        PlayerController.Instance.Player.energy = 0;
        DaubACalledCell();
        DaubACalledCell("Room75Card1");
        Run("call BoostersGUI.OnBooster");

        Assert.True(Find<EconomicGUI>().m_CurrenciesGUI.panelEnergy.activeInHierarchy);
        Assert.Equal(1f, boosters.boosterSlider.value);
        Assert.Equal(0, PlayerController.Instance.GetEnergy());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DaubedPrizesCountUpInThePrizesAndAnInstantBingoCellCallsBingo()
    {
        OfflineGameTests.EnterRoom(0);
        Run("call GameGUI.SelectCards 0");
        Card card = RoomController.Instance.GetCard(0);
        // The called cell is made a coin prize of 3 before it is daubed.
        int coinsCell = CalledCell();
        card.isCoins[coinsCell] = true;
        card.boostNumbers[coinsCell] = 3;

        DaubACalledCell();
        EngineHost.Run(1f);

        // The result is fetched once and checked again after the bingo, so this same object keeps
        // collecting for the whole game.
        GameResult result = RoomController.Instance.GetGameResult();
        Assert.Equal(3, result.coins);
        // The coin prize of 3 reaches result.coins and the one daub leaves xp at 1. The prizes
        // panel shows these among its six items.
        Assert.Equal(1, result.xp);
        PrizesItemGUI[] items = Find<PrizesGUI>().GetComponentsInChildren<PrizesItemGUI>();
        Assert.Equal(6, items.Length);
        Assert.Equal("3", TextOf(items.Single(item => item.coinImage.activeSelf).numberText));
        Assert.Equal("1", TextOf(items.Single(item => item.xpImage.activeSelf).numberText));

        // Up to 600 half-second steps, 300 seconds of game time, wait for the ToBingo state.
        for (int i = 0; i < 600 && RoomController.Instance.GetGameState() != GameState.ToBingo; i++)
        {
            EngineHost.Run(0.5f);
        }
        int bingoCell = CalledCell();
        // Flagging a called cell as instant bingo and clicking it ends the game at once, with this
        // player among the bingo winners.
        card.isInstantBingo[bingoCell] = true;
        Run("call Room75Card0/CardGUI.OnCellClick " + bingoCell);

        Assert.Equal(GameState.Bingo, RoomController.Instance.GetGameState());
        Assert.Contains(PlayerController.Instance.GetPlayerId(), RoomController.Instance.GetGameWinners().bingo);
        Assert.True(result.bingo);
    }

    [Fact]
    public void ChestsWonOpenAfterTheGameOneByOneOrAllAtOnce()
    {
        OfflineGameTests.EnterRoom(0);
        RoomController.Instance.GetGameResult().chests = 2;
        int coins = PlayerController.Instance.GetCoins();
        GameGUI game = Find<GameGUI>();

        Run("call GameGUI.OnGameResultOK");
        // Two chests in the result give two chest buttons in the popup after OK, each starting
        // closed.
        Assert.True(game.m_GameEndGUI.openChestsPopup.activeInHierarchy);
        ChestButtonGUI[] chests = game.m_GameEndGUI.openChestsParent.GetComponentsInChildren<ChestButtonGUI>();
        Assert.Equal(2, chests.Length);
        Assert.True(chests[1].closedChest.activeInHierarchy);

        // ChestButtonGUI[1] names the second chest button. Opening one leaves the close button
        // hidden until OnOpenAllChests opens the rest.
        Run("call ChestButtonGUI[1].OpenChest");
        Assert.True(chests[1].IsOpen() && chests[1].openedChest.activeInHierarchy);
        Assert.False(game.m_GameEndGUI.openChestsCloseButton.activeInHierarchy);
        Run("call GameGUI.OnOpenAllChests");
        Assert.True(game.m_GameEndGUI.openChestsCloseButton.activeInHierarchy);
        // Each reward text reads "+N", and their sum is the coins gained; keys stay at 0.
        int won = chests.Sum(chest => int.Parse(TextOf(chest.rewardText).TrimStart('+')));
        Assert.Equal(coins + won, PlayerController.Instance.GetCoins());
        Assert.Equal(0, PlayerController.Instance.GetKeys());

        // Closing hides the popup, removes the chest buttons, saves the new coins and resets the
        // result's chest count to 0.
        Run("call GameGUI.OnCloseOpenChests");

        Assert.False(game.m_GameEndGUI.openChestsPopup.activeInHierarchy);
        Assert.Empty(game.m_GameEndGUI.openChestsParent.GetComponentsInChildren<ChestButtonGUI>());
        Assert.Equal(coins + won, Saved().coins);
        Assert.Equal(0, Saved().keys);
        Assert.Equal(0, RoomController.Instance.GetGameResult().chests);
    }

    [Fact]
    public void ALevelUpShowsTheLevelTheNewFriendsAndTheUnlockedRoom()
    {
        OfflineGameTests.EnterRoom(0);
        // 29 xp plus the result's 5 makes 34, enough for level 2. OK on the result raises the
        // level, saves it and writes notifications.gd.
        PlayerController.Instance.Player.xp = 29;
        RoomController.Instance.GetGameResult().xp = 5;
        int tickets = PlayerController.Instance.GetTickets();
        GameGUI.NotificationsGUI popups = Find<GameGUI>().m_NotificationsGUI;

        Run("call GameGUI.OnGameResultOK");
        Assert.True(File.Exists(Path.Combine(DataPath, "notifications.gd")));
        Assert.Equal("2", TextOf(popups.newLeveText));
        Assert.Equal("2", TextOf(popups.newLeveRewardText));
        Assert.Equal(2, Saved().level);

        // The popups then come in queue order. First the level reward of 2 tickets, then two
        // unlocked friends, the first of whom joins the room as bot03, then the unlocked 90-ball
        // offline room.
        Run("call GameGUI.OnNewLevelOK");
        Assert.Equal(tickets + 2, Saved().tickets);
        Assert.False(popups.newLeveText.gameObject.activeInHierarchy);
        Assert.Equal("Coco", TextOf(popups.unlockedFriendNameText));
        Assert.Contains(RoomController.Instance.GetPlayersInRoom(), player => player.playerId == "bot03");
        Run("call GameGUI.OnNewFriendOK");
        Assert.Equal("Leo", TextOf(popups.unlockedFriendNameText));
        Run("call GameGUI.OnNewFriendOK");
        Assert.Equal("Bingo 90", TextOf(popups.unlockedRoomBingoTypeText));
        Assert.Equal("Offline", TextOf(popups.unlockedRoomOnlineText));

        // Playing the new room loads MainMenu after a second, with room 1 saved as selected and no
        // notification left.
        Run("call GameGUI.PlayNewRoom");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal(1, Saved().selectedRoom);
        Assert.False(NotificationsController.Instance.IsNotification());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NewBoosterFollowsTheWeightsAndRepeatsNoneUntilAllHaveBeenPicked()
    {
        OfflineGameTests.EnterRoom(0);
        Run("call GameGUI.SelectCards 0");
        Booster[] all = InfoController.Instance.GameInfo.Boosters;
        // A weight of 1000 makes BingoBoost the expected first pick. Drawing one more than the
        // booster count shows that none repeats until all are picked, and that the next round
        // again starts with BingoBoost.
        all[(int)BoosterType.BingoBoost].prob = 1000f;

        Booster[] picked = Enumerable.Range(0, all.Length + 1).Select(i => RoomController.Instance.NewBooster()).ToArray();

        Assert.Equal(BoosterType.BingoBoost, picked[0].type);
        Assert.Equal(all.Length, picked.Take(all.Length).Distinct().Count());
        Assert.Equal(BoosterType.BingoBoost, picked[all.Length].type);
    }

    [Theory]
    [InlineData(BoosterType.XPBoost)]
    [InlineData(BoosterType.CoinsBoost)]
    [InlineData(BoosterType.TicketsBoost)]
    [InlineData(BoosterType.ChestsBoost)]
    [InlineData(BoosterType.EnergyBoost)]
    [InlineData(BoosterType.KeysBoost)]
    [InlineData(BoosterType.MarkCellsBoost)]
    [InlineData(BoosterType.BingoBoost)]
    public void EachBoosterMarksFreeCellsOfEveryPlayingCard(BoosterType type)
    {
        OfflineGameTests.EnterRoom(0);
        Run("call GameGUI.SelectCards 1");
        Booster booster = InfoController.Instance.getBoosterByType(type);
        // With this booster the only one left, NewBooster has to pick it, and BoostCards applies
        // it to every card in play.
        InfoController.Instance.GameInfo.Boosters = new[] { booster };
        Card[] cards = RoomController.Instance.GetCards();
        int[] before = cards.Select(card => Marks(card, type).Count(mark => mark)).ToArray();

        RoomController.Instance.NewBooster();
        RoomController.Instance.BoostCards();

        // Applying the booster leaves energy at 3.
        Assert.Equal(3, PlayerController.Instance.GetEnergy());
        for (int i = 0; i < cards.Length; i++)
        {
            // The new marks on each card, counted against before, must lie between the booster's
            // min and max. Types ordered before MarkCellsBoost also give each marked cell a prize
            // number from 1 to booster.num.
            Assert.InRange(Marks(cards[i], type).Count(mark => mark) - before[i], booster.min, booster.max);
            if (type < BoosterType.MarkCellsBoost)
            {
                Assert.All(Enumerable.Range(0, cards[i].lenght).Where(cell => Marks(cards[i], type)[cell]), cell => Assert.InRange(cards[i].boostNumbers[cell], 1, booster.num));
            }
        }
    }

    [Fact]
    public void AChestGivesACollectionItemUntilTheCollectionIsCompleteElseCoinsAndNeedsAKey()
    {
        OfflineGameTests.EnterRoom(0);
        RoomProperties room = InfoController.Instance.GameInfo.Rooms[0];
        // With pFindItem 1, every chest finds an item. As many chests as the collection holds give
        // each item index once, add no coins and complete collection 0.
        room.pFindItem = 1f;
        int coins = PlayerController.Instance.GetCoins();

        int[] items = Enumerable.Range(0, room.collection.Length).Select(i => PlayerController.Instance.OpenChest().item).ToArray();
        Assert.Equal(Enumerable.Range(0, room.collection.Length), items.OrderBy(item => item));
        Assert.True(PlayerController.Instance.IsCollectionCompleted(0));
        Assert.Equal(coins, PlayerController.Instance.GetCoins());
        // Once the collection is complete, a chest gives item -1 and between 1 and
        // maxChestCoinsReward coins.
        ChestReward reward = PlayerController.Instance.OpenChest();
        Assert.Equal(-1, reward.item);
        Assert.InRange(reward.coins, 1, room.maxChestCoinsReward);
        Assert.Equal(coins + reward.coins, PlayerController.Instance.GetCoins());

        // With pFindItem 0 no item comes, even though item 3 is missing again.
        room.pFindItem = 0f;
        PlayerController.Instance.Player.collectedItems[0, 3] = false;
        Assert.Equal(-1, PlayerController.Instance.OpenChest().item);

        room.pFindItem = 1f;
        // With one key and two chests, opening all opens only the first chest. The second stays
        // shut and the keys panel shows.
        PlayerController.Instance.Player.keys = 1;
        RoomController.Instance.GetGameResult().chests = 2;
        Run("call GameGUI.OnGameResultOK");
        Run("call GameGUI.OnOpenAllChests");
        Assert.True(Find<ChestButtonGUI>().IsOpen());
        Assert.False(Find<ChestButtonGUI>("ChestButtonGUI[1]").IsOpen());
        Assert.True(Find<EconomicGUI>().m_CurrenciesGUI.panelKeys.activeInHierarchy);

        // Closing shows the chest reward popup with the item's image and saves item 3 as
        // collected, so the opened chest found the missing item.
        Run("call GameGUI.OnCloseOpenChests");
        GameGUI.NotificationsGUI popups = Find<GameGUI>().m_NotificationsGUI;
        Assert.True(popups.chestsRewardResultObject.activeInHierarchy);
        Assert.Equal("classic7504", popups.chestsRewardRawImage.texture.name);
        Assert.True(Saved().collectedItems[0, 3]);
        Run("call GameGUI.OnChestRewardOK");
        Assert.False(popups.chestsRewardPopup.activeSelf);
    }

    [Fact]
    public void AddXPRaisesTheLevelOnlyPastTheNextLevelsXPAndQueuesItsUnlocks()
    {
        StartOffline();
        PlayerController player = PlayerController.Instance;

        // 30 xp from the start of play stays at level 1 with no notification. One more xp reaches
        // level 2 with xp back to 0, and 71 more reaches level 3.
        player.AddXP(30, true);
        Assert.Equal(1, player.GetLevel());
        Assert.False(NotificationsController.Instance.IsNotification());
        player.AddXP(1, true);
        Assert.Equal(2, player.GetLevel());
        Assert.Equal(0, player.GetXP());
        player.AddXP(71, true);
        Assert.Equal(3, player.GetLevel());

        using FileStream file = File.OpenRead(Path.Combine(DataPath, "notifications.gd"));
        var saved = (List<Notification>)new BinaryFormatter().Deserialize(file);
        // Each level-up queues its own entries in order: level 2 unlocks friends 2 and 3 and room
        // 1, and level 3 unlocks friend 4 and room 2.
        Assert.Equal(new[] { "NewLevel 2", "UnlockedFriend 2", "UnlockedFriend 3", "UnlockedRoom 1", "NewLevel 3", "UnlockedFriend 4", "UnlockedRoom 2" },
            saved.Select(n => n.notificationType + " " + n.num));
    }
}
