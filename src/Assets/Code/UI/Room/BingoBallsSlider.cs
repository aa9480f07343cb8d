/*
 * Shows the latest called numbers on a row of balls, newest first. A Waiting game state clears the
 * row, and the other receiver callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoBallsSlider : MonoBehaviour, IRoomReceiver
{
	public BingoBall[] balls;

	BingoType m_BingoType;

	public void OnRoomProperties(RoomProperties _RoomProperties)
	{
		m_BingoType = _RoomProperties.type;
	}

	public void OnGameState(GameState gameState, string playerId)
	{
		if (gameState == GameState.Waiting)
		{
			OnBallCallOut(new List<int>());
		}
	}

	public void OnBallCallOut(IList<int> numbers)
	{
		if (this == null)
		{
			return;
		}
		for (int i = 0; i < balls.Length; i++)
		{
			// With calls 5, 12, 40 and five balls, ball 0 shows 40, ball 1 shows 12, ball 2 shows
			// 5, and balls 3 and 4 are hidden.
			int called = numbers.Count - 1 - i;
			balls[i].gameObject.SetActive(called >= 0);
			if (called >= 0)
			{
				balls[i].SetNumber(numbers[called], m_BingoType, i);
			}
		}
	}

	public void OnUpdateAllCards()
	{
	}

	public void OnUpdateCard(int numcard)
	{
	}

	public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
	{
	}

	public void OnGameChatMessage(ChatMessage message, string senderId)
	{
	}

	public void OnRanking(Dictionary<string, int> ranking)
	{
	}
}
