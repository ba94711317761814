using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. Loads the splash scene, steps frames, plays the splash
/// animation out once the expansion file is read (as its controller would), and prints what the
/// profile screen then shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        UnityHost.Reset();
        string data = Path.Combine(Path.GetTempPath(), "game-example");
        Directory.CreateDirectory(Path.Combine(data, "streaming"));
        UnityHost.SetDataPaths(data, Path.Combine(data, "streaming"));
        Scenes.RegisterStart();
        Scenes.InstallExpansionFile();

        UnityHost.LoadScene("SPLASH");
        var splash = UnityEngine.Object.FindObjectOfType<mtaLoadingScript>();
        Console.WriteLine("Scene SPLASH: " + splash.name);
        UnityHost.StepSeconds(1f);
        if (!splash._SpashScreenAnimator.GetBool("ANDROID_LOAD"))
            splash._SpashScreenAnimator.Play("SPLASH_OUT");
        UnityHost.StepSeconds(0.5f);

        var screen = UnityEngine.Object.FindObjectOfType<mtaUserScreen>();
        Console.WriteLine("Scene " + Application.loadedLevelName + ": " + (screen != null ? screen.name : "(none)"));
        if (screen == null)
            return;
        for (int i = 0; i < 3; i++)
        {
            var avatar = screen.AvatarBtn[i].GetComponent<mtaUIAvatar>();
            bool used = screen.AvatarBtn[i].GetBool("ON_NORMAL");
            Console.WriteLine("Slot " + i + ": " + (used ? avatar._Name.text + " " + avatar._Score.text : "add button"));
        }
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null)
                Console.WriteLine("Active: " + go.name);
    }
}
