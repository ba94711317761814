/*
 * Counts touches on an interaction and completes it once the count reaches
 * _MinimumInteractionsCount. Each touch handler sets the main animator's "ON_INT" bool. Completion
 * happens right away, or through the __EndScene coroutine after _WaitForExit seconds. IsMyTurn
 * also returns true while the animator sits in the secondary state.
 */
using System.Collections.Generic;
using UnityEngine;

public class mtaC_DummyInteraction : mtaVC_Interaction
{
	public string _SecondaryState;
    public float _WaitForExit = 0.0f;

	private int _SecondaryStateHash;
	private int _iInteractionCount = 0;
    public int _MinimumInteractionsCount = 1;
    private List<int> _TouchedGo = new List<int>();
	public override void Awake ()
    {
 		base.Awake();
		// The hash is built from "Base Layer." plus the name, so IsMyTurn only matches a secondary
		// state on the base layer.
		_SecondaryStateHash = Animator.StringToHash("Base Layer."+_SecondaryState);
    }

	public void mta_ET_DummyTouch ()
	{
		// This handler raises the count but never checks for completion.
		_iInteractionCount++;
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
	}

    public void mta_ET_DummyTouchCountable()
    {
        _iInteractionCount++;
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        // The test is == rather than >=, so only the touch that reaches the minimum exactly
        // completes the interaction, and later touches do not start __EndScene again.
        if (_iInteractionCount == _MinimumInteractionsCount)
        {
            if (_WaitForExit > 0.0f)
                StartCoroutine(__EndScene(_WaitForExit));
            else
                base.IsInteractionComplete = true;
        }
    }

    public void mta_ET_MultipleObjects(GameObject go)
    {
        _PlanTimer.MainAnimator.SetBool("ON_INT", true);
        int iInstId = go.GetInstanceID();
        bool bContains = mtaHelpers.ListContains(ref _TouchedGo, iInstId);
        if (!bContains)
        {
            _TouchedGo.Add(iInstId);
            // The count follows the number of distinct instance ids, so touching the same object
            // again never raises it.
            _iInteractionCount = _TouchedGo.Count;
        }
        // Only the touch of a new object that reaches the minimum completes the interaction.
        if (!bContains && _iInteractionCount == _MinimumInteractionsCount)
        {
            if (_WaitForExit > 0.0f)
                StartCoroutine(__EndScene(_WaitForExit));
            else
                base.IsInteractionComplete = true;
        }

    }
    public override bool HasInteracted()
    {
        if (_iInteractionCount == 0) return false;
        return true;
    }

    public override float InteractionProgression()
    {
        // For example, 2 touches with a minimum of 4 gives 0.5. mta_ET_DummyTouch can push the
        // value above 1.
        return (float)_iInteractionCount / (float)_MinimumInteractionsCount;
    }

    public override bool IsMyTurn()
	{
		if ( mtaHelpers.IsAnimatorStateAt( _PlanTimer.MainAnimator , _SecondaryStateHash ) )
			return true;
		return base.IsMyTurn();
	}

}
