/*
 * Plays a list of additively loaded scenes one at a time, parenting each under its PlanTransform
 * and handing control to the cyrodorC_PlanTimer inside it. Update drives Update_SnapLoad. Once the
 * current timer reports all interactions queried, it stages the following scene, and when that
 * timer ends it swaps the staged scene in, or after the last entry it hands over to the level
 * loader. The field LoadingStatus is shared by every loading step: loads start only from None,
 * then move through Loaded, Disabled and Running, and Running goes back to None at the end of
 * Update_SnapLoad. Going back reloads the current index with _bForward cleared.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class cyrodorC_PlanStitcher : MonoBehaviour 
{
    //
    public enum eLoadingStatus
    {
        /// <summary>
        /// None means idle and ready for a new load; Requested, Progressing and Loaded are the
        /// async steps up to the scene existing in the hierarchy (the sync path jumps from None to
        /// Loaded); Disabled means a scene is parented and hidden, waiting to be swapped in;
        /// Running marks the frame of a swap.
        /// </summary>
        None,
        Requested,
        Progressing,
        Loaded,
        Disabled,
        Running,
        Ended
    }
    public eLoadingStatus LoadingStatus { get; private set; }
    //
    public string TAG_Chapitre;
    public bool DebugNoNext;
    [HideInInspector]
    public Scenes[] _SceneList;
    /// <summary>
    /// _currScene is the PlanTransform holding the scene in play and _nextScene the one holding the
    /// staged scene; they are the same transform when a scene is reloaded going back.
    /// </summary>
    private Transform _currScene;
    private Transform _nextScene;

    /// <summary>
    /// _nextPlanTimer is taken from the staged scene and becomes _currPlanTimer at the swap;
    /// _AsyncLoadOp carries the in-flight load from the coroutine to _ActivateAdditiveLevel.
    /// </summary>
    private cyrodorC_PlanTimer _currPlanTimer;
    private cyrodorC_PlanTimer _nextPlanTimer;
    private AsyncOperation _AsyncLoadOp;
    //
    private int _iPrefabIndex;
    /// <summary>
    /// Interaction count recorded per scene index by ProcessAchievements, with one slot per list
    /// entry.
    /// </summary>
    private int[] _SceneScore;
    private int _iAchievementCount;
    //
    public int EpisodeId = -1;
    public eEpisodePeriod Lot = eEpisodePeriod.Lot1;
    private cyrodorFMODEventPlayer _FMODMusicPlayer;
    //
    [System.Serializable]
    public class Scenes
    {
        public Transform PlanTransform;
        public string SceneName;
    }

    private mtaPlayerData.Episode _Episode;
    //
    public mtaPlayerData.Episode GetPlayerEpisode()
    {
        return _Episode;
    }
    //
    public bool Forward() 
    {
        return _bForward;
    }
    //
    public Camera GetCurrentPlanCamera() 
    {
        return _currPlanTimer.SceneCamera;
    }

    // Skip to the last state for debugging purposes
    public void SkipToLast() 
    {
        _currPlanTimer.SkipToLast();
    }

    // Next
    public void GotoNext() 
    {
        _currPlanTimer.GotoNext();
    }
    // Previous
    public void GotoPrev() 
    {
    }

    // Set episode status
    public void SetEpisodeStatus(int iIndex)
    {
        // iIndex is the interaction's order passed from cyrodorC_PlanTimer.Update and has to be a
        // valid index into Achievement.
        _Episode.Achievement[iIndex] = true;
    }

    public float GetNextBtnAlpha() 
    {
        // Zero before the first scene has been swapped in, so the buttons stay hidden while
        // loading.
        if( _currPlanTimer == null )
        {
            return 0.0f;
        }
        return _currPlanTimer.NextButtonAlpha;
    }
    public float GetHintBtnAlpha()
    {
        if( _currPlanTimer == null )
        {
            return 0.0f;
        }
        return _currPlanTimer.HintButtonAlpha;
    }
    public float GetPrevBtnAlpha() 
    {
        if( _currPlanTimer == null )
        {
            return 0.0f;
        }
        return _currPlanTimer.PrevButtonAlpha;
    }

    // return the current plan timer
    public cyrodorC_PlanTimer GetCurrentPlanTimer()
    {
        return _currPlanTimer;
    }

    //
    public void PreloadPrevious()
    {
        // A next scene already staged is dropped, so the reload below is not ignored.
        if( LoadingStatus == eLoadingStatus.Disabled )
        {
            Destroy( _nextScene.GetChild(0).gameObject );
            LoadingStatus = eLoadingStatus.None;
        }
        // Reloads the current index, not the one before it, so going back replays the scene in
        // play from its first state.
        AdditiveLoadPrefabsScenes(_SceneList[_iPrefabIndex].SceneName, _SceneList[_iPrefabIndex].PlanTransform, false);
        
        // Clearing _bForward makes Update_SnapLoad target the current index. The IsEnding flag set
        // next is read there only when CutAt50Percent is false; otherwise the swap waits for
        // HasEnded, which ActivatePrevious sets.
        _bForward           = false;
        // Make sure this one is marked as ended
        _currPlanTimer.IsEnding     = true;
    }

    // Swap some stuff
    public void ActivatePrevious()
    {
        // Setting HasEnded lets the next Update_SnapLoad take its backward branch; the alphas are
        // zeroed so the buttons fade in again from nothing.
        _currPlanTimer.ResetBtnAlphas();
        _currPlanTimer.HasEnded = true;
    }

    /***********************************
    '* MonoBehavior Methods
    '**********************************/
    private bool _bForward = true;
    // send to pump analytics
    private void PumpAnalytics() 
    {
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic( TAG_Chapitre + "::Episode_" + EpisodeId );
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalyticClick("Carte::" + TAG_Chapitre );
    }
    //
    void Awake()
    {
        // Pump Analytics
        PumpAnalytics();
        
        // The preload below is forced synchronous, which leaves LoadingStatus at None, so the
        // first scene is really loaded and swapped in by Update_SnapLoad while _currPlanTimer is
        // still null.
        _iPrefabIndex = 0;        
        LoadingStatus = eLoadingStatus.None;


        // preload
        AdditiveLoadPrefabsScenes(_SceneList[_iPrefabIndex].SceneName, _SceneList[_iPrefabIndex].PlanTransform, true);
        
        Application.runInBackground = true;
        _SceneScore     = new int[_SceneList.Length];

        // Debug Options
        DebugFast       = 1.0f;
        DebugNoNext     = false;
        _FMODMusicPlayer= GetComponent<cyrodorFMODEventPlayer>();

        // Registering here lets each cyrodorC_PlanTimer read Forward() and report achievements;
        // the episode record is fetched only when player data exists.
        mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher  = this;
        if( mtaSingleton<mtaGameManager>.Instance.GetPlayerData() != null )
        {
            _Episode = mtaSingleton<mtaGameManager>.Instance.GetPlayerData().GetEpisode( EpisodeId, Lot );
        }
    }
    //
    public void WriteEpisodeData()
    {
        // Hands the episode back to player data by ref, then sets the score from the player's
        // total of achieved interactions and saves; does nothing without player data.
        if( mtaSingleton<mtaGameManager>.Instance.GetPlayerData() != null )
        {
            mtaSingleton<mtaGameManager>.Instance.GetPlayerData().ReleaseEpisode( ref _Episode );
            //
            int nNbAchievements = mtaSingleton<mtaGameManager>.Instance.GetPlayerData().NbAchievedInteractions;
            mtaSingleton<mtaGameManager>.Instance.SetPlayerScore(nNbAchievements);
            mtaSingleton<mtaGameManager>.Instance.SavePlayerData();
        }
    }
    //
    void Start()
    {
        mtaSingleton<mtaGameManager>.Instance.LoadDebugHud();
        mtaSingleton<mtaGameManager>.Instance.CleanMemory("PlanStitcher on load", false);
        mtaSingleton<mtaGameManager>.Instance.MuteMusic( mtaSingleton<mtaGameManager>.Instance.MusicMuted() );
    }
    //
    [Range(0.5f, 5.0f)]
    public float DebugFast = 1.0f;
    //
    public void PauseGame(bool bPause)
    {        
        if( _currPlanTimer )
        {
            _currPlanTimer.PausePlanTimer(bPause);
        }
    }
    //
    void Update()
    {
        // Loading runs before the music update, so a scene swapped in this frame already drives
        // the music parameter.
        Update_SnapLoad();

        //
        if( _currPlanTimer && _FMODMusicPlayer )
        {
            // The FMOD event is initialized on the first frame with a plan in play; after that its
            // first parameter follows the plan's _MusicProgression every frame.
            if(!_FMODMusicPlayer.HasInitializedEvent ) 
            {
                _FMODMusicPlayer.InitializeEvent();
            }
            if( _FMODMusicPlayer )
            {
                _FMODMusicPlayer._FirstVariableValue = _currPlanTimer._MusicProgression;
            }
        }
    }
    // 
    private void ProcessAchievements()
    {
        // Stores the current scene's interaction count at its index and re-sums every slot, so
        // revisiting a scene overwrites its score rather than adding to it; e.g. scores {1, 2, 0}
        // give a total of 3.
        if( _currPlanTimer == null )
        {
            return;
        }

        _SceneScore[_iPrefabIndex]  = _currPlanTimer.NbOfInteractions();
        _iAchievementCount          = 0;
        for( int i = 0; i < _SceneList.Length; ++i ){
            _iAchievementCount += _SceneScore[i];
        }
    }
    //
    public bool IsFirstScene()
    {
        return (_iPrefabIndex == 0);
    }
    //
    private void Update_SnapLoad() 
    {
        //
        if (_currPlanTimer == null )
        {
            // With no plan in play, the scene at the current index is loaded synchronously and
            // swapped in at once. If GameObject.Find misses the new root, LoadingStatus stays
            // Loaded and the next frame tries again.
            AdditiveLoadPrefabsScenes(_SceneList[_iPrefabIndex].SceneName, _SceneList[_iPrefabIndex].PlanTransform, true);
            ActivatePrefabsScenes(_SceneList[_iPrefabIndex].SceneName, _SceneList[_iPrefabIndex].PlanTransform, true, true);
            return;
        }

        // Going back leaves the target at 0, so the list-end branch below is reached only moving
        // forward; e.g. index 2 of 3 scenes gives 3, which requests the next level.
        int nNextIndex  = 0;
        if( _bForward )
        {
            nNextIndex      = _iPrefabIndex + 1;
        }
        //
        bool bNeedsToLoadNewLevel = false;
        // Staging starts once every interaction slot reports queried, which holds at once for a
        // plan with none, and then repeats each frame until the swap.
        if( _currPlanTimer.HasQueriedAllInteractions() )
        {
            ProcessAchievements();

            if( nNextIndex < _SceneList.Length )
            {
                if( _bForward )
                {
                    cyrodorDebug.Log("SNAPLOADER: Preload pre-fab scene: " + nNextIndex + " Loading Stata: " + LoadingStatus.ToString());
                    AdditiveLoadPrefabsScenes(_SceneList[nNextIndex].SceneName, _SceneList[nNextIndex].PlanTransform);
                    // With bImmediate false the next scene goes only as far as Disabled: parented,
                    // rewound to its first state and hidden, ready for the cut.
                    ActivatePrefabsScenes(_SceneList[nNextIndex].SceneName, _SceneList[nNextIndex].PlanTransform, false, false);
                }
            }
            else
            {
                // Request Preload anyway
                mtaSingleton<mtaLevelLoader>.Instance.PreLoadNextLevel();
                bNeedsToLoadNewLevel = true;
            }            
        }

        //
        bool bHasEnded = _currPlanTimer.HasEnded;
        // With CutAt50Percent off, the cut happens as soon as the last state is entered
        // (IsEnding); otherwise it waits for HasEnded, set once that state passes the level
        // loader's limit.
        if( _currPlanTimer.CutAt50Percent == false )
        {
            bHasEnded = _currPlanTimer.IsEnding;
        }   
        if( bHasEnded )
        {
            cyrodorDebug.Log("SNAPLOADER: Cutting pre-fab scene: " + nNextIndex + " Loading Stata: " + LoadingStatus.ToString());    
            if( bNeedsToLoadNewLevel ) 
            {
                // Episode data is saved before the level loader takes over, and the game manager's
                // references to this stitcher and its interaction are cleared.
                WriteEpisodeData();
                mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedNextLevel(gameObject);
                mtaSingleton<mtaGameManager>.Instance.CurrentPlanStitcher   = null;
                mtaSingleton<mtaGameManager>.Instance.CurrentInteraction    = null;
            }
            else if( _bForward )
            {
                cyrodorDebug.Log("SNAPLOADER: Activate pre-fab scene: " + nNextIndex + " Loading Stata: " + LoadingStatus.ToString());
                // If the staged scene has not reached Disabled the call returns false and the
                // index stays put, so this retries every frame while the ended flag stays set.
                if (ActivatePrefabsScenes(_SceneList[nNextIndex].SceneName, _SceneList[nNextIndex].PlanTransform, false, true))
                {
                    _iPrefabIndex = nNextIndex;
                }
            } 
            else
            {
                cyrodorDebug.Log("SNAPLOADER: Activating Going Previous");
                // Reactivates the same index; once the swap reports Running, the now-current
                // timer's ended flags are cleared and play returns to forward.
                ActivatePrefabsScenes(_SceneList[_iPrefabIndex].SceneName, _SceneList[_iPrefabIndex].PlanTransform, false, true);
                if( LoadingStatus == eLoadingStatus.Running )
                {
                    _currPlanTimer.IsEnding     = false;
                    _currPlanTimer.HasEnded     = false;
                    _bForward                   = true;
                }
            }
        }

        //
        if(LoadingStatus == eLoadingStatus.Running )
        {
            // Returning Running to None at the end of the swap frame reopens
            // AdditiveLoadPrefabsScenes for the next preload.
            LoadingStatus = eLoadingStatus.None;
        }
    }

    /// <summary>
    /// Set loaded to Back Level as additive
    /// </summary>
    private void AdditiveLoadPrefabsScenes(string strNextScene, Transform attachTo, bool bForceNonAsync = false)
    {
    	// Starts a load only from None, so calls repeated every frame while a load is in flight
    	// are ignored.
    	if( LoadingStatus == eLoadingStatus.None )
        {
            cyrodorDebug.Log("INNERLOAD_SYNC: of " + strNextScene + ": LoadingStatus: " + eLoadingStatus.None.ToString());
            // On the synchronous path _PreLoadAdditiveLevel returns None and nothing loads here;
            // the load happens later in _ActivateAdditiveLevel.
            LoadingStatus = _PreLoadAdditiveLevel(strNextScene, attachTo, bForceNonAsync);
        }
    }

    private bool ActivatePrefabsScenes(string strNextScene, Transform attachTo, bool bForceNonAsync = false, bool bImmediate = true)
    {
        // Going back reloads a scene with the same name under the same transform, so the old root
        // is deactivated first; GameObject.Find returns only active objects and then finds the new
        // copy.
        if( _currScene != null && _bForward == false )
        {
            _currScene.GetChild(0).gameObject.SetActive(false);
        }
        // Moves the load one step per call: None to Loaded on the sync path, or Requested to
        // Progressing to Loaded across frames on the async path.
        _ActivateAdditiveLevel(strNextScene, attachTo,bForceNonAsync);
        
        //
        if (LoadingStatus == eLoadingStatus.Loaded)
        {
            // Bring the scene to our transform
            GameObject insertedScene = GameObject.Find(strNextScene);
            if (insertedScene != null)
            {
                cyrodorDebug.Log("INNERLOAD: of " + strNextScene + ": LoadingStatus: " + eLoadingStatus.Loaded.ToString() + ", " + strNextScene + " Transform FOUND!");
                // worldPositionStays false keeps the scene's own local layout relative to its
                // PlanTransform.
                insertedScene.transform.SetParent(attachTo, false);
                _nextPlanTimer  = insertedScene.GetComponentInChildren<cyrodorC_PlanTimer>();

                cyrodorDebug.Assert( _nextPlanTimer.SceneCamera != null, strNextScene + " does not have a main camera!!!" );
                
                if( _nextPlanTimer )
                {
                    _nextPlanTimer.ForceFirstState();
                    _nextScene          = attachTo;
                    attachTo.gameObject.SetActive(false);
                    LoadingStatus = eLoadingStatus.Disabled;
                }
            }
            else
            {
                cyrodorDebug.Log("INNERLOAD: of " + strNextScene + ": LoadingStatus: " + LoadingStatus.ToString() + ", " + strNextScene + " Transform NOT FOUND!");
            }
        }        

        //
        if( bImmediate == false )
        {
            return false;
        }

        if (LoadingStatus == eLoadingStatus.Disabled)
        {
            if( _currScene )
            {
                _currScene.GetChild(0).gameObject.SetActive(false);
                // The old root is hidden at once and destroyed two seconds later, and its camera
                // is dropped from EasyTouch. When the same index is reloaded, GetChild(0) is still
                // the old root because SetParent appends the new one last.
                Destroy( _currScene.GetChild(0).gameObject, 2.0f);            
                EasyTouch.RemoveCamera(_currPlanTimer.SceneCamera);
                //
                mtaSingleton<mtaGameManager>.Instance.CleanMemory("PlanTimer Loader", false);
            }
            //

            _nextScene.gameObject.SetActive(true);
            // Input moves to the new scene's EasyTouch if it has one; otherwise the previous
            // instance stays in use.
            EasyTouch sceneEasyTouch     = _nextScene.gameObject.GetComponentInChildren<EasyTouch>();            
            if( sceneEasyTouch != null )
            {
                EasyTouch.instance   = sceneEasyTouch;
            }
            _currScene          = _nextScene;
            _currPlanTimer      = _nextPlanTimer;
            _currPlanTimer.ForceFirstState();
            LoadingStatus       = eLoadingStatus.Running;
            cyrodorDebug.Log("INNERLOAD:" + LoadingStatus.ToString() + " Activating scene... " + strNextScene);
            return true;
        }

        return false;
    }    
    //
    private eLoadingStatus _PreLoadAdditiveLevel(string strSceneName, Transform attachTo, bool bForceNonAsync)
    {
        // Async loading is used only with a pro license and when not forced; otherwise None is
        // returned so the caller's LoadingStatus stays idle.
        bool bUseAsyncLoad              = mtaHelpers.HasProLicense();
        if( bForceNonAsync || !bUseAsyncLoad )
        {
            return eLoadingStatus.None;
        }
        //
        if( LoadingStatus == eLoadingStatus.None )
        {
            // Requested is set before the coroutine starts, so the following frames do not start a
            // second load.
            LoadingStatus   = eLoadingStatus.Requested;
            StartCoroutine( __InnerLoad(strSceneName, attachTo) );
        }

        //
        return LoadingStatus;
    }
    //
    private void _ActivateAdditiveLevel(string strSceneName, Transform attachTo, bool bForceNonAsync)
    {
        bool bUseAsyncLoad              = mtaHelpers.HasProLicense();
        if( bForceNonAsync || !bUseAsyncLoad )
        {
            if( LoadingStatus == eLoadingStatus.None )
            {
                Application.LoadLevelAdditive(strSceneName);
                LoadingStatus   = eLoadingStatus.Loaded;
            }
            return;
        }       

        if( LoadingStatus == eLoadingStatus.Progressing )
        {
            // One call after activation was allowed, the load is treated as Loaded; if the root
            // cannot be found yet, ActivatePrefabsScenes tries again next frame.
            LoadingStatus   = eLoadingStatus.Loaded;
        }
 
        if (LoadingStatus == eLoadingStatus.Requested)
        {
            cyrodorDebug.Assert(_AsyncLoadOp != null, "Activation of unloaded scene: " + strSceneName);
            if( _AsyncLoadOp != null )
            {
                cyrodorDebug.Log(strSceneName + " Async Load Progress: " + _AsyncLoadOp.progress);
                // While allowSceneActivation is false, Unity holds the operation at 0.9 progress,
                // so 0.9 means loaded and waiting; activation is then released.
                if( _AsyncLoadOp.progress >= 0.9f )
                {
                    _AsyncLoadOp.allowSceneActivation = true;
                    LoadingStatus = eLoadingStatus.Progressing;
                }
            }
            else
            {
                cyrodorDebug.Log(strSceneName + " _AsyncLoadOp is NULL!!!!"); 
            }
        }
    }

    //
    public int HaveAchieved()
    {
        // Returns 1 only for a total of exactly three interactions across all scenes; e.g. a total
        // of 4 gives 0.
        if(_iAchievementCount == 3)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Inner coroutine to load a level, programmatically the same as passing the second parameter of 
    /// Application.LoadLevelAdditiveAsync() but I need more fine grained control and didn't want to override.
    /// </summary>
    private IEnumerator __InnerLoad(string strSceneName, Transform attachTo) 
    {
        //
        for (;;) 
        {
            // Waits one frame at a time while the game manager is clearing memory, so the load
            // does not overlap a cleanup such as the one started at each swap.
            if( mtaSingleton<mtaGameManager>.Instance.IsClearingMemory )
            {
                cyrodorDebug.Log("INNERLOAD_ASYNC: waiting for GC to finish " + strSceneName);
                yield return new WaitForEndOfFrame();
            }
            else
            {
                cyrodorDebug.Log("INNERLOAD_ASYNC: GC finished " + strSceneName);
                break;
            }
        }

        //
        cyrodorDebug.Log("INNERLOAD_ASYNC: About to load: " + strSceneName);
        LoadingStatus = eLoadingStatus.Requested;
        _AsyncLoadOp = Application.LoadLevelAdditiveAsync(strSceneName);
        _AsyncLoadOp.allowSceneActivation = false; // Don't yet allow the loaded scene to be activated automatically.

        yield return new WaitForEndOfFrame(); // Finish this frame to run the new scene.
    }
}
