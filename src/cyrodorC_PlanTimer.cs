/*
 * Drives one scene's Animator through named states and reports progress to the stitcher that owns
 * it. Each frame, Update classifies the current state by finding its hash in _lstStateInfos. It
 * then fades the Next, Prev and Hint button alphas, picks the interaction whose turn it is from
 * four fixed slots, and raises the beginning and ending flags from the first and last states'
 * normalized time. Input reaches the Animator through the ON_NEXT and ON_EXIT booleans; GotoNext
 * sets ON_NEXT only in Next states, and linear states clear it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/******** STATE RULES ****************************************
 * 
 * Linear State Name:           _Linear
 * Next State Name:             _Next
 * Interactive State Name:      Interactive_####
 *  
 * - Can only have one INTERACTIVE per Sub-State node
 * - Can only have one ON_NEXT per Sub-State node
 * - A Sub-State node with an ON_NEXT must contain _Next on its animation state name
 * - A Sub-State node with an INTERACTIVE must NOT have an ON_NEXT transition
 * - A Sub-State node CAN have a _Linear suffix with an INTERACTIVE or ON_NEXT transition
 */

[System.Serializable]
public class StateInfo
{
    /// <summary>
    /// A new entry is Invalid until its type is set, and Invalid matches none of the IsCurrentState
    /// checks.
    /// </summary>
    public StateInfo(int stNameHash)
    {
        StateNameHash   = stNameHash;
        StateType       = eStateType.Invalid;
    }

    public int StateNameHash;
    public enum eStateType {Invalid, Linear, Interactive, Next, NextWithInteractive}
    public eStateType StateType;
}

public class cyrodorC_PlanTimer : MonoBehaviour 
{
    //
    public string       _firstStateName;
    /// <summary>
    /// Awake turns both names into hashes with the "Base Layer." prefix, for comparison with layer
    /// 0's current state.
    /// </summary>
    public string       _lastStateName;
    private int         _lastStateHash;
    private int         _firstStateHash;

    //
    private int _currentStateHash;
    private StateInfo.eStateType _currStateType;
    [HideInInspector]
    public List<StateInfo>      _lstStateInfos;


    // Used to control music progression
    public float _MusicProgression;
    // Do we cut at the end of the day or active the loader before?
    public bool CutAt50Percent = true;
    //
    mtaVC_Interaction []_Interactions = new mtaVC_Interaction[4];

	// Important properties to inspect
    public Animator MainAnimator { get; private set; }
    /// <summary>
    /// This class only raises these flags; the stitcher clears IsEnding and HasEnded when it
    /// returns to a plan.
    /// </summary>
    public bool HasEnded { get; set; }
    public bool IsEnding { get; set; }
    public bool HasBegun { get; set; }
    public bool IsBeginning { get; set; }

    public Camera SceneCamera  { get; private set; }

    public float PrevButtonAlpha { get; private set; }
    public float NextButtonAlpha { get; private set; }
    public float HintButtonAlpha { get; private set; }
    /// <summary>
    /// Scales the Lerp factor: at 60 frames per second t is about 10/60, or 0.17, so an alpha
    /// closes about a sixth of its gap each frame; frames longer than 0.1 s give t of 1 or more and
    /// jump straight to the target.
    /// </summary>
    private static float _sfFadeSpeed = 10.0f;

    // Transition indices
    public static int TR_ON_NEXT    = Animator.StringToHash("ON_NEXT");
    public static int TR_ON_INT     = Animator.StringToHash("ON_INT");
    public static int TR_ON_EXIT    = Animator.StringToHash("ON_EXIT");

    // Skip to the last state for debugging purposes
    public void SkipToLast()
    {
        // Jumps layer 0 to the last state; Update then raises IsEnding and, past the limit,
        // HasEnded.
        MainAnimator.Play(_lastStateHash, 0);
    }

    // Next
    public void GotoNext()
    {
        // Ignored unless the current state is a Next state; the Animator is re-enabled before
        // ON_NEXT is set.
        if(IsCurrentStateNext())
        {
            MainAnimator.enabled = true;
            MainAnimator.SetBool( TR_ON_NEXT, true );
            //
            mtaVC_Interaction ic = GetCurrentInteractable();
            if( ic )
            {
                ic.OnNext();
            }
        }
    }
    
    public mtaVC_Interaction [] Interactions()
    {
        // Returns the array itself, so callers fill or clear the four slots directly.
        return _Interactions;
    }
    //
    public void PausePlanTimer(bool bPause)
    {
        if( bPause )
        {
            // Resuming sets speed to 1 rather than restoring any earlier value.
            MainAnimator.speed = 0;
        }
        else
        {
            MainAnimator.speed = 1;
        }
    }

