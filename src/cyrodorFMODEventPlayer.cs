/*
 * Starts the event of the FMOD_StudioEventEmitter on the same object, which must be present, and
 * feeds up to three named event parameters from public float fields. Start loads the event at once
 * only when the emitter starts on awake; otherwise Update calls InitializeEvent each frame until
 * the emitter reports loaded, warning on every failure. After that, each parameter found by name
 * receives its field's value every frame, so other scripts steer the sound by writing the fields.
 */
using UnityEngine;

public class cyrodorFMODEventPlayer : MonoBehaviour {

    public bool HasInitializedEvent { get; private set; }

    FMOD.Studio.ParameterInstance FMOD_First_Time_Event_Param;
    FMOD.Studio.ParameterInstance FMOD_Second_Time_Event_Param;
    FMOD.Studio.ParameterInstance FMOD_Third_Time_Event_Param;

    public string _FirstVariableName = string.Empty;
    public string _SecondVariableName = string.Empty;
    public string _ThirdVariableName = string.Empty;

    public float _FirstVariableValue;
    public float _SecondVariableValue;
    public float _ThirdVariableValue;

    FMOD_StudioEventEmitter _Emitter;

    void Start() {
        HasInitializedEvent = false;
        _Emitter = GetComponent<FMOD_StudioEventEmitter>();
        if (_Emitter.startEventOnAwake) {
            InitializeEvent();
        }

    }

    void Update() {

        if (!_Emitter.IsLoaded()) {
            if (!InitializeEvent()) {
                cyrodorDebug.Warning("Event player cannot load resource from " + this.gameObject.name + ", this maybe BAD if recurring");
                return;
            }
        }

        if (FMOD_First_Time_Event_Param != null) {
            FMOD_First_Time_Event_Param.setValue(_FirstVariableValue);
        }

        if (FMOD_Second_Time_Event_Param != null) {
            FMOD_Second_Time_Event_Param.setValue(_SecondVariableValue);
        }

        if (FMOD_Third_Time_Event_Param != null) {
            FMOD_Third_Time_Event_Param.setValue(_ThirdVariableValue);
        }
    }

    /// <summary>
    /// Returns false before any parameter lookup while the emitter is not loaded; an empty name
    /// leaves that parameter null, and Update skips null parameters.
    /// </summary>
    public bool InitializeEvent() {
        _Emitter.StartEvent();
        if (!_Emitter.IsLoaded()) {
            return false;
        }

        if (_FirstVariableName.Length > 0) {
            FMOD_First_Time_Event_Param = _Emitter.getParameter(_FirstVariableName);
        }

        // HasInitializedEvent turns true only when the first parameter was found; the second and
        // third do not affect it.
        if (FMOD_First_Time_Event_Param != null) {
            HasInitializedEvent = true;
        }

        if (_SecondVariableName.Length > 0) {
            FMOD_Second_Time_Event_Param = _Emitter.getParameter(_SecondVariableName);
        }

        if (_ThirdVariableName.Length > 0) {
            FMOD_Third_Time_Event_Param = _Emitter.getParameter(_ThirdVariableName);
        }
        return true;
    }
}
