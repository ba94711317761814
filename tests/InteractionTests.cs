using UnityEngine;
using Xunit;
using static IScene;
using K = EasyTouchTrigger.ParameterKind;
using E = EasyTouchTrigger.EventName;

public class InteractionTests : WorldTest
{
    static Vector2 C = new Vector2(512, 384);

    [Fact]
    public void TapCountingEndsAtTheMinimumOfDistinctObjects()
    {
        Animator a = null, b = null;
        var it = Plan<mtaC_DummyInteraction>(i => { i._MinimumInteractionsCount = 2;
            a = Obj("A", new Vector3(-2, 0, 10)); b = Obj("B", new Vector3(2, 0, 10));
            On(a, E.On_SimpleTap, "mta_ET_MultipleObjects", K.PickedObject); On(b, E.On_SimpleTap, "mta_ET_MultipleObjects", K.PickedObject); });
        Assert.False(it.HasInteracted());
        UnityHost.Tap(Scr(a.transform.position)); UnityHost.Tap(Scr(a.transform.position));
        Assert.True(Main.GetBool("ON_INT"));
        Assert.Equal(0.5f, it.InteractionProgression()); Assert.False(it.IsInteractionComplete);
        UnityHost.Tap(Scr(b.transform.position));
        Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void LeftDragsTurnTheCrankToTheEnd()
    {
        var it = Plan<mta_EP10_P03>(i => { i._ScrewState = "SCREW"; On(Obj("Manivelle", new Vector3(0, 0, 10)), E.On_Drag, "mta_ET_TurnManivelle", K.Delta); });
        Main.Play("SCREW");
        Move(C, new Vector2(100, 0), 1);
        Assert.True(it.HasInteracted()); Assert.Equal(0f, it.InteractionProgression());
        Move(C, new Vector2(-100, 0), 1); UnityHost.Step();
        Assert.True(Main.GetBool("ON_INT")); Assert.Equal(100 / 360f, it.InteractionProgression(), 4);
        Assert.Equal(100 / 360f, Main.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        Move(C, new Vector2(-100, 0), 2); UnityHost.Step();
        Assert.True(it.IsInteractionComplete); Assert.Equal(1f, it.InteractionProgression());
    }

    [Fact]
    public void CoalDroppedInTheBoilerThreeTimesStartsTheLocomotive()
    {
        Animator boiler = null, loco = null, coal = null;
        var it = Plan<cyrodor_EP19_P05>(i => { i._Chaudiere = boiler = Obj("Chaudiere", new Vector3(3, 0, 10), 2);
            i._Locomotive = loco = Obj("Loco", new Vector3(0, 3, 10)); i._Charbon = coal = Obj("Charbon", new Vector3(-3, 0, 10));
            On(coal, E.On_TouchStart, "cyrodor_ET_OnPickUp"); On(coal, E.On_Drag, "cyrodor_ET_OnDrag"); On(coal, E.On_TouchUp, "cyrodor_ET_OnDrop"); });
        Vector2 from = Scr(coal.transform.position);
        Drag(from, new[] { from + new Vector2(0, 60) });
        Assert.True(it.HasInteracted()); Assert.True(Main.GetBool("ON_INT")); Assert.Equal(0f, it.InteractionProgression());
        for (int n = 1; n <= 3; n++)
        {
            UnityHost.StepSeconds(0.5f);
            Drag(from, new[] { Scr(boiler.transform.position) }, true);
            Assert.True(boiler.GetBool("OVER")); Assert.True(coal.GetBool("ON_DRAG"));
            UnityHost.TouchUp(); UnityHost.Step();
            Assert.True(loco.GetBool("ON_" + n)); Assert.Equal(n / 3f, it.InteractionProgression());
        }
        Assert.False(it.IsInteractionComplete);
        UnityHost.StepSeconds(1f);
        Assert.True(it.IsInteractionComplete); Assert.Equal(new Vector3(-3, 0, 10), coal.transform.position);
    }
}
