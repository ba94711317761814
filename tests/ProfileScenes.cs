/*
 * Builds the scenes and objects that the profile tests run against. Register records the start
 * scenes plus empty scenes under UnityHost, and Load and Profile seed the PlayerPrefs slots before
 * loading USER_SCREEN. The remaining builders each assemble one screen from bare GameObjects,
 * adding the components and fields its script reads. Child and Wire are the shared helpers: Child
 * parents a new object and sets its active state, and Wire adds a Button that calls a given
 * method. Tests reach children through Transform.Find paths, so the child names here must match
 * those paths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Profile group's scenes, as their scene files would hold them (art is blank).</summary>
static class ProfileScenes
{
    /// <summary>The start's scenes, and blank ones for the scenes that the jobs go on to.</summary>
    public static void Register()
    {
        // Each name below gets a factory that makes one empty GameObject named after that scene.
        // foreach gives every lambda its own copy of s, so each factory uses its own name.
        Scenes.RegisterStart();
        foreach (string s in new[] { "META_WAIT_SCREEN", "META_CREDIT", "META_HUD", "NEXT" })
            UnityHost.RegisterScene(s, () => new GameObject(s));
    }

    /// <summary>Saves the slots ("name;avatar;score", null for a free one), loads USER_SCREEN.</summary>
    public static mtaUserScreen Load(params string[] slots)
    {
        // The slot count stays at three whatever the number of arguments, and only the passed
        // slots are written. For example, Load(null, "Ana;2;12") writes player0 = null and player1
        // = "Ana;2;12", and leaves player2 alone.
        PlayerPrefs.SetInt("NbPlayers", 3);
        for (int i = 0; i < slots.Length; i++) PlayerPrefs.SetString("player" + i, slots[i]);
        Register();
        UnityHost.LoadScene("USER_SCREEN");
        // Returns the first mtaUserScreen found after the load, before its first frame, so callers
        // can still change fields before Start runs.
        return Object.FindObjectOfType<mtaUserScreen>();
    }

    /// <summary>Load, then the first frame (Start).</summary>
    public static mtaUserScreen Profile(params string[] slots)
    {
        var s = Load(slots);
        // One Step runs the first frame, so the returned screen has already run Start.
        UnityHost.Step();
        return s;
    }

    /// <summary>
    /// Invokes the Button's click listeners directly, without a pointer event. If the path matches
    /// no child, Find returns null and the GetComponent call throws.
    /// </summary>
    public static void Click(Component root, string path) => root.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Because worldPositionStays is false, the child keeps its local transform and so starts
        // at the parent's origin. The active flag is applied afterwards, which is how the loading
        // animations start hidden.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static Button Wire(GameObject go, UnityEngine.Events.UnityAction onClick)
    {
        var b = go.AddComponent<Button>();
        // A runtime listener, which Click later fires through onClick.Invoke.
        b.onClick.AddListener(onClick);
        return b;
    }

    public static mtaWaitScreen Wait(string menu, bool fader)
    {
        var go = new GameObject("WAIT_SCREEN");
        var w = go.AddComponent<mtaWaitScreen>();
        w.MenuName = menu;
        // Three inactive loading animations fill _LoadAnims. The FADE_IN_OUT child with its
        // Animator exists only when fader is true.
        for (int i = 0; i < 3; i++) w._LoadAnims.Add(Child(go, "LOAD_ANIM_" + i, false));
        if (fader) Child(go, "FADE_IN_OUT").AddComponent<Animator>();
        return w;
    }

    /// <summary>Credits with the space toy as a child, its dog floating in an orthographic view.</summary>
    public static mtaCredits Credits()
    {
        var go = new GameObject("CREDITS");
        var c = go.AddComponent<mtaCredits>();
        c._CreditsState = "CREDITS";
        c._CreditsAnim = Child(go, "CREDITS_ANIM").AddComponent<Animator>();
        var cam = Child(go, "CAMERA").AddComponent<Camera>();
        // The orthographic camera sits ten units behind the z = 0 plane where the dog floats, and
        // the space game uses it as SceneCamera.
        cam.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        var space = Child(go, "SPACE_GAME").AddComponent<mtaSpaceGame>();
        space.SceneCamera = cam;
        space.ffPos = 10;
        space.LeikaGO = Child(go, "LEIKA");
        // With zero gravity, the dog's velocity comes only from the pushes and pulls the tests
        // check.
        space.LeikaGO.AddComponent<Rigidbody2D>().gravityScale = 0;
        Wire(Child(go, "RETURN_BTN"), c.mta_ReturnToMenu);
        return c;
    }

    /// <summary>Six cinemagraphs in a row (the first in the middle of the view), each tapped through
    /// EasyTouch; a frame without an Animator below them.</summary>
    public static mtaTrophyScreen Trophy()
    {
        var go = new GameObject("TROPHY");
        var t = go.AddComponent<mtaTrophyScreen>();
        var cam = Child(go, "Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        t._CinemaGraphAns = new Animator[6];
        // Seven children are made. Indices 0 to 5 are cinemagraphs two units apart along x (for
        // example, i = 2 gives CINEGRAPH_2 at (4, 0, 0)), and index 6 is FRAME, three units below.
        // Every child gets a collider and a tap trigger that calls mta_ET_StartCinegraph on the
        // root with the picked object. Only the cinemagraphs get an Animator and a slot in
        // _CinemaGraphAns.
        for (int i = 0; i <= 6; i++)
        {
            var g = Child(go, i < 6 ? "CINEGRAPH_" + i : "FRAME");
            g.transform.position = i < 6 ? new Vector3(2 * i, 0, 0) : new Vector3(0, -3, 0);
            g.AddComponent<BoxCollider>();
            g.AddComponent<EasyTouchTrigger>().receivers.Add(new EasyTouchTrigger.Receiver {
                eventName = EasyTouchTrigger.EventName.On_SimpleTap, methodName = "mta_ET_StartCinegraph",
                parameter = EasyTouchTrigger.ParameterKind.PickedObject, receiver = go });
            if (i < 6) t._CinemaGraphAns[i] = g.AddComponent<Animator>();
        }
        t._Fader = Child(go, "FADER").AddComponent<Animator>();
        Wire(Child(go, "BACK_BTN"), t.mta_BackToMenu);
        return t;
    }

    public static mtaTuto Tuto()
    {
        // The tutorial sits on a child of SCENE_MASTER, whose own Animator becomes
        // _MasterAnimator. The click limit and the wait time are the values that the tutorial test
        // steps through.
        var master = new GameObject("SCENE_MASTER");
        var t = Child(master, "TUTO").AddComponent<mtaTuto>();
        t._MasterAnimator = master.AddComponent<Animator>();
        t._TutoAnimator = t.gameObject.AddComponent<Animator>();
        t._MaxClicks = 3;
        t._ClickWaitTime = 2;
        t.DisableSelf = true;
        Wire(Child(t.gameObject, "EXIT_BTN"), t.mta_btn_TutoOnExit);
        return t;
    }

    public static cyrodor_Laika Laika()
    {
        var go = new GameObject("LAIKA");
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        var l = go.AddComponent<cyrodor_Laika>();
        // DEPART is a separate root, not a child of the dog; only its transform is referenced as
        // the single start point.
        var start = new GameObject("DEPART");
        start.transform.position = new Vector3(2, 1, 0);
        l.departs = new[] { new cyrodor_Laika.DepartLeika { pos = start.transform, impulsion = new Vector2(1, 0.5f) } };
        return l;
    }
}
