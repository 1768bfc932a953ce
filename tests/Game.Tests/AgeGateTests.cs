/*
 * Tests for the age gate of the family build. A first launch into MainScene is driven until the
 * "User-Age" screen tops the screen stack. The test then gives the screen's EnterAge component
 * placeholder UI objects, types digits on its keypad and presses OK. The tests check the saved
 * age, the Constants flags for sync, analytics and ads, Facebook start-up, and the keypad's input
 * rules.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AgeGateTests : GameTest
{
    /// <summary>
    /// The EnterAge component added to the current age screen by FillAgeScreen; the keypad helpers
    /// act on it.
    /// </summary>
    EnterAge gate;

    // The "User-Age" prefab's keypad (a blank placeholder here): its field, OK button and cursor.
    void FillAgeScreen(GameObject screen)
    {
        gate = screen.AddComponent<EnterAge>();
        // Bare UI objects take the places of the prefab's field, OK button (with a txt_ok child)
        // and blink cursor, all parented under the screen.
        gate.inputField = new GameObject("InputField").AddComponent<Text>();
        gate.btnOk = new GameObject("btn-ok").AddComponent<Image>();
        new GameObject("txt_ok").AddComponent<Text>().transform.SetParent(gate.btnOk.transform);
        gate.imgBlink = new GameObject("img-blink");
        foreach (var o in new Component[] { gate.inputField, gate.btnOk }) o.transform.SetParent(screen.transform);
        gate.imgBlink.transform.SetParent(screen.transform);
    }

    // A first launch of the family build (a device with no SIM country): the main menu asks for the age ("User-Age").
    void LaunchToAgeScreen()
    {
        Constants.isFamilyApp = true;
        // These flags are cleared so the launch reaches the age popup instead of skipping it.
        GamePlayUI.withCreator = UserProfile.isGetUserAgeFromPopup = false;
        Constants.AWSSync = true;
        Constants.isAgeAbove13 = false;
        Constants.isFirebaseEnable = Constants.isAdMobAdsEnable = Constants.isAppFlyerEnable = Constants.isOneSignalEnable = false;
        MainScene.isGameLoaded = false;
        // From here on, the plugin's getCountryCode call answers "0", the no-SIM case this launch
        // needs.
        AndroidJavaClass.TestAnswer("com.lannolin.androidunityplugin.PluginUtilityCollection", "getCountryCode", "0");
        SceneManager.LoadScene("MainScene");
        // Runs the engine until the top screen is named "User-Age"; the assertion fails if that
        // doesn't happen within the bound of 900.
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "User-Age", 900));
        FillAgeScreen(StackManager.Instance.PeekScreen());
        InputController.canInput = true;
    }

    void Type(string digits)
    {
        // Each digit is pressed with a fresh object named after it, which represents the keypad
        // key.
        foreach (char d in digits) gate.NumberPressed(new GameObject(d.ToString()).transform);
    }

    [Fact]
    public void AnAgeOf13TurnsSyncAnalyticsAdsAndFacebookOff()
    {
        // The test expects AWSSync to be turned off, so the finally block sets it back to true.
        try
        {
            LaunchToAgeScreen();
            Type("13");
            gate.OKPressed(gate.btnOk.transform);
            EngineHost.RunSeconds(6);

            Assert.Equal(13, PlayerPrefs.GetInt("userage"));
            Assert.False(Constants.AWSSync);
            Assert.False(Constants.isAgeAbove13);
            Assert.False(Constants.isFirebaseEnable || Constants.isAdMobAdsEnable || Constants.isAppFlyerEnable);
            Assert.False(FacebookManager.Instance.isFBInitialized);
            Assert.False(Constants.isOneSignalEnable);
            Assert.NotEqual("User-Age", StackManager.Instance.PeekScreen().name);
            Assert.Empty(EngineHost.Exceptions);
        }
        finally { Constants.AWSSync = true; }
    }

    [Fact]
    public void AnAgeOver13StartsAnalyticsAdsAndFacebook()
    {
        LaunchToAgeScreen();
        Type("14");
        gate.OKPressed(gate.btnOk.transform);
        EngineHost.RunSeconds(6);

        Assert.True(Constants.AWSSync);
        Assert.True(Constants.isAgeAbove13);
        Assert.True(Constants.isFirebaseEnable && Constants.isAdMobAdsEnable && Constants.isAppFlyerEnable);
        Assert.True(FacebookManager.Instance.isFBInitialized);
    }

    [Fact]
    public void TheKeypadTakesNoLeadingZeroAndAtMostThreeDigits()
    {
        InputController.canInput = true;
        var screen = new GameObject("User-Age");
        FillAgeScreen(screen);
        // Pressing OK with an empty field saves nothing, so "userage" stays unset and reads the
        // default -1.
        gate.OKPressed(gate.btnOk.transform);
        Assert.Equal(-1, PlayerPrefs.GetInt("userage", -1));

        // For "0250", the leading 0 is dropped, then 2, 5 and 0 give "250". A fourth digit would
        // be refused, so the OK button turns fully opaque.
        Type("0250");
        Assert.Equal("250", gate.userAge);
        Assert.Equal(1f, gate.btnOk.color.a);

        // Cancel empties the field, dims OK below full alpha and shows the cursor again.
        gate.CancelPressed(null);
        Assert.Equal("", gate.inputField.text);
        Assert.True(gate.btnOk.color.a < 1f);
        Assert.True(gate.imgBlink.activeSelf);
    }
}
