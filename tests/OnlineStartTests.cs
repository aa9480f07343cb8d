using System;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

// Base of the tests that start online: WEB_ROOT points at stubs/web; no PlayFab log-in is left from an earlier test.
public abstract class OnlineTest : GameTest
{
    protected OnlineTest()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "web"))) dir = Path.GetDirectoryName(dir);
        Environment.SetEnvironmentVariable("WEB_ROOT", Path.Combine(dir, "stubs", "web"));
        BackendController.PlayFabId = null;
    }

    // From the login popup: guest log-in, privacy consents, the name, then MainMenu.
    protected static void LogInAsGuest(string name = "Ann")
    {
        Run("call Loading.ConnectBackendWithCustomID");
        Run("call PrivacyGUI.OnAccept");
        Run("set ProfileGUI.dialogPlayerNameInputField " + name);
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);
    }

    protected static void StartOnline()
    {
        Start("Loading");
        LogInAsGuest();
    }

    protected static string DisplayName()
    {
        string name = null;
        PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest { StatisticName = "PeriodCoins" },
            result => name = result.Leaderboard.Find(e => e.PlayFabId == BackendController.PlayFabId).DisplayName, error => { });
        return name;
    }
}

public class OnlineStartTests : OnlineTest
{
    [Fact]
    public void StartsOnlineAsAGuestAndLogsInToTheSameAccountAgain()
    {
        Start("Loading");
        Loading loading = Find<Loading>();
        Assert.True(loading.m_FacebookPopup.activeInHierarchy);
        Assert.False(loading.m_OfflinePopup.activeInHierarchy);
        Assert.Equal(0.45f, loading.m_Slider.value, 3);

        LogInAsGuest();

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.True(PlayerController.online);
        Assert.True(Find<MainMenu>().m_DailyRewardGUI.panelOnline.activeInHierarchy);
        string id = PlayerController.Instance.GetPlayerId();
        Assert.Equal(BackendController.PlayFabId, id);

        Run("focus false");
        Run("call MainMenu.OnFacebookLogin");
        EngineHost.Run(1f);
        Run("call Loading.ConnectBackendWithCustomID");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal(id, BackendController.PlayFabId);
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
        Assert.Empty(EngineHost.Errors);
    }
    [Fact]
    public void AsksThePrivacyConsentsOnceAndReopensThemFromTheSettings()
    {
        Start("Loading");
        Run("call Loading.ConnectBackendWithCustomID");
        PrivacyGUI privacy = Find<PrivacyGUI>();
        Assert.True(privacy.popup.activeInHierarchy);
        Run("set PrivacyGUI.adsConsentToggle false");
        Run("call PrivacyGUI.OnAccept");

        Assert.False(privacy.popup.activeInHierarchy);
        Assert.True(Find<ProfileGUI>().panel.activeInHierarchy);
        Run("set ProfileGUI.dialogPlayerNameInputField Ann");
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);
        Run("call EconomicGUI.OpenPanelSettings");
        Run("call EconomicGUI.OnClickPrivacy");
        privacy = Find<PrivacyGUI>();
        Assert.True(privacy.popup.activeInHierarchy);
        Assert.False(privacy.adsConsentToggle.isOn);
        Run("set PrivacyGUI.analyticsConsentToggle false");
        Run("call PrivacyGUI.OnAccept");
        Assert.True(Find<EconomicGUI>().m_SettingsGUI.panel.activeInHierarchy);

        EngineHost.Reset();
        Start("Loading");
        Run("call Loading.ConnectBackendWithCustomID");
        EngineHost.Run(1f);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Player player = PlayerController.Instance.Player;
        Assert.False(player.gdprAdsConsent);
        Assert.False(player.gdprAnalyticsConsent);
    }
    [Fact]
    public void TakesOnlyANonEmptyNameAndSendsItAsTheDisplayName()
    {
        Start("Loading");
        Run("call Loading.ConnectBackendWithCustomID");
        Run("call PrivacyGUI.OnAccept");
        ProfileGUI profile = Find<ProfileGUI>();
        Assert.True(profile.panel.activeInHierarchy);
        Run("set ProfileGUI.dialogPlayerNameInputField ");
        Run("call ProfileGUI.OnPlayerNameChange");
        Assert.False(profile.dialogSignupButton.interactable);
        Assert.False(PlayerController.Instance.HasPlayerName());

        Run("set ProfileGUI.dialogPlayerNameInputField Ann ");
        Run("call ProfileGUI.OnPlayerNameChange");
        Assert.True(profile.dialogSignupButton.interactable);
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
        Assert.Equal("Ann||" + BackendController.PlayFabId.Substring(0, 4), DisplayName());
    }
    [Fact]
    public void LogsInWithFacebookAndOutFromTheMenus()
    {
        Start("Loading");
        Run("call Loading.OnLoginToFacebookButton");
        Assert.True(FacebookController.IsLoggedIn());
        string id = BackendController.PlayFabId;
        Assert.Equal(id, PlayerController.Instance.GetPlayerId());
        Assert.True(Find<PrivacyGUI>().popup.activeInHierarchy);
        Run("call PrivacyGUI.OnAccept");
        Assert.True(Find<ProfileGUI>().panel.activeInHierarchy);
        Run("set ProfileGUI.dialogPlayerNameInputField Ann");
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);
        Assert.Equal("MainMenu", EngineHost.SceneName);

        Run("call MainMenu.OnFacebookLogout");
        EngineHost.Run(1f);
        Assert.Equal("Loading", EngineHost.SceneName);
        Assert.False(FacebookController.IsLoggedIn());
        Assert.True(Find<Loading>().m_FacebookPopup.activeInHierarchy);
        Run("call Loading.OnLoginToFacebookButton");
        EngineHost.Run(1f);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal(id, BackendController.PlayFabId);

        Run("call EconomicGUI.OnFacebookLogin");
        EngineHost.Run(1f);
        Assert.Equal("Loading", EngineHost.SceneName);
        Assert.False(FacebookController.IsLoggedIn());
    }
}
