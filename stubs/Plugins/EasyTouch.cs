// Stands in for the EasyTouch plugin: reads Input touches every frame, turns them into gestures
// (touch, tap, drag, swipe, pinch), picks the object under the finger, and calls the methods that
// EasyTouchTrigger components name, by SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public int touchCount;
    public Vector2 startPosition;
    public Vector2 position;
    public Vector2 deltaPosition;   // since the previous frame, pixels
    public Vector2 swipeVector;     // from startPosition to position
    public float actionTime;        // seconds since the touch began
    public float deltaPinch;        // change of the distance between two fingers, > 0 when spreading
    public GameObject pickedObject; // touch/tap/drag: under the finger at touch start; swipe: under it now
    public Camera pickedCamera;

    public Vector3 GetTouchToWorldPoint(float z)
    {
        Camera cam = pickedCamera != null ? pickedCamera : EasyTouch.FirstCamera();
        if (cam == null) return new Vector3(position.x, position.y, z);
        return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
    }
}

public class EasyTouch : MonoBehaviour
{
    public float dragThreshold = 5f;  // pixels a finger moves before a drag/swipe starts
    public float tapMaxTime = 0.5f;   // longer touches are not taps

    static EasyTouch _instance;
    static readonly List<Camera> cameras = new List<Camera>();

    class Finger { public Vector2 start, last; public float startTime; public GameObject picked; public Camera cam; public bool moving; }
    readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
    float lastPinchDistance = -1f;

    static EasyTouch()
    {
        UnityHost.OnReset += () => { _instance = null; cameras.Clear(); };
    }

    // The EasyTouch that reads input; made on a new "EasyTouch" object when none exists.
    public static EasyTouch instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EasyTouch>();
                if (_instance == null) _instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public static void AddCamera(Camera cam) { if (cam != null && !cameras.Contains(cam)) cameras.Add(cam); }
    public static void RemoveCamera(Camera cam) { cameras.Remove(cam); }

    static List<Camera> PickCameras()
    {
        List<Camera> list = cameras.FindAll(c => c != null && c.isActiveAndEnabled);
        if (list.Count == 0 && Camera.main != null) list.Add(Camera.main);
        return list;
    }

    internal static Camera FirstCamera()
    {
        List<Camera> list = PickCameras();
        return list.Count > 0 ? list[0] : null;
    }

    // The nearest 3D or 2D collider under the screen point, over all picking cameras.
    static GameObject Pick(Vector2 pos, out Camera cam)
    {
        GameObject best = null;
        float bestDist = float.PositiveInfinity;
        cam = null;
        foreach (Camera c in PickCameras())
        {
            Ray ray = c.ScreenPointToRay(pos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.distance < bestDist)
            {
                best = hit.collider.gameObject; bestDist = hit.distance; cam = c;
            }
            // 2D colliders: where the ray crosses the plane (z) of each one.
            if (ray.direction.z == 0f) continue;
            var depths = new HashSet<float>();
            foreach (Collider2D c2 in FindObjectsOfType<Collider2D>())
                if (c2.isActiveAndEnabled) depths.Add(c2.transform.position.z);
            foreach (float z in depths)
            {
                float d = (z - ray.origin.z) / ray.direction.z;
                if (d < 0f || d >= bestDist) continue;
                Collider2D c2 = Physics2D.OverlapPoint(ray.GetPoint(d));
                if (c2 != null && c2.transform.position.z == z) { best = c2.gameObject; bestDist = d; cam = c; }
            }
        }
        return best;
    }

