/*
 * Draws one card and handles taps on it. Until InitCard stores a card, the cell methods do
 * nothing. InitCard sizes the daub flags, hides cells the card lacks, replays the balls already
 * called and labels the call button. A called number gets a mark until it is daubed, and a daub is
 * rewarded and reported to gameGUI. A refused call plays the bad-call sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardGUI : MonoBehaviour
{
	public int numCard;
	public GameGUI gameGUI;
	public Text[] cellTexts;
	public GameObject[] calledMarks;
	public GameObject[] daubMarks;
	public Text[] boostTexts;
	public Button callButton;
	public Text callText;

	Card m_Card;
	bool[] m_Daubed;

	public void InitCard(Card card, BingoType bingoType, int numCards, int tickets, IList<int> ballsCalled, GameState gameState)
	{
		m_Card = card;
		m_Daubed = new bool[card.lenght];
		for (int i = 0; i < cellTexts.Length; i++)
		{
			cellTexts[i].gameObject.SetActive(i < card.lenght);
		}
		OnUpdateAllCards();
		for (int i = 0; i < ballsCalled.Count; i++)
		{
			NewBallCall(ballsCalled[i]);
		}
		if (gameState == GameState.ToDoubleLine || gameState == GameState.DoubleLine)
		{
			OnNoMoreLines();
		}
		else if (gameState == GameState.ToBingo || gameState == GameState.Bingo)
		{
			OnNoMoreDoubleLines();
		}
		else
		{
			callText.text = "LINE";
		}
	}

	public void NewBallCall(int number)
	{
		if (m_Card != null && m_Card.hasNumber(number))
		{
			// IndexOf gives the first cell holding the number, and a daubed cell keeps its called
			// mark off.
			int cell = m_Card.numbers.IndexOf(number);
			calledMarks[cell].SetActive(!m_Daubed[cell]);
		}
	}

	public void OnUpdateAllCards()
	{
		for (int cell = 0; m_Card != null && cell < m_Card.lenght; cell++)
		{
			UpdateCell(cell);
		}
	}

	public void OnUpdateCard(int _numcard)
	{
		OnUpdateAllCards();
	}

	public void OnNoMoreLines()
	{
		callText.text = "DOUBLE LINE";
	}

	public void OnNoMoreDoubleLines()
	{
		callText.text = "BINGO";
	}

	public GameObject GetSelectableCallButton()
	{
		return callButton.gameObject;
	}

	public void OnCellClick(int cell)
	{
		// Taps on cells past the card's length, on daubed cells or on disabled cells are ignored
		// without a sound.
		if (m_Card == null || cell >= m_Card.lenght || m_Daubed[cell] || m_Card.isDisabled[cell])
		{
			return;
		}
		if (!Singleton<RoomController>.Instance.GetBallsCalled().Contains(m_Card.numbers[cell]))
		{
			SoundController.Instance.Play_BadCall();
			return;
		}
		m_Daubed[cell] = true;
		Singleton<RoomController>.Instance.RewardDaub(numCard, cell);
		SoundController.Instance.Play_Daub();
		UpdateCell(cell);
		calledMarks[cell].SetActive(false);
		gameGUI.CellMarked();
	}

	public void OnCallClick()
	{
		bool called = false;
		// Any state not listed leaves called false, so a call outside these states plays the
		// bad-call sound.
		switch (Singleton<RoomController>.Instance.GetGameState())
		{
			case GameState.ToLine:
			case GameState.Line:
				called = Singleton<RoomController>.Instance.CallLine(numCard);
				if (called) SoundController.Instance.Play_Line();
				break;
			case GameState.ToDoubleLine:
			case GameState.DoubleLine:
				called = Singleton<RoomController>.Instance.CallDoubleLine(numCard);
				if (called) SoundController.Instance.Play_DoubleLine();
				break;
			case GameState.ToBingo:
			case GameState.Bingo:
				called = Singleton<RoomController>.Instance.CallBingo(numCard);
				if (called) SoundController.Instance.Play_Bingo();
				break;
		}
		if (!called)
		{
			SoundController.Instance.Play_BadCall();
		}
	}

	void UpdateCell(int cell)
	{
		// A disabled cell shows no number but still shows the daub mark.
		cellTexts[cell].text = m_Card.isDisabled[cell] ? "" : m_Card.numbers[cell].ToString();
		daubMarks[cell].SetActive(m_Daubed[cell] || m_Card.isDisabled[cell]);
		string boost = BoostText(cell);
		boostTexts[cell].text = boost;
		boostTexts[cell].gameObject.SetActive(boost.Length > 0);
	}

	string BoostText(int cell)
	{
		// The first set flag wins, in the order shown, so a coins cell with boost number 50 reads
		// Coins +50. An empty result hides the boost label.
		int n = m_Card.boostNumbers[cell];
		if (m_Card.isXpstars[cell]) return "XP +" + n;
		if (m_Card.isCoins[cell]) return "Coins +" + n;
		if (m_Card.isTickets[cell]) return "Tickets +" + n;
		if (m_Card.isChests[cell]) return "Chest +" + n;
		if (m_Card.isEnergy[cell]) return "Energy +" + n;
		if (m_Card.isKey[cell]) return "Keys +" + n;
		if (m_Card.isInstantBingo[cell]) return "Bingo!";
		return "";
	}
}
