/*
 * Lists winner player ids per prize; each list is created empty along with the object.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameWinners
{

	public List<string> line = new List<string>();
	public List<string> doubleline = new List<string>();
	public List<string> bingo = new List<string>();
	public List<string> jackpot = new List<string>();
}
