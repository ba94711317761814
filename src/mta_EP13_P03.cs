/*
 * Lets the player drag fish pieces onto the plates in _Assiettes and starts __EndScene once five
 * plates are served. Grabbing a piece records its origin and camera depth, and Update then moves
 * it under the finger each frame. On release, Update tests the piece against each unserved plate's
 * bounds. A hit slides the piece onto that plate and adds a fifth to progression; a miss sets
 * ON_FAIL, and once the parent animator reaches ANIM_BACK_TO_POSITION the piece snaps back to its
 * origin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mta_EP13_P03 : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;

	public List<BoxCollider> _Assiettes = new List<BoxCollider>();
	GameObject _CurrentFishPiece;
	Animator _CurrentFishPieceMasterAnimator;
	bool _bGrabbedFish;
	Vector3 _vMovingPos = new Vector3();
	Vector3 _vOriginalPos = new Vector3();
	float _fZDistToCam;
	bool[] _Served;
	float _fProgression;
	bool _bHasInteracted;

	void Update() {
		if (!IsMyTurn())
			return;
		if (!mtaHelpers.IsFingerDown()) { //drop
			if (_CurrentFishPiece) {
				for (int i=0; i<5 ; ++i) {
					if (!_Served[i]) {
						bool bIsInAssiette = _Assiettes[i].bounds.Contains(_CurrentFishPiece.transform.position);
						if (bIsInAssiette) {
							_CurrentFishPieceMasterAnimator.SetBool("ON_RELEASE", true);
							StartCoroutine(__ShowPlatePiece(_CurrentFishPiece, _Assiettes[i].transform.position));
							_Served[i] = true;
							_fProgression += 1/5f;
							// Approximately is used because five additions of 0.2 need not sum to
							// exactly 1.
							if (Mathf.Approximately(_fProgression, 1f)) {
								StartCoroutine(__EndScene(3f));
							}
							_CurrentFishPiece = null;
							_CurrentFishPieceMasterAnimator = null;
							break;
						}
					}
				}
				if (_CurrentFishPiece) {
					_CurrentFishPieceMasterAnimator.SetBool("ON_DRAG", false);
					_CurrentFishPieceMasterAnimator.SetBool("ON_FAIL", true);
				}
			}
			// Cleared on every finger-up, so the block below either waits for the return animation
			// or does nothing.
			_bGrabbedFish = false;
		}
		if (!_bGrabbedFish) {
			if (_CurrentFishPiece && mtaHelpers.IsAnimatorStateAt(_CurrentFishPieceMasterAnimator, mtaHelpers.BaseLayerHash("ANIM_BACK_TO_POSITION")) ) {
				_CurrentFishPieceMasterAnimator.SetBool("ON_FAIL", false);
				_CurrentFishPiece.transform.position = _vOriginalPos;
				_CurrentFishPiece = null;
				_CurrentFishPieceMasterAnimator = null;
			}
			return;
		}
		Vector3 vInput =  mtaHelpers.FingerPosition();
		_vMovingPos = _PlanTimer.SceneCamera.ScreenToWorldPoint(new Vector3(vInput.x, vInput.y, _fZDistToCam));
		_CurrentFishPiece.transform.position = _vMovingPos;
	}
	public void mta_ET_GrabFish(GameObject fishGo) {
		if (!IsMyTurn())
			return;
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
		_bHasInteracted = true;
		_bGrabbedFish = true;
		_vOriginalPos = fishGo.transform.position;
		// This is the depth along z from the camera, which ScreenToWorldPoint uses to keep the
		// dragged piece in its original plane.
		_fZDistToCam = Mathf.Abs(_vOriginalPos.z - _PlanTimer.SceneCamera.transform.position.z);
		_CurrentFishPiece = fishGo;
		// The drag, release and fail bools live on the piece's parent Animator, so the piece must
		// have a parent with one.
		_CurrentFishPieceMasterAnimator = _CurrentFishPiece.transform.parent.GetComponent<Animator>();
		_CurrentFishPieceMasterAnimator.SetBool("ON_DRAG", true);
	}
	IEnumerator __ShowPlatePiece(GameObject goFish, Vector3 toPos) {
		while(true) {
			Vector3 vCurrPos = goFish.transform.position;
			vCurrPos = Vector3.Lerp(vCurrPos, toPos, Time.deltaTime *5f);
			float fDist = Vector3.Distance(toPos, vCurrPos);
			goFish.transform.position = vCurrPos;
			if (fDist < .1f)
				break;
			yield return new WaitForEndOfFrame();
		}
		// Runs only after the slide has ended within 0.1 units of the plate, and uses the first
		// Animator found on the piece or its children.
		Animator platePieceAnim = goFish.GetComponentInChildren<Animator>();
		platePieceAnim.SetBool("IN", true);
		yield return null;
	}
	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
		_Served = new bool[6];
		_Served.SetValue(false, 5);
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
}
