/*
 * Drives the in-room bingo screen: it picks the room and its card layout, joins the room, and then
 * redraws panels as the room controller reports state changes through the IRoomReceiver callbacks.
 * A round moves from buying cards, through a countdown and ball calls, then line, double line and
 * bingo calls, to the end-of-game result screens. Those lead into the chest popup and a chain of
 * notification popups. m_ActiveRoom, m_NumCards, nBallsCalled and gameWithError carry state
 * between callbacks. m_SelectedOnClose and EventSystem.firstSelectedGameObject remember which
 * control regains focus when a popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameGUI : MonoBehaviour, IRoomReceiver
{
	// Slider-------------------------------------
	public Slider m_Slider;
	/// <summary>
	/// Loading overlay shown while the main menu scene loads; Update copies m_Async progress into
	/// m_Slider each frame.
	/// </summary>
	public GameObject m_Loading;
	AsyncOperation m_Async;

	// Economy -----------------------------------
	public EconomicGUI m_EconomicGUI;

	/// <summary>
	/// Inspector groups of scene references. Every nested class below only bundles objects for one
	/// panel and holds no logic of its own.
	/// </summary>
	[Serializable]
	public class PlayerLevelGUI
	{
		public GameObject panel;
		public Text levelText;
		public Slider xpSlider;
		public Text xpText;
	}
	public PlayerLevelGUI m_PlayerLevelGUI;

	[Serializable]
	public class BuyCardsGUI
	{
		public GameObject panel;
		public GameObject defaultSelected;
		public Button[] cardsButtons;
		/// <summary>
		/// Filled by CheckForLockedBuyCardButtons and read by SelectCards; index i refers to the
		/// same row as cardsButtons, padlocks, cardsCost and GameInfo.NumCards.
		/// </summary>
		public bool[] isLocked;
		public GameObject[] padlocks;
		public Text[] cardsCost;
		// Locked
		public GameObject lockedPopup;
		public Text lockedPopupLevelText;
		public GameObject lockedDefaultSelected;
        public UnityEngine.UI.Toggle noRepeatNumbersToggle;
	}
	public BuyCardsGUI m_BuyCardsGUI;

	[Serializable]
	public class RoomCommonGUI
	{
		public GameObject panel;
		public BoostersGUI boostersGUI;
		public PrizesGUI prizesGUI;
		public GameObject gameInfoWaitingNextGame;
	}
	public RoomCommonGUI m_RoomCommonGUI;

	/// <summary>
	/// Per-bingo-type layout; Start assigns one of m_Room75, m_Room90 or m_RoomFast60 to
	/// m_ActiveRoom and every later call goes through that one.
	/// </summary>
	[Serializable]
	public class RoomGUI
	{
		public GameObject panel;
		public CardGUI[] cards;
		public CalledNumbersTable calledNumbersTable;
		public BingosInfo bingosInfo;
		public GameObject tutorialDefaultSelected;
		public GameObject tutorialLine;
		public GameObject tutorialLineSelected;
		public GameObject tutorialDouble;
		public GameObject tutorialDoubleSelected;
	}
	public RoomGUI m_Room75;
	public RoomGUI m_Room90;
	public RoomGUI m_RoomFast60;

	[Serializable]
	public class GameWaitGUI
	{
		public GameObject panel;
		public Text[] texts;
	}
	public GameWaitGUI m_GameWaitGUI;

	[Serializable]
	public class GameCallGUI
	{
		public GameObject panel;
		public GameObject blockMoreCallsImage;
		public Text callText;
		public RawImage playerRawImage;
	}
	public GameCallGUI m_GameCallGUI;


	[Serializable]
	public class GameEndGUI
	{
		public GameObject panel;
		public GameObject roundOvertext;
		public GameObject result;
		public GameObject resultDefaultSelected;
		public GameObject resume;
		public ResumeGUI resumeGUI;
		// X player
		public GameObject resultPanel;
		public GameObject resultWTPanel;
		public Text xpText;
		public Text coinsText;
		public Text keysText;
		public Text chestsText;
		public Text xpWTText;
		public Text coinsWTText;
		public Text keysWTText;
		public Text chestsWTText;
		public Text ticketsWTText;
		// Chests
		public GameObject openChestsPopup;
		public GameObject openChestsParent;
		public GameObject openChestsCloseButton;
		public GameObject openChestsDefaultSelected;
		public GameObject chestButtonPrefab;
	}
	public GameEndGUI m_GameEndGUI;

	[Serializable]
	public class NotificationsGUI
	{
		public GameObject newLevelPopup;
		public GameObject unlockedFriendPopup;
		public GameObject unlockedRoomPopup;
		// Level
		public Text newLeveText;
		public Text newLeveRewardText;
		/// <summary>
		/// level, friend and room hold the index of the notification currently shown, so the share
		/// handlers can rebuild their text and image after the popup is open.
		/// </summary>
		public int level;
		public Button unlockLevelShareButton;
		public Button unlockLevelOKButton;
		// Friend
		public RawImage unlockedFriendRawImage;
		public Text unlockedFriendNameText;
		public int friend;
		public Button unlockFriendShareButton;
		public Button unlockFriendOKButton;
		// Room
		public RawImage unlockedRoomRawImage;
		public Text unlockedRoomBingoTypeText;
		public Text unlockedRoomOnlineText;
		public int room;
		public Button unlockRoomShareButton;
		public Button unlockRoomPlayNewRoomButton;
		// Chests reward
		public GameObject chestsRewardPopup;
		public GameObject chestsRewardResultObject;
		public RawImage chestsRewardRawImage;
		public GameObject chestsRewardResultCoins;
		public Text chestsRewardCoinsText;
		public Text chestsRewardTicketsText;
		/// <summary>
		/// Room index kept for PlayNewRoom, which selects it before returning to the main menu.
		/// </summary>
		public int newRoom;
	}
	public NotificationsGUI m_NotificationsGUI;

	// Confirm Leave
	public GameObject m_ConfirmLeaveRoomDialog;
	public GameObject m_ConfirmLeaveRoomPause;
	public GameObject m_ConfirmLeaveRoomDefaultSelected;
	// Confirm Leave With Error
	public GameObject m_ConfirmLeaveRoomWithErrorDialog;
	// Tickets
	public Text m_ConfirmLeaveRoomWithErrorTickets;
	public Text m_ConfirmLeaveRoomWithErrorEnergy;
	public GameObject m_ConfirmLeaveRoomWithErrorDefaultSelected;
	public GameObject m_ConfirmLeaveRoomOnCancelSelected;

	// Report player
	[Serializable]
	public class ReportPlayerGUI
	{
		public GameObject popup;
		public GameObject popupReported;
		public Text player;
		public Button reportButton;
		public InputField comment;
	}
	public ReportPlayerGUI m_ReportPlayerGUI;

	public GameObject m_TutorialEndDialog;
	public Text m_TutorialEndText;
	public GameObject m_TutorialEndDefaultSelected;

	[Serializable]
	public class OnlineMessagesGUI
	{
		public GameObject popup;
		public GameObject joiningRoom;
		public GameObject serverError;
		public GameObject connectionLost;
		public GameObject leavingRoom;
		public GameObject roomFull;
	}
	public OnlineMessagesGUI m_OnlineMessagesGUI;

	[Serializable]
	public class RoomThemeGUI
	{
		public RawImage background;
		public RawImage skyline;
	}
	public RoomThemeGUI m_RoomThemeGUI;

	public ParticleSystem m_BingoEffect;

	public GameObject m_Tutorial;
	public GameObject m_HomeButton;

	/// <summary>
	/// Layout chosen in Start; cards[0] must exist because several states focus its call button.
	/// </summary>
	RoomGUI m_ActiveRoom;

	RoomProperties m_RoomProperties;
	BingoType m_BingoType;
	/// <summary>
	/// Count of cards actually bought this round, set by InitCardsGUI and reset to 0 by OnGameWait;
	/// only the first m_NumCards card slots receive ball calls.
	/// </summary>
	int m_NumCards;
	/// <summary>
	/// Cursor into the cumulative ball list, so OnBallCallOut only processes balls it has not seen
	/// yet.
	/// </summary>
	int nBallsCalled;
	int m_CardRows = 1;

	/// <summary>
	/// Set by ServerError or ConnectionLost and cleared on WaitingNextGame and EndGame; onHome uses
	/// it to offer the refund dialog instead of the plain leave dialog.
	/// </summary>
	bool gameWithError;

	/// <summary>
	/// Control that had focus before a popup opened, restored when the popup closes.
	/// </summary>
	GameObject m_SelectedOnClose;

	string ReporteeID = string.Empty;
	string reportPlayerComment = string.Empty;

	/// <summary>
	/// Chest buttons created by OnOpenChestsPopup for the current result, reused by OnOpenAllChests
	/// and OnCloseOpenChests.
	/// </summary>
	List<ChestButtonGUI> chestButtonList;
	/// <summary>
	/// Moment the app last lost focus; OnApplicationFocus compares it with the current time when
	/// focus returns.
	/// </summary>
	DateTime focusTime;
	
	/// <summary>
	/// Selects the room, prepares its look and joins it. A negative selected room index is clamped
	/// to 0. A private game replaces the public room's properties with those of PrivateRoomNum.
	/// Bingo75 and BingoFast60 map to their own layouts, and any other type uses m_Room90. All
	/// three panels are hidden until cards are bought. The joining popup is shown before JoinRoom,
	/// and OnGameState clears it once the first state arrives. The music track is numRoom + 1, so
	/// room 0 plays track 1.
	/// </summary>
	void Start () {

		m_EconomicGUI = FindObjectOfType<EconomicGUI>();
		if(m_EconomicGUI == null)
		{
			Debug.LogWarning("NO Economic GUI found");
		}

		UpdatePlayerLevelXP();

        int numRoom = Singleton<PlayerController>.Instance.GetSelectedRoom();
        if (numRoom < 0) { numRoom = 0; }
        RoomProperties roomProperties = Singleton<InfoController>.Instance.GetRoomProperties(numRoom, true);
		// 	If not publico, then show the private room
		if (!Singleton<RoomController>.Instance.PublicGame)
		{	 
			roomProperties = Singleton<InfoController>.Instance.GetRoomProperties(Singleton<RoomController>.Instance.PrivateRoomNum, false);
		}

		m_BingoType = roomProperties.type;
		if (m_BingoType == BingoType.Bingo75)
		{
			m_ActiveRoom = m_Room75;
		}
		else if (m_BingoType == BingoType.BingoFast60)
		{
			m_ActiveRoom = m_RoomFast60;
		}
		else
		{
			m_ActiveRoom = m_Room90;
		}

		m_Room75.panel.SetActive(false);
		if (m_Room90.panel) { m_Room90.panel.SetActive(false); }
		if (m_RoomFast60.panel) { m_RoomFast60.panel.SetActive(false); }
		m_RoomThemeGUI.background.color = UtilsBingo.HexToColor(roomProperties.bgcolor);
		m_RoomThemeGUI.skyline.texture = Resources.Load<Texture>(roomProperties.skylinePath);
		m_OnlineMessagesGUI.popup.SetActive(true);
		m_OnlineMessagesGUI.joiningRoom.SetActive(true);

		Singleton<RoomController>.Instance.JoinRoom(roomProperties);
		// Enable/Disable locked buy cards buttons
		CheckForLockedBuyCardButtons();

		// The home button is hidden for the whole tutorial, and the tutorial overlay is shown only
		// then.
		m_HomeButton.SetActive(!Singleton<PlayerController>.Instance.Player.tutorial);
		if(m_Tutorial)
		{
			m_Tutorial.SetActive(Singleton<PlayerController>.Instance.Player.tutorial);
		}

		// Music
		SoundController.Instance.Play_Music(numRoom + 1);

		// Analytics
		BingoAnalytics.TrackEventJoinRoom(roomProperties.roomName, roomProperties.type.ToString(), Singleton<PlayerController>.Instance.Player.tutorial);

		// Disconnect from MP when training
		if (!m_RoomProperties.online || Singleton<PlayerController>.Instance.Player.tutorial)
		{
			Singleton<MultiplayerController>.Instance.Disconnect();
		}
	}

	/// <summary>
	/// Escape (or its platform equivalent in UtilsBingo) opens the leave dialog just like the home
	/// button. While a scene load is running, the loading slider follows its 0 to 1 progress.
	/// </summary>
	void Update()
	{
		if (UtilsBingo.IsKeyEscape())
		{
			onHome();
		}
		if (m_Async != null)
		{
			m_Slider.value = m_Async.progress;
		}
	}

	// ----------------------------------
	// IRoomReceiver
	// ----------------------------------
	public void OnRoomProperties(RoomProperties _RoomProperties)
	{
		m_RoomProperties = _RoomProperties;
	}

	public void OnGameState(GameState gameState, string playerId)
	{
		// Clear popups
		m_OnlineMessagesGUI.popup.SetActive(false);
		m_OnlineMessagesGUI.joiningRoom.SetActive(false);
		m_OnlineMessagesGUI.leavingRoom.SetActive(false);
		m_OnlineMessagesGUI.serverError.SetActive(false);
		m_OnlineMessagesGUI.connectionLost.SetActive(false);
		m_OnlineMessagesGUI.roomFull.SetActive(false);

		switch (gameState)
		{
			case GameState.JoiningRoom:
				m_OnlineMessagesGUI.popup.SetActive(true);
				m_OnlineMessagesGUI.joiningRoom.SetActive(true);
				break;

			case GameState.WaitingNextGame:
				OnGameWaitNextGame();
				gameWithError = false;
				break;

			case GameState.Waiting:
				m_RoomCommonGUI.gameInfoWaitingNextGame.SetActive(false);
				OnGameWait();
				break;

			case GameState.ToLine:
				// Blocker
				m_ActiveRoom.bingosInfo.ShowLines();
				// Hide -----
				OnGameStart();

				// In the tutorial focus goes to the tutorial's own control; otherwise the first
				// card's call button is focused unless it already is.
				if(Singleton<PlayerController>.Instance.Player.tutorial)
				{
					EventSystem.current.SetSelectedGameObject(m_ActiveRoom.tutorialDefaultSelected);
				}
				else
				{
					// Call Button
					UtilsBingo.SelectIfNotActiveSelected(m_ActiveRoom.cards[0].GetSelectableCallButton());
				}
				break;

			case GameState.Line:
				if(m_ActiveRoom.tutorialLine)
				{
					m_ActiveRoom.tutorialLine.SetActive(false);
				}
				OnLineCalled(playerId);
				break;

			case GameState.ToDoubleLine:
				// Moving on to the double line: every card slot is told lines are over, including
				// hidden slots beyond m_NumCards, and the previous call banner is closed.
				for (int i = 0; i < m_ActiveRoom.cards.Length; i++)
				{
					m_ActiveRoom.cards[i].OnNoMoreLines();
				}
				// Blocker
				m_ActiveRoom.bingosInfo.ShowDoubleLines();
				// Close call panel
				m_GameCallGUI.panel.SetActive(false);
				SoundController.Instance.Play_LetsContinue2DoubleLine();
				m_RoomCommonGUI.prizesGUI.OnDaub();

				// Call Button
				UtilsBingo.SelectIfNotActiveSelected(m_ActiveRoom.cards[0].GetSelectableCallButton());
				break;

			case GameState.DoubleLine:
				if (m_ActiveRoom.tutorialDouble)
				{
					m_ActiveRoom.tutorialDouble.SetActive(false);
				}
				OnDoubleLineCalled(playerId);
				break;

			case GameState.ToBingo:
				for (int i = 0; i < m_ActiveRoom.cards.Length; i++)
				{
					m_ActiveRoom.cards[i].OnNoMoreDoubleLines();
				}
				// Blocker
				m_ActiveRoom.bingosInfo.ShowBingo();
				// Close call panel
				m_GameCallGUI.panel.SetActive(false);
				SoundController.Instance.Play_LetsContinue2Bingo();
				m_RoomCommonGUI.prizesGUI.OnDaub();

				// Call Button
				UtilsBingo.SelectIfNotActiveSelected(m_ActiveRoom.cards[0].GetSelectableCallButton());
				break;

			case GameState.Bingo:
				OnBingoCalled(playerId);
				break;
				
			case GameState.EndGame:
				m_RoomCommonGUI.prizesGUI.OnDaub();
				BingoAnalytics.TrackEventEndMatch(Singleton<RoomController>.Instance.GetRoomProperties().roomName, Singleton<RoomController>.Instance.GetRoomProperties().type.ToString(), Singleton<RoomController>.Instance.GetMatchId(), Singleton<PlayerController>.Instance.Player.tutorial, Singleton<RoomController>.Instance.GetGameResult().coins, Singleton<RoomController>.Instance.GetGameResult().tickets);
				// The tutorial counts as completed when its game ends. Both tutorial prompts are
				// closed and the home and tutorial objects are re-evaluated from the flag.
				if(Singleton<PlayerController>.Instance.Player.tutorial)
				{
					m_ActiveRoom.tutorialLine.SetActive(false);
					m_ActiveRoom.tutorialDouble.SetActive(false);
					m_HomeButton.SetActive(!Singleton<PlayerController>.Instance.Player.tutorial);
					m_Tutorial.SetActive(Singleton<PlayerController>.Instance.Player.tutorial);
					BingoAnalytics.TrackEventCompletedTutorial();
				}
				m_GameCallGUI.panel.SetActive(false);
				OnGameEnd();
				gameWithError = false;
				// Focus is cleared so no game control stays selected behind the end panel.
				EventSystem.current.SetSelectedGameObject(null);
				break;

			case GameState.RoomFull:
				m_OnlineMessagesGUI.popup.SetActive(true);
				m_OnlineMessagesGUI.roomFull.SetActive(true);
				break;

			case GameState.ServerError:
				m_OnlineMessagesGUI.popup.SetActive(true);
				m_OnlineMessagesGUI.serverError.SetActive(true);
				// Marking the game as failed lets onHome offer to return spent tickets and energy.
				gameWithError = true;
				break;

			case GameState.ConnectionLost:
				m_OnlineMessagesGUI.popup.SetActive(true);
				m_OnlineMessagesGUI.connectionLost.SetActive(true);
				gameWithError = true;
				break;

			case GameState.LeavingRoom:
				m_OnlineMessagesGUI.popup.SetActive(true);
				m_OnlineMessagesGUI.leavingRoom.SetActive(true);
				break;

			case GameState.ExitRoom:
				// The room has been left; the main menu loads asynchronously while Update feeds
				// the progress slider.
				StartCoroutine(LoadMainMenuScene());
				break;

			default :
				break;   
		}
	}

	/// <summary>
	/// The player arrived mid-round. Cards are hidden, the waiting message is shown and the called
	/// numbers table is reset for the next round.
	/// </summary>
	void OnGameWaitNextGame()
	{
		// Hide Cards
		m_ActiveRoom.panel.SetActive(false);
		ShowWaitingNextGame();
		m_ActiveRoom.calledNumbersTable.Init();
	}

	/// <summary>
	/// Starts a fresh round. Card and ball counters return to 0 so the next ball list is processed
	/// from its first entry. A tutorial player gets exactly one card bought automatically. Everyone
	/// else sees the buy panel and picks a row.
	/// </summary>
	void OnGameWait()
	{
		m_NumCards = 0;
		nBallsCalled = 0;

		// GUI Cards
		if(Singleton<PlayerController>.Instance.Player.tutorial)
		{
			Singleton<RoomController>.Instance.BuyCards(1);
			OnCardsBougth();
		}
		else
		{
			ShowBuyCardsPanel();
		}
		// Init GUI
		m_ActiveRoom.calledNumbersTable.Init();
		BackendController.UpdatePlayerIfNedeed(true);
	}

	// Show Game Panel after started
	void OnGameStart()
	{
		m_GameWaitGUI.panel.SetActive(false);
	}

	/// <summary>
	/// Receives the full list of balls called so far, not just the new one. Only indices from
	/// nBallsCalled onward are applied. For example, with nBallsCalled 3 and 5 numbers, balls 3 and
	/// 4 are drawn and only ball 4 is announced by sound. A player still without cards when the
	/// count reaches exactly 5 is switched to the waiting-next-game view with the buy panel and
	/// boosters hidden.
	/// </summary>
	public void OnBallCallOut(IList<int> numbers)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so
		// callbacks arriving after this object was destroyed return here.
		if(this == null)
		{
			return;
		}
		// Clear popups
		m_OnlineMessagesGUI.popup.SetActive(false);
		m_OnlineMessagesGUI.joiningRoom.SetActive(false);
		m_OnlineMessagesGUI.leavingRoom.SetActive(false);
		m_OnlineMessagesGUI.serverError.SetActive(false);
		m_OnlineMessagesGUI.connectionLost.SetActive(false);
		m_OnlineMessagesGUI.roomFull.SetActive(false);

		for (int i = nBallsCalled; i < numbers.Count; i++)
		{
			int number = numbers[i];
			if (i == numbers.Count - 1)
			{
				SoundController.Instance.Play_CallOut(number, m_BingoType);
			}
			// Called Number Table
			m_ActiveRoom.calledNumbersTable.NewBallCall(number);
			// Cards
			for (int card = 0; card < m_NumCards; card++)
			{
				m_ActiveRoom.cards[card].NewBallCall(number);
			}
			CheckCell2Mark();
		}

		nBallsCalled = numbers.Count;
		if (nBallsCalled == 5 && m_NumCards == 0)
		{
			ShowWaitingNextGame();
			m_PlayerLevelGUI.panel.SetActive(false);
			m_BuyCardsGUI.panel.SetActive(false);
			m_RoomCommonGUI.panel.SetActive(true);
			m_RoomCommonGUI.boostersGUI.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the economy header and player level panel and shows the message that the player takes
	/// part from the next game.
	/// </summary>
	void ShowWaitingNextGame()
	{
		Debug.Log("GameGUI ShowWaitingNextGame");
		m_EconomicGUI.HideTopElements();
		m_RoomCommonGUI.gameInfoWaitingNextGame.SetActive(true);
		m_PlayerLevelGUI.panel.SetActive(false);
	}

	public void OnUpdateAllCards()
	{
		for (int card = 0; card < m_ActiveRoom.cards.Length; card++)
		{
			m_ActiveRoom.cards[card].OnUpdateAllCards();
		}
	}

	/// <summary>
	/// _numcard indexes the layout's card slots directly, so it must be below cards.Length.
	/// </summary>
	public void OnUpdateCard(int _numcard)
    {
		m_ActiveRoom.cards[_numcard].OnUpdateCard(_numcard);
	}

	/// <summary>
	/// Shows the call banner for a line. When the caller is the local player the text is the
	/// own-call phrase. Otherwise the caller's name is prefixed to the other-player phrase and a
	/// call sound plays. The block image appears in room groups that allow only one winner.
	/// </summary>
	void OnLineCalled(string playerId)
	{
		Debug.Log("[GameGUI] OnLineCalled " + playerId);
		m_GameCallGUI.playerRawImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId);
		if (playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("user.call.line");
			m_GameCallGUI.callText.text = translate;
		}
		else
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("player.calls.line");
			m_GameCallGUI.callText.text = Singleton<InfoController>.Instance.GetPlayerName(playerId) + translate;
			SoundController.Instance.Play_LineCalled();
		}
		m_GameCallGUI.blockMoreCallsImage.SetActive(Singleton<InfoController>.Instance.GetRoomGroup().onlyOneWinner);
		m_GameCallGUI.panel.SetActive(true);
	}

	/// <summary>
	/// Same banner logic as OnLineCalled with double-line texts and sound.
	/// </summary>
	void OnDoubleLineCalled(string playerId)
	{
		// playerRawImageLine
		m_GameCallGUI.playerRawImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId);
		if (playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("user.call.doubleline");
			m_GameCallGUI.callText.text = translate;
		}
		else
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("player.calls.doubleline");
			m_GameCallGUI.callText.text = Singleton<InfoController>.Instance.GetPlayerName(playerId) + translate;
			SoundController.Instance.Play_DoubleLineCalled();
		}
		m_GameCallGUI.blockMoreCallsImage.SetActive(Singleton<InfoController>.Instance.GetRoomGroup().onlyOneWinner);
		m_GameCallGUI.panel.SetActive(true);
	}

	/// <summary>
	/// Same banner logic for bingo, with the particle effect reserved for the local player's own
	/// bingo.
	/// </summary>
	void OnBingoCalled(string playerId)
	{
		// playerRawImageLine
		m_GameCallGUI.playerRawImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId);
		if (playerId.Equals(Singleton<PlayerController>.Instance.GetPlayerId()))
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("user.call.bingo");
			m_GameCallGUI.callText.text = translate;
			m_BingoEffect.Play();
		}
		else
		{
			string translate = I2.Loc.LocalizationManager.GetTermTranslation("player.calls.bingo");
			m_GameCallGUI.callText.text = Singleton<InfoController>.Instance.GetPlayerName(playerId) + translate;
			SoundController.Instance.Play_BingoCalled();
		}
		m_GameCallGUI.blockMoreCallsImage.SetActive(Singleton<InfoController>.Instance.GetRoomGroup().onlyOneWinner);
		m_GameCallGUI.panel.SetActive(true);
	}


	/// <summary>
	/// Shows "round over" and schedules ShowGameResume 2 seconds later. Invoke looks the method up
	/// by its name string, so renaming ShowGameResume breaks this. Invoke also runs on scaled time,
	/// so a timeScale of 0 delays it.
	/// </summary>
	void OnGameEnd()
	{
		m_GameEndGUI.resume.SetActive(false);
		m_GameEndGUI.result.SetActive(false);
		m_GameEndGUI.panel.SetActive(true);
		m_GameEndGUI.roundOvertext.SetActive(true);
		SoundController.Instance.Play_GameEnds();
		Invoke("ShowGameResume", 2f);
		// Check rewarded actions
		Singleton<RewardedActionsController>.Instance.CheckRewardedActions();
	}

	/// <summary>
	/// Only SecondsLeft messages are handled. texts[i] is shown for i equal to the seconds left. At
	/// or beyond the last index, the last text shows the number itself. For example, with 4 texts
	/// and 7 seconds left, the loop hides all of them and texts[3] is then shown reading "7".
	/// Sounds play for 4 to 2 seconds, then 1, then 0 when the game starts.
	/// </summary>
	public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
	{
		if (this == null)
		{
			return;
		}
		if (m_CurrentGameInfo.type == CurrentGameInfoType.SecondsLeft)
		{
			for (int i = 0; i < m_GameWaitGUI.texts.Length; i++)
			{
				m_GameWaitGUI.texts[i].gameObject.SetActive(i == m_CurrentGameInfo.num);
			}
			
			// Show the last text with the seconds left while above the range of the texts
			if (m_CurrentGameInfo.num >= m_GameWaitGUI.texts.Length - 1)
			{
				m_GameWaitGUI.texts[m_GameWaitGUI.texts.Length - 1].text = m_CurrentGameInfo.num.ToString();
				m_GameWaitGUI.texts[m_GameWaitGUI.texts.Length - 1].gameObject.SetActive(true);
			}

			// Sounds
			if (m_CurrentGameInfo.num > 1 && m_CurrentGameInfo.num <= 4)
			{
				SoundController.Instance.Play_Zap();
			}
			if (m_CurrentGameInfo.num == 1)
			{
				SoundController.Instance.Play_Ready();
			}
			if (m_CurrentGameInfo.num == 0)
			{
				SoundController.Instance.Play_GameStarts();
			}
		}
	}

	public void OnGameChatMessage(ChatMessage message, string senderId)
	{
	}

	public void OnRanking(Dictionary<string, int> ranking)
	{
	}

	/// <summary>
	/// Called after a cell is daubed; boosters and prizes refresh their state. During the tutorial,
	/// once card 0 needs no more cells for the current call type, the matching prompt opens and
	/// takes focus. The previous focus is kept in m_SelectedOnClose.
	/// </summary>
	public void CellMarked()
	{
		CheckCell2Mark();
		m_RoomCommonGUI.boostersGUI.OnDaub();
		m_RoomCommonGUI.prizesGUI.OnDaub();
		if(Singleton<PlayerController>.Instance.Player.tutorial)
		{
			if (Singleton<RoomController>.Instance.GetGameState() == GameState.ToLine && Singleton<RoomController>.Instance.GetCard(0).Cells2Call(GameCallType.Line) == 0)
			{	
				m_ActiveRoom.tutorialLine.SetActive(true);
				m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
				EventSystem.current.SetSelectedGameObject(m_ActiveRoom.tutorialLineSelected);
			}
			if (Singleton<RoomController>.Instance.GetGameState() == GameState.ToDoubleLine && Singleton<RoomController>.Instance.GetCard(0).Cells2Call(GameCallType.DoubleLine) == 0)
			{
				m_ActiveRoom.tutorialDouble.SetActive(true);
				m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
				EventSystem.current.SetSelectedGameObject(m_ActiveRoom.tutorialDoubleSelected);
			}
		}
	}

	void CheckCell2Mark()
	{
	}

	/// <summary>
	/// Chooses the leave dialog. The plain one is used when nothing failed or no tickets were
	/// spent. The error one shows the spent tickets and energy that will be returned, for example
	/// "+3" and "+1". Offline rooms and the tutorial are frozen with timeScale 0 while a dialog is
	/// open. On TV any reward popup is closed first so it cannot hold focus behind the dialog.
	/// </summary>
	public void onHome()
	{
		if (!gameWithError || Singleton<RoomController>.Instance.GameSpendedTickets == 0)
		{
			m_ConfirmLeaveRoomDialog.SetActive(true);
			EventSystem.current.SetSelectedGameObject(m_ConfirmLeaveRoomDefaultSelected);
			
		}
		else
		{
			m_ConfirmLeaveRoomWithErrorDialog.SetActive(true);
			m_ConfirmLeaveRoomWithErrorTickets.text = "+" + Singleton<RoomController>.Instance.GameSpendedTickets.ToString();
			m_ConfirmLeaveRoomWithErrorEnergy.text = "+" + Singleton<RoomController>.Instance.GameSpendedEnergy.ToString();
			EventSystem.current.SetSelectedGameObject(m_ConfirmLeaveRoomWithErrorDefaultSelected);
		}
		
		// Pause
		if(!m_RoomProperties.online || Singleton<PlayerController>.Instance.Player.tutorial)
		{
			Time.timeScale = 0f;
			m_ConfirmLeaveRoomPause.SetActive(true);
		}

		// Disable tv popups
		if (UtilsBingo.IsTV())
		{
			m_NotificationsGUI.newLevelPopup.SetActive(false);
			m_NotificationsGUI.unlockedFriendPopup.SetActive(false);
			m_NotificationsGUI.unlockedRoomPopup.SetActive(false);
			m_NotificationsGUI.chestsRewardPopup.SetActive(false);
		}

		SoundController.Instance.Play_SoundClick();
	}
	
	/// <summary>
	/// Leaves the room and restores normal time; the room controller's later ExitRoom state
	/// triggers the scene change.
	/// </summary>
	public void OnHomeConfirm()
	{
		Singleton<RoomController>.Instance.LeaveRoom();
		// Confirm
		m_ConfirmLeaveRoomDialog.SetActive(false);
		// Pause
		Time.timeScale = 1f;
		m_ConfirmLeaveRoomPause.SetActive(false);
		// **** END ****
		SoundController.Instance.Play_SoundClick();
		BackendController.UpdatePlayerIfNedeed(true);
	}

	/// <summary>
	/// Refunds the tickets and energy recorded for the failed game before leaving, so the amounts
	/// are read while the room still holds them.
	/// </summary>
	public void OnHomeWithErrorConfirm()
	{
		// Confirm
		m_ConfirmLeaveRoomWithErrorDialog.SetActive(false);
		Singleton<PlayerController>.Instance.ReturnSpendedForError(Singleton<RoomController>.Instance.GameSpendedTickets, Singleton<RoomController>.Instance.GameSpendedEnergy);
		Singleton<RoomController>.Instance.LeaveRoom();
		// Pause
		Time.timeScale = 1f;
		m_ConfirmLeaveRoomPause.SetActive(false);
		// **** END ****
		SoundController.Instance.Play_SoundClick();
		BackendController.UpdatePlayerIfNedeed(true);
	}

	/// <summary>
	/// Cancels either leave dialog, unpauses and hands focus to the configured cancel target.
	/// </summary>
	public void OnHomeDiscart()
	{
		// Confirm
		m_ConfirmLeaveRoomDialog.SetActive(false);
		m_ConfirmLeaveRoomWithErrorDialog.SetActive(false);
		// Pause
		Time.timeScale = 1f;
		m_ConfirmLeaveRoomPause.SetActive(false);
		// **** END ****
		SoundController.Instance.Play_SoundClick();
		EventSystem.current.SetSelectedGameObject(m_ConfirmLeaveRoomOnCancelSelected);
	}

	/// <summary>
	/// The tutorial flag is cleared before leaving so the exit is not treated as a tutorial game;
	/// the analytics call then reads the room and match still held by RoomController.
	/// </summary>
	public void onSkipTutorial()
	{
		Singleton<PlayerController>.Instance.Player.tutorial = false;
		Singleton<RoomController>.Instance.LeaveRoom();
		SoundController.Instance.Play_SoundClick();
		BingoAnalytics.TrackEventTutorialSkip(Singleton<RoomController>.Instance.GetRoomProperties().roomName, Singleton<RoomController>.Instance.GetRoomProperties().type.ToString(), Singleton<RoomController>.Instance.GetMatchId());
	}

	// Buy Card
	public void SelectCards(int rowNumCards)
	{
		// Level Locked
		if (m_BuyCardsGUI.isLocked[rowNumCards])
		{
			// Open Locked popup
			OpenLockedCardsPopup(rowNumCards);
		}
		else
		{
			// Buy cards
			int numcards = Singleton<InfoController>.Instance.GameInfo.NumCards[rowNumCards].cards;
			int tickets = Singleton<RoomController>.Instance.GetRoomProperties().tickets * numcards;
			// No money
			if (Singleton<PlayerController>.Instance.GetTickets() < tickets)
			{
				m_EconomicGUI.OpenPanelTickets();
			}
			else
			{
				// Buy
				Singleton<RoomController>.Instance.BuyCards(numcards);
				// Init GUI
				OnCardsBougth();
				BingoAnalytics.TrackEventMatchBuyCards(Singleton<RoomController>.Instance.GetRoomProperties().roomName, Singleton<RoomController>.Instance.GetRoomProperties().type.ToString(), Singleton<RoomController>.Instance.GetMatchId(), false, numcards, tickets);
			}
		}

		// The default selection for later is the buy button at the index of the last bought card.
		// For example, 2 cards select button 1. When nothing was bought m_NumCards is 0 and the
		// index is clamped to 0. ShowNextNotification falls back to this object when no popup
		// remains.
		int lastCardIndex = m_NumCards - 1;
		if (lastCardIndex < 0)
		{
			lastCardIndex = 0;
		}
		EventSystem.current.firstSelectedGameObject = m_BuyCardsGUI.cardsButtons[lastCardIndex].gameObject;

		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Builds the card views after a purchase and swaps the buy panel for the game panels. When the
	/// countdown has not started yet, the wait panel opens with all countdown texts hidden until
	/// OnGameInfo picks one. When the game is already running, the call button takes focus at once.
	/// </summary>
	void OnCardsBougth()
	{
		InitCardsGUI();
		m_RoomCommonGUI.boostersGUI.Init(m_NumCards);
		m_RoomCommonGUI.prizesGUI.Init();
		m_EconomicGUI.Hide();
		m_PlayerLevelGUI.panel.SetActive(false);
		m_BuyCardsGUI.panel.SetActive(false);
		m_RoomCommonGUI.panel.SetActive(true);

		m_ActiveRoom.panel.SetActive(true);
		if (Singleton<RoomController>.Instance.GetGameState() == GameState.Waiting)
		{
			m_GameWaitGUI.panel.SetActive(true);
			for (int i = 0; i < m_GameWaitGUI.texts.Length; i++)
			{
				m_GameWaitGUI.texts[i].gameObject.SetActive(false);
			}
		}
		else
		{
			// Call Button
			GameObject m_CallButton = m_ActiveRoom.cards[0].GetSelectableCallButton();
			EventSystem.current.SetSelectedGameObject(m_CallButton);
		}
	}

	/// <summary>
	/// Fills the localized template with the level required by this row and remembers the current
	/// focus so CloseLockedCardsPopup can restore it.
	/// </summary>
	public void OpenLockedCardsPopup(int rowNumCards)
	{
		string translate = I2.Loc.LocalizationManager.GetTermTranslation("mode.unlocked.level");
		string level = Singleton<InfoController>.Instance.GameInfo.NumCards[rowNumCards].level.ToString();
		string lockedText = string.Format(translate, level);
		Debug.Log("OpenLockedCardsPopup " + translate + " "  + level + " " + lockedText);
		m_BuyCardsGUI.lockedPopupLevelText.text = lockedText;
		m_BuyCardsGUI.lockedPopup.SetActive(true);
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		EventSystem.current.SetSelectedGameObject(m_BuyCardsGUI.lockedDefaultSelected);
	}

	public void CloseLockedCardsPopup()
	{
		m_BuyCardsGUI.lockedPopup.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	// Results
	// --------------------------------------------
	public void OnGameResultOK()
	{	
		Singleton<PlayerController>.Instance.CollectGameReward();
		UpdatePlayerLevelXP();
		m_GameEndGUI.panel.SetActive(false);
		if (Singleton<RoomController>.Instance.GetGameResult().chests > 0)
		{
			OnOpenChestsPopup();
		}
		else
		{
			// Show Notification:  Play again / boton, advice or share result
			Singleton<RoomController>.Instance.ResetGameResult();
			ShowNextNotification();
		}
		SoundController.Instance.Play_SoundClick();
	}

	// --------------------------------------------
	public void OnOpenChestsPopup()
	{
		// Ocultamos el botón de cerrar, se mostrara cuando el ultimo cofre se abra
		m_GameEndGUI.openChestsCloseButton.SetActive(false);
		chestButtonList = new List<ChestButtonGUI>();
		int numChests = Singleton<RoomController>.Instance.GetGameResult().chests;
		for (int i = 0; i < numChests; i++)
		{
			GameObject button = Instantiate(m_GameEndGUI.chestButtonPrefab);
			button.transform.SetParent(m_GameEndGUI.openChestsParent.transform);
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = new Vector3(1f, 1f, 1f);
			button.GetComponent<ChestButtonGUI>().Init(m_EconomicGUI, i, numChests);
			chestButtonList.Add(button.GetComponent<ChestButtonGUI>());
		}
		m_GameEndGUI.openChestsPopup.SetActive(true);
		EventSystem.current.SetSelectedGameObject(m_GameEndGUI.openChestsDefaultSelected);
	}

	/// <summary>
	/// Opens every chest still closed and sums their rewards, so one backend call per currency is
	/// made. For example, 30 and 20 coins become AddCoins(50). A negative key total is sent through
	/// SubtractKeys as a positive amount. allChestsOpen stays true only if no chest was closed when
	/// the call began, so pressing again after everything is open closes the popup.
	/// </summary>
	public void OnOpenAllChests()
	{
		bool allChestsOpen = true;
		ChestReward res = new ChestReward();
		foreach (ChestButtonGUI button in chestButtonList)
		{
			if(!button.IsOpen())
			{
				allChestsOpen = false;
				ChestReward reward = button.OpenChest();
				if (reward != null)
				{
					res.coins += reward.coins;
					res.tickets += reward.tickets;
					res.energy += reward.energy;
					res.keys += reward.keys;
				}
			}
		}
		// Track
		BingoAnalytics.TrackEventOpenChest(Singleton<RoomController>.Instance.GetRoomProperties().roomName, Singleton<RoomController>.Instance.GetRoomProperties().type.ToString(), Singleton<RoomController>.Instance.GetMatchId(), res.coins, res.tickets, res.item);
		// Add num coins to the wallet
		if (res.coins > 0)
		{
			BackendController.AddCoins(res.coins, Singleton<PlayerController>.Instance.GetSelectedRoom());
		}
		if (res.tickets > 0)
		{
			BackendController.AddTickets(res.tickets);
		}
		if (res.energy > 0)
		{
			BackendController.AddEnergy(res.energy);
		}
		if (res.keys > 0)
		{
			BackendController.AddKeys(res.keys);
		}
		if (res.keys < 0)
		{
			BackendController.SubtractKeys(-res.keys);
		}

		// Check if we can close
		bool canClose = true;
		foreach (ChestButtonGUI button in chestButtonList)
		{
			if (!button.IsOpen())
			{
				canClose = false;
			}
		}
		if (canClose)
		{
			m_GameEndGUI.openChestsCloseButton.SetActive(true);
			EventSystem.current.SetSelectedGameObject(m_GameEndGUI.openChestsCloseButton);
		}

		if (allChestsOpen)
		{
			OnCloseOpenChests();
		}
	}

	/// <summary>
	/// Closes the popup, deletes the chest buttons through a snapshot of the list, resets the game
	/// result and continues with the next notification.
	/// </summary>
	public void OnCloseOpenChests()
	{
		m_GameEndGUI.openChestsPopup.SetActive(false);
		// Delete chest GameObjects
		foreach (ChestButtonGUI button in chestButtonList.ToArray())
		{
			button.Delete();
		}
		// Notification
		Singleton<RoomController>.Instance.ResetGameResult();
		ShowNextNotification();
		SoundController.Instance.Play_SoundClick();
		Singleton<PlayerController>.Instance.OpenChestEnd();
	}

	public void OnChestRewardOK()
	{
		m_NotificationsGUI.chestsRewardPopup.SetActive(false);
		ShowNextNotification();
	}

	// Notifications
	// -------
	public void OnNewLevelShare()
	{
		Debug.Log("OnNewLevelShare");
		string tittle = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("feedshare.levelname"), m_NotificationsGUI.level);
		string message = I2.Loc.LocalizationManager.GetTermTranslation("feedshare.level");
		message = string.Format(message, m_NotificationsGUI.level);
		string image = Singleton<InfoController>.Instance.GetLevelImageWeb(m_NotificationsGUI.level);
		UtilsBingo.ShareText(tittle, message, image, () => 
        {
        	m_NotificationsGUI.unlockLevelShareButton.interactable = false;
        });
		SoundController.Instance.Play_SoundClick();
	}

	/// <summary>
	/// Collects the level-up reward, then recalculates buy-row locks because the new level may
	/// unlock more card counts. After that it continues the notification chain.
	/// </summary>
	public void OnNewLevelOK()
	{
		// Collect reward
		Singleton<PlayerController>.Instance.CollectNewLevelReward();
		m_NotificationsGUI.newLevelPopup.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		CheckForLockedBuyCardButtons();

		ShowNextNotification();

		SoundController.Instance.Play_SoundClick();
		Singleton<RoomController>.Instance.Newlevel(); 
    }

	// -------
	public void OnNewFriendShare()
	{
		Debug.Log("OnNewFriendShare");
		string tittle = Singleton<InfoController>.Instance.GameInfo.Bots[m_NotificationsGUI.friend].botName;
		string message = I2.Loc.LocalizationManager.GetTermTranslation("feedshare.cat");
		message = string.Format(message, tittle);
		string image = Singleton<InfoController>.Instance.GameInfo.Bots[m_NotificationsGUI.friend].imageWeb;
		UtilsBingo.ShareText(tittle, message, image, () => 
        {
        	m_NotificationsGUI.unlockFriendShareButton.interactable = false;
        });
		SoundController.Instance.Play_SoundClick();
	}

	public void OnNewFriendOK()
	{
		Debug.Log("OnNewFriendOK");
		m_NotificationsGUI.unlockedFriendPopup.SetActive(false);
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		ShowNextNotification();
		SoundController.Instance.Play_SoundClick();
	}

	// -------
	public void OnNewRoomShare()
	{
		Debug.Log("OnNewRoomShare");
		string tittle = I2.Loc.LocalizationManager.GetTermTranslation("roomname." + m_NotificationsGUI.room.ToString());
		string message = I2.Loc.LocalizationManager.GetTermTranslation("feedshare.room");
		message = string.Format(message, tittle);
		string image = Singleton<InfoController>.Instance.GameInfo.Rooms[m_NotificationsGUI.room].imageWeb;
		UtilsBingo.ShareText(tittle, message, image, () => 
        {
        	m_NotificationsGUI.unlockRoomShareButton.interactable = false;
        });
		SoundController.Instance.Play_SoundClick();
	}

	public void OnNewRoomClose()
	{
		Debug.Log("OnNewRoomClose");
		m_NotificationsGUI.unlockedRoomPopup.SetActive(false);
		ShowNextNotification();
		SoundController.Instance.Play_SoundClick();
		EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
	}

	/// <summary>
	/// Shows one pending notification per call, and each popup's OK or close handler calls back
	/// here for the next one. TV builds hide the share button and move the main button to x = 0 so
	/// it sits alone. Each popup stores the focus it replaced. With nothing left, a tutorial player
	/// gets the end-of-tutorial dialog and the flag is cleared. Everyone else gets focus back on
	/// the first selected object.
	/// </summary>
	public void ShowNextNotification()
	{
		if (Singleton<NotificationsController>.Instance.IsNotification())
		{
			Notification _Notification = Singleton<NotificationsController>.Instance.GetNotification();
			switch (_Notification.notificationType)
			{
				case NotificationType.ChestRewardItem:
					m_NotificationsGUI.chestsRewardRawImage.texture = Singleton<InfoController>.Instance.getColletionableTexture(_Notification.num, _Notification.num2);
					m_NotificationsGUI.chestsRewardResultObject.SetActive(true);
					m_NotificationsGUI.chestsRewardResultCoins.SetActive(false);
					m_NotificationsGUI.chestsRewardPopup.SetActive(true);
					break;

				case NotificationType.ChestRewardCoins:
					m_NotificationsGUI.chestsRewardCoinsText.text = _Notification.num.ToString();
					m_NotificationsGUI.chestsRewardTicketsText.text = _Notification.num2.ToString();
					m_NotificationsGUI.chestsRewardResultObject.SetActive(false);
					m_NotificationsGUI.chestsRewardResultCoins.SetActive(true);
					m_NotificationsGUI.chestsRewardPopup.SetActive(true);
					break;

				case NotificationType.NewLevel:
					int reward = Singleton<InfoController>.Instance.GetLevelReward(_Notification.num);
					m_NotificationsGUI.level = _Notification.num;
					m_NotificationsGUI.newLeveText.text = _Notification.num.ToString();
					m_NotificationsGUI.newLeveRewardText.text = reward.ToString();
					if (UtilsBingo.IsTV())
					{
						m_NotificationsGUI.unlockLevelShareButton.gameObject.SetActive(false);
						Vector3 pos = m_NotificationsGUI.unlockLevelOKButton.gameObject.transform.localPosition;
						pos.x = 0f;
						m_NotificationsGUI.unlockLevelOKButton.gameObject.transform.localPosition = pos;
					} else 
					{
						m_NotificationsGUI.unlockLevelShareButton.interactable = true;
					}
					m_NotificationsGUI.newLevelPopup.SetActive(true);
					m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
					EventSystem.current.SetSelectedGameObject(m_NotificationsGUI.unlockLevelOKButton.gameObject);
					break;

				case NotificationType.UnlockedFriend:
					Debug.Log("NotificationType UnlockedFriend");
					Bot bot = Singleton<InfoController>.Instance.GameInfo.Bots[_Notification.num];
					m_NotificationsGUI.friend = _Notification.num;
					m_NotificationsGUI.unlockedFriendRawImage.texture = Singleton<InfoController>.Instance.getBotTexture(_Notification.num);
					m_NotificationsGUI.unlockedFriendNameText.text = bot.botName;
					if (UtilsBingo.IsTV())
					{
						m_NotificationsGUI.unlockFriendShareButton.gameObject.SetActive(false);
						Vector3 pos = m_NotificationsGUI.unlockFriendOKButton.gameObject.transform.localPosition;
						pos.x = 0f;
						m_NotificationsGUI.unlockFriendOKButton.gameObject.transform.localPosition = pos;
					} else 
					{
						m_NotificationsGUI.unlockFriendShareButton.interactable = true;
					}
					m_NotificationsGUI.unlockedFriendPopup.SetActive(true);
					m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
					EventSystem.current.SetSelectedGameObject(m_NotificationsGUI.unlockFriendOKButton.gameObject);
					break;

				case NotificationType.UnlockedRoom:
					RoomProperties room = Singleton<InfoController>.Instance.GameInfo.Rooms[_Notification.num];
					m_NotificationsGUI.room = _Notification.num;
					m_NotificationsGUI.unlockedRoomRawImage.texture = Singleton<InfoController>.Instance.getRoomTexture(_Notification.num, true);
					switch (room.type)
					{
						case BingoType.Bingo75:
							m_NotificationsGUI.unlockedRoomBingoTypeText.text = "Bingo 75";
							break;
						case BingoType.Bingo90:
							m_NotificationsGUI.unlockedRoomBingoTypeText.text = "Bingo 90";
							break;
						case BingoType.BingoFast60:
							m_NotificationsGUI.unlockedRoomBingoTypeText.text = "Fast 60";
							break;
					}
					if (!room.online || Singleton<PlayerController>.Instance.Player.tutorial)
					{
						m_NotificationsGUI.unlockedRoomOnlineText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.onffline");
					}
					else
					{
						m_NotificationsGUI.unlockedRoomOnlineText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.online");
					}
					// New Room buttons ok
					m_NotificationsGUI.newRoom = _Notification.num;
					if (UtilsBingo.IsTV())
					{
						m_NotificationsGUI.unlockRoomShareButton.gameObject.SetActive(false);
						Vector3 pos = m_NotificationsGUI.unlockRoomPlayNewRoomButton.gameObject.transform.localPosition;
						pos.x = 0f;
						m_NotificationsGUI.unlockRoomPlayNewRoomButton.gameObject.transform.localPosition = pos;
					} else 
					{
						m_NotificationsGUI.unlockRoomShareButton.interactable = true;
					}
					m_NotificationsGUI.unlockedRoomPopup.SetActive(true);
					m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
					EventSystem.current.SetSelectedGameObject(m_NotificationsGUI.unlockRoomPlayNewRoomButton.gameObject);
					break;
			}
		}
		else
		{
			// Tutorial end
			if (Singleton<PlayerController>.Instance.Player.tutorial)
			{
				Singleton<PlayerController>.Instance.Player.tutorial = false;
				m_TutorialEndText.text = I2.Loc.LocalizationManager.GetTermTranslation("tutorial.end");
				m_TutorialEndDialog.SetActive(true);
				EventSystem.current.SetSelectedGameObject(m_TutorialEndDefaultSelected);
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
			}
		}
	}

	/// <summary>
	/// Leaves the current room and loads the main menu with the newly unlocked room already
	/// selected.
	/// </summary>
	public void PlayNewRoom()
	{
		Singleton<RoomController>.Instance.LeaveRoom();
		m_NotificationsGUI.unlockedRoomPopup.SetActive(false);
		Singleton<PlayerController>.Instance.SetSelectedRoom(m_NotificationsGUI.newRoom);
		StartCoroutine(LoadMainMenuScene());
		SoundController.Instance.Play_SoundClick();
    }

	// Extra backs
	public void SelectRowCards(int row)
	{
	}

	/// <summary>
	/// Hides the waiting message and starts the round flow at once, which shows the buy panel
	/// outside the tutorial.
	/// </summary>
	public void PlayNow()
	{
		m_RoomCommonGUI.gameInfoWaitingNextGame.SetActive(false);
		OnGameWait();
	}

	/// <summary>
	/// Opens the report popup for one player. The report button stays disabled until
	/// OnCommentChange sees a non-empty comment.
	/// </summary>
	public void OpenReportPlayer(string _ReporteeID)
	{
		ReporteeID = _ReporteeID;
		m_ReportPlayerGUI.popup.SetActive(true);
		m_ReportPlayerGUI.popupReported.SetActive(false);
		m_ReportPlayerGUI.player.text = Singleton<InfoController>.Instance.GetPlayerName(_ReporteeID);
		// Clear values
		m_ReportPlayerGUI.reportButton.interactable = false;
		SoundController.Instance.Play_SoundClick();        
   }

	// ------------------
	public void OnCloseReportPlayer()
	{
		m_ReportPlayerGUI.popup.SetActive(false);
		SoundController.Instance.Play_SoundClick();
   }

	/// <summary>
	/// Runs as the comment field changes: the button is enabled only for text longer than zero
	/// characters, and the text is kept for OnReportPlayer.
	/// </summary>
	public void OnCommentChange()
	{
		if (m_ReportPlayerGUI.comment.text.Length > 0)
		{
			m_ReportPlayerGUI.reportButton.interactable = true;
		}
		else
		{
			m_ReportPlayerGUI.reportButton.interactable = false;
		}
		reportPlayerComment = m_ReportPlayerGUI.comment.text;
	}

	/// <summary>
	/// The button is disabled at once so the same report is not sent twice while the backend
	/// answers.
	/// </summary>
	public void OnReportPlayer()
	{
		// Clear values
		m_ReportPlayerGUI.reportButton.interactable = false;
		BackendController.ReportPlayer(ReporteeID, reportPlayerComment, OnReportPlayerOK, OnReportPlayerKO);
		SoundController.Instance.Play_SoundClick();
    }

	private void OnReportPlayerOK()
	{
		m_ReportPlayerGUI.popup.SetActive(false);
		m_ReportPlayerGUI.popupReported.SetActive(true);
		BingoAnalytics.TrackEventReportPlayer();
   }

	/// <summary>
	/// On failure the popup shows the same reported confirmation as on success, but no analytics
	/// event is sent.
	/// </summary>
	private void OnReportPlayerKO()
	{
		m_ReportPlayerGUI.popup.SetActive(false);
		m_ReportPlayerGUI.popupReported.SetActive(true);
   }
	
	/// <summary>
	/// Losing focus records the time. Regaining it more than an hour later reloads the "Loading"
	/// scene. For example, focus lost at 10:00 and regained at 11:05 triggers the reload, while
	/// regaining it at 10:50 does not.
	/// </summary>
	private void OnApplicationFocus(bool _focusStatus)
	{
		Debug.Log("OnApplicationFocus " + _focusStatus + " DateNow:" + DateTime.Now + " Focustime:" + focusTime);

		if(_focusStatus){
			if(focusTime.AddHours(1) < DateTime.Now){
				Application.LoadLevel("Loading");
			}
		}else{
			focusTime = DateTime.Now;
		}
	}


	/// <summary>
	/// Fills the level bar from the player's values. For example, 30 XP of 120 needed sets the
	/// slider to 0.25 and the text to "30/120".
	/// </summary>
	void UpdatePlayerLevelXP()
	{
		m_PlayerLevelGUI.levelText.text = Singleton<PlayerController>.Instance.GetLevel().ToString();
		m_PlayerLevelGUI.xpSlider.value = (float)Singleton<PlayerController>.Instance.GetXP() / (float)Singleton<PlayerController>.Instance.GetLevelXP();
		m_PlayerLevelGUI.xpText.text = Singleton<PlayerController>.Instance.GetXP().ToString() + "/" + Singleton<PlayerController>.Instance.GetLevelXP().ToString();
	}

	/// <summary>
	/// Binds each bought card to a slot and hands it the current ball list and game state, so cards
	/// bought mid-game show balls already called. Slots at or beyond the card count are hidden; the
	/// layout must have at least as many slots as cards bought.
	/// </summary>
	void InitCardsGUI()
	{
		Card[] cards = Singleton<RoomController>.Instance.GetCards();
		m_NumCards = cards.Length;

		IList<int> ballsCalled = Singleton<RoomController>.Instance.GetBallsCalled();
		GameState gameState = Singleton<RoomController>.Instance.GetGameState();

		// Init cards
		for (int i = 0; i < m_NumCards; i++)
		{
			m_ActiveRoom.cards[i].InitCard(cards[i], m_RoomProperties.type, m_NumCards, m_RoomProperties.tickets, ballsCalled, gameState);
			m_ActiveRoom.cards[i].gameObject.SetActive(true);
		}

		// Disable card 3 and 4 if not used
		for (int i = m_NumCards; i < m_ActiveRoom.cards.Length; i++)
		{
			m_ActiveRoom.cards[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the economy header, level bar and buy panel, with the game panels hidden. Buy button 3
	/// is disabled only when the player wants no repeated numbers and at most exactly 3 cards with
	/// different numbers are available.
	/// </summary>
	void ShowBuyCardsPanel()
	{
		m_RoomCommonGUI.panel.SetActive(false);
		m_ActiveRoom.panel.SetActive(false);
		m_EconomicGUI.gameObject.SetActive(true);
		m_EconomicGUI.Show();
		m_PlayerLevelGUI.panel.SetActive(true);
		// Num cards panel
		m_BuyCardsGUI.cardsButtons[3].interactable = (!Singleton<PlayerController>.Instance.Player.noRepeatNumbers) || (Singleton<RoomController>.Instance.GetMaxCarsWithDifferentNumbers() != 3);
		m_BuyCardsGUI.panel.SetActive(true);

		UtilsBingo.SelectIfNotActiveSelected(m_BuyCardsGUI.defaultSelected);
	}

	/// <summary>
	/// For each row, shows the ticket price (room tickets × card count) and locks the row while the
	/// player's level is below the row's required level, showing its padlock. isLocked, padlocks
	/// and NumCards must be at least as long as cardsCost.
	/// </summary>
	void CheckForLockedBuyCardButtons()
	{
		for (int i = 0; i < m_BuyCardsGUI.cardsCost.Length; i++)
		{
			NumCards numCards = Singleton<InfoController>.Instance.GameInfo.NumCards[i];
			m_BuyCardsGUI.cardsCost[i].text = (Singleton<RoomController>.Instance.GetRoomProperties().tickets * numCards.cards).ToString();
			m_BuyCardsGUI.isLocked[i] = Singleton<PlayerController>.Instance.GetLevel() < numCards.level;
			m_BuyCardsGUI.padlocks[i].SetActive(m_BuyCardsGUI.isLocked[i]);
		}
	}

	/// <summary>
	/// Without line winners the winners summary is skipped and the result shows at once. Otherwise
	/// the summary shows first, and the result follows 5 seconds later via a name-based Invoke.
	/// </summary>
	void ShowGameResume()
	{
		m_GameEndGUI.roundOvertext.SetActive(false);

		GameWinners winners = Singleton<RoomController>.Instance.GetGameWinners();
		if (winners.line.Count == 0)
		{
			Debug.Log("GameWinners null");
			ShowGameResult();
		}
		else
		{
			Debug.Log("GameWinners OK " + winners.line.Count.ToString());
			Dictionary<GameCallType, int> rewards = Singleton<RoomController>.Instance.GetCoinsRewards();
			// Show resumes
			m_GameEndGUI.resumeGUI.ShowResume(winners, rewards);

			m_GameEndGUI.resume.SetActive(true);
			Invoke("ShowGameResult", 5f);
		}
	}

	/// <summary>
	/// An empty or null id hides the picture and shows a dash placeholder, returning false. A real
	/// id shows that player's picture and name and returns true.
	/// </summary>
	bool SetTextureName(string playerId, RawImage image, Text nameText)
	{
		if (playerId == null || playerId.Length == 0)
		{
			image.gameObject.SetActive(false);
			nameText.text = "- - - - - - - - - - - -";
			return false;
		}
		else
		{
			image.gameObject.SetActive(true);
			nameText.gameObject.SetActive(true);
			image.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerId);
			nameText.text = Singleton<InfoController>.Instance.GetPlayerName(playerId);
			return true;
		}
	}

	/// <summary>
	/// Rounds that pay tickets use the panel with the extra tickets field, and all other rounds use
	/// the plain one; both get the same values. When coins, XP, keys and chests are all 0 there is
	/// nothing to show, so OnGameResultOK runs directly.
	/// </summary>
	void ShowGameResult()
	{
		m_GameEndGUI.resume.SetActive(false);
		m_RoomCommonGUI.prizesGUI.Remove();

		GameResult result = Singleton<RoomController>.Instance.GetGameResult();
		// Panels
		m_GameEndGUI.resultPanel.SetActive(result.tickets <= 0);
		m_GameEndGUI.resultWTPanel.SetActive(result.tickets > 0);
		// Texts
		m_GameEndGUI.coinsText.text = result.coins.ToString();
		m_GameEndGUI.xpText.text = result.xp.ToString();
		m_GameEndGUI.keysText.text = result.keys.ToString();
		m_GameEndGUI.chestsText.text = result.chests.ToString();
		// X Player
		m_GameEndGUI.coinsWTText.text = result.coins.ToString();
		m_GameEndGUI.xpWTText.text = result.xp.ToString();
		m_GameEndGUI.keysWTText.text = result.keys.ToString();
		m_GameEndGUI.chestsWTText.text = result.chests.ToString();
		m_GameEndGUI.ticketsWTText.text = result.tickets.ToString();
		// Show Game Results OK button if we have a result
		if (result.coins == 0 && result.xp == 0 && result.keys == 0 && result.chests == 0)
		{
			OnGameResultOK();
		}
		else
		{
			m_GameEndGUI.result.SetActive(true);
			EventSystem.current.SetSelectedGameObject(m_GameEndGUI.resultDefaultSelected);
		}
	}

	/// <summary>
	/// The loading overlay is shown and the slider reset before the async load starts. Update reads
	/// m_Async from then on.
	/// </summary>
	IEnumerator LoadMainMenuScene()
	{
		m_Loading.SetActive(true);

		m_Slider.value = 0f;
		m_Async = Application.LoadLevelAsync("MainMenu");

		yield return m_Async;
	}

	/// <summary>
	/// Stores the current focus; in one-winner room groups focus is also cleared.
	/// </summary>
	void NavigationSaveSelected()
	{
		m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
		if(Singleton<InfoController>.Instance.GetRoomGroup().onlyOneWinner)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	/// <summary>
	/// Falls back to the first card's call button when the stored control is gone or inactive.
	/// Focus is restored in one-winner groups, or whenever nothing is selected.
	/// </summary>
	void NavigationSetLastSelected()
	{
		if(m_SelectedOnClose == null || !m_SelectedOnClose.activeInHierarchy)
		{
			m_SelectedOnClose = m_ActiveRoom.cards[0].GetSelectableCallButton();
		}
		if(Singleton<InfoController>.Instance.GetRoomGroup().onlyOneWinner || EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
		}
	}
}
