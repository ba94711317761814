/*
 * Holds two scene behaviours. mtaProfiledLauncher creates a prefab under itself and ties one named
 * component on it to its own enabled state. mta_EP00_MENU is a singleton menu: it unpauses the
 * game, registers with the GLOBE_SCRUBBER time lapse, fades in, and each frame holds its own
 * animator at the scrub position. A click on a large enough badge fades out and then loads the
 * level named by the badge's first child.
 */
using UnityEngine;
using System.Collections;

public class mtaProfiledLauncher : MonoBehaviour 
{
    public GameObject _ProfiledObjects;
    public string ComponentToToggle;

    MonoBehaviour _MB;

	void Awake() 
    {
        bool bDoInstantiate = true;
        if (bDoInstantiate)
        {
            GameObject go = (GameObject)Instantiate(_ProfiledObjects);
            go.transform.SetParent(this.gameObject.transform);
        }    
        // The component is looked up by its type name on child 0, which is the new instance only
        // if this object had no children before. If the lookup finds nothing, _MB stays null and
        // the guards below skip it.
        _MB = (MonoBehaviour)this.gameObject.transform.GetChild(0).gameObject.GetComponent(ComponentToToggle);
    }

    void OnEnable()
    {
        // Awake runs before the first OnEnable, so _MB is already set when this first runs.
        if (_MB) _MB.enabled = true;
    }

    void OnDisable()
    {
        if (_MB) _MB.enabled = false;
    }
}

public class mta_EP00_MENU : mtaSingleton<mta_EP00_MENU>
{
    public Camera _SceneCamera;
    private Animator _animator;
    private mta_TIME_LAPSE _timeLapse;
    private Animator _FaderAnimator;
    private bool _bLoading;

    private void Awake()
    {
        // The game manager is told to unpause before any Start runs.
        mtaSingleton<mtaGameManager>.Instance.UnPauseGame(true);
    }

    // Use this for initialization
    private void Start()
    {
        this._timeLapse = GameObject.Find("GLOBE_SCRUBBER").GetComponent<mta_TIME_LAPSE>();
        this._animator = base.GetComponent<Animator>();
        // This object and camera are registered with the shared scrubber before its mode is set.
        this._timeLapse.GrabTimeLapse(base.gameObject, this._SceneCamera);
        this._timeLapse.SetMode(mta_TIME_LAPSE.TimeLapseMode.Scrubber);
        this.StartFader();
        mtaSingleton<mtaGameManager>.Instance.LoadDebugHud();
    }

    private void StartFader()
    {
        Transform t = base.transform.FindChild("FADE_IN_OUT");
        this._FaderAnimator = t.gameObject.GetComponent<Animator>();
        this._bLoading = false;
        this._FaderAnimator.SetBool("Fade_OUT", false);
        this._FaderAnimator.Play(Animator.StringToHash("Base Layer.FADE_IN"));
    }

    // Update is called once per frame
    private void Update()
    {
        this.UpdateTimeLapse();
    }

    public void mta_ET_OnClikedBadge(GameObject goBadge)
    {
        // Only badges scaled above 1.4 on x respond, and _bLoading blocks a second load while one
        // is running.
        if (goBadge.transform.localScale.x > 1.4f)
        {
            if (this._bLoading)
            {
                return;
            }
            this._bLoading = true;
            base.StartCoroutine(this.__Load(goBadge));
        }
    }

    private IEnumerator __Load(GameObject goBadge)
    {
        while (true)
        {
            // Fade_OUT is set each frame until the fader is in FADE_OUT beyond the loader's
            // LevelLoadDeltaLimit; only then is the level loaded.
            this._FaderAnimator.SetBool("Fade_OUT", true);
            AnimatorStateInfo stateInfo = this._FaderAnimator.GetCurrentAnimatorStateInfo(0);
            if ((stateInfo.nameHash == Animator.StringToHash("Base Layer.FADE_OUT")) && (stateInfo.normalizedTime > mtaSingleton<mtaLevelLoader>.Instance.LevelLoadDeltaLimit))
            {
                this._bLoading = false;
                // The level name is the name of the badge's first child.
                mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevel(goBadge.transform.GetChild(0).name);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void UpdateTimeLapse()
    {
        // The animator is fetched again every frame, and scrubbing is skipped when there is none.
        this._animator = base.GetComponent<Animator>();
        if (this._animator == null)
        {
            return;
        }
        float fDelta = this._timeLapse.GetScrubDelta();
        fDelta = Mathf.Clamp(fDelta, 0f, 1f);
        AnimatorStateInfo currentState = this._animator.GetCurrentAnimatorStateInfo(0);
        // Playing the current state at a normalized time holds the pose at that point; for
        // example, 0.5 shows the state's midpoint.
        this._animator.Play(currentState.nameHash, 0, fDelta);
    }
}
