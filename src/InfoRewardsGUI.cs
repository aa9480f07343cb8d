using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InfoRewardsGUI : MonoBehaviour, IRoomReceiver
{
    public Text m_JackpotReward;
    public Text m_BingoReward;
    public Text m_DoubleReward;
    public Text m_LineReward;

    public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
    {

        if (m_CurrentGameInfo.type == CurrentGameInfoType.PlayersCards)
        {
            // The reward dictionary must contain all four call types. Otherwise the indexer throws
            // KeyNotFoundException before the remaining texts are set.
            Dictionary<GameCallType, int> rewards = Singleton<RoomController>.Instance.GetCoinsRewards();
            m_JackpotReward.text = rewards[GameCallType.Jackpot].ToString();
            m_BingoReward.text = rewards[GameCallType.Bingo].ToString();
            m_DoubleReward.text = rewards[GameCallType.DoubleLine].ToString();
            m_LineReward.text = rewards[GameCallType.Line].ToString();
        }



    }

    public void OnRoomProperties(RoomProperties _RoomProperties)
    {

    }

    public void OnGameState(GameState gameState, string userId)
    {
        // Only players holding cards lose the panel during play. A player without cards keeps
        // seeing the rewards.
        if (gameState == GameState.ToLine || gameState == GameState.ToDoubleLine ||
            gameState == GameState.ToBingo)
        {
            if (Singleton<RoomController>.Instance.HasCards())
            {
                gameObject.SetActive(false);
            }
        }

        // Reactivating here matters because the hide above leaves the panel inactive until the
        // game returns to a waiting state.
        if (gameState == GameState.Waiting || gameState == GameState.WaitingNextGame)
        {
            gameObject.SetActive(true);

            Dictionary<GameCallType, int> rewards = Singleton<RoomController>.Instance.GetCoinsRewards();
            m_JackpotReward.text = rewards[GameCallType.Jackpot].ToString();
            m_BingoReward.text = rewards[GameCallType.Bingo].ToString();
            m_DoubleReward.text = rewards[GameCallType.DoubleLine].ToString();
            m_LineReward.text = rewards[GameCallType.Line].ToString();
        }
    }

    public void OnBallCallOut(IList<int> numbers)
    {

    }

    public void OnUpdateAllCards()
    {

    }

    public void OnUpdateCard(int numcard)
    {

    }

    public void OnGameChatMessage(ChatMessage message, string senderId)
    {

    }

    public void OnRanking(Dictionary<string, int> ranking)
    {

    }



}
