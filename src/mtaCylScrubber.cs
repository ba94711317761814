/*
 * Turns a cylinder about its up axis as a finger drags sideways. The accumulated angle is kept
 * between zero and 360 times _fRotations, and it is mirrored to the game manager's
 * ScrubberPosition when a user exists. Dragging counts only after the mta_ET_GrabCyl event, and
 * lifting the finger ends the grab.
 */
using UnityEngine;

public	class	mtaCylScrubber	:	mtaVCScrubber
{
	
	private	bool	_bCylGrabbed	= false;
	private	Transform	_CylTr;


	
    private float _fTotalDelta = 0;
	private float _fUpperLimit		= 0;
	
	void Awake()
	{
		_CylTr				= gameObject.transform;
		
		if(mtaSingleton<mtaGameManager>.Instance.HasCurrentUser)
			_fTotalDelta		= mtaSingleton<mtaGameManager>.Instance.ScrubberPosition;

		// With _fRotations at 2 the limit is 720 degrees.
		_fUpperLimit	= 360.0f * _fRotations;
	} // end of Awake
	
	void Update()
    {
		// wait for a fingerup
		if(!mtaHelpers.IsFingerDown())
		{
			_bCylGrabbed	= false;
			IsDragging = false;
			return;
		}

		if(_bCylGrabbed)
		{			
			Vector2	vDelta		= new Vector2();
			mtaHelpers.GetDeltaPosition(ref vDelta);
			float	fRotation	= -vDelta.x;
			
			// why & 3.0 on Android
			if(Application.platform != RuntimePlatform.Android)
				fRotation /= 3.0f;
			else
			{
				fRotation *= 3.0f;
			}

			
			// A 6-pixel rightward drag off Android gives fRotation -2, so the total grows by 2
			// degrees.
			float	fWouldBeDelta	= _fTotalDelta - fRotation;
			
			
			// A step that would leave the range is dropped whole rather than clamped to the limit.
			if(mtaHelpers.IsWithin(fWouldBeDelta, 0, _fUpperLimit))
			{
				_CylTr.Rotate(Vector3.up, fRotation);
				_fTotalDelta = fWouldBeDelta;
				IsDragging = true;
			}
		}		

		if(mtaSingleton<mtaGameManager>.Instance.HasCurrentUser)
			mtaSingleton<mtaGameManager>.Instance.ScrubberPosition	= _fTotalDelta;
		
    } // end of Update
	
	public override bool IsTimeLapsing()
	{		return _bCylGrabbed;	}
	
	public 	override float 	GetScrubDelta()
	{
		return	Mathf.Clamp01(_fTotalDelta/_fUpperLimit);
	}
	public	override	float			GetUpperLimit()
	{
		return	_fUpperLimit;	
	}
	public 	override 	void 			RollToPosition()								{}
	public 	override 	float 			GetTotalDelta()									{	return	_fTotalDelta;	}

	// -----------------------------------------
	// EVENTS
	// -----------------------------------------
	public void mta_ET_GrabCyl() { _bCylGrabbed = true; }
}
