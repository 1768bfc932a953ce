/*
 * Tests the settings screen, the language picker, the audio toggles and pausing a level.
 * MainMenuSidePanel builds the side panel and both screens by hand, with the child objects they
 * need, and then steps once. The tests open settings through the panel and inspect texts, toggles,
 * PlayerPrefs and recorded Android calls. The audio test drives AudioManager's static toggles
 * against a playing music source, and PauseTests runs a level to a pause and a resume.
 */
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    static GameObject Ui(string name, Transform parent) => MainMenuObjects.Ui(name, parent);

    // The main menu's right side panel, and the "settings-screen-content" and "SelectLanguage" screens it opens (their prefabs are blank placeholders here).
    static RightSide_Panel MainMenuSidePanel()
    {
        Constants.isAgeAbove13 = true;
        var canvas = MainMenuObjects.Build();

        var side = Ui("RightSide_Panel", canvas.transform);
        // The object stays inactive while its fields are filled. Unity runs the components'
        // start-up only when it is activated, so by then every reference is set.
        side.SetActive(false);
        var panel = side.AddComponent<RightSide_Panel>();
        side.AddComponent<DG.Tweening.DOTweenAnimation>();
        panel.SettingsButton = Ui("btn-settings", side.transform).AddComponent<Image>();
        panel.MapButton = Ui("btn-map", side.transform).AddComponent<Image>();
        panel.InboxButton = Ui("btn-inbox", side.transform).AddComponent<Image>();
        panel.go_Background = Ui("bg", side.transform);
        side.SetActive(true);

        var settings = MainMenuObjects.Screen("settings-screen-content", canvas);
        var screen = settings.AddComponent<SettingsScreen>();
        screen.languageFlag = Ui("flag", Ui("btn-language", settings.transform).transform).AddComponent<Image>();
        screen.language_Flag = Ui("flag", Ui("btn-language-2", settings.transform).transform).AddComponent<Image>();
        screen.BtnFacebookConnect = Ui("btn-facebook", settings.transform).transform;
        Ui("Text-title", screen.BtnFacebookConnect).AddComponent<Text>();
        Ui("Reward-Panel", screen.BtnFacebookConnect);
        screen.BtnGoogleLogin = Ui("btn-google", settings.transform).transform;
        screen.txt_email = Ui("txt-email", settings.transform).AddComponent<Text>();
        screen.txt_appverstion = Ui("txt-version", settings.transform).AddComponent<Text>();
        screen.txt_playerid = Ui("txt-playerid", settings.transform).AddComponent<Text>();
        screen.BtnRVConnect = Ui("btn-rv", settings.transform).transform;
        Ui("Login-Panel", screen.BtnRVConnect);
        Ui("Logout-Panel", screen.BtnRVConnect);
        screen.notificationContainer = Ui("btn-notification", settings.transform);
        // The checkmark path built here is the one the first test finds to read the notification
        // state.
        Ui("img-checkmark", Ui("Image-icon-1", screen.notificationContainer.transform).transform);
        screen.BtnSupport = Ui("btn-support", settings.transform);

        var select = MainMenuObjects.Screen("SelectLanguage", canvas);
        var language = select.AddComponent<SelectLanguage>();
        var scroll = Ui("Scroll", select.transform);
        scroll.AddComponent<ScrollRect>();
        language.languagePanel = Ui("Content", scroll.transform).transform;
        language.langaugeButtonTemplate = Ui("LanguageButton", select.transform).transform;
        // The template stays inactive; the list is expected to hold one copy per available locale,
        // each with icon, name text and toggle children.
        language.langaugeButtonTemplate.gameObject.SetActive(false);
        language.langaugeButtonTemplate.gameObject.AddComponent<Button>();
        Ui("Image-icon", language.langaugeButtonTemplate).AddComponent<Image>();
        Ui("Text-LangName", language.langaugeButtonTemplate).AddComponent<Text>();
        Ui("Toggle", language.langaugeButtonTemplate).AddComponent<Toggle>();
        // One step lets the newly added components start before the tests use them.
        EngineHost.Step();
        return panel;
    }

    [Fact]
    public void SettingsShowTheVersionAndTurnNotificationsOff()
    {
        var panel = MainMenuSidePanel();
        // Opening settings through the panel pushes the settings screen, and the test reaches it
        // as the panel's SettingContent.
        panel.SetPanelActive("settings");
        EngineHost.RunSeconds(1);
        var screen = panel.SettingContent.GetComponent<SettingsScreen>();
        var check = screen.notificationContainer.transform.Find("Image-icon-1/img-checkmark").gameObject;
        // The version label is "V " followed by the profile's AppVersion.
        Assert.Equal("V " + UserProfile.instance.AppVersion, screen.txt_appverstion.text);
        Assert.True(check.activeSelf);
        Assert.Equal("settings-screen-content", StackManager.Instance.PeekScreen().name);

        // Notifications start on, with the checkmark shown. Pressing turns them off, hides the
        // checkmark and stores 0; 1 is passed as the default so an unset value would fail.
        screen.OnNotificationPressed(screen.notificationContainer.transform);
        Assert.False(check.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("notificationsEnabled", 1));

        // After ten seconds of play, pausing the app is when a SetLocalNotification call would
        // show up; with notifications off, none may be recorded.
        EngineHost.RunSeconds(10);
        EngineHost.SetApplicationPaused(true);
        Assert.DoesNotContain(AndroidJavaClass.Calls, c => c.methodName == "SetLocalNotification");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLanguageScreenListsTheLanguagesAndSwitchesToTheChosenOne()
    {
        var panel = MainMenuSidePanel();
        panel.SetPanelActive("settings");
        EngineHost.RunSeconds(1);
        panel.SettingContent.GetComponent<SettingsScreen>().OnSelectLanguageButtonPressed();
        EngineHost.RunSeconds(1);

        var list = Object.FindObjectOfType<SelectLanguage>().languagePanel;
        Assert.Equal("SelectLanguage", StackManager.Instance.PeekScreen().name);
        // Entries are named by English language name and labelled with the native name, e.g.
        // "French" shows "Français"; English is first and starts selected.
        Assert.Equal("English", list.GetChild(0).name);
        Assert.Equal(LocaleManager.Instance.locales.Count(l => l.isAvailable), list.childCount);
        Assert.True(list.Find("English/Toggle").GetComponent<Toggle>().isOn);
        Assert.Equal("Français", list.Find("French/Text-LangName").GetComponent<Text>().text);

        // Choosing French sets locale FR, stores "French" and moves the selected toggle from
        // English to French.
        Object.FindObjectOfType<SelectLanguage>().OnLanguageSelected(list.Find("French").GetComponent<Button>());

        Assert.Equal("FR", LocaleManager.Instance.currentLocale.languageLocale);
        Assert.Equal("French", PlayerPrefs.GetString("CurrentLanguage"));
        Assert.True(list.Find("French/Toggle").GetComponent<Toggle>().isOn);
        Assert.False(list.Find("English/Toggle").GetComponent<Toggle>().isOn);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SoundAndMusicChoicesAreKeptAndStopTheMusic()
    {
        PlayerPrefs.SetInt("isSoundEnabled", 1);
        // The stored values come out inverted: isSoundEnabled=1 reads as sound off and
        // isMusicEnabled=0 as music on; switching music off then writes 1.
        PlayerPrefs.SetInt("isMusicEnabled", 0);
        var audio = new GameObject("UIAudioController");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<UIAudioController>();
        Assert.False(AudioManager.isSoundEnabled);
        Assert.True(AudioManager.isMusicEnabled);

        var music = new GameObject("BGMusic");
        // The clip is assigned while the object is inactive, so the sound component sees it on
        // activation and, with music on, starts playing.
        music.SetActive(false);
        music.AddComponent<AudioSource>();
        music.AddComponent<PlaySounds>().SoundClip = Resources.Load<AudioClip>("Sounds/MainMenuBG");
        music.SetActive(true);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);

        // Switching music off stops the playing source, and switching it on again restarts it.
        AudioManager.ToggleMusicStatus();
        Assert.False(music.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("isMusicEnabled"));
        AudioManager.ToggleSoundStatus();
        Assert.Equal(0, PlayerPrefs.GetInt("isSoundEnabled"));

        AudioManager.ToggleMusicStatus();
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        music.SetActive(false);
    }
}

