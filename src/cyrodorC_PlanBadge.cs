/*
 * Shows badges for the player's plan interactions. Awake loads the META_HUD scene unless no-UI
 * mode is on, and LateInitialize finds the badge manager, retried from Update until one is found.
 * Each frame, an interaction held for over five frames is passed to the manager, then completed
 * once it ends.
 */
using UnityEngine;

public class cyrodorC_PlanBadge : MonoBehaviour
{
	[SerializeField]
	public Sprite		_AchievementImage;
	
	[SerializeField]
	public Sprite		_BadgeImage;
	
	mtaUI_BadgeManager		_BadgeMgr		= null;
	cyrodorC_PlanStitcher		_PlanStitcher	= null;
	int						_iFrame			= 0;
	
	mtaVC_Interaction		_CurrInteraction	= null;
	mtaVC_Interaction		_PrevInteraction	= null;
	
	void Awake()
	{
		if (mtaSingleton<mtaGameManager>.Instance.EnableNoUIMode == false)
		{
			mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevelAdditive("META_HUD");
		}
	}
	
	void Start()
	{
		LateInitialize();
	}
	
	public void LateInitialize()
	{
		_BadgeMgr	= GameObject.FindObjectOfType<mtaUI_BadgeManager>();
		if (_BadgeMgr == null) return;
		
		_PlanStitcher	= GetComponent<cyrodorC_PlanStitcher>();
		
		_BadgeMgr.Hook(_BadgeImage);
		_iFrame	= 0;
		
		_BadgeMgr.EnableAchievedBadges(ref _PlanStitcher.GetPlayerEpisode().Achievement);
	}
	
	void Update()
	{
		if (_BadgeMgr == null)
		{
			LateInitialize();
			if (_BadgeMgr == null)
			{
				return;
			}
		}
		
		cyrodorC_PlanTimer		Timer		= _PlanStitcher.GetCurrentPlanTimer();
		if (Timer == null) return;
		
		mtaVC_Interaction	Interaction	= Timer.GetCurrentInteractable();
		
		if (Interaction != null)
		{
			// Orders above 2 return early, which skips the counter, completion and availability
			// checks for this frame.
			if (Interaction.GetOrder() > 2)
			{
				return;
			}
			
			_CurrInteraction	= Interaction;
			_iFrame++;
		}
		
		// When ManageBandge returns true, the interaction moves to _PrevInteraction, so it is
		// handed over only once.
		if (_iFrame > 5 && _BadgeMgr.ManageBandge(_CurrInteraction))
		{
			_PrevInteraction	= _CurrInteraction;
			_CurrInteraction	= null;
		}
		
		if (Interaction == null)
		{
			// Losing the interaction resets the count, so the next interaction again waits six
			// frames.
			_iFrame	= 0;
			if (_PrevInteraction)
			{
				_BadgeMgr.CompleteBadge(_PrevInteraction);
				_PrevInteraction	= null;
			}
		}
		
		if (_PlanStitcher.HaveAchieved() > 0)
		{
			_BadgeMgr.SetGameAvailable();
		}
	}
}
