/*
 * Connects a bingo room to the shared MultiplayerController singleton. InitRoom stores the
 * broadcaster and properties, announces JoiningRoom, and hands the subclass's ball count to the
 * controller; JoinRoom then connects. Cards live in the inherited cards dictionary under the
 * controller's current game number joined with the player id, so once the game number changes,
 * lookups stop finding the previous game's cards. Called balls, game state, winners and players
 * are read from the controller, not stored here. Line, double line and bingo calls are accepted
 * only in matching states, and each card change resends the player's best ranking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses supply the ball count and card generation through GetNumBalls and NewCards;
/// everything networked goes through the controller.
/// </summary>
public abstract class OnlineBingoRoom<T> : BingoRoom<T> where T : MonoBehaviour
{
    /// <summary>
    /// Cached in InitRoom and used without null checks by most methods, so InitRoom must run before
    /// them; GetPlayersInRoom is the one method here that tolerates it being null.
    /// </summary>
    private MultiplayerController _MultiplayerController;

    public override void InitRoom(RoomBroadcaster _RoomBroadcaster, RoomProperties _RoomProperties)
    {
        Debug.Log("Connected to Online Room");
        this.roomBroadcaster = _RoomBroadcaster;
        this.roomProperties = _RoomProperties;

        // Receivers hear JoiningRoom and the room properties before the controller is initialised.
        this.roomBroadcaster.BroadcastGameState(GameState.JoiningRoom, null);
        this.roomBroadcaster.BroadcastRoomProperties(_RoomProperties);

        this._MultiplayerController = Singleton<MultiplayerController>.Instance;
        // The controller is told the ball count from the concrete room, 60, 75 or 90.
        Singleton<MultiplayerController>.Instance.InitRoom(_RoomBroadcaster, _RoomProperties, this.GetNumBalls());
    }

    public override void JoinRoom(string _playerId, int _level, int bingos, int doubles, int lines)
    {
        // The arguments are not used; connecting is left entirely to the controller.
        Singleton<MultiplayerController>.Instance.Connect();
    }

    public override void NewLevel(int level)
    {
        this._MultiplayerController.ChangePlayerLevel(level);
    }

    public override void BuyCards(string playerId, int ncards, bool noRepitNumbers)
    {
        // The tutorial flag comes from the local player, whatever playerId is passed.
        Card[] cards = this.NewCards(ncards, noRepitNumbers, Singleton<PlayerController>.Instance.Player.tutorial);
        for (int i = 0; i < cards.Length; i++) {
            cards[i].putInitialChests(this.roomProperties.pchests);
        }

        // Cards must be stored before the ranking check, because CheckAllCardsPlayerRanking reads
        // them back through GetCards and would iterate over null otherwise.
        this.SetCards(playerId, cards);

        // The controller is told how many cards were actually produced, cards.Length, not the
        // requested ncards.
        this._MultiplayerController.BuyCards(cards.Length);
        this.CheckAllCardsPlayerRanking(playerId);
    }

    public override bool HasCards(string playerId)
    {
        // The key is the game number concatenated with the player id; if GetGameNum returns 3 and
        // the id is abc, the key is 3abc.
        return this.cards.ContainsKey(_MultiplayerController.GetGameNum() + playerId);
    }

    public override Card[] GetCards(string playerId)
    {
        return (!this.HasCards(playerId)) ? null : this.cards[_MultiplayerController.GetGameNum() + playerId];
    }

    public override void SetCards(string playerId, Card[] _cards)
    {
        this.cards[_MultiplayerController.GetGameNum() + playerId] = _cards;
    }

    /// <summary>
    /// Returns null both for a player with no cards in this game and for a numcard past the end of
    /// the array.
    /// </summary>
    public override Card GetCard(string playerId, int numcard)
    {
        if (!this.HasCards(playerId))
        {
            return null;
        }
        if (numcard >= cards[_MultiplayerController.GetGameNum() + playerId].Length)
        {
            return null;
        }
        return this.cards[_MultiplayerController.GetGameNum() + playerId][numcard];
    }

    public override IList<int> GetBallsCalled()
    {
        return this._MultiplayerController.BallsCalled;
    }

    public override bool IsBallCalled(int ball)
    {
        return this._MultiplayerController.BallsCalled.Contains(ball);
    }

    public override void DaubCell(string playerId, int numcard, int cell)
    {
        // The player must hold a card at numcard; GetCard returns null otherwise and the daub call
        // on it fails.
        this.GetCard(playerId, numcard).daubCell(cell);

        this.CheckAllCardsPlayerRanking(playerId);
    }

    public override void DaubNumber(string playerId, int numcard, int number)
    {
        this.GetCard(playerId, numcard).daubNumber(number);

        this.CheckAllCardsPlayerRanking(playerId);
    }

    protected override bool CallLine(string playerId, int numcard)
    {
        // Both the ToLine and Line states are accepted, so further line calls are still checked
        // while the state is already Line.
        if (this._MultiplayerController._GameState == GameState.ToLine || this._MultiplayerController._GameState == GameState.Line)
        {
            // The card is checked against the controller's list of called balls before anything is
            // flagged or sent.
            if (this.GetCard(playerId, numcard).CheckFor(GameCallType.Line, this._MultiplayerController.BallsCalled)) {
                this.GetCard(playerId, numcard).isLine = true;

                // The chat announcement is shown locally through the broadcaster; only the state
                // call goes to the controller.
                this.roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildLineChatMessage(playerId), null);

                this._MultiplayerController.SendGameStateCall(GameState.Line);
                return true;
            }
        }

        return false;
    }

    protected override bool CallDoubleLine(string playerId, int numcard)
    {
        if (this._MultiplayerController._GameState == GameState.ToDoubleLine || this._MultiplayerController._GameState == GameState.DoubleLine)
        {
            if (this.GetCard(playerId, numcard).CheckFor(GameCallType.DoubleLine, this._MultiplayerController.BallsCalled)) {
                this.GetCard(playerId, numcard).isDoubleLine = true;

                this.roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildDoubleLineChatMessage(playerId), null);

                this._MultiplayerController.SendGameStateCall(GameState.DoubleLine);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike line and double line, a bingo posts no chat message here.
    /// </summary>
    protected override bool CallBingo(string playerId, int numcard)
    {
        if (this._MultiplayerController._GameState == GameState.ToBingo || this._MultiplayerController._GameState == GameState.Bingo)
        {
            if (this.GetCard(playerId, numcard).CheckFor(GameCallType.Bingo, this._MultiplayerController.BallsCalled)) {
                this.GetCard(playerId, numcard).isBingo = true;

                this._MultiplayerController.SendGameStateCall(GameState.Bingo);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// No card is checked and no isBingo flag is set; numcard is not used, and only the game state
    /// decides whether the call is sent.
    /// </summary>
    protected override bool CallInstantBingo(string playerId, int numcard)
    {
        if (this._MultiplayerController._GameState == GameState.ToBingo || this._MultiplayerController._GameState == GameState.Bingo)
        {
            this._MultiplayerController.SendGameStateCall(GameState.Bingo);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The reward is the per-card amount times the cards in play, and the cast applies before
    /// multiplying: linepreward 2.5 with gameTotalCards 30 becomes 2 × 30 = 60. Jackpot uses
    /// jackpotTotalCards instead; unlisted types give 0.
    /// </summary>
    public override int GetCoinsReward(GameCallType callType)
    {
        switch (callType)
        {
            case GameCallType.Line:
                return (int)this.roomProperties.linepreward * this._MultiplayerController.gameTotalCards;
            case GameCallType.DoubleLine:
                return (int)this.roomProperties.doublelinepreward * this._MultiplayerController.gameTotalCards;
            case GameCallType.Bingo:
                return (int)this.roomProperties.bingopreward * this._MultiplayerController.gameTotalCards;
            case GameCallType.InstantBingo:
                return (int)this.roomProperties.bingopreward * this._MultiplayerController.gameTotalCards;
            case GameCallType.Jackpot:
                return (int)this.roomProperties.jackpotreward * this._MultiplayerController.jackpotTotalCards;
        }
        return 0;
    }

    public override GameWinners GetLastWinners()
    {
        return this._MultiplayerController._GameWinners;
    }

    public override GameState GetGameState()
    {
        return this._MultiplayerController._GameState;
    }

    public override void SendChatMessage(string playerId, string reciverId, string msg)
    {
        // The moderated text is used for both the local echo and the network send.
        string msgm = UtilsBingo.ModerateString(msg);

        // The receiver id is passed in BroadcastGameChatMessage's senderId slot; null or empty
        // there marks a room-wide message.
        this.roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildUserChatMessage(msgm), reciverId);

        if (String.IsNullOrEmpty(reciverId))
        {
            _MultiplayerController.SendChatMessage(msgm);
        }
        else
        {
            _MultiplayerController.SendPrivateChatMessage(msgm, reciverId);            
        }

        BingoAnalytics.TrackMessageSent();
    }

    public override void SendChatSticker(string playerId, string reciverId, int sticker)
    {
        // Stickers are numeric, so no moderation step applies.
        this.roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildUserChatSticker(sticker), reciverId);

        if (String.IsNullOrEmpty(reciverId))
        {
            _MultiplayerController.SendChatSticker(sticker);
        }
        else
        {
            _MultiplayerController.SendPrivateChatSticker(sticker, reciverId);
        }

        BingoAnalytics.TrackMessageSent();
    }

    public override void RequestPrivateChat(string playerId, string reciverId)
    {
        // Without a receiver id there is no one to address, so the request is dropped silently.
        if (String.IsNullOrEmpty(reciverId)) return;

        _MultiplayerController.RequestPrivateChat(reciverId);
    }

    public override void ResponsePrivateChat(string playerId, string reciverId, bool wannachat)
    {
        if (String.IsNullOrEmpty(reciverId)) return;

        _MultiplayerController.ResponsePrivateChat(reciverId, wannachat);
    }

    public override void LeavePrivateChat(string playerId, string reciverId)
    {
        if (String.IsNullOrEmpty(reciverId)) return;

        _MultiplayerController.LeavePrivateChat(reciverId);
    }

    public override void LeaveRoom(string playerId)
    {
        this._MultiplayerController.LeaveRoom();
        // The controller leaves first, then the base room cleans up; CancelInvoke matches method
        // names as strings, so renaming those loops would leave them running.
        base.LeaveRoom(playerId);

        base.CancelInvoke("WaitToStartLoop");
        base.CancelInvoke("BallsCallOutLoop");

        this.roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerLeaveRoomChatMessage(playerId), null);
        // ExitRoom carries the leaving player's id so receivers can tell who left.
        this.roomBroadcaster.BroadcastGameState(GameState.ExitRoom, playerId);
    }

    /// <summary>
    /// Sends the best, lowest ranking over all the player's cards, e.g. card rankings 5, 3 and 7
    /// send 3. The start value 99 means nothing is sent when there are no cards or none ranks below
    /// 99; the player must have cards in this game, since GetCards returns null otherwise.
    /// </summary>
    protected override void CheckAllCardsPlayerRanking(string playerId)
    {
        Card[] cards = this.GetCards(playerId);

        bool modificado = false;
        int ranking = 99;
        foreach (Card card in cards)
        {
            int temp = base.CheckCardRanking(card);
            if (temp < ranking) {
                ranking = temp;
                modificado = true;
            }
        }

        if (modificado) {
            this._MultiplayerController.SendMyRanking(ranking);
        }
    }

    /// <summary>
    /// numcard is ignored; a single card change still recomputes the ranking over every card.
    /// </summary>
    public override void CheckCardPlayerRanking(string playerId, int numcard)
    {
        this.CheckAllCardsPlayerRanking(playerId);
    }

    public override IList<PlayerInRoom> GetPlayersInRoom()
    {
        // Guards callers that ask for players before InitRoom has cached the controller.
        if (this._MultiplayerController == null) return new List<PlayerInRoom>();
        return this._MultiplayerController.GetPlayersInRoom();
    }

    public override string GetMatchId()
    {
        // The match id joins the room name and the game number, so it changes with each game in
        // the same room.
        return this.roomProperties.roomName + _MultiplayerController.GetGameNum();
    }

    public override void AddJackpot(int numcards)
    {
        this._MultiplayerController.AddJackpot(numcards);
    }
}
