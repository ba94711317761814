using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// In-game overlay: pause menu, voice and subtitle menus, next/previous/hint buttons with alpha
/// driven by the plan stitcher, scene fading and click analytics.
/// </summary>
public class mta_HUD : MonoBehaviour 
{
	// -------------------------
	private	bool						_bPaused;
	public	Animator					_MasterMenuAnimator;
	public	Animator					_Fader;
	
	public	GameObject					_Carte;
	public	GameObject					_UserScreen;
	public	GameObject					_Etoiles;
	public	GameObject					_Trophee;
	
	public	Animator					_Voix;
	public	Animator					_Soustitre;
	
	public	string						_Version;
	
	public	Image						_NextBtnImage;
	public	Image						_PreviousBtnImage;
	public	Image						_HintBtnImage;
    public  GameObject[]                _HintingIcons;
	
	private GameObject					_goNextBtn;
	private	cyrodorC_PlanStitcher 			_PlanStitcher;
	
	private	GameObject					_CurrHinting;
	
	GameObject	CurrDownElement		= null;
	GameObject	CurrDownMenu		= null;

	/// <summary>
	/// Hashed once so the fader coroutines can compare the current state against it each frame.
	/// </summary>
	static int st_FADER_BLACK_STATE			= Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FADER_BLACK");
	
	void Start()
	{
		_PlanStitcher		= FindObjectOfType(typeof(cyrodorC_PlanStitcher)) as cyrodorC_PlanStitcher;
	
		// No plan stitcher means this is not an episode scene; a plan timer without a stitcher is
		// treated as a trailer, neither as the trophy room.
		if(!_PlanStitcher)
		{
			if(!FindObjectOfType(typeof(cyrodorC_PlanTimer))) // we are in a trophy room
			{
				_Trophee.SetActive(true);
				_Carte.SetActive(false);
			}
			else // we are in a trailer
			{
				_UserScreen.SetActive(false);
				_HintBtnImage.gameObject.SetActive(false);
				_PreviousBtnImage.gameObject.SetActive(false);
				_NextBtnImage.gameObject.SetActive(false);
			}
			
			_Etoiles.SetActive(false);
		}
		else
			_UserScreen.SetActive(false);

        // security zeroing (cf bugs from developping)

		Color	col = _NextBtnImage.color;
		// Buttons start fully transparent so they don't flash before Update takes their alpha from
		// the plan stitcher.
		col.a = 0;
		_NextBtnImage.color = col;
		
		_PreviousBtnImage.color = col;
		
		col				= _HintBtnImage.color;
		col.a			= 0;		
		_HintBtnImage.color = col;
		
		// Both menus are set from the saved localization state so the toggles match current
		// settings when the scene opens.
		SetUpMenuItems(ref _Voix, mtaSingleton<mtaLocalization>.Instance.VoiceLanguage, mtaSingleton<mtaLocalization>.Instance.WithVoice); 
		SetUpMenuItems(ref _Soustitre, mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage, mtaSingleton<mtaLocalization>.Instance.WithSubtitles); 
	
	} // end of Start
	
	void SetUpMenuItems(ref Animator menuItem, MetaLanguage lang, bool	bEnabled)
	{
		// Without player data the menu animators are left in their default state.
		if(mtaSingleton<mtaGameManager>.Instance.GetPlayerData() == null)
			return;
	
		menuItem.SetBool("btn_NONE", false);
		menuItem.SetBool("btn_FR", false);
		menuItem.SetBool("btn_EN", false);

		// Exactly one of btn_NONE, btn_FR and btn_EN is left true; a language other than English
		// or French leaves all three false.
		if(!bEnabled)
		{
			menuItem.SetBool("btn_NONE", true);
			return;
		}
	
		switch(lang)
		{
		case MetaLanguage.English:
			menuItem.SetBool("btn_EN", true);
			break;
		case MetaLanguage.French:
			menuItem.SetBool("btn_FR", true);
			break;
		}
	}
	
	void Update() 
	{
		if(_PlanStitcher == null)
			return;
		
		Color	col				= _NextBtnImage.color;
		col.a					= _PlanStitcher.GetNextBtnAlpha();
		_NextBtnImage.color		= col;
		
		col						= _PreviousBtnImage.color;
		col.a					= _PlanStitcher.GetPrevBtnAlpha();
		_PreviousBtnImage.color	= col;
		
		col						= _HintBtnImage.color;
		col.a					= _PlanStitcher.GetHintBtnAlpha();		
		_HintBtnImage.color		= col;
		
		// if a hinting is attached check if it auto-dies while the timer continues
		if(_CurrHinting && !_CurrHinting.activeSelf)
		{
			_HintBtnImage.gameObject.GetComponent<Button>().interactable = true;
			_CurrHinting							= null;
		}
	}
		
