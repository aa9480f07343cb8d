/*
 * Fans room events out to IRoomReceiver components in registration order. Init builds the list
 * from the inspector-assigned GUI elements and auto player, skipping unassigned ones, and must run
 * before RegisterReceiver or any broadcast, since the list is created there. Each broadcast
 * forwards its arguments unchanged to the matching callback on every receiver;
 * BroadcastRoomProperties also keeps the properties it sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomBroadcaster : MonoBehaviour
{
	/// <summary>
	/// Serializable so Unity shows and saves these references in the inspector.
	/// </summary>
	[Serializable]
	public class ElementsBrodcastGUI
	{
		public GameGUI gameGUI;

		public GameInfoGUI gameInfoGUI;

		public GameInfoGUI gameInfoWaitingNextGameGUI;

		public SocialChatGUI socialChatGUI;

		public BingoBallsSlider bingoBallsSlider;

		public RankingGUI rankingGUI;

		public PlayerAuto playerAuto;

		public InfoRewardsGUI infoRewardsGUI;

        public GameInfoAdmin adminGameInfo;
	}

	public RoomBroadcaster.ElementsBrodcastGUI m_ElementsBrodcastGUI;
	
	/// <summary>
	/// Null until Init runs.
	/// </summary>
	private IList<IRoomReceiver> receivers;

	private RoomProperties m_RoomProperties;

	public void Init()
	{
		// A new list replaces any earlier one, so receivers registered before Init are dropped.
		this.receivers = new List<IRoomReceiver>();
		// Unassigned inspector slots are skipped; the order of these checks is the order receivers
		// are called, gameGUI first and adminGameInfo last.
		if (this.m_ElementsBrodcastGUI.gameGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.gameGUI);
		}
		if (this.m_ElementsBrodcastGUI.gameInfoGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.gameInfoGUI);
		}
		if (this.m_ElementsBrodcastGUI.gameInfoWaitingNextGameGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.gameInfoWaitingNextGameGUI);
		}
		if (this.m_ElementsBrodcastGUI.socialChatGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.socialChatGUI);
		}
		if (this.m_ElementsBrodcastGUI.bingoBallsSlider != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.bingoBallsSlider);
		}
		if (this.m_ElementsBrodcastGUI.rankingGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.rankingGUI);
		}
		if (this.m_ElementsBrodcastGUI.playerAuto != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.playerAuto);
		}
		if (this.m_ElementsBrodcastGUI.infoRewardsGUI != null) {
			this.RegisterReceiver(this.m_ElementsBrodcastGUI.infoRewardsGUI);
		}
        if (this.m_ElementsBrodcastGUI.adminGameInfo != null)
        {
            this.RegisterReceiver(this.m_ElementsBrodcastGUI.adminGameInfo);
        }
    }

	public void RegisterReceiver(IRoomReceiver receiver)
	{
		// No duplicate check: a receiver added twice gets every event twice.
		this.receivers.Add(receiver);
	}

	public void BroadcastRoomProperties(RoomProperties _RoomProperties)
	{
		this.m_RoomProperties = _RoomProperties;
		// A receiver that registers another during a callback changes the list mid-enumeration,
		// and the foreach throws.
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnRoomProperties(_RoomProperties);
		}
	}

	public void BroadcastGameState(GameState gameState, string playerId = null)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnGameState(gameState, playerId);
		}
	}

	public void BroadcastBallCallOut(IList<int> numbers)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnBallCallOut(numbers);
		}
	}

	public void BroadcastUpdateAllCards()
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnUpdateAllCards();
		}
	}

	public void BroadcastUpdateCard(int numcard)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnUpdateCard(numcard);
		}
	}

	public void BroadcastGameInfo(CurrentGameInfo m_CurrentGameInfo)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnGameInfo(m_CurrentGameInfo);
		}
	}

	/// <summary>
	/// A null senderId is what the online room uses for system and room-wide messages.
	/// </summary>
	public void BroadcastGameChatMessage(ChatMessage message, string senderId = null)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnGameChatMessage(message, senderId);
		}
	}

	public void BroadcastRanking(Dictionary<string, int> ranking)
	{
		foreach (IRoomReceiver current in this.receivers)
		{
			current.OnRanking(ranking);
		}
	}
}
