/*
 * xUnit tests for the menu scenes, each running its scene through UnityHost. A test builds objects
 * inside UnityHost.Build, advances frames with Step or StepSeconds, and feeds taps, drags and
 * turns. It then asserts on component fields, Animator parameters and states, GM fields,
 * Time.timeScale, the loaded level name and UnityHost.Log. Scene helpers such as Add, Go, Cam,
 * Drag, Up, Tap, Px, Player, Restart and Threw are reached unqualified, from the WorldTest base or
 * the statically imported MenuScenes. Scene builders passed to RegisterScene must be registered
 * before the input that loads them. Restart lets one test build a second scene from scratch.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuScenes;
using E = EasyTouchTrigger.EventName;
using K = EasyTouchTrigger.ParameterKind;

public class MenuTests : WorldTest
{
    /// <summary>
    /// Compares vectors by distance under 0.001 rather than exactly, since rotations and
    /// projections leave float noise; the failure message prints both vectors.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True(Vector3.Distance(want, got) < 1e-3f, $"{want} != {got}");

    [Fact]
    public void MenuTreeTakesItsTwoColours()
    {
        mtaMenuTreeColor tree = null;
        UnityHost.Build(() =>
        {
            tree = Add<mtaMenuTreeColor>("TREE");
            tree._TreeLeaves = Add<SpriteRenderer>("FEUILLAGE_SPRITE", tree.transform);
            tree._TreeTrunk = Add<SpriteRenderer>("TRONC_SPRITE", tree.transform);
            tree._LeafColor = new Color(0, 1, 0, 1);
            tree._TrunkColor = new Color(0.5f, 0.3f, 0.1f, 1);
        });
        // The first Step runs the component's frame code, which is expected to copy both colours
        // onto the two sprite renderers.
        UnityHost.Step();
        Assert.Equal(new Color(0, 1, 0, 1), tree._TreeLeaves.color);
        Assert.Equal(new Color(0.5f, 0.3f, 0.1f, 1), tree._TreeTrunk.color);
        // Changing the colour after start and stepping again checks that the colour is reapplied
        // on later frames, not only at start.
        tree._LeafColor = new Color(1, 0, 0, 1);
        UnityHost.Step();
        Assert.Equal(new Color(1, 0, 0, 1), tree._TreeLeaves.color);
    }

    [Fact]
    public void BillboardTurnsWithTheMainCameraFoundLate()
    {
        Transform sprite = null;
        UnityHost.Build(() => sprite = Add<mta_billboard>("BILLBOARD", null, 3, 1).transform);
        UnityHost.Step();
        // The first frame runs with no main camera, and Threw() must stay false.
        Assert.False(Threw());   // no main camera yet: waits for one
        Camera cam = null;
        // The camera is added only after the billboard has run a frame, so the billboard has to
        // find it on a later frame.
        UnityHost.Build(() => cam = Cam(false));
        UnityHost.Step();
        // The expected forward tracks the camera's yaw with its sign flipped. A 90° yaw turns +z
        // into +x, and the sprite's expected forward goes from -z to -x.
        Near(new Vector3(0, 0, -1), sprite.forward);
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        UnityHost.Step();
        Near(new Vector3(-1, 0, 0), sprite.forward);
    }

    [Fact]
    public void ScenePickerButtonLoadsTheSceneNamedAfterIt()
    {
        // The button is named with underscores and the expected level with hyphens, so the test
        // fixes that mapping from the clicked object's name to the level name.
        UnityHost.RegisterScene("EP-03-P02", () => Go("EP3"));
        UnityHost.Build(() =>
        {
            var picker = Add<mtaEpisodeAcces>("PICKER");
            var btn = Add<Button>("EP_03_P02", picker.transform);
            btn.onClick.AddListener(() => picker.mta_UI_LoadLevel(btn.gameObject));
        });
        UnityHost.Step();
        GameObject.Find("EP_03_P02").GetComponent<Button>().onClick.Invoke();
        // Loading runs the registered builder, so the EP3 object existing is proof that the
        // scene's contents were built.
        Assert.Equal("EP-03-P02", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("EP3"));
        // After the load no mtaLevelLoader may remain in the scene.
        Assert.Null(Object.FindObjectOfType<mtaLevelLoader>());
    }

    [Fact]
    public void ProfiledLauncherTogglesItsPrefabsScriptWithItself()
    {
        // Built through UnityHost.Prefab, so each launcher instantiates its own copy carrying a
        // cyrodorValue.
        var prefab = UnityHost.Prefab(() => { var go = new GameObject("PROFILED"); go.AddComponent<cyrodorValue>(); return go; });
        mtaProfiledLauncher host = null, wrong = null;
        UnityHost.Build(() =>
        {
            host = Add<mtaProfiledLauncher>("HOST");
            wrong = Add<mtaProfiledLauncher>("WRONG");
            // Both launchers share one prefab. HOST names the component the prefab carries, and
            // WRONG names one the prefab lacks.
            host._ProfiledObjects = wrong._ProfiledObjects = prefab;
            host.ComponentToToggle = "cyrodorValue";
            wrong.ComponentToToggle = "mta_billboard";
        });
        UnityHost.Step();
        var x = host.transform.GetChild(0).GetComponent<cyrodorValue>();
        var y = wrong.transform.GetChild(0).GetComponent<cyrodorValue>();
        // Exactly one instance is expected under HOST, so the launcher does not spawn a second
        // copy on a later frame.
        Assert.Equal(1, host.transform.childCount);
        host.gameObject.SetActive(false);
        wrong.gameObject.SetActive(false);
        // Disabling HOST disables its instance's cyrodorValue. WRONG's name matches no component,
        // so its instance stays enabled.
        Assert.False(x.enabled);
        Assert.True(y.enabled);
        host.gameObject.SetActive(true);
        Assert.True(x.enabled);
    }

    [Fact]
    public void GlobeMenuAnimationFollowsTheGlobe()
    {
        // Set before the build so the menu reads it on start. With 3240 as the full range used in
        // the globe test, 1620/3240 = 0.5, the SPIN time asserted below.
        GM.ScrubberPosition = 1620;
        mta_EP00_MENU menu = null;
        UnityHost.Build(() => { var cam = Cam(false); Globe(); menu = GlobeMenu(cam); });
        var anim = menu.GetComponent<Animator>();
        anim.Play("SPIN");
        UnityHost.Step(2);
        float dt = UnityHost.FrameTime;   // the Animator advances after Update
        Assert.Equal(0.5f + dt, anim.GetCurrentAnimatorStateInfo(0).normalizedTime, 4);
        // One 324 px drag moves the scrubber to 1620 + 324 = 1944, and 1944/3240 = 0.6, the time
        // asserted after the next frame.
        Drag(new Vector2(512, 384), new Vector2(324, 0), 1);
        UnityHost.Step();
        Assert.Equal(0.6f + dt, anim.GetCurrentAnimatorStateInfo(0).normalizedTime, 4);
        // The drag only moves the playhead; the Animator stays in SPIN, and the child fader stays
        // in FADE_IN.
        Assert.Equal(Animator.StringToHash("Base Layer.SPIN"), anim.GetCurrentAnimatorStateInfo(0).nameHash);
        var fader = menu.transform.Find("FADE_IN_OUT").GetComponent<Animator>();
        Assert.Equal(Animator.StringToHash("Base Layer.FADE_IN"), fader.GetCurrentAnimatorStateInfo(0).nameHash);
        // Destroying the Animator in mid-run must not make later frames throw.
        Object.Destroy(anim);
        UnityHost.Step(2);
        Assert.False(Threw());
    }

    [Fact]
    public void GlobeMenuBadgeTapFadesOutAndLoadsItsLevel()
    {
        int loads = 0;
        UnityHost.RegisterScene("LEVEL_A", () => loads++);
        UnityHost.RegisterScene("LEVEL_B", () => loads += 100);
        Camera cam = null;
        mta_EP00_MENU menu = null;
        GameObject front = null, back = null;
        UnityHost.Build(() =>
        {
            cam = Cam(false); Globe(); menu = GlobeMenu(cam);
            // The two badges sit at x 3 and x -3, and only the first is expected to react to a
            // tap.
            front = Badge(menu, "LEVEL_A", 3, 1.5f);
            back = Badge(menu, "LEVEL_B", -3, 1.4f);
        });
        UnityHost.Step();
        var fader = menu.transform.Find("FADE_IN_OUT").GetComponent<Animator>();
        UnityHost.Tap(Px(cam, back.transform));
        UnityHost.Step();
        // A tap on the back badge must leave Fade_OUT unset.
        Assert.False(fader.GetBool("Fade_OUT"));
        UnityHost.Tap(Px(cam, front.transform));
        // Clearing Fade_OUT right after the tap and still finding it true after Step shows that
        // the flag is set during the frame, not inside Tap.
        fader.SetBool("Fade_OUT", false);
        UnityHost.Step();
        Assert.True(fader.GetBool("Fade_OUT"));
        Assert.Equal(0, loads);
        // Jumping FADE_OUT to 0.6 and stepping once must load LEVEL_A exactly once: loads is 1,
        // not 100 or more.
        fader.Play("FADE_OUT", 0, 0.6f);
        UnityHost.Step();
        Assert.Equal(1, loads);
    }

    [Fact]
    public void GlobeTurnsWithTheFingerFadesWhenIdleAndStretchesPastItsStart()
    {
        mta_TIME_LAPSE globe = null;
        UnityHost.Build(() => { var cam = Cam(false); globe = Globe(); GlobeMenu(cam); });
        UnityHost.Step();
        // A drag that starts off the globe must leave its angle at 0.
        Drag(new Vector2(900, 700), new Vector2(100, 0), 3); Up();   // off the globe
        Assert.Equal(0f, globe.GetAngle());
        Drag(new Vector2(512, 384), new Vector2(100, 0), 3); Up();
        // Three 100 px moves give 300, one unit of angle per pixel.
        Assert.Equal(300f, globe.GetAngle());
        // Worked: 360 - (140 + 300/3) = 360 - 240 = 120 degrees of yaw.
        Assert.Equal(360 - (140 + 300f / 3), globe.transform.eulerAngles.y, 3);
        // The scrub delta is the angle over 3240: 300/3240 ≈ 0.0926. GM.ScrubberPosition holds the
        // raw angle.
        Assert.Equal(300f / 3240, globe.GetScrubDelta(), 5);
        Assert.Equal(300f, GM.ScrubberPosition);
        // After 5.5 s with no touch, both the shadow and the globe material are expected fully
        // transparent.
        UnityHost.StepSeconds(5.5f);
        Assert.Equal(0f, globe._ShadowSpriteRenderer.material.color.a);
        Assert.Equal(0f, globe.renderer.material.color.a);
        Drag(new Vector2(512, 384), new Vector2(-400, 0), 1);   // to -100: step scaled by 1 - 100/300, doubled
        UnityHost.StepSeconds(0.25f);
        // A new drag brings the alpha back to 1 within 0.25 s.
        Assert.Equal(1f, globe.renderer.material.color.a);
        // Worked: 2 · 400 · 2/3 = 533.33, minus the 300 already turned, leaves 233.33 past the
        // start.
        float past = 2 * 400 * (2f / 3) - 300;
        Assert.Equal(-past, globe.GetAngle(), 3);
        // The parent shifts by -9 · 233.33 / 2700 ≈ -0.778 on x, so the stretch moves the whole
        // globe sideways.
        Assert.Equal(-9 * past / 2700, globe.transform.parent.position.x, 4);
    }

    [Fact]
    public void MapElementsFollowTheGlobeAngleAndTimeFollowsTheFinger()
    {
        // Position 150 lies inside the element's 100–200 window, so ON_ENTER is expected on the
        // first frame.
        GM.ScrubberPosition = 150;
        Animator a = null;
        UnityHost.Build(() =>
        {
            var cam = Cam(false); Globe();
            var map = Add<mtaMapLapse>("MAP");
            map._SceneCamera = cam;
            a = Add<Animator>("A", map.transform);
            map._ElementKeys = new[] { new mtaMapLapse.ElementKey { Element = a, StartFrame = 100, EndFrame = 200 } };
        });
        UnityHost.Step();
        Assert.True(a.GetBool("ON_ENTER"));
        Assert.False(a.GetBool("ON_EXIT"));
        // 25 moves of 4 px add 100, taking the position to 250, past EndFrame 200, so the element
        // flips to ON_EXIT.
        Drag(new Vector2(512, 384), new Vector2(4, 0), 25);   // to 250
        // While the finger moves, timeScale is expected at 4. A frame without movement holds it at
        // 0, and lifting the finger restores 1.
        Assert.Equal(4f, Time.timeScale);
        Assert.True(a.GetBool("ON_EXIT"));
        Assert.False(a.GetBool("ON_ENTER"));
        UnityHost.Step();
        Assert.Equal(0f, Time.timeScale);   // held still
        Up();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PeriodMapFollowsTheRingScrubber()
    {
        Camera cam = null;
        mta_EP00_PERIOD_MENU m = null;
        UnityHost.Build(() => { cam = Cam(true); m = PeriodMenu(cam); });
        // Set before stepping, so the menu starts from age 12.1 with its age text hidden.
        m._AgeValue.Value = 12.1f;
        m._AgeUI.color = new Color(1, 1, 1, 0);
        UnityHost.Step(8);
        var ring = Object.FindObjectOfType<mtaRingScrubber>();
        Turn(Px(cam, ring.transform), 150, 5);   // 225 of 360
        UnityHost.Step();
        float dt = UnityHost.FrameTime;   // the Animators advance after Update
        Assert.Equal(1f, m._CarteAnimator.speed);
        // 225/360 = 0.625 for the map. The Animators advance after Update, so each expected time
        // gains one frame.
        Assert.Equal(0.625f + dt, m._CarteAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        Assert.Equal(0.5f + dt, m._NuageAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        Assert.Equal("13", m._AgeUI.text);
        // The age text's alpha follows the ring's ScrubberAlpha.
        Assert.Equal(ring.ScrubberAlpha, m._AgeUI.color.a);
        Up();
        UnityHost.Step();
        // After release the map Animator is stopped at speed 0, so its time stays at 0.625 with no
        // frame added.
        Assert.Equal(0f, m._CarteAnimator.speed);
        Assert.Equal(0.625f, m._CarteAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);

        Restart();   // no age text
        // Rebuilds with _AgeUI cleared; two frames must run without throwing.
        UnityHost.Build(() => { m = PeriodMenu(Cam(true)); m._AgeUI = null; });
        UnityHost.Step(2);
        Assert.False(Threw());
    }

    [Fact]
    public void PeriodMapElementsSwitchByScrubPosition()
    {
        UnityHost.SetScreen(640, 1136, 326);   // the cylinder scrubber
        Camera cam = null;
        Animator mob = null, bare = null, temp = null;
        GameObject trees = null;
        UnityHost.Build(() =>
        {
            cam = Cam(true);
            var m = PeriodMenu(cam);
            trees = Go("ARBRES", m.transform);
            // The ARBRES group starts inactive, and the menu is expected to activate it on its
            // first frame.
            trees.SetActive(false);
            mob = Add<Animator>("MOB", trees.transform);
            bare = Add<Animator>("BARE", trees.transform);
            temp = Add<Animator>("TEMP", m.transform);
            // Only MOB and TEMP get a controller. BARE shares MOB's 30–60 window but has none, so
            // its IN stays false.
            mob.runtimeAnimatorController = temp.runtimeAnimatorController = new RuntimeAnimatorController();
            m._MobileElements = new[] { Key(mob, 30, 60), Key(bare, 30, 60) };
            m._TemporalElements = new[] { Key(temp, 0, 120) };
        });
        UnityHost.Step();
        Assert.True(trees.activeSelf);
        var at = Drag(Px(cam, Object.FindObjectOfType<mtaCylScrubber>().transform), new Vector2(10, 0), 33);   // 110 of 360
        Assert.True(mob.GetBool("IN"));
        Assert.False(mob.GetBool("OUT"));
        Assert.False(bare.GetBool("IN"));
        // The temporal element runs at speed 5 while scrubbing and returns to 1 after release.
        Assert.Equal(5f, temp.speed);
        Move(at, new Vector2(10, 0), 33);   // 220 of 360
        // Moving further swaps MOB from IN to OUT.
        Assert.True(mob.GetBool("OUT"));
        Assert.False(mob.GetBool("IN"));
        Up();
        UnityHost.Step();
        Assert.Equal(1f, temp.speed);
    }

    [Fact]
    public void PeriodMenuEpisodeBadgeTapFadesOutAndLoadsTheEpisode()
    {
        int loads = 0;
        UnityHost.RegisterScene("EP_A_MAIN", () => loads++);
        UnityHost.RegisterScene("EP_B_MAIN", () => loads += 100);
        Camera cam = null;
        mta_EP00_PERIOD_MENU m = null;
        Animator open = null, locked = null, other = null;
        // Creates a parent object named after the level, with a BADGE Animator child. The child
        // gets a box collider and a tap trigger that sends itself as PickedObject to the menu's
        // badge handler.
        Animator Badge(string parent, float x)
        {
            var b = Add<Animator>("BADGE", Go(parent, m.transform, x, 0).transform);
            b.gameObject.AddComponent<BoxCollider>();
            On(b.gameObject, E.On_SimpleTap, "mta_ET_OnClikedBadge", K.PickedObject, m.gameObject);
            return b;
        }
        UnityHost.Build(() =>
        {
            cam = Cam(true); m = PeriodMenu(cam);
            open = Badge("EP_A_MAIN", -3); locked = Badge("EP_B_MAIN", 0); other = Badge("EP_C", 3);
        });
        // Only OPEN has TO_ENABLE. OTHER has only TO_NEXT, and LOCKED has neither.
        open.SetBool("TO_ENABLE", true);
        other.SetBool("TO_NEXT", true);
        UnityHost.Step();
        UnityHost.Tap(Px(cam, locked.transform));
        UnityHost.Tap(Px(cam, other.transform));
        UnityHost.StepSeconds(1.1f);
        // Taps on the locked badge and the merely-next badge must neither press them nor start the
        // fade.
        Assert.False(locked.GetBool("ON_PRESS") || other.GetBool("ON_PRESS") || Fader(m).GetBool("Fade_OUT"));
        UnityHost.Tap(Px(cam, open.transform));
        // ON_PRESS is set at the tap itself. The fade is expected only after the 1.1 s that
        // follows.
        Assert.True(open.GetBool("ON_PRESS"));
        UnityHost.StepSeconds(1.1f);
        Assert.True(Fader(m).GetBool("Fade_OUT"));
        Assert.Equal(0, loads);
        Fader(m).Play("FADE_OUT", 0, 0.6f);
        UnityHost.Step();
        // Exactly one load: EP_A_MAIN's builder adds 1, and EP_B_MAIN's would add 100.
        Assert.Equal(1, loads);
    }

    [Fact]
    public void PeriodMenuFullLotTapLoadsItsGame()
    {
        int loads = 0;
        UnityHost.RegisterScene("GAME_0", () => loads += 100);
        UnityHost.RegisterScene("GAME_1", () => loads++);
        // Three episodes of Lot2, each with all three flags true.
        Player((1, eEpisodePeriod.Lot2, true, true, true), (2, eEpisodePeriod.Lot2, true, true, true), (3, eEpisodePeriod.Lot2, true, true, true));
        Camera cam = null;
        mta_EP00_PERIOD_MENU m = null;
        UnityHost.Build(() => { cam = Cam(true); m = PeriodMenu(cam); Fader(m).gameObject.SetActive(false); });
        UnityHost.Step(5);
        UnityHost.Tap(Px(cam, m.GameLots[0].transform));   // score below its maximum
        Assert.Equal(0, loads);
        // GAME_0 would add 100, so a count of exactly 1 shows that only lot 1 loaded and lot 0 did
        // not.
        UnityHost.Tap(Px(cam, m.GameLots[1].transform));   // inactive fader: loads at once
        Assert.Equal(1, loads);
        // A second menu is built without a fader, and a tap on lot 1 must also load at once.
        UnityHost.Build(() => { cam = Cam(true); m = PeriodMenu(cam, false); });   // no fader: likewise
        UnityHost.Step(5); UnityHost.Tap(Px(cam, m.GameLots[1].transform));
        Assert.Equal(2, loads);
    }

    [Fact]
    public void PeriodMenuShowsLotScoresAndStars()
    {
        Player((1, eEpisodePeriod.Lot2, true, true, true), (2, eEpisodePeriod.Lot2, true, true, true));
        mta_EP00_PERIOD_MENU m = null;
        UnityHost.Build(() => m = PeriodMenu(Cam(true)));
        UnityHost.Step(5);
        var lots = m.GameLots;
        string Score(int i) => lots[i].GetComponentInChildren<Text>().text;
        Assert.True(lots[1].GetBool("GO"));
        // STARS is the score as a fraction: 6/9 ≈ 0.667.
        Assert.Equal(6f / 9, lots[1].GetFloat("STARS"), 4);
        Assert.Equal("6/9", Score(1));
        // Lot 1 is expected with GO set but PLAYABLE clear.
        Assert.False(lots[1].GetBool("PLAYABLE"));
        Assert.Equal("0/27", Score(0));
        Assert.Equal("0/18", Score(2));
        Assert.False(lots[0].GetBool("GO") || lots[2].GetBool("GO"));

        Restart();   // no player data
        UnityHost.Build(() => m = PeriodMenu(Cam(true)));
        UnityHost.Step(5);
        // With no player data the score text is left empty.
        Assert.Equal("", m.GameLots[0].GetComponentInChildren<Text>().text);
        Assert.False(Threw());
    }

    [Fact]
    public void PeriodMenuPicksRingOrCylinderByScreenSize()
    {
        // On this screen the ring is chosen: it is parented and placed at _ScrubberParent and
        // given the scene camera.
        UnityHost.SetScreen(1536, 2048, 264);
        Camera cam = null;
        mta_EP00_PERIOD_MENU m = null;
        UnityHost.Build(() => { cam = Cam(true); m = PeriodMenu(cam); });
        UnityHost.Step();
        var ring = Object.FindObjectOfType<mtaRingScrubber>();
        Assert.Null(Object.FindObjectOfType<mtaCylScrubber>());
        Assert.Same(m._ScrubberParent, ring.transform.parent);
        Near(m._ScrubberParent.position, ring.transform.position);
        Assert.Same(cam, ring.SceneCamera);
        // The fader starts in FADE_IN.
        Assert.Equal(Animator.StringToHash("Base Layer.FADE_IN"), Fader(m).GetCurrentAnimatorStateInfo(0).nameHash);

        Restart();   // small screen, no fader
        // On this screen the cylinder is chosen instead, and a menu without a fader must not
        // throw.
        UnityHost.SetScreen(640, 1136, 326);
        UnityHost.Build(() => m = PeriodMenu(Cam(true), false));
        UnityHost.Step();
        Assert.Null(Object.FindObjectOfType<mtaRingScrubber>());
        Assert.Same(m._ScrubberParent, Object.FindObjectOfType<mtaCylScrubber>().transform.parent);
        Assert.False(Threw());
    }

    [Fact]
    public void RingScrubberTurnsWithTheFinger()
    {
        UnityHost.SetScreen(1000, 1000, 132);
        Player();
        mtaRingScrubber ring = null;
        UnityHost.Build(() =>
        {
            var cam = Cam(true);
            ring = ((GameObject)Object.Instantiate(RingPrefab())).GetComponent<mtaRingScrubber>();
            ring.SceneCamera = cam;
        });
        UnityHost.Step();
        // From (500,300), below the centre, to (300,500), left of it: a quarter turn that the ring
        // counts as +90.
        Drag(new Vector2(500, 300), new Vector2(-200, 200), 1);   // knob, then left of the centre (500,500)
        Assert.Equal(90f, ring.GetTotalDelta(), 3);
        // The rotation goes the other way round: z = 360 - 90 = 270. The scrub delta is 90/360 =
        // 0.25.
        Assert.Equal(270f, ring.transform.eulerAngles.z, 3);
        Assert.Equal(0.25f, ring.GetScrubDelta(), 5);
        Assert.True(ring.IsDragging);
        Assert.Equal(90f, GM.ScrubberPosition, 3);
        // The arrows are opaque while dragging and fade to 0 with the ring after 5.5 s idle.
        Assert.Equal(1f, ring._Arrows.material.color.a);
        Up();
        UnityHost.StepSeconds(5.5f);
        Assert.Equal(0f, ring._Arrows.material.color.a);
        Assert.Equal(0f, ring._RingSpriteRenderer.material.color.a);
        var at = Drag(new Vector2(300, 500), new Vector2(150, 0), 1);   // 0.5 from the centre: ignored
        Move(at, new Vector2(50, 200), 1);
        // The ignored drag leaves the total at 90.
        Assert.Equal(90f, ring.GetTotalDelta(), 3);
        ring.RollToPosition(); UnityHost.Step(2);   // to the stored 90: where it is
        Assert.Equal(270f, ring.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void CylinderScrubberTurnsWithAHorizontalDrag()
    {
        Player().ScrubberPosition = 100;   // restored: sets the total, does not turn the cylinder
        Camera cam = null;
        mtaCylScrubber cyl = null;
        UnityHost.Build(() =>
        {
            cam = Cam(true);
            cyl = ((GameObject)Object.Instantiate(CylPrefab())).GetComponentInChildren<mtaCylScrubber>();
        });
        UnityHost.Step();
        // Three moves of 30 px add only 30, taking the total from 100 to 130, so each 30 px move
        // counts 10.
        var at = Drag(Px(cam, cyl.transform), new Vector2(30, 0), 3);
        Assert.Equal(130f, cyl.GetTotalDelta(), 3);
        // 130/360 ≈ 0.361.
        Assert.Equal(130f / 360, cyl.GetScrubDelta(), 5);
        Assert.Equal(330f, cyl.transform.eulerAngles.y, 3);   // three turns of -10° about up
        Assert.True(cyl.IsDragging && cyl.IsTimeLapsing());
        Assert.Equal(130f, GM.ScrubberPosition, 3);
        // -600 px counts -200, which would take the total to -70. The move is dropped whole, so
        // total and rotation stay.
        Move(at, new Vector2(-600, 0), 1);   // to -70: dropped
        Assert.Equal(130f, cyl.GetTotalDelta(), 3);
        Assert.Equal(330f, cyl.transform.eulerAngles.y, 3);
        Up();
        // Lifting the finger clears both the dragging and the time-lapsing state.
        Assert.False(cyl.IsDragging || cyl.IsTimeLapsing());
    }

    [Fact]
    public void PadScrubberCountsTheAngleSweptAroundTheAnchor()
    {
        Camera cam = null;
        mtaPadLapse pad = null;
        UnityHost.Build(() =>
        {
            cam = Cam(true);
            pad = Add<mtaPadLapse>("PAD");
            pad._SceneCamera = cam;
            pad._AnchorPoint = Go("ANCHOR", pad.transform).transform;
            pad._TouchDisc = Go("DISC", pad.transform).transform;   // resting on the anchor
            pad._TouchDisc.gameObject.AddComponent<BoxCollider>();
            pad._Guide = Go("GUIDE", pad.transform).transform;
            pad._Line = Add<LineRenderer>("LINE", pad.transform);
        });
        UnityHost.Step();
        // Projects a world point on the z = 0 plane to the screen, presses or moves the touch
        // there, and runs one frame.
        void To(float x, float y, bool down = false)
        {
            Vector2 p = cam.WorldToScreenPoint(new Vector3(x, y, 0));
            if (down) UnityHost.TouchDown(p); else UnityHost.TouchMove(p);
            UnityHost.Step();
        }
        // Down on the anchor, then below it, then left of it: a quarter turn around the anchor,
        // and a scrub delta of 0.25.
        To(0, 0, true); To(0, -2); To(-2, 0);
        // The disc follows the finger, and the line runs from the anchor to it.
        Near(new Vector3(-2, 0, 0), pad._TouchDisc.position);
        Assert.True(pad.IsDragging && pad._Guide.gameObject.activeSelf && pad._Line.enabled);
        Near(Vector3.zero, pad._Line.GetPosition(0));
        Near(new Vector3(-2, 0, 0), pad._Line.GetPosition(1));
        Assert.Equal(0.25f, pad.GetScrubDelta(), 4);
        Up();
        // Within 1 s of release the disc is back on the anchor, and the guide and line are hidden.
        UnityHost.StepSeconds(1);
        Near(Vector3.zero, pad._TouchDisc.position);
        Assert.False(pad._Guide.gameObject.activeSelf || pad._Line.enabled);

        To(0, 0, true); To(0, -2); To(2, 0); To(0, 2);   // back to 0, then to -90
        Near(new Vector3(2, 0, 0), pad._Line.GetPosition(1));   // bent at its last point in range
        Near(new Vector3(0, 2, 0), pad._Line.GetPosition(2));
        Up();
        UnityHost.StepSeconds(1);
        // The earlier run clamped at 0, so the same quarter turn again gives 0.25 rather than
        // adding to a negative total.
        To(0, 0, true); To(0, -2); To(-2, 0);   // from the clamped 0
        Assert.Equal(0.25f, pad.GetScrubDelta(), 4);
    }

    [Fact]
    public void EpisodeBadgesFollowSavedProgress()
    {
        mtaEpisodeManger man = null;
        // Builds three Rome badges and steps 10 frames; called again after each Restart.
        void Run()
        {
            UnityHost.Build(() => man = Episodes((1, mtaEpisodeManger.Period.Rome), (2, mtaEpisodeManger.Period.Rome), (3, mtaEpisodeManger.Period.Rome)));
            UnityHost.Step(10);
        }
        // B is the badge's Animator, two levels under the badge's first child. S(i, j) is star j's
        // Animator, under the badge's second child.
        Animator B(int i) => man._BadgeCollection[i - 1].Badge.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        Animator S(int i, int j) => man._BadgeCollection[i - 1].Badge.transform.GetChild(1).GetChild(j).GetChild(0).GetComponent<Animator>();
        // Only episode 1 has data, with its first and third flags set.
        Player((1, eEpisodePeriod.Lot1, true, false, true));
        Run();
        Assert.True(B(1).GetBool("TO_ENABLE") && B(1).GetBool("TO_NEXT") && S(1, 2).GetBool("ENABLE"));
        Assert.True(S(1, 0).GetBool("UP") && !S(1, 1).GetBool("UP") && S(1, 2).GetBool("UP"));
        // Episode 2 is next but not enabled, and episode 3 is neither.
        Assert.True(!B(2).GetBool("TO_ENABLE") && B(2).GetBool("TO_NEXT") && S(2, 0).GetBool("ENABLE"));
        Assert.False(B(3).GetBool("TO_NEXT") || S(3, 0).GetBool("ENABLE"));

        Restart();
        Player((1, eEpisodePeriod.Lot1, true, false, true));
        // EnableAllBadges enables every badge, while stars keep following the saved flags.
        GM.EnableAllBadges = true;
        Run();
        for (int i = 1; i <= 3; i++)
            Assert.True(B(i).GetBool("TO_ENABLE") && B(i).GetBool("TO_NEXT") && S(i, 1).GetBool("ENABLE"));
        Assert.True(S(1, 0).GetBool("UP") && !S(1, 1).GetBool("UP") && !S(2, 0).GetBool("UP"));

        Restart();   // no player data
        // With no player data every badge is enabled and no star is up.
        Run();
        for (int i = 1; i <= 3; i++)
            Assert.True(B(i).GetBool("TO_ENABLE") && B(i).GetBool("TO_NEXT") && S(i, 1).GetBool("ENABLE") && !S(i, 0).GetBool("UP"));
    }

    [Fact]
    public void PeriodProgressionFlagsPeriodsWithAFullEpisode()
    {
        Player((4, eEpisodePeriod.Lot1, true, true, true), (5, eEpisodePeriod.Lot1, true, false, false), (6, eEpisodePeriod.Lot1, true, true, true));
        // Preset true so the test can see the manager clear it: episode 5 is not full.
        GM.PeriodProgression[4] = true;
        UnityHost.Build(() => Episodes((4, mtaEpisodeManger.Period.Rome), (5, mtaEpisodeManger.Period.Indus), (6, mtaEpisodeManger.Period.Invalid)));
        UnityHost.Step(10);
        // Index 2 is expected set by the full episodes.
        Assert.True(GM.PeriodProgression[2]);
        Assert.False(GM.PeriodProgression[4]);
        // The Invalid badge is flagged by the assert and leaves PeriodProgression alone.
        Assert.Equal(new[] { "Error: Invalid period in the Badge Collection" }, UnityHost.Log);
    }
}
