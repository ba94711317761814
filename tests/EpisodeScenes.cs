using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ST = StateInfo.eStateType;

/// <summary>
/// An episode as its scene files hold it: plan scenes (a root named as the scene with its Animator,
/// plan timer, camera and touchable dummy interactions), the episode object (stitcher, badge,
/// optional music) with one PlanTransform per plan, and "META_HUD" with its buttons wired.
/// </summary>
public static class Ep
{
    public static mtaGameManager GM => mtaSingleton<mtaGameManager>.Instance;
    public static mtaLocalization Loc => mtaSingleton<mtaLocalization>.Instance;
    public static cyrodorC_PlanTimer Timer => GM.CurrentPlanStitcher.GetCurrentPlanTimer();
    public static Animator[] Badges => UnityEngine.Object.FindObjectOfType<mtaUI_BadgeManager>()._AchievementsTors;
    public static mta_HUD Hud => UnityEngine.Object.FindObjectOfType<mta_HUD>();

    // Plan states and their types (scene data); S0 opens a plan, END closes it.
    static readonly string[] States = { "S0", "NEXT", "LIN", "INT", "NWI", "END" };
    static readonly ST[] Types = { ST.Linear, ST.Next, ST.Linear, ST.Interactive, ST.NextWithInteractive, ST.Linear };

    /// <summary>Singletons running (device in French), player "Ana" loaded unless player is false.</summary>
    public static void Game(bool player = true)
    {
        UnityHost.SetLanguage(SystemLanguage.French);
        _ = GM; _ = Loc; _ = mtaSingleton<mtaLevelLoader>.Instance;
        UnityHost.Step();
        if (player) GM.LoadPlayerData("Ana");
        UnityHost.RegisterScene("META_HUD", HudScene);
        foreach (var n in new[] { "MENU", "USER_SCREEN", "TROPHY_SCREEN" }) UnityHost.RegisterScene(n, () => new GameObject(n));
        UnityHost.RegisterScene("META_WAIT_SCREEN", () =>
        {
            var w = new GameObject("WAIT").AddComponent<mtaWaitScreen>();
            w.MenuName = "MENU"; w._LoadAnims.Add(Child("ANIM", w.gameObject));
        });
    }

    /// <summary>Registers plan scene <paramref name="name"/>; ints[k] is the state of the interaction of order k (null: none).</summary>
    public static void Plan(string name, bool cut = false, float music = 0, params string[] ints) => UnityHost.RegisterScene(name, () =>
    {
        var root = new GameObject(name);
        root.AddComponent<Animator>();
        var t = root.AddComponent<cyrodorC_PlanTimer>();
        t._firstStateName = "S0"; t._lastStateName = "END"; t.CutAt50Percent = cut; t._MusicProgression = music;
        t._lstStateInfos = States.Select((s, k) => new StateInfo(Animator.StringToHash("Base Layer." + s)) { StateType = Types[k] }).ToList();
        var cam = Child("CAM", root).AddComponent<Camera>();
        cam.tag = "MainCamera"; cam.transform.position = new Vector3(0, 0, -10);
        for (int k = 0; k < ints.Length; k++)
            if (ints[k] != null) Interaction(Child("INT" + k, root), t, k, ints[k]).transform.position = new Vector3(3 * k, 0, 0);
    });

    public static mtaC_DummyInteraction Interaction(GameObject g, cyrodorC_PlanTimer t, int order, string state)
    {
        g.AddComponent<BoxCollider>();
        var d = g.AddComponent<mtaC_DummyInteraction>();
        d._PlanTimer = t; d._ExecutionOrder = (mtaVC_Interaction.eExecutionOrder)order; d._InteractionState = state;
        d._Hinting = eInteractionType.TapHint; d._MinimumInteractionsCount = 2;
        g.AddComponent<EasyTouchTrigger>().receivers.Add(new EasyTouchTrigger.Receiver
            { eventName = EasyTouchTrigger.EventName.On_SimpleTap, methodName = "mta_ET_DummyTouchCountable" });
        return d;
    }

    /// <summary>Builds the episode object (TAG "C", EpisodeId 2) chaining the plans, with its badge (and what add puts on it).</summary>
    public static cyrodorC_PlanStitcher Episode(Action<GameObject> add, params string[] plans)
    {
        cyrodorC_PlanStitcher s = null;
        UnityHost.Build(() =>
        {
            var g = new GameObject("EPISODE");
            s = g.AddComponent<cyrodorC_PlanStitcher>();
            s.TAG_Chapitre = "C"; s.EpisodeId = 2;
            s._SceneList = plans.Select((p, k) => new cyrodorC_PlanStitcher.Scenes { SceneName = p, PlanTransform = new GameObject("T" + k).transform }).ToArray();
            g.AddComponent<cyrodorC_PlanBadge>();
            add?.Invoke(g);
        });
        return s;
    }

