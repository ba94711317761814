/*
 * Runs each plan interaction end to end through the IScene helpers. Each test builds a plan with
 * Plan<T>, whose callback creates scene objects and EasyTouch trigger entries. It then feeds taps,
 * drags, swipes, finger circles, mouse rubs or messages through UnityHost, and steps frames or
 * seconds. Assertions read Animator bools, floats, speed and normalized time on the main Animator
 * and scene objects, plus HasInteracted, InteractionProgression, IsInteractionComplete and
 * UnityHost.Running on the interaction. Plan fills the static IScene.Main and Timer that On, State
 * and DropAway read, so a test must call Plan before using them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static IScene;
using K = EasyTouchTrigger.ParameterKind;
using E = EasyTouchTrigger.EventName;

/// <summary>
/// Derives from WorldTest, the type whose static Trigger method IScene.On calls to register each
/// trigger entry.
/// </summary>
public class InteractionTests : WorldTest
{
    /// <summary>
    /// C is the centre that Turn circles round. With the camera at the origin looking along +z, any
    /// object placed on the z axis, such as (0,0,10), is drawn under it, so touches at C land on
    /// that object.
    /// </summary>
    static Vector2 C = new Vector2(512, 384);

    [Fact]
    public void TapCountingEndsAtTheMinimumOfDistinctObjects()
    {
        Animator a = null, b = null;
        // With a minimum of 2, and A and B both sending the picked object to the same handler, the
        // expected progression is the count of distinct objects tapped divided by 2.
        var it = Plan<mtaC_DummyInteraction>(i => { i._MinimumInteractionsCount = 2;
            a = Obj("A", new Vector3(-2, 0, 10)); b = Obj("B", new Vector3(2, 0, 10));
            On(a, E.On_SimpleTap, "mta_ET_MultipleObjects", K.PickedObject); On(b, E.On_SimpleTap, "mta_ET_MultipleObjects", K.PickedObject); });
        Assert.False(it.HasInteracted());
        // Two taps on A give an expected 0.5, that is 1 of 2, so the repeated tap on the same
        // object is not counted again.
        UnityHost.Tap(Scr(a.transform.position)); UnityHost.Tap(Scr(a.transform.position));
        Assert.True(Main.GetBool("ON_INT"));
        Assert.Equal(0.5f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        // B is the second distinct object (2 of 2), and completion is expected straight after the
        // tap with no extra frames stepped.
        UnityHost.Tap(Scr(b.transform.position));
        Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void LeftDragsTurnTheCrankToTheEnd()
    {
        // Drag entries keep onlyOnMe true here, so the drag only counts because it starts at C,
        // where the object at (0,0,10) sits.
        var it = Plan<mta_EP10_P03>(i => { i._ScrewState = "SCREW"; On(Obj("Manivelle", new Vector3(0, 0, 10)), E.On_Drag, "mta_ET_TurnManivelle", K.Delta); });
        Main.Play("SCREW");
        // A rightward 100 px drag registers the interaction but leaves progression at 0, so only
        // leftward movement is expected to advance the turn.
        Move(C, new Vector2(100, 0), 1);
        Assert.True(it.HasInteracted()); Assert.Equal(0f, it.InteractionProgression());
        // After 100 px to the left, progression is expected to be 100/360 ≈ 0.2778 to four
        // decimals. The main state's normalized time must match to one decimal, so the plan
        // animation is scrubbed with the crank.
        Move(C, new Vector2(-100, 0), 1); UnityHost.Step();
        Assert.True(Main.GetBool("ON_INT")); Assert.Equal(100 / 360f, it.InteractionProgression(), 4);
        Assert.Equal(100 / 360f, Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // Two more 100 px leftward frames are expected to finish the turn with progression
        // reported as exactly 1.
        Move(C, new Vector2(-100, 0), 2); UnityHost.Step();
        Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void CoalDroppedInTheBoilerThreeTimesStartsTheLocomotive()
    {
        Animator boiler = null, loco = null, coal = null;
        // The boiler collider is size 2, so drops near it still land. The coal's three entries
        // (touch start, drag, touch up) all call the plan object, because own is left false.
        var it = Plan<cyrodor_EP19_P05>(i => { i._Chaudiere = boiler = Obj("Chaudiere", new Vector3(3, 0, 10), 2);
            i._Locomotive = loco = Obj("Loco", new Vector3(0, 3, 10)); i._Charbon = coal = Obj("Charbon", new Vector3(-3, 0, 10));
            On(coal, E.On_TouchStart, "cyrodor_ET_OnPickUp"); On(coal, E.On_Drag, "cyrodor_ET_OnDrag"); On(coal, E.On_TouchUp, "cyrodor_ET_OnDrop"); });
        Vector2 from = Scr(coal.transform.position);
        // A 60 px lift that is released away from the boiler starts the interaction but counts no
        // drop, so progression stays 0.
        Drag(from, new[] { from + new Vector2(0, 60) });
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0f, it.InteractionProgression());
        for (int n = 1; n <= 3; n++)
        {
            // A half-second pause comes before each new pick-up, so every drop starts from a
            // settled scene.
            UnityHost.StepSeconds(0.5f);
            // The drag is held (hold true) so that the hover state can be checked before the drop:
            // OVER on the boiler and ON_DRAG on the coal.
            Drag(from, new[] { Scr(boiler.transform.position) }, true);
            Assert.True(boiler.GetBool("OVER")); Assert.True(coal.GetBool("ON_DRAG"));
            UnityHost.TouchUp(); UnityHost.Step();
            // Drop n sets the loco bool named ON_1, ON_2 or ON_3 and gives n/3, so the third drop
            // reaches progression 1.
            Assert.True(loco.GetBool("ON_" + n)); Assert.Equal(n / 3f, it.InteractionProgression());
        }
        // Reaching progression 1 is not completion yet. A further second is needed, after which
        // the coal is expected back at its start position (-3,0,10).
        Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete); Assert.Equal(new Vector3(-3, 0, 10), coal.transform.position);
    }

    [Fact]
    public void ThreeStrikesLightTheFire()
    {
        Animator fire = null;
        // Fire sits at the camera's own position, and its swipe entry passes onlyOnMe false, so a
        // swipe anywhere reaches the handler.
        var it = Plan<mta_EP03_P03>(i => { i._LightFireState = "FIRE"; i._FireAnimator = fire = Obj("Fire", Vector3.zero);
            On(fire, E.On_SwipeStart, "mta_ET_StrikeForFire", K.None, false); });
        // With the main Animator in FIRST, a swipe sets nothing, so strikes only count while the
        // plan is in its interaction state.
        Main.Play("FIRST");
        Move(C, new Vector2(50, 0), 1);
        Assert.False(Main.GetBool("ON_INT")); Assert.False(it.HasInteracted());
        Main.Play("FIRE");
        // Three 50 px right swipes after FIRE plays give progression 1 and set ON_INT on both the
        // main and fire Animators.
        for (int n = 1; n <= 3; n++) Move(C, new Vector2(50, 0), 1);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(fire.GetBool("ON_INT")); Assert.Equal(1f, it.InteractionProgression());
        Assert.False(fire.GetBool("ON_LINEAR"));
        // ON_LINEAR on the fire, and with it completion, is expected only after half a second
        // more, not on the third strike itself.
        UnityHost.StepSeconds(0.5f);
        Assert.True(fire.GetBool("ON_LINEAR")); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void OneSwipeSendsTheTractorOff()
    {
        // Tracteur sits at the camera's position and its entry passes onlyOnMe false, so the swipe
        // from C needs no hit on it.
        var it = Plan<cyrodor_EP22_P02>(i => On(Obj("Tracteur", Vector3.zero), E.On_SwipeStart, "cyrodor_ET_SwipeTractor", K.None, false));
        Assert.False(it.HasInteracted()); Assert.Equal(0f, it.InteractionProgression());
        Move(C, new Vector2(50, 0), 1);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.Equal(1f, it.InteractionProgression());
        // One swipe already gives progression 1. The ending follows a second later and raises
        // ON_EXIT.
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete); Assert.True(Main.GetBool("ON_EXIT"));
        // Once OUT plays, both ON_INT and ON_EXIT are expected to be cleared within a second.
        Main.Play("OUT"); UnityHost.StepSeconds(1f);
        Assert.False(Main.GetBool("ON_INT")); Assert.False(Main.GetBool("ON_EXIT"));
    }

    [Fact]
    public void TwoRightSwipesBlowTheWind()
    {
        // The entry passes the swipe vector, and the expected results hinge on its length.
        var it = Plan<cyrodor_EP05_P09>(i => { i._WindLoopState = "WIND"; On(Obj("Vent", Vector3.zero), E.On_SwipeStart, "cyrodor_OnSwipeStart", K.SwipeVector, false); });
        // A 10 px swipe is ignored entirely, while the 20 px swipe that follows counts, so the
        // threshold lies between the two lengths.
        Move(C, new Vector2(10, 0), 1);
        Assert.False(it.HasInteracted()); Assert.False(Main.GetBool("ON_INT"));
        Move(C, new Vector2(20, 0), 1);
        // The first counted swipe gives 0.5. The second is expected to count only once WIND, the
        // loop state, is playing.
        Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0.5f, it.InteractionProgression());
        Main.Play("WIND");
        Move(C, new Vector2(20, 0), 1);
        Assert.True(Main.GetBool("ON_INT2")); Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void SwipingTwoBullsEndsThePlan()
    {
        Animator[] legs = new Animator[2];
        // Each bull has a size 2 collider at x = -2 or 2. A child Animator named Leg is what the
        // test reads for that bull's ON_INT.
        var it = Plan<mta_EP07_P07>(i => { for (int n = 0; n < 2; n++) { var b = Obj("Bull" + n, new Vector3(4 * n - 2, 0, 10), 2);
            var g = new GameObject("Leg"); g.transform.parent = b.transform; legs[n] = g.AddComponent<Animator>();
            On(b, E.On_SwipeStart, "mta_ET_BullSwipe", K.PickedObject); } });
        Vector2 b0 = Scr(new Vector3(-2, 0, 10)), b1 = Scr(new Vector3(2, 0, 10)), d = new Vector2(0, 10);
        // Two swipes on the same bull give 0.5, that is 1 of 2 bulls, so a bull is counted once.
        Move(b0, d, 1); Move(b0, d, 1);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(legs[0].GetBool("ON_INT")); Assert.Equal(0.5f, it.InteractionProgression());
        Move(b1, d, 1);
        // The second bull gives progression 1, but completion waits two seconds.
        Assert.True(legs[1].GetBool("ON_INT")); Assert.Equal(1f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(2f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void TheWolfEatsTheMeatHeldCloseEnough()
    {
        Animator wolf = null, man = null; Transform meat = null;
        // Homme's collider is 40 units wide, spanning z 20..60, so the off-centre touch still
        // picks it. The wolf sits further along z, at 48.
        var it = Plan<mta_EP01_P07>(i => { i._Loup = wolf = Obj("Loup", new Vector3(0, 0, 48)); i._Homme = man = Obj("Homme", new Vector3(0, 0, 40), 40);
            var v = new GameObject("Viande"); v.AddComponent<Animator>(); i._Viande = meat = v.transform; On(man, E.On_TouchStart, "mta_ET_GrabViande"); });
        // Two frames are stepped so the grab and the follow-up update both run before the checks.
        UnityHost.TouchDown(Scr(new Vector3(6, 3, 10))); UnityHost.Step(2);
        // The meat is held at the touched point (6,3,10). Its distance to the wolf at (0,0,48) is
        // sqrt(6²+3²+38²) = sqrt(1489) ≈ 38.59, and (38.59-36)/24 ≈ 0.108. This maps distances
        // 36..60 to 0..1, and progression is 1 minus that, ≈ 0.892.
        float dist = (Mathf.Sqrt(45 + 38 * 38) - 36) / 24;
        Assert.True(Main.GetBool("ON_INT")); Assert.True(wolf.GetBool("HOLD_MEAT")); Assert.True(it.HasInteracted());
        Assert.Equal(dist, wolf.GetFloat("Distance"), 3); Assert.Equal(1 - dist, it.InteractionProgression(), 3);
        // Releasing the finger drops the meat: it is hidden, ON_DROP is set on the man, and
        // HOLD_MEAT is cleared on the wolf.
        UnityHost.TouchUp(); UnityHost.Step();
        Assert.False(meat.gameObject.activeSelf); Assert.True(man.GetBool("ON_DROP")); Assert.False(wolf.GetBool("HOLD_MEAT"));
        // A second touch after the drop is expected not to bring the meat back. Completion comes
        // only after three more seconds.
        UnityHost.TouchDown(C); UnityHost.Step(2);
        Assert.False(meat.gameObject.activeSelf); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(3f);
        Assert.True(it.IsInteractionComplete);
    }

    /// <summary>
    /// Puts the wheel at (0,0,10), under C, the centre that Turn circles round. Its start and turn
    /// entries pass the finger position to the plan with onlyOnMe false.
    /// </summary>
    static Transform Wheel(string start, string turn)
    {
        var w = Obj("Roue", new Vector3(0, 0, 10));
        On(w, E.On_TouchStart, start, K.Position, false); On(w, E.On_Drag, turn, K.Position, false);
        return w.transform;
    }

    [Fact]
    public void TurningTheWheelCounterclockwiseHeatsTheGlobe()
    {
        Animator clote = null;
        var it = Plan<mta_EP03_P02>(i => { i._IceHeatState = "HEAT"; i._Clote = clote = Obj("Clote", new Vector3(0, 4, 10));
            i._Rotator = Wheel("mta_ET_OnRotateWheelStart", "mta_ET_OnRotateWheel"); });
        Main.Play("HEAT");
        // A negative step goes clockwise on screen, since y grows upward. Three clockwise steps
        // register the touch but leave progression at 0.
        Turn(-30, 3);
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0f, it.InteractionProgression());
        // 18 counterclockwise steps of 30 degrees make 540 degrees. The expected 0.5, matched by
        // the main state's normalized time, fits a full range of 1080 degrees, three turns.
        Turn(30, 18, true); UnityHost.Step();
        Assert.Equal(0.5f, it.InteractionProgression(), 3); Assert.Equal(0.5f, Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // After lifting, 35 more steps add 1050 degrees, which passes 1080, so the plan completes
        // with progression held at 1.
        UnityHost.TouchUp(); UnityHost.Step(); Turn(30, 35, true); UnityHost.Step();
        Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
        UnityHost.StepSeconds(4f);
        Assert.True(clote.GetBool("ON_MELTED"));
    }

    [Fact]
    public void TurningTheWheelClockwiseScrubsThePlanTo60Percent()
    {
        var it = Plan<mta_EP03_P05>(i => i._Rotator = Wheel("mta_ET_OnRotateWheelStart", "mta_ET_OnRotateWheel"));
        // SEC is the secondary state that Plan writes into _SecondaryState by default.
        Main.Play("SEC");
        // Here counterclockwise steps give nothing, and the clockwise direction drives the plan.
        Turn(30, 3);
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0f, it.InteractionProgression());
        Turn(-30, 18, true); UnityHost.Step();
        // 540 clockwise degrees put the state at normalized time 0.5. Progression is that time
        // over 0.6, so 0.5/0.6 ≈ 0.833.
        Assert.Equal(0.5f / 0.6f, it.InteractionProgression(), 3); Assert.Equal(0.5f, Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        Turn(-30, 22, true); UnityHost.Step(2);
        // 660 degrees more exceed 0.6 of the clip. Progression stays at 1, and exactly one ending
        // is expected to be running until two seconds later.
        Assert.Equal(1f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete); Assert.Equal(1, UnityHost.Running(it));
        UnityHost.StepSeconds(2f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void CirclingTheWheelThreeTimesEndsThePlan()
    {
        Transform w = null;
        // WHEEL is listed in the timer as Interactive before the interaction is added, and the
        // same transform is both the drag target and the rotated object.
        var it = Plan<mta_EP18_P1>(i => { i._TurnWheelStateName = "WHEEL"; State("WHEEL", StateInfo.eStateType.Interactive);
            i._TurnableObject = w = Wheel("mta_ET_OnRotateWheelStart", "mta_ET_OnRotateWheel"); });
        Main.Play("WHEEL");
        Turn(30, 3);
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_TOUCH_WHEEL")); Assert.Equal(0f, it.InteractionProgression());
        Turn(-30, 15, true); UnityHost.Step();
        // 15 steps of 30 degrees are 450 of 1080 degrees, about 0.417. The main state's normalized
        // time is only checked to lie between 0.25 and 0.3, so the animation need not track
        // progression one to one.
        Assert.Equal(450 / 1080f, it.InteractionProgression(), 3); Assert.InRange(Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.25f, 0.3f);
        // The wheel's y rotation is expected to follow the finger. 450 degrees round up equals 90
        // degrees once wrapped, and that is the value compared.
        Assert.Equal(Quaternion.AngleAxis(450, Vector3.up).eulerAngles.y, w.eulerAngles.y, 1);
        Turn(-30, 22, true); UnityHost.Step(2);
        // 22 more steps bring the total to 1110 degrees. Progression is expected to read 1110/1080
        // ≈ 1.028 and is not held at 1 here.
        Assert.True(it.IsInteractionComplete); Assert.Equal(1110 / 1080f, it.InteractionProgression(), 3); Assert.True(Main.GetBool("ON_EXIT"));
        Main.Play("OUT"); UnityHost.StepSeconds(1f);
        Assert.False(Main.GetBool("ON_EXIT"));
    }

    [Fact]
    public void ThreeLeftDragsMoveThroughTheSeasons()
    {
        Animator[] s = null;
        // Two season elements are created, but all three drag entries sit on s[0] with onlyOnMe
        // false.
        var it = Plan<mta_EP07_P02>(i => { i._SeasonsElements = s = new[] { Obj("Arbre", Vector3.zero), Obj("Ciel", Vector3.up) };
            On(s[0], E.On_DragStart, "mta_ET_DragStart", K.None, false); On(s[0], E.On_Drag, "mta_ET_Dragging", K.Delta, false); On(s[0], E.On_DragEnd, "mta_ET_DragEnd", K.None, false); });
        // A drag while the main state is FIRST is ignored, so TO_1 stays unset.
        Main.Play("FIRST"); Move(C, new Vector2(-250, 0), 1);
        Assert.False(it.HasInteracted()); Assert.False(s[0].GetBool("TO_1"));
        Main.Play("INT"); s[0].Play("ETE");
        // One held 250 px left drag sets TO_1 on s[1] and puts its clip at normalized time 0.5.
        Move(C, new Vector2(-250, 0), 1, true); UnityHost.Step();
        Assert.True(Main.GetBool("ON_INT")); Assert.True(s[1].GetBool("TO_1")); Assert.Equal(0.5f, s[1].GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // Two more full left drags reach TO_3 and progression 1. Completion follows three seconds
        // later.
        UnityHost.TouchUp(); UnityHost.Step(); Move(C, new Vector2(-250, 0), 1); Move(C, new Vector2(-250, 0), 1);
        Assert.True(s[0].GetBool("TO_3")); Assert.Equal(1f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(3f);
        Assert.True(it.IsInteractionComplete);
    }

    /// <summary>
    /// Each frame adds one Began touch at C with a new fingerId, so every frame is a fresh touch
    /// start. The touch list is then emptied and one more frame is stepped.
    /// </summary>
    static void Taps(int n) { for (int i = 0; i < n; i++) { UnityHost.SetTouches(new Touch { fingerId = i, position = C, phase = TouchPhase.Began }); UnityHost.Step(); } UnityHost.SetTouches(); UnityHost.Step(); }

    [Fact]
    public void FastTapsPumpTheGauge()
    {
        var it = Plan<mta_EP11_P03>(i => { i._LoopIntState = "LOOP"; On(Obj("Jauge", Vector3.zero), E.On_TouchStart, "Tap", K.None, false); });
        // Before any tap the gauge already reports 0.5.
        Assert.Equal(0.5f, it.InteractionProgression());
        Taps(1); Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted());
        // Two idle seconds end ON_INT, move the main state to LOOP, and let progression drop to
        // 0.021.
        UnityHost.StepSeconds(2f);
        Assert.False(Main.GetBool("ON_INT")); Assert.True(mtaHelpers.IsAnimatorStateAt(Main, mtaHelpers.BaseLayerHash("LOOP")));
        Assert.Equal(0.021f, it.InteractionProgression());
        // Eight quick taps move the plan on to SEC, and completion follows within 11 frames with
        // progression above 0.9.
        Taps(8);
        Assert.True(mtaHelpers.IsAnimatorStateAt(Main, mtaHelpers.BaseLayerHash("SEC"))); Assert.False(it.IsInteractionComplete);
        UnityHost.Step(11);
        Assert.True(it.IsInteractionComplete); Assert.True(it.InteractionProgression() > 0.9f);
    }

    [Fact]
    public void GrabbedHandleTurnsWithLeftFingerMoves()
    {
        Animator m = null;
        // The grab entry keeps onlyOnMe true. The handle is moved under C only after the build.
        var it = Plan<mta_EP13_P05>(i => { i._ManivelleAnimator = m = Obj("Manivelle", Vector3.zero); On(m, E.On_TouchStart, "mta_ET_GrabManivelle"); });
        m.transform.position = new Vector3(0, 0, 10); m.Play("UP");
        // Two 100 px left frames give a handle time of 0.4, and progression is that time over 0.9.
        Move(C, new Vector2(-100, 0), 2);
        Assert.True(m.GetBool("ON_UP")); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0.4f / 0.9f, it.InteractionProgression(), 3);
        // A drag starting 200 px right of C misses the handle, so nothing changes. The handle's
        // clip time is still read as 0.4.
        Move(C + new Vector2(200, 0), new Vector2(-100, 0), 2);
        Assert.Equal(0.4f / 0.9f, it.InteractionProgression(), 3); Assert.Equal(0.4f, m.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // Four more held left frames reach 1, and completion follows a second later.
        Move(C, new Vector2(-100, 0), 4, true); UnityHost.Step();
        Assert.Equal(1f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void DraggingLeftMovesTheSunAcross()
    {
        Animator sun = null;
        // The screen is set to 1024 by 660 before the build, and the test's expected fractions
        // depend on that size.
        UnityHost.SetScreen(1024, 660, 132);
        var it = Plan<mta_EP14_P03>(i => { i._SunAnimator = sun = Obj("Soleil", new Vector3(0, 0, 10)); On(sun, E.On_Drag, "mta_ET_DragSun", K.Delta, false); });
        sun.Play("DOWN");
        // A held 60 px left drag gives 0.48, the same value as the sun's clip time.
        Move(C, new Vector2(-60, 0), 1, true); UnityHost.Step();
        Assert.True(sun.GetBool("ON_TAP")); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0.48f, it.InteractionProgression(), 3);
        Assert.Equal(0.48f, sun.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // Ten frames after release, progression is expected to have sunk into 0.1..0.3 instead of
        // holding.
        UnityHost.TouchUp(); UnityHost.Step(10);
        Assert.InRange(it.InteractionProgression(), 0.1f, 0.3f);
        // Two more 60 px left frames are enough to complete the plan.
        Move(C, new Vector2(-60, 0), 2, true); UnityHost.Step();
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void TouchedCubeTurnsOnceRoundWithLeftDrags()
    {
        // CUBE is listed as Interactive and NEXT as Next before the interaction is added.
        var it = Plan<mta_EP04_P04>(i => { i._CubeTurnStateName = "CUBE"; State("CUBE", StateInfo.eStateType.Interactive); State("NEXT", StateInfo.eStateType.Next);
            var c = Obj("Cube", new Vector3(0, 0, 10)); i._Cube = c.transform; On(c, E.On_TouchStart, "mta_ET_OnTouchCube"); On(c, E.On_Drag, "mta_ET_OnTurnCube", K.Delta); });
        // While CUBE plays, a touch and drag on the cube set nothing: neither ON_TOUCH nor
        // HasInteracted.
        Main.Play("CUBE"); Move(C, new Vector2(-40, 0), 3);
        Assert.False(it.HasInteracted()); Assert.False(Main.GetBool("ON_TOUCH"));
        // With NEXT playing, a tap is expected to set ON_TOUCH and count as interacting.
        Main.Play("NEXT"); UnityHost.Step(); UnityHost.Tap(C);
        Assert.True(Main.GetBool("ON_TOUCH")); Assert.True(it.HasInteracted());
        // 18 frames of 40 px to the left, 720 px in all, give progression 0.5, and the main
        // state's time matches to one decimal.
        Main.Play("CUBE"); UnityHost.Step(); Move(C, new Vector2(-40, 0), 18); UnityHost.Step();
        Assert.Equal(0.5f, it.InteractionProgression(), 3); Assert.Equal(0.5f, Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        // 19 more frames end the plan, with progression expected at 350/360 ≈ 0.972 rather than 1.
        Move(C, new Vector2(-40, 0), 19); UnityHost.Step();
        Assert.True(it.IsInteractionComplete); Assert.Equal(350 / 360f, it.InteractionProgression(), 3);
    }

    /// <summary>
    /// Gives the screen point of (x,0,10) on the camera's view.
    /// </summary>
    static Vector2 X(float x) => Scr(new Vector3(x, 0, 10));

    [Fact]
    public void TappingTreesClearsTheirZone()
    {
        Animator zone = null, tree = null;
        var it = Plan<mta_EP11_P02>(i => { i._MinimumInteractionsCount = 3; zone = Obj("ZONE_N", new Vector3(0, 0, 30));
            // The three trees are children of the zone, and tree ends up as the last one, at x =
            // 3.
            for (int n = 0; n < 3; n++) On(tree = Obj("Arbre", new Vector3(3 * n - 3, 0, 10), 1, zone.transform), E.On_SimpleTap, "mta_ET_MultipleObjects", K.PickedObject); });
        // A second tap on the first tree counts nothing, so three taps give two distinct trees,
        // 2/3.
        UnityHost.Tap(X(-3)); UnityHost.Tap(X(-3)); UnityHost.Tap(X(0));
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.Equal(2 / 3f, it.InteractionProgression());
        UnityHost.Tap(X(3));
        // The third tree gives 1, but ON_TAP on the zone waits a second, and completion waits two
        // seconds more.
        Assert.Equal(1f, it.InteractionProgression()); Assert.False(zone.GetBool("ON_TAP"));
        UnityHost.StepSeconds(1f);
        Assert.True(zone.GetBool("ON_TAP")); Assert.True(tree.GetBool("ON_TAP")); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(2f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void ThreeThingsTappedThreeTimesEndThePlan()
    {
        var it = Plan<mta_EP12_P03>(i => { for (int n = 0; n < 3; n++) { var o = Obj("Objet", new Vector3(3 * n - 3, 0, 10));
            // Each object gets its own handler entry (own true) besides the count entry sent to
            // the plan.
            o.gameObject.AddComponent<cyrodorTouchToChange>()._Countable = true;
            On(o, E.On_SimpleTap, "cyrodor_OnTouch", K.None, true, true); On(o, E.On_SimpleTap, "mta_ET_TapCount", K.PickedObject); } });
        // Four taps on one object give only 1/3, so taps beyond that object's count add nothing.
        for (int n = 0; n < 4; n++) UnityHost.Tap(X(-3));
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.Equal(1 / 3f, it.InteractionProgression());
        for (int n = 0; n < 3; n++) { UnityHost.Tap(X(0)); UnityHost.Tap(X(3)); }
        UnityHost.Tap(X(0));   // a tap more: still one ending
        // Six taps share the two other objects, and the one extra tap reaches progression 1
        // without starting a second ending.
        Assert.Equal(1f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete); Assert.Equal(1, UnityHost.Running(it));
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void EnoughFelledTreesBringTheForestDown()
    {
        Animator zone = null, t0 = null;
        // With 75 percent of four trees, three felled trees are needed. The trees bypass
        // EasyTouch, so no On entries are registered.
        var it = Plan<mta_EP15_P03_a>(i => { i._MinClearancePercentage = 75; i._TreeZoneAnimator = new[] { zone = Obj("Foret", Vector3.up) };
            i._TreesRoot = new GameObject("Arbres"); for (int n = 0; n < 4; n++) { var t = Obj("Arbre", new Vector3(2 * n - 3, 0, 10), 1, i._TreesRoot.transform);
            t.gameObject.AddComponent<cyrodorTouchToChange>()._BypassEasyTouch = true; if (n == 0) t0 = t; } });
        UnityHost.Tap(X(-3)); UnityHost.Tap(X(-1));
        // Two of three needed trees give 2/3 before the interaction is marked as started. The
        // felled tree's collider is switched off.
        Assert.False(it.HasInteracted()); Assert.Equal(2 / 3f, it.InteractionProgression()); Assert.False(t0.GetComponent<BoxCollider>().enabled);
        UnityHost.Tap(X(1));
        // The third tree completes the plan at once and sets ON_FALL on the zone.
        Assert.True(Main.GetBool("ON_INT")); Assert.True(zone.GetBool("ON_FALL")); Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
        UnityHost.Tap(X(3)); Assert.Equal(1, UnityHost.Running(it));   // a release more: still one ending
    }

    [Fact]
    public void TheManPicksFourTappedFruits()
    {
        Animator man = null;
        var it = Plan<cyrodor_EP05_P04>(i => { i._ManIdleState = "IDLE"; i._ManAnimator = man = Obj("Homme", new Vector3(0, -3, 10));
            // The tree at n = 4, x = 3, is named FAIL_1. The others are FRUIT_0 to FRUIT_3 at x =
            // -3, -1.5, 0 and 1.5.
            for (int n = 0; n < 5; n++) On(Obj(n == 4 ? "FAIL_1" : "FRUIT_" + n, new Vector3(1.5f * n - 3, 0, 10)), E.On_SimpleTap, "cyrodor_OnPickFruit", K.PickedObject); });
        man.Play("IDLE");
        UnityHost.Tap(X(3)); UnityHost.StepSeconds(0.5f);
        // Tapping FAIL_1 sets the bool of the same name on the man and starts the interaction, but
        // counts nothing.
        Assert.True(Main.GetBool("ON_INT")); Assert.True(man.GetBool("FAIL_1")); Assert.True(it.HasInteracted()); Assert.Equal(0f, it.InteractionProgression());
        for (int n = 0; n < 4; n++) UnityHost.Tap(X(1.5f * n - 3));
        // Four fruit taps set FRUIT_3. Progression 1 and completion are checked only after half a
        // second and one more frame.
        Assert.True(man.GetBool("FRUIT_3")); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(0.5f); UnityHost.Step();
        Assert.Equal(1f, it.InteractionProgression()); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void RubbingSwitchesOffTheProbes()
    {
        Transform probes = null; cyrodorFMODEventPlayer rub = null;
        // With _MinimumToPass 2 and three probes, each probe switched off adds 0.5. The probes are
        // tiny (0.1) at (-3,0), (0,3) and (3,0).
        var it = Plan<cyrodor_EP23_P05>(i => { i._MinimumToPass = 2; i._WaitForExit = 1; i._ProbeChecker = Obj("Checker", new Vector3(0, 0, 10)).transform;
            i.gameObject.AddComponent<FMOD_StudioEventEmitter>().asset = new FMODAsset { path = "event:/rub" };
            rub = i.gameObject.AddComponent<cyrodorFMODEventPlayer>(); rub._FirstVariableName = "RUB";
            i._MasterProbe = probes = new GameObject("Probes").transform; for (int n = 0; n < 3; n++) Obj("Probe", new Vector3(3 * n - 3, 3 * (n % 2), 10), 0.1f, probes); });
        UnityHost.TouchDown(X(-3)); UnityHost.Step(2);
        // Pressing over the first probe sets RUB to 1 and switches that probe off, for 1 of 2.
        Assert.Equal(1f, rub._FirstVariableValue); Assert.False(probes.GetChild(0).gameObject.activeSelf); Assert.Equal(0.5f, it.InteractionProgression());
        Assert.False(it.HasInteracted()); Assert.False(Main.GetBool("ON_INT"));
        UnityHost.StepSeconds(1f);
        // HasInteracted and ON_INT appear only a second after the first probe, not on touch-down.
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0.5f, it.InteractionProgression());
        // Lifting the finger sets RUB back to 0.
        UnityHost.TouchUp(); UnityHost.Step(); Assert.Equal(0f, rub._FirstVariableValue);
        UnityHost.TouchDown(X(3)); UnityHost.Step(2);
        // The press at x = 3 reaches 1 while child 1, at (0,3), stays active. Completion follows
        // after _WaitForExit.
        Assert.Equal(1f, it.InteractionProgression()); Assert.True(probes.GetChild(1).gameObject.activeSelf); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void ThreePoursLightThreeIngots()
    {
        Animator cr = null, lig = null;
        var it = Plan<mta_EP12_P06>(i => { i._CreusetAnimName = "POUR"; i._Creuset = cr = Obj("Creuset", new Vector3(0, 0, 10)); i._Ligots = lig = Obj("Ligots", Vector3.up);
            On(cr, E.On_Drag, "mta_ET_PourCreuset", K.Delta, false); On(cr, E.On_DragEnd, "mta_ET_ReleaseCreuset", K.None, false); });
        cr.Play("POUR");
        // A held drag of 100 px downward puts the pour at half its clip, that is half of one pour,
        // 0.5/3.
        Move(C, new Vector2(0, -50), 2, true); UnityHost.Step();
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.Equal(0.5f / 3, it.InteractionProgression(), 3);
        Assert.Equal(0.5f, cr.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        UnityHost.TouchUp(); UnityHost.Step(5);
        // Five frames after release, progression sinks to 0.01..0.1 and no ingot lights.
        Assert.InRange(it.InteractionProgression(), 0.01f, 0.1f); Assert.False(lig.GetBool("LIGOT_1"));
        UnityHost.Step(60);
        // Each pour is 200 px down, with the third pour held and given three extra frames. Pour n
        // lights LIGOT_n and gives n/3.
        for (int n = 1; n <= 3; n++) { Move(C, new Vector2(0, -50), 4, n == 3); UnityHost.Step(n == 3 ? 3 : 0); Assert.True(lig.GetBool("LIGOT_" + n)); Assert.Equal(n / 3f, it.InteractionProgression(), 3); }
        Assert.Equal(1, UnityHost.Running(it));   // the third pour held: one ending
        // Completion falls between 3.9 and 4 seconds after the final release.
        UnityHost.TouchUp(); UnityHost.StepSeconds(3.9f); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(0.1f); Assert.True(it.IsInteractionComplete);
    }

    /// <summary>
    /// Gives the screen point of (x,y,10).
    /// </summary>
    static Vector2 XY(float x, float y) => Scr(new Vector3(x, y, 10));

    [Fact]
    public void DraggingTheCloudLeftMovesTheRocksToTheirEnd()
    {
        // The centre c is (400,300) on this 800 by 600 screen, so C is not used here.
        UnityHost.SetScreen(800, 600, 132);
        Animator cl = null, ro = null; Vector2 c = new Vector2(400, 300);
        // The rock animator sits behind the camera and is driven only through its Animator.
        var it = Plan<mta_EP04_P02>(i => { i.NuageSwipeState = "NUAGE_DRAG_S2_LINEAR"; i._RocheAnimator = ro = Obj("Roche", Vector3.back);
            i._CloudAnimator = cl = Obj("Nuage", new Vector3(0, 0, 10)); On(cl, E.On_TouchStart, "mta_ET_OnTouchCloud"); On(cl, E.On_Drag, "mta_ET_OnDragCloud", K.Delta); });
        // The cloud and rock start states are played and left to run for two seconds before the
        // touch.
        cl.Play("NUAGE_VISIBLE_S1"); ro.Play("S1_ROCHE_INITIALE_LOOP_1"); UnityHost.StepSeconds(2f);
        UnityHost.TouchDown(c); UnityHost.Step();
        // Touching the cloud sets ON_TOUCH without marking the plan as started.
        Assert.True(Main.GetBool("ON_TOUCH")); Assert.False(it.HasInteracted());
        cl.Play("NUAGE_DRAG_S2_LINEAR"); UnityHost.TouchMove(c + new Vector2(24, 0)); UnityHost.Step(2);
        // A 24 px drag during the drag state starts the interaction, and the cloud's speed is set
        // to 0.
        Assert.True(it.HasInteracted()); Assert.Equal(0f, cl.speed);
        cl.Play("NUAGE_DRAG_S2_LINEAR", 0, 0.8f); UnityHost.StepSeconds(2f);   // past 70%: eases up to 1 by itself
        Assert.Equal(1f, cl.speed, 2); cl.Play("NUAGE_DRAG_S2_LINEAR", 0, 0);
        UnityHost.TouchMove(c); UnityHost.StepSeconds(0.5f);
        // Back at c after half a second, the speed is 1 and progression is about 0.25 to one
        // decimal.
        Assert.Equal(1f, cl.speed); Assert.Equal(0.25f, it.InteractionProgression(), 1);
        cl.Play("NUAGE_DRAG_S3_LINEAR"); UnityHost.Step(); Assert.True(ro.GetBool("ON_NEXT_1"));
        // Playing S3_ROCHE_END on the rock is expected to complete the plan within one frame.
        ro.Play("S3_ROCHE_END"); UnityHost.Step(); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void SwipedPlantsGrowAndEndThePlan()
    {
        var p = new Animator[2];
        var it = Plan<mta_EP04_P03>(i => { for (int n = 0; n < 2; n++) { p[n] = Obj("Plante", new Vector3(3 * n, 0, 10));
            // Each plant gets a growth component listed on the plan. Its own swipe entry grows it,
            // and a second entry reports the swipe to the plan.
            var g = p[n].gameObject.AddComponent<mta_EP04_PlantGrowth>(); g._SwipeGrowthState = "GROW"; i._PlantGrowthComponent.Add(g);
            On(p[n], E.On_Swipe, "mta_ET_SwipeToGrow", K.Delta, true, true); On(p[n], E.On_Swipe, "mta_ET_HasTouchedPlant", K.Delta); } });
        Drag(X(-1), new[] { X(-.53f), X(-.52f) });   // onto the plant edge by 0.7 px
        // The edge swipe grows the first plant, but ON_INT is only checked after swipes that start
        // on each plant.
        Assert.True(p[0].GetBool("ON_SWIPE")); Assert.False(Main.GetBool("ON_INT"));
        Move(X(0), new Vector2(20, 0), 1); Move(X(3), new Vector2(20, 0), 1);
        Assert.True(Main.GetBool("ON_INT"));
        p[0].Play("GROW"); p[1].Play("GROW"); UnityHost.Step(15);
        // After 15 frames of GROW, progression is 0.5 to two decimals, but the plan is not yet
        // marked as started.
        Assert.False(it.HasInteracted()); Assert.Equal(0.5f, it.InteractionProgression(), 2);
        p[0].Play("DONE"); UnityHost.Step();
        // HasInteracted comes only once a plant reaches DONE, and completion only once both have.
        Assert.True(it.HasInteracted()); Assert.False(it.IsInteractionComplete);
        p[1].Play("DONE"); UnityHost.Step();
        Assert.True(it.HasInteracted()); Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void WipingClearsTheWaypointsInOrderAndFreesTheWorm()
    {
        Animator worm = null; var w = new List<Transform>();
        var it = Plan<mta_EP04_P05>(i => { i._WormAnimator = worm = Obj("Ver", Vector3.back); i._WayPoints = w;
            // The painted object is 4 by 4 at z = 10, with its own texture and a 16 by 16 brush.
            var g = new GameObject("Boue"); g.transform.position = new Vector3(0, 0, 10); g.transform.localScale = new Vector3(4, 4, 1); g.AddComponent<MeshCollider>();
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(64, 64) };
            var t = i._TexPaint = g.AddComponent<mtaTexturePaint>(); t._PlanTimer = Timer; t._ExecutionOrder = 0; t._BrushTexture = new Texture2D(16, 16);
            // The waypoints sit at (-1,0,5) and (1,0,5), nearer the camera than the painted
            // surface.
            for (int n = 0; n < 2; n++) { w.Add(new GameObject("WP").transform); w[n].position = new Vector3(2 * n - 1, 0, 5); } });
        // The paint camera is set after the build, once the camera built there is Camera.main.
        it._TexPaint._Camera = Camera.main;
        // Presses the mouse at world (x,0,10) for one frame.
        void Rub(float x) { UnityHost.SetMouse(XY(x, 0), true); UnityHost.Step(); }
        Rub(0.8f); Rub(1); UnityHost.Step(2);
        // After rubbing round x = 1, the worm is out and w[1] is still active.
        Assert.True(Main.GetBool("ON_INT")); Assert.True(worm.GetBool("OUT")); Assert.True(it.HasInteracted()); Assert.True(w[1].gameObject.activeSelf);
        Rub(-1); UnityHost.Step();
        // Rubbing round x = -1 switches off w[0] and gives 0.5.
        Assert.False(w[0].gameObject.activeSelf); Assert.Equal(0.5f, it.InteractionProgression());
        // EXIT is set on the worm two frames later, and completion follows after two more seconds.
        UnityHost.Step(2); Assert.True(worm.GetBool("EXIT")); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(2f); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void ThreeSeedlingsDroppedInHolesEndThePlan()
    {
        Animator gr = null; var p = new Animator[3]; var h = new Animator[3];
        var it = Plan<mta_EP10_P05>(i => { i._GodRays = gr = Obj("Rayons", Vector3.back); i._Plants = new GameObject[3]; i._Holes = new GameObject[3];
            // Holes sit at x = 3 and plants at x = -3, in rows y = -2, 0 and 2. Each plant carries
            // its own drag entries (own true).
            for (int n = 0; n < 3; n++) { i._Holes[n] = (h[n] = Obj("Trou", new Vector3(3, 2 * n - 2, 10))).gameObject; (i._Plants[n] = (p[n] = Obj("Plant", new Vector3(-3, 2 * n - 2, 10))).gameObject).AddComponent<cyrodorDragObject>();
                On(p[n], E.On_Drag, "cyrodor_ET_DragObject", K.Gesture, true, true); On(p[n], E.On_DragEnd, "cyrodor_ET_DragObjetEnd", K.None, true, true); } });
        // A small first move comes before the jump to C, where no hole is. The finger is held so
        // the drag state can be read.
        Drag(XY(-3, -2), new[] { XY(-2.9f, -2), C }, true); UnityHost.Step();
        Assert.True(gr.GetBool("ON_GR")); Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted());
        UnityHost.TouchUp(); UnityHost.Step(2);
        // Releasing away from a hole clears ON_GR and plants nothing.
        Assert.False(gr.GetBool("ON_GR")); Assert.False(p[0].GetBool("ON_PLANT"));
        for (int n = 0; n < 3; n++) { Vector2 s = Scr(p[n].transform.position); Drag(s, new[] { s + new Vector2(10, 0), XY(3, 2 * n - 2) }); UnityHost.Step();
            // Plant n dropped in hole n sets ON_PLANT and DRAG on that hole, for (n+1)/3.
            Assert.True(p[n].GetBool("ON_PLANT")); Assert.True(h[n].GetBool("DRAG")); Assert.Equal((n + 1) / 3f, it.InteractionProgression()); }
        Assert.False(it.IsInteractionComplete); UnityHost.StepSeconds(1.5f); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void RaisedLeverSignalsAndTheRunningMillEndsThePlan()
    {
        // R builds a new object with a Rigidbody, giving the mill one body per part.
        Animator lev = null; Rigidbody R() => new GameObject("Moulin").AddComponent<Rigidbody>();
        var it = Plan<mta_EP10_P08>(i => { lev = Obj("Manette", new Vector3(0, 0, 10)); var c = i._ManetteCtrl = lev.gameObject.AddComponent<mta_EP10_P08_MANETTE_CTRL>();
            c._ManetteAnim = lev; c._ManetteCtrlState = "PULL"; On(lev, E.On_TouchStart, "mta_ET_FingerDown", K.None, true, true); On(lev, E.On_Drag, "mta_ET_DragManette", K.Delta, true, true);
            i._WheatMillParts = new List<Rigidbody> { R() }; i._WheatMill = R(); i._WheatMillTrunk = R(); i._WheatMillPicots = R(); i._WheatMillCage = R(); });
        lev.Play("PULL");
        // A held 30 px drag upward sets ON_DOWN and leaves the lever at time 0.6.
        Move(C, new Vector2(0, 30), 1, true); UnityHost.Step(2);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(Main.GetBool("ON_DOWN")); Assert.Equal(0.6f, lev.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        UnityHost.TouchUp(); UnityHost.Step(3); UnityHost.TouchDown(C); UnityHost.Step(3);
        // Releasing and touching again is expected to leave the plan unstarted.
        Assert.False(Main.GetBool("ON_INT")); Assert.False(it.HasInteracted());
        // The message goes to the plan object, which holds both the main Animator and the
        // interaction.
        Main.SendMessage("mta_EVT_TurnOnMill"); UnityHost.StepSeconds(2f);
        // Two seconds after the mill starts, progression is 2/6.5 ≈ 0.31. 4.6 seconds more (6.6 in
        // all) are expected to complete it.
        Assert.True(it.HasInteracted()); Assert.Equal(2 / 6.5f, it.InteractionProgression(), 2); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(4.6f); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void HorsesDraggedIntoTheirPensEndThePlan()
    {
        var h = new Animator[2]; var pen = new mtaChevalHoldings[2];
        // Casting 2n gives zones 0 and 2. Each horse's intended zone matches the pen straight
        // above it.
        var it = Plan<mta_EP11_P06>(i => { i._Holdings = pen; for (int n = 0; n < 2; n++) { var z = (mtaChevalHoldings.Zone)(2 * n); var q = Obj("Enclos", new Vector3(4 * n - 2, 3, 10)).gameObject;
            (pen[n] = q.AddComponent<mtaChevalHoldings>())._Zone = z; pen[n]._ReplaceableSprite = q.AddComponent<SpriteRenderer>(); var g = (h[n] = Obj("Cheval", new Vector3(4 * n - 2, -2, 10))).gameObject;
            g.AddComponent<SpriteRenderer>(); var c = g.AddComponent<mtaChevalGrab>(); c._MasterInteraction = i; c._IntendedZone = z; On(h[n], E.On_TouchStart, "mta_ET_GrabCheval", K.None, true, true); } });
        // Horse 0 dragged onto the other pen (2,3) and held sets DRAG and PAS_COOL.
        Drag(XY(-2, -2), new[] { XY(2, 3) }, true);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.True(h[0].GetBool("DRAG")); Assert.True(h[0].GetBool("PAS_COOL"));
        UnityHost.TouchUp(); UnityHost.Step(); h[0].Play("ANIM_BACK_TO_POSITION"); UnityHost.Step();
        // Playing ANIM_BACK_TO_POSITION clears PAS_COOL, with the horse back at its start.
        Assert.False(h[0].GetBool("PAS_COOL")); Assert.Equal(new Vector3(-2, -2, 10), h[0].transform.position);
        h[0].Play("IDLE");
        for (int n = 0; n < 2; n++) { Drag(XY(4 * n - 2, -2), new[] { XY(4 * n - 2, 3) }); Assert.True(pen[n].IsOccupied()); }
        // Both pens are occupied, yet progression is expected to read 0.5. Completion follows
        // after 2.1 seconds.
        Assert.Equal(0.5f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(2.1f); Assert.True(it.IsInteractionComplete);
    }

    // Grabs t, drops it off every target: a "ON_FAIL" until ANIM_BACK_TO_POSITION puts t back.
    static void DropAway(mtaVC_Interaction it, Animator a, Transform t)
    {
        // C is where the drop point lies, and the finger is held so ON_DRAG can be read before
        // release.
        Vector3 s = t.position; Drag(Scr(s), new[] { C }, true);
        Assert.True(Main.GetBool("ON_INT")); Assert.True(it.HasInteracted()); Assert.True(a.GetBool("ON_DRAG"));
        UnityHost.TouchUp(); UnityHost.Step(); Assert.True(a.GetBool("ON_FAIL"));
        // Playing ANIM_BACK_TO_POSITION is what clears ON_FAIL and returns t to the position saved
        // before the drag.
        a.Play("ANIM_BACK_TO_POSITION"); UnityHost.Step(); Assert.False(a.GetBool("ON_FAIL")); Assert.Equal(s, t.position);
    }

    [Fact]
    public void FiveFishPiecesServedOnFivePlatesEndThePlan()
    {
        var f = new Animator[5]; var pa = new Animator[5];
        var it = Plan<mta_EP13_P03>(i => { for (int n = 0; n < 5; n++) { i._Assiettes.Add(Obj("Assiette", new Vector3(2 * n - 4, 3, 10)).GetComponent<BoxCollider>());
            // Each piece is a child of its own Poisson Animator, which receives ON_RELEASE while
            // the piece gets IN.
            pa[n] = new GameObject("Poisson").AddComponent<Animator>(); f[n] = Obj("Morceau", new Vector3(2 * n - 4, -3, 10), 1, pa[n].transform);
            On(f[n], E.On_TouchStart, "mta_ET_GrabFish", K.PickedObject); } });
        DropAway(it, pa[0], f[0].transform);
        // Five plates and five pieces give progression 1 to four decimals. Completion waits 3.1
        // seconds.
        for (int n = 0; n < 5; n++) { Drag(XY(2 * n - 4, -3), new[] { XY(2 * n - 4, 3) }); Assert.True(pa[n].GetBool("ON_RELEASE")); Assert.True(f[n].GetBool("IN")); }
        Assert.Equal(1f, it.InteractionProgression(), 4); Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(3.1f); Assert.True(it.IsInteractionComplete);
    }

    [Fact]
    public void WoodPilesDeliveredToThreeFactoriesEndThePlan()
    {
        var w = new Animator[3]; var u = new Animator[3];
        // The river's size 2 collider covers C, so DropAway's drop at C lands on it.
        var it = Plan<mta_EP15_P03_b>(i => { i._ExclusionColission = Obj("Riviere", new Vector3(0, 0, 10), 2).gameObject;
            for (int n = 0; n < 3; n++) { i._Usines.Add((u[n] = Obj("Usine", new Vector3(4 * n - 4, 3, 10))).GetComponent<BoxCollider>());
                On(w[n] = Obj("Bois", new Vector3(4 * n - 4, -3, 10)), E.On_TouchStart, "mta_ET_GrabWoodPile", K.PickedObject); } });
        DropAway(it, w[0], w[0].transform);
        // Each delivery adds 0.34, so three reach 1.02, which is not held at 1.
        for (int n = 0; n < 3; n++) { Drag(XY(4 * n - 4, -3), new[] { XY(4 * n - 4, 3) }); Assert.True(w[n].GetBool("ON_RELEASE")); Assert.Equal(0.34f * (n + 1), it.InteractionProgression(), 4); }
        Assert.False(it.IsInteractionComplete);
        // After 1.1 seconds the last factory shows ON_APPEAR, and the plan completes.
        UnityHost.StepSeconds(1.1f); Assert.True(u[2].GetBool("ON_APPEAR")); Assert.True(it.IsInteractionComplete);
    }
}
