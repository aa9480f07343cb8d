/*
 * Drives the admin scene through the OnlineTest helpers and checks what it shows. Run takes script
 * lines: a "call" line names a GUI method with its argument, and a "server" line gives an event
 * name and a JSON body for the client to handle. The asserts read texts through TextOf, check
 * which objects are active, and inspect the events the client sent. GameServer.Emitted keeps those
 * events in order, so Last gives the newest.
 */
using System.IO;
using System.Linq;
using BestHTTP.SocketIO;
using PlayFab;
using PlayFab.ClientModels;
using Xunit;

public class AdminTests : OnlineTest
{
    [Fact]
    public void PicksARoomAndWatchesWhatItsEventsSay()
    {
        Start("Admin");
        AdminGUI admin = Find<AdminGUI>();
        // Group 0 is listed as "*". Selecting it fills m_RoomNames, where index 0 holds the
        // offline room and index 3 the online room used below.
        Assert.Equal("*", TextOf(admin.m_GroupNames[0]));
        Run("call AdminGUI.SelectGroup 0");
        Assert.Equal("Classic75-Bingo75-offline", TextOf(admin.m_RoomNames[0]));
        Assert.Equal("Online75-Bingo75-online", TextOf(admin.m_RoomNames[3]));

        Run("call AdminGUI.SelectRoom 3");
        Assert.Equal("Online75-Bingo75", TextOf(admin.m_RoomName));
        Assert.True(admin.m_AddJackpotButton.gameObject.activeInHierarchy);
        GameInfoAdmin info = Find<GameInfoAdmin>();
        Assert.StartsWith("IdAdmin", TextOf(info.m_Id));
        // Choosing room 3 makes the client send joinOrCreateRoom with "Online75" as its first
        // argument.
        Assert.Contains(GameServer.Emitted, e => e.Event == "joinOrCreateRoom" && (string)e.Args[0] == "Online75");
        LoginResult admins = null;
        // Logging in with the custom ID built from the room name must give the PlayFab ID the
        // backend holds. The assert relies on the success callback having run by then; otherwise
        // admins would still be null.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "ADMIN_1.29_Online75" }, result => admins = result, error => { });
        Assert.Equal(BackendController.PlayFabId, admins.PlayFabId);
        // The admin path writes no player.gd into the data folder.
        Assert.False(File.Exists(Path.Combine(DataPath, "player.gd")));

        Run("server playerJoinedRoom {\"playerInfo\":{\"playerId\":\"p1\",\"playerName\":\"Ann\",\"avatar\":3,\"fbPicture\":\"\",\"level\":4,\"totalBingos\":1,\"totalDoubles\":2,\"totalLines\":3}}");
        Run("server totalCardsAndJackpot {\"jackpotTotalCards\":620,\"gameTotalCards\":12}");
        Run("server newGameState {\"gameState\":\"Waiting\",\"gameNum\":7}");
        // With one second left the ready marker is up. At zero and in ToLine it gives way to the
        // go marker, as the asserts after the table check.
        Run("server secondsLeft {\"secondsLeft\":1}");
        Assert.True(info.m_Ready.activeInHierarchy);
        Run("server secondsLeft {\"secondsLeft\":0}");
        Run("server newGameState {\"gameState\":\"ToLine\",\"gameNum\":7}");
        Run("server nextBall {\"ballsLeft\":72,\"ballsOnHype\":[],\"ballsCalled\":[5,17,42]}");
        // Each expected text pairs with the field at the same place. 12 and 620 come from
        // gameTotalCards and jackpotTotalCards. 3 and 42 come from the three balls [5,17,42].
        // ToLine is the last game state, and 1 is the single joined player.
        Assert.Equal(new[] { "1", "12", "0", "42", "3", "42", "ToLine", "620", "96", "48", "24", "2", "NaN" },
            new[] { info.m_NumPlayersText, info.m_NumCardsText, info.m_Seconds2StartText, info.m_BallsLeftJackpotText, info.m_BallsCalledText,
                info.m_LastBallCalledText, info.m_GameStateText, info.m_JackpotReward, info.m_BingoReward, info.m_DoubleReward, info.m_LineReward,
                info.m_GamesStarted, info.m_AverageCards }.Select(TextOf));
        Assert.True(info.m_Go.activeInHierarchy);
        Assert.False(info.m_Ready.activeInHierarchy);

        // Range(1, 46) sends balls 1 to 46, so the last ball shows 46 and balls left shows the 29
        // from the event.
        Run("server nextBall {\"ballsLeft\":29,\"ballsOnHype\":[],\"ballsCalled\":[" + string.Join(",", Enumerable.Range(1, 46)) + "]}");
        Assert.Equal("29", TextOf(info.m_BallsLeftText));
        Assert.Equal("46", TextOf(info.m_LastBallCalledText));
    }

    [Fact]
    public void LeavesTheRoomWhileAddJackpotLeavesTheJackpotToTheRoomMaster()
    {
        Start("Admin");
        Run("call AdminGUI.SelectGroup 0");
        Run("call AdminGUI.SelectRoom 3");
        Run("server totalCardsAndJackpot {\"jackpotTotalCards\":620,\"gameTotalCards\":12}");
        // After AddJackpot the controller's jackpotTotalCards still reads the 620 from the last
        // totalCardsAndJackpot event.
        Run("call AdminGUI.AddJackpot");
        Assert.Equal(620, MultiplayerController.Instance.jackpotTotalCards);

        // Leaving sends leaveRoom as the newest event and hides the room panel. The room stays in
        // the list and the state text becomes ExitRoom.
        Run("call AdminGUI.OnLeaveRoom");
        Assert.Equal("leaveRoom", GameServer.Emitted.Last().Event);
        AdminGUI admin = Find<AdminGUI>();
        Assert.False(admin.m_RoomPanel.activeSelf);
        Assert.Equal("Online75-Bingo75-online", TextOf(admin.m_RoomNames[3]));
        Assert.Equal("ExitRoom", Find<GameInfoAdmin>().m_GameStateText.text);

        // Selecting room 4 afterwards joins Online90. The info panel then shows that room's
        // totals, 30 cards and 900 for the jackpot, instead of the old 12 and 620.
        Run("call AdminGUI.SelectRoom 4");
        Assert.Equal("Online90", GameServer.Emitted.Last(e => e.Event == "joinOrCreateRoom").Args[0]);
        Run("server totalCardsAndJackpot {\"jackpotTotalCards\":900,\"gameTotalCards\":30}");
        Assert.Equal(("30", "900"), (TextOf(Find<GameInfoAdmin>().m_NumCardsText), TextOf(Find<GameInfoAdmin>().m_JackpotReward)));
    }
}
