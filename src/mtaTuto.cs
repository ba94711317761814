/*
 * Steps a tutorial on each tap. Each call to mta_btn_TutoOnExit counts a tap and, unless the
 * cooldown flag is set, sets ON_TAP_ followed by the count on the tutorial animator. When the
 * count reaches _MaxClicks, the master animator is sent ON_OUT.
 */
using UnityEngine;
using System.Collections;

public class mtaTuto : MonoBehaviour
{
    public Animator _MasterAnimator;
    public Animator _TutoAnimator;

    public int _MaxClicks;
    public float _ClickWaitTime = 2.0f;
    public bool DisableSelf;

    int iCount;
    bool _bClicked;

    public void mta_btn_TutoOnExit()
    {
        // The coroutine runs up to its first yield before iCount is incremented, so the first tap
        // sets ON_TAP_0. Taps during the cooldown still count.
        if (!_bClicked) StartCoroutine(__ClickNext());

        iCount++;
        if (iCount >= _MaxClicks)
        {
            StartCoroutine(___EnableMaster());
            return;
        }
    }

    IEnumerator __ClickNext()
    {
        _bClicked = true;

        _TutoAnimator.SetBool("ON_TAP_" + iCount.ToString(), true);
        yield return new WaitForEndOfFrame();

        // _bClicked stays true for _ClickWaitTime seconds, so taps in that time trigger no
        // animation.
        yield return new WaitForSeconds(_ClickWaitTime);
        _bClicked = false;

        yield return null;
    }

    IEnumerator ___EnableMaster()
    {
        while (true)
        {
            // ON_OUT is set again each frame until it reads back true, unless DisableSelf
            // deactivates this object first.
            _MasterAnimator.SetBool("ON_OUT", true);
            yield return new WaitForEndOfFrame();
            if (DisableSelf)
            {
                gameObject.SetActive(false);
                yield break;
            }
            if (_MasterAnimator.GetBool("ON_OUT")) yield break;
        }
    }
}
