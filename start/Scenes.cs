// Builds the objects of each scene that the game loads, with the game's real components, wired as the scene files would.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Build(string sceneName)
    {
        Console.WriteLine("Scene loaded: " + sceneName);
        if (sceneName == "LoadingScene")
            BuildLoadingScene();
    }

    static GameObject UIObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    static void BuildLoadingScene()
    {
        var canvas = UIObject("Canvas", null);
        canvas.AddComponent<Canvas>();
        var screen = UIObject("LoadingScreen", canvas.transform);
        screen.SetActive(false);
        var loading = screen.AddComponent<LoadingScreen>();
        loading.ProgressBar = UIObject("ProgressBar", screen.transform).GetComponent<RectTransform>();
        loading.loadingImage = UIObject("ProgressFill", loading.ProgressBar).AddComponent<Image>();
        loading.bee_move = UIObject("Bee", screen.transform).GetComponent<RectTransform>();
        loading.txtLoading = UIObject("Text", screen.transform).AddComponent<Text>();
        loading.txtLoading.text = "Loading";
        screen.SetActive(true);
    }
}
