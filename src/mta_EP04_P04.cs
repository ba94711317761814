/*
 * Lets the user turn a cube by dragging once they have touched it. mta_ET_OnTouchCube opts in only
 * while the plan timer is in its next state. After that, mta_ET_OnTurnCube accumulates horizontal
 * drag into _fTurn, and Update maps it onto normalized playback of the turn state until a full
 * turn completes the interaction.
 */
using UnityEngine;

public class mta_EP04_P04 : mtaVC_Interaction {
    public Transform _Cube;

    public string _CubeTurnStateName;
    int _CubeTurnStateHash;
    bool _bHasInteracted;
    bool _bOptedToTurn;

    private float _fTurn;
    private float _fCubeTurnProgression;

    public override void Awake() {
        base.Awake();
        _CubeTurnStateHash = Animator.StringToHash("Base Layer." + _CubeTurnStateName);
    }

    public override bool IsMyTurn() {
        if (_PlanTimer.MainAnimator.GetCurrentAnimatorStateInfo(0).nameHash == _CubeTurnStateHash)
            return true;

        return base.IsMyTurn();
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (!_PlanTimer.IsCurrentStateInteractive()) return;
        if (!_bOptedToTurn) return;

        if (_PlanTimer.GetCurrentStateHash() == _CubeTurnStateHash) {
            // Past 359 the turn is complete. Otherwise, for example, _fTurn = 180 plays the state
            // at 0.5, and negative values clamp to 0.
            if (_fTurn > 359f) {
                IsInteractionComplete = true;
                _bHasInteracted = true;
            }
            else {
                _fCubeTurnProgression = Mathf.Clamp(_fTurn, 0f, 359f) / 360f;
                _PlanTimer.MainAnimator.Play(_CubeTurnStateHash, 0, _fCubeTurnProgression);
            }
        }
    }

    public override bool HasInteracted() {
        // Opting in alone already counts as interacted.
        return _bHasInteracted | _bOptedToTurn;
    }

    #region ET
    public void mta_ET_OnTurnCube(Vector2 vRot) {
        if (!_bOptedToTurn) return;

        // A quarter of the horizontal delta, with the sign flipped: a drag of x = -40 adds 10.
        _fTurn += -(vRot.x / 4f);
    }

    public void mta_ET_OnTouchCube() {
        if (!_PlanTimer.IsCurrentStateNext()) return;

        if (!_bOptedToTurn) {
            _bOptedToTurn = true;

            _PlanTimer.MainAnimator.SetBool(Animator.StringToHash("ON_TOUCH"), true);
        }
    }
    #endregion

    public override float InteractionProgression() {
        return _fCubeTurnProgression;
    }
}
