using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own data folder.</summary>
public abstract class WorldTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected WorldTest() { Restart(); }

    /// <summary>Empties the world as a new start of the game would; saved files and prefs stay.</summary>
    protected void Restart()
    {
        UnityHost.Reset();
        Directory.CreateDirectory(Path.Combine(Data, "streaming"));
        UnityHost.SetDataPaths(Data, Path.Combine(Data, "streaming"));
    }

    public void Dispose()
    {
        UnityHost.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
