/*
 * Drives the shop, deal, ad and objective screens through Run command strings and checks what the
 * player and the currency labels end up holding. Most tests start offline through StartMenu, open
 * a panel and invoke its buy or collect handler. They then advance the engine clock with
 * EngineHost.Run so the label updates land, and compare Player fields with label text. Purchases
 * are credited only after UnityPurchasing.CompletePurchases is set, so tests set it just before
 * the buys meant to succeed. OnlineShopTests repeats a coin purchase against the backend and reads
 * the stored value back through PlayFab.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Starts offline and returns the live player. With again set, it skips the tutorial, resets
    /// the engine and calls itself once with again false. The player then comes from a second start
    /// after the skip, which the limited-deal and free-tickets tests use.
    /// </summary>
    static Player StartMenu(bool again = false)
    {
        StartOffline();
        if (again)
        {
            Run("call MainMenu.onSkipTutorial");
            EngineHost.Reset();
            return StartMenu();
        }
        return PlayerController.Instance.Player;
    }

    /// <summary>
    /// Returns the deal rows under a panel in hierarchy order, which the index-based assertions
    /// below rely on.
    /// </summary>
    static DealUI[] Rows(GameObject panel)
    {
        return panel.GetComponentsInChildren<DealUI>();
    }

    [Fact]
    public void ThePanelsListTheirDealsWithTheDataFilesPrices()
    {
        StartMenu();
        EconomicGUI.CurrenciesGUI currencies = Find<EconomicGUI>().m_CurrenciesGUI;

        // Every panel is opened before its rows are read below.
        Run("call EconomicGUI.OpenPanelCoins");
        Run("call EconomicGUI.OpenPanelTickets");
        Run("call EconomicGUI.OpenPanelEnergy");
        Run("call EconomicGUI.OpenPanelKeys");

        Assert.Equal(new[] { "$0.99", "$4.99", "$9.99" }, Rows(currencies.panelCoins).Select(row => TextOf(row.m_Price)));
        Assert.Equal("12000", TextOf(Rows(currencies.panelCoins)[2].m_Total));
        DealUI[] tickets = Rows(currencies.panelTickets);
        Assert.Equal(new[] { "20", "110", "240" }, tickets.Select(row => TextOf(row.m_Total)));
        // Only the first tickets row carries the one-time deal: it shows the discounted price and
        // its button and hides the regular deal button, while the second row hides its one-time
        // block entirely.
        Assert.Equal("$0.49", TextOf(tickets[0].m_OneTimeDealPrice));
        Assert.True(tickets[0].m_OneTimeButton.activeSelf);
        Assert.False(tickets[0].m_DealButton.activeSelf);
        Assert.False(tickets[1].m_OneTime.activeSelf);
        Assert.Equal(new[] { "100", "200" }, Rows(currencies.panelEnergy).Select(row => TextOf(row.m_Coins)));
        Assert.Equal(new[] { "3", "8" }, Rows(currencies.panelKeys).Select(row => TextOf(row.m_Number)));
    }

    [Fact]
    public void BuyingCreditsOnlyWhenTheStoreSells()
    {
        Player player = StartMenu();
        EconomicGUI economic = Find<EconomicGUI>();

        // Without CompletePurchases both buys leave the start values untouched: 500 coins, 20
        // tickets and not a payer.
        Run("call EconomicGUI.OpenPanelCoins");
        Run("call EconomicGUI.BuyCoins 1");
        Run("call EconomicGUI.OpenPanelTickets");
        Run("call EconomicGUI.BuyTicketsoneTime 0");
        Assert.Equal(500, player.coins);
        Assert.Equal(20, player.tickets);
        Assert.False(player.isPayer);
        // The tickets panel still opens normally after the uncredited buy.
        Run("call EconomicGUI.OpenPanelTickets");
        Assert.True(economic.m_CurrenciesGUI.panelTickets.activeInHierarchy);

        // From here the store completes purchases, so the same two buys are credited.
        UnityPurchasing.CompletePurchases = true;
        Run("call EconomicGUI.BuyTicketsoneTime 0");
        Run("call EconomicGUI.OpenPanelCoins");
        Run("call EconomicGUI.BuyCoins 1");
        EngineHost.Run(1f);

        // Worked numbers: coins go from 500 to 6000, so coins deal 1 adds 5500, and tickets go
        // from 20 to 40 through the one-time deal. The amount sums the two prices paid, 0.49 plus
        // 4.99, compared to three decimal places.
        Assert.Equal("6000", TextOf(economic.m_CurrenciesGUI.coinsText));
        Assert.Equal("40", TextOf(economic.m_CurrenciesGUI.ticketsText));
        Assert.True(player.isPayer && player.oneTimeDeal);
        Assert.Equal(0.49f + 4.99f, player.amount, 3);
        // After the menu scene is reloaded, the first tickets row hides its one-time block and
        // shows the regular deal button, because the one-time deal has been bought.
        EngineHost.LoadScene("MainMenu");
        EngineHost.Run(1f);
        Run("call EconomicGUI.OpenPanelTickets");
        DealUI row = Rows(Find<EconomicGUI>().m_CurrenciesGUI.panelTickets)[0];
        Assert.False(row.m_OneTime.activeSelf);
        Assert.True(row.m_DealButton.activeSelf);
    }

    [Fact]
    public void EnergyAndKeysCostCoinsOrOpenTheCoinsPanel()
    {
        Player player = StartMenu();
        EconomicGUI.CurrenciesGUI currencies = Find<EconomicGUI>().m_CurrenciesGUI;

        // Energy deal 1 and keys deal 0 are paid in coins: 500 falls to 150 in total, energy reads
        // 17 and keys 5, and the keys panel closes after the successful buy.
        Run("call EconomicGUI.OpenPanelEnergy");
        Run("call EconomicGUI.BuyEnergy 1");
        Run("call EconomicGUI.OpenPanelKeys");
        Run("call EconomicGUI.BuyKeys 0");
        EngineHost.Run(1f);

        Assert.Equal("150", TextOf(currencies.coinsText));
        Assert.Equal("17", TextOf(currencies.energyText));
        Assert.Equal("5", TextOf(currencies.keysText));
        Assert.False(currencies.panelKeys.activeInHierarchy);
        // With 150 coins, keys deal 1 is not bought: coins and keys stay at 150 and 5, and the
        // keys panel is replaced by the coins panel.
        Run("call EconomicGUI.OpenPanelKeys");
        Run("call EconomicGUI.BuyKeys 1");
        Assert.Equal(150, player.coins);
        Assert.Equal(5, player.keys);
        Assert.False(currencies.panelKeys.activeInHierarchy);
        Assert.True(currencies.panelCoins.activeInHierarchy);
    }

    [Fact]
    public void TheLimitedTimeDealCountsDownAndSellsThroughTheStore()
    {
        // The second start skips the tutorial, after which the deal button is visible. Server time
        // is fixed and the deal set to expire 90.5 seconds later, so the countdown text is
        // predictable.
        Player player = StartMenu(true);
        EconomicGUI.LimitedTimeDealGUI deal = Find<EconomicGUI>().m_LimitedTimeDealGUI;
        Assert.True(deal.dealButton.gameObject.activeInHierarchy);
        DateTime now = new DateTime(2026, 3, 4, 12, 0, 0);
        SetServerTime(now);
        player.limitedDealExpireTime = now.AddSeconds(90.5);

        Run("call EconomicGUI.OpenPanelLimitedTimeOffer");
        Assert.Equal("Welcome deal", TextOf(deal.titleText));
        Assert.Equal("$6.99", TextOf(deal.priceText));
        Assert.Equal("900", TextOf(deal.coinsText));
        // 90.5 seconds reads 1m 30s, so the half second is dropped; one server second and one
        // engine second later it reads 1m 29s.
        Assert.Equal("1m 30s", TextOf(deal.time2ExpireText));
        SetServerTime(now.AddSeconds(1));
        EngineHost.Run(1f);
        Assert.Equal("1m 29s", TextOf(deal.time2ExpireText));

        // The store purchase credits the bundle, clears the current deal and hides its button.
        // Coins reach 1400, the 500 start plus the 900 the panel showed; the other three values
        // are tickets, energy and keys.
        UnityPurchasing.CompletePurchases = true;
        Run("call EconomicGUI.BuyLimitedTimeDeal");
        Assert.Equal(new[] { 1400, 120, 45, 42 }, new[] { player.coins, player.tickets, player.energy, player.keys });
        Assert.Null(PlayerController.Instance.GetCurrentTimeDeal());
        Assert.False(deal.dealButton.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Each row gives a server date, the autoWeekendDeals flag and the expected deal localization
    /// key, or null for none. The first two rows get a deal whatever the flag. The next two show
    /// one date giving the weekend deal only with the flag on, and the last row gets none even with
    /// the flag on.
    /// </summary>
    [Theory]
    [InlineData(2026, 1, 1, true, "deal.welcome")]
    [InlineData(2026, 12, 25, false, "deal.weekend")]
    [InlineData(2026, 12, 11, true, "deal.weekend")]
    [InlineData(2026, 12, 11, false, null)]
    [InlineData(2026, 12, 10, true, null)]
    public void ADealComesByDateOrOnWeekends(int year, int month, int day, bool autoWeekendDeals, string expected)
    {
        Player player = StartMenu();
        InfoController.Instance.EconomyInfo.autoWeekendDeals = autoWeekendDeals;
        SetServerTime(new DateTime(year, month, day, 10, 0, 0));
        // The expiry lies before every tested server date.
        player.limitedDealExpireTime = new DateTime(2000, 1, 1);

        PlayerController.Instance.CheckForNewTimeDeal();

        Assert.Equal(expected, PlayerController.Instance.GetCurrentTimeDeal()?.localization);
    }

    [Fact]
    public void AWatchedAdPaysFreeTickets()
    {
        Player player = StartMenu(true);
        MainMenu menu = Find<MainMenu>();
        // The free-tickets button is hidden at first and appears one engine second after the
        // player has three games and the last ad is an hour old.
        Assert.False(menu.m_FreeTicketsButton.activeInHierarchy);
        player.totalGames = 3;
        player.adsLastShowTime = BackendController.GetServerTime().AddHours(-1);
        EngineHost.Run(1f);
        Assert.True(menu.m_FreeTicketsButton.activeInHierarchy);

        // After the ad is watched and the game restarted, the button stays hidden and tickets read
        // 22. The tickets panel then offers one free ticket, which brings the label to 23 and the
        // watched-video count to 2.
        Run("call MainMenu.OnFreeTicketsButton");
        EngineHost.Quit();
        EngineHost.Reset();
        player = StartMenu();
        Assert.False(Find<MainMenu>().m_FreeTicketsButton.activeInHierarchy);
        Assert.Equal(22, player.tickets);
        Run("call EconomicGUI.OpenPanelTickets");
        EconomicGUI.CurrenciesGUI currencies = Find<EconomicGUI>().m_CurrenciesGUI;
        Assert.Equal("1", TextOf(currencies.panelTicketsFreeDealReward));
        Run("call EconomicGUI.OnFreeTicketsButton");
        EngineHost.Run(1f);

        Assert.Equal("23", TextOf(currencies.ticketsText));
        Assert.Equal(2, player.rewardedVideos);
    }

    /// <summary>
    /// Rows vary one input at a time from the first, which shows ads: three games, two starts and
    /// 601 seconds since the last ad. Fewer games, fewer starts or only 500 seconds each turn ads
    /// off, and a payer sees ads only when ShowAds.payers is set.
    /// </summary>
    [Theory]
    [InlineData(3, 2, 601, false, false, true)]
    [InlineData(2, 2, 601, false, false, false)]
    [InlineData(3, 1, 601, false, false, false)]
    [InlineData(3, 2, 500, false, false, false)]
    [InlineData(3, 2, 601, true, false, false)]
    [InlineData(3, 2, 601, true, true, true)]
    public void AdsShowByGamesStartsTimeAndPayers(int games, int timesPlayed, int secondsSinceAd, bool payer, bool payers, bool expected)
    {
        Player player = StartMenu();
        InfoController.Instance.EconomyInfo.ShowAds.payers = payers;
        player.totalGames = games;
        player.timesPlayed = timesPlayed;
        player.isPayer = payer;
        player.adsLastShowTime = BackendController.GetServerTime().AddSeconds(-secondsSinceAd);

        Assert.Equal(expected, PlayerController.Instance.ShowAds());
        // The tickets popup is expected to allow ads whenever ShowAds does and also whenever the
        // last ad is under 600 seconds old, so the 500-second row is true here although ShowAds is
        // false.
        Assert.Equal(expected || secondsSinceAd < 600, PlayerController.Instance.ShowAdsOnTicketsPopup());
    }

    /// <summary>
    /// Opens the objectives popup and returns its rows in hierarchy order, which the indices in the
    /// next test follow.
    /// </summary>
    static ObjectiveGUI[] OpenObjectives()
    {
        Run("call EconomicGUI.OpenPanelObjectives");
        return Find<EconomicGUI>().m_ObjectivesGUI.popupContent.GetComponentsInChildren<ObjectiveGUI>();
    }

    [Fact]
    public void ObjectivesShowTheirProgressPayWhenDoneAndOpenWhatTheyAsk()
    {
        Player player = StartMenu();
        // Logging in to Facebook first makes row 1 collectible, while row 0 still needs five
        // games.
        FB.LogInWithReadPermissions();
        ObjectiveGUI[] rows = OpenObjectives();
        Assert.Equal(12, rows.Length);
        Assert.Equal("Play 5 games", TextOf(rows[0].descriptionText));
        Assert.Equal("0/5", TextOf(rows[0].progressText));
        Assert.Equal("1", TextOf(rows[0].ticketsText));
        Assert.False(rows[0].collectButton.interactable);
        Assert.True(rows[1].collectButton.interactable);

        // Only after the popup is closed and reopened does row 0 show the new total as 5/5.
        player.totalGames = 5;
        Run("call EconomicGUI.ClosePanelObjectivesWithAnim");
        rows = OpenObjectives();
        Assert.Equal("5/5", TextOf(rows[0].progressText));
        // Collects row 0, presses the do-it buttons of rows 2, 3, 4 and 11, then lets six engine
        // seconds pass for their effects.
        Run("call ObjectiveGUI[0].OnCollect");
        Run("call ObjectiveGUI[2].OnDoIt");
        Run("call ObjectiveGUI[3].OnDoIt");
        Run("call ObjectiveGUI[4].OnDoIt");
        Run("call ObjectiveGUI[11].OnDoIt");
        EngineHost.Run(6f);

        Assert.Equal(new[] { 520, 23 }, new[] { player.coins, player.tickets });
        Assert.Equal("1/1", TextOf(rows[11].progressText));
        Assert.True(rows[11].collectButton.gameObject.activeInHierarchy && rows[11].collectButton.interactable);
        Assert.True(rows[0].doneImage.activeInHierarchy);
        Assert.Equal(ActionState.Collected, player.rewardedActions["playgames"]);
        Assert.Equal(ActionState.Done, player.rewardedActions["likefacebookpage"]);
        Assert.True(rows[2].collectButton.gameObject.activeInHierarchy && rows[2].collectButton.interactable);
        Assert.Equal(ActionState.Todo, player.rewardedActions["invitefacebookfriends"]);
        Assert.Equal(ActionState.Todo, player.rewardedActions["sharegamefacebook"]);
        Assert.True(rows[3].doitButton.gameObject.activeInHierarchy && rows[4].doitButton.gameObject.activeInHierarchy);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Each row names an objective code, the Player field counting towards it and the number it
    /// needs. The field is null for the Facebook login, which has no count and an empty progress
    /// text.
    /// </summary>
    [Theory]
    [InlineData("playgames", "totalGames", 5)]
    [InlineData("calllines", "totalLines", 3)]
    [InlineData("calldoublelines", "totalDoubleLines", 2)]
    [InlineData("callbingos", "totalBingos", 1)]
    [InlineData("chatmessages", "totalChatMessages", 5)]
    [InlineData("privatechatmessages", "totalPrivateChatMessages", 3)]
    [InlineData("completecollections", "collectedItems", 1)]
    [InlineData("loginfacebook", null, 1)]
    public void ObjectivesAreDoneWhenThePlayersTotalsReachTheirNumber(string code, string total, int number)
    {
        Player player = StartMenu();
        RewardedActionsController actions = RewardedActionsController.Instance;
        actions.CheckRewardedActions();
        Assert.Equal(ActionState.Todo, actions.GetActionState(code));
        Assert.Equal(total == null ? "" : "0/" + number, actions.GetActionProgress(code));

        // collectedItems is two-dimensional, so the first collection is completed by setting all
        // eight of its items. Other totals are written by reflection on the named public field,
        // and the login case logs in instead.
        if (total == "collectedItems") for (int i = 0; i < 8; i++) player.collectedItems[0, i] = true;
        else if (total != null) typeof(Player).GetField(total).SetValue(player, number);
        else FB.LogInWithReadPermissions();
        actions.CheckRewardedActions();

        Assert.Equal(ActionState.Done, actions.GetActionState(code));
        Assert.Equal(total == null ? "" : number + "/" + number, actions.GetActionProgress(code));
        // CheckRewardedActions runs again after collecting, and the state then reads Collected.
        actions.CollectActionReward(code, 0, 0);
        actions.CheckRewardedActions();
        Assert.Equal(ActionState.Collected, actions.GetActionState(code));
    }
}

/// <summary>
/// Runs the coin purchase against the online backend and expects the credit in both the label and
/// the stored user data.
/// </summary>
public class OnlineShopTests : OnlineTest
{
    [Fact]
    public void AnOnlinePurchaseIsValidatedByTheBackendBeforeItIsCredited()
    {
        StartOnline();
        Player player = PlayerController.Instance.Player;
        int coins = player.coins;
        UnityPurchasing.CompletePurchases = true;

        Run("call EconomicGUI.OpenPanelCoins");
        Run("call EconomicGUI.BuyCoins 2");
        EngineHost.Run(1f);

        Assert.Equal((coins + 12000).ToString(), TextOf(Find<EconomicGUI>().m_CurrenciesGUI.coinsText));
        string saved = null;
        // Reads the coins entry back from PlayFab user data. The assertion below expects the
        // result callback to have run by then.
        PlayFab.PlayFabClientAPI.GetUserData(new PlayFab.ClientModels.GetUserDataRequest(), result => saved = result.Data["coins"].Value, error => { });
        Assert.Equal((coins + 12000).ToString(), saved);
        Assert.True(player.isPayer);
    }
}
