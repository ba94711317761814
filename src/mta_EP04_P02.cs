/*
 * Drives a drag interaction on _CloudAnimator and advances _RocheAnimator as cycles finish. Once
 * IsMyTurn is true, Update enables the cloud. Each frame after that, it either forwards the plan
 * timer's ON_NEXT flag to bypass dragging or runs UpdateInteractive, which feeds _fCloudSpeed into
 * the cloud animator's speed. Drag events set _fCloudSpeed while the cloud is in
 * NUAGE_DRAG_S2_LINEAR, and FadeSpeed eases it toward 1 or 0; every start is gated by
 * _bRunningCoroutine, so only one fade runs at a time. UpdateTurnableState watches the cloud
 * states to mark interaction, begin a new cycle, advance _RocheAnimator and finally set
 * IsInteractionComplete.
 */
using UnityEngine;
using System.Collections;

public class mta_EP04_P02 : mtaVC_Interaction {
    private bool _bHasInteracted;

    public string _CloudSwipeStateName;
    private int _CloudSwipeStateNameHash;
    public Animator _RocheAnimator;
    public Animator _CloudAnimator;

    bool _bHasTouchedTheCloud;
    float _fCloudSpeed;
    bool _bRunningCoroutine;
    bool _bTurnableState;
    bool _bIsNonInteractive;

    bool _bReadyToInteract;

    public string NuageSwipeState;
    float _fProgression;
    bool _bNewCycle;

    public override void Awake() {
        base.Awake();
        // State hashes are full paths, so the name is prefixed with the base layer before hashing.
        _CloudSwipeStateNameHash = Animator.StringToHash("Base Layer." + _CloudSwipeStateName);
    }

    public override bool IsMyTurn() {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _CloudSwipeStateNameHash) || base.IsMyTurn();
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (IsMyTurn()) {
            // Latches: nothing clears _bReadyToInteract, so it stays true after IsMyTurn turns
            // false.
            _bReadyToInteract = true;

            _CloudAnimator.SetBool("ON_APPEAR_CLOUD", true);
        }

        // Runs after the turn check, so on a frame where both hold, ON_APPEAR_CLOUD ends false.
        if (IsInteractionComplete) {
            _CloudAnimator.SetBool("ON_APPEAR_CLOUD", false);
        }

        if (!_bReadyToInteract) return;

        // Latched: once TR_ON_NEXT reads true, later reads are skipped and the object stays
        // non-interactive.
        if (!_bIsNonInteractive)
            _bIsNonInteractive = _PlanTimer.MainAnimator.GetBool(cyrodorC_PlanTimer.TR_ON_NEXT);

        // Drag input is bypassed here, but UpdateTurnableState still runs, so _RocheAnimator can
        // advance and the interaction can still complete.
        if (_bIsNonInteractive) {
            _PlanTimer.MainAnimator.SetBool(Animator.StringToHash("ON_NEXT"), _bIsNonInteractive);
            _CloudAnimator.SetBool(Animator.StringToHash("ON_DRAG_CLOUD"), _bIsNonInteractive);

            UpdateTurnableState();
            return;
        }

