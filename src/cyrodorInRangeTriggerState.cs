/*
 * Mirrors two inspector bools onto two Animator bool parameters, hashing their names once in
 * Start. The in value is sent only when it differs from the cached copy, which starts false, while
 * the out value is sent every frame.
 */
using UnityEngine;

public class cyrodorInRangeTriggerState : MonoBehaviour {

    public Animator _Animator;
    public string _InCondition;
    public bool _InConditionValue;
    public string _OutCondition;
    public bool _OutConditionValue;

    private int _InConditionHash;
    private int _OutConditionHash;
    private bool _bCachedInValue;

    void Start() {
        _InConditionHash = Animator.StringToHash(_InCondition);
        _OutConditionHash = Animator.StringToHash(_OutCondition);
    }

    void Update() {
        if (_bCachedInValue != _InConditionValue) {
            _Animator.SetBool(_InConditionHash, _InConditionValue);
            _bCachedInValue = _InConditionValue;
        }
        _Animator.SetBool(_OutConditionHash, _OutConditionValue);
    }
}
