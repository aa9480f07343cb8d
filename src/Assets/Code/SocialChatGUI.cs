using I2.Loc;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.MultiplayerModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SocialChatGUI : MonoBehaviour, IRoomReceiver
{
    public ChatGUI m_ChatGUI;

    public PlayersGUI m_PlayersGUI;

    public GameObject m_MsgNumGameObject;

    public Text m_MsgNumText;

    public GameObject m_RequestsNumGameObject;

    public Text m_RequestsNumText;

    private static List<string> privateChatsAcceptedByOthers = new List<string>();

    private static List<string> privateChatsAcceptedByMe = new List<string>();

    private int nummsg2read;

    private RoomProperties roomProperties;

    private static int playercolorcount = 0;

    private static Color[] colors = new Color[10]
    {
        new Color(0.078125f, 0.44921875f, 0.11328125f, 1f),
        Color.blue, Color.red, Color.magenta, Color.gray,
        Color.black, new Color(0.734375f, 0f, 1f, 1f),
        new Color(0f, 0.54296875f, 1f, 1f),
        new Color(1f, 0.43359375f, 0f, 1f),
        new Color(1f, 0.43359375f, 1f, 1f)
    };

    private static Dictionary<string, Color> playerColors = new Dictionary<string, Color>();

    public void OnGameChatMessage(ChatMessage msg, string senderId)
    {
        Color c = GetPlayerColor(msg.user);
        m_ChatGUI.OnGameChatMessage(msg, senderId, c);
        if (msg.type == ChatMessageType.Normal || msg.type == ChatMessageType.Sticker)
        {
            nummsg2read++;
            SetNumMessages2Read();
        }
    }

    private void SetNumMessages2Read()
    {
        if (!m_ChatGUI.gameObject.activeInHierarchy && nummsg2read > 0)
        {
            m_MsgNumText.text = nummsg2read.ToString();
            m_MsgNumGameObject.SetActive(value: true);
        }
        else
        {
            nummsg2read = 0;
            m_MsgNumGameObject.SetActive(value: false);
        }
    }

    public void OnRoomProperties(RoomProperties _RoomProperties)
    {
        roomProperties = _RoomProperties;
    }

    public void OnGameState(GameState gameState, string userId)
    {
        Color color = GetPlayerColor(userId);
        if (gameState == GameState.Line)
        {
            Texture playerSprite = InfoController.Instance.GetPlayerSprite(userId);
            string playerName = InfoController.Instance.GetPlayerName(userId);
            string sentine = I2.Loc.LocalizationManager.GetTermTranslation("player.calls.line");
            m_ChatGUI.NewMessageToSlider(ChatMessageType.Line, userId, playerName + sentine, playerSprite, isBig: false, color);
        }
        else if (gameState == GameState.DoubleLine)
        {
            Texture playerSprite = InfoController.Instance.GetPlayerSprite(userId);
            string playerName = InfoController.Instance.GetPlayerName(userId);
            string sentine = I2.Loc.LocalizationManager.GetTermTranslation("player.calls.doubleline");
            m_ChatGUI.NewMessageToSlider(ChatMessageType.DoubleLine, userId, playerName + sentine, playerSprite, isBig: false, color);
        }
        else if (gameState == GameState.Bingo)
        {
            Texture playerSprite = InfoController.Instance.GetPlayerSprite(userId);
            string playerName = InfoController.Instance.GetPlayerName(userId);
            string sentine = LocalizationManager.GetTermTranslation("player.calls.bingo");
            m_ChatGUI.NewMessageToSlider(ChatMessageType.Bingo, userId, playerName + sentine, playerSprite, isBig: false, color);
        }

        m_PlayersGUI.PutPlayers2Slider();
    }

    public void OnBallCallOut(IList<int> number)
    {
    }

    public void OnUpdateAllCards()
    {
    }

    public void OnUpdateCard(int numcard)
    {
    }

    public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
    {
    }

    public void OnRanking(Dictionary<string, int> ranking)
    {
    }

    public void OnOpenXat()
    {
        m_ChatGUI.OpenXat();
        SetNumMessages2Read();
    }

    public void OnCloseXat()
    {
        m_ChatGUI.CloseXat();
        SetNumMessages2Read();
    }

    public static Color GetPlayerColor(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
        {
            return Color.blue;
        }
        if (playerColors.ContainsKey(playerId))
        {
            return playerColors[playerId];
        }
        playerColors[playerId] = colors[playercolorcount];
        playercolorcount++;
        if (playercolorcount >= colors.Length)
        {
            playercolorcount = 0;
        }
        return playerColors[playerId];
    }

    public void OnOpenPlayers()
    {
        m_PlayersGUI.OpenPlayers();
    }

    public void OnClosePlayers()
    {
        m_PlayersGUI.ClosePlayers();
    }
}