        UpdateInteractive();
    }

    void UpdateInteractive() {
        AnimatorStateInfo cloudAnimState = _CloudAnimator.GetCurrentAnimatorStateInfo(0);

        UpdateTurnableState();

        if (_bTurnableState) {
            // Below 70% of the state, the drag-driven speed is applied directly; past it, a fade
            // toward 1 starts so the clip plays out without further dragging.
            if (cloudAnimState.normalizedTime < 0.7f)
                _CloudAnimator.speed = _fCloudSpeed;
            else {
                if (!_bRunningCoroutine) StartCoroutine(FadeSpeed(1f));
                _CloudAnimator.speed = _fCloudSpeed;
            }

            UpdateProgression();
        }
        else {
            // Outside the draggable state, a slowed speed is eased back to 1.
            if (_CloudAnimator.speed < .99f && !_bRunningCoroutine)
                StartCoroutine(FadeSpeed(1f));

            _CloudAnimator.speed = _fCloudSpeed;
        }
    }

    void UpdateProgression() {
        AnimatorStateInfo animstate = _CloudAnimator.GetCurrentAnimatorStateInfo(0);

        // Progression runs from 0 to 2: the swipe state's normalized time, plus 1 once ON_NEXT_1
        // is set. For example, 0.4 with ON_NEXT_1 gives 1.4, which InteractionProgression halves
        // to 0.7.
        if (animstate.nameHash == mtaHelpers.BaseLayerHash(NuageSwipeState)) {
            if (_RocheAnimator.GetBool("ON_NEXT_1"))
                _fProgression = 1f + animstate.normalizedTime;
            else
                _fProgression = animstate.normalizedTime;
        }
    }

    public override bool HasInteracted() {
        return _bHasInteracted;
    }

    #region ET
    public void mta_ET_OnDragCloud(Vector2 vDrag) {
        // The divisor scales against an 800-pixel width: at 1600 it is 24, so a drag of x = -12
        // gives speed 0.5.
        float ratio = 12f * ((float)Screen.width / 800f);

        if (_bHasTouchedTheCloud) {
            if (_CloudAnimator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "NUAGE_DRAG_S2_LINEAR")) {
                _fCloudSpeed = vDrag.x / -ratio;

                _bTurnableState = true;
            }

            // Clamped to 0..1, so drags with positive x give speed 0.
            _fCloudSpeed = Mathf.Clamp01(_fCloudSpeed);
        }
    }

    public void mta_ET_OnTouchCloud() {
        // Only the first touch of a cycle sets the flags; UpdateTurnableState clears
        // _bHasTouchedTheCloud at NUAGE_VISIBLE_S1 or NUAGE_DRAG_S3_LINEAR.
        if (_bHasTouchedTheCloud)
            return;

        _bHasTouchedTheCloud = true;

        _CloudAnimator.SetBool(Animator.StringToHash("ON_DRAG_CLOUD"), true);
        _PlanTimer.MainAnimator.SetBool(Animator.StringToHash("ON_TOUCH"), true);
    }

    public void mta_ET_OnTouchCloudUp() {
        // Releasing eases the speed toward 0, unless a fade is already running.
        if (_bRunningCoroutine) return;

        StartCoroutine(FadeSpeed(0f));
    }
    #endregion

    void UpdateTurnableState() {
        _bTurnableState = false;

        AnimatorStateInfo animstate = _CloudAnimator.GetCurrentAnimatorStateInfo(0);

        if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "NUAGE_DRAG_S2_LINEAR")) {
            _bTurnableState = true;
        }

        if (_bTurnableState) {
            _CloudAnimator.SetBool(Animator.StringToHash("ON_DRAG_CLOUD"), false);

            // Counts as interacted only when the draggable state is reached after a touch.
            if (_bHasTouchedTheCloud)
                _bHasInteracted = true;
        }

        #region Cloud Scripted State Work
        if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "NUAGE_VISIBLE_S1")) {
            _bHasTouchedTheCloud = false;

            _bNewCycle = true;
        }
        else if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "NUAGE_DRAG_S3_LINEAR")) {
            // Reaching the third drag state advances _RocheAnimator and requires a fresh touch for
            // the next cycle.
            ActivateNextRoche();

            _bHasTouchedTheCloud = false;
        }
        #endregion
    }

    void ActivateNextRoche() {
        AnimatorStateInfo animstate = _RocheAnimator.GetCurrentAnimatorStateInfo(0);

        // The state seen in UpdateTurnableState persists over many frames, so _bNewCycle lets
        // ActivateNextRoche set an ON_NEXT flag only once per cycle.
        if (_bNewCycle) {
            if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "S1_ROCHE_INITIALE_LOOP_1"))
                _RocheAnimator.SetBool("ON_NEXT_1", true);
            else if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "S1_ROCHE_INITIALE_LOOP_2"))
                _RocheAnimator.SetBool("ON_NEXT_2", true);

            _bNewCycle = false;
        }

        // Checked on every call, independent of _bNewCycle.
        if (animstate.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "S3_ROCHE_END")) {
            IsInteractionComplete = true;
        }
    }

    /// <summary>
    /// Fades the cloud speed to the given value.
    /// </summary>
    /// <param name="fTo">The value to drive the speed to. (0 - 1).</param>
    IEnumerator FadeSpeed(float fTo) {
        _bRunningCoroutine = true;
        float fDiff = Mathf.Abs(fTo - _fCloudSpeed);

        while (fDiff > .0001f) {
            // Each frame closes a fixed fraction of the gap, about 8% at 60 fps, so the speed
            // approaches fTo exponentially until it is within 0.0001.
            _fCloudSpeed = Mathf.Lerp(_fCloudSpeed, fTo, Time.deltaTime * 5f);
            fDiff = Mathf.Abs(fTo - _fCloudSpeed);

            yield return null;
        }

        _bRunningCoroutine = false;
    }

    public override float InteractionProgression() {
        return _fProgression / 2f;
    }
}
