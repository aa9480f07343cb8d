/*
 * A contract for the multiplayer layer the game talks to. It covers connecting with a game version
 * and player id, and reconnecting when the version changes. It lists, joins or creates public and
 * private rooms, and handles player properties, levels and the master client role. It broadcasts
 * the round: state changes, prize calls, seconds left, the next ball with the called list, card
 * purchases and rankings. It carries room chat and private one-to-one chat. Players are named by
 * string ids, while GetMasterClientId returns an int.
 */
using System.Collections.Generic;

public interface IMultiplayerManager
{
    void Connect(string _GameVersion, string playerId);

    bool IsConnected();

    void Disconnect();

    void ReconnectOnGameVersionChange(string NewGameVersion);

    int GetCountOfPlayers();

    List<MultiplayerController.RoomInfo> GetRoomList();

    void FindFriends(string[] friendsToFind);

    void JoinOrCreateRoom(string roomName, int maxPlayers, bool isPrivate, int privateType);

    void SetRoomMaxPlayers(int maxPlayers);

    int GetRoomCountOfPlayers();

    bool IsInRoom();

    bool IsRoomInit();

    void CheckCustomRoomProperties();

    void LeaveRoom();

    void SendPlayerProperties(MultiplayerController.PlayerInfo playerInfo);

    List<MultiplayerController.PlayerInfo> GetOtherPlayers();

    IList<PlayerInRoom> GetPlayersInRoom(Dictionary<string, PlayerInRoom> playersInRoom);

    void ChangePlayerLevel(string playerId, int level);

    bool IsMasterClient();

    int GetMasterClientId();

    int GetPing();

    void SetMeLikeMaster(bool IAmAnAdmin);

    void PassMaster();

    void SetTotalCardsAndJackpot(int gameTotalCards, int jackpotTotalCards);

    void SendNewGameState(GameState _NewGameState, int gameNum);

    void SendGameStateCall(GameState _GameStateCall, string playerId, bool isJackpot);

    void SendSecondsLeft(int secondsLeft);

    void BuyCards(string playerId, int ncards);

    void SendNextBall(int ballsLeft, List<int> BallsOnHype, List<int> BallsCalled);

    void SendMyRanking(string playerId, int playerRanking);

    void SendChatMessage(string playerId, string msg);

    void SendChatSticker(string playerId, int sticker);

    void RequestPrivateChat(string playerId, string receiverId);

    void ResponsePrivateChat(string playerId, string receiverId, bool wannachat);

    void SendPrivateChatMessage(string playerId, string msg, string receiverId);

    void SendPrivateChatSticker(string playerId, int sticker, string receiverId);

    void LeavePrivateChat(string playerId, string receiverId);
}
