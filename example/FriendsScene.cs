// The friends and leaderboard panels of EconomicGUI (MainMenu and Game, see Scenes.cs), and the Game scene's players list
// and report popups: lists, row prefabs, the delete dialog, the panel's move-in loading the friends list.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fills the friends panel that Economic built: the content list, the row prefab, an active
    /// invite button and the hidden delete dialog. No rows are made here; the listener makes the
    /// content load the friends list when the panel's move-in ends.
    /// </summary>
    static void Friends(EconomicGUI.FriendsGUI friends)
    {
        Transform panel = friends.panel.transform;
        friends.friendsContent = Build.Add<FriendsContent>("FriendsContent", panel);
        friends.friendsContent.friendsPrefab = Build.Prefab("FriendItem");
        // FriendItemGUI and a hidden botLocationText child go on the prefab itself, so every row
        // copied from it carries both.
        FriendItemGUI item = friends.friendsContent.friendsPrefab.AddComponent<FriendItemGUI>();
        item.botLocationText = Build.Add<Text>("botLocationText", item.transform, false);
        friends.panel_anim.m_OnMoveInEnded.AddListener(friends.friendsContent.LoadFriendsList);
        friends.inviteButton = Build.Obj("inviteButton", panel);
        friends.friendDeleteDialogGUI = Build.Add<FriendDeleteDialogGUI>("FriendDeleteDialog", panel, false);
    }

    /// <summary>
    /// Builds three hidden tabs (top 50, friends, room) that share one row prefab, each with its
    /// own position block and content list. The isFriends and isRoom flags are set only on the
    /// friends and room tabs, which tells their position blocks and content lists apart from the
    /// top 50 tab's. The room name text exists only in the room tab.
    /// </summary>
    static void Leaderboard(EconomicGUI.LeaderboardGUI leaderboard)
    {
        Transform panel = leaderboard.panel.transform;
        leaderboard.leaderboardTop50 = Build.Obj("leaderboardTop50", panel, false);
        leaderboard.leaderboardFriends = Build.Obj("leaderboardFriends", panel, false);
        leaderboard.leaderboardRoom = Build.Obj("leaderboardRoom", panel, false);
        // One prefab with one LeaderboardItemGUI, assigned to all three content lists below.
        GameObject prefab = Build.Prefab("LeaderboardItem");
        prefab.AddComponent<LeaderboardItemGUI>();
        leaderboard.leaderboardPositionGUI = Position(leaderboard.leaderboardTop50.transform);
        leaderboard.friendLeaderboardPositionGUI = Position(leaderboard.leaderboardFriends.transform);
        leaderboard.roomLeaderboardPositionGUI = Position(leaderboard.leaderboardRoom.transform);
        leaderboard.leaderboardContent = Build.Add<LeaderboardContent>("LeaderboardContent", leaderboard.leaderboardTop50.transform);
        leaderboard.friendLeaderboardContent = Build.Add<LeaderboardContent>("LeaderboardContent", leaderboard.leaderboardFriends.transform);
        leaderboard.roomLeaderboardContent = Build.Add<LeaderboardContent>("LeaderboardContent", leaderboard.leaderboardRoom.transform);
        // Chained assignment: the friends tab's position block and its content both get true.
        leaderboard.friendLeaderboardPositionGUI.isFriends = leaderboard.friendLeaderboardContent.isFriends = true;
        leaderboard.roomLeaderboardPositionGUI.isRoom = leaderboard.roomLeaderboardContent.isRoom = true;
        leaderboard.leaderboardContent.leaderboardPrefab = leaderboard.friendLeaderboardContent.leaderboardPrefab = leaderboard.roomLeaderboardContent.leaderboardPrefab = prefab;
        leaderboard.shareButton = Build.Obj("shareButton", panel);
        leaderboard.time2ResetText = Build.Add<Text>("time2ResetText", panel);
        leaderboard.roomName = Build.Add<Text>("roomName", leaderboard.leaderboardRoom.transform);
        leaderboard.prevButton = Build.Add<Button>("prevButton", panel);
        leaderboard.nextButton = Build.Add<Button>("nextButton", panel);
    }

    /// <summary>
    /// The first In makes positionGameObject, coinsGameObject and bonusGameObject hidden children.
    /// The next three calls read those fields, so they must come after it, and each adds one text;
    /// the bonus object holds ticketsText.
    /// </summary>
    static LeaderboardPositionGUI Position(Transform parent)
    {
        LeaderboardPositionGUI position = Build.Add<LeaderboardPositionGUI>("Position", parent);
        In(position.transform, position, "positionGameObject", "coinsGameObject", "bonusGameObject");
        In(position.positionGameObject.transform, position, "positionText");
        In(position.coinsGameObject.transform, position, "coinsText");
        In(position.bonusGameObject.transform, position, "ticketsText");
        return position;
    }

    /// <summary>
    /// Adds a hidden report popup to the players list, holding the reported player's name and
    /// picture.
    /// </summary>
    static void Players(PlayersGUI players)
    {
        players.m_ReportPlayer = Build.Obj("m_ReportPlayer", players.transform, false);
        players.m_ReportPlayerName = Build.Add<Text>("m_ReportPlayerName", players.m_ReportPlayer.transform);
        players.m_ReportPlayerImage = Build.Add<RawImage>("m_ReportPlayerImage", players.m_ReportPlayer.transform);
    }

    /// <summary>
    /// popupReported is a sibling of the popup under GameGUI, not its child, so hiding the popup
    /// does not hide the label.
    /// </summary>
    static void ReportPlayer(GameGUI game)
    {
        GameObject popup = Build.Obj("reportPlayerPopup", game.transform, false);
        game.m_ReportPlayerGUI = new GameGUI.ReportPlayerGUI
        {
            popup = popup,
            popupReported = Build.Label("popupReported", "Player reported", game.transform, false).gameObject,
            player = Build.Add<Text>("player", popup.transform),
            reportButton = Build.Add<Button>("reportButton", popup.transform),
            comment = Build.Add<InputField>("comment", popup.transform)
        };
        // Runs OnCommentChange on each edit of the comment field, without the text; this needs the
        // comment field, so it follows the initializer.
        Build.OnChange(game.m_ReportPlayerGUI.comment.onValueChanged, game.OnCommentChange);
    }
}
