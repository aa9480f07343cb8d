/*
 * Runs one bingo room as a timed state machine and defines the card model its rules check against.
 * InitRoom wires in the broadcaster and properties. StartNewGame then refills the draw pool and
 * moves to Waiting, and a countdown leads into ToLine. Balls are drawn on a repeating timer; a
 * verified Line, DoubleLine or Bingo call stops drawing and, five seconds later, moves to the next
 * phase, ending in EndGame and, outside the tutorial, a new game. Each state change and draw is
 * pushed out through the RoomBroadcaster, while per-player cards, a best-card ranking and the
 * winner lists live in shared dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Subclasses supply the ball count, card generation, match id and jackpot handling. The timers use
/// Invoke, InvokeRepeating and CancelInvoke with method names passed as strings, so renaming any of
/// the private phase methods breaks the schedule.
/// </summary>
public abstract class BingoRoom<T> : Singleton<T>, IBingoRoom where T : MonoBehaviour
{
    /// <summary>
    /// Both are assigned in InitRoom, and every broadcasting method below expects InitRoom to have
    /// run first.
    /// </summary>
    protected RoomProperties roomProperties;
    protected RoomBroadcaster roomBroadcaster;

    /// <summary>
    /// Cards bought in the current game; InitGameInfo resets it to zero each game, and it
    /// multiplies the line, double-line and bingo rewards.
    /// </summary>
    protected int numPlayers;
    protected int numCards;
    /// <summary>
    /// Carries over between games and goes back to 500 only in InitRoom or after a game with a
    /// jackpot winner; it scales the jackpot reward.
    /// </summary>
    protected int numCardsFromLastJackpot;
    protected int secondsLeft;
    /// <summary>
    /// Draws remaining in this game; when it reaches zero, BallsCallOutLoop schedules EndGame.
    /// </summary>
    protected int ballsLeft;
    /// <summary>
    /// Balls not yet drawn, refilled each game with 1 through GetNumBalls(); NextBall moves them
    /// one at a time into BallsCalled, which keeps draw order.
    /// </summary>
    protected IList<int> BallsOnHype = new List<int>();
    protected IList<int> BallsCalled = new List<int>();
    /// <summary>
    /// Each player's cards; BuyCards replaces the player's cards rather than appending to them.
    /// </summary>
    protected Dictionary<string, Card[]> cards = new Dictionary<string, Card[]>();
    /// <summary>
    /// For each player, the fewest cells any of their cards still needs for the current phase's
    /// target; 99 means not yet computed, or reset at a phase change.
    /// </summary>
    protected Dictionary<string, int> ranking;
    /// <summary>
    /// While false in the tutorial, BallsCallOutLoop skips drawing; DaubCell, CallLine and
    /// CallDoubleLine set it back to true.
    /// </summary>
    private bool TutorialContinue = true;
    /// <summary>
    /// Per-player win counters, bumped by the call methods only when the player already has an
    /// entry here.
    /// </summary>
    protected Dictionary<string, PlayerInRoom> playersInRoom = new Dictionary<string, PlayerInRoom>();
    protected GameState _GameState;
    protected GameWinners _GameWinners;

    /// <summary>
    /// Fixed draw order used in tutorial mode: NextBall reads the entry at the count of balls
    /// already drawn, so the first draw uses index 0 and the second uses index 1.
    /// </summary>
    private int[] tutorial = new int[]{
        65, 16, 5, 41, 51, 1, 7, 55, 23, 50,
        36, 57, 48, 52, 2, 3
    };

    /// <summary>
    /// Highest ball number; InitBalls fills the pool with every value from 1 up to this.
    /// </summary>
    protected abstract int GetNumBalls();

    protected abstract Card[] NewCards(int ncards, bool noRepitNumbers, bool IsTutorial);

    public abstract string GetMatchId();

    public abstract void AddJackpot(int numcards);

    /** Connecta a la sala i posa el room a online amb els properties que hi vinguin */
    public virtual void InitRoom(RoomBroadcaster _RoomBroadcaster, RoomProperties _RoomProperties)
    {
        Debug.Log("Connected to Bingo Room");
        roomBroadcaster = _RoomBroadcaster;
        roomProperties = _RoomProperties;
        _GameState = GameState.JoiningRoom;
        roomBroadcaster.BroadcastGameState(_GameState);
        // Resets the per-room bookkeeping but does not start a game or touch the ball lists.
        cards = new Dictionary<string, Card[]>();
        ranking = new Dictionary<string, int>();
        numPlayers = 0;
        numCards = 0;
        numCardsFromLastJackpot = 500;
        _GameWinners = new GameWinners();
        roomBroadcaster.BroadcastRoomProperties(_RoomProperties);
        TutorialContinue = true;
    }

    public virtual void JoinRoom(string playerId, int level, int bingos, int doubles, int lines)
    {

    }

    public virtual void NewLevel(int level)
    {

    }

    /** Compra targetes */
    public virtual void BuyCards(string playerId, int ncards, bool noRepitNumbers)
    {
        // The counters are bumped and broadcast before the cards are generated.
        numCards += ncards;
        numCardsFromLastJackpot += ncards;
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildPlayersCards(numPlayers, numCards));
        // Card generation follows the local player's tutorial flag, whichever playerId is buying.
        Card[] newcards = NewCards(ncards, noRepitNumbers, Singleton<PlayerController>.Instance.Player.tutorial);
        for (int i = 0; i < newcards.Length; i++)
        {
            // Chests go only on cells that are still free at this point, each one with probability
            // pchests.
            newcards[i].putInitialChests(roomProperties.pchests);
        }
        // This replaces any cards the player already held, while numCards above still grows by the
        // new count.
        cards[playerId] = newcards;
        // Seeding 99 lets CheckAllCardsPlayerRanking take the minimum over the new cards. In
        // Waiting, CheckCardRanking returns 99 for every card, so the rank stays 99 until later
        // daubs recompute it.
        ranking[playerId] = 99;
        CheckAllCardsPlayerRanking(playerId);
    }

    /** Comprova si l'usuari te targetes */
    public virtual bool HasCards(string playerId)
    {
        return cards.ContainsKey(playerId);
    }

    /** Retonar les targetes de l'usuari */
    public virtual Card[] GetCards(string playerId)
    {
        // The dictionary indexer throws KeyNotFoundException for a player with no cards, so check
        // HasCards first.
        return cards[playerId];
    }

    public virtual void SetCards(string playerId, Card[] _cards)
    {
        cards[playerId] = _cards;
    }

    public virtual Card GetCard(string playerId, int numcard)
    {
        // An index at or past the card count yields null instead of throwing; a negative index
        // still throws.
        if (numcard >= cards[playerId].Length)
        {
            return null;
        }
        return cards[playerId][numcard];
    }

    /** Consulta quants targetes del jugador no es té bingo */
    private int GetNumPlayingCards(string playerId)
    {
        // Counts the cards that Card.isPlaying still reports as in play, that is, without a bingo.
        int playingcards = 0;
        for (int i = 0; i < cards[playerId].Length; i++)
        {
            if (cards[playerId][i].isPlaying())
            {
                playingcards++;
            }
        }
        return playingcards;
    }

    /** Mira quines boles han sortit fins el moment */
    public virtual IList<int> GetBallsCalled()
    {
        return BallsCalled;
    }

    /** Dona si es válida o no una bola */
    public virtual bool IsBallCalled(int ball)
    {
        return BallsCalled.Contains(ball);
    }

    /** Manda un missatge de xat a la sala corresponent. */
    public virtual void SendChatMessage(string playerId, string receiverId, string msg)
    {
        // The text passes through UtilsBingo.ModerateString before it is broadcast to receiverId.
        string filterMsg = UtilsBingo.ModerateString(msg);
        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildUserChatMessage(filterMsg),receiverId);
    }

    /** Manda un missatge de xat a la sala corresponent. */
    public virtual void SendChatSticker(string playerId, string receiverId, int sticker)
    {
        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildUserChatSticker(sticker), receiverId);
    }

    public virtual void RequestPrivateChat(string playerId, string receiverId)
    {

    }

    public virtual void ResponsePrivateChat(string playerId, string receiverId, bool wannachat)
    {

    }

    public virtual void LeavePrivateChat(string playerId, string receiverId)
    {

    }

    /** Consulta el guanyador de la última jugada */
    public virtual GameWinners GetLastWinners()
    {
        return _GameWinners;
    }

    /** Marca una cel·la com a marcada */
    public virtual void DaubCell(string playerId, int numcard, int cell)
    {
        // Marks the cell by position, then rechecks the ranking for that card. Setting
        // TutorialContinue lets a paused tutorial resume drawing on the next loop tick.
        cards[playerId][numcard].daubCell(cell);
        CheckCardPlayerRanking(playerId,numcard);
        TutorialContinue = true;
    }

    public virtual void DaubNumber(string playerId, int numcard, int number)
    {
        // The number must be on the card, because Card.daubNumber indexes with IndexOf, which
        // gives -1 for a missing number.
        cards[playerId][numcard].daubNumber(number);
        CheckCardPlayerRanking(playerId, numcard);
    }

    // Calls

    /** FI JOC del jugador */
    public virtual void LeaveRoom(string playerId)
    {
        Debug.Log("Leave Room");
        // Only the player count changes; the player's cards and ranking entry stay in place.
        numPlayers--;

    }

    /// <summary>
    /// Dispatches to the phase-specific call; Jackpot or any other type returns false without
    /// changing state.
    /// </summary>
    public bool Call(GameCallType callType, string playerId, int numcard)
    {
        switch (callType)
        {
            case GameCallType.Line:
                return CallLine(playerId, numcard);
                
            case GameCallType.DoubleLine:
                return CallDoubleLine(playerId, numcard);

            case GameCallType.Bingo:
                return CallBingo(playerId, numcard);

            case GameCallType.InstantBingo:
                return CallInstantBingo(playerId, numcard);
        }

        return false;
    }

    /** Retonar l'estat */
    public virtual GameState GetGameState()
    {
        return _GameState;
    }

    /** Comença una nova partida */
    protected virtual void StartNewGame()
    {
        // A jackpot won in the game just finished restarts the jackpot card counter. Otherwise the
        // counter carries over, so an unclaimed jackpot keeps growing with each purchase.
        if (_GameWinners.jackpot.Count > 0)
        {
            numCardsFromLastJackpot = 500;
        }

        _GameWinners = new GameWinners();
        // InitGameInfo sets the countdown and the ball budget, and InitBalls refills the pool.
        InitGameInfo();
        InitBalls();

        _GameState = GameState.Waiting;
        roomBroadcaster.BroadcastGameState(_GameState);
    }

    protected virtual bool CallLine(string playerId, int numcard)
    {
        Debug.Log("[BingoRoom] CallLine " + _GameState.ToString()+" "+BallsCalled);
        if (_GameState == GameState.ToLine || _GameState == GameState.Line )
        {
            // GetCard returns null for an out-of-range card number, so numcard must be valid here.
            if (GetCard(playerId, numcard).CheckFor(GameCallType.Line, BallsCalled))
            {
                cards[playerId][numcard].isLine = true;
                roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildLineChatMessage(playerId));
                _GameWinners.line.Add(playerId);
                if (playersInRoom.ContainsKey(playerId))
                {
                    playersInRoom[playerId].lines++;
                }
                _GameState = GameState.Line;
                roomBroadcaster.BroadcastGameState(_GameState, playerId);
                CancelInvoke("BallsCallOutLoop");
                CancelInvoke("ToDoubleLine");
                Invoke("ToDoubleLine", 5);
                TutorialContinue = true;
                return true;
            }
            
        }
        return false;
    }

    protected virtual bool CallDoubleLine(string playerId, int numcard)
    {
        if (_GameState == GameState.ToDoubleLine || _GameState == GameState.DoubleLine)
        {
            if (GetCard(playerId, numcard).CheckFor(GameCallType.DoubleLine, BallsCalled))
            {
                cards[playerId][numcard].isDoubleLine = true;
                roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildDoubleLineChatMessage(playerId));
                _GameWinners.doubleline.Add(playerId);
                if (playersInRoom.ContainsKey(playerId))
                {
                    playersInRoom[playerId].doubles++;
                }
                _GameState = GameState.DoubleLine;
                roomBroadcaster.BroadcastGameState(_GameState, playerId);
                CancelInvoke("BallsCallOutLoop");
                CancelInvoke("ToBingo");
                Invoke("ToBingo", 5);
                TutorialContinue = true;
                return true;
            }
        }   
        return false;
    }

    protected virtual bool CallBingo(string playerId, int numcard)
    {
        if (_GameState == GameState.ToBingo || _GameState == GameState.Bingo)
        {
            if (GetCard(playerId, numcard).CheckFor(GameCallType.Bingo, BallsCalled))
            {
                cards[playerId][numcard].isBingo = true;
                _GameWinners.bingo.Add(playerId);
                // The jackpot needs the bingo within the first calloutsjackpot balls, counted
                // inclusively: with calloutsjackpot 30, a bingo on the 30th ball qualifies and one
                // on the 31st does not.
                if (BallsCalled.Count <= roomProperties.calloutsjackpot)
                {
                    _GameWinners.jackpot.Add(playerId);
                }
                if (playersInRoom.ContainsKey(playerId))
                {
                    playersInRoom[playerId].bingos++;
                }
                _GameState = GameState.Bingo;
                roomBroadcaster.BroadcastGameState(_GameState, playerId);
                roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildBingoChatMessage(playerId));

                CancelInvoke("BallsCallOutLoop");
                CancelInvoke("EndGame");
                // The five-second delay before EndGame leaves room for more bingo claims while the
                // state is Bingo.
                Invoke("EndGame", 5);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike CallBingo, this checks and marks no card, considers no jackpot, changes no player
    /// counters and sends no chat message; it only updates the winner list and the state.
    /// </summary>
    protected virtual bool CallInstantBingo(string playerId, int numcard)
    {
        if (_GameState == GameState.ToBingo || _GameState == GameState.Bingo)
        {
            _GameWinners.bingo.Add(playerId);
            _GameState = GameState.Bingo;
            roomBroadcaster.BroadcastGameState(_GameState, playerId);
            CancelInvoke("BallsCallOutLoop");
            CancelInvoke("EndGame");
            Invoke("EndGame", 5);
            return true;
        }
        return false;
    }

    public virtual int GetCoinsReward(GameCallType callType)
    {
        switch (callType)
        {
            case GameCallType.Line:
                // The int cast applies to the per-card reward before the multiply, so any fraction
                // is dropped first: 2.7 per card with 10 cards gives 2 × 10 = 20.
                return (int) roomProperties.linepreward * numCards;

            case GameCallType.DoubleLine:
                return (int)roomProperties.doublelinepreward * numCards;

            case GameCallType.Bingo:
                return (int)roomProperties.bingopreward * numCards;

            case GameCallType.Jackpot:
                // The jackpot uses the cross-game card counter instead of this game's numCards.
                return (int)roomProperties.jackpotreward * numCardsFromLastJackpot;
            case GameCallType.InstantBingo:
                return (int)roomProperties.bingopreward * numCards;

        }

        return 0;
    }

    private void InitGameInfo()
    {
        numCards = 0;
        // The countdown is 15 seconds only when the room and the player controller are both online
        // and the player is not in the tutorial; otherwise it is 5 seconds.
        if (roomProperties.online && PlayerController.online && !Singleton<PlayerController>.Instance.Player.tutorial)
            secondsLeft = 15;
        else
            secondsLeft = 5;
        ballsLeft = roomProperties.callouts;
        // The tutorial caps the game at 15 draws, which stays within the 16-entry tutorial
        // sequence.
        if (Singleton<PlayerController>.Instance.Player.tutorial)
        {
            ballsLeft = 15;
        }
    }

    private void InitBalls()
    {
        BallsOnHype.Clear();
        // GetNumBalls is called on every iteration, and balls are numbered from 1.
        for (int i = 1; i <= GetNumBalls(); i++)
        {
            BallsOnHype.Add(i);
        }
        BallsCalled.Clear();
    }

    private void WaitToStartLoop()
    {
        // Because the counter is decremented before the test, a secondsLeft of 5 broadcasts 4, 3,
        // 2, 1 and 0, and the sixth tick moves to ToLine.
        secondsLeft--;
        if (secondsLeft < 0)
        {
            CancelInvoke("WaitToStartLoop");
            ToLine();
            return;
        }
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildSecondsLeft(secondsLeft));
    }

    private void BallsCallOutLoop()
    {
        // The loop keeps repeating after the budget runs out, so EndGame may be scheduled more
        // than once. EndGame cancels its own pending invokes, so only the first one runs.
        if (ballsLeft == 0)
        {
            Invoke("EndGame", 2f);
            return;
        }
        // In the tutorial a ball is drawn only while TutorialContinue is true; outside the
        // tutorial every tick draws.
        if (!Singleton<PlayerController>.Instance.Player.tutorial || (Singleton<PlayerController>.Instance.Player.tutorial && TutorialContinue))
        {
            ballsLeft--;
            IList<int> balls = NextBall();
            roomBroadcaster.BroadcastBallCallOut(balls);
            // While the drawn count is within calloutsjackpot, the remaining jackpot window is
            // shown instead: with calloutsjackpot 30 and 12 balls drawn, it broadcasts 18.
            if (BallsCalled.Count <= roomProperties.calloutsjackpot && !Singleton<PlayerController>.Instance.Player.tutorial)
            {
                roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildBallsLeftJackpot(roomProperties.calloutsjackpot - BallsCalled.Count));
            }
            else
            {
                roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildBallsLeft(ballsLeft));
            }
            if (Singleton<PlayerController>.Instance.Player.tutorial)
            {
                // The tutorial watches the local player's first card. It pauses drawing when the
                // newest ball is on that card, or when a line or double line can be called in the
                // matching phase.
                Card card = GetCard(Singleton<PlayerController>.Instance.Player.playerId, 0);
                if (card.hasNumber(balls[balls.Count-1]))
                {
                    TutorialContinue = false;
                }
                // The phase here is read from RoomController rather than from _GameState.
                if (Singleton<RoomController>.Instance.GetGameState() == GameState.ToLine && card.CheckFor(GameCallType.Line, BallsCalled))
                {
                    TutorialContinue = false;
                }
                if (Singleton<RoomController>.Instance.GetGameState() == GameState.ToDoubleLine && card.CheckFor(GameCallType.DoubleLine, BallsCalled))
                {
                    TutorialContinue = false;
                }
            }
        }
    }

    private IList<int> NextBall()
    {
        // Random.Range with int arguments excludes the upper bound, so the index stays inside the
        // pool; in the tutorial the drawn ball is then replaced by the scripted one.
        int index = UnityEngine.Random.Range(0, BallsOnHype.Count);
        int ball = BallsOnHype[index];
        if (Singleton<PlayerController>.Instance.Player.tutorial)
        {
            // GetNumBalls() minus the pool size equals the number of balls already drawn, so the
            // second draw reads tutorial[1].
            ball = tutorial[GetNumBalls() - BallsOnHype.Count];
        }
        // Removal is by value, and the live BallsCalled list is returned, so its last element is
        // the newest ball.
        BallsOnHype.Remove(ball);
        BallsCalled.Add(ball);
        return BallsCalled;
    }

    private void ToLine()
    {
        _GameState = GameState.ToLine;
        roomBroadcaster.BroadcastGameState(_GameState); // To ToLine
        // Rankings go back to 99 at each phase start because they are measured against the new
        // phase's target.
        ResetRankingPlayers();
        float baseCalledBallTime = roomProperties.timeCallouts;
        // Offline rooms adjust the draw interval by the player's speed setting: 0 adds 2 s, 1 adds
        // 1 s, 3 subtracts 1 s, 4 subtracts 2 s, and any other value leaves it unchanged. With
        // timeCallouts 4 and speed 0, a ball comes every 6 s.
        if (!roomProperties.online)
        {
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 0)
            {
                baseCalledBallTime += 2;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 1)
            {
                baseCalledBallTime += 1;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 3)
            {
                baseCalledBallTime -= 1;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 4)
            {
                baseCalledBallTime -= 2;
            }
        }
        // The first draw also waits one interval, and draws then repeat at that interval until a
        // call or EndGame cancels them.
        InvokeRepeating("BallsCallOutLoop", baseCalledBallTime, baseCalledBallTime);
    }

    private void ToDoubleLine()
    {
        // Line rewards are paid when the double-line phase starts, after the five-second claim
        // window.
        Singleton<RoomController>.Instance.RewardPlayerLines();
        _GameState = GameState.ToDoubleLine;
        roomBroadcaster.BroadcastGameState(_GameState); // To ToDoubleLine
        ResetRankingPlayers();
        float baseCalledBallTime = roomProperties.timeCallouts;
        // Same speed table as in ToLine, except that speeds 0 and 1 add 3 s and 1.5 s here.
        if (!roomProperties.online)
        {
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 0)
            {
                baseCalledBallTime += 3;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 1)
            {
                baseCalledBallTime += 1.5f;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 3)
            {
                baseCalledBallTime -= 1;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 4)
            {
                baseCalledBallTime -= 2;
            }
        }
        InvokeRepeating("BallsCallOutLoop", baseCalledBallTime, baseCalledBallTime);
    }

    private void ToBingo()
    {
        // Double-line rewards are paid when the bingo phase starts; the interval adjustment
        // matches ToLine.
        Singleton<RoomController>.Instance.RewardPlayerDoubleLines();
        _GameState = GameState.ToBingo;
        roomBroadcaster.BroadcastGameState(_GameState); // To ToBingo
        ResetRankingPlayers();
        float baseCalledBallTime = roomProperties.timeCallouts;
        if (!roomProperties.online)
        {
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 0)
            {
                baseCalledBallTime += 2;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 1)
            {
                baseCalledBallTime += 1;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 3)
            {
                baseCalledBallTime -= 1;
            }
            if (Singleton<PlayerController>.Instance.Player.offlineVelocity == 4)
            {
                baseCalledBallTime -= 2;
            }
        }
        InvokeRepeating("BallsCallOutLoop", baseCalledBallTime, baseCalledBallTime);
    }

    private void EndGame()
    {
        // Bingo rewards are paid first; then the countdown, the draw loop and any further EndGame
        // invokes are cancelled.
        Singleton<RoomController>.Instance.RewardPlayerBingos();
        CancelInvoke("WaitToStartLoop");
        CancelInvoke("BallsCallOutLoop");
        CancelInvoke("EndGame");

        _GameState = GameState.EndGame;
        roomBroadcaster.BroadcastGameState(_GameState);
        // In the tutorial no new game is scheduled, so the room stays in EndGame.
        if (!Singleton<PlayerController>.Instance.Player.tutorial)
        {
            Invoke("StartNewGame", 5f);
        }
    }

    private void ResetRankingPlayers()
    {
        // Building a new dictionary avoids writing into the one whose keys are being enumerated;
        // every known player goes back to 99, and the reset ranking is broadcast.
        Dictionary<string, int> newranking = new Dictionary<string, int>();
        foreach(string playerid in ranking.Keys)
        {
            newranking[playerid] = 99;
        }
        ranking = newranking;
        roomBroadcaster.BroadcastRanking(ranking);
    }

    /// <summary>
    /// Keeps the smallest cells-to-call count across all of the player's cards. It only ever lowers
    /// the stored value and broadcasts only when it drops.
    /// </summary>
    protected virtual void CheckAllCardsPlayerRanking(string playerId)
    {
        Card[] _cards = GetCards(playerId);
        bool changed = false;
        for (int i = 0; i < _cards.Length; i++)
        {
            Card card = _cards[i];
            int cells2call = CheckCardRanking(card);
            if (cells2call < ranking[playerId])
            {
                ranking[playerId] = cells2call;
                changed = true;
            }
        }
        if (changed)
        {
            roomBroadcaster.BroadcastRanking(ranking);
        }
    }

    public virtual void CheckCardPlayerRanking(string playerId, int numcard)
    {
        // Players who never bought cards have no ranking entry and are ignored.
        if (!ranking.ContainsKey(playerId))
        {
            return;
        }
        // A value of 99 means the rank was reset, so every card is rescanned rather than only the
        // one just daubed.
        if (ranking[playerId] == 99)
        {
            CheckAllCardsPlayerRanking(playerId);
            return;
        }
        Card card = GetCard(playerId,numcard);
        int cells2call = CheckCardRanking(card);
        // A single card can only lower the rank, so a rank held by another card is never raised
        // here.
        if (cells2call < ranking[playerId])
        {
            ranking[playerId] = cells2call;
            roomBroadcaster.BroadcastRanking(ranking);
        }
    }

    protected int CheckCardRanking(Card card)
    {
        // States outside the three calling phases, such as Waiting or EndGame, keep 99.
        int cells2call = 99;
        switch (GetGameState())
        {
            case GameState.ToLine:
            case GameState.Line:
                cells2call = card.Cells2Call(GameCallType.Line);
                break;
            case GameState.ToDoubleLine:
            case GameState.DoubleLine:
                cells2call = card.Cells2Call(GameCallType.DoubleLine);
                break;
            case GameState.ToBingo:
            case GameState.Bingo:
                cells2call = card.Cells2Call(GameCallType.Bingo);
                break;
        }
        return cells2call;
    }

    public virtual IList<PlayerInRoom> GetPlayersInRoom()
    {
        List<PlayerInRoom> players = new List<PlayerInRoom>(this.playersInRoom.Values);
        // Sort relies on PlayerInRoom's default comparer; List.Sort throws if PlayerInRoom has no
        // comparison.
        players.Sort();
        return players;
    }
}