    // Force the first state
    public void ForceFirstState(bool bResetAllSubStates = false)
    {
        // Rewinds layer 0 to the first state at time 0 and re-classifies the state.
        MainAnimator.Play(_firstStateHash, 0, 0.0f);
        EvaluateCurrentStateType();
        if( bResetAllSubStates )
        {
            StartCoroutine( __ResetSubState() );
        }
    }
    //
    private IEnumerator __ResetSubState()
    {
        // Collects the child Animators now, then hides all except this object's for a frame and
        // shows them all again, so nested state machines start over.
        Animator[] childMechs = gameObject.GetComponentsInChildren< Animator >();
        yield return null; // DONT TOUCH THIS DISABLE/ENABLE for 2 frames, CODE USING IT!!!
        for (int i = 0; i < childMechs.Length; ++i)
        {
            if( gameObject != childMechs[i].gameObject )
            {
                childMechs[i].gameObject.SetActive(false);
            }
        }
        yield return null;
        for (int i = 0; i < childMechs.Length; ++i)
        {
            childMechs[i].gameObject.SetActive(true);
        }
    }

    // return true if we are in the last state
    public bool IsLastState()
    {
        // Reads the Animator's live state rather than the cached hash.
        return (MainAnimator.GetCurrentAnimatorStateInfo(0).nameHash == _lastStateHash);
    }

    void Awake()
    {
        cyrodorDebug.Assert(_lastStateName  != string.Empty, this.transform.name + ": Please specify the Last State Name");
        cyrodorDebug.Assert(_firstStateName != string.Empty, this.transform.name + ": Please specify the First State Name");
        _lastStateHash      = Animator.StringToHash("Base Layer." + _lastStateName);
        _firstStateHash     = Animator.StringToHash("Base Layer." + _firstStateName);

        MainAnimator        = GetComponent<Animator>();
        //
        HasEnded            = false;
        IsEnding            = false;
        IsBeginning         = false;
        HasBegun            = false;
        SceneCamera         = Camera.main;
        //
        ResetBtnAlphas();
    }
    //
    public void ResetBtnAlphas()
    {
        NextButtonAlpha     = 0.0f;
        HintButtonAlpha     = 0.0f;
        PrevButtonAlpha     = 0.0f;
    }
    void Start()
    {
    }

    //
    void Update()
    {
        //
        if( SceneCamera == null )
        {
            // Keeps retrying while no main camera exists; the stitcher reads SceneCamera to
            // unregister it from EasyTouch.
            SceneCamera = Camera.main;
        }

        // Get current state
        AnimatorStateInfo aCurrState    = MainAnimator.GetCurrentAnimatorStateInfo(0);
        //
        EvaluateCurrentStateType();
        // Classification runs first, so the ON_NEXT reset and the button logic below use this
        // frame's state type.
        CheckStateHasNext();
        //
        mtaVC_Interaction ic            = GetCurrentInteractable();
        
        //
        if( ic != null && ic.IsInteractionComplete )
        {
            // A completed interaction marks its order as achieved in the episode and sets ON_EXIT;
            // this repeats every frame while that interaction stays current and complete.
            if(mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher)
            {
                mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher.SetEpisodeStatus(ic.GetOrder());
            }
            MainAnimator.SetBool(TR_ON_EXIT, true);
            mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic(ref ic);
        }

        if (aCurrState.nameHash == _firstStateHash)
        {
            IsBeginning = true;
            // Normalized time past the level loader's limit marks the state as played far enough;
            // e.g. with a limit of 0.5, HasEnded rises halfway through the last state, while
            // IsEnding rises on its first frame.
            if (aCurrState.normalizedTime > mtaSingleton<mtaLevelLoader>.Instance.LevelLoadDeltaLimit)
            {
                HasBegun = true;
            }
        }
        if (aCurrState.nameHash == _lastStateHash)
        {
            IsEnding = true;
            if (aCurrState.normalizedTime > mtaSingleton<mtaLevelLoader>.Instance.LevelLoadDeltaLimit)
            {
                HasEnded = true;
            }
        }

        //
        bool bForward = true;
        if( mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher != null )
        {
            // Without a registered stitcher the plan assumes forward play.
            bForward = mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher.Forward();
        }
        ButtonAlphas(bForward);

        //
        mtaVC_Interaction newCurrInteraction = GetCurrentInteractable();
        // The current interaction is published to the game manager, and the Hint button shown,
        // only while playing forward.
        if( newCurrInteraction && bForward )
        {
            mtaSingleton<mtaGameManager>.Instance.CurrentInteraction = newCurrInteraction;
            HintButtonAlpha     = Mathf.Lerp(HintButtonAlpha, 1.0f, Time.deltaTime * _sfFadeSpeed);
        }
        else
        {
            mtaSingleton<mtaGameManager>.Instance.CurrentInteraction = null;
            HintButtonAlpha     = Mathf.Lerp(HintButtonAlpha, 0.0f, Time.deltaTime * _sfFadeSpeed);
        }
        _OnDrawGizmos();
    }

