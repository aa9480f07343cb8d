using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResumeGUI : MonoBehaviour
{
    public ResumeWinnersGUI bingoWinners;

    public ResumeWinnersGUI doubleWinners;

    public ResumeWinnersGUI lineWinners;

    public GameObject jackpotWin;

    public GameObject jackpotNextRound;

    public Text jackpotNextRoundText;

    public void ShowResume(GameWinners gameWinners, Dictionary<GameCallType, int> rewards)
    {
        jackpotWin.SetActive(value: false);
        jackpotNextRound.SetActive(value: false);
        jackpotNextRoundText.text = rewards[GameCallType.Jackpot].ToString();
        if (gameWinners.jackpot.Count > 0)
        {
            bingoWinners.ShowResume(gameWinners.bingo, rewards[GameCallType.Bingo] + rewards[GameCallType.Jackpot]);
            jackpotWin.SetActive(value: true);
        }
        else
        {
            bingoWinners.ShowResume(gameWinners.bingo, rewards[GameCallType.Bingo]);
            jackpotNextRound.SetActive(value: true);
        }

        doubleWinners.ShowResume(gameWinners.doubleline, rewards[GameCallType.DoubleLine]);
        lineWinners.ShowResume(gameWinners.line, rewards[GameCallType.Line]);
        base.gameObject.SetActive(value: true);
    }
}
