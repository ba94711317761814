/*
 * Turns a crank: horizontal drag builds a rotation total, and the main animator's screw state is
 * scrubbed by that total as a fraction of 360. Drag events only build the total. Update does the
 * scrubbing while the main animator is in the screw state. Once the fraction passes 0.8, Update
 * marks the interaction complete and stops.
 */
using UnityEngine;
using System.Collections;

public class mta_EP10_P03 : mtaVC_Interaction {

    public string _ScrewState;


    public Transform _Poignees;


    float _fTotalRotation;

    int _ScrewStateHash;

    bool _bHasInteracted;

    float _fProgression;

    bool _bTurned;

    bool _bRunningRev;



    void Update()
    {
        if (!IsMyTurn()) return;

        if (!_bHasInteracted) return;
        if ( _bTurned) return;

       

        

        if (mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _ScrewStateHash))
        {
            float fProgress = _fTotalRotation / 360.0f;
            float fStatePos = Mathf.Clamp(fProgress, 0.0f, 1.0f);
            _fProgression = fStatePos;
            

            // For example, 290 gives about 0.806 and completes, while 288 is exactly 0.8 and does
            // not.
            if (fProgress > 0.8f)
            {
                _fTotalRotation = 0;
                IsInteractionComplete = true;
                _bTurned = true;

                // Progress reads as full once the crank counts as turned.
                _fProgression = 1;
            }


            mtaHelpers.PlayCurrAnimInState(_PlanTimer.MainAnimator, fStatePos);
        }
    }

    public override float InteractionProgression()
    {
        return _fProgression; 
    }

    public override bool HasInteracted()
    {
        return _bHasInteracted; 
    }

    public override void Awake()
    {
        base.Awake();
        _ScrewStateHash = mtaHelpers.BaseLayerHash(_ScrewState);
    }

    public override bool IsMyTurn()
    {
        return mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _ScrewStateHash) || base.IsMyTurn();
    }

    public void mta_ET_TurnManivelle(Vector2 vDelta)
    {
        if (!IsMyTurn()) return;

        // Leftward drag turns forward. The 306 cap is 0.85 of a turn, which is still above the 0.8
        // needed to finish.
        _fTotalRotation += (-vDelta.x);
        _fTotalRotation = Mathf.Clamp(_fTotalRotation, 0, 306);
        _bHasInteracted = true;

        _PlanTimer.MainAnimator.SetBool("ON_INT", true);

        
    }


    /// <summary>
    /// Eases the rotation total back toward zero every frame and stops once it is approximately
    /// zero.
    /// </summary>
    IEnumerator __Rev()
    {
        _bRunningRev = true;

        while(true)
        {
            // Moves a deltaTime-sized fraction of the remaining distance, so the decay slows as
            // the total shrinks.
            _fTotalRotation = Mathf.Lerp(_fTotalRotation, 0, Time.deltaTime);

            if ( Mathf.Approximately(_fTotalRotation, 0))
            {
                _bRunningRev = false;
            }

            if (!_bRunningRev)
            {
                yield break;
            }


            yield return new WaitForEndOfFrame();
        }

    }

}
