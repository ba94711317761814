/*
 * Plays a one-shot sound at the object's position once each time the float _Play rises above 0.5,
 * and rearms when it drops to 0.5 or below.
 */
using UnityEngine;

public class cyrodorFMODAnimCurve1Shot : MonoBehaviour {

    public FMODAsset _OneShotAudio;
    public float _Play;

    private bool _bHasPlayed;
    private Transform _Transform;

    void Start() {
        _Transform = transform;
    }

    void Update() {
        if (_Play > 0.5f) {
            if (!_bHasPlayed) {
                FMOD_StudioSystem.instance.PlayOneShot(_OneShotAudio, _Transform.position);
                _bHasPlayed = true;
            }
        } else {
            _bHasPlayed = false;
        }
    }
}
