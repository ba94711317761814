/*
 * Turns a Manivelle by horizontal dragging and starts __EndScene once it is turned 90 percent.
 * Grabbing sets ON_UP. While the Manivelle animator is in UP and the finger stays down, drag
 * deltas add up to a 0..1 amount that scrubs the animation.
 */
using UnityEngine;

public class mta_EP13_P05 : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;

	public Animator _ManivelleAnimator;
	bool _bGrabbedManivelle;
	float _fTotalDelta;
	bool _bHasInteracted;
	bool _bHasEnded;

	void Update() {
		if (!IsMyTurn())
			return;
		if (!mtaHelpers.IsFingerDown()) {
			_bGrabbedManivelle = false;
		}
		bool bIsUp = mtaHelpers.IsAnimatorStateAt(_ManivelleAnimator,  mtaHelpers.BaseLayerHash("UP")) ;
		if (_bGrabbedManivelle == true && bIsUp) {
			Vector2 vDelta = new Vector2();
			mtaHelpers.GetDeltaPosition(ref vDelta);
			// Leftward drags advance it: 500 pixels to the left adds 1.
			_fTotalDelta += vDelta.x/-500f;
			_fTotalDelta = Mathf.Clamp01(_fTotalDelta);
		}
		if (_bHasInteracted && bIsUp) {
			if (_fTotalDelta < .9f) {
				mtaHelpers.PlayCurrAnimInState(_ManivelleAnimator, _fTotalDelta);
			}else {
				// _bHasEnded keeps __EndScene from being started again on later frames past the
				// threshold.
				if (!_bHasEnded) {
					_bHasEnded = true;
					StartCoroutine(__EndScene(1f));
				}
			}
		}
	}
	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	public override float InteractionProgression() {
		// Scaled so that 0.9, the ending threshold, reads as full progress.
		return Mathf.Clamp01(_fTotalDelta/.9f);
	}
	public override bool IsMyTurn () {
		return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
	}
	public void mta_ET_GrabManivelle() {
		if (!IsMyTurn())
			return;
		_bHasInteracted = true;
		_bGrabbedManivelle = true;
		_ManivelleAnimator.SetBool("ON_UP", true);
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
	}
}
