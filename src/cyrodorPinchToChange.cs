/*
 * Lets pinch and drag gestures move an animation state forward by hand. Each gesture sets ON_TAP
 * and adds to _fNormaTime; while the animator is in the named state and _fNormaTime is below 0.95,
 * Update passes _fNormaTime to mtaHelpers.PlayCurrAnimInState.
 */
using UnityEngine;

public class cyrodorPinchToChange : MonoBehaviour {

    public string _PinchableState;

    private int _PinchableStateHash;
    private Animator _animator;
    private float _fNormaTime;
    static int tr_ON_TAP = Animator.StringToHash("ON_TAP");

	void Start () {
        _animator = GetComponent<Animator>();
        _PinchableStateHash = Animator.StringToHash(mtaHelpers.strAnimBaseLayer + _PinchableState);
    }

    void Update() {
        if (mtaHelpers.IsAnimatorStateAt(_animator, _PinchableStateHash) && _fNormaTime < 0.95f) {
            mtaHelpers.PlayCurrAnimInState(_animator, _fNormaTime);
        }
    }

    public void cyrodor_OnPinch(float fDeltaPinch) {
        _animator.SetBool(tr_ON_TAP, true);
        // Example: a pinch delta of 40 adds 0.1.
        _fNormaTime += (fDeltaPinch / 400.0f);
    }

    public void cyrodor_OnDrag(Vector2 vDrag) {
        _animator.SetBool(tr_ON_TAP, true);
        // A drag of length 2.5 adds 0.5; a length of 5 or more adds 1.
        float val = vDrag.magnitude / 5.0f;
        val = Mathf.Clamp01(val);
        _fNormaTime += val;
    }
}
