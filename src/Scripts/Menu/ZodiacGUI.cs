/*
 * Opens the zodiac panel at most once per calendar day, and only while its button is active,
 * saving today's date on the player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ZodiacGUI : MonoBehaviour
{
    public Button button;
    public GameObject panel;

    public void OpenZodiacFirstTime()
    {
        Player player = Singleton<PlayerController>.Instance.Player;
        if (!button.gameObject.activeSelf || player.tomZodi.Date >= DateTime.Today)
        {
            return;
        }
        player.tomZodi = DateTime.Today;
        panel.SetActive(true);
    }
}
