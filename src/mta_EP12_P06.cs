/*
 * Drives a drag-to-pour interaction that works through the LIGOT_n animator bools in turn. Drag
 * events raise a pour amount in 0..1, and Update scrubs the Creuset animation to that amount. Once
 * the amount passes 0.95, Update sets the current LIGOT_n bool, and the next release advances to
 * the following one and resets the pour. After each release, a coroutine eases the pour back
 * toward zero.
 */
using UnityEngine;
using System.Collections;

public class mta_EP12_P06 : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;
	bool _bHasInteracted;

	public Animator _Creuset;
	public string _CreusetAnimName;
	int _CreusetAnimNameHash;
	public Animator _Ligots;

	float _fPourDelta;
	bool _bRunnignCoR;
	bool _bNextLigot;
	/// <summary>
	/// Starts at 1 because it forms the LIGOT_1, LIGOT_2 and LIGOT_3 bool names.
	/// </summary>
	int _iLigotCount = 1;

	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
	}
	void Start() {
		_CreusetAnimNameHash = mtaHelpers.BaseLayerHash(_CreusetAnimName);
	}
	void Update() {
		if (!IsMyTurn())
			return;

		if (mtaHelpers.IsAnimatorStateAt(_Creuset, _CreusetAnimNameHash)) {
			if (_fPourDelta < 0.95f) {
				mtaHelpers.PlayCurrAnimInState(_Creuset, _fPourDelta);
			}else {
				// This runs every frame while the pour is held past 0.95; the ending coroutine
				// starts on the first of them only.
				if (_iLigotCount == 3 && !_bNextLigot)
					StartCoroutine(__EndScene(4f));
				_bNextLigot = true;
				Debug.Log("LIGOT_" + _iLigotCount.ToString());
				_Ligots.SetBool("LIGOT_" + _iLigotCount.ToString(), true);
			}
		}
	}
	public void mta_ET_PourCreuset(Vector2 vDelta) {
		if (!IsMyTurn())
			return;

		// Clearing this makes a running ease-back coroutine exit on its next step, so the drag
		// takes over from it.
		_bRunnignCoR = false;
		// Dragging down (negative y) pours: a 200-pixel downward drag adds 1, and the clamp keeps
		// the value in 0..1.
		_fPourDelta += vDelta.y/-200f;
		_fPourDelta = Mathf.Clamp01(_fPourDelta);
		_Creuset.SetBool("ON_TAP", true);
		_Creuset.SetBool("ON_RELEASE", false);
		_bHasInteracted = true;
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
	}
	public void mta_ET_ReleaseCreuset() {
		if (!IsMyTurn())
			return;

		_bRunnignCoR = true;
		StartCoroutine(__RevCreusetAnim());

		_Creuset.SetBool("ON_TAP", false);
		_Creuset.SetBool("ON_RELEASE", true);

		// Advances only after Update has flagged and set the current LIGOT bool; the pour then
		// restarts from zero for the next one.
		if (_bNextLigot && _Ligots.GetBool("LIGOT_" + _iLigotCount.ToString())) {
			_fPourDelta = 0f;
			++_iLigotCount;
			_bNextLigot = false;
		}
	}
	IEnumerator __RevCreusetAnim() {
		while(true) {
			_fPourDelta = Mathf.Lerp(_fPourDelta, 0f, Time.deltaTime *10f);
			if (_fPourDelta <= .01f)
				_bRunnignCoR = false;
			if (!_bRunnignCoR)
				yield break;

			yield return new WaitForEndOfFrame();
		}
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	public override float InteractionProgression() {
		// E.g. with the second one half poured: 1/3 + 0.5/3 = 0.5.
		return (_iLigotCount-1)/3f + _fPourDelta/3f;
	}
	public override bool IsMyTurn () {
		return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash);
	}
}
