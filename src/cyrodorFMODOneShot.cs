/*
 * Plays a one-shot sound on request and ignores further requests until the sound's length has
 * passed. Start runs a coroutine that retries each frame until an event instance can be fetched,
 * then reads the event length in milliseconds and keeps it in seconds.
 */
using UnityEngine;
using System.Collections;

public class cyrodorFMODOneShot : MonoBehaviour {

    [HideInInspector]
    protected FMOD.Studio.EventInstance _EventInstance;
    protected Transform _Transform;
    public FMODAsset _OneShotSound;

    private float _fLength;
    private bool _bIsPlaying;

    void Start() {
        _Transform = transform;
        StartCoroutine(__InitParams());
    }

    public void cyrodor_PlayOneShotAudio() {
        // Requests made while _bIsPlaying is set are dropped, not queued; __PlayOneShot clears the
        // flag after the wait.
        if (!_bIsPlaying) {
            _bIsPlaying = true;
            StartCoroutine(__PlayOneShot());
        }
    }

    IEnumerator __PlayOneShot() {
        FMOD_StudioSystem.instance.PlayOneShot(_OneShotSound, _Transform.position);
        yield return new WaitForSeconds(_fLength);
        _bIsPlaying = false;
    }

    IEnumerator __InitParams() {
        while (true) {
            _EventInstance = FMOD_StudioSystem.instance.GetEvent(_OneShotSound);

            if (_EventInstance != null) {
                int nLength;
                FMOD.Studio.EventDescription eventDesc;
                _EventInstance.getDescription(out eventDesc);
                eventDesc.getLength(out nLength);
                // Example: 2500 ms becomes 2.5 s; before this runs, _fLength is still 0.
                _fLength = (float)nLength / 1000;
                yield break;
            } else {
                yield return new WaitForEndOfFrame();
            }
        }
    }

}
