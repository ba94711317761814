/*
 * Runs a fruit-picking interaction. A pick is accepted only while the man's animator is idle; it
 * sets ON_INT on the scene animator and a bool named after the fruit on the man's animator. Fruits
 * not named FAIL_ are counted by instance id after 0.5 s, without duplicates. Update clears the
 * fruit bool some 30 frames after the man leaves idle. The interaction completes once four
 * distinct fruits are counted and the man is idle again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cyrodor_EP05_P04 : mtaVC_Interaction
{

	private string _LastSelected = string.Empty;

	List<int> _TouchedFruits = new List<int>();
	
	void Start()
	{
		
	}

	void Update()
	{
		if(_bHasInteracted)
		{
			if(!mtaHelpers.IsAnimatorStateAt(_ManAnimator, _ManIdleStateHash))
			{
				// Counts frames from 1 while the man is out of idle; at 31 the fruit bool is
				// cleared and counting stops.
				if(_iSelected > 0)
					_iSelected++;
				if(_iSelected > 30)
				{
					_iSelected = 0;
					_ManAnimator.SetBool(_LastSelected, false);
				}
			}
			
			if(_TouchedFruits.Count == 4)
			{
				if(!_PlanTimer.MainAnimator.GetBool(_LastSelected))
				{
					if(mtaHelpers.IsAnimatorStateAt(_ManAnimator, _ManIdleStateHash))
					{
						IsInteractionComplete = true;
					}
				}
			}
		}
	}

	IEnumerator GotoIdle(int iValue)
	{
		while(true)
		{
			// Eases IDELE toward iValue at rate 3 per second; it steps once, then keeps going each
			// frame only while _bFade is true.
			float fIdle = _ManAnimator.GetFloat("IDELE");
			fIdle = Mathf.Lerp(fIdle, (float)iValue, Time.deltaTime * 3);
			_ManAnimator.SetFloat("IDELE", fIdle);

			if(!_bFade) yield break;
			else yield return new WaitForEndOfFrame();
		}
	}

	public override bool HasInteracted()
	{
		return _bHasInteracted;
	}
	
	public override float InteractionProgression()
	{
		// Four fruits make it whole: three counted fruits give 0.75.
		return (float)_TouchedFruits.Count / 4f ;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// Hashes use the full Base Layer path so they match the animator state checks.
		_FruitPickerStateHash = Animator.StringToHash("Base Layer." + _FruitPickerState);
		_ManIdleStateHash = Animator.StringToHash("Base Layer." + _ManIdleState);
	}
	
	public override bool IsMyTurn()
	{
		// Also the turn while the scene animator is in the fruit-picking state.
		return base.IsMyTurn() || mtaHelpers.IsAnimatorStateAt(_PlanTimer.MainAnimator, _FruitPickerStateHash);
	}

	public void cyrodor_OnPickFruit(GameObject goFruit)
	{
		if(!mtaHelpers.IsAnimatorStateAt(_ManAnimator, _ManIdleStateHash)) return;

		_bHasInteracted = true;
		_PlanTimer.MainAnimator.SetBool("ON_INT", true);
		_ManAnimator.SetBool(goFruit.name, true);
		_LastSelected = goFruit.name;
		_iSelected = 1;

		// FAIL_ fruits still play their animation but never count toward the four.
		if(goFruit.name.StartsWith("FAIL_")) return;

		StartCoroutine(AddTouchedFruit(goFruit.GetInstanceID()));
	}

	IEnumerator AddTouchedFruit(int id)
	{
		yield return new WaitForSeconds(0.5f);
		
		// Counted once per fruit, so picking the same fruit again does not add progress.
		if(!mtaHelpers.ListContains<int>(ref _TouchedFruits, id))
		{
			_TouchedFruits.Add(id);
		}
	}

	public string _FruitPickerState;
	public Animator		_ManAnimator;
	public string 		_ManIdleState;
	
	private bool		_bHasInteracted = false;
	private int         _FruitPickerStateHash;
	private int 		_ManIdleStateHash;
	
	private int 		_iSelected;
	private bool		_bFade;
}
