/*
 * Drives the in-game status panel from room callbacks. OnGameInfo swaps between four indicator
 * groups: players and cards, the start countdown, balls left, and balls left for the jackpot.
 * Before showing one group it calls ClearAll, so only one group is visible after each message.
 * OnGameState stores the latest state in m_gameState. The jackpot branch reads that state to
 * decide whether the play-now button stays visible and which object holds UI selection. The
 * remaining receiver callbacks are empty.
 */
using UnityEngine;

using System.Collections.Generic;

public class GameInfoGUI : MonoBehaviour, IRoomReceiver
{
    public GameObject m_NumPlayers;
    public UnityEngine.UI.Text m_NumCardsText;
    public GameObject m_NumCards;
    public UnityEngine.UI.Text m_NumPlayersText;
    
    public GameObject m_Seconds2Start;
    public UnityEngine.UI.Text m_Seconds2StartText;
  
    public GameObject m_Ready;
    public GameObject m_Go;

    public GameObject m_BallsLeft;
    public UnityEngine.UI.Text m_BallsLeftText;

    public GameObject m_BallsLeftJackpot;
    public UnityEngine.UI.Text m_BallsLeftJackpotText;

    /// <summary>
    /// When set, the next SecondsLeft message deactivates this whole panel.
    /// </summary>
    public bool m_IsWaintingnextGame = false;

    public GameObject m_PlayNowButton;
    /// <summary>
    /// Object that gets UI selection whenever the play-now button is hidden or stays hidden.
    /// </summary>
    public GameObject m_SelectedOnBuy2Late;

    /// <summary>
    /// Last state received by OnGameState, read later by the BallsLeftJackpot branch.
    /// </summary>
    public GameState m_gameState;

    public void OnGameInfo(CurrentGameInfo m_CurrentGameInfo)
    {
        // Unity makes a destroyed component compare equal to null, so a callback arriving after
        // destruction returns here before it touches any fields.
        if (this == null) { return; }
        switch (m_CurrentGameInfo.type)
        {
            case CurrentGameInfoType.PlayersCards:

                ClearAll();

                m_NumPlayers.SetActive(true);
                m_NumPlayersText.text = m_CurrentGameInfo.numPlayers.ToString();


                m_NumCards.SetActive(true);
                m_NumCardsText.text = m_CurrentGameInfo.numCards.ToString();

                break;

            // The panel is deactivated here, but the countdown children are still updated below,
            // so they are already correct if the panel is shown again.
            case CurrentGameInfoType.SecondsLeft:

                if (m_IsWaintingnextGame)
                {
                    gameObject.SetActive(false);
                }

                ClearAll();
                                
                // A count of 1 shows the Ready indicator and 0 shows Go, with no digits. Any other
                // count, such as 5, shows the number in m_Seconds2StartText.
                if (m_CurrentGameInfo.num == 1)
                {
                    m_Ready.SetActive(true);
                }
                else if (m_CurrentGameInfo.num == 0)
                {
                    m_Go.SetActive(true);
                }
                else
                {
                    m_Seconds2Start.SetActive(true);
                    m_Seconds2StartText.text = m_CurrentGameInfo.num.ToString();
                }

                break;

            case CurrentGameInfoType.BallsLeft:

                ClearAll();

                m_BallsLeft.SetActive(true);
                m_BallsLeftText.text = m_CurrentGameInfo.num.ToString();

                break;


            case CurrentGameInfoType.BallsLeftJackpot:

                ClearAll();

                m_BallsLeftJackpot.SetActive(true);
                m_BallsLeftJackpotText.text = m_CurrentGameInfo.num.ToString();

                // The play-now logic runs only when the button is assigned and this panel is
                // active. A visible button stays only while the state is ToLine and at least 12
                // balls remain.
                if (m_PlayNowButton != null && gameObject.activeInHierarchy)
                {
                    if (m_PlayNowButton.activeInHierarchy)
                    {
                        // For example, in ToLine with 11 balls left the button is hidden and
                        // selection moves to m_SelectedOnBuy2Late. With 12 or more the button
                        // keeps or regains selection.
                        if (m_gameState != GameState.ToLine || m_CurrentGameInfo.num < 12)
                        {
                            m_PlayNowButton.SetActive(false);

                            UtilsBingo.SelectIfNotActiveSelected(m_SelectedOnBuy2Late);
                        }
                        else
                        {
                            UtilsBingo.SelectIfNotActiveSelected(m_PlayNowButton);
                        }
                    }
                    else
                    {
                        // A hidden button is shown again only under the same rule, e.g. ToLine
                        // with 15 balls left. It is then selected directly.
                        if (m_gameState == GameState.ToLine && m_CurrentGameInfo.num >= 12)
                        {
                            m_PlayNowButton.SetActive(true);
                            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_PlayNowButton);
                        }
                        else
                        {
                            UtilsBingo.SelectIfNotActiveSelected(m_SelectedOnBuy2Late);
                        }
                    }

                }


                break;
        }
    }

    public void OnRoomProperties(RoomProperties _RoomProperties)
    {
        
    }

    public void OnGameState(GameState gameState, string userId)
    {
        m_gameState = gameState;

        // Reaching the Line state hides a visible play-now button at once, without waiting for the
        // next ball count.
        if (m_PlayNowButton &&  m_PlayNowButton.activeInHierarchy && m_gameState == GameState.Line)
        {
            m_PlayNowButton.SetActive(false);

            UtilsBingo.SelectIfNotActiveSelected(m_SelectedOnBuy2Late);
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

    /// <summary>
    /// Hides all seven indicator groups. The play-now button is not touched, so its visibility
    /// carries over between messages.
    /// </summary>
    private void ClearAll()
    {
        m_NumPlayers.SetActive(false);
        m_NumCards.SetActive(false);
        m_Seconds2Start.SetActive(false);
        m_Ready.SetActive(false);
        m_Go.SetActive(false);
        m_BallsLeft.SetActive(false);
        m_BallsLeftJackpot.SetActive(false);
    }
}
