using UnityEngine;
using UnityEngine.UI;

public class ResumeWinnerGUI : MonoBehaviour
{
    public RawImage playerImage;

    public Text playerNameText;

    public Text multiplayerText;

    public void SetWinner(string playerId, int multiplayer)
    {
        Debug.Log("[ResumeWinnerGUI] SetWinner " + playerId + " x" + multiplayer);
        playerImage.texture = InfoController.Instance.GetPlayerSprite(playerId);
        playerNameText.text = InfoController.Instance.GetPlayerName(playerId);
        if (multiplayer > 1)
        {
            multiplayerText.text = "x" + multiplayer;
            multiplayerText.gameObject.SetActive(value: true);
        }
        else
        {
            multiplayerText.gameObject.SetActive(value: false);
        }
    }
}
