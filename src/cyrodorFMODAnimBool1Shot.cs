/*
 * Plays a one-shot sound at the object's position once each time _Play turns from false to true.
 * Playback waits until a coroutine, retrying every frame, has fetched an event instance for the
 * sound.
 */
using UnityEngine;
using System.Collections;

public class cyrodorFMODAnimBool1Shot : MonoBehaviour {

    [HideInInspector]
    public FMOD.Studio.EventInstance _EventInstance;

    public FMODAsset _OneShotAudio;
    public bool _Play;

    private bool _bHasPlayed;
    private Transform _Transform;

    void Start() {
        _Transform = transform;
        StartCoroutine(__InitParams());
    }

    void Update() {
        if (_EventInstance == null) { return; }
        if (_Play) {
            // _bHasPlayed is cleared only while _Play is false, so keeping _Play true plays the
            // sound just once.
            if (!_bHasPlayed) {
                FMOD_StudioSystem.instance.PlayOneShot(_OneShotAudio, _Transform.position);
                _bHasPlayed = true;
            }
        } else {
            _bHasPlayed = false;
        }
    }

    IEnumerator __InitParams() {
        while (true) {
            _EventInstance = FMOD_StudioSystem.instance.GetEvent(_OneShotAudio);

            if (_EventInstance != null) {
                yield break;
            } else {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
