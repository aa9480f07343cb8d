/*
 * Tallies a player's prizes in a room so players can be sorted best first.
 */
using UnityEngine;

public class PlayerInRoom : System.IComparable
{
	public string playerId;
	public int bingos;
	public int doubles;
	public int lines;

	/// <summary>
	/// More bingos sorts first, ties go to more doubles, then more lines; e.g. 2 bingos beats 1
	/// bingo with 5 lines.
	/// </summary>
	public int CompareTo(object obj)
	{
		PlayerInRoom pl = obj as PlayerInRoom;
		if (pl.bingos < bingos)
		{
			return -1;
		}
		else if (pl.bingos > bingos)
		{
			return 1;
		}
		else if (pl.doubles > doubles)
		{
			return 1;
		}
		else if (pl.doubles < doubles)
		{
			return -1;
		}
		else if (pl.lines > lines)
		{
			return 1;
		}
		else if (pl.lines < lines)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
