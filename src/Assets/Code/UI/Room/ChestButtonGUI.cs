/*
 * Opens a chest at most once per Init. OpenChest returns null when the chest is already open, or
 * when no key can be spent, in which case it also opens the keys panel. Otherwise it takes the
 * player's chest reward and lowers its keys count by one. It then shows the item's name from the
 * selected room's collection, or +coins when item is -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestButtonGUI : MonoBehaviour
{
	public GameObject closedChest;
	public GameObject openedChest;
	public Text rewardText;

	EconomicGUI m_EconomicGUI;
	bool m_IsOpen;

	public void Init(EconomicGUI economicGUI, int numChest, int numChests)
	{
		m_EconomicGUI = economicGUI;
		m_IsOpen = false;
		closedChest.SetActive(true);
		openedChest.SetActive(false);
	}

	public bool IsOpen()
	{
		return m_IsOpen;
	}

	public ChestReward OpenChest()
	{
		if (m_IsOpen)
		{
			return null;
		}
		if (!Singleton<PlayerController>.Instance.SpendKey())
		{
			m_EconomicGUI.OpenPanelKeys();
			return null;
		}
		ChestReward reward = Singleton<PlayerController>.Instance.OpenChest();
		reward.keys -= 1;
		m_IsOpen = true;
		if (reward.item != -1)
		{
			int room = Singleton<PlayerController>.Instance.GetSelectedRoom();
			Singleton<NotificationsController>.Instance.NotifiqueNewChestItem(room, reward.item);
			rewardText.text = Singleton<InfoController>.Instance.GameInfo.Rooms[room].collection[reward.item].itemName;
		}
		else
		{
			rewardText.text = "+" + reward.coins;
		}
		closedChest.SetActive(false);
		openedChest.SetActive(true);
		return reward;
	}

	public void Delete()
	{
		Destroy(gameObject);
	}
}
