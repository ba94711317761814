using UnityEngine;

/// <summary>
/// A tree-clearing scene: tapping trees fells them, and a set percentage of fallen trees ends the
/// scene.
/// </summary>
public class mta_EP15_P03_a : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;
	public GameObject _TreesRoot;
	public float _MinClearancePercentage;
	public Animator[] _TreeZoneAnimator;

	cyrodorTouchToChange[] _TappableTrees;
	bool _bNewInteraction;
	int _iMinClearnaceCnt;
	int _iTotalFallenTrees;
	bool _bHasInteracted;

	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
		_TappableTrees = _TreesRoot.GetComponentsInChildren<cyrodorTouchToChange>();
		// Truncated, e.g. 7 trees at 50% gives 3. If the result is 0, the scene completes on the
		// first release.
		_iMinClearnaceCnt = (int)(_TappableTrees.Length * _MinClearancePercentage/100f); // The amount of trees that must fall down.
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	void Update() {
		if (!IsMyTurn())
			return;
		if (mtaHelpers.IsFingerDown()) {
			_bNewInteraction = true;
		}else if (_bNewInteraction) { // Finger released, update the stats.
			_iTotalFallenTrees = 0;
			for (int i=0; i<_TappableTrees.Length; ++i) {
				if(_TappableTrees[i].HasTapped) {
					_TappableTrees[i].GetComponent<BoxCollider>().enabled = false; // Hide it so its easier to tap the others.
					++_iTotalFallenTrees;
				}
			}
			// The first interaction is recorded only after more than two trees have fallen.
			if (!_bHasInteracted && _iTotalFallenTrees > 2) {
				_bHasInteracted = true;
				_PlanTimer.MainAnimator.SetBool(cyrodorC_PlanTimer.TR_ON_INT, true);
			}
			// Latched by IsInteractionComplete, so only the first release at or above the threshold
			// starts the ending and the fall animations.
			if (!IsInteractionComplete && _iTotalFallenTrees >= _iMinClearnaceCnt) { // Done, trigger the collapse and our job is complete
				for (int i=0; i<_TreeZoneAnimator.Length; ++i) {
					_TreeZoneAnimator[i].SetBool("ON_FALL", true);
				}
				StartCoroutine(__EndScene(3f));
				IsInteractionComplete = true;
			}
			_bNewInteraction = false;
		}
	}
	public override float InteractionProgression() {
		float fProgress = (float)_iTotalFallenTrees/Mathf.Max(_iMinClearnaceCnt, 1);
		fProgress = Mathf.Clamp01(fProgress);
		return fProgress;
	}
	public override bool IsMyTurn () {
		return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
	}
}
