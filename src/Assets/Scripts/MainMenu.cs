/*
 * Drives the main menu scene: it fills the daily reward, online-player and free-tickets widgets,
 * opens and closes the menu's popups, and starts the scene load into a game. Start sets up the
 * first state, restores the saved private-room choice from PlayerPrefs, and begins the repeating
 * timers; UpdateTimersMainMenu then refreshes the widgets once a second. Update moves the loading
 * slider and, on TV builds, handles remote-control input by matching the selected GameObject's
 * name. Most popups save the focused control in m_SelectedOnClose when they open and give it back
 * when they close, so only one saved selection exists at a time. Several methods are called by
 * string name through Invoke, InvokeRepeating or StartCoroutine, so renaming them breaks those
 * calls without a compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the private room type index (0 to 2). OnPrivateRoomTypeChange writes it
    /// and Start reads it back into RoomController.
    /// </summary>
    private static string PRIVATEMODEPLAYERPREFKEY = "privatemode";
    /// <summary>
    /// PlayerPrefs key for the trimmed private room password. OnPrivateRoomPasswordChange writes it
    /// and Start reads it back into RoomController.
    /// </summary>
    private static string PRIVATEPASSWORDPLAYERPREFKEY = "privatepassword";

    /// <summary>
    /// Inspector references for the daily reward popup and the widget that opens it.
    /// </summary>
    [Serializable]
    public class DailyRewardGUI
    {
        public GameObject panelOnline;
        public GameObject panelOffline;
        public GameObject popup;
        public GAui panel_anim;
        public GameObject getRewardButton;
        public Text rewardTimer;
        /// <summary>
        /// coinsText, ticketsText, dayIndicators and difuminators are parallel arrays indexed by
        /// reward day. OnPanelRewardOpen loops over dayIndicators.Length and indexes the other
        /// three with the same value, so none of them may be shorter.
        /// </summary>
        public Text[] coinsText;
        public Text[] ticketsText;
        public GameObject[] dayIndicators;
        public GameObject[] difuminators;
        public Text completedCollectionsText;
        public Text bonusCoinsText;
        public Text bonusTicketsText;
        public Text leaderboardPositionText;
        public Text leaderboardTicketsText;
        public Button collectButton;
        public Button closeButton;
        public Text panelTimerText;
        /// <summary>
        /// rewardTimeText and resetTimeText are opposite captions: UpdateTimersMainMenu shows
        /// exactly one of them, depending on whether the reward can be collected.
        /// </summary>
        public GameObject rewardTimeText;
        public GameObject resetTimeText;
        /// <summary>
        /// Highlight shown by Update on TV builds while the "DailyReward" object has focus.
        /// </summary>
        public RawImage selectableMark;
    }

    /// <summary>
    /// Widgets for the online-player counter. UpdateTimersMainMenu shows either the count or the
    /// offline text, never both.
    /// </summary>
    [Serializable]
    public class OnlineGUI
    {
        public GameObject playersOnlineGameObject;
        public Text playersOnlineText;
        public GameObject offlineText;
    }

    /// <summary>
    /// Inspector references and selection state for the private rooms panel.
    /// </summary>
    [Serializable]
    public class PrivateRoomsGUI
    {
        public GameObject panel;
        public GameObject defaultSelected;
        public Button button;
        public InputField dialogPasswordInputField;
        /// <summary>
        /// One toggle per private room type. The index of the toggle that is on is the value stored
        /// in RoomController.PrivateRoomNum and in PlayerPrefs.
        /// </summary>
        public Toggle[] roomTypes;
        public Button createOrJoinButton;
        public RawImage selectableMark;
        /// <summary>
        /// Room type picked with the left and right keys on TV builds. Update keeps it between 0
        /// and 2.
        /// </summary>
        public int selectedRoomType = 0;
        public GameObject shareNote;
        public Button shareButton;
        public GameObject shareSendDialog;
        /// <summary>
        /// Shown only when the room properties for index 0 cost zero tickets; see
        /// OpenPanelPrivateRooms.
        /// </summary>
        public RawImage allwaysFree;
    }

    /// <summary>
    /// Tutorial panel plus the highlight objects Update toggles on TV builds for the two tutorial
    /// room choices.
    /// </summary>
    [Serializable]
    public class TutorialGUI
    {
        public GameObject panel;
        public GameObject defaultSelected;
        public GameObject selected90;
        public GameObject selected75;
        /// <summary>
        /// Object that gets focus after the tutorial is skipped, set by OnSkipTutorialSetSelected.
        /// </summary>
        public GameObject selectedOnClose;
    }

    /// <summary>
    /// Contact panel. OnContactOpen shows the buttons on other devices and the plain email text on
    /// TV builds.
    /// </summary>
    [Serializable]
    public class ContactGUI
    {
        public GameObject panel;
        public GameObject defaultSelected;
        public GameObject facebookButton;
        public GameObject emailButton;
        public Text emailText;
    }

    /// <summary>
    /// Loading bar. Update drives it from m_Async while a scene load started by LoadNextScene or
    /// LoadLoadingScene runs.
    /// </summary>
    public Slider m_Slider;
    public GameObject m_Loading;
    public GameObject m_LockedRoomPanel;
    public Text m_LockedRoomText;
    public GameObject m_LockedRoomDefaultSelected;
    public ProfileGUI m_ProfileGUI;
    public DailyRewardGUI m_DailyRewardGUI;
    public GameObject m_DialogExit;
    public GameObject m_DialogExitDefaultSelected;
    public GameObject m_FreeTicketsButton;
    public TutorialGUI m_Tutorial;
    public ParticleSystem m_RewardEffect;
    public OnlineGUI m_OnlineGUI;
    public ContactGUI m_ContactGUI;
    public PrivateRoomsGUI m_PrivateRoomsGUI;
    public ZodiacGUI m_ZodiacGUI;
    public ScrollRooms m_ScrollRooms;

    /// <summary>
    /// Set by the scene-loading coroutines. While it is not null, Update copies its progress into
    /// m_Slider.
    /// </summary>
    private AsyncOperation m_Async;
    /// <summary>
    /// Focused control saved when a popup opens, and given back when it closes. One field serves
    /// the locked-room, reward, reset, contact and private-room popups, so opening a second popup
    /// before closing the first overwrites the first one's saved value.
    /// </summary>
    private GameObject m_SelectedOnClose;
    /// <summary>
    /// Highlight for the "Profile" object on TV builds. Update checks it for null before use,
    /// unlike the other marks.
    /// </summary>
    public RawImage selectableMarkProfile;

    /// <summary>
    /// Sets the shared GUI animation system to normal speed with automatic animation off, only when
    /// this component starts enabled. Animations such as the reward panel and free-tickets button
    /// are then played by explicit MoveIn and MoveOut calls.
    /// </summary>
    private void Awake()
    {
        if (enabled)
        {
            GUIAnimSystem.Instance.m_GUISpeed = 1f;
            GUIAnimSystem.Instance.m_AutoAnimation = false;
        }
    }
	
	/// <summary>
	/// Builds the menu's first state. The daily reward shows its online or offline panel from
	/// PlayerController.online, and when the reward time left is null the reward is ready and the
	/// get-reward button appears. Otherwise the countdown text is shown instead.
	/// </summary>
	private void Start()
	{
        m_ProfileGUI.SetProfileInfo();

        //Daily Reward init
        m_DailyRewardGUI.panelOnline.SetActive(PlayerController.online);
        m_DailyRewardGUI.panelOffline.SetActive(!PlayerController.online);
        if (m_DailyRewardGUI.panelOnline.activeInHierarchy)
        {
            String valueReward = Singleton<PlayerController>.Instance.GetRewardTimeLeft();
            if (valueReward == null)
            {
                m_DailyRewardGUI.getRewardButton.SetActive(true);
            }
            else
            {
                m_DailyRewardGUI.getRewardButton.SetActive(false);
                m_DailyRewardGUI.rewardTimer.text = valueReward;
            }
        }

        // The free-tickets button starts hidden and out of keyboard and remote navigation.
        // UpdateTimersMainMenu turns both back on once a rewarded video can be shown.
        m_FreeTicketsButton.SetActive(false);
        var navigation = m_FreeTicketsButton.GetComponent<Button>().navigation;
        navigation.mode = Navigation.Mode.None;
        m_FreeTicketsButton.GetComponent<Button>().navigation = navigation;

        // For players still in the tutorial, the tutorial panel fades in through the FadeIn
        // coroutine, started by name, and focus moves to its default control.
        if (Singleton<PlayerController>.Instance.Player.tutorial)
        {
            StartCoroutine("FadeIn", m_Tutorial.panel);
            EventSystem.current.SetSelectedGameObject(m_Tutorial.defaultSelected);
        }

        SoundController.Instance.Play_Music(0);

        // Multiplayer is used only online and only when the player's level reaches the level of
        // the first room, so GameInfo.Rooms must have at least one entry. Connect runs once after
        // half a second, and Reconnect runs every 2 seconds after a 7 second delay to restore a
        // dropped connection.
        if (PlayerController.online && Singleton<PlayerController>.Instance.GetLevel() >= Singleton<InfoController>.Instance.GameInfo.Rooms[0].level)
        {
            Invoke("Connect", 0.5f);
            InvokeRepeating("Reconnect", 7f, 2f);
        }
        
        // An offline session ends any multiplayer connection still open from earlier.
        if (!PlayerController.online && Singleton<MultiplayerController>.Instance.IsConnected())
        {
            Singleton<MultiplayerController>.Instance.Disconnect();
        }

        // The zodiac button is shown only when the active skin equals the zodiac skin.
        // OpenZodiacFirstTime is then called either way.
        m_ZodiacGUI.button.gameObject.SetActive(BingoSkin.LuaBingo.Equals(BingoSkin.ZodiacBingo));
        m_ZodiacGUI.OpenZodiacFirstTime();

        // Starts the once-per-second widget refresh at once, with no delay.
        InvokeRepeating("UpdateTimersMainMenu", 0f, 1f);

        // Restores the saved private room type and password. With no saved key, RoomController
        // keeps whatever values it already holds.
        if (PlayerPrefs.HasKey(PRIVATEMODEPLAYERPREFKEY))
        {
            Singleton<RoomController>.Instance.PrivateRoomNum = PlayerPrefs.GetInt(PRIVATEMODEPLAYERPREFKEY);
        }

        if (PlayerPrefs.HasKey(PRIVATEPASSWORDPLAYERPREFKEY))
        {
            Singleton<RoomController>.Instance.PrivateRoomPassword = PlayerPrefs.GetString(PRIVATEPASSWORDPLAYERPREFKEY);
        }


    }

    /// <summary>
    /// Called by name through Invoke from Start.
    /// </summary>
    private void Connect()
    {
        Singleton<MultiplayerController>.Instance.Connect();
    }

    /// <summary>
    /// Called every 2 seconds by InvokeRepeating. It checks the same online and level conditions as
    /// Start, so a player who goes offline stops reconnecting without the repeat being cancelled.
    /// </summary>
    private void Reconnect()
    {
        if (PlayerController.online && !Singleton<MultiplayerController>.Instance.IsConnected() && Singleton<PlayerController>.Instance.GetLevel() >= Singleton<InfoController>.Instance.GameInfo.Rooms[0].level)
        {
            Singleton<MultiplayerController>.Instance.Connect();
        }
    }

    /// <summary>
    /// Runs once a second from InvokeRepeating. When the reward time left is null, the reward is
    /// ready: collecting is enabled and the panel shows the reset countdown. Any other value is a
    /// countdown string shown in both the main-menu timer and the panel.
    /// </summary>
    private void UpdateTimersMainMenu()
    {
        //DailyReward
        if (m_DailyRewardGUI.panelOnline.activeInHierarchy)
        {
            String valueReward = Singleton<PlayerController>.Instance.GetRewardTimeLeft();
            if (valueReward == null)
            {
                m_DailyRewardGUI.getRewardButton.SetActive(true);
                m_DailyRewardGUI.collectButton.interactable = true;
                m_DailyRewardGUI.rewardTimeText.SetActive(false);
                m_DailyRewardGUI.resetTimeText.SetActive(true);
                String valueReset = Singleton<PlayerController>.Instance.GetResetTimeLeft();
                m_DailyRewardGUI.panelTimerText.text = valueReset;
            }
            else
            {
                m_DailyRewardGUI.getRewardButton.SetActive(false);
                m_DailyRewardGUI.rewardTimer.text = valueReward;
                m_DailyRewardGUI.collectButton.interactable = false;
                m_DailyRewardGUI.rewardTimeText.SetActive(true);
                m_DailyRewardGUI.resetTimeText.SetActive(false);
                m_DailyRewardGUI.panelTimerText.text = valueReward;
            }
        }

        //Free Tickets
        if ((!m_FreeTicketsButton.activeInHierarchy) && (AdsController.IsRewardedVideoReadyAndCanShow()))
        {
            m_FreeTicketsButton.SetActive(true);
            Debug.Log("FreeTicketsButton In");
            GUIAnimSystem.Instance.MoveIn(m_FreeTicketsButton.gameObject.transform, true);
            var navigation = m_FreeTicketsButton.GetComponent<Button>().navigation;
            navigation.mode = Navigation.Mode.Automatic;
            m_FreeTicketsButton.GetComponent<Button>().navigation = navigation;
        }

        //Online Players
        if (Singleton<MultiplayerController>.Instance.IsMultiplayer())
        {
            int countOfPlayers = Singleton<MultiplayerController>.Instance.GetCountOfPlayers();
            if (countOfPlayers <= 0)
            {
                m_OnlineGUI.offlineText.SetActive(true);
                m_OnlineGUI.playersOnlineGameObject.SetActive(false);
            }
            else
            {
                m_OnlineGUI.offlineText.SetActive(false);
                m_OnlineGUI.playersOnlineGameObject.SetActive(true);
                m_OnlineGUI.playersOnlineText.text = countOfPlayers.ToString();
            }
        }
        else
        {
            m_OnlineGUI.offlineText.SetActive(true);
            m_OnlineGUI.playersOnlineGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame. It first mirrors the load progress, then handles Escape, then handles TV
    /// remote input.
    /// </summary>
    private void Update()
    {
        if (m_Async != null)
        {
            // Progress below 0.9 is shown as it is, so 0.45 fills the bar to 0.45. From 0.9 up the
            // bar is forced full, because Unity's load progress stops at 0.9 until the scene
            // activates.
            if (m_Async.progress < 0.9f)
                m_Slider.value = m_Async.progress;
            else
                m_Slider.value = 1f; //Force 100%
        }


        // Escape always opens the exit dialog. The return skips the TV handling for that frame, so
        // no Enter press is also handled.
        if (UtilsBingo.IsKeyEscape())
        {
            OnDialogExitOpen();
            return;
        }

        // TV navigation works by matching the focused GameObject's name against fixed strings.
        // Renaming those objects in the scene silently turns off their highlight and Enter
        // handling. Each block shows its highlight while its object is focused and hides it
        // otherwise.
        if (UtilsBingo.IsTV())
        {
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;

            if ((currentSelected != null) && (currentSelected.name.Equals("Profile")))
            {
                if ((selectableMarkProfile != null) && (!selectableMarkProfile.gameObject.activeInHierarchy))
                {
                    selectableMarkProfile.gameObject.SetActive(true);
                }
                if (UtilsBingo.IsKeyDownEnter())
                {
                    OnDialogProfileOpen();
                }
            }
            else
            {
                if ((selectableMarkProfile != null) && (selectableMarkProfile.gameObject.activeInHierarchy))
                {
                    selectableMarkProfile.gameObject.SetActive(false);
                }
            }

            if ((currentSelected != null) && (currentSelected.name.Equals("DailyReward")))
            {
                if (!m_DailyRewardGUI.selectableMark.gameObject.activeInHierarchy)
                {
                    m_DailyRewardGUI.selectableMark.gameObject.SetActive(true);
                }
                // Enter on the daily reward opens the popup only online. The offline panel is not
                // opened from here.
                if ((UtilsBingo.IsKeyDownEnter()) && (PlayerController.online))
                {
                    OnPanelRewardOpen();
                }
            }
            else
            {
                if (m_DailyRewardGUI.selectableMark.gameObject.activeInHierarchy)
                {
                    m_DailyRewardGUI.selectableMark.gameObject.SetActive(false);
                }
            }
            if ((currentSelected != null) && (currentSelected.name.Equals("Contact")))
            {
                if (UtilsBingo.IsKeyDownEnter())
                {
                    OnContactOpen();
                }
            }
            if ((currentSelected != null) && (currentSelected.name.Equals("TutorialSelectable90")))
            {
                if (!m_Tutorial.selected90.activeInHierarchy)
                {
                    m_Tutorial.selected90.SetActive(true);
                }
                if (UtilsBingo.IsKeyDownEnter())
                {
                    // Tutorial choice "90" starts room 0 and choice "75" below starts room 1.
                    onGameTutorial(0);
                }

            }
            else
            {
                if (m_Tutorial.selected90.activeInHierarchy)
                {
                    m_Tutorial.selected90.SetActive(false);
                }
            }
            if ((currentSelected != null) && (currentSelected.name.Equals("TutorialSelectable75")))
            {
                if (!m_Tutorial.selected75.activeInHierarchy)
                {
                    m_Tutorial.selected75.SetActive(true);
                }
                if (UtilsBingo.IsKeyDownEnter())
                {
                    onGameTutorial(1);
                }
            }
            else
            {
                if (m_Tutorial.selected75.activeInHierarchy)
                {
                    m_Tutorial.selected75.SetActive(false);
                }
            }

            // On the room type toggle group, left and right step selectedRoomType within 0 to 2.
            // For example, pressing right at 2 leaves it at 2, but the loop still runs and sets
            // only toggle 2 on.
            if ((currentSelected != null) && (currentSelected.name.Equals("RoomTypeToggleGroup")))
            {
                if (!m_PrivateRoomsGUI.selectableMark.gameObject.activeInHierarchy)
                {
                    m_PrivateRoomsGUI.selectableMark.gameObject.SetActive(true);
                }

                if (UtilsBingo.IsKeyDownRight())
                {
                    if (m_PrivateRoomsGUI.selectedRoomType < 2)
                    {
                        m_PrivateRoomsGUI.selectedRoomType += 1;
                        OnPrivateRoomTypeChange(m_PrivateRoomsGUI.selectedRoomType);
                    }
                    // Makes exactly the toggle at selectedRoomType be on, so 1 gives off, on, off
                    // for three toggles.
                    for (int i=0; i< m_PrivateRoomsGUI.roomTypes.Length; i++)
                    {
                        m_PrivateRoomsGUI.roomTypes[i].isOn = (i == m_PrivateRoomsGUI.selectedRoomType);
                    }
                }
                if (UtilsBingo.IsKeyDownLeft())
                {
                    if (m_PrivateRoomsGUI.selectedRoomType > 0)
                    {
                        m_PrivateRoomsGUI.selectedRoomType -= 1;
                        OnPrivateRoomTypeChange(m_PrivateRoomsGUI.selectedRoomType);
                        
                    }
                    for (int i = 0; i < m_PrivateRoomsGUI.roomTypes.Length; i++)
                    {
                        m_PrivateRoomsGUI.roomTypes[i].isOn = (i == m_PrivateRoomsGUI.selectedRoomType);
                    }
                }
            }
            else
            {
                if (m_PrivateRoomsGUI.selectableMark.gameObject.activeInHierarchy)
                {
                    m_PrivateRoomsGUI.selectableMark.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Times when the app last lost focus and last paused. OnApplicationFocus and
    /// OnApplicationPause compare them with the current time when the app comes back.
    /// </summary>
    DateTime focusTime = default(DateTime);
    DateTime pauseTime = default(DateTime);

    /// <summary>
    /// When focus returns more than an hour after it was lost, the app goes back to the Loading
    /// scene. Losing focus only records the time.
    /// </summary>
    void OnApplicationFocus(bool _focusStatus)
    {
        Debug.Log("OnApplicationFocus " + _focusStatus.ToString() + " DateNow:" + System.DateTime.Now.ToString() + " Focustime:" + focusTime.ToString());
        // Logout if inactive one hour
        if (_focusStatus)
        {
            if ((focusTime != null) && (focusTime.AddHours(1) < System.DateTime.Now))
            {
                Application.LoadLevel("Loading");
            }
        }
        else
        {
            focusTime = System.DateTime.Now;
        }
    }

    /// <summary>
    /// When the app resumes more than 5 minutes after pausing, it goes back to the Loading scene.
    /// For example, a pause at 10:00 and a resume at 10:06 reloads, while a resume at 10:04 does
    /// not.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause " + pauseStatus.ToString());
        if (!pauseStatus)
        {
            if ((pauseTime != null) && (pauseTime.AddMinutes(5) < System.DateTime.Now))
            {
                Application.LoadLevel("Loading");
            }
        }
        else
        {
            pauseTime = System.DateTime.Now;
        }
    }

    /// <summary>
    /// Marks the game as public, stores the chosen room index in PlayerController, and starts the
    /// async load of the Game scene.
    /// </summary>
    public void onGame(int room)
    {
        Singleton<RoomController>.Instance.PublicGame = true;
        Singleton<PlayerController>.Instance.SetSelectedRoom(room);
        StartCoroutine(LoadNextScene());
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Private games set no room index here. The room type is taken from
    /// RoomController.PrivateRoomNum, which the private rooms panel keeps up to date.
    /// </summary>
    public void onPrivateGame()
    {
        Singleton<RoomController>.Instance.PublicGame = false;
        StartCoroutine(LoadNextScene());
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Clears the tutorial flag, hides the panel at once without fading it, and selects room 0.
    /// Focus moves to the tutorial's close target one tenth of a second later, through a delayed
    /// call by name.
    /// </summary>
    public void onSkipTutorial()
    {
        Singleton<PlayerController>.Instance.Player.tutorial = false;
        m_Tutorial.panel.SetActive(false);
        Singleton<PlayerController>.Instance.SetSelectedRoom(0);
        SoundController.Instance.Play_SoundClick();

        BingoAnalytics.TrackEventTutorialSkip("MainMenu", "", "");
        Invoke("OnSkipTutorialSetSelected", 0.1f);
    }

    private void OnSkipTutorialSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_Tutorial.selectedOnClose);
    }


    /// <summary>
    /// Same steps as onGame. It is used by the tutorial choices, with 0 or 1 from Update on TV
    /// builds.
    /// </summary>
    public void onGameTutorial(int room)
    {
        Singleton<RoomController>.Instance.PublicGame = true;
        Singleton<PlayerController>.Instance.SetSelectedRoom(room);
        StartCoroutine(LoadNextScene());
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Explains why a room is locked. A required level below 99 is placed into the localized "reach
    /// level" text, so level 12 fills the format's {0} with 12. Levels of 99 or more get the
    /// "coming soon" text instead.
    /// </summary>
    public void OnLockedOpen(int room)
    {
        int level = Singleton<InfoController>.Instance.GameInfo.Rooms[room].level;
        if (level < 99)
        {
            string reachLevelText = string.Format(LocalizationManager.GetTermTranslation("lockedroom.reachlevel"), level);
            m_LockedRoomText.text = reachLevelText;
        }
        else
        {
            string comingsoonText = LocalizationManager.GetTermTranslation("lockedroom.comingsoon");
            m_LockedRoomText.text = comingsoonText;
        }
        m_LockedRoomPanel.SetActive(true);

        // Saves the current focus so OnLockedCloseSetSelected can give it back.
        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(m_LockedRoomDefaultSelected);
        SoundController.Instance.Play_SoundClick();
    }
    /// <summary>
    /// Hides the locked-room panel and gives focus back one tenth of a second later, through the
    /// method named in Invoke.
    /// </summary>
    public void OnLockedClose()
    {
        m_LockedRoomPanel.SetActive(false);
        SoundController.Instance.Play_SoundClick();
        Invoke("OnLockedCloseSetSelected", 0.1f);
    }
    private void OnLockedCloseSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }

    /// <summary>
    /// Opening and closing the profile are handled by ProfileGUI. No focus is saved here.
    /// </summary>
    public void OnDialogProfileOpen()
    {
        Debug.Log("OnDialogProfileOpen");
        m_ProfileGUI.OpenPanel();
        SoundController.Instance.Play_SoundClick();
    }

    public void OnDialogProfileClose()
    {
        Debug.Log("OnDialogProfileClose");
        m_ProfileGUI.ClosePanelProfile();
    }

    /// <summary>
    /// Returns to the Loading scene, where the login is handled. The click sound is played after
    /// the load call.
    /// </summary>
    public void OnFacebookLogin()
    {
        Application.LoadLevel("Loading");
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Logs out of Facebook first, so the Loading scene starts without that session.
    /// </summary>
    public void OnFacebookLogout()
    {
        FacebookController.LogOut();
        Application.LoadLevel("Loading");
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Fills the reward popup before showing it. For each day index i, the coin and ticket texts
    /// come from EconomyInfo.DailyRewards[i]. Only the day equal to rewardDaysCollected shows its
    /// indicator, and every other day gets its difuminator. For example, with 2 days collected, day
    /// 2 is highlighted and days 0, 1, 3 and later are dimmed.
    /// </summary>
    public void OnPanelRewardOpen()
    {
        Debug.Log("OnPanelRewardOpen");
        for (int i = 0; i < m_DailyRewardGUI.dayIndicators.Length; ++i)
        {
            m_DailyRewardGUI.coinsText[i].text = Singleton<InfoController>.Instance.EconomyInfo.DailyRewards[i].coins.ToString();
            m_DailyRewardGUI.ticketsText[i].text = Singleton<InfoController>.Instance.EconomyInfo.DailyRewards[i].tickets.ToString();
            m_DailyRewardGUI.dayIndicators[i].SetActive(i == Singleton<PlayerController>.Instance.Player.rewardDaysCollected);
            m_DailyRewardGUI.difuminators[i].SetActive(!(i == Singleton<PlayerController>.Instance.Player.rewardDaysCollected));
        }

        m_DailyRewardGUI.completedCollectionsText.text = Singleton<PlayerController>.Instance.GetNumCollectionsCompleted().ToString();
        m_DailyRewardGUI.bonusCoinsText.text = "+" + Singleton<PlayerController>.Instance.GetCoinsCollectionsBonus().ToString();
        m_DailyRewardGUI.bonusTicketsText.text = "+" + Singleton<PlayerController>.Instance.GetTicketsCollectionsBonus().ToString();
        // The leaderboard texts are written only for a position above zero. Otherwise they keep
        // whatever they showed before.
        if (BackendController.leaderboardPosition > 0)
        {
            m_DailyRewardGUI.leaderboardPositionText.text = "#" + BackendController.leaderboardPosition.ToString();
            m_DailyRewardGUI.leaderboardTicketsText.text = "+" + Singleton<InfoController>.Instance.GetLeaderboardReward(BackendController.leaderboardPosition).ToString();
        }
        m_DailyRewardGUI.popup.SetActive(true);
        m_DailyRewardGUI.panel_anim.MoveIn(GUIAnimSystem.eGUIMove.SelfAndChildren);

        SoundController.Instance.Play_SoundClick();

        // Focus goes to Collect when the time left is null or empty, meaning the reward is ready.
        // Otherwise it goes to Close. The earlier focus is saved first so closing can give it
        // back.
        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        if (string.IsNullOrEmpty(Singleton<PlayerController>.Instance.GetRewardTimeLeft()))
        {
           
            EventSystem.current.SetSelectedGameObject(m_DailyRewardGUI.collectButton.gameObject);

        }
        else
        {
            
            EventSystem.current.SetSelectedGameObject(m_DailyRewardGUI.closeButton.gameObject);
        }

    }

    /// <summary>
    /// Plays only the move-out animation. Hiding the popup is left to OnPanelRewardClose.
    /// </summary>
    public void OnPanelRewardCloseWithAnim()
    {
        Debug.Log("OnPanelRewardCloseWithAnim");
        m_DailyRewardGUI.panel_anim.MoveOut(GUIAnimSystem.eGUIMove.SelfAndChildren);
    }

    /// <summary>
    /// Hides the popup and gives the saved focus back one tenth of a second later.
    /// </summary>
    public void OnPanelRewardClose()
    {
        Debug.Log("OnPanelRewardClose");
        m_DailyRewardGUI.popup.gameObject.SetActive(false);
        Invoke("OnPanelRewardCloseSetSelected", 0.1f);
    }

    private void OnPanelRewardCloseSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }


    /// <summary>
    /// Hides the main-menu reward button, grants the reward through PlayerController, closes the
    /// popup, and plays the particle effect. Focus is given back through a delayed call.
    /// </summary>
    public void OnClaimReward()
    {
        m_DailyRewardGUI.getRewardButton.SetActive(false);
        Singleton<PlayerController>.Instance.GetDailyReward();
        OnPanelRewardClose();
        m_RewardEffect.Play();
        SoundController.Instance.Play_SoundClick();
        Invoke("OnClaimRewardSetSelected", 0.1f);
    }

    private void OnClaimRewardSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }



    /// <summary>
    /// The offline reward panel opens the settings panel of the first EconomicGUI found in the
    /// scene.
    /// </summary>
    public void OnClaimRewardOffline()
    {
        FindObjectOfType<EconomicGUI>().OpenPanelSettings();
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Closes the locked-room, reward, tutorial and zodiac panels before showing the exit dialog,
    /// so it is never shown on top of them. It does not save the current focus.
    /// </summary>
    public void OnDialogExitOpen()
    {
        Debug.Log("OnDialogExitOpen");
        m_LockedRoomPanel.SetActive(false);
        m_DailyRewardGUI.popup.SetActive(false);
        m_Tutorial.panel.SetActive(false);
        m_ZodiacGUI.panel.SetActive(false);
        m_DialogExit.gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(m_DialogExitDefaultSelected);
    }


    public void OnDialogExitClose()
    {
        Debug.Log("OnDialogExitClose");
        m_DialogExit.gameObject.SetActive(false);
        Invoke("OnDialogExitCloseSetSelected", 0.1f);
    }

    /// <summary>
    /// Focus goes back to the EventSystem's first selected object, not to m_SelectedOnClose,
    /// because opening the exit dialog saves no focus.
    /// </summary>
    private void OnDialogExitCloseSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
    }


    public void OnQuit()
    {
        Debug.Log("OnQuit");
        Application.Quit();
    }

    /// <summary>
    /// Moves the free-tickets button out and shows the ad. The button shows again from
    /// UpdateTimersMainMenu once it is inactive and another video is ready.
    /// </summary>
    public void OnFreeTicketsButton()
    {
        GUIAnimSystem.Instance.MoveOut(m_FreeTicketsButton.gameObject.transform, true);
        AdsController.ShowRewardedVideo();
    }

    /// <summary>
    /// Opens the profile's reset confirmation dialog and saves the current focus.
    /// </summary>
    public void onReset()
    {
        m_ProfileGUI.resetDialog.SetActive(true);
        SoundController.Instance.Play_SoundClick();

        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(m_ProfileGUI.resetDefaultSelected);
    }
    /// <summary>
    /// Unlike the other popups, focus is given back at once, not through a delayed Invoke.
    /// </summary>
    public void onResetClose()
    {
        m_ProfileGUI.resetDialog.SetActive(false);
        SoundController.Instance.Play_SoundClick();

        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }
    /// <summary>
    /// Resets the player, logs out of Facebook, and loads the Loading scene asynchronously, with
    /// progress shown on m_Slider.
    /// </summary>
    public void onResetConfirm()
    {
        Singleton<PlayerController>.Instance.ResetPlayer();
        FacebookController.LogOut();
        StartCoroutine(LoadLoadingScene());
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// On TV builds the email and Facebook buttons are hidden and the support address is shown as
    /// plain text instead.
    /// </summary>
    public void OnContactOpen()
    {
        m_ContactGUI.panel.SetActive(true);
        m_ContactGUI.emailButton.SetActive(!UtilsBingo.IsTV());
        m_ContactGUI.facebookButton.SetActive(!UtilsBingo.IsTV());
        m_ContactGUI.emailText.gameObject.SetActive(UtilsBingo.IsTV());
        m_ContactGUI.emailText.text = "support@games.example";
        SoundController.Instance.Play_SoundClick();
        
        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(m_ContactGUI.defaultSelected);
    }

    public void OnContactClose()
    {
        m_ContactGUI.panel.SetActive(false);
        SoundController.Instance.Play_SoundClick();
        Invoke("OnContactCloseSetSelected", 0.1f);
    }

    private void OnContactCloseSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }

    /// <summary>
    /// Opens a mail draft whose subject includes the player ID, so support can identify the sender.
    /// </summary>
    public void OnSendFeedbackByMail()
    {
        UtilsBingo.OpenURL("mailto:support@games.example?subject=Support%20player%20ID:" + Singleton<PlayerController>.Instance.GetPlayerId());
        SoundController.Instance.Play_SoundClick();
    }

    public void OnSendFeedbackByFacebook()
    {
        UtilsBingo.OpenURL("https://www.facebook.com/examplegamepage/");
        SoundController.Instance.Play_SoundClick();
    }

    /// <summary>
    /// Sends a fixed identifier to BackendController's follow call. The unfollow method below sends
    /// the same identifier.
    /// </summary>
    public void OnTestFriendFollow()
    {
        BackendController.FollowFriend("0123456789ABCDEF");
    }

    public void OnTestFriendUnfollow()
    {
        BackendController.UnfollowFriend("0123456789ABCDEF");
    }

    /// <summary>
    /// Fills the password field from RoomController when a password is saved there. Otherwise the
    /// field keeps its current text.
    /// </summary>
    public void OpenPanelPrivateRooms()
    {
        Debug.Log("OpenPanelPrivateRooms");
        if (!string.IsNullOrEmpty(Singleton<RoomController>.Instance.PrivateRoomPassword))
        {
            m_PrivateRoomsGUI.dialogPasswordInputField.text = Singleton<RoomController>.Instance.PrivateRoomPassword;
        }
        // Create-or-join and Share turn on only when the trimmed password is longer than 3
        // characters. For example, " abc " trims to "abc" of length 3 and stays disabled, while
        // "abcd" turns them on.
        var passwordtrim = m_PrivateRoomsGUI.dialogPasswordInputField.text.Trim();
        m_PrivateRoomsGUI.createOrJoinButton.interactable = passwordtrim.Length > 3;
        m_PrivateRoomsGUI.shareNote.SetActive(!UtilsBingo.IsTV());
        m_PrivateRoomsGUI.shareButton.interactable = passwordtrim.Length > 3;

        // Turns on the toggle whose index equals the saved room type and turns off all the others.
        for (int k = 0; k < m_PrivateRoomsGUI.roomTypes.Length; k++)
        {
            m_PrivateRoomsGUI.roomTypes[k].isOn = (Singleton<RoomController>.Instance.PrivateRoomNum == k);
        }

        // The always-free badge shows when the room properties for index 0 with false cost zero
        // tickets.
        bool isAllwaysFree = (Singleton<InfoController>.Instance.GetRoomProperties(0, false).tickets == 0);
        m_PrivateRoomsGUI.allwaysFree.gameObject.SetActive(isAllwaysFree);

        m_PrivateRoomsGUI.panel.SetActive(true);
        SoundController.Instance.Play_SoundClick();

        // Saves the current focus before moving it into the panel, so it can be given back on
        // close.
        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(m_PrivateRoomsGUI.defaultSelected);
    }

    /// <summary>
    /// Hides the private rooms panel and gives the saved focus back one tenth of a second later.
    /// </summary>
    public void ClosePanelPrivateRooms()
    {
        Debug.Log("OpenPanelPrivateRooms");
        m_PrivateRoomsGUI.panel.SetActive(false);
        SoundController.Instance.Play_SoundClick();
        Invoke("OnPrivateRoomsCloseSetSelected", 0.1f);
    }

    private void OnPrivateRoomsCloseSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }

    /// <summary>
    /// Called when the password field changes. It stores the trimmed text in RoomController and
    /// PlayerPrefs, so Start restores it in the next session, and applies the same longer-than-3
    /// rule to the buttons.
    /// </summary>
    public void OnPrivateRoomPasswordChange()
    {
        var passwordtrim = m_PrivateRoomsGUI.dialogPasswordInputField.text.Trim();
        Singleton<RoomController>.Instance.PrivateRoomPassword = passwordtrim;
        m_PrivateRoomsGUI.createOrJoinButton.interactable = passwordtrim.Length > 3;
        m_PrivateRoomsGUI.shareButton.interactable = passwordtrim.Length > 3;
        PlayerPrefs.SetString(PRIVATEPASSWORDPLAYERPREFKEY, passwordtrim);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stored room type comes from whichever toggle is currently on, not from the value
    /// argument, which is only logged. When no toggle is on, nothing is saved.
    /// </summary>
    public void OnPrivateRoomTypeChange(int value)
    {
        Debug.Log("OnPrivateRoomsTypeChange " + value.ToString());
        for (int i = 0; i < m_PrivateRoomsGUI.roomTypes.Length; i++)
        {
            if (m_PrivateRoomsGUI.roomTypes[i].isOn)
            {
                Singleton<RoomController>.Instance.PrivateRoomNum = i;
                PlayerPrefs.SetInt(PRIVATEMODEPLAYERPREFKEY, i);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Builds the share message. Room type 1 becomes "Bingo 90", 2 becomes "Fast 60", and 0 or any
    /// other value stays "Bingo 75". The localized body gets the room name as {0} and the password
    /// as {1}.
    /// </summary>
    public void OnPrivateRoomShare()
    {
        Debug.Log("OnPrivateRoomShare");
        SoundController.Instance.Play_SoundClick();

        string subject = LocalizationManager.GetTermTranslation("private.share.title");
        string text = "Bingo 75";
        if (Singleton<RoomController>.Instance.PrivateRoomNum == 1)
        {
            text = "Bingo 90";
        }
        if (Singleton<RoomController>.Instance.PrivateRoomNum == 2)
        {
            text = "Fast 60";
        }
        
        string password =  Singleton<RoomController>.Instance.PrivateRoomPassword;
        string body = LocalizationManager.GetTermTranslation("private.share.subject");
        body = string.Format(body, text, password);

        // When sharing finishes, the callback shows the "sent" dialog.
        UtilsBingo.ShareText(subject, body, "https://cdn.example/img/share.png", () =>
        {
            OnPrivateRoomShareCallback();
        });
    }

    public void OnPrivateRoomShareCallback()
    {
        m_PrivateRoomsGUI.shareSendDialog.SetActive(true);
    }

    /// <summary>
    /// Creating or joining always loads the Game scene as a private game. The password and room
    /// type are already in RoomController.
    /// </summary>
    public void OnPrivateRoomCreateOrJoin()
    {
        Debug.Log("OnPrivateRoomCreateOrJoin");
        onPrivateGame();
    }

    /// <summary>
    /// Started by name from Start. It waits one second and leaves an object that is already active
    /// as it is. Otherwise it activates the object, sets every Graphic under it to zero alpha,
    /// including inactive ones, and fades them to full over half a second, ignoring time scale.
    /// </summary>
    public IEnumerator FadeIn(GameObject gObj)
    {
        yield return new WaitForSeconds(1f);
        float fadeTime = 0.5f;
        if (gObj.activeInHierarchy == false)
        {
            gObj.SetActive(true);
        }
        else
        {
            yield break;
        }
        float to = 1f;

        Graphic[] graphics = gObj.GetComponentsInChildren<Graphic>(true);
        for (int i = 0; i < graphics.Length; ++i)
        {
            graphics[i].canvasRenderer.SetAlpha(0f);
            graphics[i].CrossFadeAlpha(to, fadeTime, true);
        }
    }

    /// <summary>
    /// Shows the loading overlay and resets the bar before storing m_Async, which Update then reads
    /// every frame to move the bar.
    /// </summary>
    private IEnumerator LoadNextScene()
    {
        m_Loading.SetActive(true);
        m_Slider.value = 0;
        m_Async = Application.LoadLevelAsync("Game");
        yield return m_Async;
    }

    /// <summary>
    /// Same as LoadNextScene but loads the Loading scene. It is used after a player reset.
    /// </summary>
    private IEnumerator LoadLoadingScene()
    {
        m_Loading.SetActive(true);
        m_Slider.value = 0;
        m_Async = Application.LoadLevelAsync("Loading");
        yield return m_Async;
    }
}
