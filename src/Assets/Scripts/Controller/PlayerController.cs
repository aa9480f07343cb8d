/*
 * Keeps one player record in memory and exposes reads and changes for profile data, currencies,
 * XP, daily rewards, timed deals, collections, rewarded actions, chests, ads, friends and
 * consents. The Player property loads the record lazily from a binary file under the persistent
 * data path, or builds a new one from InfoController configuration. Most mutators change the
 * record, then call SavePlayer, which stamps the update time, rewrites the file and asks
 * BackendController to sync; many also report the same change to BackendController. SanePlayer
 * repairs and migrates a loaded record against the current configuration, and period statistics
 * reset on a schedule derived from server time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Unity singleton for the player's data, reached through the Instance accessor of the Singleton
/// base.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    /// <summary>
    /// Being protected, the constructor stops outside code from building extra controllers with
    /// new.
    /// </summary>
    protected PlayerController() { }

    /// <summary>
    /// Appended straight to Application.persistentDataPath, so the leading slash acts as the path
    /// separator.
    /// </summary>
    private const string PlayerFilePath = "/player.gd";

    public bool debug;
    public bool playauto;

    /// <summary>
    /// Static lock shared by every instance; it guards only the lazy load in the Player getter, and
    /// other members read and write _Player without it.
    /// </summary>
    private static object _lockPlayer = new object();
    
    /// <summary>
    /// Stays null until the first Player access, SetAdmin or ResetPlayer; members further down that
    /// use _Player directly rely on one of these having run first.
    /// </summary>
    private Player _Player;
    public Player Player
    {
    	get 
    	{
    		// Holding the lock means two threads that both find _Player null cannot each load or
    		// create a separate record.
    		lock(_lockPlayer)
    		{
	        	if(_Player == null)
	        	{
	                // LoadPlayer leaves _Player null when in admin mode, when the file is missing,
	                // or when it cannot be read, and that drops into the creation branch.
	                LoadPlayer();
                    if (_Player == null)
                    {
                        Debug.Log("New Player");
                        // A fresh record is saved at once, so the file exists and carries an
                        // update time before anything else changes it. SanePlayer is not called
                        // from here.
                        _Player = NewPlayer();

                        SavePlayer();
                    }
	            }
	        }
	        return _Player;
    	}
    	
    }
    

    /// <summary>
    /// Kept as the opposite of the player's offlineOnly flag by SetOfflineOnly.
    /// </summary>
    public static bool online = true;
    /// <summary>
    /// When true, SavePlayer and LoadPlayer skip the file and SelectLocalOrRemotePlayer keeps the
    /// current record.
    /// </summary>
    public static bool IAmAnAdmin = false;

    /// <summary>
    /// Chooses between the backend copy and the local record; the winner stays only in memory until
    /// the next SavePlayer.
    /// </summary>
    public void SelectLocalOrRemotePlayer(Player backendPlayer)
    {
        if (IAmAnAdmin) return;
        // Either test is enough: the remote copy wins with at least as many games, or with an
        // update time no older. Example: local 10 games updated yesterday, remote 8 games updated
        // today, so remote wins on time. A null backend record keeps the local one.
        if (backendPlayer != null && (backendPlayer.totalGames >= Player.totalGames || backendPlayer.updated.CompareTo(Player.updated) >= 0))
        {
            Debug.Log("[BACKEND PLAYER] Choose remote player");
            // Local profile details override the remote copy's when they are set; a name is copied
            // only when the remote copy lacks one, while picture and birth fields overwrite any
            // non-zero or non-empty local value.
            if (!string.IsNullOrEmpty(Player.fbName)) backendPlayer.fbName = Player.fbName;
            if (!string.IsNullOrEmpty(Player.playerName) && string.IsNullOrEmpty(backendPlayer.playerName)) backendPlayer.playerName = Player.playerName;
            if (!string.IsNullOrEmpty(Player.fbPicture)) backendPlayer.fbPicture = Player.fbPicture;
            if (Player.birthDay != 0) backendPlayer.birthDay = Player.birthDay;
            if (Player.birthMonth != 0) backendPlayer.birthMonth = Player.birthMonth;
            if (Player.birthYear != 0) backendPlayer.birthYear = Player.birthYear;
            // Replaces the record without saving, so the file keeps the old data until another
            // member calls SavePlayer.
            _Player = backendPlayer;
        }
        else
        {
            Debug.Log("[BACKEND PLAYER] Choose local player");
        }
    }

    public bool HasPlayerName()
    {
        // A name counts when GetPlayerName finds either a non-blank chosen name or a non-empty
        // Facebook name.
        if (string.IsNullOrEmpty(GetPlayerName()))
        {
            return false;
        }
        return true;
    }

    public string GetPlayerName()
    {
        // Trimming means a whitespace-only chosen name falls back to the Facebook name; the
        // Facebook name itself is not trimmed.
        if (Player.playerName == null || Player.playerName.Trim().Length == 0)
        {
            if (Player.fbName != null && Player.fbName.Length > 0)
            {
                return Player.fbName;
            }
            else
            {
                return "";
            }
        }
        return Player.playerName;
    }
    
    /// <summary>
    /// Skips the save and the InfoController notice when the name is unchanged; otherwise the local
    /// file changes first, then InfoController hears of the change.
    /// </summary>
    public void SetNewPlayerName(string newName)
    {
        if (Player.playerName != null && Player.playerName.Equals(newName))
        {
            return;
        }
        Player.playerName = newName;
        SavePlayer();
        InfoController.Instance.ChangePlayerName(Player.playerId, newName);
    }

    /// <summary>
    /// Saves only if day or month differ; no range check is done, so callers must pass valid
    /// values.
    /// </summary>
    public void SetBirthday(int day, int month)
    {
        if (Player.birthDay == day && Player.birthMonth == month) return;
        Player.birthDay = day;
        Player.birthMonth = month;
        SavePlayer();
    }
    /// <summary>
    /// Saves only on change; the stored value is whatever option the caller passes.
    /// </summary>
    public void SetBirthdayYear(int option)
    {
        if (Player.birthYear == option)
        {
            return;
        }
        Player.birthYear = option;
        SavePlayer();
    }

    /// <summary>
    /// After saving, InfoController receives the new avatar together with the current Facebook
    /// picture.
    /// </summary>
    public void SetAvatar(int option)
    {
        if (Player.avatar == option)
        {
            return;
        }
        Player.avatar = option;
        SavePlayer();
        InfoController.Instance.ChangePlayerAvatar(Player.playerId, Player.avatar, Player.fbPicture);
    }

    public string GetTotalGames()
    {
        return Player.totalGames.ToString();
    }

    public string GetTotalBingos()
    {
        return Player.totalBingos.ToString();
    }

    public string GetTotalDoubleLines()
    {
        return Player.totalDoubleLines.ToString();
    }

    public string GetTotalLines()
    {
        return Player.totalLines.ToString();
    }

    /// <summary>
    /// These counters return what is stored; unlike GetPeriodCoins they do not first run the period
    /// reset.
    /// </summary>
    public int GetPeriodBingos()
    {
        return Player.periodBingos;
    }

    public int GetPeriodDoubleLines()
    {
        return Player.periodDoubleLines;
    }

    public int GetPeriodLines()
    {
        return Player.periodLines;
    }

    public string GetPlayerId()
    {
        return Player.playerId.ToString();
    }

    public int GetSelectedRoom()
    {
        return Player.selectedRoom;
    }

    /// <summary>
    /// The value is later used as an index into GameInfo.Rooms and the collectedItems rows by
    /// OpenChest and the reward members, so it must be a valid room index; it is saved without
    /// checks.
    /// </summary>
    public void SetSelectedRoom(int selectedRoom)
    {
        Player.selectedRoom = selectedRoom;
        SavePlayer();
    }

    /// <summary>
    /// Empty strings and zero numbers leave existing values alone, and the Facebook first name
    /// becomes the player name only when none is set. Nothing is saved here; the changes persist
    /// with the next SavePlayer.
    /// </summary>
    public void SetUserInfoFromFacebook(string first_name, string fbPicture, int birthDay, int birthMonth, int birthYear)
    {
        if (!string.IsNullOrEmpty(first_name))
        {
            Player.fbName = first_name;
        }
        if (!string.IsNullOrEmpty(first_name) && string.IsNullOrEmpty(Player.playerName))
        {
            Player.playerName = first_name;
        }
        if (!string.IsNullOrEmpty(fbPicture))
        {
            Player.fbPicture = fbPicture;
        }
        if (birthDay != 0)
        {
            Player.birthDay = birthDay;
        }
        if (birthMonth != 0)
        {
            Player.birthMonth = birthMonth;
        }
        if (birthYear != 0)
        {
            Player.birthYear = birthYear;
        }
    }

    #region XP

    public int GetXP()
    {
        return Player.xp;
    }

    /// <summary>
    /// XP is added first and then compared with the threshold from GetLevelXP; only a total
    /// strictly above it levels up, the surplus is dropped and at most one level is gained per
    /// call. Example: threshold 100, xp 90, add 15 gives 105, so level +1 and xp 0; add 10 gives
    /// 100 and no level.
    /// </summary>
    public void AddXP(int xp, bool savePlayer)
    {
        Player.xp += xp;
        if (Player.xp > GetLevelXP())
        {
            Player.xp = 0;
            Player.level++;
            NotificationsController.Instance.NotifiqueNewLevel(Player.level);
            InfoController.Instance.ChangePlayerLevel(Player.playerId, Player.level);
            BingoAnalytics.TrackEventAchievedLevel(Player.level);
            SocialController.AchieveLevel(Player.level);
        }
        // CollectGameReward passes false so that all of a game's changes go out in its single
        // save.
        if (savePlayer) SavePlayer();
    }

    /// <summary>
    /// Returns the xp value of the next level's entry; once the player is at or past the last
    /// entry, the last entry's xp is used for every further level. Example: 10 entries, level 8
    /// uses Levels[9], and level 9 also uses Levels[9].
    /// </summary>
    public int GetLevelXP()
    {
        if (Player.level + 1 < InfoController.Instance.GameInfo.Levels.Length)
        {
            Debug.Log("GetLevelXP "+Player.level + " "+InfoController.Instance.GameInfo.Levels[Player.level + 1].xp);
            return InfoController.Instance.GameInfo.Levels[Player.level + 1].xp;
        }
        Debug.Log("GetLevelXP " + Player.level + " " + InfoController.Instance.GameInfo.Levels[InfoController.Instance.GameInfo.Levels.Length - 1].xp);
        return InfoController.Instance.GameInfo.Levels[InfoController.Instance.GameInfo.Levels.Length - 1].xp;
    }

    public int GetLevel()
    {
        return Player.level;
    }

    #endregion

    #region Coins
    public bool HasCoins()
    {
        return Player.coins > 0;
    }

    public int GetCoins()
    {
        return Player.coins;
    }

    /// <summary>
    /// Runs the period reset first, then sums the player's leaderboard slots for the current room
    /// group: with R rooms and group g, indices g*R to g*R+R-1. Example: R=5, g=1 sums indices 5 to
    /// 9. Slots past the array's end are skipped, so a short array gives a partial sum.
    /// </summary>
    public int GetPeriodCoins()
    {
        ResetPeriodStatisticsIfIsTime(_Player);
        int total = 0;
        for (int i = InfoController.Instance.GetRoomGroupNum() * InfoController.Instance.GameInfo.Rooms.Length; i < (InfoController.Instance.GetRoomGroupNum() + 1) * InfoController.Instance.GameInfo.Rooms.Length; i++)
        {
            if (i < Player.roomLeaderboards.Length)
            {
                total += Player.roomLeaderboards[i];
            }
        }
        return total;
    }

    /// <summary>
    /// Uses the same group offset as GetPeriodCoins; a negative room or an index past the array
    /// returns 0. Example: R=5, group 1, room 2 reads index 7.
    /// </summary>
    public int GetPeriodCoinsRoom(int room)
    {
        if (room < 0 || room + (InfoController.Instance.GetRoomGroupNum() * InfoController.Instance.GameInfo.Rooms.Length) >= Player.roomLeaderboards.Length)
        {
            return 0;
        }
        return Player.roomLeaderboards[room + (InfoController.Instance.GetRoomGroupNum() * InfoController.Instance.GameInfo.Rooms.Length)];
    }

    /// <summary>
    /// All or nothing: with too few coins nothing changes and false is returned; otherwise the
    /// local save comes before the backend subtraction.
    /// </summary>
    public bool SpendCoins(int coins)
    {
        if (Player.coins >= coins)
        {
            Player.coins -= coins;
            SavePlayer();
            BackendController.SubtractCoins(coins);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grants the first coin deal whose product id matches and returns false, with nothing granted,
    /// when none does.
    /// </summary>
    public bool BuyCoins(string productId, string isoCurrencyCode, decimal localizedPrice)
    {
        foreach (Deal deal in InfoController.Instance.EconomyInfo.coinDeals)
        {
            if (deal.productid.Equals(productId))
            {
                Player.coins += deal.total;

                // A missing currency code falls back to USD, and a price of zero or less falls
                // back to the deal's configured amount.
                string _isoCurrencyCode = isoCurrencyCode;
                if (string.IsNullOrEmpty(_isoCurrencyCode))
                {
                    _isoCurrencyCode = "USD";
                }
                float _Amount = (float)localizedPrice;
                if (_Amount <= 0)
                {
                    _Amount = deal.amount;
                }
                Player.currency = _isoCurrencyCode;
                // amount keeps a running total of every purchase, and isPayer feeds the ad checks
                // in ShowAds and ShowAdsOnTicketsPopup.
                Player.amount += _Amount;
                Player.isPayer = true;
                // The forced save asks BackendController to update even when it otherwise might
                // not.
                SavePlayer(true);

                BackendController.AddCoins(deal.total);
                // The backend receives the converted running total, not this purchase's price
                // alone.
                BackendController.UpdateUserStatisticsPagadors(UtilsBingo.ToLowestDenomination(_isoCurrencyCode, (decimal)Player.amount));
                BingoAnalytics.TrackEventCoinsPurchase(productId, deal.total, _isoCurrencyCode, (decimal)_Amount);
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Tickets
    public bool HasTickets()
    {
        return Player.tickets > 0;
    }

    public int GetTickets()
    {
        return Player.tickets;
    }

    public bool SpendTickets(int tickets)
    {
        if (Player.tickets >= tickets)
        {
            Player.tickets -= tickets;
            SavePlayer();
            BackendController.SubtractTickets(tickets);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same flow as BuyCoins; the onetime flag picks onetimeamount as the fallback price and marks
    /// oneTimeDeal once bought.
    /// </summary>
    public bool BuyTickets(string productId, string isoCurrencyCode, decimal localizedPrice, bool onetime)
    {
        foreach (Deal deal in InfoController.Instance.EconomyInfo.ticketDeals)
        {
            if (deal.productid.Equals(productId))
            {
                Player.tickets += deal.total;
                string _isoCurrencyCode = isoCurrencyCode;
                if (string.IsNullOrEmpty(_isoCurrencyCode))
                {
                    _isoCurrencyCode = "USD";
                }
                float _Amount = (float)localizedPrice;
                if (_Amount <= 0)
                {
                    if (onetime)
                    {
                        _Amount = deal.onetimeamount;
                    }
                    else
                    {
                        _Amount = deal.amount;
                    }
                }
                Player.currency = _isoCurrencyCode;
                Player.amount += (float)_Amount;
                Player.isPayer = true;
                if (onetime)
                {
                    Player.oneTimeDeal = true;
                }
                SavePlayer(true);

                BackendController.AddTickets(deal.total);
                BackendController.UpdateUserStatisticsPagadors(UtilsBingo.ToLowestDenomination(_isoCurrencyCode, (decimal)Player.amount));
                BingoAnalytics.TrackEventTicketsPurchase(productId, deal.total, _isoCurrencyCode, (decimal)_Amount);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The popup reward and the regular reward are separate config values; the matching one is
    /// added locally and the same figure goes to the backend, and every call counts one more
    /// rewarded video.
    /// </summary>
    public void PayRewardedVideo(bool isRewardOnTicketsPopup)
    {
        if (isRewardOnTicketsPopup)
        {
            this.Player.tickets += InfoController.Instance.EconomyInfo.ShowAds.rewardTickets;
        }
        else
        {
            this.Player.tickets += InfoController.Instance.EconomyInfo.ShowAds.reward;
        }
        this.Player.rewardedVideos += 1;
        SavePlayer();
        BackendController.AddTickets(isRewardOnTicketsPopup ? InfoController.Instance.EconomyInfo.ShowAds.rewardTickets : InfoController.Instance.EconomyInfo.ShowAds.reward);
    }

    /// <summary>
    /// Gives back tickets and energy with no checks, both locally and on the backend.
    /// </summary>
    public void ReturnSpendedForError(int tickets, int energy)
    {
        this.Player.tickets += tickets;
        this.Player.energy += energy;
        SavePlayer();
        BackendController.AddTickets(tickets);
        BackendController.AddEnergy(energy);
    }
    #endregion

    #region Energy

    public bool HasEnergy()
    {
        return Player.energy > 0;
    }

    public int GetEnergy()
    {
        return Player.energy;
    }

    /// <summary>
    /// Spends what is available and returns the amount actually taken. Example: energy 3, request
    /// 5, so energy becomes 0 and 3 is returned and subtracted on the backend. A save and a backend
    /// call happen even when nothing was taken.
    /// </summary>
    public int SpendEnergy(int energy)
    {
        int res = energy;
        if (Player.energy >= energy)
        {
            Player.energy -= energy;
        }
        else
        {
            res = Player.energy;
            Player.energy = 0;
        }
        SavePlayer();
        BackendController.SubtractEnergy(res);
        return res;
    }

    /// <summary>
    /// The argument is an index into energyDeals, so it must be in range; with too few coins
    /// nothing changes and false is returned.
    /// </summary>
    public bool BuyEnergy(int deal)
    {
        if (Player.coins >= InfoController.Instance.EconomyInfo.energyDeals[deal].coins)
        {
            Player.coins -= InfoController.Instance.EconomyInfo.energyDeals[deal].coins;
            Player.energy += InfoController.Instance.EconomyInfo.energyDeals[deal].number;
            SavePlayer();
            BackendController.SubtractCoins(InfoController.Instance.EconomyInfo.energyDeals[deal].coins);
            BackendController.AddEnergy(InfoController.Instance.EconomyInfo.energyDeals[deal].number);
            BingoAnalytics.TrackEventEnergyPurchase(InfoController.Instance.EconomyInfo.energyDeals[deal].productid, InfoController.Instance.EconomyInfo.energyDeals[deal].coins, InfoController.Instance.EconomyInfo.energyDeals[deal].number);
            return true;
        }
        return false;
    }
    #endregion

    #region keys

    public bool HasKeys()
    {
        return Player.keys > 0;
    }

    public int GetKeys()
    {
        return Player.keys;
    }

    public bool SpendKey()
    {
        return SpendKeys(1);
    }
    /// <summary>
    /// Only the in-memory count changes here, with no save or backend call; the new value reaches
    /// the file and backend with the next SavePlayer from another member.
    /// </summary>
    public bool SpendKeys(int keys)
    {
        if (Player.keys >= keys)
        {
            Player.keys -= keys;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirrors BuyEnergy with keyDeals: coins are taken and keys added only when the player can pay
    /// the full price.
    /// </summary>
    public bool BuyKeys(int deal)
    {
        if (Player.coins >= InfoController.Instance.EconomyInfo.keyDeals[deal].coins)
        {
            Player.coins -= InfoController.Instance.EconomyInfo.keyDeals[deal].coins;
            Player.keys += InfoController.Instance.EconomyInfo.keyDeals[deal].number;
            SavePlayer();
            BackendController.SubtractCoins(InfoController.Instance.EconomyInfo.keyDeals[deal].coins);
            BackendController.AddKeys(InfoController.Instance.EconomyInfo.keyDeals[deal].number);
            BingoAnalytics.TrackEventKeysPurchase(InfoController.Instance.EconomyInfo.keyDeals[deal].productid, InfoController.Instance.EconomyInfo.keyDeals[deal].coins, InfoController.Instance.EconomyInfo.keyDeals[deal].number);
            return true;
        }
        return false;
    }


    #endregion

    #region Reward
    /// <summary>
    /// Returns null once the reward cooldown has passed, meaning the reward can be taken, else the
    /// remaining time as text.
    /// </summary>
    public string GetRewardTimeLeft()
    {
        if (Player.rewardLeftTime.CompareTo(BackendController.GetServerTime()) > 0)
        {
            return FormatTime(Player.rewardLeftTime.Subtract(BackendController.GetServerTime()));
        }
        return null;
    }

    /// <summary>
    /// No cooldown check is made here. Coins come from today's DailyRewards entry plus collection
    /// bonuses; tickets add the collection bonus and the reward for the current leaderboard
    /// position.
    /// </summary>
    public void GetDailyReward()
    {
        int coinsReward = 0;
        coinsReward += InfoController.Instance.EconomyInfo.DailyRewards[Player.rewardDaysCollected].coins;
        coinsReward += GetCoinsCollectionsBonus();
        Player.coins += (coinsReward);
        int ticketsReward = 0;
        ticketsReward += InfoController.Instance.EconomyInfo.DailyRewards[Player.rewardDaysCollected].tickets;
        ticketsReward += GetTicketsCollectionsBonus();
        ticketsReward += InfoController.Instance.GetLeaderboardReward(BackendController.leaderboardPosition);
        Player.tickets += (ticketsReward);
        // The day index is clamped to the last entry, so the final reward repeats. Example: 7
        // entries, index 6 becomes 7 and is clamped back to 6.
        Player.rewardDaysCollected += 1;
        if (Player.rewardDaysCollected >= InfoController.Instance.EconomyInfo.DailyRewards.Length)
        {
            Player.rewardDaysCollected = (InfoController.Instance.EconomyInfo.DailyRewards.Length - 1);
        }
        // The next cooldown is the time of the entry just advanced to, not the entry that was
        // collected.
        double timeInSeconds = InfoController.Instance.EconomyInfo.DailyRewards[Player.rewardDaysCollected].time;
        Player.rewardLeftTime = BackendController.GetServerTime().AddSeconds(timeInSeconds);
        Player.rewardLastCollectedTime = BackendController.GetServerTime();

        SavePlayer();
        BackendController.AddCoins(coinsReward);
        BackendController.AddTickets(ticketsReward);

        BingoNotifications.SendDaylyRewardNotification(timeInSeconds);
    }
    /// <summary>
    /// The streak stays alive until one day after the cooldown ends; SanePlayer resets
    /// rewardDaysCollected to 0 after that, and "0s" is returned once the window has closed.
    /// </summary>
    public string GetResetTimeLeft()
    {
        DateTime LimitateTime = Player.rewardLeftTime.AddDays(1);
        if (LimitateTime.CompareTo(BackendController.GetServerTime()) > 0)
        {
            return FormatTime(LimitateTime.Subtract(BackendController.GetServerTime()));
        }
        return "0s";
    }
    #endregion

    #region DealTime
    /// <summary>
    /// Works only while no deal is active; a TimeDeals entry whose day and month match today's
    /// server date wins first, is stored with its expiry and saved.
    /// </summary>
    public void CheckForNewTimeDeal()
    {
        if (GetCurrentTimeDeal() == null)
        {
            int todayDay = (BackendController.GetServerTime()).Day;
            int todayMonth = (BackendController.GetServerTime()).Month;
            for (int i = 0; i < InfoController.Instance.EconomyInfo.TimeDeals.Length; i++)
            {
                TimeDeal tDeal = InfoController.Instance.EconomyInfo.TimeDeals[i];
                if (tDeal.day == todayDay && tDeal.month == todayMonth)
                {
                    Player.limitedDeal = i;
                    Player.limitedDealExpireTime = BackendController.GetServerTime().AddSeconds(InfoController.Instance.EconomyInfo.TimeDeals[Player.limitedDeal].time);
                    SavePlayer();
                    return;
                }
            }
        }
        // Reached only when no calendar deal matched or one was already active; on Friday and
        // Saturday, with autoWeekendDeals on, entry 1 is started without a save, so it persists
        // with the next SavePlayer.
        if (GetCurrentTimeDeal() == null && InfoController.Instance.EconomyInfo.autoWeekendDeals)
        {
            DayOfWeek day = (BackendController.GetServerTime()).DayOfWeek;
            if (day.Equals(DayOfWeek.Friday) || day.Equals(DayOfWeek.Saturday))
            {
                _Player.limitedDeal = 1;
                _Player.limitedDealExpireTime = BackendController.GetServerTime().AddSeconds(InfoController.Instance.EconomyInfo.TimeDeals[_Player.limitedDeal].time);
            }
        }
    }

    /// <summary>
    /// A deal is current only while its expiry is in the future and its stored index still exists
    /// in TimeDeals.
    /// </summary>
    public TimeDeal GetCurrentTimeDeal()
    {
        if (Player.limitedDealExpireTime.CompareTo(BackendController.GetServerTime()) > 0)
        {
            if (InfoController.Instance.EconomyInfo.TimeDeals.Length <= Player.limitedDeal)
            {
                return null;
            }
            return InfoController.Instance.EconomyInfo.TimeDeals[Player.limitedDeal];
        }
        return null;
    }

    public string GetLimitedDealTimeLeft()
    {
        if (Player.limitedDealExpireTime.CompareTo(BackendController.GetServerTime()) > 0)
        {
            return FormatTime(Player.limitedDealExpireTime.Subtract(BackendController.GetServerTime()));
        }
        return null;
    }

    /// <summary>
    /// The deal is matched by product id alone, not against Player.limitedDeal; the loop does not
    /// stop at the first match, so the last matching entry is used.
    /// </summary>
    public bool BuyLimitedTimeDeal(string productId, string isoCurrencyCode, decimal localizedPrice)
    {
        TimeDeal deal = null;
        for (int i = 0; i < InfoController.Instance.EconomyInfo.TimeDeals.Length; i++)
        {
            if (InfoController.Instance.EconomyInfo.TimeDeals[i].productid.Equals(productId))
            {
                deal = InfoController.Instance.EconomyInfo.TimeDeals[i];
            }
        }
        if (deal != null)
        {
            Player.coins += deal.coins;
            Player.tickets += deal.tickets;
            Player.energy += deal.energy;
            Player.keys += deal.keys;
            // Setting the expiry to now ends the deal, so GetCurrentTimeDeal returns null
            // afterwards.
            Player.limitedDealExpireTime = BackendController.GetServerTime();

            string _isoCurrencyCode = isoCurrencyCode;
            if (string.IsNullOrEmpty(_isoCurrencyCode))
            {
                _isoCurrencyCode = "USD";
            }
            float _Amount = (float)localizedPrice;
            if (_Amount <= 0)
            {
                _Amount = deal.amount;
            }
            Player.currency = _isoCurrencyCode;
            Player.amount += (float)_Amount;
            Player.isPayer = true;

            SavePlayer(true);

            BackendController.AddCoins(deal.coins);
            BackendController.AddTickets(deal.tickets);
            BackendController.AddEnergy(deal.energy);
            BackendController.AddKeys(deal.keys);
            BackendController.UpdateUserStatisticsPagadors(UtilsBingo.ToLowestDenomination(_isoCurrencyCode, (decimal)Player.amount));

            BingoAnalytics.TrackEventLimitedTimeDealPurchase(productId, deal.coins, deal.tickets, deal.energy, deal.keys, _isoCurrencyCode, (decimal)_Amount);

            return true;
        }
        return false;
    }
    #endregion

    #region Collections

    /// <summary>
    /// Rows are rooms and columns are items; an index outside the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public bool IsCollectedItem(int room, int i)
    {
        return Player.collectedItems[room, i];
    }

    /// <summary>
    /// A room is complete only when every item column in its row is set.
    /// </summary>
    public bool IsCollectionCompleted(int room)
    {
        for (int i = 0; i < Player.collectedItems.GetLength(1); i++)
        {
            if (!Player.collectedItems[room, i])
            {
                return false;
            }
        }
        return true;
    }

    public int GetNumCollectionsCompleted()
    {
        int total = 0;
        for (int i = 0; i < Player.collectedItems.GetLength(0); i++)
        {
            if (IsCollectionCompleted(i))
            {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// Adds each completed room's dailyRewardCoins; GetDailyReward uses this sum as its bonus.
    /// </summary>
    public int GetCoinsCollectionsBonus()
    {
        int total = 0;
        for (int i = 0; i < Player.collectedItems.GetLength(0); i++)
        {
            if (IsCollectionCompleted(i))
            {
                total += InfoController.Instance.GameInfo.Rooms[i].dailyRewardCoins;
            }
        }
        return total;
    }

    public int GetTicketsCollectionsBonus()
    {
        int total = 0;
        for (int i = 0; i < Player.collectedItems.GetLength(0); i++)
        {
            if (IsCollectionCompleted(i))
            {
                total += InfoController.Instance.GameInfo.Rooms[i].dailyRewardTickets;
            }
        }
        return total;
    }

    #endregion

    #region Rewarded Actions

    public ActionState GetRewardedAction(string code)
    {
        return Player.rewardedActions[code];
    }

    /// <summary>
    /// Moves an action to Done, making it visible to AnyActionDone until it is collected.
    /// </summary>
    public void SetActionDone(string code)
    {
        Player.rewardedActions[code] = ActionState.Done;
        SavePlayer();
    }

    /// <summary>
    /// Sets the state to Collected and credits the rewards without checking the previous state; the
    /// backend is only called for positive amounts.
    /// </summary>
    public void CollectActionReward(string code, int coins, int tickets)
    {
        Player.rewardedActions[code] = ActionState.Collected;
        Player.coins += coins;
        Player.tickets += tickets;
        SavePlayer();
        if (coins > 0)
        {
            BackendController.AddCoins(coins);
        }
        if (tickets > 0)
        {
            BackendController.AddTickets(tickets);
        }
    }

    public bool AnyActionDone()
    {
        foreach (string key in Player.rewardedActions.Keys)
        {
            if (Player.rewardedActions[key] == ActionState.Done)
            {
                return true;
            }
        }
        return false;
    }

    #endregion



    #region chests

    /// <summary>
    /// One roll decides between an uncollected item from the selected room and resources. An item
    /// is picked uniformly from the missing ones; when the roll fails or the room is complete,
    /// resources are drawn instead.
    /// </summary>
    public ChestReward OpenChest()
    {
        System.Random rnd = new System.Random();
        ChestReward res = new ChestReward();

        int selectedRoom = Player.selectedRoom;
        if (UnityEngine.Random.value <= InfoController.Instance.GameInfo.Rooms[selectedRoom].pFindItem)
        {
            List<int> availableItems = new List<int>();
            for (int i = 0; i < Player.collectedItems.GetLength(1); i++)
            {
                if (!Player.collectedItems[selectedRoom, i])
                {
                    availableItems.Add(i);
                }
            }
            if (availableItems.Count > 0)
            {
                int item = availableItems[rnd.Next(availableItems.Count)];
                availableItems.Remove(item);
                Player.collectedItems[selectedRoom, item] = true;
                res.item = item;
            }
        }
        // The -1 check marks that no item was awarded, so resources are given only in that case.
        if (res.item == -1)
        {
            // Next has an exclusive upper bound, hence the +1. Example: maximum 50 gives Next(1,
            // 51), a value from 1 to 50.
            res.coins += rnd.Next(1, InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestCoinsReward + 1);
            // Tickets, energy and keys each need a positive maximum and their own probability
            // roll, made with UnityEngine.Random, while amounts come from System.Random.
            if (InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestTicketsReward > 0 && UnityEngine.Random.value <= InfoController.Instance.GameInfo.Rooms[selectedRoom].probChestTicketsReward)
            {
                res.tickets += rnd.Next(1, InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestTicketsReward + 1);
            }
            if (InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestEnergyReward > 0 && UnityEngine.Random.value <= InfoController.Instance.GameInfo.Rooms[selectedRoom].probChestEnergyReward)
            {
                res.energy += rnd.Next(1, InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestEnergyReward + 1);
            }
            if (InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestKeysReward > 0 && UnityEngine.Random.value <= InfoController.Instance.GameInfo.Rooms[selectedRoom].probChestKeysReward)
            {
                res.keys += rnd.Next(1, InfoController.Instance.GameInfo.Rooms[selectedRoom].maxChestKeysReward + 1);
            }

            Player.coins += (res.coins);
            // In public games the chest coins also count toward the player's leaderboard slot for
            // the selected room within the current group.
            if (RoomController.Instance.PublicGame)
            {
                Player.roomLeaderboards[Player.selectedRoom + (InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroupNum())] += res.coins;
            }
            Player.tickets += res.tickets;
            Player.energy += res.energy;
            Player.keys += res.keys;
        }
        return res;
    }

    public void OpenChestEnd()
    {
        SavePlayer();
    }
    #endregion

    #region collectRewards
    /// <summary>
    /// Applies one finished game's result. AddXP does not save, so the single save at the end
    /// covers XP, currencies and statistics.
    /// </summary>
    public void CollectGameReward()
    {
        GameResult gameResult = RoomController.Instance.GetGameResult();
        AddXP(gameResult.xp, false);
        Player.coins += (gameResult.coins);
        if (RoomController.Instance.PublicGame)
        {
            Player.roomLeaderboards[Player.selectedRoom + (InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroupNum())] += gameResult.coins;
        }
        Player.tickets += gameResult.tickets;
        Player.keys += gameResult.keys;
        Player.energy += gameResult.energy;
        if (gameResult.line)
        {
            Player.totalLines++;
            Player.periodLines++;
        }
        if (gameResult.doubleline)
        {
            Player.totalDoubleLines++;
            Player.periodDoubleLines++;
        }
        if (gameResult.bingo)
        {
            Player.totalBingos++;
            Player.periodBingos++;
        }
        Player.totalGames++;
        SavePlayer();
        // Only public games pass coins to the backend, together with the room; tickets are always
        // reported.
        if (RoomController.Instance.PublicGame)
        {
            BackendController.AddCoins(gameResult.coins, Player.selectedRoom);
        }
        BackendController.AddTickets(gameResult.tickets);
    }

    /// <summary>
    /// The ticket amount comes from InfoController for the player's current level.
    /// </summary>
    public void CollectNewLevelReward()
    {
        int tickets = InfoController.Instance.GetLevelReward(Player.level);
        Player.tickets += (tickets);
        SavePlayer();
        BackendController.AddTickets(tickets);
    }
    #endregion

    #region reset
    /// <summary>
    /// Builds a new record with a new guest id, then replaces starting values with the ResetPlayer
    /// configuration; statistics and leaderboard slots start from these values too.
    /// </summary>
    public void ResetPlayer()
    {
        _Player = NewPlayer();

        _Player.level = InfoController.Instance.GameInfo.ResetPlayer.level;
        _Player.xp = InfoController.Instance.GameInfo.ResetPlayer.xp;
        _Player.coins = InfoController.Instance.GameInfo.ResetPlayer.coins;
        _Player.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
        _Player.tickets = InfoController.Instance.GameInfo.ResetPlayer.tickets;
        _Player.energy = InfoController.Instance.GameInfo.ResetPlayer.energy;
        _Player.keys = InfoController.Instance.GameInfo.ResetPlayer.keys;
        _Player.totalBingos = InfoController.Instance.GameInfo.ResetPlayer.bingos;
        _Player.totalDoubleLines = InfoController.Instance.GameInfo.ResetPlayer.doubles;
        _Player.totalLines = InfoController.Instance.GameInfo.ResetPlayer.lines;

        SavePlayer();

        // Registers the new id with InfoController so the old one is no longer tied to this
        // device's record.
        InfoController.Instance.RegisterPlayer(_Player.playerId, GetPlayerName(), _Player.level, _Player.avatar);
    }
    #endregion

    #region appRate
    /// <summary>
    /// Never asks on TV. Asks only when the app is not yet rated, games and launches reach the
    /// configured minimum and enough seconds have passed since the last ask. Example: time2AskAgain
    /// 86400 and the last ask 20 hours ago gives 72000, so false.
    /// </summary>
    public bool AskForRateApp()
    {
        if (UtilsBingo.IsTV()) return false;
        int time2AskAgain = (int)((BackendController.GetServerTime()).Subtract(Player.appRateLastAskedTime).TotalSeconds);
        if (Player.appRated == AppRated.NotYet && Player.totalGames >= InfoController.Instance.GameInfo.RateApp.games && Player.timesPlayed >= InfoController.Instance.GameInfo.RateApp.timesPlayed && time2AskAgain >= InfoController.Instance.GameInfo.RateApp.time2AskAgain)
        {
            // The ask time is stamped in memory only; it persists with the next SavePlayer.
            Player.appRateLastAskedTime = BackendController.GetServerTime();
            Debug.Log("AskForRateApp true");
            return true;
        }
        Debug.Log("AskForRateApp false");
        return false;
    }
    #endregion

    #region ads
    public bool ShowAds()
    {
        int showAdsTime = (int)((BackendController.GetServerTime()).Subtract(Player.adsLastShowTime).TotalSeconds);
        // Because && binds tighter than ||, this reads "payers allowed, or the player is not a
        // payer": payers see ads only when the config allows them.
        if (InfoController.Instance.EconomyInfo.ShowAds.payers || !InfoController.Instance.EconomyInfo.ShowAds.payers && !Player.isPayer)
        {
            // Example: games 5, timesPlayed 2, time2ShowAgain 300; a player with 6 games, 3
            // launches and last ad 400 s ago sees one.
            if (Player.totalGames >= InfoController.Instance.EconomyInfo.ShowAds.games && Player.timesPlayed >= InfoController.Instance.EconomyInfo.ShowAds.timesPlayed && showAdsTime >= InfoController.Instance.EconomyInfo.ShowAds.time2ShowAgain)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same payer, game and launch gates as ShowAds, with the popup flag on top and no
    /// cooldown.
    /// </summary>
    public bool ShowAdsOnTicketsPopup()
    {
        if (InfoController.Instance.EconomyInfo.ShowAds.popup)
        {
            if (InfoController.Instance.EconomyInfo.ShowAds.payers || !InfoController.Instance.EconomyInfo.ShowAds.payers && !Player.isPayer)
            {
                if (Player.totalGames >= InfoController.Instance.EconomyInfo.ShowAds.games && Player.timesPlayed >= InfoController.Instance.EconomyInfo.ShowAds.timesPlayed)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Restarts the ShowAds cooldown; not saved here.
    /// </summary>
    public void UpdateLastShowAdTime()
    {
        Player.adsLastShowTime = BackendController.GetServerTime();
    }
    #endregion

    #region friends

    /// <summary>
    /// A null list counts as empty; a friend already followed is ignored, so no duplicates are
    /// stored and no save or backend call happens.
    /// </summary>
    public void FollowFriend(string friendId)
    {
        List<string> friends = new List<string>();
        if (_Player.friendsFollowing != null)
        {
            friends = new List<string>(_Player.friendsFollowing);
        }
        if (!friends.Contains(friendId))
        {
            friends.Add(friendId);
            _Player.friendsFollowing = friends.ToArray();
            SavePlayer();
            BackendController.FollowFriend(friendId);
        }
    }

    /// <summary>
    /// Removes the friend locally, saves and tells the backend; an unknown id or a null list
    /// changes nothing.
    /// </summary>
    public void UnfollowFriend(string friendId)
    {
        if (_Player.friendsFollowing == null)
        {
            return;
        }
        List<string> friends = new List<string>(_Player.friendsFollowing);
        if (friends.Contains(friendId))
        {
            friends.Remove(friendId);
            _Player.friendsFollowing = friends.ToArray();
            SavePlayer();
            BackendController.UnfollowFriend(friendId);
        }
    }

    /// <summary>
    /// Linear search; friendId must not be null because Equals is called on it.
    /// </summary>
    public bool IsFriendFollowing(string friendId)
    {
        if (_Player.friendsFollowing == null)
        {
            return false;
        }
        for (int i = 0; i < _Player.friendsFollowing.Length; i++)
        {
            if (friendId.Equals(_Player.friendsFollowing[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Time until periodNextResetTime; it is only recomputed by ResetPeriodStatisticsIfIsTime.
    /// </summary>
    public string GetLeaderboardResetTimeLeft()
    {
        return FormatTime(_Player.periodNextResetTime.Subtract(BackendController.GetServerTime()));
    }
    #endregion
    #region internals


    /// <summary>
    /// Normal save; the backend decides whether an update is needed.
    /// </summary>
    private void SavePlayer()
    {
        SavePlayer(false);
    }
    private void SavePlayer(bool forceSave)
    {
        Debug.Log("SavePlayer");
        // This stamp is what SelectLocalOrRemotePlayer compares with the backend copy.
        _Player.updated = BackendController.GetServerTime();
        if (!IAmAnAdmin)
        {
            string destination = Application.persistentDataPath + PlayerFilePath;
            Debug.Log("SavePlayerState to " + destination);
            try
            {
                // File.Create truncates any old file, so the whole record is rewritten each time.
                // A failed write is only logged, and the backend request below still runs.
                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream file = File.Create(destination))
                {
                    bf.Serialize(file, _Player);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
        // Runs in admin mode as well; forceSave is passed through.
        BackendController.UpdatePlayerIfNedeed(forceSave);
    }

    /// <summary>
    /// Any failure leaves the result null, which makes the Player getter create a new record.
    /// </summary>
    private void LoadPlayer()
    {
        Player player = null;
        if (!IAmAnAdmin)
        {
            string destination = Application.persistentDataPath + PlayerFilePath;
            Debug.Log("LoadPlayer from " + destination);
            try
            {
                if (File.Exists(destination))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(destination, FileMode.Open);
                    // The inner try catches deserialization errors so the stream is still closed;
                    // the outer one catches failures to open the file.
                    try
                    {
                        player = (Player)bf.Deserialize(file);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        player = null;
                    }
                    file.Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                player = null;
            }
        }
        _Player = player;
    }

    /// <summary>
    /// The picture URL variant is used only when a Facebook picture is stored.
    /// </summary>
    public void RegisterPlayerInfo()
    {
        Debug.Log("[**** RegisterPlayerInfo ****] " + _Player.playerId + " " + GetPlayerName());
        if (_Player.fbPicture != null && _Player.fbPicture.Length > 0)
        {
            InfoController.Instance.RegisterPlayerURL(_Player.playerId, GetPlayerName(), _Player.level, _Player.avatar, _Player.fbPicture);
        }
        else
        {
            InfoController.Instance.RegisterPlayer(_Player.playerId, GetPlayerName(), _Player.level, _Player.avatar);
        }
    }

    /// <summary>
    /// Repairs and migrates the current record against the configuration and counts one more launch
    /// in timesPlayed; it saves nothing itself.
    /// </summary>
    public void SanePlayer()
    {
        Debug.Log("Sane Player");

        if (_Player.playerId == null || _Player.playerId.Length == 0)
        {
            _Player.playerId = GetGuestPlayerId();
        }

        if (_Player.collectedItems == null)
        {
            _Player.collectedItems = new bool[InfoController.Instance.GameInfo.Rooms.Length, 8];
            for (int i = 0; i < _Player.collectedItems.GetLength(0); i++)
            {
                for (int j = 0; j < _Player.collectedItems.GetLength(1); j++)
                {
                    _Player.collectedItems[i, j] = false;
                }
            }
        }
        // When rooms were added, rows are grown and old rows copied; the old array must have 8
        // columns, since every row is read up to index 7.
        if (_Player.collectedItems.GetLength(0) < InfoController.Instance.GameInfo.Rooms.Length)
        {
            bool[,] tempCollectedItems = _Player.collectedItems;
            _Player.collectedItems = new bool[InfoController.Instance.GameInfo.Rooms.Length, 8];
            for (int i = 0; i < tempCollectedItems.GetLength(0); i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    _Player.collectedItems[i, j] = tempCollectedItems[i, j];
                }
            }
        }
        // A default DateTime means the field was never set, so the first cooldown starts from
        // entry 0 and a notification is scheduled.
        if (_Player.rewardLeftTime.Equals(new DateTime()))
        {
            double timeInSeconds = InfoController.Instance.EconomyInfo.DailyRewards[0].time;
            _Player.rewardLeftTime = BackendController.GetServerTime().AddSeconds(timeInSeconds);
            _Player.rewardLastCollectedTime = BackendController.GetServerTime();
            BingoNotifications.SendDaylyRewardNotification(timeInSeconds);
        }
        if (_Player != null)
        {
            // The streak is lost once more than a day has passed after the cooldown ended.
            // Example: cooldown ended Monday 10:00, now Tuesday 11:00, so the count resets to 0.
            DateTime LimitateTime = _Player.rewardLeftTime.AddDays(1);
            if (LimitateTime.CompareTo(BackendController.GetServerTime()) < 0)
            {
                _Player.rewardDaysCollected = 0;
                Debug.Log("[Reward left time] check Reset 2 0 " + LimitateTime);
            }
            else
            {
                Debug.Log("[Reward left time] check OK " + LimitateTime);
            }

            // A cooldown more than two days in the future is cleared to now. Example:
            // rewardLeftTime five days ahead of server time makes the reward available
            // immediately.
            if (_Player.rewardLeftTime.AddDays(-2).CompareTo(BackendController.GetServerTime()) > 0)
            {
                _Player.rewardLeftTime = BackendController.GetServerTime();
                _Player.rewardLastCollectedTime = BackendController.GetServerTime();
            }
        }

        if (_Player.rewardedActions == null)
        {
            Debug.LogWarning("Sane rewardedActions=null");
            _Player.rewardedActions = new Dictionary<string, ActionState>();
        }
        for (int i = 0; i < InfoController.Instance.GameInfo.RewardedActions.Length; i++)
        {
            if (!_Player.rewardedActions.ContainsKey(InfoController.Instance.GameInfo.RewardedActions[i].code))
            {
                _Player.rewardedActions.Add(InfoController.Instance.GameInfo.RewardedActions[i].code, ActionState.Todo);
            }
        }

        if (_Player.currency == null)
        {
            _Player.currency = "";
        }

        _Player.timesPlayed++;
        // A deal expiry never set starts deal 0 for its configured time; otherwise
        // CheckForNewTimeDeal may start a calendar or weekend deal.
        if (_Player.limitedDealExpireTime.Equals(new DateTime()))
        {
            _Player.limitedDeal = 0;
            _Player.limitedDealExpireTime = BackendController.GetServerTime().AddSeconds(InfoController.Instance.EconomyInfo.TimeDeals[_Player.limitedDeal].time);
        }
        else
        {
            CheckForNewTimeDeal();
        }
        // Starting these timestamps at now makes the rate and ad cooldowns count from the first
        // launch.
        if (_Player.appRateLastAskedTime.Equals(new DateTime()))
        {
            _Player.appRateLastAskedTime = BackendController.GetServerTime();
        }
        if (_Player.adsLastShowTime.Equals(new DateTime()))
        {
            _Player.adsLastShowTime = BackendController.GetServerTime();
        }

        if (_Player.roomLeaderboards == null)
        {
            _Player.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
        }
        // The array is resized to rooms × groups. An old array under half the new size is placed
        // in the current group's slice; otherwise only its first R entries are kept at the start.
        // Example: R=5, 4 groups, new size 20: old length 5 goes to indices 5g..5g+4, and old
        // length 15 keeps indices 0..4.
        if (_Player.roomLeaderboards.Length != (InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length))
        {
            int[] aux = _Player.roomLeaderboards;
            _Player.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
            if (aux.Length < _Player.roomLeaderboards.Length / 2)
            {
                for (int i = 0; i < aux.Length && i < _Player.roomLeaderboards.Length; i++)
                {
                    _Player.roomLeaderboards[i + (InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroupNum())] = aux[i];
                }
            }
            else
            {
                for (int i = 0; i < aux.Length && i < InfoController.Instance.GameInfo.Rooms.Length; i++)
                {
                    _Player.roomLeaderboards[i] = aux[i];
                }
            }
        }

        if (_Player.created.Equals(new DateTime()))
        {
            _Player.created = BackendController.GetServerTime();
        }
        if (_Player.updated.Equals(new DateTime()))
        {
            _Player.updated = BackendController.GetServerTime();
        }

        RegisterPlayerInfo();
        // Runs after registration so stale period counters are cleared before they are read.
        ResetPeriodStatisticsIfIsTime(_Player);
        _Player.locale = UtilsBingo.GetLocaleInt().ToString();
    }

    public void SetLocale(int locale)
    {
        _Player.locale = locale.ToString();
        SavePlayer(true);
    }

    /// <summary>
    /// Any player whose level and xp equal the initial configuration counts as new, however many
    /// games they have played.
    /// </summary>
    public bool IsNewPlayer()
    {
        if (_Player.level == InfoController.Instance.GameInfo.InitialPlayer.level && _Player.xp == InfoController.Instance.GameInfo.InitialPlayer.xp)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Updates the static online flag to match and forces a backend update.
    /// </summary>
    public void SetOfflineOnly(bool isOfflineOnly)
    {
        _Player.offlineOnly = isOfflineOnly;
        online = !isOfflineOnly;
        SavePlayer(true);
    }

    public void ChangeAppRated(AppRated _AppRated)
    {
        _Player.appRated = _AppRated;
        SavePlayer();
    }
    /// <summary>
    /// Consent is asked while either timestamp is still DateTime.MinValue, which equals the default
    /// of an unset field.
    /// </summary>
    public bool AskForGDPRConsents()
    {
        if (_Player.gdprAdsConsentUpdated.Equals(DateTime.MinValue) || _Player.gdprAnalyticsConsentUpdated.Equals(DateTime.MinValue))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each consent is stamped only when set for the first time or changed, and one save covers
    /// both.
    /// </summary>
    public void SetGDPRConsents(bool adsConsent, bool analyticsConsent)
    {
        bool changed = false;
        if (_Player.gdprAdsConsentUpdated.Equals(DateTime.MinValue) || _Player.gdprAdsConsent != adsConsent)
        {
            _Player.gdprAdsConsent = adsConsent;
            _Player.gdprAdsConsentUpdated = BackendController.GetServerTime();
            changed = true;
        }
        if (_Player.gdprAnalyticsConsentUpdated.Equals(DateTime.MinValue) || _Player.gdprAnalyticsConsent != analyticsConsent)
        {
            _Player.gdprAnalyticsConsent = analyticsConsent;
            _Player.gdprAnalyticsConsentUpdated = BackendController.GetServerTime();
            changed = true;
        }
        if (changed)
        {
            SavePlayer();
        }
    }

    public void SetNoRepeatNumbers(bool noRepeatNumbers)
    {
        _Player.noRepeatNumbers = noRepeatNumbers;
        SavePlayer();
    }

    /// <summary>
    /// The record is created in memory only. rewardedActions must already exist on a new Player,
    /// since Add is called without a null check.
    /// </summary>
    private Player NewPlayer()
    {
        Debug.Log("NewPlayer");
        Player res = new Player();
        res.playerId = GetGuestPlayerId();
        res.playerName = "";
        res.level = InfoController.Instance.GameInfo.InitialPlayer.level;
        res.xp = InfoController.Instance.GameInfo.InitialPlayer.xp;
        res.coins = InfoController.Instance.GameInfo.InitialPlayer.coins;
        res.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
        res.tickets = InfoController.Instance.GameInfo.InitialPlayer.tickets;
        res.energy = InfoController.Instance.GameInfo.InitialPlayer.energy;
        res.keys = InfoController.Instance.GameInfo.InitialPlayer.keys;

        res.collectedItems = new bool[InfoController.Instance.GameInfo.Rooms.Length, 8];
        for (int i = 0; i < res.collectedItems.GetLength(0); i++)
        {
            for (int j = 0; j < res.collectedItems.GetLength(1); j++)
            {
                res.collectedItems[i, j] = false;
            }
        }
        for (int i = 0; i < InfoController.Instance.GameInfo.RewardedActions.Length; i++)
        {
            res.rewardedActions.Add(InfoController.Instance.GameInfo.RewardedActions[i].code, ActionState.Todo);
        }
        return res;
    }

    /// <summary>
    /// Produces "Id" plus a nine-digit number from 100000000 to 999999998; nothing here checks that
    /// it is unique.
    /// </summary>
    private string GetGuestPlayerId()
    {
        System.Random rnd = new System.Random();
        return "Id" + rnd.Next(100000000, 999999999);
    }

    
    /// <summary>
    /// Shows the largest non-zero unit plus the next two (or fewer). Example: 1d 2h 3m 4s gives "1d
    /// 2h 3m", 5m 7s gives "5m 7s", 45s gives "45s".
    /// </summary>
    private static string FormatTime(TimeSpan time)
    {
        string res = "";
        if (time.Days > 0)
        {
            res += time.Days + "d " + time.Hours + "h " + time.Minutes + "m";
        }
        else if (time.Hours > 0)
        {
            res += time.Hours + "h " + time.Minutes + "m " + time.Seconds + "s";
        }
        else if (time.Minutes > 0)
        {
            res += time.Minutes + "m " + time.Seconds + "s";
        }
        else
        {
            res += time.Seconds + "s";
        }
        return res;
    }
    /// <summary>
    /// Clears the period counters and leaderboard slots when the stored boundary lies past the
    /// newly computed one, or when server time has passed it, then stores the new boundary. Nothing
    /// happens until server time is known.
    /// </summary>
    private void ResetPeriodStatisticsIfIsTime(Player player)
    {
        if (!BackendController.IsServerTimeInit())
        {
            Debug.Log("[STATISTICS RESET] No server time init");
            return;
        }

        DateTime _nextResetTime = CalcNextResetTime();
        DateTime oldNextReset = player.periodNextResetTime;
        Debug.Log("[STATISTICS RESET] Next Reset: " + oldNextReset + " Next reset time:" + _nextResetTime);
        Debug.Log("[STATISTICS RESET] ServerTime: " + BackendController.GetServerTime());

        if (oldNextReset.CompareTo(_nextResetTime) > 0)
        {
            Debug.Log("[STATISTICS RESET] Cheater reset " + oldNextReset + ">" + _nextResetTime);
            player.periodBingos = 0;
            player.periodDoubleLines = 0;
            player.periodLines = 0;
            player.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
        }

        // Example for daily resets: stored boundary Tuesday 00:00, now Tuesday 08:00, so
        // everything is cleared and the boundary becomes Wednesday 00:00. A never-set boundary
        // also triggers this.
        if (BackendController.GetServerTime().CompareTo(oldNextReset) > 0)
        {
            Debug.Log("[STATISTICS RESET] Normal reset " + BackendController.GetServerTime() + ">" + oldNextReset);
            player.periodBingos = 0;
            player.periodDoubleLines = 0;
            player.periodLines = 0;
            player.roomLeaderboards = new int[InfoController.Instance.GameInfo.Rooms.Length * InfoController.Instance.GetRoomGroups().Length];
        }

        player.periodNextResetTime = _nextResetTime;
        Debug.Log("[STATISTICS RESET] periodNextResetTime: " + player.periodNextResetTime + " Day: " + ((int)BackendController.GetServerTime().DayOfWeek));
    }

    /// <summary>
    /// "D" gives the next midnight, "W" the next Monday midnight, and any other value the same day
    /// next month. Example: Wednesday (3) adds 5 days, Monday adds 7, Sunday adds 1; January 31
    /// moves to the last day of February.
    /// </summary>
    private DateTime CalcNextResetTime()
    {
        DateTime now = BackendController.GetServerTime();
        DateTime date = new DateTime(now.Year, now.Month, now.Day);
        if (InfoController.Instance.GameInfo.periodStatisticsReset.Equals("D"))
        {
            return date.AddDays(1);
        }
        if (InfoController.Instance.GameInfo.periodStatisticsReset.Equals("W"))
        {
            if (date.DayOfWeek == DayOfWeek.Sunday)
            {
                return date.AddDays(1);
            }
            return date.AddDays(8 - (int)date.DayOfWeek);
        }
        return date.AddMonths(1);
    }

    /// <summary>
    /// Returns today's midnight plus the configured number of days.
    /// </summary>
    private DateTime CalcNextFriendsResetTime()
    {
        DateTime now = BackendController.GetServerTime();
        DateTime date = new DateTime(now.Year, now.Month, now.Day);
        return date.AddDays(InfoController.Instance.GameInfo.friendsResetDays);
    }

    /// <summary>
    /// Sets the flag first so that saves and loads skip the file, then replaces the record with an
    /// unsaved fresh one named "Admin".
    /// </summary>
    public void SetAdmin()
    {
        IAmAnAdmin = true;
        _Player = NewPlayer();
        _Player.playerId = GetAdminPlayerId();
        _Player.playerName = "Admin";
    }

    private string GetAdminPlayerId()
    {
        System.Random rnd = new System.Random();
        return "IdAdmin" + rnd.Next(100000000, 999999999);
    }

    /// <summary>
    /// Unity calls this on focus changes; losing focus forces a backend update of the player.
    /// </summary>
    private void OnApplicationFocus(bool _focusStatus)
    {
        if (!_focusStatus)
        {
            BackendController.UpdatePlayerIfNedeed(true);
        }
    }

    /// <summary>
    /// Only the backend update is forced on quit; the file is written only by SavePlayer.
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("[PLAYER] Save Player on app quit!");
        BackendController.UpdatePlayerIfNedeed(true);
    }

    #endregion
}
