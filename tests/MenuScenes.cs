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
    public static void On(GameObject go, EasyTouchTrigger.EventName e, string method, K param, GameObject receiver) =>
        WorldTest.Trigger(go, e, method, param, receiver);

    /// <summary>The current player, with saved episodes (id, lot, achievements).</summary>
    public static mtaPlayerData Player(params (int id, eEpisodePeriod lot, bool a, bool b, bool c)[] eps)
    {
        GM.LoadPlayerData("P");
        var data = GM.GetPlayerData();
        foreach (var e in eps)
            data.GetEpisode(e.id, e.lot).Achievement = new[] { e.a, e.b, e.c };
        return data;
    }

    /// <summary>"GLOBE_SCRUBBER" under its parent "GLOBE", with the globe mesh and its shadow.</summary>
    public static mta_TIME_LAPSE Globe()
    {
        var parent = Go("GLOBE");
        var globe = Go("GLOBE_SCRUBBER", parent.transform);
        globe.AddComponent<MeshRenderer>();
        globe.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var t = globe.AddComponent<mta_TIME_LAPSE>();
        t._ShadowSpriteRenderer = Add<SpriteRenderer>("SHADOW", parent.transform);
        return t;
    }

    /// <summary>The globe menu object: its Animator, the menu script and the "FADE_IN_OUT" child.</summary>
    public static mta_EP00_MENU GlobeMenu(Camera cam)
    {
        var menu = Add<Animator>("MENU").gameObject.AddComponent<mta_EP00_MENU>();
        menu._SceneCamera = cam;
        Add<Animator>("FADE_IN_OUT", menu.transform);
        return menu;
    }

    /// <summary>A badge whose tap goes to the menu's mta_ET_OnClikedBadge; its first child names its level.</summary>
    public static GameObject Badge(Component menu, string child, float x, float scale)
    {
        var b = Go("BADGE", menu.transform, x, 0);
        b.transform.localScale = Vector3.one * scale;
        b.AddComponent<BoxCollider>();
        Go(child, b.transform);
        On(b, EasyTouchTrigger.EventName.On_SimpleTap, "mta_ET_OnClikedBadge", K.PickedObject, menu.gameObject);
        return b;
    }

    /// <summary>The ring scrubber prefab: ring sprite, arrows, and the knob whose touch starts a turn.</summary>
    public static GameObject RingPrefab() => UnityHost.Prefab(() =>
    {
        var ring = Go("RING");
        var r = ring.AddComponent<mtaRingScrubber>();
        r._RingSpriteRenderer = ring.AddComponent<SpriteRenderer>();
        r._Arrows = Add<SpriteRenderer>("ARROWS", ring.transform);
        r._Knob = Go("KNOB", ring.transform, 0, -2);
        r._Knob.AddComponent<BoxCollider>();
        On(r._Knob, EasyTouchTrigger.EventName.On_TouchStart, "mta_ET_OnRotateWheelStart", K.Position, ring);
        return ring;
    });

    /// <summary>The cylinder scrubber prefab: the cylinder is the root's child; its touch grabs it.</summary>
    public static GameObject CylPrefab() => UnityHost.Prefab(() =>
    {
        var root = Go("CYLINDER");
        var cyl = Add<mtaCylScrubber>("CYL", root.transform);
        cyl.gameObject.AddComponent<BoxCollider>();
        On(cyl.gameObject, EasyTouchTrigger.EventName.On_TouchStart, "mta_ET_GrabCyl", K.None, null);
        return root;
    });

    /// <summary>
    /// The period menu with map, clouds, age text and value, the scrubber parent and both scrubber
    /// prefabs, three game lots (each "GAME_i/LOTS/LOT", tap to mta_ET_OnClickGame) and, when asked,
    /// "FADE_IN_OUT". The HUD scene it loads is left empty.
    /// </summary>
    public static mta_EP00_PERIOD_MENU PeriodMenu(Camera cam, bool fader = true)
    {
        UnityHost.RegisterScene("META_HUD", () => { });
        var m = Add<mta_EP00_PERIOD_MENU>("PERIOD_MENU");
        m._SceneCamera = cam;
        m._CarteAnimator = Add<Animator>("CARTE", m.transform);
        m._NuageAnimator = Add<Animator>("NUAGES", m.transform);
        m._AgeUI = Add<Text>("AGE", m.transform);
        m._AgeValue = Add<cyrodorValue>("AGE_VALUE", m.transform);
        m._ScrubberParent = Go("SCRUBBER", m.transform, 0, -2.5f).transform;
        m.RingScrubberPREFAB = RingPrefab();
        m.CycleScrubberPREFAB = CylPrefab();
        m._AnimationLength = 120;
        m.GameLots = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            var lot = Add<Animator>("LOT", Go("LOTS", Go("GAME_" + i, m.transform, 2 * i - 2, 3).transform).transform);
            lot.gameObject.AddComponent<BoxCollider>();
            Add<Text>("SCORE", lot.transform);
            On(lot.gameObject, EasyTouchTrigger.EventName.On_SimpleTap, "mta_ET_OnClickGame", K.PickedObject, m.gameObject);
            m.GameLots[i] = lot;
        }
        m._MobileElements = m._BadgesElements = m._TemporalElements = new mta_EP00_PERIOD_MENU.MobileElementKey[0];
        if (fader)
            Add<Animator>("FADE_IN_OUT", m.transform);
        return m;
    }

    public static mta_EP00_PERIOD_MENU.MobileElementKey Key(Animator a, int start, int end) =>
        new mta_EP00_PERIOD_MENU.MobileElementKey { Element = a, StartFrame = start, EndFrame = end };

    public static Animator Fader(Component menu) => menu.transform.Find("FADE_IN_OUT").GetComponent<Animator>();

    /// <summary>A badge for mtaEpisodeManger: child 0 holds the badge Animator on its child; child 1
    /// holds three stars, each an Animator on its child.</summary>
    public static mtaEpisodeManger.BadgeID EpisodeBadge(Transform parent, int id, mtaEpisodeManger.Period period)
    {
        var b = Go("BADGE_" + id, parent);
        Add<Animator>("ANIM", Go("BADGE", b.transform).transform);
        var stars = Go("STARS", b.transform);
        for (int j = 0; j < 3; j++)
            Add<Animator>("ANIM", Go("STAR_" + j, stars.transform).transform);
        return new mtaEpisodeManger.BadgeID { Badge = b, SceneId = id, Period = period };
    }

    public static mtaEpisodeManger Episodes(params (int id, mtaEpisodeManger.Period period)[] badges)
    {
        var man = Add<mtaEpisodeManger>("EPISODES");
        foreach (var b in badges)
            man._BadgeCollection.Add(EpisodeBadge(man.transform, b.id, b.period));
        return man;
    }

    public static Vector2 Px(Camera cam, Transform t) => cam.WorldToScreenPoint(t.position);

    /// <summary>Finger down at from, then one frame per step, each moved by delta (finger stays down).</summary>
    public static Vector2 Drag(Vector2 from, Vector2 delta, int steps)
    {
        UnityHost.TouchDown(from);
        UnityHost.Step();
        return Move(from, delta, steps);
    }

    public static Vector2 Move(Vector2 at, Vector2 delta, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            at += delta;
            UnityHost.TouchMove(at);
            UnityHost.Step();
        }
        return at;
    }

    /// <summary>Finger down below centre, then around it in 45° steps (bottom, left, top...), one frame each.</summary>
    public static void Turn(Vector2 centre, float radius, int steps)
    {
        for (int k = 0; k <= steps; k++)
        {
            double a = (-90 - 45 * k) * Math.PI / 180;
            var p = centre + radius * new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
            if (k == 0) UnityHost.TouchDown(p); else UnityHost.TouchMove(p);
            UnityHost.Step();
        }
    }

    public static void Up() { UnityHost.TouchUp(); UnityHost.Step(); }

    public static bool Threw() => UnityHost.Log.Exists(l => l.StartsWith("Exception"));
}
