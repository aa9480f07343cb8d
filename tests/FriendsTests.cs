/*
 * Drives the online social screens end to end: accounts are seeded in PlayFab before the game logs
 * in, the game starts online, server socket events are injected as text commands, and the tests
 * compare the rendered rows and the backend's records. Account, EnterRoomWith, OpenFriendsWithBob
 * and Friends build that setup in that kind of order, while Rows flattens any list into one string
 * per row so a whole list is compared in one assertion.
 */
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class FriendsTests : OnlineTest
{
    // Another player's account in the PlayFab stand-in, with the coins its games posted (before the game logs in).
    static string Account(string name, int periodCoins, int room3Coins)
    {
        // Filled by the login callback; the next line takes four characters of it, so the callback
        // must already have run when LoginWithCustomID returns.
        string id = null;
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = name, CreateAccount = true }, result => id = result.PlayFabId, null);
        // The rows asserted in the tests show only the name before the separator, such as Bob, not
        // the id characters after it.
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name + "||" + id.Substring(0, 4) }, null, null);
        // PeriodCoins feeds the top-50 board and Room3 the Online 75 room board, as the first
        // test's expected rows show.
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "PeriodCoins", Value = periodCoins }, new StatisticUpdate { StatisticName = "Room3", Value = room3Coins } }
        }, null, null);
        return id;
    }

    static void EnterRoomWith(string playerId)
    {
        StartOnline();
        Run("call MainMenu.onSkipTutorial");
        Run("call MainMenu.onGame 3");
        EngineHost.Run(2f);
        // Announces a second player named Bob with the given id, then opens the players list whose
        // row the last line checks.
        Run("server playerJoinedRoom {\"playerInfo\":{\"playerId\":\"" + playerId + "\",\"playerName\":\"Bob\",\"avatar\":2,\"fbPicture\":\"\",\"level\":3,\"totalBingos\":0,\"totalDoubles\":0,\"totalLines\":0}}");
        Run("call SocialChatGUI.OnOpenPlayers");
        Assert.Equal("Bob", TextOf(Find<PlayerItemGUI>("PlayerItemGUI[1]").nameText));
    }

    static string[] Rows<T>(Component content) where T : Component
    {
        // Only active components count, and each row's texts, empty ones included, are joined by
        // single spaces, so a row whose last text is empty ends in a space, as in "#1 Cy 30 ".
        return content.GetComponentsInChildren<T>().Select(row => string.Join(" ", row.GetComponentsInChildren<UnityEngine.UI.Text>().Select(text => text.text))).ToArray();
    }

    // Bob is the player's friend in PlayFab; the friends panel opens.
    static string OpenFriendsWithBob()
    {
        string bob = Account("Bob", 0, 0);
        StartOnline();
        PlayFabClientAPI.AddFriend(new AddFriendRequest { FriendPlayFabId = bob }, null, null);
        Run("call EconomicGUI.OpenPanelFriends");
        return bob;
    }

    // The server's answer to findFriends; the rows of the list.
    static string[] Friends(string bob, bool online, string room)
    {
        // Online75 is expected to read Online 75 in Bob's row, and an empty room to read Lobby.
        Run("server friends {\"friends\":[{\"userId\":\"" + bob + "\",\"isOnline\":" + (online ? "true" : "false") + ",\"room\":\"" + room + "\"}]}");
        return Rows<FriendItemGUI>(Find<FriendsContent>());
    }

    [Fact]
    public void LeaderboardsListThePlayersByTheCoinsTheirGamesPosted()
    {
        Account("Bob", 50, 0);
        Account("Cy", 0, 30);
        EnterRoomWith("p2");
        string me = PlayerController.Instance.GetPlayerId();
        // One round in room 3: the called balls are card 0's first five numbers, those five cells
        // are marked and the line is claimed before the server confirms it for this player.
        Run("server newGameState {\"gameState\":\"Waiting\"}");
        Run("call GameGUI.SelectCards 1");
        Run("server newGameState {\"gameState\":\"ToLine\"}");
        Run("server nextBall {\"ballsLeft\":70,\"ballsOnHype\":[],\"ballsCalled\":[" + string.Join(",", RoomController.Instance.GetCard(0).numbers.Take(5)) + "]}");
        for (int cell = 0; cell < 5; cell++) Run("call Room75Card0/CardGUI.OnCellClick " + cell);
        Run("call Room75Card0/CardGUI.OnCallClick");
        Run("server newGameState {\"gameState\":\"Line\",\"playerId\":\"" + me + "\"}");
        Run("server gameWinners {\"gameWinners\":{\"lines\":[\"" + me + "\"]}}");
        Run("server newGameState {\"gameState\":\"ToDoubleLine\"}");
        Run("server newGameState {\"gameState\":\"EndGame\"}");
        EngineHost.Run(8f);
        Run("call GameGUI.OnGameResultOK");

        Run("call EconomicGUI.OpenPanelLeaderboard");
        EconomicGUI.LeaderboardGUI leaderboard = Find<EconomicGUI>().m_LeaderboardGUI;
        Assert.Equal("Online 75", TextOf(leaderboard.roomName));
        // The room board ranks by Room3 coins: Cy 30, then the player as Ann with the 1 coin the
        // line won, then Bob 0.
        Assert.Equal(new[] { "#1 Cy 30 ", "#2 Ann 1 ", "#3 Bob 0 " }, Rows<LeaderboardItemGUI>(leaderboard.roomLeaderboardContent));
        Assert.Equal("#2", TextOf(leaderboard.roomLeaderboardPositionGUI.positionText));
        Run("call EconomicGUI.OnNextRoomLeaderboard");
        // The next room holds no coins from this run, so the player's position and coins are
        // expected hidden.
        Assert.False(leaderboard.roomLeaderboardPositionGUI.positionText.gameObject.activeInHierarchy);
        Assert.False(leaderboard.roomLeaderboardPositionGUI.coinsText.gameObject.activeInHierarchy);
        Run("call EconomicGUI.SelectTop50Leaderboard");
        // The top 50 ranks by PeriodCoins and adds each place's reward: +10 for first, matching
        // GetLeaderboardReward(1) in InfoTests, then +6 and +4.
        Assert.Equal(new[] { "#1 Bob 50 +10", "#2 Ann 1 +6", "#3 Cy 0 +4" }, Rows<LeaderboardItemGUI>(leaderboard.leaderboardContent));
        Assert.Equal(("#2", "1", "+6"), (TextOf(leaderboard.leaderboardPositionGUI.positionText), TextOf(leaderboard.leaderboardPositionGUI.coinsText), TextOf(leaderboard.leaderboardPositionGUI.ticketsText)));
        Run("call EconomicGUI.SelectFriendsLeaderboard");
        Assert.Equal(new[] { "#1 Ann 1 " }, Rows<LeaderboardItemGUI>(leaderboard.friendLeaderboardContent));
        Assert.Equal(1, PlayerController.Instance.GetPeriodCoinsRoom(3));
    }

    [Fact]
    public void TheRoomLeaderboardWalksTheRoomsAndTheResetCountsDown()
    {
        Account("Bob", 50, 5);
        StartOnline();
        // With the reset an hour away, two more seconds of engine time leave the countdown at 59
        // minutes and some seconds.
        PlayerController.Instance.Player.periodNextResetTime = BackendController.GetServerTime().AddHours(1);
        Run("call EconomicGUI.OpenPanelLeaderboard");
        EconomicGUI.LeaderboardGUI leaderboard = Find<EconomicGUI>().m_LeaderboardGUI;
        Run("call EconomicGUI.SelectRoomLeaderboard");
        Assert.Equal("Classic 75", TextOf(leaderboard.roomName));
        // Previous is off at the first room and clicking it changes nothing; three steps forward
        // reach index 3, Online 75, where Bob's 5 Room3 coins show.
        Assert.False(leaderboard.prevButton.interactable);
        Run("call EconomicGUI.OnPrevRoomLeaderboard");
        Assert.Equal("Classic 75", TextOf(leaderboard.roomName));
        for (int i = 0; i < 3; i++) Run("call EconomicGUI.OnNextRoomLeaderboard");
        Assert.Equal("Online 75", TextOf(leaderboard.roomName));
        Assert.Equal(new[] { "#1 Bob 5 " }, Rows<LeaderboardItemGUI>(leaderboard.roomLeaderboardContent));
        Assert.True(leaderboard.prevButton.interactable);
        EngineHost.Run(2f);
        Assert.Matches(@"^59m \d+s$", TextOf(leaderboard.time2ResetText));

        Run("call EconomicGUI.OnShareLeaderboard");
        Assert.True(FacebookController.IsLoggedIn());
        // Bob's 50 period coins put the player second in the stored top-50 position.
        Assert.Equal(2, BackendController.leaderboardPosition);
    }

    [Fact]
    public void AddsAPlayerOfTheRoomAsAFriend()
    {
        string bob = Account("Bob", 0, 0);
        EnterRoomWith(bob);
        PlayerItemGUI row = Find<PlayerItemGUI>("PlayerItemGUI[1]");
        Assert.True(row.addfriendButton.gameObject.activeInHierarchy);

        Run("call PlayerItemGUI[1].AddFriend");

        Assert.False(row.addfriendButton.gameObject.activeInHierarchy);
        Assert.True(BackendController.IsFriend(bob));
        // The assertion sits inside the callback, so it runs only when the friends list answer
        // arrives.
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest(), result => Assert.Equal(bob, result.Friends.Single().FriendPlayFabId), null);
    }

    [Fact]
    public void TheFriendsListShowsWhereTheFriendsAreAndTheUnlockedBots()
    {
        string bob = OpenFriendsWithBob();
        // Opening the panel emitted findFriends with the friend ids as its first argument, here a
        // list holding Bob alone.
        Assert.Equal(new List<string> { bob }, GameServer.Emitted.Last(e => e.Event == "findFriends").Args[0]);

        // Bob comes first, then Lucy and Max, the unlocked bots, shown offline.
        Assert.Equal(new[] { "Bob Online 75", "Offline Lucy", "Offline Max" }, Friends(bob, true, "Online75"));
        Assert.Equal(new[] { "Bob Lobby" }, Friends(bob, true, "").Take(1));
        Friends(bob, false, "");
        Assert.True(Find<FriendItemGUI>().offlineText.activeInHierarchy);

        Run("call EconomicGUI.OnInvite");
        Assert.True(FacebookController.IsLoggedIn());
    }

    [Fact]
    public void RemovesAFriendFromTheListAfterTheConfirmation()
    {
        string bob = OpenFriendsWithBob();
        Friends(bob, false, "");
        FriendDeleteDialogGUI dialog = Find<EconomicGUI>().m_FriendsGUI.friendDeleteDialogGUI;
        // Delete only opens the confirmation with Bob's name; cancel closes it without removing
        // him.
        Run("call FriendItemGUI.OnDelete");
        Assert.Equal("Bob", TextOf(dialog.playerNameText));
        Run("call FriendDeleteDialogGUI.OnCancel");
        Assert.False(dialog.gameObject.activeInHierarchy);
        Assert.True(BackendController.IsFriend(bob));

        Run("call FriendItemGUI.OnDelete");
        Run("call FriendDeleteDialogGUI.OnDelete");
        // After half a second of engine time Bob is gone from BackendController and from the list,
        // leaving the two bots.
        EngineHost.Run(0.5f);

        Assert.False(BackendController.IsFriend(bob));
        Assert.Equal(new[] { "Offline Lucy", "Offline Max" }, Rows<FriendItemGUI>(Find<FriendsContent>()));
    }

    [Fact]
    public void ReportsAPlayerWithAComment()
    {
        string bob = Account("Bob", 0, 0);
        EnterRoomWith(bob);
        Run("call PlayerItemGUI[1].OnReportPlayer");
        PlayersGUI players = Find<PlayersGUI>();
        Assert.Equal("Bob", TextOf(players.m_ReportPlayerName));
        Run("call PlayersGUI.ReportPlayerYes");
        GameGUI.ReportPlayerGUI report = Find<GameGUI>().m_ReportPlayerGUI;
        Assert.Equal("Bob", TextOf(report.player));
        // The report button stays off until a comment is set through the command.
        Assert.False(report.reportButton.interactable);

        Run("set GameGUI.m_ReportPlayerGUI.comment rude in chat");
        Assert.True(report.reportButton.interactable);
        Run("call GameGUI.OnReportPlayer");

        Assert.True(report.popupReported.activeInHierarchy);
        Assert.False(report.popup.activeInHierarchy);
        // Exactly one report is kept, from the logged-in PlayFab id about Bob, with the comment as
        // typed.
        PlayerReport kept = PlayFabBackend.Reports.Single();
        Assert.Equal((BackendController.PlayFabId, bob, "rude in chat"), (kept.ReporterId, kept.ReporteeId, kept.Comment));
    }
}
