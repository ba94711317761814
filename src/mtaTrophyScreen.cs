/*
 * Shows the trophy room. Six cinemagraph animators are unlocked from the player's period
 * progression; a tap starts one and a later tap stops it. A single half-second delay coroutine,
 * guarded by a flag, switches the playing state. Going back preloads the menu, fades to black and
 * then activates it.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaTrophyScreen : MonoBehaviour
{
    public Animator[] _CinemaGraphAns;
    public Animator _Fader;
    bool _bIsPlaying;
    Animator _Current;
    bool _bRunningCoroutine;

    static int st_FADER_BLACK_STATE = Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FADER_BLACK");

    void Start()
    {
        // Pump Analytic
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic("Accueil::Salle_trophees");

        // Exactly six periods are read, so _CinemaGraphAns needs at least six entries.
        for (int i = 0; i < 6; i++)
        {
            bool isUnlocked = mtaSingleton<mtaGameManager>.Instance.PeriodProgression[i];
            if (isUnlocked == true)
                _CinemaGraphAns[i].SetBool("UNLOCK", true);
        }
    }

    void Update()
    {
        if (_bIsPlaying)
        {
            if (mtaHelpers.IsFingerDown())
            {
                // Only a cinemagraph still flagged ON_TAP is stopped. The playing flag clears half
                // a second later.
                if (_Current.GetBool("ON_TAP"))
                {
                    _Current.SetBool("ON_TAP", false);
                    if (!_bRunningCoroutine)
                        StartCoroutine(__SetPlayingAfterDelay(false));
                }
            }
        }
    }

    public void mta_ET_StartCinegraph(GameObject cineGrGo)
    {
        if (_bIsPlaying)
            return;

        Animator cineGr = cineGrGo.GetComponent<Animator>();

        if (!cineGr)
            return;

        _Current = cineGr;

        cineGr.SetBool("ON_TAP", true);

        // If a delay coroutine is already running, the tap still sets ON_TAP, but neither the
        // playing state nor the analytic follows.
        if (!_bRunningCoroutine)
        {
            mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClickAction("Partie::Sous-titre::en");
            StartCoroutine(__SetPlayingAfterDelay(true));
        }
    }

    /// <summary>
    /// Because playing is set only after 0.5 s, Update does not read taps in that window as a stop.
    /// </summary>
    IEnumerator __SetPlayingAfterDelay(bool bVal)
    {
        _bRunningCoroutine = true;
        yield return new  WaitForSeconds(0.5f);
        
        _bIsPlaying = bVal;
        _bRunningCoroutine = false;

        yield return null;
    }
    #region NAVIGATION
    public void mta_BackToMenu()
    {
        StartCoroutine(FaderToScene(mtaLevelLoader._sStrMenuName));
    }

    IEnumerator FaderToScene(string sSceneNamme)
    {
        mtaSingleton<mtaGameManager>.Instance.StopAudioQuitLevel();
        mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel(sSceneNamme);

        FADER_FadeOut();

        while (true)
        {
            // Polled at each end of frame until the fader's base layer reaches FADER_BLACK, so the
            // scene switches behind a black screen.
            if (_Fader.GetCurrentAnimatorStateInfo(0).nameHash == mtaTrophyScreen.st_FADER_BLACK_STATE)
            {
                mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(sSceneNamme, null);
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region FADER

    public void FADER_FadeOut()
    {
        FADER_Transparent();
        _Fader.SetBool("ON_FADE_OUT", true);
        _Fader.SetBool("ON_FADE_IN", false);
    }

    /// <summary>
    /// Clears both fade bools and jumps to the transparent state, so a fade-out always starts from
    /// clear.
    /// </summary>
    public void FADER_Transparent(bool bForce = false)
    {
        _Fader.SetBool("ON_FADE_OUT", false);
        _Fader.SetBool("ON_FADE_IN", false);
        _Fader.Play(mtaHelpers.strAnimBaseLayer + "FADER_TRANSPARENT");
    }
    #endregion
}
