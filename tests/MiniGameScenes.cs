/*
 * Builds the mini-game scenes for tests entirely in code, with helpers to drive them. Go and Add
 * create named objects at world positions under an optional parent. Cam fixes a 1000×1000 screen
 * and an orthographic main camera, so Px can turn camera units into pixels. The scene builders
 * create each game's component and fill its fields with objects, Animators, gauges, drop zones and
 * buttons. They wire touch events through WorldTest.Trigger. Finger, Drag, Swipe and Key then feed
 * UnityHost input one frame at a time; Cam must run before Px-based input is meaningful.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ET = EasyTouchTrigger;
using static WorldTest;

/// <summary>Scenes of the mini-games, built as their scene files hold them.</summary>
static class MG
{
    public static GameObject Go(string n, Transform p = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(n);
        // The parent is set first and the position after it, so x, y and z are always world
        // coordinates, not offsets from the parent.
        if (p != null) g.transform.parent = p;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }
    public static T Add<T>(string n, Transform p = null, float x = 0, float y = 0, float z = 0) where T : Component => Go(n, p, x, y, z).AddComponent<T>();
    public static Text Txt(string n, Transform p = null) => Add<Text>(n, p);
    public static Animator Anim(string n, Transform p = null) => Add<Animator>(n, p);

    /// <summary>Orthographic main camera looking down +z, 100 px per unit on a 1000x1000 screen.</summary>
    public static Camera Cam(float x = 0, float y = 0)
    {
        // A size of 5 spans 10 units over 1000 px, which is 100 px per unit.
        UnityHost.SetScreen(1000, 1000, 132);
        var c = Add<Camera>("Main Camera", null, x, y, -10);
        c.orthographic = true; c.orthographicSize = 5; c.tag = "MainCamera";
        return c;
    }
    /// <summary>
    /// Assumes the camera is centred at x 0 and y 0, as in Cam's default; Px(-4, -3) = (100, 200).
    /// </summary>
    public static Vector2 Px(float x, float y) => new Vector2(500 + x * 100, 500 + y * 100);

    public static cyrodor_EP10_GAMEPLAY Tourney()
    {
        var m = Add<cyrodor_EP10_GAMEPLAY>("GAMEPLAY");
        var t = m.transform;
        // Five events, each with a gameplay root, a HUD root and a title.
        m.Epreuves = new cyrodor_EP10_GAMEPLAY.Epreuve[5];
        for (int i = 0; i < 5; i++)
            m.Epreuves[i] = new cyrodor_EP10_GAMEPLAY.Epreuve { gameplay = Go("EP" + i, t), hud = Go("HUD" + i, t), titre = "Epreuve " + i };
        m.adversaires = new cyrodor_EP10_GAMEPLAY.Adversaire[5];
        for (int i = 0; i < 5; i++) m.adversaires[i] = new cyrodor_EP10_GAMEPLAY.Adversaire { ID = i };
        // Six names for five opponents.
        m.banqueNoms = new[] { "Aulus", "Brutus", "Cato", "Decius", "Ennius", "Flavius" };
        m.Sacs_3 = new Rigidbody[3];
        for (int i = 0; i < 3; i++)
        {
            // The bags hang at x -3, -5 and -7, at y 3.
            var b = Add<Rigidbody>("Sac" + i, t, -3 - 2 * i, 3, 0);
            b.gameObject.AddComponent<BoxCollider>();
            var l = b.gameObject.AddComponent<cyrodorVC_Gameplay_Launch>();
            // Go takes world coordinates, so each bag's StartPoint lands at the same point (-3, 0,
            // 0), not 3 units left of its bag.
            l.StartPoint = Go("StartPoint", b.transform, -3, 0, 0).transform;
            l.Target = m.gameObject;
            // The names of the messages the launch sends to the gameplay object.
            l.fcNameLimite = "Mordu"; l.fcNameLancer = "Lancer"; l.fcNameReussite = "Reussi"; l.fcNameReady = "Ready"; l.fcNameImpact = "Impact";
            // Dragging a bag calls DragObjet with the gesture, and releasing it calls
            // DragObjetEnd.
            Trigger(b.gameObject, ET.EventName.On_Drag, "DragObjet", ET.ParameterKind.Gesture);
            Trigger(b.gameObject, ET.EventName.On_DragEnd, "DragObjetEnd", ET.ParameterKind.Gesture);
            m.Sacs_3[i] = b;
        }
        m.HudEp3 = Anim("HudEp3", t); m.essaisRestants_3 = Txt("essais", t); m.readyText = Txt("ready", t);
        m.monCheval = Anim("cheval", t);
        m.cavaliers_4 = new Animator[5]; m.courses = new RuntimeAnimatorController[5];
        // The controllers are named course0 to course4.
        for (int i = 0; i < 5; i++) { m.cavaliers_4[i] = Anim("cavalier" + i, t); m.courses[i] = new RuntimeAnimatorController { name = "course" + i }; }
        m.jauge_4 = Jauge("jauge_4", t, m.gameObject, "");
        m.HudEp4 = Anim("HudEp4", t); m.Clock4 = Txt("Clock4", t); m.Class4 = Txt("Class4", t);
        m.choix = Go("choix", t); m.accueil = Anim("accueil", t);
        var hud = Go("Classements", t).transform;
        // Both tables have six rows, the number Row can read.
        m.classementGenHUD = Table("Gen", hud); m.classementEpreuveHUD = Table("Ep", hud);
        m.nextEpText = Txt("next", hud); m.currentEpText = Txt("current", hud);
        // Buttons are found later only by name through Click, so these names must stay unique in
        // the scene.
        Button(hud, "LaunchEpreuve", m.LaunchEpreuve); Button(hud, "Restart", m.Restart); Button(hud, "GoToMenu", m.GoToMenu);
        Button(hud, "GoToGeneral", m.GoToGeneral); Button(hud, "ShowClassementGen", m.ShowClassementGen); Button(hud, "Go_4", m.Go_4);
        return m;
    }
    public static void Button(Transform p, string n, UnityEngine.Events.UnityAction a) => Add<Button>(n, p).onClick.AddListener(a);
    public static void Click(string n) => GameObject.Find(n).GetComponent<Button>().onClick.Invoke();
    /// <summary>Row i of a ranking table as "name|score".</summary>
    public static string Row(GameObject table, int i)
    {
        // Reads child 0 as the name and child 1 as the score, the order Table creates them in:
        // e.g. "Cato|12".
        var r = table.transform.Find("rows/row" + i);
        return r.GetChild(0).GetComponent<Text>().text + "|" + r.GetChild(1).GetComponent<Text>().text;
    }
    /// <summary>Bag toss thrown out (the bags' three Lancer messages), ranking shown, next event launched.</summary>
    public static void ToRace(cyrodor_EP10_GAMEPLAY m)
    {
        // The order matters: launch the event, send the three Lancer messages, wait 6.1 s for the
        // ranking, then launch the next event.
        Click("LaunchEpreuve");
        // SendMessage reaches every component on the gameplay object, as a bag's launch would.
        for (int i = 0; i < 3; i++) m.SendMessage("Lancer");
        UnityHost.StepSeconds(6.1f);
        Click("LaunchEpreuve");
    }
    static GameObject Table(string n, Transform p)
    {
        var g = Go(n, p);
        var rows = Add<VerticalLayoutGroup>("rows", g.transform).transform;
        for (int i = 0; i < 6; i++) { var r = Go("row" + i, rows).transform; Txt("nom", r); Txt("score", r); }
        return g;
    }
    public static cyrodorVC_Gameplay_Jauge Jauge(string n, Transform p, GameObject target, string fc, bool mid = false)
    {
        var j = Add<cyrodorVC_Gameplay_Jauge>(n, p);
        j.BG_Sprite = Add<SpriteRenderer>("BG", j.transform);
        j.FG_Sprite = Go("FG", j.transform).transform;
        Add<SpriteRenderer>("sprite", j.FG_Sprite);
        j.cursor = Go("cursor", j.transform);
        // The cursor floats at zero gravity unless the mid zone is wanted.
        j.cursor.AddComponent<Rigidbody2D>().gravityScale = 0;
        j.target = target; j.fcName = fc; j.force = 50;
        if (mid)   // the cursor (kinematic until a tap, light gravity) crosses the zone y 0.3-0.5, which relays enter/exit to the gauge
        {
            var rb = j.cursor.GetComponent<Rigidbody2D>(); rb.isKinematic = true; rb.gravityScale = 0.1f;
            j.cursor.AddComponent<CircleCollider2D>().radius = 0.05f;
            j.MidZone = Go("MidZone", j.transform, 0, 0.4f); j.InColor = Color.green; j.AboveColor = Color.red;
            // Trig places the zone at world (0, 0.4). Size 1×0.2 makes it span y 0.3 to 0.5, and a
            // null tag leaves the trigger unfiltered.
            var z = Trig("MidZone", j.MidZone.transform, 0, 0.4f, "OnMidEnter", null);
            z.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.2f);
            // Exit sends OnMidExit to the gauge, and Enter sends the fc name given to Trig.
            z.Enter.target = z.Exit.target = j.gameObject; z.Exit.fcName = "OnMidExit";
        }
        return j;
    }

    public static cyrodorFMODOneShot Snd(string n, Transform p)
    {
        var o = Add<cyrodorFMODOneShot>(n, p);
        // Each sound's event path is the object's name under "event:/".
        o._OneShotSound = new FMODAsset { path = "event:/" + n };
        return o;
    }
    /// <summary>A decor piece 10 long: start, end, camera-path points at y 1, tree slots, a target and two fruits.</summary>
    static cyrodor_EP05_GP_BRIQUE_DECOR Piece(string n, Transform p, bool first, int slots)
    {
        // Built at the origin, so its world positions are also its local layout until the piece is
        // moved.
        var b = Add<cyrodor_EP05_GP_BRIQUE_DECOR>(n, p);
        var t = b.transform;
        b.isFirst = first;
        b.debut = Go("debut", t).transform; b.fin = Go("fin", t, 10).transform;
        b.trajectoireRoot = Go("trajectoire", t).transform;
        // Three camera-path points at x 0, 5 and 10, all at y 1.
        for (int i = 0; i <= 2; i++) Go("p" + i, b.trajectoireRoot, i * 5, 1);
        b.arbresRoot = Go("arbres", t).transform;
        for (int i = 0; i < slots; i++) Go("slot" + i, b.arbresRoot, i * 0.5f, 0);
        // The target and the ground react to objects tagged Crotte, and the fruits to objects
        // tagged Player.
        Trig("cible", t, 5, -3, "TriggerCible", "Crotte");
        Trig("sol", t, 5, -40, "TriggerSol", "Crotte").gameObject.GetComponent<BoxCollider2D>().size = new Vector2(20, 1);
        Trig("fruit", t, 5, 0, "TriggerFruit", "Player").gameObject.AddComponent<Animator>();
        Trig("fruit2", t, 7, 0, "TriggerFruit", "Player");
        return b;
    }
    static cyrodorVC_Gameplay_Trigger2D Trig(string n, Transform p, float x, float y, string fc, string tag)
    {
        var g = Go(n, p, x, y);
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        var tr = g.AddComponent<cyrodorVC_Gameplay_Trigger2D>();
        tr.Enter = new cyrodorVC_Gameplay_Trigger2D.TriggerOption { fcName = fc, triggerTag = tag };
        // Stay and Exit are empty options rather than null.
        tr.Stay = new cyrodorVC_Gameplay_Trigger2D.TriggerOption(); tr.Exit = new cyrodorVC_Gameplay_Trigger2D.TriggerOption();
        return tr;
    }
    /// <summary>The bird game: a tall view (100 units), the first piece from x -10, two pooled pieces of the given slot count.</summary>
    public static cyrodor_EP05_GAMEPLAY Bird(int slots = 4)
    {
        // Loading META_HUD only creates an object of that name.
        UnityHost.RegisterScene("META_HUD", () => Go("META_HUD"));
        UnityHost.SetScreen(1000, 1000, 132);
        var m = Add<cyrodor_EP05_GAMEPLAY>("GAMEPLAY");
        var t = m.transform;
        var cam = Add<Camera>("Camera", t, 0, 1, -10);
        // A size of 50 spans 100 units over 1000 px, 10 px per unit, so Px's 100 px per unit does
        // not hold in this scene.
        cam.orthographic = true; cam.orthographicSize = 50; cam.tag = "MainCamera";
        m.myCamTr = cam.transform; m.xOffset = 3;
        m.decor = Go("decor", t).transform; m.BG = Go("BG", t).transform;
        // Tagged Player so the fruit triggers react to the bird.
        m.oiseau = Add<Rigidbody2D>("oiseau", t, -8, 20);
        m.oiseau.tag = "Player";
        m.oiseau.gameObject.AddComponent<CircleCollider2D>();
        Anim("oiseau_anim", m.oiseau.transform);
        m.spawnPoint = Go("spawn", t, 0, 1).transform;
        // Sits on the bird at the same world point, so the ammunition spawns from it.
        m.rootMunitions = Go("munitions", m.oiseau.transform, -8, 20).transform;
        // Tagged Crotte and given a collider, to match the target and ground triggers.
        m.munitionPrefab = UnityHost.Prefab(() => { var c = Go("crotte"); c.tag = "Crotte"; c.AddComponent<Rigidbody2D>(); c.AddComponent<CircleCollider2D>().radius = 0.2f; return c; });
        m.decorPrefabs = new[] { UnityHost.Prefab(() => Piece("A", null, false, slots).gameObject), UnityHost.Prefab(() => Piece("B", null, false, slots).gameObject) };
        m.initialDecor = Piece("initial", m.decor, true, 0);
        // Moved after its children were made, so they move with it: the initial piece spans x -10
        // to 0.
        m.initialDecor.transform.position = new Vector3(-10, 0, 0);
        m.elementsDefaultRoot = Go("elements", t).transform;
        m.arbresPrefabs = new[] { UnityHost.Prefab(() => Go("arbre").AddComponent<Animator>().gameObject) };
        m.inGameHUD_root = Go("HUD", t); m.accueil_root = Go("accueil", t);
        m.accueilTextes = new[] { Go("texte1", m.accueil_root.transform), Go("texte2", m.accueil_root.transform) };
        var h = m.inGameHUD_root.transform;
        m.textMunitions = Txt("munit", h); m.textArbres = Txt("arbres", h); m.textDistance = Txt("distance", h);
        m.recordArbres = Txt("recordArbres", h); m.recordM = Txt("recordM", h);
        m.audioMange = Snd("mange", t); m.audioChie = Snd("chie", t); m.audioPousse = Snd("pousse", t); m.audioMeurt = Snd("meurt", t);
        m.audioPlonge = Add<cyrodorFMODEventPlayer>("plonge", t);
        // The dive sound uses an event player and an emitter holding the event asset, not a
        // one-shot.
        m.audioPlonge.gameObject.AddComponent<FMOD_StudioEventEmitter>().asset = new FMODAsset { path = "event:/plonge" };
        m.Episode = Anim("Episode", t);
        Button(h, "Fly", m.ClickOnFly); Button(h, "Chier", m.ClickOnChier);
        return m;
    }
    public static void Player(string game0)
    {
        var gm = mtaSingleton<mtaGameManager>.Instance;
        gm.LoadPlayerData("Ana");
        // Stores the given string as game 0's data for the loaded player.
        gm.GetPlayerData().SetGameData(0, game0);
    }

    /// <summary>The rocks game: two rocks at x -3 and 3 (tap to select), each with its gauge; the cow with gauge 2.</summary>
    public static cyrodor_EP07_GAMEPLAY Rocks()
    {
        // Sets the screen and camera first, so taps placed with Px hit the rocks.
        Cam();
        var m = Add<cyrodor_EP07_GAMEPLAY>("GAMEPLAY");
        var t = m.transform;
        m.boeuf1 = Go("boeuf1", t); m.harnais = Go("harnais", t); m.startBoeufPosition = Go("startBoeuf", t, 0, -4).transform;
        m.rochers = new cyrodor_EP07_GAMEPLAY.EP07_rocher[2];
        for (int i = 0; i < 2; i++)
        {
            var r = Go("rocher" + i, t, i * 6 - 3, 0);
            r.AddComponent<Animator>(); r.AddComponent<BoxCollider>();
            // A tap on a rock sends the rock itself as PickedObject to SelectRocher.
            Trigger(r, ET.EventName.On_SimpleTap, "SelectRocher", ET.ParameterKind.PickedObject, m.gameObject);
            var c = Go("champs" + i, t); c.SetActive(false);
            // Each rock's ox marker sits 1 below it in world terms, at x -3 or 3 and y -1.
            m.rochers[i] = new cyrodor_EP07_GAMEPLAY.EP07_rocher { rocher = r, repereBoeuf = Go("repere", r.transform, i * 6 - 3, -1).transform,
                rocherHL = Add<SpriteRenderer>("HL", r.transform), jaugeAsso = Jauge("jauge" + i, t, m.gameObject, "Deraciner"), champsAsso = c };
        }
        m.partie1A = Anim("partie1", t); m.cameraA = Anim("camera", t);
        m.jauge2 = Jauge("jauge2", t, m.gameObject, "OnMidEnterJauge2", true);
        m.boeuf2 = Anim("boeuf2", t);
        // The collider is shifted 3 down from the cow, so taps must land at y -3 to reach
        // ClicVache.
        m.boeuf2.gameObject.AddComponent<BoxCollider>().center = new Vector3(0, -3, 0);
        Trigger(m.boeuf2.gameObject, ET.EventName.On_SimpleTap, "ClicVache", ET.ParameterKind.None, m.gameObject);
        m.sacs = new GameObject[0]; m.sacsFailed_root = Go("sacsFailed", t).transform;
        m.heure = Add<Image>("heure", t); m.GameOverHUD = Go("GameOver", t);
        m.accueil_root = Go("accueil", t); m.accueilTextes = new[] { Go("texte", m.accueil_root.transform) };
        m.accueil_root2 = Go("accueil2", t); m.accueilTextes2 = new[] { Go("texte2", m.accueil_root2.transform) };
        return m;
    }

    /// <summary>Scratchable bark (a 2x2 quad at z 0, 4x4 white texture; its lower-left pixel cleared) painted under plan timer t.</summary>
    public static mtaTexturePaint Bark(cyrodorC_PlanTimer t)
    {
        var g = Go("bouleau"); g.transform.localScale = new Vector3(2, 2, 1);
        var tex = new Texture2D(4, 4); tex.SetPixel(0, 0, new Color(1, 1, 1, 0));
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = tex };
        g.AddComponent<MeshCollider>();
        var p = g.AddComponent<mtaTexturePaint>();
        // Reads Camera.main, so a main camera must already exist; Moth calls Cam before this.
        p._PlanTimer = t; p._ExecutionOrder = 0; p._Camera = Camera.main;
        return p;
    }
    /// <summary>The moth scene (class T: mta_EP_18_P6 or EP18_P6_backup, its two tap handlers): wheel at x -3, moth at x 3.</summary>
    public static dynamic Moth<T>(string roue, string phalene) where T : MonoBehaviour
    {
        Cam();
        // Typed dynamic so one builder fits both scene classes. The fields set below are bound at
        // runtime, so T must have each of them.
        dynamic m = Add<T>("GAMEPLAY");
        GameObject w = Go("roue", null, -3), ph = Go("phalene", null, 3);
        // The wheel and the moth each get a collider and a tap trigger that calls the handler
        // named by the caller.
        foreach (var (g, fc) in new[] { (w, roue), (ph, phalene) }) { g.AddComponent<BoxCollider>(); Trigger(g, ET.EventName.On_SimpleTap, fc, ET.ParameterKind.None, m.gameObject); }
        m.Machinerie = Anim("Machinerie"); m.Fumee_cheminee = Add<ParticleSystem>("fumee");
        m.Nuage_fumeeBG = Go("BG"); m.Nuage_fumeeFG = Go("FG");
        m.Root_mouvement = Anim("Root"); m.Phalene_behaviour = Anim("Phalene"); m.Episode_behaviour = Anim("Episode");
        // The controller is placed at world (3, 0, -1), in front of the moth.
        m.Phalene_controller = Go("controller", ph.transform, 3, 0, -1).transform; m.Phalene_copine = Go("copine", null, 3).transform;
        m.Bouleau_texture = Bark(null); m.Bouleau_texture.enabled = false;
        return m;
    }

    /// <summary>A drag manager sending method to t; draggables n at x -4, -2, ... y -3, zones 2 above.</summary>
    static GameObject[] Drops(Transform t, string method, out mtaVC_Gameplay_DragManager d, params string[] n)
    {
        d = Add<mtaVC_Gameplay_DragManager>("DragManager", t);
        d.eventReceiver = t.gameObject; d.methodName = method; d.audioSource = d.gameObject.AddComponent<AudioSource>();
        d.tDragAndDropObjects = Array.ConvertAll(n, s =>
        {
            // The x comes from the name's first index: for three names the objects sit at -4, -2
            // and 0, at y -3. Repeated names would share one position.
            var g = Add<BoxCollider>(s, t, Array.IndexOf(n, s) * 2 - 4, -3); g.gameObject.AddComponent<Animator>().Play("IDLE");
            Trigger(g.gameObject, ET.EventName.On_Drag, "DragObjet", ET.ParameterKind.Gesture); Trigger(g.gameObject, ET.EventName.On_DragEnd, "DragObjetEnd");
            // Each drop zone sits at the same x as its object, at y -1 and z 1.
            return new mtaVC_Gameplay_DragManager.DragAndDrop { DragObjet = g, DropDestinations = new[] { new mtaVC_Gameplay_DragManager.Destination { _dropZone = Add<BoxCollider>("zone", t, g.transform.position.x, -1, 1) } } };
        });
        // Returns the objects in the order of the names given.
        return Array.ConvertAll(d.tDragAndDropObjects, o => o.DragObjet.gameObject);
    }
    public static void Finger(float x, float y, params Vector2[] d)
    {
        UnityHost.TouchDown(Px(x, y)); UnityHost.Step();
        // Each move is measured from the touch-down point, not from the previous move, and every
        // step runs one frame.
        foreach (var v in d) { UnityHost.TouchMove(Px(x, y) + v); UnityHost.Step(); }
        UnityHost.TouchUp(); UnityHost.Step();
    }
    /// <summary>
    /// A 10 px nudge starts the drag, then the finger goes dx and dy units further. Drag(-4, -3, 0,
    /// 2) presses at (100, 200) and ends at (110, 400).
    /// </summary>
    public static void Drag(float x, float y, float dx, float dy) => Finger(x, y, new Vector2(10, 0), new Vector2(10 + dx * 100, dy * 100));
    /// <summary>
    /// Starts at Px(0, 3) = (500, 800), and move i is i·dx to the side of it.
    /// </summary>
    public static void Swipe(float dx, int n) => Finger(0, 3, Enumerable.Range(1, n).Select(i => new Vector2(dx * i, 0)).ToArray());
    /// <summary>
    /// Holds the key for s seconds of frames, then releases it.
    /// </summary>
    public static void Key(KeyCode k, float s) { UnityHost.SetKey(k, true); UnityHost.StepSeconds(s); UnityHost.SetKey(k, false); }
    public static float T(Animator a) => a.GetCurrentAnimatorStateInfo(0).normalizedTime;

    /// <summary>The globe game: the continent faces the sun; clouds, flag (Drops); the cover a layer-8 box at y 8.</summary>
    public static mta_EP03_P08_GAMEPLAY Globe()
    {
        Cam();
        var m = Add<mta_EP03_P08_GAMEPLAY>("GAMEPLAY");
        var t = m.transform;
        m.globe = Go("globe", t).transform;
        // The continent sits at (0, 2) under the globe, and the ice sheet at (2, 0).
        m.continent = (m.continentAnim = Add<Animator>("continent", m.globe, 0, 2)).transform;
        m.ilot = (m.banquiseAnim = Add<Animator>("banquise", m.globe, 2)).transform;
        m.soleil = (m.soleilAnim = Add<Animator>("soleil", t, 0, 10)).transform;
        m.Episode = Anim("Episode", t); m.mer = Go("mer", t).transform; m.temperature = Go("temperature", t).transform;
        m.smoothDampCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        m.finalRotation = Go("final", t).transform; m.finalRotation.eulerAngles = new Vector3(0, 0, 20);
        m.rightLimit = Go("right", t, 4, 1).transform; m.leftLimit = Go("left", t, -4, 1).transform;
        // The cover is a 10-wide box on layer 8, at y 8.
        var c = Add<BoxCollider>("couverture", t, 0, 8); c.size = new Vector3(10, 1, 1); c.gameObject.layer = 8;
        // Only the array's length counts: four tutorial objects.
        m.tTutoriels = Array.ConvertAll(new int[4], i => Go("tuto", t));
        m.prefabAirChaud = UnityHost.Prefab(() => { var a = Go("air"); a.AddComponent<Animator>(); a.AddComponent<mta_EP03_P08_AIR_CHAUD>(); Go("sprite", a.transform).AddComponent<SpriteRenderer>(); return a; });
        m.parentAirChaud = Go("airs", t).transform;
        // Four hot-air markers at x -4.5, -1.5, 1.5 and 4.5, at y 1.
        m.reperesAirChaud = Array.ConvertAll(new[] { -4.5f, -1.5f, 1.5f, 4.5f }, x => Go("repere", t, x, 1).transform);
        // Returns the two clouds and the flag in name order; the manager itself is not kept.
        var g = Drops(t, "Interactions", out _, "nuage0", "nuage1", "drapeau");
        m.nuages = new[] { g[0], g[1] }; m.drapeau = g[2];
        return m;
    }
    /// <summary>Runs to state 2 (snow melted), 3 (ice melted) or 4 (cover sealed).</summary>
    public static void GlobeTo(int s)
    {
        // The states are cumulative: each later state repeats the earlier steps first.
        UnityHost.StepSeconds(3.4f);
        if (s > 2) { Key(KeyCode.RightArrow, 2.5f); UnityHost.StepSeconds(3.4f); }
        // Drags the first cloud, at (-4, -3), up 2 units to roughly its drop zone at y -1.
        if (s > 3) { Drag(-4, -3, 0, 2); UnityHost.Step(20); }
    }

    /// <summary>The cube game: its elements (Drops); a swipe reader on every touch.</summary>
    public static mta_EP04_P07_GAMEPLAY Cube()
    {
        Cam();
        var m = Add<mta_EP04_P07_GAMEPLAY>("GAMEPLAY");
        var t = m.transform;
        m.Cube = Anim("Cube", t); m.Ver = Anim("Ver", t); m.Episode = Anim("Episode", t);
        // The manager goes straight into m.DragManager through out.
        var g = Drops(t, "Interaction", out m.DragManager, "soleil", "nuage", "spores", "graine", "vers");
        // The worm draggable is stored in both vers and DraggableVer.
        m.soleil = g[0]; m.nuage = g[1]; m.spores = g[2]; m.graine = g[3]; m.vers = m.DraggableVer = g[4];
        var s = (m.swipe = m.gameObject.AddComponent<mtaVC_Gameplay_Swipe>()).gameObject;
        Trigger(s, ET.EventName.On_TouchStart, "TouchStart", 0, null, false); Trigger(s, ET.EventName.On_TouchUp, "TouchEnd", 0, null, false);
        Trigger(s, ET.EventName.On_Swipe, "Swipe", ET.ParameterKind.Delta, null, false);
        return m;
    }
}
