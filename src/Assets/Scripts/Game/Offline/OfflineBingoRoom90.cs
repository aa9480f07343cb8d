/*
 * Offline room using 90 balls; NewCards builds each card on its own as a Card90, or passes the
 * whole batch to Card90Factory when numbers must not repeat across cards.
 */
using UnityEngine;

/// <summary>
/// Loop for a bingo room 90 offline
/// </summary>
public class OfflineBingoRoom90 : OfflineBingoRoom<OfflineBingoRoom90>
{
	private const int N_BALLS = 90;

	protected OfflineBingoRoom90()
	{
	}

	protected override int GetNumBalls()
	{
		return N_BALLS;
	}

	protected override Card[] NewCards(int ncards, bool noRepitNumbers, bool IsTutorial)
	{
		if (!noRepitNumbers)
		{
			Card[] cards = new Card[ncards];
			for (int i = 0; i < ncards; i++)
			{
				cards[i] = new Card90(IsTutorial);
			}
			return cards;
		}
		return Card90Factory.GenerateCardsNOrepitedNumbers(ncards);
	}

}
