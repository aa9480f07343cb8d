/*
 * Each public method activates one of the three objects (lines, double lines or bingo) and
 * deactivates the other two.
 */
using UnityEngine;

public class BingosInfo : MonoBehaviour
{
	public GameObject lines;
	public GameObject doubleLines;
	public GameObject bingo;

	public void ShowLines()
	{
		Show(true, false, false);
	}

	public void ShowDoubleLines()
	{
		Show(false, true, false);
	}

	public void ShowBingo()
	{
		Show(false, false, true);
	}

	void Show(bool showLines, bool showDoubleLines, bool showBingo)
	{
		lines.SetActive(showLines);
		doubleLines.SetActive(showDoubleLines);
		bingo.SetActive(showBingo);
	}
}
