/*
 * Runs a drag interaction for a scene step. It is active when the base class reports its turn or
 * when the main animator is in _SecondaryState. mta_ET_GrabViande starts holding. While the finger
 * stays down, _Viande follows it and _Loup receives a 0..1 distance. When that value drops below
 * _EatDistance, the item is hidden and __EndScene starts with _ExitTime. Lifting the finger drops
 * the item and resets the bools.
 */
using UnityEngine;

public class mta_EP01_P07 : mtaVC_Interaction
{
    public string _SecondaryState;
    int _SecondaryStateHash;

    public Animator _Loup;
    public Animator _Homme;
    public Transform _Viande;

    bool _bIsHoldingViande;
    bool _bHasInteracted;
    public float _EatDistance = 0.1f;

    float _fDistance;

    public override void Awake()
    {
        base.Awake();
        // The hash includes the Base Layer prefix, so _SecondaryState must be a state name on the
        // main animator's base layer.
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
    }

    void Update()
    {
        // Outside its turn nothing runs, and the last holding state and distance stay as they
        // were.
        if (!IsMyTurn()) return;

        // Lifting the finger drops the item, and the branch below then resets the bools on every
        // frame until the next grab.
        if (!mtaHelpers.IsFingerDown()) _bIsHoldingViande = false;

        if (!_bIsHoldingViande)
        {
            _Loup.SetBool("HOLD_MEAT", false);
            _Viande.gameObject.GetComponent<Animator>().SetBool("ON_HOLD", false);
            _Viande.gameObject.SetActive(false);
            _Homme.SetBool("ON_TAP", false);
            _Homme.SetBool("ON_DROP", true);
        }
        else
        {
            _Homme.SetBool("ON_TAP", true);
            _Homme.SetBool("ON_DROP", false);
            _Viande.gameObject.SetActive(true);
            _Viande.gameObject.GetComponent<Animator>().SetBool("ON_HOLD", true);

            Vector3 v3 = mtaHelpers.FingerPosition();
            // For ScreenToWorldPoint, z is the distance from the camera, so Zpos sets how deep the
            // item sits.
            _Viande.position = _PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(v3.x,v3.y,Zpos));

            _fDistance = Vector3.Distance(_Loup.gameObject.transform.position, _Viande.position);
            // World distance maps 36 to 0 and 60 to 1, so 48 gives 0.5. With the default
            // _EatDistance of 0.1, the item is eaten below 38.4 units.
            _fDistance = (_fDistance - 36) / 24.0f;
            _fDistance = Mathf.Clamp01(_fDistance);
            _Loup.SetFloat("Distance", _fDistance);

            if (_fDistance < _EatDistance)
            {
                _Viande.gameObject.SetActive(false);
                _bIsHoldingViande = false;
                StartCoroutine(__EndScene(_ExitTime));
            }
        }
    }

    public float _ExitTime = 3.0f;
    public float Zpos = 10;

    public override bool HasInteracted()
    {
        return _bHasInteracted;
    }

    public override float InteractionProgression()
    {
        // Progress rises as the item nears _Loup. After a release, _fDistance keeps its last
        // value, so progress holds.
        return 1.0f - _fDistance;
    }

    public override bool IsMyTurn()
    {
        return (base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash));
    }

    public void mta_ET_GrabViande()
    {
        // Grabbing sets ON_INT on the main animator and marks the interaction as done for
        // HasInteracted.
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        _bHasInteracted = true;
        _bIsHoldingViande = true;
        _Loup.SetBool("HOLD_MEAT", true);
    }
}
