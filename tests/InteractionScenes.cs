using System;
using System.Collections.Generic;
using UnityEngine;
using K = EasyTouchTrigger.ParameterKind;
using E = EasyTouchTrigger.EventName;

/// <summary>One plan as its scene holds it: a camera tagged MainCamera at the origin looking along +z,
/// the plan object (main Animator, plan timer) and its interaction in Base Layer.INT.</summary>
static class IScene
{
    public static Animator Main;
    public static cyrodorC_PlanTimer Timer;

    // Builds the plan; `set` adds the scene's other objects and inspector values, inside the build.
    public static T Plan<T>(Action<T> set = null, string second = "SEC") where T : mtaVC_Interaction
    {
        T it = null;
        UnityHost.Build(() =>
        {
            new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
            var p = new GameObject("Plan");
            Main = p.AddComponent<Animator>();
            Timer = p.AddComponent<cyrodorC_PlanTimer>();
            Timer._firstStateName = "FIRST"; Timer._lastStateName = "LAST";
            Timer._lstStateInfos = new List<StateInfo>();
            it = p.AddComponent<T>();
            it._PlanTimer = Timer; it._InteractionState = "INT";
            it._ExecutionOrder = mtaVC_Interaction.eExecutionOrder.FirstInteraction;
            var f = typeof(T).GetField("_SecondaryState");
            if (f != null) f.SetValue(it, second);
            set?.Invoke(it);
        });
        Main.Play("INT");
        UnityHost.Step();
        return it;
    }

    // A scene object at pos with a BoxCollider (size s) and an Animator.
    public static Animator Obj(string name, Vector3 pos, float s = 1f, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.position = pos;
        g.AddComponent<BoxCollider>().size = Vector3.one * s;
        return g.AddComponent<Animator>();
    }

    // An EasyTouchTrigger entry on go calling method on the plan object (or on go when own).
    public static void On(Component c, E e, string method, K k = K.None, bool onlyOnMe = true, bool own = false)
        => WorldTest.Trigger(c.gameObject, e, method, k, own ? null : Timer.gameObject, onlyOnMe);

    public static Vector2 Scr(Vector3 world) { Vector3 v = Camera.main.WorldToScreenPoint(world); return new Vector2(v.x, v.y); }

    // Finger down at from, one frame per point, then lifted (unless hold).
    public static void Drag(Vector2 from, IEnumerable<Vector2> to, bool hold = false)
    {
        UnityHost.TouchDown(from); UnityHost.Step();
        foreach (Vector2 p in to) { UnityHost.TouchMove(p); UnityHost.Step(); }
        if (!hold) { UnityHost.TouchUp(); UnityHost.Step(); }
    }

    // Finger down at from, then moved by d once per frame, n times.
    public static void Move(Vector2 from, Vector2 d, int n, bool hold = false)
    {
        var l = new List<Vector2>();
        for (int i = 1; i <= n; i++) l.Add(from + d * i);
        Drag(from, l, hold);
    }

    // Lists a main Animator state in the plan timer's _lstStateInfos.
    public static void State(string name, StateInfo.eStateType type) =>
        Timer._lstStateInfos.Add(new StateInfo(mtaHelpers.BaseLayerHash(name)) { StateType = type });

    // Finger on a circle of 100 px round the screen centre: down at 0 degrees, then n steps of `step` degrees.
    public static void Turn(float step, int n, bool hold = false)
    {
        var l = new List<Vector2>();
        for (int i = 1; i <= n; i++) l.Add(new Vector2(512 + 100 * (float)Math.Cos(step * i * Math.PI / 180), 384 + 100 * (float)Math.Sin(step * i * Math.PI / 180)));
        Drag(new Vector2(612, 384), l, hold);
    }
}
