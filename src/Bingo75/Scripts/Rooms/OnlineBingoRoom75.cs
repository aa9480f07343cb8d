/// <summary>
/// Online room for 75-ball games: it reports 75 balls and creates Card75 cards one by one with the
/// tutorial flag, or a batch from Card75Factory when noRepitNumbers is true.
/// </summary>
public class OnlineBingoRoom75 : OnlineBingoRoom<OnlineBingoRoom75>
{
	private const int N_BALLS = 75;

	protected OnlineBingoRoom75()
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
        else
        {
            Card[] cards = Card75Factory.GenerateCardsNOrepitedNumbers(ncards);
            return cards;
        }
    }
}
