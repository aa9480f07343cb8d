/*
 * Runs the startup loading scene. It probes network reachability, loads remote game info,
 * downloads a localized audio asset bundle, signs the player in to the backend through Facebook or
 * a custom ID, and then loads the main menu asynchronously. Control moves through coroutines and
 * callbacks: checkInternetConnection branches to online loading or to an offline popup, and
 * DownloadBundles continues either into login or straight to PlayGame. Update polls static flags,
 * the login step flags and its own latches to advance the progress slider and to trigger the
 * version check once. Awake must run before Start, because BackendController.Init follows the
 * controllers' Awake calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using EldeMex;
using System.Globalization;
using UnityEngine.EventSystems;

public class Loading : MonoBehaviour
{
    public Slider m_Slider;
    public Text m_VersionText;
    public Text m_TitleText;
    public Text m_SubtitleText;

    public GameObject m_OfflinePopup;
    /// <summary>
    /// Each popup has a paired DefaultSelected object that gets EventSystem focus when the popup
    /// opens, so navigation without a pointer starts there.
    /// </summary>
    public GameObject m_OfflinePopupDefaultSelected;

    public GameObject m_NewVersionPopup;
    public GameObject m_NewVersionPopupDefaultSelected;
    public Text m_NewVersionEmail;
    public Text m_NewVersionFBPage;

    public GameObject m_FacebookPopup;
    public GameObject m_FacebookPopupDefaultSelected;
    public GameObject m_FacebookCloseButton;

    public ProfileGUI m_profileGUI;

    public GameObject m_AccountBannedPopup;
    public GameObject m_AccountBannedPopupDefaultSelected;

    public GameObject m_LoginApplePopup;
    public GameObject m_LoginApplePopupDefaultSelected;

    public GameObject m_PrivacyPolicy;
    public GameObject m_Social;

    public GameObject m_DebugPanel;

    /// <summary>
    /// Set only by LoadNextScene; when it is non-null, Update is in the final slider phase.
    /// </summary>
    AsyncOperation m_Async = null;

    /// <summary>
    /// This class never sets these to true; Update waits for both before it checks the version.
    /// </summary>
    public static bool gameInfoLoaded = false;
    public static bool economyInfoLoaded = false;
    /// <summary>
    /// True only between a successful connection probe and the version check, and cleared so that
    /// CheckFornewVersion runs once.
    /// </summary>
    bool wait2loadXML = false;
    /// <summary>
    /// Once set, these latch the slider at their stage in Update.
    /// </summary>
    bool isPlayGame = false;
    bool isFacebookLogIn = false;

    void Awake()
    {
        // Running in the background keeps coroutines and downloads progressing when the app loses
        // focus.
        Application.runInBackground = true;
        Application.targetFrameRate = 30;

        FacebookController.Awake();
        BackendController.Awake();

        // On TV the privacy policy and social link panels are hidden.
        if (UtilsBingo.IsTV())
        {
            m_PrivacyPolicy.SetActive(false);
            m_Social.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        BackendController.Init();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        m_Slider.value = 0.0f;
        m_VersionText.text = "v" + 1.29f.ToString("F", new CultureInfo("en-US"));
        m_VersionText.text += "." + 1.ToString();
        m_TitleText.text = LocalizationManager.GetTermTranslation("title");
        m_SubtitleText.text = LocalizationManager.GetTermTranslation("subtitle");

        StartCoroutine(checkInternetConnection());

        // Notifications
        BingoNotifications.Initialize();
        BingoNotifications.ScheduleRepeatingNotification();
    }

    IEnumerator checkInternetConnection()
    {
        // Only reachability matters: any error means offline, and the response body is never read.
        WWW www = new WWW("https://www.google.com");
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            PlayerController.online = false;
            OpenPlayOffline();
        }
        else
        {
            // LoadInfo starts the web loads, and wait2loadXML makes Update poll for their
            // completion flags.
            LoadInfo();
            wait2loadXML = true;
            PlayerController.online = true;
        }
        www.Dispose();
    }

    private void LoadInfo()
    {
        UnityEngine.Debug.Log("[Loading 2] Load Game Info");

        // The return value of LoadFromWeb is only logged.
        UnityEngine.Debug.Log("Load Game Info v" + InfoController.Instance.LoadFromWeb());

        SocialController.Init();
    }

    // Update is called once per frame
    void Update()
    {
        // Later checks in Update overwrite earlier ones, so the most advanced stage wins within a
        // frame. For example, with loginBE_Step1 and loginBE_Step3 both true, the slider shows
        // 0.70.
        if (wait2loadXML == true)
        {
            if (wait2loadXML == true && gameInfoLoaded == true && economyInfoLoaded == true)
            {
                wait2loadXML = false;
                CheckFornewVersion();
            }
            else if (gameInfoLoaded == true || economyInfoLoaded == true)
            {
                m_Slider.value = 0.05f;
            }
        }   

        if(AssetBundleManager.www != null)
        {
            // Download progress from 0 to 1 maps onto 0.10–0.45 of the bar; a progress of 0.5
            // gives 0.1 + 0.175 = 0.275.
            m_Slider.value = 0.1f + (AssetBundleManager.www.progress * 0.35f);
        }

        if (isFacebookLogIn)
        {
            m_Slider.value = 0.50f;
        }

        if (BackendController.loginBE_Step1)
        {
            m_Slider.value = 0.60f;
        }
        if (BackendController.loginBE_Step2)
        {
            m_Slider.value = 0.65f;
        }
        if (BackendController.loginBE_Step3)
        {
            m_Slider.value = 0.70f;
        }

        if (isPlayGame)
        {
            m_Slider.value = 0.75f;
        }

        if (m_Async != null)
        {
            // Scene-load progress below 0.9 maps onto 0.75–0.975 (0.4 gives 0.85); at 0.9 or above
            // the bar shows full.
            if (m_Async.progress < 0.90f)
            {
                m_Slider.value = 0.75f + (m_Async.progress * 0.25f);
            }
            else
            {
                m_Slider.value = 1.0f;
            }
        }

        // Escape quits the application from the loading screen.
        if (UtilsBingo.IsKeyEscape())
        {
            Application.Quit();
        }
    }

    // OnGUI is called for rendering and handling GUI events.
    void OnGUI()
    {
        // OnGUI runs on every GUI event, and FacebookController gets the success callback and the
        // login popup as its fallback.
        FacebookController.LogInOnGUI(FacebookLogInCallback, OpenLoginPopup);
    }

    private void OpenPlayOffline()
    {
        UnityEngine.Debug.Log("[Loading 2] Play Offline");

        m_OfflinePopup.SetActive(true);
        EventSystem.current.SetSelectedGameObject(m_OfflinePopupDefaultSelected);
    }

    public void OnPlayOfflineRetry()
    {
        // Retry does not probe again here; it reloads the "Reconnect" scene.
        Application.LoadLevel("Reconnect");
    }

    public void OnPlayOfflineOK()
    {
        m_OfflinePopup.SetActive(false);

        // The offline path passes false so that only a cached bundle is used.
        DownloadBundles(false);
    }

    private void CheckFornewVersion()
    {
        UnityEngine.Debug.Log("[Loading 3] Check For New Version");
        // If the remote version is greater than 1.29 (for example 1.30), the update popup opens
        // and no bundle download or login follows.
        if (1.29f < InfoController.Instance.GameInfo.version)
        {
            OpenNewVersionPopup();
            return;
        }

        DownloadBundles();
    }

    public void OpenNewVersionPopup()
    {
        m_NewVersionEmail.text = "support@game.example";
        m_NewVersionFBPage.text = "www.facebook.com/examplegame/";

        m_NewVersionPopup.SetActive(true);
        EventSystem.current.SetSelectedGameObject(m_NewVersionPopupDefaultSelected);
    }

    public void OpenUpdateSite()
    {
        Application.OpenURL("market://details?id=com.example.game");
    }

    private void DownloadBundles(bool online = true)
    {
        UnityEngine.Debug.Log("[Loading 4] Download Bundles");

        int nLocale = UtilsBingo.GetLocaleInt();
        // The locale index selects the AudioLocalizations entry, so it must be within that array's
        // range; the entry's version is passed along for caching.
        string lobAsseturl = "https://assets.game.example/AssetBundles/" + InfoController.Instance.GameInfo.AudioLocalizations[nLocale].url;
        UnityEngine.Debug.Log("Download Bundles " + lobAsseturl + " " + InfoController.Instance.GameInfo.AudioLocalizations[nLocale].version);
        if (online)
        {
            StartCoroutine(DownloadAssetBundle(lobAsseturl, InfoController.Instance.GameInfo.AudioLocalizations[nLocale].version));
        }
        else
        {
            StartCoroutine(DownloadAssetBundleOffline(lobAsseturl, InfoController.Instance.GameInfo.AudioLocalizations[nLocale].version));
        }
    }

    IEnumerator DownloadAssetBundle(string url, int version)
    {
        // The coroutine waits for the download to finish before it loads the player and starts
        // login.
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));

        LoadPlayer();
        UnityEngine.Debug.Log("Invoke GetFacebookData");
        QuickLogin();
    }

    IEnumerator DownloadAssetBundleOffline(string url, int version)
    {
        UnityEngine.Debug.Log("[Loading 4] DownloadAssetBundleOffline");
        // Offline, the bundle loads only if this URL and version are already cached; otherwise the
        // flow continues without it.
        if (AssetBundleManager.isBundleCached(url, version))
        {
            UnityEngine.Debug.Log("[Loading 4] DownloadAssetBundleOffline isBundleCached");
            yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));
        }

        LoadPlayer();
        // The offline path skips every login step and goes directly to PlayGame.
        PlayGame();
    }

    private void LoadPlayer()
    {
        // This touches PlayerController.Instance and PurchaseController.Instance before login; the
        // values they return are only logged.
        UnityEngine.Debug.Log("[Loading 5] Load Player " + PlayerController.Instance.GetPlayerName());

        UnityEngine.Debug.Log("[Loading 5] Init In App Purchaser " + PurchaseController.Instance.GetDummy());
    }

    public void QuickLogin()
    {
        UnityEngine.Debug.Log("[Loading 6] Refresh Tokens");

        GetFacebookData();
    }

    public void GetFacebookData()
    {
        UnityEngine.Debug.Log("[Loading 6] Refresh Facebook Token");

        // TV skips Facebook entirely and signs in to the backend with a custom ID.
        if (UtilsBingo.IsTV())
        {
            ConnectBackendWithCustomID();
            return;
        }

        try
        {
            // After the token refresh, a logged-in player's data is requested, which ends in
            // FacebookLogInCallback; otherwise the login popup opens.
            Facebook.Unity.FB.Mobile.RefreshCurrentAccessToken(
                    (result) => {
                        UnityEngine.Debug.Log("RefreshCallback");

                        if (Facebook.Unity.FB.IsLoggedIn)
                        {
                            FacebookController.RequestFacebookPlayerData(FacebookLogInCallback);
                        }
                        else
                        {
                            OpenLoginPopup();
                        }
                        return;
                    }
                );
        }
        catch (System.Exception)
        {
            // If the refresh call throws, the same decision is made from FacebookController's own
            // login state.
            if (FacebookController.IsLoggedIn())
            {
                FacebookController.RequestFacebookPlayerData(FacebookLogInCallback);
            }
            else
            {
                OpenLoginPopup();
            }
        }
    }

    void OpenLoginPopup()
    {       
        bool IsTV = true;
        m_FacebookCloseButton.SetActive(IsTV);
       
        // The popup opens with focus on its default control.
        m_FacebookPopup.SetActive(true);
        EventSystem.current.SetSelectedGameObject(m_FacebookPopupDefaultSelected);
    }

    public void OnLoginToAppleButton()
    {
        UnityEngine.Debug.Log("OnLoginToAppleButton");

        m_LoginApplePopup.SetActive(false);
    }

    public void OnLoginToFacebookButton()
    {
        UnityEngine.Debug.Log("OnLoginToFacebookButton");

        m_FacebookPopup.SetActive(false);
        m_LoginApplePopup.SetActive(false);

        // Facebook inited
        if (!FacebookController.IsInit())
        {
            // The method re-invokes itself by name every 0.1 s until the SDK reports it is
            // initialized, so the string must match the method name.
            UnityEngine.Debug.Log("FACEBOOK-->Waiting to Init");

            // Wait 0.1 second and recall
            Invoke("OnLoginToFacebookButton", 0.1f);
            return;
        }

        // On success FacebookLogInCallback runs; on failure the login popup reopens.
        FacebookController.LogIn(FacebookLogInCallback, OpenLoginPopup);
    }

    void FacebookLogInCallback()
    {
        UnityEngine.Debug.Log("FacebookLogInCallback");

        // This flag moves the slider to 0.50.
        isFacebookLogIn = true;
        // An existing backend session is linked to the Facebook token and goes straight to
        // PlayGame, skipping the required-field check; otherwise the backend login uses the
        // Facebook token.
        if (BackendController.IsLoggedIn() && FacebookController.IsLoggedIn())
        {
            BackendController.LinkFacebookAccount(FacebookController.GetCurrentAccessToken(), PlayGame);
            return;
        }

        ConnectBackendWithFacebook();
    }

    public void ConnectBackendWithCustomID()
    {
        UnityEngine.Debug.Log("[Loading 7] Connect Backend With Custom ID");

        m_LoginApplePopup.SetActive(false);
        m_FacebookPopup.SetActive(false);

        // On success the player's required fields are checked; on failure OnLoginErrorCallback
        // decides which popup to show.
        BackendController.LoginWithCustomID(CheckRequidedPlayerFields, OnLoginErrorCallback);
    }

    public void ConnectBackendWithApple()
    {
        UnityEngine.Debug.Log("[Loading 7] Connect Backend With Apple");
    }

    public void ConnectBackendWithFacebook()
    {
        UnityEngine.Debug.Log("[Loading 7] Connect Backend With Facebook");

        BackendController.LoginWithFacebook(FacebookController.GetCurrentAccessToken(), CheckRequidedPlayerFields, OnLoginErrorCallback);
    }

    public void OnLoginErrorCallback(int error)
    {
        // A banned account gets its own popup with focus; any other error reopens the Facebook
        // login popup so the player can try again.
        if (error == BackendController.BACKEND_ACCOUNT_BANNED)
        {
            UnityEngine.Debug.Log("[Loading 8] Player Banned");

            m_AccountBannedPopup.SetActive(true);
            EventSystem.current.SetSelectedGameObject(m_AccountBannedPopupDefaultSelected);
        }
        else
        {
            UnityEngine.Debug.Log("[Loading 8] Login Error");
            m_FacebookPopup.SetActive(true);
        }
    }

    public void CheckRequidedPlayerFields()
    {
        // The privacy popup calls back into this method, so checks run in a fixed order: consents
        // first, then player name, then PlayGame.
        if (PlayerController.Instance.AskForGDPRConsents())
        {
            // The PrivacyGUI is looked up in the scene at call time.
            PrivacyGUI m_PrivacyGUI = Object.FindObjectOfType<PrivacyGUI>();
            m_PrivacyGUI.OpenPopup(CheckRequidedPlayerFields);
            return;
        }

        if (!PlayerController.Instance.HasPlayerName())
        {
            // The profile panel leads on to PlayGame through OnCloseProfile.
            OpenProfilePopup();
            return;
        }

        PlayGame();
    }

    public void OpenProfilePopup()
    {
        UnityEngine.Debug.Log("[Loading 9] Open Player Profile");
        m_profileGUI.OpenPanel();
    }

    public void OnCloseProfile()
    {
        UnityEngine.Debug.Log("OnCloseProfileButton");

        // Closing the profile goes straight to PlayGame without checking the fields again.
        m_profileGUI.ClosePanelProfile();
        PlayGame();
    }

    public void PlayGame()
    {
        // Ads, analytics and player registration are initialized here, after a login or the
        // offline path.
        AdsController.Init();
        isPlayGame = true;
        PlayerController.Instance.SanePlayer();

        BackendController.UpdatePlayerIfNedeed(false);

        // The player is registered with a picture only when a Facebook picture texture was
        // received.
        if(FacebookController.facebookLastResponseTexture != null)
        {
            InfoController.Instance.RegisterPlayer(PlayerController.Instance.GetPlayerId(),
                    PlayerController.Instance.GetPlayerName(), PlayerController.Instance.GetLevel(), FacebookController.facebookLastResponseTexture);
        }

        UnityEngine.Debug.Log("[Loading 9] Play Game");

        BingoAnalytics.Init();
        PlayerController.Instance.RegisterPlayerInfo();

        UnityEngine.Debug.Log("[Loading 9] Play Game only offline:" + PlayerController.Instance.Player.offlineOnly);
        // An offlineOnly player is forced into offline mode even when connected.
        if(PlayerController.Instance.Player.offlineOnly == true)
        {
            PlayerController.online = false;
        }

        UnityEngine.Debug.Log("Load Next Scene ");

        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        // The operation is stored so that Update can map its progress onto the last quarter of the
        // slider.
        m_Async = Application.LoadLevelAsync("MainMenu");
        yield return m_Async;
    }

    public void OnFacebookPage()
    {
        // Each social button opens its page through UtilsBingo and records a matching analytics
        // event.
        UtilsBingo.OpenURL("https://www.facebook.com/examplegame/");
        BingoAnalytics.TrackEventOnFacebookPage();
    }

    public void OnTwitterPage()
    {
        UtilsBingo.OpenURL("https://twitter.com/ExampleGame");
        BingoAnalytics.TrackEventOnTwitterPage();
    }

    public void OnGooglePlusPage()
    {
        UtilsBingo.OpenURL("https://plus.google.com/+ExampleGame/");
        BingoAnalytics.TrackEventOnGooglePlusPage();
    }

    public void OnInstagramPage()
    {
        UtilsBingo.OpenURL("https://www.instagram.com/example_game/");
        BingoAnalytics.TrackEventOnInstagramPage();
    }

    public void OnAccountBannedContact()
    {
        // The banned-account contact opens the page without recording an analytics event.
        UtilsBingo.OpenURL("https://www.facebook.com/examplegame/");
    }

    public void OnPrivacyPolicy()
    {
        UnityEngine.Debug.Log("OnPrivacyPolicy");
        // The privacy link comes from UtilsBingo rather than a fixed string.
        UtilsBingo.OpenURL(UtilsBingo.GetPrivacyPolicyLink());
    }

    public void OnUGCPolicy()
    {
        UnityEngine.Debug.Log("OnUGCPolicy");
        UtilsBingo.OpenURL("https://www.game.example/user-generated-content-policy/");
    }

    public void OnDebug()
    {
        UnityEngine.Debug.Log("OnDebug");
    }
}