/// <summary>
/// A card is a set of parallel per-cell lists indexed by cell position, each lenght long.
/// Subclasses decide what counts as a line, double line or bingo, and how many cells each one still
/// needs.
/// </summary>
public abstract class Card
{
    public int lenght;
    public IList<int> numbers;
    public IList<bool> isXpstars;
    public IList<bool> isCoins;
    public IList<bool> isTickets;
    public IList<bool> isChests;
    public IList<bool> isEnergy;
    public IList<bool> isKey;
    public IList<bool> isInstantBingo;
    /// <summary>
    /// Per-cell boost value; putInitialChests sets it to 1 on cells that get a chest.
    /// </summary>
    public IList<int> boostNumbers;
    protected IList<bool> isDaub;
    public IList<bool> isDisabled;
    public bool isLine;
    public bool isDoubleLine;
    public bool isBingo;

    public Card(int _lenght)
    {
        lenght = _lenght;

        // The lists are backed by fixed-size arrays, so Add or Remove on them throws, and cells
        // can only be changed by index.
        numbers = new int[lenght];
        isXpstars = new bool[lenght];
        isCoins = new bool[lenght];
        isTickets = new bool[lenght];
        isChests = new bool[lenght];
        isEnergy = new bool[lenght];
        isKey = new bool[lenght];
        isInstantBingo = new bool[lenght];
        isDaub = new bool[lenght];
        isDisabled = new bool[lenght];
        boostNumbers = new int[lenght];

        for (int i = 0; i < lenght; i++)
        {
            // -1 marks a cell with no number assigned yet; disableCell uses 0 instead.
            numbers[i] = -1;
            isXpstars[i] = false;
            isCoins[i] = false;
            isTickets[i] = false;
            isChests[i] = false;
            isEnergy[i] = false;
            isKey[i] = false;
            isInstantBingo[i] = false;
            isDaub[i] = false;
            isDisabled[i] = false;
            boostNumbers[i] = 0;
        }
        isLine = false;
        isDoubleLine = false;
        isBingo = false;
    }

