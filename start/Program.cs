// Starts the game as Unity would: loads the first scene, then runs the frame loop for a number of frames (argument 1, default 900).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // The addresses that the code names are pointed at this machine unless GAME_HOST_MAP says otherwise.
    public const string DefaultHostMap = "192.168.0.242=127.0.0.1,203.0.113.10=127.0.0.1,graph.facebook.com=127.0.0.1";

    public static void Configure()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_HOST_MAP")))
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", DefaultHostMap);
        EngineHost.SceneBuilder = Scenes.Build;
    }

    static void OnMainMenuShown() => Console.WriteLine("Main menu shown, Play button active: " + UnityEngine.Object.FindObjectOfType<MainScene>().btnPlay.gameObject.activeInHierarchy);

    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
        Configure();
        MainScene.OnMainMenuInitiazed += OnMainMenuShown;
        SceneManager.LoadScene("LoadingScene");
        EngineHost.RunFrames(frames);
        Console.WriteLine("Stopped after " + frames + " frames, scene: " + SceneManager.GetActiveScene().name);
        foreach (var e in EngineHost.Exceptions)
            Console.WriteLine("Exception: " + e);
    }
}
