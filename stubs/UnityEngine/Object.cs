// Stand-in for UnityEngine.Object: name, instance id, Unity's "destroyed equals null" rule,
// Destroy, Instantiate (deep copy of the object tree), FindObject(s)OfType, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int GetInstanceID() { throw new NotImplementedException(); }
        public override string ToString() { return name; }
        public static implicit operator bool(Object o) { throw new NotImplementedException(); }
        public static bool operator ==(Object a, Object b) { throw new NotImplementedException(); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return this == (o as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
        public static void DestroyImmediate(Object obj) { throw new NotImplementedException(); }
        public static Object Instantiate(Object original) { throw new NotImplementedException(); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
        public static Object FindObjectOfType(Type type) { throw new NotImplementedException(); }
        public static T FindObjectOfType<T>() where T : Object { throw new NotImplementedException(); }
        public static Object[] FindObjectsOfType(Type type) { throw new NotImplementedException(); }
        public static T[] FindObjectsOfType<T>() where T : Object { throw new NotImplementedException(); }
        public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
    }
}
