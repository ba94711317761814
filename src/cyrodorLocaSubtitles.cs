/*
 * Shows a per-language subtitle string in the Text component on the same object, or hides that
 * Text when subtitles are off. The choice is redone in Start and in every Update, so settings
 * changes show on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class cyrodorLocaSubtitles : MonoBehaviour {

    private Text _SubtitleUI;
    public bool _OverrideGameSettings;

    [HideInInspector]
    public string[] _Subtitles = new string[mtaLocalization.NumberOfLanguages];



    void Awake() {
        _SubtitleUI = GetComponent<Text>();
    }

    void Start() {
        ForceLanguage();
    }

    void Update() {
        ForceLanguage();
    }

    void ForceLanguage() {
        if (mtaSingleton<mtaLocalization>.Instance.WithSubtitles || _OverrideGameSettings) {
            int idX = (int)mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage;
            // With _OverrideGameSettings the text shows even when subtitles are off, and the
            // language comes from the system language: French gives index 1, anything else index
            // 0.
            if (_OverrideGameSettings) {
                idX = GetLanguageIndex();
            }
            _SubtitleUI.text = _Subtitles[idX];
            _SubtitleUI.enabled = true;
        } else {
            _SubtitleUI.enabled = false;
        }
    }

    int GetLanguageIndex() {
        int langIndex = 0;
        switch (Application.systemLanguage) {
            case SystemLanguage.French:
                langIndex = 1;
                break;

            case SystemLanguage.English:
            default:
                langIndex = 0;
                break;
        }
        return langIndex;
    }
}
