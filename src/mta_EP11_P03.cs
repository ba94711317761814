/*
 * Taps push a cursor up and idle frames let it sink, and the main animator's secondary state is
 * played at the smoothed cursor position. The first tap of a run only starts the run and sets
 * ON_INT; later taps add 0.2, and every frame without a tap subtracts 0.015. The smoothed value
 * lerps toward the cursor. Above 0.9 the interaction completes; below 0.02 the run stops, the loop
 * state plays and the cursor restarts at 0.15.
 */
using UnityEngine;

public class mta_EP11_P03 : mtaVC_Interaction {


    public string _SecondaryState;
    public string _LoopIntState;

    int _SecondaryStateHash;
    int _LoopIntStateHash;


    Animator myAnim;
    int layerInt;
    bool isInteractionStarted;
    bool isInteractionOver;
    bool hasInteracted;
    bool isTapping;

    float curseurLerp;

    /// <summary>
    /// Starts halfway, and the smoothed value is copied from it in Awake.
    /// </summary>
    float curseur = 0.5f;

    float deltaPlus = 0.2f, deltaMoins = 0.015f;

    public override void Awake()
    {
        base.Awake();
        _SecondaryStateHash = Animator.StringToHash("Base Layer." + _SecondaryState);
        _LoopIntStateHash = Animator.StringToHash("Base Layer." + _LoopIntState);
        curseurLerp = curseur;
    }

    void Update ()
    {
        if (isInteractionOver) return;
        // Runs during the secondary state, the base turn, or the loop state that follows a failed
        // run.
        if(IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _LoopIntStateHash))
        {
            if (isTapping)
            {
                isTapping = false;
                if (!isInteractionStarted)
                {
                    hasInteracted = true;
                    isInteractionStarted = true;
                    _PlanTimer.MainAnimator.SetBool("ON_INT", true);
                }
                else curseur += deltaPlus;
            }
            else if(isInteractionStarted) curseur -= deltaMoins;
            if (curseurLerp > 0.9f)
            {
                isInteractionStarted = false;
                isInteractionOver = true;
                IsInteractionComplete = true;
            }
            else if(curseurLerp < 0.02f)
            {
                _PlanTimer.MainAnimator.SetBool("ON_INT", false);
                _PlanTimer.MainAnimator.Play(_LoopIntState);
                isInteractionStarted = false;
                curseur = 0.15f;
                // Set just above the 0.02 threshold so the reset does not fire again on the next
                // frame.
                curseurLerp = 0.021f;
            }
            if (isInteractionStarted)
            {
                curseurLerp = Mathf.Lerp(curseurLerp, curseur, Time.deltaTime * 4f);
                // Plays layer 0 at the smoothed value as normalized time, scrubbing the state
                // instead of letting it run.
                _PlanTimer.MainAnimator.Play(_SecondaryState, 0, curseurLerp);
            }
        }
	}

    public void Tap()
    {
        // Only sets a flag, which the next Update consumes.
        isTapping = true;
    }

    public override bool HasInteracted()
    {
        return hasInteracted;
    }
    
    public override float InteractionProgression()
    {
        return curseurLerp;
    }

    
    public override bool IsMyTurn()
    {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash) || base.IsMyTurn();
    }
    
}
