/*
 * Packs one piece of live game status into a tagged object whose type field says which fields are
 * filled. PlayersCards sets numPlayers and numCards, while SecondsLeft, BallsLeft and
 * BallsLeftJackpot all share the single num field.
 */
using UnityEngine;

public class CurrentGameInfo
{
	public CurrentGameInfoType type;
	/// <summary>
	/// Seconds or balls remaining depending on type; stays 0 for PlayersCards.
	/// </summary>
	public int num;
	public int numPlayers;
	public int numCards;

	public static CurrentGameInfo BuildPlayersCards(int _numPlayers, int _numCards)
	{
		CurrentGameInfo currentGameInfo = new CurrentGameInfo();
		currentGameInfo.type = CurrentGameInfoType.PlayersCards;
		currentGameInfo.numPlayers = _numPlayers;
		currentGameInfo.numCards = _numCards;
		return currentGameInfo;
	}

	public static CurrentGameInfo BuildSecondsLeft(int _secondsLeft)
	{
		CurrentGameInfo currentGameInfo = new CurrentGameInfo();
		currentGameInfo.type = CurrentGameInfoType.SecondsLeft;
		currentGameInfo.num = _secondsLeft;
		return currentGameInfo;
	}

	public static CurrentGameInfo BuildBallsLeft(int _ballsLeft)
	{
		CurrentGameInfo currentGameInfo = new CurrentGameInfo();
		currentGameInfo.type = CurrentGameInfoType.BallsLeft;
		currentGameInfo.num = _ballsLeft;
		return currentGameInfo;
	}

	public static CurrentGameInfo BuildBallsLeftJackpot(int _ballsLeftJackpot)
	{
		CurrentGameInfo currentGameInfo = new CurrentGameInfo();
        currentGameInfo.type = CurrentGameInfoType.BallsLeftJackpot;
		currentGameInfo.num = _ballsLeftJackpot;
		return currentGameInfo;
	}

}