    public abstract bool CheckForLine(IList<int> BallsCalled);
    public abstract bool CheckForDoubleLine(IList<int> BallsCalled);
    public abstract bool CheckForBingo(IList<int> BallsCalled);

    public bool hasFreeCell()
    {
        for (int i = 0; i < lenght; i++)
        {
            // A free cell is enabled, carries no bonus of any kind and is not yet daubed; the
            // first match returns early.
            if (!isDisabled[i] && !isXpstars[i] && !isCoins[i] && !isTickets[i] && !isChests[i] && !isEnergy[i] && !isKey[i] && !isInstantBingo[i] && !isDaub[i])
            {
                return true;
            }
        }
        return false;
    }

    public IList<int> getFreeCells()
    {
        IList<int> positions = new List<int>();
        for (int i = 0; i < lenght; i++)
        {
            if (!isDisabled[i] && !isXpstars[i] && !isCoins[i] && !isTickets[i] && !isChests[i] && !isEnergy[i] && !isKey[i] && !isInstantBingo[i] && !isDaub[i])
            {
                positions.Add(i);
            }
        }
        return positions;
    }

    public int getFreeCell()
    {
        IList<int> positions = getFreeCells();
        if (positions.Count == 0)
        {
            return -1;
        }
        // Picks uniformly among the free cells, or returns -1 when none remain.
        return positions[UnityEngine.Random.Range(0, positions.Count)];
    }

