using System;
using System.IO;
using UnityEngine;
using ET = EasyTouchTrigger;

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

    /// <summary>Builds as a scene file would be loaded, and gives back what build made.</summary>
    public static T Build<T>(Func<T> build) { T r = default; UnityHost.Build(() => r = build()); return r; }

    /// <summary>An EasyTouchTrigger receiver on g, as a scene holds it: event to method (on g unless receiver).</summary>
    public static ET Trigger(GameObject g, ET.EventName e, string method, ET.ParameterKind k = ET.ParameterKind.None, GameObject receiver = null, bool onlyOnMe = true)
    {
        var t = g.GetComponent<ET>() ?? g.AddComponent<ET>();
        t.receivers.Add(new ET.Receiver { eventName = e, methodName = method, parameter = k, receiver = receiver, onlyOnMe = onlyOnMe });
        return t;
    }

    public static bool Is(Animator a, string state) => a.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + state);

    public void Dispose()
    {
        UnityHost.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
