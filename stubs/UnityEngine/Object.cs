// Stand-in for UnityEngine.Object: name, instance id, Unity's "destroyed equals null" rule,
// Destroy, Instantiate (deep copy of the object tree), FindObject(s)OfType, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string _name = "";
        internal bool destroyed, isAsset, dying;

        public Object() { isAsset = Engine.assetMode > 0; Engine.all.Add(this); }

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value ?? ""; }
        }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && !Alive(this); }
        public override int GetHashCode() { return id; }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // Destroyed at the end of the frame in which the delay is over.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) Engine.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + Math.Max(0f, t)));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        // Live scene objects only: no assets, nothing on inactive GameObjects.
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.all.Where(o => !o.destroyed && !o.isAsset && type.IsInstanceOfType(o)
                && (o is GameObject g ? g.activeInHierarchy : o is Component c ? c.gameObject.activeInHierarchy : false)).ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            Engine.Deferred(() =>
            {
                root = CloneTree(srcGo.transform, null, map);
                root.name = srcGo.name + "(Clone)";
                root.transform.localPosition = position ?? srcGo.transform.position;
                root.transform.localRotation = rotation ?? srcGo.transform.rotation;
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            });
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.gameObject.name, src.GetType());
            map[src.gameObject] = go;
            go.tag = src.gameObject.tag;
            go.layer = src.gameObject.layer;
            go.activeSelfField = src.gameObject.activeSelf;
            Transform t = go.transform;
            map[src] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            foreach (Component c in src.gameObject.components.ToArray())
                if (!(c is Transform)) map[c] = go.AttachNew(c.GetType());
            foreach (Transform child in src.children.ToArray()) CloneTree(child, t, map);
            return go;
        }

        // What Unity serializes: public or [SerializeField] fields of the game's classes; every field of
        // the engine's own components. References into the copied tree point at the copies.
        static readonly object Skip = new object();
        internal static bool Serialized(FieldInfo f) { return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)); }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    object v = CopyValue(f.GetValue(src), map, engine, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            // A null stays null here, while Unity's serializer gives the copy a new instance for a
            // null field whose type is a plain [Serializable] class.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, engine, depth); r.SetValue(e == Skip ? null : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = CopyValue(e, map, engine, depth); l.Add(c == Skip ? null : c); }
                return l;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && depth < 8)
            {
                object r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
            return engine ? v : Skip;
        }

        // Textures, materials and other assets: a field-by-field copy with its own arrays and lists.
        static Object CloneAsset(Object original)
        {
            // Every field is copied here, serialized or not, while Unity's Instantiate of a script
            // asset copies only the fields it serializes.
            var o = (Object)original.MemberwiseClone();
            o.id = ++nextId; o.destroyed = false; o.isAsset = Engine.assetMode > 0; o._name = original._name + "(Clone)";
            Engine.all.Add(o);
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(o) is Array a) f.SetValue(o, a.Clone());
                    else if (f.GetValue(o) is IList l && f.FieldType.IsGenericType) f.SetValue(o, Activator.CreateInstance(l.GetType(), l));
            return o;
        }
    }
}
