/*
 * Checks the gameplay and helper components one at a time. Each test builds a small scene with
 * HelperScenes, drives it with UnityHost touches, taps, mouse input, SendMessage and frame steps,
 * and asserts animator parameters, transforms, recorded FMOD one-shots and log lines. H aliases
 * UnityHost to keep the many frame and input calls short. Build takes the setup code and returns
 * its result for the test to drive. Restart separates a second case, such as a different device
 * language.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HelperScenes;
using ET = EasyTouchTrigger;
using H = UnityEngine.UnityHost;

public class HelperTests : WorldTest
{
    [Fact]
    public void PieceDroppedOnItsZoneIsReportedAndAWrongDropSlidesBack()
    {
        var game = EP04(); var m = game.DragManager; var p = game.soleil; var a = p.GetComponent<Animator>();
        Drag(Scr(0, 0), Scr(1, 0), Scr(2, 0));   // dropped at (1,0), outside the zone
        // A miss raises On_FAIL on the piece and plays clipFail.
        Assert.True(a.GetBool("On_FAIL"));
        Assert.Same(m.clipFail, m.audioSource.playedOneShots.Last());
        // x is where the piece was dropped. From there it slides back toward the origin.
        float x = p.transform.position.x;
        Drag(Scr(x, 0), Scr(x + 1, 0), Scr(x + 3, 0));   // ignored while it slides back
        Assert.True(p.transform.position.x < x);
        // Three seconds bring it exactly back to the origin.
        H.StepSeconds(3);
        Assert.True(p.transform.position == Vector3.zero);
        Drag(Scr(0, 0), Scr(1, 0), Scr(3, 0), Scr(5, 0));   // anchored at 1, moved by 4
        // Moved by 4 from the origin, the piece ends at x = 4 over the zone. The drop raises
        // On_SUCCES and SoleilOK, disables the piece's collider, and counts one success.
        Assert.True(a.GetBool("On_SUCCES") && game.Cube.GetBool("SoleilOK") && !p.collider.enabled);
        Assert.Same(m.clipSucces, m.audioSource.playedOneShots.Last());
        Assert.Equal(1, m._NbSuccesDragAndDrop);
    }

    [Fact]
    public void SwipeTurnsTheCubeInATimeState()
    {
        var game = EP04(); var s = game.swipe;
        game.Cube.Play("TempsQuiPasse1");
        H.TouchDown(new Vector2(100, 600)); H.Step();
        foreach (int x in new[] { 140, 180, 220 }) { H.TouchMove(new Vector2(x, 630)); H.Step(); }
        // Each move adds 40 px in x. deltaSwipe holds only the latest frame's x delta and returns
        // to 0 on a frame without movement.
        Assert.Equal(40f, s.deltaSwipe);   // the frame's delta
        H.Step();
        Assert.Equal(0f, s.deltaSwipe);
        Assert.Equal(336f, game.Cube.transform.eulerAngles.y, 2);
        H.TouchMove(new Vector2(222, 700)); H.Step(2);   // x part 2: too small to turn the cube
        Assert.Equal(2f, s.deltaSwipe);
        H.TouchUp(); H.Step();
        Assert.Equal(0f, s.deltaSwipe);
        s.SendMessage("Swipe", new Vector2(50, 0));   // after TouchEnd: ignored
        Assert.Equal(0f, s.deltaSwipe);
    }

    [Fact]
    public void PlayerEnteringA3DTriggerCompletesTheInteraction()
    {
        cyrodorVC_Gameplay_Trigger t = null;
        var i = Build(() =>
        {
            var plan = Plan();
            var z = Add<BoxCollider>("Zone"); z.isTrigger = true; Anim(z.gameObject, "OPEN");
            t = z.gameObject.AddComponent<cyrodorVC_Gameplay_Trigger>();
            // Enter calls the plan object's mta_ET_MultipleObjects, and only for Player-tagged
            // bodies.
            t.Enter = new cyrodorVC_Gameplay_Trigger.TriggerOption { target = plan.gameObject, fcName = "mta_ET_MultipleObjects", triggerTag = "Player" };
            t.Stay = new cyrodorVC_Gameplay_Trigger.TriggerOption(); t.Exit = new cyrodorVC_Gameplay_Trigger.TriggerOption();
            t.desactiveAfterEnter = true;
            return plan;
        });
        // Kinematic bodies start at x = 5, outside the unit zone at the origin, and are moved in
        // and out by position.
        GameObject Body(string n, string tag) { var b = Add<Rigidbody>(n, 5); b.isKinematic = true; b.gameObject.AddComponent<BoxCollider>(); b.tag = tag; return b.gameObject; }
        GameObject rock = Body("Rock", "Untagged"), player = Body("Player", "Player");
        rock.transform.position = Vector3.zero; H.StepSeconds(0.05f);
        rock.transform.position = Vector3.right * 5; H.StepSeconds(0.05f);   // exit without Exit.target
        // The untagged rock entered and left without raising ON_INT.
        Assert.False(i._PlanTimer.MainAnimator.GetBool("ON_INT"));
        player.transform.position = Vector3.zero; H.StepSeconds(0.05f);
        // The player's entry raises ON_INT and completes the interaction.
        Assert.True(i._PlanTimer.MainAnimator.GetBool("ON_INT") && i.IsInteractionComplete);
        Assert.Same(player, t.otherTrigger);
        // desactiveAfterEnter switched the zone's collider off after that entry.
        Assert.False(t.collider.enabled);
        t.Reset();
        // Reset switches the collider back on and returns the animator to IDLE.
        Assert.True(t.collider.enabled && Is(t.GetComponent<Animator>(), "IDLE"));
        Assert.DoesNotContain(H.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void DroppingOnATargetRelaysToTheGameWhichGrowsATree()
    {
        var game = EP05(); var t = Object.FindObjectOfType<cyrodorVC_Gameplay_Trigger2D>();
        H.StepSeconds(5.5f);   // after the intro the first piece points its triggers at the game
        Rigidbody2D Body(string n, string tag) { var b = Add<Rigidbody2D>(n, 8); b.isKinematic = true; b.gameObject.AddComponent<CircleCollider2D>(); b.tag = tag; return b; }
        Rigidbody2D stone = Body("Stone", "Untagged"), drop = Body("Crotte", "Crotte");
        // The untagged stone enters and leaves without being recorded as otherTrigger.
        stone.transform.position = t.transform.position; H.StepSeconds(0.05f);
        stone.transform.position = Vector3.right * 8; H.StepSeconds(0.05f);   // exit without Exit.target
        Assert.Null(t.otherTrigger);
        drop.transform.position = t.transform.position; H.StepSeconds(0.05f);
        Assert.Same(drop.gameObject, t.otherTrigger);
        // The dropping is deactivated and the target's collider disabled.
        Assert.False(drop.gameObject.activeSelf || t.collider2D.enabled);
        // The grown tree is child 0 of the target. The tree counter reads X 1, and the growth
        // sound plays once.
        var tree = t.transform.GetChild(0).gameObject;
        Assert.True(tree.activeSelf && tree.GetComponent<Animator>().GetBool("Pousse"));
        Assert.Equal("X 1", game.textArbres.text);
        Assert.Single(Shots);
        t.Reset();
        Assert.True(t.collider2D.enabled && t.otherTrigger == null && Is(t.GetComponent<Animator>(), "IDLE"));
        // No log line starts with E, which excludes errors and exceptions alike.
        Assert.DoesNotContain(H.Log, l => l.StartsWith("E"));
    }

    [Fact]
    public void AnimationEventRelayCallsTheEventOrItsOwnMethodOnTheTarget()
    {
        var ps = Add<ParticleSystem>("Fire"); ps.enableEmission = false; ps.gameObject.AddComponent<cyrodorTouchToEmit>();
        var r = Add<cyrodorVC_Gameplay_AnimationEvent>("Relay"); r.target = ps.gameObject;
        // Without methodName, the event string itself is called on the target.
        r.SendMessage("OnAnimationEvent", "cyrodor_ET_StartEmit");
        Assert.True(ps.enableEmission);
        r.methodName = "cyrodor_ET_EndEmit";
        // Once methodName is set it takes precedence over the event string, so sending StartEmit
        // ends emission.
        r.SendMessage("OnAnimationEvent", "cyrodor_ET_StartEmit");
        Assert.False(ps.enableEmission);
    }

    [Fact]
    public void AmbientCharacterStartsOutOfStepAndReactsToATouch()
    {
        var a = Build(() =>
        {
            Cam(); var g = Go("Moth"); g.AddComponent<BoxCollider>(); var x = Anim(g, "S");
            On(g, ET.EventName.On_TouchStart, "cyrodor_OnTouch"); g.AddComponent<cyrodorTouchToBehave>();
            return x;
        });
        float t = a.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // The character starts at a point in (0, 1) of its state, with a speed in [0.5, 1].
        Assert.True(Is(a, "S") && t > 0 && t < 1 && a.speed >= 0.5f && a.speed <= 1);
        // Blend values are expected to be whole numbers from 0 to 3.
        bool Whole(string f) { float v = a.GetFloat(f); return v == (int)v && v >= 0 && v <= 3; }
        H.Step();
        Assert.True(Whole("BlendIDL"));
        // BlendFF is set to a fraction and the speed is stored, so that the touch has to re-roll
        // both.
        a.SetFloat("BlendFF", 0.5f); float sp = a.speed;
        H.TouchDown(Scr(0, 0)); H.Step();
        Assert.True(a.GetBool("ON_TAP") && Whole("BlendFF") && Whole("BlendIDL") && a.speed != sp && a.speed >= 0.6f && a.speed <= 1);
        a.Play("FLY"); H.Step();
        // Leaving for FLY clears ON_TAP.
        Assert.False(a.GetBool("ON_TAP"));
    }

    [Fact]
    public void TappedPropCountsTapsOrRaisesOnTap()
    {
        cyrodorTouchToChange Prop(float x, bool countable, bool bypass)
        {
            var g = Go("Prop", x); g.AddComponent<BoxCollider>(); Anim(g);
            if (!bypass) On(g, ET.EventName.On_SimpleTap, "cyrodor_OnTouch");
            // Bypass props get no EasyTouch trigger and react to taps through the component
            // itself.
            var c = g.AddComponent<cyrodorTouchToChange>(); c._Countable = countable; c._BypassEasyTouch = bypass; c._BypassZpos = -5;
            return c;
        }
        cyrodorTouchToChange a = null, b = null, c = null;
        UnityHost.Build(() => { Cam().orthographic = true; a = Prop(-3, true, false); b = Prop(0, false, false); c = Prop(3, false, true); Add<BoxCollider>("Other", 3, 3); });
        for (int i = 0; i < 3; i++) H.Tap(Scr(-3, 0));
        // Three taps raise TAP1 to TAP3 on the countable prop, after which GetTapCount reports 4.
        Assert.True(new[] { "TAP1", "TAP2", "TAP3" }.All(p => a.GetComponent<Animator>().GetBool(p)));
        Assert.Equal(4, a.GetTapCount());
        var bA = b.GetComponent<Animator>();
        H.Tap(Scr(0, 0));
        Assert.True(bA.GetBool("ON_TAP"));
        bA.Play("TAPPED"); H.Step();
        // ON_TAP is lowered once the animator reaches TAPPED.
        Assert.False(bA.GetBool("ON_TAP"));
        var cA = c.GetComponent<Animator>();
        // Tapping the other box at (3,3) does not reach c. Tapping c itself does.
        H.Tap(Scr(3, 3));
        Assert.False(cA.GetBool("ON_TAP") || c.HasTapped);
        H.Tap(Scr(3, 0));
        Assert.True(cA.GetBool("ON_TAP") && c.HasTapped);
        // With HasTapped already set, a further tap leaves ON_TAP lowered.
        cA.SetBool("ON_TAP", false); H.Tap(Scr(3, 0));
        Assert.False(cA.GetBool("ON_TAP"));
    }

    [Fact]
    public void ParticlesStreamWhileTheFingerIsOnTheObject()
    {
        var ps = Build(() =>
        {
            Cam(); var g = Go("Fire"); g.AddComponent<BoxCollider>(); g.AddComponent<cyrodorTouchToEmit>();
            On(g, ET.EventName.On_TouchStart, "cyrodor_ET_StartEmit"); On(g, ET.EventName.On_TouchUp, "cyrodor_ET_EndEmit");
            var p = g.AddComponent<ParticleSystem>(); p.enableEmission = false; return p;
        });
        H.TouchDown(Scr(0, 0)); H.Step();
        // Emission is on while the finger is down and off after it lifts.
        Assert.True(ps.enableEmission);
        H.TouchUp(); H.Step();
        Assert.False(ps.enableEmission);
    }

    [Fact]
    public void TouchSetsAndClearsTheListedAnimatorBools()
    {
        Animator a = null, b = null;
        UnityHost.Build(() =>
        {
            // b starts raised so that its entry, with _Enabled false, visibly clears it.
            Cam(); a = Anim(Go("A", 5)); b = Anim(Go("B", 5)); b.SetBool("ON_TAP", true);
            var g = Go("Button"); g.AddComponent<BoxCollider>(); On(g, ET.EventName.On_TouchStart, "cyrodor_ET_TriggerAnimator");
            g.AddComponent<cyrodorTouchToTriggerAnimators>()._AnimatorToTrigger = new List<cyrodorTouchToTriggerAnimators.Trigger> {
                new() { _Animator = a, _Parameter = "ON_TAP", _Enabled = true }, new() { _Animator = b, _Parameter = "ON_TAP", _Enabled = false } };
        });
        H.TouchDown(Scr(0, 0)); H.Step();
        Assert.True(a.GetBool("ON_TAP"));
        Assert.False(b.GetBool("ON_TAP"));
    }

    [Fact]
    public void PinchAndDragScrubTheGrowState()
    {
        var a = Build(() =>
        {
            Cam(); var g = Go("Flower"); g.AddComponent<BoxCollider>();
            On(g, ET.EventName.On_Pinch, "cyrodor_OnPinch", ET.ParameterKind.PinchDelta); On(g, ET.EventName.On_Drag, "cyrodor_OnDrag", ET.ParameterKind.Delta);
            g.AddComponent<cyrodorPinchToChange>()._PinchableState = "GROW"; return Anim(g, "GROW");
        });
        float Time() => a.GetCurrentAnimatorStateInfo(0).normalizedTime;
        void Pinch(params int[] half)   // two fingers at 512 -/+ half; then lifted
        {
            for (int i = 0; i <= half.Length; i++)
            {
                // The first frame is Began, middle frames are Moved, and one extra final frame is
                // Ended at the last half width. For example, (50,100,150) sends 50 Began, 100
                // Moved, 150 Moved, 150 Ended.
                var ph = i == 0 ? TouchPhase.Began : i < half.Length ? TouchPhase.Moved : TouchPhase.Ended; int h = half[System.Math.Min(i, half.Length - 1)];
                H.SetTouches(T(0, 512 - h, 384, ph), T(1, 512 + h, 384, ph)); H.Step();
            }
        }
        Pinch(50, 100, 150);   // deltas 100, 100
        Assert.True(a.GetBool("ON_TAP"));
        Assert.Equal(0.5f + H.FrameTime, Time(), 3);   // replayed at 0.5, then one frame played
        H.TouchDown(new Vector2(512, 384)); H.Step();
        H.TouchMove(new Vector2(512, 389)); H.Step();
        H.TouchMove(new Vector2(512, 390)); H.Step(2);   // drag delta (0,1): +0.2
        Assert.Equal(0.7f + H.FrameTime, Time(), 3);
        H.TouchMove(new Vector2(512, 400)); H.Step();   // delta 10 adds 1: past 0.95
        // Past 0.95 the state plays freely, so six steps add six frame times.
        float t = Time(); H.Step(6);
        Assert.Equal(t + 6 * H.FrameTime, Time(), 3);
        H.TouchUp(); H.Step(); Pinch(300, 100);   // -400 takes 1 off the clamped 1.7
        Assert.Equal(0.7f + H.FrameTime, Time(), 3);
    }

    [Fact]
    public void AnimatedBoolsAreMirroredToTheMainAnimator()
    {
        var m = Anim(Go("Main"));
        // Range copies its in and out values into m's ON_INT and ON_EXIT.
        var s = Add<cyrodorInRangeTriggerState>("Range"); s._Animator = m; s._InCondition = "ON_INT"; s._OutCondition = "ON_EXIT";
        m.SetBool("ON_INT", true); H.Step();   // unchanged in-value: not sent
        Assert.True(m.GetBool("ON_INT"));
        // Once the in-value changes to true, one step writes ON_INT true and also writes the
        // out-value, false, into ON_EXIT.
        s._InConditionValue = true; m.SetBool("ON_INT", false); m.SetBool("ON_EXIT", true); H.Step();
        Assert.True(m.GetBool("ON_INT"));
        Assert.False(m.GetBool("ON_EXIT"));
        s._InConditionValue = false; H.Step();
        Assert.False(m.GetBool("ON_INT"));
    }

    [Fact]
    public void AnimationEventSetsTheIndexedTriggerKey()
    {
        Animator a = Anim(Go("A")), b = Anim(Go("B"));
        var s = Add<cyrodorTriggerState>(); s._TriggerKeys = new List<cyrodorTriggerState.OneShotTriggerKey> {
            new() { _Animator = a, _Condition = "ON_TAP", _Value = true }, new() { _Animator = b, _Condition = "ON_EXIT", _Value = true } };
        // Index 1 selects the second key, leaving the first animator untouched.
        s.SendMessage("cyrodor_Trigger_SetAnimatorBool", 1);
        Assert.True(b.GetBool("ON_EXIT"));
        Assert.False(a.GetBool("ON_TAP"));
        s.SendMessage("cyrodor_Trigger_SetAnimatorBool", 2);
        // With two keys, index 2 logs this error and then an exception.
        Assert.Equal("Error: Too many Trigger Keys", H.Log[0]);
        Assert.StartsWith("Exception", H.Log[1]);
    }

    [Fact]
    public void AnimationEventSetsABoolOnTheNamedAnimator()
    {
        var bird = Anim(Go("Bird"));
        var h = Add<cyrodorAnimatorHack>("Hack"); h._AnimatorsToHack = new[] { bird };
        void Ev(string s) => h.SendMessage("cyrodor_SS_SetTransition", s);
        Ev("Bird:ON_TAP:true");
        Assert.True(bird.GetBool("ON_TAP"));
        Ev("Bird:ON_TAP"); Ev("Cat:ON_TAP:false"); Ev("Bird:ON_TAP:False");
        // Of the three events, one error line is logged and none changes the bool. A capitalised
        // False is not taken as false.
        Assert.True(bird.GetBool("ON_TAP"));
        Assert.Equal(new[] { "Error: cyrodor Animation Event: the Animation event must have the format GAMEOBJECT:TRANSITION_NAME:true/false" }, H.Log);
        Ev("Bird:ON_TAP:false");
        Assert.False(bird.GetBool("ON_TAP"));
    }

    [Fact]
    public void CrowdGetsTheBoolEachAtItsOwnSpeed()
    {
        var anims = new[] { Anim(Go("A")), Anim(Go("B")), Anim(Go("C")) };
        var g = Go("Crowd"); g.AddComponent<cyrodorAnimatorHack>()._AnimatorsToHack = anims; g.AddComponent<cyrodorRandomizeAnHack>();
        H.Step();
        g.SendMessage("cyrodor_SS_RandomSetTransition", "ON_TAP:true");
        var speeds = anims.Select(x => x.speed).ToArray();
        // Each animator gets ON_TAP with its own random speed in [0.8, 2], and the three speeds
        // are all different.
        Assert.All(anims, x => Assert.True(x.GetBool("ON_TAP") && x.speed >= 0.8f && x.speed <= 2f));
        Assert.Equal(3, speeds.Distinct().Count());
        g.SendMessage("cyrodor_SS_FastSetParamValue", "ON_TAP:false");
        // FastSetParamValue clears the bool without changing speeds. Repeating the earlier random
        // string has no effect.
        g.SendMessage("cyrodor_SS_RandomSetTransition", "ON_TAP:true");   // same string again: ignored
        Assert.All(anims, x => Assert.False(x.GetBool("ON_TAP")));
        Assert.Equal(speeds, anims.Select(x => x.speed));
    }

    [Fact]
    public void FloatWaveEasesTheEmissionRateTowardWholeTargets()
    {
        ParticleSystem Dust(string component, string variable)
        {
            var ps = Add<ParticleSystem>("Dust"); var w = ps.gameObject.AddComponent<cyrodorFloatWave>();
            // The rate eases toward whole targets between 5 and 10, scaled by a multiplier of 2.
            w._ComponentName = component; w._VariableName = variable; w._LowerRange = 5; w._UpperRange = 10; w._Multiplier = 2;
            return ps;
        }
        ParticleSystem ps = Dust("ParticleSystem", "emissionRate"), noVar = Dust("ParticleSystem", "rate"), noComp = Dust("Light", "emissionRate");
        // If each frame gives r2 = r1·(1 − k) + target·k, with k the frame time, then target = (r2
        // − r1·(1 − k))/k. Halving undoes the multiplier. For example, k = 0.02, r1 = 6 and r2 =
        // 6.02 give (6.02 − 5.88)/0.02 = 7.
        float Target() { float r1 = ps.emissionRate / 2; H.Step(); float k = H.FrameTime, r2 = ps.emissionRate / 2; return (r2 - r1 * (1 - k)) / k; }
        H.Step();
        // 10 to 18 is twice the range of whole targets 5 to 9.
        Assert.InRange(ps.emissionRate, 10f, 18f);
        float t = Target();
        Assert.Equal(System.MathF.Round(t), t, 2); Assert.InRange(System.MathF.Round(t), 5f, 9f);
        H.StepSeconds(30); t = Target();
        Assert.Equal(System.MathF.Round(t), t, 2); Assert.InRange(System.MathF.Round(t), 5f, 9f);
        // A wrong variable or component name leaves the rate at its starting 10.
        Assert.Equal(10f, noVar.emissionRate); Assert.Equal(10f, noComp.emissionRate);
    }

    [Fact]
    public void VoiceLinePlaysInTheVoiceLanguageOnEachRise()
    {
        H.SetLanguage(SystemLanguage.French);
        var l = Add<cyrodorLocaAudio>("Voice", 1, 2, 3); var v = l._VoixAudio = new[] { Asset("en"), Asset("fr"), Asset("de") };
        // Each rise of _Play from 0 to 1 plays once, and repeated 1s do not. The French device
        // language selects the second asset, played at the object's position.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 2 }, ShotsPer<float>(p => l._Play = p, 0, 0, 1, 1, 0, 1));
        Assert.All(Shots, s => Assert.True(s.asset == v[1] && s.position == new Vector3(1, 2, 3)));
    }

    [Fact]
    public void SpriteFollowsTheDeviceLanguage()
    {
        cyrodorLocaSprite Pic(bool spriteRenderer)
        {
            var g = Go(); if (spriteRenderer) g.AddComponent<SpriteRenderer>(); g.AddComponent<Image>();
            var p = g.AddComponent<cyrodorLocaSprite>(); p.EnglishSprite = Spr(); p.FrenchSprite = Spr(); return p;
        }
        H.SetLanguage(SystemLanguage.French);
        var a = Build(() => Pic(true));
        // With a SpriteRenderer present, the French sprite goes to the renderer and the Image is
        // left empty.
        Assert.Same(a.FrenchSprite, a.GetComponent<SpriteRenderer>().sprite);
        Assert.Null(a.GetComponent<Image>().sprite);
        Restart(); H.SetLanguage(SystemLanguage.German);
        var b = Build(() => Pic(false));
        // German falls back to the English sprite, placed on the Image.
        Assert.Same(b.EnglishSprite, b.GetComponent<Image>().sprite);
    }

    [Fact]
    public void SubtitleShowsInTheChosenLanguageWhileSubtitlesAreOn()
    {
        var g = Go("Subtitle"); var t = g.AddComponent<Text>();
        var s = g.AddComponent<cyrodorLocaSubtitles>(); s._Subtitles = new[] { "Hello", "Bonjour", "Hallo" };
        H.Step(2);
        var loc = mtaSingleton<mtaLocalization>.Instance; loc.WithSubtitles = true; loc.SubtitleLanguage = MetaLanguage.French;
        H.Step();
        // French subtitles select the second entry.
        Assert.True(t.enabled); Assert.Equal("Bonjour", t.text);
        loc.WithSubtitles = false; H.Step();
        Assert.False(t.enabled);
        s._OverrideGameSettings = true; H.SetLanguage(SystemLanguage.German); H.Step();
        // With the override on, a German device shows the first entry, Hello, rather than Hallo.
        Assert.True(t.enabled); Assert.Equal("Hello", t.text);
    }

    [Fact]
    public void OneShotIgnoresRequestsWhileItIsSounding()
    {
        var s = Add<cyrodorFMODOneShot>("Sound", 1, 2, 3); s._OneShotSound = Asset("eat", 2500);
        H.Step();
        s.cyrodor_PlayOneShotAudio(); H.StepSeconds(1);
        s.cyrodor_PlayOneShotAudio(); H.StepSeconds(2);   // within 2.5 s: dropped
        s.cyrodor_PlayOneShotAudio();
        Assert.Equal(2, Shots.Count);
        // Shots land at 0 s and 3 s. The request at 1 s fell within the first shot's 2.5 s and was
        // dropped.
        Assert.Equal(3f, Shots[1].time - Shots[0].time, 3);
        Assert.True(Shots[1].asset == s._OneShotSound && Shots[1].position == new Vector3(1, 2, 3));
    }

    [Fact]
    public void AnimatedBoolPlaysOnEachRise()
    {
        var s = Add<cyrodorFMODAnimBool1Shot>("Sound"); s._OneShotAudio = Asset("a");
        Add<cyrodorFMODAnimBool1Shot>("Unresolved")._Play = true;   // its event never resolves
        // Rises at the second and fifth frames each play once. The unresolved sound adds no shot
        // and no log line.
        Assert.Equal(new[] { 0, 1, 1, 1, 2 }, ShotsPer<bool>(p => s._Play = p, false, true, true, false, true));
        Assert.All(Shots, x => Assert.Same(s._OneShotAudio, x.asset));
        Assert.Empty(H.Log);
    }

    [Fact]
    public void AnimatedCurvePlaysOnEachRiseAboveAHalf()
    {
        var s = Add<cyrodorFMODAnimCurve1Shot>("Sound", 1, 2); s._OneShotAudio = Asset("a");
        // 0.6 rises above a half and plays, 0.9 stays high, 0.5 is not above a half and re-arms,
        // and 0.7 plays again.
        Assert.Equal(new[] { 0, 1, 1, 1, 2 }, ShotsPer<float>(p => s._Play = p, 0, .6f, .9f, .5f, .7f));
        Assert.All(Shots, x => Assert.True(x.asset == s._OneShotAudio && x.position == new Vector3(1, 2, 0)));
    }

    [Fact]
    public void AnimationEventPlaysTheGivenSoundAtTheObject()
    {
        var s = Add<cyrodorFMODAnimEvent1Shot>("Sound", 1, 2); var a = Asset("a");
        s.SendMessage("cyrodor_FMOD_GO_PlayOneShot", a);
        Assert.Same(a, Shots.Single().asset);
        // The shot is placed at the relay object's position.
        Assert.True(Shots[0].position == new Vector3(1, 2, 0));
    }

    [Fact]
    public void EventPlayerStartsTheEventAndFeedsItsParameter()
    {
        var p = Go("Music"); p.AddComponent<FMOD_StudioEventEmitter>().asset = Asset("music");
        var player = p.AddComponent<cyrodorFMODEventPlayer>(); player._FirstVariableName = "Progression"; player._FirstVariableValue = 0.4f;
        var none = Go("Silence"); none.AddComponent<FMOD_StudioEventEmitter>(); none.AddComponent<cyrodorFMODEventPlayer>();
        H.Step(3);
        var e = p.GetComponent<FMOD_StudioEventEmitter>().evt;
        Assert.True(e.IsPlaying && player.HasInitializedEvent);
        Assert.Equal(0.4f, e.Parameters["Progression"].value);
        player._FirstVariableValue = 0.6f; H.Step();
        Assert.Equal(0.6f, e.Parameters["Progression"].value);
        Assert.False(none.GetComponent<cyrodorFMODEventPlayer>().HasInitializedEvent);
        // The emitter without an asset warns on each frame, four in all through the extra step,
        // and never initialises.
        Assert.Equal(4, H.Log.Count(l => l == "Warning: Event player cannot load resource from Silence, this maybe BAD if recurring"));
    }

    [Fact]
    public void RubbingClearsTheTextureWhichFadesBackWhenLeftAlone()
    {
        mtaTexturePaint p = null;
        var i = Build(() =>
        {
            var plan = Plan(); var cam = Cam(); var g = Go("Painting"); g.transform.localScale = new Vector3(4, 4, 1);
            var mat = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(64, 64) };
            foreach (var q in new[] { g, Go("Other", 5) }) { q.AddComponent<MeshRenderer>().sharedMaterial = mat; q.AddComponent<MeshCollider>(); }
            p = g.AddComponent<mtaTexturePaint>(); p._PlanTimer = plan._PlanTimer; p._ExecutionOrder = 0; p._BrushTexture = new Texture2D(16, 16); p._Camera = cam;
            return plan;
        });
        i._PlanTimer.MainAnimator.Play("INT");
        void Mouse(float x, bool down) { H.SetMouse(Scr(x, 0), down); H.Step(); }
        Mouse(4, true); Mouse(5, true); Mouse(5, false);   // stroke on another collider
        Mouse(0, true); Mouse(0, true);   // motionless stroke
        Assert.False(p.IsTouched());
        Mouse(0.2f, true);
        // A small stroke on the painting marks it touched and clears the point seen from z = −5
        // along forward.
        Assert.True(p.IsTouched() && p.IsCleared(new Vector3(0.2f, 0, -5), Vector3.forward));
        Mouse(0.2f, false); H.StepSeconds(3);
        // Three idle seconds after release restore the texture at that point.
        Assert.False(p.IsCleared(new Vector3(0.2f, 0, -5), Vector3.forward));
    }

    [Fact]
    public void DraggedObjectFollowsTheFingerFlat()
    {
        var d = Build(() =>
        {
            Cam(); var g = Go("Seedling"); g.AddComponent<BoxCollider>();
            On(g, ET.EventName.On_Drag, "cyrodor_ET_DragObject", ET.ParameterKind.Gesture); On(g, ET.EventName.On_DragEnd, "cyrodor_ET_DragObjetEnd");
            return g.AddComponent<cyrodorDragObject>();
        });
        H.TouchDown(Scr(0, 0)); H.Step();
        foreach (var v in new[] { Scr(1, 0), Scr(2, 0), Scr(3, 1) }) { H.TouchMove(v); H.Step(); }   // first sample anchors
        Assert.True(d.IsDragging);
        H.TouchUp(); H.Step(2);
        Assert.False(d.IsDragging);
        // With the first sample at (1,0) as the anchor, the finger's remaining travel of (2,1)
        // moves the object from the origin to (2,1,0).
        Assert.True(Near(d.transform.position, new Vector3(2, 1, 0)));
        d.transform.position = Vector3.zero; H.Step();   // moved by another script after the drag
        Assert.Equal(Vector3.zero, d.transform.position);
        d.Draggable = false; Drag(Scr(0, 0), Scr(3, 1), Scr(4, 1));
        // While Draggable is false, a full drag leaves the object in place.
        Assert.Equal(Vector3.zero, d.transform.position);
    }
}
