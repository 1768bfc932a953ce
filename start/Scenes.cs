// Builds the objects of each scene that the game loads, with the game's real components, wired as the scene files would.
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The scene is chosen by exact name. Any other name only logs the line below and builds
    /// nothing.
    /// </summary>
    public static void Build(string sceneName)
    {
        Console.WriteLine("Scene loaded: " + sceneName);
        if (sceneName == "LoadingScene")
            BuildLoadingScene();
        else if (sceneName == "MainScene")
            BuildMainScene();
        else if (sceneName == "GameEditor")
            BuildGameEditorScene();
    }

    /// <summary>
    /// The RectTransform is added before parenting, which replaces the plain Transform. That means
    /// GetComponent&lt;RectTransform&gt;() on the result always finds one.
    /// </summary>
    static GameObject UIObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The screen is made inactive before LoadingScreen is added and is only activated at the end.
    /// Unity delays Awake and OnEnable until activation, so they already see every field assigned
    /// below.
    /// </summary>
    static void BuildLoadingScene()
    {
        var canvas = UIObject("Canvas", null);
        canvas.AddComponent<Canvas>();
        var screen = UIObject("LoadingScreen", canvas.transform);
        screen.SetActive(false);
        var loading = screen.AddComponent<LoadingScreen>();
        loading.ProgressBar = UIObject("ProgressBar", screen.transform).GetComponent<RectTransform>();
        // The fill image is a child of the progress bar rather than of the screen.
        loading.loadingImage = UIObject("ProgressFill", loading.ProgressBar).AddComponent<Image>();
        loading.bee_move = UIObject("Bee", screen.transform).GetComponent<RectTransform>();
        loading.txtLoading = UIObject("Text", screen.transform).AddComponent<Text>();
        loading.txtLoading.text = "Loading";
        screen.SetActive(true);
    }

    // A full-screen overlay that starts hidden, with the CanvasGroup and "LoadingScreen-Content" texts that Loading and LoadingHint use.
    static GameObject Overlay<T>(string name, Transform parent) where T : MonoBehaviour
    {
        // The overlay is deactivated before T is added, so T's Awake and OnEnable do not run here.
        // They run only when something later activates the overlay.
        var go = UIObject(name, parent);
        go.SetActive(false);
        var group = go.AddComponent<CanvasGroup>();
        var content = UIObject("LoadingScreen-Content", go.transform).transform;
        var text = UIObject("Text", content).AddComponent<Text>();
        text.text = "Loading";
        // TextLoadingEpi is created with a Text component but left inactive.
        UIObject("TextLoadingEpi", content).AddComponent<Text>().gameObject.SetActive(false);
        var c = go.AddComponent<T>();
        // A Loading overlay gets both the CanvasGroup and the "Loading" text. A LoadingHint gets
        // only the CanvasGroup, and any other T gets neither.
        if (c is Loading l) { l.thisCanvasGroup = group; l.txtLoading = text; }
        if (c is LoadingHint h) h.thisCanvasGroup = group;
        return go;
    }

    static void BuildMainScene()
    {
        var cameras = new GameObject("Cameras");
        var uiCamera = new GameObject("Camera-Main");
        uiCamera.transform.SetParent(cameras.transform, false);

        var canvas = UIObject("UICanvas", null);
        var uiCanvas = canvas.AddComponent<Canvas>();
        // These six popup objects are empty and inactive; they exist only so they can be found by
        // name.
        foreach (var popup in new[] { "CommonSync", "Facebook-Sync", "Facebook-Sync-Successful", "Facebook-Sync-Unsuccessful", "CreatorUI", "DataViewScreen" })
            UIObject(popup, canvas.transform).SetActive(false);
        var loadingScreen = Overlay<Loading>("LoadingScreen", canvas.transform);
        var loadingHint = Overlay<LoadingHint>("LoadingHintScreen", canvas.transform);
        var boostBG = UIObject("BoostBG", canvas.transform);
        boostBG.SetActive(false);

        // The main menu: Play and Facebook buttons start hidden until MainScene shows them; the butterfly flies between placing points.
        var menu = UIObject("MainMenu", canvas.transform);
        var mainScene = menu.AddComponent<MainScene>();
        mainScene.loadingScreen = loadingScreen;
        mainScene.btnPlay = UIObject("btnPlay", menu.transform).AddComponent<Button>();
        mainScene.btnPlay.gameObject.SetActive(false);
        mainScene.btnFBConnect = UIObject("btnFBConnect", menu.transform).AddComponent<Button>();
        mainScene.btnFBConnect.gameObject.SetActive(false);
        var butterfly = UIObject("ButterFly", menu.transform);
        // The Image sits two levels down, at ButterFly/blue_butterfly_Board/blue_butter.
        UIObject("blue_butter", UIObject("blue_butterfly_Board", butterfly.transform).transform).AddComponent<Image>();
        mainScene.ButterFly = butterfly.GetComponent<RectTransform>();
        // Resources.Load gives null for a sprite it cannot find, so either entry of this two-item
        // list may be null.
        mainScene.butterFly_Sprite = new List<Sprite> { Resources.Load<Sprite>("blue_butterfly"), Resources.Load<Sprite>("pink_butterfly") };
        mainScene.butterflyPlacingPosition = new List<RectTransform>();
        for (int i = 0; i < 3; i++)
        {
            var point = UIObject("ButterflyPoint" + i, menu.transform).GetComponent<RectTransform>();
            // This sets world positions, putting the three points at (-200, 300), (0, 300) and
            // (200, 300).
            point.position = new Vector3(-200 + 200 * i, 300, 0);
            mainScene.butterflyPlacingPosition.Add(point);
        }

        // The managers that fields wire (the other singletons create themselves when first asked for).
        new GameObject("UserProfile").AddComponent<UserProfile>();
        var audio = new GameObject("UIAudioController");
        audio.AddComponent<AudioSource>();
        // There are two AudioSources here. One sits on the controller object itself, and the other
        // is on the UIBGSound child, which is the one assigned to UIBGSound.
        audio.AddComponent<UIAudioController>().UIBGSound = UIObject("UIBGSound", audio.transform).AddComponent<AudioSource>();
        new GameObject("StackManager").AddComponent<StackManager>().UICanvas = uiCanvas;
        var controllers2 = new GameObject("Controllers2");
        // Controllers2 starts inactive. The ParticleSpawner under it is also set inactive, so
        // activating the parent alone does not activate it.
        controllers2.SetActive(false);
        var particles = new GameObject("ParticleSpawner");
        particles.transform.SetParent(controllers2.transform, false);
        particles.AddComponent<ParticleSpawner>();
        particles.SetActive(false);
        var ui = new GameObject("GameUIController").AddComponent<GameUIController>();
        // The Camera component is added to Camera-Main only at this point.
        ui.UICamera = uiCamera.AddComponent<Camera>();
        ui.UICanvas = uiCanvas;
        ui.loadingScreen = loadingScreen;
        ui.loadingHintScreen = loadingHint;
        ui.particleSpawnerObject = particles;
        ui.BoostBG = boostBG.GetComponent<RectTransform>();
        var controllers3 = new GameObject("Controllers3");
        controllers3.SetActive(false);

        var fairy = new GameObject("fairy");
        fairy.AddComponent<MeshRenderer>();
        fairy.SetActive(false);

        // Loads the rest once the main menu is up: the menu's animation enables it (MainScene.EnableAsyncLoadControllers).
        var asyncLoad = cameras.AddComponent<MainMenuDataLoadAsync>();
        asyncLoad.enabled = false;
        asyncLoad.MainMenu = menu;
        asyncLoad.UICanvas = canvas;
        asyncLoad.Controllers2 = controllers2;
        asyncLoad.Controllers3 = controllers3;
        asyncLoad.fairy = fairy;
        // The GameAnalytics object is created inactive and is reached only through the loader's
        // field.
        asyncLoad.GameAnalytics = new GameObject("GameAnalytics");
        asyncLoad.GameAnalytics.SetActive(false);
        // Invoke looks the method up by name when it fires, one second from now, so a wrong name
        // fails only at run time.
        mainScene.Invoke("EnableAsyncLoadControllers", 1f);
    }
}
