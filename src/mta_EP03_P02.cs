/*
 * Drives a drag-to-rotate wheel that scrubs the main animator's clip while that animator is in the
 * configured state, and a second animator that melts once the wheel is past halfway. The touch
 * handlers turn finger motion around the rotator's screen position into a signed angle, summed in
 * _fTotalDelta and kept below zero. Update maps that sum to a 0–1 time. Crossing the halfway mark
 * starts a FadeSpeed coroutine that eases _fCloteAnimDelta toward 1 or 0, and _EarthState lets a
 * fade in only one direction run at a time.
 */
using System.Collections;
using UnityEngine;

public class mta_EP03_P02 : mtaVC_Interaction
{
	public Transform _Globe;
	public string _IceHeatState;
	
	public enum eEarthState
	{
		None = 0,
			
		Heating,
		Cooling
	}
	
	public Animator 	_Clote;
	public float 		_NumberOfRotations 	= 3.0f;
	public Transform 	_Rotator;
	
	private int 		_IceHeatStateHash;
	private float 		_fAnimTime;
	private bool 		_bHasInteracted;
	private eEarthState	_EarthState;
	private float 		_fCloteAnimDelta;
	private bool 		_bMelted;
	private Vector2 	mdVector 			= new Vector2();
	private float 		_fTotalDelta;
	
	#region Life cycle
	
	public override void Awake()
	{
		base.Awake ();
		
		_IceHeatStateHash	= Animator.StringToHash("Base Layer." + _IceHeatState);
	}
	
	public override bool IsMyTurn()
	{
		return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _IceHeatStateHash);
	}
	
	void Update()
	{
		if( IsInLinearMode )
			return;
		
		if( mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _IceHeatStateHash))
		{
			if( !mtaHelpers.IsFingerDown() )
			{
				// With no finger on screen the sum relaxes toward 0 each frame, so progress slips
				// back unless the wheel is held.
				_fTotalDelta = Mathf.Lerp(_fTotalDelta, 0.0f, Time.deltaTime);
			}
			// The sum is negative, so dividing by a negative full span gives a positive fraction:
			// with 3 rotations, -540 degrees maps to 0.5.
			_fAnimTime = Mathf.Clamp01(_fTotalDelta/ (-_NumberOfRotations * 360.0f));
			
			float temp = _fAnimTime * -30.0f;
			
			if( _fAnimTime < 0.95f )
			{
				mtaHelpers.PlayCurrAnimInState(_PlanTimer.MainAnimator, _fAnimTime);
			}
			else
			{
				_fAnimTime = 1.0f;
				IsInteractionComplete = true;	
			}
			
			// temp is below -15 exactly when _fAnimTime exceeds 0.5. When the wheel crosses that
			// line, the state is first set to None, which makes the running fade quit; the next
			// frame then starts a fade the other way.
			if( temp < -15.0f )
			{
				if(_EarthState == eEarthState.None)
				{
					_EarthState = eEarthState.Heating;
					StartCoroutine(FadeSpeed(1.0f));
				}
				
				if(_EarthState != eEarthState.Heating)
				{
					_EarthState = eEarthState.None;
				}
			}
			else 
			{
				if(_EarthState == eEarthState.None)
				{
					_EarthState = eEarthState.Cooling;
					StartCoroutine(FadeSpeed(0.0f));
				}
				
				if(_EarthState != eEarthState.Cooling)
				{
					_EarthState = eEarthState.None;
				}
			}
		}
		
		AnimatorStateInfo stateInfo  = _Clote.GetCurrentAnimatorStateInfo(0);
		
		// This block runs even outside the tracked state; once the fade pushes the melt past 0.95,
		// the melted flag is set and the block stops.
		if( !_bMelted )
		{
			if( _fCloteAnimDelta < 0.95f )
			{
			    _Clote.Play( stateInfo.nameHash, 0, ( _fCloteAnimDelta ) );
			}
			else
			{
				_Clote.SetBool("ON_MELTED", true);
				_bMelted = true;
				_bHasInteracted = true;
			}
		}
	}
	
	private IEnumerator FadeSpeed(float fTo)
	{
		float fDiff = Mathf.Abs(fTo - _fCloteAnimDelta);
		
		while( fDiff > 0.05f )
		{
			_fCloteAnimDelta = Mathf.Lerp(_fCloteAnimDelta, fTo, Time.deltaTime * 1.0f);
			fDiff = Mathf.Abs(fTo - _fCloteAnimDelta);
			
			if( _EarthState == eEarthState.None )
				yield break;
			
			yield return null;
		}
		
		// Only a fade that gets within 0.05 of 1 re-enables the main animator; a fade that quits
		// early does not.
		if( fTo == 1.0f )
		{
			_PlanTimer.MainAnimator.enabled = true;
		}
	}
	#endregion
	
	#region Touch Events
	public void mta_ET_OnRotateWheelStart( Vector2 fromLine )
	{
		if( !_bHasInteracted )
		{
			_bHasInteracted = true;
			
			_PlanTimer.MainAnimator.SetBool(cyrodorC_PlanTimer.TR_ON_INT, true);
		}

		Vector2 rotatorScreen 	= _PlanTimer.SceneCamera.WorldToScreenPoint(_Rotator.position);
		// The direction from the touch to the rotator on screen is the reference that the next
		// drag event measures its angle from.
		mdVector			    = (rotatorScreen - fromLine).normalized;
	}
	
	public void mta_ET_OnRotateWheel( Vector2 fromLine )
	{
		Vector2 rotatorScreen 	= _PlanTimer.SceneCamera.WorldToScreenPoint(_Rotator.position);
		Vector2 newPosn			= (rotatorScreen - fromLine).normalized;
		
		float angle 			= Vector2.Angle(newPosn, mdVector);
		Vector3 cross 			= Vector3.Cross(newPosn, mdVector);
		
		// Vector2.Angle is unsigned (0 to 180), so the z of the cross product gives the turning
		// sense.
		if(cross.z < 0)
		{
			angle = -angle;
		}
		
		float newTotalDelta 				= _fTotalDelta + angle;
		
		// A step is kept only if the sum stays below zero, so the wheel winds one way only; the
		// reference direction moves on either way.
		if(newTotalDelta < 0.0f)
		{
			_Rotator.Rotate(Vector3.back, angle);
			_fTotalDelta = newTotalDelta;
		}

		Debug.Log(_fTotalDelta);
		
		mdVector = newPosn;
	}
	#endregion
	
	public override void OnNext ()
	{
		base.OnNext();
		
		_PlanTimer.MainAnimator.enabled = true;
	}
	#region Accessors
	public override bool HasInteracted()
	{
		return _bHasInteracted;
	}
	
	public override float InteractionProgression()
	{
		return _fAnimTime;
	}
	#endregion
}
