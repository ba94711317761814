// Not part of Unity: the host's handle on the stand-in engine (what Unity's own player does):
// scenes, prefabs, resources, stepping frames, input, animator transitions, settings, and a reset
// to an empty world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class UnityHost
    {
        public static event Action OnReset;
        public static readonly List<string> Log = new List<string>();   // "Log: ...", "Warning: ...", "Error: ...", "Exception: ..."
        public static float FrameTime { get; set; } = 1f / 60f;

        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            Log.Clear();
            FrameTime = 1f / 60f;
            Screen.width = 1024; Screen.height = 768; Screen.dpi = 132f;
            Application.language = SystemLanguage.English;
            Application.persistent = Application.streaming = null;
            Application.runInBackground = false;
            Random.seed = 0;
            PlayerPrefs.Load();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
        public static void Build(Action build) { Engine.Deferred(build); }
        public static GameObject Prefab(Func<GameObject> build)
        {
            Engine.assetMode++;
            try { return build(); } finally { Engine.assetMode--; }
        }
        public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }
        public static void LoadScene(string name) { Application.LoadLevel(name); }

        public static int Running(MonoBehaviour m) { return Engine.coroutines.FindAll(c => c.owner == m && !c.done).Count; }   // its coroutines
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(FrameTime); }
        public static void StepSeconds(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

        public static void TouchDown(Vector2 screenPos) { Input.raw = null; Input.fingerDown = Input.fingerBegan = true; Input.fingerPos = screenPos; }
        public static void TouchMove(Vector2 screenPos) { Input.fingerPos = screenPos; }
        public static void TouchUp() { Input.fingerDown = false; }
        public static void Tap(Vector2 screenPos) { TouchDown(screenPos); Step(); TouchUp(); Step(); }
        public static void SetTouches(params Touch[] touches) { Input.raw = touches.Length > 0 ? touches : null; }
        public static void SetMouse(Vector3 position, bool button0) { Input.mouseRawPos = position; Input.mouseRaw = button0; }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.keysRaw.Add(key); else Input.keysRaw.Remove(key); }
        public static void SetGyro(Vector3 rotationRate) { Input.gyro.enabled = true; Input.gyro.rotationRate = rotationRate; }
        public static void SetAcceleration(Vector3 acceleration) { Input.accel = acceleration; }

        public static void PlayTransition(Animator animator, string stateName, float duration) { animator.Transition(stateName, duration); }

        public static void SetLanguage(SystemLanguage language) { Application.language = language; }
        public static void SetDataPaths(string persistent, string streaming)
        {
            Application.persistent = persistent; Application.streaming = streaming;
            PlayerPrefs.Load();
        }
        public static void SetScreen(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
    }
}