    void Awake()
    {
        if (_instance == null) _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    void Update()
    {
        if (_instance == null) _instance = this;
        if (_instance != this) return;
        int n = Input.touchCount;
        var seen = new HashSet<int>();
        for (int i = 0; i < n; i++)
        {
            Touch t = Input.GetTouch(i);
            seen.Add(t.fingerId);
            Finger f;
            if (t.phase == TouchPhase.Began) fingers.Remove(t.fingerId);
            if (!fingers.TryGetValue(t.fingerId, out f))
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                f = new Finger { start = t.position, last = t.position, startTime = Time.time };
                f.picked = Pick(t.position, out f.cam);
                fingers[t.fingerId] = f;
                Raise(EasyTouchTrigger.EventName.On_TouchStart, Make(f, t, n, f.picked, f.cam));
            }
            bool up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            if (!up) Raise(EasyTouchTrigger.EventName.On_TouchDown, Make(f, t, n, f.picked, f.cam));
            if (n == 1 && !f.moving && (t.position - f.start).magnitude > dragThreshold)
            {
                f.moving = true;
                Raise(EasyTouchTrigger.EventName.On_DragStart, Make(f, t, n, f.picked, f.cam));
                Camera sc; GameObject now = Pick(t.position, out sc);
                Raise(EasyTouchTrigger.EventName.On_SwipeStart, Make(f, t, n, now, sc));
            }
            if (f.moving && (n == 1 || up) && (t.position != f.last || up))
            {
                Camera sc; GameObject now = Pick(t.position, out sc);
                if (t.position != f.last)
                {
                    Raise(EasyTouchTrigger.EventName.On_Drag, Make(f, t, n, f.picked, f.cam));
                    Raise(EasyTouchTrigger.EventName.On_Swipe, Make(f, t, n, now, sc));
                }
                if (up)
                {
                    Raise(EasyTouchTrigger.EventName.On_DragEnd, Make(f, t, n, f.picked, f.cam));
                    Raise(EasyTouchTrigger.EventName.On_SwipeEnd, Make(f, t, n, now, sc));
                }
            }
            if (up)
            {
                if (!f.moving && t.phase == TouchPhase.Ended && Time.time - f.startTime <= tapMaxTime)
                    Raise(EasyTouchTrigger.EventName.On_SimpleTap, Make(f, t, n, f.picked, f.cam));
                Raise(EasyTouchTrigger.EventName.On_TouchUp, Make(f, t, n, f.picked, f.cam));
                fingers.Remove(t.fingerId);
            }
            else f.last = t.position;
        }
        foreach (int id in new List<int>(fingers.Keys)) if (!seen.Contains(id)) fingers.Remove(id);

        if (n == 2)
        {
            Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
            float d = (a.position - b.position).magnitude;
            if (lastPinchDistance >= 0f && d != lastPinchDistance)
            {
                Vector2 mid = (a.position + b.position) * 0.5f;
                Camera pc; GameObject picked = Pick(mid, out pc);
                var g = new Gesture { touchCount = 2, startPosition = mid, position = mid, deltaPinch = d - lastPinchDistance, pickedObject = picked, pickedCamera = pc, actionTime = Time.deltaTime };
                Raise(EasyTouchTrigger.EventName.On_Pinch, g);
            }
            lastPinchDistance = d;
        }
        else lastPinchDistance = -1f;
    }

    Gesture Make(Finger f, Touch t, int count, GameObject picked, Camera cam)
    {
        return new Gesture
        {
            fingerIndex = t.fingerId, touchCount = count, startPosition = f.start, position = t.position,
            deltaPosition = t.position - f.last, swipeVector = t.position - f.start,
            actionTime = Time.time - f.startTime, pickedObject = picked, pickedCamera = cam
        };
    }

    /// <summary>
    /// Gestures reach only EasyTouchTrigger receivers here, by SendMessage. The EasyTouch plugin
    /// also raises them as static C# events such as EasyTouch.On_TouchStart, which this stub does
    /// not declare.
    /// </summary>
    static void Raise(EasyTouchTrigger.EventName evt, Gesture g)
    {
        foreach (EasyTouchTrigger trigger in FindObjectsOfType<EasyTouchTrigger>())
            if (trigger != null && trigger.isActiveAndEnabled) trigger.Fire(evt, g);
    }
}

public class EasyTouchTrigger : MonoBehaviour
{
    public enum EventName { On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap, On_DragStart, On_Drag, On_DragEnd, On_SwipeStart, On_Swipe, On_SwipeEnd, On_Pinch }
    public enum ParameterKind { None, Gesture, PickedObject, Position, Delta, SwipeVector, PinchDelta }

    [Serializable]
    public class Receiver
    {
        public bool enabled = true;
        public EventName eventName;
        public bool onlyOnMe = true;   // fires only when the gesture picked this object (or a child)
        public GameObject receiver;    // null: this trigger's own object
        public string methodName;
        public ParameterKind parameter;
    }

    public List<Receiver> receivers = new List<Receiver>();

    void OnEnable()
    {
        _ = EasyTouch.instance; // a trigger needs an EasyTouch reading input
    }

    bool IsMe(GameObject picked)
    {
        for (Transform p = picked != null ? picked.transform : null; p != null; p = p.parent)
            if (p == transform) return true;
        return false;
    }

    internal void Fire(EventName evt, Gesture g)
    {
        foreach (Receiver r in receivers.ToArray())
        {
            if (!r.enabled || r.eventName != evt || string.IsNullOrEmpty(r.methodName)) continue;
            if (r.onlyOnMe && !IsMe(g.pickedObject)) continue;
            GameObject target = r.receiver != null ? r.receiver : gameObject;
            switch (r.parameter)
            {
                case ParameterKind.None: target.SendMessage(r.methodName); break;
                case ParameterKind.Gesture: target.SendMessage(r.methodName, g); break;
                case ParameterKind.PickedObject: target.SendMessage(r.methodName, g.pickedObject); break;
                case ParameterKind.Position: target.SendMessage(r.methodName, g.position); break;
                case ParameterKind.Delta: target.SendMessage(r.methodName, g.deltaPosition); break;
                case ParameterKind.SwipeVector: target.SendMessage(r.methodName, g.swipeVector); break;
                case ParameterKind.PinchDelta: target.SendMessage(r.methodName, g.deltaPinch); break;
            }
        }
    }
}
