using PlayFab;
using PlayFab.AuthenticationModels;
using PlayFab.ClientModels;
using PlayFab.Events;
using PlayFab.MultiplayerModels;
using UnityEngine;
using UnityEngine.UI;

public class RankingItemGUI : MonoBehaviour
{
    public Text numberText;

    public Text nameText;

    public Text levelText;

    public GameObject levelGameObject;

    public RawImage playerImage;

    private bool loading;

    private string playerId;

    public void Init(string _playerId)
    {
        playerId = _playerId;
        numberText.text = "-";
        nameText.text = InfoController.Instance.GetPlayerName(playerId);
        int level = InfoController.Instance.GetPlayerLevel(playerId);
        if (level >= 0)
        {
            levelText.text = level.ToString();
            levelGameObject.SetActive(true);
        }
        else
        {
            levelGameObject.SetActive(false);
        }

        playerImage.texture = InfoController.Instance.GetPlayerSprite(playerId);
        if (InfoController.Instance.IsLoadingTexture(playerId))
        {
            InvokeRepeating("PutLoadedTexture", 1f, 1f);
        }
    }

    public void SetNumber(string number)
    {
        numberText.text = number;
    }

    public void PositionItem(float x, float y)
    {
        Vector3 pos = base.transform.localPosition;
        pos.x = x;
        pos.y = y;
        base.transform.localPosition = pos;
    }

    private void PutLoadedTexture()
    {
        if (!InfoController.Instance.IsLoadingTexture(playerId))
        {
            playerImage.texture = InfoController.Instance.GetPlayerSprite(playerId);
            CancelInvoke("PutLoadedTexture");
        }
    }
}
