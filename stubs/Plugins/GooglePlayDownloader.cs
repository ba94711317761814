// Stands in for the Google Play expansion-file (OBB) downloader, an app-store service: it finds a
// main expansion file present in its folder (Application.persistentDataPath/obb) and downloads nothing.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    // The path of a "main.*.obb" file in the folder, or null when there is none.
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath)) return null;
        string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
        if (files.Length == 0) return null;
        System.Array.Sort(files, System.StringComparer.Ordinal);
        return files[0];
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: no store to fetch from; an installed game has its expansion file in " + GetExpansionFilePath());
    }
}
