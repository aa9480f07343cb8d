/*
 * Checks the first offline start from the loading scene into the main menu, and that a later start
 * restores the saved player. The first test checks the loading texts, accepts the offline popup,
 * then checks the save file, profile defaults and 500 coins. The second changes coins and name,
 * resets the engine and expects a new Player object with the same id, coins and name.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsOfflineIntoTheMainMenuWithANewPlayer()
    {
        Start("Loading");
        Loading loading = Find<Loading>();
        Assert.Equal("v1.29.1", TextOf(loading.m_VersionText));
        Assert.Equal("Lua Bingo", TextOf(loading.m_TitleText));
        Assert.True(loading.m_OfflinePopup.activeInHierarchy);

        Run("call Loading.OnPlayOfflineOK");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.True(File.Exists(Path.Combine(DataPath, "player.gd")));
        ProfileGUI profile = Find<ProfileGUI>();
        Assert.Equal("1", TextOf(profile.playerLevelText));
        Assert.Equal("avatar00", profile.playerImage.texture.name);
        Assert.True(Find<MainMenu>().m_OnlineGUI.offlineText.activeInHierarchy);
        Assert.Equal("500", TextOf(Find<EconomicGUI>().m_CurrenciesGUI.coinsText));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartsAgainWithTheSavedPlayer()
    {
        StartOffline();
        Player first = PlayerController.Instance.Player;
        first.coins = 432;
        PlayerController.Instance.SetNewPlayerName("Ann");

        // After the reset the next start builds a different Player object, so the matching values
        // must come from the save.
        EngineHost.Reset();
        StartOffline();

        Player again = PlayerController.Instance.Player;
        Assert.NotSame(first, again);
        Assert.Equal(first.playerId, again.playerId);
        Assert.Equal(432, again.coins);
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
    }
}
