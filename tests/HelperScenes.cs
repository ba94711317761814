/*
 * Builds small scenes for the helper tests. Go and Add create named objects at world positions,
 * and Cam places the main camera ten units back. On wires EasyTouch events to named methods. Drag,
 * T and ShotsPer drive input frame by frame and read the recorded FMOD one-shots. Plan, EP04 and
 * EP05 assemble a plan timer with one interaction and two gameplay setups. EP04 and EP05 wrap
 * their setup in Build and return the configured gameplay component. Scr projects through
 * Camera.main, so a camera must exist before it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ET = EasyTouchTrigger;
using static WorldTest;

/// <summary>Scene pieces for the touch, trigger, animation-event, sound and localisation helpers.</summary>
static class HelperScenes
{
    /// <summary>
    /// The position is assigned after parenting, so x, y and z are world coordinates even under a
    /// parent.
    /// </summary>
    public static GameObject Go(string n = "go", float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        var g = new GameObject(n);
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }
    public static T Add<T>(string n = "go", float x = 0, float y = 0, float z = 0) where T : Component => Go(n, x, y, z).AddComponent<T>();

    // Main camera 10 units in front of the z = 0 plane.
    public static Camera Cam() { var c = Add<Camera>("Camera", 0, 0, -10); c.tag = "MainCamera"; return c; }
    /// <summary>
    /// Converts the world point (x, y, 0) to screen pixels for touch and mouse input.
    /// </summary>
    public static Vector2 Scr(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

    /// <summary>
    /// onlyOnMe defaults to true. The swipe reader passes false so that touches anywhere reach it.
    /// </summary>
    public static void On(GameObject g, ET.EventName e, string method, ET.ParameterKind p = ET.ParameterKind.None, bool onlyOnMe = true) =>
        Trigger(g, e, method, p, null, onlyOnMe);
    /// <summary>
    /// Plays the given state at once, so that tests start from a known state.
    /// </summary>
    public static Animator Anim(GameObject g, string state = "IDLE") { var a = g.AddComponent<Animator>(); a.Play(state); return a; }

    // One finger: down on the first point, one frame per later point, then up.
    public static void Drag(params Vector2[] pts)
    {
        UnityHost.TouchDown(pts[0]); UnityHost.Step();
        for (int i = 1; i < pts.Length; i++) { UnityHost.TouchMove(pts[i]); UnityHost.Step(); }
        UnityHost.TouchUp(); UnityHost.Step();
    }
    /// <summary>
    /// Builds one finger's Touch for SetTouches, for gestures that need two fingers at a time.
    /// </summary>
    public static Touch T(int id, float x, float y, TouchPhase ph) => new Touch { fingerId = id, position = new Vector2(x, y), phase = ph };

    /// <summary>
    /// length is in milliseconds and defaults to one second.
    /// </summary>
    public static FMODAsset Asset(string path, int ms = 1000) => new FMODAsset { path = path, length = ms };
    public static List<FMOD_StudioSystem.OneShot> Shots => FMOD_StudioSystem.instance.OneShots;
    public static Sprite Spr() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
    public static bool Near(Vector3 a, Vector3 b, float e = 1e-3f) => (a - b).magnitude < e;

    // Sets v on each frame and counts the one-shots recorded after it.
    public static int[] ShotsPer<T>(Action<T> set, params T[] v)
    {
        var n = new int[v.Length];
        for (int i = 0; i < v.Length; i++) { set(v[i]); UnityHost.Step(); n[i] = Shots.Count; }
        return n;
    }

    // The plan: its timer with the main animator, and a touch interaction in slot 0 whose state is "INT".
    public static mtaC_DummyInteraction Plan()
    {
        // The interaction object is not parented under PLAN. It reaches the timer only through
        // _PlanTimer.
        var p = Go("PLAN");
        Anim(p, "START");
        var timer = p.AddComponent<cyrodorC_PlanTimer>();
        // START and END name the first and last states. No state infos are listed.
        timer._firstStateName = "START"; timer._lastStateName = "END"; timer._lstStateInfos = new List<StateInfo>();
        var i = Go("INTERACTION").AddComponent<mtaC_DummyInteraction>();
        i._PlanTimer = timer; i._ExecutionOrder = mtaVC_Interaction.eExecutionOrder.FirstInteraction; i._InteractionState = "INT";
        return i;
    }

    // mta_EP04_P07_GAMEPLAY: the sun piece at (0,0) with its drag trigger, one drop zone behind (4,0),
    // the cube and worm animators, the swipe reader on a full-screen swipe trigger.
    public static mta_EP04_P07_GAMEPLAY EP04() => Build(() =>
    {
        Cam();
        var game = Add<mta_EP04_P07_GAMEPLAY>("GAMEPLAY");
        game.Cube = Anim(Go("Cube", 0, -3), "Idle1");
        game.Ver = Anim(Go("Ver"));
        game.soleil = Go("soleil");
        game.soleil.AddComponent<BoxCollider>();
        Anim(game.soleil);
        On(game.soleil, ET.EventName.On_Drag, "DragObjet", ET.ParameterKind.Gesture);
        On(game.soleil, ET.EventName.On_DragEnd, "DragObjetEnd");
        var m = game.DragManager = Add<mtaVC_Gameplay_DragManager>("DragManager");
        var zone = Add<BoxCollider>("Zone", 4, 0, 1);
        // A single drag pair: the sun's collider with one destination, the zone at (4,0,1).
        m.tDragAndDropObjects = new[] { new mtaVC_Gameplay_DragManager.DragAndDrop {
            DragObjet = game.soleil.collider,
            DropDestinations = new[] { new mtaVC_Gameplay_DragManager.Destination { _dropZone = zone } } } };
        // The drag manager reports drops to the gameplay object's Interaction method.
        m.eventReceiver = game.gameObject; m.methodName = "Interaction";
        m.audioSource = m.gameObject.AddComponent<AudioSource>();
        m.clipSucces = new AudioClip(); m.clipFail = new AudioClip();
        // Slow slide back after a miss, faster move after a success.
        m.vitesseTranslationFail = 0.1f; m.vitesseTranslationSucces = 2;
        game.swipe = Add<mtaVC_Gameplay_Swipe>("Swipe");
        On(game.swipe.gameObject, ET.EventName.On_TouchStart, "TouchStart", ET.ParameterKind.None, false);
        On(game.swipe.gameObject, ET.EventName.On_Swipe, "Swipe", ET.ParameterKind.Delta, false);
        On(game.swipe.gameObject, ET.EventName.On_TouchUp, "TouchEnd", ET.ParameterKind.None, false);
        return game;
    });

    // cyrodor_EP05_GAMEPLAY: camera, bird, one intro text, HUD texts and sounds, one tree prefab, and the
    // first decor piece holding a target trigger for droppings ("Cible" at (3,0)).
    public static cyrodor_EP05_GAMEPLAY EP05() => Build(() =>
    {
        // META_HUD is registered with an empty loader, so loading it adds nothing.
        UnityHost.RegisterScene("META_HUD", () => { });
        var game = Add<cyrodor_EP05_GAMEPLAY>("GAMEPLAY");
        game.myCamTr = Cam().transform; game.myCamTr.camera.orthographic = true;
        game.oiseau = Add<Rigidbody2D>("Bird"); game.oiseau.gameObject.AddComponent<CircleCollider2D>(); Anim(Go("Anim", 0, 0, 0, game.oiseau.transform));
        // The spawn point, decor, ammunition and default roots all share the gameplay transform.
        game.spawnPoint = game.decor = game.rootMunitions = game.elementsDefaultRoot = game.transform;
        game.munitionPrefab = UnityHost.Prefab(() => new GameObject("Crotte"));
        game.arbresPrefabs = new[] { UnityHost.Prefab(() => { var t = new GameObject("Arbre"); t.AddComponent<Animator>(); return t; }) };
        game.decorPrefabs = new GameObject[0];
        game.accueilTextes = new[] { Go("Intro") };
        game.inGameHUD_root = Go("HUD"); game.accueil_root = Go("Accueil");
        game.textArbres = Add<Text>("Arbres");
        // Four text fields share one Text, and the tree count gets its own, so its value can be
        // checked alone.
        game.textMunitions = game.textDistance = game.recordArbres = game.recordM = Add<Text>("Texts");
        game.audioMange = game.audioChie = game.audioPousse = game.audioMeurt = Add<cyrodorFMODOneShot>("Sounds");
        // Only the growth sound has an asset. It is the single shot expected when a tree grows.
        game.audioPousse._OneShotSound = Asset("pousse");
        game.audioPlonge = Build(() => { var g = Go("Plonge"); g.AddComponent<FMOD_StudioEventEmitter>().asset = Asset("plonge"); return g.AddComponent<cyrodorFMODEventPlayer>(); });
        var d = game.initialDecor = Add<cyrodor_EP05_GP_BRIQUE_DECOR>("DECOR");
        // The first decor piece starts and ends on itself and has an empty trajectory.
        d.isFirst = true; d.debut = d.fin = d.transform; d.trajectoireRoot = Go("Trajectoire", 0, 0, 0, d.transform).transform; d.trajectoirePoints = new List<Vector3>();
        var c = Go("Cible", 3, 0, 0, d.transform); c.AddComponent<BoxCollider2D>().isTrigger = true; Anim(c);
        var t = c.AddComponent<cyrodorVC_Gameplay_Trigger2D>(); t.desactiveAfterEnter = true;
        // Enter calls TriggerCible for objects tagged Crotte. Stay and Exit are empty options.
        t.Enter = new() { fcName = "TriggerCible", triggerTag = "Crotte" }; t.Stay = new(); t.Exit = new();
        return game;
    });
}
