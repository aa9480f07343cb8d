/*
 * Confirm dialog for removing one friend: Show stores the id, fills in name and picture and
 * focuses the default control, and OnDelete asks BackendController to remove that id; both buttons
 * then hide the dialog and restore the earlier selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FriendDeleteDialogGUI : MonoBehaviour
{
    public Text playerNameText;
    public RawImage playerRawImage;
    public GameObject defaultSelected;

    private string playerId;
    private GameObject selectedOnClose;

    public void Show(string _playerId, string playerName, Texture texture)
    {
        playerId = _playerId;
        playerNameText.text = playerName;
        playerRawImage.texture = texture;
        gameObject.SetActive(true);
        // This is read before the next line changes it, so Close can give focus back to where it
        // was.
        selectedOnClose = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(defaultSelected);
    }

    public void OnDelete()
    {
        BackendController.RemoveFriend(playerId);
        Close();
    }

    public void OnCancel()
    {
        Close();
    }

    private void Close()
    {
        gameObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(selectedOnClose);
    }
}
