/*
 * Shows live statistics for a bingo room in the admin view by handling IRoomReceiver callbacks.
 * OnGameState displays the state and calls Init whenever a Waiting or WaitingNextGame state
 * arrives; Init resets the ball counter and counts the games started. OnBallCallOut shows how many
 * balls have been called and the last one. OnGameInfo routes each message by its type to player
 * and card counts with coin rewards, to the countdown with Ready and Go markers, or to the
 * balls-left counters. The chat, ranking and card callbacks do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP.JSON;
using BestHTTP.SocketIO;
using UnityEngine;
using UnityEngine.UI;

public class GameInfoAdmin : MonoBehaviour, IRoomReceiver
{
    public Text m_NumCardsText;
    public Text m_NumPlayersText;
    public Text m_Seconds2StartText;
    public GameObject m_Ready;
    public GameObject m_Go;
    public Text m_BallsLeftText;
    public Text m_BallsLeftJackpotText;
    public Text m_BallsCalledText;
    public Text m_LastBallCalledText;
    public Text m_GameStateText;
    public Text m_JackpotReward;
    public Text m_BingoReward;
    public Text m_DoubleReward;
    public Text m_LineReward;
    public Text m_GamesStarted;
    public Text m_AverageCards;
    public Text m_Id;

    private int nBallsCalled = 0;
    private int lastCalled = 0;
    private BingoType bingoType = BingoType.silver;
    private int gamesStarted = 0;

    public void OnRoomProperties(RoomProperties _RoomProperties)
    {
        bingoType = _RoomProperties.type;
        m_Id.text = PlayerController.Instance.GetPlayerId();
    }

    public void OnGameState(GameState gameState, string userId)
    {
        m_GameStateText.text = gameState.ToString();
        if (gameState == GameState.Waiting || gameState == GameState.WaitingNextGame)
        {
            Init();
        }
    }

    public void OnBallCallOut(IList<int> numbers)
    {
        // Called balls are ignored while this object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            // Each pass overwrites both texts, so only the total count and the last number remain:
            // for [7, 22, 41] the texts show 3 and 41. With an empty list, nothing changes.
            for (int i = nBallsCalled; i < numbers.Count; i++)
            {
                int ball = numbers[i];
                m_BallsCalledText.text = numbers.Count.ToString();
                m_LastBallCalledText.text = ball.ToString();
            }

        }
    }

    public void OnUpdateAllCards()
    {
    }

    public void OnUpdateCard(int numcard)
    {
    }

    public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
    {
        // Updated on every game info message, whatever its type: 12 cards bought over 4 purchases
        // shows "3".
        m_AverageCards.text = ((float)MultiplayerController.Instance.CardsBuyed / (float)MultiplayerController.Instance.CardsBuys).ToString();
        switch (m_CurrentGameInfo.type)
        {
            case CurrentGameInfoType.PlayersCards:
                m_NumPlayersText.text = m_CurrentGameInfo.numPlayers.ToString();
                m_NumCardsText.text = m_CurrentGameInfo.numCards.ToString();

                // All four GameCallType keys must be in the dictionary; a missing key throws
                // KeyNotFoundException.
                Dictionary<GameCallType, int> rewards = RoomController.Instance.GetCoinsRewards();
                m_JackpotReward.text = rewards[GameCallType.Jackpot].ToString();
                m_BingoReward.text = rewards[GameCallType.Bingo].ToString();
                m_DoubleReward.text = rewards[GameCallType.DoubleLine].ToString();
                m_LineReward.text = rewards[GameCallType.Line].ToString();
                break;
            case CurrentGameInfoType.SecondsLeft:
                // Counting down 3, 2, 1, 0 hides both markers at 3 and 2, shows Ready at 1, then
                // shows Go and hides Ready at 0.
                if (m_CurrentGameInfo.num == 1)
                {
                    m_Ready.SetActive(true);
                }
                else if (m_CurrentGameInfo.num == 0)
                {
                    m_Go.SetActive(true);
                    m_Ready.SetActive(false);
                }
                else
                {
                    m_Go.SetActive(false);
                    m_Ready.SetActive(false);
                }
                m_Seconds2StartText.text = m_CurrentGameInfo.num.ToString();
                break;
            case CurrentGameInfoType.BallsLeft:
                m_BallsLeftText.text = m_CurrentGameInfo.num.ToString();
                break;
            case CurrentGameInfoType.BallsLeftJackpot:
                m_BallsLeftJackpotText.text = m_CurrentGameInfo.num.ToString();
                break;
        }
    }

    public void OnGameChatMessage(ChatMessage message, string senderId)
    {
    }

    public void OnRanking(Dictionary<string, int> ranking)
    {
    }

    /// <summary>
    /// Every Waiting or WaitingNextGame state counts as a game start, so two Waiting states in a
    /// row add 2.
    /// </summary>
    public void Init()
    {
        nBallsCalled = 0;
        gamesStarted++;
        m_GamesStarted.text = gamesStarted.ToString();
    }

}
