/*
 * Counts daubs toward the room's boosterSteps, shows progress on the slider and enables the button
 * only when full. OnDaub stops counting at full, so the full sound plays once. OnBooster needs
 * space in the cards and energy, and opens the energy panel when energy is missing. Otherwise it
 * draws a booster, boosts the cards, shows the translated description and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostersGUI : MonoBehaviour
{
	public Slider boosterSlider;
	public Button boosterButton;
	public Text boosterText;
	public EconomicGUI economicGUI;

	int m_Daubs;

	public void Init(int numCards)
	{
		m_Daubs = 0;
		gameObject.SetActive(true);
		Refresh();
	}

	public void OnDaub()
	{
		if (IsFull())
		{
			return;
		}
		m_Daubs++;
		Refresh();
		if (IsFull())
		{
			SoundController.Instance.Play_BoosterFull();
		}
	}

	public void OnBooster()
	{
		if (!IsFull() || !Singleton<RoomController>.Instance.HasSpaceInCards())
		{
			return;
		}
		if (!Singleton<PlayerController>.Instance.HasEnergy())
		{
			economicGUI.OpenPanelEnergy();
			return;
		}
		Booster booster = Singleton<RoomController>.Instance.NewBooster();
		Singleton<RoomController>.Instance.BoostCards();
		boosterText.text = I2.Loc.LocalizationManager.GetTermTranslation(booster.description);
		m_Daubs = 0;
		Refresh();
	}

	bool IsFull()
	{
		return m_Daubs >= Singleton<RoomController>.Instance.GetRoomProperties().boosterSteps;
	}

	void Refresh()
	{
		// With 5 steps and 3 daubs the slider shows 0.6; the float cast prevents integer division
		// to 0.
		boosterSlider.value = (float)m_Daubs / Singleton<RoomController>.Instance.GetRoomProperties().boosterSteps;
		boosterButton.interactable = IsFull();
	}
}
