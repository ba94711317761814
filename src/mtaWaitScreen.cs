/*
 * Shows a loading screen: one randomly chosen load animation is activated, the menu scene is
 * preloaded, and the scene is activated once load progress passes 0.89. If an active FADE_IN_OUT
 * child with an Animator exists, activation instead waits until its fade-out is half played.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaWaitScreen : MonoBehaviour
{
    public string MenuName;
    Animator _FaderAnimator;
    // Load Anims

    public List<GameObject> _LoadAnims = new List<GameObject>();

    void Awake()
    {
        // Integer Range excludes its maximum, so any index from 0 to Count−1 can be picked.
        int iRand = Random.Range(0, _LoadAnims.Count);
        _LoadAnims[iRand].SetActive(true);

        // Find SubNode
        Transform findFader = transform.FindChild("FADE_IN_OUT");
        // Without a usable fader, _FaderAnimator stays null and Update activates the scene
        // directly.
        if (findFader == null)
            return;

        if (!findFader.gameObject.activeInHierarchy)
            return;

        _FaderAnimator = findFader.gameObject.GetComponent<Animator>();
        if (_FaderAnimator == null)
            return;

        _FaderAnimator.SetBool("Fade_IN", true);
    }

    void Start()
    {
        mtaSingleton<mtaLevelLoader>.Instance.PreLoadLevel(MenuName);
    }

    #region UNITY API

    void Update()
    {
        if (_FaderAnimator == null)
        {
            if (mtaSingleton<mtaLevelLoader>.Instance.AsyncLoadProgress() > 0.89f)
            {
                mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(MenuName, gameObject);
            }
        }
        else
        {
            if (mtaSingleton<mtaLevelLoader>.Instance.AsyncLoadProgress() > 0.89f)
            {
                _FaderAnimator.SetBool("Fade_OUT", true);
            }

            AnimatorStateInfo animState = _FaderAnimator.GetCurrentAnimatorStateInfo(0);
            if (animState.nameHash == Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FADE_OUT"))
            {
                // The scene is activated once the FADE_OUT state is more than half played.
                if (animState.normalizedTime > 0.5f)
                {
                    mtaSingleton<mtaLevelLoader>.Instance.ActivateLoadedLevel(MenuName, gameObject);
                }
            }
        }
    }
    #endregion
}
