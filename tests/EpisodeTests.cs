using UnityEngine;
using Xunit;
using static Ep;
using LS = cyrodorC_PlanStitcher.eLoadingStatus;

public class EpisodeTests : WorldTest
{
    static int H(string state) => Animator.StringToHash("Base Layer." + state);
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
}
