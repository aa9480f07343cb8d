/*
 * Holds one game's rewards and which prizes (line, double line, bingo) were won.
 */
using UnityEngine;

public class GameResult
{
	public int xp;
	public int coins;
	public int tickets;
	public int chests;
	public int energy;
	public int keys;
	public bool line;
	public bool doubleline;
	public bool bingo;
}
