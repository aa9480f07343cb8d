/*
 * Plays the local player's cards automatically while PlayerController's playauto flag is set,
 * acting as a room receiver. On Waiting it resets its ball counter and schedules a card purchase
 * after a random delay; on EndGame it collects the reward and resets the result. Each ball
 * broadcast starts a coroutine that waits, daubs newly called numbers through RoomController, and
 * calls line, double line or bingo once a card needs no more cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAuto : MonoBehaviour, IRoomReceiver
{
	public int numcards = 1;
    /// <summary>
    /// Delays in seconds, shared by all instances; a purchase waits these times buyCardsMultiplyer,
    /// so 2–4 s becomes 6–12 s.
    /// </summary>
    public static float minT2Action = 2f;
    public static float maxT2Action = 4f;
    public float buyCardsMultiplyer = 3f;

	private GameState gameState;

	/// <summary>
	/// How many entries of the called-ball list have already been handled; reset on Waiting for the
	/// new game.
	/// </summary>
	private int ballscalled = 0;

	public void OnRoomProperties(RoomProperties _RoomProperties)
	{
	}

	public void OnGameState(GameState _gameState, string playerId)
	{
		this.gameState = _gameState;
		if (Singleton<PlayerController>.Instance.playauto) {
			if (this.gameState == GameState.Waiting) {
				this.ballscalled = 0;
				Invoke("BuyCards", Random.Range(PlayerAuto.minT2Action * this.buyCardsMultiplyer, PlayerAuto.maxT2Action * this.buyCardsMultiplyer));
			}
			if (this.gameState == GameState.EndGame) {
				Singleton<PlayerController>.Instance.CollectGameReward();

                Singleton<RoomController>.Instance.ResetGameResult();
            }
		}
    }

	public void OnBallCallOut(IList<int> numbers)
	{
		if (Singleton<PlayerController>.Instance.playauto) {
			StartCoroutine(this.OnBallCallOutWait(numbers));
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

    private void BuyCards()
    {
		Singleton<RoomController>.Instance.BuyCards(this.numcards);
	}

	private IEnumerator OnBallCallOutWait(IList<int> numbers)
	{
        yield return new WaitForSeconds(Random.Range(minT2Action, maxT2Action));

        Card[] myCards = Singleton<RoomController>.Instance.GetCards();
		// Only numbers past the handled count are processed: with 5 handled and 7 called, indices
		// 5 and 6. The count is updated before the loop yields, so the next coroutine to wake
		// starts after this range.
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
                    // The cell index is the number's position in card.numbers, which RewardDaub
                    // expects.
                    int index = card.numbers.IndexOf(number);
                    Singleton<RoomController>.Instance.RewardDaub(i, index);

                    yield return new WaitForSeconds(Random.Range(minT2Action, maxT2Action));


					// gameState is read after the waits, so the call follows the state at that
					// moment.
					if (this.gameState == GameState.ToLine || this.gameState == GameState.Line)
					{
                        if (card.Cells2Call(GameCallType.Line) == 0) {
							Singleton<RoomController>.Instance.CallLine(i);
							// After a line call the card skips the double line and bingo checks
							// for this number.
							continue;
						}
					}
					if (this.gameState == GameState.ToDoubleLine || this.gameState == GameState.DoubleLine)
					{
						if (card.Cells2Call(GameCallType.DoubleLine) == 0) {
							Singleton<RoomController>.Instance.CallDoubleLine(i);
							continue;
						}
					}
					if (this.gameState == GameState.ToBingo || this.gameState == GameState.Bingo)
					{
						if (card.Cells2Call(GameCallType.Bingo) == 0) {
							Singleton<RoomController>.Instance.CallBingo(i);
						}
					}
				}
			}
		}
	}
}
