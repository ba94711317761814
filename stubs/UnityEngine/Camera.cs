// Stand-in for Unity's Camera: screen/viewport/world conversions for orthographic and perspective
// cameras from the camera transform (looking along its forward, +z by default). The viewport is the
// whole screen (Screen.width x Screen.height pixels, origin bottom-left). Nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged "MainCamera", or null (Unity's rule).
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half the view height at the given depth in front of the camera.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        // Viewport (0..1, 0..1, depth along forward) <-> world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        // From the near plane: through the point (perspective) or along forward (orthographic).
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}
