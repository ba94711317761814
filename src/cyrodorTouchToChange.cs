/*
 * Sets animator parameters on touch, either through cyrodor_OnTouch or, with _BypassEasyTouch,
 * through its own per-frame check of the touched object. Counting mode sets the next numbered bool
 * on each touch; otherwise a touch sets ON_TAP, which Update clears once the animator leaves the
 * state it was in.
 */
using UnityEngine;

public class cyrodorTouchToChange : MonoBehaviour {
    public enum eTouchType {
        SimpleTap,
        Drag
    }

    private Animator _animator;
    static int tr_ON_TAP = Animator.StringToHash("ON_TAP");
    private int _CurrentStateHash;
    public bool _Countable;
    public bool _BypassEasyTouch;
    public float _BypassZpos;
    private bool _bRunning;

    public string _ParameterFormat = "TAP";
    private int _iCount = 1;

    // CHECKER
    public bool HasTapped {
        get;
        private set;
    }

    void Start() {
        _animator = GetComponent<Animator>();
        _bRunning = _BypassEasyTouch;
    }

    void Update() {
        if (!_bRunning) { return; }
        if (_BypassEasyTouch) {
            // Bypass mode reacts to one touch only, since HasTapped is never cleared.
            if (!HasTapped && this.gameObject == mtaHelpers.GetTouchedObject(Camera.main, _BypassZpos)) {
                cyrodor_OnTouch();
                HasTapped = true;
            }
        } else if (!_Countable) {
            if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != _CurrentStateHash) {
                _animator.SetBool(tr_ON_TAP, false);
            }
        }
    }

    public void cyrodor_OnTouch() {
        _bRunning = true;
        if (_Countable) {
            // Example: with the default format TAP, touches set TAP1, TAP2 and so on; GetTapCount
            // returns the next number, which is one more than the touches so far.
            _animator.SetBool(_ParameterFormat + _iCount.ToString(), true);
            ++_iCount;
        } else {
            _CurrentStateHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
            _animator.SetBool(tr_ON_TAP, true);
        }
    }

    public int GetTapCount() {
        return _iCount;
    }


}
