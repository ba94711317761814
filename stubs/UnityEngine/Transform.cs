// Stand-in for UnityEngine.Transform (local/world TRS, hierarchy, Find by name/path) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Quaternion localRotation { get; set; }
        public Vector3 eulerAngles { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Vector3 localEulerAngles { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Vector3 localScale { get; set; }
        public Vector3 lossyScale { get { throw new NotImplementedException(); } }
        public Vector3 right { get { throw new NotImplementedException(); } }
        public Vector3 up { get { throw new NotImplementedException(); } }
        public Vector3 forward { get { throw new NotImplementedException(); } }
        public Transform parent { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Transform root { get { throw new NotImplementedException(); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }
        public int childCount { get { throw new NotImplementedException(); } }
        public Transform GetChild(int index) { throw new NotImplementedException(); }
        public Transform Find(string name) { throw new NotImplementedException(); }
        public Transform FindChild(string name) { return Find(name); }
        public void DetachChildren() { throw new NotImplementedException(); }
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { throw new NotImplementedException(); }
        public void Rotate(Vector3 eulerAngles) { throw new NotImplementedException(); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { throw new NotImplementedException(); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { throw new NotImplementedException(); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { throw new NotImplementedException(); }
        public Vector3 TransformPoint(Vector3 position) { throw new NotImplementedException(); }
        public Vector3 InverseTransformPoint(Vector3 position) { throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }

    public sealed class RectTransform : Transform { }
}
