// Stands in for the FMOD Studio sound engine and its Unity integration (FMOD_StudioSystem,
// FMOD_StudioEventEmitter, FMODAsset). Nothing is heard: one-shots, started and stopped events
// and parameter values are kept so that a test can read them.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public class EventDescription
    {
        public FMODAsset asset;
        public void getLength(out int length) { length = asset.length; }
    }

    public class ParameterInstance
    {
        public string name;
        public float value;
        public void setValue(float v) { value = v; }
    }

    public class EventInstance
    {
        public FMODAsset asset;
        public bool IsPlaying;
        public int StartCount;   // times the event was started
        public readonly Dictionary<string, ParameterInstance> Parameters = new Dictionary<string, ParameterInstance>();

        public void getDescription(out EventDescription description) { description = new EventDescription { asset = asset }; }
    }
}

// An event in the sound bank: its path, id, and its length in milliseconds (settable).
public class FMODAsset : Object
{
    public string path;
    public string id;
    public int length = 1000;
}

public class FMOD_StudioSystem : MonoBehaviour
{
    public struct OneShot { public FMODAsset asset; public Vector3 position; public float time; }

    public readonly List<OneShot> OneShots = new List<OneShot>();
    public readonly List<FMOD.Studio.EventInstance> Events = new List<FMOD.Studio.EventInstance>();

    static FMOD_StudioSystem _instance;

    // Made on a new "FMOD_StudioSystem" object, kept across scene loads, when none exists.
    public static FMOD_StudioSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FMOD_StudioSystem>();
                if (_instance == null)
                {
                    _instance = new GameObject("FMOD_StudioSystem").AddComponent<FMOD_StudioSystem>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    public void PlayOneShot(FMODAsset asset, Vector3 position)
    {
        if (asset == null) { Debug.LogWarning("FMOD: PlayOneShot without an asset"); return; }
        OneShots.Add(new OneShot { asset = asset, position = position, time = Time.time });
    }

    // A new instance of the asset's event (not started), or null without an asset.
    public FMOD.Studio.EventInstance GetEvent(FMODAsset asset)
    {
        if (asset == null) return null;
        var e = new FMOD.Studio.EventInstance { asset = asset };
        Events.Add(e);
        return e;
    }
}

public class FMOD_StudioEventEmitter : MonoBehaviour
{
    public FMODAsset asset;
    public bool startEventOnAwake = true;
    public FMOD.Studio.EventInstance evt;   // null until loaded by StartEvent

    void Start()
    {
        if (startEventOnAwake) StartEvent();
    }

    void OnDestroy()
    {
        if (evt != null) evt.IsPlaying = false;
    }

    public bool IsLoaded() { return evt != null; }

    // Loads the event if needed and (re)starts it.
    public void StartEvent()
    {
        if (evt == null) evt = FMOD_StudioSystem.instance.GetEvent(asset);
        if (evt == null) return;
        evt.IsPlaying = true;
        evt.StartCount++;
    }

    // Any parameter name is known to the stand-in's events; null before the event is loaded.
    public FMOD.Studio.ParameterInstance getParameter(string name)
    {
        if (evt == null) return null;
        FMOD.Studio.ParameterInstance p;
        if (!evt.Parameters.TryGetValue(name, out p)) evt.Parameters[name] = p = new FMOD.Studio.ParameterInstance { name = name };
        return p;
    }
}
