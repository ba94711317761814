/*
 * Runs a step in which the coal is dragged into the boiler three times to end the scene; each
 * handler acts only while IsMyTurn holds. A pickup starts the interaction and flags the boiler and
 * coal animators, and dragging keeps the coal under the finger at the pickup depth. Each drop
 * clears those flags, may count a success that sets ON_1 to ON_3 on the locomotive, and sends the
 * coal back after half a second.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP19_P05 : mtaVC_Interaction {

    public string _SecondaryState;
    private int _SecondaryStateHash;
    public Animator _Chaudiere;
    public Animator _Locomotive;
    public Animator _Charbon;

    public float _fSceneEndingTime = 1f;

    private Transform _TrCharbon;
    private bool _bHasInteracted;
    private Vector3 _vCharbonPos = new Vector3();
    private float _fZDistToCam;
    private int _iInteractionCount;

    public override void Awake() {
        base.Awake();
        // The secondary state is matched by the hash of its full Base Layer path, and IsMyTurn
        // accepts it as well as the base class's own check.
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
        _TrCharbon = _Charbon.gameObject.transform;
        _vCharbonPos = _TrCharbon.position;
    }

    public void OnEnable() {

    }

    public override bool HasInteracted() {
        return _bHasInteracted;
    }

    public override float InteractionProgression() {
        // Example: two successful drops give about 0.67, and three give 1.
        return _iInteractionCount / 3f;
    }

    public override bool IsMyTurn() {

        return (mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn());
    }

    /////////////////////////////////
    // RECEPTION DES EVENTS
    public void cyrodor_ET_OnPickUp() {
        // The depth comes from the coal's start position, and it is set even when the turn check
        // below then ignores the pickup.
        _fZDistToCam = Mathf.Abs(_vCharbonPos.z - _PlanTimer.SceneCamera.transform.position.z);

        if (!IsMyTurn()) { return; }

        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        _bHasInteracted = true;
        _Chaudiere.SetBool("OVER", true);
        _Charbon.SetBool("ON_DRAG", true);
    }

    public void cyrodor_ET_OnDrop() {
        if (!IsMyTurn()) { return; }
        _Chaudiere.SetBool("OVER", false);
        _Charbon.SetBool("ON_DRAG", false);
        BoxCollider colliChaudiere = _Chaudiere.GetComponent<BoxCollider>();

        // Only a drop whose position lies inside the boiler's box collider counts, up to three; any
        // other drop just returns the coal.
        if (colliChaudiere.bounds.Contains(_TrCharbon.position) && _iInteractionCount < 3) {
            ++_iInteractionCount;

            _Locomotive.SetBool("ON_" + _iInteractionCount.ToString(), true);

            if (_iInteractionCount == 3) {
                StartCoroutine(__EndScene(_fSceneEndingTime));
            }
        }

        StartCoroutine(__ReturnCharbon());
    }

    public void cyrodor_ET_OnDrag() {
        if (!IsMyTurn()) { return; }
        Vector3 fingerPos = mtaHelpers.FingerPosition();
        Vector3 worldPos = _PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, _fZDistToCam));
        _TrCharbon.position = worldPos;
    }


    private IEnumerator __ReturnCharbon() {
        yield return new WaitForSeconds(0.5f);
        _TrCharbon.position = _vCharbonPos;
    }

}
