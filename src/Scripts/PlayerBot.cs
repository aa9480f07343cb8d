/*
 * Simulated opponent that joins an IBingoRoom under its bot id and plays through the room
 * interface rather than RoomController. NewBot creates a GameObject carrying this component;
 * InitBot joins at level 1 and InitBotAndBuy also schedules a purchase. Every Waiting state resets
 * the ball counter and schedules a purchase of a random card count with noRepitNumbers true. Ball
 * broadcasts start a delayed coroutine that daubs new numbers and makes a call when a card needs
 * no more cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBot : MonoBehaviour, IRoomReceiver
{
	public string botId;

	/// <summary>
	/// Supplies the bot's delay range and card count range; it is set only by NewBot, so bots built
	/// otherwise have none.
	/// </summary>
	private Bot botProperties;

	private IBingoRoom room;

	private GameState gameState;

	private int ballscalled = 0;

	public static PlayerBot NewBot(Bot _bot)
	{
		GameObject gameObject = new GameObject();
		PlayerBot playerBot = gameObject.AddComponent<PlayerBot>();
		gameObject.name = "(BOT) " + _bot.botName;
		playerBot.botId = _bot.botId;
		playerBot.botProperties = _bot;
		return playerBot;
	}

	public void InitBot(IBingoRoom _room)
	{
		this.room = _room;
		// Bots always join at level 1 with zero bingos, doubles and lines.
		this.room.JoinRoom(this.botId, 1, 0, 0, 0);
	}

	public void InitBotAndBuy(IBingoRoom _room)
	{
		this.room = _room;
		this.room.JoinRoom(this.botId, 1, 0, 0, 0);
		base.Invoke("BuyCards", Random.Range(this.botProperties.minT2Action, this.botProperties.maxT2Action));
	}

	public void OnRoomProperties(RoomProperties _RoomProperties)
	{
	}

	public void OnGameState(GameState _gameState, string playerId)
	{
		this.gameState = _gameState;
		if (this.gameState == GameState.Waiting) {
            this.ballscalled = 0;
            base.Invoke("BuyCards", Random.Range(this.botProperties.minT2Action, this.botProperties.maxT2Action));
		}
	}

	public void OnBallCallOut(IList<int> numbers)
	{
        base.StartCoroutine(this.OnBallCallOutWait(numbers));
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

    private void BuyCards()
    {
		// The integer overload of Random.Range excludes its maximum, so the +1 makes maxcards
		// reachable: mincards 1, maxcards 4 yields 1 to 4 cards.
		this.room.BuyCards(this.botId, Random.Range(this.botProperties.mincards, this.botProperties.maxcards + 1), true);
	}

	private IEnumerator OnBallCallOutWait(IList<int> numbers)
	{
		yield return new WaitForSeconds(Random.Range(this.botProperties.minT2Action, this.botProperties.maxT2Action));

        Card[] myCards = this.room.GetCards(this.botId);
		// Same pattern as the auto player: only balls beyond the handled count are daubed, and the
		// count is moved forward before the loop yields.
		int first = this.ballscalled;
		int last = numbers.Count;
		this.ballscalled = last;

		for (int j = first; j < last; j++)
		{
			int number = numbers[j];

			for (int i = 0; i < myCards.Length; i++)
			{
				Card card = myCards[i];

				if (card.hasNumber(number)) {
					// Daubing by number lets the room find the cell, unlike the index-based
					// RewardDaub path.
					this.room.DaubNumber(this.botId, i, number);

					yield return new WaitForSeconds(Random.Range(this.botProperties.minT2Action, this.botProperties.maxT2Action));

                    // Calls happen only in the To states, not Line, DoubleLine or Bingo, and at
                    // most one call is made per daub because of the else-if chain.
                    if (this.gameState == GameState.ToLine && card.Cells2Call(GameCallType.Line) == 0)
                    {
                        this.room.Call(GameCallType.Line, this.botId, i);
                    }
                    else if (this.gameState == GameState.ToDoubleLine && card.Cells2Call(GameCallType.DoubleLine) == 0)
                    {
                        this.room.Call(GameCallType.DoubleLine, this.botId, i);
                    }
                    else if (this.gameState == GameState.ToBingo && card.Cells2Call(GameCallType.Bingo) == 0)
                    {
                        this.room.Call(GameCallType.Bingo, this.botId, i);
                    }
				}
			}
		}
	}
}