	public void mta_OnClickPause(Animator an)
	{		
		// The same button both pauses and resumes; the flag toggles on each click.
		_bPaused = !_bPaused;
		
		if(_bPaused)
		{			
			mtaSingleton<mtaGameManager>.Instance.PauseGame(true);	

			// enabled the flower shape (and inside)
			_MasterMenuAnimator.SetBool("ON_TAP", true);
			
			// zoom in on this button
			an.SetBool("Disabled", true);
		}
		else
		{	
			mtaSingleton<mtaGameManager>.Instance.UnPauseGame(true);
			
			// disabled
			_MasterMenuAnimator.SetBool("ON_TAP", false);		
			an.SetBool("Normal", true);
			
			// a specific case see: Roll_Down_Menu
			if(CurrDownMenu != null)
			{
				CurrDownMenu.GetComponent<Animator>().SetBool("ON_TAP", false);
				CurrDownMenu = null;
			}
		}
	}
	
	public void mta_OnClickedHint()	
	{
		if(_PlanStitcher == null)
			return ;
		
		// ---------------------------
		InGameClicksAnalytics("aide");
		// ---------------------------
		
		mtaSingleton<mtaGameManager>.Instance.HintingActive	= true;
		// AttachHinting may return null; the button is only locked when a hint is really attached.
		_CurrHinting										= mtaSingleton<mtaGameManager>.Instance.AttachHinting();
		
		// if true, it has been successfully attached
		if(_CurrHinting)	
			_HintBtnImage.gameObject.GetComponent<Button>().interactable = false;
	}
	
	public void mta_OnClickTrophee()
	{
		// ---------------------------
		mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation("Carte:Trophees");
		// ---------------------------
		
		StartCoroutine(FaderToScene("TROPHY_SCREEN"));
		
	}

	
	public void mta_OnClickedMenu()
	{
        // Restores normal time in case the game was paused, so the fade coroutine and loading can
        // proceed.
        Time.timeScale = 1.0f;

		// save data before restarting so in menu if you click on user button
		// you will see your data saved (ie. same picture and branches revealed)
		mtaSingleton<mtaGameManager>.Instance.SavePlayerData();
		
		StartCoroutine( FaderToScene(mtaLevelLoader._sStrMenuName) );

		// Analytics tag example: chapter tag "C" and episode 2 give "C::Episode_2::Menu".
		cyrodorC_PlanStitcher	pss = _PlanStitcher;	
		if (pss)
		{
			int iEpisodeNumber = pss.EpisodeId;
			string sEPName = "Episode_" + iEpisodeNumber;
            string sAnalyticsTag = pss.TAG_Chapitre + "::" + sEPName + "::Menu" ;
			mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation(sAnalyticsTag);
			
			// Episode data is written after the fade coroutine has started but before it can
			// complete, since the coroutine waits at least one frame.
			pss.WriteEpisodeData();
		}
	}
	
	public void	mta_OnMuteMusic(Animator an)
	{
		// Analytics logs the state before the toggle.
		bool	bStateVar	= an.GetBool("ON_TAP");

		// ---------------------------
		mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Musique::" + bStateVar);
		// ---------------------------

		bStateVar	= !bStateVar;
		an.SetBool("ON_TAP", bStateVar);
		
		// The new ON_TAP value is passed on; true means music is on.
		mtaSingleton<mtaGameManager>.Instance.MuteMusic(bStateVar); // true = ON
	}
	
		
	public void mta_OnClickUser()
	{
		mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation("Carte::Charger_Partie");
		
		StartCoroutine( FaderToScene("USER_SCREEN") ); 
		// The fade coroutine has only started here, so this runs before the scene switch.
		mtaSingleton<mtaGameManager>.Instance.GotoUserScreen();						

	}