/// <summary>
/// Runs level 3 to a pause through the pause button and a resume from the pause screen, checking
/// the pause flag, the stack and orientation lock.
/// </summary>
public class PauseTests : GameTest
{
    [Fact]
    public void PausingALevelHoldsItAndResumingLetsItGoOn()
    {
        // Help is off so only the objective popup is shown before the pause.
        Constants.showHelp = false;
        GamePlayScreen.BuildScene();
        EngineHost.Step();
        GamePlayScreen.Build();
        GamePlayScreen.StartLevel(3);
        EngineHost.RunSeconds(1.2f);
        GamePlayScreen.ShowObjectivePopup();
        EngineHost.RunSeconds(8);

        var screen = MainMenuObjects.Screen("GamePauseScreen", StackManager.Instance.UICanvas);
        screen.AddComponent<DG.Tweening.DOTweenAnimation>();
        var paused = screen.AddComponent<GamePaused>();
        MainMenuObjects.Ui("Paused-Content", screen.transform);
        // Exceptions raised while the level ran are counted here, so only new ones between pause
        // and resume fail the test.
        int failures = EngineHost.Exceptions.Count;
        GamePlayUI.instance.btnPause.GetComponent<PauseButton>().PauseGame(true);
        EngineHost.Step();
        Assert.Equal("GamePauseScreen", StackManager.Instance.PeekScreen().name);
        Assert.True(GamePlayUI.instance.isGamePaused);
        // Pausing also locks the orientation.
        Assert.True(OrientationDetector.Instance.isOrientationLocked);

        EngineHost.RunSeconds(1.5f);
        // The 1.5 s lets the pause screen finish appearing; resuming clears isGamePaused and hides
        // the screen.
        paused.OnResumeButtonPressed(null);
        EngineHost.RunSeconds(1);
        Assert.False(screen.activeSelf);
        Assert.False(GamePlayUI.instance.isGamePaused);
        Assert.Equal(failures, EngineHost.Exceptions.Count);
    }
}
