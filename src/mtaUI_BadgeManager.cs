/*
 * Drives three badge animators through their SCORE float and ENABLE bool, indexed by an
 * interaction's order. ManageBandge decides whether an interaction's badge is shown. On that
 * interaction's turn, once it has been interacted with, ManageBandge records the progression that
 * Update eases SCORE toward. ResetAll clears every badge, EnableAchievedBadges fills in earned
 * ones, and CompleteBadge pins a finished interaction's badge to full.
 */
using UnityEngine;

public class mtaUI_BadgeManager : MonoBehaviour {

	// -----------------------------------------------------------
	private bool		_bAchievemenetComplete	= false;		// all badges revealed or not 
	private float		_fProgression			= 0.0f;			// progression of the badge
	private int			_iProgressingBadge		= -1;
	// ------------------------------------------------------------

	public Animator[]	_AchievementsTors	= new Animator[3];	
	
	private mtaUI_BadgeManager() { }
	
	// asummes has the Badge image has been loaded from c_PlanTimer scene
	[HideInInspector]
	public void Hook(Sprite BadgeImage) 	{ 
		_iProgressingBadge = -1;
	}
	
	public void UnHook() 					{ }
	
	void Start ()							{ }
	
	void Update () {
		if(_iProgressingBadge != -1)
		{
			float	fAnimValue = _AchievementsTors[_iProgressingBadge].GetFloat("SCORE");
			// Moves a fifth of the gap per frame at deltaTime 0.04, so SCORE 0 heading for 1 reads
			// 0.2, then 0.36.
			fAnimValue = Mathf.Lerp(fAnimValue, _fProgression, Time.deltaTime * 5.0f);
			_AchievementsTors[_iProgressingBadge].SetFloat("SCORE", fAnimValue);
		}
	}
	
	public void ResetAll()
	{
		for(int i = 0; i < 3; i++)
		{
			_AchievementsTors[i].SetFloat("SCORE", 0.0f);
			_AchievementsTors[i].SetBool("ENABLE", false);							
		}
	}
	
	public void EnableAchievedBadges(ref bool[] Achievements)
	{
		// Achievements must not be longer than _AchievementsTors; a false entry leaves that badge
		// as it is.
		for(int i = 0; i < Achievements.Length; i++)
		{
			if(Achievements[i])
			{
				_AchievementsTors[i].SetBool("ENABLE", true);							
				_AchievementsTors[i].SetFloat("SCORE", 1.0f);
			}
		}
	}
	
	public bool ManageBandge(mtaVC_Interaction	interaction)
	{
		if(!interaction)
			return false;

		int iCurrOrder	= interaction.GetOrder();
		bool	bBadgeEnabled	= _AchievementsTors[iCurrOrder].GetBool("ENABLE");
		bool	bIsMyTurn	= interaction.IsMyTurn();		
		
		if(bIsMyTurn)
		{			
			// The first turn with a hidden badge only reveals it and stops any easing, returning
			// false.
			if(bBadgeEnabled == false)
			{
				_AchievementsTors[iCurrOrder].SetBool("ENABLE", true);
				_iProgressingBadge	= -1;
				return false;
			}
			else if(interaction.HasInteracted()) // ie. if enabled and you are time-lapsing
			{
				_fProgression			= interaction.InteractionProgression();
				_iProgressingBadge		= iCurrOrder;
				return true; // enabled
			}
		}
		else if(bBadgeEnabled == true) // not my turn and badge is enabled
		{
			if(interaction.HasInteracted() == true) // not my turn & not the first time I have seen it
			{
				_AchievementsTors[iCurrOrder].SetFloat("SCORE", 1.0f);
			}
			
			return	true;
		}
		
		// Reached on the interaction's turn when the badge is enabled but not yet interacted with,
		// leaving _iProgressingBadge unchanged. Also reached when it is neither the interaction's
		// turn nor an enabled badge.
		return false;
	}

	public void CompleteBadge(mtaVC_Interaction	interaction) {
	
		if(interaction.IsInteractionComplete)
		{
			int	iCurrOrder	= interaction.GetOrder();
			_AchievementsTors[iCurrOrder].SetFloat("SCORE", 1.0f);
		}
	}
	
	public bool AchievemenetComplete()	{ 
		return _bAchievemenetComplete;
	}
	
	public void SetGameAvailable()		{
	}
}