	IEnumerator	FaderToScene(string sSceneNamme)
	{
		// Always true, so only the asynchronous branch runs.
		bool	bAsync	= true;
		
		// during the fading! reason: with sync loading, the music is paced and loaded which causes a glitch
		mtaSingleton<mtaGameManager>.Instance.StopAudioQuitLevel();
		
		// Loading starts before the fade so the scene can be ready once the screen is black.
		if(bAsync)
			mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel(sSceneNamme);		
		
		FADER_FadeOut();
		
		while (true)
		{
			// when the fader is done
			if(_Fader.GetCurrentAnimatorStateInfo(0).nameHash == st_FADER_BLACK_STATE)
			{
				// then no pause is needed just disabled move we're about to be destroyed in clear memory (∩_∩)
				mtaSingleton<mtaGameManager>.Instance.UnPauseGame(true);		
				
				if(bAsync)
					mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(sSceneNamme, null);	
				else // sync means: need to release recource before loading the plantimer otherwise we'll get out of resource causing a crash (seen in ipop 3G)				
				{
					GameObject	goMaster	= GameObject.Find("PERIODE_1");
					if(goMaster)
					{
						Destroy(goMaster);
						yield return new WaitForFixedUpdate();
						yield return new WaitForFixedUpdate();
						
						/* this is done for iphone4s who doesn't seem to be NOT ABLE to send leaks into the void (= not able to dispose memory)
							While haning around directories, I saw that our leaks, on release where globaleting economy, dialogue and some other meshes and textures 
							and sounds. So I simply had to made a controle cleanning to get all and as a side effect increased the spped of the scene restarting */
						mtaSingleton<mtaGameManager>.Instance.CleanMemory("iPhone4S specific cleaning from menu", true);
						
						yield return new WaitForSeconds(0.5f); // necessary for the paused game
					}				
					
					mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevel(sSceneNamme);
				}

				yield break; // exit
			}
				
			// NORMAL key through
			yield return new WaitForEndOfFrame();		// wait till the next frame
		}	
	}
	
	void	InGameClicksAnalytics(string sClick)
	{
		cyrodorC_PlanStitcher	pss = _PlanStitcher;	
		if (pss)
		{
			mtaVC_Interaction	vci	= _PlanStitcher.GetCurrentPlanTimer().GetCurrentInteractable();
			
			if(vci)
			{
				int iEpisodeNumber = pss.EpisodeId;
				string sEPName = "::Episode_" + iEpisodeNumber;
			
				// Orders are zero-based; analytics numbers interactions from 1, so order 0 reports
				// "Interaction_1".
				int iInteractionNumber = vci.GetOrder() + 1;
				string sIntName = "::Interaction_" + iInteractionNumber;
				
				string	sAnalyticsTag	= pss.TAG_Chapitre + sEPName + sIntName + "::" + sClick;

				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickNavigation(sAnalyticsTag);
			}
		}
	}
	
	IEnumerator	FaderToPrevious()
	{
		if(_PlanStitcher == null)
			yield break;
		
		// pause audio
		mtaSingleton<mtaGameManager>.Instance.StopAudioChangePlans();
		
		// The previous plan is preloaded during the fade and only activated once the screen is
		// fully black, hiding the swap.
		_PlanStitcher.PreloadPrevious();		
		FADER_FadeOut();
		
		while (true)
		{		
			// when the fader is done
			if(_Fader.GetCurrentAnimatorStateInfo(0).nameHash == st_FADER_BLACK_STATE)
			{			
				_PlanStitcher.ActivatePrevious();
				
				// Jumps straight back to transparent instead of fading in.
				FADER_Transparent();
				
				yield break; // exit
			}
			
			// NORMAL key through
			yield return new WaitForEndOfFrame();		// wait till the next frame		
		}
	}
	
	public void mta_OnClickedSubtitles()
	{
		mtaSingleton<mtaLocalization>.Instance.WithSubtitles = !mtaSingleton<mtaLocalization>.Instance.WithSubtitles;
	}

	
	public void mta_OnClickedMusic() { }	
	
	public void	mta_OnClickedNext()
	{
		if(_PlanStitcher != null)
		{
			InGameClicksAnalytics("passer");
			
			_PlanStitcher.GotoNext();
		}
	}
	
	public void mta_OnClickedPrevious()
	{
		// Analytics is sent even when no interaction is current and nothing else happens.
		InGameClicksAnalytics("retour");

		if(mtaSingleton<mtaGameManager>.Instance.CurrentInteraction != null)
			StartCoroutine( FaderToPrevious() );
	}
	
	
	public void mta_OnClickedSkipToLast()
	{
		print("Clicked Skip To Last");
		_PlanStitcher.SkipToLast();
	}
	
	// Fader
	// -------------------------------------------------
	
