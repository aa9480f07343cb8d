/// <summary>
/// Online room for 60-ball games: it reports 60 balls to the shared online room logic and builds
/// cards either one CardFast60 at a time, passing the tutorial flag, or as a whole batch from
/// CardFast60Factory when noRepitNumbers is true.
/// </summary>
public class OnlineBingoRoomFast60 : OnlineBingoRoom<OnlineBingoRoomFast60>
{
	private const int N_BALLS = 60;

	protected OnlineBingoRoomFast60()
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
        else
        {
            Card[] cards = CardFast60Factory.GenerateCardsNOrepitedNumbers(ncards);
            return cards;
        }
	}
}
