/*
 * Lets the player scrub the sun animation forward by dragging horizontally; holding it at 90
 * percent or more marks the interaction complete. Drag events add up to a 0..1 amount. Once the
 * sun animator is in DOWN, Update scrubs the animation to that amount while the finger is down and
 * eases it back toward zero after the finger lifts.
 */
using UnityEngine;

public class mta_EP14_P03 : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;

	public Animator _SunAnimator;
	float _fTotalDelta;
	bool _bHasInteracted;

	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
	}
	void Update() {
		if (!IsMyTurn())
			return;
		if (!_bHasInteracted)
			return;

		if (!mtaHelpers.IsAnimatorStateAt(_SunAnimator,  mtaHelpers.BaseLayerHash("DOWN"))) {
			return;
		}
		if (mtaHelpers.IsFingerDown()) {
			if (_fTotalDelta < .9f) {
				mtaHelpers.PlayCurrAnimInState(_SunAnimator, _fTotalDelta);
			}else {
					IsInteractionComplete = true;
			}
		}else {
			_fTotalDelta = Mathf.Lerp(_fTotalDelta, 0, Time.deltaTime*5f);
			mtaHelpers.PlayCurrAnimInState(_SunAnimator, _fTotalDelta);
		}
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	public override float InteractionProgression() {
		return _fTotalDelta;
	}
	public override bool IsMyTurn () {
		return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
	}
	public void mta_ET_DragSun(Vector2 vDelta) {
		if (!IsMyTurn())
			return;
		_bHasInteracted = true;
		_SunAnimator.SetBool("ON_TAP", true);
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);

		mtaHelpers.GetDeltaPosition(ref vDelta);
		// This is the screen height in inches, so a full unit takes 25 times that many pixels of
		// leftward drag: 125 pixels on a 5-inch-tall screen.
		float fSlideRulerUnitCount = Screen.height/Screen.dpi;
		_fTotalDelta += vDelta.x/(fSlideRulerUnitCount * -25f);
		_fTotalDelta = Mathf.Clamp01(_fTotalDelta);
	}
}
