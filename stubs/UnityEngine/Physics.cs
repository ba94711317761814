// Stand-in for Unity's physics (3D and 2D): colliders as world-space boxes (AABBs), ray and point
// queries against them, rigid bodies moved by velocity, forces and gravity, kept out of solid
// colliders and slowed by friction on them, and trigger/collision messages when colliders start
// or stop overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0 }
    public enum Space { World = 0, Self = 1 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Physics.WorldAABB(transform, LocalBox);
        internal bool Live => enabled && gameObject.activeInHierarchy;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    // No meshes here: the collider takes the box of the renderer on its object (a unit quad in x/y
    // if there is none).
    public sealed class MeshCollider : Collider
    {
        internal override Bounds LocalBox
        {
            get { var r = GetComponent<Renderer>(); return r != null ? r.LocalBox : new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public Bounds bounds => Physics.WorldAABB(transform, LocalBox);
        internal bool Live => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Any shape is tested against its world axis-aligned bounding box here, so a rotated box
        /// also takes points in the corners of its bounds, which Unity's exact shape test does not.
        /// </summary>
        internal virtual bool OverlapPoint(Vector2 p)
        {
            Bounds b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 center { get; set; } = Vector2.zero;
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public Vector2 center { get; set; } = Vector2.zero;
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBox => new Bounds(center, new Vector2(radius * 2, radius * 2));
        internal override bool OverlapPoint(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return ((Vector2)transform.TransformPoint(center) - p).sqrMagnitude <= r * r;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        // A kinematic body's velocity is not simulated: made dynamic again, it starts at rest.
        public bool isKinematic
        {
            get => kinematic;
            set { if (kinematic && !value) velocity = angularVelocity = Vector3.zero; kinematic = value; }
        }
        bool kinematic;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        const float maxAngularVelocity = 7f;   // Unity's default cap (rad/s)
        Vector3 accel, angAccel;

        public void AddForce(Vector3 force) => accel += force / mass;
        // The inertia is taken as the mass about every axis.
        public void AddTorque(float x, float y, float z) => angAccel += new Vector3(x, y, z) / mass;
        /// <summary>
        /// The mode argument is ignored, and every torque is divided by mass and applied over the
        /// step, while Unity's other modes, such as Impulse or VelocityChange, treat it otherwise.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angAccel += transform.rotation * torque / mass;

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                Vector3 a = accel + (useGravity ? Physics.gravity : Vector3.zero);
                velocity = (velocity + a * dt) * Mathf.Clamp01(1f - drag * dt);
                Vector3 w = (angularVelocity + angAccel * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
                angularVelocity = w;
                transform.position += velocity * dt;
                if (w.sqrMagnitude > 0f)
                    transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
            accel = angAccel = Vector3.zero;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }   // degrees per second
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        Vector2 accel;
        float angAccel;

        public void AddForce(Vector2 force) => accel += force / mass;
        // The inertia is taken as the mass.
        public void AddTorque(float torque) => angAccel += torque / mass * Mathf.Rad2Deg;

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                Vector2 a = accel + Physics2D.gravity * gravityScale;
                velocity = (velocity + a * dt) * Mathf.Clamp01(1f - drag * dt);
                angularVelocity = (angularVelocity + angAccel * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
                if (angularVelocity != 0f)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
            }
            accel = Vector2.zero;
            angAccel = 0f;
        }
    }

    // Joints are not simulated.
    public sealed class SpringJoint2D : Behaviour
    {
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }

        // Nearest first. A collider that holds the ray origin is not hit, as in Unity.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            // Unity gives RaycastAll hits in no set order; this stub sorts them by distance and
            // tests each collider, rotated or not, by its axis-aligned world bounds.
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (!HitBox(b, ray, out float t) || t > maxDistance) continue;
                Vector3 p = ray.GetPoint(t);
                // Every collider gets a face coordinate here, while Unity fills textureCoord only
                // for a MeshCollider hit and gives zero for other colliders.
                hits.Add(new RaycastHit { collider = c, point = p, distance = t, textureCoord = FaceUV(c, p) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool HitBox(Bounds b, Ray ray, out float t)
        {
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            Vector3 lo = b.min, hi = b.max;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-9f) { if (o < lo[i] || o > hi[i]) return false; continue; }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tin = Math.Max(tin, t1);
                tout = Math.Min(tout, t2);
            }
            t = tin;
            return tin <= tout && tin >= 0f;
        }

        // Texture coordinate on the face of the collider's local box that the point lies on:
        // (x, y) for a z face, (z, y) for an x face, (x, z) for a y face, each 0..1 from min to max.
        static Vector2 FaceUV(Collider c, Vector3 world)
        {
            Bounds lb = c.LocalBox;
            Vector3 lp = c.transform.InverseTransformPoint(world), lo = lb.min, s = lb.size;
            int face = 0;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float d = lb.extents[i] - Math.Abs(lp[i] - lb.center[i]);
                if (d < best) { best = d; face = i; }
            }
            float U(int i) => s[i] > 0 ? Mathf.Clamp01((lp[i] - lo[i]) / s[i]) : 0f;
            return face == 2 ? new Vector2(U(0), U(1)) : face == 0 ? new Vector2(U(2), U(1)) : new Vector2(U(0), U(2));
        }

        internal static Bounds WorldAABB(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            Bounds r = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                r.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return r;
        }

        // Pairs of colliders that overlapped at the last step (keys: the two objects, lower id first).
        static HashSet<(Object, Object)> triggers = new HashSet<(Object, Object)>();
        static HashSet<(Object, Object)> collisions = new HashSet<(Object, Object)>();
        static HashSet<(Object, Object)> triggers2D = new HashSet<(Object, Object)>();

#pragma warning disable CA2255 // hooks the reset of the statics below to UnityHost.OnReset
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() => UnityHost.OnReset += ResetState;
#pragma warning restore CA2255
        static void ResetState()
        {
            gravity = new Vector3(0, -9.81f, 0);
            Physics2D.gravity = new Vector2(0, -9.81f);
            triggers.Clear(); collisions.Clear(); triggers2D.Clear();
            GUI.color = Color.white; GUI.depth = 0; Gizmos.color = Color.white;
        }

        static (Object, Object) Key(Object a, Object b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        // One fixed step: move the bodies, then send the enter/exit messages.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb.gameObject.activeInHierarchy) rb.Step(dt);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) if (rb.gameObject.activeInHierarchy) rb.Step(dt);

            var cols = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.Live) cols.Add(c);
            var nowT = new HashSet<(Object, Object)>();
            var nowC = new HashSet<(Object, Object)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null || ra != null && ra == rbb) continue;
                    if (a.isTrigger || b.isTrigger) nowT.Add(Key(a, b));
                    else if (ra != null && !ra.isKinematic || rbb != null && !rbb.isKinematic)
                    {
                        nowC.Add(Key(a, b));
                        // Only one body is moved out, a's if it is dynamic, even when both are,
                        // while Unity's solver separates both dynamic bodies.
                        if (ra != null && !ra.isKinematic) PushOut(ra, a.bounds, b.bounds, dt); else PushOut(rbb, b.bounds, a.bounds, dt);
                    }
                }
            Diff(triggers, nowT, (a, b) => Send(a, "OnTriggerEnter", b), (a, b) => Send(a, "OnTriggerExit", b));
            // No stay messages are sent and collisions get no exit call, whereas Unity also sends
            // OnTriggerStay, OnCollisionStay and OnCollisionExit.
            Diff(collisions, nowC, (a, b) => Send(a, "OnCollisionEnter", new Collision((Collider)b)), null);

            var cols2 = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.Live) cols2.Add(c);
            var now2 = new HashSet<(Object, Object)>();
            for (int i = 0; i < cols2.Count; i++)
                for (int j = i + 1; j < cols2.Count; j++)
                {
                    Collider2D a = cols2[i], b = cols2[j];
                    // Pairs without a trigger are skipped, so 2D colliders never block each other
                    // and never get OnCollisionEnter2D, unlike Unity's 2D physics.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (ba.min.x > bb.max.x || bb.min.x > ba.max.x || ba.min.y > bb.max.y || bb.min.y > ba.max.y) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null || ra != null && ra == rbb) continue;
                    now2.Add(Key(a, b));
                }
            Diff(triggers2D, now2, (a, b) => Send(a, "OnTriggerEnter2D", b), (a, b) => Send(a, "OnTriggerExit2D", b));
        }

        // Moves the body out of the other box along the axis of least overlap. Unless it is leaving
        // that box, it loses its velocity into it, and friction slows its velocity along the
        // contact and its spin to rest.
        const float friction = 10f;   // units/s² and rad/s²
        static void PushOut(Rigidbody body, Bounds mine, Bounds other, float dt)
        {
            int axis = 0;
            float depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float d = Math.Min(mine.max[i], other.max[i]) - Math.Max(mine.min[i], other.min[i]);
                if (d < depth) { depth = d; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = mine.center[axis] < other.center[axis] ? -1f : 1f;
            body.transform.position += n * depth;
            float into = Vector3.Dot(body.velocity, n);
            if (into > 0f) return;
            body.velocity = Slow(body.velocity - n * into, friction * dt);
            body.angularVelocity = Slow(body.angularVelocity, friction * dt);
        }
        static Vector3 Slow(Vector3 v, float by) => v.magnitude <= by ? Vector3.zero : v - v.normalized * by;

        // Enter for new pairs; exit for pairs that stopped overlapping while both stayed live
        // (a collider that was disabled, deactivated or destroyed leaves without a message).
        static void Diff(HashSet<(Object, Object)> was, HashSet<(Object, Object)> now,
                         Action<Component, Component> enter, Action<Component, Component> exit)
        {
            var ended = new List<(Object, Object)>();
            foreach (var p in was) if (!now.Contains(p)) ended.Add(p);
            var started = new List<(Object, Object)>();
            foreach (var p in now) if (!was.Contains(p)) started.Add(p);
            was.Clear();
            was.UnionWith(now);
            foreach (var (a, b) in ended)
                if (exit != null && IsLive(a) && IsLive(b)) { exit((Component)a, (Component)b); exit((Component)b, (Component)a); }
            foreach (var (a, b) in started)
                if (a != null && b != null) { enter((Component)a, (Component)b); if (a != null && b != null) enter((Component)b, (Component)a); }
        }
        static bool IsLive(Object o) => o != null && (o is Collider c ? c.Live : ((Collider2D)o).Live);
        static void Send(Component to, string message, object arg)
        {
            if (to != null) to.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        public static Collider2D OverlapPoint(Vector2 point)
        {
            const int layerMask = Physics.DefaultRaycastLayers;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)) return c;
            return null;
        }
    }
}
