using System;
using UnityEngine;
using UnityEngine.UI;
using K = EasyTouchTrigger.ParameterKind;

/// <summary>
/// The menu scenes as their scene files hold them (objects, components, inspector values, touch
/// triggers), and the finger moves the tests make. Art is blank.
/// </summary>
public static class MenuScenes
{
    public static mtaGameManager GM => mtaSingleton<mtaGameManager>.Instance;

    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Go(name, parent, x, y).AddComponent<T>();

    public static Camera Cam(bool ortho)
    {
        var cam = Add<Camera>("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        cam.orthographic = ortho;
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>An EasyTouchTrigger entry on go calling method on receiver.</summary>
    public static void On(GameObject go, EasyTouchTrigger.EventName e, string method, K param, GameObject receiver)
    {
        var t = go.GetComponent<EasyTouchTrigger>() ?? go.AddComponent<EasyTouchTrigger>();
        t.receivers.Add(new EasyTouchTrigger.Receiver { eventName = e, methodName = method, parameter = param, receiver = receiver });
    }

    /// <summary>The current player, with saved episodes (id, lot, achievements).</summary>
    public static mtaPlayerData Player(params (int id, eEpisodePeriod lot, bool a, bool b, bool c)[] eps)
    {
        GM.LoadPlayerData("P");
        var data = GM.GetPlayerData();
        foreach (var e in eps)
            data.GetEpisode(e.id, e.lot).Achievement = new[] { e.a, e.b, e.c };
        return data;
    }

    public static Vector2 Px(Camera cam, Transform t) => cam.WorldToScreenPoint(t.position);

    /// <summary>Finger down at from, then one frame per step, each moved by delta (finger stays down).</summary>
    public static void Drag(Vector2 from, Vector2 delta, int steps)
    {
        UnityHost.TouchDown(from);
        UnityHost.Step();
        for (int i = 0; i < steps; i++)
        {
            from += delta;
            UnityHost.TouchMove(from);
            UnityHost.Step();
        }
    }

    public static void Up() { UnityHost.TouchUp(); UnityHost.Step(); }

    public static bool Threw() => UnityHost.Log.Exists(l => l.StartsWith("Exception"));
}
