using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ResumeWinnersGUI : MonoBehaviour
{
    public Text rewardText;

    public GameObject winners1GameObject;

    public ResumeWinnerGUI[] resumeWinners1GUIs;

    public GameObject winners2GameObject;

    public ResumeWinnerGUI[] resumeWinners2GUIs;

    public GameObject winners3GameObject;

    public ResumeWinnerGUI[] resumeWinners3GUIs;

    public GameObject winners4GameObject;

    public ResumeWinnerGUI[] resumeWinners4GUIs;

    public GameObject winnersMoreGameObject;

    public Text resumeWinnersMore;

    public void ShowResume(List<string> gameWinners, int reward)
    {
        winners1GameObject.SetActive(false);
        winners2GameObject.SetActive(false);
        winners3GameObject.SetActive(false);
        winners4GameObject.SetActive(false);
        winnersMoreGameObject.SetActive(false);
        rewardText.text = reward.ToString();
        if (gameWinners != null && gameWinners.Count > 0)
        {
            Dictionary<string, int> gameWinnersDictionary = CountDifferentWinners(gameWinners);
            List<string> names = new List<string>(gameWinnersDictionary.Keys);
            int size = names.Count;
            switch (size)
            {
                case 1:
                    resumeWinners1GUIs[0].SetWinner(names[0], gameWinnersDictionary[names[0]]);
                    winners1GameObject.SetActive(true);
                    break;
                case 2:
                    resumeWinners2GUIs[0].SetWinner(names[0], gameWinnersDictionary[names[0]]);
                    resumeWinners2GUIs[1].SetWinner(names[1], gameWinnersDictionary[names[1]]);
                    winners2GameObject.SetActive(true);
                    break;
                case 3:
                    resumeWinners3GUIs[0].SetWinner(names[0], gameWinnersDictionary[names[0]]);
                    resumeWinners3GUIs[1].SetWinner(names[1], gameWinnersDictionary[names[1]]);
                    resumeWinners3GUIs[2].SetWinner(names[2], gameWinnersDictionary[names[2]]);
                    winners3GameObject.SetActive(true);
                    break;
                case 4:
                    resumeWinners4GUIs[0].SetWinner(names[0], gameWinnersDictionary[names[0]]);
                    resumeWinners4GUIs[1].SetWinner(names[1], gameWinnersDictionary[names[1]]);
                    resumeWinners4GUIs[2].SetWinner(names[2], gameWinnersDictionary[names[2]]);
                    resumeWinners4GUIs[3].SetWinner(names[3], gameWinnersDictionary[names[3]]);
                    winners4GameObject.SetActive(true);
                    break;
                case 0:
                    break;
                default:
                    resumeWinnersMore.text = BuildMoreWinners(gameWinnersDictionary);
                    winnersMoreGameObject.SetActive(true);
                    break;
            }

            if (size > 1)
            {
                rewardText.text = reward + "/" + gameWinners.Count;
            }
        }
    }

    private Dictionary<string, int> CountDifferentWinners(List<string> gameWinners)
    {
        Dictionary<string, int> gameWinnersDictionary = new Dictionary<string, int>();
        gameWinnersDictionary.Clear();
        foreach (string playerId in gameWinners)
        {
            if (!string.IsNullOrEmpty(playerId))
            {
                if (gameWinnersDictionary.ContainsKey(playerId))
                {
                    gameWinnersDictionary[playerId] = gameWinnersDictionary[playerId] + 1;
                }
                else
                {
                    gameWinnersDictionary[playerId] = 1;
                }
            }
        }

        return gameWinnersDictionary;
    }

    private string BuildMoreWinners(Dictionary<string, int> gameWinnersDictionary)
    {
        List<string> names = new List<string>(gameWinnersDictionary.Keys);
        string playersText = "";
        int i = 0;
        foreach (string playerId in names)
        {
            if (i > 0)
            {
                playersText += "\n\n";
            }

            i++;
            string playerName = InfoController.Instance.GetPlayerName(playerId);
            if (gameWinnersDictionary[playerId] > 1)
            {
                playersText = playersText + playerName + " x" + gameWinnersDictionary[playerId];
            }
            else
            {
                playersText += playerName;
            }
        }

        return playersText;
    }
}
