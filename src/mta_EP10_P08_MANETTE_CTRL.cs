/*
 * Turns a finger drag on a lever into a scrub of the lever animator's control state and reports
 * IsManetteUp when the scrub passes halfway. The finger-down event starts tracking and sets
 * ON_TAP. Vertical drag builds up at 1/50 per unit. When the finger lifts, tracking, ON_TAP and
 * the built-up delta all reset.
 */
using UnityEngine;

public class mta_EP10_P08_MANETTE_CTRL : MonoBehaviour {

    public Animator _ManetteAnim;
    public string _ManetteCtrlState;

    public bool IsManetteUp { get; private set; }

    int _ManetteCtrlStateHash;
    bool _bFingerDown;
    float _fManetteDelta;

    void Start () {

        _ManetteCtrlStateHash = mtaHelpers.BaseLayerHash(_ManetteCtrlState);

        IsManetteUp = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Reset every frame, so IsManetteUp is true only on frames where the lever is held past
        // halfway.
        IsManetteUp = false;

        if (!_bFingerDown) return;


        if (mtaHelpers.IsAnimatorStateAt(_ManetteAnim, _ManetteCtrlStateHash))
        {
            // The absolute value lets either drag direction count; for example, 30 units of drag
            // gives 0.6 and raises the lever.
            float fStatePos = mtaHelpers.Clamp099(Mathf.Abs(_fManetteDelta));
            mtaHelpers.PlayCurrAnimInState(_ManetteAnim, fStatePos);

            if(fStatePos>0.5f)
            {
                IsManetteUp = true;
            }
        }


        // Checked after scrubbing, so the frame on which the finger lifts still scrubs once.
        if(!mtaHelpers.IsFingerDown())
        {
            _bFingerDown = false;
            _ManetteAnim.SetBool("ON_TAP", false);
            _fManetteDelta = 0;
        }
    }

    public void mta_ET_DragManette(Vector2 vDrag)
    {
        // Only the vertical component counts, scaled so 50 units equal a full scrub.
        _fManetteDelta += vDrag.y / 50;
    }

    public void mta_ET_FingerDown()
    {
        _bFingerDown = true;
        _ManetteAnim.SetBool("ON_TAP", true);
    }
}
