/*
 * Connects a Unity client to a Socket.IO game server and turns its events into calls on the
 * MultiplayerController singleton. InitSettings must run first because it builds the shared
 * SocketManager. Connect then opens the root socket and registers every server event handler. On
 * connect the client emits "authenticate", then "join" on success, and OnJoinedLobby records the
 * socket id that IsConnected later checks. Lobby, room, game, chat, ranking and friend events
 * rebuild local room and player state before notifying the controller, while Send methods emit
 * client actions. The isReconnect and focusStatus flags decide whether a disconnect triggers a new
 * Connect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using BestHTTP.SocketIO;
using static PlayerController;
using static MultiplayerController;

public class NodeManager :MonoBehaviour, IMultiplayerManager
{
    /// <summary>
    /// Set only by a "roomData" event and cleared by OnLeaveRoom; IsInRoom and IsRoomInit test it
    /// for emptiness.
    /// </summary>
    string RoomName = string.Empty;
    /// <summary>
    /// Players in the current room, keyed by PlayerId. Each "roomData" event replaces it, join and
    /// leave events add and remove entries, and OnLeaveRoom empties it.
    /// </summary>
    Dictionary<string, PlayerInfo> PlayersInfoDictionary = new Dictionary<string, PlayerInfo>();
    /// <summary>
    /// Socket id that completed both authenticate and join. IsConnected compares it with the live
    /// socket id, so a new socket counts as disconnected until it passes both steps again.
    /// </summary>
    string LastAuthenticatedSocketId = string.Empty;

    /// <summary>
    /// Server game state names, mapped to the GameState enum by CastGameState.
    /// </summary>
    private const string GAMESTATE_WAITING = "Waiting";
    private const string GAMESTATE_TOLINE = "ToLine";
    private const string GAMESTATE_LINE = "Line";
    private const string GAMESTATE_TODOUBLELINE = "ToDoubleLine";
    private const string GAMESTATE_DOUBLELINE = "DoubleLine";
    private const string GAMESTATE_TOBINGO = "ToBingo";
    private const string GAMESTATE_BINGO = "Bingo";
    private const string GAMESTATE_ENDGAME = "EndGame";

    /// <summary>
    /// Rebuilt from scratch on every "lobbyData" event, so callers of GetRoomList keep the list
    /// they were given while a later update builds a new one.
    /// </summary>
    List<RoomInfo> RoomList = new List<RoomInfo>();
    /// <summary>
    /// Lets OnDisconnected run Connect once; OnDisconnected clears it, and Disconnect and
    /// ReconnectOnGameVersionChange also change it.
    /// </summary>
    bool isReconnect = true;
    /// <summary>
    /// Latest value from OnApplicationFocus; while false, OnDisconnected does not reconnect.
    /// </summary>
    bool focusStatus = true;
    /// <summary>
    /// Set by OnNewGameState and reset to JoiningRoom by OnLeaveRoom.
    /// </summary>
    GameState LastGameState;

    /// <summary>
    /// Maps a server state name to GameState with exact, case-sensitive matching, for example
    /// "ToBingo" to GameState.ToBingo.
    /// </summary>
    private GameState CastGameState(string gameStateString) {
        switch (gameStateString) {
            case GAMESTATE_WAITING: return GameState.Waiting;
            case GAMESTATE_TOLINE: return GameState.ToLine;
            case GAMESTATE_LINE: return GameState.Line;
            case GAMESTATE_TODOUBLELINE: return GameState.ToDoubleLine;
            case GAMESTATE_DOUBLELINE: return GameState.DoubleLine;
            case GAMESTATE_TOBINGO: return GameState.ToBingo;
            case GAMESTATE_BINGO: return GameState.Bingo;
            case GAMESTATE_ENDGAME: return GameState.EndGame;
        }
        // Any unknown or null name, such as "bingo" in lower case, falls back to Waiting and is
        // not reported as an error.
        return GameState.Waiting;
    }

    private static string uri01 = "http://www.play-node-a.example/mps01/";
    private static string uri01secure = "https://www.play-node-a.example/mps01/";
    private static string uri02 = "http://play-node-b.example/mps01/";
    private static string uri03 = "http://play-node-c.example/mps01/";
    private static string uri03secure = "https://play-node-c.example/mps01/";
    private static string uritestfail = "https://play-node-d.example/mps01/";
    private static string GameVersion = "";
    private static string LastPlayerId = "";
    /// <summary>
    /// Static, so every NodeManager instance shares one manager and one root socket.
    /// </summary>
    private static SocketManager Manager;
    private static Socket root;


    /// <summary>
    /// Must run before Connect, which calls Manager.GetSocket. The timeout is given in
    /// milliseconds, for example 5000 gives a five-second limit.
    /// </summary>
    public static void InitSettings(string serverAddress, int timeout, bool IsV3)
    {
        Debug.Log("[NODE] InitSettings " + serverAddress);
    
        Manager = new SocketManager(new Uri(serverAddress));
        // The library's own reconnection is off; reconnects happen only through OnDisconnected and
        // DisconnectAndReconnect.
        Manager.Options.Reconnection = false;
        Manager.Options.Timeout = TimeSpan.FromMilliseconds(timeout);

        // Protocol defaults to Socket.IO v2 and switches to v3 only when IsV3 is true.
        Manager.Options.ServerVersion = SupportedSocketIOVersions.v2;
        if (IsV3)
        {
            Manager.Options.ServerVersion = SupportedSocketIOVersions.v3; 
        }
    }

    /// <summary>
    /// Stores the version and player id in static fields that the later authenticate and join emits
    /// read.
    /// </summary>
    public void Connect(string _GameVersion, string playerId)
    {
        GameVersion = _GameVersion;
        LastPlayerId = playerId;
        Connect();
    }
    
    /// <summary>
    /// A closed or missing socket gets a new root socket with all handlers and is then opened. An
    /// open socket that has not finished the handshake is only re-authenticated.
    /// </summary>
    private void Connect()
    {
        Debug.Log("[NODE] Connect ");
        if (root == null || !root.IsOpen)
        {
            root = Manager.GetSocket("/");

            root.On(SocketIOEventTypes.Connect, OnConnected);
            root.On(SocketIOEventTypes.Disconnect, OnDisconnected);
            root.On(SocketIOEventTypes.Error, OnServerError);
            root.On("lobbyData", OnRoomListUpdate);
            root.On("roomData", OnRoomDataUpdate);
            root.On("playerJoinedRoom", OnPlayerJoinedRoom);
            root.On("playerLeavedRoom", OnPlayerLeavedRoom);
            root.On("changePlayerLevel", OnChangePlayerLevel);
            root.On("newGameState", OnNewGameState);
            root.On("totalCardsAndJackpot", OnTotalCardsAndJackpot);
            root.On("gameWinners", OnGameWinners);
            root.On("secondsLeft", OnSecondsLeft);
            root.On("nextBall", OnNextBall);
            root.On("chatMessage", OnChatMessage);
            root.On("chatSticker", OnChatSticker);
            root.On("ranking", OnRanking);
            root.On("friends", OnUpdatedFriendList);

            // Handlers are attached before Open so the Connect event cannot be missed.
            Manager.Open();
        }
        else
        {
            Debug.Log("[NODE] Already Connected " + root.Id);
            // Skips authentication when this socket id already passed join.
            if (!root.Id.Equals(LastAuthenticatedSocketId))
            {
                root.Emit("authenticate", OnAuthenticated, new object[] { LastPlayerId, "YOUR_AUTH_SECRET" });
            }
            else
            {
                Debug.Log("[NODE] Already Authenticated " + root.Id);
            }
        }
    }

    /// <summary>
    /// Logs the error if the first argument is a library Error, reports a connection failure to the
    /// controller, and then restarts the connection cycle.
    /// </summary>
    private void OnServerError(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnServerError " + socket.Id);
        // The "as" cast gives null for any other argument type, and the null check only skips
        // logging.
        Error error = args[0] as Error;
        
        if (error != null)
        {
            Debug.Log("[NODE Error] " + error.Code.ToString() + ": " + error.Message);
        }
        Singleton<MultiplayerController>.Instance.OnConnectionFail();
        DisconnectAndReconnect();
    }

    /// <summary>
    /// First step of the handshake; OnAuthenticated handles the acknowledgement.
    /// </summary>
    private void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnConnected " + LastPlayerId + " " + socket.Id);        
        root.Emit("authenticate", OnAuthenticated, new object[] { LastPlayerId, "YOUR_AUTH_SECRET" });
    }

    /// <summary>
    /// An empty or missing first acknowledgement argument means success and moves on to "join". Any
    /// other string is only logged, so the socket stays unauthenticated.
    /// </summary>
    private void OnAuthenticated(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnAuthenticated " + socket.Id);
        // The first argument is cast to string, so the server must send an error message as text.
        string ERROR = (args != null && args.Length > 0) ? (string)args[0] : string.Empty;
        if (string.IsNullOrEmpty(ERROR))
        {
            root.Emit("join", OnJoinedLobby, new object[] { GameVersion, LastPlayerId });
        }
        else
        {
            Debug.Log("[NODE] OnAuthenticated ERROR " + ERROR);
        }
    }

    /// <summary>
    /// Completes the handshake. Only here is the socket id recorded and the controller told it is
    /// connected.
    /// </summary>
    private void OnJoinedLobby(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnJoinedLobby " + socket.Id);
        string ERROR = (args != null && args.Length > 0) ? (string)args[0] : string.Empty;
        if (string.IsNullOrEmpty(ERROR))
        {
            // Saving the id here makes IsConnected return true for this socket.
            LastAuthenticatedSocketId = socket.Id;
            Singleton<MultiplayerController>.Instance.OnConnected();
        }
        else
        {
            Debug.Log("[NODE] OnJoinedLobby ERROR "+ERROR);
        }
    }

    /// <summary>
    /// True only when the socket exists, is open, and its id matches the one stored by
    /// OnJoinedLobby.
    /// </summary>
    public bool IsConnected() 
    { 
        if (root != null)
        {
            if (root.IsOpen)
            {
                if (root.Id.Equals(LastAuthenticatedSocketId))
                {
                    return true;
                }
            }
            
        }
        return false;
    }

    int CountOfPlayers = 0;
    /// <summary>
    /// Returns the last lobby player total, or 0 while not connected.
    /// </summary>
    public int GetCountOfPlayers()
    {
        if (!IsConnected())
        {
            return 0;
        }
        return CountOfPlayers;
    }

    public List<RoomInfo> GetRoomList() { return RoomList; }

    /// <summary>
    /// Handles "lobbyData". It reads the server-wide player count and builds a new room list from
    /// the "rooms" array, then notifies the controller.
    /// </summary>
    private void OnRoomListUpdate(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        // JSON numbers arrive as double, so each one is unboxed as double before the integer
        // casts.
        double TotalPlayers = (double)Arg["totalPlayers"];
        double numUpdate = (double)Arg["numUpdate"];
        Debug.Log("[NODE] Update: "+ numUpdate+ " TotalPlayers: " + TotalPlayers + " "+socket.Id);
        CountOfPlayers = (int)TotalPlayers;
        // A new list is made instead of clearing the old one, so lists handed out earlier stay
        // unchanged.
        RoomList = new List<RoomInfo>();
        foreach (object o in Arg["rooms"] as List<object>)
        { 
            Dictionary<string, object> r = o as Dictionary<string, object>;
            string roomName = (string)r["roomName"];
            double numPlayers = (double)r["numPlayers"];
            double maxPlayers = (double)r["maxPlayers"];
            double jackpot = (double)r["jackpot"];

            string gameStateString = (string)r["gameState"];
            GameState gameState = CastGameState(gameStateString);

            // Casts truncate, so a jackpot of 1500.0 becomes 1500 and maxPlayers must fit in a
            // byte (0–255).
            RoomList.Add(new RoomInfo(roomName, (int)numPlayers, (byte)maxPlayers, (int)jackpot, gameState));
        }

        Singleton<MultiplayerController>.Instance.OnReceivedRoomListUpdate();
    }

    /// <summary>
    /// Handles "roomData". It sets the room name and rebuilds the player map, then passes the same
    /// payload to the game state, card count and winner handlers. The payload must therefore hold
    /// all of their keys.
    /// </summary>
    private void OnRoomDataUpdate(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        RoomName = (string)Arg["roomName"];

        // Replaced rather than cleared, so players not in this snapshot drop out. A duplicate
        // PlayerId keeps the last entry.
        PlayersInfoDictionary = new Dictionary<string, PlayerInfo>();
        
        foreach (object o in Arg["playersInfo"] as List<object>)
        {
            PlayerInfo p = new PlayerInfo(o as Dictionary<string, object>);
            PlayersInfoDictionary[p.PlayerId] = p;
        }

        OnNewGameState(socket, packet, args);
        OnTotalCardsAndJackpot(socket, packet, args);
        OnGameWinners(socket, packet, args);
    }

    /// <summary>
    /// Only the name and privacy settings are sent. Room state itself arrives later through
    /// "roomData".
    /// </summary>
    public void JoinOrCreateRoom(string roomName, int maxPlayers, bool isPrivate, int privateType)
    {
        Debug.Log("[NODE] JoinOrCreateRoom roomName:" + roomName);

        root.Emit("joinOrCreateRoom", OnJoinedRoom, new object[] { roomName, isPrivate, privateType });
    }

    /// <summary>
    /// Same empty-means-success rule as the handshake. Either outcome is forwarded to the
    /// controller.
    /// </summary>
    private void OnJoinedRoom(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnJoinedRoom  Socket:" +socket.Id);
        string ERROR = (args != null && args.Length > 0) ? (string)args[0] : string.Empty;
        if (string.IsNullOrEmpty(ERROR))
        {
            Singleton<MultiplayerController>.Instance.OnJoinedRoom();
        }
        else
        {
            Debug.Log("[NODE] OnJoinedRoom  ERROR:" + ERROR);
            Singleton<MultiplayerController>.Instance.OnJoinedRoomFailed();
        }
    }

    public void SetRoomMaxPlayers(int maxPlayers) 
    {

    }
    /// <summary>
    /// Counts players in the map, which includes anyone the server listed in "playersInfo".
    /// </summary>
    public int GetRoomCountOfPlayers() { return PlayersInfoDictionary.Count; }

    public void SendPlayerProperties(PlayerInfo playerInfo)
    {
        root.Emit("playerProperties", new object[] {playerInfo.ToDictionary() });
    }

    public List<PlayerInfo> GetOtherPlayers()
    {        
        // Returns a copy, so callers cannot change the internal map through the list.
        return new List<PlayerInfo>(PlayersInfoDictionary.Values);
    }

    public bool IsMasterClient() { return false; }
    public int GetMasterClientId() { return -1; }
    public int GetPing() { return 0; }
    /// <summary>
    /// Depends only on the name from "roomData", not on the join acknowledgement.
    /// </summary>
    public bool IsInRoom() { return !string.IsNullOrEmpty(RoomName); }
    public void OnNewGameNum(double newgameNum)
    {
        Singleton<MultiplayerController>.Instance.OnNewGameNum((int)newgameNum);
    }
    /// <summary>
    /// Called for "newGameState" events and from OnRoomDataUpdate. "playerId" and "gameNum" are
    /// optional, and a missing playerId is passed on as an empty string.
    /// </summary>
    public void OnNewGameState(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;
        string gameStateString = (string)Arg["gameState"];
        GameState gameState = CastGameState(gameStateString);

        string playerId = string.Empty;
        // A missing playerId stays empty instead of throwing a KeyNotFoundException.
        if (Arg.ContainsKey("playerId"))
        {
            playerId = (string)Arg["playerId"];
        }

        
        
        if (Arg.ContainsKey("gameNum"))
        {
            OnNewGameNum((double)Arg["gameNum"]);            
        }

        // The state is stored before the controller is notified, so handlers that run during the
        // notification see the new value.
        LastGameState = gameState;
        Singleton<MultiplayerController>.Instance.OnNewGameState(gameState, playerId);
        Singleton<MultiplayerController>.Instance.MasterDidSomething();
    }

    /// <summary>
    /// Both counts are required keys. They are sent to the controller as truncated ints, jackpot
    /// cards first.
    /// </summary>
    public void OnTotalCardsAndJackpot(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;
        double iJackpotTotalCards = (double)Arg["jackpotTotalCards"];
        Singleton<MultiplayerController>.Instance.OnJackpotCardsUpdate((int)iJackpotTotalCards);
        double iGameTotalCards = (double)Arg["gameTotalCards"];
        Singleton<MultiplayerController>.Instance.OnNumCardsUpdate((int)iGameTotalCards);
        Singleton<MultiplayerController>.Instance.MasterDidSomething();
    }

    /// <summary>
    /// Each winner category is optional. Only categories present in "gameWinners" reach their
    /// controller callback, in the order lines, doubles, bingos, jackpots.
    /// </summary>
    public void OnGameWinners(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;
        Dictionary<string, object> Winners = Arg["gameWinners"] as Dictionary<string, object>;

        if (Winners.ContainsKey("lines"))
        {
            List<string> ls = ToStringList(Winners["lines"] as List<object>);
            if (ls != null)
            {
                Singleton<MultiplayerController>.Instance.OnGameWinnerLine(ls);
            }
        }

        if (Winners.ContainsKey("doubles"))
        {
            List<string> ls = ToStringList(Winners["doubles"] as List<object>);
            if (ls != null)
            {
                Singleton<MultiplayerController>.Instance.OnGameWinnerDouble(ls);
            }
        }

        if (Winners.ContainsKey("bingos"))
        {
            List<string> ls = ToStringList(Winners["bingos"] as List<object>);
            if (ls != null)
            {
                Singleton<MultiplayerController>.Instance.OnGameWinnerBingo(ls);
            }
        }

        if (Winners.ContainsKey("jackpots"))
        {
            List<string> ls = ToStringList(Winners["jackpots"] as List<object>);
            if (ls != null)
            {
                Singleton<MultiplayerController>.Instance.OnGameWinnerJackopt(ls);
            }
        }

        Singleton<MultiplayerController>.Instance.MasterDidSomething();
    }

    /// <summary>
    /// Expects every element to be a string, because the foreach casts each item to string and any
    /// other type throws InvalidCastException.
    /// </summary>
    private List<string> ToStringList(List<object> objectList)
    {
        List<string> stringList = new List<string>();
        foreach (string o in objectList)
        {
            stringList.Add(o);
        }
        return stringList;
    }
    public void CheckCustomRoomProperties() { }
    /// <summary>
    /// Adds or replaces the player under their id and then tells the controller.
    /// </summary>
    public void OnPlayerJoinedRoom(Socket socket, Packet packet, params object[] args)
    {

        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        PlayerInfo info = new PlayerInfo(Arg["playerInfo"] as Dictionary<string, object>);

        // The indexer overwrites, so a repeated join for the same id updates the entry instead of
        // throwing.
        PlayersInfoDictionary[info.PlayerId] = info;
        Singleton<MultiplayerController>.Instance.OnPlayerConnected(info);
    }

    /// <summary>
    /// Remove does nothing for an unknown id, but the controller is still notified.
    /// </summary>
    public void OnPlayerLeavedRoom(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        string playerToLeaveId = (string)Arg["playerId"];
        PlayersInfoDictionary.Remove(playerToLeaveId);
        Singleton<MultiplayerController>.Instance.OnPlayerDisconnected(playerToLeaveId);
    }

    public void ChangePlayerLevel(string playerId, int level)
    {
        root.Emit("changePlayerLevel", new object[] { playerId, level });
    }

    /// <summary>
    /// The server echo of the local player's own change is ignored. Other players must already be
    /// in the map, because the indexer throws for an unknown id.
    /// </summary>
    private void OnChangePlayerLevel(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;
        string playerId = (string)Arg["playerId"];
        double level = (double)Arg["level"];

        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {            
            PlayersInfoDictionary[playerId].Level = (int)level;
            Singleton<MultiplayerController>.Instance.OnChangedPlayerLevel(playerId, (int)level);
        }
    }


    public void SendNewGameState(GameState _NewGameState, int gameNum)
    {
    }
    /// <summary>
    /// Emits a call only for Line, DoubleLine and Bingo. Any other state sends nothing. The
    /// acknowledgement is only logged.
    /// </summary>
    public void SendGameStateCall(GameState _GameStateCall, string playerId, bool isJackpot)
    {
        if (_GameStateCall == GameState.Line)
        {
            root.Emit("callLine", (socket, packet, args) => { Debug.Log("[Node] OnCalledLine"); });
        }
        else if (_GameStateCall == GameState.DoubleLine)
        {
            root.Emit("callDouble", (socket, packet, args) => { Debug.Log("[Node] OnCalledDouble"); });
        }
        else if (_GameStateCall == GameState.Bingo)
        {
            root.Emit("callBingo", (socket, packet, args) => { Debug.Log("[Node] OnCalledBingo"); });
        }
    }       

    public void SendSecondsLeft(int secondsLeft)
    {

    }

    /// <summary>
    /// Forwards the server countdown to the controller, truncating the double to an int.
    /// </summary>
    private void OnSecondsLeft(Socket socket, Packet packet, object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        double secondsLeft = (double)Arg["secondsLeft"];
        Debug.Log("[Node] OnSecondsLeft: "+ secondsLeft);
        Singleton<MultiplayerController>.Instance.OnSecondsLeft((int)secondsLeft);
    }

    /// <summary>
    /// Only the card count is sent; the server links the purchase to the authenticated socket.
    /// </summary>
    public void BuyCards(string playerId, int ncards) 
    {
        root.Emit("buyCards", new object[] { ncards });
    }
    public void SendNextBall(int ballsLeft, List<int> BallsOnHype, List<int> BallsCalled)
    {
    }
    /// <summary>
    /// Converts both ball arrays from doubles to ints. It updates the game number first when
    /// present, then sends the new draw to the controller.
    /// </summary>
    private void OnNextBall(Socket socket, Packet packet, object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        double iBallsLeft = (double)Arg["ballsLeft"];

        List<object> lBallsOnHype = Arg["ballsOnHype"] as List<object>;
        List<object> lBallsCalled = Arg["ballsCalled"] as List<object>;

        List<int> ballsOnHypeNum = new List<int>();
        // The foreach casts each element to double, so every ball must be numeric; for example
        // 42.0 becomes 42.
        foreach (double d in lBallsOnHype)
        {
            ballsOnHypeNum.Add((int)d);
        }

        List<int> ballsCalledNum = new List<int>();
        foreach (double d in lBallsCalled)
        {
            ballsCalledNum.Add((int)d);
        }

        // The game number is applied before OnNextBall so the controller sees it with this ball.
        if (Arg.ContainsKey("gameNum"))
        {
            OnNewGameNum((double)Arg["gameNum"]);
        }

        Singleton<MultiplayerController>.Instance.OnNextBall((int)iBallsLeft, ballsOnHypeNum.ToArray(), ballsCalledNum.ToArray());
    }

    private void OnRequestPrivateChat(string playerId)
    {
        Singleton<MultiplayerController>.Instance.OnRequestPrivateChat(playerId);
    }

    private void OnResponsePrivateChat(string playerId, bool wannachat)
    {
        Singleton<MultiplayerController>.Instance.OnResponsePrivateChat(playerId, wannachat);

    }

    /// <summary>
    /// Only the text is sent; the sender comes from the socket's authentication on the server side.
    /// </summary>
    public void SendChatMessage(string playerId, string msg)
    {
        root.Emit("sendChatMessage", (socket, packet, args) => { Debug.Log("[Node] SendChatMessage"); }, new object[] { msg });
    }

    /// <summary>
    /// Public chat from the server. The sender id and text are logged and passed to the controller.
    /// </summary>
    private void OnChatMessage(Socket socket, Packet packet, object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        string playerId = (string)Arg["playerId"];
        string message = (string)Arg["message"];
        // The timestamp is converted to UTC before logging.
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + " [CHAT] " + playerId + " : " + message);

        Singleton<MultiplayerController>.Instance.OnChatMessage(playerId, message);
    }

    private void OnPrivateChatMessage(string playerId, string msg)
    {
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + "[CHAT Private] " + playerId + " : " + msg);
        Singleton<MultiplayerController>.Instance.OnPrivateChatMessage(playerId, msg);
    }


    public void SendChatSticker(string playerId, int sticker)
    {
        root.Emit("sendChatSticker", (socket, packet, args) => { Debug.Log("[Node] SendChatSticker"); }, new object[] { sticker });
    }

    /// <summary>
    /// Sticker ids arrive as double and are truncated to int before reaching the controller.
    /// </summary>
    private void OnChatSticker(Socket socket, Packet packet, object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        string playerId = (string)Arg["playerId"];
        double sticker = (double)Arg["sticker"];
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + " [CHAT STICKER] " + playerId + " : " + sticker.ToString());

        Singleton<MultiplayerController>.Instance.OnChatSticker(playerId, (int)sticker);
    }

    private void OnPrivateChatSticker(string playerId, int sticker)
    {
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + "[CHAT STICKER Private] " + playerId + " : " + sticker);
        Singleton<MultiplayerController>.Instance.OnPrivateChatSticker(playerId, sticker);
    }

    private void OnLeavePrivateChat(string playerId)
    {
        Singleton<MultiplayerController>.Instance.OnLeavePrivateChat(playerId);
    }

    /// <summary>
    /// Same test as IsInRoom.
    /// </summary>
    public bool IsRoomInit() { return !string.IsNullOrEmpty(RoomName); }

    /// <summary>
    /// The private chat emits send only the receiver and payload. Their acknowledgements are only
    /// logged.
    /// </summary>
    public void RequestPrivateChat(string playerId, string receiverId)
    {
        root.Emit("requestPrivateChat", (socket, packet, args) => { Debug.Log("[Node] RequestPrivateChat"); }, new object[] { receiverId });
    }

    public void ResponsePrivateChat(string playerId, string receiverId, bool wannachat)
    {
        root.Emit("responsePrivateChat", (socket, packet, args) => { Debug.Log("[Node] ResponsePrivateChat"); }, new object[] { receiverId, wannachat });
    }

    public void SendPrivateChatMessage(string playerId, string msg, string receiverId)
    {
        root.Emit("sendPrivateChatMessage", (socket, packet, args) => { Debug.Log("[Node] SendPrivateChatMessage"); }, new object[] { msg, receiverId });
    }

    public void SendPrivateChatSticker(string playerId, int sticker, string receiverId)
    {
        root.Emit("sendPrivateChatSticker", (socket, packet, args) => { Debug.Log("[Node] SendPrivateChatSticker"); }, new object[] { sticker, receiverId });
    }

    public void LeavePrivateChat(string playerId, string receiverId)
    {
        root.Emit("leavePrivateChat", (socket, packet, args) => { Debug.Log("[Node] LeavePrivateChat"); }, new object[] { receiverId });
    }

    /// <summary>
    /// Local room state is cleared only in the acknowledgement callback, not when the request is
    /// sent.
    /// </summary>
    public void LeaveRoom()
    {
        root.Emit("leaveRoom", OnLeaveRoom);
    }

    /// <summary>
    /// Resets the room name, the player map and the stored state. After this, IsInRoom is false and
    /// GetRoomCountOfPlayers returns 0.
    /// </summary>
    private void OnLeaveRoom(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[Node] OnLeaveRoom" );
        RoomName = String.Empty;
        PlayersInfoDictionary = new Dictionary<string, PlayerInfo>();
        LastGameState = GameState.JoiningRoom;
    }

    /// <summary>
    /// Clears isReconnect after disconnecting the socket and closes the manager. Connect afterwards
    /// opens the manager again through GetSocket and Open.
    /// </summary>
    public void Disconnect()
    {
        Debug.Log("[NODE] Disconnect");
        if (root != null)
        {
            root.Disconnect();
        }
        isReconnect = false;
        Manager.Close();
    }
    /// <summary>
    /// If the client is authenticated, it sets the flag and disconnects so OnDisconnected can
    /// reconnect. Otherwise it calls Connect directly.
    /// </summary>
    private void DisconnectAndReconnect()
    {
        
        if (IsConnected())
        {
            isReconnect = true;
            Disconnect();
        }
        else
        {
            Connect();
        }
    }

    /// <summary>
    /// Reconnects at most once per flag set: the flag is cleared before Connect, and nothing
    /// happens while the app lacks focus.
    /// </summary>
    private void OnDisconnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("[NODE] OnDisconnected " + socket.Id);
        
        if (focusStatus && isReconnect)
        {
            isReconnect = false;
            Connect();
        }
        
    }

    public void SetTotalCardsAndJackpot(int gameTotalCards, int jackpotTotalCards) { }

    /// <summary>
    /// Reconnects only if the client is connected and the version really changed. The new version
    /// is stored before disconnecting so the next join sends it.
    /// </summary>
    public void ReconnectOnGameVersionChange(string NewGameVersion) {
        Debug.Log("[NODE] ReconnectOnGameVersionChange " + NewGameVersion);
        isReconnect = false;
        if (IsConnected() && !NewGameVersion.Equals(GameVersion))
        {
            
            GameVersion = NewGameVersion;
            Disconnect();
            // Set after Disconnect because Disconnect clears it; a disconnect event handled after
            // this finds it true.
            isReconnect = true;
        }

    }

    /// <summary>
    /// Unity calls this when the application gains or loses focus. The value controls the reconnect
    /// in OnDisconnected.
    /// </summary>
    private void OnApplicationFocus(bool _focusStatus)
    {
        focusStatus = _focusStatus;
    }


    /// <summary>
    /// Only the ranking value is sent; the playerId parameter is not part of the payload.
    /// </summary>
    public void SendMyRanking(string playerId, int playerRanking)
    {
        root.Emit("sendMyRanking", (socket, packet, args) => { Debug.Log("[Node] SendMyRanking"); }, new object[] {  playerRanking });
    }

    /// <summary>
    /// Forwards another player's ranking, truncated to an int, to the controller.
    /// </summary>
    private void OnRanking(Socket socket, Packet packet, object[] args)
    {
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;
        string playerId = (string)Arg["playerId"];
        double ranking = (double)Arg["ranking"];
        Singleton<MultiplayerController>.Instance.OnRanking(playerId,(int) ranking);
    }


    public void SetMeLikeMaster(bool IAmAnAdmin) { }
    public void PassMaster() { }

    /// <summary>
    /// Copies the dictionary values and sorts them with PlayerInRoom's own comparison. The caller's
    /// dictionary is left unchanged.
    /// </summary>
    public IList<PlayerInRoom> GetPlayersInRoom(Dictionary<string, PlayerInRoom> playersInRoom)
    {
        List<PlayerInRoom> PlayersInRoomList = new List<PlayerInRoom>(playersInRoom.Values);
        PlayersInRoomList.Sort();
        return PlayersInRoomList;
    }

    /// <summary>
    /// Asks the server for friend status. The answer comes back as a "friends" event, not through
    /// the acknowledgement.
    /// </summary>
    public void FindFriends(string[] friendsToFind)
    {
        Debug.Log("[NODE] FindFriends " + friendsToFind.Length+ " "+Player.Array2String(friendsToFind));
        // With no names, or without an authenticated socket, the controller is notified at once
        // with its current list and nothing is sent.
        if (friendsToFind.Length == 0 || !IsConnected())
        {
            Singleton<MultiplayerController>.Instance.OnUpdatedFriendList();
            return;
        }
        
        root.Emit("findFriends", (socket, packet, args) => { Debug.Log("[Node] FindFriends"); }, new object[] { new List<string>(friendsToFind) });
        
    }

    /// <summary>
    /// Replaces the controller's friend list with the server's array and then notifies the
    /// controller.
    /// </summary>
    public void OnUpdatedFriendList(Socket socket, Packet packet, object[] args)
    {
        Debug.Log("[NODE] OnUpdatedFriendList ");
        Dictionary<string, object> Arg = args[0] as Dictionary<string, object>;

        List<object> friends = Arg["friends"] as List<object>;
        // The list is cleared before it is refilled, so friends missing from the reply are
        // dropped.
        Singleton<MultiplayerController>.Instance.friends.Clear();
        foreach (object f in friends)
        {
            FriendInfo fi = new FriendInfo(f as Dictionary<string, object>);
            Singleton<MultiplayerController>.Instance.friends.Add(fi);
        }
        Singleton<MultiplayerController>.Instance.OnUpdatedFriendList();
    }

}
