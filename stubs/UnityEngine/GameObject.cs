// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public GameObject() { throw new NotImplementedException(); }
        public GameObject(string name) { throw new NotImplementedException(); }
        public GameObject(string name, params Type[] components) { throw new NotImplementedException(); }
        public string tag { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int layer { get; set; }
        public Transform transform { get { throw new NotImplementedException(); } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public bool activeSelf { get { throw new NotImplementedException(); } }
        public bool activeInHierarchy { get { throw new NotImplementedException(); } }
        public void SetActive(bool value) { throw new NotImplementedException(); }
        public bool CompareTag(string tag) { throw new NotImplementedException(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { throw new NotImplementedException(); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { throw new NotImplementedException(); }
        public Component GetComponent(string type) { throw new NotImplementedException(); }
        public T[] GetComponents<T>() { throw new NotImplementedException(); }
        public Component[] GetComponents(Type type) { throw new NotImplementedException(); }
        public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
        public Component GetComponentInChildren(Type type) { throw new NotImplementedException(); }
        public T GetComponentInParent<T>() { throw new NotImplementedException(); }
        public Component GetComponentInParent(Type type) { throw new NotImplementedException(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { throw new NotImplementedException(); }
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { throw new NotImplementedException(); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { throw new NotImplementedException(); }
        public static GameObject Find(string name) { throw new NotImplementedException(); }
        public static GameObject FindWithTag(string tag) { throw new NotImplementedException(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }
}
