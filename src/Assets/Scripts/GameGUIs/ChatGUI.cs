/*
 * Shows a chat panel. Typed text and chosen stickers go out through RoomController, and messages
 * coming back from the room are turned into UI rows. OnGameChatMessage sorts each incoming message
 * by type. NewMessageToSlider then creates a prefab row and asks its ChatMessageGUI for a height.
 * It grows the scroll content by that height and scrolls to the newest row. Selection targets on
 * the EventSystem are switched when the panel or the sticker picker opens or closes.
 */
using System;
using I2.Loc;
using MyExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ChatGUI : MonoBehaviour
{

    public GameObject m_PublicChatTitle;

    public InputField ChatInputField;


    public Button m_ChatStickersButton;
    public GameObject m_ChatStickersPanel;
    public GameObject m_LeftChatButton;
    public Button m_AddFriendButton;

    public GameObject m_ChatScroll;
    public GameObject m_ChatContent;
    public GameObject m_Profile;


    public RawImage m_BgImage;

    public GameObject m_ChatMessagePrefab;
    public GameObject m_ChatStickerPrefab;
    public GameObject m_ChatCallPrefab;

    /// <summary>
    /// m_ChatStickers and m_ChatStickersSize are read at the same index, so entry i of the size
    /// array chooses the big image slot for sticker i.
    /// </summary>
    public Texture[] m_ChatStickers;
    public bool[] m_ChatStickersSize; // if its true NEW Size

    public GameObject m_WaitingResponse;

    public int nMessages;
    public float contentHeight;
    public float swift;


    public GameObject m_ChatBanned;


    /// <summary>
    /// Each of these objects is handed to the EventSystem as the selected control when the matching
    /// open or close step runs.
    /// </summary>
    public GameObject m_DefaultSelectedOnOpen;
    public GameObject m_DefaultSelectedOnChatBanned;
    public GameObject m_DefaultSelectedOnClose;

    public GameObject m_DefaultSelectedOnOpenStickers;
    public GameObject m_DefaultSelectedOnCloseStickers;


    /// <summary>
    /// The banned overlay is set from the player's state here, and OpenXat later reads its
    /// activeSelf to pick the selection target.
    /// </summary>
    public void Start()
    {
        Debug.Log("[ChatGUI] Chat Banned:" + PlayerController.Instance.Player.chatBanned);
        m_ChatBanned.SetActive(PlayerController.Instance.Player.chatBanned);
    }
    public void Init()
    {
        m_Profile.SetActive(false);
        m_LeftChatButton.SetActive(false);
        m_PublicChatTitle.SetActive(true);
    }



    /// <summary>
    /// When chat is banned, the input is not focused; focus goes to the banned panel's own target
    /// instead.
    /// </summary>
    public void OpenXat()
    {
        this.gameObject.SetActive(true);

        if (!m_ChatBanned.activeSelf)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnOpen);
        }
        else
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnChatBanned);
        }
    }
    public void CloseXat()
    {
        this.gameObject.SetActive(false);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnClose);

    }
    /// <summary>
    /// Restores the same state that an arriving Normal or Sticker message restores: input and
    /// sticker button usable, waiting indicator hidden.
    /// </summary>
    public void Unlock()
    {
        this.ChatInputField.interactable = true;
        this.m_ChatStickersButton.interactable = true;
        m_WaitingResponse.SetActive(false);

    }

    /// <summary>
    /// Null or empty text returns without sending. Otherwise the field is cleared after the send,
    /// so the text shows only through the reply from the room.
    /// </summary>
    public void OnNewMessage()
    {
        string text = ChatInputField.text;
        if (text == null || text.Length == 0)
            return;
        RoomController.Instance.SendChatMessage(text);
        ChatInputField.text = "";
    }

    /// <summary>
    /// Sending a sticker also closes the picker, which moves selection back to its close target.
    /// </summary>
    public void OnNewSticker(int sticker)
    {
        Debug.Log("OnNewSticker " + sticker);
        RoomController.Instance.SendChatSticker(sticker);
        OnCloseStickers();
    }

    public void OnOpenStickers()
    {
        m_ChatStickersPanel.SetActive(true);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnOpenStickers);
    }
    public void OnCloseStickers()
    {
        m_ChatStickersPanel.SetActive(false);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnCloseStickers);
    }
    /// <summary>
    /// Only Normal and Sticker messages add a row and unlock input. Line, DoubleLine and Bingo add
    /// nothing through this path.
    /// </summary>
    public void OnGameChatMessage(ChatMessage msg, string senderId, Color color)
    {
        switch (msg.type)
        {
            case ChatMessageType.UserEnterRoom:
                if (msg.user != null)
                {
                    string txtToShow = LocalizationManager.GetTermTranslation("user.joinsRoom", true, 0, true, false, null, null);
                }
                break;
            case ChatMessageType.UserLeaveRoom:
                if (!msg.user.Equals(PlayerController.Instance.GetPlayerId()))
                {
                    string txtToShow = LocalizationManager.GetTermTranslation("leaves room", true, 0, true, false, null, null);
                }
                break;
            case ChatMessageType.Normal:
                this.ChatInputField.interactable = true;
                this.m_ChatStickersButton.interactable = true;
                m_WaitingResponse.SetActive(false);
                NewMessageToSlider(ChatMessageType.Normal, msg.user, msg.text, null, false, color);
                break;
            case ChatMessageType.Sticker:
                this.ChatInputField.interactable = true;
                this.m_ChatStickersButton.interactable = true;
                m_WaitingResponse.SetActive(false);

                // The sticker arrives as its index in text form. For example, "3" picks
                // m_ChatStickers[3], and an index past the array end drops the message after input
                // has already been unlocked.
                int index = int.Parse(msg.text);
                if (index >= m_ChatStickers.Length) return;
                NewMessageToSlider(msg.type, msg.user, null, m_ChatStickers[index], m_ChatStickersSize[index], color);
                break;
            case ChatMessageType.Line:
            case ChatMessageType.DoubleLine:
            case ChatMessageType.Bingo:
                break;
            default:
                break;
        }


    }

    /// <summary>
    /// Rows stack inside m_ChatContent, and nMessages counts every row added since the last Clear.
    /// </summary>
    public void NewMessageToSlider(ChatMessageType chatMessageType, string playerId, string msg, Texture texture, bool isBig, Color color)
    {
        nMessages++;

        string p_playerName = Singleton<InfoController>.Instance.GetPlayerName(playerId);
        // Only chat and sticker rows get a trailing colon, so "P1" becomes "P1:".
        if ((chatMessageType == ChatMessageType.Normal) || (chatMessageType == ChatMessageType.Sticker))
        {
            p_playerName = p_playerName + ":";
        }


        GameObject newMessage;
        if ((chatMessageType == ChatMessageType.Line) || (chatMessageType == ChatMessageType.DoubleLine) || (chatMessageType == ChatMessageType.Bingo))
        {
            newMessage = Instantiate(m_ChatCallPrefab, m_ChatContent.transform.position, Quaternion.identity);
        }
        else if (chatMessageType == ChatMessageType.Sticker)
        {
            newMessage = Instantiate(m_ChatStickerPrefab, m_ChatContent.transform.position, Quaternion.identity);
        }
        else
        {
            newMessage = Instantiate(m_ChatMessagePrefab, m_ChatContent.transform.position, Quaternion.identity);
        }


        // Init has to run before the size is read, because GetPreferedHeight depends on the type,
        // the size flag and the message text that Init sets.
        newMessage.GetComponent<ChatMessageGUI>().Init(chatMessageType, p_playerName, color, msg, texture, isBig);

        // worldPositionStays is true, so the row keeps the content position it was created at
        // while being re-parented.
        newMessage.transform.SetParent(m_ChatContent.transform, true);

        newMessage.GetComponent<RectTransform>().SetPositionOfPivot(new Vector2(0, 0));
        newMessage.GetComponent<RectTransform>().SetDefaultScale();

        var preferredHeight = newMessage.GetComponent<ChatMessageGUI>().GetPreferedHeight();
        newMessage.GetComponent<RectTransform>().sizeDelta = new Vector2(newMessage.GetComponent<ChatMessageGUI>().GetMessageWith(), preferredHeight);

        // Only the height of the content grows, by exactly the row's height. For example, content
        // 300 plus a 50 row gives 350, with the width unchanged.
        m_ChatContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ChatContent.GetComponent<RectTransform>().sizeDelta.x, m_ChatContent.GetComponent<RectTransform>().sizeDelta.y + preferredHeight);


        Debug.Log("contentHeight:" + m_ChatContent.GetComponent<RectTransform>().sizeDelta.y + " preferredHeight" + preferredHeight);

        // A normalized vertical position of 0 is the bottom of a ScrollRect, so the newest row
        // comes into view.
        m_ChatScroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame. DetachChildren removes the rows from the
    /// hierarchy at once, before the height and counter are reset to zero.
    /// </summary>
    void Clear()
    {

        for (int i = m_ChatContent.transform.childCount - 1; i >= 0; i--)
            GameObject.Destroy(m_ChatContent.transform.GetChild(i).gameObject);

        m_ChatContent.transform.DetachChildren();
        nMessages = 0;
        m_ChatContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ChatContent.GetComponent<RectTransform>().sizeDelta.x, 0);
        m_ChatScroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
        this.ChatInputField.interactable = true;
        this.m_ChatStickersButton.interactable = true;
    }
}


