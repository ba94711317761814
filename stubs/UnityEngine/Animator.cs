// Stand-in for Unity's Animator without controller assets: parameters by name or hash, the current
// state set by Play, its normalized time advancing with time x speed (every state lasts 1 s).
// Nothing changes state on its own but a transition that the host plays (UnityHost.PlayTransition);
// triggers stay set until reset.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash, float time) { nameHash = hash; normalizedTime = time; }
        public int nameHash { get; }
        public float normalizedTime { get; }
        public float length => 1f;
    }

    public class Animator : Behaviour
    {
        internal const string BaseLayer = "Base Layer.";
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        int stateHash, nextHash;
        float stateTime, transitionLeft;

        readonly Dictionary<int, object> Params = new Dictionary<int, object>();

        // CRC-32 (IEEE) of the UTF-8 bytes, as a signed int.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        T Get<T>(int id) => Params.TryGetValue(id, out object v) && v is T t ? t : default;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetBool(string name, bool value) => Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => Params[id] = value;
        public void SetFloat(string name, float value) => Params[StringToHash(name)] = value;
        public void SetInteger(string name, int value) => Params[StringToHash(name)] = value;
        public void SetTrigger(string name) => Params[StringToHash(name)] = true;
        public void ResetTrigger(string name) => Params[StringToHash(name)] = false;

        // A plain state name is taken in the base layer; a name holding '.' is a full path.
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StateHash(stateName), layer, normalizedTime);
        static int StateHash(string stateName) => StringToHash(stateName.Contains('.') ? stateName : BaseLayer + stateName);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        // normalizedTime -infinity: a new state starts at 0, the same state keeps its time.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime)) { if (stateNameHash != stateHash) stateTime = 0f; }
            else stateTime = normalizedTime;
            stateHash = stateNameHash;
            transitionLeft = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateHash, stateTime);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => IsInTransition(layerIndex) ? new AnimatorStateInfo(nextHash, 0f) : default;
        public bool IsInTransition(int layerIndex) => transitionLeft > 0f;

        // The controller's part: a transition to the state over the given time, which then is
        // current from time 0.
        internal void Transition(string stateName, float duration)
        {
            nextHash = StateHash(stateName);
            transitionLeft = duration;
        }

        internal void Advance(float dt)
        {
            stateTime += dt * speed;
            if (transitionLeft <= 0f) return;
            transitionLeft -= dt * speed;
            if (transitionLeft <= 0f) { stateHash = nextHash; stateTime = 0f; }
        }
    }
}
