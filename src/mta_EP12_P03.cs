/*
 * Counts completed three-tap sequences on tappable objects and ends the scene after the third.
 * Each tap event is accepted only during this interaction's turn and reads the tapped object's
 * count. Progression is the number of completed sequences divided by three.
 */
using UnityEngine;

public class mta_EP12_P03 : mtaVC_Interaction {
	public string _SecondaryState;
	int _SecondaryStateHash;
	int _iInteractionCount;
	bool _bHasInteracted;

	public override void Awake() {
		base.Awake();
		_SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
	}
	public void mta_ET_TapCount(GameObject go) {
		if (!IsMyTurn())
			return;
		_bHasInteracted = true;
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
		// For example, a raw count of 4 gives 3 here and counts once; any other value adds
		// nothing.
		int iTapCount = go.GetComponent<cyrodorTouchToChange>().GetTapCount() - 1; // To abtain 3 interactions (starts at 1)
		if (iTapCount == 3)
			++_iInteractionCount;
		// Only the tap that brings the count to 3 starts the ending.
		if (iTapCount == 3 && _iInteractionCount == 3)
			StartCoroutine(__EndScene(1f));
	}
	public override bool HasInteracted() {
		return _bHasInteracted;
	}
	public override float InteractionProgression() {
		return _iInteractionCount/3f;
	}
	public override bool IsMyTurn () {
		// This is also true while the main animator sits in the secondary state, so taps are
		// accepted there too.
		return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash);
	}
}
