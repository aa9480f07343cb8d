/*
 * Offline room using 60 balls, matching CardFast60's 1-60 range; NewCards builds each CardFast60
 * on its own or passes the batch to CardFast60Factory when numbers must not repeat.
 */
using UnityEngine;

public class OfflineBingoRoomFast60 : OfflineBingoRoom<OfflineBingoRoomFast60>
{
    private const int N_BALLS = 60;

    protected OfflineBingoRoomFast60()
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
                cards[i] = new CardFast60(IsTutorial);
            }
            return cards;
        }
        // IsTutorial only takes effect on the path above; the factory call does not receive it.
        return CardFast60Factory.GenerateCardsNOrepitedNumbers(ncards);
    }
}
