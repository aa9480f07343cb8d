/*
 * Callbacks a room view implements to follow a room: properties, game state with a player id,
 * called balls, card updates, game info, chat messages and ranking.
 */
using System.Collections.Generic;

public interface IRoomReceiver
{
    void OnRoomProperties(RoomProperties _RoomProperties);

    void OnGameState(GameState gameState, string playerId);

    void OnBallCallOut(IList<int> numbers);

    void OnUpdateAllCards();

    void OnUpdateCard(int numcard);

    void OnGameInfo(CurrentGameInfo m_CurrentGameInfo);

    void OnGameChatMessage(ChatMessage message, string senderId);

    void OnRanking(Dictionary<string, int> ranking);
}
