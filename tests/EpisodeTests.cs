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
}
