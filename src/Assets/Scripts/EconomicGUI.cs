/*
 * Runs an in-game menu bar with four currency counters and a set of popup panels: coin, ticket,
 * energy and key shops, a limited-time deal, collections, objectives, friends, leaderboards and
 * settings. Their widgets are wired in the inspector through the nested serializable groups. Start
 * fills the settings controls and counters from PlayerController, then schedules UpdateTimers once
 * a second, while OnGUI polls the four balances and starts a count-up coroutine whenever one
 * changes. Each Open method saves the focused UI object and moves focus into its panel, and each
 * Close method restores that focus. selectedRoom is shared by the collections browser and the room
 * leaderboard.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EconomicGUI : MonoBehaviour
{
	/// <summary>
	/// Inspector references for the four currency buttons and their shop panels, the object focused
	/// when each panel opens, the GAui animators that slide the panels, the counter labels and the
	/// rewarded-video free tickets block.
	/// </summary>
	[System.Serializable]
	public class CurrenciesGUI
	{
		public Selectable buttonCoins;

		public GameObject panelCoins;

		public GameObject panelCoinsDefaultSelected;

		public Selectable buttonTickets;

		public GameObject panelTickets;

		public GameObject panelTicketsDefaultSelected;

		public Selectable buttonEnergy;

		public GameObject panelEnergy;

		public GameObject panelEnergyDefaultSelected;

		public Selectable buttonKeys;

		public GameObject panelKeys;

		public GameObject panelKeysDefaultSelected;

		/// <summary>
		/// Used for MoveIn on open and MoveOut in ClosePanelCoinsWithAnim; that method does not
		/// deactivate panelCoins, which only ClosePanelCoins and BuyCoins do.
		/// </summary>
		public GAui panelCoins_anim;

		public GAui panelTickets_anim;

		public GAui panelEnergy_anim;

		public GAui panelKeys_anim;

		public Text coinsText;

		public Text ticketsText;

		public Text energyText;

		public Text keysText;

		/// <summary>
		/// Hidden at the start of every OpenPanelTickets and shown again only when a rewarded video
		/// is ready, so a stale offer never stays visible.
		/// </summary>
		public GameObject panelTicketsFreeDeal;

		public Text panelTicketsFreeDealReward;

		public Button panelTicketsFreeDealButton;
	}

	/// <summary>
	/// Widgets of the limited-time deal popup, filled from PlayerController's current TimeDeal in
	/// both Start and OpenPanelLimitedTimeOffer.
	/// </summary>
	[System.Serializable]
	public class LimitedTimeDealGUI
	{
		public Selectable button;

		public GameObject panel;

		public GAui panel_anim;

		public Text titleText;

		public Text percentOffText;

		public Text valueText;

		public Text priceText;

		public Text coinsText;

		public Text ticketsText;

		public Text energyText;

		public Text keysText;

		public Text time2ExpireText;

		/// <summary>
		/// Entry button animated in by Start only when a deal exists, and deactivated by
		/// BuyLimitedTimeDeal.
		/// </summary>
		public GEAnim dealButton;

		public GameObject defaultSelected;
	}

	/// <summary>
	/// Settings popup widgets; Start copies the stored player and sound values into the scrollbars,
	/// dropdown and toggles.
	/// </summary>
	[System.Serializable]
	public class SettingsGUI
	{
		public Selectable button;

		public GameObject panel;

		public GAui panel_anim;

		public Scrollbar musicScrollbar;

		public Scrollbar soundsScrollbar;

		public GameObject credits;

		public GameObject creditsDefaultSelected;

		public Dropdown offlineDropdown;

		public Toggle offlineOnly;

		public GameObject fbLoginButton;

		public GameObject fbLoginButtonText;

		public GameObject fbLogoutButtonText;

		public GameObject defaultSelected;

		/// <summary>
		/// Focus target when the privacy popup returns through OpenPrivacyCallback.
		/// </summary>
		public GameObject pivacyCallbackDefaultSelected;

		public Toggle norepeatNumbersToggle;
	}

	[System.Serializable]
	public class CollectionablesGUI
	{
		public Selectable button;

		public GameObject panel;

		public GAui panel_anim;

		public Text roomName;

		/// <summary>
		/// Parallel to itemsRawImage by index; PopulateCollections loops over itemsRawImage.Length
		/// and indexes both arrays, so this one needs at least as many entries.
		/// </summary>
		public RawImage[] blackItemsRawImage;

		public RawImage[] itemsRawImage;

		public Text rewardCoinsText;

		public Text rewardTicketsText;

		public Text completeText;

		public Text completedText;

		public GEAnim buttonGEAnim;

		public Button prevButton;

		public Button nextButton;

		public GameObject defaultSelected;
	}

	[System.Serializable]
	public class ObjectivesGUI
	{
		public Selectable button;

		public GameObject panel;

		public GAui panel_anim;

		public ObjectiveContent popupContent;

		public GEAnim buttonGEAnim;

		public GameObject defaultSelected;
	}

	[System.Serializable]
	public class FriendsGUI
	{
		public FriendsContent friendsContent;

		public Selectable button;

		public GameObject panel;

		public GAui panel_anim;

		public GameObject inviteButton;

		public GameObject invitationsSendDialog;

		public FriendDeleteDialogGUI friendDeleteDialogGUI;

		public GameObject defaultSelected;

		public GameObject notifiqueText;
	}

	/// <summary>
	/// Three leaderboard tabs (top 50, friends, room), each with its own content list and position
	/// widget, plus shared prev/next room buttons used by the room tab.
	/// </summary>
	[System.Serializable]
	public class LeaderboardGUI
	{
		public Selectable button;

		public LeaderboardContent leaderboardContent;

		public LeaderboardContent friendLeaderboardContent;

		public LeaderboardContent roomLeaderboardContent;

		public LeaderboardPositionGUI leaderboardPositionGUI;

		public LeaderboardPositionGUI friendLeaderboardPositionGUI;

		public LeaderboardPositionGUI roomLeaderboardPositionGUI;

		public GameObject panel;

		public GAui panel_anim;

		public GameObject leaderboardTop50;

		public GameObject leaderboardFriends;

		public GameObject leaderboardRoom;

		public Button top50Button;

		public Button friendsButton;

		public Button roomButton;

		public GameObject shareButton;

		public Text time2ResetText;

		public Text roomName;

		public Button prevButton;

		public Button nextButton;

		public GameObject defaultSelected;
	}

	public CurrenciesGUI m_CurrenciesGUI;

	public SettingsGUI m_SettingsGUI;

	public LimitedTimeDealGUI m_LimitedTimeDealGUI;

	public CollectionablesGUI m_CollectionablesGUI;

	public ObjectivesGUI m_ObjectivesGUI;

	public FriendsGUI m_FriendsGUI;

	public LeaderboardGUI m_LeaderboardGUI;

	public GameObject m_DebugPanel;

	/// <summary>
	/// Turned off by Hide and on by Show; m_HideShowTopElements below has only a hide method.
	/// </summary>
	public GameObject[] m_HideShowElements;

	public GameObject[] m_HideShowTopElements;

	/// <summary>
	/// Last balance written to the label, -1 until Start reads the real value. OnGUI compares the
	/// live balance against these to detect a change.
	/// </summary>
	private int coins = -1;

	private int tickets = -1;

	private int energy = -1;

	private int keys = -1;

	/// <summary>
	/// Captured in Start from the coins label before any label is turned red; AnimeCurrency
	/// restores it when a balance goes back above zero.
	/// </summary>
	private Color defaultCurrenciesColor;

	/// <summary>
	/// One slot shared by every panel. Opening a panel overwrites it, so closing returns focus to
	/// whatever was selected when the most recent panel opened.
	/// </summary>
	private GameObject m_SelectedOnClose;

	/// <summary>
	/// Kept apart from m_SelectedOnClose so opening credits inside settings does not replace the
	/// settings panel's return target.
	/// </summary>
	private GameObject m_SelectedOnCloseCredits;

	/// <summary>
	/// Index into InfoController's GameInfo.Rooms, clamped to 0 or more in Start and kept in range
	/// by the prev/next handlers.
	/// </summary>
	private int selectedRoom;

	private void Awake()
	{
		// Unity calls Awake even on a disabled component, so the global animation setup is skipped
		// when this one is disabled.
		if (!enabled)
		{
			return;
		}
		// Fixes the global animation speed and turns off automatic animation, so panels move only
		// through the explicit MoveIn/MoveOut calls below.
		GUIAnimSystem.Instance.m_GUISpeed = 1f;
		GUIAnimSystem.Instance.m_AutoAnimation = false;
	}

	private void Start()
	{
		// If these controls' change events are wired to the handlers below, assigning them may
		// fire those handlers; OnOfflineOnlyChange and OnNoRepeatnumbersChange act only when the
		// new value differs from the stored one, so this sync does not reload the scene.
		m_SettingsGUI.musicScrollbar.value = SoundController.Instance.m_MusicVolume;
		m_SettingsGUI.soundsScrollbar.value = SoundController.Instance.m_SoundVolume;
		m_SettingsGUI.offlineDropdown.value = PlayerController.Instance.Player.offlineVelocity;
		m_SettingsGUI.offlineOnly.isOn = PlayerController.Instance.Player.offlineOnly;
		m_SettingsGUI.norepeatNumbersToggle.isOn = PlayerController.Instance.Player.noRepeatNumbers;
		bool timeDealShown = false;
		// The deal is offered only in the MainMenu scene and only after the tutorial is done.
		if (!PlayerController.Instance.Player.tutorial && Application.loadedLevelName.Equals("MainMenu"))
		{
			TimeDeal currentTimeDeal = PlayerController.Instance.GetCurrentTimeDeal();
			if (currentTimeDeal != null)
			{
				string termTranslation = I2.Loc.LocalizationManager.GetTermTranslation(currentTimeDeal.localization);
				Debug.Log("TimeDeal " + currentTimeDeal.localization + " " + termTranslation);
				m_LimitedTimeDealGUI.titleText.text = termTranslation;
				m_LimitedTimeDealGUI.percentOffText.text = currentTimeDeal.discount;
				m_LimitedTimeDealGUI.valueText.text = currentTimeDeal.value;
				m_LimitedTimeDealGUI.priceText.text = currentTimeDeal.price;
				m_LimitedTimeDealGUI.coinsText.text = currentTimeDeal.coins.ToString();
				m_LimitedTimeDealGUI.ticketsText.text = currentTimeDeal.tickets.ToString();
				m_LimitedTimeDealGUI.energyText.text = currentTimeDeal.energy.ToString();
				m_LimitedTimeDealGUI.keysText.text = currentTimeDeal.keys.ToString();
				m_LimitedTimeDealGUI.time2ExpireText.text = PlayerController.Instance.GetLimitedDealTimeLeft();
				GUIAnimSystem.Instance.MoveIn(m_LimitedTimeDealGUI.dealButton.transform, true);
				timeDealShown = true;
			}
		}
		// With no deal shown, navigation on the deal button is switched off so keyboard or
		// controller focus cannot land on it.
		if (!timeDealShown)
		{
			Navigation navigation = m_LimitedTimeDealGUI.button.navigation;
			navigation.mode = Navigation.Mode.None;
			m_LimitedTimeDealGUI.button.navigation = navigation;
		}
		GUIAnimSystem.Instance.MoveIn(m_CollectionablesGUI.buttonGEAnim.transform, true);
		GUIAnimSystem.Instance.MoveIn(m_ObjectivesGUI.buttonGEAnim.transform, true);
		// Must run before the labels below can turn red, or the red would be saved as the default
		// color.
		defaultCurrenciesColor = m_CurrenciesGUI.coinsText.color;
		coins = PlayerController.Instance.GetCoins();
		tickets = PlayerController.Instance.GetTickets();
		energy = PlayerController.Instance.GetEnergy();
		keys = PlayerController.Instance.GetKeys();
		// A balance of zero or less is drawn in red; AnimeCurrency keeps this rule on later
		// changes.
		m_CurrenciesGUI.coinsText.text = coins.ToString();
		if (coins <= 0)
		{
			m_CurrenciesGUI.coinsText.color = Color.red;
		}
		m_CurrenciesGUI.ticketsText.text = tickets.ToString();
		if (tickets <= 0)
		{
			m_CurrenciesGUI.ticketsText.color = Color.red;
		}
		m_CurrenciesGUI.energyText.text = energy.ToString();
		if (energy <= 0)
		{
			m_CurrenciesGUI.energyText.color = Color.red;
		}
		m_CurrenciesGUI.keysText.text = keys.ToString();
		if (keys <= 0)
		{
			m_CurrenciesGUI.keysText.color = Color.red;
		}
		m_DebugPanel.SetActive(PlayerController.Instance.debug);
		// A negative stored room is clamped to 0 so the Rooms[selectedRoom] lookups stay in range.
		selectedRoom = PlayerController.Instance.GetSelectedRoom();
		if (selectedRoom < 0)
		{
			selectedRoom = 0;
		}
		// Runs UpdateTimers at once and then every second; the method is named by string, so
		// renaming it stops the timers without a compile error.
		InvokeRepeating("UpdateTimers", 0f, 1f);
	}

	/// <summary>
	/// Refreshes the deal countdown and price and the leaderboard reset countdown, only while their
	/// panels are active in the hierarchy.
	/// </summary>
	private void UpdateTimers()
	{
		if (m_LimitedTimeDealGUI.panel.activeInHierarchy && PlayerController.Instance.GetLimitedDealTimeLeft() != null)
		{
			TimeDeal currentTimeDeal = PlayerController.Instance.GetCurrentTimeDeal();
			m_LimitedTimeDealGUI.priceText.text = currentTimeDeal.price;
			m_LimitedTimeDealGUI.time2ExpireText.text = PlayerController.Instance.GetLimitedDealTimeLeft();
		}
		if (m_LeaderboardGUI.panel.activeInHierarchy)
		{
			m_LeaderboardGUI.time2ResetText.text = PlayerController.Instance.GetLeaderboardResetTimeLeft();
		}
		// As long as PurchaseController reports a finished purchase, each tick puts focus back on
		// the event system's first selected object.
		if (PurchaseController.Instance.IsPurchaseFinished)
		{
			EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
		}
	}

	/// <summary>
	/// OnGUI can run several times per frame. The stored balance is updated right after the
	/// coroutine starts, so each change starts the animation only once.
	/// </summary>
	private void OnGUI()
	{
		int coins = PlayerController.Instance.GetCoins();
		if (coins != this.coins)
		{
			StartCoroutine(AnimeCurrency(m_CurrenciesGUI.coinsText, this.coins, coins));
			this.coins = coins;
		}
		int tickets = PlayerController.Instance.GetTickets();
		if (tickets != this.tickets)
		{
			StartCoroutine(AnimeCurrency(m_CurrenciesGUI.ticketsText, this.tickets, tickets));
			this.tickets = tickets;
		}
		int energy = PlayerController.Instance.GetEnergy();
		if (energy != this.energy)
		{
			StartCoroutine(AnimeCurrency(m_CurrenciesGUI.energyText, this.energy, energy));
			this.energy = energy;
		}
		int keys = PlayerController.Instance.GetKeys();
		if (keys != this.keys)
		{
			StartCoroutine(AnimeCurrency(m_CurrenciesGUI.keysText, this.keys, keys));
			this.keys = keys;
		}
		// Gives the app-request hook FriendsAppRequestCallback, which shows the invitations-sent
		// dialog.
		FacebookController.FriendsAppRequestOnGUI(FriendsAppRequestCallback);
	}

	/// <summary>
	/// Counts a label from one value to another over about 0.3 seconds. For example, from 100 to
	/// 250 at i = 0.5 the label shows (int)Mathf.Lerp = 175. The coins sound plays only on
	/// increases.
	/// </summary>
	private IEnumerator AnimeCurrency(Text currencyText, int from, int to)
	{
		if (from < to)
		{
			SoundController.Instance.Play_Coins();
		}
		// i rises by deltaTime / 0.3 each frame, so the loop lasts about 0.3 seconds whatever the
		// frame rate; yield return null waits one frame.
		for (float aTime = 0.3f, i = 0f; i < 1f; i += Time.deltaTime / aTime)
		{
			// The cast truncates toward zero, so intermediate values can sit just below the exact
			// interpolation.
			currencyText.text = ((int)Mathf.Lerp(from, to, i)).ToString();
			yield return null;
		}
		// The loop exits as soon as i reaches 1 without drawing that step, so the exact target is
		// written here.
		currencyText.text = to.ToString();
		// Reapplies the red-at-zero rule from Start after each change, using the saved default
		// color otherwise.
		if (to <= 0)
		{
			currencyText.color = Color.red;
		}
		else
		{
			currencyText.color = defaultCurrenciesColor;
		}
	}

	public void OpenPanelCoins()
	{
		Debug.Log("OpenPanelCoins");
		m_CurrenciesGUI.panelCoins.SetActive(true);
		m_CurrenciesGUI.panelCoins_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		// Focus is saved before it moves into the panel; the Close methods hand it back.
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_CurrenciesGUI.panelCoinsDefaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void ClosePanelCoinsWithAnim()
	{
		Debug.Log("ClosePanelCoinsWithAnim");
		m_CurrenciesGUI.panelCoins_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelCoins()
	{
		Debug.Log("ClosePanelCoins");
		m_CurrenciesGUI.panelCoins.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// deal indexes EconomyInfo.coinDeals. The panel closes right after the purchase starts,
	/// without waiting for its outcome.
	/// </summary>
	public void BuyCoins(int deal)
	{
		PurchaseController.Instance.BuyConsumable(InfoController.Instance.EconomyInfo.coinDeals[deal].productid, false);
		SoundController.Instance.Play_SoundClick();
		m_CurrenciesGUI.panelCoins.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void OpenPanelTickets()
	{
		Debug.Log("OpenPanelTickets");
		m_CurrenciesGUI.panelTickets.SetActive(true);
		m_CurrenciesGUI.panelTicketsFreeDeal.SetActive(false);
		if (AdsController.IsRewardedVideoReadyAndCanShowOnPopup())
		{
			m_CurrenciesGUI.panelTicketsFreeDeal.SetActive(true);
			// Made interactable again on each open because OnFreeTicketsButton disables it after a
			// press.
			m_CurrenciesGUI.panelTicketsFreeDealButton.interactable = true;
			m_CurrenciesGUI.panelTicketsFreeDealReward.text = InfoController.Instance.EconomyInfo.ShowAds.rewardTickets.ToString();
		}
		m_CurrenciesGUI.panelTickets_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_CurrenciesGUI.panelTicketsDefaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void ClosePanelTicketsWithAnim()
	{
		Debug.Log("ClosePanelTicketsWithAnim");
		m_CurrenciesGUI.panelTickets_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelTickets()
	{
		m_CurrenciesGUI.panelTickets.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void BuyTickets(int deal)
	{
		PurchaseController.Instance.BuyConsumable(InfoController.Instance.EconomyInfo.ticketDeals[deal].productid, false);
		SoundController.Instance.Play_SoundClick();
		m_CurrenciesGUI.panelTickets.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// Same as BuyTickets except that it passes true instead of false as BuyConsumable's second
	/// argument.
	/// </summary>
	public void BuyTicketsoneTime(int deal)
	{
		PurchaseController.Instance.BuyConsumable(InfoController.Instance.EconomyInfo.ticketDeals[deal].productid, true);
		SoundController.Instance.Play_SoundClick();
		m_CurrenciesGUI.panelTickets.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void OpenPanelEnergy()
	{
		Debug.Log("OpenPanelEnergy");
		m_CurrenciesGUI.panelEnergy.SetActive(true);
		m_CurrenciesGUI.panelEnergy_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_CurrenciesGUI.panelEnergyDefaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void ClosePanelEnergyWithAnim()
	{
		Debug.Log("ClosePanelEnergyWithAnim");
		m_CurrenciesGUI.panelEnergy_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelEnergy()
	{
		Debug.Log("ClosePanelEnergy");
		m_CurrenciesGUI.panelEnergy.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// When PlayerController.BuyEnergy returns false, the energy panel closes and the coins panel
	/// opens. ClosePanelEnergy first restores the old focus, and OpenPanelCoins then saves it as
	/// its own return target, so closing coins lands back where the user began.
	/// </summary>
	public void BuyEnergy(int deal)
	{
		if (PlayerController.Instance.BuyEnergy(deal))
		{
			m_CurrenciesGUI.panelEnergy.SetActive(false);
			EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		}
		else
		{
			ClosePanelEnergy();
			OpenPanelCoins();
		}
		SoundController.Instance.Play_SoundClick();
	}

	public void OpenPanelKeys()
	{
		Debug.Log("OpenPanelKeys");
		m_CurrenciesGUI.panelKeys.SetActive(true);
		m_CurrenciesGUI.panelKeys_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_CurrenciesGUI.panelKeysDefaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void ClosePanelKeysWithAnim()
	{
		Debug.Log("ClosePanelKeysWithAnim");
		m_CurrenciesGUI.panelKeys_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelKeys()
	{
		Debug.Log("ClosePanelKeys");
		m_CurrenciesGUI.panelKeys.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// Same flow as BuyEnergy: a refused key purchase sends the player to the coins panel.
	/// </summary>
	public void BuyKeys(int deal)
	{
		if (PlayerController.Instance.BuyKeys(deal))
		{
			m_CurrenciesGUI.panelKeys.SetActive(false);
			EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		}
		else
		{
			ClosePanelKeys();
			OpenPanelCoins();
		}
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Deal text is refreshed on every open. With no current deal the panel still opens and keeps
	/// whatever text it held before.
	/// </summary>
	public void OpenPanelLimitedTimeOffer()
	{
		Debug.Log("OpenPanelLimitedTimeOffer");
		TimeDeal currentTimeDeal = PlayerController.Instance.GetCurrentTimeDeal();
		if (currentTimeDeal != null)
		{
			string termTranslation = I2.Loc.LocalizationManager.GetTermTranslation(currentTimeDeal.localization);
			m_LimitedTimeDealGUI.titleText.text = termTranslation;
			m_LimitedTimeDealGUI.percentOffText.text = currentTimeDeal.discount;
			m_LimitedTimeDealGUI.valueText.text = currentTimeDeal.value;
			m_LimitedTimeDealGUI.priceText.text = currentTimeDeal.price;
			m_LimitedTimeDealGUI.coinsText.text = currentTimeDeal.coins.ToString();
			m_LimitedTimeDealGUI.ticketsText.text = currentTimeDeal.tickets.ToString();
			m_LimitedTimeDealGUI.energyText.text = currentTimeDeal.energy.ToString();
			m_LimitedTimeDealGUI.keysText.text = currentTimeDeal.keys.ToString();
			m_LimitedTimeDealGUI.time2ExpireText.text = PlayerController.Instance.GetLimitedDealTimeLeft();
		}
		m_LimitedTimeDealGUI.panel.SetActive(true);
		m_LimitedTimeDealGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_LimitedTimeDealGUI.defaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void ClosePanelLimitedTimeOfferWithAnim()
	{
		Debug.Log("ClosePanelLimitedTimeOfferWithAnim");
		m_LimitedTimeDealGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelLimitedTimeOffer()
	{
		Debug.Log("ClosePanelLimitedTimeOffer");
		m_LimitedTimeDealGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// Needs a current deal: the product id is read from GetCurrentTimeDeal without a null check.
	/// </summary>
	public void BuyLimitedTimeDeal()
	{
		TimeDeal currentTimeDeal = PlayerController.Instance.GetCurrentTimeDeal();
		PurchaseController.Instance.BuyConsumable(currentTimeDeal.productid, false);
		SoundController.Instance.Play_SoundClick();
		m_LimitedTimeDealGUI.panel.SetActive(false);
		// The entry button is removed once the purchase starts.
		m_LimitedTimeDealGUI.dealButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Focus is set before PopulateCollections, because at the first or last room that method moves
	/// focus to the next or prev button.
	/// </summary>
	public void OpenPanelCollections()
	{
		Debug.Log("OpenPanelCollections selectedRoom: " + selectedRoom);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_CollectionablesGUI.defaultSelected);
		PopulateCollections();
		m_CollectionablesGUI.panel.SetActive(true);
		m_CollectionablesGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventEconomicCollections(selectedRoom);
	}

	/// <summary>
	/// The room name comes from the localization term "roomname.&lt;index&gt;", falling back to
	/// GameInfo's roomName when the translation is null or empty. Collected items show their
	/// texture in the colored image, and uncollected ones show the same texture in the black image.
	/// Example with 5 rooms: at room 0 prev is disabled and focus goes to next; at room 4 next is
	/// disabled and focus goes to prev.
	/// </summary>
	private void PopulateCollections()
	{
		string roomName = I2.Loc.LocalizationManager.GetTermTranslation("roomname." + selectedRoom);
		if (string.IsNullOrEmpty(roomName))
		{
			roomName = InfoController.Instance.GameInfo.Rooms[selectedRoom].roomName;
		}
		m_CollectionablesGUI.roomName.text = roomName;
		for (int i = 0; i < m_CollectionablesGUI.itemsRawImage.Length; i++)
		{
			if (PlayerController.Instance.IsCollectedItem(selectedRoom, i))
			{
				m_CollectionablesGUI.itemsRawImage[i].texture = InfoController.Instance.getColletionableTexture(selectedRoom, i);
				m_CollectionablesGUI.itemsRawImage[i].gameObject.SetActive(true);
				m_CollectionablesGUI.blackItemsRawImage[i].gameObject.SetActive(false);
			}
			else
			{
				m_CollectionablesGUI.blackItemsRawImage[i].texture = InfoController.Instance.getColletionableTexture(selectedRoom, i);
				m_CollectionablesGUI.itemsRawImage[i].gameObject.SetActive(false);
				m_CollectionablesGUI.blackItemsRawImage[i].gameObject.SetActive(true);
			}
		}
		// Exactly one of the two texts is active, chosen by whether the room's collection is
		// complete.
		if (PlayerController.Instance.IsCollectionCompleted(selectedRoom))
		{
			m_CollectionablesGUI.completeText.gameObject.SetActive(false);
			m_CollectionablesGUI.completedText.gameObject.SetActive(true);
		}
		else
		{
			m_CollectionablesGUI.completeText.gameObject.SetActive(true);
			m_CollectionablesGUI.completedText.gameObject.SetActive(false);
		}
		// The reward labels show the room's daily reward with a leading plus sign, whatever the
		// completion state.
		m_CollectionablesGUI.rewardCoinsText.text = "+" + InfoController.Instance.GameInfo.Rooms[selectedRoom].dailyRewardCoins;
		m_CollectionablesGUI.rewardTicketsText.text = "+" + InfoController.Instance.GameInfo.Rooms[selectedRoom].dailyRewardTickets;
		m_CollectionablesGUI.prevButton.interactable = selectedRoom > 0;
		m_CollectionablesGUI.nextButton.interactable = selectedRoom < InfoController.Instance.GameInfo.Rooms.Length - 1;
		if (selectedRoom == 0)
		{
			EventSystem.current.SetSelectedGameObject(m_CollectionablesGUI.nextButton.gameObject);
		}
		// With a single room both checks pass and this later one wins, so focus ends on prev.
		if (selectedRoom == InfoController.Instance.GameInfo.Rooms.Length - 1)
		{
			EventSystem.current.SetSelectedGameObject(m_CollectionablesGUI.prevButton.gameObject);
		}
	}

	/// <summary>
	/// The bounds checks keep selectedRoom a valid Rooms index even if a disabled button is
	/// triggered some other way.
	/// </summary>
	public void OnPrevCollection()
	{
		if (selectedRoom > 0)
		{
			selectedRoom--;
			PopulateCollections();
		}
	}

	public void OnNextCollection()
	{
		int roomCount = InfoController.Instance.GameInfo.Rooms.Length;
		if (selectedRoom < roomCount - 1)
		{
			selectedRoom++;
			PopulateCollections();
		}
	}

	public void ClosePanelCollectionsWithAnim()
	{
		Debug.Log("ClosePanelCollectionsWithAnim");
		m_CollectionablesGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelCollections()
	{
		Debug.Log("ClosePanelCollections");
		m_CollectionablesGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void OpenPanelObjectives()
	{
		Debug.Log("OpenPanelObjectives");
		m_ObjectivesGUI.panel.SetActive(true);
		m_ObjectivesGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_ObjectivesGUI.defaultSelected);
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventEconomicObjectives();
	}

	public void ClosePanelObjectivesWithAnim()
	{
		Debug.Log("ClosePanelObjectivesWithAnim");
		m_ObjectivesGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelObjectives()
	{
		Debug.Log("ClosePanelObjectives");
		m_ObjectivesGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void OpenPanelFriends()
	{
		Debug.Log("OpenPanelFriends");
		// On TV devices the invite button is hidden as well; the notification text is hidden on
		// every open.
		if (UtilsBingo.IsTV())
		{
			m_FriendsGUI.notifiqueText.SetActive(false);
			m_FriendsGUI.inviteButton.SetActive(false);
		}
		if (UtilsBingo.IsTV())
		{
			m_FriendsGUI.notifiqueText.SetActive(false);
		}
		m_FriendsGUI.notifiqueText.SetActive(false);
		m_FriendsGUI.panel.SetActive(true);
		m_FriendsGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_FriendsGUI.defaultSelected);
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventEconomicFriends(FacebookController.IsLoggedIn());
	}

	public void ClosePanelFriendsWithAnim()
	{
		Debug.Log("ClosePanelFriendsWithAnim");
		m_FriendsGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelFriends()
	{
		Debug.Log("ClosePanelFriends");
		m_FriendsGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// Only hands focus back and plays the click; it does not change the panel's active state.
	/// </summary>
	public void ClosePanelFriendsLoginFacebook()
	{
		Debug.Log("ClosePanelFriendsLoginFacebook");
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Only loads the Loading scene; nothing here touches the login state.
	/// </summary>
	public void LogInFacebook()
	{
		Application.LoadLevel("Loading");
	}

	public void OnFriends()
	{
		FacebookController.FriendsAppRequest(FriendsAppRequestCallback);
	}

	public void FriendsAppRequestCallback()
	{
		m_FriendsGUI.invitationsSendDialog.SetActive(true);
	}

	/// <summary>
	/// Shares localized invite text with a fixed image link, and when the share finishes it shows
	/// the invitations-sent dialog.
	/// </summary>
	public void OnInvite()
	{
		SoundController.Instance.Play_SoundClick();
		string title = I2.Loc.LocalizationManager.GetTermTranslation("friend.request.title");
		string text = I2.Loc.LocalizationManager.GetTermTranslation("friend.request");
		UtilsBingo.ShareText(title, text, "https://media.example/img/share.png", delegate
		{
			FriendsAppRequestCallback();
		});
	}

	/// <summary>
	/// Only the global and friends position widgets load here. Their full lists and the room data
	/// load when OnFinishOpenPanelLeaderboardLoadLeaderboards is called. The MainMenu scene opens
	/// on the top 50 tab and any other scene opens on the room tab.
	/// </summary>
	public void OpenPanelLeaderboard()
	{
		Debug.Log("OpenPanelLeaderboard");
		m_LeaderboardGUI.leaderboardPositionGUI.LoadLeaderboardPosition(selectedRoom);
		m_LeaderboardGUI.friendLeaderboardPositionGUI.LoadLeaderboardPosition(selectedRoom);
		if (UtilsBingo.IsTV())
		{
			m_LeaderboardGUI.shareButton.SetActive(false);
		}
		LoadRoomLeaderboardInfo();
		if (Application.loadedLevelName.Equals("MainMenu"))
		{
			SelectTop50Leaderboard();
		}
		else
		{
			SelectRoomLeaderboard();
		}
		m_LeaderboardGUI.panel.SetActive(true);
		m_LeaderboardGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		// Focus moves after the tab is selected. The tab methods also play the click sound, which
		// is the only sound this open makes.
		EventSystem.current.SetSelectedGameObject(m_LeaderboardGUI.defaultSelected);
		BingoAnalytics.TrackEventEconomicLeaderboard();
	}

	public void OnFinishOpenPanelLeaderboardLoadLeaderboards()
	{
		m_LeaderboardGUI.leaderboardContent.LoadLeaderboard(selectedRoom);
		m_LeaderboardGUI.friendLeaderboardContent.LoadLeaderboard(selectedRoom);
		LoadRoomLeaderboardData();
	}

	public void ClosePanelLeaderboardWithAnim()
	{
		Debug.Log("ClosePanelLeaderboardWithAnim");
		m_LeaderboardGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelLeaderboard()
	{
		Debug.Log("ClosePanelLeaderboard");
		m_LeaderboardGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// The top 50 and friends tabs do not browse rooms: prev/next are disabled and shown only on TV
	/// devices, where they keep focus navigation in place.
	/// </summary>
	public void SelectTop50Leaderboard()
	{
		Debug.Log("OpenTop50Leaderboard");
		m_LeaderboardGUI.leaderboardTop50.SetActive(true);
		m_LeaderboardGUI.leaderboardFriends.SetActive(false);
		m_LeaderboardGUI.leaderboardRoom.SetActive(false);
		m_LeaderboardGUI.prevButton.interactable = false;
		m_LeaderboardGUI.nextButton.interactable = false;
		m_LeaderboardGUI.prevButton.gameObject.SetActive(UtilsBingo.IsTV());
		m_LeaderboardGUI.nextButton.gameObject.SetActive(UtilsBingo.IsTV());
		SoundController.Instance.Play_SoundClick();
	}

	public void SelectFriendsLeaderboard()
	{
		Debug.Log("OpenFriendsLeaderboard");
		m_LeaderboardGUI.leaderboardTop50.SetActive(false);
		m_LeaderboardGUI.leaderboardFriends.SetActive(true);
		m_LeaderboardGUI.leaderboardRoom.SetActive(false);
		m_LeaderboardGUI.prevButton.interactable = false;
		m_LeaderboardGUI.nextButton.interactable = false;
		m_LeaderboardGUI.prevButton.gameObject.SetActive(UtilsBingo.IsTV());
		m_LeaderboardGUI.nextButton.gameObject.SetActive(UtilsBingo.IsTV());
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// prev/next are enabled by room bounds, the same rule LoadRoomLeaderboardInfo applies.
	/// </summary>
	public void SelectRoomLeaderboard()
	{
		Debug.Log("OpenRoomLeaderboard");
		m_LeaderboardGUI.leaderboardTop50.SetActive(false);
		m_LeaderboardGUI.leaderboardFriends.SetActive(false);
		m_LeaderboardGUI.leaderboardRoom.SetActive(true);
		m_LeaderboardGUI.prevButton.interactable = selectedRoom > 0;
		m_LeaderboardGUI.nextButton.interactable = selectedRoom < InfoController.Instance.GameInfo.Rooms.Length - 1;
		m_LeaderboardGUI.prevButton.gameObject.SetActive(true);
		m_LeaderboardGUI.nextButton.gameObject.SetActive(true);
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// At the first room prev becomes non-interactable, so focus moves to next to keep it on a
	/// usable button.
	/// </summary>
	public void OnPrevRoomLeaderboard()
	{
		if (selectedRoom > 0)
		{
			selectedRoom--;
			LoadRoomLeaderboardInfo();
			LoadRoomLeaderboardData();
		}
		if (selectedRoom == 0)
		{
			EventSystem.current.SetSelectedGameObject(m_LeaderboardGUI.nextButton.gameObject);
		}
	}

	/// <summary>
	/// Mirror of OnPrevRoomLeaderboard: at the last room, focus moves to prev.
	/// </summary>
	public void OnNextRoomLeaderboard()
	{
		int roomCount = InfoController.Instance.GameInfo.Rooms.Length;
		if (selectedRoom < roomCount - 1)
		{
			selectedRoom++;
			LoadRoomLeaderboardInfo();
			LoadRoomLeaderboardData();
		}
		if (selectedRoom == roomCount - 1)
		{
			EventSystem.current.SetSelectedGameObject(m_LeaderboardGUI.prevButton.gameObject);
		}
	}

	/// <summary>
	/// Uses the same room-name lookup and fallback as PopulateCollections, and updates the
	/// prev/next buttons for the new index.
	/// </summary>
	private void LoadRoomLeaderboardInfo()
	{
		m_LeaderboardGUI.prevButton.interactable = selectedRoom > 0;
		m_LeaderboardGUI.nextButton.interactable = selectedRoom < InfoController.Instance.GameInfo.Rooms.Length - 1;
		string roomName = I2.Loc.LocalizationManager.GetTermTranslation("roomname." + selectedRoom);
		if (string.IsNullOrEmpty(roomName))
		{
			roomName = InfoController.Instance.GameInfo.Rooms[selectedRoom].roomName;
		}
		m_LeaderboardGUI.roomName.text = roomName;
	}

	private void LoadRoomLeaderboardData()
	{
		m_LeaderboardGUI.roomLeaderboardPositionGUI.LoadLeaderboardPosition(selectedRoom);
		m_LeaderboardGUI.roomLeaderboardContent.LoadLeaderboard(selectedRoom);
	}

	/// <summary>
	/// The subject translation is a format string whose placeholder is filled with
	/// BackendController.leaderboardPosition; the share callback does nothing.
	/// </summary>
	public void OnShareLeaderboard()
	{
		SoundController.Instance.Play_SoundClick();
		string termTranslation = I2.Loc.LocalizationManager.GetTermTranslation("leaderboard.share.title");
		string text = I2.Loc.LocalizationManager.GetTermTranslation("leaderboard.share.subject");
		text = string.Format(text, BackendController.leaderboardPosition);
		UtilsBingo.ShareText(termTranslation, text, "https://media.example/img/share.png", delegate
		{
		});
	}

	public void OpenPanelSettings()
	{
		Debug.Log("OpenPanelSettings");
		// The TV branch hides every social login widget. The other branch shows the login text
		// when logged out and the logout text when logged in. The bool casts use Unity's object
		// test, so unassigned references are skipped.
		if (AndroidMarket.GooglePlay.Equals(AndroidMarket.GooglePlay) && UtilsBingo.IsTV())
		{
			if ((bool)m_SettingsGUI.fbLoginButtonText)
			{
				m_SettingsGUI.fbLoginButtonText.SetActive(false);
			}
			if ((bool)m_SettingsGUI.fbLogoutButtonText)
			{
				m_SettingsGUI.fbLogoutButtonText.SetActive(false);
			}
			if ((bool)m_SettingsGUI.fbLoginButton)
			{
				m_SettingsGUI.fbLoginButton.SetActive(false);
			}
		}
		else
		{
			if ((bool)m_SettingsGUI.fbLoginButtonText)
			{
				m_SettingsGUI.fbLoginButtonText.SetActive(!FacebookController.IsLoggedIn());
			}
			if ((bool)m_SettingsGUI.fbLogoutButtonText)
			{
				m_SettingsGUI.fbLogoutButtonText.SetActive(FacebookController.IsLoggedIn());
			}
		}
		m_SettingsGUI.panel.SetActive(true);
		m_SettingsGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_SettingsGUI.defaultSelected);
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventEconomicSettings();
	}

	public void ClosePanelSettingsWithAnim()
	{
		Debug.Log("ClosePanelSettingsWithAnim");
		m_SettingsGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	public void ClosePanelSettings()
	{
		Debug.Log("ClosePanelSettings");
		m_SettingsGUI.panel.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// The scrollbar value, from 0 to 1, is passed straight to the sound controller as the volume.
	/// </summary>
	public void OnSettingsMusicValueChange()
	{
		Debug.Log("OnSettingsMusicValueChange");
		SoundController.Instance.SetMusicVolume(m_SettingsGUI.musicScrollbar.value);
	}

	public void OnSettingsSoundsValueChange()
	{
		Debug.Log("OnSettingsSoundsValueChange");
		SoundController.Instance.SetSoundVolume(m_SettingsGUI.soundsScrollbar.value);
	}

	/// <summary>
	/// The settings panel is hidden without animation, and OpenPrivacyCallback reopens it when the
	/// popup closes. A PrivacyGUI must exist in the scene, because the result of FindObjectOfType
	/// is used directly.
	/// </summary>
	public void OnClickPrivacy()
	{
		m_SettingsGUI.panel.SetActive(false);
		Object.FindObjectOfType<PrivacyGUI>().OpenPopup(OpenPrivacyCallback);
		SoundController.Instance.Play_SoundClick();
	}

	public void OpenPrivacyCallback()
	{
		m_SettingsGUI.panel.SetActive(true);
		EventSystem.current.SetSelectedGameObject(m_SettingsGUI.pivacyCallbackDefaultSelected);
	}

	/// <summary>
	/// Opens credits on top of settings with its own focus slot, so the settings return target is
	/// kept.
	/// </summary>
	public void OnOpenCredits()
	{
		m_SettingsGUI.credits.SetActive(true);
		m_SelectedOnCloseCredits = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_SettingsGUI.creditsDefaultSelected);
		SoundController.Instance.Play_SoundClick();
	}

	public void OnCloseCredits()
	{
		m_SettingsGUI.credits.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnCloseCredits);
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Each social-page button opens an external page, plays the click and records its own
	/// analytics event.
	/// </summary>
	public void OnFacebookPage()
	{
		UtilsBingo.OpenURL("https://www.facebook.com/examplegame/");
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventOnFacebookPage();
	}

	public void OnTwitterPage()
	{
		UtilsBingo.OpenURL("https://twitter.com/examplegame");
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventOnTwitterPage();
	}

	public void OnGooglePlusPage()
	{
		UtilsBingo.OpenURL("https://plus.google.com/+examplegame/");
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventOnGooglePlusPage();
	}

	public void OnInstagramPage()
	{
		UtilsBingo.OpenURL("https://www.instagram.com/examplegame/");
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventOnInstagramPage();
	}

	/// <summary>
	/// The panel and the PlayerController debug flag are flipped separately; Start syncs the panel
	/// to the flag when the scene loads.
	/// </summary>
	public void OnDebug()
	{
		Debug.Log("OnDebug");
		m_DebugPanel.SetActive(!m_DebugPanel.activeInHierarchy);
		PlayerController.Instance.debug = !PlayerController.Instance.debug;
		Debug.Log("Operating System: " + SystemInfo.operatingSystem);
	}

	public void OnPlayAuto()
	{
		// The log shows the value the flag is about to take, because it negates the current value
		// before the flip.
		Debug.Log("OnPlayAuto " + !PlayerController.Instance.playauto);
		PlayerController.Instance.playauto = !PlayerController.Instance.playauto;
	}

	public void Hide()
	{
		foreach (GameObject element in m_HideShowElements)
		{
			element.SetActive(false);
		}
	}

	public void HideTopElements()
	{
		foreach (GameObject element in m_HideShowTopElements)
		{
			element.SetActive(false);
		}
	}

	public void Show()
	{
		foreach (GameObject element in m_HideShowElements)
		{
			element.SetActive(true);
		}
	}

	/// <summary>
	/// Applies a locale change in order: push the player update, drop the sound instance, store the
	/// new locale on the player and the backend, track it, reselect the room group, reconnect
	/// multiplayer, and only then reload the Loading scene.
	/// </summary>
	public void CheckLocalization()
	{
		BackendController.UpdatePlayerIfNedeed(true);
		SoundController.Instance.DestroyInstanceOnLocaleChange();
		int localeInt = UtilsBingo.GetLocaleInt();
		PlayerController.Instance.SetLocale(localeInt);
		BackendController.UpdateUserStatisticsLocale(localeInt);
		BingoAnalytics.TrackEventOptionsChangeLocale(UtilsBingo.GetLangCode());
		InfoController.Instance.SelectRoomGroupByLocaleAndCountry();
		MultiplayerController.Instance.ReconnectOnGameVersionChange();
		SceneManager.LoadScene("Loading");
	}

	public void OnOfflineVelocityChange()
	{
		// Stores the dropdown's option index as the velocity value; Start assigns it back to the
		// dropdown the same way.
		PlayerController.Instance.Player.offlineVelocity = m_SettingsGUI.offlineDropdown.value;
	}

	/// <summary>
	/// Acts only on a real change; saving the new value reloads the Loading scene.
	/// </summary>
	public void OnOfflineOnlyChange()
	{
		if (PlayerController.Instance.Player.offlineOnly != m_SettingsGUI.offlineOnly.isOn)
		{
			PlayerController.Instance.SetOfflineOnly(m_SettingsGUI.offlineOnly.isOn);
			SoundController.Instance.Play_SoundClick();
			Application.LoadLevel("Loading");
		}
	}

	public void OnFreeTicketsButton()
	{
		// Disabled to block repeated presses while the video plays; OpenPanelTickets enables it
		// again on the next open.
		m_CurrenciesGUI.panelTicketsFreeDealButton.interactable = false;
		AdsController.ShowRewardedVideoOnPopup();
	}

	/// <summary>
	/// A logged-in user is logged out first; either way the Loading scene reloads.
	/// </summary>
	public void OnFacebookLogin()
	{
		if (FacebookController.IsLoggedIn())
		{
			FacebookController.LogOut();
		}
		Application.LoadLevel("Loading");
		SoundController.Instance.Play_SoundClick();
	}

	public void OnFacebookLogout()
	{
		FacebookController.LogOut();
		Application.LoadLevel("Loading");
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Acts only on a real change, so syncing the toggle in Start neither saves nor clicks.
	/// </summary>
	public void OnNoRepeatnumbersChange()
	{
		if (PlayerController.Instance.Player.noRepeatNumbers != m_SettingsGUI.norepeatNumbersToggle.isOn)
		{
			PlayerController.Instance.SetNoRepeatNumbers(m_SettingsGUI.norepeatNumbersToggle.isOn);
			SoundController.Instance.Play_SoundClick();
		}
	}
}
