/*
 * Lets the player drag wood piles onto up to three _Usines colliders and starts __EndScene after
 * the third is supplied. Grabbing a pile records its origin and camera depth, and Update moves it
 * under the finger while the finger is down. On release, Update tests the pile against each
 * unserved target's bounds, and a hit starts that target's appear animation a second later. A miss
 * inside any _ExclusionColission collider sets ON_FAIL and later snaps the pile back; a miss
 * elsewhere leaves the pile where it was dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mta_EP15_P03_b : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;
	public GameObject _ExclusionColission;

	public List<BoxCollider> _Usines = new List<BoxCollider>();
	GameObject _CurrentWoodPile;
	Animator _CurrentWoodPileMasterAnimator;
	bool _bGrabbedWoodPile;
	Vector3 _vMovingPos = new Vector3();
	Vector3 _vOriginalPos = new Vector3();
	float _fZDistToCam;
	bool[] _Served;
	float _fProgression;
	bool _bHasInteracted;

	void Update() {
		bool bProblemDrop = false;
		if (mtaHelpers.IsFingerDown()) {
			if (_CurrentWoodPile) {
				Vector3 vInput =  mtaHelpers.FingerPosition();
				_vMovingPos = _PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(vInput.x, vInput.y, _fZDistToCam));
				_CurrentWoodPile.transform.position = _vMovingPos;
			}
		}else { //drop
			if (_CurrentWoodPile) {
				// Indexes _Served, which Awake sizes to three, so the list must hold no more than
				// three colliders.
				for (int i=0; i<_Usines.Count ; ++i) {
					if (!_Served[i]) {
						bool bIsInUsine = _Usines[i].bounds.Contains(_CurrentWoodPile.transform.position);
						if (bIsInUsine) {
							_CurrentWoodPileMasterAnimator.SetBool("ON_RELEASE", true);
							StartCoroutine(__StartFour(_Usines[i].gameObject));
							_Served[i] = true;
							// Worked: 0.34, 0.68, then 1.02, so only the third served target
							// passes the check below.
							_fProgression += 0.34f;
							if (_fProgression > 1f) {
								StartCoroutine(__EndScene(1f));
							}
							_CurrentWoodPile = null;
							_CurrentWoodPileMasterAnimator = null;
							break;
						}
					}
				}
				if (_CurrentWoodPile) {
					// Only drops inside one of these colliders are sent back; elsewhere the pile
					// is released and stays where it was dropped.
					Collider[] checkCollider = _ExclusionColission.GetComponents<Collider>();
					bool bIn = false;
					for( int i = 0; i < checkCollider.Length; i++)
					{
						bIn = checkCollider[i].bounds.Contains(_CurrentWoodPile.transform.position);
						if (bIn)
							break;
					}
					if (bIn) {
						_CurrentWoodPileMasterAnimator.SetBool("ON_FAIL", true);
						bProblemDrop = true;
					}else {
						_CurrentWoodPileMasterAnimator.SetBool("ON_DRAG", false);
						_CurrentWoodPile = null;
						_CurrentWoodPileMasterAnimator = null;
					}
				}
			}
			_bGrabbedWoodPile = false;
		}
		if (!_bGrabbedWoodPile) {
			// This is reached only after a fail, since every other drop clears _CurrentWoodPile;
			// the pile is put back at its grab position.
			if (_CurrentWoodPile && mtaHelpers.IsAnimatorStateAt(_CurrentWoodPileMasterAnimator, mtaHelpers.BaseLayerHash("ANIM_BACK_TO_POSITION"))) {
				_CurrentWoodPile.transform.position = _vOriginalPos;
				_CurrentWoodPileMasterAnimator.SetBool("ON_FAIL", false);
				_CurrentWoodPileMasterAnimator.SetBool("ON_DRAG", false);
				_CurrentWoodPile = null;
				_CurrentWoodPileMasterAnimator = null;
			}
			return;
		}
	}
	IEnumerator __StartFour(GameObject goUsine) {
		yield return new WaitForSeconds(1f);
		// Searches the target and its children for an Animator only after the one-second delay.
		Animator usineAnim = goUsine.GetComponentInChildren<Animator>();
		usineAnim.SetBool("ON_APPEAR", true);
		yield return null;
	}
	IEnumerator __PumpValue(Transform tr, Vector3 vPos) {
		for (int i=0; i<30; ++i) {
			tr.position = vPos;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}

	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
		_Served = new bool[3];
		_Served.SetValue(false, 2);
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	public override float InteractionProgression() {
		return _fProgression;
	}
	public override bool IsMyTurn () {
		return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
	}
	public void mta_ET_GrabWoodPile(GameObject woodPileGo) {
		if (!IsMyTurn())
			return;
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
		_bHasInteracted = true;
		_bGrabbedWoodPile = true;
		_vOriginalPos = woodPileGo.transform.position;
		_fZDistToCam = Mathf.Abs(_vOriginalPos.z - _PlanTimer.SceneCamera.transform.position.z);
		_CurrentWoodPile = woodPileGo;
		_CurrentWoodPileMasterAnimator = _CurrentWoodPile.GetComponent<Animator>();
		_CurrentWoodPileMasterAnimator.SetBool("ON_DRAG", true);
	}
}
