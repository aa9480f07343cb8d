// The Game scene's notification popups (new level, unlocked friend and room, chest reward), each holding its texts and buttons.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds four hidden popups directly under GameGUI and fills NotificationsGUI with their
    /// parts: the level texts and buttons, the friend's picture, name and buttons, the room's
    /// picture, texts and buttons, and for the chests popup a result object with its picture and a
    /// result holding the coins and tickets texts.
    /// </summary>
    static void Notifications(GameGUI game)
    {
        Transform t = game.transform;
        // The popups are made before the initializer because its members' components are parented
        // to their transforms.
        GameObject level = Build.Obj("newLevelPopup", t, false), friend = Build.Obj("unlockedFriendPopup", t, false);
        GameObject room = Build.Obj("unlockedRoomPopup", t, false), chests = Build.Obj("chestsRewardPopup", t, false);
        // Both result objects sit hidden inside the chests popup and apart from each other, so
        // showing the popup alone shows neither result.
        GameObject item = Build.Obj("chestsRewardResultObject", chests.transform, false), coins = Build.Obj("chestsRewardResultCoins", chests.transform, false);
        game.m_NotificationsGUI = new GameGUI.NotificationsGUI
        {
            newLevelPopup = level,
            unlockedFriendPopup = friend,
            unlockedRoomPopup = room,
            newLeveText = Build.Add<Text>("newLeveText", level.transform),
            newLeveRewardText = Build.Add<Text>("newLeveRewardText", level.transform),
            unlockLevelShareButton = Build.Add<Button>("unlockLevelShareButton", level.transform),
            unlockLevelOKButton = Build.Add<Button>("unlockLevelOKButton", level.transform),
            unlockedFriendRawImage = Build.Add<RawImage>("unlockedFriendRawImage", friend.transform),
            unlockedFriendNameText = Build.Add<Text>("unlockedFriendNameText", friend.transform),
            unlockFriendShareButton = Build.Add<Button>("unlockFriendShareButton", friend.transform),
            unlockFriendOKButton = Build.Add<Button>("unlockFriendOKButton", friend.transform),
            unlockedRoomRawImage = Build.Add<RawImage>("unlockedRoomRawImage", room.transform),
            unlockedRoomBingoTypeText = Build.Add<Text>("unlockedRoomBingoTypeText", room.transform),
            unlockedRoomOnlineText = Build.Add<Text>("unlockedRoomOnlineText", room.transform),
            unlockRoomShareButton = Build.Add<Button>("unlockRoomShareButton", room.transform),
            unlockRoomPlayNewRoomButton = Build.Add<Button>("unlockRoomPlayNewRoomButton", room.transform),
            chestsRewardPopup = chests,
            chestsRewardResultObject = item,
            chestsRewardRawImage = Build.Add<RawImage>("chestsRewardRawImage", item.transform),
            chestsRewardResultCoins = coins,
            chestsRewardCoinsText = Build.Add<Text>("chestsRewardCoinsText", coins.transform),
            chestsRewardTicketsText = Build.Add<Text>("chestsRewardTicketsText", coins.transform)
        };
    }
}
