/*
 * Drives the startup splash screen. It holds the splash animation with ANDROID_LOAD, requests the
 * main expansion file if it is absent, and polls until the file can be read. It then releases the
 * animation and, once the splash reaches SPLASH_OUT, loads the user screen.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaLoadingScript : MonoBehaviour
{
    // Anims
    public Animator _SpashScreenAnimator;
    private bool _bAndroidDownloadComplete;

    string mtaExpPath = string.Empty;

    void Awake()
    {
        // Load debug stuff
        mtaSingleton<mtaGameManager>.Instance.LoadDebugHud();
    }

    void Start()
    {
        // Pump Analytic
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic("Lancement::Splashscreen");

        // ANDROID_LOAD keeps the splash waiting until the expansion-file coroutine clears it.
        _SpashScreenAnimator.SetBool("ANDROID_LOAD", true);
        _AwakeAndroid();
    }

    /// <summary>
    /// Waits at each end of frame for SPLASH_OUT, then loads the user screen.
    /// </summary>
    IEnumerator __StartIOSGame()
    {
        while (true)
        {
            if (mtaHelpers.IsAnimatorStateAt(_SpashScreenAnimator, mtaHelpers.BaseLayerHash("SPLASH_OUT")))
                break;

            yield return new WaitForEndOfFrame();
        }

        // Do load
        mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevel("USER_SCREEN");
        yield return null;
    }

    void _AwakeAndroid()
    {
        mtaExpPath = GooglePlayDownloader.GetExpansionFilePath();

        string mainPath = GooglePlayDownloader.GetMainOBBPath(mtaExpPath);
        // A null main path means the file is absent, so a fetch is requested. Polling starts in
        // both cases.
        if (mainPath == null)
        {
            Debug.Log("OBB: fetiching OBB ");
            GooglePlayDownloader.FetchOBB();
        }

        StartCoroutine(__mtaGetOBB());
    }

    IEnumerator __mtaGetOBB()
    {
        string mainPath;
        do
        {
            // The path is rechecked every half second until the expansion file appears.
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(mtaExpPath);
            Debug.Log("OBB: waiting mainPath " + mainPath);

        } while (mainPath == null);

        string uri = "file://" + mainPath;
        Debug.Log("OBB: downloading " + uri);
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        // The loop ends on completion or on any error, and the splash is released in either case.
        while (!www.isDone && www.error == null)
        {
            Debug.Log("OBB: waiting for www to be done ");
            yield return new WaitForSeconds(0.5f);
        }
       
        _bAndroidDownloadComplete = true;
        _SpashScreenAnimator.SetBool("ANDROID_LOAD", false);

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        Debug.Log("OBB: dpownload complete, loading userscreen ");

        // Checked at each end of frame until the splash reaches SPLASH_OUT.
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (mtaHelpers.IsAnimatorStateAt(_SpashScreenAnimator, mtaHelpers.BaseLayerHash("SPLASH_OUT")))
            {
                mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevel("USER_SCREEN");
                yield return null;
            }
        }
    }
}
