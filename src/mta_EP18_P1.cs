/*
 * Turns a wheel by circular dragging and completes after three full turns. Each rotate event
 * measures the signed angle swept around the wheel's screen-space center since the previous event.
 * Only positive sweeps rotate the object and add to the total. Update scrubs the turn-wheel state
 * by the fraction of the current turn; past 1080 degrees it marks completion and clears ON_EXIT a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class mta_EP18_P1 : mtaVC_Interaction
{
    public string _TurnWheelStateName;
    public Transform _TurnableObject;
	
    int _TurnWheelStateHash;
    bool _bOptedToTurn;
    float _fTotalDelta;
    bool _bHasInteracted;
    Vector2 mdVector = new Vector2();

    public override void Awake()
    {
        base.Awake();
        _TurnWheelStateHash = Animator.StringToHash("Base Layer." + _TurnWheelStateName);
    }
    public override bool IsMyTurn()
    {
        if (_PlanTimer.MainAnimator.GetCurrentAnimatorStateInfo(0).nameHash == _TurnWheelStateHash)
        {
            return true;
        }
        return base.IsMyTurn();
    }
    void Start()
    {
    }
    void Update()
    {
        if (!_PlanTimer.IsCurrentStateInteractive())
            return;
        if (!_bOptedToTurn)
            return;
        if (_PlanTimer.GetCurrentStateHash() == _TurnWheelStateHash)
        {
            if (_fTotalDelta > 1080f)
            {//do what you need to do once the user has turned jysqu'a x times.
                if (!IsInteractionComplete)
                {
                    StartCoroutine(__UnSwitchOnExit());
                    IsInteractionComplete = true;
                }
                _bHasInteracted = true;
            }
            else
            { //Update the animation based on the percentage trugh the our stuffs. You can swap the 360f with the total angle in a full spin.
                // Normalized time repeats each turn: a total of 450 degrees plays the state at
                // 90/360 = 0.25.
                _PlanTimer.MainAnimator.Play(_TurnWheelStateHash, 0, ((_fTotalDelta % 360f) / 360f));
            }
        }
    }

    IEnumerator __UnSwitchOnExit()
    {
        yield return new WaitForSeconds(1f);
        _PlanTimer.MainAnimator.SetBool("ON_EXIT", false);
    }

    public void mta_ET_OnRotateWheel(Vector2 fromLine)
    {
        
        Vector2 wheelCenter = _PlanTimer.SceneCamera.WorldToScreenPoint(_TurnableObject.position);
        Vector2 newVector = (wheelCenter - fromLine).normalized;
        float fAngle = Vector2.Angle(newVector, mdVector);

        //Distinguish between Clockwise and Inverse Clockwise rotation:
        Vector3 cross = Vector3.Cross(newVector, mdVector);

        // Makes the angle signed, since Vector2.Angle alone is always 0..180, so one sweep
        // direction is positive and the other negative.
        if (cross.z < 0)
            fAngle = -fAngle;
        if (fAngle > 0) 
        {//force de rotation
            _TurnableObject.Rotate(Vector3.up, fAngle );
            _fTotalDelta += fAngle;
        }
       // Stored even when the sweep was negative, so backward motion is dropped rather than
       // subtracted later.
       mdVector = newVector;
        
    }

    public void mta_ET_OnRotateWheelStart(Vector2 fromLine)
    {//the delta = 0
        if (!_bOptedToTurn)
        {
            _bOptedToTurn = true;
            _PlanTimer.MainAnimator.SetBool(Animator.StringToHash("ON_TOUCH_WHEEL"), true);
        }
        // we compute the new direction.
        Vector2 wheelCenter = _PlanTimer.SceneCamera.WorldToScreenPoint(_TurnableObject.position);
        // Resets the reference direction at each drag start, so the first rotate event measures
        // from the new touch point.
        mdVector = (wheelCenter - fromLine).normalized;
    }
    public override bool HasInteracted()
    {
        // True as soon as a drag has started on the wheel, before any turning.
        return _bHasInteracted | _bOptedToTurn;
    }
    public override float InteractionProgression()
    {
        return _fTotalDelta / 1080f;
    }
}
