/*
 * Singleton that loads scenes in two steps: a preload call starts loading, and an activate call
 * switches to the loaded scene. A private flag pairs each preload with one activation. Repeat
 * preloads are ignored until an activation clears the flag, and an activation without a pending
 * preload does nothing. When a Pro licence is reported, the preload runs asynchronously with
 * activation held back. Otherwise nothing happens until activation, which then loads the scene
 * synchronously. A separate coroutine loads an asset bundle from streaming assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class mtaLevelLoader : mtaSingleton<mtaLevelLoader>
{
    private mtaLevelLoader() // constructor
    {
        // Fixed at 0.5 here; the private setter means only this class can change it.
        LevelLoadDeltaLimit = 0.5f;
    }

    public static string _sStrMenuName = "META_WAIT_SCREEN";
   

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public float LevelLoadDeltaLimit
    {
        get;
        private set;
    }

    #region ASSET BUNDLES

    public void PreLoadNextLevel()
    {
        PreLoadLevel(_sStrMenuName);
    }

    private AsyncOperation _AsyncLevelLoad;
    private WWW _www;
    private AssetBundle _AssetBundle;
    public bool LoadAssetBundle(string sceneName)
    {
        StartCoroutine(__LoadAssetBundle(sceneName));
        return true;
    }
    IEnumerator __LoadAssetBundle(string sceneName)
    {
        // Always loads the same bundle file, whatever sceneName is passed, and uses cache version
        // 1 in LoadFromCacheOrDownload.
        string url = Path.Combine(Application.streamingAssetsPath,"Pack1.unity3d");

        _www = WWW.LoadFromCacheOrDownload(url, 1);
        while (!_www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return _www;

        // On error the request is disposed and _AssetBundle keeps its previous value.
        if (!string.IsNullOrEmpty(_www.error))
        {
            Debug.Log(_www.error);
            _www.Dispose();
            yield break;
        }

        _AssetBundle = _www.assetBundle;
        _www.Dispose();

        _AssetBundle.LoadAll();

        yield return null;
    }

    public void PrepareAssetBundle()
    {
    }

    private bool _bLoadRequested = false;
    public void ActivateLoadedNextLevel(GameObject goToDestroy = null)
    {
        ActivateLoadedLevel(_sStrMenuName, goToDestroy);
    }

    public void PreLoadLevel(string strLevelName)
    {
        if (_bLoadRequested)
            return;
        _bLoadRequested = true;

        // Without Pro nothing is loaded yet, but the flag stays set so that ActivateLoadedLevel
        // later performs the synchronous load.
        if (HasProLicense())
        {
            Async_PreLoadLevel(strLevelName);
        }
    }

    public void ActivateLoadedLevel(string strLevelName, GameObject goToDestroy = null)
    {
        if (!_bLoadRequested)
            return;

        // On the Pro path the scene that gets activated is the one passed to PreLoadLevel;
        // strLevelName is used only on the synchronous path.
        if (HasProLicense())
        {
            Async_ActivateLoadLevel();
        }
        else        // NOT Pro, so don't have AsyncLevelLoad - sync load levels
        {
            Sync_LoadLevel(strLevelName);
        }

        _bLoadRequested = false;
        if (goToDestroy)
        {
            Destroy(goToDestroy, 1.0f);
        }
    }

    void Async_PreLoadLevel(string strLevelName)
    {
        StartCoroutine(__Async_PreLoadLevel(strLevelName));
    }

    void Async_ActivateLoadLevel()
    {
        // Needs a prior Pro preload. StartCoroutine runs the preload coroutine up to its first
        // yield right away, so _AsyncLevelLoad is set before PreLoadLevel returns. Clearing it
        // makes AsyncLoadProgress report 1.
        _AsyncLevelLoad.allowSceneActivation = true;
        _AsyncLevelLoad = null;
    }

    IEnumerator __Async_PreLoadLevel(string strLevelName)  // LoadLevelAsync
    {
        cyrodorDebug.Log("ASYNCLOAD: About to load: " + strLevelName);
        _AsyncLevelLoad = Application.LoadLevelAsync(strLevelName);
        // With activation held back, Unity stops the reported progress at 0.9 until
        // allowSceneActivation is set to true.
        _AsyncLevelLoad.allowSceneActivation = false;

        // DESTROY ANALYTICS RIGHT HERE
        mtaSingleton<mtaAnalytics>.Instance.PurgeAnalytics();

        yield return new WaitForEndOfFrame();  // before _AsyncLevelLoad.isDone
    }

    public float AsyncLoadProgress()  // between 0.0f, 1.0f
    {
        // Reports 1 when no async load is pending, including every non-Pro case.
        if (_AsyncLevelLoad == null)
            return 1.0f;

        return _AsyncLevelLoad.progress;
    }

    public void Sync_LoadLevelAdditive(string strLevelName)
    {
        Application.LoadLevelAdditive(strLevelName);  
    }

    public void Sync_LoadLevel(string strLevelName)
    {
        Application.LoadLevel(strLevelName);  
    }

    public void Sync_LoadNextLevel() 
    {
        Application.LoadLevel(_sStrMenuName);  
    }

    public void Sync_LoadNextLevel(GameObject goDestroy)
    {
        Destroy(goDestroy, 1.0f);
        Application.LoadLevel(_sStrMenuName);  
    }

    #endregion ASSET BUNDLES
   


    public bool HasProLicense()
    {
        return Application.HasProLicense();
    }

}
