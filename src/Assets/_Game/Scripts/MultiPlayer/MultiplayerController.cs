/*
 * Runs the client side of an online bingo room. It builds the network manager from room-group
 * settings, connects, joins or creates a room, and turns network callbacks into game-state changes
 * that it passes to a RoomBroadcaster. The client the manager reports as master runs the
 * countdown, draws balls and advances states by sending them through the manager. Every client
 * reacts in the On* callbacks, which update the shared fields and schedule the next step with
 * Unity Invoke timers named by method. A five-second watcher lets a non-master take over when the
 * master seems gone, slow or idle. Init or Connect must create the manager, InitRoom must supply
 * the broadcaster and room properties before JoinRoom, and OnJoinedRoom starts the watcher.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PlayFab;

public class MultiplayerController : Singleton<MultiplayerController> {


    /// <summary>
    /// Built in Connect from the online version followed by the room group suffix, and reused for
    /// every reconnect the watcher makes.
    /// </summary>
    static string GameVersion = "";
    /// <summary>
    /// Static, so one room list is shared by every instance; keyed by room name and rebuilt whole
    /// by OnReceivedRoomListUpdate.
    /// </summary>
    static Dictionary<string, RoomInfo> roomsInfo = new Dictionary<string, RoomInfo>();
    /// <summary>
    /// Extra milliseconds of master latency a non-master accepts before taking over: with
    /// masterPing 250 and its own ping 120 it takes over, as 250 exceeds 220.
    /// </summary>
    public static readonly int PING_TOLERANCE = 100;
    static bool joinRoom = false;

    /// <summary>
    /// Set in Init as a NodeManager component and null until then. IsMultiplayer, IsConnected,
    /// Disconnect and GetCountOfPlayers check for null, while most other calls expect it to exist.
    /// </summary>
    private IMultiplayerManager _MultiplayerManager;
    protected RoomProperties roomProperties;
    protected RoomBroadcaster roomBroadcaster;
    /// <summary>
    /// Local copy of the room's game state, changed through OnNewGameState and reset to JoiningRoom
    /// by InitRoom.
    /// </summary>
    public GameState _GameState = GameState.JoiningRoom;
    public GameWinners _GameWinners = new GameWinners();
    public int gameTotalCards = 0;
    /// <summary>
    /// Jackpot pool counted in cards; InitGameInfo keeps a new game from starting it below 500.
    /// </summary>
    public int jackpotTotalCards = 500;
    /// <summary>
    /// Countdown before a game starts, set to 15 by InitGameInfo and lowered each second by the
    /// master.
    /// </summary>
    protected int secondsLeft;
    /// <summary>
    /// Balls the master may still draw in the current game, starting from the room's callout count.
    /// </summary>
    protected int ballsLeft;
    protected int numBalls;
    /// <summary>
    /// Balls not yet drawn; InitBalls fills it with 1 to numBalls.
    /// </summary>
    public List<int> BallsOnHype = new List<int>();
    /// <summary>
    /// Balls drawn so far, in draw order; its count decides IsJackpot.
    /// </summary>
    public List<int> BallsCalled = new List<int>();
    /// <summary>
    /// Player id to rank; 99 stands for no rank in the current stage.
    /// </summary>
    public Dictionary<string, int> ranking = new Dictionary<string, int>();
    /// <summary>
    /// Per-player line, double-line and bingo counters, seeded from the player's totals in
    /// RegisterPlayer.
    /// </summary>
    protected Dictionary<string, PlayerInRoom> playersInRoom = new Dictionary<string, PlayerInRoom>();
    /// <summary>
    /// Game number the master takes from server time on entering Waiting; OnNewGameNum treats a
    /// change as a new game.
    /// </summary>
    private int gameNum = 0;
    /// <summary>
    /// Last ping reported through OnMasterPing; it is 0 until then, so with a non-negative own ping
    /// the ping takeover cannot fire.
    /// </summary>
    private int masterPing = 0;
    private int LastServerPort;
    private string LastServerAdress = string.Empty;
    /// <summary>
    /// Set whenever master activity is seen (seconds left, next ball, MasterDidSomething) or when
    /// the watcher acts as master. A non-master clears it on each watcher tick, so a tick that
    /// still finds it false means a full interval passed with no activity.
    /// </summary>
    private bool masterDidSomething;
    /// <summary>
    /// Master id seen on the previous watcher tick. A change makes a non-master wait one more tick
    /// before judging the new master.
    /// </summary>
    private int lastmasterClient = -1;
    /// <summary>
    /// State and tick count the watcher uses to spot a state that has stayed unchanged too long.
    /// </summary>
    private GameState lockedCheckGameState;
    private int lockedCheckCount;
    /// <summary>
    /// Ticks come every five seconds, so 101 unchanged ticks, about 505 seconds, make a non-master
    /// schedule EndGame.
    /// </summary>
    private const int LOCKEDCHECKMAX = 100;
    private bool reconnect;



    /// <summary>
    /// Adds up the cards of each purchase in OnBuyCards. While it is 0, the next purchase is the
    /// first, which starts the countdown in node-server mode.
    /// </summary>
    public int CardsBuyed = 0; //last bought cards
    /// <summary>
    /// Count of purchase events, raised once per OnBuyCards call.
    /// </summary>
    public int CardsBuys = 0;

    public delegate void FindFriendsCallBack();
    /// <summary>
    /// Static. Holds the callback from the latest FindFriends call that reached the manager, and it
    /// runs on every later OnUpdatedFriendList.
    /// </summary>
    private static FindFriendsCallBack _FindFriendsCallBack;

    /// <summary>
    /// Full friend list that OnUpdatedFriendList splits into the online and offline lists below.
    /// </summary>
    public List<FriendInfo> friends = new List<FriendInfo>();
    public List<FriendInfo> friendsOnline = new List<FriendInfo>();
    public List<FriendInfo> friendsOffline = new List<FriendInfo>();

    /// <summary>
    /// A protected constructor keeps other classes from creating instances with new.
    /// </summary>
    protected MultiplayerController() { }

    /// <summary>
    /// Rebuilds the network manager only when the room group's secure server address differs from
    /// the last one seen. The stored address starts empty, so a first call with any non-empty
    /// address rebuilds. Later calls with the same address keep the existing manager and its
    /// connection.
    /// </summary>
    public void Init()
    {
        bool Reinit = true;
        string secureServerAddress = Singleton<InfoController>.Instance.GetRoomGroup().secureServerAddress;


        if (LastServerAdress.Equals(secureServerAddress))
        {
            Reinit = false;
        }

        LastServerAdress = secureServerAddress;

        if (Reinit)
        {
            Debug.Log("[MultiplayerController] Initialize Server:" + Singleton<InfoController>.Instance.GetRoomGroup().nodeServer);

            // Removes any earlier NodeManager so that only one is attached to this object when the
            // new one is added.
            NodeManager nm = this.GetComponent<NodeManager>();
            if (nm != null)
            {
                Destroy(nm);
            }

            // Settings are stored before AddComponent so that the new component starts with the
            // new address, timeout and version flag.
            NodeManager.InitSettings(secureServerAddress,
                                     Singleton<InfoController>.Instance.GetRoomGroup().timeout,
                                     Singleton<InfoController>.Instance.GetRoomGroup().isV3);

            _MultiplayerManager = this.gameObject.AddComponent<NodeManager>();
        }

    }




    /// <summary>
    /// Must run before JoinRoom and the On* callbacks, which use roomBroadcaster and
    /// roomProperties. It resets all per-game values and creates new lists and dictionaries, so
    /// references handed out earlier keep their old contents.
    /// </summary>
    public void InitRoom(RoomBroadcaster _RoomBroadcaster, RoomProperties _RoomProperties, int _numBalls)
    {

        roomBroadcaster = _RoomBroadcaster;
        roomProperties = _RoomProperties;
        numBalls = _numBalls;
        _GameState = GameState.JoiningRoom;
        _GameWinners = new GameWinners();
        gameTotalCards = 0;
        jackpotTotalCards = 500;
        secondsLeft = 0;
        ballsLeft = 0;
        BallsOnHype = new List<int>();
        BallsCalled = new List<int>();
        ranking = new Dictionary<string, int>();
        // roomsInfo is static, so this clears the cached room list for the whole class.
        roomsInfo = new Dictionary<string, RoomInfo>();
        playersInRoom = new Dictionary<string, PlayerInRoom>();

        gameNum = 0;
        masterPing = 0;

    }





    /// <summary>
    /// Calls Init first so that the manager exists. It then opens a connection, whose success
    /// arrives in OnConnected, or joins at once when already connected in the Game or Admin scene.
    /// Offline players only get a log line.
    /// </summary>
    public void Connect()
    {
        Init();

        // Plain string concatenation: online version 7 with suffix "b" gives "7b".
        GameVersion = Singleton<InfoController>.Instance.GameInfo.onlineVersion.ToString() + Singleton<InfoController>.Instance.GetRoomGroup().sufix;

        if (joinRoom && _GameState == GameState.JoiningRoom)
        {
            roomBroadcaster.BroadcastGameState(GameState.JoiningRoom, null);
        }

        if (PlayerController.online)
        {
            if (!_MultiplayerManager.IsConnected())
            {

                _MultiplayerManager.Connect(GameVersion, Singleton<PlayerController>.Instance.GetPlayerId());

            }
            else
            {
                if (Application.loadedLevelName.Equals("Game") || Application.loadedLevelName.Equals("Admin"))
                {
                    JoinRoom();
                }

            }
        }
        else
        {
            Debug.Log("[MultiplayerController] Playing offline");
        }
    }

    /// <summary>
    /// Refreshes the cached room list. It then joins only from the Game or Admin scene, only for an
    /// online room, and only for a player who is past the tutorial or is an admin.
    /// </summary>
    public void OnConnected()
    {
        OnReceivedRoomListUpdate();

        if (Application.loadedLevelName.Equals("Game") || Application.loadedLevelName.Equals("Admin"))
        {
            if (roomProperties != null && roomProperties.online)
            {
                if (!Singleton<PlayerController>.Instance.Player.tutorial || PlayerController.IAmAnAdmin)
                {
                    JoinRoom();
                }

            }
        }
    }

    /// <summary>
    /// Shows the joining state and a join chat line locally only while the client is still joining.
    /// It then asks the manager to join or create the room with the player cap, the privacy flag
    /// and the room type as an int.
    /// </summary>
    public void JoinRoom()
    {
        Debug.Log("[MultiplayerController] JoinRoom GameState:" + _GameState.ToString());

        if (_GameState == GameState.JoiningRoom)
        {
            roomBroadcaster.BroadcastGameState(GameState.JoiningRoom, null);

            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerJoinRoomChatMessage(Singleton<PlayerController>.Instance.GetPlayerId()), null);

        }

        String roomname = roomProperties.roomName;
        if (!Singleton<RoomController>.Instance.PublicGame)
        {
            // Private rooms append the upper-cased password, so room "R" with password "ab12" or
            // "AB12" maps to the same room, "RAB12".
            roomname = roomname + Singleton<RoomController>.Instance.PrivateRoomPassword.ToUpper();
        }

        _MultiplayerManager.JoinOrCreateRoom(roomname,
                                            roomProperties.maxPlayers,
                                            !Singleton<RoomController>.Instance.PublicGame,
                                            (int)roomProperties.type);





    }

    /// <summary>
    /// Publishes the local player's profile, registers this player and every player already
    /// present, and lets the master of an uninitialised room open the first game. Because
    /// registration comes first, a later win by any of these players finds an entry in
    /// playersInRoom.
    /// </summary>
    public void OnJoinedRoom()
    {
        _MultiplayerManager.SetRoomMaxPlayers(roomProperties.maxPlayers);


        PlayerInfo me = new PlayerInfo(Singleton<PlayerController>.Instance.GetPlayerId(),
                                        Singleton<PlayerController>.Instance.GetPlayerName(),
                                        Singleton<PlayerController>.Instance.Player.avatar,
                                        Singleton<PlayerController>.Instance.Player.fbPicture,
                                        Singleton<PlayerController>.Instance.Player.level,
                                        Singleton<PlayerController>.Instance.Player.totalBingos,
                                        Singleton<PlayerController>.Instance.Player.totalDoubleLines,
                                        Singleton<PlayerController>.Instance.Player.totalLines);

        // In a private game the shared counters are the private game's tallies instead of lifetime
        // totals.
        if (!Singleton<RoomController>.Instance.PublicGame)
        {
            me.TotalBingos = Singleton<RoomController>.Instance.PrivateBingos;
            me.TotalDoubleLines = Singleton<RoomController>.Instance.PrivateDoubleLines;
            me.TotalLines = Singleton<RoomController>.Instance.PrivateLines;
        }

        _MultiplayerManager.SendPlayerProperties(me);

        RegisterPlayer(me);

        foreach (PlayerInfo player in _MultiplayerManager.GetOtherPlayers())
        {
            RegisterPlayer(player);
        }

        // Only a master whose room is not yet initialised, and which is still joining, opens
        // Waiting and publishes fresh totals. Other clients ask the manager to check the room's
        // custom properties.
        if (_MultiplayerManager.IsMasterClient())
        {
            if (!_MultiplayerManager.IsRoomInit())
            {
                if (_GameState == GameState.JoiningRoom)
                {
                    SendNewGameState(GameState.Waiting);
                    InitGameInfo();
                }
            }
        }
        else
        {
            _MultiplayerManager.CheckCustomRoomProperties();
        }

        lastmasterClient = _MultiplayerManager.GetMasterClientId();

        // Cancelling first keeps a rejoin from stacking a second watcher. The watcher then runs
        // every five seconds after a five-second delay.
        CancelInvoke("RoomMasterWatcher");
        InvokeRepeating("RoomMasterWatcher", 5f, 5f);


    }



    /// <summary>
    /// Sets a 15-second countdown and the room's callout count. On the master it also resets the
    /// jackpot to 500 when the last game had a jackpot winner, and raises it to 500 when it is
    /// lower. Example: 480 with no winner becomes 500, 720 with no winner stays 720, and 720 with a
    /// winner becomes 500.
    /// </summary>
    private void InitGameInfo()
    {
        gameTotalCards = 0;
        secondsLeft = 15;
        ballsLeft = roomProperties.callouts;

        if (_MultiplayerManager.IsMasterClient())
        {
            if (_GameWinners.jackpot.Count > 0)
            {
                jackpotTotalCards = 500;
            }

            if (jackpotTotalCards < 500)
            {
                jackpotTotalCards = 500;
            }

            _MultiplayerManager.SetTotalCardsAndJackpot(gameTotalCards, jackpotTotalCards);
        }
    }

    /// <summary>
    /// Runs every five seconds. When disconnected it reconnects only while the app has focus or for
    /// admins, and it does nothing outside a room. It then checks master health as described in the
    /// branches below.
    /// </summary>
    private void RoomMasterWatcher()
    {
        if (!_MultiplayerManager.IsConnected())
        {
            if (PlayerController.IAmAnAdmin || focusStatus)
            {
                _MultiplayerManager.Connect(GameVersion, Singleton<PlayerController>.Instance.GetPlayerId());
            }
            return;
        }

        if (!_MultiplayerManager.IsInRoom())
        {
            return;
        }

        // As master, a false flag means no progress has been seen since the flag was last cleared.
        // The step that follows the current state is scheduled one second later. This branch
        // always returns, so the stuck-state check at the end runs only on non-masters.
        if (_MultiplayerManager.IsMasterClient())
        { //I AM MASTER
            if (!masterDidSomething)
            {
                masterDidSomething = true;
                if (Singleton<MultiplayerController>.Instance._GameState == GameState.JoiningRoom)
                {
                    Invoke("WaitForWaiting", 1f);
                    return;
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.Line)
                {
                    Invoke("ToDoubleLine", 1f);
                    return;
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.DoubleLine)
                {
                    Invoke("ToBingo", 1f);
                    return;
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.Bingo)
                {
                    Invoke("EndGame", 1f);
                    return;
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.EndGame)
                {
                    Invoke("WaitForWaiting", 1f);
                    return;
                }
            }
            return;

        }
        else
        { //I AM NOT MASTER

            // Admins always claim master, and a master id of 0 is treated as no master and
            // claimed.
            if (PlayerController.IAmAnAdmin)
            {
                _MultiplayerManager.SetMeLikeMaster(PlayerController.IAmAnAdmin);
                return;
            }

            if (_MultiplayerManager.GetMasterClientId() == 0)
            {
                _MultiplayerManager.SetMeLikeMaster(PlayerController.IAmAnAdmin);
                return;
            }


            if (lastmasterClient != _MultiplayerManager.GetMasterClientId())
            {
                //i dont see the same master... Wait one round more
                lastmasterClient = _MultiplayerManager.GetMasterClientId();
                return;
            }

            // Takes over when the master's last reported ping exceeds this client's own ping by
            // more than PING_TOLERANCE.
            if (!_MultiplayerManager.IsMasterClient() && masterPing > (_MultiplayerManager.GetPing() + PING_TOLERANCE))
            {
                _MultiplayerManager.SetMeLikeMaster(PlayerController.IAmAnAdmin);
                return;
            }

            // A false flag here means the previous tick cleared it and no master activity
            // followed. This client claims master and continues from the current state with the
            // same one-second schedule the master uses.
            if (!masterDidSomething)
            {
                _MultiplayerManager.SetMeLikeMaster(PlayerController.IAmAnAdmin);

                //continue where master left...
                if (Singleton<MultiplayerController>.Instance._GameState == GameState.JoiningRoom)
                {
                    Invoke("WaitForWaiting", 1f);
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.Line)
                {
                    Invoke("ToDoubleLine", 1f);
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.DoubleLine)
                {
                    Invoke("ToBingo", 1f);
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.Bingo)
                {
                    Invoke("EndGame", 1f);
                }
                else if (Singleton<MultiplayerController>.Instance._GameState == GameState.EndGame)
                {
                    Invoke("WaitForWaiting", 1f);
                }
            }
            else
            {
                //wait and see if masterDidsomething
                masterDidSomething = false;
            }
        }

        // Counts consecutive ticks in the same state, and any change resets the count. Once the
        // count passes LOCKEDCHECKMAX, EndGame is scheduled on each further unchanged tick.
        if (lockedCheckGameState != Singleton<MultiplayerController>.Instance._GameState)
        {
            lockedCheckCount = 0;
            lockedCheckGameState = Singleton<MultiplayerController>.Instance._GameState;
        }
        else
        {
            lockedCheckCount++;
            if (lockedCheckCount > LOCKEDCHECKMAX)
            {
                Invoke("EndGame", 1f);
            }
        }

    }

    /// <summary>
    /// A failed create is shown as a server error and a failed join as a full room. Both pass the
    /// local player id and do nothing before InitRoom has set a broadcaster.
    /// </summary>
    public void OnCreateRoomFailed()
    {
        if (roomBroadcaster != null)
        {
            roomBroadcaster.BroadcastGameState(GameState.ServerError, Singleton<PlayerController>.Instance.GetPlayerId());
        }
    }

    public void OnJoinedRoomFailed()
    {
        if (roomBroadcaster != null)
        {
            roomBroadcaster.BroadcastGameState(GameState.RoomFull, Singleton<PlayerController>.Instance.GetPlayerId());
        }
    }

    public void OnConnectionFail()
    {
        if (roomBroadcaster != null)
        {
            roomBroadcaster.BroadcastGameState(GameState.ServerError, Singleton<PlayerController>.Instance.GetPlayerId());
        }
    }

    /// <summary>
    /// Builds the version string the same way as Connect and passes it to the manager; does nothing
    /// before Init.
    /// </summary>
    public void ReconnectOnGameVersionChange()
    {
        Debug.Log("[MultiplayerManager] ReconnectOnGameVersionChange ");

        if (_MultiplayerManager != null)
        {
            string rawGameVersion = Singleton<InfoController>.Instance.GameInfo.onlineVersion + Singleton<InfoController>.Instance.GetRoomGroup().sufix;

            _MultiplayerManager.ReconnectOnGameVersionChange(rawGameVersion);
        }
    }

    /// <summary>
    /// True once Init has created a manager, whether or not it is connected.
    /// </summary>
    public bool IsMultiplayer()
    {
        return _MultiplayerManager != null;
    }

    public bool IsConnected()
    {
        return (_MultiplayerManager != null && _MultiplayerManager.IsConnected());
    }

    public void Disconnect()
    {
        if (_MultiplayerManager != null)
        {
            _MultiplayerManager.Disconnect();
        }
    }


    /// <summary>
    /// A different game number means a new game has started. A client in the middle of a game shows
    /// EndGame, then WaitingNextGame. A client still joining shows only WaitingNextGame, and one in
    /// Waiting or EndGame shows nothing. The number is stored in every case.
    /// </summary>
    public void OnNewGameNum(int newgameNum)
    {
        if (gameNum != newgameNum)
        {
            if (_GameState != GameState.EndGame && _GameState != GameState.Waiting && _GameState != GameState.JoiningRoom)
            {
                roomBroadcaster.BroadcastGameState(GameState.EndGame, null);
                roomBroadcaster.BroadcastGameState(GameState.WaitingNextGame, null);
            }

            if (_GameState == GameState.JoiningRoom)
            {
                roomBroadcaster.BroadcastGameState(GameState.WaitingNextGame, null);
            }
        }
        gameNum = newgameNum;



    }


    /// <summary>
    /// Applies a state sent through the manager. A repeated state is ignored except Line,
    /// DoubleLine and Bingo, so that each winner call in the same stage is handled. The state is
    /// stored, its rewards and timers run, and it is passed to the broadcaster last.
    /// </summary>
    public void OnNewGameState(GameState newGameState, string playerId)
    {
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + " [MultiplayerController] OnNewGameState " + newGameState.ToString() + " " + _GameState.ToString());
        if (_GameState != newGameState || ((newGameState == GameState.Line || newGameState == GameState.DoubleLine || newGameState == GameState.Bingo)))
        {

            // A client still joining while a game is under way is told to wait for the next game,
            // but its stored state still follows the room.
            if (_GameState == GameState.JoiningRoom)
            {
                if (newGameState == GameState.ToLine ||
                   newGameState == GameState.Line ||
                   newGameState == GameState.ToDoubleLine ||
                   newGameState == GameState.DoubleLine ||
                    newGameState == GameState.ToBingo ||
                   newGameState == GameState.Bingo)
                {
                    roomBroadcaster.BroadcastGameState(GameState.WaitingNextGame, null);
                }
            }

            _GameState = newGameState;


            switch (_GameState)
            {
                // Waiting refills the ball pool and resets the game info. In classic mode every
                // client starts the one-second countdown, but only the master lowers and sends it.
                case GameState.Waiting: InitGameInfo();
                    InitBalls();
                    if (Singleton<InfoController>.Instance.GetRoomGroup().nodeServer == false)
                    {
                        //'Classic mode'
                        InvokeRepeating("WaitToStartLoop", 1, 1f);
                    }
                    break;

                // ToLine starts a new winners record, starts the ball loop at the room's callout
                // interval and resets ranks.
                case GameState.ToLine: _GameWinners = new GameWinners();
                    CancelInvoke("WaitToStartLoop");
                    InvokeRepeating("BallsCallOutLoop", roomProperties.timeCallouts, roomProperties.timeCallouts);
                    ResetRankingPlayers();
                    break;

                // In classic mode winners are recorded here; otherwise the OnGameWinner callbacks
                // fill the lists. The ball loop stops, the master samples its ping after two
                // seconds, and the next stage is scheduled after five.
                case GameState.Line:
                    if (Singleton<InfoController>.Instance.GetRoomGroup().nodeServer == false)
                    {
                        //'Classic mode'
                        if (!string.IsNullOrEmpty(playerId))
                        {
                            _GameWinners.line.Add(playerId);
                        }
                    }

                    if (playersInRoom.ContainsKey(playerId))
                    {
                        playersInRoom[playerId].lines++;
                    }
                    CancelInvoke("BallsCallOutLoop");
                    Invoke("PingMaster", 2f);
                    Invoke("ToDoubleLine", 5f);

                    break;

                // Entering the double-line stage pays out line rewards before the ball loop
                // resumes.
                case GameState.ToDoubleLine: Singleton<RoomController>.Instance.RewardPlayerLines();
                    CancelInvoke("WaitToStartLoop");
                    InvokeRepeating("BallsCallOutLoop", roomProperties.timeCallouts, roomProperties.timeCallouts);
                    ResetRankingPlayers();
                    break;

                case GameState.DoubleLine:
                    if (Singleton<InfoController>.Instance.GetRoomGroup().nodeServer == false)
                    {
                        //'Classic mode'
                        if (!string.IsNullOrEmpty(playerId))
                        {
                            _GameWinners.doubleline.Add(playerId);
                        }
                    }
                    if (playersInRoom.ContainsKey(playerId))
                    {
                        playersInRoom[playerId].doubles++;
                    }
                    CancelInvoke("BallsCallOutLoop");
                    Invoke("PingMaster", 2f);
                    Invoke("ToBingo", 5f);

                    break;

                // Entering the bingo stage pays out double-line rewards before the ball loop
                // resumes.
                case GameState.ToBingo: Singleton<RoomController>.Instance.RewardPlayerDoubleLines();
                    CancelInvoke("WaitToStartLoop");
                    InvokeRepeating("BallsCallOutLoop", roomProperties.timeCallouts, roomProperties.timeCallouts);
                    ResetRankingPlayers();

                    break;

                // The jackpot list gets a winner only while the number of balls drawn is within
                // the jackpot callouts, and a jackpot winner is also added as a bingo winner.
                case GameState.Bingo:
                    if (Singleton<InfoController>.Instance.GetRoomGroup().nodeServer == false)
                    {
                        //'Classic mode'
                        if (IsJackpot() && !string.IsNullOrEmpty(playerId))
                        {
                            _GameWinners.jackpot.Add(playerId);
                        }

                        if (!string.IsNullOrEmpty(playerId))
                        {
                            _GameWinners.bingo.Add(playerId);
                        }
                    }

                    if (playersInRoom.ContainsKey(playerId))
                    {
                        playersInRoom[playerId].bingos++;
                    }
                    CancelInvoke("BallsCallOutLoop");
                    Invoke("PingMaster", 2f);
                    Invoke("EndGame", 5f);

                    break;

                // EndGame pays out bingo rewards, stops both loops and schedules Waiting five
                // seconds later, which opens the next game.
                case GameState.EndGame: Singleton<RoomController>.Instance.RewardPlayerBingos();
                    CancelInvoke("WaitToStartLoop");
                    CancelInvoke("BallsCallOutLoop");
                    Invoke("PingMaster", 2f);
                    Invoke("WaitForWaiting", 5f);
                    break;
            }

            roomBroadcaster.BroadcastGameState(newGameState, playerId);
        }
    }

    public void OnJackpotCardsUpdate(int _jackpotTotalCards)
    {
        jackpotTotalCards = _jackpotTotalCards;
    }

    /// <summary>
    /// Also refreshes the shown counts of players and cards.
    /// </summary>
    public void OnNumCardsUpdate(int _gameTotalCards)
    {
        gameTotalCards = _gameTotalCards;
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildPlayersCards(_MultiplayerManager.GetRoomCountOfPlayers(), gameTotalCards));

    }

    /// <summary>
    /// Winner lists received here replace the local lists whole.
    /// </summary>
    public void OnGameWinnerLine(List<string> gameWinners)
    {
        _GameWinners.line = gameWinners;
    }

    public void OnGameWinnerDouble(List<string> gameWinners)
    {
        _GameWinners.doubleline = gameWinners;
    }

    public void OnGameWinnerBingo(List<string> gameWinners)
    {
        _GameWinners.bingo = gameWinners;
    }

    public void OnGameWinnerJackopt(List<string> gameWinners)
    {
        _GameWinners.jackpot = gameWinners;
    }

    /// <summary>
    /// Only the master sends. Entering Waiting sets a new game number from server time in MMddHHmm
    /// form, two digits each for month, day, hour and minute. int.Parse drops any leading zero, and
    /// the largest possible value, 12312359, fits in an int.
    /// </summary>
    public void SendNewGameState(GameState _NewGameState)
    {
        if (_MultiplayerManager.IsMasterClient())
        {
            if (_NewGameState == GameState.Waiting)
            {
                gameNum = int.Parse(BackendController.GetServerTime().ToString("MMddHHmm"));

            }
            _MultiplayerManager.SendNewGameState(_NewGameState, gameNum);
        }
    }


    /// <summary>
    /// Reports this player's claim for a stage, together with whether the draw is still within the
    /// jackpot range.
    /// </summary>
    public void SendGameStateCall(GameState _GameStateCall)
    {
        _MultiplayerManager.SendGameStateCall(_GameStateCall, Singleton<PlayerController>.Instance.GetPlayerId(), IsJackpot());
    }


    /// <summary>
    /// Room name, game number and a trailing dash: room "R" and game 42 give "R42-".
    /// </summary>
    public string GetGameNum()
    {
        return roomProperties.roomName + gameNum.ToString() + "-";
    }


    /// <summary>
    /// Stops itself once the state leaves Waiting. On the master, starting from 15, it sends 14
    /// down to 0 on successive seconds, then sends ToLine on the tick after 0. A game therefore
    /// starts about 16 seconds after the loop begins.
    /// </summary>
    void WaitToStartLoop()
    {
        if (_GameState != GameState.Waiting)
        {
            CancelInvoke("WaitToStartLoop");
        }
        else
        {
            if (_MultiplayerManager.IsMasterClient())
            {
                secondsLeft--;

                if (secondsLeft >= 0)
                {
                    _MultiplayerManager.SendSecondsLeft(secondsLeft);
                }
                else
                {
                    CancelInvoke("WaitToStartLoop");
                    SendNewGameState(GameState.ToLine);
                }

            }
        }
    }



    public void OnSecondsLeft(int seconds)
    {
        secondsLeft = seconds;
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildSecondsLeft(secondsLeft));
        // Marks master activity for the watcher.
        masterDidSomething = true;
    }


    /// <summary>
    /// Only sends the request; the totals change in OnBuyCards.
    /// </summary>
    public void BuyCards(int ncards)
    {
        string playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.BuyCards(playerId, ncards);
    }

    /// <summary>
    /// In node-server mode, the first purchase this client sees while CardsBuyed is 0 starts the
    /// countdown. The master adds the cards to both the game and jackpot totals and publishes them:
    /// totals of 40 and 600 plus 5 cards give 45 and 605.
    /// </summary>
    public void OnBuyCards(string playerId, int ncards)
    {
        if (Singleton<InfoController>.Instance.GetRoomGroup().nodeServer)
        {
            if (CardsBuyed == 0 && ncards > 0)
            {
                InvokeRepeating("WaitToStartLoop", 1, 1f);
            }
        }

        if (_MultiplayerManager.IsMasterClient())
        {
            gameTotalCards = gameTotalCards + ncards;
            jackpotTotalCards = jackpotTotalCards + ncards;
            _MultiplayerManager.SetTotalCardsAndJackpot(gameTotalCards, jackpotTotalCards);
        }

        CardsBuyed += ncards;
        CardsBuys++;



    }

    /// <summary>
    /// Master only; raises the jackpot without changing the game card total.
    /// </summary>
    public void AddJackpot(int ncards)
    {
        if (_MultiplayerManager.IsMasterClient())
        {
            jackpotTotalCards = jackpotTotalCards + ncards;
            _MultiplayerManager.SetTotalCardsAndJackpot(gameTotalCards, jackpotTotalCards);
        }
    }

    /// <summary>
    /// Master only. Draws one ball per tick and sends the number left together with both lists.
    /// When no balls are left, it schedules EndGame two seconds later on each tick until the
    /// EndGame state cancels the loop.
    /// </summary>
    private void BallsCallOutLoop()
    {
        if (_MultiplayerManager.IsMasterClient())
        {
            if (ballsLeft == 0)
            {
                Invoke("EndGame", 2f);
            }
            else
            {
                ballsLeft--;
                NextBall();
                _MultiplayerManager.SendNextBall(ballsLeft, BallsOnHype, BallsCalled);
            }
        }
    }

    /// <summary>
    /// Picks a uniform random index. Random.Range with int bounds excludes the upper bound, so the
    /// index is valid while the pool is not empty. Removing by value takes out exactly one ball,
    /// because InitBalls adds each number once.
    /// </summary>
    private List<int> NextBall()
    {
        int randomBallPosition = UnityEngine.Random.Range(0, BallsOnHype.Count);
        int newBallNumber = BallsOnHype[randomBallPosition];
        BallsOnHype.Remove(newBallNumber);
        BallsCalled.Add(newBallNumber);
        return BallsCalled;
    }

    /// <summary>
    /// Stores new copies of the master's lists. While within the jackpot range it shows the balls
    /// left for the jackpot: 40 jackpot callouts with 35 drawn shows 5. After that it shows the
    /// plain count of balls left.
    /// </summary>
    public void OnNextBall(int _ballsLeft, int[] _BallsOnHype, int[] _BallsCalled)
    {
        ballsLeft = _ballsLeft;
        BallsOnHype = new List<int>(_BallsOnHype);
        BallsCalled = new List<int>(_BallsCalled);
        roomBroadcaster.BroadcastBallCallOut(_BallsCalled);

        if (IsJackpot())
        {
            roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildBallsLeftJackpot(roomProperties.calloutsjackpot - BallsCalled.Count));
        }
        else
        {
            roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildBallsLeft(ballsLeft));
        }
        masterDidSomething = true;
    }

    /// <summary>
    /// Numbers run from 1 to numBalls inclusive; a numBalls of 0 leaves the pool empty.
    /// </summary>
    private void InitBalls()
    {
        BallsOnHype.Clear();

        for (int i = 1; i <= numBalls; i++)
        {
            BallsOnHype.Add(i);
        }

        BallsCalled.Clear();
    }


    private void ToLine()
    {
        SendNewGameState(GameState.ToLine);
    }

    private void ToDoubleLine()
    {
        SendNewGameState(GameState.ToDoubleLine);
    }

    private void ToBingo()
    {
        SendNewGameState(GameState.ToBingo);
    }

    /// <summary>
    /// Cancels any pending stage timers, including other queued EndGame calls, so that calls
    /// scheduled by the ball loop or the watcher do not send EndGame again.
    /// </summary>
    private void EndGame()
    {
        CancelInvoke("ToDoubleLine");
        CancelInvoke("ToBingo");
        CancelInvoke("EndGame");

        SendNewGameState(GameState.EndGame);
    }

    private void WaitForWaiting()
    {
        SendNewGameState(GameState.Waiting);
    }

    public void SendChatMessage(String msg)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.SendChatMessage(playerId, msg);
    }

    /// <summary>
    /// Ignores this player's own messages when they come back, and registers an unknown sender
    /// before showing the line. Public messages pass null as the target, while the private handlers
    /// below pass the sender id.
    /// </summary>
    public void OnChatMessage(String playerId, String msg)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildChatMessage(playerId, msg), null);
        }
    }

    public void SendChatSticker(int sticker)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.SendChatSticker(playerId, sticker);
    }

    public void OnChatSticker(String playerId, int sticker)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildChatSticker(playerId, sticker), null);
        }
    }

    public void RequestPrivateChat(String receiverId)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.RequestPrivateChat(playerId, receiverId);
    }

    public void OnRequestPrivateChat(String playerId)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPrivateChatRequest(playerId), playerId);
        }
    }

    public void ResponsePrivateChat(String receiverId, bool wannachat)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.ResponsePrivateChat(playerId, receiverId, wannachat);
    }

    public void OnResponsePrivateChat(String playerId, bool wannachat)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPrivateChatResponse(playerId, wannachat), playerId);
        }
    }

    public void SendPrivateChatMessage(String msg, String receiverId)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.SendPrivateChatMessage(playerId, msg, receiverId);
    }

    public void OnPrivateChatMessage(String playerId, String msg)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildChatMessage(playerId, msg), playerId);
        }
    }

    public void SendPrivateChatSticker(int sticker, String receiverId)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.SendPrivateChatSticker(playerId, sticker, receiverId);
    }

    public void OnPrivateChatSticker(String playerId, int sticker)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildChatSticker(playerId, sticker), playerId);
        }
    }

    public void LeavePrivateChat(String receiverId)
    {
        String playerId = Singleton<PlayerController>.Instance.GetPlayerId();
        _MultiplayerManager.LeavePrivateChat(playerId, receiverId);
    }

    public void OnLeavePrivateChat(String playerId)
    {
        if (!playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerLeavePrivateChatMessage(playerId), playerId);
        }
    }

    public void MasterDidSomething()
    {
        masterDidSomething = true;
    }

    public void OnMasterPing(int _masterPing)
    {
        masterPing = _masterPing;
    }

    /// <summary>
    /// Only the master runs this. It stores its own current ping as masterPing, the value the
    /// watcher compares against.
    /// </summary>
    private void PingMaster()
    {
        if (_MultiplayerManager.IsMasterClient())
        {
            OnMasterPing(_MultiplayerManager.GetPing());
        }
    }

    /// <summary>
    /// Registers the new player before refreshing the counts and posting the join chat line.
    /// </summary>
    public void OnPlayerConnected(PlayerInfo newPlayer)
    {
        RegisterPlayer(newPlayer);
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildPlayersCards(_MultiplayerManager.GetRoomCountOfPlayers(), gameTotalCards));

        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerJoinRoomChatMessage(newPlayer.PlayerId), null);
    }



    /// <summary>
    /// Removes the player's rank and counters, skipping entries that are absent. It is virtual so
    /// that a subclass can extend it.
    /// </summary>
    public virtual void OnPlayerDisconnected(String otherPlayerId)
    {
        if (ranking.ContainsKey(otherPlayerId))
        {
            ranking.Remove(otherPlayerId);
        }
        if (playersInRoom.ContainsKey(otherPlayerId))
        {
            playersInRoom.Remove(otherPlayerId);
        }
        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildPlayersCards(_MultiplayerManager.GetRoomCountOfPlayers(), gameTotalCards));
        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerLeaveRoomChatMessage(otherPlayerId), null);
    }

    /// <summary>
    /// Returns 0 before Init has created a manager.
    /// </summary>
    public int GetCountOfPlayers()
    {
        int numberOfPlayers = 0;

        if (_MultiplayerManager != null)
        {
            numberOfPlayers = _MultiplayerManager.GetCountOfPlayers();
        }

        return numberOfPlayers;
    }

    /// <summary>
    /// Skips a null or empty id. Any earlier entry is replaced, so the counters restart from the
    /// totals passed in. Players with a picture URL are registered through RegisterPlayerURL, and
    /// the others with the avatar number only.
    /// </summary>
    private void RegisterPlayer(PlayerInfo newPlayer)
    {

        String playerId = newPlayer.PlayerId;
        if (playerId == null || playerId.Length == 0) return;

        PlayerInRoom playerInRoom = new PlayerInRoom();
        playerInRoom.playerId = newPlayer.PlayerId; ;
        playerInRoom.bingos = newPlayer.TotalBingos;
        playerInRoom.doubles = newPlayer.TotalDoubleLines;
        playerInRoom.lines = newPlayer.TotalLines;
        playersInRoom[playerId] = playerInRoom;

        if (string.IsNullOrEmpty(newPlayer.FbPicture))
        {
            Singleton<InfoController>.Instance.RegisterPlayer(newPlayer.PlayerId,
                                                                                        newPlayer.PlayerName,
                                                                                        newPlayer.Level,
                                                                                        newPlayer.Avatar);
        }
        else
        {
            Singleton<InfoController>.Instance.RegisterPlayerURL(newPlayer.PlayerId,
                                                                                        newPlayer.PlayerName,
                                                                                        newPlayer.Level,
                                                                                        newPlayer.Avatar,
                                                                                        newPlayer.FbPicture);
        }
    }

    /// <summary>
    /// Looks the id up only among the manager's other players; an id not found there stays
    /// unregistered.
    /// </summary>
    private void RegisterPlayerIfNeeded(String playerId)
    {
        if (!Singleton<InfoController>.Instance.isPlayerRegistered(playerId))
        {
            foreach (PlayerInfo player in _MultiplayerManager.GetOtherPlayers())
            {
                if (player.PlayerId.Equals(playerId))
                {
                    RegisterPlayer(player);
                    break;
                }
            }


        }
    }

    /// <summary>
    /// Updates the local record first, then tells the room.
    /// </summary>
    public void ChangePlayerLevel(int level)
    {
        Singleton<InfoController>.Instance.ChangePlayerLevel(Singleton<PlayerController>.Instance.GetPlayerId(), level);
        _MultiplayerManager.ChangePlayerLevel(Singleton<PlayerController>.Instance.GetPlayerId(), level);
    }


    public void OnChangedPlayerLevel(String playerId, int level)
    {
        Singleton<InfoController>.Instance.ChangePlayerLevel(playerId, level);
    }

    /// <summary>
    /// Keeps every known player but sets each rank to 99, the same value GetRankingPlayer returns
    /// for a player who is absent. The reset table is then broadcast.
    /// </summary>
    private void ResetRankingPlayers()
    {
        Dictionary<String, int> newRanking = new Dictionary<String, int>();
        foreach (String playerId in ranking.Keys)
        {
            newRanking[playerId] = 99;
        }
        ranking = newRanking;
        roomBroadcaster.BroadcastRanking(ranking);
    }

    public int GetRankingPlayer()
    {
        if (ranking.ContainsKey(Singleton<PlayerController>.Instance.GetPlayerId()))
        {
            return ranking[Singleton<PlayerController>.Instance.GetPlayerId()];
        }
        return 99;
    }

    /// <summary>
    /// Sends only a value lower than the stored one: a stored 5 lets 3 through and blocks 5 or 7.
    /// With no stored rank, any value is sent.
    /// </summary>
    public void SendMyRanking(int playerRanking)
    {
        if (ranking.ContainsKey(Singleton<PlayerController>.Instance.GetPlayerId()) && ranking[Singleton<PlayerController>.Instance.GetPlayerId()] <= playerRanking)
        {
            return;
        }

        _MultiplayerManager.SendMyRanking(Singleton<PlayerController>.Instance.GetPlayerId(), playerRanking);
    }

    /// <summary>
    /// Records the rank, registers the player if needed and broadcasts the whole table.
    /// </summary>
    public void OnRanking(String playerId, int playerRanking)
    {
        if (ranking != null && !string.IsNullOrEmpty(playerId))
        {
            ranking[playerId] = playerRanking;
            RegisterPlayerIfNeeded(playerId);
            roomBroadcaster.BroadcastRanking(ranking);
        }
    }


    /// <summary>
    /// Rebuilds the static cache by room name; when a name repeats, the room listed last is kept.
    /// </summary>
    public void OnReceivedRoomListUpdate()
    {
        roomsInfo.Clear();

        foreach (RoomInfo room in _MultiplayerManager.GetRoomList())
        {
            roomsInfo[room.Name] = room;
        }

    }

    /// <summary>
    /// Returns null for a name that is not in the cache.
    /// </summary>
    public RoomInfo GetRoomInfo(string roomName)
    {
        if (roomsInfo.ContainsKey(roomName))
        {
            return roomsInfo[roomName];
        }

        return null;
    }

    /// <summary>
    /// Passes the local counters to the manager, which builds the returned list.
    /// </summary>
    public IList<PlayerInRoom> GetPlayersInRoom()
    {
        return _MultiplayerManager.GetPlayersInRoom(playersInRoom);

    }

    /// <summary>
    /// Cancels every timer this class schedules so that no pending step fires after leaving. It
    /// then passes master so that another client can take over, stops the watcher and leaves the
    /// room.
    /// </summary>
    public void LeaveRoom()
    {
        CancelInvoke("WaitToStartLoop");
        CancelInvoke("BallsCallOutLoop");
        CancelInvoke("WaitForWaiting");
        CancelInvoke("ToDoubleLine");
        CancelInvoke("ToBingo");
        CancelInvoke("EndGame");
        _MultiplayerManager.PassMaster();
        CancelInvoke("RoomMasterWatcher");

        _MultiplayerManager.LeaveRoom();
    }

    /// <summary>
    /// With no ids, or no manager, the callback runs at once. Otherwise it is stored and runs when
    /// OnUpdatedFriendList is called.
    /// </summary>
    public void FindFriends(string[] friendsToFind, FindFriendsCallBack callback)
    {
        if (friendsToFind.Length > 0)
        {
            if (_MultiplayerManager != null)
            {
                _FindFriendsCallBack = callback;
                _MultiplayerManager.FindFriends(friendsToFind);
                return;
            }
            callback();
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Splits the full list by IsOnline, then runs the stored callback. The callback is never
    /// cleared, so each later update calls it again.
    /// </summary>
    public void OnUpdatedFriendList()
    {
        friendsOnline.Clear();
        friendsOffline.Clear();

        foreach (MultiplayerController.FriendInfo friend in friends)
        {
            if (friend.IsOnline)
            {
                friendsOnline.Add(friend);
            }
            else
            {
                friendsOffline.Add(friend);
            }
        }

        if (_FindFriendsCallBack != null)
        {
            _FindFriendsCallBack();
        }
    }
    /// <summary>
    /// True while the number of balls drawn is at most the jackpot callouts: with 40 jackpot
    /// callouts, 40 drawn is still true and 41 is false.
    /// </summary>
    private bool IsJackpot()
    {
        return (BallsCalled.Count <= roomProperties.calloutsjackpot);
    }

    /// <summary>
    /// Read by the watcher: a non-admin client without focus does not reconnect.
    /// </summary>
    private bool focusStatus = true;
    /// <summary>
    /// Losing focus passes master to another client.
    /// </summary>
    void OnApplicationFocus(bool _focusStatus)
    {
        focusStatus = _focusStatus;

        if (_focusStatus == false)
        {
            if (_MultiplayerManager != null)
            {
                _MultiplayerManager.PassMaster();
            }
        }
    }

    /// <summary>
    /// Master is passed when pauseStatus is false, that is, when the app resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            if (_MultiplayerManager != null)
            {
                _MultiplayerManager.PassMaster();
            }
        }
    }

    void OnApplicationQuit()
    {
        Debug.Log(DateTime.Now.ToUniversalTime().ToString() + "OnApplicationQuit Application ending after " + Time.time + " seconds");
        if (_MultiplayerManager != null)
        {
            _MultiplayerManager.Disconnect();
        }
    }


    /// <summary>
    /// Player profile and stage totals exchanged between clients.
    /// </summary>
    public class PlayerInfo
    {
        public String PlayerId;
        public String PlayerName;
        public int Avatar;
        public String FbPicture;
        public int Level;
        public int TotalBingos;
        public int TotalDoubleLines;
        public int TotalLines;

        public PlayerInfo(String playerId,
                          String playerName,
                          int avatar,
                          String fbPicture,
                          int level,
                          int totalBingos,
                          int totalDoubleLines,
                          int totalLines)
        {

            PlayerId = playerId;
            PlayerName = playerName;
            Avatar = avatar;
            FbPicture = fbPicture;
            Level = level;
            TotalBingos = totalBingos;
            TotalDoubleLines = totalDoubleLines;
            TotalLines = totalLines;
        }

        /// <summary>
        /// Numbers are read as boxed doubles and then truncated to int, because a boxed double
        /// cannot be unboxed straight to int. A missing key throws KeyNotFoundException.
        /// </summary>
        public PlayerInfo(Dictionary<String, object> playerDictionary)
        {
            PlayerId = (String)playerDictionary["playerId"];
            PlayerName = (String)playerDictionary["playerName"];
            Avatar = (int)(double)playerDictionary["avatar"];
            FbPicture = (String)playerDictionary["fbPicture"];
            Level = (int)(double)playerDictionary["level"];
            TotalBingos = (int)(double)playerDictionary["totalBingos"];
            TotalDoubleLines = (int)(double)playerDictionary["totalDoubles"];
            TotalLines = (int)(double)playerDictionary["totalLines"];
        }

        /// <summary>
        /// Uses the same keys as the dictionary constructor, including "totalDoubles" for
        /// TotalDoubleLines.
        /// </summary>
        public Dictionary<String, object> ToDictionary()
        {
            return new Dictionary<String, object>
        {
            { "playerId", PlayerId },
            { "playerName", PlayerName },
            { "avatar", Avatar },
            { "fbPicture", FbPicture },
            { "level", Level },
            { "totalBingos", TotalBingos },
            { "totalDoubles", TotalDoubleLines },
            { "totalLines", TotalLines }
        };
        }
    }

    /// <summary>
    /// Cached summary of a room; GameState defaults to WaitingNextGame, but the constructor sets
    /// every field.
    /// </summary>
    public class RoomInfo
    {
        public string Name;
        public int PlayerCount = 0;
        public byte MaxPlayers = 0;
        public int Jackpot = 0;
        public GameState GameState = global::GameState.WaitingNextGame;

        public RoomInfo(string name, int playerCount, byte maxPlayers, int jackpot, GameState gameState)
        {
            Name = name;
            PlayerCount = playerCount;
            MaxPlayers = maxPlayers;
            Jackpot = jackpot;
            GameState = gameState;
        }
    }

    public class FriendInfo
    {
        public string UserId;
        public bool IsOnline;
        public string Room;

        /// <summary>
        /// A missing key leaves its field at the default: a null id or room, or offline.
        /// </summary>
        public FriendInfo(Dictionary<String, object> playerDictionary)
        {
            if (playerDictionary.ContainsKey("userId"))
            {
                UserId = (String)playerDictionary["userId"];
            }

            if (playerDictionary.ContainsKey("isOnline"))
            {
                IsOnline = (bool)playerDictionary["isOnline"];
            }

            if (playerDictionary.ContainsKey("room"))
            {
                Room = (String)playerDictionary["room"];
            }
        }

        /// <summary>
        /// True only for an online friend with a non-empty room name.
        /// </summary>
        public bool IsInRoom
        {
            get
            {
                return (IsOnline && !string.IsNullOrEmpty(Room));
            }
        }
    }
}
