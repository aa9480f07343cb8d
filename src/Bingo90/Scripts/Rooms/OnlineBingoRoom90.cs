/// <summary>
/// Online room for 90-ball games: it reports 90 balls and creates Card90 cards one by one with the
/// tutorial flag, or a batch from Card90Factory when noRepitNumbers is true.
/// </summary>
public class OnlineBingoRoom90 : OnlineBingoRoom<OnlineBingoRoom90>
{
	private const int N_BALLS = 90;

	protected OnlineBingoRoom90()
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
        else
        {
			Card[] cards = Card90Factory.GenerateCardsNOrepitedNumbers(ncards);
			return cards;
        }
	}
}