/// <summary>
/// Fills one chat row and reports the size that ChatGUI gives it.
/// </summary>
public class ChatMessageGUI : MonoBehaviour
{

    public Text m_ChatPlayerNameText;
    public Text m_ChatMessageText;
    public RawImage m_ChatStickerImage;
    public RawImage m_ChatStickerBigImage;


    ChatMessageType chatMessageType;
    bool isBig = false;
    public void Init(ChatMessageType _chatMessageType, string playerName, Color color, string msg, Texture sticker, bool _isBig)
    {
        chatMessageType = _chatMessageType;
        isBig=_isBig;

        // The name is written only when the row has a name text and the name is not empty, and it
        // is tinted with the sender's color.
        if (m_ChatPlayerNameText != null && playerName != null && (playerName.Length > 0))
        {
            m_ChatPlayerNameText.text = playerName;
            m_ChatPlayerNameText.color = color;
        }


        // For an empty or null message, the prefab's text is left as it is.
        if ((msg != null) && (msg.Length > 0))
        {
            m_ChatMessageText.text = msg;
        }

        // Only one of the two sticker images is shown, chosen by isBig, and the texture goes to
        // that image.
        if (sticker != null)
        {
            if (m_ChatStickerImage != null) m_ChatStickerImage.gameObject.SetActive(!isBig);
            if (m_ChatStickerBigImage != null) m_ChatStickerBigImage.gameObject.SetActive(isBig);
            if (!isBig)m_ChatStickerImage.texture = sticker;
            else m_ChatStickerBigImage.texture = sticker;
        }
    }

    /// <summary>
    /// Call rows are a fixed 85. A row with message text uses the text's preferred height plus 10,
    /// so a 40 text gives 50. A row with no text component uses 130 if big and 75 if not.
    /// </summary>
    public float GetPreferedHeight()
    {

        if ((chatMessageType == ChatMessageType.Line) || (chatMessageType == ChatMessageType.DoubleLine) || (chatMessageType == ChatMessageType.Bingo))
        {
            return 85;
        }
        else if (m_ChatMessageText != null)
        {
            return (m_ChatMessageText.preferredHeight + 10);
        }
        else
        {
            if (isBig) return 130;
            return 75;
        }
    }

    public float GetPositionX()
    {
        return (0);
    }
    /// <summary>
    /// Every row is given this same width, whatever its type.
    /// </summary>
    float messagewidth = 382.0f;
    public float GetMessageWith()
    {
        {
            return (messagewidth);
        }

    }
}