	public void FADER_FadeOut()			{ 
	
		// Resets to the transparent state first so the fade-out always starts from a clear screen.
		FADER_Transparent();
		
		_Fader.SetBool("ON_FADE_OUT", true);
		_Fader.SetBool("ON_FADE_IN", false);
	}
	public void FADER_FadeIn()			{ 
		
		FADER_Black();		
		
		_Fader.SetBool("ON_FADE_IN", true);
		_Fader.SetBool("ON_FADE_OUT", false);
	}
	
	public void FADER_Black()			{ 		
		_Fader.SetBool("ON_FADE_OUT", false);
		_Fader.SetBool("ON_FADE_IN", false);
		
		// Both triggers are cleared before Play so the animator doesn't immediately move out of
		// the forced state.
		_Fader.Play(mtaHelpers.strAnimBaseLayer + "FADER_BLACK");
		}
	public void FADER_Transparent(bool bForce = false)	{ 	
		_Fader.SetBool("ON_FADE_OUT", false);
		_Fader.SetBool("ON_FADE_IN", false);
		
		_Fader.Play(mtaHelpers.strAnimBaseLayer + "FADER_TRANSPARENT");
	}
	
	// New User
	// -------------------------------------------------	
	public void	Roll_Down_Menu(Animator	an)
	{
		// Toggles the drop-down; opening one closes whichever was open before, so at most one
		// stays open.
		bool	bStateVar	= an.GetBool("ON_TAP");
		bStateVar			= !bStateVar;
		an.SetBool("ON_TAP", bStateVar);
		
		if(bStateVar) // ie. true
		{
			// close the other one (if not done so)
			if(CurrDownMenu != null)
				CurrDownMenu.GetComponent<Animator>().SetBool("ON_TAP", false);
			
			CurrDownMenu	= an.gameObject;
		}
		else
			CurrDownMenu	= null;
	}
	
	public void Roll_DownElement_Click(GameObject	go)
	{
		// The clicked element's parent must carry the drop-down Animator.
		Animator anParent = go.transform.parent.gameObject.GetComponent<Animator>();
		
		anParent.SetBool("ON_TAP", false); // close
		CurrDownElement = go;
		CurrDownMenu		= null;
		
	}
	
	public void Roll_DownElement_Validate(Animator	an)
	{
		an.SetBool("btn_NONE", false);
		an.SetBool("btn_FR", false);
		an.SetBool("btn_EN", false);
		
		// The element's GameObject name doubles as the animator parameter name, so elements must
		// be named btn_NONE, btn_FR or btn_EN.
		an.SetBool(CurrDownElement.name, true);
		
		switch(CurrDownElement.name)
		{
		case "btn_NONE":
			// A parent name ending in "VOIX" selects the voice menu; any other parent is treated
			// as the subtitle menu.
			if(CurrDownElement.transform.parent.name.EndsWith("VOIX"))
			{
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Voix::false");
				mtaSingleton<mtaLocalization>.Instance.WithVoice = false;
			}
			else
			{
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Sous-titre::false");
				mtaSingleton<mtaLocalization>.Instance.WithSubtitles = false;
			}						
			
			break;
		case "btn_FR":
			if(CurrDownElement.transform.parent.name.EndsWith("VOIX"))
			{
				mtaSingleton<mtaLocalization>.Instance.WithVoice = true;
				mtaSingleton<mtaLocalization>.Instance.VoiceLanguage = MetaLanguage.French;
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Voix::fr");
			}
			else
			{
				mtaSingleton<mtaLocalization>.Instance.WithSubtitles = true;
				mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage = MetaLanguage.French;
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Sous-titre::fr");
			}
			break;
		case "btn_EN":
			if(CurrDownElement.transform.parent.name.EndsWith("VOIX"))
			{
				mtaSingleton<mtaLocalization>.Instance.WithVoice = true;
				mtaSingleton<mtaLocalization>.Instance.VoiceLanguage = MetaLanguage.English;
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Voix::en");
			}
			else
			{
				mtaSingleton<mtaLocalization>.Instance.WithSubtitles = true;
				mtaSingleton<mtaLocalization>.Instance.SubtitleLanguage = MetaLanguage.English;
				mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Sous-titre::en");
			}
			break;

		default:
			break;
		}

		// Cleared so a second Validate without a new click needs a fresh selection; calling it
		// with null throws.
		CurrDownElement	= null;		
	}

} // end of class mta_HUD
