using LannoLin.Controllers;
using UnityEngine;
using Xunit;

// The objects of MainScene that the settings, session and review jobs look up, as the scene holds them.
public static class MainMenuObjects
{
    public static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name);
        // The RectTransform is added before parenting so the object is a UI element.
        // SetParent(parent, false) keeps its local values instead of its world position.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    // The profile (its data files load), the UI canvas with the sync panels, the database manager, the UI audio; the user's type is decided (Live).
    public static Canvas Build()
    {
        // The user type is decided before any job reads it.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Live;
        new GameObject("UserProfile").AddComponent<UserProfile>();
        var canvas = Ui("Canvas", null).AddComponent<Canvas>();
        GameUIController.Instance.UICanvas = canvas;
        StackManager.Instance.UICanvas = canvas;
        // The sync panels start hidden; the jobs look them up by these names under the canvas.
        foreach (var n in new[] { "CommonSync", "Facebook-Sync", "Facebook-Sync-Successful", "Facebook-Sync-Unsuccessful" }) Ui(n, canvas.transform).SetActive(false);
        // Reading Instance creates the manager if needed; it must exist before the jobs run.
        Assert.NotNull(DataBaseManager.Instance);
        var audio = new GameObject("UIAudioController");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<UIAudioController>().UIBGSound = audio.AddComponent<AudioSource>();
        return canvas;
    }

    // A screen whose prefab is a blank placeholder here: the test gives it its component and children; StackManager shows it by name.
    public static GameObject Screen(string name, Canvas canvas)
    {
        var screen = Ui(name, canvas.transform);
        // The screen starts hidden and is registered as prespawned, so StackManager shows this
        // object instead of loading a prefab.
        screen.SetActive(false);
        StackManager.Instance.prespawedScreens.Add(new PrespawedScreen(screen, false));
        return screen;
    }
}
