/*
 * Runs the local player's side of a bingo game by forwarding every action to one room object,
 * chosen in JoinRoom, that also holds the cards, called balls and winners. JoinRoom must come
 * first, because every other public method reads `room` or `actualRoomProperties`. Buying cards
 * spends tickets and starts a fresh GameResult. Daubs and calls then add to that result, and the
 * Reward methods later share out the room's coin pots among the winners. NewBooster picks a
 * weighted random booster from those not yet drawn, and BoostCards spends energy to apply that
 * booster to the cards that are in play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomController : Singleton<RoomController>
{
    /// <summary>
    /// Found in the scene on each JoinRoom and handed to the room. BoostCards uses it to push card
    /// updates.
    /// </summary>
    private RoomBroadcaster _RoomBroadcaster;
    /// <summary>
    /// Online or offline singleton for the current bingo type. It stays null until the first
    /// JoinRoom.
    /// </summary>
    private IBingoRoom room;
    private RoomProperties actualRoomProperties;
    /// <summary>
    /// Set by NewBooster and read by BoostCards, so a booster must be drawn before cards are
    /// boosted.
    /// </summary>
    private Booster selectedBooster;
    /// <summary>
    /// Reset to 0 by JoinRoom. BuyCards sets it to the cost of the purchase, and BoostCards adds
    /// one for each card it boosts.
    /// </summary>
    public int GameSpendedTickets = 0;
    public int GameSpendedEnergy = 0;
    /// <summary>
    /// When false, successful line, double-line and bingo calls also raise the Private counters
    /// below.
    /// </summary>
    public bool PublicGame;
    public int PrivateRoomNum = 0;
    public int PrivateLines = 0;
    public int PrivateDoubleLines = 0;
    public int PrivateBingos = 0;
    public String PrivateRoomPassword = string.Empty;
    protected RoomController()
    {

    }

    /// <summary>
    /// Holds the rewards won in the current game. JoinRoom, ResetGameResult and BuyCards each
    /// replace it with a new, empty instance.
    /// </summary>
    protected GameResult gameResult = new GameResult();

    /// <summary>
    /// Indexes into GameInfo.Boosters that RandomBooster has already returned. It is cleared on
    /// each purchase, or once every booster has been drawn.
    /// </summary>
    IList<int> firedBoosters = new List<int>();

    public void JoinRoom(RoomProperties _actualRoomProperties)
    {
        gameResult = new GameResult();

        _RoomBroadcaster = GameObject.FindObjectOfType<RoomBroadcaster>();

        if (_RoomBroadcaster == null)
        {
            Debug.LogWarning("Room Broadcaster not found");
        }

        _RoomBroadcaster.Init();

        actualRoomProperties = _actualRoomProperties;

        bool useOnlineRoom = false;

        // The room is online only when both the room's properties and the player are online.
        useOnlineRoom = actualRoomProperties.online && PlayerController.online;

        // Players in the tutorial always get the offline room unless they are admins.
        if (PlayerController.Instance.Player.tutorial && !PlayerController.IAmAnAdmin)
        {
            useOnlineRoom = false;
        }

        if (useOnlineRoom)
        {
            // A type not listed here leaves `room` holding the previous value, which is null on
            // the first join.
            switch (actualRoomProperties.type)
            {
                case BingoType.Bingo75:
                    room = OnlineBingoRoom75.Instance;
                    break;
                case BingoType.Bingo90:
                    room = OnlineBingoRoom90.Instance;
                    break;
                case BingoType.BingoFast60:
                    room = OnlineBingoRoomFast60.Instance;
                    break;
            }
        }
        else
        {

            switch (actualRoomProperties.type)
            {
                case BingoType.Bingo75:
                    room = OfflineBingoRoom75.Instance;
                    break;
                case BingoType.Bingo90:
                    room = OfflineBingoRoom90.Instance;
                    break;
                case BingoType.BingoFast60:
                    room = OfflineBingoRoomFast60.Instance;
                    break;
            }
        }
        // The room gets the broadcaster and properties first. The player then joins with id, level
        // and lifetime line, double-line and bingo totals.
        room.InitRoom(_RoomBroadcaster, actualRoomProperties);
        room.JoinRoom(PlayerController.Instance.GetPlayerId(), PlayerController.Instance.GetLevel(), PlayerController.Instance.Player.totalBingos, PlayerController.Instance.Player.totalDoubleLines, PlayerController.Instance.Player.totalLines);

        // Spend counters start at zero for each room joined.
        GameSpendedTickets = 0;
        GameSpendedEnergy = 0;
    }

    public void ResetGameResult()
    {
        Debug.Log("ResetGameResult");
        gameResult = new GameResult();
    }

    public void Newlevel()
    {
        Debug.Log("Newlevel");
        room.NewLevel(PlayerController.Instance.GetLevel());
    }

    public void LeaveRoom()
    {
        room.LeaveRoom(PlayerController.Instance.GetPlayerId());
    }

    public void BuyCards(int ncards)
    {
        // Clears rewards left from the previous game before new cards are bought.
        ResetGameResult();

        // The cost is the per-card ticket price times the card count, for example 5 tickets × 3
        // cards = 15.
        int spend = actualRoomProperties.tickets * ncards;

        // Players in the tutorial buy without spending. If spending fails, nothing is bought and
        // the counters keep their old values.
        if (!PlayerController.Instance.Player.tutorial && !PlayerController.Instance.SpendTickets(spend))
        {
            Debug.LogError("No enought tickets");
            return;
        }

        // Also set for players in the tutorial, even though no tickets were taken.
        GameSpendedTickets = spend;
        GameSpendedEnergy = 0;

        room.BuyCards(PlayerController.Instance.GetPlayerId(), ncards, PlayerController.Instance.Player.noRepeatNumbers);
        // Restarts the booster rotation so that every booster can be drawn again in the new game.
        firedBoosters.Clear();
    }

    public bool HasCards()
    {
        return room.HasCards(PlayerController.Instance.GetPlayerId());
    }

    public Card[] GetCards()
    {
        return room.GetCards(PlayerController.Instance.GetPlayerId());
    }

    public Card GetCard(int numcard)
    {
        return room.GetCard(PlayerController.Instance.GetPlayerId(), numcard);
    }

    public IList<int> GetBallsCalled()
    {
        return room.GetBallsCalled();
    }

    /// <summary>
    /// Daubs the cell only if its number has been called, and otherwise changes nothing and returns
    /// false. It returns true only when the cell held an instant bingo.
    /// </summary>
    public bool RewardDaub(int cardNumber, int cellPos)
    {
        Card card = room.GetCard(PlayerController.Instance.GetPlayerId(), cardNumber);

        if (room.IsBallCalled(card.numbers[cellPos]))
        {
            room.DaubCell(PlayerController.Instance.GetPlayerId(), cardNumber, cellPos);

            // Every valid daub earns the room's base XP per cell, plus any boost on that cell.
            gameResult.xp += actualRoomProperties.xpRewardCell;
            // Each boost flag adds the cell's single boostNumbers value to its own reward. A cell
            // carrying several flags adds that same value to each of them.
            if (card.isXpstars[cellPos])
            {
                gameResult.xp += card.boostNumbers[cellPos];
            }
            if (card.isCoins[cellPos])
            {
                gameResult.coins += card.boostNumbers[cellPos];
            }
            if (card.isTickets[cellPos])
            {
                gameResult.tickets += card.boostNumbers[cellPos];
            }
            if (card.isChests[cellPos])
            {
                gameResult.chests += card.boostNumbers[cellPos];
            }
            if (card.isEnergy[cellPos])
            {
                gameResult.energy += card.boostNumbers[cellPos];
            }
            if (card.isKey[cellPos])
            {
                gameResult.keys += card.boostNumbers[cellPos];
            }
            // An instant-bingo cell calls Bingo for the player right away and adds the room's
            // instant-bingo coin reward.
            if (card.isInstantBingo[cellPos])
            {
                room.Call(GameCallType.InstantBingo, PlayerController.Instance.GetPlayerId(), cardNumber);
                gameResult.bingo = true;
                gameResult.coins += room.GetCoinsReward(GameCallType.InstantBingo);
                return true;
            }
        }
        return false;
    }

    public Dictionary<GameCallType, int> GetCoinsRewards()
    {
        // Returns the coin pot of each of the four call types, as reported by the room.
        Dictionary<GameCallType, int> coinsRewards = new Dictionary<GameCallType, int>();
        coinsRewards[GameCallType.Jackpot] = room.GetCoinsReward(GameCallType.Jackpot);
        coinsRewards[GameCallType.Bingo] = room.GetCoinsReward(GameCallType.Bingo);
        coinsRewards[GameCallType.DoubleLine] = room.GetCoinsReward(GameCallType.DoubleLine);
        coinsRewards[GameCallType.Line] = room.GetCoinsReward(GameCallType.Line);
        return coinsRewards;
    }

    public GameWinners GetGameWinners()
    {
        return room.GetLastWinners();
    }

    public GameResult GetGameResult()
    {
        return gameResult;
    }

    public GameState GetGameState()
    {
        return room.GetGameState();
    }

    public bool CallLine(int numcard)
    {
        // The room decides whether the call is valid. On success the result and the private tally
        // are updated.
        if (room.Call(GameCallType.Line, PlayerController.Instance.GetPlayerId(), numcard))
        {
            gameResult.line = true;
            if (!PublicGame)
            {
                PrivateLines++;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Pays only if this player's line call succeeded in this game.
    /// </summary>
    public void RewardPlayerLines()
    {
        if (gameResult.line)
        {
            GameWinners winners = room.GetLastWinners();
            if (winners.line.Count > 0)
            {
                // Integer division of the pot by the number of winner entries, with a floor of 1.
                // A pot of 100 with 3 entries gives 33, and a pot of 2 with 3 entries gives 0,
                // raised to 1.
                int coinsReward = room.GetCoinsReward(GameCallType.Line) / winners.line.Count;
                if (coinsReward == 0) coinsReward = 1;

                int i = 0;
                // The share is paid once for each entry matching the player's id, so two entries
                // with a 33 share earn 66.
                foreach (string id in winners.line)
                {
                    if (id.Equals(PlayerController.Instance.GetPlayerId()))
                    {
                        i++;
                    }
                }
                gameResult.coins += coinsReward * i;
            }
        }
    }

    public bool CallDoubleLine(int numcard)
    {
        if (room.Call(GameCallType.DoubleLine, PlayerController.Instance.GetPlayerId(), numcard))
        {
            gameResult.doubleline = true;
            if (!PublicGame)
            {
                PrivateDoubleLines++;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same split as RewardPlayerLines, using the double-line pot and winners.
    /// </summary>
    public void RewardPlayerDoubleLines()
    {
        if (gameResult.doubleline)
        {
            GameWinners winners = room.GetLastWinners();
            if (winners.doubleline.Count > 0)
            {
                int coinsReward = room.GetCoinsReward(GameCallType.DoubleLine);
                coinsReward /= winners.doubleline.Count;
                if (coinsReward == 0)
                {
                    coinsReward = 1;
                }
                int i = 0;
                foreach (string id in winners.doubleline)
                {
                    if (id.Equals(PlayerController.Instance.GetPlayerId()))
                    {
                        i++;
                    }
                }
                gameResult.coins += coinsReward * i;
            }
        }
    }

    public bool CallBingo(int numcard)
    {
        if (room.Call(GameCallType.Bingo, PlayerController.Instance.GetPlayerId(), numcard))
        {
            gameResult.bingo = true;
            if (!PublicGame)
            {
                PrivateBingos++;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same split as the line reward, but the jackpot pot is added to the bingo pot whenever there
    /// is any jackpot winner.
    /// </summary>
    public void RewardPlayerBingos()
    {
        if (gameResult.bingo)
        {
            GameWinners winners = room.GetLastWinners();
            if (winners.bingo.Count > 0)
            {
                int coinsReward = room.GetCoinsReward(GameCallType.Bingo);
                if (winners.jackpot.Count > 0)
                {
                    coinsReward += room.GetCoinsReward(GameCallType.Jackpot);
                }
                // Divided by the number of bingo winners. For example, 200 bingo + 1000 jackpot
                // split among 4 bingo entries gives 300 each.
                coinsReward /= winners.bingo.Count;
                if (coinsReward == 0)
                {
                    coinsReward = 1;
                }
                int i = 0;
                foreach (string id in winners.bingo)
                {
                    if (id.Equals(PlayerController.Instance.GetPlayerId()))
                    {
                        i++;
                    }
                }
                gameResult.coins += coinsReward * i;
            }
        }
    }

    public void SendChatMessage(string msg)
    {
        // Messages shorter than 2 characters are still sent but don't count toward the player's
        // chat total.
        if (msg.Length >= 2)
        {
        PlayerController.Instance.Player.totalChatMessages += 1;
        }
        room.SendChatMessage(PlayerController.Instance.GetPlayerId(), null, msg);
    }

    public void SendChatSticker(int sticker)
    {
        // Every sticker counts toward the chat total.
        PlayerController.Instance.Player.totalChatMessages += 1;
        room.SendChatSticker(PlayerController.Instance.GetPlayerId(), null, sticker);
    }

    public RoomProperties GetRoomProperties()
    {
        return actualRoomProperties;
    }

    /// <summary>
    /// Draws a booster and keeps it for the next BoostCards call.
    /// </summary>
    public Booster NewBooster()
    {
        selectedBooster = RandomBooster();
        return selectedBooster;
    }

    /// <summary>
    /// True as soon as any card reports a free cell, and false when there are no cards.
    /// </summary>
    public bool HasSpaceInCards()
    {
        foreach (Card card in GetCards())
        {
            if (card.hasFreeCell()) return true;
        }
        return false;
    }

    public void BoostCards()
    {
        Card[] cards = GetCards();
        // Asks for one energy per card. The returned value limits how many cards are boosted.
        int spendedEnerrgy = PlayerController.Instance.SpendEnergy(cards.Length);
        // Cards that aren't playing are skipped and use none of the energy. The loop stops once
        // the energy is used up, so with 4 cards and 2 energy only the first two playing cards are
        // boosted.
        for (int numcard = 0; numcard < cards.Length && spendedEnerrgy > 0; numcard++)
        {
            if (cards[numcard].isPlaying())
            {
                BoostCard(numcard, cards[numcard], selectedBooster.type);
                spendedEnerrgy--;
                GameSpendedEnergy++;
            }
        }

        // One broadcast after all cards have been changed, so the display shows the boosted cells.
        _RoomBroadcaster.BroadcastUpdateAllCards();
    }

    public IList<PlayerInRoom> GetPlayersInRoom()
    {
        return room.GetPlayersInRoom();
    }

    /// <summary>
    /// Marks a random number of free cells, between the booster's min and max inclusive, stopping
    /// early when the card has no free cell left.
    /// </summary>
    private void BoostCard(int numcard, Card card, BoosterType boosterType)
    {
        Booster booster = InfoController.Instance.getBoosterByType(boosterType);
        // The integer overload of Random.Range excludes its upper bound, hence max + 1.
        int numB = UnityEngine.Random.Range(booster.min, booster.max + 1);
        for (int i = 0; i < numB; i++)
        {
            int pos = card.getFreeCell();
            if (pos == -1) break;

            switch (boosterType)
            {
                case BoosterType.XPBoost:
                    card.isXpstars[pos] = true;
                    // Each reward cell gets a value from 1 to the booster's num, inclusive.
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.XPBoost).num + 1);
                    break;
                case BoosterType.CoinsBoost:
                    card.isCoins[pos] = true;
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.CoinsBoost).num + 1);
                    break;
                case BoosterType.TicketsBoost:
                    card.isTickets[pos] = true;
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.TicketsBoost).num + 1);
                    break;
                case BoosterType.ChestsBoost:
                    card.isChests[pos] = true;
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.ChestsBoost).num + 1);
                    break;
                case BoosterType.EnergyBoost:
                    card.isEnergy[pos] = true;
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.EnergyBoost).num + 1);
                    break;
                case BoosterType.KeysBoost:
                    card.isKey[pos] = true;
                    card.boostNumbers[pos] = UnityEngine.Random.Range(1, InfoController.Instance.getBoosterByType(BoosterType.KeysBoost).num + 1);
                    break;
                case BoosterType.MarkCellsBoost:
                    // MarkCellsBoost daubs the cell outright instead of placing a reward on it.
                    card.disableCell(pos);
                    break;
                case BoosterType.BingoBoost:
                    // No value is stored. RewardDaub uses only the flag to trigger the instant
                    // bingo.
                    card.isInstantBingo[pos] = true;
                    break;
            }
        }
        // Only marking cells can move the card forward, so only then is the player's ranking for
        // that card checked again.
        if (boosterType == BoosterType.MarkCellsBoost)
        {
            room.CheckCardPlayerRanking(PlayerController.Instance.GetPlayerId(), numcard);
        }
    }

    /// <summary>
    /// Weighted draw, without repeats, over the boosters not yet fired. Once all have fired, the
    /// pool is refilled.
    /// </summary>
    private Booster RandomBooster()
    {
        if (firedBoosters.Count == InfoController.Instance.GameInfo.Boosters.Length)
        {
            firedBoosters.Clear();
        }
        // The weights of the boosters still available make up the range for the draw.
        float totalprob = 0;
        for (int i = 0; i < InfoController.Instance.GameInfo.Boosters.Length; i++)
        {
            if (!firedBoosters.Contains(i))
            {
                totalprob += InfoController.Instance.GameInfo.Boosters[i].prob;
            }
        }

        // The float overload of Random.Range includes both ends, so val can equal totalprob.
        float val = UnityEngine.Random.Range(0, totalprob);
        int j = 0;
        // Subtracts each available weight until val drops below 0. The loop increments j once past
        // that booster, and the decrement after the loop undoes this. With weights 1, 2, 3 and val
        // 2.5: after index 0 val is 1.5, after index 1 it is -0.5, j ends at 2, and index 1 is
        // chosen.
        for (; j < InfoController.Instance.GameInfo.Boosters.Length && val >= 0; j++)
        {
            if (!firedBoosters.Contains(j))
            {
                val -= InfoController.Instance.GameInfo.Boosters[j].prob;
            }
        }
        j--;
        // Recorded so that this booster can't be drawn again until the pool is refilled.
        firedBoosters.Add(j);
        return InfoController.Instance.GameInfo.Boosters[j];
    }

    public string GetMatchId()
    {
        return room.GetMatchId();
    }

    public void AddJackpot(int numcards)
    {
        room.AddJackpot(numcards);
    }

    public int GetMaxCarsWithDifferentNumbers()
    {
        // Bingo90 allows 4 cards without repeated numbers, and every other type allows 3.
        return actualRoomProperties.type == BingoType.Bingo90 ? 4 : 3;
    }
}