    public void putInitialChests(float prob)
    {
        IList<int> positions = getFreeCells();
        foreach (int pos in positions)
        {
            // Each free cell gets a chest independently: with prob 0.1 and 20 free cells, that is
            // about 2 chests on average. The free list is taken before the loop, so each cell is
            // considered once per call.
            if (prob >= UnityEngine.Random.value)
            {
                isChests[pos] = true;
                boostNumbers[pos] = 1;
            }
        }
    }

    public bool isPlaying()
    {
        return !isBingo;
    }

    public bool hasNumber(int number)
    {
        // IndexOf finds the first cell with that number, and a disabled cell reports false.
        return numbers.Contains(number) && !isDisabled[numbers.IndexOf(number)];
    }

    public void daubNumber(int number)
    {
        // The number must be on the card: IndexOf returns -1 for a missing number, and indexing
        // with -1 throws.
        isDaub[numbers.IndexOf(number)] = true;
    }

    public void daubCell(int cellpos)
    {
        isDaub[cellpos] = true;
    }

    public void disableCell(int cellpos)
    {
        // Disabling also sets the number to 0, so the cell no longer matches hasNumber or
        // daubNumber for its old value.
        isDisabled[cellpos] = true;
        numbers[cellpos] = 0;
    }

    public abstract int Cells2CallLine();
    public abstract int Cells2CallDoubleLine();
    public abstract int Cells2CallBingo();

