/*
 * Offline room using 75 balls; NewCards builds each card on its own as a Card75, or passes the
 * whole batch to Card75Factory when numbers must not repeat across cards.
 */
using UnityEngine;

/// <summary>
/// Loop for a bingo room 75 offline
/// </summary>
public class OfflineBingoRoom75 : OfflineBingoRoom<OfflineBingoRoom75>
{
	private const int N_BALLS = 75;

	protected OfflineBingoRoom75()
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
				cards[i] = new Card75(IsTutorial);
			}
			return cards;
		}
		return Card75Factory.GenerateCardsNOrepitedNumbers(ncards);
	}

}
