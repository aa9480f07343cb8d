/*
 * Declares what a bingo room offers: setup from a broadcaster and room properties, players joining
 * and leaving by id, buying and daubing cards, claims through Call, and reads of called balls,
 * winners, game state, players and match id.
 */
using System.Collections.Generic;

public interface IBingoRoom
{
    void InitRoom(RoomBroadcaster _RoomBroadcaster, RoomProperties _RoomProperties);

    void JoinRoom(string playerId, int level, int bingos, int doubles, int lines);

    void NewLevel(int level);

    void LeaveRoom(string playerId);

    void BuyCards(string playerId, int ncards, bool noRepitNumbers);

    bool HasCards(string playerId);

    Card[] GetCards(string playerId);

    /// <summary>
    /// A card is picked by a player id plus an int card number, the same pair that DaubCell,
    /// DaubNumber, Call and CheckCardPlayerRanking take.
    /// </summary>
    Card GetCard(string playerId, int numcard);

    IList<int> GetBallsCalled();

    bool IsBallCalled(int ball);

    void DaubCell(string playerId, int numcard, int cell);

    void DaubNumber(string playerId, int numcard, int number);

    bool Call(GameCallType callType, string playerId, int numcard);

    int GetCoinsReward(GameCallType callType);

    GameWinners GetLastWinners();

    GameState GetGameState();

    void SendChatMessage(string playerId, string receiverId, string msg);

    void SendChatSticker(string playerId, string receiverId, int sticker);

    IList<PlayerInRoom> GetPlayersInRoom();

    void CheckCardPlayerRanking(string playerId, int numcard);

    string GetMatchId();

    void AddJackpot(int numcards);
}