    /// <summary>A one-plan episode "EP_P01" (interactions as for Plan), running two frames.</summary>
    public static cyrodorC_PlanStitcher One(params string[] ints)
    {
        Game(); Plan("EP_P01", false, 0, ints);
        var s = Episode(null, "EP_P01");
        UnityHost.Step(2);
        return s;
    }

    /// <summary>A scene with "META_HUD" but neither stitcher nor plan timer (as the period menu), after one frame.</summary>
    public static void Menu(bool player = true)
    {
        Game(player);
        UnityHost.LoadScene("META_HUD");
        UnityHost.Step();
    }

    /// <summary>Plan "P" loaded on its own (a trailer: no stitcher), after one frame.</summary>
    public static cyrodorC_PlanTimer Trailer(params string[] ints)
    {
        Game(); Plan("P", false, 0, ints);
        UnityHost.LoadScene("P");
        UnityHost.Step();
        return UnityEngine.Object.FindObjectOfType<cyrodorC_PlanTimer>();
    }

    /// <summary>Plays the current plan to a state, then steps a frame.</summary>
    public static void Go(string state, int frames = 1) { Timer.MainAnimator.Play(state); UnityHost.Step(frames); }

    public static mtaC_DummyInteraction Int(int order) => (mtaC_DummyInteraction)Timer.Interactions()[order];

    public static void Touch(mtaVC_Interaction i) { UnityHost.Tap(Camera.main.WorldToScreenPoint(i.transform.position)); UnityHost.Step(); }

    public static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();

    public static Animator An(string path) => GameObject.Find(path).GetComponent<Animator>();

    /// <summary>Whether an analytics event ("Kind: tag") was pumped.</summary>
    public static bool Sent(string e) => UnityHost.Log.Contains("Log: ANALYTICS " + e);

    /// <summary>The tags pumped as analytics events of one kind, in order.</summary>
    public static string[] Pumped(string kind) => UnityHost.Log.Where(l => l.StartsWith("Log: ANALYTICS " + kind + ": ")).Select(l => l.Substring(17 + kind.Length)).ToArray();

    public static bool Threw => UnityHost.Log.Any(l => l.StartsWith("Exception"));

    static GameObject Child(string name, GameObject parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    static Button Btn(string name, GameObject parent, Action click) => On(Child(name, parent, typeof(RectTransform)), click);

    static Button On(GameObject g, Action click)
    {
        var b = g.AddComponent<Button>();
        b.onClick.AddListener(() => click());
        return b;
    }

    static void HudScene()
    {
        var root = new GameObject("META_HUD", typeof(RectTransform));
        var h = root.AddComponent<mta_HUD>();
        Animator A(string n) => Child(n, root, typeof(RectTransform)).AddComponent<Animator>();
        Image I(string n, Action click) { var b = Btn(n, root, click); return b.gameObject.AddComponent<Image>(); }
        h._MasterMenuAnimator = A("FLOWER");
        h._Fader = A("FADER");
        h._Carte = Child("CARTE", root, typeof(RectTransform));
        h._Etoiles = Child("ETOILES", root, typeof(RectTransform));
        h._UserScreen = Btn("USER", root, h.mta_OnClickUser).gameObject;
        h._Trophee = Btn("TROPHEE", root, h.mta_OnClickTrophee).gameObject;
        h._Trophee.SetActive(false);
        h._NextBtnImage = I("NEXT", h.mta_OnClickedNext);
        h._PreviousBtnImage = I("PREV", h.mta_OnClickedPrevious);
        h._HintBtnImage = I("HINT", h.mta_OnClickedHint);
        h._NextBtnImage.color = Color.red;
        Btn("SKIP", root, h.mta_OnClickedSkipToLast);
        Btn("MENU", root, h.mta_OnClickedMenu);
        Btn("SUBTITLES", root, h.mta_OnClickedSubtitles);
        var pause = A("PAUSE"); On(pause.gameObject, () => h.mta_OnClickPause(pause));
        var music = A("MUSIC"); On(music.gameObject, () => h.mta_OnMuteMusic(music));
        h._Voix = A("MENU_VOIX"); h._Soustitre = A("MENU_SOUSTITRE");
        foreach (var menu in new[] { h._Voix, h._Soustitre })
        {
            On(menu.gameObject, () => h.Roll_Down_Menu(menu));
            foreach (var e in new[] { "btn_NONE", "btn_FR", "btn_EN", "btn_XX" })
            {
                GameObject go = null;
                go = Btn(e, menu.gameObject, () => { h.Roll_DownElement_Click(go); h.Roll_DownElement_Validate(menu); }).gameObject;
            }
        }
        h._HintingIcons = new[] { "DRAG", "SWIPE", "TAP", "TURN" }.Select(n => { var g = Child("HINT_" + n, root); g.SetActive(false); return g; }).ToArray();
        root.AddComponent<mtaUI_BadgeManager>()._AchievementsTors = new[] { A("BADGE0"), A("BADGE1"), A("BADGE2") };
    }
}
