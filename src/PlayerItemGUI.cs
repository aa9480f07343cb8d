/*
 * Shows one row in the player list: name, level badge, avatar, win counters, and add-friend and
 * report buttons. Init fills the row from InfoController. It then sets button visibility through a
 * chain of rules, where later rules override earlier ones. If the avatar is still loading, Init
 * starts a once-per-second poll that swaps in the texture when ready. Button handlers pass the
 * player id back to the owning PlayersGUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerItemGUI : MonoBehaviour
{
    public Text nameText;
    public Text levelText;
    public GameObject levelGameObject;
    public RawImage playerImage;
    public Text bingoText;
    public Text dobleText;
    public Text lineText;
    /// <summary>
    /// Unused by the shown code. Texture loading state is read from InfoController instead.
    /// </summary>
    private bool loading = false;
    private string playerId;

    public Button addfriendButton;
    public Button reportButton;

    private PlayersGUI m_PlayersGUI;


    public void Init(string _playerId,Color color,PlayersGUI _PlayersGUI)
    {
        playerId = _playerId;
        nameText.text = Singleton<InfoController>.Instance.GetPlayerName(playerId);
        nameText.color = color;

        m_PlayersGUI = _PlayersGUI;

        // A negative level hides the badge entirely instead of showing a number.
        int playerLevel = Singleton<InfoController>.Instance.GetPlayerLevel(playerId);
        if (playerLevel >= 0)
        {
            levelText.text = playerLevel.ToString();
            levelGameObject.SetActive(true);
        }
        else
        {
            levelGameObject.SetActive(false);
        }

        playerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId); ;


        // Buttons are offered only when the room and player are both online and the player is not
        // in the tutorial. They never appear on the player's own row.
        if (Singleton<RoomController>.Instance.GetRoomProperties().online && PlayerController.online && !Singleton<PlayerController>.Instance.Player.tutorial)
        {
            if (!BackendController.IsMe(_playerId))
            {

                addfriendButton.gameObject.SetActive(!BackendController.IsFriend(_playerId));

                reportButton.gameObject.SetActive(true);

            }
            else
            {
                addfriendButton.gameObject.SetActive(false);
                reportButton.gameObject.SetActive(false);
            }

            // Ids beginning with "Id" hide both buttons, overriding the friend and self checks
            // above.
            if (_playerId.StartsWith("Id"))
            {
                addfriendButton.gameObject.SetActive(false);
                reportButton.gameObject.SetActive(false);
            }

            // Public games hide the win counters but keep reporting. Private games keep the
            // counters but remove the report button.
            if (Singleton<RoomController>.Instance.PublicGame)
            {
                bingoText.gameObject.SetActive(false);
                dobleText.gameObject.SetActive(false);
                lineText.gameObject.SetActive(false);
            }
            else
            {
                reportButton.gameObject.SetActive(false);
            }


        }
        else
        {
            addfriendButton.gameObject.SetActive(false);
            reportButton.gameObject.SetActive(false);
        }


        // On TV builds this block runs last, so it forces the counters visible and both buttons
        // hidden regardless of the earlier rules.
        if (UtilsBingo.IsTV())
        {
            bingoText.gameObject.SetActive(true);
            dobleText.gameObject.SetActive(true);
            lineText.gameObject.SetActive(true);

            addfriendButton.gameObject.SetActive(false);
            reportButton.gameObject.SetActive(false);
        }

        if (Singleton<InfoController>.Instance.IsLoadingTexture(playerId))
        {
            // Polls by method name, first after 1 second and then every second. PutLoadedTexture
            // stops the poll once loading ends.
            InvokeRepeating("PutLoadedTexture", 1, 1);
        }
    }

    public void AddFriend()
    {
        // Disabling the button blocks repeat requests while the backend call is pending. The
        // callback then hides the button.
        addfriendButton.interactable = false;

        BackendController.AddFriend(playerId, AddFriendCallback);

        SoundController.Instance.Play_SoundClick();
    }

    private void AddFriendCallback()
    {
        addfriendButton.gameObject.SetActive(false);

        m_PlayersGUI.AskForPlayerNotifications(playerId);
    }

    public float GetPreferedHeight()
    {
        return 40;
    }

    /// <summary>
    /// Only positive counts are written. A zero leaves whatever text the counter already had.
    /// </summary>
    public void SetWins(int bingos, int doublelines, int lines)
    {
        if (bingos > 0)
        {
            bingoText.text = bingos.ToString();
        }
        if (doublelines > 0)
        {
            dobleText.text = doublelines.ToString();
        }
        if (lines > 0)
        {
            lineText.text = lines.ToString();
        }
    }

    private void PutLoadedTexture()
    {


        if (!Singleton<InfoController>.Instance.IsLoadingTexture(playerId))
        {
            playerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId);

            CancelInvoke("PutLoadedTexture");
        }
    }

    public void OnReportPlayer()
    {
        m_PlayersGUI.ReportPlayer(playerId);

        SoundController.Instance.Play_SoundClick();
    }
}
