/*
 * Shows one incoming friend request with the sender's name and avatar. Accepting or rejecting
 * reports the choice to the owning PlayersGUI and to analytics, then destroys the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNotificationsGUI : MonoBehaviour
{
    
    public RawImage friendImage;
    public Text requestText;

    private string friendId;

    private PlayersGUI m_PlayersGUI;

    public void Init(string _friendId, PlayersGUI _PlayersGUI)
    {
        friendId = _friendId;
        m_PlayersGUI = _PlayersGUI;

        // The text already in the label acts as the format template, and the sender's name is
        // inserted into its placeholder.
        requestText.text = string.Format(requestText.text, Singleton<InfoController>.Instance.GetPlayerName(_friendId));

        friendImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(_friendId);
    }

    public void OnReject()
    {
        SoundController.Instance.Play_SoundClick();

        m_PlayersGUI.OnRejectPlayerNotification(friendId);

        BingoAnalytics.TrackEventFriendNotifiqueNo();

        // The item is destroyed after notifying PlayersGUI, so each request can be answered once.
        Destroy(gameObject);
    }

    public void OnAccept()
    {
        SoundController.Instance.Play_SoundClick();

        m_PlayersGUI.OnAcceptPlayerNotification(friendId);

        BingoAnalytics.TrackEventFriendNotifiqueYes();

        Destroy(gameObject);
    }

}
