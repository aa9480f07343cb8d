/*
 * Sets up one selectable avatar in a toggle group. When the toggle changes, it reports its avatar
 * index to the owning ProfileGUI. Init must run before OnValueChange, because Init sets both the
 * index and the ProfileGUI reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarToggle : MonoBehaviour
{
    public Image background;
    public RawImage fbImage;
    public Toggle toggle;
    public int numavatar;
    public ProfileGUI profileGUI;

    public void Init(int _numavatar, ToggleGroup _ToggleGroup, ProfileGUI _ProfileGUI)
    {
        numavatar = _numavatar;
        toggle.group = _ToggleGroup;
        background.sprite = InfoController.Instance.getAvatarSprite(numavatar);
        // Only index 0 also shows the player's fbPicture, loaded by URL into fbImage, when that
        // URL is present.
        if (_numavatar == 0 && !string.IsNullOrEmpty(PlayerController.Instance.Player.fbPicture))
        {
            fbImage.gameObject.SetActive(true);
            InfoController.Instance.SetPlayerTextureByURL(PlayerController.Instance.Player.fbPicture, fbImage);
        }
        profileGUI = _ProfileGUI;
    }

    public void SetIsOn(bool _isOn)
    {
        toggle.isOn = _isOn;
    }

    public bool IsOn()
    {
        return toggle.isOn;
    }

    public void OnValueChange()
    {
        profileGUI.OnAvatarChange(numavatar);
    }
}
