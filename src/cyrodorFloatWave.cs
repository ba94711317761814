/*
 * Drives a named float property of another component on the same object with a smoothed random
 * value, written through reflection as the current value times _Multiplier. Each frame the value
 * eases toward a target by Lerp; once it is within _ApproximationError, a coroutine waits 2 to 7
 * seconds and then picks a new target from the range.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class cyrodorFloatWave : MonoBehaviour {

    public enum WaveTypes {
        Random,
        Sinus,
        Triangle
    }

    public string _ComponentName;
    public string _VariableName;
    public float _ApproximationError = 0.1f;
    public float _Speed = 1.0f;
    public float _Multiplier = 1.0f;
    public WaveTypes _WaveType;
    public int _UpperRange;
    public int _LowerRange;

    private Component _Compo;
    private PropertyInfo _PropertyInfo;
    private float _fValue;
    private float _fNextValue;

    private bool _bHolding;

    void Start() {
        _Compo = GetComponent(_ComponentName);
        if (_Compo == null) { return; }

        _PropertyInfo = _Compo.GetType().GetProperty(_VariableName);

        // The int overload of Random.Range excludes the upper bound, so 0 and 5 give whole numbers
        // from 0 to 4.
        _fValue = Random.Range(_LowerRange, _UpperRange);
        _fNextValue = Random.Range(_LowerRange, _UpperRange);
    }

    void Update() {
        if (_Compo == null) { return; }
        if (_PropertyInfo == null) { return; }

        _fValue = Mathf.Lerp(_fValue, _fNextValue, Time.deltaTime * _Speed);

        // _bHolding keeps later frames from starting a second coroutine while one is still
        // waiting.
        if ((Mathf.Abs(_fValue - _fNextValue) < _ApproximationError) && !_bHolding) {
            StartCoroutine(__NewEmissionRate());
        }
        _PropertyInfo.SetValue(_Compo, _fValue * _Multiplier, null);
    }

    IEnumerator __NewEmissionRate() {
        _bHolding = true;
        yield return new WaitForSeconds(Random.Range(2f, 7f));
        _fNextValue = Random.Range(_LowerRange, _UpperRange);
        _bHolding = false;
        yield return null;
    }
}
