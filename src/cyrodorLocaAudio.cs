/*
 * Plays the voice clip for the current voice language once each time _Play rises above 0.5, but
 * only while voice is enabled in the localization settings.
 */
using UnityEngine;

public class cyrodorLocaAudio : MonoBehaviour {

    [HideInInspector]
    public FMODAsset[] _VoixAudio = new FMODAsset[mtaLocalization.NumberOfLanguages];

    public float _Play;

    private bool _bHasPlayed;
    private Transform _Transform;

    void Start() {
        _Transform = transform;
    }

    void Update() {
        if (mtaSingleton<mtaLocalization>.Instance.WithVoice) {

            if (_Play > 0.5f) {
                if (!_bHasPlayed) {
                    // The voice language's numeric value indexes _VoixAudio directly, so the
                    // entries must follow that numbering.
                    int idX = (int)mtaSingleton<mtaLocalization>.Instance.VoiceLanguage;
                    FMOD_StudioSystem.instance.PlayOneShot(_VoixAudio[idX], _Transform.position);
                    _bHasPlayed = true;
                }
            } else {
                _bHasPlayed = false;
            }
        }
    }
}
