// The Game scene's tutorial end dialog, unread chat badge and players list (see GameScene.cs).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Adds the tutorial end dialog to GameGUI and the unread badge and players scroll to the chat
    /// side. GetComponentsInChildren with true includes hidden objects, which the PlayersGUI needs
    /// because it was built hidden. Index 0 takes the first one found, and the call throws if none
    /// exists.
    /// </summary>
    static void TutorialAndSocial(GameGUI game, SocialChatGUI social)
    {
        game.m_TutorialEndDialog = Build.Obj("m_TutorialEndDialog", game.transform, false);
        game.m_TutorialEndText = Build.Add<Text>("m_TutorialEndText", game.m_TutorialEndDialog.transform);
        social.m_MsgNumGameObject = Build.Obj("m_MsgNumGameObject", social.transform, false);
        social.m_MsgNumText = Build.Add<Text>("m_MsgNumText", social.m_MsgNumGameObject.transform);
        PlayersGUI players = social.gameObject.GetComponentsInChildren<PlayersGUI>(true)[0];
        players.m_PlayersScroll = Build.Add<ScrollRect>("m_PlayersScroll", players.transform).gameObject;
        players.m_PlayersContent = Build.Obj("m_PlayersContent", players.m_PlayersScroll.transform);
    }
}
