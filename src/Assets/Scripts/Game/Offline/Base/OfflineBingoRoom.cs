/*
 * Shared base for bingo rooms played locally against bots, linking room setup, joining, card
 * buying, leaving and level-ups to the room broadcaster. InitRoom loads a per-room card counter
 * from PlayerPrefs and registers the bots allowed at the player's level. JoinRoom adds the player
 * and starts a game when the one joining is the local player. BuyCards starts a once-a-second
 * WaitToStartLoop for the local player, and LeaveRoom cancels it together with BallsCallOutLoop.
 */
using Facebook.Unity;
using UnityEngine;

public abstract class OfflineBingoRoom<T> : BingoRoom<T> where T : MonoBehaviour
{
	/// <summary>
	/// Player level last seen; NewLevel compares against it so that bots are added once per level
	/// change.
	/// </summary>
	private int level;
	private const string JACKPOT = "JP";

	private void StoreNumCardsFromLastJackpot(string roomName)
	{
		// Saves the counter minus 500: a counter of 620 is stored as 120, which
		// LoadNumCardsFromLastJackpot turns back into 620.
		PlayerPrefs.SetInt(JACKPOT + roomName, numCardsFromLastJackpot - 500);
	}

    #region Base Bingo Room implementation
    public override void InitRoom(RoomBroadcaster _RoomBroadcaster, RoomProperties _RoomProperties)
    {
        base.InitRoom(_RoomBroadcaster, _RoomProperties);

        Debug.Log("Connected to Offline Room");

        LoadNumCardsFromLastJackpot(_RoomProperties.roomName);

        level = PlayerController.Instance.GetLevel();

        // Add a bot for each level
        int numBots = 0;
        for (int i = 0; i < InfoController.Instance.GameInfo.Bots.Length; ++i)
        {
            // Bots are taken in array order until maxBots is reached, skipping any whose level is
            // above the player's.
            if (InfoController.Instance.GameInfo.Bots[i].level <= level && numBots < _RoomProperties.maxBots)
            {

                PlayerBot bot = PlayerBot.NewBot(InfoController.Instance.GameInfo.Bots[i]);
                bot.InitBot(this);
                roomBroadcaster.RegisterReceiver(bot);
                numBots++;

            }
        }
    }

    public override void JoinRoom(string playerId, int level, int bingos, int doubles, int lines)
    {

        base.JoinRoom(playerId, level, bingos, doubles, lines);

        // Our player joined
        PlayerInRoom player = new PlayerInRoom();
        // The new entry starts with zero prizes whatever counts were passed in, and it replaces
        // any entry already stored under the same id.
        player.playerId = playerId;
        player.bingos = 0;
        player.doubles = 0;
        player.lines = 0;
        playersInRoom[playerId] = player;
        numPlayers++;

        roomBroadcaster.BroadcastGameInfo(CurrentGameInfo.BuildPlayersCards(numPlayers, numCards));

        // And I send the message
        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerJoinRoomChatMessage(playerId), null);

        // Start the game if it is me
        if (playerId.Equals(PlayerController.Instance.GetPlayerId()))
        {
            StartNewGame();
        }
    }

    public override void NewLevel(int newlevel)
    {

        base.NewLevel(newlevel);

        Debug.Log("NewLevel " + newlevel);
        if (newlevel != level)
        {

            level = newlevel;
            for (int i = 0; i < InfoController.Instance.GameInfo.Bots.Length; ++i)
            {
                // Equality means only the bots tied to the level just reached are added, and each
                // one also buys cards.
                if (InfoController.Instance.GameInfo.Bots[i].level == level)
                {
                    Debug.Log("New Bot");
                    PlayerBot bot = PlayerBot.NewBot(InfoController.Instance.GameInfo.Bots[i]);
                    bot.InitBotAndBuy(this);
                    roomBroadcaster.RegisterReceiver(bot);
                }
            }
        }
    }

    public override void BuyCards(string playerId, int ncards, bool noRepitNumbers)
    {
        base.BuyCards(playerId, ncards, noRepitNumbers);
        if (playerId.Equals(PlayerController.Instance.GetPlayerId()))
        {
            // Calls WaitToStartLoop every second, starting after a one-second delay.
            InvokeRepeating("WaitToStartLoop", 1f, 1f);
            StoreNumCardsFromLastJackpot(this.roomProperties.roomName);
        }
    }

    public override void LeaveRoom(string playerId)
    {

        base.LeaveRoom(playerId);
        CancelInvoke("WaitToStartLoop");
        CancelInvoke("BallsCallOutLoop");

        // And I send the message
        roomBroadcaster.BroadcastGameChatMessage(ChatMessage.BuildPlayerLeaveRoomChatMessage(playerId), null);

        // End game
        _GameState = GameState.ExitRoom;
        roomBroadcaster.BroadcastGameState(_GameState, playerId);
    }

    protected override void StartNewGame()
    {
        base.StartNewGame();
        StoreNumCardsFromLastJackpot(this.roomProperties.roomName);
    }

    public override string GetMatchId()
    {
        // Appends the server time to the minute, so two calls in the same room within one minute
        // return the same id.
        return roomProperties.roomName + BackendController.GetServerTime().ToString("yyMMddHHmm");
    }

    public override void AddJackpot(int numcards)
    {
    }

    #endregion

    #region Private Methods
    private void LoadNumCardsFromLastJackpot(string roomName)
    {
        if (PlayerPrefs.HasKey(JACKPOT + roomName))
        {
            int numCards = PlayerPrefs.GetInt(JACKPOT + roomName) + 500;
            // A stored 300 reads as 800, while a stored 600 reads as 1100; that is at least 1000,
            // so both the key and the counter are reset to 500.
            if (numCards >= 1000)
            {
                PlayerPrefs.SetInt(JACKPOT + roomName, 500);
                numCards = 500;
            }
            numCardsFromLastJackpot = numCards;
        }
        else
        {
            // With no saved key the counter starts at 500, which is stored as 0 under the offset.
            PlayerPrefs.SetInt(JACKPOT + roomName, 0);
            numCardsFromLastJackpot = 500;
        }
    }
    #endregion
}
