/*
 * Collects the game's deal tables, reward lists and ad settings in one Info-derived record that
 * has no logic of its own.
 */
using System;

	public class EconomyInfo : Info<EconomyInfo> {
		public Deal[]				coinDeals;
		public Deal[]				ticketDeals;
		public Deal[]				energyDeals;
		public Deal[]				keyDeals;
		public TimeDeal[]			TimeDeals;
		public DailyReward[]		DailyRewards;
		public ShowAds				ShowAds;
		public LeaderboardReward[]	LeaderboardRewards;
		public bool					autoWeekendDeals;
	}
