/*
 * Ties a texture-painting interaction to a worm animation. The first touch on _TexPaint sets
 * ON_INT and OUT. During the object's turn, Update checks waypoints in list order, hiding each one
 * once its spot is cleared and raising _fProgressionDelta; after all are hidden it sets EXIT and
 * starts __EndScene. Meanwhile, the worm animation is eased toward that progression while it is in
 * the configured state.
 */
using UnityEngine;
using System.Collections.Generic;

public class mta_EP04_P05 : mtaVC_Interaction {
    public string _SecondaryState;
    int _SecondaryStateHash;

    public Animator _WormAnimator;
    public string _WormFddState;
    int _WormFddStateHash;

    public mtaTexturePaint _TexPaint;
    public List<Transform> _WayPoints;

    float _WormSpeed = 1f;
    float _fProgressionDelta;
    float _fWormAnimDelta;

    bool _bHasInteracted;
    bool _bInteractionEnded;
    MeshRenderer mr;

    public override void Awake() {
        base.Awake();
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
        _WormFddStateHash = Animator.StringToHash("Base Layer." + _WormFddState);
    }

    // Update is called once per frame
    void Update() {

        // Runs before the turn check, so a touch counts even outside this object's turn.
        if (_TexPaint.IsTouched() && !_bHasInteracted) {
            _PlanTimer.MainAnimator.SetBool("ON_INT", true);

            _WormAnimator.SetBool("OUT", true);

            _bHasInteracted = true;
        }

        if (!IsMyTurn()) return;

        if (!_bInteractionEnded) {
            // Only the first still-active waypoint is tested each frame, so waypoints clear in
            // order. For example, with 4 waypoints, clearing the second sets progression to 0.5.
            for (int i = 0; i < _WayPoints.Count; ++i) {
                Transform tr = _WayPoints[i];
                if (tr.gameObject.activeSelf) {
                    if (_TexPaint.IsCleared(tr.transform)) {
                        tr.gameObject.SetActive(false);

                        _fProgressionDelta = ((float)(i + 1) / (float)_WayPoints.Count);
                    }

                    break;
                }
                else if (i == (_WayPoints.Count - 1)) {
                    _bInteractionEnded = true;
                    StartCoroutine(__EndScene(2f));

                    _WormAnimator.SetBool("EXIT", true);

                    break;
                }
            }
        }

        if (_bInteractionEnded) return;

        if (mtaHelpers.IsAnimatorStateAt(_WormAnimator, _WormFddStateHash)) {
            // Eases the shown progress toward the target at rate deltaTime * _WormSpeed, so
            // playback catches up over several frames instead of jumping.
            _fWormAnimDelta = Mathf.Lerp(_fWormAnimDelta, _fProgressionDelta, Time.deltaTime * _WormSpeed);
            mtaHelpers.PlayCurrAnimInState(_WormAnimator, Mathf.Clamp01(_fWormAnimDelta));
        }
    }

    public override bool HasInteracted() {
        return _bHasInteracted;
    }

    public override float InteractionProgression() {
        return _fProgressionDelta;
    }

    public override bool IsMyTurn() {
        return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash);
    }
}