    public bool CheckFor(GameCallType callType, IList<int> BallsCalled)
    {
        // If the subclass reports zero cells left to call, the call is accepted at once; otherwise
        // the subclass checks the card against the called balls. InstantBingo uses the bingo
        // rules.
        switch (callType)
        {
            case GameCallType.Line:
                if (Cells2CallLine() == 0)
                {
                    return true;
                }
                    
                return this.CheckForLine(BallsCalled);

            case GameCallType.DoubleLine:
                if (Cells2CallDoubleLine() == 0)
                {
                    return true;
                }
                return this.CheckForDoubleLine(BallsCalled);

            case GameCallType.Bingo:
                if (Cells2CallBingo() == 0)
                {
                    return true;
                }
                return this.CheckForBingo(BallsCalled);

            case GameCallType.InstantBingo:
                if (Cells2CallBingo() == 0)
                {
                    return true;
                }
                return this.CheckForBingo(BallsCalled);
        }
        return false;
    }

    public int Cells2Call(GameCallType callType)
    {
        switch (callType)
        {
            case GameCallType.Line:
                return this.Cells2CallLine();
                    
            case GameCallType.DoubleLine:
                return this.Cells2CallDoubleLine();

            case GameCallType.Bingo:
                return this.Cells2CallBingo();

            case GameCallType.InstantBingo:
                return this.Cells2CallBingo();
        }
        // The 99 returned for unhandled types matches the ranking's not-computed value.
        return 99;
    }
}
