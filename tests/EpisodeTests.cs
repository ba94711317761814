using UnityEngine;
using Xunit;
using static Ep;
using LS = cyrodorC_PlanStitcher.eLoadingStatus;

public class EpisodeTests : WorldTest
{
    static int H(string state) => Animator.StringToHash("Base Layer." + state);
    static readonly System.Func<float, float, bool> Near = (x, y) => Mathf.Abs(x - y) < 1e-4f;
    static int State(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash;

    [Fact]
    public void PlanChainStagesTheNextPlanAndSwapsItInAtTheEnd()
    {
        Game(); Plan("EP_P01"); Plan("EP_P02");
        var s = Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step();
        var p1 = GameObject.Find("T0/EP_P01");
        Assert.Equal(H("S0"), State(p1.transform));
        UnityHost.Step(2);
        var t1 = s._SceneList[1].PlanTransform;
        Assert.Equal((LS.Disabled, "EP_P02", false), (s.LoadingStatus, t1.GetChild(0).name, t1.gameObject.activeSelf));
        Go("END", 2);
        Assert.Equal((false, true, H("S0")), (p1.activeSelf, t1.gameObject.activeSelf, State(Timer)));
        Assert.Same(t1.GetChild(0).gameObject, Timer.gameObject);
        UnityHost.StepSeconds(2);
        Assert.True(p1 == null);
        // A scene whose root is not named as the scene: not found, retried every frame.
        Restart(); Game(); Plan("X"); UnityHost.RegisterScene("EP_P01", () => Application.LoadLevelAdditive("X"));
        Episode(null, "EP_P01");
        UnityHost.Step(2);
        Assert.Equal(2, UnityHost.Log.FindAll(l => l.EndsWith("Transform NOT FOUND!")).Count);
        GameObject.Find("X").name = "EP_P01";
        UnityHost.Step();
        Assert.NotNull(GM.CurrentPlanStitcher.GetCurrentPlanTimer());
    }

    [Fact]
    public void PreviousReplaysTheCurrentPlanFromItsFirstState()
    {
        Game(); Plan("EP_P01"); Plan("EP_P02", true, 0, "INT");
        var s = Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step(3); Go("END", 2); Go("INT");
        var old = Timer;
        Click("PREV");
        Assert.Equal((false, true), (s.Forward(), old.IsEnding));
        UnityHost.Step();
        Click("PREV");   // no interaction is current while going back: no second fade
        Hud._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal((true, 0f, 0f, 0f), (old.HasEnded, old.NextButtonAlpha, old.PrevButtonAlpha, old.HintButtonAlpha));
        UnityHost.Step();
        Assert.Equal((false, true, H("S0")), (old.gameObject.activeSelf, s.Forward(), State(Timer)));
        Assert.Equal(("EP_P02", s._SceneList[1].PlanTransform, false), (Timer.name, Timer.transform.parent, s.IsFirstScene()));
        UnityHost.StepSeconds(2);
        Assert.True(old == null);
        Assert.Equal(H("FADER_TRANSPARENT"), State(Hud._Fader));
    }

    [Fact]
    public void HudPreviousFadesToBlackAndReplaysThePlan()
    {
        One("INT");
        Click("PREV");   // no interaction has its turn: no fade
        Assert.False(Hud._Fader.GetBool("ON_FADE_OUT"));
        Go("INT");
        var old = Timer;
        Click("PREV");
        Assert.True(Sent("ClickNavigation: C::Episode_2::Interaction_1::retour"));
        Assert.Contains("Log: GameManager: stop audio, change of plan", UnityHost.Log);
        Assert.Equal((H("FADER_TRANSPARENT"), true, false), (State(Hud._Fader), Hud._Fader.GetBool("ON_FADE_OUT"), Hud._Fader.GetBool("ON_FADE_IN")));
        UnityHost.Step(2);
        Assert.NotSame(old, Timer);
        Hud._Fader.Play("FADER_BLACK");
        UnityHost.Step();
        Assert.Equal((H("FADER_TRANSPARENT"), false, false), (State(Hud._Fader), Hud._Fader.GetBool("ON_FADE_OUT"), Hud._Fader.GetBool("ON_FADE_IN")));
    }

    [Fact]
    public void EpisodeEndSavesTheAchievementsAndGoesToTheWaitScreen()
    {
        var s = One("INT");
        GM.AddPlayer("Ana", 0, 0);
        Go("INT"); Touch(Int(0)); Touch(Int(0));
        Assert.True(s.GetPlayerEpisode().Achievement[0]);
        Go("END", 2);
        Assert.Equal(("META_WAIT_SCREEN", 1), (Application.loadedLevelName, GM.GetPlayerData().NbAchievedInteractions));
        Assert.True(s == null && GM.CurrentPlanStitcher == null && GM.CurrentInteraction == null);
        Assert.Equal("Ana;0;1", PlayerPrefs.GetString("player0"));
        Assert.True(mtaPlayerData.Load("Ana").FindEpisode(2).Achievement[0]);
        // Without player data nothing is saved; the level still changes.
        System.IO.File.Delete(Data + "/Ana.mta");
        Restart(); Game(false); Plan("EP_P01"); Episode(null, "EP_P01");
        UnityHost.Step(2); Go("END", 2);
        Assert.Equal(("META_WAIT_SCREEN", false), (Application.loadedLevelName, System.IO.File.Exists(Data + "/Ana.mta")));
    }

    [Fact]
    public void MusicFollowsTheCurrentPlansProgression()
    {
        Game(); Plan("EP_P01", false, 0.3f); Plan("EP_P02", false, 0.8f);
        var s = Episode(g =>
        {
            var e = g.AddComponent<FMOD_StudioEventEmitter>(); e.asset = new FMODAsset(); e.startEventOnAwake = false;
            g.AddComponent<cyrodorFMODEventPlayer>()._FirstVariableName = "Progression";
        }, "EP_P01", "EP_P02");
        UnityHost.Step();
        var evt = FMOD_StudioSystem.instance.Events[0];
        Assert.Equal((true, 1, 0.3f), (evt.IsPlaying, evt.StartCount, evt.Parameters["Progression"].value));
        UnityHost.Step(2); Go("END");
        Assert.Equal(0.3f, s.GetComponent<cyrodorFMODEventPlayer>()._FirstVariableValue);
        UnityHost.Step();
        Assert.Equal(0.8f, evt.Parameters["Progression"].value);
    }

    [Fact]
    public void NextStateHoldsThePlanUntilGotoNext()
    {
        One("NEXT");
        foreach (var st in new[] { "LIN", "INT", "NWI" })
        {
            Go(st); Click("NEXT");
            Assert.False(Timer.MainAnimator.GetBool("ON_NEXT") || Int(0).IsInLinearMode);
        }
        Go("NEXT");
        Assert.True(Timer.IsCurrentStateNext());
        Timer.MainAnimator.enabled = false;
        GM.CurrentPlanStitcher.GotoNext();
        Assert.True(Timer.MainAnimator.enabled && Timer.MainAnimator.GetBool("ON_NEXT") && Int(0).IsInLinearMode);
        Go("UNLISTED");
        Assert.True(Timer.IsCurrentStateNext() && Timer.MainAnimator.GetBool("ON_NEXT"));
        Go("LIN");
        Assert.False(Timer.MainAnimator.GetBool("ON_NEXT"));
    }

    [Fact]
    public void ButtonAlphasFadeInAndOutWithTheState()
    {
        One("NEXT", "INT");
        Int(0)._MinimumInteractionsCount = 5;
        Touch(Int(0));
        Go("NEXT");
        float a = Mathf.Lerp(0, 1, 1 / 6f), b = a + (1 - a) / 6;
        Assert.Equal(new[] { a, a, a }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        Go("INT");   // progression 0 under 0.5: Previous stays
        Assert.Equal(new[] { a * 5 / 6, b, b }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        Go("LIN");   // no interaction's turn: all fade out
        Assert.Equal(new[] { a * 25 / 36, b * 5 / 6, b * 5 / 6 }, new[] { Timer.NextButtonAlpha, Timer.PrevButtonAlpha, Timer.HintButtonAlpha }, Near);
        // No stitcher registered: play counts as forward, so the hint shows.
        Restart();
        var t = Trailer("NEXT");
        t.MainAnimator.Play("NEXT"); UnityHost.Step();
        Assert.Equal(a, t.HintButtonAlpha, 4);
    }

    [Fact]
    public void CompletedInteractionIsRecordedAndExitsThePlan()
    {
        var s = One("INT", "INT");
        Go("INT");
        Assert.Same(Int(0), GM.CurrentInteraction);
        Touch(Int(0)); Touch(Int(0));
        Assert.True(s.GetPlayerEpisode().Achievement[0] && Timer.MainAnimator.GetBool("ON_EXIT"));
        Assert.True(Sent("Interaction: INT0::Interaction_1"));
        Go("LIN");
        Assert.Null(GM.CurrentInteraction);
        // Without a stitcher the achievement is skipped and the plan still exits.
        Restart();
        var t = Trailer("INT");
        t.MainAnimator.Play("INT");
        Touch(t.Interactions()[0]); Touch(t.Interactions()[0]);
        Assert.True(t.MainAnimator.GetBool("ON_EXIT"));
    }

    [Fact]
    public void PlanReportsItsBeginningAndItsEnd()
    {
        Game(); Plan("EP_P01", true); Plan("EP_P02", true);
        Episode(null, "EP_P01", "EP_P02");
        UnityHost.Step(2);
        var t = Timer;
        Assert.Equal((true, false), (t.IsBeginning, t.HasBegun));
        UnityHost.StepSeconds(0.5f);
        Assert.True(t.HasBegun);
        Go("END", 2);
        Assert.Equal((true, false, t), (t.IsEnding, t.HasEnded, Timer));
        UnityHost.StepSeconds(0.5f);
        Assert.Equal((true, true, "EP_P02"), (t.IsEnding, t.HasEnded, Timer.name));
        // No last state name: reported, and play goes on with the hash of "Base Layer.".
        cyrodorC_PlanTimer x = null;
        UnityHost.Build(() =>
        {
            var g = new GameObject("X", typeof(Animator));
            x = g.AddComponent<cyrodorC_PlanTimer>(); x._firstStateName = "S0"; x._lastStateName = ""; x._lstStateInfos = new();
        });
        Assert.Contains("Error: X: Please specify the Last State Name", UnityHost.Log);
        x.MainAnimator.Play("Base Layer."); UnityHost.Step();
        Assert.True(x.IsEnding);
    }
}
