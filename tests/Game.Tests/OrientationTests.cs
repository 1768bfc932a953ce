/*
 * Drives the orientation handling through scripted plugin answers and screen sizes. Each test sets
 * the device's replies and screen, builds a canvas, advances engine time, then checks the scaler's
 * match value and the detector's state. The expected values are 1.0 for portrait, 0.7 for
 * landscape and 0.0 for an extra-tall portrait screen. A lock holds the portrait value until it is
 * released.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OrientationTests : GameTest
{
    const string Plugin = "com.lannolin.androidunityplugin.PluginUtilityCollection";

    /// <summary>
    /// The trigger is added on the same object as the scaler, and the tests read the returned
    /// scaler to see what the trigger did.
    /// </summary>
    static CanvasScaler Canvas()
    {
        var canvas = new GameObject("UICanvas");
        var scaler = canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<OrientationChangedTrigger>();
        return scaler;
    }

    // The device's answers to the orientation plugin, and its screen.
    static void Device(bool autoRotation, int width, int height)
    {
        AndroidJavaClass.TestAnswer(Plugin, "getOrientationFlag", autoRotation);
        AndroidJavaClass.TestAnswer(Plugin, "getScreenOrientation", "portrait");
        Screen.width = width;
        Screen.height = height;
        // The flag is static, so it is reset here to keep an earlier test's loaded state from
        // carrying over.
        MainScene.isGameLoaded = false;
    }

    [Fact]
    public void TurningTheDeviceRescalesTheCanvasForLandscapeAndBack()
    {
        Device(true, 1080, 1920);
        var scaler = Canvas();
        Assert.Equal(1.0f, scaler.matchWidthOrHeight);

        Screen.width = 1920; Screen.height = 1080;
        // The first turn is given 2.5 s for the detector to see the new size and report
        // LandscapeLeft; the turn back only needs 0.5 s.
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(ScreenOrientation.LandscapeLeft, OrientationDetector.Instance.currentOrientation);
        Assert.Equal(0.7f, scaler.matchWidthOrHeight);

        Screen.width = 1080; Screen.height = 1920;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(1.0f, scaler.matchWidthOrHeight);
    }

    [Fact]
    public void ALockedOrientationIgnoresTheTurnUntilUnlocked()
    {
        Device(true, 1080, 1920);
        var scaler = Canvas();
        // While locked, the landscape size must leave the scaler at 1.0, and autorotation to
        // landscape left is switched off.
        OrientationDetector.Instance.LockOrientation();
        Screen.width = 1920; Screen.height = 1080;
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(1.0f, scaler.matchWidthOrHeight);
        Assert.False(Screen.autorotateToLandscapeLeft);

        OrientationDetector.Instance.UnlockOrientation();
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0.7f, scaler.matchWidthOrHeight);
    }

    [Fact]
    public void WithAutoRotationOffTheDevicesPortraitIsKept()
    {
        // Auto-rotation is off and the screen starts landscape-sized; the game is expected to
        // force portrait, so height ends up above width.
        Device(false, 1920, 1080);
        var scaler = Canvas();
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(Screen.height > Screen.width);
        Assert.Equal(1.0f, scaler.matchWidthOrHeight);
    }

    [Fact]
    public void AnExtraTallPortraitScreenMatchesTheWidth()
    {
        Device(true, 1080, 2280);
        Assert.NotNull(OrientationDetector.Instance);
        // One step lets the detector measure the 1080x2280 screen before the canvas exists, so the
        // canvas built afterwards starts at 0, matching the width.
        EngineHost.Step();
        var scaler = Canvas();
        Assert.True(OrientationDetector.Instance.isExtraTallResolutionDetected);
        Assert.Equal(0.0f, scaler.matchWidthOrHeight);
    }
}
