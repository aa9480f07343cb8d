/*
 * Covers the online start-up path through the Loading scene: guest and Facebook log-ins, the
 * privacy consents, the name prompt, profile edits, star signs, the new-version popup and the
 * account reset. OnlineTest provides the shared steps: each instance finds the stubs/web folder
 * and exports it as WEB_ROOT, StartAsGuest loads Loading and logs in with a custom id, and
 * AcceptAndName finishes a first log-in. Restart resets the engine and logs in again, so tests can
 * check what was saved. DisplayName reads the player's display name back through a PlayFab
 * leaderboard query.
 */
using System;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

// Base of the tests that start online: WEB_ROOT points at stubs/web; no log-in or
// loaded info is left from an earlier test, as in a new process.
public abstract class OnlineTest : GameTest
{
    /// <summary>
    /// Absolute path of the stubs/web folder, found anew for each test instance.
    /// </summary>
    protected readonly string WebRoot;

    protected OnlineTest()
    {
        // Walks up from the test binaries until a folder containing stubs/web appears; if none
        // does, GetDirectoryName eventually returns null and Path.Combine throws, so the
        // constructor fails.
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "web"))) dir = Path.GetDirectoryName(dir);
        WebRoot = Path.Combine(dir, "stubs", "web");
        // Set for each instance, so a test that points WEB_ROOT elsewhere does not affect the next
        // test.
        Environment.SetEnvironmentVariable("WEB_ROOT", WebRoot);
    }

    protected static void StartAsGuest()
    {
        Start("Loading");
        Run("call Loading.ConnectBackendWithCustomID");
    }

    // After a first log-in: the privacy consents, the name, then MainMenu.
    protected static void AcceptAndName(string name)
    {
        // The order is fixed: accept the consents first, then type the name, then close the
        // profile, after which one second lets MainMenu load.
        Run("call PrivacyGUI.OnAccept");
        Run("set ProfileGUI.dialogPlayerNameInputField " + name);
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);
    }

    protected static void StartOnline()
    {
        StartAsGuest();
        AcceptAndName("Ann");
    }

    // A new start with the same DATA_PATH and a guest log-in (the PlayFab stand-in starts empty).
    protected static void Restart()
    {
        // Keeps DATA_PATH, so locally saved data survives while the session state starts again.
        EngineHost.Reset();
        StartAsGuest();
        EngineHost.Run(1f);
    }

    protected static void AssertSignedOutAtTheLoginPopup()
    {
        Assert.Equal("Loading", EngineHost.SceneName);
        Assert.False(FacebookController.IsLoggedIn());
        // Signed out means back in Loading with the Facebook log-in popup showing.
        Assert.True(Find<Loading>().m_FacebookPopup.activeInHierarchy);
    }

    protected static string DisplayName()
    {
        string name = null;
        // The name is set only if the success callback runs before the method returns; otherwise
        // null comes back. Errors are ignored.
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
        // The loading bar stands at 0.45, compared to three decimal places.
        Assert.Equal(0.45f, loading.m_Slider.value, 3);

        Run("call Loading.ConnectBackendWithCustomID");
        AcceptAndName("Ann");

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.True(PlayerController.online);
        Assert.True(Find<MainMenu>().m_DailyRewardGUI.panelOnline.activeInHierarchy);
        string id = PlayerController.Instance.GetPlayerId();
        // A guest's player id is the PlayFab id.
        Assert.Equal(BackendController.PlayFabId, id);

        Run("focus false");
        Run("call MainMenu.OnFacebookLogin");
        EngineHost.Run(1f);
        Run("call Loading.ConnectBackendWithCustomID");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        // Logging in again as a guest reaches the same account and keeps the saved name.
        Assert.Equal(id, BackendController.PlayFabId);
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AsksThePrivacyConsentsOnceAndReopensThemFromTheSettings()
    {
        StartAsGuest();
        PrivacyGUI privacy = Find<PrivacyGUI>();
        Assert.True(privacy.popup.activeInHierarchy);
        Run("set PrivacyGUI.adsConsentToggle false");
        AcceptAndName("Ann");

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Run("call EconomicGUI.OpenPanelSettings");
        Run("call EconomicGUI.OnClickPrivacy");
        privacy = Find<PrivacyGUI>();
        Assert.True(privacy.popup.activeInHierarchy);
        // The ads choice made on the first log-in is shown again when the consents are reopened
        // from the settings.
        Assert.False(privacy.adsConsentToggle.isOn);
        Run("set PrivacyGUI.analyticsConsentToggle false");
        Run("call PrivacyGUI.OnAccept");
        // Accepting from the settings returns to the settings panel rather than to the name
        // prompt.
        Assert.True(Find<EconomicGUI>().m_SettingsGUI.panel.activeInHierarchy);

        Restart();
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Player player = PlayerController.Instance.Player;
        // Both refusals are still there after a restart, so they were saved.
        Assert.False(player.gdprAdsConsent);
        Assert.False(player.gdprAnalyticsConsent);
    }

    [Fact]
    public void TakesOnlyANonEmptyNameAndSendsItAsTheDisplayName()
    {
        StartAsGuest();
        Run("call PrivacyGUI.OnAccept");
        ProfileGUI profile = Find<ProfileGUI>();
        Assert.True(profile.panel.activeInHierarchy);
        Run("set ProfileGUI.dialogPlayerNameInputField ");
        Run("call ProfileGUI.OnPlayerNameChange");
        // An empty name keeps the sign-up button disabled, and no name is stored.
        Assert.False(profile.dialogSignupButton.interactable);
        Assert.False(PlayerController.Instance.HasPlayerName());

        Run("set ProfileGUI.dialogPlayerNameInputField Bitch ");
        Run("call ProfileGUI.OnPlayerNameChange");
        // A name the word filter catches is stored as five asterisks.
        Assert.Equal("*****", PlayerController.Instance.GetPlayerName());
        Run("set ProfileGUI.dialogPlayerNameInputField Ann ");
        Run("call ProfileGUI.OnPlayerNameChange");
        Assert.True(profile.dialogSignupButton.interactable);
        Run("call Loading.OnCloseProfile");
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        // The trailing space typed earlier is gone from the saved name.
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
        // The display name is the player name, then "||", then the first four characters of the
        // PlayFab id; for example, "Bo" with the id "1A2B3C" gives "Bo||1A2B".
        Assert.Equal("Ann||" + BackendController.PlayFabId.Substring(0, 4), DisplayName());
    }

    [Fact]
    public void LogsInWithFacebookAndOutFromTheMenus()
    {
        Start("Loading");
        Run("call Loading.OnLoginToFacebookButton");
        // The Facebook log-in works straight from the popup, and the player id again equals the
        // PlayFab id.
        Assert.True(FacebookController.IsLoggedIn());
        string id = BackendController.PlayFabId;
        Assert.Equal(id, PlayerController.Instance.GetPlayerId());
        AcceptAndName("Ann");
        Assert.Equal("MainMenu", EngineHost.SceneName);

        Run("call MainMenu.OnFacebookLogout");
        EngineHost.Run(1f);
        AssertSignedOutAtTheLoginPopup();
        Run("call Loading.OnLoginToFacebookButton");
        EngineHost.Run(1f);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal(id, BackendController.PlayFabId);

        // In the settings, the same button signs out when the player is already logged in.
        Run("call EconomicGUI.OnFacebookLogin");
        EngineHost.Run(1f);
        AssertSignedOutAtTheLoginPopup();
    }

    [Fact]
    public void LogsInAgainWhenTheSavedDataHasNoRoomLeaderboards()
    {
        StartOnline();
        // Writes a null value for that key, which PlayFab treats as a deletion, so the next log-in
        // finds the saved data without that entry.
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new System.Collections.Generic.Dictionary<string, string> { { "RL", null } } }, result => { }, error => { });

        StartAsGuest();
        Run("call PrivacyGUI.OnAccept");
        // The saved name is kept, so the second log-in skips the name prompt.
        EngineHost.Run(1f);

        Assert.Equal("MainMenu", EngineHost.SceneName);
        Assert.Equal("Ann", TextOf(Find<ProfileGUI>().playerNameText));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EditsTheProfileFromTheMainMenu()
    {
        StartOnline();
        Assert.False(Find<ZodiacGUI>().panel.activeInHierarchy);
        // No birthday has been set yet, so the zodiac panel stays hidden.
        Assert.Equal(DateTime.MinValue, PlayerController.Instance.Player.tomZodi);
        Run("call MainMenu.OnDialogProfileOpen");
        ProfileGUI profile = Find<ProfileGUI>();
        Assert.Equal(BackendController.PlayFabId, TextOf(profile.dialogPlayerIdText));
        Assert.Equal("0/30", TextOf(profile.dialogPlayerXpText));
        Run("set AvatarToggle[5].toggle true");
        Run("set ProfileGUI.birthdayDay 21");
        Run("set ProfileGUI.birthdayMonth 3");
        // Day 21 of month 3 gives sign 0, the same as the theory case below.
        Assert.Equal("sign0", profile.signRawImage.texture.name);
        Run("set ProfileGUI.dialogPlayerNameInputField Bo");
        Run("call MainMenu.OnDialogProfileClose");

        Assert.False(profile.panel.activeInHierarchy);
        Assert.Equal("avatar05", profile.playerImage.texture.name);
        Assert.Equal("Bo", TextOf(profile.playerNameText));
        Assert.Equal("Bo||" + BackendController.PlayFabId.Substring(0, 4), DisplayName());
        Restart();
        Player player = PlayerController.Instance.Player;
        // The avatar, birthday and name all survive a restart, so closing the profile saved them.
        Assert.Equal((5, 21, 3, "Bo"), (player.avatar, player.birthDay, player.birthMonth, player.playerName));
    }

    [Theory]
    [InlineData(20, 3, 11)]
    [InlineData(21, 3, 0)]
    [InlineData(22, 12, 9)]
    public void GivesTheSignThatStartsAfterTheLastDayOfTheMonthsFirstSign(int day, int month, int sign)
    {
        // Each case is the last day of the previous sign or the first day of the next; for
        // example, day 20 of month 3 gives 11 and day 21 gives 0.
        Assert.Equal(sign, UtilsBingo.GetSignByDate(day, month));
    }

    [Fact]
    public void OpensTheNewVersionPopupWhenTheServedGameInfoIsNewer()
    {
        string web = Path.Combine(DataPath, "web");
        foreach (string file in Directory.GetFiles(WebRoot, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(web, Path.GetRelativePath(WebRoot, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            // Copies every stub file into the data folder with the version entry raised, so the
            // served game info is newer than the client.
            File.WriteAllText(copy, File.ReadAllText(file).Replace("\"version\": 1.29,", "\"version\": 1.3,"));
        }
        Environment.SetEnvironmentVariable("WEB_ROOT", web);
        Start("Loading");

        Loading loading = Find<Loading>();
        // A newer version shows its popup in place of the log-in popup.
        Assert.True(loading.m_NewVersionPopup.activeInHierarchy);
        Assert.False(loading.m_FacebookPopup.activeInHierarchy);
        Assert.Equal("support@game.example", TextOf(loading.m_NewVersionEmail));
        Assert.Equal("www.facebook.com/examplegame/", TextOf(loading.m_NewVersionFBPage));
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Console output is captured for this one call and restored before the assertion, so the
        // URL-open line can be found in it.
        Console.SetOut(output);
        Run("call Loading.OpenUpdateSite");
        Console.SetOut(console);
        Assert.Contains("OpenURL market://details?id=com.example.game", output.ToString());
    }

    [Fact]
    public void ResetsTheAccountToTheResetValuesAndLogsOutOfFacebook()
    {
        Start("Loading");
        Run("call Loading.OnLoginToFacebookButton");
        AcceptAndName("Ann");
        // Coins are changed first so that the reset can be seen to restore them.
        PlayerController.Instance.Player.coins = 432;
        Run("call MainMenu.onReset");
        Assert.True(Find<ProfileGUI>().resetDialog.activeInHierarchy);
        Run("call MainMenu.onResetConfirm");
        EngineHost.Run(1f);

        AssertSignedOutAtTheLoginPopup();
        Run("call Loading.ConnectBackendWithCustomID");
        // After the reset, logging in again asks for the privacy consents once more.
        Assert.True(Find<PrivacyGUI>().popup.activeInHierarchy);
        Restart();
        Player player = PlayerController.Instance.Player;
        // The reset values are 500 coins and an empty name.
        Assert.Equal((500, ""), (player.coins, player.playerName));
    }
}
