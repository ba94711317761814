/*
 * Runs the same wheel scrubbing as the ice-heat interaction, but winds the other way. The summed
 * angle is kept above zero and drives the main animator's time while that animator is in the
 * secondary state. Reaching 0.6 of the clip ends the interaction and starts the end-scene
 * coroutine.
 */
using UnityEngine;

public class mta_EP03_P05 : mtaVC_Interaction {

	public string _SecondaryState;
	private int _SecondaryStateHash;

	public Transform 	_Rotator;
	private bool 		_bHasInteracted;
	private float 		_fAnimTime;
	
	private Vector2 	mdVector 			= new Vector2();
	private float 		_fTotalDelta;
	
	public float 		_NumberOfRotations 	= 3.0f;
	
	#region Life cycle
	
	public override void Awake()
	{
		base.Awake ();
		
		_SecondaryStateHash	= Animator.StringToHash("Base Layer." + _SecondaryState);
	}
	
	void Update ()
	{
		if( IsInLinearMode )
			return;
		
		if( mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash))
		{
			// Scrubbing stops at 0.6 of the clip; the first frame past it jumps to 1, so the
			// branch below runs only once.
			if( _fAnimTime < 0.6f )
			{
				if( !mtaHelpers.IsFingerDown() )
				{
					_fTotalDelta = Mathf.Lerp(_fTotalDelta, 0.0f, Time.deltaTime);
				}
				
				// With 3 rotations, a sum of 648 degrees gives 0.6.
				_fAnimTime = Mathf.Clamp01(_fTotalDelta/ (_NumberOfRotations * 360.0f));
				mtaHelpers.PlayCurrAnimInState(_PlanTimer.MainAnimator, _fAnimTime);
			}
			else if( _fAnimTime < 1.0f )
			{
				_fAnimTime = 1.0f;
				// Set to 1 here, so the end coroutine starts once.
				StartCoroutine(__EndScene(2.0f));
			}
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
		mdVector			    = (rotatorScreen - fromLine).normalized;
	}
	
	public void mta_ET_OnRotateWheel( Vector2 fromLine )
	{
		Vector2 rotatorScreen 	= _PlanTimer.SceneCamera.WorldToScreenPoint(_Rotator.position);
		Vector2 newPosn			= (rotatorScreen - fromLine).normalized;
		
		float angle 			= Vector2.Angle(newPosn, mdVector);
		Vector3 cross 			= Vector3.Cross(newPosn, mdVector);
		
		if(cross.z < 0)
		{
			angle = -angle;
		}
		
		float newTotalDelta 				= _fTotalDelta + angle;
		
		// Only steps that keep the sum positive are applied.
		if(newTotalDelta > 0.0f)
		{
			_Rotator.Rotate(Vector3.back, angle);
			_fTotalDelta = newTotalDelta;
		}
		
		mdVector = newPosn;
	}
	#endregion
	
	#region Accessors
	public override bool HasInteracted()
	{
		return _bHasInteracted;
	}
	
	public override float InteractionProgression()
	{
		// Rescales the 0–0.6 range to 0–1; for example, a time of 0.3 reports 0.5.
		return Mathf.Clamp01(_fAnimTime/0.6f);
	}
	
	public override bool IsMyTurn()
	{
		return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _SecondaryStateHash);
	}
	#endregion
}
