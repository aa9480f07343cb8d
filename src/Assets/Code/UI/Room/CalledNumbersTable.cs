/*
 * Shows all called numbers sorted, so calls 40, 5, 12 read "5 12 40"; Init empties both the list
 * and the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CalledNumbersTable : MonoBehaviour
{
	public Text calledText;

	List<int> m_Called = new List<int>();

	public void Init()
	{
		m_Called.Clear();
		calledText.text = "";
	}

	public void NewBallCall(int number)
	{
		m_Called.Add(number);
		m_Called.Sort();
		calledText.text = string.Join(" ", m_Called);
	}
}
