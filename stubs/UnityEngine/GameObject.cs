// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, keepOnLoad;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Deferred(() =>
            {
                AttachNew(typeof(Transform));
                foreach (Type t in components) AddComponent(t);
                Engine.Sync(this);
            });
        }

        public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
        public int layer { get; set; }
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfField) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.SyncTree(this);
        }
        /// <summary>
        /// Only the strings are compared, so a tag that is not defined just gives false in this
        /// stub, where Unity also logs an error that the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return _tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = null;
            Engine.Deferred(() => c = AttachNew(type));
            Engine.Sync(this);
            return c;
        }
        // Creates and attaches a component without messages (those come from Engine.Sync).
        internal Component AttachNew(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AttachNew(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
            {
                if (type.IsInstanceOfType(components[0])) return components[0];
                var old = transform;   // a RectTransform replaces the Transform
                var t = (Transform)Activator.CreateInstance(type, true);
                t.go = this; t.isAsset = isAsset; components[0] = t; t.CopyFrom(old);
                old.destroyed = true;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this; c.isAsset = isAsset;
            components.Add(c);
            if (c is MonoBehaviour && type.Assembly != typeof(Object).Assembly) EmptyLists(c);
            return c;
        }
        // Unity's serializer never leaves a serialized array or List<T> field of a script null: it gets an empty one.
        static void EmptyLists(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType, e = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType()
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (e == null || !Serialized(f)
                        || f.GetValue(c) != null || !(e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e)
                        || e.IsValueType && e.Assembly == typeof(Object).Assembly || e.IsDefined(typeof(SerializableAttribute), false))) continue;
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(ft));
                }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponents<T>(); if (c.Length > 0) return c[0]; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Engine.Walk(this, g => { if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>()); });
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy || destroyed) return;   // messages are not sent to inactive objects
            bool received = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed && Engine.CallMessage(m, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored and each object is sent DontRequireReceiver, so this
        /// stub never logs a missing receiver, unlike Unity, which logs an error under
        /// RequireReceiver when no component in the hierarchy receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var all = new List<GameObject>();
            Engine.Walk(this, all.Add);
            foreach (var g in all) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        // Active objects only; "a/b" is matched as a path ending at b ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            return Engine.Live<GameObject>().FirstOrDefault(g => g.activeInHierarchy && PathMatches(g.transform, parts));
        }
        static bool PathMatches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (i == 0 && parts[0] == "") return t == null;
                if (t == null || t.name != parts[i]) return false;
                t = t.parent;
            }
            return true;
        }
    }
}
