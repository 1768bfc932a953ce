/*
 * Runs the main menu screen. It shows the Play button once the menu animation flag is set, and it
 * shows or hides the Facebook connect button based on network and login state. The one-time
 * startup runs from the DataLoadDone setter, and only when both the data-load and animation flags
 * are true. Pressing Play waits for data loading if needed, then opens gameplay directly or the
 * episode screen. While the screen is enabled, a butterfly image moves back and forth between
 * random targets. OnDisable stops that loop and removes the event handlers added in OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using DG.Tweening;
using LannoLin.Controllers;

public class MainScene : MonoBehaviour, INavigationController
{   
    /// <summary>
    /// Shown only while a Play tap is waiting for data loading to finish; hidden again before the
    /// next screen opens.
    /// </summary>
    public GameObject loadingScreen;
    /// <summary>
    /// Created only on demand in UserLanguageSelection, together with activity; getCountryCode uses
    /// both, so they are null before that.
    /// </summary>
    AndroidJavaClass plugin;
    AndroidJavaObject activity;
    public Button btnFBConnect;
    public Button btnPlay;

    public AudioClip LogoSound;
    /// <summary>
    /// Set by a Play tap and never reset in this class; after that it blocks the language popup and
    /// the Facebook popup.
    /// </summary>
    bool PlayButtonPressed = false;
    private bool dataLoadDone = false;
    private bool mainMenuAnimationDone = false;
    /// <summary>
    /// Makes sure StartupMainScreen runs at most once per instance.
    /// </summary>
    private bool mainSceneOperationInitialized = false;
    /// <summary>
    /// Computed by HandleFBConnectButton and read again by the MainMenuAnimationDone setter, so the
    /// button state can be applied later if the launch pref was not yet 1.
    /// </summary>
    private bool doEnableFacebookButton = false;
    public static int dataLoadProgress = 0;
    /// <summary>
    /// Static, so it keeps its value when this object is disabled and enabled again; OnEnable uses
    /// it to run the reward check and screen logging on a return visit.
    /// </summary>
    public static bool isGameLoaded = false;
    public RectTransform ButterFly;
    public List<Sprite> butterFly_Sprite;
    /// <summary>
    /// Must not be empty, because SetButterFly indexes it with Random.Range(0, Count).
    /// </summary>
    public List<RectTransform> butterflyPlacingPosition;
    /// <summary>
    /// Start position recorded in Awake and restored in OnDisable, so every enable starts the loop
    /// from the same spot.
    /// </summary>
    Vector3 butterFlyPos;

    public bool DataLoadDone
    {
        get => dataLoadDone;
        set
        {
            dataLoadDone = value;
            // Startup needs both flags and runs once. For example, if Start has already set
            // MainMenuAnimationDone, then setting DataLoadDone = true triggers the startup;
            // setting it again does nothing.
            if (dataLoadDone && mainMenuAnimationDone && (!mainSceneOperationInitialized))
            {
                mainSceneOperationInitialized = true;
                StartupMainScreen();
            }

        }
    }
    public static event System.Action OnMainMenuInitiazed;
    public bool MainMenuAnimationDone
    {
        get => mainMenuAnimationDone;
        set
        {
            mainMenuAnimationDone = value;
            // Only shows the buttons; it does not start the startup. The Facebook button is
            // applied only when the launch pref equals 1.
            if (mainMenuAnimationDone && (!mainSceneOperationInitialized))
            {
                btnPlay.gameObject.SetActive(true);
                if (PlayerPrefs.GetInt("isAppLunchFacebook", -1) == 1)
                {
                    btnFBConnect.gameObject.SetActive((doEnableFacebookButton) ? true : false);
                }
            }


        }
    }
    /// <summary>
    /// Needs an active object named "Cameras" that carries a MainMenuDataLoadAsync component.
    /// </summary>
    void EnableAsyncLoadControllers()
    {
        GameObject go = GameObject.Find("Cameras");
        go.GetComponent<MainMenuDataLoadAsync>().enabled = true;
    }


    /// <summary>
    /// Runs before Start. On the second launch it moves the launch pref from 0 (written by Start on
    /// the first launch) to 1. This means the Facebook button stays untouched by these setters only
    /// during the first launch.
    /// </summary>
    void Awake()
    {
        int lastlevell = 0;
        int.TryParse(PlayerPrefs.GetString("lastPlayedLevel", "0"), out lastlevell);

        butterFlyPos = ButterFly.position;

        if (PlayerPrefs.GetInt("isAppLunchFacebook", -1) == 0)
        {
            PlayerPrefs.SetInt("isAppLunchFacebook", 1);
        }
    }
    // Use this for initialization
    void Start()
    {
        // Setting this immediately shows the Play button.
        MainMenuAnimationDone = true;
        Invoke("StartBGMusic", 0.2f);
        // The pref is -1 only on a fresh install, so this marks the first launch as 0.
        if (PlayerPrefs.GetInt("isAppLunchFacebook", -1) == -1)
        {
            PlayerPrefs.SetInt("isAppLunchFacebook", 0);
        }
        PlayerPrefs.SetInt("LaunchLoadingScreen", 0);
    }

    void StartBGMusic()
    {
        UIAudioController.Instance.EnableBGSoundForUI();
    }

    /// <summary>
    /// Every subscription here is removed in OnDisable. This keeps static events from calling a
    /// disabled screen or piling up duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        FacebookManager.OnInitCompleted += OnInitCompleted;
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        btnPlay.onClick.AddListener(OnPlayButtonPressed);
        btnFBConnect.onClick.AddListener(OnFBConnectButtonPressed);

        // True only after a previous startup, meaning the player has come back to the menu.
        if (isGameLoaded)
        {
            GameUIController.Instance.CheckLocalNotificationReward();
            flurryLog();
        }
        HandleFBConnectButton();

        MainMenuDataLoadAsync.OnUserAgeFetched += OnUserAgeFetchedResult;
        // Starts the butterfly loop 2 s after enabling.
        Invoke("SetButterFly", 2);
    }

    void OnDisable()
    {
        PlayerPrefs.SetInt("isAppLunchFacebook", 1);
        // Stops the running tween, any pending SetButterFly call, and the waiting coroutine
        // (stopped by name because it was started by name). Then it puts the butterfly back at its
        // start position.
        if (DOTween.IsTweening(ButterFly.transform))
            ButterFly.transform.DOKill();

        if (IsInvoking("SetButterFly"))
            CancelInvoke("SetButterFly");

        StopCoroutine("OnButterFlyAnimationComplete");
        ButterFly.position = butterFlyPos;
        FacebookManager.OnInitCompleted -= OnInitCompleted;
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        MainMenuDataLoadAsync.OnUserAgeFetched -= OnUserAgeFetchedResult;
    }

    public void AskForUserAgeConfirmation()
    {
        UserProfile.isGetUserAgeFromPopup = true;
        StackManager.Instance.SpawnUIScreen("User-Age", false, true);
    }

    /// <summary>
    /// Calls a static Java method on the plugin, so plugin and activity must already exist. A
    /// result of "0" means no code and becomes an empty string.
    /// </summary>
    public string getCountryCode()
    {
        string res = "0";
        res = plugin.CallStatic<string>("getCountryCode", activity);

        if (res.Equals("0"))
        {
            return string.Empty;
        }
        else
        {
            return res;
        }
    }

    /// <summary>
    /// Pushes this screen, fires the initialized event, starts lives and the daily bonus, applies
    /// the first-launch language, then settles the age flags. Finally it marks the game as loaded.
    /// </summary>
    private void StartupMainScreen()
    {
        StackManager.Instance.PushScreen(gameObject);
        if (OnMainMenuInitiazed != null)
        {
            OnMainMenuInitiazed();
        }
        if (GamePlayUI.withCreator)
        {
            GameUIController.Instance.UICanvas.transform.Find("CreatorUI").gameObject.SetActive(true);
        }
        if (UnbiasedTime.Instance)
        {
            
        }
        LifeController.Instance.Init();
        DayManager_DailyBonus.Instance.isRewardAvailableForDay();
        CheckForUserLanguage();
        Invoke("flurryLog", 2f);
        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        PlayerPrefs.SetInt("isReplayButtonPress", 0);

        //user age
        if (!Constants.isFamilyApp)
        {
            PlayerPrefs.SetInt("userage", 1001);
            Constants.isAgeAbove13 = true;
            if (GamePlayUI.withCreator)
            {
                PlayerPrefs.SetInt("userage", 10);
            }
        }

        // Skipped when the age is still -1, which is what CheckForUserLanguage writes on the very
        // first launch. In a family app the age then has to come from elsewhere.
        if (PlayerPrefs.GetInt("userage", -1) > -1 && !UserProfile.isGetUserAgeFromPopup)
        {
            int age = PlayerPrefs.GetInt("userage", -1);
            // An age of exactly 13 takes the under-13 branch.
            if (age > 13)
            {
                Constants.isAgeAbove13 = true;
                GameObject go = GameObject.Find("Cameras");
                go.GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(true);
            }
            else
            {
                Constants.isAgeAbove13 = false;
                Constants.AWSSync = false;
                GameObject go = GameObject.Find("Cameras");
                go.GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(false);
            }
        }
        isGameLoaded = true;
        UserProfile.instance.GameLoadingTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Gives the butterfly a random sprite and moves it to a random target over 7 s. If the object
    /// is still active when that finishes, the return trip starts from the position recorded here.
    /// </summary>
    void SetButterFly()
    {
        if (ButterFly != null)
        {
            Vector3 pos = ButterFly.position;
            ButterFly.Find("blue_butterfly_Board/blue_butter").GetComponent<Image>().sprite = butterFly_Sprite[UnityEngine.Random.Range(0, butterFly_Sprite.Count)];
            ButterFly.DOMove(butterflyPlacingPosition[UnityEngine.Random.Range(0, butterflyPlacingPosition.Count)].position, 7).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (gameObject.activeSelf)
                    StartCoroutine("OnButterFlyAnimationComplete", pos);
            });
        }
    }

    /// <summary>
    /// Waits 3 s, then flies to the start point mirrored in x over 7 s, and schedules the next
    /// cycle 2 s later. Starting at (120, 300, 0), it returns to (-120, 300, 0). The next cycle
    /// records that point, so its return goes back to x = 120, and the sides keep alternating.
    /// </summary>
    IEnumerator OnButterFlyAnimationComplete(Vector3 pos)
    {
        yield return new WaitForSeconds(3);
        ButterFly.DOMove(new Vector3(-pos.x, pos.y, pos.z), 7).SetEase(Ease.Linear).OnComplete(() =>
        {
            Invoke("SetButterFly", 2);
        });

    }
    /// <summary>
    /// Only the first time this event arrives does it block input for 2 s and schedule the language
    /// suggestion. The pref is then set so that never happens again. The Facebook button is
    /// refreshed 0.5 s later in every case.
    /// </summary>
    void OnUserAgeFetchedResult(bool isResult)
    {
        if (PlayerPrefs.GetInt("systemLanguageOnLaunchPopup", 0) == 0)
        {
            InputController.Instance.DisableInputForDelay(2f);
            Invoke("UserLanguageSelection", 0.2f);
        }
        PlayerPrefs.SetInt("systemLanguageOnLaunchPopup", 1);
       
        Invoke("HandleFBConnectButton", 0.5f);
    }

    void flurryLog()
    {
        FlurryController.Instance.LogFlurryScreen("Main_Screen", false, true);

    }

    /// <summary>
    /// Runs once per install. It resets the stored age to -1 and sets the age check flag. If the
    /// device language is not English and a locale with the same code exists, it switches to that
    /// locale; FindIndex returns -1 when none matches.
    /// </summary>
    void CheckForUserLanguage()
    {
        if (PlayerPrefs.GetInt("systemLanguageOnLaunch", 0) == 0)
        {
            PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
            PlayerPrefs.SetInt("userage", -1);
            PlayerPrefs.SetInt("CheckSystemLanguageUserAge", 1);
            string systemLanguage = GetSystemLanguageCode();

            if (systemLanguage != "EN")
            {
                int x = LocaleManager.Instance.locales.FindIndex((item) => item.languageLocale == systemLanguage);
                if (x != -1)
                {
                    LocaleManager.Instance.ChangeLocale(LocaleManager.Instance.locales[x], false);
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the device language maps to "EN". That includes languages
    /// GetSystemLanguageCode does not list, because they also fall back to "EN".
    /// </summary>
    void UserLanguageSelection()
    {
        string systemLanguage = GetSystemLanguageCode();
        if (systemLanguage == "EN")
        {
            // The suggestion comes from the currency code first. Only if that is empty does it
            // fall back to the Android country code, converted through the alpha-code lookup.
            string suggestedLangauge = InAppDataManager.Instance.getLanguageFromCurrancyCode();

            bool canDisplay = false;
            if (suggestedLangauge != string.Empty)
            {
                canDisplay = true;
            }
            else
            {
                if (plugin == null)
                {
                    plugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
                    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                }
                suggestedLangauge = getCountryCode();

                if (suggestedLangauge != string.Empty)
                {
                    suggestedLangauge = InAppDataManager.Instance.GetcountryFromAlphaCode(suggestedLangauge.ToUpper());
                    canDisplay = (suggestedLangauge == string.Empty) ? false : true;
                }
            }

            if (canDisplay)
            {
                InputController.Instance.DisableInputForDelay(2);
                // The popup appears only while this screen is top of the stack and Play has not
                // been tapped.
                if (suggestedLangauge != string.Empty && StackManager.Instance.PeekScreen() == this.gameObject && !PlayButtonPressed)
                {
                    StartCoroutine("CallLanguagePopUp", suggestedLangauge);
                }
            }
        }
    }
    /// <summary>
    /// Rechecks PlayButtonPressed after the 0.3 s wait, because a Play tap can arrive during the
    /// delay.
    /// </summary>
    IEnumerator CallLanguagePopUp(string SuggestedLanguageCode)
    {
        yield return new WaitForSeconds(0.3f);
        if (!PlayButtonPressed)
        {
            GameObject popup = StackManager.Instance.SpawnUIScreen("languageSelection_new", false, true);
            if (popup != null)
            {
                popup.GetComponent<languageSelectionForLaunch>().DefaultLanguageCode = "EN";
                popup.GetComponent<languageSelectionForLaunch>().SuggestedLanguageCode = SuggestedLanguageCode;
            }
        }
    }
    /// <summary>
    /// Input is re-enabled whether or not the popup is spawned.
    /// </summary>
    public void SpawnFacebookPopup()
    {
        if (StackManager.Instance.PeekScreen() == this.gameObject && !PlayButtonPressed && Constants.isFacebookAvaiable)
        {
            StackManager.Instance.SpawnUIScreen("FacebookLogin", false, true);
        }
        InputController.Instance.EnableInput();
    }
    private void OnInitCompleted(bool isLoggedIn)
    {
        HandleFBConnectButton();
    }

    private void OnLoginCompleted(bool isSuccess)
    {
        HandleFBConnectButton();
    }
    public bool isInternetAvailable()
    {
        return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ? true : false;
    }
    /// <summary>
    /// When offline, the button is always shown. When online, it is shown only if the user is not
    /// logged in. The result is applied only when the launch pref is 1; otherwise it is just stored
    /// for the MainMenuAnimationDone setter.
    /// </summary>
    private void HandleFBConnectButton()
    {
        if (Constants.isFacebookAvaiable)
        {
            if (btnFBConnect != null)
            {

                doEnableFacebookButton = false;
                if (isInternetAvailable())
                {
                    doEnableFacebookButton = (FacebookManager.Instance.isUserLoggedIn()) ? false : true;
                }
                else
                {
                    doEnableFacebookButton = true;
                }
                if (PlayerPrefs.GetInt("isAppLunchFacebook", -1) == 1)
                {
                    btnFBConnect.gameObject.SetActive((doEnableFacebookButton) ? true : false);
                }
            }
        }
    }
    /// <summary>
    /// Ignored while input is blocked. The 7 s input block covers the screen transition.
    /// </summary>
    void OnPlayButtonPressed()
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(btnFBConnect);
            PlayButtonPressed = true;
            if (InputController.Instance != null)
            {
                InputController.Instance.DisableInputForDelay(7f);
            }
            StartCoroutine("PlayButtonPress");
        }
    }


    /// <summary>
    /// If data is already loaded, it waits only 0.3 s. Otherwise it shows the loading screen and
    /// checks DataLoadDone every frame until it is true.
    /// </summary>
    IEnumerator PlayButtonPress()
    {
        if (dataLoadDone)
        {
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            loadingScreen.SetActive(true);
            yield return new WaitUntil(() => { bool c = true; return DataLoadDone == c; });
        }
        loadingScreen.SetActive(false);
        // Logs the Play button only the first time it is tapped on this install.
        if (PlayerPrefs.GetInt("Flurry_Play_Button", 0) == 0)
        {
            PlayerPrefs.SetInt("Flurry_Play_Button", 1);
            FlurryController.Instance.LogFlurryScreen("Play_Button", true);
        }
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 1);
        PlayerPrefs.SetInt("isAppLunchFacebook", 1);
        // With the creator UI and sort flow on, it opens gameplay and adds four components to its
        // root panel. This menu is not despawned in that case, unlike the other two routes.
        if (GamePlayUI.withCreator && GamePlayUI.enableSortFlow)
        {
            StackManager.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);
            GameObject gameplayScreen = GamePlayUI.instance.GamePlayRootPanel;
            gameplayScreen.AddComponent<GameProcess>();
            gameplayScreen.AddComponent<GamePlay>();
            gameplayScreen.AddComponent<LevelReader>();
            gameplayScreen.AddComponent<MatchIndicator>();
        }
        else if (PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) == 0 && UserProfile.LastUnlokedLevel == 1)
        {
            PlayerPrefs.SetInt("FirstLevelOnLaunch", 1);
            UserProfile.SetCurrentLevel(1);
            StackManager.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);
            // The key built here is "storyBoard1_display".
            PlayerPrefs.SetInt("storyBoard" + 1 + "_display", 1);
            GameObject gameplayScreen = GamePlayUI.instance.GamePlayRootPanel;
            gameplayScreen.AddComponent<GameProcess>();
            gameplayScreen.AddComponent<GamePlay>();
            gameplayScreen.AddComponent<LevelReader>();
            gameplayScreen.AddComponent<MatchIndicator>();
            gameObject.OnWindowDepawned();
        }
        else
        {
            PlayerPrefs.SetInt("FirstLevelOnLaunch", 2);
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData != null)
            {
                // Resets the current episode to 0 before the episode screen is spawned.
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            }
            StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 2f, true);
            gameObject.OnWindowDepawned();
        }
    }

    /// <summary>
    /// Pushes the prespawned episode and boost screens, so they sit under gameplay on the stack. It
    /// then uses a life, opens gameplay with its four components, and hides this menu.
    /// SingleOrDefault throws if two entries share a screen name.
    /// </summary>
    void playFirstlaunch()
    {
        var EpisodeScreen = StackManager.Instance.prespawedScreens.SingleOrDefault(item => item.screenName == "EpisodeScreen");
        if (EpisodeScreen != null && EpisodeScreen.screenObject != null)
            StackManager.Instance.PushScreen(EpisodeScreen.screenObject);

        var BoostScreen = StackManager.Instance.prespawedScreens.SingleOrDefault(item => item.screenName == "BoostScreen");
        if (BoostScreen != null && BoostScreen.screenObject != null)
            StackManager.Instance.PushScreen(BoostScreen.screenObject);

        LifeController.Instance.ReduceLife();
        StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);
        GameObject gameplayScreen = GamePlayUI.instance.GamePlayRootPanel;
        gameplayScreen.AddComponent<GameProcess>();
        gameplayScreen.AddComponent<GamePlay>();
        gameplayScreen.AddComponent<LevelReader>();
        gameplayScreen.AddComponent<MatchIndicator>();
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blocks input for 0.5 s and delays the action by 0.1 s, so the tap sound can play first.
    /// </summary>
    void OnFBConnectButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(btnFBConnect);
            Invoke("connectButtonTap", 0.1f);
        }

    }

    /// <summary>
    /// When offline, it opens the connection screen with isConnectionCalled cleared. When online
    /// but logged out, it opens the connection screen. When already logged in, it only refreshes
    /// the button.
    /// </summary>
    void connectButtonTap()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject InternetDis = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            InternetDis.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            return;
        }
        else if (!FacebookManager.Instance.isUserLoggedIn())
        {
            StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 1f, true);
        }
        else
        {
            HandleFBConnectButton();

        }

    }

    public bool OnBackButton()
    {
        return true;
    }

    /// <summary>
    /// Matches names from Unity's SystemLanguage enum by substring, and the first match wins. Any
    /// language not listed, including plain "Chinese", returns "EN". These codes are compared with
    /// languageLocale in CheckForUserLanguage.
    /// </summary>
    public string GetSystemLanguageCode()
    {
        string languageCode = "EN";
        string langauge = Application.systemLanguage.ToString();

        if (langauge.Contains("Czech"))
        {
            languageCode = "CS";
        }
        else if (langauge.Contains("Danish"))
        {
            languageCode = "DA";
        }
        else if (langauge.Contains("German"))
        {
            languageCode = "DE";
        }
        else if (langauge.Contains("English"))
        {
            languageCode = "EN";
        }
        else if (langauge.Contains("Spanish"))
        {
            languageCode = "ES";
        }
        else if (langauge.Contains("Finnish"))
        {
            languageCode = "FI";
        }
        else if (langauge.Contains("French"))
        {
            languageCode = "FR";

        }
        else if (langauge.Contains("Indonesian"))
        {
            languageCode = "IN";
        }
        else if (langauge.Contains("Italian"))
        {
            languageCode = "IT";
        }
        else if (langauge.Contains("Japanese"))
        {
            languageCode = "JA";

        }
        else if (langauge.Contains("Korean"))
        {
            languageCode = "KO";
        }
        else if (langauge.Contains("Dutch"))
        {
            languageCode = "NL";
        }
        else if (langauge.Contains("Norwegian"))
        {
            languageCode = "NO";
        }
        else if (langauge.Contains("Polish"))
        {
            languageCode = "PL";
        }
        else if (langauge.Contains("Portuguese"))
        {
            languageCode = "PT";
        }
        else if (langauge.Contains("Russian"))
        {
            languageCode = "RU";
        }
        else if (langauge.Contains("Swedish"))
        {
            languageCode = "SV";
        }
        else if (langauge.Contains("Turkish"))
        {
            languageCode = "TR";
        }
        else if (langauge.Contains("Vietnamese"))
        {
            languageCode = "VI";
        }
        else if (langauge.Contains("ChineseSimplified"))
        {
            languageCode = "ZHsi";
        }
        else if (langauge.Contains("ChineseTraditional"))
        {
            languageCode = "ZHtr";
        }
        else
        {
            languageCode = "EN";
        }

        return languageCode;

    }

}
