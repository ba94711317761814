/*
 * Runs a rubbing step: while the finger is down, a checker box follows it at a fixed depth, and
 * each active child of _MasterProbe inside the box is switched off and counted. Reaching
 * _MinimumToPass starts the scene ending and stops further work in Update. The rub sound's first
 * parameter is 1 while the finger is down and 0 otherwise, and the first touch marks the
 * interaction after one second.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP23_P05 : mtaVC_Interaction {

    public string _SecondaryState;
    public float _WaitForExit;
    public float _MinimumToPass = 8;

    private int _SecondaryStateHash;
    public Transform _MasterProbe;
    public Transform _ProbeChecker;
    public mtaTexturePaint _TexPaint;
    private cyrodorFMODEventPlayer _RubSoundEvent;

    private BoxCollider _ProbeCheckerCollider;
    private float _fZDistToCam;
    private float _fProgression;
    private bool _bHasInteracetd;

    void Update() {
        if (!IsMyTurn()) { return; }
        if (_fProgression >= _MinimumToPass) { return; }

        _RubSoundEvent._FirstVariableValue = 0;

        if (mtaHelpers.IsFingerDown()) {

            _RubSoundEvent._FirstVariableValue = 1;

            if (!_bHasInteracetd) { StartCoroutine(__LateNext()); }
            Vector3 fingerPos = mtaHelpers.FingerPosition();
            Vector3 worldPos = _PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, _fZDistToCam));
            _ProbeChecker.position = worldPos;

            for (int idY = 0; idY < _MasterProbe.childCount; idY++) {
                // Switching a counted probe off keeps it from being counted again on later frames.
                if (_MasterProbe.GetChild(idY).gameObject.activeSelf) {
                    if (_ProbeCheckerCollider.bounds.Contains(_MasterProbe.GetChild(idY).transform.position)) {
                        ++_fProgression;
                        _MasterProbe.GetChild(idY).gameObject.SetActive(false);
                    }
                }
            }

            // Example: with the default of 8, the eighth probe starts __EndScene, and the early
            // return above stops later frames.
            if (_fProgression >= _MinimumToPass) {
                StartCoroutine(__EndScene(_WaitForExit));
            }
        }
    }

    private IEnumerator __LateNext() {
        yield return new WaitForSeconds(1.0f);
        _bHasInteracetd = true;
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
    }

    public override void Awake() {
        base.Awake();
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
    }

    void Start() {
        // The depth is fixed once from the checker's starting z, so the checker keeps that
        // distance from the camera while it follows the finger.
        _fZDistToCam = Mathf.Abs(_ProbeChecker.position.z - _PlanTimer.SceneCamera.transform.position.z);
        _ProbeCheckerCollider = _ProbeChecker.GetComponent<BoxCollider>();
        _RubSoundEvent = GetComponent<cyrodorFMODEventPlayer>();
    }

    public override bool HasInteracted() {
        return _bHasInteracetd;
    }

    public override float InteractionProgression() {
        // Example: 4 probes out of 8 give 0.5.
        return _fProgression / _MinimumToPass;
    }

    public override bool IsMyTurn() {
        return (mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn());
    }
}