    //
    private void ButtonAlphas(bool bForward)
    {
        // Prev shows in Next states while moving forward, and during any interaction less than
        // half done; Next shows only in plain Next states, not NextWithInteractive.
        bool bVisiblePrevBtn    = (IsCurrentStateNext() && bForward);
        //
        mtaVC_Interaction ic    = GetCurrentInteractable();
        if( ic != null )
        {
            if( ic.InteractionProgression() < 0.5f )
            {
                bVisiblePrevBtn = true;
            }
        }
        
        //
        if( IsCurrentStateNext() )
        {
            NextButtonAlpha = Mathf.Lerp(NextButtonAlpha, 1.0f, Time.deltaTime * _sfFadeSpeed);
        }
        else
        {
            NextButtonAlpha = Mathf.Lerp(NextButtonAlpha, 0.0f, Time.deltaTime * _sfFadeSpeed);
        }
        

        //
        if( bVisiblePrevBtn )
        {
            PrevButtonAlpha = Mathf.Lerp(PrevButtonAlpha, 1.0f, Time.deltaTime * _sfFadeSpeed);
        }
        else
        {
            PrevButtonAlpha = Mathf.Lerp(PrevButtonAlpha, 0.0f, Time.deltaTime * _sfFadeSpeed);
        }
    }
    
    //
    private void _OnDrawGizmos()
    {
        // Draws only while the game manager is recording, as a green marker offset from the camera
        // during linear states.
        if( mtaSingleton<mtaGameManager>.Instance.IsRecording() == false )
        {
            return;
        }

        if( IsCurrentStateLinear() )
        {
            Gizmos.color = Color.green;
            Vector3 vPos = SceneCamera.transform.position;
            vPos.z += 5.0f;
            vPos.x -= 8.0f;
            Gizmos.DrawSphere( vPos, 0.5f );
        }
    }

    /*************** State Traversal Methods *******************/
    private void EvaluateCurrentStateType()
    {
        // Skips the scan when the hash is unchanged; an unknown hash is scanned again every frame
        // because the cache is not updated for it.
        int stateHash = MainAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
        if( _currentStateHash == stateHash )
        {
            return;
        }

        for (int i = 0; i < _lstStateInfos.Count; ++i)
        {
            if( _lstStateInfos[i].StateNameHash == stateHash )
            {
                _currentStateHash   = stateHash;
                _currStateType      = _lstStateInfos[i].StateType;
                return;
            }
        }
    }
    //
    private void CheckStateHasNext()
    {
        // We arrived at a new sub-state node
        // If it is a linear state, then set the ON_NEXT to false to guarantee a
        // transition to the next sub-state
        if ( IsCurrentStateLinear() ) 
        {
            MainAnimator.SetBool( TR_ON_NEXT, false );
        }
    }
    //
    public int NbOfInteractions()
    {
        int nCount = 0;
        // Counts slots whose interaction has been done; CountAchievements computes the same
        // number.
        for( int i = 0; i < 4; ++i )
        {
            if(_Interactions[i] != null && _Interactions[i].HasInteracted() )
            {
                ++nCount;
            }
        }
    	return nCount;
    }
    
    //
    public bool HasQueriedAllInteractions()
    {
        // Starts true, so empty slots, or no interactions at all, count as queried and let the
        // stitcher stage the next scene at once.
        bool bHaveQueried = true;
        //
        for( int i = 0; i < 4; ++i )
        {
            if( _Interactions[i] != null )
            {
                bHaveQueried &= _Interactions[i].Queried();
            }
        }
        return bHaveQueried;
    }
    //
    public int CountAchievements()
    {
        int nCount = 0;
        for( int i = 0; i < 4; ++i )
        {
            if(_Interactions[i] != null && _Interactions[i].HasInteracted() == true)
            {
                ++nCount;
            }
        }
        return nCount;
    }
    //
    public mtaVC_Interaction GetCurrentInteractable()
    {
        // Returns the lowest-index slot whose turn it is, or null if there is none.
        for( int i = 0; i < 4; ++i )
        {
            if( _Interactions[i] != null )
            {
                bool bCurrInteraction =  _Interactions[i].IsMyTurn();
                if( bCurrInteraction )
                {
                    return _Interactions[i];
                }
            }
        }
        return null;
    }
    //
    public bool IsCurrentStateLinear()
    {
        return _currStateType == StateInfo.eStateType.Linear;
    }
    public bool IsCurrentStateInteractive()
    {
        return _currStateType == StateInfo.eStateType.Interactive;
    }
    public bool IsCurrentStateNext()
    {
        return _currStateType == StateInfo.eStateType.Next;
    }
    public bool IsCurrentStateNextWithInteractive()
    {
        return _currStateType == StateInfo.eStateType.NextWithInteractive;
    }
    //
    public int GetCurrentStateHash()
    {
        return _currentStateHash;
    }
}
