/*
 * Abstract base for interactions in a plan. In Awake each instance registers itself in its plan
 * timer's Interactions array at the slot given by its execution order. It also hashes its state
 * name under "Base Layer." so IsMyTurn can compare it with the main animator's current layer-0
 * state. Subclasses report completion through IsInteractionComplete, usually via the delayed
 * __EndScene coroutine. Queried becomes true once the interaction is complete or OnNext has put it
 * in linear mode.
 */
using UnityEngine;
using System.Collections;

// abstract: must be inherited -- a pure 'mix-in" class
public abstract class mtaVC_Interaction : MonoBehaviour
{
    /// <summary>
    /// The values 0 to 2 index both PlanTimer.Interactions and the episode's Achievement array.
    /// </summary>
    public enum eExecutionOrder
    {
        UnassignedOrder = -1,
        FirstInteraction = 0,
        SecondInteraction = 1,
        ThirdInteraction = 2,
    }

    protected mtaVC_Interaction() // constructor
    {
    }

    public bool IsInLinearMode
    {
        get;
        private set;
    }

    public bool IsInteractionComplete
    {
        get;
        protected set;
    }

    public int GetOrder()
    {
        return (int)_ExecutionOrder;
    }

    public abstract bool HasInteracted();
    public abstract float InteractionProgression();
    public cyrodorC_PlanTimer _PlanTimer;

    public eInteractionType _Hinting = eInteractionType.InvalidHint;
    public eExecutionOrder _ExecutionOrder = eExecutionOrder.UnassignedOrder;
    public string _InteractionState;
    protected int _InteractionStateHash;

    public virtual void Awake()
    {
        IsInteractionComplete = false;
        IsInLinearMode = false;
        cyrodorDebug.Assert (GetOrder() != (int)eExecutionOrder.UnassignedOrder, this.gameObject.name + "The EXECUTION ORDER must be 1, 2 or 3");
        // Registration is skipped for UnassignedOrder, so -1 is never used as an array index.
        if (GetOrder() != (int)eExecutionOrder.UnassignedOrder)
            _PlanTimer.Interactions()[GetOrder()] = this;

        // _InteractionState must be the exact state name on the base layer, or IsMyTurn never
        // returns true.
        _InteractionStateHash = Animator.StringToHash("Base Layer." + _InteractionState);
    }

    public virtual bool IsMyTurn()
    {
        AnimatorStateInfo info = _PlanTimer.MainAnimator.GetCurrentAnimatorStateInfo(0);

        return (info.nameHash == _InteractionStateHash);
    }

    /// <summary>
    /// Linear mode is only switched on here and nothing in this class turns it off, so Queried
    /// stays true afterwards.
    /// </summary>
    public virtual void OnNext()             // Gray it our hiliting
    {
        IsInLinearMode = true;
    }
    
    public bool AlreadyInteracted()         // For scene replay
    {
        // Reads the achievement flag for this interaction's slot from the current plan stitcher's
        // player episode.
        return mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher.GetPlayerEpisode().Achievement[GetOrder()];
    }

    protected IEnumerator ThrowDelayedBoolParameterToStateMachine(Animator sm, string strParam, bool bArg, float fSeconds)
    {
        yield return new WaitForSeconds(fSeconds);
        sm.SetBool(strParam, bArg);
        yield return null;
    }

    public bool Queried()
    {
        return IsInLinearMode || IsInteractionComplete;
    }

    /// <summary>
    /// Completion is set only after fTime seconds.
    /// </summary>
    protected IEnumerator __EndScene(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        IsInteractionComplete = true;
        yield return null;
    }
}
