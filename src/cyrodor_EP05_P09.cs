/*
 * Runs a two-stage swipe interaction. A rightward swipe stronger than _SwipeStrength during the
 * interaction state sets ON_INT and half progress. One during the wind loop state sets ON_INT2,
 * full progress and completion. After the first strong swipe, the turn is held until the scene
 * timer is ending.
 */
using UnityEngine;

public class cyrodor_EP05_P09 : mtaVC_Interaction
{
	public string _WindLoopState;
	
	private int 		_WindLoopStateHash;
	
	private bool		_bHasInteracted = false;
	
	private float		_fInteractionProgression;
	private bool		_bIsMyTurn;

	public float _SwipeStrength = 10.0f;

	public override bool HasInteracted()
	{
		return _bHasInteracted;
	}
	
	public override float InteractionProgression()
	{
		return _fInteractionProgression;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		_WindLoopStateHash = Animator.StringToHash("Base Layer." + _WindLoopState);
	}
	
	public override bool IsMyTurn()
	{
		return base.IsMyTurn() || _bIsMyTurn;
	}

	void Update()
	{
		if(_bHasInteracted)
		{
			if(_PlanTimer.IsEnding)
			{
				_bIsMyTurn = false;
			}
		}
	}

	public void cyrodor_OnSwipeStart(Vector2 dir)
	{
		if(!IsMyTurn()) return;

		// Only the x component is compared, so leftward or weak swipes do nothing.
		if(dir.x > _SwipeStrength)
		{
			_bHasInteracted = true;
			_bIsMyTurn = true;
			
			if(mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _InteractionStateHash))
			{
				_PlanTimer.MainAnimator.SetBool("ON_INT", true);
				_fInteractionProgression = 0.5f;
			}
			else if(mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _WindLoopStateHash))
			{
				_PlanTimer.MainAnimator.SetBool("ON_INT2", true);
				_fInteractionProgression = 1.0f;
				
				IsInteractionComplete = true;
			}
		}
	}
}
